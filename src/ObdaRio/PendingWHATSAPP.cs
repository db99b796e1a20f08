/*
 * Carries one pending message record as string-only properties. Each property is a direct get/set
 * over a private field, with no checks. No rule ties Path, FileName and MediaId together, so which
 * of them a sender uses is decided outside this class. Any field that is not set reads as null.
 */
using System;

namespace ObdaRio
{
    public class PendingWHATSAPP
    {
        /// <summary>
        /// These nine fields are declared together. MediaId and FilePathName get their own lines
        /// below but behave the same way.
        /// </summary>
        private String _Id, _ScheduledDt, _Mobile, _Template, _Type, _Parameter, _Path, _FileName, _SentDate;
        private String _MediaId;
        private String _FilePathName;
        public string ID
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public string ScheduledDt
        {
            get { return _ScheduledDt; }
            set { _ScheduledDt = value; }
        }

        public string Mobile
        {
            get { return _Mobile; }
            set { _Mobile = value; }
        }

        public string Template
        {
            get { return _Template; }
            set { _Template = value; }
        }

        public string Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        /// <summary>
        /// Parameter is one string, so any list of values it holds must be packed and unpacked by
        /// callers.
        /// </summary>
        public string Parameter
        {
            get { return _Parameter; }
            set { _Parameter = value; }
        }

        public string Path
        {
            get { return _Path; }
            set { _Path = value; }
        }

        public string FileName
        {
            get { return _FileName; }
            set { _FileName = value; }
        }
        /// <summary>
        /// SentDate is plain text, and this class never sets it when any other property changes.
        /// </summary>
        public string SentDate
        {
            get { return _SentDate; }
            set { _SentDate = value; }
        }

        public string MediaId
        {
            get { return _MediaId; }
            set { _MediaId = value; }
        }

        public string FilePathName
        {
            get { return _FilePathName; }
            set { _FilePathName = value; }
        }

    }

}
