using Microsoft.Extensions.Options;
using eltaVex.Common.Entities;
 
namespace eltavex.Common.Data
{
    /// <summary>
    /// class to retrieve connectionstring, db provider name and database owner
    /// </summary>
    public class DefaultConfig
    {
        #region Private Constants

        /// <summary>
        /// This key is never read by the members below; the connection string comes from
        /// DefaultSetting.DefaultConnectionString instead.
        /// </summary>
        private const string DEFAULT_CONNECTION_KEY = "defaultConnection";
        #endregion

        #region Properties

        /// <summary>
        /// Static, so one instance's settings serve every caller, and each newly constructed
        /// DefaultConfig replaces them for all callers.
        /// </summary>
        protected static IOptions<DefaultSetting> defaultSetting;
        /// <summary>
        /// Gets property DefaultConnection
        /// </summary>
        public static string DefaultConnection
        {
            get
            {
                return defaultSetting.Value.DefaultConnectionString;
            }
        }

        /// <summary>
        /// gets property ProviderName
        /// </summary>
        public static string ProviderName
        {
            get
            {
                return defaultSetting.Value.DBProvider;
            }
        }

        /// <summary>
        /// gets property OwnerName
        /// </summary>
        public static string OwnerName
        {
            get
            {
                return defaultSetting.Value.DBOwner;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// At least one instance must be constructed before any static member is read; until then
        /// defaultSetting is null and every getter throws NullReferenceException.
        /// </summary>
        public DefaultConfig(IOptions<DefaultSetting> setting)
        {
             defaultSetting = setting;
        }
        /// <summary>
        /// Gets default connection string
        /// </summary>
        /// <returns>Connect string</returns>
        public static string GetConnectionString()
        {
            return defaultSetting.Value.DefaultConnectionString;
        }

        /// <summary>
        /// Gets provider name from configuration
        /// </summary>
        /// <returns>Provider name</returns>
        public static string GetProviderName()
        {
            return defaultSetting.Value.DBProvider;
        }

        /// <summary>
        /// Gets database owner name
        /// </summary>
        /// <returns>database owner name</returns>
        public static string GetOwnerName()
        {
            return defaultSetting.Value.DBOwner;
        }

        /// <summary>
        /// TenantCode has a method but no matching property.
        /// </summary>
        public static string GetTenantCode()
        {
            return defaultSetting.Value.TenantCode;
        }

        #endregion
    }
}
