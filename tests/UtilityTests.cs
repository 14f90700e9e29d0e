using BRATALOR.Utility;
using Xunit;

namespace BRATALOR.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void DesRoundTrip()
        {
            Assert.Equal("hello", SystemUtility.DesDecrypt(SystemUtility.DesEncrypt("hello", "key12345"), "key12345"));
            Assert.Equal("BRATALOR", SystemUtility.GetConfigValue("SiteName"));
        }
    }
}
