/*
 * Runs a scheduled job that, for each tenant code in the application configuration, reads company
 * and service-center rows from that tenant's eScheduler database. It then calls a tenant stored
 * procedure once per company to insert or update visual notification data.
 * InsertUpdateVisualNotifData drives the run: it registers a job record, loads logging, SMTP,
 * recipient and service settings, and loops over the tenants, calling InsertVisualNotifData, which
 * calls FetchCompanySC. Outcome travels through the shared eltavexJob.IsSuccessful and
 * ErrorMessage, while the sendinstanceinfo field decides whether the per-tenant statuses are
 * posted to a JobStatus/add service. Failures of the outer run go to logException, which emails
 * the configured recipients.
 */
using System;
using System.Collections.Generic;
using eltaVex.Common.BusinessLogic;
namespace eltaVex.eScheduler.BusinessLogic
{
    public class eSchedulerPushVisualNotfData
    {
        protected Common.Entities.Variables.Product product = null;
        protected Common.Entities.Variables.Job job = null;
        private string idmToken = string.Empty;
        /// <summary>
        /// The field initializer runs once per instance, so the month-day-year name is fixed when
        /// the object is built and a run that crosses midnight keeps the first day's file name.
        /// </summary>
        private string logFileName = DateTime.Now.ToString("MM-dd-yyyy") + ".txt";
        private string client = string.Empty;
        private string processingFileName = string.Empty;
        /// <summary>
        /// Holds the configuration rows whose GroupType matched the visualnotification or common
        /// patterns; every later getValuebyKey lookup reads from this list.
        /// </summary>
        private List<Common.Entities.ApplicationConfiguration> applicationconfig = null;
        private Helper.BusinessLogic.AppConfigurationMaster appconfig = null;
        private Common.Entities.MailCredentials smtp = null;
        private string EmailRecipient = string.Empty;
        protected System.DateTime excecutiontime = System.DateTime.UtcNow;
        protected int day = 0;
        protected string customer = string.Empty;
        protected string environment = string.Empty;
        protected int etoolsjobid = 0;
        protected Helper.BusinessLogic.eltaVexJobMaster jobmaster = null;
        protected eltaVex.Data.Entities.trneToolsJob eltavexJob = null;
        protected int totalcount = 0;
        /// <summary>
        /// Starts true and is cleared when this job's ID is in the instancepushjoblist setting. Any
        /// tenant or company failure sets it back to true, so failure statuses are still posted for
        /// listed jobs.
        /// </summary>
        protected bool sendinstanceinfo = true;
        /// <summary>
        /// Assigned by FetchCompanySC; InsertVisualNotifData declares a local of the same name that
        /// hides this field inside its loop.
        /// </summary>
        private eltavex.Common.Data.DBHelper dbhelper = null;
        private eltavex.Common.Data.DBPropertyLocal dBProperty = null;
        private static Object _sync = new Object();
        public eSchedulerPushVisualNotfData()
        {

        }
        public int InsertUpdateVisualNotifData()
        {
            Helper.BusinessLogic.LogHandler.WriteLogs("Start- InsertUpdateVisualNotifData() Inside Method");
            List<Data.Entities.JobStatus> jobStatusList = null;
            // product and job are set here and read later by logException for the mail subject, so
            // that method relies on this call having run first.
            product = new Common.Entities.Variables.Product("escheduler");
            job = new Common.Entities.Variables.Job("visualnotification");
            Helper.BusinessLogic.LogHandler.product = product.Name;
            // Get Config values from config files.
            Helper.BusinessLogic.LogHandler.LogPath = System.Configuration.ConfigurationManager.AppSettings["LogFolder"].ToString();
            Helper.BusinessLogic.LogHandler.enablelogging = Convert.ToBoolean(System.Configuration.ConfigurationManager.AppSettings["EnableLogging"]);
            Helper.BusinessLogic.LogHandler.EventLogger = System.Configuration.ConfigurationManager.AppSettings["EventLogger"].ToString();

            client = System.Configuration.ConfigurationManager.AppSettings["Server"].ToString();

            // The job master is created once and reused by later calls on the same instance.
            if (jobmaster == null)
                jobmaster = new Helper.BusinessLogic.eltaVexJobMaster();
            Helper.BusinessLogic.LogHandler.WriteLogs("Start- GetJobObject() Method Called Param " +
                " Product- " + product?.ToString() +
                " Job- " + job?.ToString() +
                " client- " + client);
            // GetJobObject and Add run before the try block, so an exception here reaches the
            // caller directly, without the final job update or the error mail.
            eltavexJob = jobmaster.GetJobObject(product, job, client);
            Helper.BusinessLogic.LogHandler.WriteLogs("End- GetJobObject() Method End");

            // Add returns the persisted job, whose eltaVexJobID is later used to decide whether
            // the record can be marked failed and updated.
            eltavexJob = jobmaster.Add(eltavexJob);
            etoolsjobid = eltavexJob.eltaVexJobID;
            // The shared flag starts true. Tenant and company failures clear it, and the AND in
            // the per-tenant finally keeps it false for the rest of the run.
            eltavexJob.IsSuccessful = true;

            string BaseServiceURI = string.Empty;
        
            // Sets the log name to the product name plus the date file name, e.g. "escheduler_"
            // followed by it. The GetJobObject log lines above were written under whatever name
            // LogHandler held before this.
            if (product != null && product.Name != "")
                Helper.BusinessLogic.LogHandler.filename = product.Name + "_" + logFileName;
            else
                Helper.BusinessLogic.LogHandler.filename = logFileName;

            try
            {

                List<Common.Entities.WhereClause> wherelist = new List<Common.Entities.WhereClause>();
                if (appconfig == null)
                    appconfig = new eltaVex.Helper.BusinessLogic.AppConfigurationMaster();

                List<Common.Entities.Expression> groupTypeExpressions = new List<Common.Entities.Expression>();
                // Both LIKE patterns go under a single GroupType clause, so shared common settings
                // are loaded along with this job's own settings.
                groupTypeExpressions.Add(new Common.Entities.Expression( "%visualnotification%", "string", "like"));
                groupTypeExpressions.Add(new Common.Entities.Expression( "%common%", "string", "like"));

                wherelist.Add(new Common.Entities.WhereClause("GroupType", groupTypeExpressions));

                applicationconfig = appconfig.GetApplicationConfig(wherelist);
                Helper.BusinessLogic.LogHandler.WriteLogs("Setting of Parameters based on eltavex app config. ");
                // Each of these three lookups passes the value read from the config file together
                // with the key, so the config-file setting takes part in the lookup.
                Helper.BusinessLogic.LogHandler.LogPath = appconfig.getValuebyKey(Helper.BusinessLogic.LogHandler.LogPath, applicationconfig, "logfolder");
                Helper.BusinessLogic.LogHandler.enablelogging = Convert.ToBoolean(appconfig.getValuebyKey(Convert.ToString(Helper.BusinessLogic.LogHandler.enablelogging), applicationconfig, "enablelogging"));
                Helper.BusinessLogic.LogHandler.EventLogger = appconfig.getValuebyKey(Helper.BusinessLogic.LogHandler.EventLogger, applicationconfig, "eventlogger");

                eltavexJob.LogPath = eltaVex.Helper.BusinessLogic.LogHandler.LogPath;
                eltavexJob.Eventlogger = eltaVex.Helper.BusinessLogic.LogHandler.EventLogger;

                smtp = new Common.Entities.MailCredentials();
                smtp.Server = appconfig.getValuebyKey(applicationconfig, "SMTPServer");
                smtp.Username = appconfig.getValuebyKey(applicationconfig, "SMTPUserName");
                smtp.Password = appconfig.getValuebyKey(applicationconfig, "SMTPPassword");
                smtp.SMTPPort = appconfig.getValuebyKey(applicationconfig, "SMTPPort");
                smtp.SMTPSSLEnabled = appconfig.getValuebyKey(applicationconfig, "SMTPSSLEnabled");

                // Looks for a product-specific key first, e.g. "EmailRecipient_escheduler", and
                // also passes the generic "EmailRecipient" key.
                if (product != null && product.Name != null)
                    EmailRecipient = appconfig.getValuebyKey(applicationconfig, "EmailRecipient_" + product.Name, "EmailRecipient");
                else
                    EmailRecipient = appconfig.getValuebyKey(applicationconfig, "EmailRecipient");

                // The base address is read under the eserviceanalytics application name and is
                // later joined directly with "JobStatus/add", so it has to end with a path
                // separator.
                BaseServiceURI = appconfig.getValueKeywithAppName(applicationconfig, "baseservice", "eserviceanalytics");
                string SPSuffix = appconfig.getValueKeywithAppName(applicationconfig, "SPSuffix", "escheduler");
                string tenantCodes = appconfig.getValuebyKey(applicationconfig, "tenantcode");
                // Tenant codes are pipe-separated, e.g. "T1|T2" gives two entries and two passes
                // of the tenant loop. No trimming is done, so spaces stay part of the code.
                List<string> tenantCodeList = new List<string>(tenantCodes.Split('|'));
                string jobList = appconfig.getValuebyKey("", applicationconfig, "instancepushjoblist");
                if (jobList != "" || jobList != null)
                {
                    // The list holds comma-separated job IDs compared as exact strings. With
                    // "5,12" and JobID 12, posting is suppressed unless a failure turns it back
                    // on.
                    List<string> jobsList = new List<string>(jobList.Split(','));
                    if (jobsList.Contains(Convert.ToString(job.JobID)))
                        sendinstanceinfo = false;
                }
                Helper.BusinessLogic.LogHandler.WriteLogs("Fetched application config  ");

                Helper.BusinessLogic.LogHandler.WriteLogs("Setting default connection for tenant DB.  ");
                // Builds default tenant DB settings from the TenantDB connection string and the
                // DBOwner setting. Options.Create wraps them in an IOptions instance for the
                // DefaultConfig constructor.
                Common.Entities.DefaultSetting defaultsetting = new Common.Entities.DefaultSetting();
                defaultsetting.DefaultConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["TenantDB"].ConnectionString;
                defaultsetting.DBProvider = System.Configuration.ConfigurationManager.ConnectionStrings["TenantDB"].ProviderName;
                defaultsetting.DBOwner = System.Configuration.ConfigurationManager.AppSettings["DBOwner"].ToString();
                eltavex.Common.Data.DefaultConfig config = new eltavex.Common.Data.DefaultConfig(Microsoft.Extensions.Options.Options.Create(defaultsetting));

                Helper.BusinessLogic.LogHandler.WriteLogs("fetching transaction data according to tenantcode.");

                foreach (var TenantCode in tenantCodeList)
                {
                    // Per-tenant fields are reset so that one tenant's customer, environment and
                    // count never carry into the next tenant's log lines or status.
                    totalcount = 0;
                    customer = string.Empty;
                    environment = string.Empty;
                    Data.Entities.JobStatus js = null;
                    // The job flag is cleared for the tenant and restored in finally, so that a
                    // tenant's status shows only its own failure while the job keeps every one.
                    bool jobSuccessful = eltavexJob.IsSuccessful;
                    eltavexJob.IsSuccessful = true;
                    try
                    {
                        Helper.BusinessLogic.TeanantCodeMaster tenantMaster = new Helper.BusinessLogic.TeanantCodeMaster();
                        List<Common.Entities.WhereClause> tenantWhereList = new List<Common.Entities.WhereClause>();
                        List<Common.Entities.Expression> tenantCodeExpressions = new List<Common.Entities.Expression>();
                        tenantCodeExpressions.Add(new Common.Entities.Expression(TenantCode, "string", "="));
                        tenantWhereList.Add(new Common.Entities.WhereClause("TenantCode", tenantCodeExpressions));
                        // Looks the tenant up by exact code. Only the first matching row supplies
                        // customer and environment.
                        List<Common.Entities.TenantCodeInfo> tenantCodeinfo = tenantMaster.GetTenantCodeInfo(tenantWhereList);

                        if (tenantCodeinfo != null && tenantCodeinfo.Count > 0)
                        {
                            customer = tenantCodeinfo[0].Customer;
                            environment = tenantCodeinfo[0].Environment;
                            Helper.BusinessLogic.LogHandler.WriteLogs(" Tenant Code : " + TenantCode + "(" + customer + " " + environment + ") ");
                        }
                        // Missing details are only logged; processing continues with empty
                        // customer and environment values.
                        if (customer == "" || environment == "")
                            Helper.BusinessLogic.LogHandler.WriteLogs(" Tenant Code : " + TenantCode + " - Customer or environment details are not maintained.");

                        // Get job info and save the job status.
                        js = jobmaster.GetJobstatus(customer, environment, eltavexJob.ExcecutionDateTime
                                                        , eltavexJob.eltaVexJobID, job.JobID, product.ProductID);

                        // The response is the sum of TotalRowProc over all of the tenant's
                        // companies, stored as text. For example, companies reporting 3 and 4 rows
                        // give "7".
                        int response = InsertVisualNotifData(TenantCode, customer, environment, SPSuffix);
                        // Completion is set here even if a company failed inside
                        // InsertVisualNotifData. The finally block below turns it back to false
                        // when the shared flag was cleared.
                        js.IsJobCompleted = true;
                        js.AdditionalInfo = Convert.ToString(response);
                    }
                    catch (Exception ex)
                    {
                        // The message joins the exception text with the full text of any inner
                        // exception; the same format is used for the job's error message.
                        string msg = ex.Message + (ex.InnerException != null ? " Inner exception : " + ex.InnerException.ToString() : "");
                        eltavexJob.IsSuccessful = false;
                        eltavexJob.ErrorMessage = msg;
                        // js stays null if the tenant lookup threw before GetJobstatus.
                        if (js != null)
                        {
                            js.ErrorMessage = msg;
                            js.IsJobCompleted = false;
                        }
                        Helper.BusinessLogic.LogHandler.WriteLogs("Error fetching transaction for tenantcode:" + TenantCode + ".," + ex.Message);
                        Helper.BusinessLogic.LogHandler.WriteLogs(ex.StackTrace);

                    }
                    finally
                    {
                        // A failure of this tenant, in the catch above or on a company in
                        // InsertVisualNotifData, marks its status with the job's last error message,
                        // which is this tenant's.
                        if (!eltavexJob.IsSuccessful && js != null)
                        {
                            js.ErrorMessage = eltavexJob.ErrorMessage;
                            js.IsJobCompleted = false;
                            sendinstanceinfo = true;
                        }
                        // Restores the run's earlier outcome. If an earlier tenant failed
                        // (jobSuccessful false) and this one succeeded, the flag stays false; a
                        // failure here also leaves it false.
                        eltavexJob.IsSuccessful = eltavexJob.IsSuccessful && jobSuccessful;

                        // Every status is added, so the post below sends one entry per tenant
                        // that got a status.
                        if (jobStatusList == null) jobStatusList = new List<Data.Entities.JobStatus>();
                        if (js != null) jobStatusList.Add(js);
                    }
                }

                //get job status Data                
                if (sendinstanceinfo && jobStatusList != null && jobStatusList.Count > 0)
                {

                    // Posting requires sendinstanceinfo and at least one status collected from the
                    // tenant loop.
                    Helper.BusinessLogic.LogHandler.WriteLogs("API call to job list");
                    // The statuses are serialized to JSON and posted. A non-empty reply is
                    // deserialized back over the list, and an empty reply sets the list to null.
                    string jobdata = eltaVex.Common.Utilities.JSONHelper.JsonSerializer<List<Data.Entities.JobStatus>>(jobStatusList);
                    string response = eltaVex.Common.Utilities.RestClient.MakeRequest(jobdata, BaseServiceURI + "JobStatus/add");
                    if (response != "")
                    {
                        Helper.BusinessLogic.LogHandler.WriteLogs("Save Complete.");
                        jobStatusList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Data.Entities.JobStatus>>(response);
                    }
                    else
                    {
                        jobStatusList = null;
                    }
                }
                else
                    Helper.BusinessLogic.LogHandler.WriteLogs("No any Transaction data to save. or sendinstanceinfo:" + sendinstanceinfo.ToString());
                Helper.BusinessLogic.LogHandler.WriteLogs("End- InsertUpdateVisualNotifData() Inside Method");
            }
            catch (Exception ex)
            {

                // The job is marked failed only when a record with a non-zero ID exists; otherwise
                // there is nothing in storage to update.
                if (eltavexJob != null && eltavexJob.eltaVexJobID != 0)
                {
                    eltavexJob.IsSuccessful = false;
                    eltavexJob.ErrorMessage = ex.Message + (ex.InnerException != null ? " Inner exception : " + ex.InnerException.ToString() : "");
                }
                // Logs the exception and emails it, using the SMTP settings and recipients loaded
                // earlier in this method.
                logException(ex);
            }
            finally
            {
                // Runs on success and failure alike, so the job record is always written back as
                // completed along with its final success flag and error message.
                if (eltavexJob != null && eltavexJob.eltaVexJobID != 0)
                {
                    eltavexJob.IsJobCompleted = true;
                    jobmaster.Update(eltavexJob);
                }
                else
                {
                    Helper.BusinessLogic.LogHandler.WriteLogs("Job Id not created yet.");
                }
            }

            // Returns 1 whatever the outcome. Success or failure is recorded only in the job
            // record, the statuses and the log.
            return 1;
        }

