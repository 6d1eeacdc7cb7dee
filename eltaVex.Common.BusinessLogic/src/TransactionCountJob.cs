/*
 * Runs one transaction-count job for a product. It reads settings from the app config file and
 * from application-configuration rows, then records a job row. For each pipe-separated tenant code
 * it records an info row and a status, and calls the derived class's GetTransactionCount. The
 * counts and statuses from all tenants are posted together as JSON in one REST request. A failure
 * inside the tenant loop is caught there so the next tenant still runs; a failure outside it goes
 * to logException, which logs and emails it. The finally block closes the job row whenever that
 * row has an ID.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using eltaVex.Common.Entities;
using eltaVex.Common.Utilities;
using eltaVex.Helper.BusinessLogic;
using eltaVex.Data.Entities;
using static eltaVex.Common.Entities.Variables;
using System.Dynamic;
using Newtonsoft.Json;
using eltavex.Common.Data;
using Microsoft.Extensions.Options;
using System.Data.Common;

namespace eltaVex.Common.BusinessLogic
{
    /// <summary>
    /// Subclasses supply GetTransactionCount. The protected fields are state that
    /// GetTransactionDetails sets up before it calls that method, and customer, environment and
    /// totalcount are reset for each tenant.
    /// </summary>
    public abstract class TransactionCountJob
    {
        protected Product product = null;
        protected Job job = null;
        protected string client = string.Empty;
        protected List<ApplicationConfiguration> applicationconfig = null;
        protected MailCredentials smtp = null;
        protected string EmailRecipient = "";
        protected string TaskScheduler = string.Empty;
        /// <summary>
        /// Built from the local date in month-day-year form when the object is created, so a run
        /// that crosses midnight keeps writing to the same file.
        /// </summary>
        protected string logFileName = DateTime.Now.ToString("MM-dd-yyyy") + ".txt";
        protected DateTime excecutiontime = DateTime.UtcNow;
        protected int day = 0;
        protected string customer = string.Empty;
        protected string environment = string.Empty;
        protected int etoolsjobid = 0;
        protected eltaVexJobMaster jobmaster = null;
        protected eltaVex.Data.Entities.trneToolsJob eltavexJob = null;
        /// <summary>
        /// Reset to 0 before each tenant. Its value after GetTransactionCount returns is stored as
        /// that tenant status's AdditionalInfo.
        /// </summary>
        protected int totalcount = 0;
        /// <summary>
        /// Gates the final REST save. It is cleared when this job's ID is in instancepushjoblist,
        /// and set back to true by any tenant failure.
        /// </summary>
        protected bool sendinstanceinfo = true;
        protected string emailfrom = string.Empty;
      
        /// <summary>
        /// Called once per tenant code, with the code exactly as it was split from config. A null
        /// or empty result adds no rows and leaves ProccessedRowCount unset. Exceptions from it are
        /// caught per tenant.
        /// </summary>
        public abstract List<TransactionCountDetails> GetTransactionCount(string tenantcode);

        /// <summary>
        /// app selects the product. The steps must run in order: read config, create the job row,
        /// load the configuration rows, then run the tenant loop, because every tenant row is
        /// copied from the saved job row.
        /// </summary>
        public void GetTransactionDetails(string app)
        {
            try
            {
                List<eltaVex.Data.Entities.JobStatus> jobstatuslist = null;
                product = new Product(app);
                job = new Job("transactioncount");
                LogHandler.product = product.Name;
                // If the LogFolder, EventLogger or Server key is missing, ToString throws before
                // any job row exists. The outer catch then emails the error, but the finally block
                // has no row to update.
                LogHandler.LogPath = ConfigurationManager.AppSettings["LogFolder"].ToString();
                LogHandler.enablelogging = Convert.ToBoolean(ConfigurationManager.AppSettings["EnableLogging"]);
                LogHandler.EventLogger = ConfigurationManager.AppSettings["EventLogger"].ToString();
                client = ConfigurationManager.AppSettings["Server"].ToString();
                if (jobmaster == null)
                    jobmaster = new eltaVexJobMaster();

                eltavexJob = jobmaster.GetJobObject(product, job, client);
                // The job row must exist before any tenant row, because GetJobinfoObject copies
                // from eltavexJob and the finally block only updates when eltaVexJobID is non-zero.
                eltavexJob = jobmaster.Add(eltavexJob);
                etoolsjobid = eltavexJob.eltaVexJobID;
                // Starts true and is only ever set to false, by a tenant failure, an empty save
                // response or the outer catch.
                eltavexJob.IsSuccessful = true;
                string appconfiggrouptype = string.Empty;
                string service = string.Empty;

                AppConfigurationMaster objAppMstr = null;
                List<WhereClause> whereClauseList = new List<WhereClause>();
                if (objAppMstr == null)
                    objAppMstr = new AppConfigurationMaster();
                List<Expression> expressions = new List<Expression>();
                // Two like patterns on the GroupType column, so the rows loaded here come from the
                // transactioncount and common groups.
                expressions.Add(new Expression("%transactioncount%", "string", "like"));
                expressions.Add(new Expression("%common%", "string", "like"));
                whereClauseList.Add(new WhereClause("GroupType", expressions));
                applicationconfig = objAppMstr.GetApplicationConfig(whereClauseList);

                // For a product named X the log file becomes X_ followed by the date file name;
                // with no product name only the date file name is used.
                if (product != null && product.Name != "")
                    LogHandler.filename = product.Name + "_" + logFileName; else
                    LogHandler.filename = logFileName;
                smtp = new MailCredentials();
                smtp.Server = objAppMstr.getValuebyKey(applicationconfig, "SMTPServer");
                smtp.Username = objAppMstr.getValuebyKey(applicationconfig, "SMTPUserName");
                smtp.Password = objAppMstr.getValuebyKey(applicationconfig, "SMTPPassword");
                smtp.SMTPPort = objAppMstr.getValuebyKey(applicationconfig, "SMTPPort");
                smtp.SMTPSSLEnabled = objAppMstr.getValuebyKey(applicationconfig, "SMTPSSLEnabled");
                // This overload takes a value as its first argument; here that value is the SMTP
                // user name.
                emailfrom = objAppMstr.getValuebyKey(smtp.Username, applicationconfig, "EmailFrom");

                if (product != null && product.Name != null)
                    EmailRecipient = objAppMstr.getValuebyKey(applicationconfig, "EmailRecipient_" + product.Name, "EmailRecipient");
                else
                    EmailRecipient = objAppMstr.getValuebyKey(applicationconfig, "EmailRecipient");
                // The values read from the app config file above are passed in first, and the
                // results replace the logger settings that every later log line uses.
                LogHandler.LogPath = objAppMstr.getValuebyKey(LogHandler.LogPath, applicationconfig, "logfolder");
                LogHandler.enablelogging = Convert.ToBoolean(objAppMstr.getValuebyKey(Convert.ToString(LogHandler.enablelogging), applicationconfig, "enablelogging"));
                LogHandler.EventLogger = objAppMstr.getValuebyKey(LogHandler.EventLogger, applicationconfig, "eventlogger");

                string instancepushjoblist = objAppMstr.getValuebyKey("", applicationconfig, "instancepushjoblist");
                if (instancepushjoblist != "" || instancepushjoblist != null)
                {
                    // Example: a list of "3,7" and a JobID of 7 give a match, so sendinstanceinfo
                    // becomes false and the save is skipped unless some tenant fails.
                    List<string> objinstancepushjoblist = instancepushjoblist.Split(',').ToList<string>();
                    if (objinstancepushjoblist.Contains(Convert.ToString(job.JobID)))
                        sendinstanceinfo = false;

                }
                eltavexJob.LogPath = LogHandler.LogPath;
                eltavexJob.Eventlogger = LogHandler.EventLogger;
                // Looked up by the key day and the lowercased product name. A non-numeric value
                // makes Convert.ToInt16 throw, which goes to the outer catch before any tenant
                // runs.
                day = Convert.ToInt16(objAppMstr.getValueKeywithAppName(applicationconfig, "day", product.Name.ToLower()));
                service = objAppMstr.getValueKeywithAppName(applicationconfig, "baseservice", "eserviceanalytics");
                string tenantcode = objAppMstr.getValueKeywithAppName(applicationconfig, "tenantcode", product.Name.ToLower());
                // Example: "A|B" gives two loop passes. Empty pieces are kept, so a trailing pipe
                // adds a pass with an empty tenant code.
                List<string> tenantcodes = new List<string>(tenantcode.Split('|'));
                LogHandler.WriteLogs("Fetched application config.");
                LogHandler.WriteLogs("Setting default connection for tenant DB.");
                DefaultSetting setting = new DefaultSetting();
                setting.DefaultConnectionString = ConfigurationManager.ConnectionStrings["TenantDB"].ConnectionString;
                setting.DBProvider = ConfigurationManager.ConnectionStrings["TenantDB"].ProviderName;
                setting.DBOwner = ConfigurationManager.AppSettings["DBOwner"].ToString();
                // Options.Create wraps the tenant-database settings so DefaultConfig can take them
                // through its options constructor.
                DefaultConfig dc = new DefaultConfig(Options.Create<DefaultSetting>(setting));
                // Collects the counts from every tenant, so all of them go out in the single
                // request after the loop.
                List<TransactionCountDetails> transactioncountlist = new List<TransactionCountDetails>();
                LogHandler.WriteLogs("fetching transaction data according to tenantcode  " );
                foreach(string t in tenantcodes)
                {
                    totalcount = 0;
                    customer = string.Empty;
                    environment = string.Empty;

                    // Each tenant gets its own info row copied from the job row. The tenant code
                    // is set before the insert so the saved row carries it.
                    eltaVex.Data.Entities.trnJobInformation jobinfo = jobmaster.GetJobinfoObject(eltavexJob);
                    jobinfo.TenantCode = t;
                    eltaVex.Data.Entities.JobStatus jobsts = null;
                    try
                    {
                        // The insert is inside the per-tenant try, so a failed insert only affects
                        // this tenant; the finally block then sees JobInfoID 0 and skips the
                        // update.
                        jobinfo = jobmaster.Add(jobinfo);

                        TeanantCodeMaster codemaster = new TeanantCodeMaster();
                        List<WhereClause> tenantWhereClauseList = new List<WhereClause>();
                        List<Expression> tenantCodeValues = new List<Expression>();
                        tenantCodeValues.Add(new Expression(t, "string", "="));
                        tenantWhereClauseList.Add(new WhereClause("TenantCode", tenantCodeValues));
                        // Exact match on TenantCode. When several rows match, only the first
                        // supplies customer and environment.
                        List<TenantCodeInfo> tenant = codemaster.GetTenantCodeInfo(tenantWhereClauseList);
                        if (tenant != null && tenant.Count > 0)
                        {
                            customer = tenant[0].Customer;
                            environment = tenant[0].Environment;
                            LogHandler.WriteLogs(" Tenant Code : " + t + "("+ customer + " "+ environment + ") ");
                        }
                        // Processing continues with empty strings, so the status lookup and the
                        // info row use blank customer or environment values.
                        if(customer=="" ||environment=="")
                            LogHandler.WriteLogs(" Tenant Code : " + t + " - Customer or environment details are not maintained.");

                        jobinfo.Customer = customer;
                        jobinfo.Enviroment = environment;
                        
                        // The status is keyed by customer, environment, the job's execution time,
                        // the job row ID, the job definition ID and the product.
                        jobsts = jobmaster.GetJobstatus(customer, environment, eltavexJob.ExcecutionDateTime, eltavexJob.eltaVexJobID, job.JobID, product.ProductID);


                        List<TransactionCountDetails> transactioncount = GetTransactionCount(t);

                        if (transactioncount != null && transactioncount.Count > 0)
                        {
                            transactioncountlist.AddRange(transactioncount);
                            // Stored as text. Example: three rows returned give "3".
                            jobinfo.ProccessedRowCount = Convert.ToString(transactioncount.Count);
                        }

                        jobinfo.EndUTCTime = DateTime.UtcNow;
                        // Reached only when every step above succeeded; the catch below sets the
                        // status back to incomplete.
                        jobsts.IsJobCompleted = true;
                        jobsts.AdditionalInfo = totalcount.ToString();
                    }
                    catch (Exception innerex)
                    {
                        // Example: a failure with an inner exception gives the outer message, then
                        // " Inner exception : ", then the inner exception's full ToString text.
                        string ierrmessage = innerex.Message + (innerex.InnerException != null ? " Inner exception : " + innerex.InnerException.ToString() : "");
                        eltavexJob.IsSuccessful = false;
                        jobinfo.ErrorMessage = ierrmessage;
                        // jobsts is still null if the failure happened before GetJobstatus
                        // returned (for example in jobmaster.Add or the tenant lookup); the error
                        // then stays on the tenant's info row and the next tenant still runs.
                        if (jobsts != null)
                        {
                            jobsts.ErrorMessage = ierrmessage;
                            jobsts.IsJobCompleted = false;
                        }
                        // Any tenant failure forces the save, even for a job listed in
                        // instancepushjoblist, so the failed status is still sent.
                        sendinstanceinfo = true;
                        LogHandler.WriteLogs("Error fetching transaction for tenantcode:" + t + ".," + innerex.Message);
                        LogHandler.WriteLogs(innerex.StackTrace);
                    }
                    finally
                    {
                        if (jobstatuslist == null)
                            jobstatuslist = new List<eltaVex.Data.Entities.JobStatus>();
                        // The status is added even when it failed, so every tenant that got one
                        // has one entry, in tenant order.
                        if (jobsts != null)
                            jobstatuslist.Add(jobsts);

                        // The info row is only updated if its insert returned an ID; it still
                        // carries the end time or the error set above.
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
                // Nothing is sent when no tenant got a status, or when the job is listed in
                // instancepushjoblist and all tenants succeeded.
                if (sendinstanceinfo && jobstatuslist != null && jobstatuslist.Count > 0)
                {
                    LogHandler.WriteLogs("API call to save transaction count list");
                    // FirstObj holds the counts from every tenant and SecondObj holds the
                    // statuses, serialized into one JSON body.
                    var collectiveObject = new CollectiveObject<TransactionCountDetails, eltaVex.Data.Entities.JobStatus>();
                    collectiveObject.FirstObj = transactioncountlist;
                    collectiveObject.SecondObj = jobstatuslist;
                    string _serializedObj = JSONHelper.JsonSerializer(collectiveObject);
                    string response = RestClient.MakeRequest(_serializedObj, service + "TransactionCount/Collectiveadd", true);
                    // An empty response means the save failed or returned nothing; the job is
                    // then marked failed and the list is dropped.
                    if (response != "")
                    {
                        LogHandler.WriteLogs("Save Complete.");
                        // A non-empty reply is parsed as the list of saved counts.
                        transactioncountlist = JsonConvert.DeserializeObject<List<TransactionCountDetails>>(response);
                    }
                    else
                    {
                        transactioncountlist = null;
                        eltavexJob.IsSuccessful = false;
                        eltavexJob.ErrorMessage = "TransactionCount/Collectiveadd returned an empty response.";
                    }
                }
                else
                    LogHandler.WriteLogs("No any Transaction data to save. or sendinstanceinfo: " + sendinstanceinfo.ToString());
            }
            catch (Exception ex)
            {
                // Without a saved job row there is nowhere to record the error, so it only reaches
                // the log and the email.
                if (eltavexJob != null && eltavexJob.eltaVexJobID != 0)
                {
                    eltavexJob.IsSuccessful = false;
                    eltavexJob.ErrorMessage = ex.Message + (ex.InnerException != null ? " Inner exception : " + ex.InnerException.ToString() : "");
                }
                logException(ex);
            }
            finally
            {
                if (eltavexJob != null && eltavexJob.eltaVexJobID != 0)
                {
                    // Completion is set on success and on failure alike; IsSuccessful and
                    // ErrorMessage carry the outcome.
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
        /// Writes the message, inner exception and stack trace to the log, then emails the
        /// configured recipients. When logging is enabled the log file is attached; when it is
        /// disabled the body contains the error text, server and log path.
        /// </summary>
        public void logException(Exception ex)
        {
            string body = string.Empty;
            string exceptionmessage = ex.Message + (ex.InnerException != null ? " \n Inner exception : " + ex.InnerException.ToString() : "") + "\n" + ex.StackTrace + "\n";
            LogHandler.WriteLogs(exceptionmessage+ " ");
            List<FileAttachment> attachments = null;

            if (!LogHandler.enablelogging)
            {
                string logmessage = LogHandler.enablelogging ? "<br/> Please check log file  for more detail." : "<br/> Please enable a loging. ";
                body = "'" + ex.Message + (ex.InnerException != null ? " <br/> Inner exception : " + ex.InnerException.ToString() : "") + logmessage + "<br/> Server: " + client + "<br/> Path: " + LogHandler.LogPath+  LogHandler.filename + "";
            }
            else
            {
                attachments = new List<FileAttachment>();
                FileAttachment attachment = new FileAttachment();
                attachment.filepath = LogHandler.LogPath + LogHandler.filename;
                attachment.filename = LogHandler.filename;
                attachment.filetype = "Error";
                attachments.Add(attachment);
                body = "Please check attched log file for more details.";
            }

            // A null product name becomes empty text, so the subject still names the job and the
            // server.
            string subject = "Error while excecuting  " + (product.Name == null ? "" : product.Name) + " " + job.Name + "  Server: " + client;
            body = "<html><body><div>Hi,<br/><br/> </div>" + body + "</body> </html><html><body><div><br/> </div><div>Thanks,<br/>Admin<br/><br/><br/>***This is an automatically generated email, please do not reply *** </div></body></html>";
            // Semicolons are turned into commas before splitting. Example: "a;b,c" gives three
            // recipients.
            List<string> EmailTo = new List<string>(EmailRecipient.Replace(';', ',').Split(','));
            EmailManager manager = new EmailManager(smtp);
            // The CC list is empty. Attachments stay null when logging is disabled.
            manager.SendEmail(EmailTo, new List<string>(), subject, body, emailfrom, attachments, true, LogHandler.EventLogger, "", "", LogHandler.filename);

        }
    }
}
