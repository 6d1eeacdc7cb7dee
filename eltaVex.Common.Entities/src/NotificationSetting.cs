/*
 * Stores a single configuration key and value for a notification type, vendor and application,
 * identified by NotificationMasterId.
 */
namespace eltaVex.Common.Entities
{
    /// <summary>
    /// DataContract to pass notification details
    /// </summary>
    public class NotificationSetting
    {
        public int NotificationMasterId { get; set; }

        public string NotificationType { get; set; }

        public string Vendor { get; set; }

        public string ApplicationName { get; set; }

        public string ConfigKey { get; set; }

        public string ConfigValue { get; set; }
    }
}
