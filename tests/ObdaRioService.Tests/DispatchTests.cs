/*
 * Checks that with emailsmsstatus set to SMS, one cycle sends only the pending SMS through the
 * HTTP helper. No mail is delivered, no Telegram request is recorded, and the mail and Telegram
 * IDs stay in their pending files.
 */
using System.IO;
using Xunit;

namespace ObdaRio.Tests
{
    public class DispatchTests : ServiceTest
    {
        [Fact]
        public void RunsOnlyTheChannelThatEmailsmsstatusNames()
        {
            Settings("SMS");
            // Both listeners are running, so a mail or Telegram send would be recorded; the empty
            // results therefore show that those channels were skipped, not that their connections
            // failed.
            StartHttpStandIn();
            StartSmtpStandIn();
            Write("PendingSMS/sms.xml", "<PendingSMS>" + SmsXml("1", "919800000001", "Hello") + "</PendingSMS>");
            Write("PendingMail/mail.xml", "<PendingMail>" + MailXml("11", "a@example.com", "Left alone", "body") + "</PendingMail>");
            Write("PendingTelegram/telegram.xml", "<PendingTelegram>" + TelegramXml("21", "123456:ABC", "555", "Left alone") + "</PendingTelegram>");

            RunCycle();

            Assert.Single(Records("sms"));
            Assert.Empty(Records("telegram"));
            Assert.Empty(Mails());
            Assert.Contains("<ID>11</ID>", Read("PendingMail/mail.xml"));
            Assert.Contains("<TelegramID>21</TelegramID>", Read("PendingTelegram/telegram.xml"));
        }
    }
}
