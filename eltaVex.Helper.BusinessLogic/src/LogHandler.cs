/*
 * Appends text log entries and pipe-separated transaction lines to files in a shared folder,
 * driven by public static settings that callers fill in first. WriteLogs and WriteTransactionLogs
 * check the enablelogging switch and then call the writers. The writers create the folder and file
 * as needed and append through a new writer each time. A failure in a writer is sent to the
 * Windows event log under the EventLogger source name instead of reaching the caller.
 */
using System;
using eltaVex.Common.Entities;
using eltaVex.Common.Utilities;

namespace eltaVex.Helper.BusinessLogic
{
    public class LogHandler
    {
        /// <summary>
        /// LogPath and the file names are joined by plain string concatenation, so LogPath needs a
        /// trailing separator: C:\logs plus app.log gives C:\logsapp.log.
        /// </summary>
        public static string product = string.Empty;
        public static string filename = string.Empty;
        public static string LogPath = string.Empty;
        /// <summary>
        /// This is off by default, so nothing is written until a caller sets it to true.
        /// </summary>
        public static bool enablelogging = false;
        public static string EventLogger = string.Empty;
        public static string archive_filename = string.Empty;

        /// <summary>
        /// Writes the logs.
        /// </summary>
        /// <param name="logMessage">The log message.</param>
        public static void WriteLogs(string logMessage)
        {
            try
            {
                if (enablelogging)
                {
                    LogWrite(logMessage);
                }
            }
            catch (Exception ex)
            {
                // This runs when a write fails, for example when the folder can't be created;
                // EventLoger swallows its own errors, so nothing escapes from here.
                EventLoger log = new EventLoger();
                log.WriteToEventLog(EventLogger, ex.ToString());
            }

        }

        /// <summary>
        /// Logs the write.
        /// </summary>
        /// <param name="logMessage">The log message.</param>
        public static void LogWrite(string logMessage)
        {
            if (!System.IO.Directory.Exists(LogPath))
            {
                System.IO.Directory.CreateDirectory(LogPath);
            }
            if (!System.IO.File.Exists(LogPath + filename))
            {
                System.IO.FileStream filestream = System.IO.File.Create(LogPath + filename);
                filestream.Close();
            }
            try
            {
                // The writer is opened and disposed for each entry, so each message is flushed to
                // the file before the method returns and the file is not held open between calls.
                using (System.IO.StreamWriter w = System.IO.File.AppendText(LogPath + filename))
                {
                    Log(logMessage, w);
                }
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Logs the specified log message.
        /// </summary>
        /// <param name="logMessage">The log message.</param>
        /// <param name="txtWriter">The text writer.</param>
        public static void Log(string logMessage, System.IO.TextWriter txtWriter)
        {
            try
            {
                txtWriter.Write("\r\nLog Entry : ");
                // Only the local time of day is written, with no date; the tt designator follows a
                // 24-hour hour, as in 14:05:09 PM.
                txtWriter.WriteLine("{0} {1}", "  ", DateTime.Now.ToString(" HH:mm:ss tt"));
                txtWriter.WriteLine("  :");
                txtWriter.WriteLine("  :{0}", logMessage);
                txtWriter.WriteLine("-------------------------------");
            }
            catch (Exception)
            {

                throw;
            }
        }

      
        /// <summary>
        /// Writes the transaction logs.
        /// </summary>
        /// <param name="logMessage">The log message.</param>
        public static void WriteTransactionLogs(string logMessage)
        {
            try
            {
                if (enablelogging)
                {
                    LogTransactionWrite(logMessage);
                }
            }
            catch (Exception ex)
            {
                EventLoger log = new EventLoger();
                log.WriteToEventLog(EventLogger, ex.ToString());
            }

        }

        /// <summary>
        /// Logs the write.
        /// </summary>
        /// <param name="logMessage">The log message.</param>
        public static void LogTransactionWrite(string logMessage)
        {
            if (!System.IO.Directory.Exists(LogPath))
            {
                System.IO.Directory.CreateDirectory(LogPath);
            }
            // The column header is written only when the file is first created, so it appears once
            // at the top; an existing file, even an empty one, gets no header.
            if (!System.IO.File.Exists(LogPath + archive_filename))
            {
                System.IO.FileStream filestream = System.IO.File.Create(LogPath + archive_filename);
                filestream.Close();
                using (System.IO.StreamWriter w = System.IO.File.AppendText(LogPath + archive_filename))
                {
                    TransactionLog("TransactionId|Company|ServiceOrderSegment", w);
                }
            }
            try
            {
                using (System.IO.StreamWriter w = System.IO.File.AppendText(LogPath + archive_filename))
                {
                    // Each message is written as given on its own line, with no timestamp, beneath
                    // that header.
                    TransactionLog(logMessage, w);
                }
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Logs the specified log message.
        /// </summary>
        /// <param name="logMessage">The log message.</param>
        /// <param name="txtWriter">The text writer.</param>
        public static void TransactionLog(string logMessage, System.IO.TextWriter txtWriter)
        {
            try
            {
                txtWriter.WriteLine("{0}", logMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
