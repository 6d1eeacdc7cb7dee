/*
 * Logging settings for a tenant and application: the log path, whether logging is enabled, a root
 * service value and an event logger name.
 */
namespace eltaVex.Common.Entities
{
    public class LogSetting
    {
        public string TenantCode { get; set; }
        public string eServiceJobRootService { get; set; }
        public string ApplicationName { get; set; }
        public string LogPath { get; set; }
        public bool EnabledLogging { get; set; }
        public string Eventloger { get; set; }

    }
}
