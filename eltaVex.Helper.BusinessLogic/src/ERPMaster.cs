/*
 * Runs a fixed set of stored procedures against a tenant's ERP database and copies each returned
 * row into the application's entity types. Every query method follows the same path. It makes sure
 * tenant data is loaded, builds a DBHelper for the ERP database with the instance suffix, and
 * builds a parameter list. It then runs the procedure through a data reader or a DataSet and
 * copies columns into new model objects. The instance holds the shared state: the
 * configuration-built DefaultConfig, the tenant data, the suffix and the command timeout. Tenant
 * data, once set by a constructor or by the first query, is reused by every later call. On success
 * each method returns a new list, dictionary or details object, which is empty rather than null
 * when the procedure gives back nothing.
 */
using Microsoft.Extensions.Options;
using System;
using eltaVex.Data.Entities;
using eltaVex.Common.Entities;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Text;
using eltavex.Common.Data;
using EltavexDBEntities = eltaVex.Data.Entities;
using System.Data;
using System.Data.Common;

namespace eltaVex.Helper.BusinessLogic
{
     /// <summary>
     /// Reads service-order, employee and foreman data from a tenant's ERP database through stored
     /// procedures. Connection settings come from the TenantDB connection string and the DBOwner
     /// app setting in the application configuration.
     /// </summary>
     public class ERPMaster
    {
        /// <summary>
        /// Holds the DefaultSetting built in each constructor. Options.Create wraps it in the
        /// IOptions&lt;DefaultSetting&gt; form that DefaultConfig takes as its argument.
        /// </summary>
        DefaultConfig defaultconnection = null;
        /// <summary>
        /// Shared by all query methods. It is null after the parameterless constructor and is
        /// filled by the other constructors or by the first query that runs. It is then passed to
        /// every DBHelper. Nothing in this class resets it, so one instance keeps working against
        /// the first tenant it loaded.
        /// </summary>
        TenantData tenantdata = null;
        /// <summary>
        /// timeout is the command timeout in seconds. It defaults to 30 and is replaced only by a
        /// positive value passed to a constructor.
        /// </summary>
        string Suffix = ""; private int timeout=30;
        /// <summary>
        /// This constructor loads no tenant data. Each query method then loads it on first use from
        /// the tenantCode it is given.
        /// </summary>
        public ERPMaster()
        {
            // ConfigurationManager reads the configuration file of the host process. If the
            // TenantDB entry is missing, ConnectionStrings returns null and reading its
            // ConnectionString throws NullReferenceException, so construction fails before any
            // query can run.
            DefaultSetting dobj = new DefaultSetting();
            dobj.DefaultConnectionString = ConfigurationManager.ConnectionStrings["TenantDB"].ConnectionString;
            dobj.DBProvider = ConfigurationManager.ConnectionStrings["TenantDB"].ProviderName;
            // AppSettings returns null for a missing key, and ToString on that null throws
            // NullReferenceException. The DBOwner key must therefore exist in configuration even
            // though its value is only copied here.
            dobj.DBOwner = ConfigurationManager.AppSettings["DBOwner"].ToString();
            defaultconnection = new DefaultConfig(Options.Create(dobj));
        }
        /// <summary>
        /// A timeout of zero or less keeps the 30-second default. The tenant's data is loaded once
        /// here and then reused by every query on this instance.
        /// </summary>
        public ERPMaster(string tenantcode, int erptimeout)
        {
            if (erptimeout > 0) timeout = erptimeout;
            // These configuration steps are the same in all three constructors. A change to how
            // settings are read has to be made in each of them to keep instances built by
            // different constructors consistent.
            DefaultSetting dobj = new DefaultSetting();
            dobj.DefaultConnectionString = ConfigurationManager.ConnectionStrings["TenantDB"].ConnectionString;
            dobj.DBProvider = ConfigurationManager.ConnectionStrings["TenantDB"].ProviderName;
            dobj.DBOwner = ConfigurationManager.AppSettings["DBOwner"].ToString();
            defaultconnection = new DefaultConfig(Options.Create(dobj));
            TenantHelper objt = new TenantHelper();
            // Tenant data is loaded eagerly here. Any exception from GetTenantData is therefore
            // raised by the constructor rather than by the first query method called on the
            // instance.
            tenantdata = objt.GetTenantData(tenantcode);

        }
        /// <summary>
        /// Same as the two-argument constructor, but it also stores a suffix that is passed to
        /// every DBHelper this instance creates.
        /// </summary>
        public ERPMaster(string tenantcode, string suffix, int erptimeout)
        {
            // The timeout rule matches the two-argument constructor. For example, 0 or -5 leaves
            // the 30-second default, while 120 sets a two-minute command timeout for every reader
            // query on this instance.
            if (erptimeout > 0) timeout = erptimeout;
            DefaultSetting dobj = new DefaultSetting();
            dobj.DefaultConnectionString = ConfigurationManager.ConnectionStrings["TenantDB"].ConnectionString;
            dobj.DBProvider = ConfigurationManager.ConnectionStrings["TenantDB"].ProviderName;
            dobj.DBOwner = ConfigurationManager.AppSettings["DBOwner"].ToString();
            defaultconnection = new DefaultConfig(Options.Create(dobj));
            TenantHelper objt = new TenantHelper();
            tenantdata = objt.GetTenantData(tenantcode);
            // No DBHelper exists until a query method runs, so setting Suffix after the tenant
            // data makes no difference to the queries.
            Suffix = suffix;
        }

