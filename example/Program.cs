/*
 * Hosts the upload control in a WinForms window in place of a web page. The constructor reads up
 * to three command-line arguments: service address, save folder and file types. It encrypts the
 * address and folder with EncryptString before assigning them, sets fixed demo credentials, and
 * wires three buttons to BrowseFile, UploadFile and Abort. Button results and OnUploadCompleted
 * arguments both go through ShowMessage to the label and the console. The control field is public,
 * and the tests drive this same instance through it.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace MideVan.ActiveX.FileUpload.Example
{
    //宿主示例：代替网页承载上传控件，设置控件属性，调用 BrowseFile、UploadFile 和 Abort
    //命令行参数：[服务地址] [保存文件夹] [文件类型]
    public class Program : Form
    {
        #region "初始化"

        public readonly FileUpload fileUpload = new FileUpload();

        private readonly Label lblMessage = new Label();

        public Program(string[] args)
        {
            #region "设置控件属性"

            // Missing arguments fall back to defaults. With no arguments, for example, the address
            // is the localhost service and the folder is "Upload", both passed in encrypted form,
            // while FileTypes and the credentials are assigned as plain text.
            fileUpload.ReceiveDataServiceURL = EncryptString(args.Length > 0 ? args[0] : "http://localhost:8080/ReceiveDataService.asmx");
            fileUpload.NewFilePath = EncryptString(args.Length > 1 ? args[1] : "Upload");
            fileUpload.FileTypes = args.Length > 2 ? args[2] : "*.*";
            fileUpload.UserCode = "demo";
            fileUpload.Password = "demo";
            fileUpload.UserGuid = "6F9619FF-8B86-D011-B42D-00C04FC964FF";
            fileUpload.UserName = "Demo";
            fileUpload.SubSystemGuid = "0E984725-C51C-4BF4-9960-E1C80E27ABA0";
            // The handler also appends UploadedFiles, which after a successful upload holds client
            // name|server name|timestamp|GUID, as the tests check.
            fileUpload.OnUploadCompleted += (strClientFileName, strServerFileName, strMessage, strAttach_Guid) =>
                ShowMessage(string.Format("完成：{0} | {1} | {2} | {3}\r\n{4}", strClientFileName, strServerFileName, strMessage, strAttach_Guid, fileUpload.UploadedFiles));

            #endregion

            #region "界面"

            FlowLayoutPanel pnlButtons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 32 };
            // BrowseFile returns nothing, so the chosen path is read back from FileFullName
            // afterwards. UploadFile returns a message at once, empty once the upload starts, and
            // the final result arrives later through OnUploadCompleted.
            AddButton(pnlButtons, "Browse", () => { fileUpload.BrowseFile(); ShowMessage(fileUpload.FileFullName); });
            AddButton(pnlButtons, "Upload", () => ShowMessage(fileUpload.UploadFile()));
            AddButton(pnlButtons, "Abort", () => fileUpload.Abort());

            // WinForms docks in reverse order of adding, so the button panel takes the top edge,
            // the control sits below it, and the label added first fills what is left.
            fileUpload.Dock = DockStyle.Top;
            lblMessage.Dock = DockStyle.Fill;
            Controls.Add(lblMessage);
            Controls.Add(fileUpload);
            Controls.Add(pnlButtons);
            Text = "MideVan.ActiveX.FileUpload";
            ClientSize = new System.Drawing.Size(600, 160);

            #endregion
        }

        private static void AddButton(FlowLayoutPanel pnlButtons, string strText, Action action)
        {
            Button btn = new Button { Text = strText };
            // The Click arguments are dropped, so each button just runs its action.
            btn.Click += (sender, e) => action();
            pnlButtons.Controls.Add(btn);
        }

        private void ShowMessage(string strMessage)
        {
            lblMessage.Text = strMessage;
            Console.WriteLine(strMessage);
        }

        #endregion

        #region "加密"

        //与控件的 DecryptString 相反：同一密钥、零向量、DES 加密后 Base64 编码，网页的服务器端也这样加密
        public static string EncryptString(string strSourceString)
        {
            // DES takes an 8-byte key, so only the first eight characters of the key string are
            // used. The all-zero 8-byte array is the IV.
            byte[] arrKey = Encoding.UTF8.GetBytes("ENCRYPTION_KEY_PLACEHOLDER".Substring(0, 8));
            byte[] arrDataByteArray = Encoding.UTF8.GetBytes(strSourceString);

            MemoryStream memoryStream = new MemoryStream();
            CryptoStream cryptoStream = new CryptoStream(memoryStream, new DESCryptoServiceProvider().CreateEncryptor(arrKey, new byte[8]), CryptoStreamMode.Write);
            cryptoStream.Write(arrDataByteArray, 0, arrDataByteArray.Length);
            // FlushFinalBlock writes the padded last block; without it the stream would lack that
            // block. A 6-byte input such as "Upload" pads to one 8-byte block, which encodes to 12
            // Base64 characters.
            cryptoStream.FlushFinalBlock();

            return Convert.ToBase64String(memoryStream.ToArray());
        }

        #endregion

        /// <summary>
        /// WinForms dialogs and hosted COM controls need a single-threaded apartment.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            Application.Run(new Program(args));
        }
    }
}
