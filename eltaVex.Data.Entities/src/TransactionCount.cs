/*
 * One count value for a transaction over a period in days, per company and service center. It is
 * tied to a job, product and job status, and its TransactionID is the key that mstTransactionType
 * also declares.
 */
using System;

namespace eltaVex.Data.Entities
{
    public class TransactionCount
    {
        public int TransactionCountID { get; set; }
        public DateTime? CreatedDate { get; set; }
        public int JobID { get; set; }
        public int TransactionID { get; set; }
        public int CountValue { get; set; }
        public int PeriodInDays { get; set; }
        public string Company { get; set; }
        public string ServiceCenter { get; set; }
        public int ProductID { get; set; }
        public int JobStatusID { get; set; }
    }
}
