/*
 * Groups a list of alarm codes with their reason texts and a string-to-string map of named
 * entities.
 */
using System.Collections.Generic;

namespace eltaVex.Data.Entities
{
    public class AlarmCodeDetails
    {
        public List<AlarmCode> alarmCodes { get; set; }

        public List<string> alarmReasonTexts { get; set; }

        public Dictionary<string, string> namedEntities { get; set; }
    }
}
