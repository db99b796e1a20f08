/*
 * Loads and saves the XML files behind queues of pending mail, SMS, WhatsApp and Telegram
 * messages, plus a sent-mail file and a settings file, all found under a Documents folder beside
 * the running assembly. The read methods turn each record element into an object, copying only
 * child texts that are not empty, and pending records also get the full path of the file they came
 * from. The insert, update and delete methods each load one file, add a record element or change
 * the elements whose ID matches, and save the whole file back. The pending SMS, WhatsApp and
 * Telegram readers scan a whole folder and copy each file whose name contains "_Raw_" into a
 * sibling backup folder; the SMS and Telegram readers then delete the original. Failures inside
 * the try blocks are written through the shared WriteToLog field, and the method returns an empty
 * or partial list or false instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace ObdaRio
{
    /// <summary>
    /// Reads and writes the xml data files.
    /// </summary>
    class ImportXmlData
    {
        /// <summary>
        /// To Write Error in a text File.
        /// </summary>
        WriteToLog err = new WriteToLog();
        /// <summary>
        /// Reads pending mail data from Xml
        /// </summary>
        /// <returns></returns>
        public List<PendingMail> ReadToPendingXml(string strPath, string strFilename)
        {
            // The list is created before the try blocks so every exit returns the same instance:
            // empty when the file is missing, or partly filled when parsing stops midway.
            List<PendingMail> lstPendingMail = new List<PendingMail>();
            try
            {
                // strPath and strFilename are joined with plain concatenation, so strPath must end
                // in a separator. "C:\q\" + "Pending.xml" gives "C:\q\Pending.xml", while "C:\q"
                // would give "C:\qPending.xml", which takes the not-exists branch.
                if (File.Exists(strPath + strFilename))
                {
                    // The info line is written before the load, so it also appears for files that
                    // then fail to parse.
                    err.ErrorLog("Info:- " + strFilename + " file read to list");
                    // read the xml file to the data list.
                    XmlDocument _xmlDoc = new XmlDocument();
                    // This inner try keeps a bad file from reaching the outer handler. If the
                    // third Mail lacks its MailBCC element, SelectSingleNode returns null and
                    // reading InnerText throws a NullReferenceException. The first two mails are
                    // already in the list, so the caller gets those two and a log line.
                    try
                    {
                        _xmlDoc.Load(strPath + strFilename);
                        // The absolute path matches only Mail elements that are direct children of
                        // a root named PendingMail. A file with any other root returns an empty
                        // list, and nothing is logged.
                        XmlNodeList _nodeList = _xmlDoc.SelectNodes("/PendingMail/Mail");
                        foreach (XmlNode node in _nodeList)
                        {
                            PendingMail _mail = new PendingMail();
                            // ID is copied even when it is empty. Every other field is copied only
                            // when its text is not empty, so an empty element leaves that property
                            // at whatever value a new PendingMail starts with.
                            _mail.ID = node.SelectSingleNode("ID").InnerText;
                            // The check is only for empty text: every child element named below
                            // must exist in each Mail, or the InnerText access throws and ends the
                            // loop through the inner catch.
                            if (node.SelectSingleNode("ScheduledDateTime").InnerText != "")
                            {
                                _mail.ScheduledDateTime = node.SelectSingleNode("ScheduledDateTime").InnerText;
                            }
                            if (node.SelectSingleNode("MailFrom").InnerText != "")
                            {
                                _mail.MailFrom = node.SelectSingleNode("MailFrom").InnerText;
                            }
                            if (node.SelectSingleNode("MailTo").InnerText != "")
                            {
                                _mail.MailTo = node.SelectSingleNode("MailTo").InnerText;
                            }
                            if (node.SelectSingleNode("MailCC").InnerText != "")
                            {
                                _mail.MailCC = node.SelectSingleNode("MailCC").InnerText;
                            }
                            if (node.SelectSingleNode("MailBCC").InnerText != "")
                            {
                                _mail.MailBCC = node.SelectSingleNode("MailBCC").InnerText;
                            }
                            if (node.SelectSingleNode("MailBodyFormat").InnerText != "")
                            {
                                _mail.MailBodyFormat = node.SelectSingleNode("MailBodyFormat").InnerText;
                            }
                            if (node.SelectSingleNode("MailImportance").InnerText != "")
                            {
                                _mail.MailImportance = node.SelectSingleNode("MailImportance").InnerText;
                            }
                            // The element names MailSubjet and ZipAttachement are spelled the same
                            // way in insertXmlNode and updateXmlNode, and all three methods must
                            // keep matching spellings for a record to survive a round trip.
                            if (node.SelectSingleNode("MailSubjet").InnerText != "")
                            {
                                _mail.MailSubjet = node.SelectSingleNode("MailSubjet").InnerText;
                            }
                            if (node.SelectSingleNode("MailBody").InnerText != "")
                            {
                                _mail.MailBody = node.SelectSingleNode("MailBody").InnerText;
                            }
                            if (node.SelectSingleNode("MailAs").InnerText != "")
                            {
                                _mail.MailAs = node.SelectSingleNode("MailAs").InnerText;
                            }
                            if (node.SelectSingleNode("MailAttachmentsPath").InnerText != "")
                            {
                                _mail.MailAttachmentsPath = node.SelectSingleNode("MailAttachmentsPath").InnerText;
                            }
                            if (node.SelectSingleNode("SentOn").InnerText != "")
                            {
                                _mail.SentOn = node.SelectSingleNode("SentOn").InnerText;
                            }
                            if (node.SelectSingleNode("ZipAttachement").InnerText != "")
                            {
                                _mail.ZipAttachement = node.SelectSingleNode("ZipAttachement").InnerText;
                            }
                            // The stored value is the full file path. That is the form
                            // deleteXmlNode takes, because it loads its path argument exactly as
                            // given.
                            _mail.FilePathName = strPath + strFilename;
                            lstPendingMail.Add(_mail);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only the exception message is logged here, under an Info prefix, whereas
                        // the outer handler logs the full ToString output with its stack trace.
                        err.ErrorLog("Info:- Error while reading pending mail file name : " + strFilename + " :: "+ ex.Message);
                    }
                }

                else
                {
                    err.ErrorLog("Info:- " + strFilename + " not exists");
                }
                return lstPendingMail;
            }
            catch (Exception ex)
            {
                // will write error to error log text file
                err.ErrorLog("Exception(ReadToPendingXml):" + ex.ToString());
            }
            return lstPendingMail;
        }
        /// <summary>
        /// Reads the sent mail data from Xml
        /// </summary>
        /// <returns></returns>
        public List<SentMail> ReadToSentMailXml()
        {
            // The base folder is the directory of the executing assembly, and "/Documents/" is
            // appended with forward slashes, which Windows path handling accepts alongside
            // backslashes. An assembly in C:\app gives "C:\app/Documents/MailSent.xml".
            string path = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            List<SentMail> lstSentMail = new List<SentMail>();
            try
            {
                if (File.Exists(path + "/Documents/" + "MailSent.xml"))
                {
                    // read the xml file to the data list.
                    XmlDocument _xmlDoc = new XmlDocument();
                    _xmlDoc.Load(path + "/Documents/" + "MailSent.xml");
                    // "/Mail" matches only the document element, and only when it is named Mail.
                    // So each file yields at most one SentMail, and a file with another root
                    // returns an empty list without a log entry.
                    XmlNodeList _nodeList = _xmlDoc.SelectNodes("/Mail");
                    foreach (XmlNode node in _nodeList)
                    {
                        SentMail _mail = new SentMail();
                        // If any named child element is missing, the InnerText access throws
                        // before the Add. The catch below logs it and the method returns the list
                        // without that record.
                        _mail.ID = node.SelectSingleNode("ID").InnerText;
                        if (node.SelectSingleNode("ScheduledDateTime").InnerText != "")
                        {
                            _mail.ScheduledDateTime = node.SelectSingleNode("ScheduledDateTime").InnerText;
                        }
                        if (node.SelectSingleNode("MailFrom").InnerText != "")
                        {
                            _mail.MailFrom = node.SelectSingleNode("MailFrom").InnerText;
                        }
                        if (node.SelectSingleNode("MailTo").InnerText != "")
                        {
                            _mail.MailTo = node.SelectSingleNode("MailTo").InnerText;
                        }
                        if (node.SelectSingleNode("MailCC").InnerText != "")
                        {
                            _mail.MailCC = node.SelectSingleNode("MailCC").InnerText;
                        }
                        if (node.SelectSingleNode("MailBCC").InnerText != "")
                        {
                            _mail.MailBCC = node.SelectSingleNode("MailBCC").InnerText;
                        }
                        if (node.SelectSingleNode("MailBodyFormat").InnerText != "")
                        {
                            _mail.MailBodyFormat = node.SelectSingleNode("MailBodyFormat").InnerText;
                        }
                        if (node.SelectSingleNode("MailImportance").InnerText != "")
                        {
                            _mail.MailImportance = node.SelectSingleNode("MailImportance").InnerText;
                        }
                        if (node.SelectSingleNode("MailSubjet").InnerText != "")
                        {
                            _mail.MailSubjet = node.SelectSingleNode("MailSubjet").InnerText;
                        }
                        if (node.SelectSingleNode("MailBody").InnerText != "")
                        {
                            _mail.MailBody = node.SelectSingleNode("MailBody").InnerText;
                        }
                        if (node.SelectSingleNode("MailAs").InnerText != "")
                        {
                            _mail.MailAs = node.SelectSingleNode("MailAs").InnerText;
                        }
                        if (node.SelectSingleNode("MailAttachmentsPath").InnerText != "")
                        {
                            _mail.MailAttachmentsPath = node.SelectSingleNode("MailAttachmentsPath").InnerText;
                        }
                        if (node.SelectSingleNode("SentOn").InnerText != "")
                        {
                            _mail.SentOn = node.SelectSingleNode("SentOn").InnerText;
                        }
                        if (node.SelectSingleNode("ZipAttachement").InnerText != "")
                        {
                            _mail.ZipAttachement = node.SelectSingleNode("ZipAttachement").InnerText;
                        }
                        // Unlike the pending readers, sent mail records do not get a FilePathName.
                        lstSentMail.Add(_mail);
                    }
                }
                else
                {
                    // A missing file is only logged; the empty list is still returned below.
                    err.ErrorLog("Info:- MailSent.xml not exists");
                }
            }
            catch (Exception ex)
            {
                // will write error to error log text file
                err.ErrorLog("Exception(ReadToSentMailXml):" + ex.ToString());
            }
            return lstSentMail;
        }
        /// <summary>
        /// Reads Settings from Xml
        /// </summary>
        /// <returns></returns>
        public List<SmSSetting> ReadTosettings()
        {
            // Settings.xml is looked for in the same Documents folder beside the assembly as the
            // mail files.
            string path = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            List<SmSSetting> lstSetting = new List<SmSSetting>();
            try
            {
                // There is no else branch, so a missing settings file returns an empty list
                // silently, with no log line.
                if (File.Exists(path + "/Documents/" + "Settings.xml"))
                {
                    XmlDocument _xmlDoc = new XmlDocument();
                    _xmlDoc.Load(path + "/Documents/" + "Settings.xml");
                    // As with the sent-mail reader, "/Setting" can match only the root element, so
                    // at most one SmSSetting is produced.
                    XmlNodeList _nodeList = _xmlDoc.SelectNodes("/Setting");
                    foreach (XmlNode node in _nodeList)
                    {
                        SmSSetting _Setting = new SmSSetting();
                        // All seven child elements must exist under the root. A missing one
                        // throws, and the catch returns an empty list because the Add at the end
                        // of the loop is never reached.
                        if (node.SelectSingleNode("SUserName").InnerText != "")
                        {
                            _Setting.SUserName = node.SelectSingleNode("SUserName").InnerText;
                        }
                        if (node.SelectSingleNode("Url").InnerText != "")
                        {
                            _Setting.Url = node.SelectSingleNode("Url").InnerText;
                        }
                        if (node.SelectSingleNode("UrlPassword").InnerText != "")
                        {
                            _Setting.UrlPassword = node.SelectSingleNode("UrlPassword").InnerText;
                        }
                        if (node.SelectSingleNode("MsgSendReport").InnerText != "")
                        {
                            _Setting.MsgSendReport = node.SelectSingleNode("MsgSendReport").InnerText;
                        }
                        if (node.SelectSingleNode("SUserPassword").InnerText != "")
                        {
                            _Setting.SUserPassword = node.SelectSingleNode("SUserPassword").InnerText;
                        }
                        if (node.SelectSingleNode("UrlUserName").InnerText != "")
                        {
                            _Setting.UrlUserName = node.SelectSingleNode("UrlUserName").InnerText;
                        }
                        if (node.SelectSingleNode("Websites").InnerText != "")
                        {
                            _Setting.Websites = node.SelectSingleNode("Websites").InnerText;
                        }
                        // Settings are returned as a list even though the query above can yield at
                        // most one entry.
                        lstSetting.Add(_Setting);
                    }
                }
            }
            catch (Exception ex)
            {
                // will write error to error log text file
                err.ErrorLog("Exception(ReadTosettings):" + ex.ToString());
            }
            return lstSetting;
        }
        /// <summary>
        /// xml node update
        /// </summary>
        /// <param name="path"></param>
        /// <param name="createelement"></param>
        /// <returns></returns>
        public bool updateXmlNode(string path, PendingMail createelement)
        {
            // Here path is a bare file name without extension, not a full path. "PendingMail"
            // becomes "<assembly dir>/Documents/PendingMail.xml". deleteXmlNode, by contrast, uses
            // its path as given.
            path = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"/Documents/" + path + ".xml";
            // The result stays false when the file is missing, when no Mail has the given ID, or
            // when loading fails before any match is saved.
            bool _return = false;
            try
            {
                if (File.Exists(path))
                {
                    XmlDocument xmldoc = new XmlDocument();
                    xmldoc.Load(path);
                    // The descendant axes match Mail elements at any depth under any PendingMail
                    // element, which is broader than the absolute path used by ReadToPendingXml.
                    XmlNodeList nodelist = xmldoc.SelectNodes("//PendingMail//Mail");
                    foreach (XmlElement node in nodelist)
                    {
                        // IDs are compared as exact, case-sensitive strings. Every Mail with that
                        // ID is updated, not just the first one.
                        if (node.SelectSingleNode("ID").InnerText == createelement.ID)
                        {
                            //update Node here
                            node.SelectSingleNode("ID").InnerText = createelement.ID;
                            // Every field is overwritten from the object, including fields the
                            // reader left unset because their XML text was empty. All fourteen
                            // child elements must already exist in the matched Mail, or the access
                            // throws.
                            node.SelectSingleNode("ScheduledDateTime").InnerText = createelement.ScheduledDateTime;
                            node.SelectSingleNode("MailFrom").InnerText = createelement.MailFrom;
                            node.SelectSingleNode("MailTo").InnerText = createelement.MailTo;
                            node.SelectSingleNode("MailCC").InnerText = createelement.MailCC;
                            node.SelectSingleNode("MailBCC").InnerText = createelement.MailBCC;
                            node.SelectSingleNode("MailBodyFormat").InnerText = createelement.MailBodyFormat;
                            node.SelectSingleNode("MailImportance").InnerText = createelement.MailImportance;
                            node.SelectSingleNode("MailSubjet").InnerText = createelement.MailSubjet;
                            node.SelectSingleNode("MailBody").InnerText = createelement.MailBody;
                            node.SelectSingleNode("MailAs").InnerText = createelement.MailAs;
                            node.SelectSingleNode("MailAttachmentsPath").InnerText = createelement.MailAttachmentsPath;
                            node.SelectSingleNode("SentOn").InnerText = createelement.SentOn;
                            node.SelectSingleNode("ZipAttachement").InnerText = createelement.ZipAttachement;
                            // The file is saved once for each matching Mail. If a later match
                            // throws, the earlier save stays on disk and the method still returns
                            // true, because the flag was already set.
                            xmldoc.Save(path);
                            _return = true;
                        }
                    }
                }
                else
                {
                    err.ErrorLog("File Not Exists "+path);
                }
            }
            catch (Exception ex)
            {
                err.ErrorLog("Exception (updateXmlNode):" + ex.ToString());
            }
            return _return;
        }

        /// <summary>
        /// xml node delete
        /// </summary>
        /// <param name="path"></param>
        /// <param name="createelement"></param>
        /// <returns></returns>
        public bool deleteXmlNode(string path, PendingMail createelement)
        {
            // The path is logged before loading, so the log shows which file was attempted even
            // when the load fails.
            err.ErrorLog("delfile:-"+path);
            bool _return = false;
            try
            {
                // The path is loaded exactly as given, so it must be a full file path such as
                // FilePathName. A missing file makes Load throw, and the catch returns false.
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(path);
                XmlNodeList nodelist = xmldoc.SelectNodes("//PendingMail//Mail");
                foreach (XmlElement node in nodelist)
                {
                    // Every Mail whose ID matches is removed. When none match, the file is still
                    // saved unchanged and the method returns true, so true does not mean that a
                    // record was removed.
                    if (node.SelectSingleNode("ID").InnerText == createelement.ID)
                    {
                        //remove Node here
                        node.ParentNode.RemoveChild(node);
                    }
                }
                // Save rewrites the whole document, so any formatting the loaded file had may
                // change even when no node was removed.
                xmldoc.Save(path);
                _return = true;
            }
            catch (Exception ex)
            {
                err.ErrorLog("Exception(deleteXmlNode):"+ex.ToString());
            }
            return _return;
        }
        /// <summary>
        /// xml node insert
        /// </summary>
        /// <param name="path"></param>
        /// <param name="createelement"></param>
        /// <returns></returns>
        public bool insertXmlNode(string path, PendingMail createelement)
        {
            bool _return = false;
            try
            {
                // As in updateXmlNode, path is a bare name that is turned into "<assembly
                // dir>/Documents/<name>.xml". There is no existence check: a missing file makes
                // Load throw, and false is returned.
                path = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"/Documents/" + path + ".xml";
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(path);
                // Passing null as the namespace creates an element with no namespace, so the
                // unprefixed names used by the readers' queries find it.
                XmlNode theOptionNode = xmldoc.CreateNode(XmlNodeType.Element, "Mail", null);
                XmlNode cNode = xmldoc.CreateElement("ID");
                cNode.InnerText = createelement.ID;
                XmlNode sNode = xmldoc.CreateElement("ScheduledDateTime");
                sNode.InnerText = createelement.ScheduledDateTime;
                XmlNode iNode = xmldoc.CreateElement("MailFrom");
                iNode.InnerText = createelement.MailFrom;
                XmlNode mNode = xmldoc.CreateElement("MailTo");
                mNode.InnerText = createelement.MailTo;
                XmlNode seNode = xmldoc.CreateElement("MailCC");
                seNode.InnerText = createelement.MailCC;
                XmlNode dNode = xmldoc.CreateElement("MailBCC");
                dNode.InnerText = createelement.MailBCC;
                XmlNode vNode = xmldoc.CreateElement("MailBodyFormat");
                vNode.InnerText = createelement.MailBodyFormat;
                XmlNode isNode = xmldoc.CreateElement("MailImportance");
                isNode.InnerText = createelement.MailImportance;
                XmlNode pNode = xmldoc.CreateElement("MailSubjet");
                pNode.InnerText = createelement.MailSubjet;
                XmlNode bNode = xmldoc.CreateElement("MailBody");
                bNode.InnerText = createelement.MailBody;
                XmlNode buNode = xmldoc.CreateElement("MailAs");
                buNode.InnerText = createelement.MailAs;
                XmlNode auNode = xmldoc.CreateElement("MailAttachmentsPath");
                auNode.InnerText = createelement.MailAttachmentsPath;
                XmlNode miNode = xmldoc.CreateElement("SentOn");
                miNode.InnerText = createelement.SentOn;
                XmlNode ziNode = xmldoc.CreateElement("ZipAttachement");
                ziNode.InnerText = createelement.ZipAttachement;
                // The children are appended in the same order the fields are read elsewhere. The
                // readers look children up by name, so the order only keeps the records uniform on
                // disk.
                theOptionNode.AppendChild(cNode);
                theOptionNode.AppendChild(sNode);
                theOptionNode.AppendChild(iNode);
                theOptionNode.AppendChild(mNode);
                theOptionNode.AppendChild(seNode);
                theOptionNode.AppendChild(dNode);
                theOptionNode.AppendChild(vNode);
                theOptionNode.AppendChild(isNode);
                theOptionNode.AppendChild(pNode);
                theOptionNode.AppendChild(bNode);
                theOptionNode.AppendChild(buNode);
                theOptionNode.AppendChild(auNode);
                theOptionNode.AppendChild(miNode);
                theOptionNode.AppendChild(ziNode);
                // The new Mail becomes the last child of the root, whatever that root is named.
                // Readers and the update and delete methods query under PendingMail, so the file
                // must have that root for the new mail to be found.
                xmldoc.DocumentElement.AppendChild(theOptionNode);
                // Save writes the whole document back. Two callers inserting into the same file at
                // once would each load, append and save, so the last save decides which records
                // remain.
                xmldoc.Save(path);
                _return = true;
            }
            catch (Exception ex)
            {
                err.ErrorLog("Exception(insertXmlNode):" + ex.ToString());
            }
            return _return;
        }


        /// <summary>
        /// Reads pending WhatsApp data Xml
        /// </summary>
        /// <returns></returns>
        public List<PendingWHATSAPP> ReadToPendingWHATSAPP()
        {
            // The list is created before the try, so an error caught partway through still returns
            // the records gathered from earlier files.
            List<PendingWHATSAPP> lstPendingWhatsApp = new List<PendingWHATSAPP>();

            try
            {
                // Both folders come from the directory of the executing assembly: pending files
                // are read from Documents/PendingWhatsApp and backups go to
                // Documents/PendingWhatsBackup.
                string currentProcessPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
                string documentfolderpath = Path.GetDirectoryName(currentProcessPath);
                documentfolderpath = documentfolderpath + @"/Documents/PendingWhatsApp/";
                string backupPath = Path.GetDirectoryName(currentProcessPath);
                backupPath = backupPath + @"/Documents/PendingWhatsBackup";
                // The backup folder is created before any file is scanned, so the copy of a raw
                // file below always has a target directory.
                if (!Directory.Exists(backupPath))
                {

                    Directory.CreateDirectory(backupPath);
                }

                // If the PendingWhatsApp folder does not exist, GetFiles throws
                // DirectoryNotFoundException. The outer catch logs it and an empty list is
                // returned.
                DirectoryInfo dInfo = new DirectoryInfo(documentfolderpath);
                // GetFiles without a search option lists only the top folder, so XML files in
                // subfolders are not read.
                FileInfo[] files = dInfo.GetFiles("*.xml");
                // Files are processed in file name order using the default string comparison, so
                // records come out file by file in that order. The SMS and Telegram readers keep
                // whatever order GetFiles returns.
                var orderedList = files.OrderBy(f => f.Name);

                if (files != null)
                {
                    foreach (FileInfo fi in orderedList)
                    {

                        // The per-file try logs a bad file and moves on to the next one. Records
                        // already added from the failing file stay in the list.
                        try
                        {
                            // This check skips a file that was removed after the folder was
                            // listed, logging it instead of letting Load throw.
                            if (File.Exists(documentfolderpath + fi.Name))
                            {
                                err.ErrorLog("Info:- " + fi + " file read to list");
                                // read the xml file to the data list and back up raw files.
                                XmlDocument _xmlDoc = new XmlDocument();
                                _xmlDoc.Load(documentfolderpath + fi.Name);
                                // Only WHATSAPPMSG elements directly under a PendingWhatsApp root
                                // are read. Files with other roots are loaded but add nothing.
                                XmlNodeList _nodeList = _xmlDoc.SelectNodes("/PendingWhatsApp/WHATSAPPMSG");
                                foreach (XmlNode node in _nodeList)
                                {
                                    PendingWHATSAPP whatsapp = new PendingWHATSAPP();

                                    // The message ID is stored in an element named SMSID in
                                    // WhatsApp files as well. That same name is what the update
                                    // and delete methods match on.
                                    if (node.SelectSingleNode("SMSID").InnerText != "")
                                    {
                                        whatsapp.ID = node.SelectSingleNode("SMSID").InnerText;
                                    }
                                    if (node.SelectSingleNode("SCHEDULEDDATETIME").InnerText != "")
                                    {
                                        whatsapp.ScheduledDt = node.SelectSingleNode("SCHEDULEDDATETIME").InnerText;
                                    }
                                    if (node.SelectSingleNode("MOBILE").InnerText != "")
                                    {
                                        whatsapp.Mobile = node.SelectSingleNode("MOBILE").InnerText;
                                    }
                                    if (node.SelectSingleNode("TEMPLATE").InnerText != "")
                                    {
                                        whatsapp.Template = node.SelectSingleNode("TEMPLATE").InnerText;
                                    }
                                    if (node.SelectSingleNode("TYPE").InnerText != "")
                                    {
                                        whatsapp.Type = node.SelectSingleNode("TYPE").InnerText;
                                    }
                                    // The PARAM child elements are turned into a JSON array string
                                    // of text objects, which insertWHATSAPPXmlNode parses back
                                    // into numbered PARAM elements.
                                    if (node.SelectSingleNode("PARAMETER").InnerText != "")
                                    {
                                        XmlNodeList childNodes = node.SelectSingleNode("PARAMETER").ChildNodes;
                                        // For children with texts abc and 10, the loop builds
                                        // [{"type": "text","text": "abc"},{"type": "text","text":
                                        // "10"}, and the step below removes the final comma and
                                        // closes the bracket. JsonConvert.ToString quotes and
                                        // escapes each text, so quotes or backslashes inside a
                                        // parameter stay valid JSON.
                                        string strParameter = "[";
                                        foreach (XmlNode x1 in childNodes)
                                        {
                                            string type = "{" + @"""type"": ""text"",";
                                            strParameter += type + @"""text"": " + Newtonsoft.Json.JsonConvert.ToString(x1.InnerText) + "},";
                                        }
                                        // Because PARAMETER has non-empty text, it has at least
                                        // one child node, so at least one trailing comma was
                                        // appended and this Remove never eats the opening bracket.
                                        string s1 = strParameter.Remove(strParameter.Length - 1, 1);
                                        s1 += "]";
                                        whatsapp.Parameter = s1;
                                    }
                                    if (node.SelectSingleNode("PATH").InnerText != "")
                                    {
                                        whatsapp.Path = node.SelectSingleNode("PATH").InnerText;
                                    }
                                    if (node.SelectSingleNode("FILENAME").InnerText != "")
                                    {
                                        whatsapp.FileName = node.SelectSingleNode("FILENAME").InnerText;
                                    }
                                    if (node.SelectSingleNode("SENTON").InnerText != "")
                                    {
                                        whatsapp.SentDate = node.SelectSingleNode("SENTON").InnerText;
                                    }

                                    // The full path of the source file is kept with each record.
                                    // deleteWHATSAPPXmlNode loads its path argument as given, so
                                    // this value fits that call.
                                    whatsapp.FilePathName = documentfolderpath + fi.Name;
                                    lstPendingWhatsApp.Add(whatsapp);
                                }
                                // A raw file is backed up only after all of its records were
                                // parsed, so a file that fails to parse gets no backup. Unlike the
                                // SMS and Telegram readers, the raw file is not deleted here;
                                // deleteWHATSAPPXmlNode deletes it once its last record is
                                // removed.
                                if(fi.Name.Contains("_Raw_"))
                                {
                                    try
                                    {
                                        string name = Path.GetFileNameWithoutExtension(fi.Name);
                                        // The backup name is the original name plus an underscore
                                        // and a 17-digit local timestamp down to milliseconds.
                                        // Orders_Raw_1.xml becomes Orders_Raw_1_ followed by those
                                        // digits and .xml, so repeated reads of the same raw file
                                        // make separate backups.
                                        name = name + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".xml";
                                        // Overwrite is true, so a backup made in the same
                                        // millisecond replaces the earlier copy instead of
                                        // throwing.
                                        File.Copy(documentfolderpath + fi.Name, backupPath + @"/" + name, true);
                                        err.ErrorLog("Info:- " + fi + " moved " );
                                    }
                                    catch(Exception ex)
                                    {
                                        // A failed copy is logged, and continue moves on to the
                                        // next file. The records read from this file stay in the
                                        // returned list.
                                        err.ErrorLog("Info:-  code line 149 error while copying :: " + ex.Message + " ");
                                        continue;
                                    }
                                  

                                }

                            }

                            else
                            {
                                err.ErrorLog("Info:- " + fi + " not exists");
                            }

                        }
                        catch (Exception ex)
                        {
                            // The file object's ToString output, its path, is written with the
                            // full exception, so the log names the file that failed.
                            err.ErrorLog("Exception(ReadToPendingWHATSAPP) error in file reading file name :" + fi + " " + ex.ToString());
                        }
                    }
                }
                else
                {
                    err.ErrorLog("Info:- PendingWHATSAPP.xml not exists");
                }
            }
            catch (Exception ex)
            {
                // will write error to error log text file
                err.ErrorLog("Exception(ReadToPendingWHATSAPP):" + ex.ToString());
            }
            return lstPendingWhatsApp;
        }

        /// <summary>
        /// Reads Pending SMS data Xml
        /// </summary>
        /// <returns></returns>
        public List<PendingSMS> ReadToPendingSMS()
        {
            // These paths and the backup folder creation run outside the try. A failure in
            // CreateDirectory therefore reaches the caller as an exception instead of an empty
            // list.
            string currentProcessPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
            string documentfolderpath = Path.GetDirectoryName(currentProcessPath);
            documentfolderpath = documentfolderpath + @"/Documents/PendingSMS/";
            string backupPath = Path.GetDirectoryName(currentProcessPath);
            backupPath = backupPath + @"/Documents/PendingSMSBackup";
            if (!Directory.Exists(backupPath))
            {

                Directory.CreateDirectory(backupPath);
            }

            // The list is declared after the folder setup but before the try, so a caught error
            // returns whatever was gathered so far.
            List<PendingSMS> lstPendingSMS = new List<PendingSMS>();
            try
            {
                DirectoryInfo dInfo = new DirectoryInfo(documentfolderpath);
                // GetFiles gives no guaranteed order, and this reader does not sort, unlike the
                // WhatsApp reader.
                FileInfo[] files = dInfo.GetFiles("*.xml");

                if (files != null)
                {
                    foreach (FileInfo fi in files)
                    {
                        try
                        {
                            // Skips a file removed after the folder was listed, logging it instead
                            // of attempting the load.
                            if (System.IO.File.Exists(documentfolderpath + fi.Name))
                            {
                                err.ErrorLog("Info:- " + fi + " file read to list");
                                XmlDocument _xmlDoc = new XmlDocument();
                                _xmlDoc.Load(documentfolderpath + fi.Name);
                                // Only SMS elements directly under a PendingSMS root are read.
                                // Each must contain all nine child elements named below, or the
                                // file's remaining records are skipped through the per-file catch.
                                XmlNodeList _nodeList = _xmlDoc.SelectNodes("/PendingSMS/SMS");
                                foreach (XmlNode node in _nodeList)
                                {
                                    PendingSMS sms = new PendingSMS();

                                    // Unlike the mail reader, even the ID is copied only when it
                                    // is not empty.
                                    if (node.SelectSingleNode("SMSID").InnerText != "")
                                    {
                                        sms.ID = node.SelectSingleNode("SMSID").InnerText;
                                    }
                                    if (node.SelectSingleNode("MOBILE").InnerText != "")
                                    {
                                        sms.Mobile = node.SelectSingleNode("MOBILE").InnerText;
                                    }
                                    if (node.SelectSingleNode("MSG").InnerText != "")
                                    {
                                        sms.Message = node.SelectSingleNode("MSG").InnerText;
                                    }
                                    if (node.SelectSingleNode("TemplateId").InnerText != "")
                                    {
                                        sms.TemplateId = node.SelectSingleNode("TemplateId").InnerText;
                                    }
                                    if (node.SelectSingleNode("FLAG").InnerText != "")
                                    {
                                        sms.Flag = node.SelectSingleNode("FLAG").InnerText;
                                    }
                                    if (node.SelectSingleNode("DATE").InnerText != "")
                                    {
                                        sms.Date = node.SelectSingleNode("DATE").InnerText;
                                    }
                                    if (node.SelectSingleNode("SCHEDULERDATE").InnerText != "")
                                    {
                                        sms.SchedulerDt = node.SelectSingleNode("SCHEDULERDATE").InnerText;
                                    }
                                    if (node.SelectSingleNode("PENDINGFLAG").InnerText != "")
                                    {
                                        sms.PendingFlag = node.SelectSingleNode("PENDINGFLAG").InnerText;
                                    }
                                    if (node.SelectSingleNode("EXPIRYDATE").InnerText != "")
                                    {
                                        sms.ExpiryDate = node.SelectSingleNode("EXPIRYDATE").InnerText;
                                    }


                                    // The full path of the source file is recorded on each SMS,
                                    // the form that deleteSMSXmlNode checks with File.Exists and
                                    // loads.
                                    sms.FilePathName = documentfolderpath + fi.Name;
                                    lstPendingSMS.Add(sms);
                                }
                                // A raw SMS file is copied to the backup folder and then deleted
                                // from the pending folder, so its records are handed out by this
                                // read and the file is not listed again.
                                if (fi.Name.Contains("_Raw_"))
                                {
                                    try
                                    {
                                        string name = Path.GetFileNameWithoutExtension(fi.Name);
                                        name = name + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".xml";
                                        // The copy comes before the delete. If the copy fails, the
                                        // delete is skipped and the raw file stays where it is, so
                                        // a later call reads it again.
                                        File.Copy(documentfolderpath + fi.Name, backupPath + @"/" + name, true);
                                        File.Delete(documentfolderpath + fi.Name);
                                    }
                                    catch(Exception ex)
                                    {
                                        err.ErrorLog("Info:- code line 149 error while copying :: " + ex.Message + " ");
                                        continue;
                                    }

                                }

                            }

                            else
                            {
                                // The logged path joins the folder with the file object's ToString
                                // output, which is itself a path.
                                err.ErrorLog("Info:- " + documentfolderpath + fi + " does not exists");
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure in one file is logged with its name, and the loop goes on
                            // to the next file.
                            err.ErrorLog("Exception(ReadToPendingSMS) error in file reading file name :" + fi + " " + ex.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // will write error to error log text file
                err.ErrorLog("Exception(ReadToPendingSMS):" + ex.ToString());
            }
            return lstPendingSMS;
        }

        /// <summary>
        /// Reads Pending Telegram data Xml
        /// </summary>
        /// <returns></returns>
        public List<PenddingTelegram> ReadToPendingTelegram()
        {
             // Pending Telegram files are read from Documents/PendingTelegram and raw files are
             // backed up to Documents/PendingTelegramBackup. The folder is created outside the
             // try, so a failure there reaches the caller.
             string currentProcessPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
            string documentfolderpath = Path.GetDirectoryName(currentProcessPath);
            documentfolderpath = documentfolderpath + @"/Documents/PendingTelegram/";
            string backupPath = Path.GetDirectoryName(currentProcessPath);
            backupPath = backupPath + @"/Documents/PendingTelegramBackup";
            if (!Directory.Exists(backupPath))
            {

                Directory.CreateDirectory(backupPath);
            }

            List<PenddingTelegram> lstPendingTelegram = new List<PenddingTelegram>();
            try
            {
                DirectoryInfo dInfo = new DirectoryInfo(documentfolderpath);
                // If the PendingTelegram folder is missing, GetFiles throws. The outer catch logs
                // it and an empty list is returned.
                FileInfo[] files = dInfo.GetFiles("*.xml");

                if (files != null)
                {
                    foreach (FileInfo fi in files)
                    {
                        try
                        {
                            if (System.IO.File.Exists(documentfolderpath + fi.Name))
                            {
                                XmlDocument _xmlDoc = new XmlDocument();
                                _xmlDoc.Load(documentfolderpath + fi.Name);
                                // Only TELEGRAM elements directly under a PendingTelegram root are
                                // read, and each needs all ten child elements named below.
                                XmlNodeList _nodeList = _xmlDoc.SelectNodes("/PendingTelegram/TELEGRAM");
                                foreach (XmlNode node in _nodeList)
                                {
                                    PenddingTelegram telegram = new PenddingTelegram();

                                    // The Telegram ID lives in an element named TelegramID, which
                                    // is also what updateTELEXmlNode and deleteTeleNode match on.
                                    if (node.SelectSingleNode("TelegramID").InnerText != "")
                                    {
                                        telegram.TelegramID = node.SelectSingleNode("TelegramID").InnerText;
                                    }
                                    if (node.SelectSingleNode("MOBILE").InnerText != "")
                                    {
                                        telegram.MOBILE = node.SelectSingleNode("MOBILE").InnerText;
                                    }
                                    if (node.SelectSingleNode("MESSAGE").InnerText != "")
                                    {
                                        telegram.MESSAGE = node.SelectSingleNode("MESSAGE").InnerText;
                                    }
                                    if (node.SelectSingleNode("FLAG").InnerText != "")
                                    {
                                        telegram.FLAG = node.SelectSingleNode("FLAG").InnerText;
                                    }
                                    if (node.SelectSingleNode("DATE").InnerText != "")
                                    {
                                        telegram.DATE = node.SelectSingleNode("DATE").InnerText;
                                    }
                                    if (node.SelectSingleNode("SCHEDULERDATE").InnerText != "")
                                    {
                                        telegram.SCHEDULERDATE = node.SelectSingleNode("SCHEDULERDATE").InnerText;
                                    }
                                    if (node.SelectSingleNode("PENDINGFLAG").InnerText != "")
                                    {
                                        telegram.PENDINGFLAG = node.SelectSingleNode("PENDINGFLAG").InnerText;
                                    }
                                    if (node.SelectSingleNode("EXPIRYDATE").InnerText != "")
                                    {
                                        telegram.EXPIRYDATE = node.SelectSingleNode("EXPIRYDATE").InnerText;
                                    }
                                    if (node.SelectSingleNode("TOKENID").InnerText != "")
                                    {
                                        telegram.TOKENID = node.SelectSingleNode("TOKENID").InnerText;
                                    }
                                    if (node.SelectSingleNode("CHATID").InnerText != "")
                                    {
                                        telegram.CHATID = node.SelectSingleNode("CHATID").InnerText;
                                    }

                                    // The full source path is stored, the form that deleteTeleNode
                                    // checks with File.Exists and loads.
                                    telegram.FilePathName = documentfolderpath + fi.Name;
                                    lstPendingTelegram.Add(telegram);
                                }
                            
                                // As with SMS, a raw Telegram file is copied to the backup folder
                                // and then removed, with the copy first so a failed copy leaves
                                // the original to be read again.
                                if (fi.Name.Contains("_Raw_"))
                                {
                                    try
                                    {
                                        string name = Path.GetFileNameWithoutExtension(fi.Name);
                                        name = name + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".xml";
                                        File.Copy(documentfolderpath + fi.Name, backupPath + @"/" + name, true);
                                        File.Delete(documentfolderpath + fi.Name);
                                    }
                                    catch(Exception ex)
                                    {
                                        err.ErrorLog("Info:- code line 149 error while copying :: " + ex.Message + " ");
                                        continue;
                                    }

                                }

                            }

                            else
                            {
                                err.ErrorLog("Info:- " + documentfolderpath + fi + " does not exists");
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure in one file is logged with that file's path, and the loop
                            // continues with the next file.
                            err.ErrorLog("Exception(ReadToPendingTeleGram) error in file reading file name :" + fi + " " + ex.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // will write error to error log text file
                err.ErrorLog("Exception(ReadToPendingTeleGram):" + ex.ToString());
            }
            return lstPendingTelegram;
        }

        /// <summary>
        /// xml WHATSAPP node update
        /// </summary>
        /// <param name="path"></param>
        /// <param name="createelement"></param>
        /// <returns></returns>
        public bool updateWHATSAPPXmlNode(string path, PendingWHATSAPP createelement)
        {
            // path is a bare name: "Queue" becomes "<assembly dir>/Documents/Queue.xml". There is
            // no existence check, so a missing file makes Load throw, and false is returned.
            path = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"/Documents/" + path + ".xml";
            bool _return = false;
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(path);
                // Descendant axes match WHATSAPPMSG elements anywhere under any PendingWhatsApp
                // element.
                XmlNodeList nodelist = xmldoc.SelectNodes("//PendingWhatsApp//WHATSAPPMSG");
                foreach (XmlElement node in nodelist)
                {
                    // The ID is compared with each SMSID text as an exact, case-sensitive string.
                    // Every matching message is rewritten.
                    if (node.SelectSingleNode("SMSID").InnerText == createelement.ID)
                    {
                        //update Node here
                        node.SelectSingleNode("SMSID").InnerText = createelement.ID;
                        // Only SMSID, SCHEDULEDDATETIME, MOBILE, TEMPLATE, PARAMETER and SENTON
                        // are written. TYPE, PATH and FILENAME keep their stored values.
                        node.SelectSingleNode("SCHEDULEDDATETIME").InnerText = createelement.ScheduledDt;
                        node.SelectSingleNode("MOBILE").InnerText = createelement.Mobile;
                        node.SelectSingleNode("TEMPLATE").InnerText = createelement.Template;
                        // Setting InnerText replaces all PARAM child elements with a single text
                        // node. The value it holds is the JSON array string that the reader built
                        // from those children.
                        node.SelectSingleNode("PARAMETER").InnerText = createelement.Parameter;
                        
                        node.SelectSingleNode("SENTON").InnerText = createelement.SentDate;
                        
                        // The file is saved once per match, and the flag is set after the first
                        // save. A throw on a later match still returns true, with the earlier
                        // saves kept on disk.
                        xmldoc.Save(path);
                        _return = true;
                    }
                }
            }
            catch (Exception ex)
            {
                err.ErrorLog("Exception (updateWHATSAPPXmlNode):" + ex.ToString());
            }
            return _return;
        }

        /// <summary>
        /// xml SMS node update
        /// </summary>
        /// <param name="path"></param>
        /// <param name="createelement"></param>
        /// <returns></returns>
        public bool updateSMSXmlNode(string path, PendingSMS createelement)
        {
            // Same naming rule as the other update methods: a bare name is turned into "<assembly
            // dir>/Documents/<name>.xml", and a missing file ends in false.
            path = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"/Documents/" + path + ".xml";
            bool _return = false;
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(path);
                XmlNodeList nodelist = xmldoc.SelectNodes("//PendingSMS//SMS");
                foreach (XmlElement node in nodelist)
                {
                    // Every SMS with an exact, case-sensitive SMSID match is updated. The
                    // TemplateId element is not written, so it keeps its stored value.
                    if (node.SelectSingleNode("SMSID").InnerText == createelement.ID)
                    {
                        //update Node here
                        node.SelectSingleNode("SMSID").InnerText = createelement.ID;
                        // All seven other child elements must already exist in the matched SMS, or
                        // the access throws, and the result depends on whether an earlier match
                        // was already saved.
                        node.SelectSingleNode("MOBILE").InnerText = createelement.Mobile;
                        node.SelectSingleNode("MSG").InnerText = createelement.Message;
                        node.SelectSingleNode("FLAG").InnerText = createelement.Flag;
                        node.SelectSingleNode("DATE").InnerText = createelement.Date;
                        node.SelectSingleNode("SCHEDULERDATE").InnerText = createelement.SchedulerDt;
                        node.SelectSingleNode("PENDINGFLAG").InnerText = createelement.PendingFlag;
                        node.SelectSingleNode("EXPIRYDATE").InnerText = createelement.ExpiryDate;
                        xmldoc.Save(path);
                        _return = true;
                    }
                }
            }
            catch (Exception ex)
            {
                err.ErrorLog("Exception (updateSMSXmlNode):" + ex.ToString());
            }
            return _return;
        }
        /// <summary>
        /// xml Telegram Node Update
        /// </summary>
        /// <param name="path"></param>
        /// <param name="createelement"></param>
        /// <returns></returns>
        public bool updateTELEXmlNode(string path, PenddingTelegram createelement)
        {
            // A bare name becomes "<assembly dir>/Documents/<name>.xml". There is no existence
            // check, so a missing file makes Load throw and false is returned.
            path = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"/Documents/" + path + ".xml";
            bool _return = false;
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(path);
                XmlNodeList nodelist = xmldoc.SelectNodes("//PendingTelegram//TELEGRAM");
                foreach (XmlElement node in nodelist)
                {
                    // Matching is on TelegramID as an exact, case-sensitive string. All nine other
                    // fields are overwritten, and the file is saved once per match.
                    if (node.SelectSingleNode("TelegramID").InnerText == createelement.TelegramID)
                    {
                        //update Node here
                        node.SelectSingleNode("TelegramID").InnerText = createelement.TelegramID;
                        node.SelectSingleNode("MOBILE").InnerText = createelement.MOBILE;
                        node.SelectSingleNode("MESSAGE").InnerText = createelement.MESSAGE;
                        node.SelectSingleNode("FLAG").InnerText = createelement.FLAG;
                        node.SelectSingleNode("DATE").InnerText = createelement.DATE;
                        node.SelectSingleNode("SCHEDULERDATE").InnerText = createelement.SCHEDULERDATE;
                        node.SelectSingleNode("PENDINGFLAG").InnerText = createelement.PENDINGFLAG;
                        node.SelectSingleNode("EXPIRYDATE").InnerText = createelement.EXPIRYDATE;
                        node.SelectSingleNode("TOKENID").InnerText = createelement.TOKENID;
                        node.SelectSingleNode("CHATID").InnerText = createelement.CHATID;
                        xmldoc.Save(path);
                        _return = true;
                    }
                }
            }
            catch (Exception ex)
            {
                err.ErrorLog("Exception (updateTeleXmlNode):" + ex.ToString());
            }
            return _return;
        }

        /// <summary>
        /// xml WHATSAPP node delete
        /// </summary>
        /// <param name="path"></param>
        /// <param name="createelement"></param>
        /// <returns></returns>
        public bool deleteWHATSAPPXmlNode(string path, PendingWHATSAPP createelement)
        {
            bool _return = false;
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                // The path is loaded as given, so it must be a full path such as the FilePathName
                // set by ReadToPendingWHATSAPP. A missing file throws here, and false is returned.
                xmldoc.Load(path);
                XmlNodeList nodelist = xmldoc.SelectNodes("//PendingWhatsApp//WHATSAPPMSG");
                foreach (XmlElement node in nodelist)
                {
                    // Every WHATSAPPMSG whose SMSID matches is removed. When none match, the file
                    // is still saved and true is returned.
                    if (node.SelectSingleNode("SMSID").InnerText == createelement.ID)
                    {
                        //remove Node here
                        node.ParentNode.RemoveChild(node);
                    }
                }

                // The save happens before the emptiness check, so the removal is on disk even if
                // the file delete below then fails.
                xmldoc.Save(path);

                // A raw file is deleted once it holds no messages. If Orders_Raw_1.xml held two
                // messages, the first delete leaves one and keeps the file, and the second leaves
                // zero and removes it. The reader has already made a backup copy of it.
                if (path.Contains("_Raw_") && xmldoc.SelectNodes("//PendingWhatsApp//WHATSAPPMSG").Count == 0)
                {
                    File.Delete(path);
                }
                _return = true;
            }
            catch (Exception ex)
            {
                err.ErrorLog("Exception(deleteWHATSAPPXmlNode):" + ex.ToString());
            }
            return _return;
        }

        /// <summary>
        /// xml SMS node delete
        /// </summary>
        /// <param name="path"></param>
        /// <param name="createelement"></param>
        /// <returns></returns>
        public bool deleteSMSXmlNode(string path, PendingSMS createelement)
        {
            bool _return = false;
            // A missing file returns false without a log entry, and nothing is loaded.
            if (File.Exists(path))
            {
                try
                {
                    XmlDocument xmldoc = new XmlDocument();
                    xmldoc.Load(path);
                    XmlNodeList nodelist = xmldoc.SelectNodes("//PendingSMS//SMS");
                    foreach (XmlElement node in nodelist)
                    {
                        // All SMS elements with the matching SMSID are removed. When none match,
                        // the file is saved unchanged and true is returned.
                        if (node.SelectSingleNode("SMSID").InnerText == createelement.ID)
                        {
                            //remove Node here
                            node.ParentNode.RemoveChild(node);
                        }
                    }
                    // Unlike the WhatsApp delete, the file is kept even when no SMS records remain
                    // in it.
                    xmldoc.Save(path);

                    _return = true;
                }
                catch (Exception ex)
                {
                    err.ErrorLog("Exception(deleteSMSXmlNode):" + ex.ToString());
                }
            }
            return _return;
        }
        /// <summary>
        /// xml Tele node delete
        /// </summary>
        /// <param name="path"></param>
        /// <param name="createelement"></param>
        /// <returns></returns>
        public bool deleteTeleNode(string path, PenddingTelegram createelement)
        {
            bool _return = false;
            // A missing file returns false without a log entry.
            if (File.Exists(path))
            {
                try
                {
                    XmlDocument xmldoc = new XmlDocument();
                    xmldoc.Load(path);
                    XmlNodeList nodelist = xmldoc.SelectNodes("//PendingTelegram//TELEGRAM");
                    foreach (XmlElement node in nodelist)
                    {
                        // Every TELEGRAM with the matching TelegramID is removed. The file is
                        // saved and true is returned even when nothing matched, and an emptied
                        // file is kept.
                        if (node.SelectSingleNode("TelegramID").InnerText == createelement.TelegramID)
                        {
                            //remove Node here
                            node.ParentNode.RemoveChild(node);
                        }
                    }
                    xmldoc.Save(path);

                    _return = true;
                }
                catch (Exception ex)
                {
                    err.ErrorLog("Exception(deleteSMSXmlNode):" + ex.ToString());
                }
            }
            return _return;
        }
        /// <summary>
        /// xml WHATS APP node insert
        /// </summary>
        /// <param name="path"></param>
        /// <param name="createelement"></param>
        /// <returns></returns>
        public bool insertWHATSAPPXmlNode(string path, PendingWHATSAPP createelement)
        {
            bool _return = false;
            try
            {
                // path is inserted between the PendingWhatsApp folder and the generated file name,
                // so it works as a subfolder prefix and needs its own trailing separator. "Sent/"
                // gives ".../Documents/PendingWhatsApp/Sent/WHATSAPPSent_" followed by the date
                // and ".xml", while an empty path puts the file directly in PendingWhatsApp.
                string folderPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                string fileName = string.Empty;
                folderPath = folderPath + @"/Documents/PendingWhatsApp/" + path;
                
                // The test is a case-sensitive substring match anywhere in path. "NotSent/" picks
                // the not-sent file, while "notsent/" or "Sent/" picks the sent file.
                if (path.Contains("Not"))
                {
                    // The name carries today's date as day, abbreviated month and year. The month
                    // abbreviation follows the current culture, so each branch gets one file per
                    // calendar day, and a new one starts after midnight.
                    fileName = "NotSentWHATSAPP_" + DateTime.Today.ToString("dd-MMM-yyyy") + ".xml";
                    path = folderPath + fileName;
                    // On first use of the day the file is created with just a root element, so the
                    // load below always finds a document element. The target folder must already
                    // exist, or Save throws and false is returned.
                    if (!File.Exists(path))
                    {
                        XmlDocument xml = new XmlDocument();
                        // The roots here are WHATSAPPNotSent and WHATSAPPSent, not
                        // PendingWhatsApp. ReadToPendingWHATSAPP only reads WHATSAPPMSG under a
                        // PendingWhatsApp root, so these records are not returned by it.
                        XmlElement ele1 = xml.CreateElement(string.Empty, "WHATSAPPNotSent", string.Empty);
                        xml.AppendChild(ele1);
                        xml.Save(path);
                    }
                }
                else
                {
                    fileName = "WHATSAPPSent_" + DateTime.Today.ToString("dd-MMM-yyyy") + ".xml";
                    path = folderPath + fileName;
                    if (!File.Exists(path))
                    {
                        XmlDocument xml = new XmlDocument();
                        XmlElement ele1 = xml.CreateElement(string.Empty, "WHATSAPPSent", string.Empty);
                        xml.AppendChild(ele1);
                        xml.Save(path);
                    }
                }

                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(path);

                // The record element uses the same WHATSAPPMSG name and child names as the pending
                // files, so the two layouts stay alike.
                XmlNode theOptionNode = xmldoc.CreateNode(XmlNodeType.Element, "WHATSAPPMSG", null);

                XmlNode ID = xmldoc.CreateElement("SMSID");
                ID.InnerText = createelement.ID;

                XmlNode SCHEDULEDDATETIME = xmldoc.CreateElement("SCHEDULEDDATETIME");
                SCHEDULEDDATETIME.InnerText = createelement.ScheduledDt;

                XmlNode MOBILE = xmldoc.CreateElement("MOBILE");
                MOBILE.InnerText = createelement.Mobile;

                XmlNode TEMPLATE = xmldoc.CreateElement("TEMPLATE");
                TEMPLATE.InnerText = createelement.Template;

                XmlNode type = xmldoc.CreateElement("TYPE");
                type.InnerText = createelement.Type;

                XmlNode PARAMETER = xmldoc.CreateElement("PARAMETER");
                // The Parameter string is expected in the JSON array form the reader builds. A
                // null value leaves PARAMETER as an empty element, while text that is not a JSON
                // array makes Parse throw and the catch return false.
                string param = createelement.Parameter;
                if (param != null)
                {
                    // Each array item's "text" value is taken as a string. Items without a "text"
                    // property yield null and are dropped by the filter that follows.
                    string[] array = Newtonsoft.Json.Linq.JArray.Parse(param).Select(x => (string)x["text"]).ToArray();
                    // Null and empty strings are dropped before trimming, so a whitespace-only
                    // entry passes this filter, becomes empty after the trim below, and is then
                    // skipped.
                    array = array.Where(x => !string.IsNullOrEmpty(x)).ToArray();
                    for (int i = 0; i < array.Length; i++)
                    {
                        array[i] = array[i].Trim();
                        if (array[i] != "" && array[i] != null)
                        {
                            // Numbering follows the position in the filtered array, starting at 1.
                            // For texts "abc", "  " and "10", the output is PARAM1 abc and PARAM3
                            // 10, with no PARAM2.
                            int k = 1 + i;
                            XmlNode PARAM = xmldoc.CreateElement("PARAM" + k);
                            PARAM.InnerText = array[i];
                            PARAMETER.AppendChild(PARAM);
                        }
                    }
                }
                XmlNode PATH = xmldoc.CreateElement("PATH");
                PATH.InnerText = createelement.Path;

                XmlNode FILENAME = xmldoc.CreateElement("FILENAME");
                FILENAME.InnerText = createelement.FileName;

                XmlNode SENTON = xmldoc.CreateElement("SENTON");
                SENTON.InnerText = createelement.SentDate;
                

                // The children are appended in the same order the reader looks them up, though the
                // reader finds them by name.
                theOptionNode.AppendChild(ID);
                theOptionNode.AppendChild(SCHEDULEDDATETIME);
                theOptionNode.AppendChild(MOBILE);
                theOptionNode.AppendChild(TEMPLATE);
                theOptionNode.AppendChild(type);
                theOptionNode.AppendChild(PARAMETER);
                theOptionNode.AppendChild(PATH);
                theOptionNode.AppendChild(FILENAME);
                theOptionNode.AppendChild(SENTON);
                
                

                // The message becomes the last child of the Sent or NotSent root, and the whole
                // file is rewritten by the save below.
                xmldoc.DocumentElement.AppendChild(theOptionNode);
                xmldoc.Save(path);
                _return = true;
            }
            catch (Exception ex)
            {
                err.ErrorLog("Exception(insertWHATSAPPXmlNode):" + ex.ToString());
            }
            return _return;
        }

        /// <summary>
        /// xml SMS node insert
        /// </summary>
        /// <param name="path"></param>
        /// <param name="createelement"></param>
        /// <returns></returns>
        public bool insertSMSXmlNode(string path, PendingSMS createelement)
        {
            bool _return = false;
            try
            {
                // path is a bare name turned into "<assembly dir>/Documents/<name>.xml". The file
                // must already exist with a root element, or Load throws and false is returned.
                path = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"/Documents/" + path + ".xml";
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(path);
			

                // The new SMS element has no namespace, so the unprefixed names used by the update
                // and delete queries can find it.
                XmlNode theOptionNode = xmldoc.CreateNode(XmlNodeType.Element, "SMS", null);

                XmlNode ID = xmldoc.CreateElement("SMSID");
                ID.InnerText = createelement.ID;

                XmlNode MOBILE = xmldoc.CreateElement("MOBILE");
                MOBILE.InnerText = createelement.Mobile;

                XmlNode MSG = xmldoc.CreateElement("MSG");
                MSG.InnerText = createelement.Message;

                XmlNode FLAG = xmldoc.CreateElement("FLAG");
                FLAG.InnerText = createelement.Flag;

                XmlNode DATE = xmldoc.CreateElement("DATE");
                DATE.InnerText = createelement.Date;

                XmlNode SCHEDULERDATE = xmldoc.CreateElement("SCHEDULERDATE");
                SCHEDULERDATE.InnerText = createelement.SchedulerDt;

                XmlNode PENDINGFLAG = xmldoc.CreateElement("PENDINGFLAG");
                PENDINGFLAG.InnerText = createelement.PendingFlag;

                XmlNode EXPIRYDATE = xmldoc.CreateElement("EXPIRYDATE");
                EXPIRYDATE.InnerText = createelement.ExpiryDate;

                // The children are appended in the same order the SMS update method writes them.
                theOptionNode.AppendChild(ID);
                theOptionNode.AppendChild(MOBILE);
                theOptionNode.AppendChild(MSG);
                theOptionNode.AppendChild(FLAG);
                theOptionNode.AppendChild(DATE);
                theOptionNode.AppendChild(SCHEDULERDATE);
                theOptionNode.AppendChild(PENDINGFLAG);
                theOptionNode.AppendChild(EXPIRYDATE);

                // The SMS becomes the last child of the root, whatever its name. updateSMSXmlNode
                // and deleteSMSXmlNode search under PendingSMS, so the file needs that root for
                // them to find the record.
                xmldoc.DocumentElement.AppendChild(theOptionNode);
                xmldoc.Save(path);
                _return = true;
            }
            catch (Exception ex)
            {
                err.ErrorLog("Exception(insertSMSXmlNode):" + ex.ToString());
            }
            return _return;
        }

        /// <summary>
        /// xml Telegram node insert
        /// </summary>
        /// <param name="path"></param>
        /// <param name="createelement"></param>
        /// <returns></returns>
        public bool insertteleXmlNode(string path, PenddingTelegram createelement)
        {
            bool _return = false;
            try
            {
                // Unlike the other insert methods, this one writes into the PendingTelegramBackup
                // folder: "Day1" becomes "<assembly
                // dir>/Documents/PendingTelegramBackup/Day1.xml". That file must already exist
                // with a root element.
                path = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"/Documents/PendingTelegramBackup/" + path + ".xml";
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(path);


                // The TELEGRAM element and its ten children use the names that the Telegram
                // reader, update and delete methods look up.
                XmlNode theOptionNode = xmldoc.CreateNode(XmlNodeType.Element, "TELEGRAM", null);

                XmlNode TelegramID = xmldoc.CreateElement("TelegramID");
                TelegramID.InnerText = createelement.TelegramID;

                XmlNode MOBILE = xmldoc.CreateElement("MOBILE");
                MOBILE.InnerText = createelement.MOBILE;

                XmlNode MESSAGE = xmldoc.CreateElement("MESSAGE");
                MESSAGE.InnerText = createelement.MESSAGE;

                XmlNode FLAG = xmldoc.CreateElement("FLAG");
                FLAG.InnerText = createelement.FLAG;

                XmlNode DATE = xmldoc.CreateElement("DATE");
                DATE.InnerText = createelement.DATE;

                XmlNode SCHEDULERDATE = xmldoc.CreateElement("SCHEDULERDATE");
                SCHEDULERDATE.InnerText = createelement.SCHEDULERDATE;

                XmlNode PENDINGFLAG = xmldoc.CreateElement("PENDINGFLAG");
                PENDINGFLAG.InnerText = createelement.PENDINGFLAG;

                XmlNode EXPIRYDATE = xmldoc.CreateElement("EXPIRYDATE");
                EXPIRYDATE.InnerText = createelement.EXPIRYDATE;

                XmlNode TOKENID = xmldoc.CreateElement("TOKENID");
                TOKENID.InnerText = createelement.TOKENID;

                XmlNode CHATID = xmldoc.CreateElement("CHATID");
                CHATID.InnerText = createelement.CHATID;

                theOptionNode.AppendChild(TelegramID);
                theOptionNode.AppendChild(MOBILE);
                theOptionNode.AppendChild(MESSAGE);
                theOptionNode.AppendChild(FLAG);
                theOptionNode.AppendChild(DATE);
                theOptionNode.AppendChild(SCHEDULERDATE);
                theOptionNode.AppendChild(PENDINGFLAG);
                theOptionNode.AppendChild(EXPIRYDATE);
                theOptionNode.AppendChild(TOKENID);
                theOptionNode.AppendChild(CHATID);

                // The record becomes the last child of the root, and the whole file is saved. The
                // flag becomes true only after the save succeeds.
                xmldoc.DocumentElement.AppendChild(theOptionNode);
                xmldoc.Save(path);
                _return = true;
            }
            catch (Exception ex)
            {
                err.ErrorLog("Exception(insertSMSXmlNode):" + ex.ToString());
            }
            return _return;
        }
    }
}
