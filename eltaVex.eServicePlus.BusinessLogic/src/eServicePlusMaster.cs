/*
 * Loads and saves a tenant's service order segments, users, employees, alarm texts and
 * notification setup through GenericRepository, passing the tenant code and the string
 * "eserviceplus" on every call. GetInputData gathers the run settings as a string dictionary, and
 * its comma-separated company and status values are the form GetArchiveServiceOrdersDetails
 * splits. The staging methods match incoming segments to stored rows by Company, trimmed Sono and
 * Sosno, then write updates and inserts in slices whose number comes from getBatchCount. The
 * archive methods chain by type: the rows selected for archiving are copied into archive entities,
 * which SaveSOSArchiveData inserts, while DeleteSOSArchiveDataInMaster removes segment rows. Each
 * data method builds its own repository, so no state is shared between calls.
 */
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Linq;
using eltaVex.Common.Entities;
using eltaVex.Data.Entities;
using eltavex.Common.Data;
using System.Configuration;

namespace eltaVex.eServicePlus.BusinessLogic
{
    /// <summary>
    /// Instances hold only the connection settings built by the constructors; every data method
    /// takes the tenant code as an argument.
    /// </summary>
    public class eServicePlusMaster
    {
        /// <summary>
        /// Built by both constructors from the TenantDB connection string entry and the DBOwner app
        /// setting.
        /// </summary>
        DefaultConfig defaultconnection = null;
        /// <summary>
        /// Set only by the constructor that takes a tenant code; it stays null after the
        /// parameterless constructor.
        /// </summary>
        TenantData tenantdata = null;
        /// <summary>
        /// If the TenantDB connection string or the DBOwner app setting is absent from the
        /// configuration file, the indexer returns null and the next property access or ToString
        /// throws NullReferenceException, so the object cannot be created.
        /// </summary>
        public eServicePlusMaster()
        {

            DefaultSetting defaultsetting = new DefaultSetting();
            defaultsetting.DefaultConnectionString = ConfigurationManager.ConnectionStrings["TenantDB"].ConnectionString;
            defaultsetting.DBProvider = ConfigurationManager.ConnectionStrings["TenantDB"].ProviderName;
            defaultsetting.DBOwner = ConfigurationManager.AppSettings["DBOwner"].ToString();
            // Options.Create wraps the settings object in an IOptions instance, the form passed to
            // DefaultConfig.
            defaultconnection = new DefaultConfig(Options.Create(defaultsetting));

        }
        /// <summary>
        /// Makes the same configuration reads as the parameterless constructor, then looks up the
        /// tenant by its code.
        /// </summary>
        public eServicePlusMaster(string tenantcode)
        {
            DefaultSetting defaultsetting = new DefaultSetting();
            defaultsetting.DefaultConnectionString = ConfigurationManager.ConnectionStrings["TenantDB"].ConnectionString;
            defaultsetting.DBProvider = ConfigurationManager.ConnectionStrings["TenantDB"].ProviderName;
            defaultsetting.DBOwner = ConfigurationManager.AppSettings["DBOwner"].ToString();
            defaultconnection = new DefaultConfig(Options.Create(defaultsetting));
            TenantHelper th = new TenantHelper();
            this.tenantdata = th.GetTenantData(tenantcode);
        }

        #region Get InputData   
        /// <summary>
        /// Builds the settings dictionary for one tenant run: 16 entries, made up of the tenant
        /// code, a company list and 14 values read from the application config table. Because
        /// getValuebyKey throws for an absent key, every one of the 14 config keys must exist or
        /// the whole call fails; no partial dictionary is returned.
        /// </summary>
        public Dictionary<string, string> GetInputData(string tenantcode)
        {
            Dictionary<string, string> data = null;

            try
            {
                // Passes user id 0, so only company rows whose UserId is 0 and whose IsDelete is
                // false are read.
                List<eServicePlusCompanyAndServiceCenterDetail> companyDetails = GetUserCompanies(0, tenantcode);
                // Grouping by Company keeps each company name once, in first-seen order; rows for
                // C1, C1 and C2 give {C1, C2}.
                string[] company = companyDetails.GroupBy(x => x.Company).Select(item => item.Key).ToArray();
                string companyList = string.Empty;
                // With no rows the array is empty and "Company" maps to an empty string; otherwise
                // the joined value looks like "C1,C2".
                if (company != null && company.Length > 0)
                {
                    companyList = string.Join(",", company);

                }
                List<eServicePlusApplicationConfig> applistconfig = GeteServicePlusApplicationConfig(tenantcode);
                // Several dictionary keys differ from the config keys they read: OrderStatus comes
                // from ShowSOSByStatus, WarrantyExpDays from WarrantyExpNotify, AllowExpWarranty
                // from AllowInActiveExpWarr, Suffix from eServicePlusSuffix and IDMTokenService
                // from IdmTokenAttributeService. Every value is the raw string stored in its
                // config row.
                data = new Dictionary<string, string>
                {
                    {"TenantCode", tenantcode},
                    { "Company", companyList},
                    { "BatchSize",getValuebyKey(applistconfig,"BatchSize")},
                    { "OrderStatus",getValuebyKey(applistconfig,"ShowSOSByStatus")},
                    { "AllowIsBlocked",getValuebyKey(applistconfig,"AllowIsBlocked") },
                    { "WarrantyExpDays" ,getValuebyKey(applistconfig, "WarrantyExpNotify")},
                    { "AllowExpWarranty" , getValuebyKey(applistconfig, "AllowInActiveExpWarr") },
                    { "Suffix" , getValuebyKey(applistconfig, "eServicePlusSuffix") },
                    { "SMTPAuthPwd" , getValuebyKey(applistconfig, "SMTPAuthPwd") },
                    { "SMTPAuthUser" , getValuebyKey(applistconfig, "SMTPAuthUser") },
                    { "SMTPPort" , getValuebyKey(applistconfig, "SMTPPort") },
                    { "SMTPServer" , getValuebyKey(applistconfig, "SMTPServer") },
                    { "IsSSL" , getValuebyKey(applistconfig, "IsSSL") },
                    { "AdminEmailId" , getValuebyKey(applistconfig, "AdminEmailId") },
                    { "IDMTokenService" , getValuebyKey(applistconfig, "IdmTokenAttributeService") },
                    { "UseEltaVexJob" , getValuebyKey(applistconfig, "UseEltaVexJob") }
                };

            }




            catch (Exception)
            {

                throw;
            }
            return data;

        }

