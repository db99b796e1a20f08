/*
 * Runs service cycles against the HTTP helper, which records each SMS gateway and Telegram bot
 * request as a JSON line that Records filters by service. The tests expect one request per number
 * or chat ID and message text with entities decoded. Sent entries are copied to SMSSent.xml or to
 * the Telegram Sent backup, while failing entries stay pending or are logged as not sent. A
 * malformed pending file must not block the files after it.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace ObdaRio.Tests
{
    public class SmsTelegramTests : ServiceTest
    {
        public SmsTelegramTests()
        {
            StartHttpStandIn();
        }

        [Fact]
        public void PendingSmsReachTheGatewayForEachNumberAndStandInSMSSent()
        {
            Settings("SMS");
            // Two comma-separated numbers give two gateway requests, and &amp; in the XML reaches
            // the gateway as a plain &.
            Write("PendingSMS/sms.xml", "<PendingSMS>" + SmsXml("1", "919800000001,919800000002", "Hello &amp; two") + "</PendingSMS>");
            // A file whose name holds _Raw_ is expected to move to PendingSMSBackup with a suffix
            // once sent; sms.xml stays in place with its entries removed.
            Write("PendingSMS/SMS_Raw_1.xml", "<PendingSMS>" + SmsXml("2", "919800000003", "Hello one") + "</PendingSMS>");
            // Of the numbers 919800000004 and 12, only the first reaches the gateway and
            // SMSSent.xml. The entry stays in partial.xml with 12 left.
            Write("PendingSMS/partial.xml", "<PendingSMS>" + SmsXml("3", "919800000004,12", "Hello part") + "</PendingSMS>");

            RunCycle();

            var requests = Records("sms");
            Assert.Equal(new[] { "919800000001", "919800000002", "919800000003", "919800000004" }, requests.Select(r => (string)r["MobileNos"]).OrderBy(n => n));
            // SmsXml builds TemplateId as T plus the ID, so SMS 1 carries T1, which is sent as the
            // DLT template.
            Assert.Equal("T1", (string)requests.First(r => (string)r["MobileNos"] == "919800000001")["DLTTemplateId"]);
            Assert.Equal("Hello & two", (string)requests.First(r => (string)r["MobileNos"] == "919800000001")["Message"]);
            string sent = Read("SMSSent.xml");
            Assert.Contains("<SMSID>1</SMSID>", sent);
            Assert.Contains("<SMSID>2</SMSID>", sent);
            Assert.Contains("<FLAG>TRUE</FLAG>", sent);
            Assert.Contains("<PENDINGFLAG>FALSE</PENDINGFLAG>", sent);
            Assert.DoesNotContain("<SMS>", Read("PendingSMS/sms.xml"));
            Assert.False(File.Exists(Path.Combine(Documents, "PendingSMS/SMS_Raw_1.xml")));
            Assert.Single(Directory.GetFiles(Path.Combine(Documents, "PendingSMSBackup"), "SMS_Raw_1_*.xml"));
            Assert.Contains("<MOBILE>919800000004</MOBILE>", sent);
            Assert.Contains("<MOBILE>12</MOBILE>", Read("PendingSMS/partial.xml"));
        }

        [Fact]
        public void SmsWithoutMobileAfterASentOneIsNotRecordedAsSent()
        {
            Settings("SMS");
            // SMS 2 has an empty MOBILE. It must not be recorded as sent just because the SMS
            // before it in the same file was sent.
            Write("PendingSMS/sms.xml", "<PendingSMS>" + SmsXml("1", "919800000001", "Sent") + SmsXml("2", "", "Nowhere") + "</PendingSMS>");
            // The same SMS also sits in PendingSMS.xml at the Documents root, where its
            // PENDINGFLAG is expected to become TRUE.
            Write("PendingSMS.xml", "<PendingSMS>" + SmsXml("2", "", "Nowhere") + "</PendingSMS>");

            RunCycle();

            Assert.Single(Records("sms"));
            Assert.DoesNotContain("<SMSID>2</SMSID>", Read("SMSSent.xml"));
            Assert.Contains("<SMSID>2</SMSID>", Read("PendingSMS/sms.xml"));
            Assert.Contains("<PENDINGFLAG>TRUE</PENDINGFLAG>", Read("PendingSMS.xml"));
        }

        [Fact]
        public void TelegramMessagesAreSentOrRecordedAsNotSent()
        {
            Settings("TELEGRAM");
            // Message 2 has no chat ID and message 4 a refused token, so both go to
            // TelegramNotSent.xml with PENDINGFLAG TRUE. Messages 1 and 3 give three bot requests,
            // for chats 555, 556 and 557.
            Write("PendingTelegram/telegram.xml", "<PendingTelegram>" + TelegramXml("1", "123456:ABC-def", "555,556", "Hello &amp; chats") +
                  TelegramXml("2", "123456:ABC-def", "", "No chat") + TelegramXml("3", "123456:ABC-def", "557", "Hello one") +
                  TelegramXml("4", "not-a-token", "555", "Refused") + "</PendingTelegram>");

            RunCycle();

            Assert.Equal(new[] { "555", "556", "557" }, Records("telegram").Select(r => (string)r["chat_id"]).OrderBy(c => c));
            Assert.Equal("Hello & chats", (string)Records("telegram").First(r => (string)r["chat_id"] == "555")["text"]);
            string sent = Read("PendingTelegramBackup/Sent/TelegramSent.xml");
            Assert.Contains("<TelegramID>1</TelegramID>", sent);
            Assert.Contains("<TelegramID>3</TelegramID>", sent);
            string notSent = Read("PendingTelegramBackup/NotSent/TelegramNotSent.xml");
            Assert.Contains("<TelegramID>2</TelegramID>", notSent);
            Assert.Contains("<TelegramID>4</TelegramID>", notSent);
            Assert.DoesNotContain("<TelegramID>2</TelegramID>", sent);
            Assert.DoesNotContain("<TelegramID>4</TelegramID>", sent);
            Assert.Contains("<PENDINGFLAG>TRUE</PENDINGFLAG>", notSent);
            // A sent entry (1) and a refused one (4) must both leave the pending file.
            Assert.DoesNotContain("<TelegramID>1</TelegramID>", Read("PendingTelegram/telegram.xml"));
            Assert.DoesNotContain("<TelegramID>4</TelegramID>", Read("PendingTelegram/telegram.xml"));
        }

        [Fact]
        public void AnIncompletePendingFileDoesNotStopTheFilesListedAfterIt()
        {
            // ALL enables every channel, so one cycle processes both folders.
            Settings("ALL");
            // The first-listed SMS file has only an SMSID and the first Telegram file only a
            // TelegramID; the complete file listed second must still be sent.
            WriteIncompleteFirst("PendingSMS", "<PendingSMS><SMS><SMSID>3</SMSID></SMS></PendingSMS>",
                                 "<PendingSMS>" + SmsXml("4", "919800000004", "After") + "</PendingSMS>");
            WriteIncompleteFirst("PendingTelegram", "<PendingTelegram><TELEGRAM><TelegramID>5</TelegramID></TELEGRAM></PendingTelegram>",
                                 "<PendingTelegram>" + TelegramXml("6", "123456:ABC-def", "555", "After") + "</PendingTelegram>");

            RunCycle();

            Assert.Equal("919800000004", (string)Assert.Single(Records("sms"))["MobileNos"]);
            Assert.Equal("After", (string)Assert.Single(Records("telegram"))["text"]);
        }
    }
}
