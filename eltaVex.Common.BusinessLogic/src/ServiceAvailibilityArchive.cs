/*
 * Runs the availability archive job for the eserviceanalytics product. Archive registers a job
 * record and reads log settings from AppSettings, then overrides them with database configuration
 * rows. It builds a job status for this run and posts it as a one-item list to the archive
 * endpoint under baseservice. A failure inside the try marks the job and the status as failed and
 * goes to logException, which writes the log file and emails the configured recipients. Once the
 * try is entered, the finally block marks the job completed and saves it if the record has an ID.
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
  public  class ServiceAvailibilityArchive
    {
        protected Product product = null;
        protected Job job = null;
        private string idmToken = string.Empty;
        /// <summary>
        /// Built from the local date at construction in month-day-year form, so a run that crosses
        /// midnight keeps writing to the earlier day's file.
        /// </summary>
        private string logFileName = DateTime.Now.ToString("MM-dd-yyyy") + ".txt";
        private string client = string.Empty;       
        private string customer = string.Empty;        
        private string environment = string.Empty;
        private string processingFileName = string.Empty;
        private List<ApplicationConfiguration> applicationconfig = null;
        private AppConfigurationMaster appconfig = null;
        protected trneToolsJob eltavexJob = null;
        protected eltaVexJobMaster jobmaster = null;
        protected int etoolsjobid = 0;       
        protected string emailfrom = string.Empty;
        
        public void Archive()
        {
            List<JobStatus> joblist = null;
            
            product = new Product("eserviceanalytics");
            job = new Job("apiavailibilityarchive");
            if (jobmaster == null)
                jobmaster = new eltaVexJobMaster();
            // The job record is built and saved before the try so the finally block can update it
            // by ID. An exception here leaves Archive with no job record and sends no email.
            eltavexJob = jobmaster.GetJobObject(product, job, client);
            eltavexJob = jobmaster.Add(eltavexJob);
            etoolsjobid = eltavexJob.eltaVexJobID;
            // Success starts as true, and only the catch block clears it.
            eltavexJob.IsSuccessful = true;

            LogHandler.product = product.Name;
            // AppSettings values are the starting point for the database lookups below. A missing
            // key yields null, so ToString throws here, outside the try.
            LogHandler.LogPath = ConfigurationManager.AppSettings["LogFolder"].ToString();
            LogHandler.enablelogging = Convert.ToBoolean(ConfigurationManager.AppSettings["EnableLogging"]);
            LogHandler.EventLogger = ConfigurationManager.AppSettings["EventLogger"].ToString();
            client = ConfigurationManager.AppSettings["Server"].ToString();
            string baseservice = string.Empty;            
            LogHandler.filename = logFileName;
            JobStatus jobstatus = null;

            try
            {
                List<WhereClause> whereclause = new List<WhereClause>();
                List<Expression> expressions = new List<Expression>();
                // Configuration rows are chosen by matching GroupType against SQL-style LIKE
                // patterns, where % matches any run of characters.
                expressions.Add(new Expression("%apiavailibilityarchive%", "string", "like"));
                expressions.Add(new Expression("%common%", "string", "like"));
                whereclause.Add(new WhereClause("GroupType", expressions));
                if (appconfig == null)
                    appconfig = new AppConfigurationMaster();
                applicationconfig = appconfig.GetApplicationConfig(whereclause);
                // Each lookup passes the current AppSettings value along with the key, and the
                // result then replaces the static LogHandler setting.
                LogHandler.LogPath = appconfig.getValuebyKey(LogHandler.LogPath, applicationconfig, "logfolder");
                // The flag passes through a string because lookups work on strings.
                // Convert.ToBoolean accepts only true or false text, ignoring case, and throws on
                // anything else.
                LogHandler.enablelogging = Convert.ToBoolean(appconfig.getValuebyKey(Convert.ToString(LogHandler.enablelogging), applicationconfig, "enablelogging"));
                LogHandler.EventLogger = appconfig.getValuebyKey(LogHandler.EventLogger, applicationconfig, "eventlogger");
                // baseservice is joined directly to the endpoint path, so the stored value must
                // end with a slash.
                baseservice = appconfig.getValueKeywithAppName(applicationconfig, "baseservice", "eserviceanalytics");
                customer = appconfig.getValuebyKey(applicationconfig, "customername");
                environment = appconfig.getValuebyKey(applicationconfig, "environment");
                eltavexJob.LogPath = LogHandler.LogPath;
                eltavexJob.Eventlogger = LogHandler.EventLogger;
                eltavexJob.ServerName = client;

                LogHandler.WriteLogs("Fetched Application settings from DB started. ");

                LogHandler.WriteLogs("Archive process  started.");
                
               // The status is keyed on customer, environment, this run's execution time, and the
               // job, product and run IDs.
               jobstatus = jobmaster.GetJobstatus(customer,environment,eltavexJob.ExcecutionDateTime,eltavexJob.eltaVexJobID,job.JobID,product.ProductID);



                Dictionary<string, string> headers = new Dictionary<string, string>();
                if (joblist == null)
                    joblist = new List<JobStatus>();
                // The archive endpoint takes a list, which here always holds just this one status.
                joblist.Add(jobstatus);
                string content = JSONHelper.JsonSerializer(joblist);
                var responseservice = RestClient.MakeRequest(content, baseservice + "ServiceAvailability/archive", true);
                bool response = false;
                // Only a non-empty body is parsed, as a JSON boolean. A body that is not a boolean
                // throws and is handled by the catch.
                if (responseservice != "")
                {
                    LogHandler.WriteLogs("Save Complete. ");
                    response = JsonConvert.DeserializeObject<bool>(responseservice);
                }

               

            }
            catch (Exception ex)
            {
                // The message keeps the full inner exception text, stack trace included, because
                // InnerException.ToString is used.
                string msg =  ex.Message + (ex.InnerException != null ? " Inner exception : " + ex.InnerException.ToString() : "");
                if (eltavexJob != null && eltavexJob.eltaVexJobID != 0)
                 {
                    eltavexJob.IsSuccessful = false;
                    eltavexJob.ErrorMessage = msg;
                }
                // jobstatus is still null if the failure came before GetJobstatus returned.
                if (jobstatus != null)
                {
                    jobstatus.ErrorMessage = msg;
                    jobstatus.IsJobCompleted = false;
                }
                logException(ex);
            }
            finally {
                // IsJobCompleted is set on success and failure alike; the outcome is carried by
                // IsSuccessful and ErrorMessage.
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
        /// Writes the exception to the log file and emails it. SMTP settings and recipients come
        /// from the configuration rows loaded by Archive, so applicationconfig must already be
        /// loaded.
        /// </summary>
        public void logException(Exception ex)
        {
            string logMessage = string.Empty;
            string message = string.Empty;
            List<FileAttachment> attachments = null;

            // With a processing file name, the details go inline in the email body. Otherwise the
            // day's log file is attached and the body points to it.
            if (processingFileName != string.Empty)
            {
                message = "'" + ex.Message + (ex.InnerException != null ? " \n Inner exception : " + ex.InnerException.ToString() : "") + "' Error occured at time of processing '" + processingFileName + "' File. <br/>Please check log file  for more detail.<br/> Server: " + client + "<br/> Path: " + LogHandler.LogPath + LogHandler.filename;
                logMessage = ex.Message + (ex.InnerException != null ? " \n Inner exception : " + ex.InnerException.ToString() : "") + "\nToken-" + idmToken + "\n" + processingFileName + "\n" + ex.StackTrace + "\n";
            }
            else
            {
                attachments = new List<FileAttachment>();
                FileAttachment attachment = new FileAttachment();
                // The path is LogPath and filename joined without a separator, so LogPath must end
                // with one.
                attachment.filepath = LogHandler.LogPath + LogHandler.filename;
                attachment.filename = LogHandler.filename;
                attachment.filetype = "Error";
                attachments.Add(attachment);
                message = "Please check attched log file for more details.";
                logMessage = ex.Message + (ex.InnerException != null ? " \n Inner exception : " + ex.InnerException.ToString() : "") + "\nToken-" + idmToken + "\n" + ex.StackTrace + "\n";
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
            // The product-specific key, here EmailRecipient_eserviceanalytics, is passed together
            // with the plain EmailRecipient key as the third argument.
            if (product != null && product.Name != null)
                recipients = appconfig.getValuebyKey(applicationconfig, "EmailRecipient_" + product.Name, "EmailRecipient");
            else
                recipients = appconfig.getValuebyKey(applicationconfig, "EmailRecipient");


                EmailManager emailmanager = new EmailManager(emailcredentials);
            string subject = "Error in Archive-APIAvailibility Job CUSTOMER: " + client;
            // The body is wrapped in a greeting and a signature, as two html documents placed one
            // after the other.
            message = "<html><body><div>Hi,<br/><br/> </div>" + message + "</body> </html><html><body><div><br/> </div><div>Thanks,<br/>Admin<br/><br/><br/>***This is an automatically generated email, please do not reply *** </div></body></html>";

            // Semicolons are turned into commas so both work as address separators. Entries are
            // not trimmed, and a trailing separator gives an empty entry.
            var toAddresses = new List<string>(recipients.Replace(';', ',').Split(','));
            // attachments is null when the details were put inline in the body.
            emailmanager.SendEmail(toAddresses, new List<string>(), subject, message, emailfrom, attachments, true, LogHandler.EventLogger, "", "", LogHandler.filename);

        }
    }
}
