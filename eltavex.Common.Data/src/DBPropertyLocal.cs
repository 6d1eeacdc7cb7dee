/*
 * Builds owner-qualified stored procedure names whose form depends on the provider name. The
 * constructor writes owner, provider and suffix into static properties, so all instances share
 * them and the most recent construction wins. The static getters read that state, so an instance
 * must be built before any getter is used, or the provider check fails on null.
 */
using System;
using eltaVex.Common.Entities;

namespace eltavex.Common.Data
{
    public class DBPropertyLocal
    {
        private static string dBOwner { get; set; }

        private static string dBProvider { get; set; }

        private static string sPSuffix { get; set; }

        public DBPropertyLocal(string owner, string provider, string suffix)
        {
            dBOwner = owner;
            dBProvider = provider;
            sPSuffix = suffix;
        }

        public static string GetTenantData
        {
            get
            {
                // The match is exact and case-sensitive. For DB2 the whole text is upper-cased,
                // brackets and owner included, so owner "dbo" gives
                // "[DBO].[ESERVICEJOB_GETTENANTDATA]". Any other provider gets the SqlClient form.
                if (dBProvider.Equals("System.Data.SqlClient"))
                    return "[" + dBOwner + "].[eServiceJob_GetTenantData]";
                else if (dBProvider.Equals("IBM.Data.DB2"))
                    return ("[" + dBOwner + "].[eServiceJob_GetTenantData]").ToUpper();
                else
                    return "[" + dBOwner + "].[eServiceJob_GetTenantData]";
            }
        }

        public static string GetData
        {
            get
            {
                // Uses the same provider rule as GetTenantData.
                if (dBProvider.Equals("System.Data.SqlClient"))
                    return "[" + dBOwner + "].[GetData]";
                else if (dBProvider.Equals("IBM.Data.DB2"))
                    return ("[" + dBOwner + "].[GetData]").ToUpper();
                else
                    return "[" + dBOwner + "].[GetData]";
            }
        }

        public static string GetAppConfig
        {
            get
            {
                // Uses the same provider rule as GetTenantData.
                if (dBProvider.Equals("System.Data.SqlClient"))
                    return "[" + dBOwner + "].[eJobs_GetAppConfig]";
                else if (dBProvider.Equals("IBM.Data.DB2"))
                    return ("[" + dBOwner + "].[eJobs_GetAppConfig]").ToUpper();
                else
                    return "[" + dBOwner + "].[eJobs_GetAppConfig]";
            }
        }
    }
}
