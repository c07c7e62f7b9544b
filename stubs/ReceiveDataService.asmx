<%@ WebService Language="C#" Class="ReceiveDataService" %>
// 替身：上传 Web 服务 ReceiveDataService 的本机替身（真实服务不属于本项目），只实现控件调用的四个操作。
// 接收记录只保存在内存中，随服务进程结束而丢失；文件保存在本文件夹下 strServerFileSavePath 所指的文件夹中。

using System;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;

public class CredentialSoapHeader : SoapHeader
{
    public string UserCode;
    public string Password;
}

[WebService(Namespace = "http://www.upload-service.example/")]
public class ReceiveDataService : WebService
{
    public CredentialSoapHeader CredentialSoapHeaderValue;

    #region "接收记录"

    //每个文件每个数据包一行：文件标识、服务器文件名、哈希值、数据包编号、已接收长度
    private static readonly DataTable dtUploadBreakpoint = CreateUploadBreakpointTable();

    private static DataTable CreateUploadBreakpointTable()
    {
        DataTable dt = new DataTable("dtUploadBreakpoint");
        dt.Columns.Add("GUID", typeof(string));
        dt.Columns.Add("ServerFileName", typeof(string));
        dt.Columns.Add("SHA1", typeof(string));
        dt.Columns.Add("MD5", typeof(string));
        dt.Columns.Add("PackedID", typeof(int));
        dt.Columns.Add("ReceivedLength", typeof(long));
        return dt;
    }

    #endregion

    #region "服务操作"

    [WebMethod, SoapHeader("CredentialSoapHeaderValue")]
    public string GetToken()
    {
        return Guid.NewGuid().ToString();
    }

    [WebMethod, SoapHeader("CredentialSoapHeaderValue")]
    public DateTime GetServerDateTime()
    {
        return DateTime.Now;
    }

    [WebMethod, SoapHeader("CredentialSoapHeaderValue")]
    public DataSet GetUploadBreakpoint(string strSubSystemGuid, byte[] arrFileSHA1, byte[] arrFileMD5)
    {
        DataSet dsUploadBreakpoint = new DataSet();
        string strFileSHA1 = Convert.ToBase64String(arrFileSHA1);
        string strFileMD5 = Convert.ToBase64String(arrFileMD5);
        lock (dtUploadBreakpoint)
        {
            DataTable dt = dtUploadBreakpoint.Clone();
            foreach (DataRow dr in dtUploadBreakpoint.Rows)
            {
                if ((string)dr["SHA1"] == strFileSHA1 && (string)dr["MD5"] == strFileMD5)
                {
                    dt.ImportRow(dr);
                }
            }
            dsUploadBreakpoint.Tables.Add(dt);
        }
        return dsUploadBreakpoint;
    }

    [WebMethod, SoapHeader("CredentialSoapHeaderValue")]
    public string UploadFile(string strUserGuid, string strUserName, string strSubSystemGuid, string strToken, string strSignedToken, string strCert, string strBDBH, string strSolutionsName, string strGUID, long longFileLength, byte[] arrFileSHA1, byte[] arrFileMD5, int intPackedCount, int intPackedID, byte[] arrFileContent, string strClientFileName, string strServerFileSavePath, string strServerFileName)
    {
        try
        {
            lock (dtUploadBreakpoint)
            {
                DataRow drOne = null;
                foreach (DataRow dr in dtUploadBreakpoint.Rows)
                {
                    if ((string)dr["GUID"] == strGUID && (int)dr["PackedID"] == intPackedID)
                    {
                        drOne = dr;
                    }
                }
                long longReceivedLength = drOne == null ? 0 : (long)drOne["ReceivedLength"];

                //写在该数据包已接收数据的末尾
                string strSavePath = Path.Combine(HttpRuntime.AppDomainAppPath, strServerFileSavePath.Replace('\\', Path.DirectorySeparatorChar));
                Directory.CreateDirectory(strSavePath);
                using (FileStream fileStream = new FileStream(Path.Combine(strSavePath, strServerFileName), FileMode.OpenOrCreate, FileAccess.Write))
                {
                    fileStream.Seek(longFileLength / intPackedCount * intPackedID + longReceivedLength, SeekOrigin.Begin);
                    fileStream.Write(arrFileContent, 0, arrFileContent.Length);
                }

                if (drOne == null)
                {
                    dtUploadBreakpoint.Rows.Add(strGUID, strServerFileName, Convert.ToBase64String(arrFileSHA1), Convert.ToBase64String(arrFileMD5), intPackedID, longReceivedLength + arrFileContent.Length);
                }
                else
                {
                    drOne["ReceivedLength"] = longReceivedLength + arrFileContent.Length;
                }
            }
            return string.Empty;
        }
        catch (Exception ex)
        {
            return ex.Message;
        }
    }

    #endregion
}
