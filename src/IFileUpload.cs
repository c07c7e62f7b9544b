/*
 * Declares the COM surface the page script sees. A dual default interface carries mostly
 * write-only settings, readable file fields and three actions. An IDispatch event interface has
 * one method, raised when an upload ends. IObjectSafety is imported by its GUID so the browser can
 * ask whether scripting and initialisation are allowed.
 */
using System;
using System.Runtime.InteropServices;

namespace MideVan.ActiveX.FileUpload
{
    #region "控件接口"

    //页面脚本调用的默认接口
    [Guid("3A1F2B4C-5D6E-4F70-8192-A3B4C5D6E7F8")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IFileUpload
    {
        /// <summary>
        /// Script can set these values but never read them back, so credentials, tokens and the
        /// encrypted address stay one-way.
        /// </summary>
        string ReceiveDataServiceURL { set; }
        string UserCode { set; }
        string Password { set; }
        string UserGuid { set; }
        string UserName { set; }
        string SubSystemGuid { set; }
        string FileTypes { set; }
        int FileSizeLimit { set; }
        int FileUploadLimit { set; }
        bool IsUseNewFileName { set; }
        string NewFilePath { set; }
        string Token { set; }
        string SignedToken { set; }
        string Cert { set; }
        string FileFullName { get; set; }
        string ServerFileName { get; set; }
        string BDBH { get; set; }
        string SolutionsName { get; set; }
        /// <summary>
        /// UploadedFiles has only a getter; the control alone fills it.
        /// </summary>
        string UploadedFiles { get; }

        void BrowseFile();
        /// <summary>
        /// Returns a message string at once: empty when the upload starts, otherwise the reason it
        /// was refused. The outcome comes later through OnUploadCompleted.
        /// </summary>
        string UploadFile();
        void Abort();
    }

    #endregion

    #region "控件事件接口"

    //页面脚本接收的事件
    [Guid("4B2E3C5D-6F70-4081-92A3-B4C5D6E7F809")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    public interface IFileUploadEvents
    {
        /// <summary>
        /// Script event handlers bind by this dispatch number, so it must stay at 1.
        /// </summary>
        [DispId(1)]
        void OnUploadCompleted(string strClientFileName, string strServerFileName, string strMessage, string strAttach_Guid);
    }

    #endregion

    #region "脚本安全接口"

    //浏览器询问控件是否可以安全地被脚本调用和初始化
    [ComImport]
    [Guid("CB5BDC81-93C1-11CF-8F20-00805F2CD064")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IObjectSafety
    {
        /// <summary>
        /// PreserveSig hands back the HRESULT as a plain int instead of throwing on failure; the
        /// tests compare these ints directly.
        /// </summary>
        [PreserveSig]
        int GetInterfaceSafetyOptions(ref Guid riid, ref int pdwSupportedOptions, ref int pdwEnabledOptions);

        [PreserveSig]
        int SetInterfaceSafetyOptions(ref Guid riid, int dwOptionSetMask, int dwEnabledOptions);
    }

    #endregion
}
