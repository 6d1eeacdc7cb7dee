/*
 * Caches one TenantData per tenant code in a static dictionary and reaches it through a lazily
 * created shared instance. GetTenantData returns the cached entry on a hit. On a miss it runs a
 * stored procedure against the default configured database, maps the row into a TenantData and
 * stores it through AddTenantData. One lock object guards both the instance creation and the
 * dictionary, and AddTenantData takes that lock again inside GetTenantData, which works because C#
 * locks are reentrant for the same thread.
 */
using eltaVex.Common.Entities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace eltavex.Common.Data
{
    public sealed class TenantHelper
    {

        /// <summary>
        /// Shared by every caller: GetTenantData and AddTenantData use it under padlock.
        /// </summary>
        private static Dictionary<string, TenantData> tenantDictionary = new Dictionary<string, TenantData>();
        /// <summary>
        /// Created on the first read of Instance and never replaced after that.
        /// </summary>
        private static TenantHelper instance = null;
        /// <summary>
        /// Guards both the lazy creation of instance and every locked access to tenantDictionary.
        /// </summary>
        private static readonly object padlock = new object();

        public static TenantHelper Instance
        {
            get
            {
                // Every read takes the lock, not just the first, so two threads can never both see
                // null and create two instances.
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new TenantHelper();
                    }
                    return instance;
                }
            }
        }

        public bool IsTenantExist(string tenantCode)
        {
            // Takes no lock of its own, and a null tenantCode makes ContainsKey throw
            // ArgumentNullException.
            return tenantDictionary.ContainsKey(tenantCode);
        }

        public bool IsTenantNull()
        {
            // The dictionary is set at its declaration and nothing here assigns it again, so this
            // returns false.
            return tenantDictionary == null;
        }

        public TenantData GetTenantData(string tenantCode)
        {
            lock (padlock)
            {
                // Replaced in both branches; on a miss with no matching row, td becomes null, null
                // is returned and nothing is cached, so the next call queries the database again.
                TenantData td = new TenantData();
                if (!IsTenantNull() && IsTenantExist(tenantCode))
                {
                    td = tenantDictionary.GetValueOrDefault(tenantCode);
                }
                else
                {
                    var dbHelp = new DBHelper(tenantCode);
                    td = GetTenantDataFromDB(tenantCode);
                    if (td != null)
                    {
                        // Re-enters padlock on the same thread, so no deadlock occurs.
                        AddTenantData(td);
                    }
                }
                return td;
            }
        }

        public bool AddTenantData(TenantData tenantData)
        {
            lock (padlock)
            {
                bool isOperationCompelete = false;
                // An existing entry for the code is replaced, so the value returns true on both
                // paths unless Add throws, for example on a null TenantCode.
                if (tenantDictionary.ContainsKey(tenantData.TenantCode))
                {
                    tenantDictionary.Remove(tenantData.TenantCode);
                    tenantDictionary.Add(tenantData.TenantCode, tenantData);
                    isOperationCompelete = true;
                }
                else
                {
                    tenantDictionary.Add(tenantData.TenantCode, tenantData);
                    isOperationCompelete = true;
                }
                return isOperationCompelete;
            }
        }

        private TenantData GetTenantDataFromDB(string tenantCode)
        {
            try
            {
                TenantData td = null;
                //Get the Data from the Table
                string connectionString = DefaultConfig.GetConnectionString();
                var dbHelp = new DBHelper(connectionString);

                // Created with an empty suffix before the static DBPropertyLocal.GetTenantData
                // name is read on the next lines.
                var dbProp = new DBPropertyLocal(DefaultConfig.OwnerName, DefaultConfig.ProviderName, String.Empty);
                var paramCollection = new List<DbParameter>() {dbHelp.GetParameter(DBParameterLocal.TenantCode, tenantCode)};
                using (DbDataReader dr = dbHelp.GetDataReader(DBPropertyLocal.GetTenantData, paramCollection, CommandType.StoredProcedure, 30))
                {
                    if (dr != null)
                    {
                        if (dr.HasRows)
                        {
                            // With several rows, each pass overwrites td, so the last row wins.
                            while (dr.Read())
                            {
                                // A DBNull column becomes an empty string through ToString, and
                                // the "e360ConnString" column fills the e360 property.
                                td = new TenantData
                                {
                                    TenantCode = dr["TenantCode"].ToString(),
                                    TenantDesc = dr["TenantDesc"].ToString(),
                                    eServicePlusConnString = dr["eServicePlusConnString"].ToString(),
                                    ERPConnString = dr["ERPConnString"].ToString(),
                                    eSchedulerConnString = dr["eSchedulerConnString"].ToString(),
                                    eServiceTechConnString = dr["eServiceTechConnString"].ToString(),
                                    eServiceJobConnString = dr["eServiceJobConnString"].ToString(),
                                    HangFireConnString = dr["HangFireConnString"].ToString(),
                                    XappsAuditConnString = dr["XappsAuditConnString"].ToString(),
                                    eFormsConnString = dr["eFormsConnString"].ToString(),
                                    eInspectionConnString = dr["eInspectionConnString"].ToString(),
                                    eInspectionPlusConnString = dr["eInspectionPlusConnString"].ToString(),
                                    ExtendDbOwner = dr["ExtendDbOwner"].ToString(),
                                    ExtendDbProvider = dr["ExtendDbProvider"].ToString(),
                                    LocalDbOwner = dr["LocalDbOwner"].ToString(),
                                    LocalDbProvider = dr["LocalDbProvider"].ToString(),
                                    eInspectionPlusAnalyserConnString = dr["eInspectionPlusAnalyserConnString"].ToString(),
                                    XIConnString = dr["XIConnString"].ToString(),
                                    IDMDbOwner = dr["IDMDbOwner"].ToString(),
                                    e360 = dr["e360ConnString"].ToString(),
                                    eWarehouseConnString = dr["eWarehouseConnString"].ToString()
                                };
                            }
                        }
                    }
                }
                // Null when the reader is null or has no rows.
                return td;
            }
            catch (Exception)
            {
                // A bare throw rethrows with the stack trace intact; the exception reaches the
                // caller of GetTenantData after its lock is released.
                throw;
            }
        }
    }
}
