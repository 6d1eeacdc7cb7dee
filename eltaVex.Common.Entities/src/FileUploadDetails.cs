/*
 * Records one uploaded file tied to a transaction and, through QuestionId and AnswerId, to a
 * question and answer. It holds the file's name, staging path and type, a caption, the capture
 * location and time, an upload status flag, a thumbnail, signer details and audit fields.
 */
using System;
using System.Runtime.Serialization;

namespace eltaVex.Common.Entities
{
    [Serializable]
    [DataContract]
    public class FileUploadDetails
    {
        [DataMember]
        public int FileId { get; set; }
        [DataMember]
        public int TransactionId { get; set; }
        [DataMember]
        public string FileName { get; set; }
        [DataMember]
        public string FileStagingPath { get; set; }
        [DataMember]
        public string FileType { get; set; }
        [DataMember]
        public int QuestionId { get; set; }
        [DataMember]
        public int AnswerId { get; set; }
        [DataMember]
        public string Caption { get; set; }
        /// <summary>
        /// Latitude and Longitude are strings, so no numeric format or range is enforced here.
        /// </summary>
        [DataMember]
        public string Latitude { get; set; }
        [DataMember]
        public string Longitude { get; set; }
        [DataMember]
        public DateTime? CapturedDate { get; set; }
        [DataMember]
        public bool IDMUploadStatus { get; set; }
        [DataMember]
        public string ThumbnailUrl { get; set; }
        [DataMember]
        public string CreatedBy { get; set; }
        /// <summary>
        /// CreatedOn is a non-nullable DateTime and reads as DateTime.MinValue when unset, unlike
        /// the nullable CapturedDate and ModifiedOn.
        /// </summary>
        [DataMember]
        public DateTime CreatedOn { get; set; }
        [DataMember]
        public string ModifiedBy { get; set; }
        [DataMember]
        public DateTime? ModifiedOn { get; set; }
        [DataMember]
        public bool IsDelete { get; set; }     
        [DataMember]
        public string SignerName { get; set; }
        [DataMember]
        public string SignatureType { get; set; }
        [DataMember]
        public int eltaVexId { get; set; }
    }
}
