/*
 * A COM-visible Windows Forms control that lets a hosting page pick a local file, checks it, and
 * sends it in chunks to a SOAP receive service, resuming from progress the service reports.
 * Write-only properties hold the service URL and target path (both DES-decrypted when set), the
 * credential header and identity values that later travel with every chunk. UploadFile validates
 * the file, hashes it with SHA1 and MD5, asks the service for breakpoint rows, picks the GUID and
 * server file name, then starts intThreadCount worker threads running SendData and returns without
 * waiting. Workers post progress to the UI thread through BeginInvoke on RefreshUI; the last
 * worker to finish triggers the OnUploadCompleted event and the clearing of per-upload fields.
 * GetInterfaceSafetyOptions and SetInterfaceSafetyOptions answer the host's IObjectSafety queries
 * per interface IID.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using MideVan.ActiveX.FileUpload.ReceiveDataService;
using System.Data;
using System.Threading;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace MideVan.ActiveX.FileUpload
{
    [ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(IFileUpload))]
    [ComSourceInterfaces(typeof(IFileUploadEvents))]
    [Guid("7046D1C0-A833-4C08-B4E2-9BA80CD4E853"), ProgId("MideVan.ActiveX.FileUpload")]
    [ComVisible(true)]
    public partial class FileUpload : UserControl, IFileUpload, IObjectSafety
    {
        #region "初始化"

        /// <summary>
        /// InitializeComponent must run before any property setter, because FileTypes and
        /// BrowseFile use openFileDialog. The SOAP client already exists from its field
        /// initializer, so its timeout can be set here.
        /// </summary>
        public FileUpload()
        {
            InitializeComponent();

            receiveDataService.Timeout = intWebServiceTimeOut;
        }

        #region "安全标识"

        /// <summary>
        /// Both flags are only read, by the two IObjectSafety methods below; with both true those
        /// methods report the flag that matches each listed interface.
        /// </summary>
        private bool _fSafeForScripting = true;
        private bool _fSafeForInitializing = true;

        /// <summary>
        /// Compared as upper-case, brace-wrapped strings because the safety methods format riid
        /// with ToString("B").ToUpper(). A different case or format here would send every query to
        /// E_NOINTERFACE.
        /// </summary>
        private const string _IID_IDispatch = "{00020400-0000-0000-C000-000000000046}";
        private const string _IID_IDispatchEx = "{A6EF9860-C720-11D0-9337-00A0C90DCAA9}";
        private const string _IID_IPersistStorage = "{0000010A-0000-0000-C000-000000000046}";
        private const string _IID_IPersistStream = "{00000109-0000-0000-C000-000000000046}";
        private const string _IID_IPersistPropertyBag = "{37D84F60-42CB-11CE-8135-00AA004BB851}";

        /// <summary>
        /// Bit flags that GetInterfaceSafetyOptions reports and SetInterfaceSafetyOptions compares
        /// with the masked request.
        /// </summary>
        const int INTERFACESAFE_FOR_UNTRUSTED_CALLER = 0x00000001;
        const int INTERFACESAFE_FOR_UNTRUSTED_DATA = 0x00000002;

        /// <summary>
        /// HRESULT values returned to COM. unchecked lets the 0x8000xxxx literals wrap into
        /// negative ints.
        /// </summary>
        const int S_OK = 0;
        const int E_FAIL = unchecked((int)0x80004005);
        const int E_NOINTERFACE = unchecked((int)0x80004002);

        #endregion

        #region "加密密钥"

        /// <summary>
        /// DES initialisation vector for DecryptString; it must stay 8 bytes long, the DES block
        /// size.
        /// </summary>
        private readonly byte[] iv = new byte[8]{ 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        /// <summary>
        /// DecryptString takes only the first 8 characters as UTF-8 key bytes. A shorter string, or
        /// characters that encode to more than 8 bytes, makes decryption throw, and every decrypted
        /// property then comes out empty.
        /// </summary>
        private readonly string strEncryptionKey = "ENCRYPTION_KEY_PLACEHOLDER";

        #endregion

        #region "不允许的文件类型"

        /// <summary>
        /// Tested against the bare file name, case-insensitively. \b means an extension followed by
        /// a non-word character also counts, so "report.exe.txt" is refused, while "data.json"
        /// passes because ".js" is followed by a letter there.
        /// </summary>
        private readonly Regex regInvalidFileTypes = new Regex(@"((\.aspx)|(\.asp)|(\.php)|(\.jsp)|(\.asa)|(\.html)|(\.htm)|(\.hta)|(\.js)|(\.vbs)|(\.exe)|(\.com)|(\.bat)|(\.cmd)|(\.reg))\b", RegexOptions.IgnoreCase);

        #endregion

        #region "上传参数"

        /// <summary>
        /// Compared with the length of Path.GetFileName, so the directory part does not count.
        /// </summary>
        private readonly int intMaxFileNameLength = 200;     //支持的最大文件名长度（字符数量）

        /// <summary>
        /// Number of slices and worker threads. It sizes the shared status arrays and is sent to
        /// the service as the packet count. With 1, a single thread sends the whole file.
        /// </summary>
        private readonly int intThreadCount = 1;             //线程数量（单线程模式）

        /// <summary>
        /// Bytes per UploadFile SOAP call. A 1,200,000-byte slice goes out as 512000, 512000 and
        /// 176000 bytes.
        /// </summary>
        private readonly int intBufferSize = 512000;         //每次发送的数据包大小

        /// <summary>
        /// Milliseconds a failed worker waits before starting its replacement thread.
        /// </summary>
        private readonly int intThreadSleepTime = 500;       //线程中止一段时间后再重新启动

        /// <summary>
        /// Milliseconds (one hour), assigned to the SOAP client in the constructor.
        /// </summary>
        private readonly int intWebServiceTimeOut = 3600000; //Web服务超时时间

        #endregion

        #region "属性"

        /// <summary>
        /// Expects Base64 DES ciphertext. If decryption fails the URL becomes empty, and UploadFile
        /// then stops with the configuration error.
        /// </summary>
        public string ReceiveDataServiceURL
        {
            set { receiveDataService.Url = DecryptString(value, strEncryptionKey); }
        }

        private string strUserCode = string.Empty;

        /// <summary>
        /// This setter and Password's both rebuild the whole header from the two stored fields, so
        /// the header ends up holding both values whichever is set first.
        /// </summary>
        public string UserCode
        {
            set
            {
                strUserCode = value;

                CredentialSoapHeader header = new CredentialSoapHeader();
                header.UserCode = strUserCode;
                header.Password = strPassword;
                receiveDataService.CredentialSoapHeaderValue = header;
            }
        }

        private string strPassword = string.Empty;

        /// <summary>
        /// Same header rebuild as UserCode, keeping the stored UserCode.
        /// </summary>
        public string Password
        {
            set
            {
                strPassword = value;

                CredentialSoapHeader header = new CredentialSoapHeader();
                header.UserCode = strUserCode;
                header.Password = strPassword;
                receiveDataService.CredentialSoapHeaderValue = header;
            }
        }

        private string strUserGuid = string.Empty;

        public string UserGuid
        {
            set { strUserGuid = value; }
        }

        private string strUserName = string.Empty;

        public string UserName
        {
            set { strUserName = value; }
        }

        private string strSubSystemGuid = string.Empty;

        public string SubSystemGuid
        {
            set { strSubSystemGuid = value; }
        }

        /// <summary>
        /// The one value serves as both the description and the pattern of a single filter entry,
        /// so "*.doc;*.pdf" becomes "*.doc;*.pdf|*.doc;*.pdf".
        /// </summary>
        public string FileTypes
        {
            set { openFileDialog.Filter = string.Format("{0}|{0}", value); }
        }

        /// <summary>
        /// Limit in kilobytes, where 0 means no limit. For example, 2048 rejects any file larger
        /// than 2,097,152 bytes.
        /// </summary>
        private int intFileSizeLimit = 0;

        public int FileSizeLimit
        {
            set { intFileSizeLimit = value; }
        }

        private int intFileUploadLimit = 0;

        public int FileUploadLimit
        {
            set { intFileUploadLimit = value; }
        }

        /// <summary>
        /// Only used when ServerFileName is empty at upload time. When true, the server name is a
        /// GUID plus the original extension, or the service's recorded name when resuming. When
        /// false, the client file name is kept.
        /// </summary>
        private bool bIsUseNewFileName = true;

        public bool IsUseNewFileName
        {
            set { bIsUseNewFileName = value; }
        }

        private string strNewFilePath = string.Empty;

        /// <summary>
        /// Decrypted like the service URL, then given a trailing backslash so the service gets a
        /// directory: D:\Files becomes D:\Files\. An empty result stays empty, and UploadFile
        /// refuses it.
        /// </summary>
        public string NewFilePath
        {
            set
            {
                strNewFilePath = DecryptString(value, strEncryptionKey);
                strNewFilePath = string.IsNullOrEmpty(strNewFilePath) || strNewFilePath.EndsWith("\\") ? strNewFilePath : strNewFilePath + "\\";
            }
        }

        /// <summary>
        /// Upload identifier, taken from the breakpoint row or newly generated. It is sent with
        /// every chunk and cleared by RefreshUI after the completion event.
        /// </summary>
        private string strAttach_Guid = string.Empty;

        /// <summary>
        /// Token, SignedToken and Cert are packed into arrToken in that order and sent with every
        /// chunk.
        /// </summary>
        private string strToken = string.Empty;

        public string Token
        {
            set { strToken = value; }
        }

        private string strSignedToken = string.Empty;

        public string SignedToken
        {
            set { strSignedToken = value; }
        }

        private string strCert = string.Empty;

        public string Cert
        {
            set { strCert = value; }
        }

        private string strFileFullName = string.Empty;

        /// <summary>
        /// BrowseFile sets this. UploadFile refuses any value that differs from the dialog's
        /// FileName, so a path assigned by script alone is not uploaded. RefreshUI clears it after
        /// completion.
        /// </summary>
        public string FileFullName
        {
            get { return strFileFullName; }
            set { strFileFullName = value; }
        }

        private string strServerFileName = string.Empty;

        /// <summary>
        /// If set before UploadFile, it is used as-is instead of a generated or resumed name. It is
        /// cleared after completion, so the next upload chooses again.
        /// </summary>
        public string ServerFileName
        {
            get { return strServerFileName; }
            set { strServerFileName = value; }
        }

        /// <summary>
        /// BDBH and SolutionsName are only passed through unchanged to each UploadFile SOAP call.
        /// </summary>
        private string strBDBH = string.Empty;

        public string BDBH
        {
            get { return strBDBH; }
            set { strBDBH = value; }
        }

        private string strSolutionsName = string.Empty;

        public string SolutionsName
        {
            get { return strSolutionsName; }
            set { strSolutionsName = value; }
        }

        /// <summary>
        /// Format "client name|server name|server timestamp|GUID". UploadFile fills it before any
        /// data is sent, so it can describe an upload that is still running or later fails.
        /// </summary>
        private string strUploadedFiles = string.Empty;

        public string UploadedFiles
        {
            get { return strUploadedFiles; }
        }

        private string strServerSaveFileName = string.Empty;

        #endregion

        #endregion

        #region "公共方法"

        /// <summary>
        /// Raised on the UI thread from RefreshUI once every slice has finished. The message is
        /// empty on success, otherwise the error of the last failed slice in index order.
        /// </summary>
        public delegate void UploadCompletedEventHandler(string strClientFileName, string strServerFileName, string strMessage, string strAttach_Guid);

        public event UploadCompletedEventHandler OnUploadCompleted;

        /// <summary>
        /// The dialog is owned by this control. Cancelling leaves the previous selection in place.
        /// </summary>
        public void BrowseFile()
        {
            if (openFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                strFileFullName = openFileDialog.FileName;
            }
        }

        #region "上传文件"

        /// <summary>
        /// Set false by UploadFile and by each worker after every chunk, and true by the worker
        /// that finds all slices finished.
        /// </summary>
        private bool bIsComplete = false;

        /// <summary>
        /// Holds UploadFile's return value. Sending runs on worker threads, so a started upload
        /// normally returns empty, and the final result arrives only through OnUploadCompleted.
        /// </summary>
        private string strMessage = string.Empty;

        /// <summary>
        /// One proxy is shared by UploadFile (breakpoint and server time) and every worker thread
        /// (chunks). Its Url and credential header come from the property setters.
        /// </summary>
        private ReceiveDataService.ReceiveDataService receiveDataService = new ReceiveDataService.ReceiveDataService();

        /// <summary>
        /// Checks run in order: configuration, dialog selection, existence, name length, file type,
        /// then size after hashing. Each failure shows a message box and returns that text; on
        /// success the workers are started and the method returns immediately.
        /// </summary>
        public string UploadFile()
        {
            #region "检查"

            if (string.IsNullOrEmpty(receiveDataService.Url) || string.IsNullOrEmpty(strNewFilePath))
            {
                strMessage = "配置错误！";
                MessageBox.Show(strMessage);
                return strMessage;
            }

            //只上传用户在对话框中选择的文件
            if (strFileFullName != openFileDialog.FileName)
            {
                strMessage = "请通过浏览选择要上传的文件！";
                MessageBox.Show(strMessage);
                return strMessage;
            }

            //文件不存在
            if (!File.Exists(strFileFullName))
            {
                strMessage = "源文件不存在！" + strFileFullName;
                MessageBox.Show(strMessage);
                return strMessage;
            }

            //文件名称过长
            if (Path.GetFileName(strFileFullName).Length > intMaxFileNameLength)
            {
                strMessage = string.Format("源文件名长度不能超过 {0} 个字符！", intMaxFileNameLength);
                MessageBox.Show(strMessage);
                return strMessage;
            }

            //文件类型不允许
            if (regInvalidFileTypes.IsMatch(Path.GetFileName(strFileFullName)))
            {
                strMessage = "不能上传该类型的文件！";
                MessageBox.Show(strMessage);
                return strMessage;
            }

            //计算文件的哈希值
            FileStream fileStream = new FileStream(strFileFullName, FileMode.Open, FileAccess.Read);
            // The whole file is hashed twice through one stream. The Seek back to 0 is required
            // because SHA1 leaves the stream at the end, and MD5 would otherwise hash no bytes.
            // Both hashes identify the file to the service when it looks up earlier progress.
            SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
            byte[] arrFileSHA1 = sha1.ComputeHash(fileStream);
            fileStream.Seek(0, SeekOrigin.Begin);
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] arrFileMD5 = md5.ComputeHash(fileStream);

            //获得文件大小，已经发送的文件大小归零
            longFileSize = fileStream.Length;
            // Shared progress counter, reset here and later raised by already-received bytes and
            // by every chunk the workers send.
            longSendSize = 0;

            //关闭文件流
            fileStream.Close();
            fileStream.Dispose();

            //文件大小不允许
            if (longFileSize == 0)
            {
                strMessage = "文件大小为 0 字节，不能上传！";
                MessageBox.Show(strMessage);
                return strMessage;
            }
            // 1024L forces long arithmetic. A limit of 3,000,000 KB means 3,072,000,000 bytes,
            // which is more than int can hold.
            if (intFileSizeLimit != 0 && longFileSize > intFileSizeLimit * 1024L)
            {
                strMessage = string.Format("文件超过限制的大小（{0}KB），不能上传！", intFileSizeLimit);
                MessageBox.Show(strMessage);
                return strMessage;
            }

            #endregion

            #region "上传文件"

            // Reset before any worker starts, so a previous upload's abort or completion does not
            // leak into this one.
            bIsComplete = false;
            bIsAbort = false;
            strMessage = string.Empty;

            //更新用户界面
            if (this.IsHandleCreated)
            {
                refreshUIDelegate = new RefreshUIDelegate(RefreshUI);
                // 5 percent marks the start; SendData then maps sent bytes into the range 5 to
                // 100.
                this.BeginInvoke(refreshUIDelegate, new object[] { bIsComplete, strMessage, 5 });
            }

            #region "获取断点续传信息"

            //数字认证

            string[] arrToken = new string[3] { strToken, strSignedToken, strCert };

            //获取断点续传信息

            DataSet dsUploadBreakpoint = receiveDataService.GetUploadBreakpoint(strSubSystemGuid, arrFileSHA1, arrFileMD5);

            //文件云唯一标识

            strAttach_Guid = string.Empty;

            //服务器端保存的文件名称

            DataRow drOne = null;

            // No breakpoint row means a fresh upload with a new GUID; otherwise the first row
            // supplies the GUID and, when generated names are on, the stored server name. In both
            // branches a ServerFileName that is already set wins.
            if (dsUploadBreakpoint == null || dsUploadBreakpoint.Tables["dtUploadBreakpoint"] == null || dsUploadBreakpoint.Tables["dtUploadBreakpoint"].Rows.Count == 0)
            {
                strAttach_Guid = Guid.NewGuid().ToString(); //获得一个新的标识GUID

                if (string.IsNullOrEmpty(strServerFileName))
                {
                    //基于断点续传接口的系统指定文件名称时，就无法实现断点续传
                    if (bIsUseNewFileName)
                    {
                        // For example, a GUID followed by ".pdf" for a PDF source file.
                        strServerFileName = string.Format("{0}{1}", Guid.NewGuid(), Path.GetExtension(strFileFullName));
                    }
                    else
                    {
                        strServerFileName = Path.GetFileName(strFileFullName);
                    }
                }
            }
            else
            {
                drOne = dsUploadBreakpoint.Tables["dtUploadBreakpoint"].Rows[0]; //获得已经存在的第一个文件

                strAttach_Guid = drOne["GUID"].ToString();

                if (string.IsNullOrEmpty(strServerFileName))
                {
                    //基于断点续传接口的系统指定文件名称时，就无法实现断点续传
                    if (bIsUseNewFileName)
                    {
                        // Reusing the service's recorded name lets resumed chunks reach the same
                        // stored file.
                        strServerFileName = drOne["ServerFileName"].ToString();
                    }
                    else
                    {
                        strServerFileName = Path.GetFileName(strFileFullName);
                    }
                }
            }

            //获取服务器端时间

            DateTime dtServerDateTime = receiveDataService.GetServerDateTime();
            // The server's clock, in 24-hour format, so the timestamp in UploadedFiles follows
            // server time rather than the client's.
            string strTimestamp = dtServerDateTime.ToString("yyyy-MM-dd HH:mm:ss");

            //保存已经上传的文件信息

            strUploadedFiles = string.Format("{0}|{1}|{2}|{3}", Path.GetFileName(strFileFullName), strServerFileName, strTimestamp, strAttach_Guid);

            #endregion

            #region "发送文件数据"

            //线程完成状态

            bool[] bIsCompletedArray = new bool[intThreadCount];

            //线程返回错误信息

            string[] strErrors = new string[intThreadCount];

            //每个线程运行次数（最多3次）

            int[] intRunningCountArray = new int[intThreadCount];

            //每个文件数据包大小（多线程）

            long longPacketSize = longFileSize / intThreadCount;

            //初始化变量

            for (int i = 0; i < intThreadCount; i++)
            {
                bIsCompletedArray[i] = false;

                strErrors[i] = string.Empty;

                intRunningCountArray[i] = 0;
            }

            // SendData reads this 14-element array by position, so the order must match its
            // indexes. Worker i starts at longPacketSize*i, and the last worker also takes the
            // remainder: 1,000,003 bytes over 2 threads gives 500001 bytes from 0 and 500002 bytes
            // from 500001. Element 13 is ReceivedLength from the row whose PackedID equals i, or
            // 0. The shared arrays are passed by reference, so workers report back into them.
            object[] arrParameters = null;

            DataRow[] arrResultRows = null;

            //启动线程

            for (int i = 0; i < intThreadCount; i++)
            {
                //创建线程
                Thread newThread = new Thread(new ParameterizedThreadStart(SendData));

                //线程起始参数
                arrParameters = new object[]
                                {
                                    strAttach_Guid,                    //文件唯一标识
                                    intThreadCount,                    //线程数量
                                    i,                                 //线程的唯一编号
                                    strFileFullName,                   //客户端文件绝对路径
                                    longPacketSize * i,                //文件数据起始位置
                                    i == intThreadCount - 1 ? longPacketSize + longFileSize % intThreadCount : longPacketSize, //发送的文件字节数量
                                    bIsCompletedArray,                 //线程完成状态
                                    strErrors,                         //线程返回错误信息
                                    arrFileSHA1,                       //文件的 SHA1 哈希值
                                    arrFileMD5,                        //文件的 MD5 哈希值
                                    strServerFileName,                 //用户自定义的文件名或本控件生成的随机文件名
                                    intRunningCountArray,              //线程已经运行次数
                                    arrToken,                          //数字认证
                                    (dsUploadBreakpoint == null || dsUploadBreakpoint.Tables["dtUploadBreakpoint"] == null || dsUploadBreakpoint.Tables["dtUploadBreakpoint"].Rows.Count == 0) ? 0 :
                                        ((arrResultRows = dsUploadBreakpoint.Tables["dtUploadBreakpoint"].Select("PackedID=" + i.ToString())).Length == 0 ? 0
                                            : Convert.ToInt64(arrResultRows[0]["ReceivedLength"])) //已经上传的文件数据包长度
                                };

                //已经上传的文件数据计入已发送的文件长度
                longSendSize += Convert.ToInt64(arrParameters[13]);

                // Resumed bytes were added to longSendSize before the start, so progress resumes
                // where it left off. UploadFile does not wait for the thread.
                newThread.Start(arrParameters);
            }

            #endregion

            #endregion

            // Normally empty here, since strMessage was cleared before the workers started.
            return strMessage;
        }

        #endregion

        #region "中止操作"

        /// <summary>
        /// Workers poll this between chunks, so a SOAP call already in progress still completes.
        /// UploadFile resets it.
        /// </summary>
        private bool bIsAbort = false;

        public void Abort()
        {
            bIsAbort = true;
        }

        #endregion

        #endregion

        #region "内部方法"

        #region "加密解密"

        /// <summary>
        /// Base64 text is decoded, DES-decrypted with the default CBC mode and PKCS7 padding, and
        /// read as UTF-8. Any exception, including from bad Base64 or a bad key, yields an empty
        /// string, which callers treat as missing configuration.
        /// </summary>
        private string DecryptString(string strSourceString, string strEncryptionKey)
        {
            try
            {
                byte[] arrKey = Encoding.UTF8.GetBytes(strEncryptionKey.Substring(0, 8));
                byte[] arrIV = iv;
                byte[] arrDataByteArray = Convert.FromBase64String(strSourceString);

                DESCryptoServiceProvider desCryptoServiceProvider = new DESCryptoServiceProvider();
                MemoryStream memoryStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(memoryStream, desCryptoServiceProvider.CreateDecryptor(arrKey, arrIV), CryptoStreamMode.Write);

                cryptoStream.Write(arrDataByteArray, 0, arrDataByteArray.Length);
                // FlushFinalBlock processes the last block and removes padding; without it the
                // final bytes would be missing from memoryStream.
                cryptoStream.FlushFinalBlock();

                return Encoding.UTF8.GetString(memoryStream.ToArray());
            }
            catch
            {
                return string.Empty;
            }
        }

        #endregion

        #region "发送文件数据"

        /// <summary>
        /// Total size, written by UploadFile and read by workers as the file length they send and
        /// as the progress divisor.
        /// </summary>
        private long longFileSize = 0; //客户端文件大小

        /// <summary>
        /// Bytes counted as sent, including bytes the service already had. It starts at 0 in
        /// UploadFile, and each worker adds to it.
        /// </summary>
        private long longSendSize = 0; //已经发送的文件长度

        /// <summary>
        /// Worker body. It sends its slice from slice start plus already-received bytes up to slice
        /// end, one chunk per SOAP call. After each accepted chunk it advances element 13 of the
        /// shared parameter array. If an exception then hits, the replacement thread gets that same
        /// array and resumes after the last accepted chunk. It finally marks its slice complete.
        /// </summary>
        private void SendData(object o)
        {
            object[] arrParameters = o as object[];

            string strAttach_Guid = arrParameters[0].ToString();
            int intThreadCount = Convert.ToInt32(arrParameters[1]);
            int intThreadSerial = Convert.ToInt32(arrParameters[2]);
            string strFilePath = arrParameters[3].ToString();
            long longFilePosition = Convert.ToInt64(arrParameters[4]);
            long longFileLength = Convert.ToInt64(arrParameters[5]);
            bool[] bIsCompletedArray = arrParameters[6] as bool[];
            string[] strErrors = arrParameters[7] as string[];
            byte[] arrFileSHA1 = arrParameters[8] as byte[];
            byte[] arrFileMD5 = arrParameters[9] as byte[];
            string strServerFileName = arrParameters[10].ToString();
            int[] intRunningCountArray = arrParameters[11] as int[];
            string[] arrToken = arrParameters[12] as string[];
            long longAlreadyReceivedLength = Convert.ToInt64(arrParameters[13]);

            //线程字节数组

            byte[] arrThreadBytes = null;

            #region "发送数据"

            // Example: a slice at 0 of 1,200,000 bytes with 512000 already received gives begin
            // 512000 and end 1,199,999, both inclusive.
            long longBeginPosition = longFilePosition + longAlreadyReceivedLength;
            long longEndPosition = longFilePosition + longFileLength - 1;

            FileStream fileStream = null;

            try
            {
                //文件数据
                fileStream = new FileStream(strFilePath, FileMode.Open, FileAccess.Read);

                // Stops when the slice is sent, Abort was called, or the service returned an error
                // string.
                while (longBeginPosition <= longEndPosition && !bIsAbort)
                {
                    //定位文件流位置
                    fileStream.Seek(longBeginPosition, SeekOrigin.Begin);

                    //设置一次发送的数据包大小
                    if (longBeginPosition + intBufferSize - 1 <= longEndPosition)
                    {
                        // A full buffer when a whole chunk fits before the slice end. Otherwise
                        // the size is the slice length modulo the buffer size: for 1,200,000
                        // bytes, the chunk at 1,024,000 is 176000 bytes.
                        arrThreadBytes = new byte[intBufferSize];
                    }
                    else
                    {
                        arrThreadBytes = new byte[Convert.ToInt32(longFileLength % intBufferSize)];
                    }

                    //读取一个发送的数据包
                    fileStream.Read(arrThreadBytes, 0, arrThreadBytes.Length);

                    //更新文件开始位置
                    longBeginPosition = longBeginPosition + arrThreadBytes.Length;

                    //发送 SOAP 过程
                    strErrors[intThreadSerial] = receiveDataService.UploadFile(strUserGuid, strUserName, strSubSystemGuid, arrToken[0], arrToken[1], arrToken[2], strBDBH, strSolutionsName, strAttach_Guid, longFileSize, arrFileSHA1, arrFileMD5, intThreadCount, intThreadSerial, arrThreadBytes, Path.GetFileName(strFileFullName), strNewFilePath, strServerFileName);
                    // A non-empty reply from the service counts as a failure, and an empty one as
                    // acceptance. The client file name sent comes from the strFileFullName field,
                    // not from strFilePath.
                    if (!string.IsNullOrEmpty(strErrors[intThreadSerial]))
                    {
                        //发送不成功时，就退出消息循环并返回
                        break;
                    }

                    //发送成功后增加已经发送的文件字节数
                    arrParameters[13] = Convert.ToInt64(arrParameters[13]) + arrThreadBytes.Length; //线程本次从服务器获得的已经发送的文件长度，包括数据库中保存的 + 本次运行成功发送的数据长度
                    longSendSize += arrThreadBytes.Length; //总发送字节数量

                    bIsComplete = false;
                    strMessage = string.Empty;
                    if (this.IsHandleCreated)
                    {
                        refreshUIDelegate = new RefreshUIDelegate(RefreshUI);
                        // Decimal division avoids integer truncation: 512000 of 1,200,000 gives
                        // 40.96 of 95, which rounds to 41, plus 5 makes 46; a full send gives 100.
                        this.BeginInvoke(refreshUIDelegate, new object[] { bIsComplete, strMessage, Convert.ToInt32(Convert.ToDecimal(longSendSize) / longFileSize * 95) + 5 });
                    }
                }

                //中止时尚未发送完，返回中止信息
                if (bIsAbort && longBeginPosition <= longEndPosition && string.IsNullOrEmpty(strErrors[intThreadSerial]))
                {
                    // Only an abort that leaves bytes unsent and has no earlier error produces
                    // this message. An abort after the last chunk still counts as success.
                    strErrors[intThreadSerial] = "上传已中止！";
                }

                //关闭文件
                fileStream.Close();
                fileStream.Dispose();
            }
            catch (Exception ex)
            {
                //关闭文件，重新运行时再打开
                if (fileStream != null)
                {
                    // The replacement thread opens the file again.
                    fileStream.Close();
                }

                // The count is per slice and shared across replacement threads, so a slice gets at
                // most 3 restarts (4 runs) before the exception message becomes its error. The
                // failing thread returns without marking completion and leaves that to its
                // replacement.
                if (intRunningCountArray[intThreadSerial] < 3) //出错后重新运行，但最多再试3次，这是为了应对内存溢出或网络不稳定
                {
                    //线程运行次数加1
                    intRunningCountArray[intThreadSerial] = intRunningCountArray[intThreadSerial] + 1;

                    //出错后暂停一段时间后再运行
                    Thread.Sleep(intThreadSleepTime);

                    //创建线程
                    Thread newThread = new Thread(new ParameterizedThreadStart(SendData));

                    //启动线程
                    newThread.Start(arrParameters);

                    //退出
                    return;
                }
                else
                {
                    strErrors[intThreadSerial] = ex.Message;
                }
            }

            #endregion

            #region "线程完成"

            //本次线程完成发送操作

            bIsCompletedArray[intThreadSerial] = true;

            //检查所有线程是否都完成了发送操作

            bool bIsAllCompleted = true;

            //获得上传错误信息

            string strSendFileErrors = string.Empty;

            // The scan stops at the first unfinished slice, so only a worker that sees every slice
            // finished posts the final update. The error kept is the last non-empty one in index
            // order.
            for (int i = 0; i < intThreadCount; i++)
            {
                if (!bIsCompletedArray[i])
                {
                    bIsAllCompleted = false;
                    break;
                }
                else
                {
                    if (!string.IsNullOrEmpty(strErrors[i]))
                    {
                        strSendFileErrors = strErrors[i];
                    }
                }
            }

            //检查是否全部发送

            if (bIsAllCompleted)
            {
                //所有发送线程都已经完成

                bIsComplete = true;
                strMessage = strSendFileErrors;

                //更新客户机上的用户界面

                if (this.IsHandleCreated)
                {
                    refreshUIDelegate = new RefreshUIDelegate(RefreshUI);
                    // Percent 0 returns the progress bar to empty after the completion event.
                    this.BeginInvoke(refreshUIDelegate, new object[] { bIsComplete, strMessage, 0 });
                }
            }

            #endregion

        }

        #endregion

        #region "不安全的过程间调用"

        /// <summary>
        /// Worker threads reach controls only through this delegate, by queuing it on the UI thread
        /// with BeginInvoke.
        /// </summary>
        private delegate void RefreshUIDelegate(bool bIsComplete, string strMessage, int intPercent);

        private RefreshUIDelegate refreshUIDelegate;

        #endregion

        #region "刷新用户界面"

        /// <summary>
        /// Runs on the UI thread. The event is raised before the fields are cleared, so handlers
        /// receive the file names. Code that reads FileFullName or ServerFileName after the event
        /// finds them empty.
        /// </summary>
        private void RefreshUI(bool bIsComplete, string strMessage, int intPercent)
        {
            if (bIsComplete)
            {
                if (OnUploadCompleted != null)
                {
                    OnUploadCompleted(Path.GetFileName(strFileFullName), strServerFileName, strMessage, strAttach_Guid);
                }

                strAttach_Guid = string.Empty;
                strFileFullName = string.Empty;
                strServerFileName = string.Empty;
            }

            // A negative value skips the bar. The calls shown pass 5, values from 5 to 100, and 0,
            // all inside the bar's default 0 to 100 range; a value outside that range makes
            // ProgressBar throw.
            if (intPercent >= 0)
            {
                pbPercent.Value = intPercent;
            }

            // Pumps pending window messages inside this call, so the bar can repaint and other
            // queued invocations can run before it returns.
            Application.DoEvents();
        }

        #endregion

        #region "安全标识"

        /// <summary>
        /// Both flags are always reported as supported. For the dispatch IIDs the enabled value is
        /// the caller flag, for the persistence IIDs the data flag, each subject to its field. Any
        /// other IID returns E_NOINTERFACE; the initial E_FAIL is overwritten in every branch.
        /// </summary>
        public int GetInterfaceSafetyOptions(ref Guid riid, ref int pdwSupportedOptions, ref int pdwEnabledOptions)
        {
            int hr = E_FAIL;
            string iid = riid.ToString("B").ToUpper();

            pdwSupportedOptions = INTERFACESAFE_FOR_UNTRUSTED_CALLER | INTERFACESAFE_FOR_UNTRUSTED_DATA;
            switch (iid)
            {
                case _IID_IDispatch:
                case _IID_IDispatchEx:
                    hr = S_OK;
                    pdwEnabledOptions = 0;
                    if (_fSafeForScripting == true)
                        pdwEnabledOptions = INTERFACESAFE_FOR_UNTRUSTED_CALLER;
                    break;
                case _IID_IPersistStorage:
                case _IID_IPersistStream:
                case _IID_IPersistPropertyBag:
                    hr = S_OK;
                    pdwEnabledOptions = 0;
                    if (_fSafeForInitializing == true)
                        pdwEnabledOptions = INTERFACESAFE_FOR_UNTRUSTED_DATA;
                    break;
                default:
                    hr = E_NOINTERFACE;
                    break;
            }
            return hr;
        }

        /// <summary>
        /// Returns S_OK only when the requested bits, masked by dwOptionSetMask, equal exactly the
        /// single flag that fits that interface and its field is true; nothing is stored. For
        /// example, requesting both flags (3) for IDispatch leaves E_FAIL.
        /// </summary>
        public int SetInterfaceSafetyOptions(ref Guid riid, int dwOptionSetMask, int dwEnabledOptions)
        {
            int hr = E_FAIL;
            string iid = riid.ToString("B").ToUpper();
            switch (iid)
            {
                case _IID_IDispatch:
                case _IID_IDispatchEx:
                    if (((dwEnabledOptions & dwOptionSetMask) == INTERFACESAFE_FOR_UNTRUSTED_CALLER) && _fSafeForScripting == true)
                        hr = S_OK;
                    break;
                case _IID_IPersistStorage:
                case _IID_IPersistStream:
                case _IID_IPersistPropertyBag:
                    if (((dwEnabledOptions & dwOptionSetMask) == INTERFACESAFE_FOR_UNTRUSTED_DATA) && _fSafeForInitializing == true)
                        hr = S_OK;
                    break;
                default:
                    hr = E_NOINTERFACE;
                    break;
            }
            return hr;
        }

        #endregion

        #endregion

    }
}
