/*
 * Runs one pass of a job that gathers the statuses of other jobs' runs and posts them in bulk to
 * an analytics service. sync first records its own run through eltaVexJobMaster, then loads
 * settings from app settings and from a database table, and reads the job ids to inspect from the
 * "instancepushjoblist" setting. For "instancepush" it keeps the newest run per job and product,
 * and for "instancedump" it keeps every run inside a time window that ends some minutes before
 * now. Its own run records are updated in the finally block before the collected list is
 * serialized and posted. logException reads the appconfig and applicationconfig fields that sync
 * fills in, so it relies on sync having loaded them first.
 */
using System;
using eltaVex.Common.Entities;
using static eltaVex.Common.Entities.Variables;
using eltaVex.Data.Entities;
using eltaVex.Helper.BusinessLogic;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Configuration;
using eltaVex.Common.Utilities;

namespace eltaVex.Common.BusinessLogic
{
    public class InstanceManagmentJob
    {
        /// <summary>
        /// Set by sync and read again by logException to choose the per-product recipient key.
        /// </summary>
        private Product product = null;
        protected Job job = null;
        string idmToken = string.Empty;
        /// <summary>
        /// Fixed once when the instance is created, in month-day-year form with a ".txt" extension,
        /// so a run that crosses midnight keeps writing to one file.
        /// </summary>
        string logFileName = DateTime.Now.ToString("MM-dd-yyyy") + ".txt";
        private string client = string.Empty;
        string processingFileName = string.Empty;
        private List<ApplicationConfiguration> applicationconfig = null;
        private AppConfigurationMaster appconfig = null;
        /// <summary>
        /// Holds the id of this run's record after jobmaster.Add has assigned it.
        /// </summary>
        protected int etoolsjobid = 0;

