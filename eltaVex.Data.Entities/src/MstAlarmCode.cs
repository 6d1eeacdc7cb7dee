/*
 * Master alarm code row: the code, a numeric color, a description and an operator action, plus a
 * ManufCode and an IsBracket flag.
 */
namespace eltaVex.Data.Entities
{
    public class MstAlarmCode
    {
        public string AlarmCode { get; set; }
        public int AlarmColor { get; set; }
        public string AlarmDescription { get; set; }
        public string OperatorAction { get; set; }
        public string ManufCode { get; set; }
        public bool IsBracket { get; set; }
    }
}
