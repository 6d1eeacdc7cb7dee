/*
 * Runs a batch job that copies employee names from the ERP into the eServicePlus employee table
 * for every configured tenant, updating rows that already exist and inserting the rest. RunUtility
 * first loads configuration through SetUtilityconfig and registers a job record. It then reads
 * mail settings and, for each tenant, fills shared fields (tenantCode, suffix, eserviceplus,
 * listUsers, listEmpCalendar) before calling ProccessUtility, which reads those fields once per
 * company. Tenant results are collected as JobStatus entries and posted to the analytics service
 * once all tenants are done. Errors go to logException, which logs them and emails them using the
 * smtp, recipient and client fields that RunUtility sets.
 */
namespace eltaVex.eServicePlus.BusinessLogic
{
    using eltavex.Common.Data;
    using eltaVex.Common.Entities;
    using eltaVex.Data.Entities;
    using eltaVex.Helper.BusinessLogic;
    using eltaVex.Common.Utilities;
    using Microsoft.Office.Interop.Excel;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Data;
    using System.IO;
    using System.Linq;
    using Common = eltaVex.Common.Entities;
    using eltavex = eltavex.Common.Data;
    using Helper = eltaVex.Helper.BusinessLogic;
    /// <summary>
    /// The methods share state through instance fields, which RunUtility overwrites for each
    /// tenant, instead of passing it as arguments.
    /// </summary>
    public class SyncEmpNameJob
    {
        #region class variables declaration

        protected Variables.Product product = null;
        protected Variables.Job job = null;

