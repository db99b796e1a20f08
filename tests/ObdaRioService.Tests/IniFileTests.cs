/*
 * Checks IniReadValue against a temporary file: a key is found only under its own section, and an
 * absent section, key or file gives an empty string.
 */
using System.IO;
using Xunit;

namespace ObdaRio.Tests
{
    public class IniFileTests
    {
        [Fact]
        public void ReadsTheKeyOfItsSectionAndGivesEmptyWhenFileSectionOrKeyIsAbsent()
        {
            string path = Path.GetTempFileName();
            // The spaces around the first '=' and the blank line between sections test the
            // trimming. smtpport sits under Info, so asking for it under SMS must give an empty
            // string.
            File.WriteAllText(path, "[Info]\nemailid = obdario@localhost\nsmtpport=8025\n\n[SMS]\nURL=http://localhost:8090/sms/SendSMS?x=1\n");
            try
            {
                IniFile ini = new IniFile(path);
                Assert.Equal("obdario@localhost", ini.IniReadValue("Info", "emailid"));
                Assert.Equal("http://localhost:8090/sms/SendSMS?x=1", ini.IniReadValue("SMS", "URL"));
                Assert.Equal("", ini.IniReadValue("SMS", "smtpport"));
                Assert.Equal("", ini.IniReadValue("Telegram", "URL"));
                Assert.Equal("", ini.IniReadValue("Info", "hostname"));
                // A path that does not exist gives an empty string, not an exception.
                Assert.Equal("", new IniFile(path + ".absent").IniReadValue("Info", "emailid"));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
