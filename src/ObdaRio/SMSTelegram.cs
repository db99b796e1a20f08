/*
 * Holds one pending message record as string properties, plus a small integer helper. Each
 * property is a direct get/set over its own private field. The upper-case property names differ
 * from the lower-case field names they wrap. getMax uses none of the instance state, so it returns
 * the same result on any instance.
 */
using System;

namespace ObdaRio
{
    public  class PenddingTelegram
    {
        /// <summary>
        /// TOKENID and CHATID are stored per record in _tokenid and _chatid, so each record can
        /// carry its own pair of values.
        /// </summary>
        private String _teleid, _mobile, _msg, _flag, _date, _schedulerdate, _pendingflag, _expirydate,_tokenid,_chatid;
        private String _FilePathName;
        public string TelegramID
        {
            get { return _teleid; }
            set { _teleid = value; }
        }

        public string MOBILE
        {
            get { return _mobile; }
            set { _mobile = value; }
        }

        public string MESSAGE
        {
            get { return _msg; }
            set { _msg = value; }
        }

        public string FLAG
        {
            get { return _flag; }
            set { _flag = value; }
        }

        public string DATE
        {
            get { return _date; }
            set { _date = value; }
        }

        public string SCHEDULERDATE
        {
            get { return _schedulerdate; }
            set { _schedulerdate = value; }
        }

        public string PENDINGFLAG
        {
            get { return _pendingflag; }
            set { _pendingflag = value; }
        }

        public string EXPIRYDATE
        {
            get { return _expirydate; }
            set { _expirydate = value; }
        }
        public string TOKENID
        {
            get { return _tokenid; }
            set { _tokenid = value; }
        }
        public string CHATID
        {
            get { return _chatid; }
            set { _chatid = value; }
        }

        public string FilePathName
        {
            get { return _FilePathName; }
            set { _FilePathName = value; }
        }

        /// <summary>
        /// Returns the larger argument. On a tie it returns oldval, which then equals newVal. For
        /// example, getMax(3, 7) gives 7 and getMax(7, 3) also gives 7.
        /// </summary>
        public int getMax(int oldval, int newVal)
        {
            if (newVal > oldval)
                return newVal;
            else
                return oldval;
        }

    }
}
