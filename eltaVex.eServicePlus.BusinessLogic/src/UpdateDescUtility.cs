/*
 * Pushes updated descriptions of service order segments from the ERP into staging, one company at
 * a time. setutilityconfig loads the configuration for this utility and the common group and sets
 * up logging. For each company, proccessutility then records a job row and fetches the updated
 * description details from the ERP, filtered by the configured order status and blocked-order
 * setting. It writes those details into staging and stores the row count and end time on the job
 * row, which its finally block saves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static eltaVex.Common.Entities.Variables;
using eltaVex.Common.Entities;
using eltaVex.Helper.BusinessLogic;
using eltaVex.Data.Entities;

namespace eltaVex.eServicePlus.BusinessLogic
{
    public class UpdateDescUtility : Utility
    {
        public override void setutilityconfig()
        {
            try
            {
                utilityname = "UpdateDesc Utility";
                job = new Job("updatedesc");
                List<WhereClause> whereclause = new List<WhereClause>();
                if (appconfig == null)
                    appconfig = new AppConfigurationMaster();
                List<Expression> expressions = new List<Expression>();
                expressions.Add(new Expression("%eserviceplusupdatedesc%", "string", "like"));
                expressions.Add(new Expression("%common%", "string", "like"));
                // Both LIKE patterns sit in one GroupType clause, so this utility's settings and
                // the common ones load together into applicationconfig.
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
            LogHandler.WriteLogs("-------Update Desc utility process start.---------------");
            List<UpdatedSOSData> sosdetails = null;
            // Each company's failure is caught inside the loop, so the remaining companies still
            // run; once any company fails, eltavexJob.IsSuccessful stays false for the whole run.
            foreach (string comp in companyList)
            {
                // Each company gets its own job record, built from the run-wide eltavexJob.
                trnJobInformation jobinfo = jobmaster.GetJobinfoObject(eltavexJob);
                jobinfo.TenantCode = tenantCode;
                jobinfo.Customer = customer;
                jobinfo.Enviroment = environment;
                jobinfo.Company = comp;
                try
                {
                    proocessingcompany = comp;
                    LogHandler.WriteLogs("-------Company : " + comp + "---------------");
                    // Checking from db last sync.
                    trnJobInformation lastsyncobj = jobmaster.GetLatestJobinfo(comp, job.Name, customer, environment);
                    string speriod = lastsyncobj != null ? lastsyncobj.StartUTCTime.ToString("MM/dd/yyyy HH:mm:ss") : string.Empty;
                    LogHandler.WriteLogs("Insert new job sync for company " + comp);
                    // Stored before the ERP call so an error raised later still has a row to be
                    // written onto.
                    jobinfo = jobmaster.Add(jobinfo);
                    LogHandler.WriteLogs("Intialising object for ERP master " + tenantCode);
                    ERPMaster erpMaster = new ERPMaster(tenantCode, suffix, erptimeout);
                    // The company name is trimmed for the ERP and staging calls, while the job row
                    // and the log keep it as given.
                    sosdetails = erpMaster.GetAllServiceOrdersUpdatedDescDetailsFromERP(comp.Trim(), tenantCode, orderStatus, allowIsBlocked);
                    LogHandler.WriteLogs("update service order segment in stagging. " + tenantCode);
                    // With no rows, staging is not touched, and ProccessedRowCount and totalCount
                    // are left unchanged.
                    if (sosdetails != null && sosdetails.Count > 0)
                    {                        
                        // saving service order segment in staging
                        eserviceplus.UpdateServiceOrderSegmentsDescInStaging(sosdetails, this.tenantCode, this.batchSize, comp.Trim());
                        // totalCount sums the companies for the job status; each company's row
                        // holds its own count: 10 rows then 5 rows are stored as "10" and "5".
                        this.totalCount += sosdetails.Count;
                        jobinfo.ProccessedRowCount = sosdetails.Count.ToString();
                    }

                    // Reached only when no exception was thrown, so a failed company's row keeps
                    // the end time the job object already had.
                    jobinfo.EndUTCTime = DateTime.UtcNow;
                }
                catch (Exception ex)
                {
                    // A failure in one company flips the run-wide flag, and the error text goes
                    // onto this company's row.
                    eltavexJob.IsSuccessful = false;
                    jobinfo.ErrorMessage = ex.Message + (ex.InnerException != null ? " Inner exception : " + ex.InnerException.ToString() : "");
                    this.logException(ex);
                    proocessingcompany = string.Empty;
                }
                finally
                {
                    LogHandler.WriteLogs("update new job sync for company " + comp);
                    // Update runs only for a record with a nonzero JobInfoID; otherwise only a
                    // note is logged.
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
