/*
 * Stores a count value for one transaction within a job, scoped by company, service center, period
 * in days, product, customer and environment, along with the job status and job ids.
 */
using System;
using System.Runtime.Serialization;

namespace eltaVex.Common.Entities
{
    public class TransactionCountDetails
    {
        [DataMember]
        public int TransactionCountID { get; set; }

        [DataMember]
        public DateTime? CreatedDate { get; set; }

        [DataMember]
        public int JobID { get; set; }

        [DataMember]
        public int TransactionID { get; set; }

        /// <summary>
        /// CountValue is an int, so it defaults to zero, and an unset count looks the same as a
        /// real count of zero.
        /// </summary>
        [DataMember]
        public int CountValue { get; set; }

        [DataMember]
        public string Company { get; set; }

        [DataMember]
        public string ServiceCenter { get; set; }

        [DataMember]
        public int PeriodInDays { get; set; }

        [DataMember]
        public int ProductID { get; set; }

        [DataMember]
        public int JobStatusID { get; set; }

        [DataMember]
        public string Customer { get; set; }

        [DataMember]
        public string Environment { get; set; }

        [DataMember]
        public int eltaVexJobID { get; set; }        
    }
}
