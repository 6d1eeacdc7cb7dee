/*
 * Runs a configurable set of connectivity checks for one product and returns a list with one
 * ConnectionStatus per check, followed by one entry for the whole run. TestConnection normalizes
 * the product name and loads that product's configuration rows from the database. It then points
 * the static LogHandler at a per-product log folder, reads the comma-separated
 * TestConnectionConfiguration value and sends each key to a check method in the order listed.
 * Every check reads its settings through getValuebyKey, times itself, and catches its own errors
 * as a "fail" entry, so one broken dependency does not stop the checks after it.
 */
using eltaVex.Data.Entities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Net;
using System.Threading.Tasks;


namespace eltaVex.Helper.BusinessLogic
{
    /// <summary>
    /// Keeps no per-call state in fields apart from logFileName. The configuration list built by
    /// getApplicationConfiguration is passed explicitly to every check, while logging goes through
    /// the static LogHandler settings that TestConnection assigns.
    /// </summary>
    public class ConnectionMaster
    {
        /// <summary>
        /// Returns the per-check entries in the order they ran, followed by an overall entry. Setup
        /// errors become a single "fail" overall entry instead of propagating, so callers always
        /// get a list back and never an exception from this method.
        /// </summary>
        public async  Task<List<ConnectionStatus>> TestConnection(string product)
        {
            // Entries are appended in dispatch order. The overall entry is always added last, on
            // both the success and the failure path.
            List<ConnectionStatus> connectionStatuses = new List<ConnectionStatus>();
            // The overall entry, timed from before validation to after the last check, so its
            // Duration includes every check's time.
            ConnectionStatus connection = new ConnectionStatus();
           List<eltaVex.Common.Entities.ApplicationConfiguration> appConfigs = new List<eltaVex.Common.Entities.ApplicationConfiguration>();
            try
            {
                // Runs inside the try, so a failure to resolve the tenant code is reported through
                // the catch below like any other setup error.
                string tenant_code = eltavex.Common.Data.DefaultConfig.GetTenantCode();
                connection.Description = "API execution time (measured inside the API)";
                connection.StartTime = DateTime.UtcNow;
                // Null or empty names are rejected here. A whitespace-only name passes this test
                // but fails the product whitelist below after Trim, so it also ends in a thrown
                // exception.
                if (string.IsNullOrEmpty(product))
                {
                    throw new Exception("Product name not provided to the method.");
                }
                //Configure Product where you want to use this feature
                if (product.Trim().ToLower() == "eservicetech" 
                    || product.Trim().ToLower() == "eserviceplus" 
                    || product.Trim().ToLower() == "einspectionplus" 
                    || product.Trim().ToLower() == "e360" || product.Trim().ToLower() == "ewarehouse")
                {
                    // Only the trimmed, lower-cased product name is passed to the checks and used
                    // in the log path, so checkLocal's exact comparison matches it.
                    product = product.Trim().ToLower();
                    // This tenant data and EltaVex-typed helper are used only to load
                    // configuration. Each database check builds its own DBHelper for its own
                    // database type from the same tenantData.
                    eltavex.Common.Data.TenantHelper tenantHelper = new eltavex.Common.Data.TenantHelper();
                    eltaVex.Common.Entities.TenantData tenantData = tenantHelper.GetTenantData(tenant_code);
                    eltavex.Common.Data.DBHelper dbHelper = new eltavex.Common.Data.DBHelper(tenantData, eltavex.Common.Data.DBHelper.DatabaseType.EltaVex);
                    // When the query returns no rows the list comes back null. getValuebyKey then
                    // swallows the resulting error and returns its defaults, so connectionType
                    // ends up "" and the run throws the "No configuration is set" exception.
                    appConfigs = getApplicationConfiguration(product.Trim().ToLower(), appConfigs, dbHelper);
                    // LogHandler's settings are static and shared with every check. They must be
                    // assigned before the first WriteLogs call, which is why all checks run only
                    // after this block. Only rows in the "testconnectionlog" group are considered
                    // for these keys.
                    LogHandler.EventLogger = getValuebyKey("", appConfigs, "eventlogger", "testconnectionlog");
                    // The default "false" turns logging off when the key is absent. A configured
                    // value that is not a valid boolean makes Convert.ToBoolean throw
                    // FormatException, which ends the run in the catch.
                    LogHandler.enablelogging = Convert.ToBoolean(getValuebyKey("false", appConfigs, "enablelogging", "testconnectionlog"));
                    // No separator is inserted before the product name, so the configured folder
                    // must end with one. A logfolder of "C:\Logs\" with product "e360" gives
                    // "C:\Logs\e360\".
                    LogHandler.LogPath = getValuebyKey("", appConfigs, "logfolder", "testconnectionlog") + product + "\\";
                    LogHandler.filename = logFileName;
                    LogHandler.WriteLogs("Main method call started at " + connection.StartTime.ToString());
                    // An empty group type makes getValuebyKey take the first row with this key
                    // from any group.
                    string connectionType = getValuebyKey("", appConfigs, "TestConnectionConfiguration", "");

                    if (connectionType != "")
                    {
                        // For the value "CheckERP, checkLocal ,CHECKIDM", each piece is trimmed
                        // and upper-cased, so the ERP, local and IDM checks run in that order.
                        // Unknown keys hit the default case and add no entry. A repeated key runs
                        // its check again and adds a second entry.
                        string[] connectionTypeArr = connectionType.Split(",");
                        for (int i = 0; i < connectionTypeArr.Length; i++)
                        {
                            string configKey = connectionTypeArr[i];
                            switch (configKey.ToUpper().Trim())
                            {
                                case "CHECKERP":
                                    // Each check catches its own exceptions and returns a
                                    // populated entry, so a failing check still adds an entry and
                                    // the loop continues.
                                    connectionStatuses.Add(checkERP(product, appConfigs, tenantData));
                                    break;
                                case "CHECKLOCAL":
                                    connectionStatuses.Add(checkLocal(product, appConfigs, tenantData));
                                    break;
                                case "CHECKIDMDB":
                                    connectionStatuses.Add(checkIDMDB(appConfigs, tenantData));
                                    break;
                                case "CHECKIDM":
                                    connectionStatuses.Add(checkIDM(appConfigs));
                                    break;
                                case "CHECKBDE":
                                    // The BDE check is the only awaited one, and it is awaited
                                    // before the loop moves on. The checks therefore run one after
                                    // another, never concurrently.
                                    connectionStatuses.Add(await checkBDE(product, appConfigs));
                                    break;
                                case "CHECKINTURL":
                                    connectionStatuses.Add(checkIntegrator(product, appConfigs));
                                    break;
                                case "CHECKC4WS":
                                    connectionStatuses.Add(checkC4ws(appConfigs));
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    else 
                    {
                        throw new Exception("No configuration is set for product : " + product);
                    }

                    tenantHelper = null;
                    tenantData = null;
                    dbHelper = null;
                    connectionType = null;
                }
                else
                {
                    throw new Exception("Product name not configured for this method");
                }

                // Reached only when setup and dispatch finished without an exception. "Success"
                // here describes the run itself; individual checks may still carry "fail" in their
                // own entries.
                connection.Status = "Success";
                connection.EndTime = DateTime.UtcNow;
                LogHandler.WriteLogs("Main method call ended at " + connection.EndTime.ToString());
                tenant_code = null;
            }
            catch (Exception ex)
            {
                connection.Status = "fail";
                connection.EndTime = DateTime.UtcNow;
                connection.GenericMessage = "eltaVex API failed to execute test cases, Kindly verify eltaVex Configuration.";
                // SQL errors report the server error Number, while all other exceptions report
                // HResult. Both are formatted as "Error Code = N : message".
                if (ex is SqlException)
                {
                    connection.ResponseMessage = "Error Code = " + ((SqlException)ex).Number + " : " + ex.Message;
                }
                else
                {
                    connection.ResponseMessage = "Error Code = " + ex.HResult + " : " + ex.Message;
                }
                LogHandler.WriteLogs("Exception/Error : " + ex.Message + " \n " + ex.StackTrace);
                LogHandler.WriteLogs("Main method call ended at " + connection.EndTime.ToString());
                // Entries already added by checks before the failure stay in the list. Duration is
                // left unset on this path because it returns before the timing code.
                connectionStatuses.Add(connection);
                return connectionStatuses;
            }
            // Elapsed milliseconds are turned into seconds as text. For example, 1500 ms becomes
            // 1.5 and is stored as "1.5 sec". This timing runs only on the success path.
            TimeSpan ts = connection.EndTime - connection.StartTime;
            connection.Duration = ((float)ts.TotalMilliseconds / 1000f).ToString() + " sec";
            connectionStatuses.Add(connection);
            return connectionStatuses;
        }

        /// <summary>
        /// Executes the configured ERPProcedure on the ERP database with the Company value and the
        /// lower-cased product as parameters. The returned data set is not inspected, so success
        /// means only that the call completed without throwing.
        /// </summary>
        private ConnectionStatus checkERP(string product, List<eltaVex.Common.Entities.ApplicationConfiguration> appConfigs, eltaVex.Common.Entities.TenantData td)
        {
            ConnectionStatus connection = new ConnectionStatus();
            try
            {

                connection.StartTime = DateTime.UtcNow;
                LogHandler.WriteLogs("ERP test call started at " + connection.StartTime.ToString());
                connection.Description = "ERP database";
                // Both keys default to "", so a missing Company is sent as an empty parameter
                // value rather than being rejected here.
                string company = getValuebyKey("", appConfigs, "Company", "");
                string StoreProcedureERP = getValuebyKey("", appConfigs, "ERPProcedure", "");
                eltavex.Common.Data.DBHelper dbHelper = new eltavex.Common.Data.DBHelper(td, eltavex.Common.Data.DBHelper.DatabaseType.ERP);
                List<System.Data.Common.DbParameter> sqlParams = new List<System.Data.Common.DbParameter> { dbHelper.GetParameter(eltavex.Common.Data.DBParameterLocal.Company, company),
                                                                                                             dbHelper.GetParameter(eltavex.Common.Data.DBParameterLocal.Product, product.ToLower())
                                                    };
                var erpTestResult = dbHelper.GetDataSet(StoreProcedureERP, sqlParams, CommandType.StoredProcedure);
                connection.EndTime = DateTime.UtcNow;
                connection.Status = "Success";
                LogHandler.WriteLogs("ERP test call ended at " + connection.EndTime.ToString());
            }
            catch (SqlException ex)
            {
                connection.EndTime = DateTime.UtcNow;
                connection.Status = "fail";
                // SqlException numbers 18456, 4060 and 2812 each pick a specific hint for
                // GenericMessage, and any other number falls to the generic URL/port/network hint.
                // ResponseMessage always carries the raw number and text.
                if (ex.Number == 18456)
                {
                    connection.GenericMessage = "Failed to connect ERP Database, Kindly verify the credentials.";
                }
                else if (ex.Number == 4060)
                {
                    connection.GenericMessage = "Failed to connect ERP Database, Kindly ensure database is accessible.";
                }
                else if (ex.Number == 2812)
                {
                    connection.GenericMessage = "Failed to execute stored procedure 'eJobs_TestConnection', Kindly verify stored procedure is present in ERP database.";
                }
                else
                {
                    connection.GenericMessage = "Failed to connect ERP Database, Kindly verify the URL/Port Number/Database Name/Network Connection/VPN";
                }
                connection.ResponseMessage = "Error Code = " + ex.Number + " : " + ex.Message;
                LogHandler.WriteLogs("Exception/Error : " + ex.ErrorCode + " : " + ex.Message + " \n " + ex.StackTrace);
                LogHandler.WriteLogs("ERP test call ended at " + connection.EndTime.ToString());
            }
            catch (Exception ex)
            {
                // Catches non-SQL failures, such as errors while building the helper or
                // parameters, and reports them with a hint to contact the product team.
                connection.EndTime = DateTime.UtcNow;
                connection.Status = "fail";
                connection.ResponseMessage = ex.Message;
                connection.GenericMessage = "Failed to execute ERP Database check, Kindly report the issue to Product team.";
                LogHandler.WriteLogs("Exception/Error : " + ex.Message + " \n " + ex.StackTrace);
                LogHandler.WriteLogs("ERP test call ended at " + connection.EndTime.ToString());
            }
            // Runs after either the success path or a catch, so every returned entry has a
            // Duration.
            TimeSpan ts = connection.EndTime - connection.StartTime;
            connection.Duration = ((float)ts.TotalMilliseconds / 1000f).ToString() + " sec";
            return connection;
        }

        /// <summary>
        /// Runs the configured LocalProcedure without parameters against the product's own
        /// database. The database type is chosen by product name.
        /// </summary>
        private ConnectionStatus checkLocal(string product, List<eltaVex.Common.Entities.ApplicationConfiguration> appConfigs, eltaVex.Common.Entities.TenantData td)
        {
            ConnectionStatus connection = new ConnectionStatus();
            try
            {
                connection.StartTime = DateTime.UtcNow;
                LogHandler.WriteLogs("Local DB test call started at " + connection.StartTime.ToString());
                connection.Description = product + " Database";
                string StoreProcedureLocal = getValuebyKey("", appConfigs, "LocalProcedure", "");
                eltavex.Common.Data.DBHelper dbHelper = null;
                // These five exact, lower-case names match the TestConnection whitelist one to
                // one, so every product that reaches this method selects a database type.
                if (product == "eservicetech")
                {
                    dbHelper = new eltavex.Common.Data.DBHelper(td, eltavex.Common.Data.DBHelper.DatabaseType.AppCloud_ST);
                }
                else if (product == "einspectionplus")
                {
                    dbHelper = new eltavex.Common.Data.DBHelper(td, eltavex.Common.Data.DBHelper.DatabaseType.CXPLINK);
                }
                else if (product == "eserviceplus")
                {
                    dbHelper = new eltavex.Common.Data.DBHelper(td, eltavex.Common.Data.DBHelper.DatabaseType.EJOBS);
                }
                else if (product == "e360")
                {
                    dbHelper = new eltavex.Common.Data.DBHelper(td, eltavex.Common.Data.DBHelper.DatabaseType.AppCloud_OPERON360);
                }
                else if (product == "ewarehouse")
                {
                    dbHelper = new eltavex.Common.Data.DBHelper(td, eltavex.Common.Data.DBHelper.DatabaseType.AppCloud_EWarehouse);
                }
                // Passes null as the parameter list because the local procedure is called without
                // arguments. The result is discarded; only the absence of an exception counts.
                var localTestResult = dbHelper.GetDataSet(StoreProcedureLocal, null, CommandType.StoredProcedure);
                connection.EndTime = DateTime.UtcNow;
                connection.Status = "Success";
                LogHandler.WriteLogs("Local DB test call ended at " + connection.EndTime.ToString());
            }
            catch (SqlException ex)
            {
                connection.EndTime = DateTime.UtcNow;
                connection.Status = "fail";
                connection.ResponseMessage = "Error Code = " + ex.Number + " : " + ex.Message;
                // Uses the same number-to-hint mapping as the ERP check, but puts the product name
                // into each message so the entry identifies which database failed.
                if (ex.Number == 18456)
                {
                    connection.GenericMessage = "Failed to connect " + product + " Database, Kindly verify the credentials.";
                }
                else if (ex.Number == 4060)
                {
                    connection.GenericMessage = "Failed to connect " + product + " Database, Kindly ensure database is accessible.";
                }
                else if (ex.Number == 2812)
                {
                    connection.GenericMessage = "Failed to execute stored procedure 'eJobs_TestConnection', Kindly verify stored procedure is present in " + product + " database.";
                }
                else
                {
                    connection.GenericMessage = "Failed to connect " + product + " Database, Kindly verify the URL/Port Number/Database Name/Network Connection/VPN";
                }
                LogHandler.WriteLogs("Exception/Error : " + ex.ErrorCode + " : " + ex.Message + " \n " + ex.StackTrace);
                LogHandler.WriteLogs("Local DB test call ended at " + connection.EndTime.ToString());
            }
            catch (Exception ex)
            {
                connection.EndTime = DateTime.UtcNow;
                connection.Status = "fail";
                connection.ResponseMessage = ex.Message;
                // Non-SQL failures, including any error raised while creating the helper, are
                // reported with a hint to contact the product team.
                connection.GenericMessage = "Failed to execute Local Database check, Kindly report the issue to Product team.";
                LogHandler.WriteLogs("Exception/Error : " + ex.Message + " \n " + ex.StackTrace);
                LogHandler.WriteLogs("Local DB test call ended at " + connection.EndTime.ToString());
            }
            TimeSpan ts = connection.EndTime - connection.StartTime;
            connection.Duration = ((float)ts.TotalMilliseconds / 1000f).ToString() + " sec";
            return connection;
        }

        /// <summary>
        /// Calls the configured IDMProcedure on the IDM database with six parameters taken from
        /// configuration. Success means only that the call completed without throwing.
        /// </summary>
        private ConnectionStatus checkIDMDB(List<eltaVex.Common.Entities.ApplicationConfiguration> appConfigs, eltaVex.Common.Entities.TenantData td)
        {
            ConnectionStatus connection = new ConnectionStatus();
            try
            {
                connection.StartTime = DateTime.UtcNow;
                LogHandler.WriteLogs("IDM DB test call started at " + connection.StartTime.ToString());
                connection.Description = "IDM Database";
                string company = getValuebyKey("", appConfigs, "Company", "");
                string entityType = getValuebyKey("", appConfigs, "EntityType", "");
                // Each of the MDS_id keys defaults to "" when absent or empty, so missing values
                // are sent as empty parameters rather than failing.
                string MDS_id1 = getValuebyKey("", appConfigs, "MDS_id1", "");
                string idmStoreProcedure = getValuebyKey("", appConfigs, "IDMProcedure", "");

                string MDS_id2 = getValuebyKey("", appConfigs, "MDS_id2", "");

                string MDS_id11 = getValuebyKey("", appConfigs, "MDS_id11", "");

                string MDS_id17 = getValuebyKey("", appConfigs, "MDS_id17", "");

                eltavex.Common.Data.DBHelper dbHelper = new eltavex.Common.Data.DBHelper(td, eltavex.Common.Data.DBHelper.DatabaseType.IDM);
                List<System.Data.Common.DbParameter> sqlParams = new List<System.Data.Common.DbParameter> { dbHelper.GetParameter(eltavex.Common.Data.DBParameterLocal.Company, company),
                                                                                                             dbHelper.GetParameter(eltavex.Common.Data.DBParameterLocal.EntityType, entityType),
                                                                                                             dbHelper.GetParameter(eltavex.Common.Data.DBParameterLocal.MDS_id1, MDS_id1),
                                                                                                             dbHelper.GetParameter(eltavex.Common.Data.DBParameterLocal.MDS_id2, MDS_id2),
                                                                                                             dbHelper.GetParameter(eltavex.Common.Data.DBParameterLocal.MDS_id11, MDS_id11),
                                                                                                             dbHelper.GetParameter(eltavex.Common.Data.DBParameterLocal.MDS_id17, MDS_id17)
                                                    };
                // The procedure name is qualified with the tenant's owner, so owner "dbo" and
                // procedure "X" are called as "dbo.X".
                var idmTestResult = dbHelper.GetDataSet(td.IDMDbOwner + "." + idmStoreProcedure, sqlParams, CommandType.StoredProcedure);
                connection.EndTime = DateTime.UtcNow;
                connection.Status = "Success";
                LogHandler.WriteLogs("IDM DB test call ended at " + connection.EndTime.ToString());
            }
            catch (SqlException ex)
            {
                connection.EndTime = DateTime.UtcNow;
                connection.Status = "fail";
                connection.ResponseMessage = "Error Code = " + ex.Number + " : " + ex.Message;
                // Maps the SqlException number to an IDM-specific hint in the same way as the ERP
                // check; unlisted numbers get the generic connectivity hint.
                if (ex.Number == 18456)
                {
                    connection.GenericMessage = "Failed to connect IDM Database, Kindly verify the credentials.";
                }
                else if (ex.Number == 4060)
                {
                    connection.GenericMessage = "Failed to connect IDM Database, Kindly ensure database is accessible.";
                }
                else if (ex.Number == 2812)
                {
                    connection.GenericMessage = "Failed to execute stored procedure 'eltaVex_GetDocumentCount', Kindly verify stored procedure is present in IDM database.";
                }
                else
                {
                    connection.GenericMessage = "Failed to connect IDM Database, Kindly verify the URL/Port Number/Database Name/Network Connection/VPN";
                }
                LogHandler.WriteLogs("Exception/Error : " + ex.ErrorCode + " : " + ex.Message + " \n " + ex.StackTrace);
                LogHandler.WriteLogs("IDM DB test call ended at " + connection.EndTime.ToString());
            }
            catch (Exception ex)
            {
                connection.EndTime = DateTime.UtcNow;
                connection.Status = "fail";
                connection.ResponseMessage = ex.Message;
                connection.GenericMessage = "Failed to execute IDM Database check, Kindly report the issue to Product team.";
                LogHandler.WriteLogs("Exception/Error : " + ex.Message + " \n " + ex.StackTrace);
                LogHandler.WriteLogs("IDM DB test call ended at " + connection.EndTime.ToString());
            }
            TimeSpan ts = connection.EndTime - connection.StartTime;
            connection.Duration = ((float)ts.TotalMilliseconds / 1000f).ToString() + " sec";
            return connection;
        }

        /// <summary>
        /// Performs two calls: it first obtains an access token from the IDMservice URL, then POSTs
        /// the configured search request to the IDMinforService search endpoint with that token.
        /// The search response is discarded.
        /// </summary>
        private ConnectionStatus checkIDM(List<eltaVex.Common.Entities.ApplicationConfiguration> appConfigs)
        {
            ConnectionStatus connection = new ConnectionStatus();
            try
            {
                connection.StartTime = DateTime.UtcNow;
                LogHandler.WriteLogs("IDM test call started at " + connection.StartTime.ToString());

                string idmInforURL = getValuebyKey("", appConfigs, "IDMinforService", "");
                // %24 is the percent-encoded "$", so the query asks for offset 0, limit 20 and a
                // total count. No separator is inserted, so the configured base URL must end with
                // one.
                string idmInforApi = idmInforURL + "items/search?%24offset=0&%24limit=20&%24includeCount=true";
                connection.Description = "IDM API – 'items/search'";
                connection.URL = idmInforApi;
                string idmUrl = getValuebyKey("", appConfigs, "IDMservice", "");

                // A fresh token is requested on every run. Any failure inside GetIDMAccessToken is
                // rethrown there and handled by the catch blocks below.
                string idmToken = GetIDMAccessToken(idmUrl);
                // A null token from an empty token response is rejected here, before the search,
                // and reported through the general catch below.
                if (string.IsNullOrEmpty(idmToken)) throw new Exception("IDM service token is not valid");

                string idmRequest = getValuebyKey("", appConfigs, "LatencyTestIDMReq", "");
                // The request body comes from LatencyTestIDMReq and defaults to "" when not
                // configured.
                var idmDocuments = eltaVex.Common.Utilities.RestClient.MakeRequest(idmRequest, idmInforApi, true, "POST", idmToken);
                connection.EndTime = DateTime.UtcNow;
                connection.Status = "Success";
                LogHandler.WriteLogs("IDM test call ended at " + connection.EndTime.ToString());
            }
            catch (WebException ex)
            {
                connection.EndTime = DateTime.UtcNow;
                connection.Status = "fail";
                // The exception returned by GetOriginalException decides which error code and hint
                // are reported for this WebException.
                Exception orgEx = ex.GetOriginalException();
                connection.GenericMessage = "Failed to execute IDM document fetch, Kindly verify URL/Connection to XI";
                if (orgEx is Win32Exception)
                {
                    connection.ResponseMessage = "Error Code = " + ((Win32Exception)orgEx).ErrorCode + " : " + orgEx.Message;
                    // Win32 error code 10061 selects the hint about the infor service URL; any
                    // other Win32 code gets the general "verify IDM is working" hint.
                    if (((Win32Exception)orgEx).ErrorCode == 10061) connection.GenericMessage = "Failed to execute IDM document fetch check, Kindly verify IDM infor service URL.";
                    else connection.GenericMessage = "Failed to execute IDM document fetch check, Kindly verify IDM is working.";
                }
                else
                {
                    connection.ResponseMessage = "Error Code = " + ex.HResult + " : " + ex.Message;
                    // HResult -2146233079 selects the hint that lists the fetch request and both
                    // service URLs; other values get the general hint.
                    if (ex.HResult == -2146233079) connection.GenericMessage = "Failed to execute IDM document fetch check, Kindly verify IDM Fetch request/ IDM Service URL/ IDM infor Service URL.";
                    else connection.GenericMessage = "Failed to execute IDM document fetch check, Kindly verify IDM is working.";
                }
                LogHandler.WriteLogs("Exception/Error : " + ex.Message + " \n " + ex.StackTrace);
                LogHandler.WriteLogs("IDM test call ended at " + connection.EndTime.ToString());
            }
            catch (Exception ex)
            {
                // Also receives the invalid-token exception thrown above, plus any other non-web
                // failure.
                connection.EndTime = DateTime.UtcNow;
                connection.Status = "fail";
                connection.ResponseMessage = "Error Code = " + ex.HResult + " : " + ex.Message;
                if (ex.HResult == -2146233079) connection.GenericMessage = "Failed to execute IDM document fetch check, Kindly verify IDM Fetch request .";
                else connection.GenericMessage = "Failed to execute IDM document fetch check, Kindly verify IDM is working.";
                LogHandler.WriteLogs("Exception/Error : " + ex.Message + " \n " + ex.StackTrace);
                LogHandler.WriteLogs("IDM test call ended at " + connection.EndTime.ToString());
            }
            TimeSpan ts = connection.EndTime - connection.StartTime;
            connection.Duration = ((float)ts.TotalMilliseconds / 1000f).ToString() + " sec";
            return connection;
        }

        /// <summary>
        /// Calls the BDE service at the configured BDEUrl for the configured company. The response
        /// text is not examined, so success means only that the call completed without throwing.
        /// </summary>
        private async Task<ConnectionStatus> checkBDE(string product, List<eltaVex.Common.Entities.ApplicationConfiguration> appConfigs)
        {
            ConnectionStatus connection = new ConnectionStatus();
            try
            {
                connection.StartTime = DateTime.UtcNow;
                LogHandler.WriteLogs("BDE test call started at " + connection.StartTime.ToString());
                connection.Description = "BDE - c4ws";
                string BdeUrl = getValuebyKey("", appConfigs, "BDEUrl", "");
                connection.URL = BdeUrl;
                string company = getValuebyKey("", appConfigs, "Company", "");
                eltaVex.BDE.BDEManager bDEManager = new eltaVex.BDE.BDEManager();
                // Company must parse as an Int32. The default "" makes Convert.ToInt32 throw
                // FormatException, which is reported as a "fail" entry by the catch below.
                string response = await bDEManager.CallBDEService(Convert.ToInt32(company), BdeUrl);
                connection.EndTime = DateTime.UtcNow;
                connection.Status = "Success";
                LogHandler.WriteLogs("BDE test call ended at " + connection.EndTime.ToString());
            }
            catch (Exception ex)
            {
                connection.EndTime = DateTime.UtcNow;
                connection.Status = "fail";
                Exception orgEx = ex.GetOriginalException();
                // A Win32 exception returned by GetOriginalException supplies its own error code.
                // Otherwise the caught exception's HResult and message are reported.
                if (orgEx is Win32Exception) connection.ResponseMessage = "Error Code = " + ((Win32Exception)orgEx).ErrorCode + " : " + orgEx.Message;
                else connection.ResponseMessage = "Error Code = " + ex.HResult + " : " + ex.Message;
                connection.GenericMessage = "Failed to execute BDE check, Kindly check BDE's are working.";
                LogHandler.WriteLogs("Exception/Error : " + ex.Message + " \n " + ex.StackTrace);
                LogHandler.WriteLogs("BDE test call ended at " + connection.EndTime.ToString());
            }
            TimeSpan ts = connection.EndTime - connection.StartTime;
            connection.Duration = ((float)ts.TotalMilliseconds / 1000f).ToString() + " sec";
            return connection;
        }

        /// <summary>
        /// Sends the configured IntegratorReq to the integrator URL and fails when the response
        /// text looks like an error. The entry's Description comes from configuration rather than
        /// being fixed.
        /// </summary>
        private ConnectionStatus checkIntegrator(string product, List<eltaVex.Common.Entities.ApplicationConfiguration> appConfigs)
        {
            ConnectionStatus connection = new ConnectionStatus();
            try
            {
                connection.StartTime = DateTime.UtcNow;
                LogHandler.WriteLogs("Integrator test call started at " + connection.StartTime.ToString());
                string integratorUrl = getValuebyKey("", appConfigs, "IntegratorUrl", "");
                string integratorURLDesc = getValuebyKey("", appConfigs, "IntegratorDecription", "");
                connection.Description = integratorURLDesc;
                string company = getValuebyKey("", appConfigs, "Company", "");
                string integratorReq = getValuebyKey("", appConfigs, "IntegratorReq", "");
                string integratorResponse = "";
                eltaVex.BDE.BDEManager bDEManager = new eltaVex.BDE.BDEManager();
                // The eService products and ewarehouse use IntegratorUrl unchanged, with
                // ewarehouse passing true as the third argument. Every other product gets the
                // Company value appended to the URL.
                if (product.ToLower() == "eserviceplus" || product.ToLower() == "eservicetech")
                {
                    connection.URL = integratorUrl;
                    integratorResponse = bDEManager.CallIntegratorService(integratorReq, integratorUrl, false);
                }
                else if (product.ToLower() == "ewarehouse")
                {
                    connection.URL = integratorUrl;
                    integratorResponse = bDEManager.CallIntegratorService(integratorReq, integratorUrl, true);
                }
                else
                {
                    // For example, an IntegratorUrl ending in a slash and Company "100" produce
                    // that URL with "100" appended, and this combined URL is both called and
                    // reported.
                    connection.URL = integratorUrl + company;
                    integratorResponse = bDEManager.CallIntegratorService(integratorReq, integratorUrl + company, false);
                }
                // Any response containing "errormessage":"" (an empty error message) passes,
                // whatever else it contains. Otherwise a response fails when it is empty or
                // contains "exception", "error" or "fail", all compared in lower case. For
                // example, {"Status":"Failed"} fails, and a null response makes ToLower throw,
                // which is also reported as a failure.
                if (!integratorResponse.ToLower().Trim().Contains("\"errormessage\":\"\"") && (string.IsNullOrEmpty(integratorResponse) || integratorResponse.ToLower().Trim().Contains("exception") || integratorResponse.ToLower().Trim().Contains("error") || integratorResponse.ToLower().Trim().Contains("fail")))
                {
                    throw new Exception("Error occured from ERP side, Kindly contact administrator. " + integratorResponse);
                }
                connection.EndTime = DateTime.UtcNow;
                connection.Status = "Success";
                LogHandler.WriteLogs("Integrator test call ended at " + connection.EndTime.ToString());
            }
            catch (Exception ex)
            {
                connection.EndTime = DateTime.UtcNow;
                connection.Status = "fail";
                Exception orgEx = ex.GetOriginalException();
                if (orgEx is Win32Exception)
                {
                    connection.ResponseMessage = "Error Code = " + ((Win32Exception)orgEx).ErrorCode + " : " + orgEx.Message;
                    // Only Win32 code 10061 sets a specific hint here. Every other path leaves
                    // GenericMessage unset, so the fallback below supplies it.
                    if (((Win32Exception)orgEx).ErrorCode == 10061) connection.GenericMessage = "Failed to execute the integrator service check, please check the integrator service URL and its accessibility.";
                }
                else
                {
                    connection.ResponseMessage = "Error Code = " + ex.HResult + " : " + ex.Message;
                }
                // Fills in the general hint whenever no specific hint was chosen above.
                if (connection.GenericMessage == null || connection.GenericMessage == "") connection.GenericMessage = "Failed to execute the integrator service check, please verify the integrator service URL is working or not.";
                LogHandler.WriteLogs("Exception/Error : " + ex.Message + " \n " + ex.StackTrace);
                LogHandler.WriteLogs("Integrator test call ended at " + connection.EndTime.ToString());
            }
            TimeSpan ts = connection.EndTime - connection.StartTime;
            connection.Duration = ((float)ts.TotalMilliseconds / 1000f).ToString() + " sec";
            return connection;
        }

        /// <summary>
        /// Treats the C4WS endpoint as reachable when a HEAD request to C4wsURL completes within
        /// C4wsTimeout. Description and URL come from configuration.
        /// </summary>
        private ConnectionStatus checkC4ws(List<eltaVex.Common.Entities.ApplicationConfiguration> appConfigs)
        {
            ConnectionStatus connection = new ConnectionStatus();
            try
            {
                connection.StartTime = DateTime.UtcNow;
                LogHandler.WriteLogs("Check c4ws call started at " + connection.StartTime.ToString());
                string c4wsURLConfigKey = getValuebyKey("", appConfigs, "C4wsURL", "");
                string c4wsDescription = getValuebyKey("", appConfigs, "C4wsDescription", "");
                string c4wsTimeout = getValuebyKey("", appConfigs, "C4wsTimeout", "");

                connection.Description = c4wsDescription;
                connection.URL = c4wsURLConfigKey;
                // The timeout is in milliseconds, as HttpWebRequest.Timeout expects. An empty or
                // non-numeric C4wsTimeout makes Convert.ToInt32 throw, and the catch reports it
                // with the "report to Product team" hint.
                bool isreachable = Ping(c4wsURLConfigKey, Convert.ToInt32(c4wsTimeout));
                if (!isreachable) throw new Exception("c4ws call failed due to timeout of " + c4wsTimeout);
                connection.EndTime = DateTime.UtcNow;
                connection.Status = "Success";
                LogHandler.WriteLogs("Check c4ws call ended at " + connection.EndTime.ToString());
            }
            catch (Exception ex)
            {
                connection.EndTime = DateTime.UtcNow;
                connection.Status = "fail";
                Exception orgEx = ex.GetOriginalException();
                if (orgEx is Win32Exception) connection.ResponseMessage = "Error Code = " + ((Win32Exception)orgEx).ErrorCode + " : " + orgEx.Message;
                else connection.ResponseMessage = "Error Code = " + ex.HResult + " : " + ex.Message;
                // HResult -2146233029 selects the hint about the c4ws URL and its accessibility;
                // any other value gets the hint to report to the product team.
                if (ex.HResult == -2146233029) connection.GenericMessage = "Failed to execute C4WS check, Kindly check the c4ws url and its accessibility.";
                else connection.GenericMessage = "Failed to execute C4WS check, Kindly report the issue to Product team.";
                LogHandler.WriteLogs("Exception/Error : " + ex.Message + " \n " + ex.StackTrace);
                LogHandler.WriteLogs("Check c4ws call ended at " + connection.EndTime.ToString());
            }
            TimeSpan ts = connection.EndTime - connection.StartTime;
            connection.Duration = ((float)ts.TotalMilliseconds / 1000f).ToString() + " sec";
            return connection;
        }

        #region CommonMethodsWithProductTestConnectionService
        /// <summary>
        /// Loads configuration rows through the GetAppConfig stored procedure, filtered by a WHERE
        /// string built from two clauses. The incoming confs list is ignored and replaced by the
        /// parsed result, which may be null.
        /// </summary>
        private List<eltaVex.Common.Entities.ApplicationConfiguration> getApplicationConfiguration(string product, List<eltaVex.Common.Entities.ApplicationConfiguration> confs, eltavex.Common.Data.DBHelper dBHelper)
        {
            try
            {
                List<eltaVex.Common.Entities.WhereClause> whereClause = new List<eltaVex.Common.Entities.WhereClause>();
                List<eltaVex.Common.Entities.Expression> expressions = new List<eltaVex.Common.Entities.Expression>();
                // The first clause matches GroupType values containing "common" or
                // "testconnectionlog", so shared rows and the logging rows used by TestConnection
                // are loaded.
                expressions.Add(new eltaVex.Common.Entities.Expression("%common%", "string", "like"));
                expressions.Add(new eltaVex.Common.Entities.Expression("%testconnectionlog%", "string", "like"));
                whereClause.Add(new eltaVex.Common.Entities.WhereClause("GroupType", expressions));
                expressions = new List<eltaVex.Common.Entities.Expression>();
                // The second clause matches ApplicationName values containing the product name.
                // Because it is a substring match, e.g. "%e360%", any application name that
                // contains the product name is included.
                expressions.Add(new eltaVex.Common.Entities.Expression("%" + product + "%", "string", "like"));
                whereClause.Add(new eltaVex.Common.Entities.WhereClause("ApplicationName", expressions));
                // Passes "OR" as the operator used to join the two clauses, so a row is loaded
                // when it satisfies either clause.
                string whereQuery = eltaVex.Common.Utilities.HelperClass.GetWhereClauseQueryString(whereClause, "OR");
                List<System.Data.Common.DbParameter> sqlParams = new List<System.Data.Common.DbParameter>
                {
                      dBHelper.GetParameter(eltavex.Common.Data.DBParameterLocal.WhereClause, whereQuery)

                };
                var docdata = dBHelper.GetDataSet(eltavex.Common.Data.DBPropertyLocal.GetAppConfig, sqlParams, CommandType.StoredProcedure);
                confs = SetAppConfigData(docdata);
                return confs;
            }
            catch (Exception)
            {
                // Rethrows with the original stack, so a failed lookup ends TestConnection through
                // its catch block.
                throw;
            }
        }

        /// <summary>
        /// Looks up a configuration value by key, matching case-insensitively, and returns the
        /// fallback `value` when the key is absent or its value is empty. When groupType is given,
        /// the row's GroupType must also match it case-insensitively. List.Find returns the first
        /// matching row, so the earliest duplicate in query order wins.
        /// </summary>
        public string getValuebyKey(string value, List<eltaVex.Common.Entities.ApplicationConfiguration> applicationconfig, string key, string groupType = "")
        {
            try
            {
                if (string.IsNullOrEmpty(groupType))
                {
                    // Without a group type, rows from any group are searched. For example, key
                    // "company" matches a row whose ConfigKey is "Company".
                    if (applicationconfig.Find(x => x.ConfigKey.ToLower() == key.ToLower()) != null && !string.IsNullOrEmpty(applicationconfig.Find(x => x.ConfigKey.ToLower() == key.ToLower()).ConfigValue))
                    {
                        return applicationconfig.Find(x => x.ConfigKey.ToLower() == key.ToLower()).ConfigValue;
                    }
                    else
                    {
                        return value;
                    }
                }
                else
                {
                    // The same lookup, with the additional requirement that GroupType matches the
                    // requested group, ignoring case.
                    if (applicationconfig.Find(x => x.ConfigKey.ToLower() == key.ToLower() && x.GroupType.ToLower() == groupType.ToLower()) != null && !string.IsNullOrEmpty(applicationconfig.Find(x => x.ConfigKey.ToLower() == key.ToLower() && x.GroupType.ToLower() == groupType.ToLower()).ConfigValue))
                    {
                        return applicationconfig.Find(x => x.ConfigKey.ToLower() == key.ToLower() && x.GroupType.ToLower() == groupType.ToLower()).ConfigValue;
                    }
                    else
                    {
                        return value;
                    }
                }
            }
            catch (Exception)
            {
                // Any error, such as a null list when no configuration rows were loaded, returns
                // the fallback instead of propagating. Callers therefore see a default value,
                // never an exception.
                return value;
            }
        }

        /// <summary>
        /// Converts the first table of the data set into configuration entries, one per row in row
        /// order. It returns null, not an empty list, when the data set is null or the table has no
        /// rows.
        /// </summary>
        public List<eltaVex.Common.Entities.ApplicationConfiguration> SetAppConfigData(DataSet docdata)
        {
            List<eltaVex.Common.Entities.ApplicationConfiguration> applist = null;
            try
            {
                // A null list from this path is what makes later getValuebyKey calls fall back to
                // their defaults.
                if (docdata != null && docdata.Tables[0] != null && docdata.Tables[0].Rows != null && docdata.Tables[0].Rows.Count > 0)
                {
                    applist = new List<eltaVex.Common.Entities.ApplicationConfiguration>();
                    for (int i = 0; i < docdata.Tables[0].Rows.Count; i++)
                    {
                        // Every listed column must exist in the table, or the row indexer throws
                        // and the exception is rethrown. DBNull text values become "" through
                        // Convert.ToString, and the two date columns go through
                        // CheckForDBNullDatetime.
                        eltaVex.Common.Entities.ApplicationConfiguration app = new eltaVex.Common.Entities.ApplicationConfiguration()
                        {
                            ApplicationConfigurationId = Convert.ToInt32(docdata.Tables[0].Rows[i]["ApplicationConfigurationId"]),
                            ConfigKey = Convert.ToString(docdata.Tables[0].Rows[i]["ConfigKey"]),
                            ConfigValue = Convert.ToString(docdata.Tables[0].Rows[i]["ConfigValue"]),
                            Description = Convert.ToString(docdata.Tables[0].Rows[i]["Description"]),
                            GroupType = Convert.ToString(docdata.Tables[0].Rows[i]["GroupType"]),
                            ApplicationName = Convert.ToString(docdata.Tables[0].Rows[i]["ApplicationName"]),
                            CreatedBy = Convert.ToString(docdata.Tables[0].Rows[i]["CreatedBy"]),
                            CreatedOn = eltaVex.Common.Utilities.HelperClass.CheckForDBNullDatetime(docdata.Tables[0].Rows[i]["CreatedOn"]),
                            ModifiedBy = Convert.ToString(docdata.Tables[0].Rows[i]["ModifiedBy"]),
                            ModifiedOn = eltaVex.Common.Utilities.HelperClass.CheckForDBNullDatetime(docdata.Tables[0].Rows[i]["ModifiedOn"])
                        };
                        applist.Add(app);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

            return applist;
        }
        /// <summary>
        /// Requests a token from tokenUrl plus "getAccessToken". It returns null when the response
        /// is empty and otherwise returns the text between the second pair of double quotes.
        /// </summary>
        public string GetIDMAccessToken(string tokenUrl)
        {
            string access_Token = string.Empty;
            try
            {
                // No separator is inserted, so tokenUrl must end with one for the path to be
                // formed correctly.
                string response = Common.Utilities.RestClient.MakeRequest("", tokenUrl + "getAccessToken", true);
                if (response == "")
                {
                    // Returning null lets checkIDM's IsNullOrEmpty test reject the token before
                    // the search call.
                    access_Token = null;
                }
                else
                {
                    // Splitting {"access_token":"abc",...} on quotes gives "{", "access_token",
                    // ":", "abc", so index 3 is "abc". A response with fewer than three quotes has
                    // no index 3 and throws IndexOutOfRangeException.
                    access_Token = response.Split('"', '"')[3];
                }
            }
            catch (WebException)
            {
                // Both catch blocks rethrow unchanged, so token failures reach checkIDM's
                // WebException or general catch.
                throw;
            }
            catch (Exception)
            {
                throw;
            }
            return access_Token;
        }

        /// <summary>
        /// Returns true when a HEAD request to url gets a response within timeout milliseconds. It
        /// never returns false; timeouts and request errors are rethrown to the caller.
        /// </summary>
        private bool Ping(string url, int timeout)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Timeout = timeout;
                request.AllowAutoRedirect = false; // find out if this site is up and don't follow a redirector
                // A HEAD request asks only for headers, so reachability is tested without
                // downloading a body.
                request.Method = "HEAD";

                // The using block disposes the response, which releases the connection before true
                // is returned.
                using (request.GetResponse())
                    return true;
            }
            catch
            {
                throw;
            }
        }
        #endregion

        /// <summary>
        /// Uses the local date in month-day-year format with a .txt extension. The name is fixed
        /// when the instance is created and is assigned to LogHandler.filename on each
        /// TestConnection call.
        /// </summary>
        string logFileName = DateTime.Now.ToString("MM-dd-yyyy") + ".txt";
    }
}