        public int InsertVisualNotifData(string tenantCode, string customer, string environment, string SpSuffix)
        {

            Helper.BusinessLogic.LogHandler.WriteLogs("InsertVisualNotifData, tenant code: " + tenantCode + " customer " + customer + " environment " + environment + "SpSuffix "
                + SpSuffix
                );

            // Running total of TotalRowProc across all company rows of this tenant; this is what
            // the caller stores as AdditionalInfo.
            int totalProc = 0;
            try
            {

                // Returns the eScheduler rows with Company and Service Center columns. Each row
                // becomes one stored procedure call.
                System.Data.DataSet resultDS = FetchCompanySC(tenantCode);

                if (resultDS != null && resultDS.Tables[0].Rows.Count > 0)
                {
                    for (int rowInd = 0; rowInd < resultDS.Tables[0].Rows.Count; rowInd++)
                    {
                        // One job information record is created and added per company before the
                        // procedure runs. This gives it a JobInfoID, so the finally block can
                        // update it with the result or error.
                        Data.Entities.trnJobInformation jobinfo = jobmaster.GetJobinfoObject(eltavexJob);
                        jobinfo.TenantCode = tenantCode;
                        jobinfo.Customer = customer;
                        jobinfo.Enviroment = environment;
                        string company = resultDS.Tables[0].Rows[rowInd]["Company"].ToString();
                        jobinfo.Company = company;
                        jobinfo = jobmaster.Add(jobinfo);
                        // The Service Center value is comma-separated and rewritten as a quoted
                        // list for @ServiceCenterList. For example, "A,B" becomes "'A','B'", and
                        // without trimming "A, B" becomes "'A',' B'".
                        string[] serviceCenter = resultDS.Tables[0].Rows[rowInd]["Service Center"].ToString().Split(',');
                        string serviceCneterList = "";

                        for (int ind = 0; ind < serviceCenter.Length; ind++)
                        {

                            if (ind == 0)
                            {
                                serviceCneterList = "'" + serviceCenter[ind] + "'";
                            }
                            else {
                                serviceCneterList = serviceCneterList + ",'" + serviceCenter[ind] + "'";
                            }
                            
                        }
                        #region pmodule running with spsuffix
                        // Tenant data and a tenant-type DBHelper built with SpSuffix are created
                        // again for every company row.
                        eltavex.Common.Data.TenantHelper helper = new eltavex.Common.Data.TenantHelper();
                        Helper.BusinessLogic.LogHandler.WriteLogs("InsertVisualNotifData Method Get and set tenant data. " + tenantCode + " ");

                        Common.Entities.TenantData data = helper.GetTenantData(tenantCode);


                        eltavex.Common.Data.DBHelper dbhelper = new eltavex.Common.Data.DBHelper(data, eltavex.Common.Data.DBHelper.DatabaseType.Tenant, SpSuffix);
                        List<System.Data.Common.DbParameter> ObjParam = new List<System.Data.Common.DbParameter>()
                                { dbhelper.GetParameter("@CompanyName", company)
                                , dbhelper.GetParameter("@ServiceCenterList", serviceCneterList)
                                };

                        try
                        {
                            System.Data.DataSet ds = null;

                            try
                            {
                                // Runs the InsertUpdateVisualNotif stored procedure. On failure ds
                                // stays null, so the result block is skipped and the loop moves on
                                // to the next company.
                                ds = dbhelper.GetDataSet(Common.Entities.DBProperty.InsertUpdateVisualNotif, ObjParam, System.Data.CommandType.StoredProcedure);
                            }
                            catch (Exception ex)
                            {
                                // The failure is recorded on this company's record and on the
                                // shared job, and posting is turned back on. Later failures
                                // overwrite the job's error message, so the last one wins.
                                sendinstanceinfo = true;
                                jobinfo.ErrorMessage = ex.Message;
                                eltavexJob.IsSuccessful = false;
                                eltavexJob.ErrorMessage = ex.Message;

                            }
                            // Reads TotalRowProc from the first row of the first result table and
                            // adds it to the total; the same value is stored as text on the
                            // record.
                            if (ds != null && ds.Tables != null && ds.Tables[0] != null && ds.Tables[0].Rows != null)
                            {
                                totalProc += Convert.ToInt32(ds.Tables[0].Rows[0]["TotalRowProc"]);
                                jobinfo.ProccessedRowCount = Convert.ToString(ds.Tables[0].Rows[0]["TotalRowProc"]);
                                jobinfo.EndUTCTime = System.DateTime.UtcNow;
                            }


                        }
                        catch (Exception ex)
                        {
                            // Catches errors raised while reading the result, such as a missing
                            // column or a value Convert cannot turn into an integer, and records
                            // them like a procedure failure.
                            sendinstanceinfo = true;
                            jobinfo.ErrorMessage = ex.Message;
                            eltavexJob.IsSuccessful = false;
                            eltavexJob.ErrorMessage = ex.Message;
                        }
                        finally
                        {

                            // The update depends on Add having assigned a non-zero JobInfoID;
                            // otherwise only a log line is written.
                            if (jobinfo != null && jobinfo.JobInfoID != 0)
                            {
                                jobinfo = jobmaster.Update(jobinfo);
                            }
                            else
                            {
                                Helper.BusinessLogic.LogHandler.WriteLogs("Job info Id not yet created.");
                            }
                        }
                        #endregion
                    }
                }

            }

            catch (Exception)
            {
                // Rethrown errors, for example from FetchCompanySC, reach the per-tenant catch in
                // InsertUpdateVisualNotifData, which marks that tenant's status failed.
                throw;
            }

            return totalProc;
        }