        protected eltaVexJobMaster jobmaster = null;
        protected trneToolsJob eltavexJob = null;
        protected trnJobInformation jobinfo = null;
        protected string customer = String.Empty;
        protected string environment = String.Empty;
        /// <summary>
        /// Stays null unless the list setting is non-empty, and both collecting branches in sync
        /// are skipped while it is null.
        /// </summary>
        protected List<string> joblist = null;
        protected string emailfrom = String.Empty;
        /// <summary>
        /// jobname names this run's record and also picks the branch, so any name other than
        /// "instancepush" or "instancedump" posts only this run's own status.
        /// </summary>
        public void sync(string jobname)
        {
            List<JobStatus> finaljobstatuslist = null ;
            product = new Product("eservicejob");
            job = new Job(jobname);
            if (jobmaster == null)
                jobmaster = new eltaVexJobMaster();

            // These app settings are read before the try block, so an exception here ends sync
            // before any status is gathered or any record is updated.
            client = ConfigurationManager.AppSettings["Server"].ToString();
            eltavexJob = jobmaster.GetJobObject(product, job, client);
            // Add persists the new run record and returns it, and the generated eltaVexJobID is
            // read from that returned object.
            eltavexJob = jobmaster.Add(eltavexJob);
            etoolsjobid = eltavexJob.eltaVexJobID;
            // Starts as true, and only the catch block sets it to false.
            eltavexJob.IsSuccessful = true;
            // LogHandler is static, so these values from the config file stay in effect for
            // everything logged until the database settings replace them.
            LogHandler.product = product.Name;
            LogHandler.LogPath = ConfigurationManager.AppSettings["LogFolder"].ToString();
            LogHandler.enablelogging = Convert.ToBoolean(ConfigurationManager.AppSettings["EnableLogging"]);
            LogHandler.EventLogger = ConfigurationManager.AppSettings["EventLogger"].ToString();
            
            string eltaVex_ANALYTICS_URL = string.Empty;            
            LogHandler.filename = logFileName;
            JobStatus finaljobstatus = null;
            try
            {
                //Get application setting from db
                List<WhereClause> whereClauses = new List<WhereClause>();

                //And operation is not there as of now in business logic layer, it works with OR operation
                List<Common.Entities.Expression> expOr = new List<Common.Entities.Expression>();
                // The two patterns are combined with OR, so rows whose GroupType contains the job
                // name or "common" are loaded; for "instancedump" that means "%instancedump%" or
                // "%common%".
                expOr.Add(new Common.Entities.Expression("%" + jobname + "%", "string", "like"));
                expOr.Add(new Common.Entities.Expression("%common%", "string", "like"));
                whereClauses.Add(new WhereClause("GroupType", expOr));
                if (appconfig == null)
                    appconfig = new AppConfigurationMaster();
                applicationconfig = appconfig.GetApplicationConfig(whereClauses);
                LogHandler.LogPath = appconfig.getValuebyKey(LogHandler.LogPath, applicationconfig, "logfolder");
                LogHandler.enablelogging = Convert.ToBoolean(appconfig.getValuebyKey(Convert.ToString(LogHandler.enablelogging), applicationconfig, "enablelogging"));
                LogHandler.EventLogger = appconfig.getValuebyKey(LogHandler.EventLogger, applicationconfig, "eventlogger");
                // JobStatus/bulksave is appended directly to this value when posting, so the
                // stored base address must end with a path separator.
                eltaVex_ANALYTICS_URL = appconfig.getValueKeywithAppName(applicationconfig, "baseservice", "eserviceanalytics");
                customer = appconfig.getValuebyKey(applicationconfig, "customername");
                environment = appconfig.getValuebyKey(applicationconfig, "environment");
                var pushjoblist = appconfig.getValuebyKey("", applicationconfig, "instancepushjoblist");
                if (pushjoblist != "" && pushjoblist != null)
                    joblist = pushjoblist.Split(',').ToList();
                eltavexJob.LogPath = LogHandler.LogPath;
                eltavexJob.Eventlogger = LogHandler.EventLogger;
                eltavexJob.ServerName = client;
                LogHandler.WriteLogs("Fetched Application settings from DB started.");
                LogHandler.WriteLogs("Instance push process started.");
                jobinfo=jobmaster.GetJobinfoObject(eltavexJob);
                jobinfo.TenantCode = "";
                jobinfo.Customer = customer;
                jobinfo.Enviroment = environment;
                // After Add the record has a non-zero JobInfoID, which the catch and finally
                // blocks test before they touch it.
                jobinfo = jobmaster.Add(jobinfo);
                
                // This job's own status is fetched before collection starts. An exception thrown
                // before this line leaves it null, and the catch and finally blocks then skip it.
                finaljobstatus = jobmaster.GetJobstatus(customer, environment, eltavexJob.ExcecutionDateTime, eltavexJob.eltaVexJobID, job.JobID, product.ProductID);
                Expression<Func<trneToolsJob, bool>> expr= null;

                //Creating list of the latest job based on customer and environment
                if (jobname == "instancepush" && joblist!=null)
                {
                    foreach (var jobitem in joblist)
                    {
                        // This local job hides the job field, so job.Name and job.JobID below
                        // refer to the job being inspected and not to this run.
                        Job job = new Job(Convert.ToInt32(jobitem));
                        expr = p => p.JobName == job.Name;
                        var jobresult = jobmaster.Get(expr);
                        // Runs of one job name are grouped by product and only the latest by
                        // ExcecutionDateTime is kept; runs for product A at 10:00 and 11:00 and
                        // for B at 09:00 leave A at 11:00 and B at 09:00.
                        jobresult = jobresult.GroupBy(jobwise => jobwise.JobName)
                                            .SelectMany(jobgroup => jobgroup.GroupBy(prodwise => prodwise.ProductName)
                                                                            .Select(prodgrp => prodgrp.OrderBy(datewise => datewise.ExcecutionDateTime).ToList().Last()))
                                            .ToList();

                        foreach (trneToolsJob jobinstance in jobresult) {
                            Product product = new Product(jobinstance.ProductName);
                            // The status built here is then overwritten with the run's own
                            // completion flag and error text.
                            JobStatus jobstatus = jobmaster.GetJobstatus(customer, environment, jobinstance.ExcecutionDateTime, jobinstance.eltaVexJobID, job.JobID, product.ProductID);
                            jobstatus.IsJobCompleted = jobinstance.IsJobCompleted;
                            jobstatus.ErrorMessage = jobinstance.ErrorMessage;
                            List<trnJobInformation> jobinfolist = null;
                            // Only a failed run with no error text of its own falls back to its
                            // job information rows, and the last row with a non-empty message
                            // supplies the text.
                            if (!jobinstance.IsSuccessful && (jobstatus.ErrorMessage == null || jobstatus.ErrorMessage == ""))
                                jobinfolist = jobmaster.GetJobInfo(z => z.eltaVexJobID == jobinstance.eltaVexJobID);
                            if (jobinfolist != null && jobinfolist.Count > 0)
                            {
                                // If no row has a message, FindLast returns null and the
                                // null-conditional operator leaves ErrorMessage null.
                                jobstatus.ErrorMessage = jobinfolist.FindLast(s => s.ErrorMessage != null && s.ErrorMessage != "")?.ErrorMessage; ;
                            }
                            // Created only when the first status arrives, so the list stays null
                            // if nothing is collected.
                            if (finaljobstatuslist == null)
                                finaljobstatuslist = new List<JobStatus>();
                            finaljobstatuslist.Add(jobstatus);
                        
                        }
                    }
                }
                else if (jobname == "instancedump" && joblist != null)
                {
                    string periodperinstance = appconfig.getValuebyKey(applicationconfig, "period");
                    string priortime = appconfig.getValuebyKey(applicationconfig, "priortime");
                    foreach (var jobitem in joblist)
                    {
                        Job job = new Job(Convert.ToInt32(jobitem));
                        // Both settings are in minutes and Convert.ToInt32 turns a null setting
                        // into 0; with period 60 and priortime 15 the window runs from 75 to 15
                        // minutes before now, with both ends included.
                        DateTime startdatetime = DateTime.UtcNow.AddMinutes(-((Convert.ToInt32(periodperinstance)) + Convert.ToInt32(priortime)));
                        DateTime enddatetime = DateTime.UtcNow.AddMinutes(-Convert.ToInt32(priortime));
                        
                        expr = p => p.JobName == job.Name && p.ExcecutionDateTime >= startdatetime && p.ExcecutionDateTime<= enddatetime;
                        var jobresult = jobmaster.Get(expr);
                        // Every run in the window is kept, with no reduction per product as in the
                        // push branch.
                        foreach (trneToolsJob jobinstance in jobresult)
                        {
                            Product product = new Product(jobinstance.ProductName);
                            JobStatus jobstatus = jobmaster.GetJobstatus(customer, environment, jobinstance.ExcecutionDateTime, jobinstance.eltaVexJobID, job.JobID, product.ProductID);
                            jobstatus.IsJobCompleted = jobinstance.IsJobCompleted;
                            jobstatus.ErrorMessage = jobinstance.ErrorMessage;
                            List<trnJobInformation> jobinfolist = null;
                            if (!jobinstance.IsSuccessful && (jobstatus.ErrorMessage == null || jobstatus.ErrorMessage == ""))
                                jobinfolist = jobmaster.GetJobInfo(z => z.eltaVexJobID == jobinstance.eltaVexJobID);
                            if (jobinfolist != null && jobinfolist.Count > 0)
                            {
                                jobstatus.ErrorMessage = jobinfolist.FindLast(s => s.ErrorMessage != null && s.ErrorMessage != "")?.ErrorMessage; ;
                            }
                            if (finaljobstatuslist == null)
                                finaljobstatuslist = new List<JobStatus>();
                            finaljobstatuslist.Add(jobstatus);
                        }
                    }
                }
                // Reached only when nothing above threw, so only a clean run stamps an end time
                // and marks its own status complete.
                jobinfo.EndUTCTime = DateTime.UtcNow;
                finaljobstatus.IsJobCompleted = true;
            }
            catch (Exception ex)
            {
                // The inner exception is added in full through ToString, so its type and stack
                // trace end up in the stored message.
                string errorMessage = ex.Message + (ex.InnerException != null ? " Inner exception : " + ex.InnerException.ToString() : "");
                if (finaljobstatus != null)
                {
                    finaljobstatus.ErrorMessage = errorMessage;
                    finaljobstatus.IsJobCompleted = false;
                }
                eltavexJob.IsSuccessful = false;
                // A zero JobInfoID means jobmaster.Add has not yet produced the record, so there
                // is nothing to carry the message.
                if (jobinfo != null && jobinfo.JobInfoID != 0)
                    jobinfo.ErrorMessage = errorMessage;
                LogHandler.WriteLogs(errorMessage);
                LogHandler.WriteLogs(ex.StackTrace);
            }
            finally
            {
                // After this point the list is never null.
                if (finaljobstatuslist == null)
                    finaljobstatuslist = new List<JobStatus>();
                // This job's own status, once fetched, is always appended last, after any
                // collected statuses, even when the run failed.
                if (finaljobstatus != null)
                    finaljobstatuslist.Add(finaljobstatus);
                if (jobinfo != null && jobinfo.JobInfoID != 0)
                {
                    // Writes the end time or the error message set above.
                    jobinfo = jobmaster.Update(jobinfo);
                }
                else
                {
                    LogHandler.WriteLogs("Job info Id not yet created.");
                }
                // The run record is marked completed even after a failure, and IsSuccessful is the
                // flag that tells the two outcomes apart.
                eltavexJob.IsJobCompleted = true;
                jobmaster.Update(eltavexJob);
            }

            // The list is empty only when the failure came before this run's own status was
            // fetched.
            if (finaljobstatuslist != null && finaljobstatuslist.Count > 0)
            {
                LogHandler.WriteLogs("API call to job list");
                string strJobStatusData = JSONHelper.JsonSerializer<List<JobStatus>>(finaljobstatuslist);
                // Posts the whole list as JSON in one request to the bulk save address.
                var response = RestClient.MakeRequest(strJobStatusData, eltaVex_ANALYTICS_URL + "JobStatus/bulksave", true);
                if (response != "")
                {
                    LogHandler.WriteLogs("Save Complete.");
                    // This parsing sits outside the try block, so a non-empty response that is not
                    // a JSON list of JobStatus makes sync throw.
                    finaljobstatuslist = JsonConvert.DeserializeObject<List<JobStatus>>(response);
                }
                else
                {
                    finaljobstatuslist = null;
                }
            }
            else
                LogHandler.WriteLogs("No any Transaction data to save.");
        }

