/*
 * Runs a scheduled data-archive job for one product across several tenants, and emails a summary
 * or an error report. ArchiveFormsData loads settings from app.config and from the
 * application-config table, then records a job row. For each tenant code in the config it records
 * a job-info row, fetches transactions through the abstract GetFormsTransactions, and looks up
 * their service-order statuses in the ERP through GetSOStatusInERP. It then hands each archivable
 * row to the abstract DeleteAndArchiveData. Per-tenant state (customer, environment, counters)
 * lives in protected fields that the email methods read, so the loop must set them before it sends
 * each tenant's summary.
 */
using eltaVex.Data.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using eltaVex.Helper.BusinessLogic;
using eltaVex.Common.Entities;
using static eltaVex.Common.Entities.Variables;
using eltavex.Common.Data;
using System.Configuration;
using Microsoft.Extensions.Options;
using System.Data;
using System.Data.Common;
using eltaVex.Common.Utilities;

namespace eltaVex.Common.BusinessLogic
{
    public abstract class DataArchive
    {
        #region "Variables"
        private DBHelper dbhelper = null;
        private DBPropertyLocal dBProperty = null;
        protected Product product = null;

        protected Job job = null;
        protected string client = string.Empty;
        protected List<ApplicationConfiguration> applicationconfig = null;
        protected MailCredentials smtp = null;

        protected string EmailRecipient = "";


        protected string TaskScheduler = string.Empty;
        /// <summary>
        /// These values are set when the object is built, not when ArchiveFormsData runs. The log
        /// name follows the month-day-year pattern plus ".txt" and is used as the suffix of both
        /// log file names.
        /// </summary>
        protected string logFileName = DateTime.Now.ToString("MM-dd-yyyy") + ".txt";
        protected DateTime excecutiontime = DateTime.UtcNow;
        /// <summary>
        /// Local start time; the summary email prints it as the job's start.
        /// </summary>
        protected DateTime startexcecutiontime = DateTime.Now;
        protected int day = 0;//specify day of the week
        protected string customer = string.Empty;
        protected string environment = string.Empty;
        protected int etoolsjobid = 0;
        protected eltaVexJobMaster jobmaster = null;
        protected trneToolsJob eltavexJob = null;

        protected int totalcount = 0;
        protected int totalArchiveRecords = 0;
        protected bool sendinstanceinfo = true;

        protected string emailfrom = string.Empty;
        #endregion

        #region CleanUp

        /// <summary>
        /// For the "eservicetech" product, the returned DataSet must have Tables[0] with Company,
        /// SOSSNumber and TransactionId columns, and Tables[1] with one Company column listing the
        /// companies to walk.
        /// </summary>
        public abstract DataSet GetFormsTransactions(string tenantcode);

        /// <summary>
        /// Called once for each transaction row whose service-order status allows archiving;
        /// receives the tenant code of the current loop pass.
        /// </summary>
        public abstract void DeleteAndArchiveData(string transactionId, string company, string soNumber,string tenantcode);

