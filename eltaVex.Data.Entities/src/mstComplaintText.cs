/*
 * Complaint text and alarm JSON for one Company, Sono and Sosno. Unlike MstSegmentTextAlarms, the
 * red, yellow and green alarm flags here are integers and there is no gray flag.
 */
using System;

namespace eltaVex.Data.Entities
{
    public class mstComplaintText
    {
        public string Company { get; set; }
        public string Sono { get; set; }
        public int Sosno { get; set; }
        public string ComplaintText { get; set; }
        public string AlarmJson { get; set; }
        public int IsRedAlarm { get; set; }
        public int IsYellowAlarm { get; set; }
        public int IsGreenAlarm { get; set; }
        public DateTime LastModifiedDate { get; set; }
    }
}
