/*
 * Holds one configuration entry as a string key paired with its string value.
 */
using System.Data.SqlClient;

namespace eltaVex.eInspectionPlus.BusinessLogic
{
    public class AppConfig
    {
        public string ConfigKey { get; set; }

        public string ConfigValue { get; set; }
    }
}
