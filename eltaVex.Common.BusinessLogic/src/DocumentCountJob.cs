/*
 * Runs a document-count job for one product. It reads settings from app.config and from database
 * configuration, saves a job row, then loops over pipe-separated tenant codes. For each tenant it
 * saves an info row, looks up customer and environment, gets a JobStatus and asks the subclass's
 * GetDocumentCount for that tenant's rows. The job row and each saved info row are updated in
 * finally blocks, so their outcome is stored even after a failure. After the loop, all counts and
 * statuses are serialized together and posted to the analytics service in one request;
 * logException reuses the fields set here to mail errors.
 */
using eltavex.Common.Data;
using eltaVex.Common.Entities;
using static eltaVex.Common.Entities.Variables;
using eltaVex.Common.Utilities;
using eltaVex.Data.Entities;
using eltaVex.Helper.BusinessLogic;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace eltaVex.Common.BusinessLogic
{

    /// <summary>
    /// Job Class for Document Count  
    /// </summary>
    public abstract class DocumentCountJob
    {
        #region " Variable "
        protected Product product = null;
        protected Job job = null;
        protected string client = string.Empty;
        protected List<ApplicationConfiguration> applicationconfig = null;
        protected MailCredentials smtp = null;
        protected string EmailRecipient = "";
        protected string TaskScheduler = string.Empty;
        /// <summary>
        /// Fixed when the instance is created: the local date in MM-dd-yyyy form plus ".txt", so a
        /// job that runs past midnight keeps writing to the same file.
        /// </summary>
        protected string logFileName = DateTime.Now.ToString("MM-dd-yyyy") + ".txt";
        protected DateTime excecutiontime = DateTime.UtcNow;
        protected int day = 0;
        protected string customer = string.Empty;
        protected string environment = string.Empty;
        /// <summary>
        /// Holds the job row's generated ID after the row is added.
        /// </summary>
        protected int etoolsjobid = 0;
        protected eltaVexJobMaster jobmaster = null;
        protected trneToolsJob eltavexJob = null;
        /// <summary>
        /// Reset to 0 before each tenant and sent as that tenant's JobStatus.AdditionalInfo.
        /// Nothing in this class increments it, so any non-zero value has to be set by
        /// GetDocumentCount.
        /// </summary>
        protected int totalcount = 0;
        /// <summary>
        /// Starts true and is cleared when this job's ID is in instancepushjoblist. Any tenant
        /// failure sets it back to true, which forces the final post.
        /// </summary>
        protected bool sendinstanceinfo = true;
        protected string emailfrom = string.Empty;

        #endregion

        #region "Abstract Method"
        /// <summary>
        /// Returns one tenant's count rows. Null or an empty list adds nothing and leaves
        /// ProccessedRowCount unset. An exception marks both the tenant and the whole job as
        /// failed, but the loop goes on to the next tenant.
        /// </summary>
        public abstract List<DocumentCountDetails> GetDocumentCount(string tenantcode);
        #endregion

        #region "Text Count"
        /// <summary>
        /// This method gets the document counts for every configured tenant and saves them through the analytics service.
        /// </summary>
        /// <param name="app">The app.</param>
        public void GetTransactionDetails(string app)
        {
            List<JobStatus> joblist = null;            
            try
            {
                product = new Product(app);
                
                // The job is identified by the key "documentcount"; its JobID is later checked
                // against the exclusion list.
                job = new Job("documentcount");

                LogHandler.product = product.Name;

                // These app.config values are only the first log settings; they may be replaced
                // further down by database configuration, so earlier log lines follow app.config.
                LogHandler.LogPath = ConfigurationManager.AppSettings["LogFolder"].ToString();
                LogHandler.enablelogging = Convert.ToBoolean(ConfigurationManager.AppSettings["EnableLogging"]);         
                LogHandler.EventLogger = ConfigurationManager.AppSettings["EventLogger"].ToString();

                // The server name shown in error mail subjects and bodies.
                client =   ConfigurationManager.AppSettings["Server"].ToString();

                // Only created when null, so an instance already assigned to the protected field
                // is kept.
                if (jobmaster == null)
                    jobmaster = new eltaVexJobMaster();


                // The job record is persisted before any tenant work so that every per-tenant info
                // row can reference its eltaVexJobID. It starts as successful and is flipped to
                // false by any tenant or global failure.
                eltavexJob = jobmaster.GetJobObject(product, job, client);
                eltavexJob = jobmaster.Add(eltavexJob);
                etoolsjobid = eltavexJob.eltaVexJobID;
                eltavexJob.IsSuccessful = true;

                string tenantcode = string.Empty;
                string service = string.Empty;
                AppConfigurationMaster configuration = null;

                List<WhereClause> conditions = new List<WhereClause>();
                if (configuration == null)
                    configuration = new AppConfigurationMaster();

                #region "Get Application Configuration"
                // Both LIKE patterns go on a single GroupType clause, so one query loads the
                // job-specific and common configuration rows.
                List<Expression> exp = new List<Expression>();
                exp.Add(new Expression("%documentcount%", "string", "like"));
                exp.Add(new Expression("%common%", "string", "like"));
                conditions.Add(new WhereClause("GroupType", exp));
                applicationconfig = configuration.GetApplicationConfig(conditions);

                // With product "abc" the log file becomes "abc_" followed by the date file name.
                if (product != null && product.Name != "")
                    LogHandler.filename = product.Name + "_" + logFileName;
                else
                    LogHandler.filename = logFileName;


                smtp = new MailCredentials();
                smtp.Server = configuration.getValuebyKey(applicationconfig, "SMTPServer");
                smtp.Username = configuration.getValuebyKey(applicationconfig, "SMTPUserName");
                smtp.Password = configuration.getValuebyKey(applicationconfig, "SMTPPassword");
                smtp.SMTPPort = configuration.getValuebyKey(applicationconfig, "SMTPPort");
                smtp.SMTPSSLEnabled = configuration.getValuebyKey(applicationconfig, "SMTPSSLEnabled");
                emailfrom = configuration.getValuebyKey(smtp.Username, applicationconfig, "EmailFrom");

                // For product "abc" this looks up EmailRecipient_abc, with "EmailRecipient" also
                // passed as a key.
                if (product != null && product.Name != null)
                    EmailRecipient = configuration.getValuebyKey(applicationconfig, "EmailRecipient_" + product.Name, "EmailRecipient");
                else
                    EmailRecipient = configuration.getValuebyKey(applicationconfig, "EmailRecipient");

                // Re-reads the three log settings from database configuration, passing the current
                // app.config values as the first argument.
                LogHandler.LogPath = configuration.getValuebyKey(LogHandler.LogPath, applicationconfig, "logfolder");
                LogHandler.enablelogging = Convert.ToBoolean(configuration.getValuebyKey(Convert.ToString(LogHandler.enablelogging), applicationconfig, "enablelogging"));
                LogHandler.EventLogger = configuration.getValuebyKey(LogHandler.EventLogger, applicationconfig, "eventlogger");

                #endregion


                // A comma-separated list of job IDs. With "3,7" and JobID 7, the final post is
                // skipped unless some tenant fails.
                string excludejoblist = configuration.getValuebyKey("", applicationconfig, "instancepushjoblist");


                if (excludejoblist != "" || excludejoblist != null)
                {
                    List<string> exludejob = (excludejoblist.Split(',')).ToList();
                    // Contains compares whole strings, so an entry written as " 7" with a space
                    // does not match JobID 7.
                    if (exludejob.Contains(Convert.ToString(job.JobID)))
                        sendinstanceinfo = false;
                }

                eltavexJob.LogPath = LogHandler.LogPath;
                eltavexJob.Eventlogger = LogHandler.EventLogger;

                // Convert.ToInt16 throws on non-numeric or out-of-range text, which the outer
                // catch records as a job failure. The value reaches GetDocumentCount
                // implementations through the protected day field.
                day = Convert.ToInt16(configuration.getValueKeywithAppName(applicationconfig, "day", product.Name.ToLower()));

                // The endpoint path is appended directly to this value, so the configured base
                // must end with a separator, as in ".../api/" + "DocumentCount/CollectiveAdd".
                service = configuration.getValueKeywithAppName(applicationconfig, "baseservice", "eserviceanalytics");
                tenantcode = configuration.getValueKeywithAppName(applicationconfig, "tenantcode", product.Name.ToLower());

                // "A|B" gives two tenants. An empty setting gives one tenant with an empty code,
                // and a null setting throws into the outer catch.
                List<string> tenantlist = new List<string>(tenantcode.Split('|'));
                LogHandler.WriteLogs("Fetched application config.");


                LogHandler.WriteLogs("Setting default connection for tenant DB.");
                // Builds a DefaultConfig from the TenantDB connection string, its provider and the
                // DBOwner setting before any tenant query runs.
                DefaultSetting defaultSet = new DefaultSetting();
                defaultSet.DefaultConnectionString = ConfigurationManager.ConnectionStrings["TenantDB"].ConnectionString;
                defaultSet.DBProvider = ConfigurationManager.ConnectionStrings["TenantDB"].ProviderName;
                defaultSet.DBOwner = ConfigurationManager.AppSettings["DBOwner"].ToString();
                DefaultConfig defconfig = new DefaultConfig(Options.Create<DefaultSetting>(defaultSet));



                // Collects rows from every tenant so that one request can send them all.
                List<eltaVex.Common.Entities.DocumentCountDetails> documentcountlist = new List<DocumentCountDetails>();
                LogHandler.WriteLogs("fetching transaction data according to tenantcode  ");


                foreach (string tenant in tenantlist)
                {
                    // These per-tenant fields are reset so a tenant whose lookup finds nothing
                    // does not inherit the previous tenant's customer or environment.
                    totalcount = 0;
                    customer = string.Empty;
                    environment = string.Empty;


                    trnJobInformation etoolsjobinfo = jobmaster.GetJobinfoObject(eltavexJob);
                    etoolsjobinfo.TenantCode = tenant;

                    JobStatus jobstatus = null;
                    try
                    {
                        // Saving the info row inside the try means a failure here is caught per
                        // tenant. If Add throws, the finally block skips the update unless
                        // JobInfoID is already non-zero.
                        etoolsjobinfo = jobmaster.Add(etoolsjobinfo);
                        TeanantCodeMaster tenantcodemaster = new TeanantCodeMaster();
                        List<WhereClause> conditiontenantcode = new List<WhereClause>();
                        List<Expression> exptenantcode = new List<Expression>();
                        exptenantcode.Add(new Expression(tenant, "string", "="));
                        conditiontenantcode.Add(new WhereClause("TenantCode", exptenantcode));
                        List<TenantCodeInfo> tenantcodedata = tenantcodemaster.GetTenantCodeInfo(conditiontenantcode);


                        // When several rows match the tenant code, only the first is used.
                        if (tenantcodedata != null && tenantcodedata.Count > 0)
                        {
                            customer = tenantcodedata[0].Customer;
                            environment = tenantcodedata[0].Environment;
                            LogHandler.WriteLogs(" Tenant Code : " + tenant + "(" + customer + " " + environment + ") ");
                        }

                        // Missing details are only logged; the status lookup and count still run
                        // with empty customer or environment strings.
                        if (customer == "" || environment == "")
                            LogHandler.WriteLogs(" Tenant Code : " + tenant + " - Customer or environment details are not maintained.");


                        etoolsjobinfo.Customer = customer;
                        etoolsjobinfo.Enviroment = environment;

                        // The status is keyed by customer, environment, execution time, both job
                        // IDs and product. DocumentCountMaster later matches count rows to
                        // statuses on customer, environment and eltaVexJobID.
                        jobstatus = jobmaster.GetJobstatus(customer, environment, eltavexJob.ExcecutionDateTime, eltavexJob.eltaVexJobID, job.JobID, product.ProductID);

                        List<DocumentCountDetails> doccountlist = GetDocumentCount(tenant);           // call to get DocumentCount
                        if (doccountlist != null && doccountlist.Count > 0)
                        {
                            documentcountlist.AddRange(doccountlist);
                            // Records how many rows were returned, so 12 rows stores "12".
                            etoolsjobinfo.ProccessedRowCount = Convert.ToString(doccountlist.Count);
                        }

                        etoolsjobinfo.EndUTCTime = DateTime.UtcNow;

                        // A status is marked complete only after GetDocumentCount has returned
                        // without throwing.
                        jobstatus.IsJobCompleted = true;
                        jobstatus.AdditionalInfo = totalcount.ToString();


                    }
                    catch (Exception ex)
                    {
                        // The message plus the full inner exception text, if there is one.
                        string error = ex.Message + (ex.InnerException != null ? " Inner exception : " + ex.InnerException.ToString() : "");
                        eltavexJob.IsSuccessful = false;
                        etoolsjobinfo.ErrorMessage = error;
                        // jobstatus is still null when the failure came before GetJobstatus (the
                        // info row or the tenant lookup); the error then stays on the info row.
                        if (jobstatus != null)
                        {
                            jobstatus.ErrorMessage = error;
                            jobstatus.IsJobCompleted = false;
                        }
                        // Forces the final post so failed statuses reach the service even when
                        // this job is in the exclusion list.
                        sendinstanceinfo = true;

                        LogHandler.WriteLogs("Error fetching transaction for tenantcode:" + tenant + ".," + ex.Message);
                        LogHandler.WriteLogs(ex.StackTrace);
                    }
                    finally
                    {
                        // Saving job status.
                        if (joblist == null)
                            joblist = new List<JobStatus>();
                        // Every tenant's status is collected, whether it succeeded or failed, so
                        // the service receives one status per tenant that got one.
                        if (jobstatus != null)
                            joblist.Add(jobstatus);

                        // Only a saved info row can be updated; a zero JobInfoID means Add never
                        // succeeded.
                        if (etoolsjobinfo != null && etoolsjobinfo.JobInfoID != 0)
                        {
                            etoolsjobinfo = jobmaster.Update(etoolsjobinfo);
                        }
                        else
                        {
                            LogHandler.WriteLogs("Job info Id not yet created.");
                        }
                    }
                }

                // A post needs at least one status; the count list may still be empty.
                if (sendinstanceinfo && joblist != null && joblist.Count > 0)
                {
                    LogHandler.WriteLogs("API call to save document count list");
                    CollectiveObject<eltaVex.Common.Entities.DocumentCountDetails, JobStatus> collectiveobject = new CollectiveObject<eltaVex.Common.Entities.DocumentCountDetails, JobStatus>();
                    collectiveobject.FirstObj = documentcountlist;
                    collectiveobject.SecondObj = joblist;
                    // Counts and statuses go as one object, FirstObj holding counts and SecondObj
                    // statuses, so the service can link them in a single call.
                    string resultjoson = (JSONHelper.JsonSerializer<CollectiveObject<eltaVex.Common.Entities.DocumentCountDetails, JobStatus>>(collectiveobject));
                    var result =  RestClient.MakeRequest(resultjoson, service + "DocumentCount/CollectiveAdd", true, null);
                    // An empty response is treated as failure: the job is marked failed and the
                    // local list is discarded; nothing is retried.
                    if (result != "")
                    {
                        LogHandler.WriteLogs("Save Complete.");
                        // The returned list replaces the local one.
                        documentcountlist = (JsonConvert.DeserializeObject<List<eltaVex.Common.Entities.DocumentCountDetails>>(result));
                    }
                    else
                    {
                        documentcountlist = null;
                        eltavexJob.IsSuccessful = false;
                        eltavexJob.ErrorMessage = "DocumentCount/CollectiveAdd returned an empty response.";
                    }
                }
                else
                    LogHandler.WriteLogs("No any Transaction data to save. or sendinstanceinfo: " + sendinstanceinfo.ToString());

            }
            catch (Exception ex)
            {
                // The failure can only be recorded once the job row exists; earlier failures (for
                // example, missing app.config keys) are kept only in the log and the error mail.
                if (eltavexJob != null && eltavexJob.eltaVexJobID != 0)
                {
                    eltavexJob.IsSuccessful = false;
                    eltavexJob.ErrorMessage = ex.Message + (ex.InnerException != null ? " Inner exception : " + ex.InnerException.ToString() : "");
                }
                logException(ex);
            }
            finally
            {
                // Saving job status
                if (eltavexJob != null && eltavexJob.eltaVexJobID != 0)
                {
                    // Completion is set whatever the outcome; success or failure is carried
                    // separately by IsSuccessful and ErrorMessage.
                    eltavexJob.IsJobCompleted = true;
                    jobmaster.Update(eltavexJob);
                }
                else
                {
                    LogHandler.WriteLogs("Job Id not created yet.");
                }
            }
        }
        #endregion


        #region "Log"
        /// <summary>
        /// Writes the exception and stack trace to the log, then mails the configured recipients.
        /// When logging is on, the log file is attached. Otherwise the body carries the message,
        /// server and log path. It reads product, job, smtp, EmailRecipient and emailfrom, which
        /// are set in GetTransactionDetails.
        /// </summary>
        public void logException(Exception ex)
        {

            string message = string.Empty;
            string error = ex.Message + (ex.InnerException != null ? " \n Inner exception : " + ex.InnerException.ToString() : "") + "\n" + ex.StackTrace + "\n";

            LogHandler.WriteLogs(error + " ");

            List<FileAttachment> attachmentlist = null;

            // With logging off there is no log file to attach, so the details go into the mail
            // body instead.
            if (!LogHandler.enablelogging)
            {
                string loginfo = LogHandler.enablelogging == true ? "<br/> Please check log file  for more detail." : "<br/> Please enable a loging. ";
                message = "'" + ex.Message + (ex.InnerException != null ? " <br/> Inner exception : " + ex.InnerException.ToString() : "") + loginfo + "<br/> Server: " + client + "<br/> Path: " + LogHandler.LogPath + LogHandler.filename;
            }
            else
            {
                attachmentlist = new List<FileAttachment>();
                FileAttachment fileattachement = new FileAttachment();
                // LogPath and filename are joined by plain concatenation, so LogPath must end with
                // a path separator.
                fileattachement.filepath = LogHandler.LogPath + LogHandler.filename;
                fileattachement.filename = LogHandler.filename;
                fileattachement.filetype = "Error";
                attachmentlist.Add(fileattachement);
                message = "Please check attched log file for more details.";
            }
            string subject = "Error while excecuting  " + (product.Name == null ? "" : product.Name) + " " + job.Name + "  Server: " + client; ;

            message = "<html><body>" + "<div>Hi,<br/><br/> </div>" + message + "</body> </html>" +
                "<html><body>" +
                "<div><br/> </div><div>Thanks,<br/>Admin<br/><br/><br/>***This is an automatically generated email, please do not reply *** </div>" +
            "</body></html>";

            // Semicolons are turned into commas before splitting, so "x;y,z" gives three
            // recipients.
            List<string> toEmail = new List<string>((EmailRecipient.Replace(';', ',')).Split(','));

            EmailManager emailManager = new EmailManager(smtp);
            emailManager.SendEmail(toEmail, new List<string>(), subject, message, emailfrom, attachmentlist, true, LogHandler.EventLogger, "", "", LogHandler.filename);
        }
        #endregion
    }
}