        public System.Data.DataSet FetchCompanySC(string tenantcode)
        {
            Helper.BusinessLogic.LogHandler.WriteLogs("FetchCompanySC() Get Company SC for eScheduler, tenant code: " + tenantcode + " ");

            System.Data.DataSet ds = null;

            try
            {

                eltavex.Common.Data.TenantHelper helper = new eltavex.Common.Data.TenantHelper();
                Helper.BusinessLogic.LogHandler.WriteLogs(" Get and set tenant data. " + tenantcode + " ");
                Common.Entities.TenantData data = helper.GetTenantData(tenantcode);
                Helper.BusinessLogic.LogHandler.WriteLogs("set connection to application DB by passing tenant string of app. " + tenantcode + " ");
                // Replaces the dbhelper and dBProperty fields on each call with a connection to
                // this tenant's eScheduler application database.
                dbhelper = new eltavex.Common.Data.DBHelper(data.GetAppConnectionstring("eScheduler"));
                dBProperty = new eltavex.Common.Data.DBPropertyLocal(data.GetDBOwner("eScheduler"), data.GetDBProvider("eScheduler"), string.Empty);

                // A fixed query returns every company and service-center row stored for the
                // eScheduler user id; the tenant affects only which database is queried.
                string strSql = "select * from eScheduler_CompanyAndServiceCenterDetails where userId='eScheduler'";
                Helper.BusinessLogic.LogHandler.WriteLogs("perform DB script " + tenantcode + " ");
                ds = dbhelper.GetDataSet(strSql, null, System.Data.CommandType.Text);
            }
            catch (Exception)
            {
                // Errors propagate to InsertVisualNotifData, which rethrows them in turn.
                throw;
            }
            return ds;

        }

