/*
 * Counts documents, videos, images and other items for a job and a transaction over a period in
 * days, scoped by company and service center and tagged with product and job status IDs.
 */
using System;

namespace eltaVex.Data.Entities
{
    public class DocumentCount
    {
        public int DocumentCountID { get; set; }
        public DateTime? CreatedDate { get; set; }
        public int JobID { get; set; }
        public int TransactionID { get; set; }
        public int DocValue { get; set; }
        public int VideoValue { get; set; }
        public int ImageValue { get; set; }
        public int OtherValue { get; set; }
        public string Company { get; set; }
        public string ServiceCenter { get; set; }
        public int PeriodInDays { get; set; }
        public int ProductID { get; set; }
        public int JobStatusID { get; set; }
    }
}
