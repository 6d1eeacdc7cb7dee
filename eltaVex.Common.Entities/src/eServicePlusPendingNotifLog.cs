/*
 * Logs a notification pending for an assignment log entry, with its creation and scheduled times,
 * its type, an integer recipient id and an IsSummarized flag.
 */
using System;
namespace eltaVex.Common.Entities
{
    public class eServicePlusPendingNotifLog
    {
        public int LogId { get; set; }
        public int AssignmentLogId { get; set; }
        public string CreatedBy { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public DateTime ScheduleAt { get; set; }
        public bool IsSummarized { get; set; }
        public int SendTo { get; set; }
        public string NotifType { get; set; }
    }
}
