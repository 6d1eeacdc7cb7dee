/*
 * Describes one notification from creation to delivery: type, vendor, To and CC recipient lists,
 * subject, body and HTML flag, sender, attachments, trigger and schedule, tenant and application,
 * priority, status, attempt count and job id. The creation, change, sent and delivery timestamps
 * are nullable, so stages not yet reached stay null.
 */
using System;
using System.Collections.Generic;

namespace eltaVex.Common.Entities
{
    /// <summary>
    /// DataContract to pass notification details
    /// </summary>
    public class NotificationInfo
    {
        public int NotificationId { get; set; }

        public string NotificationType { get; set; }

        public string Vendor { get; set; }

        public DateTime? StartDatetime { get; set; }

        /// <summary>
        /// The recipient lists and Attachments are never initialized here, so they are null until a
        /// caller assigns them.
        /// </summary>
        public List<string> notificationTO { get; set; }

        public List<string> notificationCC { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }

        public string OtherData { get; set; }

        public string NotificationFrom { get; set; }

        public List<string> Attachments { get; set; }

        public bool IsBodyHtml { get; set; }

        public string NotificationTrigger { get; set; }

        public DateTime? ScheduleDateTime { get; set; }

        public string ApplicationName { get; set; }

        public string TenantCode { get; set; }

        public int Priority { get; set; }

        public string Status { get; set; }

        public DateTime? CreatedDate { get; set; }

        public DateTime? ModifiedDate { get; set; }

        public DateTime? SentDateTime { get; set; }

        public DateTime? DeliveryDateTime { get; set; }

        public int Attempt { get; set; }

        public int JobID { get; set; }
    }
}
