/*
 * Base class for the service tests. Its constructor rebuilds the Documents folder beside the
 * service assembly from the repository's src/Documents and creates a per-test scratch folder.
 * Dispose stops every helper process that was started and deletes the scratch folder. Tests write
 * settings and pending XML with Settings, Write and the Xml builders, start the Python helpers
 * they need, and run one cycle by constructing the service. They then inspect Documents, the HTTP
 * record file and the maildir.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace ObdaRio.Tests
{
    /// <summary>
    /// Lays out the Documents folder beside the service's exe afresh from the shipped one, and a scratch folder;
    /// starts and stops the stand-ins of stubs/ on the ports that the test settings name.
    /// </summary>
    public abstract class ServiceTest : IDisposable
    {
        /// <summary>
        /// Settings writes these ports into the ini files, and the helpers listen on them. If
        /// another process already holds a port, Start's connect check succeeds against that
        /// process instead.
        /// </summary>
        public const int HttpPort = 18090, SmtpPort = 18025, TdsPort = 11433;

        /// <summary>
        /// This path is resolved from the service assembly's location, so each test replaces the
        /// build output's Documents folder.
        /// </summary>
        protected readonly string Documents = Path.Combine(Path.GetDirectoryName(typeof(ObdaRioService).Assembly.Location), "Documents");
        /// <summary>
        /// A GUID in the name keeps each test instance's scratch folder separate.
        /// </summary>
        protected readonly string Scratch = Path.Combine(Path.GetTempPath(), "obdario-test-" + Guid.NewGuid().ToString("N"));
        private readonly List<Process> _standIns = new List<Process>();

        protected ServiceTest()
        {
            // Deleting first keeps files from an earlier test out of this one; File.Copy in
            // CopyFolder would also throw on a file that already exists.
            if (Directory.Exists(Documents))
            {
                Directory.Delete(Documents, true);
            }
            CopyFolder(Path.Combine(RepoRoot(), "src", "Documents"), Documents);
            Directory.CreateDirectory(Scratch);
        }

        /// <summary>
        /// Copies recursively: the files first, then each subfolder through the same method,
        /// creating the target folder when it is missing.
        /// </summary>
        protected static void CopyFolder(string source, string target)
        {
            Directory.CreateDirectory(target);
            foreach (string file in Directory.GetFiles(source))
            {
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)));
            }
            foreach (string folder in Directory.GetDirectories(source))
            {
                CopyFolder(folder, Path.Combine(target, Path.GetFileName(folder)));
            }
        }

        /// <summary>Writes UploadPath.ini and WhatsAppData.ini pointing at the stand-ins' test ports.</summary>
        protected void Settings(string emailsmsstatus, string connectionString = "", string smtpHost = "localhost", int smtpPort = SmtpPort,
                                string apiBasedSender = "0", string provider = "Credentials", string credentialsEndpoint = null)
        {
            string http = "http://localhost:" + HttpPort;
            // Only the channel, connection string and SMTP host and port vary; everything else is
            // fixed. For example, Settings("MAIL") gives hostname=localhost and smtpport=18025.
            Write("UploadPath.ini", "[Info]\nTimeIntervalInMinute=1\nemailsmsstatus=" + emailsmsstatus + "\nConnectionString=" + connectionString +
                  "\nemailid=obdario@localhost\nemailpwd=obdario\nhostname=" + smtpHost + "\nsmtpport=" + smtpPort + "\nnoreplymail=false\nEnableSsl=false\n" +
                  "[SMS]\nURL=" + http + "/sms/SendSMS\nAPI_Key=obdario-sms-key\nSenderID=OBDARIO\nRouteId=1\nSMSContentType=english\nPE_ID=1001\n" +
                  "[Telegram]\nURL=" + http + "/telegram/bot\n");
            // WhatsappProvider takes the provider argument. credentialsEndpoint, when given,
            // replaces only the Credentials endpoint and leaves FETCHSENDERAPI on the HTTP helper.
            Write("WhatsAppData.ini", "[Setting]\nAPIBASEDSENDER=" + apiBasedSender + "\nFETCHSENDERAPI=" + http + "/sender/WhatsAppData\nWhatsappProvider=" + provider + "\n" +
                  "[Credentials]\nusername=obdario\npassword=obdario\nendpoint=" + (credentialsEndpoint ?? http + "/whatsapp") + "\nnamespace=obdario_namespace\n" +
                  "[TATATELE]\nTatateleendpoint=" + http + "/tatatele\nTatateleToken=obdario-tatatele-token\nusername=tatatele\npassword=tatatele\n");
        }

        protected void Write(string relativePath, string content)
        {
            // Parent folders are not created, so the folder must already exist under Documents.
            File.WriteAllText(Path.Combine(Documents, relativePath), content);
        }

        /// <summary>Writes two files into a pending folder, the incomplete content into the one that the folder lists first.</summary>
        protected void WriteIncompleteFirst(string folder, string incomplete, string complete)
        {
            // Empty files are created first so that the directory listing decides the order; the
            // incomplete content then goes into whichever file is listed first.
            Write(folder + "/x1.xml", "");
            Write(folder + "/x2.xml", "");
            // GetFiles returns files in the file system's order, which need not be by name, hence
            // the lookup instead of writing to x1 directly.
            FileInfo[] listed = new DirectoryInfo(Path.Combine(Documents, folder)).GetFiles("x*.xml");
            File.WriteAllText(listed[0].FullName, incomplete);
            File.WriteAllText(listed[1].FullName, complete);
        }

        /// <summary>Fails while a handle to the file is open: Mono refuses an exclusive open then.</summary>
        protected static void AssertClosed(string path)
        {
            // FileShare.None asks for exclusive access, and the stream is disposed at once.
            File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
        }

        protected string Read(string relativePath)
        {
            return File.ReadAllText(Path.Combine(Documents, relativePath));
        }

        /// <summary>The service as Program creates it: constructing it runs one cycle.</summary>
        internal ObdaRioService RunCycle()
        {
            // Each call is one more cycle, which is why some tests call it twice to see a two-step
            // move.
            return new ObdaRioService();
        }

        protected string RecordFile { get { return Path.Combine(Scratch, "http_standin.jsonl"); } }

        protected string Maildir { get { return Path.Combine(Scratch, "maildir"); } }

        protected void StartHttpStandIn()
        {
            // Records expects the file at RecordFile to hold one JSON object per accepted request,
            // each with a service field.
            Start(Stub("http_standin.py") + " --port " + HttpPort + " --record \"" + RecordFile + "\"", HttpPort);
        }

        protected void StartSmtpStandIn()
        {
            // Runs aiosmtpd without setuid (-n) on SmtpPort, with the Mailbox handler storing each
            // message in Maildir; Mails reads them from its new subfolder.
            Start("-m aiosmtpd -n -l localhost:" + SmtpPort + " -c aiosmtpd.handlers.Mailbox \"" + Maildir + "\"", SmtpPort);
        }

        protected void StartTdsStandIn(string dataFile)
        {
            // dataFile is a JSON object mapping each table name to its columns and rows, as the
            // settings test writes it.
            Start(Stub("tds_standin.py") + " --port " + TdsPort + " --data \"" + dataFile + "\"", TdsPort);
        }

        /// <summary>Requests the HTTP stand-in accepted for one service.</summary>
        protected List<JObject> Records(string service)
        {
            // A missing file means no request was recorded, so the result is an empty list rather
            // than an error.
            if (!File.Exists(RecordFile))
            {
                return new List<JObject>();
            }
            // Each line is parsed as a JSON object, and only those whose service field equals the
            // argument are kept, in file order.
            return File.ReadAllLines(RecordFile).Select(JObject.Parse).Where(r => (string)r["service"] == service).ToList();
        }

        /// <summary>Mails the SMTP stand-in delivered, as raw text.</summary>
        protected List<string> Mails()
        {
            string delivered = Path.Combine(Maildir, "new");
            // The new subfolder may not exist before the first delivery, in which case the result
            // is an empty list.
            return Directory.Exists(delivered) ? Directory.GetFiles(delivered).Select(File.ReadAllText).ToList() : new List<string>();
        }

        private static string RepoRoot()
        {
            string dir = Path.GetDirectoryName(typeof(ServiceTest).Assembly.Location);
            // Walks up from the test assembly's folder until a folder holds stubs. If none does,
            // GetDirectoryName returns null at the root, and Path.Combine throws.
            while (!Directory.Exists(Path.Combine(dir, "stubs")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            return dir;
        }

        private static string Stub(string name)
        {
            // The path is quoted so that spaces in it survive on the python3 command line.
            return "\"" + Path.Combine(RepoRoot(), "stubs", name) + "\"";
        }

        private void Start(string arguments, int port)
        {
            Process process = Process.Start(new ProcessStartInfo("/usr/bin/python3", arguments) { UseShellExecute = false });
            // The process is added before the wait, so Dispose still stops it when Start throws.
            _standIns.Add(process);
            // Polls up to 100 times, 100 ms apart, about ten seconds in all, until a TCP connect
            // to the port succeeds.
            for (int attempt = 0; attempt < 100; attempt++)
            {
                try
                {
                    using (new TcpClient("localhost", port))
                    {
                        return;
                    }
                }
                catch (SocketException)
                {
                    // A helper that has already exited fails at once with its command line instead
                    // of waiting out the loop.
                    if (process.HasExited)
                    {
                        throw new InvalidOperationException("stand-in exited: python3 " + arguments);
                    }
                    Thread.Sleep(100);
                }
            }
            throw new TimeoutException("stand-in did not listen on port " + port);
        }

        public void Dispose()
        {
            foreach (Process process in _standIns)
            {
                // Only running processes are killed; WaitForExit then waits on each one, including
                // those that exited on their own.
                if (!process.HasExited)
                {
                    process.Kill();
                }
                process.WaitForExit();
            }
            // The record file and the maildir live in Scratch, so the helpers are stopped before
            // it is deleted.
            Directory.Delete(Scratch, true);
        }

        protected static string MailXml(string id, string to, string subject, string body, string cc = "", string mailAs = "", string format = "", string attachments = "")
        {
            // The optional arguments default to empty, which gives empty MailCC, MailBodyFormat,
            // MailAs and MailAttachmentsPath elements.
            return "<Mail><ID>" + id + "</ID><ScheduledDateTime /><MailFrom>sender@example.com</MailFrom><MailTo>" + to + "</MailTo><MailCC>" + cc +
                   "</MailCC><MailBCC /><MailBodyFormat>" + format + "</MailBodyFormat><MailImportance>high</MailImportance><MailSubjet>" + subject +
                   "</MailSubjet><MailBody>" + body + "</MailBody><MailAs>" + mailAs + "</MailAs><MailAttachmentsPath>" + attachments +
                   "</MailAttachmentsPath><SentOn /><ZipAttachement /></Mail>";
        }

        protected static string SmsXml(string id, string mobile, string message)
        {
            // TemplateId is T followed by the ID, for example T1 for ID 1; FLAG starts as FALSE
            // and PENDINGFLAG as empty.
            return "<SMS><SMSID>" + id + "</SMSID><MOBILE>" + mobile + "</MOBILE><MSG>" + message + "</MSG><TemplateId>T" + id +
                   "</TemplateId><FLAG>FALSE</FLAG><DATE /><SCHEDULERDATE /><PENDINGFLAG /><EXPIRYDATE /></SMS>";
        }

        protected static string TelegramXml(string id, string token, string chatId, string message)
        {
            // MOBILE is left empty; the chats come from CHATID, which may hold a comma-separated
            // list.
            return "<TELEGRAM><TelegramID>" + id + "</TelegramID><MOBILE /><MESSAGE>" + message + "</MESSAGE><FLAG /><DATE /><SCHEDULERDATE />" +
                   "<PENDINGFLAG /><EXPIRYDATE /><TOKENID>" + token + "</TOKENID><CHATID>" + chatId + "</CHATID></TELEGRAM>";
        }

        protected static string WhatsAppXml(string id, string mobile, string template, string type, string parameters = "", string path = "", string fileName = "")
        {
            // parameters is inserted as raw XML, for example <P1>42</P1>, so callers pass element
            // markup rather than plain text.
            return "<WHATSAPPMSG><SMSID>" + id + "</SMSID><SCHEDULEDDATETIME /><MOBILE>" + mobile + "</MOBILE><TEMPLATE>" + template + "</TEMPLATE><TYPE>" + type +
                   "</TYPE><PARAMETER>" + parameters + "</PARAMETER><PATH>" + path + "</PATH><FILENAME>" + fileName + "</FILENAME><SENTON /></WHATSAPPMSG>";
        }
    }
}
