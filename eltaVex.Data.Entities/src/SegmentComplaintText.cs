/*
 * Holds two shapes for per-segment complaint data. SegmentComplaintTextList wraps
 * SegmentComplaintText items, and SegmentComplaintTextListResponse wraps Segment items. The first
 * shape keeps text, alarm codes and named entities as dictionaries. Segment instead uses typed
 * classes, where AlarmCodes holds only a complaint list and the reason text and entity classes
 * have no members.
 */
using System.Collections.Generic;

namespace eltaVex.Data.Entities
{
    public class SegmentComplaintText
    {
        public string company { get; set; }

        public string order { get; set; }

        public int segment { get; set; }

        public Dictionary<string,string> text { get; set; }

        /// <summary>
        /// Each alarm code key maps to a list of strings. In Segment, by contrast, alarm codes keep
        /// only a complaint list.
        /// </summary>
        public Dictionary<string, List<string>> alarm_codes { get; set; }

        public List<string> alarm_reason_texts { get; set; }

        public Dictionary<string, List<string>> named_entities{ get; set; }

        public string manuf_code { get; set; }
    }

    public class SegmentComplaintTextList
    {
        public List<SegmentComplaintText> segments { get; set; }
    }

    public class SegmentComplaintTextListResponse
    {
        public List<Segment> segments { get; set; }
    }


    public class AlarmCodes
    {
       public List<string> complaint { get; set; }
    }

    /// <summary>
    /// Has no members, so Segment's alarm_reason_texts and named_entities can hold no content
    /// through these types.
    /// </summary>
    public class AlarmReasonTexts
    {

    }

    public class NamedEntities
    {

    }

    public class Text
    {
        public string complaint { get; set; }
    }

    public class Segment
    {
        public AlarmCodes alarm_codes { get; set; }
        public AlarmReasonTexts alarm_reason_texts { get; set; }
        public string company { get; set; }
        public NamedEntities named_entities { get; set; }
        public string order { get; set; }
        public int segment { get; set; }
        public Dictionary<string,string> text { get; set; }
        public string manuf_code { get; set; }
    }
}