        /// <summary>
        /// Writes a detailed error to the log and sends a shorter HTML email, using the SMTP and
        /// recipient settings from the configuration rows that sync loaded.
        /// </summary>
        public void logException(Exception ex)
        {
            var errmessage = string.Empty;
            var errmessagebody = string.Empty;
            List<Common.Entities.FileAttachment> attachmentlist = null;
            // With a processing file name, the email body names the file and log path; without
            // one, the log file itself is attached.
            if (processingFileName != string.Empty)
            {
                errmessagebody = "'" + ex.Message + (ex.InnerException != null ? " \n Inner exception : " + ex.InnerException.ToString() : "") + "' Error occured at time of processing '" + processingFileName +
                                 "' File. <br/>Please check log file  for more detail.<br/> Server: " + client + "<br/> Path: " + LogHandler.LogPath + LogHandler.filename;

                // This longer text, with the token and stack trace, goes only to the log at the
                // end of this block, not into the email.
                errmessage = ex.Message + (ex.InnerException != null ? " \n Inner exception : " + ex.InnerException.ToString() : "") + "\nToken-" + idmToken + "\n" + processingFileName + "\n" + ex.StackTrace + "\n";
            }
            else
            {
                attachmentlist = new List<Common.Entities.FileAttachment>();
                var attachmentfile = new Common.Entities.FileAttachment();
                attachmentfile.filepath = LogHandler.LogPath + LogHandler.filename;
                attachmentfile.filename = LogHandler.filename;
                attachmentfile.filetype = "Error";
                attachmentlist.Add(attachmentfile);
                errmessagebody = "Please check attched log file for more details.";
                errmessage = ex.Message + (ex.InnerException != null ? " \n Inner exception : " + ex.InnerException.ToString() : "") + "\nToken-" + idmToken + "\n" + ex.StackTrace + "\n";
            }
            LogHandler.WriteLogs(errmessage);

            //Get details of email like email from email to emal cc  from database.
            var emailcredentials = new MailCredentials();
            // These keys are looked up in the rows loaded by sync, so only settings whose
            // GroupType matched the job name or "common" are found.
            emailcredentials.Server = appconfig.getValuebyKey(applicationconfig, "SMTPServer");
            emailcredentials.Username = appconfig.getValuebyKey(applicationconfig, "SMTPUserName");
            emailcredentials.Password = appconfig.getValuebyKey(applicationconfig, "SMTPPassword");
            emailcredentials.SMTPPort = appconfig.getValuebyKey(applicationconfig, "SMTPPort");
            emailcredentials.SMTPSSLEnabled = appconfig.getValuebyKey(applicationconfig, "SMTPSSLEnabled");

            emailfrom = appconfig.getValuebyKey(emailcredentials.Username, applicationconfig, "EmailFrom");
            var emailto = string.Empty;

            // The per-product key is built from product.Name, which sync sets to "eservicejob", so
            // it reads "EmailRecipient_eservicejob", with "EmailRecipient" passed as well.
            if (product != null && product.Name != null)
                emailto = appconfig.getValuebyKey(applicationconfig, "EmailRecipient_" + product.Name, "EmailRecipient");
            else
                emailto = appconfig.getValuebyKey(applicationconfig, "EmailRecipient");

            var emailManager = new EmailManager(emailcredentials);
            // The subject names the server from app settings, not the customer setting.
            var emailsubject = "Error in Archive-APIAvailibility Job" + " CUSTOMER: " + client;

            var emailbody = "<html><body><div>Hi,<br/><br/> </div>" + errmessagebody + "</body> </html>"+
                            "<html><body><div><br/> </div><div>" 
                            + "Thanks,<br/>Admin<br/><br/><br/>***This is an automatically generated email, please do not reply *** " +                            
                            "</div></body></html>";
            // Both ";" and "," separate recipients, so "a;b,c" gives three entries, and a trailing
            // separator leaves an empty entry.
            var toemailaddress = new List<string>(emailto.Replace(';', ',').Split(','));
            emailManager.SendEmail(toemailaddress, new List<string>(), emailsubject, emailbody, emailfrom, attachmentlist, true, 
                LogHandler.EventLogger, "", "", LogHandler.filename);
        }
    }
}
