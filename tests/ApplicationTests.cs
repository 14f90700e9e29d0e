/*
 * Checks the licence gate around the application singleton and the SystemLock key helpers: reading
 * XFMainApplication.Instance with the shipped serial fails, serials are derived from a machine
 * key, and malformed keys are refused.
 */
using BRATALOR.SystemBase;
using BRATALOR.SystemWebComponent;
using BRATALOR.SystemWebComponent.Common;
using Xunit;

namespace BRATALOR.Tests
{
    // Starting the application object and the licence
    public class ApplicationTests
    {
        [Fact]
        public void StartRefusesTheShippedPlaceholderSerial()
        {
            XFException e = Assert.Throws<XFException>(() => XFMainApplication.Instance);
            Assert.Equal("S01001", e.ErrorCode);
            // A second read fails the same way, so the refusal is raised on every access and not
            // only the first.
            e = Assert.Throws<XFException>(() => XFMainApplication.Instance);
            Assert.Equal("S01001", e.ErrorCode);
        }

        [Fact]
        public void SerialFromMachineKey()
        {
            // The serial depends only on the key: eight upper-case characters, equal for equal
            // keys and different for different ones.
            string serial = SystemLock.GenerateSerialNo("HOST-A");
            Assert.Equal(8, serial.Length);
            Assert.Equal(serial.ToUpperInvariant(), serial);
            Assert.Equal(serial, SystemLock.GenerateSerialNo("HOST-A"));
            Assert.NotEqual(serial, SystemLock.GenerateSerialNo("HOST-B"));

            string host = SystemLock.GetHostID();
            Assert.False(string.IsNullOrEmpty(host));
            Assert.Equal(host, SystemLock.GetHostID());
        }

        [Fact]
        public void ChecksRefuseWrongKeys()
        {
            // Each check answers false instead of throwing, even for null.
            Assert.False(SystemLock.CheckSerialNo("ABCDEFGH"));
            Assert.False(SystemLock.CheckSerialNo(null));
            Assert.False(SystemLock.CheckSerialNo("12JDOTSYEFFBBR07"));
            Assert.False(SystemLock.CheckTrialKey("01AAAAAAAAAAAA26"));
        }
    }
}
