/*
 * Records a technician's state within a job: when work started, company and service center, the
 * period in days it covers, the product, customer, environment and job ids, the job status, and
 * the result of an automatic clock out along with its time.
 */
using System;
using System.Runtime.Serialization;

namespace eltaVex.Common.Entities
{
    [Serializable]
    [DataContract]
    public class TechnicianStateDetails
    {
        [DataMember]
        public int TechnicianStateID { get; set; }
        [DataMember]
        public DateTime? CreatedDate { get; set; }
        [DataMember]
        public int JobID { get; set; }
        [DataMember]
        public string Technician { get; set; }
        /// <summary>
        /// StartedTime is non-nullable and reads as DateTime.MinValue when unset, while
        /// ClockOutTime stays null until it is set.
        /// </summary>
        [DataMember]
        public DateTime StartedTime { get; set; }
        [DataMember]
        public string Company { get; set; }
        [DataMember]
        public string ServiceCenter { get; set; }
        [DataMember]
        public int ProductID { get; set; }
        [DataMember]
        public int PeriodInDays { get; set; }
        [DataMember]
        public string environment { get; set; }
        [DataMember]
        public string Customer { get; set; }
        [DataMember]
        public int eltaVexJobID { get; set; }
        [DataMember]
        public int JobStatusID { get; set; }
        [DataMember]
        public string AutoClockOutStatus { get; set; }
        [DataMember]
        public DateTime? ClockOutTime { get; set; }      
    }
}