        /// <param name="app">Product name 
        /// For e.g. Forms, Tech 4.0</param>
        public void ArchiveFormsData(string app)
        {
            // Per-tenant failures are caught inside the tenant loop, so one bad tenant does not
            // stop the others. The outer catch handles only failures in setup or in the loop
            // machinery itself.
            try
            {
                List<JobStatus> jobstaus = null;
                #region load config
                //product
                product = new Product(app);
                job = new Job("dataarchive");
                LogHandler.product = product.Name;
                //get configraution values
                LogHandler.LogPath = ConfigurationManager.AppSettings["LogFolder"].ToString();
                LogHandler.enablelogging = Convert.ToBoolean(ConfigurationManager.AppSettings["EnableLogging"]);
                LogHandler.EventLogger = ConfigurationManager.AppSettings["EventLogger"].ToString();
                client = ConfigurationManager.AppSettings["Server"].ToString();
                if (jobmaster == null) { jobmaster = new eltaVexJobMaster(); }
                // The client value read from the "Server" app setting goes into the job object. It
                // is also the server name shown in both emails.
                eltavexJob = jobmaster.GetJobObject(product, job, client);
                // The job row must be added before the tenant loop, because each tenant's jobinfo
                // is built from eltavexJob and takes its id.
                eltavexJob = jobmaster.Add(eltavexJob);
                etoolsjobid = eltavexJob.eltaVexJobID;
                // Starts as successful. Any tenant failure or any outer failure flips it to false
                // before the final Update.
                eltavexJob.IsSuccessful = true;



                string company = string.Empty;
                string tenantcode = string.Empty;

                //Get variables, set configurations         
                AppConfigurationMaster appconfigmaster = null;
                List<WhereClause> appwhereClauseList = new List<WhereClause>();
                if (appconfigmaster == null) { appconfigmaster = new AppConfigurationMaster(); }
                List<Expression> typeexpressionList = new List<Expression>();
                // Both expressions apply to the GroupType column, so config rows from the
                // "dataarchive" groups and the "common" groups are loaded together.
                typeexpressionList.Add(new Expression("%dataarchive%", "string", "like"));
                typeexpressionList.Add(new Expression("%common%", "string", "like"));
                appwhereClauseList.Add(new WhereClause("GroupType", typeexpressionList));
                applicationconfig = appconfigmaster.GetApplicationConfig(appwhereClauseList);

                if (product != null && product.Name != "")
                {
                    // With product "Forms" the general log becomes "Forms_" plus the dated name,
                    // and the archive log becomes "DataArchive_eForms_Forms_" plus the dated name.
                    // The summary email attaches the archive log.
                    LogHandler.filename = product.Name + "_" + logFileName;
                    LogHandler.archive_filename = "DataArchive_eForms_" + product.Name + "_" + logFileName;
                }
                else
                {
                    LogHandler.filename = logFileName;
                    LogHandler.archive_filename = "DataArchive_eForms_" + logFileName;
                }


                smtp = new MailCredentials();
                smtp.Server = appconfigmaster.getValuebyKey(applicationconfig, "SMTPServer");
                smtp.Username = appconfigmaster.getValuebyKey(applicationconfig, "SMTPUserName");
                smtp.Password = appconfigmaster.getValuebyKey(applicationconfig, "SMTPPassword");
                smtp.SMTPPort = appconfigmaster.getValuebyKey(applicationconfig, "SMTPPort");
                smtp.SMTPSSLEnabled = appconfigmaster.getValuebyKey(applicationconfig, "SMTPSSLEnabled");
                 // emailfrom is the sender for error emails only. The summary email sends from
                 // smtp.Username instead.
                 emailfrom = appconfigmaster.getValuebyKey(smtp.Username, applicationconfig, "EmailFrom");
                
                if (product != null && product.Name != null)
                    EmailRecipient = appconfigmaster.getValuebyKey(applicationconfig, "EmailRecipient_eforms", "EmailRecipient");
                else
                    EmailRecipient = appconfigmaster.getValuebyKey(applicationconfig, "EmailRecipient");

                // The logging settings are read again from the loaded config rows, and the
                // app.config values read above are passed along with each key.
                LogHandler.LogPath = appconfigmaster.getValuebyKey(LogHandler.LogPath, applicationconfig, "logfolder");
                LogHandler.enablelogging = Convert.ToBoolean(appconfigmaster.getValuebyKey(Convert.ToString(LogHandler.enablelogging), applicationconfig, "enablelogging"));
                LogHandler.EventLogger = appconfigmaster.getValuebyKey(LogHandler.EventLogger, applicationconfig, "eventlogger");
                string instancejoblist = appconfigmaster.getValuebyKey("", applicationconfig, "instancepushjoblist");
                if (instancejoblist != "" && instancejoblist != null)
                {
                    // The setting is a comma-separated list of job ids. With "3,7" and a JobID of
                    // 7, sendinstanceinfo becomes false. The split does not trim, so " 7" would
                    // not match.
                    List<string> instancejobs = instancejoblist.Split(',').ToList();
                    if (instancejobs.Contains(Convert.ToString(job.JobID)))
                        sendinstanceinfo = false;

                }
                eltavexJob.LogPath = LogHandler.LogPath;
                eltavexJob.Eventlogger = LogHandler.EventLogger;

                var serviceanalytics = appconfigmaster.getValueKeywithAppName(applicationconfig, "baseservice", "eserviceanalytics");
                // Picks the tenantcode row for the "dataarchive" group and the current product,
                // comparing without regard to case. Its value is a '|'-separated list, so "T1|T2"
                // gives two loop passes.
                string tenantcodelst = applicationconfig.Where(x => x.GroupType.ToLower() == "dataarchive" && x.ApplicationName.ToLower() == product.Name.ToLower() && x.ConfigKey.ToLower() == "tenantcode").Select(x => x.ConfigValue).FirstOrDefault().ToString();
                List<string> tenantlist = new List<string>(tenantcodelst.Split('|'));

                LogHandler.WriteLogs("Fetched application config.");
                LogHandler.WriteLogs("Setting default connection for tenant DB.");

                //Set connection to Tenant DB
                DefaultSetting defaultSetting = new DefaultSetting();
                defaultSetting.DefaultConnectionString = ConfigurationManager.ConnectionStrings["TenantDB"].ConnectionString;
                defaultSetting.DBProvider = ConfigurationManager.ConnectionStrings["TenantDB"].ProviderName;
                defaultSetting.DBOwner = ConfigurationManager.AppSettings["DBOwner"].ToString();

                // Options.Create wraps the tenant-DB settings in an IOptions instance for the
                // DefaultConfig constructor.
                DefaultConfig defaultconfig = new DefaultConfig(Options.Create<DefaultSetting>(defaultSetting));

                LogHandler.WriteLogs("fetching transaction data according to tenantcode  ");

                foreach (string t in tenantlist)
                {
                    // These fields are reset for each tenant, so the summary email for a tenant
                    // reports that tenant's count and customer rather than the previous tenant's.
                    totalcount = 0;
                    totalArchiveRecords = 0;
                    customer = string.Empty;
                    environment = string.Empty;

                    // Each tenant's job-info record is built from the parent job row added
                    // earlier.
                    trnJobInformation jobinfo = jobmaster.GetJobinfoObject(eltavexJob);
                    jobinfo.TenantCode = t;
                    JobStatus jobstaus_Child = null;
                    try
                    {
                        //Audit log of job
                        jobinfo = jobmaster.Add(jobinfo);

                        #region Get tenant data
                        //Tenant master
                        TeanantCodeMaster tentantmaster = new TeanantCodeMaster();
                        List<WhereClause> TenantwhereClauseList = new List<WhereClause>();
                        List<Expression> tenantexpressionList = new List<Expression>();
                        tenantexpressionList.Add(new Expression(t, "string", "="));
                        TenantwhereClauseList.Add(new WhereClause("TenantCode", tenantexpressionList));
                        List<TenantCodeInfo> tenantdata = tentantmaster.GetTenantCodeInfo(TenantwhereClauseList);
                        if (tenantdata != null && tenantdata.Count > 0)
                        {
                            customer = tenantdata[0].Customer;
                            environment = tenantdata[0].Environment;
                            LogHandler.WriteLogs(" Tenant Code : " + t + "(" + customer + " " + environment + ") ");
                        }
                        // A tenant with no lookup row still runs, with an empty customer and
                        // environment; only this log line flags it.
                        if (customer == "" || environment == "")
                            LogHandler.WriteLogs(" Tenant Code : " + t + " - Customer or environment details are not maintained.");

                        jobinfo.Customer = customer;
                        jobinfo.Enviroment = environment;

                        jobstaus_Child = jobmaster.GetJobstatus(customer, environment, eltavexJob.ExcecutionDateTime, eltavexJob.eltaVexJobID, job.JobID, product.ProductID);
                        #endregion

                        DataSet getTrxDataAndSOtoCheck = GetFormsTransactions(t);

                        // Only "eservicetech" (any case) runs the archive pass. Other products go
                        // straight to marking the tenant complete and sending the summary.
                        if (product.Name.ToLower() == "eservicetech")
                        {

                            // Stops when Tables[0] is empty. Tables[1] is only read when Tables[0]
                            // has rows.
                            if (getTrxDataAndSOtoCheck != null && getTrxDataAndSOtoCheck.Tables[0].Rows.Count > 0)
                            {
                                if (getTrxDataAndSOtoCheck.Tables[1].Rows.Count > 0)
                                {
                                    for (int i = 0; i < getTrxDataAndSOtoCheck.Tables[1].Rows.Count; i++)
                                    {
                                        string companyid = getTrxDataAndSOtoCheck.Tables[1].Rows[i]["Company"].ToString();
                                        int innerTotalcount = 0;
                                        // Filters the transactions down to one company. Single
                                        // quotes in the company id are doubled, so O'Neil becomes
                                        // 'O''Neil' in the filter expression.
                                        getTrxDataAndSOtoCheck.Tables[0].DefaultView.RowFilter = "Company='" + companyid.Replace("'", "''") + "'";
                                        // ToTable copies the filtered view, so the batching below
                                        // indexes only this company's rows.
                                        DataTable dta = getTrxDataAndSOtoCheck.Tables[0].DefaultView.ToTable();

                                        // j is the first row of the current batch and k is one
                                        // past its last row. With 120 rows, the batches cover rows
                                        // 0–49, 50–99 and 100–119; the third batch ends at the
                                        // break when row reaches 120.
                                        int j = 0, k = 50;
                                        while (j < dta.Rows.Count)
                                        {
                                            var sosslist = dta.Rows.Cast<DataRow>().Skip(j).Take(50).Select(r => Convert.ToString(r["SOSSNumber"])).ToList();
                                            // Builds a quoted, comma-separated list for the ERP
                                            // query, for example 'SO1','SO2'. Any single quote
                                            // inside a number is doubled.
                                            var sslist = "'" + string.Join("','", sosslist.Select(so => so.Replace("'", "''")).ToList()) + "'";
                                            Dictionary<string, string> sostatuslist = GetSOStatusInERP(sslist, companyid, t);

                                            // An empty result means none of the batch was found in
                                            // the ERP. The whole batch is skipped without any
                                            // per-row log lines.
                                            if (sostatuslist != null && sostatuslist.Count > 0)
                                            {
                                                for (int row = j; row < k; row++)
                                                {
                                                    if (row > dta.Rows.Count - 1)
                                                    {
                                                        break;
                                                    }

                                                    // Looks up this row's status by exact service-order
                                                    // number. A number missing from the ERP result gives
                                                    // null.
                                                    string status = sostatuslist.Where(x => x.Key == dta.Rows[row]["SOSSNumber"].ToString()).Select(x => x.Value).FirstOrDefault();
                                                    // Archives only when a status was returned and it is
                                                    // none of open, released or completed (compared
                                                    // without regard to case). A null status falls to
                                                    // the else branch and is logged as not archived.
                                                    if (status != null && (status.ToLower() != "open" && status.ToLower() != "released" && status.ToLower() != "completed"))
                                                    {
                                                        DeleteAndArchiveData(Convert.ToString(dta.Rows[row]["TransactionId"]), companyid, dta.Rows[row]["SOSSNumber"].ToString(),t);
                                                    }
                                                    else
                                                        LogHandler.WriteLogs(" Tenant Code : " + t + " - Transaction " + Convert.ToString(dta.Rows[row]["TransactionId"]) + " details not archived as service order "
                                                            + dta.Rows[row]["SOSSNumber"].ToString() + " status is " + status);
                                                }
                                            }
                                            j = j + 50;
                                            k = j + 50;
                                        }
                                    }
                                }
                            }
                           
                        }
 
                        // Reached only when the tenant's work did not throw, so the end time and
                        // the completed flag mark a clean pass.
                        jobinfo.EndUTCTime = DateTime.UtcNow;
                        jobstaus_Child.IsJobCompleted = true;
                        // AdditionalInfo records totalcount, which was reset to zero at the top of
                        // this tenant's pass.
                        jobstaus_Child.AdditionalInfo = totalcount.ToString();

                        // A summary email goes out for each tenant that finishes without an
                        // exception. It reports this tenant's totalArchiveRecords.
                        SendEmailForJobArchivalSummary(totalArchiveRecords,smtp);

                    }
                    catch (Exception ex)
                    {
                        // The message keeps the full inner exception text, including its stack,
                        // but only the outer message of the top exception.
                        string errormsg = ex.Message + (ex.InnerException != null ? " Inner exception : " + ex.InnerException.ToString() : "");
                        // One failed tenant marks the whole job unsuccessful, but the loop goes on
                        // to the next tenant.
                        eltavexJob.IsSuccessful = false;
                        jobinfo.ErrorMessage = errormsg;
                        // If the failure happens before GetJobstatus returns, jobstaus_Child is
                        // still null here, and the error stays on jobinfo.
                        if (jobstaus_Child != null)
                        {
                            jobstaus_Child.ErrorMessage = errormsg;
                            jobstaus_Child.IsJobCompleted = false;
                        }

                        sendinstanceinfo = true;
                        LogHandler.WriteLogs("Error fetching transaction for tenantcode:" + t + ".," + ex.Message);
                        LogHandler.WriteLogs(ex.StackTrace);
                    }
                    finally
                    {
                        // The status list is started lazily and takes one entry per tenant that
                        // got a status.
                        if (jobstaus == null) jobstaus = new List<JobStatus>();
                        // A tenant that failed before GetJobstatus returned adds no entry.
                        if (jobstaus_Child != null) jobstaus.Add(jobstaus_Child);

                        // A JobInfoID of zero means the Add at the top of the pass did not produce
                        // a stored row, so there is nothing to update.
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
                #endregion
            }
            catch (Exception ex)
            {
                // The error goes on the job row only if that row was created. logException below
                // is called in either case.
                if (eltavexJob != null && eltavexJob.eltaVexJobID != 0)
                {
                    eltavexJob.IsSuccessful = false;
                    eltavexJob.ErrorMessage = ex.Message + (ex.InnerException != null ? " Inner exception : " + ex.InnerException.ToString() : "");
                }
                logException(ex);
            }
            finally
            {
                // Runs even after an outer failure. It closes the job row with IsJobCompleted true
                // whatever the IsSuccessful value is, so a completed flag alone does not mean
                // success.
                if (eltavexJob != null && eltavexJob.eltaVexJobID != 0)
                {
                    eltavexJob.IsJobCompleted = true;
                    jobmaster.Update(eltavexJob);
                }
                else
                {
                    LogHandler.WriteLogs("Job Id not created yet.");
                }
            }

        }

        /// <summary>
        /// Returns a map from service-order number to ERP status for the given quoted list and
        /// company. It uses the tenant's "erp" connection each time it is called.
        /// </summary>
        public Dictionary<string, string> GetSOStatusInERP(string soList, string company, string tenantcode)
        {
            Dictionary<string, string> sostatuslist = new Dictionary<string, string>();
            try
            {

                TenantHelper tenantHelper = new TenantHelper();
                //get tenant DB
                LogHandler.WriteLogs(" Get and set tenant data. " + tenantcode + " ");
                TenantData tenantinfo = tenantHelper.GetTenantData(tenantcode);

                //Get connection to application DB by passing tenant string of app
                LogHandler.WriteLogs("set connection to application DB by passing tenant string of app. " + tenantcode + " ");
                // The dbhelper and dBProperty fields are replaced on every call and point at the
                // ERP of the tenant passed in.
                dbhelper = new DBHelper(tenantinfo.GetAppConnectionstring("erp"));
                dBProperty = new DBPropertyLocal(tenantinfo.GetDBOwner("erp"), tenantinfo.GetDBProvider("erp"), String.Empty);

                string storedProcedure = "[eForms_GetServiceOrderDetails]";

                List<DbParameter> dbParameters = new List<DbParameter>
                    {
                        dbhelper.GetParameter(DBParameterLocal.Company, company),
                        dbhelper.GetParameter(DBParameterLocal.ServiceOrder, soList)
                    };

                LogHandler.WriteLogs("perform DB script " + tenantcode + " ");
                // The reader is disposed when the block ends, even if reading throws. The last
                // argument, 30, is passed through to GetDataReader unchanged.
                using (DbDataReader reader = dbhelper.GetDataReader(storedProcedure, dbParameters, CommandType.StoredProcedure, 30))
                {
                    if (reader != null && reader.HasRows)
                    {
                        LogHandler.WriteLogs("rows found !" + tenantcode + " ");
                        while (reader.Read())
                        {
                            // Dictionary.Add throws on a repeated key. If the procedure returned
                            // the same SONumber twice, the exception would reach the caller's
                            // per-tenant catch.
                            sostatuslist.Add(Convert.ToString(reader["SONumber"]), Convert.ToString(reader["Status"]));
                        }

                    }
                    else
                    {
                        LogHandler.WriteLogs("No rows found in ERP for company " + company + " , Service Order: " + soList + " ");
                    }
                }
            }
            catch (Exception)
            {
                // Rethrows unchanged, so the tenant loop records the failure against the current
                // tenant.
                throw;
            }
            // Returns an empty dictionary when the procedure returns no rows. The caller treats
            // that as "skip this batch".
            return sostatuslist;
        }

        /// <summary>
        /// Sends one summary email per tenant. customer and environment come from the fields the
        /// tenant loop set, so they describe the tenant being processed when this is called.
        /// </summary>
        public void SendEmailForJobArchivalSummary(int totalArhiveData,MailCredentials smtp)
        {
            try
            {
                LogHandler.WriteLogs("Sending email for Data Archival Job Status Report.");
                // TaskScheduler starts empty, so by default the subject begins with a space.
                string mailsub = TaskScheduler + " eForms - Data Archival Job Status Report";
                // The "hh:mm:tt" format gives a 12-hour time such as "03:15:PM". The end time is
                // taken at send time, not from the job-info end time.
                string emailtemplate = "<div style='font-family: Trebuchet MS; font-size: 14px;'><br/>" + TaskScheduler + " The job was executed successfully on " + customer + " - " + environment + "<br/>Details are as follows: <br/><ul><li>Start Date & Time: " + startexcecutiontime.ToString("dd MMMM yyyy hh:mm:tt") + "</li><li>End Date & Time: " + DateTime.Now.ToString("dd") + " " + DateTime.Now.ToString("MMMM") + " " + DateTime.Now.ToString("yyyy") + ", " + DateTime.Now.ToString("hh:mm:tt") + "</li><li>Server Details: " + client + "</li><li>Number of records archived: " + totalArhiveData.ToString() + "</li></ul>";

                emailtemplate += "</table></div>";


                List<FileAttachment> mailattachment = new List<FileAttachment>();
                FileAttachment mailattach = new FileAttachment();
                // Attaches the archive log, whose name was set from the product in
                // ArchiveFormsData. The path is a plain concatenation, so LogPath must end with a
                // separator.
                mailattach.filepath = LogHandler.LogPath + LogHandler.archive_filename;
                mailattach.filename = LogHandler.archive_filename;
                mailattach.filetype = "Error";
                mailattachment.Add(mailattach);

                emailtemplate += "<br/>Please check attched log file for more details.";

                // Semicolons are turned into commas before splitting, so "a@x;b@y,c@z" gives three
                // recipients. Entries are not trimmed.
                List<string> lstMailToAddress = new List<string>(EmailRecipient.Replace(';', ',').Split(','));

                EmailManager mailmanager = new EmailManager(smtp);

                mailmanager.SendEmail(lstMailToAddress, new List<string>(), mailsub, emailtemplate, smtp.Username, mailattachment, true, LogHandler.EventLogger, "", "", LogHandler.filename);

                LogHandler.WriteLogs("Email sent for Data Archival Job Status Report.");
            }
            catch (Exception ex)
            {
                LogHandler.WriteLogs("Error in success mail method  " + ex.Message);
            }
        }

        /// <summary>
        /// Writes the exception to the log and emails it to the same recipients as the summary. It
        /// is called from the outer catch of ArchiveFormsData.
        /// </summary>
        public void logException(Exception ex)
        {

            string MailBody = string.Empty;

            string exceptionHandle = ex.Message + (ex.InnerException != null ? " \n Inner exception : " + ex.InnerException.ToString() : "") + "\n" + ex.StackTrace + "\n";


            LogHandler.WriteLogs(exceptionHandle + " ");

            List<FileAttachment> mailattachment = null;
            // With logging off, the message itself goes in the body and nothing is attached. With
            // logging on, the main log file is attached instead.
            if (!LogHandler.enablelogging)
            {
                string logdetails = LogHandler.enablelogging ? "<br/> Please check log file  for more detail." : "<br/> Please enable a loging. ";
                MailBody = "'" + ex.Message + (ex.InnerException != null ? " <br/> Inner exception : " + ex.InnerException.ToString() : "") + logdetails + "<br/> Server: " + client + "<br/> Path: " + LogHandler.LogPath + LogHandler.filename;
            }
            else
            {
                mailattachment = new List<FileAttachment>();
                FileAttachment mailattach = new FileAttachment();
                mailattach.filepath = LogHandler.LogPath + LogHandler.filename;
                mailattach.filename = LogHandler.filename;
                mailattach.filetype = "Error";
                mailattachment.Add(mailattach);
                MailBody = "Please check attched log file for more details.";
            }
            // Reads product and job, which ArchiveFormsData sets in its first statements.
            string mailsub = "Error while excecuting  " + (product.Name == null ? "" : product.Name) + " " + job.Name + "  Server: " + client;

            // Wraps the body in a fixed greeting and signature. The result contains two html
            // documents joined together.
            MailBody = "<html><body><div>Hi,<br/><br/> </div>" + MailBody + "</body> </html><html><body><div><br/> </div><div>Thanks,<br/>Admin<br/><br/><br/>***This is an automatically generated email, please do not reply *** </div></body></html>";

            List<string> lstMailToAddress = new List<string>(EmailRecipient.Replace(';', ',').Split(','));

            EmailManager mailmanager = new EmailManager(smtp);
            // Sends from emailfrom, which falls back on the SMTP username setting. Unlike the
            // summary method, any exception from sending here escapes to the caller.
            mailmanager.SendEmail(lstMailToAddress, new List<string>(), mailsub, MailBody, emailfrom, mailattachment, true, LogHandler.EventLogger, "", "", LogHandler.filename);
        }

        #endregion
    }
}
