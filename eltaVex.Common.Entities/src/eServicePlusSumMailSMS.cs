/*
 * Gathers the content of one summarized mail and SMS for a company service order: the address,
 * body, subject and action for each channel, plus vendor, notification type, employee code and
 * recipient id, with lists of segment details and employee details.
 */
using System.Collections.Generic;

namespace eltaVex.Common.Entities
{
    public class eServicePlusSumMailSMS
    {
        public string Company { get; set; }
        public string ServiceOrderNo { get; set; }
        public string ToMailAddress { get; set; }
        public string MailBody { get; set; }
        public string MailSubject { get; set; }
        public string ToSMSAddress { get; set; }
        public string SMSBody { get; set; }
        public string SMSSubject { get; set; }
        public string ActionInMail { get; set; }
        public string ActionInSMS { get; set; }
        public string Vendor { get; set; }
        public string Notiftype { get; set; }
        public string EmpCode { get; set; }
        public int SendToId { get; set; }
        public List<ServiceOrderSegmentDetails> SOSDetails { get; set; }
        public List<EmployeeDetails> EmployeeDetailsList { get; set; }

    }
}
