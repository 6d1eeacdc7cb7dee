/*
 * Writes one message to the Windows event log under a named source, creating that source on first
 * use and swallowing every failure; LogHandler uses it as its fallback sink.
 */
using System;
using System.Diagnostics;
using eltaVex.Common.Entities;
using eltaVex.Common.Utilities;


namespace eltaVex.Helper.BusinessLogic
{
    public class EventLoger
    {
        /// <summary>
        /// Writes to event log.
        /// </summary>
        /// <param name="eventlogger">The eventlogger.</param>
        /// <param name="message">The message.</param>
        public void WriteToEventLog(string eventlogger, string message)
        {
            try
            {

                EventLog log = new EventLog();
                if (!EventLog.SourceExists(eventlogger))
                {
                    // The name serves as both the source and the log name, so entries go to a
                    // custom log with that name.
                    EventLog.CreateEventSource(eventlogger, eventlogger);
                }

                log.Source = eventlogger;
                log.EnableRaisingEvents = true;
                log.WriteEntry(message);

            }
            catch (Exception)
            {
            }
        }
    }
}