        string idmToken = string.Empty;
        /// <summary>
        /// The date is fixed when the instance is created, so a run that passes midnight keeps
        /// writing to the first day's file.
        /// </summary>
        string logFileName = DateTime.Now.ToString("MM-dd-yyyy") + ".txt";
        string client = string.Empty;
        private MailCredentials smtp = null;
        private string EmailRecipient = string.Empty;
        protected string customer = string.Empty;
        protected string environment = string.Empty;
        protected eServicePlusMaster eserviceplus = null;
        protected List<ApplicationConfiguration> applicationconfig = null;
        protected List<eServicePlusUser> listUsers = new List<eServicePlusUser>();
        protected List<eServicePlusEmployeeCalendar> listEmpCalendar = new List<eServicePlusEmployeeCalendar>();
        protected Dictionary<string, string> req = null;
        protected string tenantCode = string.Empty;
        protected string company = string.Empty;
        protected string orderStatus = string.Empty;
        protected string allowIsBlocked = string.Empty;
        protected int batchSize = 0;
        protected string suffix = string.Empty;
        protected string[] companyList = null;
        protected string proocessingcompany = string.Empty;
        protected AppConfigurationMaster appconfig = null;
        /// <summary>
        /// Default of 30, passed as the fallback when erptimeout is read from configuration.
        /// </summary>
        protected int erptimeout = 30;
        private string utilityname = string.Empty;
        protected trneToolsJob eltavexJob = null;
        protected eltaVexJobMaster jobmaster = new eltaVexJobMaster();
        protected int etoolsjobid = 0;
        public string eServiceAnalyticsBaseService = string.Empty;
        /// <summary>
        /// Starts true and is cleared when this job's ID is in instancepushjoblist. Any failed
        /// tenant sets it back to true, so failures are still posted.
        /// </summary>
        protected bool sendinstanceinfo = true;
        protected string emailfrom = string.Empty;
        protected int totalCount = 0;
        #endregion
        public void RunUtility()
        {
            List<JobStatus> liststatus = null;
            utilityname = "SyncEmployeeName Utility";
            job = new Variables.Job("syncemployeename");
            product = new Variables.Product("eserviceplus");
            LogHandler.product = product.Name;
            // These config-file values give logging a destination before the database
            // configuration is loaded, and SetUtilityconfig can override them. They are read
            // before the try block, so a missing key throws with no job record and no email.
            LogHandler.LogPath = ConfigurationManager.AppSettings["LogFolder"].ToString();
            LogHandler.enablelogging = Convert.ToBoolean(ConfigurationManager.AppSettings["EnableLogging"]);
            LogHandler.EventLogger = ConfigurationManager.AppSettings["EventLogger"].ToString();
            client = ConfigurationManager.AppSettings["Server"].ToString();
            try
            {
                #region // Proccessing utility
                LogHandler.WriteLogs("Fetching eltaVex application configuration. ");
                if (appconfig == null)
                    appconfig = new AppConfigurationMaster();
                // Must run before any getValuebyKey call, because applicationconfig stays null
                // until this fills it.
                SetUtilityconfig();

                #region // get job list that not needs to send ePlus instance information
                string instancejoblist = appconfig.getValuebyKey(string.Empty, applicationconfig, "instancepushjoblist");
                if (instancejoblist != "" || instancejoblist != null)
                {
                    // The list is comma-separated with no trimming. For example, "12,15" matches
                    // job 15, but "12, 15" yields " 15", which does not.
                    List<string> jobids = instancejoblist.Split(',').ToList<string>();
                    if (jobids.Contains(Convert.ToString(job.JobID)))
                        sendinstanceinfo = false;
                }
                #endregion // get job list that not needs to send ePlus instance information

                // Add record in eltaVex job table
                if (jobmaster == null)
                    jobmaster = new eltaVexJobMaster();
                // The job record is added first so that its generated ID is available to each
                // tenant's JobStatus and jobinfo rows. The finally block updates the record only
                // when this ID is nonzero.
                eltavexJob = jobmaster.GetJobObject(product, job, client);
                eltavexJob = jobmaster.Add(eltavexJob);
                etoolsjobid = eltavexJob.eltaVexJobID;
                eltavexJob.IsSuccessful = true;
                eltavexJob.LogPath = LogHandler.LogPath;
                eltavexJob.Eventlogger = LogHandler.EventLogger;

                // Set name of the log file (with date as a file name)
                if ((product != null) && (product.Name != ""))
                    LogHandler.filename = product.Name + "_" + logFileName;
                else
                    LogHandler.filename = logFileName;

                // SMTP Settings
                smtp = new MailCredentials
                {
                    Server = appconfig.getValuebyKey(applicationconfig, "SMTPServer"),
                    Username = appconfig.getValuebyKey(applicationconfig, "SMTPUserName"),
                    Password = appconfig.getValuebyKey(applicationconfig, "SMTPPassword"),
                    SMTPPort = appconfig.getValuebyKey(applicationconfig, "SMTPPort"),
                    SMTPSSLEnabled = appconfig.getValuebyKey(applicationconfig, "SMTPSSLEnabled"),
                };
                // The SMTP username is passed as the fallback sender address.
                emailfrom = appconfig.getValuebyKey(smtp.Username, applicationconfig, "EmailFrom");
                if ((product != null) && (product.Name != null))
                    EmailRecipient = appconfig.getValuebyKey(applicationconfig, "EmailRecipient_" + product.Name, "EmailRecipient");
                else
                    EmailRecipient = appconfig.getValuebyKey(applicationconfig, "EmailRecipient");

                // Get tenant code
                string strTenantCode = appconfig.getValueKeywithAppName(applicationconfig, "tenantcode", product.Name.ToLower());
                // Tenant codes are stored pipe-separated. For example, "T1|T2" yields two tenants,
                // processed in that order.
                List<string> tenantlist = new List<string>(strTenantCode.ToString().Split('|'));

                erptimeout = Convert.ToInt32(appconfig.getValuebyKey(erptimeout.ToString(), applicationconfig, "erptimeout"));

                //Get ServiceAnalytics baseservice
                eServiceAnalyticsBaseService = appconfig.getValueKeywithAppName(applicationconfig, "baseservice", "eserviceanalytics");

                // loop for tenant code
                foreach (string item in tenantlist)
                {
                    // tenantCode is a field because ProccessUtility and logException read it
                    // instead of taking it as a parameter.
                    tenantCode = item;
                    LogHandler.WriteLogs("Start proccessing for tenantcode  " + tenantCode);
                    // The customer, environment and count are reset per tenant so values from
                    // the previous tenant are not reported against this one.
                    customer = string.Empty;
                    environment = string.Empty;
                    totalCount = 0;

                    JobStatus jobstatus = null;
                    Helper.TeanantCodeMaster teanantmaster = new Helper.TeanantCodeMaster();
                    List<WhereClause> tenantcodewhere = new List<WhereClause>();
                    List<Expression> tenantcodexp = new List<Expression>();
                    tenantcodexp.Add(new Expression(item, "string", "="));
                    tenantcodewhere.Add(new WhereClause("TenantCode", tenantcodexp));
                    // The tenant table is queried by exact TenantCode, and only the first matching
                    // row supplies customer and environment.
                    List<TenantCodeInfo> tenantdata = teanantmaster.GetTenantCodeInfo(tenantcodewhere);
                    if (tenantdata != null && tenantdata.Count > 0)
                    {
                        customer = tenantdata[0].Customer;
                        environment = tenantdata[0].Environment;
                        LogHandler.WriteLogs(" Tenant Code : " + item + "(" + customer + " " + environment + ") ");
                    }
                    // Missing details are only logged, and the tenant is still processed with
                    // empty customer and environment values.
                    if (customer == "" || environment == "")
                        LogHandler.WriteLogs(" Tenant Code : " + item + " - Customer or environment details are not maintained.");
                    // One JobStatus per tenant, tied to this run's execution time, job record ID,
                    // job and product.
                    jobstatus = jobmaster.GetJobstatus(customer, environment, eltavexJob.ExcecutionDateTime, eltavexJob.eltaVexJobID, job.JobID, product.ProductID);
                    try
                    {
                        LogHandler.WriteLogs("Intialising object for eservice plus master for tenant " + tenantCode);
                        // The master object, suffix, users and calendar are replaced for each
                        // tenant, and ProccessUtility works only on these current values.
                        eserviceplus = new eServicePlusMaster(tenantCode);
                        Dictionary<string, string> req = eserviceplus.GetInputData(tenantCode);
                        // The local req is read, not the field. A missing "Suffix" key throws, and
                        // the catch below marks only this tenant as failed.
                        suffix = req["Suffix"];
                        listUsers = eserviceplus.GetUsers(tenantCode);
                        listEmpCalendar = eserviceplus.GetEmployeeCalendar(tenantCode);
                        // ProccessUtility catches its own exceptions, so a failure inside it does
                        // not reach the catch below, and the tenant is still marked completed
                        // here.
                        ProccessUtility();
                        // totalCount is this tenant's total over its companies.
                        jobstatus.AdditionalInfo = totalCount.ToString();
                        jobstatus.IsJobCompleted = true;
                    }
                    catch (Exception ex)
                    {
                        LogHandler.WriteLogs("Error in tenant loop for tenantcode:" + tenantCode + ".," + ex.Message);
                        jobstatus.ErrorMessage = ex.Message + (ex.InnerException != null ? " Inner exception : " + ex.InnerException.ToString() : "");
                        jobstatus.IsJobCompleted = false;
                        // Forces the collected statuses to be posted even when the job ID is on
                        // the exclusion list.
                        sendinstanceinfo = true;
                        logException(ex);
                    }
                    finally
                    {
                        // Runs on success and on failure, so every tenant contributes exactly one
                        // status entry.
                        if (liststatus == null)
                            liststatus = new List<JobStatus>();
                        liststatus.Add(jobstatus);
                    }
                }
                // Statuses for all tenants are sent in a single request after the loop.
                if (sendinstanceinfo && liststatus != null && liststatus.Count > 0)
                {
                    LogHandler.WriteLogs("API call to save transaction count list");
                    string json = JSONHelper.JsonSerializer<List<JobStatus>>(liststatus);
                    // The URL is formed by plain concatenation, so the configured base service
                    // must end with a slash.
                    string output = RestClient.MakeRequest(json, eServiceAnalyticsBaseService + "JobStatus/add");
                    // A non-empty response is parsed back into the status list, and an empty
                    // response clears the list.
                    if (output != "")
                    {
                        LogHandler.WriteLogs("Save Complete.");
                        liststatus = JsonConvert.DeserializeObject<List<JobStatus>>(output);
                    }
                    else
                    {
                        liststatus = null;
                    }
                }
                else
                    LogHandler.WriteLogs("No any Transaction data to save.or sendinstanceinfo:" + sendinstanceinfo.ToString());
                #endregion

            }


            catch (Exception ex)
            {
                // The error can be stored only when the job record was created; otherwise it is
                // just logged and mailed.
                if ((eltavexJob != null) && (eltavexJob.eltaVexJobID != 0))
                {
                    eltavexJob.IsSuccessful = false;
                    eltavexJob.ErrorMessage = ex.Message + (ex.InnerException != null ? " Inner exception : " + ex.InnerException.ToString() : "");
                }
                logException(ex);
            }
            finally
            {
                // Marks the job completed whatever happened. IsSuccessful carries any failure set
                // here or by ProccessUtility.
                if ((eltavexJob != null) && (eltavexJob.eltaVexJobID != 0))
                {
                    eltavexJob.IsJobCompleted = true;
                    jobmaster.Update(eltavexJob);
                }
                else
                {
                    LogHandler.WriteLogs("Job Id not yet created.");
                }
            }
        }
        /// <summary>
        /// Loads the configuration rows whose GroupType matches the sync-job pattern or the common
        /// pattern. It then lets them override the log folder, logging switch and event logger,
        /// passing the current values as fallbacks. Any error is rethrown to RunUtility.
        /// </summary>
        public void SetUtilityconfig()
        {
            try
            {
                List<WhereClause> whereconfig = new List<WhereClause>();
                if (appconfig == null)
                    appconfig = new AppConfigurationMaster();
                List<Expression> expgrouptype = new List<Expression>();
                expgrouptype.Add(new Expression("%eserviceplussyncempname%", "string", "like"));
                expgrouptype.Add(new Expression("%common%", "string", "like"));
                whereconfig.Add(new WhereClause("GroupType", expgrouptype));
                applicationconfig = appconfig.GetApplicationConfig(whereconfig);

                LogHandler.LogPath = appconfig.getValuebyKey(LogHandler.LogPath, applicationconfig, "logfolder");
                LogHandler.enablelogging = Convert.ToBoolean(appconfig.getValuebyKey(Convert.ToString(LogHandler.enablelogging), applicationconfig, "enablelogging"));
                LogHandler.EventLogger = appconfig.getValuebyKey(LogHandler.EventLogger, applicationconfig, "eventlogger");
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Depends on RunUtility having set eltavexJob, tenantCode, customer, environment, suffix,
        /// eserviceplus, listUsers and listEmpCalendar for the current tenant. It writes one
        /// jobinfo row per call and adds to totalCount.
        /// </summary>
        public void ProccessUtility()
        {
            trnJobInformation jobinfo = new trnJobInformation();
            string targetpath = string.Empty;

            try
            {
                #region // Get Emp Code and sync name with ERP
                LogHandler.WriteLogs("-------Employee name utility process start.---------------");
                // Builds this tenant's jobinfo row from the run's job record and saves it before
                // any company is processed.
                jobinfo = jobmaster.GetJobinfoObject(eltavexJob);
                jobinfo.TenantCode = tenantCode;
                jobinfo.Customer = customer;
                jobinfo.Enviroment = environment;
                jobinfo.Company = string.Empty;
                jobinfo.Company = targetpath;
                trnJobInformation lastjob = jobmaster.GetLatestJobinfo(string.Empty, job.Name, this.customer, this.environment);
                jobinfo = jobmaster.Add(jobinfo);
                LogHandler.WriteLogs("Intialising object for ERP master " + tenantCode);

                // Companies come from both sources and are deduplicated. For example, users in A
                // and B plus calendar entries in B and C yield A, B, C.
                List<string> cmlist = listUsers.Select(x => x.EmpCompany).Distinct().ToList();
                cmlist.AddRange(listEmpCalendar.Select(x => x.Company).Distinct().ToList());
                cmlist = cmlist.Distinct().ToList();
                if ((cmlist != null) && (cmlist.Count > 0))
                {
                    for (int i = 0; i < cmlist.Count; i++)
                    {
                        company = cmlist[i];
                        // A new ERP connection object is made for each company, using the tenant's
                        // suffix and the configured timeout.
                        ERPMaster erpmaster = new ERPMaster(tenantCode, suffix, erptimeout);

                        // Builds a quoted list of the company's user codes and calendar codes,
                        // doubling single quotes. For example, users X and O'B with calendar Y
                        // give 'X','O''B','Y'. A side with no codes leaves an empty '' entry in
                        // its place.
                        string empcodes = "'" + string.Join("','", listUsers.Where(x => x.EmpCompany == company).Select(m => m.EmployeeCode?.Replace("'", "''")).ToList()) + "','" + string.Join("','", listEmpCalendar.Where(x => x.Company == company).Select(m => m.EmployeeCode?.Replace("'", "''")).ToList()) + "'";
                        List<eServicePlusEmployee> EmployeesERP = erpmaster.GetEmpNames(company, tenantCode, empcodes);
                        List<eServicePlusEmployee> EmployeeseSP = eserviceplus.GetEmployees(tenantCode, company);

                        List<eServicePlusEmployee> updateemployees = new List<eServicePlusEmployee>();
                        List<eServicePlusEmployee> newemployees = new List<eServicePlusEmployee>();
                        foreach (var erpEmployee in EmployeesERP)
                        {
                            // An existing eServicePlus employee is matched on both code and
                            // company.
                            var existingEmployee = EmployeeseSP.Where(a=>a.EmployeeCode == erpEmployee.EmployeeCode && a.Company == company).FirstOrDefault();
                            if (existingEmployee != null)
                            {
                                // The ERP name overwrites the stored one, and the row is stamped
                                // with "utility" and the UTC time.
                                existingEmployee.EmployeeName = EmployeesERP.Where(x => x.EmployeeCode == erpEmployee.EmployeeCode).FirstOrDefault()?.EmployeeName;
                                existingEmployee.ModifiedBy = "utility";
                                existingEmployee.ModifiedOn = DateTime.UtcNow;
                                updateemployees.Add(existingEmployee);
                            }
                            else
                            {
                                var emp = new eServicePlusEmployee();
                                emp.Company = company;
                                emp.EmployeeCode = erpEmployee.EmployeeCode;
                                emp.EmployeeName = EmployeesERP.Where(x => x.EmployeeCode == erpEmployee.EmployeeCode).FirstOrDefault()?.EmployeeName;
                                emp.CreatedBy = "utility";
                                emp.CreatedOn = DateTime.UtcNow;
                                newemployees.Add(emp);
                            }
                        }
                        // Both calls are made for every company, even when a list is empty.
                        eserviceplus.UpdateEmployees(updateemployees, tenantCode);
                        eserviceplus.InsertEmployees(newemployees, tenantCode);
                        // totalCount is a running total across this tenant's companies. The
                        // jobinfo row receives that running total, not this company's count.
                        totalCount += updateemployees.Count + newemployees.Count;
                        jobinfo.ProccessedRowCount = totalCount.ToString();
                        LogHandler.WriteLogs("Update Emp name . " + tenantCode);
                    }
                }

                // Runs after all companies, so it records the end time only when every company
                // succeeded.
                jobinfo.EndUTCTime = DateTime.UtcNow;
                jobinfo = jobmaster.Update(jobinfo);
                #endregion

            }
            catch (Exception ex)
            {

                // A failure stops the remaining companies of this tenant and marks the whole job
                // unsuccessful. proocessingcompany is set only around logException so that the
                // email names the failing company.
                eltavexJob.IsSuccessful = false;
                jobinfo.ErrorMessage = ex.Message + (ex.InnerException != null ? " Inner exception : " + ex.InnerException.ToString() : "");
                jobinfo = jobmaster.Update(jobinfo);
                this.proocessingcompany = company;
                logException(ex);
                this.proocessingcompany = string.Empty;
            }
        }
        /// <summary>
        /// Chooses between two emails. When a company is named or logging is off, the message is
        /// written into the body. Otherwise the log file is attached and the body points to it.
        /// </summary>
        public void logException(Exception ex)
        {
            string errorDetails = string.Empty;
            //Log Exception
            string errormsg = ex.Message + "\n" + (ex.InnerException != null ? " \n Inner exception : " + ex.InnerException.ToString() : "") + "\n " + ex.StackTrace + "\n";
            LogHandler.WriteLogs(errormsg + " ");
            List<FileAttachment> attachments = null;
            // proocessingcompany is set only while a company's error is mailed, so later emails
            // in this run do not cite that company.
            if ((proocessingcompany != string.Empty) || !LogHandler.enablelogging)
            {
                string logstr = LogHandler.enablelogging ? "<br/> Please check log file  for more detail." : "<br/> Please enable a loging. ";
                string proccesscm = proocessingcompany != string.Empty ? "' Error occured at time of processing '" + proocessingcompany + "' company. <br/>" : "<br/>";
                errorDetails = "'" + ex.Message + (ex.InnerException != null ? " \n Inner exception : " + ex.InnerException.ToString() : "") + "\n " + proccesscm + logstr + "<br/> Server: " + client + "<br/> Path: " + LogHandler.LogPath + LogHandler.filename;
            }
            else
            {
                attachments = new List<FileAttachment>();
                FileAttachment attachment = new FileAttachment();
                attachment.filepath = LogHandler.LogPath + LogHandler.filename;
                attachment.filepath = LogHandler.LogPath + LogHandler.filename;
                attachment.filename = LogHandler.filename;
                attachment.filetype = "Error";
                attachments.Add(attachment);
                errorDetails = "Please check attched log file for more details.";
            }

            string emailsubject = "Error while excecuting  " + utilityname + " Server: " + client;
            string body = "<html><body><div>Hi,<br/><br/> </div>" + errorDetails + "</body> </html><html><body><div><br/> </div><div>Thanks,<br/>Admin<br/><br/><br/>***This is an automatically generated email, please do not reply *** </div></body></html>";
            // Recipients may be separated by semicolons or commas, with no trimming. For example,
            // "a;b,c" gives three addresses.
            List<string> inputMails = new List<string>(EmailRecipient.Replace(';', ',').Split(','));
            EmailManager email = new EmailManager(smtp);
            email.SendEmail(inputMails, new List<string>(), emailsubject, body, emailfrom, attachments, true, LogHandler.EventLogger, "", "", LogHandler.filename);
        }

    }
}
