/*
 * Archived form of an availability check; product, creation date and job status carry an Archived
 * prefix, and a separate JobStatusID sits beside them.
 */
using System;

namespace eltaVex.Data.Entities
{
    public class APIAvailibilityArchive
    {
        public int APIAvailibilityID { get; set; }
        public int ArchivedProductID { get; set; }
        public bool IsValidToken { get; set; }
        public bool IsServiceRunning { get; set; }
        public DateTime? ArchivedCreatedDate { get; set; }
        public int ArchivedJobStatusID { get; set; }
        public int JobStatusID { get; set; }
    }
}
