/*
 * Calls the generated SOAP proxy for the receive-data service directly, without the control. Each
 * test builds its own proxy carrying a credential header. One test sends a whole file as a single
 * packet and reads its breakpoint back by SHA1 and MD5 hash. The other checks that the
 * asynchronous GetToken call delivers its result through the Completed event.
 */
using System;
using System.Data;
using System.Security.Cryptography;
using System.Threading;
using MideVan.ActiveX.FileUpload.ReceiveDataService;
using Xunit;

namespace MideVan.ActiveX.FileUpload.Tests
{
    public class ServiceTests
    {
        #region "服务代理"

        private static ReceiveDataService.ReceiveDataService CreateService()
        {
            ReceiveDataService.ReceiveDataService receiveDataService = new ReceiveDataService.ReceiveDataService();
            // Every call made through this proxy carries the header; a new proxy per test keeps
            // header state from leaking between tests.
            receiveDataService.CredentialSoapHeaderValue = new CredentialSoapHeader { UserCode = "tester", Password = "secret" };
            return receiveDataService;
        }

        //发送一个数据包后，断点信息给出该文件的标识、服务器文件名和已接收长度
        [Fact]
        public void UploadedPacketIsTheBreakpoint()
        {
            ReceiveDataService.ReceiveDataService receiveDataService = CreateService();
            // Sixteen random bytes give new hashes on every run, so the first breakpoint query
            // finds no row; repeated content could match a row left by an earlier run.
            byte[] arrFileContent = Guid.NewGuid().ToByteArray();
            byte[] arrFileSHA1 = SHA1.Create().ComputeHash(arrFileContent);
            byte[] arrFileMD5 = MD5.Create().ComputeHash(arrFileContent);
            string strGUID = Guid.NewGuid().ToString();
            string strServerFileName = strGUID + ".bin";

            Assert.Equal(0, receiveDataService.GetUploadBreakpoint("sub", arrFileSHA1, arrFileMD5).Tables["dtUploadBreakpoint"].Rows.Count);
            // An empty return means the packet was accepted. The row read back then shows PackedID
            // 0 and ReceivedLength 16, the whole 16-byte file in this one packet.
            Assert.Equal(string.Empty, receiveDataService.UploadFile("user", "name", "sub", "", "", "", "", "", strGUID, arrFileContent.Length, arrFileSHA1, arrFileMD5, 1, 0, arrFileContent, "a.bin", "Upload\\", strServerFileName));

            DataRow drOne = receiveDataService.GetUploadBreakpoint("sub", arrFileSHA1, arrFileMD5).Tables["dtUploadBreakpoint"].Rows[0];
            Assert.Equal(strGUID, drOne["GUID"].ToString());
            Assert.Equal(strServerFileName, drOne["ServerFileName"].ToString());
            Assert.Equal(0, Convert.ToInt32(drOne["PackedID"]));
            Assert.Equal(arrFileContent.Length, Convert.ToInt64(drOne["ReceivedLength"]));
        }

        //异步调用完成时引发 ...Completed 事件，Result 为操作的返回值
        [Fact]
        public void AsyncCallRaisesCompletedWithResult()
        {
            ReceiveDataService.ReceiveDataService receiveDataService = CreateService();
            ManualResetEvent completed = new ManualResetEvent(false);
            string strToken = null;
            receiveDataService.GetTokenCompleted += (sender, e) => { strToken = e.Result; completed.Set(); };

            receiveDataService.GetTokenAsync();

            // The 30-second wait bounds the test; false means the event never fired.
            Assert.True(completed.WaitOne(30000));
            Assert.False(string.IsNullOrEmpty(strToken));
            // A second, synchronous call must return a different token, so each call issues a new
            // one.
            Assert.NotEqual(strToken, receiveDataService.GetToken());
        }

        #endregion
    }
}
