/*
 * Checks that when ConnectionString is set, the SMTP settings come from the settings table served
 * by the TDS helper. The ini names an unresolvable host and port 1, so both mails arriving shows
 * that the table was used.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace ObdaRio.Tests
{
    public class SqlSettingsTests : ServiceTest
    {
        [Fact]
        public void SmtpServerComesFromTheSettingsTableWhenConnectionStringIsSet()
        {
            string data = Path.Combine(Scratch, "tables.json");
            // Each row pairs a setting name with its value. The port row carries SmtpPort, so the
            // table points at the running SMTP helper.
            File.WriteAllText(data, "{\"settings\": {\"columns\": [\"Id\", \"Name\"], \"rows\": [[\"SMTPUSERNAME\", \"obdario@localhost\"], " +
                              "[\"SMTPPASSWORD\", \"obdario\"], [\"SMTPSERVER\", \"localhost\"], [\"SMTPPORTNO\", \"" + SmtpPort + "\"]]}}");
            Settings("MAIL", connectionString: "Server=localhost," + TdsPort + ";Database=obdario;User Id=obdario;Password=obdario;Encrypt=false;Max Pool Size=1;Connect Timeout=3",
                     smtpHost: "nowhere.invalid", smtpPort: 1);
            StartTdsStandIn(data);
            StartSmtpStandIn();
            // Two mails check that the table settings serve more than the first send.
            Write("PendingMail/mail.xml", "<PendingMail>" + MailXml("1", "a@example.com", "Through the settings table", "db") +
                  MailXml("2", "b@example.com", "Through the settings table", "again") + "</PendingMail>");

            RunCycle();

            Assert.Equal(2, Mails().Count(m => m.Contains("Subject: Through the settings table")));
            Assert.Contains("<ID>1</ID>", Read("MailSent.xml"));
            Assert.Contains("<ID>2</ID>", Read("MailSent.xml"));
        }
    }
}
