/*
 * Base for service-check jobs. ServiceChecking runs the shared part of a check, and the subclass's
 * checkservice does the probe itself. ServiceChecking registers a job record and reads settings
 * from AppSettings and then from database configuration rows. It creates a job-info record and a
 * job status, fills the protected service URLs and calls checkservice. The resulting availability
 * record and status are posted together to the collectiveadd endpoint unless this job's ID is
 * listed in instancepushjoblist. A failure inside the check is recorded on the job info and status
 * and forces the post; a failure elsewhere in the outer try goes to logException, which logs and
 * emails.
 */
using eltaVex.Common.Entities;
using static eltaVex.Common.Entities.Variables;
using eltaVex.Common.Utilities;
using eltaVex.Data.Entities;
using eltaVex.Helper.BusinessLogic;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace eltaVex.Common.BusinessLogic
{
    public abstract class ServiceCheckJob
    {
        private Product product = null;
        protected Job job = null;
        /// <summary>
        /// Built from the local date at construction in month-day-year form; ServiceChecking
        /// prefixes it with the product name.
        /// </summary>
        private string logFileName = DateTime.Now.ToString("MM-dd-yyyy") + ".txt";
        private string client = string.Empty;
        private string processingFileName = string.Empty;
        private List<ApplicationConfiguration> applicationconfig = null;
        private AppConfigurationMaster appconfig = null;       
        /// <summary>
        /// Set by subclasses and written into the log text by logException.
        /// </summary>
        protected string Token = string.Empty;
        /// <summary>
        /// These two URLs are filled just before checkservice is called, so a subclass can read
        /// them only inside checkservice.
        /// </summary>
        protected string idmTokensService = string.Empty;
        protected string idmInforservice = string.Empty;
        protected int etoolsjobid = 0;
        protected eltaVexJobMaster jobmaster = null;
        protected trneToolsJob eltavexJob = null;
        protected string customer = string.Empty;
        protected string environment = string.Empty;
        private List<APIAvailibilityDetails> apiavailibiltylist = null;
        /// <summary>
        /// Defaults to true. It is cleared when the job ID appears in instancepushjoblist and set
        /// back to true when the check fails.
        /// </summary>
        protected bool sendinstanceinfo = true;        
        protected string emailfrom = string.Empty;

        /// <summary>
        /// Receives a record with customer, environment, run ID and product already filled and both
        /// flags false. The record it returns is the one posted, and its exceptions are caught by
        /// ServiceChecking.
        /// </summary>
        public abstract APIAvailibilityDetails checkservice(APIAvailibilityDetails serviceavailibility);

       

        /// <summary>
        /// app names the product. It selects the Product, prefixes the log file name and forms the
        /// product-specific recipient key in logException.
        /// </summary>
        public void ServiceChecking( string app)
        {
            List<JobStatus> joblist = null;
            product = new Product(app);
            job = new Job("servicecheck");
            LogHandler.product = product.Name; 
            // AppSettings supply the starting values that the database lookups below replace. A
            // missing key makes ToString throw before any job record exists.
            LogHandler.LogPath = ConfigurationManager.AppSettings["LogFolder"].ToString();
            LogHandler.enablelogging = Convert.ToBoolean(ConfigurationManager.AppSettings["EnableLogging"]);
            LogHandler.EventLogger = ConfigurationManager.AppSettings["EventLogger"].ToString();
            client = ConfigurationManager.AppSettings["Server"].ToString();
            if (jobmaster == null)
                jobmaster = new eltaVexJobMaster();
            // Built and saved before the try so the finally block can update the record by its ID.
            eltavexJob = jobmaster.GetJobObject(product, job, client);
            eltavexJob = jobmaster.Add(eltavexJob);
            etoolsjobid = eltavexJob.eltaVexJobID;
            eltavexJob.IsSuccessful = true;

            // The log file is named per product and per local day, e.g. "idm_03-14-2024.txt".
            if (product != null && product.Name!="")
                LogHandler.filename = product.Name + "_" + logFileName;
            else
                LogHandler.filename = logFileName;

            string baseservice = string.Empty;            

            try
            {
                List<WhereClause> whereclause = new List<WhereClause>();
                List<Expression> expressions = new List<Expression>();
                // GroupType is matched against SQL-style LIKE patterns, where % matches any run of
                // characters.
                expressions.Add(new Expression("%servicecheck%", "string", "like"));
                expressions.Add(new Expression("%common%", "string", "like"));                
                whereclause.Add(new WhereClause("GroupType", expressions));
                if (appconfig == null)
                    appconfig = new AppConfigurationMaster();
                applicationconfig = appconfig.GetApplicationConfig(whereclause);
                LogHandler.LogPath = appconfig.getValuebyKey(LogHandler.LogPath, applicationconfig, "logfolder");
                // The flag passes through a string because lookups work on strings;
                // Convert.ToBoolean throws on text other than true or false.
                LogHandler.enablelogging = Convert.ToBoolean(appconfig.getValuebyKey(Convert.ToString(LogHandler.enablelogging), applicationconfig, "enablelogging"));
                LogHandler.EventLogger = appconfig.getValuebyKey(LogHandler.EventLogger, applicationconfig, "eventlogger");
                eltavexJob.LogPath = LogHandler.LogPath;
                eltavexJob.Eventlogger = LogHandler.EventLogger;
                // The server name read from AppSettings is passed along with the CustomerName key.
                customer = appconfig.getValuebyKey(client, applicationconfig, "CustomerName");
                environment = appconfig.getValuebyKey(applicationconfig, "Environment");
                string checkinstancejoblist = appconfig.getValuebyKey("", applicationconfig, "instancepushjoblist");
                if (checkinstancejoblist != "" && checkinstancejoblist != null)
                {
                    // For example, a list of "3, 7" becomes ["3","7"], so a job whose JobID is 7
                    // skips the post.
                    var jobids = checkinstancejoblist.Split(',').Select(x => x.Trim()).ToList();
                    // The ID is matched as an exact string after splitting and trimming, so
                    // spaces around a comma do not stop a match.
                    if (jobids.Contains(Convert.ToString(job.JobID)))
                        sendinstanceinfo = false;
                }
                // baseservice is joined directly to the endpoint path, so it must end with a
                // slash.
                baseservice = appconfig.getValueKeywithAppName(applicationconfig, "baseservice", "eserviceanalytics");
                LogHandler.WriteLogs("Fetching of Application settings from DB completed.");

                LogHandler.WriteLogs("IDM token check job started.");
                // Each run posts a list that holds just this one availability record.
                apiavailibiltylist = new List<APIAvailibilityDetails>();
                APIAvailibilityDetails availibity = new APIAvailibilityDetails();
                JobStatus jobstatus = null;
                availibity.Customer = customer;
                availibity.environment = environment;
                availibity.eltaVexJobID = etoolsjobid;
                // The job-info object is built here but saved inside the inner try, so a failed
                // save is handled the same way as a failed check.
                trnJobInformation jobinformation = jobmaster.GetJobinfoObject(eltavexJob);
                try
                {
                    jobinformation.TenantCode = "";
                    jobinformation = jobmaster.Add(jobinformation);
                    // Both flags start false. The same object is handed to checkservice, so a
                    // subclass that sets a flag and then throws leaves that value in the posted
                    // record, for example IsValidToken true after a failed search.
                    availibity.IsValidToken = false;
                    availibity.IsServiceRunning = false;
                    availibity.ProductID = product.ProductID;
                    // jobstatus stays null if anything before this call throws, and the finally
                    // block then adds a null entry to joblist.
                    jobstatus = jobmaster.GetJobstatus(customer, environment, eltavexJob.ExcecutionDateTime, eltavexJob.eltaVexJobID, job.JobID, product.ProductID);
                    idmTokensService = appconfig.getValuebyKey(applicationconfig, "IDMservice");
                    idmInforservice = appconfig.getValuebyKey(applicationconfig, "IDMinforService");
                    LogHandler.WriteLogs("Accesstoken service call started.");
                    // The returned record replaces the local one. If checkservice throws, the
                    // original object keeps whatever was set on it.
                    availibity = checkservice(availibity);
                    jobinformation.EndUTCTime = DateTime.UtcNow;
                    // IsJobCompleted becomes true only when checkservice has returned.
                    jobstatus.IsJobCompleted = true;
                }
                catch (Exception ex)
                {
                    string msg = ex.Message + (ex.InnerException != null ? " Inner exception : " + ex.InnerException.ToString() : "");
                    // This catch does not rethrow, so logException never emails a failed check;
                    // the failure reaches the service only through the posted status.
                    eltavexJob.IsSuccessful = false;
                    if (jobinformation != null && jobinformation.JobInfoID != 0)
                        jobinformation.ErrorMessage = msg;
                    if (jobstatus != null)
                    {
                        jobstatus.ErrorMessage = msg;
                        jobstatus.IsJobCompleted = false;
                    }
                    // Forces the post so a failure is reported even for a job listed in
                    // instancepushjoblist.
                    sendinstanceinfo = true;
                    LogHandler.WriteLogs(msg);
                    LogHandler.WriteLogs(ex.StackTrace);
                }finally
                {
                    if (joblist == null)
                        joblist = new List<JobStatus>();
                    // The status and the record are added on success and failure alike, so the two
                    // lists hold one entry each in matching order.
                    joblist.Add(jobstatus);
                    apiavailibiltylist.Add(availibity);
                    // Only a record that Add gave an ID is updated.
                    if (jobinformation != null && jobinformation.JobInfoID != 0)
                    {
                        jobinformation = jobmaster.Update(jobinformation);
                    }
                    else
                    {
                        LogHandler.WriteLogs("Job info Id not yet created.");
                    }
                }

                                
                if (sendinstanceinfo)
                {
                    LogHandler.WriteLogs("Calling service to save file IDM analytics.  ");
                    // FirstObj and SecondObj carry the availability list and the status list in a
                    // single request body.
                    CollectiveObject<APIAvailibilityDetails, JobStatus> collectiveObject = new CollectiveObject<APIAvailibilityDetails, JobStatus>();
                    collectiveObject.FirstObj = apiavailibiltylist;
                    collectiveObject.SecondObj = joblist;
                    string requestAvailibilitydetails = JSONHelper.JsonSerializer(collectiveObject);
                    var responseservice = RestClient.MakeRequest(requestAvailibilitydetails, baseservice + "ServiceAvailability/collectiveadd", true);
                    if (responseservice != "")
                    {
                        LogHandler.WriteLogs("Save Complete.");
                        // A non-empty body is read as a list of availability records; an empty
                        // body leaves the list null.
                        apiavailibiltylist = JsonConvert.DeserializeObject<List<APIAvailibilityDetails>>(responseservice);
                    }
                    else
                    {
                        apiavailibiltylist = null;
                    }

                }
               

            }
            catch (Exception ex)
            {
                // Reached by failures outside the inner try, such as configuration lookups,
                // building the job-info object, its update or the post.
                if (eltavexJob != null && eltavexJob.eltaVexJobID != 0)
                {
                    eltavexJob.IsSuccessful = false;
                    eltavexJob.ErrorMessage = ex.Message + (ex.InnerException != null ? " Inner exception : " + ex.InnerException.ToString() : "");
                }
                logException(ex);
            }
            finally {
                // Completed is set whether the run succeeded or not; the outcome is held in
                // IsSuccessful.
                if (eltavexJob != null && eltavexJob.eltaVexJobID != 0)
                {
                    eltavexJob.IsJobCompleted = true;
                    jobmaster.Update(eltavexJob);
                }
                else {
                    LogHandler.WriteLogs("Job Id not created yet.");
                }
            }
        }

        /// <summary>
        /// Writes the exception to the log file and emails it. SMTP settings and recipients come
        /// from the configuration rows, so applicationconfig must already be loaded.
        /// </summary>
        public void logException(Exception ex)
        {
            string logMessage = string.Empty;
            string message = string.Empty;
            List<FileAttachment> attachments = null;
            // When logging is off, the details go inline in the email. When it is on, the day's
            // log file is attached and the body points to it.
            if (!LogHandler.enablelogging)
            {
                string loginfo = LogHandler.enablelogging ? "<br/> Please check log file  for more detail." : "<br/> Please enable a loging. ";
                message = "'" + ex.Message + (ex.InnerException != null ? " <br/> Inner exception : " + ex.InnerException.ToString() : "") + loginfo + "<br/> Server: " + client + "<br/> Path: " + LogHandler.LogPath + LogHandler.filename;
                logMessage = ex.Message + (ex.InnerException != null ? " \n Inner exception : " + ex.InnerException.ToString() : "") + "\nToken-" + Token + "\n" + processingFileName + "\n" + ex.StackTrace + "\n";
            }
            else
            {
                attachments = new List<FileAttachment>();
                FileAttachment attachment = new FileAttachment();
                // LogPath and filename are joined without a separator, so LogPath must end with
                // one.
                attachment.filepath = LogHandler.LogPath + LogHandler.filename;
                attachment.filename = LogHandler.filename;
                attachment.filetype = "Error";
                attachments.Add(attachment);
                message = "Please check attched log file for more details.";
                logMessage = ex.Message + (ex.InnerException != null ? " \n Inner exception : " + ex.InnerException.ToString() : "") + "\nToken-" + Token + "\n" + ex.StackTrace + "\n";
            }
            LogHandler.WriteLogs(logMessage);
            MailCredentials emailcredentials = new MailCredentials();
            emailcredentials.Server = appconfig.getValuebyKey(applicationconfig, "SMTPServer");
            emailcredentials.Username = appconfig.getValuebyKey(applicationconfig, "SMTPUserName");
            emailcredentials.Password = appconfig.getValuebyKey(applicationconfig, "SMTPPassword");
            emailcredentials.SMTPPort = appconfig.getValuebyKey(applicationconfig, "SMTPPort");
            emailcredentials.SMTPSSLEnabled = appconfig.getValuebyKey(applicationconfig, "SMTPSSLEnabled");
            emailfrom = appconfig.getValuebyKey(emailcredentials.Username, applicationconfig, "EmailFrom");

            string recipients = string.Empty;
            // For a product named X, the key EmailRecipient_X is passed with EmailRecipient as the
            // third argument.
            if (product != null && product.Name != null)
                recipients = appconfig.getValuebyKey(applicationconfig, "EmailRecipient_" + product.Name, "EmailRecipient");
            else
                recipients = appconfig.getValuebyKey(applicationconfig, "EmailRecipient");
                

                EmailManager emailmanager = new EmailManager(emailcredentials);
            // The subject carries the server name read from AppSettings.
            string subject = "Error in IDM token and fetch service CUSTOMER: " + client;
            message = "<html><body><div>Hi,<br/><br/> </div>" + message + "</body> </html><html><body><div><br/> </div><div>Thanks,<br/>Admin<br/><br/><br/>***This is an automatically generated email, please do not reply *** </div></body></html>";

            // Semicolons become commas so both separate addresses. Entries are not trimmed, and a
            // trailing separator gives an empty entry.
            var toAddresses = new List<string>(recipients.Replace(';', ',').Split(','));
            emailmanager.SendEmail(toAddresses, new List<string>(), subject, message, emailfrom, attachments, true, LogHandler.EventLogger, "", "", LogHandler.filename);

        }

    }
}
