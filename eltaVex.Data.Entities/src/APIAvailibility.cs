/*
 * Holds one availability check for a product: whether its token was valid and its service was
 * running, tied to a job status.
 */
using System;

namespace eltaVex.Data.Entities
{
    public class APIAvailibility
    {
        public int APIAvailibilityID { get; set; }
        public int ProductID { get; set; }
        public bool IsValidToken { get; set; }
        public bool IsServiceRunning { get; set; }
        public DateTime? CreatedDate { get; set; }
        public int JobStatusID { get; set; }
    }
}
