/*
 * Exposes logging settings through static members, backed by an options object that the
 * constructor stores in a shared static field, so an instance must be constructed before any
 * static member is read.
 */
using eltaVex.Common.Entities;

namespace eltavex.Common.Data
{
    
    using Microsoft.Extensions.Options;
    public class LogConfig
    {
        protected static IOptions<LogSetting> logSetting;
        public LogConfig(IOptions<LogSetting> setting)
        {
            // Each construction overwrites the shared field, so the last instance created decides
            // what every static member returns.
            logSetting = setting;
        }

        public static string LogPath
        {
            get
            {
                return logSetting.Value.LogPath;
            }
        }

        public static string Eventloger
        {
            get
            {
                return logSetting.Value.Eventloger;
            }
           
        }

        public static bool EnabledLogging
        {
            get
            {
                return System.Convert.ToBoolean(logSetting.Value.EnabledLogging);
            }
           
        }

        public static string GetLogPath()
        {
            return logSetting.Value.LogPath;
        }
    }



}
