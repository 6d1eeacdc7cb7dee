/*
 * Summary of one file cleanup run on a drive. Drive space and file size totals are held as strings
 * and file counts as integers, together with a deleted flag and product and job status IDs.
 * Priorday and Startday are plain integers, and this record sets no unit or range for them.
 */
using System;

namespace eltaVex.Data.Entities
{
    public class FileDeletion
    {
        public int FileDeletionID { get; set; }
        public DateTime? CreatedDate { get; set; }
        public bool IsDeleted { get; set; }
        public string Drive { get; set; }
        public string AvailableSpaceOnDrive { get; set; }
        public string TotalSpaceOnDrive { get; set; }
        public int TotalFiles { get; set; }
        public int TotalDeletedFiles { get; set; }
        public string TotalFilesSize { get; set; }
        public string TotalDeletedFilesSize { get; set; }
        public int ProductID { get; set; }
        public int JobStatusID { get; set; }
        public int Priorday { get; set; }
        public int Startday { get; set; }

    }
}
