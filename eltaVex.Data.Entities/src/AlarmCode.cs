/*
 * Alarm code entry with a description, a numeric color and an operator action, all under lowercase
 * property names.
 */
namespace eltaVex.Data.Entities
{
    public class AlarmCode
    {
        public string code { get; set; }

        public string description { get; set; }

        public int color { get; set; }

        public string operatorAction { get; set; }
    }
}
