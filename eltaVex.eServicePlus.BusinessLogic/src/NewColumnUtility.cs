/*
 * Refreshes newly added fields of service order segments in staging from the ERP, one company at a
 * time. setutilityconfig loads this utility's configuration and the common one and sets up
 * logging. For each company, proccessutility then records a job row, gathers the company's service
 * centers and pulls the matching service order details from the ERP. It pushes those details into
 * staging and writes the returned count and the end time back onto the job row. A failure is
 * recorded on that company's row, and the loop continues with the next company.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static eltaVex.Common.Entities.Variables;
using eltaVex.Common.Entities;
using eltaVex.Helper.BusinessLogic;
using eltaVex.Data.Entities;
using eltaVex.Common.Utilities;

namespace eltaVex.eServicePlus.BusinessLogic
{
    public class NewColumnUtility : Utility
    {
        public override void setutilityconfig()
        {
            try
            {
                utilityname = "NewColumn Utility";
                job = new Job("newcolumn");
                List<WhereClause> whereclause = new List<WhereClause>();
                if (appconfig == null)
                    appconfig = new AppConfigurationMaster();
                List<Expression> expressions = new List<Expression>();
                expressions.Add(new Expression("%eserviceplusnewcolumn%", "string", "like"));
                expressions.Add(new Expression("%common%", "string", "like"));
                // A single GroupType clause with both LIKE patterns brings this utility's settings
                // and the shared common ones into one applicationconfig list.
                whereclause.Add(new WhereClause("GroupType", expressions));
                applicationconfig = appconfig.GetApplicationConfig(whereclause);
                LogHandler.LogPath = appconfig.getValuebyKey(LogHandler.LogPath, applicationconfig, "logfolder");
                LogHandler.enablelogging = System.Convert.ToBoolean(appconfig.getValuebyKey(System.Convert.ToString(LogHandler.enablelogging), applicationconfig, "enablelogging"));
                LogHandler.EventLogger = appconfig.getValuebyKey(LogHandler.EventLogger, applicationconfig, "eventlogger");
            }
            catch (Exception ex)
            {
                // A bare throw keeps the original stack trace and hands the failure to the caller.
                throw;
            }
        }

        public override void proccessutility()
        {
            LogHandler.WriteLogs("-------New Column utility process start.---------------");
            List<MstSegmentData> sosdetails = null;
            foreach (string comp in companyList)
            {
                trnJobInformation jobinfo = jobmaster.GetJobinfoObject(eltavexJob);
                jobinfo.TenantCode = tenantCode;
                jobinfo.Customer = customer;
                jobinfo.Enviroment = environment;
                jobinfo.Company = comp;
                try
                {
                    proocessingcompany = comp;
                    LogHandler.WriteLogs("-------Company : " + comp + "---------------");
                    LogHandler.WriteLogs("Fetching last sync data for company  " + comp);
                    // Checking from db last sync.
                    trnJobInformation lastsyncobj = jobmaster.GetLatestJobinfo(comp, job.Name, customer, environment);
                    string speriod = lastsyncobj != null ? lastsyncobj.StartUTCTime.ToString("MM/dd/yyyy HH:mm:ss") : string.Empty;
                    LogHandler.WriteLogs("Insert new job sync for company " + comp);
                    // Stored before the ERP calls so the finally block has a row to write an error
                    // onto.
                    jobinfo = jobmaster.Add(jobinfo);
                    LogHandler.WriteLogs("Fetch Service Center for company " + comp);
                    var data = eserviceplus.GetUserCompanies(0, tenantCode);
                    // Service centers come from the tenant's user-company list, filtered to this
                    // company and deduplicated; the filter compares against comp untrimmed, while
                    // the ERP and staging calls below get comp.Trim().
                    var sc = data.Where(item => item.Company == comp).Select(item => item.ServiceCenter).ToArray().Distinct();
                    LogHandler.WriteLogs("Intialising object for ERP master " + tenantCode);
                    ERPMaster erpMaster = new ERPMaster(tenantCode, suffix, erptimeout);
                    // The centers are joined with ',' between them, so A and B are passed as
                    // A','B; with no centers an empty string is passed.
                    sosdetails = erpMaster.GetAllServiceOrdersDetailsFromERP(comp.Trim(), "", tenantCode, orderStatus, String.Join("','", sc), warrantyExpDays, allowExpWarranty);
                    LogHandler.WriteLogs("Update SOS new field . " + tenantCode);
                    // The stored count is the value returned by the staging update, not the number
                    // of rows fetched.
                    if (sosdetails != null && sosdetails.Count > 0)
                    {                       
                        // Update SOS New Field
                        jobinfo.ProccessedRowCount = eserviceplus.UpdateSOSNewFieldsInStaging(sosdetails, this.tenantCode, this.batchSize, comp.Trim()).ToString();
                    }
                    else 
                    {
                        // Save 0 if nothing new
                        jobinfo.ProccessedRowCount = "0";
                    }

                    // Set only on success; after a failure the row keeps whatever end time the job
                    // object already held.
                    jobinfo.EndUTCTime = DateTime.UtcNow;
                }
                catch (Exception ex)
                {
                    // The whole run is marked unsuccessful, but processing moves on to the next
                    // company.
                    eltavexJob.IsSuccessful = false;
                    jobinfo.ErrorMessage = ex.Message + (ex.InnerException != null ? " Inner exception : " + ex.InnerException.ToString() : "");
                    this.logException(ex);
                    proocessingcompany = string.Empty;
                }
                finally
                {
                    LogHandler.WriteLogs("update new job sync for company " + comp);
                    // Only a record with a nonzero JobInfoID is updated; otherwise the result is
                    // just logged.
                    if (jobinfo != null && jobinfo.JobInfoID != 0)
                    {
                        jobinfo = jobmaster.Update(jobinfo);
                    }
                    else
                    {
                        LogHandler.WriteLogs("Job info Id not yet created.");
                    }
                }
            }
        }
    }
}
