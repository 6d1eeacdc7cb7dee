/*
 * Tracks one file through upload. It holds the file's name, path and attribute text and its upload
 * and acknowledgement state with their times. It also records an attempt count and the tenant,
 * user, job, company and source it belongs to.
 */
namespace eltaVex.Common.Entities
{
    using System;

    public class DocumentDetails
    {
        public int DocumentID { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public string FileAttributeObj { get; set; }
        public bool IsUploaded { get; set; }
        public string TransactionNo { get; set; }
        /// <summary>
        /// Non-nullable, so it reads DateTime.MinValue if never set, unlike the nullable start,
        /// acknowledgement and upload times below.
        /// </summary>
        public DateTime CreatedDate { get; set; }
        public string ApplicationName { get; set; }
        public string Status { get; set; }
        public string Message { get; set; }
        public string TenantCode { get; set; }
        public string OtherId { get; set; }
        public string UserName { get; set; }
        public string UserId { get; set; }
        public DateTime? StartDatetime { get; set; }
        public bool SentAck { get; set; }
        public DateTime? AckDatetime { get; set; }
        /// <summary>
        /// Starts at 0; the type never changes it by itself.
        /// </summary>
        public int Attempt { get; set; }
        public string PId { get; set; }
        public string JobId { get; set; }
        public string Company { get; set; }
        public DateTime? UploadDatetime { get; set; }
        public string DocSource { get; set; }
    }
}
