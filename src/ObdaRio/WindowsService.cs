/*
 * Runs a Windows service that empties queues of outbound mail, SMS, WhatsApp and Telegram messages
 * kept as XML files under the Documents folder beside the executable. Each pass goes through
 * callingService, which reads the emailsmsstatus key from UploadPath.ini and runs one channel or
 * all four. Each channel reads its pending entries through the ImportXmlData helper, sends them
 * over SMTP or HTTP, and then deletes, re-inserts or rewrites each entry according to the result.
 * SenMail reports how a mail went through instance flags, which Mailing reads right after each
 * call. A general mail failure also sets a flag that makes callingService queue an alert mail once
 * the pass is over.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.ServiceProcess;
using System.Timers;

namespace ObdaRio
{
    /// <summary>
    /// Runs one processing pass when the object is built and another on every timer tick after
    /// OnStart. All channel methods share the logger, the XML helper, the WhatsApp account object
    /// and the mail outcome flags held in the fields below. The timer is stopped while a pass runs,
    /// so one pass does not start while another is in progress.
    /// </summary>
    internal class ObdaRioService : System.ServiceProcess.ServiceBase
    {
        /// <summary>
        /// Created in OnStart. It is stopped for the length of each pass and started again
        /// afterwards, so the interval runs from the end of one pass to the start of the next.
        /// </summary>
        private System.Timers.Timer _timer;
        /// <summary>
        /// Holds the time the last timer pass finished, and starts at construction time.
        /// timer_Elapsed runs a pass only when the current time is at or past this value. Since the
        /// field is only set to the time at the end of a pass, that test holds on every tick.
        /// </summary>
        private DateTime _lastRun = DateTime.Now;
        /// <summary>
        /// Shared logger. ErrorLog takes the routine trace, and ErrorAlertLog is called only from
        /// SenMail's general catch, for the details of that failure.
        /// </summary>
        WriteToLog err = new WriteToLog();
        /// <summary>
        /// WhatsApp account settings, loaded once from WhatsAppData.ini or the sender API when the
        /// service object is built. loginWhatsApp returns this same instance, so only AuthToken
        /// changes between passes, and edits to the ini take effect only in a new service object.
        /// </summary>
        WhatsAppUser whatsAppUser = new WhatsAppUser();
        /// <summary>
        /// Helper used for every read, insert, update and delete on the queue XML of all four
        /// channels.
        /// </summary>
        ImportXmlData LXml = new ImportXmlData();

        /// <summary>
        /// Set by SenMail when a send fails with an exception other than SocketException or
        /// SmtpException. callingService checks it after the pass, and WriteToPendingXML clears it
        /// once the alert entry has been written.
        /// </summary>
        private bool flagSendAlertMail;
        /// <summary>
        /// True only after SenMail has actually sent a message. Mailing then archives a raw file or
        /// moves the entry into the MailSent store.
        /// </summary>
        private bool flagExceptionHandle;
        /// <summary>
        /// Set when SenMail hit a general exception. Mailing then moves a raw file to
        /// ErroneousFiles. For an ordinary file it only clears the flags, so that file's entries
        /// stay queued.
        /// </summary>
        private bool flagExceptionHandleother;
        /// <summary>
        /// Lets Mailing move a sent entry from its source file into MailSent. SenMail sets it on
        /// success and on a general failure, and Mailing clears it for non-raw files after a
        /// general failure.
        /// </summary>
        private bool flagExceptionHandlePendingMailXml;

        /// <summary>
        /// Field initializers have already run here, so the WhatsApp settings are loaded before the
        /// body starts. The body then runs a full processing pass through callingService before
        /// OnStart has created the timer.
        /// </summary>
        public ObdaRioService()
        {
            ServiceName = "ObdaRioService";
            CanStop = true;
            AutoLog = true;
            callingService();
        }

        /// <summary>
        /// Starts the timer that drives every later pass; the pass run by the constructor has
        /// already happened by this point.
        /// </summary>
        protected override void OnStart(string[] args)
        {
            IniFile uploadPath = new IniFile(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "/Documents/UploadPath.ini");
            // The interval comes in whole minutes from TimeIntervalInMinute and falls back to 1
            // when the key is empty. Example: a value of 5 gives 5 × 60 × 1000 = 300000 ms. Text
            // such as 2.5 makes Convert.ToInt32 throw FormatException, which is not caught in
            // OnStart.
            double interval = Convert.ToInt32(string.IsNullOrEmpty(uploadPath.IniReadValue("Info", "TimeIntervalInMinute")) ? "1" : uploadPath.IniReadValue("Info", "TimeIntervalInMinute"));
            err.ErrorLog("Info - Service Started");

            _timer = new System.Timers.Timer(interval * 60 * 1000);
            _timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
            _timer.Start();
            err.ErrorLog("Info - Service end");
        }
        /// <summary>
        /// Runs one pass per tick and logs any exception from it, so a failing pass does not stop
        /// later ticks.
        /// </summary>
        private void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            err.ErrorLog("Info - Check time Elapsed");            
            if (DateTime.Now >= _lastRun)
            {
                // The timer is stopped before the work starts, so a pass that lasts longer than
                // the interval is not joined by a second pass from the next tick.
                _timer.Stop();
                try
                {
                    err.ErrorLog("Info - Call callingService Method");
                    callingService();
                    err.ErrorLog("Info - End of callingService Method");
                }
                catch (Exception ex)
                {
                    err.ErrorLog("Exception(timer_Elapsed) - " + ex.ToString());
                }
                // Both the time stamp and the restart come after the catch, so the timer starts
                // again even when the pass threw.
                _lastRun = DateTime.Now;
                _timer.Start();
            }
        }
        #region Mailing
        /// <summary>
        /// Sends every entry of every .xml file in Documents/PendingMail, in file-name order,
        /// through SenMail. Depending on the flags SenMail left, it then archives the file, moves
        /// the entry into MailSent, or leaves it for the next pass. After that it moves new files
        /// from PendingMailRaw into PendingMail, so those are sent on the following pass. Any
        /// exception not handled inside ends the rest of the method, including the raw-file move.
        /// </summary>
        private void Mailing()
        {
            try
            {
                err.ErrorLog("Info:- Start Mailing Method");
                string exeFile = System.Reflection.Assembly.GetExecutingAssembly().Location;
                string directoryPath = Path.GetDirectoryName(exeFile);
                directoryPath = directoryPath + "/Documents/PendingMail/";
                string backupPath = Path.GetDirectoryName(exeFile);
                backupPath = backupPath + "/Documents/PendingMailBackup";
                // The backup and error folders are created up front, so the later copy operations
                // do not fail for lack of a target folder. PendingMail itself is not created here.
                if (!Directory.Exists(backupPath))
                {
                    Directory.CreateDirectory(backupPath);
                }

                string errorFilesPath = Path.GetDirectoryName(exeFile);
                errorFilesPath = errorFilesPath + "/Documents/ErroneousFiles";
                if (!Directory.Exists(errorFilesPath))
                {
                    Directory.CreateDirectory(errorFilesPath);
                }
                // If PendingMail is missing, GetFiles throws DirectoryNotFoundException. The outer
                // catch logs it, and the raw-file move below does not run in that pass.
                DirectoryInfo d = new DirectoryInfo(directoryPath);
                FileInfo[] Files = d.GetFiles("*.xml");
                // Sorting by name makes the processing order follow the file names, for example
                // PendingMail_A.xml before PendingMail_B.xml, whatever order the file system lists
                // them in.
                var allFiles = Files.OrderBy(f => f.Name);
                if (Files != null)
                {
                    foreach (FileInfo File in allFiles)
                    {
                        // Fetching Data From XML        
                        List<PendingMail> objPendingMailList = LXml.ReadToPendingXml(directoryPath, File.Name);
                        // ReadToPendingXml returns the file's entries already parsed. Moving or
                        // deleting the file later in this loop therefore does not change the list
                        // being iterated.
                        if (objPendingMailList.Count > 0)
                        {
                            err.ErrorLog("Info:- Count " + objPendingMailList.Count);
                            for (int i = 0; i < objPendingMailList.Count; i++)
                            {
                                err.ErrorLog("Info - Fetching Data From MAIL XML");
                                PendingMail objPendingMail = new PendingMail();
                                bool exceptionCount = false;
                                string[] GetID = { };
                                // An ID containing DNF marks an entry whose sending is reported to
                                // the MailRuleLog API. The part after the first underscore becomes
                                // the reported id: DNF_42 splits into DNF and 42, and 42 is sent.
                                // An ID containing DNF but no underscore splits into one element,
                                // so reading GetID[1] later throws IndexOutOfRangeException into
                                // the outer catch.
                                if (objPendingMailList[i].ID.Contains("DNF"))
                                {
                                    exceptionCount = true;
                                    GetID = objPendingMailList[i].ID.Split('_');
                                }
                                // The entry is copied field by field into a new object. SenMail
                                // and the XML calls below then work on that copy, and the list
                                // read from the file stays as it was read.
                                objPendingMail.ID = objPendingMailList[i].ID;
                                objPendingMail.ScheduledDateTime = objPendingMailList[i].ScheduledDateTime;
                                objPendingMail.MailFrom = objPendingMailList[i].MailFrom;
                                objPendingMail.MailTo = objPendingMailList[i].MailTo;
                                objPendingMail.MailCC = objPendingMailList[i].MailCC;
                                objPendingMail.MailBCC = objPendingMailList[i].MailBCC;
                                objPendingMail.MailBodyFormat = objPendingMailList[i].MailBodyFormat;
                                objPendingMail.MailImportance = objPendingMailList[i].MailImportance;
                                objPendingMail.MailSubjet = objPendingMailList[i].MailSubjet;
                                objPendingMail.MailBody = objPendingMailList[i].MailBody;
                                objPendingMail.MailAs = objPendingMailList[i].MailAs;
                                objPendingMail.MailAttachmentsPath = objPendingMailList[i].MailAttachmentsPath;
                                objPendingMail.SentOn = objPendingMailList[i].SentOn;
                                objPendingMail.ZipAttachement = objPendingMailList[i].ZipAttachement;
                                objPendingMail.FilePathName = objPendingMailList[i].FilePathName;
                                err.ErrorLog("Info - End of Fetching Data From Mail XML");
                                // Read inside the loop, so each entry starts from the configured
                                // base address and the MailRuleLog suffix added below does not
                                // build up across entries.
                                string api = ConfigurationManager.AppSettings["MailerAPI"];

                                // SenMail returns true both after a real send and after a general
                                // exception, and the flags it sets tell the two apart in the
                                // blocks below. A false return, from a socket or SMTP failure,
                                // skips all of them, so the entry stays in its file and is tried
                                // again next pass.
                                if (SenMail(objPendingMail))
                                {
                                    // Reached only after a general send failure, because only
                                    // SenMail's general catch sets this flag.
                                    if (flagExceptionHandleother)
                                    {
                                        try
                                        {
                                            // Only file names containing _Raw_ are moved aside.
                                            // For other files nothing is removed, so the failed
                                            // entry is offered again on the next pass.
                                            if (!File.Name.Contains("_Raw_"))
                                            {

                                                flagExceptionHandleother = false;
                                                flagExceptionHandlePendingMailXml = false;
                                            }
                                            else
                                            {
                                                var name = Path.GetFileNameWithoutExtension(File.Name);
                                                // The stamp keeps repeated moves of the same name
                                                // from replacing one another. X_Raw_1.xml becomes
                                                // X_Raw_1_ followed by a 17-digit
                                                // year-to-millisecond stamp and then .xml.
                                                name = name + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".xml";
                                                System.IO.File.Copy(directoryPath + File.Name, errorFilesPath + "/" + name, true);
                                                System.IO.File.Delete(directoryPath + File.Name);
                                                flagExceptionHandleother = false;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            err.ErrorLog("Info:- code line 195 error while copying :: " + ex.Message + " ");
                                            flagExceptionHandleother = false;
                                        }
                                    }

                                    // Reached only after a real send. A _Raw_ file is moved whole
                                    // into PendingMailBackup after its first sent entry. Its later
                                    // entries are still sent from the list held in memory, and
                                    // their move attempts reach the catch below because the file
                                    // is no longer there.
                                    if (flagExceptionHandle)
                                    {
                                        if (File.Name.Contains("_Raw_"))
                                        {
                                            try
                                            {
                                                var name = Path.GetFileNameWithoutExtension(File.Name);
                                                name = name + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".xml";
                                                // The sent raw file is kept in the backup folder
                                                // under a stamped name. The original is then deleted
                                                // so the next pass does not read it again.
                                                System.IO.File.Copy(directoryPath + File.Name, backupPath + "/" + name, true);
                                                System.IO.File.Delete(directoryPath + File.Name);
                                            }
                                            catch (Exception ex)
                                            {
                                                err.ErrorLog("Info:- code line 213 error while copying :: " + ex.Message + " ");
                                            }
                                        }
                                        else if (flagExceptionHandlePendingMailXml)
                                        {
                                            // For an ordinary file, the sent entry is removed from
                                            // the file named in FilePathName if that file still
                                            // exists. It is then inserted into the MailSent store
                                            // with SentOn set to the current time.
                                            if (System.IO.File.Exists(objPendingMail.FilePathName))
                                            {
                                                LXml.deleteXmlNode(objPendingMail.FilePathName, objPendingMail);
                                            }
                                            //Add the mail sent success entry
                                            objPendingMail.SentOn = DateTime.Now.ToString();
                                            LXml.insertXmlNode("MailSent", objPendingMail);
                                        }
                                    }
                                    // Reports the sending of a DNF entry as JSON to the
                                    // MailRuleLog endpoint under the MailerAPI base address. The
                                    // body holds the id and the current time written as yyyy-MM-dd
                                    // HH:mm:ss followed by the literal :000.
                                    if (exceptionCount && GetID.Length > 0)
                                    {
                                        api = api + "ObdaRio/MailRuleLog";
                                        var data1 = new
                                        {
                                            id = GetID[1],
                                            surveyresponsecompleteddatetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:000"),
                                        };
                                        var data = Newtonsoft.Json.JsonConvert.SerializeObject(data1);
                                        var request = (HttpWebRequest)WebRequest.Create(api);
                                        request.Referer = api;
                                        request.ContentType = "application/json";
                                        request.Method = "POST";
                                        request.KeepAlive = true;
                                        // ContentLength uses the character count. That equals the
                                        // number of bytes written because the writer encodes as
                                        // ASCII, one byte per character.
                                        request.ContentLength = data.Length;
                                        if (!string.IsNullOrEmpty(data))
                                        {
                                            using (Stream webStream = request.GetRequestStream())
                                            using (var myStreamWriter = new StreamWriter(webStream, System.Text.Encoding.ASCII))
                                            {
                                                myStreamWriter.Write(data);
                                            }
                                        }
                                        // The response body is read and thrown away. A
                                        // WebException is logged only for HTTP error responses,
                                        // and other WebException statuses are dropped without a
                                        // log line. A failure while opening the request stream
                                        // above happens outside this try and ends the whole method
                                        // through the outer catch.
                                        try
                                        {
                                            using (Stream webStream = request.GetResponse().GetResponseStream() ?? Stream.Null)
                                            using (StreamReader responseReader = new StreamReader(webStream))
                                            {
                                                string response = responseReader.ReadToEnd();
                                            }
                                        }
                                        catch (WebException ex)
                                        {
                                            if (ex.Status == WebExceptionStatus.ProtocolError && ex.Response is HttpWebResponse)
                                            {
                                                err.ErrorLog("Mailing() " + api);
                                                err.ErrorLog("Mailing() " + ex.ToString());
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                #region Copy PendingMailRaw Files to PendingMail Folder        
                // Files move from PendingMailRaw only after the send loop, so they wait in
                // PendingMail until the next pass. Each gets a seven-digit minute, second and
                // millisecond suffix: Batch.xml becomes Batch_ plus the mmssfff stamp plus .xml.
                // Copy overwrites a target that already has that name.
                string rawFilesPath = Path.GetDirectoryName(exeFile);
                rawFilesPath = rawFilesPath + "/Documents/PendingMailRaw/";
                string destPath = Path.GetDirectoryName(exeFile);
                destPath = destPath + "/Documents/PendingMail/";
                err.ErrorLog("Info:- Start Moving PendingMailRaw files to PendingMail Folder ");
                if (Directory.Exists(rawFilesPath))
                {
                    DirectoryInfo rawd = new DirectoryInfo(rawFilesPath);
                    FileInfo[] RawFiles = rawd.GetFiles("*.xml");
                    if (RawFiles != null)
                    {
                        foreach (FileInfo rawFile in RawFiles)
                        {
                            // Copy and delete are done per file inside their own try, so a failure
                            // on one file is logged and the loop goes on to the next. A delete
                            // that fails after a good copy leaves the file in both folders.
                            try
                            {
                                var name = Path.GetFileNameWithoutExtension(rawFile.Name);
                                name = name + "_" + DateTime.Now.ToString("mmssfff") + ".xml";
                                System.IO.File.Copy(rawFilesPath + rawFile.Name, destPath + "/" + name, true);
                                System.IO.File.Delete(rawFilesPath + rawFile.Name);
                            }
                            catch (Exception ex)
                            {
                                err.ErrorLog("Info:-  code line 333 error while copying :: " + ex.Message + " ");
                            }

                        }
                        err.ErrorLog("Info:- End Moving PendingMailRaw files to PendingMail Folder ");
                    }
                }
                else
                {
                    err.ErrorLog("Info:- No PendingMailRaw Folder or Files"); err.ErrorLog("Info:- End No file to Move from PendingMailRaw files to PendingMail Folder ");
                }
                #endregion
                err.ErrorLog("Info:- END Mailing Method");
            }
            catch (System.Net.Sockets.SocketException e)
            {
                err.ErrorLog("SocketException(Mailing) :" + e.ToString());
            }
            catch (Exception f)
            {
                err.ErrorLog("Exception(Mailing) :" + f.ToString());
            }
        }

        /// <summary>
        /// Builds and sends one message over SMTP. The server settings come from UploadPath.ini,
        /// or, when a ConnectionString is set there, from the settings table of that SQL Server
        /// database. It returns false only for SocketException and SmtpException. Every other
        /// exception, including bad ini values and malformed addresses, is logged to both logs,
        /// sets flagSendAlertMail and still returns true, and Mailing tells the outcomes apart
        /// through the flags.
        /// </summary>
        private bool SenMail(PendingMail objPendingMail)
        {
            // Debug tracing is compared with the exact string True, so a value of true or TRUE
            // leaves the extra log lines off.
            string isDebug = System.Configuration.ConfigurationManager.AppSettings["IsDebug"];
            bool result = false;
            try
            {
                err.ErrorLog("Info:- Start SenMail Method");
                string connectionString;
                string psw = "";
                string userName = "";
                string hostname = "";
                string port = "";
                string noreplymail = string.Empty;
                bool noreply = false;
                string FromMail = string.Empty;
                string EnableSSL = string.Empty;
                bool enableSsl = false;

                // The ini is opened again for every message, so edits to it apply from the next
                // message on.
                IniFile uploadPath1 = new IniFile(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "/Documents/UploadPath.ini");
                connectionString = uploadPath1.IniReadValue("Info", "ConnectionString");
                FromMail = uploadPath1.IniReadValue("Info", "emailid");
                noreplymail = uploadPath1.IniReadValue("Info", "noreplymail");
                // noreplymail and EnableSsl go through Convert.ToBoolean, which accepts true or
                // false in any letter case. An empty value leaves false, and any other text throws
                // FormatException into the general catch.
                if (noreplymail != "")
                {
                    noreply = Convert.ToBoolean(noreplymail);
                }
                EnableSSL = uploadPath1.IniReadValue("Info", "EnableSsl");
                if (EnableSSL != "")
                {
                    enableSsl = Convert.ToBoolean(EnableSSL);
                }
                if (isDebug == "True")
                {
                    err.ErrorLog("Info:- UploadPath INI Read File Values Line No 571");
                }
                // With a connection string, the four SMTP values come from the settings rows whose
                // first column is SMTPUSERNAME, SMTPPASSWORD, SMTPSERVER or SMTPPORTNO. A key
                // missing from the table leaves that value empty, and a key that appears twice
                // keeps the last row read.
                if (!String.IsNullOrEmpty(connectionString))
                {
                    string query = "select Id,Name from settings";
                    System.Data.DataTable dTable = new System.Data.DataTable();
                    // The connection is disposed as soon as the table is filled; the rows are then
                    // read from the in-memory DataTable.
                    using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(connectionString))
                    {
                        System.Data.SqlClient.SqlDataAdapter adapter = new System.Data.SqlClient.SqlDataAdapter();
                        System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(query, conn);
                        conn.Open();
                        adapter.SelectCommand = cmd;
                        adapter.Fill(dTable);
                    }

                    int count = dTable.Rows.Count;
                    for (int t = 0; t < count; t++)
                    {
                        if (dTable.Rows[t][0].ToString() == "SMTPUSERNAME")
                        {
                            userName = dTable.Rows[t][1].ToString();
                        }
                        if (dTable.Rows[t][0].ToString() == "SMTPPASSWORD")
                        {
                            psw = dTable.Rows[t][1].ToString();
                        }
                        if (dTable.Rows[t][0].ToString() == "SMTPSERVER")
                        {
                            hostname = dTable.Rows[t][1].ToString();
                        }
                        if (dTable.Rows[t][0].ToString() == "SMTPPORTNO")
                        {
                            port = dTable.Rows[t][1].ToString();
                        }
                    }
                    if (isDebug == "True")
                    {
                        err.ErrorLog("Info:- get Values In settings Table Line No 622");
                    }
                }
                else
                {
                    // Without a connection string, the same four values come from the Info section
                    // of the ini. Here emailid serves both as the SMTP user name and, further
                    // down, as the no-reply sender.
                    userName = uploadPath1.IniReadValue("Info", "emailid");
                    psw = uploadPath1.IniReadValue("Info", "emailpwd");
                    hostname = uploadPath1.IniReadValue("Info", "hostname");
                    port = uploadPath1.IniReadValue("Info", "smtpport");
                    if (isDebug == "True")
                    {
                        err.ErrorLog("Info:- UploadPath INI Read File Values Line No 634");
                    }
                }
                using MailMessage msg = new MailMessage();
                using SmtpClient client = new SmtpClient();
                using AttachmentCollection attachments = msg.Attachments; //closes the attachment files, which Mono's MailMessage.Dispose leaves open
                // With noreply set, every message goes out from the ini's emailid address;
                // otherwise it goes out from the entry's own MailFrom.
                if (noreply)
                {
                    msg.From = new MailAddress(FromMail);
                    if (isDebug == "True")
                    {
                        err.ErrorLog("Info:- Check if Condition Noreplymail value Line No 647");
                    }
                }
                else
                {
                    msg.From = new MailAddress(objPendingMail.MailFrom);
                    if (isDebug == "True")
                    {
                        err.ErrorLog("Info:- Check if Condition Noreplymail value Line No 657");
                    }
                }
                if (!String.IsNullOrEmpty(objPendingMail.MailTo))
                {
                    string toMailIds = objPendingMail.MailTo;
                    toMailIds = toMailIds.Replace(";", ",");
                    if (!toMailIds.EndsWith(","))
                    {
                        toMailIds = toMailIds + ",";
                    }

                    foreach (string mailid in toMailIds.Split(','))// For windows service
                    {
                        if (!string.IsNullOrEmpty(mailid))
                        {
                            msg.To.Add(new MailAddress(mailid.Trim()));
                        }
                    }
                }
                msg.Subject = objPendingMail.MailSubjet;
                // CC and BCC are split on commas only and empty pieces are not skipped. A trailing
                // comma therefore produces an empty address that MailAddress rejects, and the send
                // ends in the general catch.
                if (!String.IsNullOrEmpty(objPendingMail.MailCC))
                {
                    foreach (string mailid in objPendingMail.MailCC.Split(','))
                    {
                        msg.CC.Add(new MailAddress(mailid.Trim()));
                    }
                }
                if (!String.IsNullOrEmpty(objPendingMail.MailBCC))
                {
                    foreach (string mailid in objPendingMail.MailBCC.Split(','))
                    {
                        msg.Bcc.Add(new MailAddress(mailid.Trim()));
                    }
                }
                // The body is always marked as HTML. MailBodyFormat only decides, below, how
                // MailAttachmentsPath is used.
                msg.IsBodyHtml = true;
                string msgBody = "<p>";
                string htmlbody = string.Empty;
                if (isDebug == "True")
                {
                    err.ErrorLog("Info:- msgBody variable Line No 697");
                }
                // MailAs and MailBodyFormat are compared in lower case. HTML with body reads the
                // file at MailAttachmentsPath and appends its text after the message. HTML or TEXT
                // with attachment attaches each comma-separated path. Any other pairing, such as
                // TEXT with body, uses the path for neither.
                if (!String.IsNullOrEmpty(objPendingMail.MailAs) && !String.IsNullOrEmpty(objPendingMail.MailBodyFormat))
                {
                    if (objPendingMail.MailBodyFormat.ToLower() == "html")
                    {
                        if (objPendingMail.MailAs.ToLower() == "body")
                        {
                            // A missing body file makes OpenText throw, which lands in the general
                            // catch and so counts as a general failure.
                            using (StreamReader reader = File.OpenText(objPendingMail.MailAttachmentsPath))
                            {
                                htmlbody = reader.ReadToEnd();
                            }
                        }
                        else if (objPendingMail.MailAs.ToLower() == "attachment")
                        {
                            foreach (string file in objPendingMail.MailAttachmentsPath.Split(','))
                            {
                                msg.Attachments.Add(new System.Net.Mail.Attachment(file.Trim()));
                            }
                        }
                    }
                    else if (objPendingMail.MailAs.ToLower() == "attachment" && objPendingMail.MailBodyFormat.ToLower() == "text")
                    {
                        foreach (string file in objPendingMail.MailAttachmentsPath.Split(','))
                        {
                            msg.Attachments.Add(new System.Net.Mail.Attachment(file.Trim()));
                        }
                    }
                }
                // The body always opens with a paragraph holding MailBody. When MailBody is empty
                // this still gives '<p> </p><br/>' ahead of any file text.
                if (!String.IsNullOrEmpty(objPendingMail.MailBody))
                {
                    msgBody = msgBody + objPendingMail.MailBody;
                }
                msgBody = msgBody + " </p><br/>";
                if (!String.IsNullOrEmpty(htmlbody))
                {
                    msgBody = msgBody + htmlbody;
                }
                // Double braces let queued text carry HTML tags, and the replacement also covers
                // the appended file text. Example: MailBody 'Hi {{b}}there{{/b}}' with no file
                // gives '<p>Hi <b>there</b> </p><br/>'.
                msgBody = msgBody.Replace("{{", "<");
                msgBody = msgBody.Replace("}}", ">");
                msg.Body = msgBody;
                // MailImportance is matched in lower case against high, low and normal; any other
                // value keeps the MailMessage default priority.
                if (!String.IsNullOrEmpty(objPendingMail.MailImportance))
                {
                    if (objPendingMail.MailImportance.ToLower() == "high")
                    {
                        msg.Priority = MailPriority.High;
                    }
                    if (objPendingMail.MailImportance.ToLower() == "low")
                    {
                        msg.Priority = MailPriority.Low;
                    }
                    if (objPendingMail.MailImportance.ToLower() == "normal")
                    {
                        msg.Priority = MailPriority.Normal;
                    }
                }
                // An empty or non-numeric port throws FormatException here, inside the try, so it
                // is treated as a general failure.
                client.Port = Convert.ToInt32(port);
                // The noreply path sets only the host and delivery method, so it sends without
                // credentials and leaves EnableSsl untouched. The other path signs in with the
                // user name and password found above and applies the EnableSsl setting.
                if (noreply)
                {
                    err.ErrorLog("Noreplymail" + noreply.ToString());
                    client.Host = hostname;
                    client.DeliveryMethod = SmtpDeliveryMethod.Network;
                }
                else
                {
                    client.Host = hostname;
                    err.ErrorLog("UseDefaultCredentials");
                    client.UseDefaultCredentials = false;
                    err.ErrorLog("Credentials = " + userName);
                    client.Credentials = new System.Net.NetworkCredential(userName, psw);

                    if (enableSsl)
                    {
                        client.EnableSsl = true;
                        err.ErrorLog("EnableSsl = true");
                    }
                    else
                    {
                        client.EnableSsl = false;
                        err.ErrorLog("EnableSsl = false");
                    }

                    err.ErrorLog("DeliveryMethod");
                    client.DeliveryMethod = SmtpDeliveryMethod.Network;
                    if (isDebug == "True")
                    {
                        err.ErrorLog("Info:- Check hostname and NetworkCredential  Line No 813");
                    }
                }
                err.ErrorLog("Before Send");
                // The flags are set only after Send returns, so any exception from Send leaves the
                // flags as the handling catch sets them.
                client.Send(msg);
                result = true;
                flagExceptionHandle = true;
                flagExceptionHandlePendingMailXml = true;
                err.ErrorLog("Info:- END SenMail Method");
            }
            catch (System.Net.Sockets.SocketException e)
            {
                err.ErrorLog("SocketException(Mailing) :" + e.ToString());
                result = false;
                flagExceptionHandle = false;
            }
            catch (System.Net.Mail.SmtpException e)
            {
                err.ErrorLog("SocketException(Mailing) :" + e.ToString());
                result = false;
                flagExceptionHandle = false;

                // When the SMTP failure wraps a socket error, its codes are logged, with a hint
                // for timeouts and refused connections.
                System.Net.Sockets.SocketException socketException = e.InnerException as System.Net.Sockets.SocketException;

                if (socketException != null)
                {

                    err.ErrorLog("SocketException caught!");
                    err.ErrorLog("Message :" + socketException.Message);
                    err.ErrorLog("Error Code :" + socketException.ErrorCode);
                    err.ErrorLog("Socket Error Code :" + socketException.SocketErrorCode.ToString());
                    err.ErrorLog("Stack Trace :" + socketException.StackTrace.ToString());

                    // Handle specific socket error codes
                    if (socketException.SocketErrorCode == System.Net.Sockets.SocketError.TimedOut)
                    {
                        err.ErrorLog("The connection attempt timed out. Please check the server and network conditions.");
                    }
                    else if (socketException.SocketErrorCode == System.Net.Sockets.SocketError.ConnectionRefused)
                    {

                        err.ErrorLog("The connection was refused by the server. Please ensure the server is running and accessible.");
                    }
                    else
                    {

                        err.ErrorLog("An unexpected socket error occurred. Please try again later.");
                    }
                }
            }
            catch (Exception e)
            {
                err.ErrorLog("Exception(SenMail) :" + e.ToString());
                err.ErrorLog("(SenMail)Failure sending To mail ID :" + objPendingMail.MailTo);
                err.ErrorLog("(SenMail)Failure sending CC mail ID :" + objPendingMail.MailCC);
                err.ErrorLog("(SenMail)Failure sending mail Body :" + objPendingMail.MailBody);
                flagSendAlertMail = true;
                //Entry in Error Log File
                err.ErrorAlertLog("Exception(SenMail) :" + e.ToString());
                err.ErrorAlertLog("(SenMail)Failure sending To mail ID :" + objPendingMail.MailTo);
                err.ErrorAlertLog("(SenMail)Failure sending CC mail ID :" + objPendingMail.MailCC);
                err.ErrorAlertLog("(SenMail)Failure sending mail Body :" + objPendingMail.MailBody);
                result = true;
                flagExceptionHandle = false;
                flagExceptionHandleother = true;
                flagExceptionHandlePendingMailXml = true;
                if (isDebug == "True")
                {
                    err.ErrorLog("Info:- Exception Line No 887");
                }
            }
            return result;
        }

        /// <summary>
        /// Queues one alert mail, sent from and to the ini's emailid, with today's
        /// ObdaRioErrorAlertLogFile_ log named as the attachment. The entry is inserted under
        /// PendingMail/PendingMail_ErrorAlert, whose name begins with the PendingMail folder that
        /// Mailing reads.
        /// </summary>
        public void WriteToPendingXML()
        {
            try
            {
                err.ErrorLog("WriteToPendingXML ErrorAlert Start");
                string emailId = "";
                string uploadPath = "";
                uploadPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                IniFile uploadPath1 = new IniFile(uploadPath + "/Documents/UploadPath.ini");
                emailId = uploadPath1.IniReadValue("Info", "emailid");
                PendingMail objPendingMail = new PendingMail();
                // Every alert entry gets ID 1. That ID contains no DNF, so Mailing sends it
                // without a MailRuleLog call.
                objPendingMail.ID = "1";
                objPendingMail.ScheduledDateTime = DateTime.Now.ToString();
                objPendingMail.MailFrom = emailId;
                objPendingMail.MailTo = emailId;
                objPendingMail.MailCC = "";
                objPendingMail.MailBCC = "";
                err.ErrorLog("WriteToPendingXML ErrorAlert MailAttachmentsPath = " + uploadPath + "/Documents");
                if (!String.IsNullOrEmpty(uploadPath + "/Documents/Log/ObdaRioErrorAlertLogFile_" + DateTime.Now.ToString("yyyyMMdd") + ".txt"))
                {
                    objPendingMail.MailBodyFormat = "HTML";
                    objPendingMail.MailImportance = "NORMAL";
                    objPendingMail.MailAs = "Attachment";
                    // The attachment name carries today's date as yyyyMMdd, so only the current
                    // day's alert log is named.
                    objPendingMail.MailAttachmentsPath = uploadPath + "/Documents/Log/ObdaRioErrorAlertLogFile_" + DateTime.Now.ToString("yyyyMMdd") + ".txt";
                }
                else
                {
                    objPendingMail.MailBodyFormat = "TEXT";
                    objPendingMail.MailImportance = "NORMAL";
                    objPendingMail.MailAs = "BODY";
                    objPendingMail.MailAttachmentsPath = "";

                }
                objPendingMail.MailSubjet = "ObdaRio Mail Sending Errors";
                objPendingMail.MailBody = "Hello, Please check attached file having issues in sending mails, please do the needful. ";
                objPendingMail.SentOn = "";
                objPendingMail.ZipAttachement = "";
                if (LXml.insertXmlNode("PendingMail/PendingMail_ErrorAlert", objPendingMail))
                {
                    err.ErrorLog("WriteToPendingXML ErrorAlertEntry Added Successfully");
                }
                else
                {
                    err.ErrorLog("WriteToPendingXML ErrorAlertEntry Adding Failed");
                }
                // Cleared once the insert call returns, whether it reported success or not. An
                // exception leaves the flag set, so the check at the end of the next pass tries
                // again even if no new failure occurred.
                flagSendAlertMail = false;
            }
            catch (Exception e)
            {
                err.ErrorLog("WriteToPendingXML ErrorAlert " + e.Message);
            }
        }
        protected override void OnStop()
        {
        }
        #endregion

        #region "WHATSAPP"
        /// <summary>
        /// Sends every pending WhatsApp entry through the provider named by WhatsappProvider in
        /// WhatsAppData.ini. Credentials uses the login-and-validate API under Endpoint, TATATELE
        /// uses the token API under Tatateleendpoint, and any other value sends nothing. Both
        /// branches first archive older Sent and Not Sent records. Every entry handled is removed
        /// from the pending store, so nothing stays pending after a pass unless an exception stops
        /// the loop.
        /// </summary>
        private void WHATSAPP()
        {
            try
            {
                err.ErrorLog("Info:- Start Executing WHATSAPP Method");
                // Provider names are compared exactly, so the ini value must match Credentials or
                // TATATELE in letter case as well.
                if (whatsAppUser.WhatsappProvider == "Credentials")
                {
                    // Logs in again on every pass so validation and sending use a fresh token. If
                    // the login fails, the AuthToken from the previous pass is used.
                    whatsAppUser = loginWhatsApp();
                    zipWhatsAppMessages();
                    bool sendFlag = false;
                    bool validFlag = false;
                    // Fetching Data From XML                    
                    List<PendingWHATSAPP> objWhatsappList = LXml.ReadToPendingWHATSAPP();
                    if (objWhatsappList.Count > 0)
                    {
                        for (int i = 0; i < objWhatsappList.Count; i++)
                        {
                            err.ErrorLog("Info - Fetching Data From WHATSAPP XML");
                            PendingWHATSAPP objPendingWhatsapp = new PendingWHATSAPP();
                            objPendingWhatsapp.ID = objWhatsappList[i].ID;
                            objPendingWhatsapp.ScheduledDt = objWhatsappList[i].ScheduledDt;
                            objPendingWhatsapp.Mobile = objWhatsappList[i].Mobile;
                            objPendingWhatsapp.Template = objWhatsappList[i].Template;
                            objPendingWhatsapp.Type = objWhatsappList[i].Type;
                            objPendingWhatsapp.Parameter = objWhatsappList[i].Parameter;
                            objPendingWhatsapp.Path = objWhatsappList[i].Path;
                            objPendingWhatsapp.FileName = objWhatsappList[i].FileName;
                            objPendingWhatsapp.SentDate = objWhatsappList[i].SentDate;
                            objPendingWhatsapp.FilePathName = objWhatsappList[i].FilePathName;
                            err.ErrorLog("Info - End of Fetching Data From WHATSAPP XML");
                            if (!string.IsNullOrEmpty(objPendingWhatsapp.Mobile))
                            {                                
                                // Validation must succeed before any upload or send. A validation
                                // call that fails also returns false, so a network error at this
                                // point drops the entry as if the number were invalid.
                                validFlag = validateNumber(objPendingWhatsapp, whatsAppUser);
                                if (validFlag)
                                {
                                    // Any Type other than text, in any letter case, counts as
                                    // media. It is uploaded first to get MediaId, and a failed
                                    // upload skips the send, which routes the entry to Not Sent. A
                                    // null Type throws here and ends the whole WhatsApp pass
                                    // through the outer catch.
                                    if (objPendingWhatsapp.Type.ToLower() != "text")
                                    {
                                        if (uploadMedia(objPendingWhatsapp, whatsAppUser))
                                        {
                                            sendFlag = SendWhatsAppMsgMedia(objPendingWhatsapp, whatsAppUser);
                                        }
                                    }
                                    else //Send Text Message Only
                                    {
                                        sendFlag = SendWhatsAppMsgText(objPendingWhatsapp, whatsAppUser);

                                    }

                                }
                            }
                            // There are three outcomes. A sent entry is recorded under Sent/. An
                            // entry with no mobile or a failed validation is only deleted. An
                            // entry that validated but failed to upload or send is recorded under
                            // Not Sent/ before it is deleted.
                            if (sendFlag)
                            {
                                err.ErrorLog("Info:- Whats App Sent Flag is True");
                                // The sent entry is deleted from its source first and then
                                // recorded under Sent/. The not-sent branch below records first
                                // and deletes afterwards.
                                LXml.deleteWHATSAPPXmlNode(objPendingWhatsapp.FilePathName, objPendingWhatsapp);
                                LXml.insertWHATSAPPXmlNode("Sent/", objPendingWhatsapp);
                            }
                            else if (!validFlag)
                            {
                                err.ErrorLog("Info:- Invalid Whats App Number : " + objPendingWhatsapp.Mobile + " : ID : " + objPendingWhatsapp.ID);
                                LXml.deleteWHATSAPPXmlNode(objPendingWhatsapp.FilePathName, objPendingWhatsapp);
                            }
                            else
                            {
                                err.ErrorLog("Info:- Whats App Message Not Sent To : " + objPendingWhatsapp.Mobile + " : ID : " + objPendingWhatsapp.ID);
                                LXml.insertWHATSAPPXmlNode("Not Sent/", objPendingWhatsapp);
                                LXml.deleteWHATSAPPXmlNode(objPendingWhatsapp.FilePathName, objPendingWhatsapp);
                            }
                            // Both flags live outside the loop, so they are reset here to keep one
                            // entry's result from carrying into the next.
                            sendFlag = false;
                            validFlag = false;
                        }
                    }
                    else
                    {
                        err.ErrorLog("error(Mailing):PendingWHATSAPP XMl Empty");
                    }
                }
                //start  for tatatele
                else if (whatsAppUser.WhatsappProvider == "TATATELE")
                {
                    // This branch has no login and no number check. validFlag is set for any
                    // non-empty mobile, so the drop-without-record outcome below happens only when
                    // the mobile is empty.
                    zipWhatsAppMessages();
                    bool sendFlag = false;
                    bool validFlag = false;
                    // Fetching Data From XML                    
                    List<PendingWHATSAPP> objWhatsappList = LXml.ReadToPendingWHATSAPP();
                    if (objWhatsappList.Count > 0)
                    {
                        for (int i = 0; i < objWhatsappList.Count; i++)
                        {
                            err.ErrorLog("Info - TataTele Fetching Data From WHATSAPP XML");
                            PendingWHATSAPP objPendingWhatsapp = new PendingWHATSAPP();
                            objPendingWhatsapp.ID = objWhatsappList[i].ID;
                            objPendingWhatsapp.ScheduledDt = objWhatsappList[i].ScheduledDt;
                            objPendingWhatsapp.Mobile = objWhatsappList[i].Mobile;
                            objPendingWhatsapp.Template = objWhatsappList[i].Template;
                            objPendingWhatsapp.Type = objWhatsappList[i].Type;
                            objPendingWhatsapp.Parameter = objWhatsappList[i].Parameter;
                            // Backslashes in the media path become forward slashes, so
                            // C:\Docs\a.pdf becomes C:/Docs/a.pdf; a null path stays null.
                            if (objWhatsappList[i].Path != null)
                            {
                                objPendingWhatsapp.Path = objWhatsappList[i].Path.Replace(@"\", "/");
                            }
                            else
                            {
                                objPendingWhatsapp.Path = objWhatsappList[i].Path;
                            }
                            objPendingWhatsapp.FileName = objWhatsappList[i].FileName;
                            objPendingWhatsapp.SentDate = objWhatsappList[i].SentDate;
                            objPendingWhatsapp.FilePathName = objWhatsappList[i].FilePathName;
                            err.ErrorLog("Info - TataTele End of Fetching Data From WHATSAPP XML");
                            if (!string.IsNullOrEmpty(objPendingWhatsapp.Mobile))
                            {
                                validFlag = true;
                                if (objPendingWhatsapp.Type.ToLower() != "text")
                                {
                                    // As in the first branch, a failed upload skips the send;
                                    // validFlag is already true, so the entry goes to Not Sent.
                                    if (uploadMediaTataTele(objPendingWhatsapp, whatsAppUser))
                                    {
                                        sendFlag = SendTataTeleWhatsAppMsgMedia(objPendingWhatsapp, whatsAppUser);
                                    }
                                }
                                else //Send Text Message Only
                                {

                                    sendFlag = SendWhatsAppMsgTextTataTele(objPendingWhatsapp, whatsAppUser);

                                }
                            }
                            if (sendFlag)
                            {
                                err.ErrorLog("Info:- TataTele Whats App Sent Flag is True");
                                LXml.deleteWHATSAPPXmlNode(objPendingWhatsapp.FilePathName, objPendingWhatsapp);
                                LXml.insertWHATSAPPXmlNode("Sent/", objPendingWhatsapp);
                            }
                            else if (!validFlag)
                            {
                                err.ErrorLog("Info:- TataTele Invalid Whats App Number : " + objPendingWhatsapp.Mobile + " : ID : " + objPendingWhatsapp.ID);
                                LXml.deleteWHATSAPPXmlNode(objPendingWhatsapp.FilePathName, objPendingWhatsapp);
                            }
                            else
                            {
                                err.ErrorLog("Info:- TataTele Whats App Message Not Sent To : " + objPendingWhatsapp.Mobile + " : ID : " + objPendingWhatsapp.ID);
                                LXml.insertWHATSAPPXmlNode("Not Sent/", objPendingWhatsapp);
                                LXml.deleteWHATSAPPXmlNode(objPendingWhatsapp.FilePathName, objPendingWhatsapp);
                            }
                            sendFlag = false;
                            validFlag = false;
                        }
                    }
                    else
                    {
                        err.ErrorLog("error(Mailing):TataTele PendingWHATSAPP XMl Empty");
                    }
                }
                //end  for tatatele
                else
                {
                    err.ErrorLog("Info:- WHATSAPP Provider Not Set In InI File");
                }
                err.ErrorLog("Info:- End Executing WHATSAPP Method");
            }
            catch (Exception e)
            {
                err.ErrorLog("Exception(WHATSAPP) :" + e.ToString());
            }
        }

        /// <summary>
        /// This function archives the sent and not sent WhatsApp message files into zip files
        /// </summary>
        public void zipWhatsAppMessages()
        {
            // For each folder, archives the .xml records whose CreationTime is at or before
            // DateTime.Today into a new zip named with the current time as dd-MM-yyyy-HHmmss. Each
            // file is deleted once it has been added, and records created today stay for a later
            // pass.
            try
            {
                err.ErrorLog("Info:- Start zipWhatsAppMessages");
                string exeFile = System.Reflection.Assembly.GetExecutingAssembly().Location;
                string uploadPath = Path.GetDirectoryName(exeFile);
                var folders = new[] { uploadPath + "/Documents/PendingWhatsApp/Not Sent", uploadPath + "/Documents/PendingWhatsApp/Sent" };
                for (int i = 0; i < folders.Length; i++)
                {
                    // A zip is created whenever the folder holds any .xml. If every record there
                    // was created today, the zip is written with no entries. A missing Sent or Not
                    // Sent folder makes GetFiles throw, which is logged and skips any folder not
                    // yet handled.
                    if (Directory.GetFiles(folders[i], "*.xml").Length >= 1)
                    {
                        string date = DateTime.Now.ToString("dd-MM-yyyy-HHmmss");
                        string zipPath = folders[i] + "/" + date + ".zip";
                        string sPath = folders[i];
                        if (Directory.GetFiles(sPath, "*.xml").Length >= 1)
                        {
                            using (System.IO.Compression.ZipArchive newFile = System.IO.Compression.ZipFile.Open(zipPath, System.IO.Compression.ZipArchiveMode.Create))
                            {
                                foreach (string f in Directory.EnumerateFiles(sPath, "*.xml"))
                                {
                                    System.IO.FileInfo file = new System.IO.FileInfo(f);
                                    // DateTime.Today is midnight at the start of the current day.
                                    // A record created yesterday at 23:00 is archived; one created
                                    // today at 00:05 is not.
                                    if (file.CreationTime <= DateTime.Today)
                                    {
                                        newFile.CreateEntryFromFile(f, Path.GetFileName(f));
                                        file.Delete();
                                    }
                                }
                            }
                        }
                    }
                }
                err.ErrorLog("Info:- End zipWhatsAppMessages");
            }
            catch (Exception ex)
            {
                err.ErrorLog("Exception(WHATSAPP) while zipWhatsAppMessages :" + ex.ToString());
            }
        }

        /// <summary>
        /// Posts to Endpoint/v1/users/login with a Basic header, the Base64 of Username:Password,
        /// and stores the returned token in AuthToken of the shared whatsAppUser. The token is the
        /// first value five levels deep in the JSON reply, so the reply must keep that nesting. On
        /// an empty reply or any exception the object comes back unchanged, keeping any earlier
        /// token.
        /// </summary>
        private WhatsAppUser loginWhatsApp()
        {
            try
            {
                err.ErrorLog("Info:- loginWhatsApp Method Start");
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(whatsAppUser.Endpoint + "/v1/users/login");
                String authHeaderValue = Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(whatsAppUser.Username + ":" + whatsAppUser.Password));
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.ContentLength = 0;
                httpWebRequest.Headers.Add("Authorization", "Basic " + authHeaderValue);
                using (WebResponse response = httpWebRequest.GetResponse())
                {
                    var sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);
                    string readResponse = sr.ReadToEnd();
                    if (readResponse != "")
                    {
                        Newtonsoft.Json.Linq.JObject obj = Newtonsoft.Json.Linq.JObject.Parse(readResponse);
                        whatsAppUser.AuthToken = obj.First.First.First.First.First.ToString();
                        err.ErrorLog("Info:- loginWhatsApp Method End");
                        return whatsAppUser;
                    }
                }
                err.ErrorLog("Info:- loginWhatsApp Method End");
            }
            catch (Exception e)
            {
                err.ErrorLog("Exception loginWhatsApp :" + e.ToString());
            }
            return whatsAppUser;
        }
        #endregion

        #region "SMS"
        /// <summary>
        /// Sends each pending SMS to every comma-separated number through SendSMS, with gateway
        /// settings read again from UploadPath.ini on each pass. Entries with at least one success
        /// go into SMSSent, and numbers that failed stay in the pending file. Entries with no
        /// success are rewritten as pending and tried again on the next pass.
        /// </summary>
        private void SMS()
        {
            try
            {
                err.ErrorLog("Info:- Start Executing SMS Method");
                SMSSetting smSSetting = new SMSSetting();
                bool sendFlag = false;
                // Fetching Data From XML                    
                List<PendingSMS> smsList = LXml.ReadToPendingSMS();
                if (smsList.Count > 0)
                {
                    for (int i = 0; i < smsList.Count; i++)
                    {
                        err.ErrorLog("Info - Fetching Data From SMS XML");
                        PendingSMS objPendingSMS = new PendingSMS();
                        objPendingSMS.ID = smsList[i].ID;
                        objPendingSMS.Message = smsList[i].Message;
                        objPendingSMS.Mobile = smsList[i].Mobile;
                        objPendingSMS.TemplateId = smsList[i].TemplateId;
                        objPendingSMS.Flag = smsList[i].Flag;
                        objPendingSMS.Date = smsList[i].Date;
                        objPendingSMS.SchedulerDt = smsList[i].SchedulerDt;
                        objPendingSMS.PendingFlag = smsList[i].PendingFlag;
                        objPendingSMS.ExpiryDate = smsList[i].ExpiryDate;
                        objPendingSMS.FilePathName = smsList[i].FilePathName;
                        err.ErrorLog("Info - End of Fetching Data From SMS XML");
                        // These lists hold the numbers that succeeded and failed for this entry.
                        // An empty piece, such as one from a trailing comma, is skipped and
                        // counted in neither.
                        List<string> sentMobile = new List<string>();
                        List<string> notSentMobile = new List<string>();
                        if (!string.IsNullOrEmpty(objPendingSMS.Mobile))
                        {
                            // Pieces are not trimmed, so a space after a comma stays part of the
                            // number passed to SendSMS.
                            string[] mobileNumbers = objPendingSMS.Mobile.Split(',');
                            foreach (string mobile in mobileNumbers)
                            {
                                if (!string.IsNullOrEmpty(mobile))
                                {
                                    if (SendSMS(mobile, objPendingSMS.TemplateId, objPendingSMS.Message, smSSetting))
                                    {
                                        sendFlag = true;
                                        sentMobile.Add(mobile);
                                    }
                                    else
                                    {
                                        notSentMobile.Add(mobile);
                                    }
                                }
                            }
                        }
                        // Example: Mobile 111,222,333 where only 222 fails. The pending entry is
                        // rewritten with Mobile 222 and PendingFlag TRUE. Mobile is then set to
                        // 111,333, and that copy goes into SMSSent with Flag TRUE and PendingFlag
                        // FALSE. When every number succeeds, the pending entry is deleted instead.
                        if (sendFlag)
                        {
                            err.ErrorLog("Info:- SMS Flag is True");
                            if (notSentMobile.Count == 0)
                            {
                                LXml.deleteSMSXmlNode(objPendingSMS.FilePathName, objPendingSMS);
                            }
                            else
                            {
                                //the numbers not sent stay pending, the sent ones are recorded in SMSSent
                                objPendingSMS.Mobile = string.Join(",", notSentMobile);
                                objPendingSMS.PendingFlag = "TRUE";
                                LXml.updateSMSXmlNode("PendingSMS/" + Path.GetFileNameWithoutExtension(objPendingSMS.FilePathName), objPendingSMS);
                                objPendingSMS.Mobile = string.Join(",", sentMobile);
                            }
                            objPendingSMS.Flag = "TRUE";
                            objPendingSMS.PendingFlag = "FALSE";
                            LXml.insertSMSXmlNode("SMSSent", objPendingSMS);
                        }
                        else
                        {
                            err.ErrorLog("Info:- SMS Flag is False");
                            objPendingSMS.PendingFlag = "TRUE";
                            LXml.updateSMSXmlNode("PendingSMS", objPendingSMS);
                        }
                        sendFlag = false;
                    }
                }
                else
                {
                    err.ErrorLog("error(Mailing):PendingSMS XMl Empty");
                }
                err.ErrorLog("Info:- End Executing SMS Method");
            }
            catch (Exception e)
            {
                err.ErrorLog("Exception(SMS) :" + e.ToString());
            }
        }
        #endregion

        #region "WHATSAPP_Function"
        /// <summary>
        /// This function Validate the mobile number for the whats app.
        /// </summary>
        /// <param name="objPendingWhatsapp"></param>        
        /// <param name="whatsAppUser"></param>
        /// <returns></returns>

        private bool validateNumber(PendingWHATSAPP objPendingWhatsapp, WhatsAppUser whatsAppUser)
        {
            // Asks the contacts endpoint about the number and reads a status at a fixed spot in
            // the reply. valid returns true and invalid returns false. processing sends the same
            // request again straight away. Any other status still returns true, because result is
            // set as soon as a non-empty reply parses. An empty reply, a null mobile, or an
            // exception before parsing gives false.
            bool result = false;
            try
            {
                err.ErrorLog("Info:- validateNumber Method Start");
                if (objPendingWhatsapp.Mobile != null)
                {
                    while (true)
                    {
                        HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(whatsAppUser.Endpoint + "/v1/contacts/");
                        httpWebRequest.Method = "POST";
                        httpWebRequest.ContentType = "application/json";
                        httpWebRequest.Headers.Add("Authorization", "Bearer " + whatsAppUser.AuthToken);
                        using (StreamWriter streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                        {
                            // The mobile goes into the JSON text with a plus in front and no
                            // escaping, for example {"contacts": ["+919876543210"]}. A quote in
                            // the number makes Parse throw, and the method returns false.
                            Newtonsoft.Json.Linq.JObject obj = Newtonsoft.Json.Linq.JObject.Parse("{\"contacts\": [\"+" + objPendingWhatsapp.Mobile.ToString() + "\"]}");
                            streamWriter.Write(obj);
                        }
                        using (WebResponse response = httpWebRequest.GetResponse())
                        {
                            var sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);
                            string readResponse = sr.ReadToEnd();
                            if (readResponse != "")
                            {
                                Newtonsoft.Json.Linq.JObject obj = Newtonsoft.Json.Linq.JObject.Parse(readResponse);
                                result = true;
                                // result is already true before this read, so a reply whose layout
                                // makes the path throw also returns true through the catch.
                                var status = obj.First.First.First.First.Next.Last.ToString();
                                if (status == "valid")
                                {
                                    return true;
                                }
                                else if (status == "processing")
                                {
                                    // continue repeats the whole request at once, with no delay
                                    // and no attempt count, for as long as processing comes back.
                                    continue;
                                }
                                else if (status == "invalid")
                                {
                                    return false;
                                }
                            }
                            break;
                        }
                    }
                }
                else
                {
                    err.ErrorLog("Blank entry./nPlease enter valid entry =>  Mobile No : ");
                }
                err.ErrorLog("Info:- validateNumber Method End");
            }
            catch (Exception e)
            {
                err.ErrorLog("Exception validateNumber :" + e.ToString());
            }
            return result;
        }

        /// <summary>
        /// This function uploads media on whatsApp Server and create media id required while sending message
        /// </summary>
        /// <param name="objPendingWhatsapp"></param>
        /// <param name="whatsAppUser"></param>
        private bool uploadMedia(PendingWHATSAPP objPendingWhatsapp, WhatsAppUser whatsAppUser)
        {
            // Uploads the file at Path as the raw request body to Endpoint/v1/media and stores the
            // returned id in MediaId for SendWhatsAppMsgMedia. The content type depends on Type,
            // not on the file: image goes as image/png, document as application/pdf, video as
            // video/mp4, and any other type with none. The id is the first value five levels deep
            // in the reply.
            bool result = false;
            try
            {
                err.ErrorLog("Info:- uploadMedia Method Start");
                if (objPendingWhatsapp.Path != null)
                {
                    HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(whatsAppUser.Endpoint + "/v1/media");
                    httpWebRequest.Method = "POST";
                    httpWebRequest.Headers.Add("Authorization", "Bearer " + whatsAppUser.AuthToken);
                    if (objPendingWhatsapp.Type.ToLower() == "image")
                    {
                        httpWebRequest.ContentType = "image/png";
                    }
                    else if (objPendingWhatsapp.Type.ToLower() == "document")
                    {
                        var extensionFile = Path.GetExtension(objPendingWhatsapp.FileName).Replace(".", "");
                        httpWebRequest.ContentType = "application/pdf";
                    }
                    else if (objPendingWhatsapp.Type.ToLower() == "video")
                    {
                        httpWebRequest.ContentType = "video/mp4";
                    }
                    // The whole file is read into memory first, because HttpWebRequest needs
                    // ContentLength set before the request stream is opened.
                    byte[] bytes = File.ReadAllBytes(objPendingWhatsapp.Path);
                    httpWebRequest.ContentLength = bytes.Length;
                    Stream requestStream = httpWebRequest.GetRequestStream();
                    requestStream.Write(bytes, 0, bytes.Length);
                    requestStream.Close();
                    using (WebResponse response = httpWebRequest.GetResponse())
                    {
                        var sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);
                        string readResponse = sr.ReadToEnd();
                        if (readResponse != "")
                        {
                            Newtonsoft.Json.Linq.JObject obj = Newtonsoft.Json.Linq.JObject.Parse(readResponse);
                            objPendingWhatsapp.MediaId = obj.First.First.First.First.First.ToString();
                            result = true;
                            err.ErrorLog("Success :- Media File Uploaded : " + objPendingWhatsapp.MediaId + ", For Type : " + objPendingWhatsapp.Type);
                        }
                    }
                }
                else
                {
                    err.ErrorLog("Found blank any entry./nPlease enter Path : ");
                }
                err.ErrorLog("Info:- uploadMedia Method End");
            }
            catch (Exception e)
            {
                err.ErrorLog("Exception uploadMedia :" + e.ToString());
            }
            return result;
        }

        /// <summary>
        /// This function sends whatsApp message
        /// </summary>
        /// <param name="objPendingWhatsapp"></param>
        /// <param name="whatsAppUser"></param>
        /// <returns></returns>
        private bool SendWhatsAppMsgMedia(PendingWHATSAPP objPendingWhatsapp, WhatsAppUser whatsAppUser)
        {
            // Sends a template message. When Parameter is present the template gets only body
            // parameters, with language en_GB, and MediaId is left out. Otherwise it gets a header
            // component carrying MediaId and FileName under the Type name, with language en. Any
            // non-empty reply counts as success and stamps SentDate as dd-MM-yyyy HH:mm:ss.
            bool result = false;
            try
            {
                err.ErrorLog("Info:- SendWhatsAppMsgMedia Method Start");
                if (objPendingWhatsapp.Mobile != null)
                {
                    HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(whatsAppUser.Endpoint + "/v1/messages/");
                    httpWebRequest.Method = "POST";
                    httpWebRequest.ContentType = "application/json";
                    httpWebRequest.Headers.Add("Authorization", "Bearer " + whatsAppUser.AuthToken);
                    using (StreamWriter streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                    {
                        string templateContactMessage = "";
                        if (objPendingWhatsapp.Parameter != null)
                        {
                            // Parameter is inserted as raw JSON, so it must already be array text
                            // such as [{"type":"text","text":"42"}]. Anything that does not parse
                            // makes JObject.Parse throw, and the send returns false.
                            templateContactMessage = "{\"to\": \"" + objPendingWhatsapp.Mobile.ToString() + "\",\"type\":\"template\",\"template\":{\"namespace\": \"" + whatsAppUser.Namespace + "\",\"name\": \"" + objPendingWhatsapp.Template.ToString() + "\",\"language\":{\"policy\": \"deterministic\",\"code\": \"en_GB\" },\"components\": [{\"type\": \"body\",\"parameters\": " + objPendingWhatsapp.Parameter.ToString() + "}]}}";
                        }
                        else
                        {
                            // Type is used both as the parameter type and as the key of the object
                            // holding the id. With Type image the header parameter reads { "type":
                            // "image", "image": { "id": ..., "filename": ... } }.
                            templateContactMessage = "{\"to\": \"" + objPendingWhatsapp.Mobile.ToString() + "\",\"type\":\"template\",\"template\":{\"namespace\": \"" + whatsAppUser.Namespace + "\",\"name\": \"" + objPendingWhatsapp.Template.ToString() + "\",\"language\":{\"policy\": \"deterministic\",\"code\": \"en\" },\"components\": [{\"type\": \"header\",\"parameters\":[{ \"type\": \"" + objPendingWhatsapp.Type + "\", \"" + objPendingWhatsapp.Type + "\": { \"id\": \"" + objPendingWhatsapp.MediaId + "\", \"filename\": \"" + objPendingWhatsapp.FileName + "\" } }]}]}}"; //Only Send Media Message  
                        }
                        Newtonsoft.Json.Linq.JObject obj1 = Newtonsoft.Json.Linq.JObject.Parse(templateContactMessage);
                        streamWriter.Write(obj1);
                    }
                    using (WebResponse response = httpWebRequest.GetResponse())
                    {
                        var sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);
                        string readResponse = sr.ReadToEnd();
                        if (readResponse != "")
                        {
                            objPendingWhatsapp.SentDate = DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss");
                            result = true;
                        }
                    }
                }
                else
                {
                    err.ErrorLog("Do not blank any entry./nPlease enter valid entry =>  Mobile No : ");
                }
                err.ErrorLog("Info:- SendWhatsAppMsgMedia Method End");
            }
            catch (Exception e)
            {
                err.ErrorLog("Exception SendWhatsAppMsgMedia :" + e.ToString());
            }
            return result;
        }

        /// <summary>
        /// This function sends whatsApp text message
        /// </summary>
        /// <param name="objPendingWhatsapp"></param>
        /// <param name="whatsAppUser"></param>
        /// <returns></returns>
        private bool SendWhatsAppMsgText(PendingWHATSAPP objPendingWhatsapp, WhatsAppUser whatsAppUser)
        {
            // Sends a template message with language en: with body parameters when Parameter is
            // present, or the bare template otherwise. Expect100Continue is switched off for the
            // whole process first. It stays off for later HttpWebRequest calls until SendTelegram
            // switches it back on.
            bool result = false;
            try
            {
                err.ErrorLog("Info:- SendWhatsAppMsgText Method Start");
                if (objPendingWhatsapp.Mobile != null)
                {
                    System.Net.ServicePointManager.Expect100Continue = false;
                    HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(whatsAppUser.Endpoint + "/v1/messages");
                    httpWebRequest.Method = "POST";
                    httpWebRequest.ContentType = "application/json";
                    httpWebRequest.Headers.Add("Authorization", "Bearer " + whatsAppUser.AuthToken);
                    using (StreamWriter streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                    {
                        string templateContactMessage = "";
                        if (objPendingWhatsapp.Parameter != null)
                        {
                            templateContactMessage = "{\"to\": \"" + objPendingWhatsapp.Mobile.ToString() + "\",\"type\":\"template\",\"template\":{\"namespace\": \"" + whatsAppUser.Namespace + "\",\"name\": \"" + objPendingWhatsapp.Template.ToString() + "\",\"language\":{\"policy\": \"deterministic\",\"code\": \"en\" },\"components\": [{\"type\": \"body\",\"parameters\": " + objPendingWhatsapp.Parameter.ToString() + "}]}}";
                        }
                        else
                        {
                            templateContactMessage = "{\"to\": \"" + objPendingWhatsapp.Mobile.ToString() + "\",\"type\":\"template\",\"template\":{\"namespace\": \"" + whatsAppUser.Namespace + "\",\"name\": \"" + objPendingWhatsapp.Template.ToString() + "\",\"language\":{\"policy\": \"deterministic\",\"code\": \"en\" }}}"; //Only Send Text Message 
                        }
                        Newtonsoft.Json.Linq.JObject obj1 = Newtonsoft.Json.Linq.JObject.Parse(templateContactMessage);
                        streamWriter.Write(obj1);
                    }
                    using (WebResponse response = httpWebRequest.GetResponse())
                    {
                        var sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);
                        string readResponse = sr.ReadToEnd();
                        if (readResponse != "")
                        {
                            objPendingWhatsapp.SentDate = DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss");
                            result = true;
                        }
                    }
                }
                else
                {
                    err.ErrorLog("Do not blank any entry./nPlease enter valid entry =>  Mobile No : ");
                }
                err.ErrorLog("Info:- SendWhatsAppMsgText Method End");
            }
            catch (Exception e)
            {
                err.ErrorLog("Exception SendWhatsAppMsgText :" + e.ToString());
            }
            return result;
        }
        #endregion

        #region "SMS_Function"
        /*SMS function started*/
        private bool SendSMS(string valideMbNo, string templateId, string msg, SMSSetting smSSetting)
        {
            // Sends one SMS with a GET request whose query string carries every gateway setting.
            // Only the message is URL-escaped; the number, sender, route, content type, PE_ID and
            // template id are appended as they are. ScheduleDate is today as dd-MMM-yyyy. Any
            // non-empty reply body counts as success whatever it says. A null number or an empty
            // message returns false without sending a request.
            bool result = false;
            try
            {
                err.ErrorLog("Info:- SendSMS Method Start");
                string SMSAPI = smSSetting.URL + "?API_Key=" + smSSetting.ApiKey;
                if (valideMbNo != null && msg != "")
                {
                    // EscapeDataString keeps query characters inside the Message value, so 'Hi &
                    // bye' is sent as Hi%20%26%20bye.
                    SMSAPI = SMSAPI + "&Message=" + Uri.EscapeDataString(msg);
                    SMSAPI = SMSAPI + "&SenderID=" + smSSetting.SenderID + "&RouteId=" + smSSetting.RouteId;
                    SMSAPI = SMSAPI + "&MobileNos=" + valideMbNo;
                    SMSAPI = SMSAPI + "&SMSContentType=" + smSSetting.SMSContentType + "&ScheduleDate=" + DateTime.Today.ToString("dd-MMM-yyyy");
                    SMSAPI = SMSAPI + "&PE_ID=" + smSSetting.PEID + "&DLTTemplateId=" + templateId;
                    HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(SMSAPI);
                    httpWebRequest.Method = "GET";
                    using (WebResponse response = httpWebRequest.GetResponse())
                    {
                        var sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);
                        string readResponse = sr.ReadToEnd();
                        if (!String.IsNullOrEmpty(readResponse))
                        {
                            result = true;
                        }
                    }
                }
                else
                {
                    err.ErrorLog("Do not blank any entry./nPlease enter valid entry =>  Mobile No :  Message : ");
                }
                err.ErrorLog("Info:- SendSMS Method End");
            }
            catch (Exception e)
            {
                err.ErrorLog("Exception SMS :" + e.ToString());
            }
            return result;
        }
        /*SMS function ended*/
        #endregion

        #region "Telegram_Function"
        /*Telegram function started*/
        private bool SendTelegram(string chatid, string Tokenid, string msg)
        {
            // Builds the address from the URL key in the Telegram section of the ini, then the
            // token, then /sendMessage with chat_id and the escaped text in the query string, and
            // posts it with an empty body. It switches the process to TLS 1.2 and turns
            // Expect100Continue back on; both settings stay in force for every later
            // HttpWebRequest.
            bool result = false;
            string uploadPath = "";
            try
            {
                err.ErrorLog("Info:- SendTelegram Method Start");
                uploadPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                if (chatid != null && msg != "" && !string.IsNullOrEmpty(Tokenid))
                {
                    IniFile uploadPath1 = new IniFile(uploadPath + "/Documents/UploadPath.ini");
                    string url = uploadPath1.IniReadValue("Telegram", "URL");
                    url = url + Tokenid;
                    url = url + "/sendMessage?chat_id=" + chatid + "&text=" + Uri.EscapeDataString(msg);
                    System.Net.ServicePointManager.Expect100Continue = true;
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                    HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                    httpWebRequest.Method = "POST";
                    using (WebResponse response = httpWebRequest.GetResponse())
                    {
                        var sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);
                        string readResponse = sr.ReadToEnd();
                        // The check is a plain substring test on the whole reply text: any reply
                        // that contains true anywhere counts as sent.
                        if (readResponse.Contains("true"))
                        {
                            result = true;
                        }
                    }
                }
                else
                {
                    err.ErrorLog("Do not blank any entry./nPlease enter valid entry =>  chatid :  Message : ");
                }
                err.ErrorLog("Info:- SendTelegram Method End");
            }
            catch (Exception e)
            {
                err.ErrorLog("Exception SendTelegram : Error in sending Telegram Inserted a Not Sent Telegram Entry for below error");
                err.ErrorLog("Exception SendTelegram : " + e.ToString());
            }
            return result;
        }
        /*Telegram function ended*/
        #endregion
        #region "Telegram"
        private void Telegram()
        {
            // Sends each pending Telegram entry to every pairing of chat id and token. Each entry
            // is then removed from the pending store and recorded under Sent/TelegramSent or
            // NotSent/TelegramNotSent, so entries that failed are not tried again in later passes.
            try
            {
                err.ErrorLog("Info:- Start Executing Telegram Method");
                bool telegramFlag = false;
                // Fetching Data From XML                    
                List<PenddingTelegram> objTelegramList = LXml.ReadToPendingTelegram();
                if (objTelegramList.Count > 0)
                {
                    err.ErrorLog("Info:- Telegram Count " + objTelegramList.Count);
                    for (int i = 0; i < objTelegramList.Count; i++)
                    {
                        err.ErrorLog("Info - Fetching Data From Telegram XML");
                        PenddingTelegram objPenddingTelegram = new PenddingTelegram();
                        objPenddingTelegram.TelegramID = objTelegramList[i].TelegramID;
                        objPenddingTelegram.MESSAGE = objTelegramList[i].MESSAGE;
                        objPenddingTelegram.MOBILE = objTelegramList[i].MOBILE;
                        objPenddingTelegram.FLAG = objTelegramList[i].FLAG;
                        objPenddingTelegram.DATE = objTelegramList[i].DATE;
                        objPenddingTelegram.SCHEDULERDATE = objTelegramList[i].SCHEDULERDATE;
                        objPenddingTelegram.PENDINGFLAG = objTelegramList[i].PENDINGFLAG;
                        objPenddingTelegram.EXPIRYDATE = objTelegramList[i].EXPIRYDATE;
                        objPenddingTelegram.TOKENID = objTelegramList[i].TOKENID;
                        objPenddingTelegram.CHATID = objTelegramList[i].CHATID;
                        objPenddingTelegram.FilePathName = objTelegramList[i].FilePathName;
                        err.ErrorLog("Info - End of Fetching Data From SMS XML");
                        // telegramFlag is overwritten by each send, so it reflects only the last
                        // pair tried. Example: chats a,b with token t1 sends a/t1 and then b/t1;
                        // if a succeeds and b fails, the whole entry is recorded as not sent. An
                        // empty CHATID sends nothing and also leads to NotSent.
                        if (!string.IsNullOrEmpty(objPenddingTelegram.CHATID))
                        {
                            string[] chatIds = objPenddingTelegram.CHATID.Split(',');
                            // TOKENID is split without a null check, so an entry with a CHATID but
                            // no TOKENID throws and ends the Telegram pass through the outer
                            // catch.
                            string[] TokenIds = objPenddingTelegram.TOKENID.Split(',');
                            foreach (string chatid in chatIds)
                            {
                                if (!string.IsNullOrEmpty(chatid))
                                {
                                    foreach (string Tokenid in TokenIds)
                                    {
                                        if (!string.IsNullOrEmpty(Tokenid))
                                        {
                                            telegramFlag = SendTelegram(chatid, Tokenid, objPenddingTelegram.MESSAGE);
                                        }

                                    }
                                }
                            }
                        }
                        if (telegramFlag)
                        {
                            err.ErrorLog("Info:- TELEGRAM Flag is True");
                            LXml.deleteTeleNode(objPenddingTelegram.FilePathName, objPenddingTelegram);
                            objPenddingTelegram.FLAG = "TRUE";
                            objPenddingTelegram.PENDINGFLAG = "FALSE";
                            LXml.insertteleXmlNode("Sent/" + "TelegramSent", objPenddingTelegram);
                        }
                        else
                        {
                            err.ErrorLog("Info:- Telegram Not Sent");
                            LXml.deleteTeleNode(objPenddingTelegram.FilePathName, objPenddingTelegram);
                            objPenddingTelegram.PENDINGFLAG = "TRUE";
                            LXml.insertteleXmlNode("NotSent/" + "TelegramNotSent", objPenddingTelegram);
                        }
                        telegramFlag = false;
                    }
                }
                err.ErrorLog("Info:- End Executing TELEGRAM Method");
            }
            catch (Exception e)
            {
                err.ErrorLog("Exception(TELEGRAM) :" + e.ToString());
            }
        }
        #endregion
        #region Calling Service
        /*Calling Service function started*/
        public void callingService()
        {
            // Runs one pass. emailsmsstatus, upper-cased, picks WHATSAPP, SMS, TELEGRAM or MAIL;
            // ALL runs WhatsApp, SMS, mail and Telegram in that order, and any other value runs
            // nothing. The alert check comes after the channels, so it sees a general mail failure
            // from this same pass.
            try
            {
                IniFile uploadPath1 = new IniFile(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "/Documents/UploadPath.ini");
                string emailstatus = uploadPath1.IniReadValue("Info", "emailsmsstatus");
                // Upper-casing means mail, Mail and MAIL all select the mail channel.
                string emailServices = emailstatus.ToUpper();
                switch (emailServices)
                {
                    case "WHATSAPP":
                        err.ErrorLog("Info:- Call only WhatsApp");
                        WHATSAPP();
                        break;
                    case "SMS":
                        err.ErrorLog("Info:- Call only SMS");
                        SMS();
                        break;
                    case "TELEGRAM":                        
                        err.ErrorLog("Info:- Call only TELEGRAM");
                        Telegram();
                        break;

                    case "MAIL":
                        err.ErrorLog("Info:- Call only Mail");
                        Mailing();
                        break;
                    // Each channel method catches its own exceptions, so in ALL a failing channel
                    // does not stop the ones after it.
                    case "ALL":
                        err.ErrorLog("Info:- Call ALL");
                        WHATSAPP();
                        SMS();
                        Mailing();
                        Telegram();
                        break;
                    default:
                        break;
                }
                // The alert mail is only queued here and is sent by a later Mailing call.
                if (flagSendAlertMail)
                {
                    WriteToPendingXML();
                }
            }
            catch (Exception e)
            {
                err.ErrorLog("Exception(callingService Method) :" + e.ToString());
            }
        }
        /*Calling Service function ended*/
        #endregion Calling Service

        #region Start Tatatele service api
        private WhatsAppUser loginWhatsAppTatatele()
        {
            // Computes the Base64 of Username:Password, stores it as AuthToken on the shared
            // whatsAppUser and returns that instance. The configured request is not sent, so no
            // network call is made. The send methods for this provider authorize with
            // TatateleToken.
            try
            {
                err.ErrorLog("Info:- TataTeleloginWhatsApp Method Start");
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(whatsAppUser.Tatateleendpoint);
                String authHeaderValue = Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(whatsAppUser.Username + ":" + whatsAppUser.Password));
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.ContentLength = 0;
                httpWebRequest.Headers.Add("Authorization", "Basic " + authHeaderValue);
                whatsAppUser.AuthToken = authHeaderValue;
                return whatsAppUser;
            }
            catch (Exception e)
            {
                err.ErrorLog("Exception TataTeleloginWhatsApp :" + e.ToString());
            }
            return whatsAppUser;
        }

        /// <summary>
        /// This function sends whatsApp text message
        /// </summary>
        /// <param name="objPendingWhatsapp"></param>
        /// <param name="whatsAppUser"></param>
        /// <returns></returns>
        private bool SendWhatsAppMsgTextTataTele(PendingWHATSAPP objPendingWhatsapp, WhatsAppUser whatsAppUser)
        {
            // Sends a template message with language en to Tatateleendpoint/messages, with a
            // Bearer header built from TatateleToken. Body parameters are added when Parameter is
            // present. Any non-empty reply counts as success and stamps SentDate.
            bool result = false;
            try
            {
                err.ErrorLog("Info:- TataTeleSendWhatsAppMsgText Method Start");
                if (objPendingWhatsapp.Mobile != null)
                {
                    HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(whatsAppUser.Tatateleendpoint + "/messages");
                    httpWebRequest.Method = "POST";
                    httpWebRequest.ContentType = "application/json";
                    httpWebRequest.Headers.Add("Authorization", "Bearer " + whatsAppUser.TatateleToken);
                    using (StreamWriter streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                    {
                        string templateContactMessage = "";
                        string phoneNumber = "";
                        // Ten-digit numbers starting with 7, 8 or 9, optionally preceded by 0 or
                        // +91, are sent as written, and anything else gets a leading plus.
                        // Example: 9876543210 and +919876543210 stay as they are, while
                        // 919876543210 matches neither form and becomes +919876543210.
                        if (System.Text.RegularExpressions.Regex.IsMatch(objPendingWhatsapp.Mobile.ToString(), @"^([0]|\+91)?[789]\d{9}$"))
                        {
                            phoneNumber = objPendingWhatsapp.Mobile.ToString();
                        }
                        else
                        {
                            phoneNumber = "+" + objPendingWhatsapp.Mobile.ToString();
                        }
                        if (objPendingWhatsapp.Parameter != null)
                        {

                            templateContactMessage = "{\"to\": \"" + phoneNumber + "\",\"type\":\"template\",\"template\":{\"name\": \"" + objPendingWhatsapp.Template.ToString() + "\",\"language\":{\"code\": \"en\" },\"components\": [{\"type\": \"body\",\"parameters\": " + objPendingWhatsapp.Parameter.ToString() + " }]}}";
                        }
                        else
                        {
                            templateContactMessage = "{\"to\": \"" + phoneNumber + "\",\"type\":\"template\",\"template\":{\"name\": \"" + objPendingWhatsapp.Template.ToString() + "\",\"language\":{\"code\": \"en\" }}}";
                        }
                        Newtonsoft.Json.Linq.JObject obj1 = Newtonsoft.Json.Linq.JObject.Parse(templateContactMessage);
                        streamWriter.Write(obj1);
                    }
                    using (WebResponse response = httpWebRequest.GetResponse())
                    {
                        var sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);
                        string readResponse = sr.ReadToEnd();
                        if (readResponse != "")
                        {
                            objPendingWhatsapp.SentDate = DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss");
                            result = true;
                        }
                    }
                }
                else
                {
                    err.ErrorLog("Do not blank any entry./nPlease enter valid entry =>  Mobile No : ");
                }
                err.ErrorLog("Info:- TataTeleSendWhatsAppMsgText Method End");
            }
            catch (Exception e)
            {
                err.ErrorLog("Exception TataTeleSendWhatsAppMsgText :" + e.ToString());
            }
            return result;
        }







        /// <summary>
        /// This function Validate the mobile number for the whats app.
        /// </summary>
        /// <param name="objPendingWhatsapp"></param>        
        /// <param name="whatsAppUser"></param>
        /// <returns></returns>

        private bool TataTelevalidateNumber(PendingWHATSAPP objPendingWhatsapp, WhatsAppUser whatsAppUser)
        {
            // Posts a contacts request with the plus-prefixed number to the base Tatateleendpoint
            // and reads the reply without looking at it. The method returns true on every path,
            // including a null mobile and an exception.
            try
            {
                err.ErrorLog("Info:- TataTelevalidateNumber Method Start");
                if (objPendingWhatsapp.Mobile != null)
                {

                    HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(whatsAppUser.Tatateleendpoint);
                    httpWebRequest.Method = "POST";
                    httpWebRequest.ContentType = "application/json";
                    httpWebRequest.Headers.Add("Authorization", "Bearer " + whatsAppUser.TatateleToken);
                    using (StreamWriter streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                    {
                        Newtonsoft.Json.Linq.JObject obj = Newtonsoft.Json.Linq.JObject.Parse("{\"contacts\": [\"+" + objPendingWhatsapp.Mobile.ToString() + "\"]}");
                        streamWriter.Write(obj);
                    }
                    using (WebResponse response = httpWebRequest.GetResponse())
                    {
                        var sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);
                        string readResponse = sr.ReadToEnd();
                    }

                }
                else
                {
                    err.ErrorLog("Blank entry./nPlease enter valid entry =>  Mobile No : ");


                }
                err.ErrorLog("Info:- TataTelevalidateNumber Method End");
            }
            catch (Exception e)
            {
                err.ErrorLog("Exception TataTelevalidateNumber :" + e.ToString());
            }
            return true;
        }





        private bool uploadMediaTataTele(PendingWHATSAPP objPendingWhatsapp, WhatsAppUser whatsAppUser)
        {
            // Uploads the file at Path as multipart form data to Tatateleendpoint/media using
            // HttpClient and stores the id field of the JSON reply in MediaId. The MIME type comes
            // from the file extension, read in lower case: photo.JPG gives jpg and image/jpeg, and
            // an unlisted extension gives application/octet-stream.
            bool result = false;
            try
            {
                err.ErrorLog("Info:- TataTele uploadMedia Method Start");
                if (objPendingWhatsapp.Path != null)
                {
                    try
                    {
                        string type = Path.GetExtension(objPendingWhatsapp.Path).TrimStart('.');
                        string mimeType = string.Empty;
                        switch (type.ToLower())
                        {
                            case "jpg":
                            case "jpeg":
                                mimeType = "image/jpeg";
                                break;
                            case "png":
                                mimeType = "image/png";
                                break;
                            case "gif":
                                mimeType = "image/gif";
                                break;
                            case "pdf":
                                mimeType = "application/pdf";
                                break;
                            case "mp4":
                                mimeType = "video/mp4";
                                break;
                            case "txt":
                                mimeType = "text/plain";
                                break;
                            default:
                                mimeType = "application/octet-stream";
                                break;
                        }
                        using System.Net.Http.HttpClient client = new System.Net.Http.HttpClient();
                        System.Net.Http.HttpRequestMessage httpRequestMessage = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post,
                            whatsAppUser.Tatateleendpoint + "/media");
                        httpRequestMessage.Headers.Add("accept", "application/json");
                        httpRequestMessage.Headers.Add("Authorization", "Bearer " + whatsAppUser.TatateleToken);

                        System.Net.Http.MultipartFormDataContent form = new System.Net.Http.MultipartFormDataContent();
                        // The file stream is opened here and released when the inner try ends. A
                        // missing file throws FileNotFoundException, which the outer catch logs.
                        using var fileContent = new System.Net.Http.StreamContent(new FileStream(objPendingWhatsapp.Path, FileMode.Open, FileAccess.Read)); //ImagePath
                        // For DOCUMENT, IMAGE and VIDEO, in any letter case, the file part gets
                        // the MIME type and its bare file name, and a type field carries the
                        // extension, such as pdf. Any other type sends only the file part, named
                        // with the full path and with no content type.
                        if (objPendingWhatsapp.Type.ToUpper() == "DOCUMENT")
                        {
                            fileContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(mimeType);
                            form.Add(fileContent, "file", Path.GetFileName(objPendingWhatsapp.Path));
                            form.Add(new System.Net.Http.StringContent(type), "type");
                            err.ErrorLog("Info:- TataTele uploadMedia DOCUMENT");
                        }
                        else if (objPendingWhatsapp.Type.ToUpper() == "IMAGE")
                        {
                            fileContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(mimeType);
                            form.Add(fileContent, "file", Path.GetFileName(objPendingWhatsapp.Path));
                            form.Add(new System.Net.Http.StringContent(type), "type");
                            err.ErrorLog("Info:- TataTele uploadMedia IMAGE");
                        }
                        else if (objPendingWhatsapp.Type.ToUpper() == "VIDEO")
                        {
                            fileContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(mimeType);
                            form.Add(fileContent, "file", Path.GetFileName(objPendingWhatsapp.Path));
                            form.Add(new System.Net.Http.StringContent(type), "type");
                            err.ErrorLog("Info:- TataTele uploadMedia VIDEO");
                        }
                        else
                        {
                            form.Add(fileContent, "file", objPendingWhatsapp.Path);
                        }                       
                        httpRequestMessage.Content = form;
                        // The asynchronous send is waited on synchronously.
                        // EnsureSuccessStatusCode throws HttpRequestException for a non-success
                        // status. The WebException catch below does not handle that exception, so
                        // it reaches the outer catch and is logged there.
                        System.Net.Http.HttpResponseMessage httpResponseMessage = client.SendAsync(httpRequestMessage).GetAwaiter().GetResult();
                        httpResponseMessage.EnsureSuccessStatusCode();
                        // A reply without an id key leaves result false, and WHATSAPP then records
                        // the entry under Not Sent.
                        IDictionary<string, object> jsonContent = Newtonsoft.Json.JsonConvert.DeserializeObject<System.Dynamic.ExpandoObject>(httpResponseMessage.Content.ReadAsStringAsync().GetAwaiter().GetResult());
                        if (jsonContent.ContainsKey("id"))
                        {
                            objPendingWhatsapp.MediaId = jsonContent["id"].ToString();
                            result = true;
                            err.ErrorLog("Success :- Media File Uploaded : " + objPendingWhatsapp.MediaId + ", For Type : " + objPendingWhatsapp.Type);
                        }
                    }
                    catch (WebException ex)
                    {
                        // A WebException caught here is written to the console rather than the
                        // service log, and the method returns false.
                        Console.WriteLine($"Error: {ex.Message}");
                    }
                }
                else
                {
                    err.ErrorLog("Found blank any entry./nPlease enter Path : ");
                }
                err.ErrorLog("Info:- TataTele uploadMedia Method End");
            }
            catch (Exception e)
            {
                err.ErrorLog("Exception TataTele uploadMedia :" + e.ToString());
            }
            return result;
        }





        private bool SendTataTeleWhatsAppMsgMedia(PendingWHATSAPP objPendingWhatsapp, WhatsAppUser whatsAppUser)
        {
            // Sends a template with source external and a header component that carries MediaId
            // under the Type name. filename is added when FileName is set, and a body component
            // with the raw Parameter array when Parameter is set, giving four JSON shapes. Numbers
            // are formatted by the same rule as the text send. Any non-empty reply counts as
            // success and stamps SentDate.
            bool result = false;
            try
            {
                err.ErrorLog("Info:- TataTele SendWhatsAppMsgMedia Method Start");
                if (objPendingWhatsapp.Mobile != null)
                {
                    HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(whatsAppUser.Tatateleendpoint + "/messages");
                    httpWebRequest.Method = "POST";
                    httpWebRequest.ContentType = "application/json";
                    httpWebRequest.Headers.Add("Authorization", "Bearer " + whatsAppUser.TatateleToken);
                    using (StreamWriter streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                    {
                        string templateContactMessage = "";
                        string phoneNumber = "";
                        if (System.Text.RegularExpressions.Regex.IsMatch(objPendingWhatsapp.Mobile.ToString(), @"^([0]|\+91)?[789]\d{9}$"))
                        {
                            phoneNumber = objPendingWhatsapp.Mobile.ToString();
                        }
                        else
                        {
                            phoneNumber = "+" + objPendingWhatsapp.Mobile.ToString();
                        }
                        // Example: with Parameter null, FileName report.pdf and Type document, the
                        // single header parameter holds a document object with the id and filename
                        // report.pdf. With Parameter set, a body component carrying that array
                        // follows the header.
                        if (objPendingWhatsapp.Parameter == null)
                        {
                            if (objPendingWhatsapp.FileName != null)
                            {
                                templateContactMessage = "{\"to\": \"" + phoneNumber + "\",\"type\":\"template\",\"source\":\"external\",\"template\":{\"name\": \"" + objPendingWhatsapp.Template.ToString() + "\",\"language\":{\"code\": \"en\" },\"components\": [{\"type\": \"header\",\"parameters\":[{ \"type\": \"" + objPendingWhatsapp.Type + "\", \"" + objPendingWhatsapp.Type + "\": { \"id\": \"" + objPendingWhatsapp.MediaId + "\",\"filename\": \"" + objPendingWhatsapp.FileName + "\"  }}] } ]}}";
                            }
                            else
                            {
                                templateContactMessage = "{\"to\": \"" + phoneNumber + "\",\"type\":\"template\",\"source\":\"external\",\"template\":{\"name\": \"" + objPendingWhatsapp.Template.ToString() + "\",\"language\":{\"code\": \"en\" },\"components\": [{\"type\": \"header\",\"parameters\":[{ \"type\": \"" + objPendingWhatsapp.Type + "\", \"" + objPendingWhatsapp.Type + "\": { \"id\": \"" + objPendingWhatsapp.MediaId + "\"  }}] } ]}}";
                            }
                        }
                        else
                        {
                            if (objPendingWhatsapp.FileName != null)
                            {
                                templateContactMessage = "{\"to\": \"" + phoneNumber + "\",\"type\":\"template\",\"source\":\"external\",\"template\":{\"name\": \"" + objPendingWhatsapp.Template.ToString() + "\",\"language\":{\"code\": \"en\" },\"components\": [{\"type\": \"header\",\"parameters\":[{ \"type\": \"" + objPendingWhatsapp.Type + "\", \"" + objPendingWhatsapp.Type + "\": { \"id\": \"" + objPendingWhatsapp.MediaId + "\",\"filename\": \"" + objPendingWhatsapp.FileName + "\"}}] } , {\"type\": \"body\",\"parameters\": " + objPendingWhatsapp.Parameter.ToString() + " }]}}";
                            }
                            else
                            {
                                templateContactMessage = "{\"to\": \"" + phoneNumber + "\",\"type\":\"template\",\"source\":\"external\",\"template\":{\"name\": \"" + objPendingWhatsapp.Template.ToString() + "\",\"language\":{\"code\": \"en\" },\"components\": [{\"type\": \"header\",\"parameters\":[{ \"type\": \"" + objPendingWhatsapp.Type + "\", \"" + objPendingWhatsapp.Type + "\": { \"id\": \"" + objPendingWhatsapp.MediaId + "\" }}] } , {\"type\": \"body\",\"parameters\": " + objPendingWhatsapp.Parameter.ToString() + " }]}}";
                            }
                        }
                        Newtonsoft.Json.Linq.JObject obj1 = Newtonsoft.Json.Linq.JObject.Parse(templateContactMessage);
                        streamWriter.Write(obj1);
                    }
                    using (WebResponse response = httpWebRequest.GetResponse())
                    {
                        var sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);
                        string readResponse = sr.ReadToEnd();
                        if (readResponse != "")
                        {
                            objPendingWhatsapp.SentDate = DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss");
                            result = true;
                        }
                    }
                }
                else
                {
                    err.ErrorLog("Do not blank any entry./nPlease enter valid entry =>  Mobile No : ");
                }
                err.ErrorLog("Info:- TataTele SendWhatsAppMsgMedia Method End");
            }
            catch (Exception e)
            {
                err.ErrorLog("Exception TataTele SendWhatsAppMsgMedia :" + e.ToString());
            }
            return result;
        }
        #endregion

        #region Class     
        /// <summary>
        /// Plain property bag with a get and set pair per field. It carries the same mail fields
        /// that Mailing copies from PendingMail entries, minus FilePathName, and holds no logic.
        /// </summary>
        public class PendingMailXML
        {

            private string _id;
            private string _scheduledDateTime;
            private string _mailFrom;
            private string _mailTo;
            private string _mailCC;
            private string _mailBCC;
            private string _mailBodyFormat;
            private string _mailImportance;
            private string _mailSubjet;
            private string _mailBody;
            private string _mailAs;
            private string _mailAttachmentsPath;
            private string _sentOn;
            private string _zipAttachement;
            public string ID
            {
                get
                {
                    return _id;
                }
                set
                {
                    _id = value;
                }
            }
            public string ScheduledDateTime
            {
                get
                {
                    return _scheduledDateTime;
                }
                set
                {
                    _scheduledDateTime = value;
                }
            }
            public string MailFrom
            {
                get
                {
                    return _mailFrom;
                }
                set
                {
                    _mailFrom = value;
                }
            }
            public string MailTo
            {
                get
                {
                    return _mailTo;
                }
                set
                {
                    _mailTo = value;
                }
            }
            public string MailCC
            {
                get
                {
                    return _mailCC;
                }
                set
                {
                    _mailCC = value;
                }
            }
            public string MailBCC
            {
                get
                {
                    return _mailBCC;
                }
                set
                {
                    _mailBCC = value;
                }
            }
            public string MailBodyFormat
            {
                get
                {
                    return _mailBodyFormat;
                }
                set
                {
                    _mailBodyFormat = value;
                }
            }
            public string MailImportance
            {
                get
                {
                    return _mailImportance;
                }
                set
                {
                    _mailImportance = value;
                }
            }
            public string MailSubjet
            {
                get
                {
                    return _mailSubjet;
                }
                set
                {
                    _mailSubjet = value;
                }
            }
            public string MailBody
            {
                get
                {
                    return _mailBody;
                }
                set
                {
                    _mailBody = value;
                }
            }
            public string MailAs
            {
                get
                {
                    return _mailAs;
                }
                set
                {
                    _mailAs = value;
                }
            }
            public string MailAttachmentsPath
            {
                get
                {
                    return _mailAttachmentsPath;
                }
                set
                {
                    _mailAttachmentsPath = value;
                }
            }
            public string SentOn
            {
                get
                {
                    return _sentOn;
                }
                set
                {
                    _sentOn = value;
                }
            }

            public string ZipAttachement
            {
                get
                {
                    return _zipAttachement;
                }
                set
                {
                    _zipAttachement = value;
                }
            }
        }
        /// <summary>
        /// Holds the WhatsApp account used by the send methods. The constructor fills it once from
        /// WhatsAppData.ini or from a sender API named there. Only AuthToken, Expiry,
        /// Tatateleendpoint, TatateleToken and WhatsappProvider have setters; the user name,
        /// password, endpoint and namespace are fixed after construction.
        /// </summary>
        public class WhatsAppUser
        {
            private string _username;
            private string _password;
            private string _endpoint;
            private string _namespace;
            /// <summary>
            /// Overwritten by loginWhatsApp on each Credentials pass and by loginWhatsAppTatatele.
            /// </summary>
            private string _authtoken;
            private string _expiry;
            private string _Tatateleendpoint;
            private string _TatateleToken;
            private string _WhatsappProvider;
            //Tatatel
            public string Username
            {
                get
                {
                    return _username;
                }
            }
            public string Password
            {
                get
                {
                    return _password;
                }
            }
            public string Endpoint
            {
                get
                {
                    return _endpoint;
                }
            }
            public string Namespace
            {
                get
                {
                    return _namespace;
                }
            }
            public string AuthToken
            {
                get
                {
                    return _authtoken;
                }
                set
                {
                    _authtoken = value;
                }
            }
            public string Expiry
            {
                get
                {
                    return _expiry;
                }
                set
                {
                    _expiry = value;
                }
            }
            public string Tatateleendpoint
            {
                get
                {
                    return _Tatateleendpoint;
                }
                set
                {
                    _Tatateleendpoint = value;
                }
            }

            public string TatateleToken
            {
                get
                {
                    return _TatateleToken;
                }
                set
                {
                    _TatateleToken = value;
                }
            }
            public string WhatsappProvider
            {
                get
                {
                    return _WhatsappProvider;
                }
                set
                {
                    _WhatsappProvider = value;
                }
            }

            /// <summary>
            /// Reads WhatsappProvider first, then picks the credential source with APIBASEDSENDER.
            /// Any value other than 0, including an empty one, fetches the credentials from the
            /// FETCHSENDERAPI address; 0 reads the Credentials section. The API path and its
            /// fallbacks set neither Tatateleendpoint nor TatateleToken. Only the ini path reads
            /// the TATATELE section, and for that provider it replaces the user name and password
            /// with the ones found there.
            /// </summary>
            public WhatsAppUser()
            {
                // A nested class has no access to the service's err field, so the constructor
                // makes its own logger.
                WriteToLog err = new WriteToLog();
                IniFile whatsAppData = new IniFile(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "/Documents/WhatsAppData.ini");
                _WhatsappProvider = whatsAppData.IniReadValue("Setting", "WhatsappProvider");
                if (whatsAppData.IniReadValue("Setting", "APIBASEDSENDER") != "0")
                {
                    try
                    {
                        err.ErrorLog("Info:- Reading WHATSAPP Details API Based");
                        var post = whatsAppData.IniReadValue("Setting", "FETCHSENDERAPI");
                        var request = (HttpWebRequest)WebRequest.Create(post);
                        request.Referer = post;
                        request.ContentType = "application/json";
                        request.Method = "GET";
                        request.KeepAlive = true;
                        try
                        {
                            using (Stream webStream = request.GetResponse().GetResponseStream() ?? Stream.Null)
                            using (StreamReader responseReader = new StreamReader(webStream))
                            {
                                string response = responseReader.ReadToEnd();
                                // The reply must hold WhatsAppData.Table as an array whose first
                                // row has UserName, Passwords, EndsPoint and NameSpaces. A missing
                                // key or an empty array throws a non-web exception, which the
                                // outer catch turns into the ini fallback.
                                Newtonsoft.Json.Linq.JArray senderData = (Newtonsoft.Json.Linq.JArray)Newtonsoft.Json.Linq.JObject.Parse(response)["WhatsAppData"]["Table"];
                                _username = senderData[0]["UserName"].ToString();
                                _password = senderData[0]["Passwords"].ToString();
                                _endpoint = senderData[0]["EndsPoint"].ToString();
                                _namespace = senderData[0]["NameSpaces"].ToString();

                            }
                        }
                        catch (WebException ex)
                        {
                            // HTTP error responses also log the address. Every WebException falls
                            // back to the Credentials section of the ini.
                            if (ex.Status == WebExceptionStatus.ProtocolError && ex.Response is HttpWebResponse)
                            {
                                err.ErrorLog("WhatsAppUser() " + post);
                                err.ErrorLog("WhatsAppUser() " + ex.ToString());
                            }
                            err.ErrorLog("Info:- Error in Reading WHATSAPP Details API Based" + ex.ToString());
                            err.ErrorLog("Info:- Reading WHATSAPP Details INI Based, Error in API Call");
                            _username = whatsAppData.IniReadValue("Credentials", "username");
                            _password = whatsAppData.IniReadValue("Credentials", "password");
                            _endpoint = whatsAppData.IniReadValue("Credentials", "endpoint");
                            _namespace = whatsAppData.IniReadValue("Credentials", "namespace");
                        }
                    }
                    catch (Exception e)
                    {
                        err.ErrorLog("Info:- Error in Reading WHATSAPP Details API Based" + e.ToString());
                        err.ErrorLog("Info:- Reading WHATSAPP Details INI Based, Error in API Call");
                        _username = whatsAppData.IniReadValue("Credentials", "username");
                        _password = whatsAppData.IniReadValue("Credentials", "password");
                        _endpoint = whatsAppData.IniReadValue("Credentials", "endpoint");
                        _namespace = whatsAppData.IniReadValue("Credentials", "namespace");
                    }
                }
                else
                {

                    err.ErrorLog("Info:- Reading WHATSAPP Details INI Based");
                    _username = whatsAppData.IniReadValue("Credentials", "username");
                    _password = whatsAppData.IniReadValue("Credentials", "password");
                    _endpoint = whatsAppData.IniReadValue("Credentials", "endpoint");
                    _namespace = whatsAppData.IniReadValue("Credentials", "namespace");
                    _Tatateleendpoint = whatsAppData.IniReadValue("TATATELE", "Tatateleendpoint");
                    _TatateleToken = whatsAppData.IniReadValue("TATATELE", "TatateleToken");
                    if (_WhatsappProvider == "TATATELE")
                    {
                        _username = whatsAppData.IniReadValue("TATATELE", "username");
                        _password = whatsAppData.IniReadValue("TATATELE", "password");
                    }
                }
            }




        }
        /// <summary>
        /// Read-only SMS gateway settings taken from the SMS section of UploadPath.ini at
        /// construction. SMS() builds a new instance on each pass, so edits to the ini take effect
        /// on the next pass.
        /// </summary>
        public class SMSSetting
        {
            private string _url;
            private string _apikey;
            private string _senderid;
            private string _routeid;
            private string _smscontenttype;
            private string _peid;
            public string URL
            {
                get
                {
                    return _url;
                }
            }
            public string ApiKey
            {
                get
                {
                    return _apikey;
                }
            }
            public string SenderID
            {
                get
                {
                    return _senderid;
                }
            }
            public string RouteId
            {
                get
                {
                    return _routeid;
                }
            }
            public string SMSContentType
            {
                get
                {
                    return _smscontenttype;
                }
            }
            public string PEID
            {
                get
                {
                    return _peid;
                }
            }
            /// <summary>
            /// Each key read here becomes one query parameter in SendSMS: URL is the base address,
            /// followed by API_Key, SenderID, RouteId, SMSContentType and PE_ID.
            /// </summary>
            public SMSSetting()
            {
                IniFile uploadPath1 = new IniFile(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "/Documents/UploadPath.ini");
                _url = uploadPath1.IniReadValue("SMS", "URL");
                _apikey = uploadPath1.IniReadValue("SMS", "API_Key");
                _senderid = uploadPath1.IniReadValue("SMS", "SenderID");
                _routeid = uploadPath1.IniReadValue("SMS", "RouteId");
                _smscontenttype = uploadPath1.IniReadValue("SMS", "SMSContentType");
                _peid = uploadPath1.IniReadValue("SMS", "PE_ID");
            }
        }
        #endregion
    }
}
