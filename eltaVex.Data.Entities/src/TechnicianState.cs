/*
 * Snapshot of a technician's work on a job: the start time, company and service center, an auto
 * clock-out status string and an optional clock-out time, tagged with product and job status IDs.
 */
using System;

namespace eltaVex.Data.Entities
{
    public class TechnicianState
    {
        public int TechnicianStateID { get; set; }
        public DateTime? CreatedDate { get; set; }
        public int JobID { get; set; }
        public string Technician { get; set; }
        public DateTime StartedTime { get; set; }
        public int ProductID { get; set; }
        public string Company { get; set; }
        public string ServiceCenter { get; set; }
        public string AutoClockOutStatus { get; set; }
        public DateTime? ClockOutTime { get; set; }
        public int JobStatusID { get; set; }
    }
}
