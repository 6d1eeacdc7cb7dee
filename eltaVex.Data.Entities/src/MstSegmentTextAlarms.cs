/*
 * Complaint text for one Company, SONo and SOSNo, stored with its alarm JSON. It has separate
 * boolean flags for red, yellow, green and gray alarms, a RecordStatus flag and a ManufCode.
 */
namespace eltaVex.Data.Entities
{
    public class MstSegmentTextAlarms
    {
        public string Company { get; set; }
        public string SONo { get; set; }
        public int SOSNo { get; set; }
        public string ComplaintText { get; set; }
        public string AlarmJson { get; set; }
        public bool IsRedAlarm { get; set; }
        public bool IsYellowAlarm { get; set; }
        public bool IsGreenAlarm { get; set; }
        public bool IsGrayAlarm { get; set; }
        public bool RecordStatus { get; set; }
        public string ManufCode { get; set; }
    }
}