        /// <summary>
        /// Reads every application config row for the tenant into a list, so getValuebyKey can
        /// search it many times without returning to the repository.
        /// </summary>
        public List<eServicePlusApplicationConfig> GeteServicePlusApplicationConfig(string tenantCode)
        {
            IEnumerable<eServicePlusApplicationConfig> config;

            GenericRepository<eServicePlusApplicationConfig> configRepo = new GenericRepository<eServicePlusApplicationConfig>();
            try
            {
                config = configRepo.GetAll(tenantCode, "eserviceplus");
                List<eServicePlusApplicationConfig> configList = config.ToList();

                return configList;
            }

            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Looks up a key without regard to letter case by lowercasing both the row key and the
        /// requested key, so "batchsize" finds a row keyed "BatchSize". When several rows match,
        /// List.Find returns the first of them.
        /// </summary>
        public string getValuebyKey(List<eServicePlusApplicationConfig> applicationconfig, string key)
        {
            string result;
            try
            {
                // When no row matches, Find returns null and reading Value throws
                // NullReferenceException; the catch below turns that into an Exception whose
                // message names the key.
                result = applicationconfig.Find(x => x.Key.ToLower() == key.ToLower()).Value;

            }
            catch (Exception ex)
            {

                throw new Exception("Error in access a config key :" + key + " missing or wrong spelled -" + ex.Message);
            }
            return result;
        }
        #endregion


        #region User Entities



        /// <summary>
        /// Returns the company and service center rows stored for one user id that are not flagged
        /// deleted.
        /// </summary>
        public List<eServicePlusCompanyAndServiceCenterDetail> GetUserCompanies(int userId, string tenantCode)
        {
            GenericRepository<eServicePlusCompanyAndServiceCenterDetail> comRepo = new GenericRepository<eServicePlusCompanyAndServiceCenterDetail>();
            try
            {

                // Distinct, here and on the next line, compares with the entity's own equality;
                // unless the type overrides Equals, that is reference equality, which removes only
                // repeated references and not rows with equal values.
                IEnumerable<eServicePlusCompanyAndServiceCenterDetail> userCompany = comRepo.Get(tenantCode, "eserviceplus", p => p.UserId == userId && p.IsDelete == false).Distinct();
                List<eServicePlusCompanyAndServiceCenterDetail> userCompanies = (userCompany.Distinct()).ToList();
                return userCompanies;
            }


            catch (Exception)
            {
                throw;
            }





        }

        #endregion



        #region eServicePlus User Entities

        /// <summary>
        /// Returns users that are not flagged deleted and whose EmpCompany is not the string "0".
        /// </summary>
        public List<eServicePlusUser> GetUsers(string tenantCode)
        {
            GenericRepository<eServicePlusUser> userRepo = new GenericRepository<eServicePlusUser>();
            try
            {

                IEnumerable<eServicePlusUser> user = userRepo.Get(tenantCode, "eserviceplus", p => p.IsDelete == false && p.EmpCompany != "0").Distinct();
                List<eServicePlusUser> users = (user.Distinct()).ToList();
                return users;

            }

            catch (Exception)
            {
                throw;
            }




        }
        #endregion



        #region eServicePlus Employee Entities

        /// <summary>
        /// Returns every employee calendar row that is not flagged deleted, across all employees of
        /// the tenant.
        /// </summary>
        public List<eServicePlusEmployeeCalendar> GetEmployeeCalendar(string tenantCode)
        {
            GenericRepository<eServicePlusEmployeeCalendar> calendarRepo = new GenericRepository<eServicePlusEmployeeCalendar>();
            try
            {

                IEnumerable<eServicePlusEmployeeCalendar> calendar = calendarRepo.Get(tenantCode, "eserviceplus", p => p.IsDelete == false).Distinct();

                List<eServicePlusEmployeeCalendar> empcalendar = (calendar).ToList();
                return empcalendar;
            }

            catch (Exception)
            {
                throw;
            }




        }

        /// <summary>
        /// Matches Company exactly against the given value; a comma-separated list is not split
        /// here, so "C1,C2" matches only a row whose Company is that whole string.
        /// </summary>
        public List<eServicePlusEmployee> GetEmployees(string tenantCode, string company)
        {
            GenericRepository<eServicePlusEmployee> userRepo = new GenericRepository<eServicePlusEmployee>();
            try
            {

                IEnumerable<eServicePlusEmployee> user = userRepo.Get(tenantCode, "eserviceplus", p => p.Company == company).Distinct();
                List<eServicePlusEmployee> users = user.ToList();
                return users;

            }


            catch (Exception)
            {
                throw;
            }




        }

        /// <summary>
        /// Applies one incoming batch of segments to the stored rows of one company in three passes
        /// and returns how many rows it wrote. Rows with StatusCode 0 update only Status and
        /// StatusCode of a stored match, with one Update per row. Other rows that match a stored
        /// row by Company, trimmed Sono and Sosno replace it, keeping its id and creation stamp.
        /// Rows left over are inserted, but only if their StatusCode is in orderStatus.
        /// </summary>
        public int SaveServiceOrderSegmentsInStaging(List<MstSegmentData> orderList, string tenantCode, int batchSize, string company, List<string> orderStatus)
        {
            GenericRepository<MstSegmentData> mstOrderRepo = new GenericRepository<MstSegmentData>();
            try
            {

                int count = 0;
                int updatedOrderListTotalCount = 0;
                double batchCount = 0;
                int updatedOrderCount = 0;
                int insertCount = 0;
                List<MstSegmentData> updatedOrderList = new List<MstSegmentData>();
                // Status-code-0 rows are handled first and one at a time; a row with no stored
                // match is dropped without being counted.
                List<MstSegmentData> updatedStatusOrderList = orderList.Where(n => n.StatusCode == 0).ToList();
                if (updatedStatusOrderList != null && updatedStatusOrderList.Count > 0)
                {
                    foreach (MstSegmentData itm in updatedStatusOrderList)
                    {
                        // Sono is compared as given in this lookup; the later passes compare
                        // trimmed Sono values.
                        MstSegmentData orderItm = mstOrderRepo.Get(tenantCode, "eserviceplus", p => p.Sono == itm.Sono && p.Sosno == itm.Sosno && p.Company == company).FirstOrDefault();
                        if (orderItm != null)
                        {
                            orderItm.Status = itm.Status;
                            orderItm.StatusCode = itm.StatusCode;
                            orderItm.ModifiedOn = DateTime.UtcNow;
                            orderItm.ModifiedBy = "utility";
                            // Only Status, StatusCode and the modified stamp change on the stored
                            // row; its other columns keep their stored values.
                            mstOrderRepo.Update(orderItm, orderItm.SegmentDataId, tenantCode, "eserviceplus");

                            count++;
                        }
                    }
                }
                // From here on the zero-status rows are excluded, so they are never inserted as
                // new rows, even when no stored match was found.
                orderList = orderList.Where(n => n.StatusCode != 0).ToList();
                // All stored rows of the company are loaded once and matched in memory, so the
                // work grows with stored rows times incoming rows.
                List<MstSegmentData> existingOrders = mstOrderRepo.Get(tenantCode, "eserviceplus", m => m.Company == company).ToList();
                // A stored row counts as matched when some incoming row has Company equal to the
                // company argument and the same trimmed Sono and Sosno.
                List<MstSegmentData> existingMatchingList = existingOrders.Where(n => orderList.Any(m => m.Company == company && m.Sono.Trim() == n.Sono.Trim() && m.Sosno == n.Sosno)).ToList();
                if (existingMatchingList.Count > 0)
                {
                    foreach (MstSegmentData itm in existingMatchingList)
                    {
                        // The incoming object itself is changed and queued, so the caller's list
                        // items end up carrying the stored SegmentDataId and creation stamp; if
                        // several incoming rows share a key, only the first of them is used.
                        MstSegmentData orderItm = orderList.Where(n => n.Company == itm.Company && n.Sono.Trim() == itm.Sono.Trim() && n.Sosno == itm.Sosno).ToList()[0];
                        orderItm.SegmentDataId = itm.SegmentDataId;

                        orderItm.CreatedOn = itm.CreatedOn;
                        orderItm.CreatedBy = itm.CreatedBy;
                        orderItm.ModifiedOn = DateTime.UtcNow;
                        orderItm.ModifiedBy = "utility";
                        updatedOrderList.Add(orderItm);
                    }
                    updatedOrderListTotalCount = updatedOrderList.Count;
                }
                // Incoming rows whose key matches no matched stored row are insert candidates;
                // this test does not look at the incoming row's own Company.
                List<MstSegmentData> insertOrderList = orderList.Where(n => !existingMatchingList.Any(m => m.Company == company && m.Sono.Trim() == n.Sono.Trim() && m.Sosno == n.Sosno)).ToList();

                if (insertOrderList != null && insertOrderList.Count > 0)
                {
                    // Only new rows are filtered by status; the updates above are applied whatever
                    // the status. Example: with orderStatus {"10","20"}, a new row with StatusCode
                    // 30 is skipped, while a stored row moving to 30 is still updated.
                    insertOrderList = insertOrderList.Where(n => orderStatus.Contains(n.StatusCode.ToString().Trim())).ToList();
                }


                insertCount = insertOrderList.Count;
                if (updatedOrderList != null && updatedOrderList.Count > 0)
                {

                    // Adds the second-pass updates to the zero-status updates counted earlier;
                    // inserts are added further down.
                    count += updatedOrderList.Count;
                    updatedOrderCount = updatedOrderListTotalCount;
                    batchCount = getBatchCount(updatedOrderCount, batchSize);

                    // Each pass takes one slice of batchSize rows; 250 updates with batchSize 100
                    // give a batch count of 3 and slices of 100, 100 and 50.
                    for (int j = 0; j < batchCount; j++)
                    {
                        List<MstSegmentData> InsertORUpdate = updatedOrderList.Skip(j * batchSize).Take(batchSize).ToList();
                        mstOrderRepo.UpdateRange(InsertORUpdate, tenantCode, "eserviceplus");
                    }
                }
                if (insertOrderList != null && insertOrderList.Count > 0)
                {

                    count += insertOrderList.Count;
                    updatedOrderCount = insertCount;
                    batchCount = getBatchCount(updatedOrderCount, batchSize);
                    // Inserted rows get a fresh creation stamp, while their ModifiedOn and
                    // ModifiedBy keep the incoming values.
                    insertOrderList.ForEach((n) => n.CreatedOn = DateTime.UtcNow);
                    insertOrderList.ForEach((n) => n.CreatedBy = "utility");
                    for (int j = 0; j < batchCount; j++)
                    {
                        List<MstSegmentData> InsertORUpdate = insertOrderList.Skip(j * batchSize).Take(batchSize).ToList();
                        mstOrderRepo.InsertRange(InsertORUpdate, tenantCode, "eserviceplus");
                    }
                }


                // Example: one zero-status row found, two stored matches and one accepted new row
                // give 1 + 2 + 1 = 4.
                return count;

            }
            catch (Exception ex)
            {
                throw ex;
            }




        }

        /// <summary>
        /// Works like the second pass of SaveServiceOrderSegmentsInStaging, without the zero-status
        /// pass and without inserts: incoming rows that match a stored row of the company by
        /// trimmed Sono and Sosno replace it, keeping its id and creation stamp, and all other rows
        /// are ignored, whatever their status. Returns the number of stored rows rewritten, or 0
        /// when nothing matched.
        /// </summary>
        public int UpdateSOSNewFieldsInStaging(List<MstSegmentData> orderList, string tenantCode, int batchSize, string company)
        {
            GenericRepository<MstSegmentData> mstOrderRepo = new GenericRepository<MstSegmentData>();
            try
            {

                int count = 0;
                double batchCount = 0;
                int updatedOrderCount = 0;
                List<MstSegmentData> updatedOrderList = new List<MstSegmentData>();
                List<MstSegmentData> existingOrders = mstOrderRepo.Get(tenantCode, "eserviceplus", m => m.Company == company).ToList();
                List<MstSegmentData> existingMatchingList = existingOrders.Where(n => orderList.Any(m => m.Company == company && m.Sono.Trim() == n.Sono.Trim() && m.Sosno == n.Sosno)).ToList();
                if (existingMatchingList.Count > 0)
                {
                    foreach (MstSegmentData itm in existingMatchingList)
                    {
                        // As in the save method, the incoming object is changed in place and
                        // queued for UpdateRange.
                        MstSegmentData orderItm = orderList.Where(n => n.Company == itm.Company && n.Sono.Trim() == itm.Sono.Trim() && n.Sosno == itm.Sosno).ToList()[0];
                        orderItm.SegmentDataId = itm.SegmentDataId;
                        orderItm.CreatedOn = itm.CreatedOn;
                        orderItm.CreatedBy = itm.CreatedBy;
                        orderItm.ModifiedOn = DateTime.UtcNow;
                        orderItm.ModifiedBy = "utility";

                        updatedOrderList.Add(orderItm);

                    }
                    count = updatedOrderList.Count;
                }
                if (updatedOrderList != null && updatedOrderList.Count > 0)
                {
                    updatedOrderCount = count;
                    batchCount = getBatchCount(updatedOrderCount, batchSize);

                    for (int j = 0; j < batchCount; j++)
                    {
                        List<MstSegmentData> InsertORUpdate = updatedOrderList.Skip(j * batchSize).Take(batchSize).ToList();
                        mstOrderRepo.UpdateRange(InsertORUpdate, tenantCode, "eserviceplus");

                    }
                }
                return count;

            }
            catch (Exception)
            {
                throw;
            }




        }

        /// <summary>
        /// Returns how many slices of batchSize cover totalSize items, as a double for the loops
        /// that call it. When batchSize is larger than totalSize the result is 1, including when
        /// totalSize is 0, so callers that do not check for an empty list still run one pass over
        /// an empty slice. Example: 250 and 100 give 2.5, which becomes 3; 200 and 100 give exactly
        /// 2.
        /// </summary>
        public double getBatchCount(int totalSize, int batchSize)
        {
            double batchCount = 0;
            try
            {
                batchCount = totalSize / Convert.ToDouble(batchSize);
                // The first branch finds a "." in the culture-formatted number. Under a culture
                // that uses "," as the decimal separator it is skipped, and Math.Ceiling rounds
                // up instead, so 2.5 also gives 3.
                if (Convert.ToString(batchCount).Contains("."))
                {
                    // Taking the digits before "." and adding one rounds any fractional quotient
                    // up; 7 items in slices of 3 format as 2.33..., giving 2 + 1 = 3.
                    batchCount = batchSize > totalSize ? 1 : Convert.ToInt32(batchCount.ToString().Split('.')[0]) + 1;
                }
                else
                {
                    // A whole quotient such as 300 / 100 = 3 has no decimal point and stays 3.
                    batchCount = batchSize > totalSize ? 1 : Math.Ceiling(batchCount);
                }
            }


            catch (Exception)
            {
                throw;
            }
            return batchCount;
        }

        /// <summary>
        /// Returns the company rows to archive from comma-separated company and status lists. A row
        /// whose StatusCode is not in the status list is always selected. When allowIsBlocked is
        /// "no" in any letter case, a row whose status is in the list is also selected if any of
        /// its three block flags is true. Example: with list "10,20", a row with status 20 and
        /// IsBlockedCredit true is selected for "no" and kept for any other value.
        /// </summary>
        public List<MstSegmentData> GetArchiveServiceOrdersDetails(string tenantCode, string orderStatus, string allowIsBlocked, string company)
        {
            List<MstSegmentData> res = new List<MstSegmentData>();
            GenericRepository<MstSegmentData> mstSOSRepo = new GenericRepository<MstSegmentData>();
            try
            {
                // The codes are trimmed, so a list like "10, 20" yields "10" and "20".
                string[] myInClause = orderStatus.Split(",").Select(s => s.Trim()).ToArray();
                // Company names are not trimmed, so "C1, C2" yields " C2" with a leading space,
                // which does not equal a company named "C2".
                string[] companyINCluase = company.Split(",");
                if (allowIsBlocked.ToLower() == "no")
                {
                    res = mstSOSRepo.Get(tenantCode, "eserviceplus", p => companyINCluase.Contains(p.Company) && (!myInClause.Contains(Convert.ToString(p.StatusCode)) || p.IsBlockedCredit == true || p.IsBlockedEstSeg == true || p.IsBlockedEstHdr == true)).ToList();
                }
                else
                {
                    res = mstSOSRepo.Get(tenantCode, "eserviceplus", p => companyINCluase.Contains(p.Company) && !myInClause.Contains(Convert.ToString(p.StatusCode))).ToList();
                }


            }
            catch (Exception)
            {
                throw;
            }
            return res;
        }



        /// <summary>
        /// Copies each segment row field by field into a new archive entity and stamps ArchiveDate
        /// with the current UTC time; a null or empty list gives an empty list. A field added to
        /// both entities must also be copied here, or the archive copy leaves it at its default.
        /// </summary>
        public List<MstSegmentDataArchive> setMstSegmentDataArchive(List<MstSegmentData> archiveSOSMasterData)
        {
            List<MstSegmentDataArchive> sosArchiveModel = new List<MstSegmentDataArchive>();
            try
            {
                if (archiveSOSMasterData != null && archiveSOSMasterData.Count > 0)
                {
                    foreach (MstSegmentData itm in archiveSOSMasterData)
                    {
                        MstSegmentDataArchive sos = new MstSegmentDataArchive();
                        sos.ActHours = itm.ActHours;
                        sos.ActWar = itm.ActWar;
                        sos.AddressM = itm.AddressM;
                        sos.HeaderAddressM = itm.HeaderAddressM;
                        sos.AllocatedTechCount = itm.AllocatedTechCount;
                        sos.ApartNo = itm.ApartNo;
                        sos.HeaderApartNo = itm.HeaderApartNo;
                        // DateTime.UtcNow is read once per row, so the rows of one call can carry
                        // slightly different archive times.
                        sos.ArchiveDate = DateTime.UtcNow;
                        sos.HeaderArea = itm.HeaderArea;
                        sos.IsBlockedCredit = itm.IsBlockedCredit;
                        sos.IsBlockedEstHdr = itm.IsBlockedEstHdr;
                        sos.IsBlockedEstSeg = itm.IsBlockedEstSeg;
                        sos.Boparts = itm.Boparts;
                        sos.City = itm.City;
                        sos.Company = itm.Company;
                        sos.CompClass = itm.CompClass;
                        sos.CompDesc = itm.CompDesc;
                        sos.Country = itm.Country;
                        sos.County = itm.County;
                        sos.CountyDesc = itm.CountyDesc;
                        sos.HeaderCity = itm.HeaderCity;
                        sos.HeaderCountry = itm.HeaderCountry;
                        sos.HeaderCounty = itm.HeaderCounty;
                        sos.HeaderCountyDesc = itm.HeaderCountyDesc;
                        sos.CreatedBy = itm.CreatedBy;
                        sos.CreatedOn = itm.CreatedOn;
                        sos.CustCode = itm.CustCode;
                        sos.CustContact = itm.CustContact;
                        sos.CustName = itm.CustName;
                        sos.CustUnit = itm.CustUnit;
                        sos.Edate = itm.Edate;
                        sos.EquipDesc = itm.EquipDesc;
                        sos.EstHours = itm.EstHours;
                        sos.ForemanCode = itm.ForemanCode;
                        sos.ForemanName = itm.ForemanName;
                        sos.InActWar = itm.InActWar;
                        sos.InvToCustCode = itm.InvToCustCode;
                        sos.InvToCustName = itm.InvToCustName;
                        sos.JobCode = itm.JobCode;
                        sos.JobDesc = itm.JobDesc;
                        sos.Mfg = itm.Mfg;
                        sos.MfgDesc = itm.MfgDesc;
                        sos.Model = itm.Model;
                        sos.ModelDesc = itm.ModelDesc;
                        sos.ModifiedBy = itm.ModifiedBy;
                        sos.ModifiedOn = itm.ModifiedOn;
                        sos.Percentage = itm.Percentage;
                        sos.Priority = itm.Priority;
                        sos.PrmsDate = itm.PrmsDate;
                        sos.SchHours = itm.SchHours;
                        sos.Sdate = itm.Sdate;
                        sos.SegDesc = itm.SegDesc;
                        sos.SerialNo = itm.SerialNo;
                        sos.ServCntr = itm.ServCntr;
                        sos.ServCntrDesc = itm.ServCntrDesc;
                        // ServPlanning goes through Convert.ToDateTime, which gives
                        // DateTime.MinValue for a null value.
                        sos.ServPlanning = Convert.ToDateTime(itm.ServPlanning);
                        sos.Sono = itm.Sono;
                        sos.Sosno = itm.Sosno;
                        sos.State = itm.State;
                        sos.HeaderState = itm.HeaderState;
                        sos.Status = itm.Status;
                        sos.StatusCode = itm.StatusCode;
                        sos.TechCode = itm.TechCode;
                        sos.TechName = itm.TechName;
                        sos.UnitNo = itm.UnitNo;
                        sos.ZipCode = itm.ZipCode;
                        sos.HeaderZipCode = itm.HeaderZipCode;
                        sos.WCode = itm.WCode;
                        sos.CreationDate = itm.CreationDate;
                        sos.SegCreationDate = itm.SegCreationDate;
                        sos.IsMonthlyOrder = itm.IsMonthlyOrder;
                        sos.ServiceTypeCode = itm.ServiceTypeCode;
                        sos.ServiceTypeDesc = itm.ServiceTypeDesc;
                        sosArchiveModel.Add(sos);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return sosArchiveModel;
        }

        /// <summary>
        /// Inserts the archive rows with one InsertRange call per slice of batchSize; an empty list
        /// still makes one call with an empty slice, because getBatchCount returns 1 for it.
        /// </summary>
        public void SaveSOSArchiveData(List<MstSegmentDataArchive> orderList, string tenantCode, int batchSize)
        {
            GenericRepository<MstSegmentDataArchive> mstSOSRepo = new GenericRepository<MstSegmentDataArchive>();
            try
            {

                int updatedOrderCount = orderList.Count;
                double batchCount = getBatchCount(updatedOrderCount, batchSize);

                for (int j = 0; j < batchCount; j++)
                {
                    List<MstSegmentDataArchive> sosArchiveOrder = orderList.Skip(j * batchSize).Take(batchSize).ToList();
                    mstSOSRepo.InsertRange(sosArchiveOrder, tenantCode, "eserviceplus");


                }



            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Removes the given segment rows through DeleteRange, batchSize rows per call, using the
        /// same slicing as SaveSOSArchiveData.
        /// </summary>
        public void DeleteSOSArchiveDataInMaster(List<MstSegmentData> orderList, string tenantCode, int batchSize)
        {
            GenericRepository<MstSegmentData> mstSOSRepo = new GenericRepository<MstSegmentData>();
            try
            {

                int updatedOrderCount = orderList.Count;
                double batchCount = getBatchCount(updatedOrderCount, batchSize);
                for (int j = 0; j < batchCount; j++)
                {
                    List<MstSegmentData> sosDeleteOrder = orderList.Skip(j * batchSize).Take(batchSize).ToList();
                    mstSOSRepo.DeleteRange(sosDeleteOrder, tenantCode, "eserviceplus");


                }


            }
            catch (Exception)
            {
                throw;
            }

        }









        /// <summary>
        /// Refreshes the description and name columns of the company's stored rows from the
        /// incoming list, matching on Sono and Sosno as given, without trimming. When several
        /// incoming rows share a key the first one wins, and stored rows with no match keep their
        /// descriptions.
        /// </summary>
        public void UpdateServiceOrderSegmentsDescInStaging(List<UpdatedSOSData> updatedOrderList, string tenantCode, int batchSize, string company)
        {
            GenericRepository<MstSegmentData> mstOrderRepo = new GenericRepository<MstSegmentData>();
            try
            {
                IEnumerable<MstSegmentData> orderDescData = mstOrderRepo.Get(tenantCode, "eserviceplus", x => x.Company == company);
                // Count() enumerates the loaded rows; when there are none, nothing is written.
                int totalCount = orderDescData.Count();
                if (totalCount > 0)
                {

                    foreach (MstSegmentData itm in orderDescData)
                    {

                        List<UpdatedSOSData> orderDescItem = updatedOrderList.Where(n => n.Sono == itm.Sono && n.Sosno == itm.Sosno).ToList();
                        if (orderDescItem != null && orderDescItem.Count() > 0)
                        {
                            UpdatedSOSData sosDscModel = orderDescItem[0];
                            itm.EquipDesc = sosDscModel.EquipDesc;
                            itm.CompDesc = sosDscModel.CompDesc;
                            itm.MfgDesc = sosDscModel.MfgDesc;
                            itm.JobDesc = sosDscModel.JobDesc;
                            itm.CustName = sosDscModel.CustName;
                            itm.InvToCustName = sosDscModel.InvToCustName;
                            itm.ServCntrDesc = sosDscModel.ServCntrDesc;
                            itm.TechName = sosDscModel.TechName;
                            itm.ForemanName = sosDscModel.ForemanName;
                            itm.CountyDesc = sosDscModel.CountyDesc;
                            itm.SegDesc = sosDscModel.SegDesc;
                            itm.ModelDesc = sosDscModel.ModelDesc;
                            itm.HeaderCountyDesc = sosDscModel.HeaderCountyDesc;
                            itm.ModifiedOn = DateTime.UtcNow;
                            itm.ModifiedBy = "utility";
                        }
                    }

                    // Every stored row of the company is written back, changed or not; 1,000
                    // stored rows with batchSize 200 give five UpdateRange calls even if only one
                    // description changed.
                    double batchCount = getBatchCount(totalCount, batchSize);
                    for (int j = 0; j < batchCount; j++)
                    {
                        List<MstSegmentData> InsertORUpdate = orderDescData.Skip(j * batchSize).Take(batchSize).ToList();
                        mstOrderRepo.UpdateRange(InsertORUpdate, tenantCode, "eserviceplus");

                    }
                }
            }
            catch (Exception)
            {
                throw;
            }




        }

        /// <summary>
        /// Passes the whole list to UpdateRange in a single call, without the batching used by the
        /// segment methods.
        /// </summary>
        public void UpdateEmpName(List<eServicePlusUser> mstUserList, string tenantCode)
        {
            GenericRepository<eServicePlusUser> mstUserRepo = new GenericRepository<eServicePlusUser>();
            try
            {

                mstUserRepo.UpdateRange(mstUserList, tenantCode, "eserviceplus");

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Reads all alarm text rows of the tenant and keeps those of the given company whose
        /// RecordStatus is not true and whose ComplaintText is not the empty string.
        /// </summary>
        public List<MstSegmentTextAlarms> GetAllComplaintText(string company, string tenantCode)
        {
            GenericRepository<MstSegmentTextAlarms> mstAlarmSegRepo = new GenericRepository<MstSegmentTextAlarms>();
            try
            {

                List<MstSegmentTextAlarms> complaintData = mstAlarmSegRepo.GetAll(tenantCode, "eserviceplus").Where(x => x.Company == company && x.RecordStatus != true && x.ComplaintText != "").ToList();
                return complaintData;

            }
            catch (Exception)
            {
                throw;
            }

        }
        /// <summary>
        /// Keys the tenant's alarm codes by AlarmCode with the default case-sensitive string
        /// comparer; two rows with the same AlarmCode make ToDictionary throw ArgumentException,
        /// which fails the whole call.
        /// </summary>
        public Dictionary<string, MstAlarmCode> GetAllAlarmCode(string tenantCode)
        {
            GenericRepository<MstAlarmCode> mstAlarmCodeRepo = new GenericRepository<MstAlarmCode>();
            try
            {

                Dictionary<string, MstAlarmCode> alarmCodeData = mstAlarmCodeRepo.GetAll(tenantCode, "eserviceplus").ToDictionary(x => x.AlarmCode, x => x);
                return alarmCodeData;

            }
            catch (Exception)
            {
                throw;
            }

        }
        /// <summary>
        /// Writes the alarm text rows with UpdateRange, batchSize rows per call; nothing is
        /// inserted here.
        /// </summary>
        public void SaveAlarmCodeDetails(List<MstSegmentTextAlarms> alarmCodeDetailsList, string tenantCode, int batchSize)
        {
            GenericRepository<MstSegmentTextAlarms> mstAlarmSegRepo = new GenericRepository<MstSegmentTextAlarms>();
            try
            {

                int totalSize = alarmCodeDetailsList.Count;
                double batchCount = 0;
                List<MstSegmentData> listsos = new List<MstSegmentData>();




                batchCount = getBatchCount(totalSize, batchSize);

                for (int i = 0; i < batchCount; i++)
                {
                    List<MstSegmentTextAlarms> mstAlarmData = alarmCodeDetailsList.Skip(i * batchSize).Take(batchSize).ToList();
                    mstAlarmSegRepo.UpdateRange(mstAlarmData, tenantCode, "eserviceplus");
                }

            }
            catch (Exception ex)
            {

                throw ex;
            }




        }
        /// <summary>
        /// Sends the whole employee list to UpdateRange in one call, with no slicing.
        /// </summary>
        public void UpdateEmployees(List<eServicePlusEmployee> mstEmployeeList, string tenantCode)
        {
            GenericRepository<eServicePlusEmployee> mstempRepo = new GenericRepository<eServicePlusEmployee>();
            try
            {

                mstempRepo.UpdateRange(mstEmployeeList, tenantCode, "eserviceplus");
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Sends the whole employee list to InsertRange in one call, with no slicing.
        /// </summary>
        public void InsertEmployees(List<eServicePlusEmployee> mstEmployeeList, string tenantCode)
        {
            GenericRepository<eServicePlusEmployee> mstempRepo = new GenericRepository<eServicePlusEmployee>();
            try
            {

                mstempRepo.InsertRange(mstEmployeeList, tenantCode, "eserviceplus");
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion


        #region eServicePlus Batch Job

        /// <summary>
        /// Selects pending notifications whose ScheduleAt is later than lastJobRun and no later
        /// than DateTime.UtcNow. A row scheduled exactly at lastJobRun is not picked, so windows
        /// from one run to the next do not overlap. The upper bound is UtcNow, so both times are
        /// compared as UTC.
        /// </summary>
        public List<eServicePlusPendingNotifLog> GetPendingNotifAssignments(string tenantCode, DateTime lastJobRun)
        {
            List<eServicePlusPendingNotifLog> result;
            GenericRepository<eServicePlusPendingNotifLog> repo = new GenericRepository<eServicePlusPendingNotifLog>();
            try
            {
                result = repo.GetAll(tenantCode, "eserviceplus").Where(x => x.ScheduleAt > lastJobRun && x.ScheduleAt <= DateTime.UtcNow).ToList();

            }
            catch (Exception)
            {
                throw;
            }
            return result;

        }

        /// <summary>
        /// Returns assignment log rows whose AssignmentLogId appears in any of the notifications;
        /// the HashSet collapses repeated ids, so each log row comes back once however many
        /// notifications point at it, and an empty input gives an empty result.
        /// </summary>
        public List<eServicePlusAssignmentLog> GetAssignments(List<eServicePlusPendingNotifLog> listNotif, string tenantCode)
        {
            GenericRepository<eServicePlusAssignmentLog> repo = new GenericRepository<eServicePlusAssignmentLog>();
            List<eServicePlusAssignmentLog> result;
            try
            {
                var matchIds = new HashSet<int>(listNotif.Select(s => s.AssignmentLogId));

                result = repo.GetAll(tenantCode, "eserviceplus").Where(x => matchIds.Contains(x.AssignmentLogId)).ToList();


            }
            catch (Exception)
            {
                throw;
            }

            return result;

        }

        /// <summary>
        /// Notification setup rows for one functional point and module that are not flagged
        /// deleted.
        /// </summary>
        public List<eServicePlusNotifSetup> GetNotifSetup(int functionalId, int moduleId, string tenantCode)
        {
            GenericRepository<eServicePlusNotifSetup> repo = new GenericRepository<eServicePlusNotifSetup>();
            List<eServicePlusNotifSetup> res = repo.GetAll(tenantCode, "eserviceplus").Where(p => p.FunctionalPointId == functionalId && p.ModuleId == moduleId && p.IsDelete == false).ToList();
            return res;
        }

        /// <summary>
        /// Advanced setup rows that belong to one notification setup id, excluding rows flagged
        /// deleted.
        /// </summary>
        public List<eServicePlusNotifAdvSetup> GetNotifSetupAdv(int notifSetupId, string tenantCode)
        {
            GenericRepository<eServicePlusNotifAdvSetup> repo = new GenericRepository<eServicePlusNotifAdvSetup>();
            List<eServicePlusNotifAdvSetup> res = repo.GetAll(tenantCode, "eserviceplus").Where(p => p.NotifSetupId == notifSetupId && p.IsDelete == false).ToList();
            return res;
        }

        /// <summary>
        /// Template rows for one functional point and module that are both not flagged deleted and
        /// active.
        /// </summary>
        public List<eServicePlusNotifTemplateSetup> GetNotifTemplateSetupByFP(int functionalId, int moduleId, string tenantCode)
        {
            GenericRepository<eServicePlusNotifTemplateSetup> repo = new GenericRepository<eServicePlusNotifTemplateSetup>();
            List<eServicePlusNotifTemplateSetup> res = repo.GetAll(tenantCode, "eserviceplus").Where(p => p.FunctionalPointId == functionalId && p.ModuleId == moduleId && p.IsDelete == false && p.IsActive == true).ToList();
            return res;
        }

        /// <summary>
        /// Template attributes for one functional point, matched on Type without regard to letter
        /// case and on the exact IsSummarized flag; only active rows are returned, and IsDelete is
        /// not checked.
        /// </summary>
        public List<eServicePlusNotifTemplateAttribute> GetTemplateAttrib(int functPtId, string type, bool isSumarrized, string tenantCode)
        {
            GenericRepository<eServicePlusNotifTemplateAttribute> repo = new GenericRepository<eServicePlusNotifTemplateAttribute>();
            List<eServicePlusNotifTemplateAttribute> res = repo.GetAll(tenantCode, "eserviceplus").Where(m => m.FunctionalPointId == functPtId && m.Type.ToLower() == type.ToLower() && m.IsSummarized == isSumarrized && m.IsActive == true).ToList();
            return res;
        }

        /// <summary>
        /// Updates the status fields of the company's stored segments from the incoming rows,
        /// matched on trimmed Sono and Sosno. A stored row is rewritten only when StatusCode or one
        /// of the three block flags differs; a changed Status text alone does not trigger an
        /// update. Returns 1 once the updates are done, not the number of rows written.
        /// </summary>
        public int UpdateSOSStatusinStaging(List<MstSegmentData> UpdatedSOS, string tenantCode, string company, int batchSize)
        {
            GenericRepository<MstSegmentData> mstOrderRepo = new GenericRepository<MstSegmentData>();
            List<MstSegmentData> existingOrders = mstOrderRepo.Get(tenantCode, "eserviceplus", m => m.Company == company).ToList();
            int count = 0;
            double batchCount = 0;
            int updatedOrderCount = 0;
            List<MstSegmentData> updatedOrderList = new List<MstSegmentData>();

            foreach (MstSegmentData item in UpdatedSOS)
            {
                // Only the first stored row with the key is used, and incoming rows with no stored
                // match are skipped.
                MstSegmentData sosToUpdate = existingOrders.Where(n => n.Sono.Trim() == item.Sono.Trim() && n.Sosno == item.Sosno).FirstOrDefault();

                if (sosToUpdate != null)
                {
                    // Example: a stored row with StatusCode 20 and no blocks, against incoming 20
                    // with IsBlockedCredit true, differs and is queued; incoming 20 with no blocks
                    // is skipped.
                    if (!(sosToUpdate.StatusCode == item.StatusCode && sosToUpdate.IsBlockedCredit == item.IsBlockedCredit
                        && sosToUpdate.IsBlockedEstHdr == item.IsBlockedEstHdr && sosToUpdate.IsBlockedEstSeg == item.IsBlockedEstSeg))
                    {
                        sosToUpdate.Status = item.Status;
                        sosToUpdate.StatusCode = item.StatusCode;
                        sosToUpdate.IsBlockedCredit = item.IsBlockedCredit;
                        sosToUpdate.IsBlockedEstHdr = item.IsBlockedEstHdr;
                        sosToUpdate.IsBlockedEstSeg = item.IsBlockedEstSeg;

                        // Only Status, StatusCode, the block flags and the modified stamp change
                        // here; the stored row's other columns are kept, unlike the replacement by
                        // the incoming object in SaveServiceOrderSegmentsInStaging.
                        sosToUpdate.ModifiedBy = "utility";
                        sosToUpdate.ModifiedOn = DateTime.UtcNow;

                        updatedOrderList.Add(sosToUpdate);
                    }
                }
            }

            if (updatedOrderList != null && updatedOrderList.Count() > 0)
            {
                count = updatedOrderList.Count();
                updatedOrderCount = count;
                batchCount = getBatchCount(updatedOrderCount, batchSize);

                for (int j = 0; j < batchCount; j++)
                {
                    List<MstSegmentData> InsertORUpdate = updatedOrderList.Skip(j * batchSize).Take(batchSize).ToList();
                    mstOrderRepo.UpdateRange(InsertORUpdate, tenantCode, "eserviceplus");
                }
            }

            return 1;
        }
        #endregion







    }

}
