/*
 * Maps a job to a product with a run frequency in minutes, a dashboard visibility flag, an
 * isWorking flag and optional created and modified audit stamps.
 */
using System;

namespace eltaVex.Data.Entities
{
    public class mstJobProductMapping
    {
        public int JobProductMapID { get; set; }
        public string Name { get; set; }
        public int JobID { get; set; }
        public int ProductID { get; set; }
        public int FrequencyInMin { get; set; }
        public bool ShowOnDashBoard { get; set; }
        public bool isWorking { get; set; }
        public DateTime? CreatedDate { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public string ModifiedBy { get; set; }
    }
}
