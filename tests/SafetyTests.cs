/*
 * Checks how the control answers IObjectSafety. For each listed interface GUID it must report
 * supported options 3 and a fixed enabled value, and accept a Set call only when it asks for
 * exactly that value. An unknown GUID must get the same failure code from both methods. Parallel
 * test runs are turned off for the whole assembly, so these tests and the window-based upload
 * tests run one after another.
 */
using System;
using MideVan.ActiveX.FileUpload;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MideVan.ActiveX.FileUpload.Tests
{
    public class SafetyTests
    {
        #region "脚本安全"

        //浏览器按接口询问控件：IDispatch 类可被不受信任的调用者使用，IPersist 类可用不受信任的数据初始化
        [Theory]
        [InlineData("00020400-0000-0000-C000-000000000046", 1)] //IDispatch
        [InlineData("A6EF9860-C720-11D0-9337-00A0C90DCAA9", 1)] //IDispatchEx
        [InlineData("0000010A-0000-0000-C000-000000000046", 2)] //IPersistStorage
        [InlineData("00000109-0000-0000-C000-000000000046", 2)] //IPersistStream
        [InlineData("37D84F60-42CB-11CE-8135-00AA004BB851", 2)] //IPersistPropertyBag
        public void SafetyOptionsAnswerTheHost(string strIID, int intEnabled)
        {
            IObjectSafety objectSafety = new FileUpload();
            Guid riid = new Guid(strIID);
            int intSupportedOptions = 0;
            int intEnabledOptions = 0;

            Assert.Equal(0, objectSafety.GetInterfaceSafetyOptions(ref riid, ref intSupportedOptions, ref intEnabledOptions));
            // 3 is both option bits together (1|2); each interface enables only one of them, for
            // example 1 for IDispatch and 2 for IPersistStream.
            Assert.Equal(3, intSupportedOptions);
            Assert.Equal(intEnabled, intEnabledOptions);

            Assert.Equal(0, objectSafety.SetInterfaceSafetyOptions(ref riid, 3, intEnabled));
            // Asking for both bits fails even though 3 is the supported mask, because each
            // interface allows only its own bit.
            Assert.Equal(unchecked((int)0x80004005), objectSafety.SetInterfaceSafetyOptions(ref riid, 3, 3)); //E_FAIL
        }

        [Fact]
        public void OtherInterfaceIsNotKnown()
        {
            IObjectSafety objectSafety = new FileUpload();
            // A fresh random GUID cannot match any listed interface.
            Guid riid = Guid.NewGuid();
            int intSupportedOptions = 0;
            int intEnabledOptions = 0;

            Assert.Equal(unchecked((int)0x80004002), objectSafety.GetInterfaceSafetyOptions(ref riid, ref intSupportedOptions, ref intEnabledOptions));
            Assert.Equal(unchecked((int)0x80004002), objectSafety.SetInterfaceSafetyOptions(ref riid, 1, 1));
        }

        #endregion
    }
}