        #region Service Order Methods
        /// <summary>
        /// Returns the full segment rows from the first result set, followed by the status-only
        /// rows from the second result set. The list is empty when the procedure returns no rows.
        /// </summary>
        public List<MstSegmentData> GetAllServiceOrdersDetailsFromERP(string company, string lastSyncDate, string tenantCode, string orderStatus, string ServiceCenterList,string warrantyExpDays,string allowExpWarranty)
        {
            // The catch clause uses a bare throw. It rethrows the same exception object with its
            // original stack trace, so errors from tenant loading, the database or a column
            // conversion reach the caller as if there were no try block.
            try
            {
                // Tenant data is loaded only when the instance has none yet. After that, the
                // tenantCode argument of later calls is ignored for this instance.
                if (tenantdata == null)
                {
                    var objT = new TenantHelper();
                    // The log line records the tenant code being loaded and is written only on
                    // this first-load path, not on calls that reuse the stored tenant data.
                    LogHandler.WriteLogs(" Get and set tenant data. " + tenantCode + " ");
                    tenantdata = objT.GetTenantData(tenantCode);
                }

                // A new DBHelper is made on every call from the current tenant data, the ERP
                // database type and the instance suffix. No helper object is kept between calls.
                DBHelper objdb = new DBHelper(tenantdata, DBHelper.DatabaseType.ERPDB, Suffix);
                List<MstSegmentData> lstData = new List<MstSegmentData>();
                // All values go in as given except for three. @CallFrom is always the literal
                // "utility". ServiceCenterList is wrapped in single quotes, so "SC1,SC2" reaches
                // the procedure as "'SC1,SC2'", and a null or empty list becomes "''".
                // allowExpWarranty is lowercased, so "True" is sent as "true", and a null
                // allowExpWarranty throws NullReferenceException before the query runs.
                var lstParams = new List<System.Data.Common.DbParameter>()
                {
                    objdb.GetParameter("@CallFrom" , "utility"),
                    objdb.GetParameter("@Company", company),
                    objdb.GetParameter("@ServCntrList", "'"+ServiceCenterList+"'"),
                    objdb.GetParameter("@LastSyncDate", lastSyncDate),
                    objdb.GetParameter("@OrderStatusCode",orderStatus),
                    objdb.GetParameter("@WarrantyExpDays",warrantyExpDays),
                    objdb.GetParameter("@AllowExpWarranty",allowExpWarranty.ToLower())
                 };

                // Column names here must match the columns the stored procedure returns. A missing
                // column throws when the reader is indexed.
                using (DbDataReader drd = objdb.GetDataReader(eltaVex.Common.Entities.DBProperty.GetAllServiceOrderSegments,
                                                                    lstParams, CommandType.StoredProcedure , timeout))
                {
                    // The second result set is read even when the first one has no rows.
                    if (drd != null)
                    {
                        while (drd.Read())
                        {
                            MstSegmentData eModel = new MstSegmentData();
                            // Company is not read from the row. Every model is stamped with the
                            // company argument, so all returned rows carry the company the caller
                            // asked for.
                            eModel.Company = company;
                            // Trimming strips padding, so a fixed-width value such as "SO123   "
                            // becomes "SO123". A DBNull SONo turns into an empty string here
                            // rather than throwing, because DBNull.ToString returns an empty
                            // string.
                            eModel.Sono = drd["SONo"].ToString().Trim();
                            // Convert.ToInt32 on the boxed value accepts any numeric column type
                            // and numeric strings. Fractional decimals are rounded to the nearest
                            // even number, so 2.5 gives 2 and 3.5 gives 4. DBNull throws
                            // InvalidCastException, and a value outside the Int32 range throws
                            // OverflowException.
                            eModel.Sosno = Convert.ToInt32(drd["SOSNo"]);
                            eModel.StatusCode = Convert.ToInt32(drd["StatusCode"]);
                            // Text columns use ToString with no null check. DBNull becomes an
                            // empty string, so none of the string members filled this way ends up
                            // null.
                            eModel.Status = drd["Status"].ToString();
                            eModel.SegDesc = drd["SegDesc"].ToString();
                            eModel.EquipDesc = drd["EquipDesc"].ToString();
                            // A date column converts directly. A text column is parsed with the
                            // current thread culture, so the same text can yield different dates,
                            // or a FormatException, on servers with different regional settings.
                            eModel.Sdate = Convert.ToDateTime(drd["SDate"]);
                            eModel.Edate = Convert.ToDateTime(drd["EDate"]);
                            eModel.Priority = Convert.ToInt32(drd["Priority"]);
                            eModel.CompClass = drd["CompClass"].ToString();
                            eModel.CompDesc = drd["CompDesc"].ToString();
                            eModel.Mfg = drd["Manuf"].ToString();
                            eModel.MfgDesc = drd["ManufDesc"].ToString();
                            eModel.JobCode = drd["JobCode"].ToString();
                            eModel.JobDesc = drd["JobDesc"].ToString();
                            eModel.Model = drd["Model"].ToString();
                            eModel.ModelDesc = drd["ModelDesc"].ToString();
                            eModel.SerialNo = drd["SerialNo"].ToString();
                            eModel.UnitNo = drd["UnitNo"].ToString();
                            eModel.PrmsDate = Convert.ToDateTime(drd["PrmsDate"]);
                            eModel.CustCode = drd["CustCode"].ToString();
                            eModel.CustName = drd["CustName"].ToString();
                            eModel.CustContact = drd["CustContact"].ToString();
                            eModel.CustUnit = drd["CustUnit"].ToString();
                            eModel.InvToCustCode = drd["InvCustCode"].ToString();
                            eModel.InvToCustName = drd["InvCustName"].ToString();
                            eModel.ServCntr = drd["ServCntr"].ToString();
                            eModel.ServCntrDesc = drd["ServCntrDesc"].ToString();
                            eModel.TechCode = drd["TechCode"].ToString();
                            eModel.TechName = drd["TechName"].ToString();
                            eModel.ForemanCode = drd["ForemanCode"].ToString();
                            eModel.ForemanName = drd["ForemanName"].ToString();
                            // Hours, back-ordered parts and percentage are stored as double. A
                            // decimal such as 1.25 converts exactly, but decimals with more
                            // significant digits than a double holds are rounded.
                            eModel.ActHours = Convert.ToDouble(drd["ActHours"]);
                            eModel.EstHours = Convert.ToDouble(drd["EstHours"]);
                            eModel.SchHours = Convert.ToDouble(drd["SchHours"]);
                            eModel.Boparts = Convert.ToDouble(drd["BOParts"]);
                            eModel.ActWar = Convert.ToInt32(drd["ActWar"]);
                            eModel.InActWar = Convert.ToInt32(drd["InActWar"]);
                            eModel.Percentage = Convert.ToDouble(drd["Percentage"]);
                            eModel.ServPlanning = Convert.ToDateTime(drd["ServPlanning"]);
                            // Convert.ToBoolean takes a bit column as is and maps any other
                            // numeric column to false for 0 and true for every other value. A
                            // string column must read "True" or "False", ignoring case, so values
                            // like "1" or "Y" throw FormatException.
                            eModel.IsBlockedCredit = Convert.ToBoolean(drd["IsBlockedCredit"]);
                            eModel.IsBlockedEstHdr = Convert.ToBoolean(drd["IsBlockedEstHdr"]);
                            eModel.IsBlockedEstSeg = Convert.ToBoolean(drd["IsBlockedEstSeg"]);
                            eModel.AddressM = drd["AddressM"].ToString();
                            eModel.ApartNo = drd["ApartNo"].ToString();
                            eModel.City = drd["City"].ToString();
                            eModel.Country = drd["Country"].ToString();
                            eModel.State = drd["State"].ToString();
                            eModel.County = drd["County"].ToString();
                            eModel.CountyDesc = drd["CountyDesc"].ToString();
                            eModel.ZipCode = drd["ZipCode"].ToString();
                            eModel.Area = drd["Area"].ToString();
                            eModel.HeaderAddressM = drd["HeaderAddressM"].ToString();
                            eModel.HeaderApartNo = drd["HeaderApartNo"].ToString();
                            eModel.HeaderCity = drd["HeaderCity"].ToString();
                            eModel.HeaderCountry = drd["HeaderCountry"].ToString();
                            eModel.HeaderState = drd["HeaderState"].ToString();
                            eModel.HeaderCounty = drd["HeaderCounty"].ToString();
                            eModel.HeaderCountyDesc = drd["HeaderCountyDesc"].ToString();
                            eModel.HeaderZipCode = drd["HeaderZipCode"].ToString();
                            eModel.HeaderArea = drd["HeaderArea"].ToString();
                            // The allocated technician count must be a whole number within Int32
                            // range. Like the other integer columns, a DBNull here throws
                            // InvalidCastException.
                            eModel.AllocatedTechCount = Convert.ToInt32(drd["AllocatedTechCount"]);
                            eModel.WCode = drd["WCode"].ToString();
                            eModel.Warranty = drd["Warranty"].ToString();
                            // CreationDate and SegCreationDate are the only nullable dates in this
                            // row. When the column is DBNull the model keeps its default value.
                            // Every other date, number and flag above is converted directly, so a
                            // DBNull in any of them throws.
                            if (drd["CreationDate"] != DBNull.Value)
                            {
                                eModel.CreationDate = Convert.ToDateTime(drd["CreationDate"]);
                            }
                            if (drd["SegCreationDate"] != DBNull.Value)
                            {
                                eModel.SegCreationDate = Convert.ToDateTime(drd["SegCreationDate"]);
                            }
                            eModel.IsMonthlyOrder = Convert.ToBoolean(drd["IsMonthlyOrder"]);
                            // Convert.ToString gives the same empty string for DBNull as the plain
                            // ToString calls above, so both service-type fields are never null.
                            eModel.ServiceTypeCode = Convert.ToString(drd["ServiceTypeCode"]);
                            eModel.ServiceTypeDesc = Convert.ToString(drd["ServiceTypeDesc"]);
                            // A row is added only after all of its columns have converted. A
                            // failure in any column throws out of the method, and the rows
                            // collected so far are lost with the local list.
                            lstData.Add(eModel);
                        }

                        // The second result set carries only the order and segment numbers and the
                        // status fields. Its rows are added to the same list after the full rows,
                        // so callers get a mix of fully and partly filled MstSegmentData objects.
                        if (drd.NextResult())
                        {
                            while (drd.Read())
                            {
                                MstSegmentData statusModel = new MstSegmentData();
                                statusModel.Company = company;
                                // SONo is trimmed here and in the status query, so order numbers
                                // from both lists compare equal even when the column is
                                // fixed-width.
                                statusModel.Sono = drd["SONo"].ToString().Trim();
                                // Only Company, Sono, Sosno, StatusCode and Status are set on
                                // these rows, and no field marks which result set a row came from.
                                statusModel.Sosno = Convert.ToInt32(drd["SOSNo"]);
                                statusModel.StatusCode = Convert.ToInt32(drd["StatusCode"]);
                                statusModel.Status = drd["Status"].ToString();
                                lstData.Add(statusModel);
                            }
                        }

                    }
                }

                // On success the list is never null. It is empty when the reader is null or when
                // both result sets have no rows.
                return lstData;

            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Gets the status updates from the ERP DB for the latest service orders since the last sync date/time.
        /// </summary>
        /// <param name="company">Company number.</param>
        /// <param name="lastSyncDate">Last sync date/time.</param>
        /// <param name="tenantCode">Tenantcode to which the order belongs</param>
        /// <returns>List of segment data objects.</returns>
        public List<MstSegmentData> GetAllServiceOrdersStatusUpdates(string company, string lastSyncDate, string tenantCode,string ServiceCenterList)
        {
            // As in the segment query, any exception is rethrown unchanged by the bare throw in
            // the catch clause.
            try
            {
                // Tenant data is fetched only if no constructor or earlier call has set it.
                // Otherwise the tenantCode argument has no effect.
                if (tenantdata == null)
                {
                    var objT = new TenantHelper();
                    LogHandler.WriteLogs(" Get and set tenant data. " + tenantCode + " ");
                    tenantdata = objT.GetTenantData(tenantCode);
                }

                // The helper is built fresh for this call with the same tenant data and suffix
                // that the segment query uses.
                DBHelper objdb = new DBHelper(tenantdata, DBHelper.DatabaseType.ERPDB, Suffix);

                List<MstSegmentData> lstData = new List<MstSegmentData>();

                // Only three parameters are sent: no call-from marker, order status or warranty
                // options. The service-center list is quoted the same way as in the full segment
                // query, so "SC1" is sent as "'SC1'".
                var lstParams = new List<System.Data.Common.DbParameter>()
                {
                    objdb.GetParameter("@Company", company),
                    objdb.GetParameter("@ServCntrList", "'"+ServiceCenterList+"'"),
                    objdb.GetParameter("@LastSyncDate", lastSyncDate),
                 };

                // Only the first result set is read. Any further result set the procedure returns
                // is left unread when the reader is disposed.
                using (DbDataReader drd = objdb.GetDataReader(eltaVex.Common.Entities.DBProperty.GetAllSOSStatus,
                                                                    lstParams, CommandType.StoredProcedure, timeout))
                {
                    // When the reader is null or HasRows is false, the loop is skipped and an
                    // empty list is returned.
                    if (drd != null && drd.HasRows)
                    {
                        while (drd.Read())
                        {
                            MstSegmentData eModel = new MstSegmentData();
                            eModel.Company = company;
                            eModel.Sono = drd["SONo"].ToString().Trim();
                            eModel.Sosno = Convert.ToInt32(drd["SOSNo"]);
                            eModel.StatusCode = Convert.ToInt32(drd["StatusCode"]);
                            eModel.Status = drd["Status"].ToString();
                            // Unlike the status-only rows of the full segment query, these rows
                            // also carry the service center and its description.
                            eModel.ServCntr = drd["ServCntr"].ToString();
                            eModel.ServCntrDesc = drd["ServCntrDesc"].ToString();
                            // The three blocking flags follow the same Convert.ToBoolean rules as
                            // in the segment query, so a "1" string throws and a non-zero number
                            // is true.
                            eModel.IsBlockedCredit = Convert.ToBoolean(drd["IsBlockedCredit"]);
                            eModel.IsBlockedEstHdr = Convert.ToBoolean(drd["IsBlockedEstHdr"]);
                            eModel.IsBlockedEstSeg = Convert.ToBoolean(drd["IsBlockedEstSeg"]);

                            lstData.Add(eModel);
                        }
                    }
                }
                // The returned list holds one entry per row in reader order and is never null on
                // success.
                return lstData;
            }
            catch(Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Returns the current descriptive texts for each segment the procedure reports, so that
        /// stored descriptions can be refreshed.
        /// </summary>
        public List<UpdatedSOSData> GetAllServiceOrdersUpdatedDescDetailsFromERP(string company, string tenantCode, string orderStatus,string allowIsBlocked)
        {
            try
            {
                // Tenant data is loaded here only when the instance has none. The tenantCode
                // argument is otherwise ignored.
                if (tenantdata == null)
                {
                    var objT = new TenantHelper();
                    LogHandler.WriteLogs(" Get and set tenant data. " + tenantCode + " ");
                    tenantdata = objT.GetTenantData(tenantCode);
                }

                DBHelper objdb = new DBHelper(tenantdata, DBHelper.DatabaseType.ERPDB, Suffix);
                List<UpdatedSOSData> lstData = new List<UpdatedSOSData>();
                // Only company, status code and a blocking flag are sent, with no service-center
                // list or sync date. allowIsBlocked is lowercased, so "False" goes as "false", and
                // a null value throws NullReferenceException before the query runs.
                var lstParams = new List<System.Data.Common.DbParameter>()
                {
                    objdb.GetParameter("@Company", company),
                    objdb.GetParameter("@OrderStatusCode",orderStatus),
                    objdb.GetParameter("@AllowIsBlocked",allowIsBlocked.ToLower())
                 };

                // The reader is disposed at the end of the using block, even when a column
                // conversion throws partway through.
                using (DbDataReader drd = objdb.GetDataReader(eltaVex.Common.Entities.DBProperty.GetAllSOSUpdatedDescripton,
                                                                    lstParams, CommandType.StoredProcedure, timeout))
                {
                    if (drd != null && drd.HasRows)
                    {
                        while (drd.Read())
                        {
                            UpdatedSOSData eModel = new UpdatedSOSData();
                            eModel.Company = company;
                            // SONo is not trimmed here, unlike in the segment and status queries,
                            // so any padding from the database stays on this value.
                            eModel.Sono = drd["SONo"].ToString();
                            // The segment number needs the same integer conversion as in the other
                            // queries, so DBNull or a non-numeric value here throws.
                            eModel.Sosno = Convert.ToInt32(drd["SOSNo"]);
                            eModel.EquipDesc = drd["EquipDesc"].ToString();
                            eModel.CompDesc = drd["CompDesc"].ToString();
                            // Some column names here differ from the full segment query, for
                            // example MfgDesc instead of ManufDesc and InvToCustName instead of
                            // InvCustName. The two mappings cannot be shared without matching
                            // those names.
                            eModel.MfgDesc = drd["MfgDesc"].ToString();
                            eModel.JobDesc = drd["JobDesc"].ToString();
                            eModel.CustName = drd["CustName"].ToString();
                            eModel.InvToCustName = drd["InvToCustName"].ToString();
                            eModel.ServCntrDesc = drd["ServCntrDesc"].ToString();
                            eModel.TechName = drd["TechName"].ToString();
                            eModel.ForemanName = drd["ForemanName"].ToString();
                            eModel.CountyDesc = drd["CountyDesc"].ToString();
                            eModel.SegDesc = drd["SegDesc"].ToString();
                            eModel.ModelDesc = drd["ModelDesc"].ToString();
                            eModel.HeaderCountyDesc = drd["HeaderCountyDesc"].ToString();
                          
                            // Only descriptions and keys are filled. Codes, dates, hours and flags
                            // keep whatever values a new UpdatedSOSData starts with.
                            lstData.Add(eModel);
                        }
                    }

                }
                // An empty list means the reader was null or returned no rows. It is not null on
                // success.
                return lstData;

            }
            catch (Exception)
            {
                throw;
            }

        }




        #endregion

        #region Employee Methods

        /// <summary>
        /// employeeCodes is passed to the procedure as a single string. Each row returned becomes
        /// one entry with a code and a name.
        /// </summary>
        public List<eServicePlusEmployee> GetEmpNames(string company, string tenantCode, string employeeCodes)
        {
            try
            {
                // Like every query method, this relies on tenant data already being present or
                // loadable from tenantCode before any DBHelper is built.
                if (tenantdata == null)
                {
                    var objT = new TenantHelper();
                    LogHandler.WriteLogs(" Get and set tenant data. " + tenantCode + " ");
                    tenantdata = objT.GetTenantData(tenantCode);
                }
                // The helper uses the instance suffix, so employee lookups go to the same ERP
                // database as the service-order queries.
                DBHelper objdb = new DBHelper(tenantdata, DBHelper.DatabaseType.ERPDB, Suffix);
                List<eServicePlusEmployee> lstData = new List<eServicePlusEmployee>();


                // employeeCodes is sent exactly as given, as one string parameter. This method
                // does no splitting, trimming or validation of the codes.
                var lstParams = new List<System.Data.Common.DbParameter>()
                {
                    objdb.GetParameter("@Company", company),
                    objdb.GetParameter("@EmpCode", employeeCodes)
                 };

                using (DbDataReader drd = objdb.GetDataReader(eltaVex.Common.Entities.DBProperty.GetEmpNames,
                                                                    lstParams, CommandType.StoredProcedure, timeout))
                {
                    if (drd != null && drd.HasRows)
                    {
                        while (drd.Read())
                        {
                            eServicePlusEmployee eTechModel = new eServicePlusEmployee();

                            // Convert.ToString turns a DBNull code or name into an empty string,
                            // so neither field of an entry is null.
                            eTechModel.EmployeeCode = Convert.ToString(drd["EmpCode"]);
                            eTechModel.EmployeeName = Convert.ToString(drd["EmpName"]);

                            lstData.Add(eTechModel);
                        }
                    }
                }

                // The list has one entry per returned row, in reader order, and is empty when no
                // rows come back.
                return lstData;

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the employee details from the ERP DB.
        /// </summary>
        /// <param name="company">Company number.</param>
        /// <param name="tenantCode">TenantCode.</param>
        /// <param name="employeeCode">Employee code.</param>
        /// <returns>List of employee details.</returns>
        public List<EmployeeDetails> GetEmpDetails(string company, string tenantCode, string employeeCode)
        {
            try
            {
                // The tenantCode argument matters only on the first call to an instance built with
                // the parameterless constructor.
                if (tenantdata == null)
                {
                    var objT = new TenantHelper();
                    LogHandler.WriteLogs(" Get and set tenant data. " + tenantCode + " ");
                    tenantdata = objT.GetTenantData(tenantCode);
                }

                DBHelper objdb = new DBHelper(tenantdata, DBHelper.DatabaseType.ERPDB, Suffix);
                List<EmployeeDetails> lstData = new List<EmployeeDetails>();
                // A single employee code is sent. Every row returned is then tied to that code, as
                // the assignment below shows.
                var lstParams = new List<System.Data.Common.DbParameter>()
                {
                    objdb.GetParameter("@Company", company),
                    objdb.GetParameter("@EmpCode", employeeCode)
                 };

                using (DbDataReader drd = objdb.GetDataReader(eltaVex.Common.Entities.DBProperty.GetEmpDetails,
                                                                    lstParams, CommandType.StoredProcedure, timeout))
                {
                    if (drd != null && drd.HasRows)
                    {
                        while (drd.Read())
                        {
                            EmployeeDetails eModel = new EmployeeDetails();
                            // Every entry takes its code from the argument rather than from the
                            // row, so all rows returned for one call share the same EmployeeCode.
                            eModel.EmployeeCode = employeeCode;
                            eModel.EmployeeName = Convert.ToString(drd["EmpName"]);
                            // Each string field uses Convert.ToString, so DBNull email, culture or
                            // mobile columns give empty strings rather than null.
                            eModel.EmployeeEmail = Convert.ToString(drd["EmpEmailId"]);
                            eModel.EmpCulture = Convert.ToString(drd["EmpCulture"]);

                            // Foreman values come from the same row as the employee values, so
                            // each entry pairs the employee with one foreman record.
                            eModel.ForemanCode = Convert.ToString(drd["ForemanCode"]);
                            eModel.ForemanName = Convert.ToString(drd["ForemanName"]);
                            eModel.ForemanCulture = Convert.ToString(drd["ForemanCulture"]);
                            eModel.ForemanEmailId = Convert.ToString(drd["ForemanEmailId"]);

                            eModel.EmpMobile1 = Convert.ToString(drd["EmpMobile1"]);
                            eModel.EmpMobile2 = Convert.ToString(drd["EmpMobile2"]);

                            lstData.Add(eModel);
                        }
                    }
                }

                // An empty list is returned when the reader is null or has no rows. It is never
                // null on success.
                return lstData;
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Gets the service order segment details.
        /// </summary>
        /// <param name="tenantCode">Tenant Code.</param>
        /// <param name="SO">SO.</param>
        /// <param name="SOS">SOS.</param>
        /// <param name="company">Company number.</param>
        /// <returns>Service order segment details.</returns>
        public ServiceOrderSegmentDetails GetServiceOrderSegmentDetails(string tenantCode, string SO, int SOS, string company)
        {
            try
            {
                // The details object exists before any query work. It is returned empty if the
                // DataSet is null, has no tables or has no rows.
                var details = new ServiceOrderSegmentDetails();

                if (tenantdata == null)
                {
                    var objT = new TenantHelper();
                    LogHandler.WriteLogs(" Get and set tenant data. " + tenantCode + " ");
                    tenantdata = objT.GetTenantData(tenantCode);
                }

                DBHelper objdb = new DBHelper(tenantdata, DBHelper.DatabaseType.ERPDB, Suffix);

                // The segment number is sent as text, so segment 3 is passed as "3". Company and
                // service order go exactly as given.
                var lstParams = new List<System.Data.Common.DbParameter>()
                {
                    objdb.GetParameter("@Company", company),
                    objdb.GetParameter("@ServiceOrder", SO),
                    objdb.GetParameter("@ServiceSegment", Convert.ToString(SOS))
                 };

                // This call uses a DataSet and passes no timeout, unlike the reader-based queries,
                // which pass the instance timeout.
                using (DataSet ds = objdb.GetDataSet(eltaVex.Common.Entities.DBProperty.GetServiceOrderSegmentDetails,
                                                                    lstParams, CommandType.StoredProcedure))
                {
                    // Both the null check and the table count guard the Tables[0] access below,
                    // which would otherwise throw on a missing table.
                    if (ds != null && ds.Tables.Count > 0)
                    {
                        // Only the first row of the first table is read. When there is no row, the
                        // method returns an empty details object rather than null.
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            // SONo is not trimmed in this method, so padding from a fixed-width
                            // column stays in the value.
                            details.SONo = ds.Tables[0].Rows[0]["SONo"] != DBNull.Value ?
                                           ds.Tables[0].Rows[0]["SONo"].ToString() : string.Empty;
                            // SOSNo has no DBNull check, unlike the text fields around it, so a
                            // null segment number throws InvalidCastException.
                            details.SOSNo = Convert.ToInt32(ds.Tables[0].Rows[0]["SOSNo"]);
                            details.ServOfcDesc = ds.Tables[0].Rows[0]["ServiceOfficeDesc"] != DBNull.Value ?
                                      ds.Tables[0].Rows[0]["ServiceOfficeDesc"].ToString() : string.Empty;
                            details.SegStatusDesc = ds.Tables[0].Rows[0]["SegStatus"] != DBNull.Value ?
                                                 ds.Tables[0].Rows[0]["SegStatus"].ToString() : string.Empty;
                            // Blocked is kept as text, whatever type the column has. A bit column,
                            // for example, comes out as "True" or "False".
                            details.Blocked = ds.Tables[0].Rows[0]["Blocked"] != DBNull.Value ?
                                                      ds.Tables[0].Rows[0]["Blocked"].ToString() : string.Empty;
                            details.ServOfcId = ds.Tables[0].Rows[0]["ServiceOfficeCode"] != DBNull.Value ?
                                                     ds.Tables[0].Rows[0]["ServiceOfficeCode"].ToString() : string.Empty;

                            // DataRow values are never null, and DBNull.ToString() gives an empty
                            // string, so each of these customer fields comes out empty when its
                            // column is DBNull.
                            details.CustCode = ds.Tables[0].Rows[0]["CustCode"].ToString() ?? string.Empty;
                            details.CustName = ds.Tables[0].Rows[0]["CustName"].ToString() ?? string.Empty;
                            details.CustContactCode = ds.Tables[0].Rows[0]["CustContactCode"].ToString() ?? string.Empty;
                            details.CustContactName = ds.Tables[0].Rows[0]["CustContactName"].ToString() ?? string.Empty;
                            details.CustCulture = ds.Tables[0].Rows[0]["CustCulture"].ToString() ?? string.Empty;
                            details.CustEmailId = ds.Tables[0].Rows[0]["CustEmailId"].ToString() ?? string.Empty;
                            details.CustMobile = ds.Tables[0].Rows[0]["CustMobile"].ToString() ?? string.Empty;
                            // From here on, most text fields use the same pattern: DBNull gives
                            // string.Empty, and any other value gives its ToString text.
                            details.ServRepCode = ds.Tables[0].Rows[0]["ServRepCode"] != DBNull.Value ?
                                                     ds.Tables[0].Rows[0]["ServRepCode"].ToString() : string.Empty;
                            details.ServRepName = ds.Tables[0].Rows[0]["ServRepName"] != DBNull.Value ?
                                                     ds.Tables[0].Rows[0]["ServRepName"].ToString() : string.Empty;
                            details.CustUnit = ds.Tables[0].Rows[0]["CustUnit"] != DBNull.Value ?
                                                ds.Tables[0].Rows[0]["CustUnit"].ToString() : string.Empty;
                            details.UnitNo = ds.Tables[0].Rows[0]["UnitNo"] != DBNull.Value ?
                                                 ds.Tables[0].Rows[0]["UnitNo"].ToString() : string.Empty;
                            details.UnitDesc = ds.Tables[0].Rows[0]["UnitDesc"] != DBNull.Value ?
                                                 ds.Tables[0].Rows[0]["UnitDesc"].ToString() : string.Empty;
                            details.ModelNo = ds.Tables[0].Rows[0]["ModelNo"] != DBNull.Value ?
                                                 ds.Tables[0].Rows[0]["ModelNo"].ToString() : string.Empty;
                            details.ModelDesc = ds.Tables[0].Rows[0]["ModelDesc"] != DBNull.Value ?
                                                  ds.Tables[0].Rows[0]["ModelDesc"].ToString() : string.Empty;
                            details.SerialNo = ds.Tables[0].Rows[0]["SerialNo"] != DBNull.Value ?
                                                   ds.Tables[0].Rows[0]["SerialNo"].ToString() : string.Empty;
                            details.CompClass = ds.Tables[0].Rows[0]["CompClass"] != DBNull.Value ?
                                                   ds.Tables[0].Rows[0]["CompClass"].ToString() : string.Empty;
                            details.CompDesc = ds.Tables[0].Rows[0]["CompDesc"] != DBNull.Value ?
                                                   ds.Tables[0].Rows[0]["CompDesc"].ToString() : string.Empty;
                            details.ManufCode = ds.Tables[0].Rows[0]["ManufCode"] != DBNull.Value ?
                                                  ds.Tables[0].Rows[0]["ManufCode"].ToString() : string.Empty;
                            details.ManufDesc = ds.Tables[0].Rows[0]["ManufDesc"] != DBNull.Value ?
                                                   ds.Tables[0].Rows[0]["ManufDesc"].ToString() : string.Empty;
                            details.JobCode = ds.Tables[0].Rows[0]["JobCode"] != DBNull.Value ?
                                                  ds.Tables[0].Rows[0]["JobCode"].ToString() : string.Empty;
                            details.JobDesc = ds.Tables[0].Rows[0]["JobDesc"] != DBNull.Value ?
                                                  ds.Tables[0].Rows[0]["JobDesc"].ToString() : string.Empty;
                            details.ServiceType = ds.Tables[0].Rows[0]["ServiceType"] != DBNull.Value ?
                                                 ds.Tables[0].Rows[0]["ServiceType"].ToString() : string.Empty;
                            details.ServTypeDesc = ds.Tables[0].Rows[0]["ServiceTypeDesc"] != DBNull.Value ?
                                                 ds.Tables[0].Rows[0]["ServiceTypeDesc"].ToString() : string.Empty;
                            details.WorkAddrCode = ds.Tables[0].Rows[0]["WorksiteAddrCode"] != DBNull.Value ?
                                                  ds.Tables[0].Rows[0]["WorksiteAddrCode"].ToString() : string.Empty;
                            details.WorksiteAddress = ds.Tables[0].Rows[0]["WorkSiteAddr"] != DBNull.Value ?
                                                  ds.Tables[0].Rows[0]["WorkSiteAddr"].ToString() : string.Empty;
                            details.Location = ds.Tables[0].Rows[0]["Location"] != DBNull.Value ?
                                                  ds.Tables[0].Rows[0]["Location"].ToString() : string.Empty;
                            details.SegmentDesc = ds.Tables[0].Rows[0]["SegmentDesc"] != DBNull.Value ?
                                                 ds.Tables[0].Rows[0]["SegmentDesc"].ToString() : string.Empty;
                            // The date and time fields are converted to DateTime and then
                            // formatted with ToString(), so the text follows the current thread
                            // culture.
                            details.StartTime = ds.Tables[0].Rows[0]["StartTime"] != DBNull.Value ?
                                                    Convert.ToDateTime(ds.Tables[0].Rows[0]["StartTime"]).ToString() : string.Empty;
                            details.EndTime = ds.Tables[0].Rows[0]["EndTime"] != DBNull.Value ?
                                                   Convert.ToDateTime(ds.Tables[0].Rows[0]["EndTime"]).ToString() : string.Empty;
                            details.SerialCode = ds.Tables[0].Rows[0]["SerializeCode"] != DBNull.Value ?
                                                     ds.Tables[0].Rows[0]["SerializeCode"].ToString() : string.Empty;
                            details.SerialName = ds.Tables[0].Rows[0]["SerializeName"] != DBNull.Value ?
                                                     ds.Tables[0].Rows[0]["SerializeName"].ToString() : string.Empty;
                            details.SerialNo = ds.Tables[0].Rows[0]["SerialNo"] != DBNull.Value ?
                                                   ds.Tables[0].Rows[0]["SerialNo"].ToString() : string.Empty;
                            // PromiseDate and SOSCreatedDate use the same culture-dependent
                            // DateTime formatting as the start and end times.
                            details.PromiseDate = ds.Tables[0].Rows[0]["PromiseDate"] != DBNull.Value ?
                                                    Convert.ToDateTime(ds.Tables[0].Rows[0]["PromiseDate"]).ToString() : string.Empty;
                            // Complaint, cause and correction are copied as text without trimming,
                            // so any line breaks or padding in the database remain.
                            details.Complaint = ds.Tables[0].Rows[0]["Complaint"] != DBNull.Value ?
                                                   ds.Tables[0].Rows[0]["Complaint"].ToString() : string.Empty;
                            details.Cause = ds.Tables[0].Rows[0]["Cause"] != DBNull.Value ?
                                                  ds.Tables[0].Rows[0]["Cause"].ToString() : string.Empty;
                            details.Correction = ds.Tables[0].Rows[0]["Correction"] != DBNull.Value ?
                                                  ds.Tables[0].Rows[0]["Correction"].ToString() : string.Empty;
                            details.Coverage = ds.Tables[0].Rows[0]["Coverage"] != DBNull.Value ?
                                                   ds.Tables[0].Rows[0]["Coverage"].ToString() : string.Empty;
                            details.SOSCreatedDate = ds.Tables[0].Rows[0]["SOSCreatedDate"] != DBNull.Value ?
                                                Convert.ToDateTime(ds.Tables[0].Rows[0]["SOSCreatedDate"]).ToString() : String.Empty;
                            // Priority is set only when ProblemPriority is not DBNull, otherwise
                            // it keeps its default.
                            if (ds.Tables[0].Rows[0]["ProblemPriority"] != DBNull.Value)
                                details.Priority = Convert.ToInt32(ds.Tables[0].Rows[0]["ProblemPriority"]);

                            // This overwrites the WorksiteAddress that was read from WorkSiteAddr
                            // above, so the WorkAddr1 column is the value that ends up in the
                            // model and in WOSegAddr.
                            details.WorksiteAddress = ds.Tables[0].Rows[0]["WorkAddr1"] != DBNull.Value ?
                                                    ds.Tables[0].Rows[0]["WorkAddr1"].ToString() : string.Empty;
                            // Every remaining worksite part also falls back to string.Empty, so
                            // all parts used in the join below are non-null strings.
                            details.WorksiteAddress2 = ds.Tables[0].Rows[0]["WorkAddr2"] != DBNull.Value ?
                                                    ds.Tables[0].Rows[0]["WorkAddr2"].ToString() : string.Empty;
                            details.WorksiteApartment = ds.Tables[0].Rows[0]["WorkAptNum"] != DBNull.Value ?
                                            ds.Tables[0].Rows[0]["WorkAptNum"].ToString() : string.Empty;
                            details.WorksiteCity = ds.Tables[0].Rows[0]["WorkCity"] != DBNull.Value ?
                                                    ds.Tables[0].Rows[0]["WorkCity"].ToString() : string.Empty;
                            details.WorksitePost = ds.Tables[0].Rows[0]["WorkPost"] != DBNull.Value ?
                                                    ds.Tables[0].Rows[0]["WorkPost"].ToString() : string.Empty;
                            details.WorksiteState = ds.Tables[0].Rows[0]["WorkState"] != DBNull.Value ?
                                                    ds.Tables[0].Rows[0]["WorkState"].ToString() : string.Empty;
                            details.WorksiteZipcode = ds.Tables[0].Rows[0]["WorkZip"] != DBNull.Value ?
                                                    ds.Tables[0].Rows[0]["WorkZip"].ToString() : string.Empty;
                            details.WorksiteCountry = ds.Tables[0].Rows[0]["WorkCntry"] != DBNull.Value ?
                                                    ds.Tables[0].Rows[0]["WorkCntry"].ToString() : string.Empty;
                            details.WorksiteCounty = ds.Tables[0].Rows[0]["WorkCounty"] != DBNull.Value ?
                                                    ds.Tables[0].Rows[0]["WorkCounty"].ToString() : string.Empty;
                            details.WorksiteArea = ds.Tables[0].Rows[0]["WorkArea"] != DBNull.Value ?
                                                  ds.Tables[0].Rows[0]["WorkArea"].ToString() : string.Empty;

                            // EstHours has no DBNull check, so a null estimate throws.
                            details.EstHours = Convert.ToDouble(ds.Tables[0].Rows[0]["EstHours"]);

                            // Non-empty trimmed parts are joined with ", " in a fixed order:
                            // address, address 2, apartment, county, city, state, zip, country,
                            // area. For example, "12 Main St", "Springfield", "IL" and "62701",
                            // with the other parts empty, give "12 Main St, Springfield, IL,
                            // 62701, ". A trailing ", " stays unless an area is present.
                            StringBuilder workOrderAddress = new StringBuilder();

                            // Each Worksite value was set above to a string or string.Empty, so
                            // Trim cannot meet null here. Comparing the trimmed value with ""
                            // treats a part of only spaces as empty, so it adds nothing.
                            if (!(details.WorksiteAddress.Trim()).Equals(""))
                            {
                                workOrderAddress.Append(details.WorksiteAddress.Trim() + ", ");
                            }
                            if (!(details.WorksiteAddress2.Trim()).Equals(""))
                            {
                                workOrderAddress.Append(details.WorksiteAddress2.Trim() + ", ");
                            }
                            if (!(details.WorksiteApartment.Trim()).Equals(""))
                            {
                                workOrderAddress.Append(details.WorksiteApartment.Trim() + ", ");
                            }
                            // County comes before city in the joined text. For example, county
                            // "Cook" and city "Chicago" with nothing else give "Cook, Chicago, ".
                            if (!(details.WorksiteCounty.Trim()).Equals(""))
                            {
                                workOrderAddress.Append(details.WorksiteCounty.Trim() + ", ");
                            }
                            if (!(details.WorksiteCity.Trim()).Equals(""))
                            {
                                workOrderAddress.Append(details.WorksiteCity.Trim() + ", ");
                            }

                            if (!(details.WorksiteState.Trim()).Equals(""))
                            {
                                workOrderAddress.Append(details.WorksiteState.Trim() + ", ");
                            }

                            if (!(details.WorksiteZipcode.Trim()).Equals(""))
                            {
                                workOrderAddress.Append(details.WorksiteZipcode.Trim() + ", ");
                            }

                            if (!(details.WorksiteCountry.Trim()).Equals(""))
                            {
                                // Country is appended untrimmed, so surrounding spaces from the
                                // database stay in the joined address.
                                workOrderAddress.Append(details.WorksiteCountry + ", ");
                            }
                            if (!(details.WorksiteArea.Trim()).Equals(""))
                            {
                                workOrderAddress.Append(details.WorksiteArea.Trim());
                            }

                            // With every part empty, WOSegAddr is an empty string. Otherwise it is
                            // the joined text built above.
                            details.WOSegAddr = workOrderAddress.ToString();
                        }
                    }
                }
                // details is never null. An empty object looks the same whether the procedure
                // returned no tables or a table with no rows.
                return details;
            }
            catch (Exception)
            {
                throw;
            }
        }



        /// <summary>
        /// Gets foremen according to WorkOrderNumber.
        /// </summary>
        /// <param name="tenantCode">TenantCode.</param>
        /// <param name="company">Company number.</param>
        /// <param name="so">Service order number.</param>
        /// <param name="sos">Service order segment numbre.</param>
        /// <returns>Dictionary holding the work order foreman.</returns>
        public Dictionary<String, String> GetWorkOrderForeman(string tenantCode, string company, string so, int sos)
        {
            try
            {
                // Tenant data is loaded only when absent, as in the other query methods, so later
                // tenantCode arguments are ignored.
                if (tenantdata == null)
                {
                    var objT = new TenantHelper();
                    LogHandler.WriteLogs(" Get and set tenant data. " + tenantCode + " ");
                    tenantdata = objT.GetTenantData(tenantCode);
                }
                DBHelper objdb = new DBHelper(tenantdata, DBHelper.DatabaseType.ERPDB, Suffix);
                // The dictionary is returned empty when the reader is null or returns no rows.
                var dictionary = new Dictionary<string, string>();


                // The segment number is sent as text, so 5 becomes "5". The company and service
                // order strings are passed unchanged.
                var lstParams = new List<System.Data.Common.DbParameter>()
                {
                    objdb.GetParameter("@Company", company),
                    objdb.GetParameter("@ServiceOrder", so),
                    objdb.GetParameter("@ServiceSegment", Convert.ToString(sos))
                 };

                using (DbDataReader drd = objdb.GetDataReader(eltaVex.Common.Entities.DBProperty.GetWorkOrderForeman,
                                                                    lstParams, CommandType.StoredProcedure, timeout))
                {

                    if (drd != null && drd.HasRows)
                    {
                        // The result uses the single key "WOForeman", so a second row would make
                        // Add throw ArgumentException, which the catch rethrows. As an example of
                        // the header case, an empty WOForemanSeg with WOForemanHdr "F12" and
                        // WOForemanHdrName "North Crew" gives "North Crew (F12)". When both codes
                        // are empty, the value is "n/a".
                        while (drd.Read())
                        {
                            // The entry is built from the segment foreman when WOForemanSeg is
                            // non-empty, otherwise from the header foreman name and code,
                            // otherwise "n/a". Convert.ToString turns a DBNull column into an
                            // empty string, so a null column falls through to the next choice.
                            dictionary.Add("WOForeman", Convert.ToString(drd["WOForemanSeg"]) != null && Convert.ToString(drd["WOForemanSeg"]) != String.Empty ?
                                        Convert.ToString(drd["WOForemanSeg"]) + " (" + Convert.ToString(drd["WOForemanSeg"]) + ")" :
                                         Convert.ToString(drd["WOForemanHdr"]) != null && Convert.ToString(drd["WOForemanHdr"]) != String.Empty ?
                                        Convert.ToString(drd["WOForemanHdrName"]) + " (" + Convert.ToString(drd["WOForemanHdr"]) + ")" : "n/a");
                        }
                    }
                }

                // On success the caller receives either an empty dictionary or one holding the
                // single "WOForeman" entry.
                return dictionary;

            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion
    }
}