        public void logException(Exception ex)
        {
            string body = string.Empty;
            // The log gets the message, any inner exception and the stack trace in one entry.
            string message = ex.Message + (ex.InnerException != null ? " \n Inner exception : " + ex.InnerException.ToString() : "") + "\n" + ex.StackTrace + "\n";
            Helper.BusinessLogic.LogHandler.WriteLogs(message + " ");
            List<Common.Entities.FileAttachment> attfiles = null;
            // With logging off, the mail body carries the message, the server and the log path
            // inline. With logging on, the log file is attached instead.
            if (Helper.BusinessLogic.LogHandler.enablelogging == false)
            {
                string enableError = Helper.BusinessLogic.LogHandler.enablelogging ? "<br/> Please check log file  for more detail." : "<br/> Please enable a loging. ";
                body = "'" + ex.Message
                    + (ex.InnerException != null ? " \n Inner exception : " + ex.InnerException.ToString() : "")
                    +
                enableError + "<br/> Server: " + client + "<br/> Path: " + Helper.BusinessLogic.LogHandler.LogPath + Helper.BusinessLogic.LogHandler.filename;
            }
            else
            {
                attfiles = new List<Common.Entities.FileAttachment>();
                Common.Entities.FileAttachment attfile = new Common.Entities.FileAttachment();
                attfile.filepath = Helper.BusinessLogic.LogHandler.LogPath + Helper.BusinessLogic.LogHandler.filename;
                attfile.filename = Helper.BusinessLogic.LogHandler.filename;
                attfile.filetype = "Error";
                attfiles.Add(attfile);
                body = "Please check attched log file for more details.";
            }
            // Reads product.Name and job.Name, so product and job must already have been set by
            // InsertUpdateVisualNotifData.
            string emailsubject = "Error while excecuting  " + (product.Name == null ? "" : product.Name) + " " + job.Name + "  Server: " + client;
            body = "<html><body><div>Hi,<br/><br/> </div>" + body + "</body> </html>" +
                        "<html><body><div><br/> </div>" +
                        "<div>Thanks,<br/>Admin<br/><br/><br/>***This is an automatically generated email, please do not reply *** </div></body></html>";
            // Recipients may be separated by semicolons or commas. For example, "a;b,c" becomes
            // three addresses after the semicolons are turned into commas.
            List<string> sendto = new List<string>(EmailRecipient.Replace(';', ',').Split(','));
            Helper.BusinessLogic.EmailManager objEmaiManager = new Helper.BusinessLogic.EmailManager(smtp);
            // The SMTP credentials and recipients come from the fields loaded in
            // InsertUpdateVisualNotifData. The sender is the SMTP user name, and the event logger
            // and log file name are taken from LogHandler.
            objEmaiManager.SendEmail(sendto, new List<string>(), emailsubject, body, smtp?.Username, attfiles, true, Helper.BusinessLogic.LogHandler.EventLogger, "", "", Helper.BusinessLogic.LogHandler.filename);
        }

    }
}
