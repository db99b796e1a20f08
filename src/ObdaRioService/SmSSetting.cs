/*
 * Holds connection settings as seven string properties: a URL, two user-name and password pairs, a
 * report value and a websites value. Each property is a direct get/set over one private field,
 * with no checks.
 */
using System;

namespace ObdaRio
{
    public class SmSSetting
    {
        private String _userName, _url, _urlpassword, _msgSendReport, _sUserPassword, _urlUserName, _websites;

        /// <summary>
        /// SUserName reads and writes _userName, while SUserPassword maps to _sUserPassword.
        /// </summary>
        public string SUserName
        {
            get { return _userName; }
            set { _userName = value; }
        }
        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }
        public string UrlPassword
        {
            get { return _urlpassword; }
            set { _urlpassword = value; }
        }
        public string MsgSendReport
        {
            get { return _msgSendReport; }
            set { _msgSendReport = value; }
        }
        public string SUserPassword
        {
            get { return _sUserPassword; }
            set { _sUserPassword = value; }
        }
        public string UrlUserName
        {
            get { return _urlUserName; }
            set { _urlUserName = value; }
        }
        /// <summary>
        /// Websites is a single string, so splitting it into several entries happens outside this
        /// class.
        /// </summary>
        public string Websites
        {
            get { return _websites; }
            set { _websites = value; }
        }
    }

}
