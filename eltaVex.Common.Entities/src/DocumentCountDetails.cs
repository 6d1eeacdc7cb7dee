/*
 * Carries counts of documents, videos, images and other items for one job, company and service
 * center over a period in days, with product, status, customer, environment and job identifiers.
 */
namespace eltaVex.Common.Entities
{
    using System;
    using System.Runtime.Serialization;

    public class DocumentCountDetails
    {
        [DataMember]
        public int DocumentCountID { get; set; }
        /// <summary>
        /// Nullable, so a row may lack a creation date; every int member defaults to 0 when unset.
        /// </summary>
        [DataMember]
        public DateTime? CreatedDate { get; set; }
        [DataMember]
        public int JobID { get; set; }
        [DataMember]
        public int TransactionID { get; set; }
        [DataMember]
        public int DocValue { get; set; }
        [DataMember]
        public int VideoValue { get; set; }
        [DataMember]
        public int ImageValue { get; set; }
        [DataMember]
        public int OtherValue { get; set; }
        [DataMember]
        public string Company { get; set; }
        [DataMember]
        public string ServiceCenter { get; set; }
        /// <summary>
        /// A plain day count; nothing in the type ties it to CreatedDate or checks that it is
        /// positive.
        /// </summary>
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
