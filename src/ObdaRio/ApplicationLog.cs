/*
 * Appends timestamped messages to daily text files in a Documents/Log folder beside the running
 * assembly, with one file series for backup logs and another for error alerts. Each call rebuilds
 * the path from today's date, creates the file if needed, then appends one line.
 */
using System;
using System.IO;


namespace ObdaRio
{
    class WriteToLog
    {
        string sLogFormat;
        string sErrorTime;
        public WriteToLog()
        {
            // Captured once at construction, so this timestamp stays fixed for the life of the
            // instance.
            sLogFormat = DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + " ==> ";

            //get year month day
            string sYear = DateTime.Now.Year.ToString();
            string sMonth = DateTime.Now.Month.ToString();
            string sDay = DateTime.Now.Day.ToString();
            // Parts are not zero-padded, unlike the yyyyMMdd file names, so month 3 and day 5
            // append "35".
            sErrorTime = sYear + sMonth + sDay;
        }

        public void ErrorLog(string sErrMsg)
        {
            try
            {


                // Based on the assembly's folder, not the working directory; a missing
                // Documents/Log folder makes the file calls throw, which the catch absorbs.
                string sPathName = System.IO.Path.GetDirectoryName(
System.Reflection.Assembly.GetExecutingAssembly().Location);
                sPathName = sPathName + "/Documents/Log/BackUpLogFile_" + DateTime.Now.ToString("yyyyMMdd") + ".txt";

                if (!File.Exists(sPathName))
                {
                    // Create a file to write to.
                    using (StreamWriter sw = File.CreateText(sPathName))
                        sw.Dispose();

                }

                // Each line is local time, "=>", the message; a new file starts when the date
                // changes.
                File.AppendAllText(sPathName, DateTime.Now.ToString() + "=>" + sErrMsg + Environment.NewLine);


            }
            catch (Exception Ex)
            {
                // Failures go to the console without a newline and are not rethrown, so callers
                // never see a logging error.
                System.Console.Write(Ex.Message);
            }
        }

        public void ErrorAlertLog(string sErrMsg)
        {
            try
            {


                string sPathName = System.IO.Path.GetDirectoryName(
System.Reflection.Assembly.GetExecutingAssembly().Location);
                // Same steps as ErrorLog, but into the separate error-alert file series.
                sPathName = sPathName + "/Documents/Log/ObdaRioErrorAlertLogFile_" + DateTime.Now.ToString("yyyyMMdd") + ".txt";

                if (!File.Exists(sPathName))
                {
                    // Create a file to write to.
                    using (StreamWriter sw = File.CreateText(sPathName))
                        sw.Dispose();

                }

                File.AppendAllText(sPathName, DateTime.Now.ToString() + "=>" + sErrMsg + Environment.NewLine);


            }
            catch (Exception Ex)
            {
                System.Console.Write(Ex.Message);
            }
        }
    }
}
