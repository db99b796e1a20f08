/*
 * Drives the mail channel through whole service cycles against the SMTP helper started in the
 * constructor, which delivers into the scratch maildir that Mails reads. The tests cover recipient
 * splitting, body markup and attachments, and reporting DNF mails to the HTTP back end. They also
 * cover moving a malformed raw file to ErroneousFiles, with an alert mail queued for the next
 * cycle, and the two-cycle path of files placed in PendingMailRaw.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace ObdaRio.Tests
{
    public class MailTests : ServiceTest
    {
        public MailTests()
        {
            // Settings writes the ini files before any cycle runs; MAIL is the emailsmsstatus
            // value that selects only the mail channel.
            Settings("MAIL");
            StartSmtpStandIn();
        }

        [Fact]
        public void MailsOfAPendingFileArriveLeaveItAndStandInMailSent()
        {
            string report = Path.Combine(Scratch, "report.txt");
            File.WriteAllText(report, "report");
            Write("PendingMail/mails.xml", "<PendingMail>" +
                  MailXml("1", "a@example.com;b@example.com", "First subject", "Hello {{b}}one{{/b}}", cc: "c@example.com") +
                  MailXml("2", "d@example.com, e@example.com", "Second subject", "two", mailAs: "attachment", format: "text", attachments: report) + "</PendingMail>");

            RunCycle();

            var mails = Mails();
            Assert.Equal(2, mails.Count);
            string first = mails.Single(m => m.Contains("Subject: First subject"));
            // X-RcptTo is the envelope recipient list added by the aiosmtpd Mailbox handler. The
            // CC address must appear there beside both To addresses, which were split at ';'.
            Assert.Contains("X-RcptTo: a@example.com, b@example.com, c@example.com", first);
            Assert.Contains("Cc: c@example.com", first);
            // The {{b}} and {{/b}} markers are expected to become HTML bold tags inside a
            // paragraph.
            Assert.Contains("<p>Hello <b>one</b> </p>", first);
            Assert.Contains("X-RcptTo: d@example.com, e@example.com", mails.Single(m => m.Contains("Subject: Second subject")));
            Assert.Contains("filename=report.txt", mails.Single(m => m.Contains("Subject: Second subject")));
            // The attachment must be released after sending; AssertClosed throws while a handle is
            // still open.
            AssertClosed(report);
            Assert.DoesNotContain("<Mail>", Read("PendingMail/mails.xml"));
            string sent = Read("MailSent.xml");
            Assert.Contains("<ID>1</ID>", sent);
            Assert.Contains("<ID>2</ID>", sent);
            // An empty SentOn element would mean the sent time was not filled in.
            Assert.DoesNotContain("<SentOn />", sent);
        }

        [Fact]
        public void DnfMailIsReportedToTheMailerBackEndOnceWithItsId()
        {
            // This test also needs the HTTP helper, because the DNF report is read from its
            // records under the mailer service.
            StartHttpStandIn();
            Write("PendingMail/mails.xml", "<PendingMail>" + MailXml("DNF_77", "a@example.com", "Survey", "done") +
                  MailXml("78", "b@example.com", "Plain", "after") + "</PendingMail>");

            RunCycle();

            Assert.Equal(2, Mails().Count);
            var report = Assert.Single(Records("mailer"));
            // The DNF_ prefix is dropped, so DNF_77 is reported as 77; mail 78, which has no
            // prefix, adds no record.
            Assert.Equal("77", (string)report["id"]);
        }

        [Fact]
        public void MalformedAddressQueuesTheAlertMailAndMovesTheRawFileToErroneousFiles()
        {
            Write("PendingMail/Pending_Raw_1.xml", "<PendingMail>" + MailXml("5", "not an address", "Broken", "x") + "</PendingMail>");

            RunCycle();

            Assert.Empty(Mails());
            Assert.False(File.Exists(Path.Combine(Documents, "PendingMail/Pending_Raw_1.xml")));
            // The moved file keeps its name followed by an underscore suffix, hence the wildcard
            // pattern.
            Assert.Single(Directory.GetFiles(Path.Combine(Documents, "ErroneousFiles"), "Pending_Raw_1_*.xml"));
            string alert = Read("PendingMail/PendingMail_ErrorAlert.xml");
            Assert.Contains("<MailTo>obdario@localhost</MailTo>", alert);
            // The alert names the day's error log file, so the expected name is built from today's
            // date.
            Assert.Contains("ObdaRioErrorAlertLogFile_" + DateTime.Now.ToString("yyyyMMdd") + ".txt", alert);

            // A second cycle sends the queued alert and empties the alert file of mails.
            RunCycle();

            string mail = Assert.Single(Mails());
            Assert.Contains("Subject: ObdaRio Mail Sending Errors", mail);
            Assert.Contains("ObdaRioErrorAlertLogFile_", mail);
            Assert.DoesNotContain("<Mail>", Read("PendingMail/PendingMail_ErrorAlert.xml"));
        }

        [Fact]
        public void PendingMailRawFilesMoveInWithNoMailPendingAndGoToPendingMailBackupOnceSent()
        {
            Directory.CreateDirectory(Path.Combine(Documents, "PendingMailRaw"));
            Write("PendingMailRaw/Later_Raw_3.xml", "<PendingMail>" + MailXml("7", "b@example.com", "Later", "later body") + "</PendingMail>");

            // The first cycle only moves the raw file into PendingMail with a suffix; nothing is
            // mailed yet.
            RunCycle();

            Assert.Empty(Mails());
            Assert.Empty(Directory.GetFiles(Path.Combine(Documents, "PendingMailRaw")));
            Assert.Single(Directory.GetFiles(Path.Combine(Documents, "PendingMail"), "Later_Raw_3_*.xml"));

            // The second cycle sends the mail and moves the file on to PendingMailBackup.
            RunCycle();

            Assert.Contains("Subject: Later", Assert.Single(Mails()));
            Assert.Empty(Directory.GetFiles(Path.Combine(Documents, "PendingMail"), "Later_Raw_3_*.xml"));
            Assert.Single(Directory.GetFiles(Path.Combine(Documents, "PendingMailBackup"), "Later_Raw_3_*.xml"));
        }
    }
}
