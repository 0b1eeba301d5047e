/*
 * Appends timestamped messages to a log file in the shared application data folder. Each message
 * is followed by a dashed separator line. The static constructor works out the file path once
 * through CoreUtils.GetApplicationDataFolder. Each Log call then opens the file in append mode,
 * writes and closes it, and swallows any error so logging never throws to the caller.
 */
using System;
using System.IO;


namespace MelmeNia.Core
{
    /////////////////////////////////////////////////////////////////////////////////////////////////
    //  P U B L I C   C L A S S E S ////////////////////////////////////////////////////////////////
    //  LogEx /////////////////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////////////////////////////
    public class LogEx
    {
        public static void Log(string i_sMessage, params object[] i_arrArgs)
        {
            InternalLog(i_sMessage, i_arrArgs);
        }

        private static void InternalLog(string i_sMessage, object[] i_arrArgs)
        {
            try
            {
                string sMessageToLog = i_sMessage;
                // string.Format runs only when arguments are given. A message with braces and no
                // arguments, such as exception text, is written as is, and does not throw
                // FormatException.
                if (i_arrArgs != null)
                {
                    if (i_arrArgs.Length > 0)
                    {
                        sMessageToLog = string.Format(sMessageToLog, i_arrArgs);
                    }
                }

                using (StreamWriter swLog = new StreamWriter(s_sLogFilePath, true))
                {
                    // Short date and short time follow the current thread culture, so the
                    // timestamp format changes with SetThreadLanguage.
                    swLog.WriteLine(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + " : " + sMessageToLog);
                    swLog.WriteLine("------------------------------------------------------------------------");

                    swLog.Close();
                }
            }
            catch (Exception)
            {

            }
        }

        /////////////////////////////////////////////////////////////////////////////////////////////////
        //  P R I V A T E   E L E M E N T S ////////////////////////////////////////////////////////////

        /////////////////////////////////////////////////////////////////////////////////////////////////
        //  Constants
        private static readonly string s_sLogFileName;
        private static readonly string s_sLogFileUrl;

        private static string s_sLogFilePath;

        static LogEx()
        {
            s_sLogFileName = "MelmeNia_Log.log";
            s_sLogFileUrl = "file://" + s_sLogFileName;

            s_sLogFilePath = s_sLogFileUrl;

            // If the data folder could not be found or created, the empty folder leaves just the
            // file name, which then resolves against the current working directory.
            s_sLogFilePath = Path.Combine(CoreUtils.GetApplicationDataFolder(), s_sLogFileName);
        }
    }
}
