/*
 * Holds one SMS record as string properties. Each property is a direct get/set over its own
 * private field, with no validation. Flags, dates and the expiry are text, so callers must parse
 * and compare them themselves, and any field that is never assigned reads as null.
 */
using System;

namespace ObdaRio
{
    public class PendingSMS
    {
        /// <summary>
        /// These nine fields back the first nine properties one to one. FilePathName's field is
        /// declared on its own line below.
        /// </summary>
        private String _Id, _Mobile, _Message, _TemplateId, _Flag, _Date, _SchedulerDt, _PendingFlag, _ExpiryDate;
        private String _FilePathName;
        public string ID
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public string Mobile
        {
            get { return _Mobile; }
            set { _Mobile = value; }
        }

        public string Message
        {
            get { return _Message; }
            set { _Message = value; }
        }

        public string TemplateId
        {
            get { return _TemplateId; }
            set { _TemplateId = value; }
        }

        public string Flag
        {
            get { return _Flag; }
            set { _Flag = value; }
        }

        public string Date
        {
            get { return _Date; }
            set { _Date = value; }
        }

        public string SchedulerDt
        {
            get { return _SchedulerDt; }
            set { _SchedulerDt = value; }
        }
        public string PendingFlag
        {
            get { return _PendingFlag; }
            set { _PendingFlag = value; }
        }

        /// <summary>
        /// ExpiryDate is not compared with SchedulerDt or Date here, so nothing stops an expiry
        /// that falls before the schedule.
        /// </summary>
        public string ExpiryDate
        {
            get { return _ExpiryDate; }
            set { _ExpiryDate = value; }
        }

        public string FilePathName
        {
            get { return _FilePathName; }
            set { _FilePathName = value; }
        }

    }
}
