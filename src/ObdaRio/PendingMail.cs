/*
 * Holds one mail record as string properties. Each property is a plain get/set over its own
 * private field, with no checks, parsing or defaults. Dates such as ScheduledDateTime and SentOn
 * are kept as raw text, as are the body format, importance and attachment path, so any validation
 * falls to the code that reads them. A field reads as null until it is assigned.
 */
using System;

namespace ObdaRio
{
    public class PendingMail
    {
        /// <summary>
        /// These fourteen fields are declared together, and each backs exactly one property below
        /// that has the same name stem.
        /// </summary>
        private String _id,_scheduledDateTime, _mailFrom, _mailTo, _mailCC, _mailBCC, _mailBodyFormat, _mailImportance,
                _mailSubjet, _mailBody, _mailAs, _mailAttachmentsPath, _sentOn, _zipAttachement;
        /// <summary>
        /// This field is declared apart from the mail fields and backs FilePathName. SentMail has
        /// the other fourteen fields but no counterpart to this one.
        /// </summary>
        private String _filepathname;
        public string ID
        {
            get { return _id; }
            set { _id = value; }
        }
        public string ScheduledDateTime
        {
            get { return _scheduledDateTime; }
            set { _scheduledDateTime = value; }
        }
        public string MailFrom
        {
            get { return _mailFrom; }
            set { _mailFrom = value; }
        }
        public string MailTo
        {
            get { return _mailTo; }
            set { _mailTo = value; }
        }
        public string MailCC
        {
            get { return _mailCC; }
            set { _mailCC = value; }
        }
        public string MailBCC
        {
            get { return _mailBCC; }
            set { _mailBCC = value; }
        }
        public string MailBodyFormat
        {
            get { return _mailBodyFormat; }
            set { _mailBodyFormat = value; }
        }
        public string MailImportance
        {
            get { return _mailImportance; }
            set { _mailImportance = value; }
        }
        public string MailSubjet
        {
            get { return _mailSubjet; }
            set { _mailSubjet = value; }
        }
        public string MailBody
        {
            get { return _mailBody; }
            set { _mailBody = value; }
        }
        public string MailAs
        {
            get { return _mailAs; }
            set { _mailAs = value; }
        }
        public string MailAttachmentsPath
        {
            get { return _mailAttachmentsPath; }
            set { _mailAttachmentsPath = value; }
        }
        /// <summary>
        /// SentOn stays null until it is set. The class does not tie it to ScheduledDateTime or
        /// check that one comes before the other.
        /// </summary>
        public string SentOn
        {
            get { return _sentOn; }
            set { _sentOn = value; }
        }
        
        public string ZipAttachement
        {
            get { return _zipAttachement; }
            set { _zipAttachement = value; }
        }
        public string FilePathName
        {
            get { return _filepathname; }
            set { _filepathname = value; }
        }

    }
}
