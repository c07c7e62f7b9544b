/*
 * Drives the control end to end inside the example window. Each test writes a random file into its
 * own temp folder and picks it in the real open-file dialog by filling the dialog's controls from
 * a timer. It then calls UploadFile and pumps messages until OnUploadCompleted stores its four
 * arguments. Upload results are compared byte for byte with the file saved under the upload
 * folder. Check tests close the message box the control raises and assert the refusal text and an
 * empty UploadedFiles. xUnit creates a new instance, and so a new window, for each test and
 * disposes it afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using MideVan.ActiveX.FileUpload.Example;
using Xunit;

namespace MideVan.ActiveX.FileUpload.Tests
{
    //控件由示例窗口承载，如同网页承载它；服务为 stubs/ 中的替身
    public class UploadTests : IDisposable
    {
        #region "测试环境"

        private readonly Program program = new Program(new string[0]);

        /// <summary>
        /// Four levels up from the test output folder lies stubs/Upload, where the saved files are
        /// read back.
        /// </summary>
        private readonly string strUploadPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/Upload");

        /// <summary>
        /// Filled by the completion handler. Upload resets it to null first, so a result from an
        /// earlier upload is not mistaken for the current one.
        /// </summary>
        private string[] arrCompleted;

        public UploadTests()
        {
            program.fileUpload.OnUploadCompleted += (strClientFileName, strServerFileName, strMessage, strAttach_Guid) =>
                arrCompleted = new[] { strClientFileName, strServerFileName, strMessage, strAttach_Guid };
            // The window is shown, not run with Application.Run, so messages are processed only in
            // PumpUntil and in modal loops.
            program.Show();
        }

        public void Dispose()
        {
            program.Dispose();
        }

        //文件放在单独的文件夹中：对话框会打开所在文件夹中的文件，临时文件夹中测试进程的管道会使它挂起
        private static string CreateFile(string strExtension, int intLength)
        {
            // The extension may contain a folder. For example, ".com/data.json" gives a folder
            // "<guid>.com" holding data.json, which is why the directory of the full name is
            // created.
            string strFileFullName = Path.Combine(Path.GetTempPath(), "FileUploadTests", Guid.NewGuid() + strExtension);
            Directory.CreateDirectory(Path.GetDirectoryName(strFileFullName));
            byte[] arrContent = new byte[intLength];
            new Random().NextBytes(arrContent);
            File.WriteAllBytes(strFileFullName, arrContent);
            return strFileFullName;
        }

        //处理消息，直到条件成立
        private static void PumpUntil(Func<bool> condition)
        {
            // The loop stops after about 60 seconds (6000 rounds of 10 ms); the final assert fails
            // the test if the condition still does not hold.
            for (int i = 0; i < 6000 && !condition(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(condition());
        }

        //上传直到 OnUploadCompleted；bIsAbort 时在服务收到第一个数据包后中止
        private string[] Upload(string strFileFullName, bool bIsAbort = false)
        {
            arrCompleted = null;
            Choose(strFileFullName);
            Assert.Equal(string.Empty, program.fileUpload.UploadFile());
            if (bIsAbort)
            {
                // Waits until the server file named in the second '|' field of UploadedFiles
                // exists, meaning the first packet was written, then aborts.
                PumpUntil(() => File.Exists(Path.Combine(strUploadPath, program.fileUpload.UploadedFiles.Split('|')[1])));
                program.fileUpload.Abort();
            }
            PumpUntil(() => arrCompleted != null);
            return arrCompleted;
        }

        private static Control[] AllControls(Control control)
        {
            // Flattens the control tree depth first, each parent before its children.
            return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(AllControls(c))).ToArray();
        }

        //模态窗口（消息框、打开文件对话框）出现时交给 action 处理
        private static void OnModal(Action<Form> action)
        {
            // A Forms timer ticks on the UI thread, so it still fires inside the modal loop of a
            // dialog or message box. Disposing it on the first hit makes the action run only once.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                Form modal = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                if (modal != null)
                {
                    timer.Dispose();
                    action(modal);
                }
            };
            timer.Start();
        }

        //如同用户，在打开文件对话框中选择文件
        private void Choose(string strFileFullName)
        {
            OnModal(modal =>
            {
                // The last control whose type is exactly ComboBox is taken as the file-name box;
                // the Open button is found by its English text.
                AllControls(modal).OfType<ComboBox>().Last(c => c.GetType() == typeof(ComboBox)).Text = strFileFullName;
                AllControls(modal).OfType<Button>().First(b => b.Text.Contains("Open")).PerformClick();
            });
            // BrowseFile blocks inside the dialog, so the timer has to be armed before this call.
            program.fileUpload.BrowseFile();
        }

        #endregion

        #region "上传"

        //文件夹名和文件名中含有不允许的类型（.com、.js）也能上传；4GB 的大小限制不拒绝
        [Fact]
        public void UploadsFileOfSeveralPackets()
        {
            string strFileFullName = CreateFile(".com/data.json", 1200000);
            // The limit is in KB, as the 1KB check shows: 4194304 × 1024 = 4,294,967,296 bytes.
            program.fileUpload.FileSizeLimit = 4194304;

            string[] arrResult = Upload(strFileFullName);

            Assert.Equal(Path.GetFileName(strFileFullName), arrResult[0]);
            // The server name is a new GUID plus the client file's last extension.
            Assert.Matches("^[0-9a-f-]{36}\\.json$", arrResult[1]);
            Assert.Equal(string.Empty, arrResult[2]);
            Assert.Matches(string.Format("^{0}\\|{1}\\|\\d{{4}}-\\d\\d-\\d\\d \\d\\d:\\d\\d:\\d\\d\\|{2}$", arrResult[0], arrResult[1], arrResult[3]), program.fileUpload.UploadedFiles);
            Assert.Equal(File.ReadAllBytes(strFileFullName), File.ReadAllBytes(Path.Combine(strUploadPath, arrResult[1])));
        }

        //中止后仍然完成并返回中止信息；再次上传保留标识和服务器文件名并续传；第三次立即完成
        [Fact]
        public void AbortedUploadResumes()
        {
            string strFileFullName = CreateFile(".bin", 3000000);

            string[] arrAborted = Upload(strFileFullName, true);
            string strSaved = Path.Combine(strUploadPath, arrAborted[1]);
            // A shorter saved file shows the abort stopped the transfer partway through.
            Assert.True(new FileInfo(strSaved).Length < 3000000);
            Assert.Equal("上传已中止！", arrAborted[2]);

            string[] arrResumed = Upload(strFileFullName);
            Assert.Equal(arrAborted[1], arrResumed[1]);
            Assert.Equal(arrAborted[3], arrResumed[3]);
            Assert.Equal(string.Empty, arrResumed[2]);
            Assert.Equal(File.ReadAllBytes(strFileFullName), File.ReadAllBytes(strSaved));

            // A third upload of the finished file reports the same attachment GUID.
            Assert.Equal(arrAborted[3], Upload(strFileFullName)[3]);
        }

        //服务返回的错误作为消息到达 OnUploadCompleted
        [Fact]
        public void ServiceErrorReachesCompleted()
        {
            // A folder value that names the service file itself makes the service report an error.
            program.fileUpload.NewFilePath = Program.EncryptString("ReceiveDataService.asmx");

            Assert.NotEqual(string.Empty, Upload(CreateFile(".bin", 1000))[2]);
        }

        #endregion

        #region "检查"

        private void AssertRefused(string strFileFullName, string strExpected)
        {
            Choose(strFileFullName);
            AssertRefused(strExpected);
        }

        private void AssertRefused(string strExpected)
        {
            string strShown = null;
            // Captures the title and all control texts of the message box, then closes it so
            // UploadFile can return.
            OnModal(modal => { strShown = modal.Text + AllControls(modal).Aggregate("", (s, c) => s + c.Text); modal.Close(); });

            Assert.Equal(strExpected, program.fileUpload.UploadFile());
            Assert.Equal(string.Empty, program.fileUpload.UploadedFiles);
            Assert.NotNull(strShown);
        }

        [Fact]
        public void ChecksRefuseBeforeSending()
        {
            // A path set directly rather than chosen through BrowseFile is refused.
            program.fileUpload.FileFullName = CreateFile(".bin", 10);
            AssertRefused("请通过浏览选择要上传的文件！");

            string strMissing = CreateFile(".bin", 10);
            Choose(strMissing);
            // Deleting the file after choosing it makes the existence check fail, and the message
            // ends with the path.
            File.Delete(strMissing);
            AssertRefused("源文件不存在！" + strMissing);
            // 200 letters plus ".bin" make a 204-character name, over the 200 limit.
            AssertRefused(CreateFile(new string('a', 200) + ".bin", 10), "源文件名长度不能超过 200 个字符！");
            AssertRefused(CreateFile(".exe", 10), "不能上传该类型的文件！");
            AssertRefused(CreateFile(".bin", 0), "文件大小为 0 字节，不能上传！");

            program.fileUpload.FileSizeLimit = 1;
            // 1025 bytes is one byte over the 1 KB (1024-byte) limit.
            AssertRefused(CreateFile(".bin", 1025), "文件超过限制的大小（1KB），不能上传！");

            program.fileUpload.NewFilePath = "Upload";
            // A folder value that is not encrypted is refused as a configuration error.
            AssertRefused(CreateFile(".bin", 10), "配置错误！");
        }

        #endregion

        #region "浏览"

        [Fact]
        public void BrowseSetsFileFullName()
        {
            string strFileFullName = CreateFile(".bin", 10);

            Choose(strFileFullName);

            Assert.Equal(strFileFullName, program.fileUpload.FileFullName);
        }

        #endregion
    }
}
