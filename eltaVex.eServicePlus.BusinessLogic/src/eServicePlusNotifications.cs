using System;
using System.Configuration;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Text;
using eltaVex.Common.Entities;
using static eltaVex.Common.Entities.Variables;
using eltaVex.Helper.BusinessLogic;
using eltavex.Common.Data;
using System.Net.Mail;
using System.Data.Common;
using eltaVex.Data.Entities;
using System.Linq;
using System.Net;
using eltaVex.Common.Utilities;
using System.Reflection;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace eltaVex.eServicePlus.BusinessLogic
{
    /// <summary>
    /// Runs the scheduled notification job: for each configured tenant it reads pending allocation,
    /// deallocation and reallocation notices, sends them singly or as summaries, records job
    /// status, and mails error reports. State is held in instance fields and shared across methods,
    /// so one instance serves one run at a time.
    /// </summary>
    public class eServicePlusNotifications
    {

        /// <summary>
        /// Created in RunUtility as "eserviceplus". Its Name prefixes the log file, picks the
        /// recipient key and the tenant-code lookup, and its ProductID goes into each tenant's job
        /// status.
        /// </summary>
        protected Product product = null;
        /// <summary>
        /// Created in RunUtility. JobID is matched against instancepushjoblist and stored in job
        /// status. Name selects the previous run's job information for the time window.
        /// </summary>
        protected Job job = null;
        string idmToken = string.Empty;



        #region "Public Function (1)"
        /// <summary>
        /// Entry point. Job and product registration, logging setup, SMTP details and the tenant
        /// list are resolved once; the work and status capture then repeat per tenant.
        /// </summary>
        public void RunUtility()
        {
            // Set first, so logException can name the utility in the error mail subject even if a
            // later step fails.
            utilityname = "eServicePlusNotification Utility";
            job = new Job("eServicePlusNotif");
            product = new Product("eserviceplus");
            LogHandler.product = product.Name;
            // These four reads run before the try block. A missing LogFolder, EventLogger or
            // Server key makes ToString throw on null, and the exception leaves RunUtility without
            // being logged or mailed.
            LogHandler.LogPath = ConfigurationManager.AppSettings["LogFolder"].ToString();
            // Convert.ToBoolean turns a missing key (null) into false, and throws FormatException
            // for text other than "true" or "false" in any letter case.
            LogHandler.enablelogging = Convert.ToBoolean(ConfigurationManager.AppSettings["EnableLogging"]);
            LogHandler.EventLogger = ConfigurationManager.AppSettings["EventLogger"].ToString();
            // client is the server name shown in error mail subjects and bodies.
            client = System.Configuration.ConfigurationManager.AppSettings["Server"].ToString();

            try
            {
                // Still uses the app.config log folder, because the database settings are loaded
                // only by the next call.
                LogHandler.WriteLogs("Fetching eltaVex application configuration. ");
                // Created once and reused if RunUtility runs again on the same instance.
                if (appconfig == null) appconfig = new AppConfigurationMaster();
                // Must run before any getValuebyKey call below, because it fills
                // applicationconfig, the list that every later lookup reads.
                SetUtilityconfig();
                // Comma-separated list of job ids. If this job's id is in the list, the status
                // push to analytics is turned off unless a tenant fails (see the catch below).
                String instancejoblist = appconfig.getValuebyKey("", applicationconfig, "instancepushjoblist");
                if (instancejoblist != "" || instancejoblist != null)
                {
                    // For example "12,40" gives the entries "12" and "40".
                    List<string> jobpushlist = instancejoblist.Split(',').ToList();
                    // The id is compared as a string, so list entries must match
                    // Convert.ToString(job.JobID) exactly, with no spaces.
                    if (jobpushlist.Contains(Convert.ToString(job.JobID)))
                        sendinstanceinfo = false;
                }

                // Register etool utility 
                if (jobmaster == null) jobmaster = new eltaVexJobMaster();
                // The job row is added before any tenant work, so every later status and error
                // update can refer to etoolsjobid.
                eltavexJob = jobmaster.GetJobObject(product, job, client);
                // The object returned by Add is kept, and its eltaVexJobID is the key that the
                // status and error updates use later.
                eltavexJob = jobmaster.Add(eltavexJob);
                etoolsjobid = eltavexJob.eltaVexJobID;
                // Stays true unless a tenant or the outer catch sets it false. The outer finally
                // writes the final value.
                eltavexJob.IsSuccessful = true;

                // Stored on the job so the record shows which log folder and event logger this run
                // used.
                eltavexJob.LogPath = LogHandler.LogPath;
                eltavexJob.Eventlogger = LogHandler.EventLogger;
               
                // From here on, log lines go to "<product>_<date>.txt" in the folder chosen by
                // SetUtilityconfig.
                if (product != null && product.Name != "")
                    LogHandler.filename = product.Name + "_" + logFileName;
                else
                    LogHandler.filename = logFileName;
                
                // SMTP Information
                smtp = new MailCredentials();
                // These credentials are used only for the error mails in logException. Notice
                // mails use the tenant's own SMTP settings from request.
                smtp.Server = appconfig.getValuebyKey(applicationconfig, "SMTPServer");
                smtp.Username = appconfig.getValuebyKey(applicationconfig, "SMTPUserName");
                smtp.Password = appconfig.getValuebyKey(applicationconfig, "SMTPPassword");
                smtp.SMTPPort = appconfig.getValuebyKey(applicationconfig, "SMTPPort");
                smtp.SMTPSSLEnabled = appconfig.getValuebyKey(applicationconfig, "SMTPSSLEnabled");
                // The SMTP user name is passed as the default, so with no "EmailFrom" key error
                // mails are sent from the SMTP account.
                emailfrom = appconfig.getValuebyKey(smtp.Username, applicationconfig, "EmailFrom");

                // A product-specific key name ("EmailRecipient_eserviceplus") is passed together
                // with the generic "EmailRecipient" key.
                if (product != null && product.Name != null)
                    EmailRecipient = appconfig.getValuebyKey(applicationconfig, "EmailRecipient_" + product.Name, "EmailRecipient");
                else
                    EmailRecipient = appconfig.getValuebyKey(applicationconfig, "EmailRecipient");

                // Tenant codes are pipe-separated, for example "T1|T2" gives two passes through
                // the loop. An empty value still gives one pass with an empty code.
                string tenantcodelist = appconfig.getValueKeywithAppName(applicationconfig, "tenantcode", product.Name.ToLower());
                // A value without '|' gives a list with one entry, so a single tenant code needs
                // no separator.
                List<string> tcodelist = new List<string>(tenantcodelist.ToString().Split('|'));

                // The current value (30 by default) is the fallback when "erptimeout" is not
                // configured. A non-numeric value throws here, before any tenant is processed.
                erptimeout = Convert.ToInt32(appconfig.getValuebyKey(erptimeout.ToString(), applicationconfig, "erptimeout"));
               

                 // Collects one JobStatus per tenant pass for the analytics push after the loop.
                 List<JobStatus> joblist = null;

                // The base address of the analytics service. "JobStatus/add" is joined to it by
                // plain concatenation, so the configured value needs its trailing slash.
                eServiceAnalyticsBaseService = appconfig.getValueKeywithAppName(applicationconfig, "baseservice", "eserviceanalytics");
               
                foreach (string tcode in tcodelist)
                {
                    // tenantCode is an instance field read by every helper below, so it must be
                    // set before any of them runs for this tenant.
                    tenantCode = tcode;
                    LogHandler.WriteLogs("Start proccessing for tenantcode  " + tenantCode);
                    // Cleared so a tenant without a master row does not inherit the previous
                    // tenant's customer and environment.
                    customer = string.Empty;
                    environment = string.Empty;
                    JobStatus jobstatus = null;
                    // Filters the tenant master with one WhereClause, TenantCode = tcode, compared
                    // as a string.
                    TeanantCodeMaster tmaster = new TeanantCodeMaster();
                    List<WhereClause> tclaus = new List<WhereClause>();
                    List<Expression> texp = new List<Expression>();
                    texp.Add(new Expression(tcode, "string", "="));
                    tclaus.Add(new WhereClause("TenantCode", texp));
                    // When several rows share the code, only the first one supplies customer and
                    // environment.
                    List<TenantCodeInfo> tinfo = tmaster.GetTenantCodeInfo(tclaus);
                    if (tinfo != null && tinfo.Count>0)
                    {
                        customer = tinfo[0].Customer;
                        environment = tinfo[0].Environment;
                        LogHandler.WriteLogs(" Tenant Code : " + tcode + "(" + customer + " " + environment + ") ");
                    }
                    // Processing continues without customer or environment. Status and job info
                    // are then recorded with empty values.
                    if (customer == "" || environment == "")
                        LogHandler.WriteLogs(" Tenant Code : " + tcode + " - Customer or environment details are not maintained.");

                    // Register etool job status
                    jobstatus = jobmaster.GetJobstatus(customer, environment, eltavexJob.ExcecutionDateTime,eltavexJob.eltaVexJobID, job.JobID, product.ProductID);
                    // Created before the try so the catch can always update it. It is then
                    // replaced by the object from GetJobinfoObject and again by the saved row.
                    trnJobInformation tjobinfo = new trnJobInformation();
                    try
                    {
                        // Initializing service data
                        LogHandler.WriteLogs("Intialising object for eservice plus master for tenant " + tenantCode);
                        tjobinfo = jobmaster.GetJobinfoObject(eltavexJob);
                        tjobinfo.TenantCode = tenantCode;
                        tjobinfo.Customer = customer;
                        tjobinfo.Enviroment = environment;
                        tjobinfo.Company = string.Empty;
                        // The previous run for this customer and environment sets the window
                        // start, so only notices created since then are fetched.
                        trnJobInformation lastjinformation = jobmaster.GetLatestJobinfo(string.Empty, job.Name, customer, environment);
                        // Must be a zone id that FindSystemTimeZoneById accepts. The conversion a
                        // few lines below runs even when nothing is pending, so an unknown id
                        // fails every tenant.
                        timeZone = appconfig.getValuebyKey(string.Empty, applicationconfig, "TimeZone");
                        // With no earlier run, everything since the start of 1970 counts as
                        // pending.
                        DateTime lastStartTime = lastjinformation != null ? lastjinformation.StartUTCTime : Convert.ToDateTime("01/01/1970");
                        // The new job-info row is saved only after the previous one is read.
                        // Saving it first would make the lookup return this run.
                        tjobinfo = jobmaster.Add(tjobinfo);

                        // Fetching records from erp
                        eserviceplus = new eServicePlusMaster(tenantCode);
                        // request holds the tenant's settings by key. Later code reads Suffix,
                        // UseEltaVexJob, SMTPServer, IsSSL, SMTPPort, SMTPAuthUser, SMTPAuthPwd,
                        // AdminEmailId and IDMTokenService from it.
                        request = eserviceplus.GetInputData(tenantCode);
                        // Indexing a Dictionary throws KeyNotFoundException when Suffix is
                        // missing, and this fails the tenant through the catch below.
                        suffix = request["Suffix"];

                        // Notices are fetched from lastStartTime on, and their ScheduleAt values
                        // are treated as UTC until they are converted below.
                        pendingNotif = eserviceplus.GetPendingNotifAssignments(tenantCode, lastStartTime);
                        // The last run time (UTC) is moved into the configured zone so it can be
                        // compared with ScheduleAt values, which are converted the same way below.
                        dtlastJobRun = TimeZoneInfo.ConvertTimeFromUtc(lastStartTime, TimeZoneInfo.FindSystemTimeZoneById(timeZone));
                        // With no pending notices, the tenant still ends on the success path, and
                        // its end time and completed flag are written.
                        if (pendingNotif != null && pendingNotif.Count() > 0)
                        {

                            // The order does not matter here; each entry's ScheduleAt is converted
                            // in place into the configured zone.
                            foreach (var item in pendingNotif.OrderByDescending(x => x.LogId))
                            {
                                // ConvertTimeFromUtc accepts ScheduleAt values whose Kind is Utc
                                // or Unspecified. A value with Kind Local throws
                                // ArgumentException.
                                item.ScheduleAt = TimeZoneInfo.ConvertTimeFromUtc(item.ScheduleAt, TimeZoneInfo.FindSystemTimeZoneById(timeZone));
                            }

                            List<eServicePlusPendingNotifLog> totalPendingNotif = new List<eServicePlusPendingNotifLog>();
                            // A full copy is kept because pendingNotif is trimmed per assignment
                            // below, and the summary step needs every entry again.
                            totalPendingNotif.AddRange(pendingNotif);

                            // Loads the assignment logs for the pending notices. The loop below
                            // pairs each log with its notices by AssignmentLogId.
                            assignmentLog = eserviceplus.GetAssignments(pendingNotif, tenantCode);

                            // Setup and templates for all three actions are loaded once per
                            // tenant. The loop then picks the matching set for each assignment's
                            // action.
                            notifAllocSetup = eserviceplus.GetNotifSetup((int)FunctionalPoints.Allocation, (int)Module.eScheduler, tenantCode); 
                            notifDeAllocSetup = eserviceplus.GetNotifSetup((int)FunctionalPoints.Deallocation, (int)Module.eScheduler, tenantCode);
                            notifReAllocSetup = eserviceplus.GetNotifSetup((int)FunctionalPoints.Reallocation, (int)Module.eScheduler, tenantCode);

                            // Template lists are narrowed later by company, service center,
                            // recipient type, culture, type and summary flag.
                            notifAllocTemplateSetup = eserviceplus.GetNotifTemplateSetupByFP((int)FunctionalPoints.Allocation, (int)Module.eScheduler, tenantCode);
                            notifDeAllocTemplateSetup = eserviceplus.GetNotifTemplateSetupByFP((int)FunctionalPoints.Deallocation, (int)Module.eScheduler, tenantCode);
                            notifReAllocTemplateSetup = eserviceplus.GetNotifTemplateSetupByFP((int)FunctionalPoints.Reallocation, (int)Module.eScheduler, tenantCode);

                            // Collects each summarized assignment once, in the order met (newest
                            // first), for ProccessSumNotifUtility.
                            List<eServicePlusAssignmentLog> newAssignmentLogs = new List<eServicePlusAssignmentLog>();
                            if (assignmentLog != null)
                            {
                                // Newest assignment logs are handled first.
                                foreach (eServicePlusAssignmentLog assignment in assignmentLog.OrderByDescending(x => x.AssignmentLogId))
                                {
                                    // pendingNotif shrinks as assignments are handled, so the
                                    // inner work is skipped once every notice has been removed.
                                    if (pendingNotif.Count > 0)
                                    {
                                        // One assignment can have several notices, for example an
                                        // email to the technician and an SMS to the customer. Each
                                        // is decided and sent separately.
                                        foreach (eServicePlusPendingNotifLog notifRecipient in pendingNotif.Where(x => x.AssignmentLogId == assignment.AssignmentLogId).ToList())
                                        {
                                            int sendTo = notifRecipient.SendTo;
                                            string notifType = notifRecipient.NotifType;
                                            var schduleTime = notifRecipient.ScheduleAt;
                                            var isSummarized = notifRecipient.IsSummarized;

                                            // Seconds are removed so the schedule matches "now" at
                                            // minute resolution. For example, 10:15:42 and
                                            // 10:15:05 both compare as 10:15:00. "Now" is taken in
                                            // the configured zone, as the schedule is.
                                            DateTime schduleTimeInSecond = schduleTime.AddSeconds(-schduleTime.Second);
                                            DateTime currentTimeInSecond = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, TimeZoneInfo.FindSystemTimeZoneById(timeZone));
                                            // Trace with now 10:15 and no child logs. An Alloc
                                            // notice at 10:15:20 passes the first test and is
                                            // sent. An Alloc notice at 09:00 is past, so it is
                                            // sent. An Alloc notice at 10:20 is neither past nor
                                            // Dealloc, so the flag is false and it waits for a
                                            // later run. A Dealloc notice at 09:00, with a last
                                            // run at 08:00, is sent only if no log names it as
                                            // parent.
                                            bool flagMeetDesiredCondition;
                                            // Sent straight away when the scheduled minute is the
                                            // current minute and no deallocation child exists.
                                            // Otherwise the nested checks apply.
                                            if (DateTime.Compare(schduleTimeInSecond, currentTimeInSecond.AddSeconds(-currentTimeInSecond.Second)) != 0 || 
                                                (assignmentLog.Any(x=> x.ParentId == assignment.AssignmentLogId && x.Action.ToLower() == "dealloc")))                                                        
                                            {   
                                                // A notice whose time has passed is sent, unless its
                                                // action is a deallocation.
                                                if (!((notifRecipient.ScheduleAt < currentTimeInSecond) && (assignment.Action.ToLower() != "dealloc")))
                                                {
                                                    // A deallocation scheduled after the last run is
                                                    // sent only when no other log has it as parent.
                                                    if((notifRecipient.ScheduleAt > dtlastJobRun) && (assignment.Action.ToLower() == "dealloc"))
                                                        flagMeetDesiredCondition = (!assignmentLog.Any(x => x.ParentId == assignment.AssignmentLogId));
                                                    else
                                                        flagMeetDesiredCondition = false;
                                                }
                                                else
                                                {
                                                    flagMeetDesiredCondition = true;
                                                }    
                                            }
                                            else
                                            {
                                                flagMeetDesiredCondition = true;
                                            }

                                            if (flagMeetDesiredCondition)

                                            {
                                                // The action is matched case-sensitively here
                                                // ("Alloc", "Dealloc", "Realloc"). Any other
                                                // spelling leaves notifSetup and notifTemplateSetup
                                                // at whatever the previous item set.
                                                if (assignment.Action == "Alloc")
                                                {
                                                    notifSetup = notifAllocSetup;
                                                    notifTemplateSetup = notifAllocTemplateSetup;
                                                }
                                                else if (assignment.Action == "Dealloc")
                                                {
                                                    notifSetup = notifDeAllocSetup;
                                                    notifTemplateSetup = notifDeAllocTemplateSetup;
                                                }
                                                else if (assignment.Action == "Realloc")
                                                {
                                                    notifSetup = notifReAllocSetup;
                                                    notifTemplateSetup = notifReAllocTemplateSetup;
                                                }
                                                // Non-summarized notices are sent one by one now.
                                                // Summarized ones are collected and sent together
                                                // after the loop.
                                                if (!isSummarized)
                                                {
                                                    // Nothing is sent when the tenant has no setup rows
                                                    // for this action.
                                                    if (notifSetup != null && notifSetup.Count() > 0)
                                                    {
                                                        // Any exception from this send reaches the tenant
                                                        // catch, so the rest of the tenant's notices and
                                                        // summaries are not processed in this run.
                                                        ProccessNotifUtility(assignment, sendTo, notifType);
                                                    }
                                                }
                                                else
                                                {
                                                    // Adds this assignment log when its id is not yet
                                                    // in the list.
                                                    if (!newAssignmentLogs.Any(x => x.AssignmentLogId == assignment.AssignmentLogId))
                                                    {

                                                        newAssignmentLogs.Add(assignment);
                                                    }
                                                }
                                            }
                                        }
                                        // Removes this assignment's entries so later iterations do
                                        // not see them again.
                                        pendingNotif.RemoveAll(x => x.AssignmentLogId == assignment.AssignmentLogId);
                                    }
                                }
                                // The list is never null here. The Count test alone decides
                                // whether any summary is due.
                                if (newAssignmentLogs != null && newAssignmentLogs.Count > 0)
                                {
                                    // The full list is restored because the summary step finds
                                    // each log's send-to and type through pendingNotif.
                                    pendingNotif = totalPendingNotif;
                                    // Runs after all single notices of the tenant, so summaries go
                                    // out last.
                                    ProccessSumNotifUtility(newAssignmentLogs);
                                }
                            }
                        }
                        // Updating succefully end time in trnjobinformation  and jobstatus
                        tjobinfo.EndUTCTime = DateTime.UtcNow;
                        // End time is written only on success. On failure the catch writes an
                        // error message instead.
                        tjobinfo = jobmaster.Update(tjobinfo);
                        // Marks this tenant as finished. The finally block adds this status to the
                        // list pushed to analytics.
                        jobstatus.IsJobCompleted = true;
                    }
                    catch (Exception ex)
                    {
                        // Only the message is logged here. logException below logs the inner
                        // exception and stack trace as well.
                        LogHandler.WriteLogs("Error in tenant loop for tenantcode:" + tenantCode + ".," + ex.Message);
                        // Handling error in current utility
                        eltavexJob.IsSuccessful = false;


                        // The inner exception is kept in full, stack included, so the job record
                        // shows where the failure came from.
                        tjobinfo.ErrorMessage = ex.Message + (ex.InnerException != null ? " Inner exception : " + ex.InnerException.ToString() : "");
                        // The error is saved on the job information row before logException runs,
                        // so it is recorded even if the mail step fails.
                        tjobinfo = jobmaster.Update(tjobinfo);

                        // Gives the error mail a company name. A non-empty value makes
                        // logException put the error text in the mail body instead of attaching
                        // the log file.
                        proocessingcompany = company;
                        jobstatus.IsJobCompleted = false;
                        // A tenant failure always pushes job status, even if this job was excluded
                        // by "instancepushjoblist".
                        sendinstanceinfo = true;
                        // If logException throws, the finally still adds this tenant's status, and
                        // the exception then goes to the outer catch, which ends the tenant loop.
                        logException(ex);
                    }
                    finally
                    {
                        // Runs on both success and failure, so the analytics list has one entry
                        // per tenant attempted.
                        if (joblist == null) joblist = new List<JobStatus>();
                        joblist.Add(jobstatus);
                    }
                }

                // sendinstanceinfo is true unless the job's id is listed in instancepushjoblist
                // and no tenant failed.
                if (sendinstanceinfo && joblist != null && joblist.Count > 0)
                {
                    LogHandler.WriteLogs("API call to save transaction count list");
                    // Send the data to eSA using API call
                    string json = JSONHelper.JsonSerializer<List<JobStatus>>(joblist);
                    // An empty reply is treated as a failed save and the list is dropped.
                    string returnmessage = RestClient.MakeRequest(json, eServiceAnalyticsBaseService + "JobStatus/add", true, null);
                    if (returnmessage != "")
                    {
                        LogHandler.WriteLogs("Save Complete.");
                        // The reply is read as a list of JobStatus. A non-empty reply that is not
                        // such JSON throws and reaches the outer catch.
                        joblist = JsonConvert.DeserializeObject<List<JobStatus>>(returnmessage);
                    }
                    else
                    {
                        joblist = null;
                    }
                }
                else
                    LogHandler.WriteLogs("No any Transaction data to save.or sendinstanceinfo:" + sendinstanceinfo.ToString());
            }
            catch (Exception ex)
            {
                // The error is written to the job row only if the job was registered. A failure
                // before registration only logs and mails.
                if(eltavexJob != null && eltavexJob.eltaVexJobID != 0)
                {
                    // The same message format as tenant errors: the message plus the full inner
                    // exception text when there is one.
                    eltavexJob.IsSuccessful = false;
                    eltavexJob.ErrorMessage = ex.Message + (ex.InnerException != null ? " Inner exception : " + ex.InnerException.ToString() : "");
                }

                logException(ex);
            }
            finally
            {
                // The job is always marked completed, whether or not it succeeded. IsSuccessful
                // carries the outcome.
                if (eltavexJob != null && eltavexJob.eltaVexJobID != 0)
                {
                    // One Update writes the final IsSuccessful value, any ErrorMessage and the
                    // completed flag together.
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
        /// Loads configuration rows whose GroupType matches "%eserviceplusnotif%" or "%common%".
        /// Log folder, logging switch and event logger from the database override the app.config
        /// values set before the call.
        /// </summary>
        public void SetUtilityconfig()
        {
            try
            {
                List<WhereClause> wherecaluse = new List<WhereClause>();
                if (appconfig == null) appconfig = new AppConfigurationMaster();
                List<Expression> expressiondup = new List<Expression>();
                // Both are SQL LIKE patterns, so "%common%" matches any GroupType that contains
                // "common".
                expressiondup.Add(new Expression("%eserviceplusnotif%", "string", "like"));
                expressiondup.Add(new Expression("%common%", "string", "like"));
                wherecaluse.Add(new WhereClause("GroupType", expressiondup));

                // A failure here reaches RunUtility's outer catch before the job row exists, so no
                // job record is written for it.
                applicationconfig = appconfig.GetApplicationConfig(wherecaluse);
                // The current value is passed as the default, so a missing key keeps the
                // app.config setting.
                LogHandler.LogPath = appconfig.getValuebyKey(LogHandler.LogPath, applicationconfig, "logfolder");
                // The current flag is turned into "True" or "False" as the default, which
                // Convert.ToBoolean reads back unchanged.
                LogHandler.enablelogging = Convert.ToBoolean(appconfig.getValuebyKey(Convert.ToString(LogHandler.enablelogging), applicationconfig, "enablelogging"));
                LogHandler.EventLogger = appconfig.getValuebyKey(LogHandler.EventLogger, applicationconfig, "eventlogger");
            }
            catch (Exception)
            {
                // A bare throw rethrows with the original stack trace, so the caller's log shows
                // where the lookup failed.
                throw;
            }
        }
        #endregion

        #region "Enums sction"
        /// <summary>
        /// FunctionalPoints: Allocation=1, Deallocation=2, Reallocation=3, GeneralTo=8. The values
        /// are passed to setup queries as ints.
        /// </summary>
        public enum FunctionalPoints
        {
            Allocation = 1,
            Deallocation,
            Reallocation,
            GeneralTo = 8
        }
        /// <summary>
        /// eScheduler is 1 and eServiceTech is 2. Only eScheduler is passed to the setup, template
        /// and attribute queries in this class.
        /// </summary>
        public enum Module
        {
            eScheduler = 1,
            eServiceTech,
        }

        /// <summary>
        /// The send-to ids are compared with pending SendTo and setup SendToId: Technician=2,
        /// Foreman=3, Customer=4, GeneralTo=5, GeneralCc=6.
        /// </summary>
        public enum NotifSendTo
        {
            Technician = 2,
            Foreman,
            Customer,
            GeneralTo,
            GeneralCc
        }
        #endregion

        #region "Proccess Notification utility"
        /// <summary>
        /// Builds and sends one email or SMS for one assignment and recipient type. It depends on
        /// notifSetup, notifTemplateSetup and the per-action setup fields that RunUtility loads.
        /// </summary>
        public void ProccessNotifUtility(eServicePlusAssignmentLog assignmentLog, int sendTo, string notifType)
        {
            // Declared outside the try. It stays empty when the ERP returns no work-order foreman.
            string workOrderForeman = string.Empty;
            try
            {
                LogHandler.WriteLogs("-------Notification utility process start.---------------");

                // Built from tenantCode, suffix and erptimeout, which RunUtility sets for the
                // current tenant before any notice is processed.
                ERPMaster erpmaster = new ERPMaster(tenantCode, suffix, erptimeout);
                EmployeeDetails assignToEmployee = new EmployeeDetails();
                ServiceOrderSegmentDetails segmentDetails = new ServiceOrderSegmentDetails();

                // Employee rows are looked up by the assignment's company and employee code. They
                // supply names, email, mobiles, cultures and foreman details.
                List<EmployeeDetails> empDetails = erpmaster.GetEmpDetails(assignmentLog.Company, tenantCode, assignmentLog.EmployeeCode);
                // Segment details supply the customer's email, mobile and culture, and the values
                // for the template placeholders.
                segmentDetails = erpmaster.GetServiceOrderSegmentDetails(tenantCode, assignmentLog.ServiceOrder, assignmentLog.SegmentNo,assignmentLog.Company);
                // Takes the first employee row. An empty result throws here, and the exception
                // reaches the tenant catch.
                assignToEmployee = empDetails[0];

                Dictionary<string, string> dctWOForeman = erpmaster.GetWorkOrderForeman(tenantCode, assignmentLog.Company, assignmentLog.ServiceOrder, assignmentLog.SegmentNo);
                

                if (dctWOForeman != null && dctWOForeman.Count > 0)
                {
                    // Reads the "WOForeman" key only when the dictionary has entries. A dictionary
                    // without that key throws.
                    workOrderForeman = dctWOForeman["WOForeman"];
                }
                string empCulture = GetCulture(assignToEmployee.EmpCulture);
                string forCulture = GetCulture(assignToEmployee.ForemanCulture);
                string custCulture = GetCulture(segmentDetails.CustCulture);
                // en-US is kept when sendTo is not Technician, Foreman or Customer.
                string culture = "en-US";
                string ToAddress = string.Empty;
                string CcAddress = string.Empty;
                string fromAddress = string.Empty;
                string toSMSAddress = string.Empty;
                string empMobile = string.Empty;

                #region Email & SMS address based on sendTo functional point
                // Technician: email to the employee's address, or SMS to up to two mobiles.
                // Foreman: always the foreman's email, whatever the notice type. Customer: the
                // segment's email or mobile. Each branch also sets the culture used to pick a
                // template.
                if (sendTo == Convert.ToInt32(NotifSendTo.Technician))
                {
                    culture = GetCulture(assignToEmployee.EmpCulture);
                    if (notifType == "email")
                    {
                        ToAddress = assignToEmployee.EmployeeEmail;
                    }
                    else if (notifType == "sms")
                    {
                        // Each number gets the setup's country code and a trailing comma; the last
                        // comma is trimmed when sending. For example, CountryCode "+1" with
                        // mobiles "555" and "777" gives "+1555,+1777,".
                        if ((assignToEmployee.EmpMobile1 != string.Empty) || (assignToEmployee.EmpMobile2 != string.Empty))
                        {
                            if (assignToEmployee.EmpMobile1 != null && assignToEmployee.EmpMobile1 != string.Empty)
                                toSMSAddress = notifSetup[0].CountryCode + assignToEmployee.EmpMobile1 + ",";
                            if (assignToEmployee.EmpMobile2 != null && assignToEmployee.EmpMobile2 != string.Empty)
                                toSMSAddress = toSMSAddress + notifSetup[0].CountryCode + assignToEmployee.EmpMobile2 + ",";
                        }
                    }
                }
                else if (sendTo == Convert.ToInt32(NotifSendTo.Foreman))
                {
                    // Because only ToAddress is set, an SMS notice for the foreman leaves
                    // toSMSAddress empty.
                    culture = GetCulture(assignToEmployee.ForemanCulture);
                    ToAddress = assignToEmployee.ForemanEmailId;
                }
                else if (sendTo == Convert.ToInt32(NotifSendTo.Customer))
                {
                    culture = GetCulture(segmentDetails.CustCulture);
                    if (notifType == "email")
                    {
                        ToAddress = segmentDetails.CustEmailId;
                    }
                    else if (notifType == "sms")
                    {
                        // A single customer number with the country code and no trailing comma,
                        // for example "+1" and "555" give "+1555".
                        toSMSAddress = notifSetup[0].CountryCode + segmentDetails.CustMobile;
                    }
                }
                #endregion
                #region Email CC address based on assignment
                // The CC comes from the first setup row for the action, not from the matched row.
                if (assignmentLog.Action.ToLower() == "alloc")
                {
                    // For an "Alloc" action, RunUtility calls this method only when this list has
                    // rows, because notifSetup is this same list there, so index 0 exists.
                    CcAddress = (notifAllocSetup[0].EmailGenCc)??string.Empty;
                    // Setup rows must match the assignment's company and service center exactly,
                    // including case.
                    List<eServicePlusNotifSetup> notifSetUp = notifAllocSetup.Where(m => m.Company == assignmentLog.Company && m.ServiceCenter == assignmentLog.ServiceCenter).ToList();
                    // Falls back to default, non-deleted setup rows when none match the company
                    // and service center. If none exist, indexing [0] throws.
                    if (notifSetUp == null || notifSetUp.Count == 0)
                    {
                        notifSetUp = notifAllocSetup.Where(n => n.IsDefault && !n.IsDelete).ToList();
                    }
                    // notifAdvSetUp is a field. It is replaced on every call and read by the
                    // send-to gate below.
                    notifAdvSetUp = eserviceplus.GetNotifSetupAdv(notifSetUp[0].NotifSetupId, tenantCode);
                }
                else if (assignmentLog.Action.ToLower() == "dealloc")
                {
                    // The same lookup as the Alloc branch, against the deallocation setup rows.
                    CcAddress = notifDeAllocSetup[0].EmailGenCc??string.Empty;
                    List<eServicePlusNotifSetup> notifSetUp = notifDeAllocSetup.Where(m => m.Company == assignmentLog.Company && m.ServiceCenter == assignmentLog.ServiceCenter).ToList();
                    if (notifSetUp == null || notifSetUp.Count == 0)
                    {
                        notifSetUp = notifDeAllocSetup.Where(n => n.IsDefault && !n.IsDelete).ToList();
                    }
                    notifAdvSetUp = eserviceplus.GetNotifSetupAdv(notifSetUp[0].NotifSetupId, tenantCode);
                }
                else if (assignmentLog.Action.ToLower() == "realloc")
                {
                    CcAddress = notifReAllocSetup[0].EmailGenCc??string.Empty;
                    List<eServicePlusNotifSetup> notifSetUp = notifReAllocSetup.Where(m => m.Company == assignmentLog.Company && m.ServiceCenter == assignmentLog.ServiceCenter).ToList();
                    if (notifSetUp == null || notifSetUp.Count == 0)
                    {
                        notifSetUp = notifReAllocSetup.Where(n => n.IsDefault && !n.IsDelete).ToList();
                    }
                    notifAdvSetUp = eserviceplus.GetNotifSetupAdv(notifSetUp[0].NotifSetupId, tenantCode);                       
                }
                #endregion

                // A notice goes out only if the advanced setup has a row for this recipient type
                // with a non-empty Email value. This gate applies to SMS as well.
                List<eServicePlusNotifAdvSetup> sendToDetails = notifAdvSetUp.Where(t => t.SendToId == sendTo).ToList();

                if (sendToDetails != null && sendToDetails.Count() > 0 && !string.IsNullOrEmpty(sendToDetails[0].Email))
                {
                    if (notifType == "email")
                    {
                        // Template search: exact company, center, recipient, culture and type
                        // first, then the default "all"/"all" template. Without a match nothing is
                        // sent.
                        List<eServicePlusNotifTemplateSetup> notifTemplateMail = notifTemplateSetup.Where(m => m.Company == assignmentLog.Company
                                                                                                            && m.ServiceCenter == assignmentLog.ServiceCenter
                                                                                                            && m.SendToId == sendTo
                                                                                                            && m.Culture == culture
                                                                                                            && m.Type.ToLower() == notifType
                                                                                                            && m.IsSummarized == false
                                                                                                            ).ToList();
                        // Culture must match exactly. A recipient whose language maps to fr-CA
                        // gets no notice unless an fr-CA template exists.
                        if (notifTemplateMail == null || notifTemplateMail.Count() == 0)
                        {
                            // Company and ServiceCenter are compared with "all" after ToLower, so
                            // "ALL" and "All" also match the default template.
                            notifTemplateMail = notifTemplateSetup.Where(n => n.Company.ToLower() == "all"
                                                                            && n.ServiceCenter.ToLower() == "all"
                                                                            && n.IsDefault == true
                                                                            && n.SendToId == sendTo 
                                                                            && n.Culture == culture 
                                                                            && n.Type.ToLower() == notifType
                                                                            && n.IsSummarized == false
                                                                            ).ToList();
                        }
                        // When several templates match, only the first one is used.
                        if (notifTemplateMail != null && notifTemplateMail.Count() > 0)
                        {
                            // The body keeps its HTML markup, because the mail is sent with
                            // IsBodyHtml true.
                            string mailContent = FillMailContent(notifTemplateMail[0].Body, segmentDetails, assignToEmployee.EmployeeName, assignToEmployee.ForemanCode, assignToEmployee.ForemanName, assignmentLog, timeZone,workOrderForeman);

                            // The subject has line breaks turned into spaces before filling,
                            // because a mail subject cannot contain them.
                            mailContent = mailContent.Trim();

                            // For example, the subject "Job <%WorkOrder%>\r\nassigned" becomes
                            // "Job <%WorkOrder%>  assigned" (two spaces), and then "Job 1000-2
                            // assigned" once filled.
                            string mailSubject = FillMailContent(notifTemplateMail[0].Subject.Trim().Replace('\r', ' ').Replace('\n', ' '), segmentDetails, assignToEmployee.EmployeeName, assignToEmployee.ForemanCode, assignToEmployee.ForemanName, assignmentLog, timeZone,workOrderForeman);

                            // When the message is queued, "mail" and "servicemail" are stored as
                            // its notification type and vendor, with priority "1" and the setup's
                            // general CC.
                            SendNotifications(tenantCode,"mail", "servicemail", mailContent, mailSubject, ToAddress,
                              CcAddress, "notifications@mailer.example", true, "1");
                        }
                    }
                    else if(notifType == "sms")
                    {
                        List<eServicePlusNotifTemplateSetup> notifTemplateSMS = notifTemplateSetup.Where(m => m.Company == assignmentLog.Company
                                                                                                            && m.ServiceCenter == assignmentLog.ServiceCenter
                                                                                                            && m.SendToId == sendTo
                                                                                                            && m.Culture == culture
                                                                                                            && m.Type.ToLower() == notifType
                                                                                                            && m.IsSummarized == false
                                                                                                            ).ToList();
                        if (notifTemplateSMS == null || notifTemplateSMS.Count() == 0)
                        {
                            notifTemplateSMS = notifTemplateSetup.Where(n => n.Company.ToLower() == "all"
                                                                            && n.ServiceCenter.ToLower() == "all"
                                                                            && n.IsDefault == true
                                                                            && n.SendToId == sendTo 
                                                                            && n.Culture == culture 
                                                                            && n.Type.ToLower() == notifType
                                                                            && n.IsSummarized == false
                                                                            ).ToList();
                        }
                        if (notifTemplateSMS != null && notifTemplateSMS.Count() > 0)
                        {
                            // Only the body is filled for SMS. The template's Subject is passed on
                            // unfilled below.
                            string smsContent = FillSMSContent(notifTemplateSMS[0].Body, segmentDetails, assignToEmployee.EmployeeName);

                            // SMS bodies are plain text. Tags are removed and line breaks and
                            // &nbsp; become spaces, so "<p>Hi</p>\nA&nbsp;B" becomes "Hi A B".
                            smsContent = Regex.Replace(smsContent, "<.*?>", string.Empty);
                            // "\r\n" is listed first in the pattern, so a Windows line break gives
                            // one split, not two, and becomes a single space.
                            smsContent = string.Join(" ", Regex.Split(smsContent, @"(?:\r\n|\n|\r|&nbsp;)"));
                            smsContent = smsContent.Trim();

                            // The trailing comma from the number list is trimmed here.
                            SendNotifications(tenantCode,"sms", "twilio", smsContent, notifTemplateSMS[0].Subject, toSMSAddress.TrimEnd(','),
                            CcAddress, "notifications@mailer.example", true, "1");
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region "Process summrize Notification utility"
        /// <summary>
        /// Builds one summary per recipient, recipient type and action for summarized notices, then
        /// sends them all together. sumarrizeNotif is a field that the Fill*Sum methods also write
        /// to, so it must be created before they are called.
        /// </summary>
        public void ProccessSumNotifUtility(List<eServicePlusAssignmentLog> assingnLogs)
        {
            try
            {
                // One ERP client serves every log in this summary pass.
                ERPMaster erpmaster = new ERPMaster(tenantCode, suffix, erptimeout);
                Dictionary<string, string> dctWOForeman = new Dictionary<string, string>();

                if (assingnLogs != null)
                {
                    string mailContent = string.Empty;
                    string mailSubject = string.Empty;

                    // sumNotifs holds the summaries to send, and also acts as a cache of employee
                    // and segment details for later logs.
                    List<eServicePlusSumMailSMS> sumNotifs = new List<eServicePlusSumMailSMS>();

                    EmployeeDetails assignToEmployee = new EmployeeDetails();
                    ServiceOrderSegmentDetails segmentDetails = new ServiceOrderSegmentDetails();
                    List<EmployeeDetails> empDetailsList = new List<EmployeeDetails>();
                    string empCulture = string.Empty;
                    string forCulture = string.Empty;
                    string custCulture = string.Empty;
                    string culture = "en-US";
                    string ToAddress = string.Empty;
                    string CcAddress = string.Empty;
                    string empMobile = string.Empty;
                    string fromAddress = string.Empty;
                    string toSMSAddress = string.Empty;
                    string workOrderForeman = string.Empty;

                    if (assingnLogs != null)
                    {
                        // Logs come in the order RunUtility collected them, newest assignment log
                        // first.
                        foreach (eServicePlusAssignmentLog assignmentLog in assingnLogs)
                        {
                            // A new summary object is created per log. The Fill*Sum calls below
                            // attach SOSDetails to this instance.
                            sumarrizeNotif = new eServicePlusSumMailSMS();
                            // Unlike the case-sensitive match in RunUtility, these branches
                            // compare the action in lower case, so "ALLOC" also picks the
                            // allocation setup here.
                            if (assignmentLog.Action.ToLower() == "alloc")
                            {
                                // Requires the allocation setup list to have at least one row,
                                // because the general CC is read from index 0.
                                CcAddress = (notifAllocSetup[0].EmailGenCc) ?? string.Empty;
                                List<eServicePlusNotifSetup> notifSetUp = notifAllocSetup.Where(m => m.Company == assignmentLog.Company && m.ServiceCenter == assignmentLog.ServiceCenter).ToList();
                                if (notifSetUp == null || notifSetUp.Count == 0)
                                {
                                    notifSetUp = notifAllocSetup.Where(n => n.IsDefault && !n.IsDelete).ToList();
                                }
                                notifAdvSetUp = eserviceplus.GetNotifSetupAdv(notifSetUp[0].NotifSetupId, tenantCode);
                            }
                            else if (assignmentLog.Action.ToLower() == "dealloc")
                            {
                                CcAddress = notifDeAllocSetup[0].EmailGenCc ?? string.Empty;
                                List<eServicePlusNotifSetup> notifSetUp = notifDeAllocSetup.Where(m => m.Company == assignmentLog.Company && m.ServiceCenter == assignmentLog.ServiceCenter).ToList();
                                if (notifSetUp == null || notifSetUp.Count == 0)
                                {
                                    notifSetUp = notifDeAllocSetup.Where(n => n.IsDefault && !n.IsDelete).ToList();
                                }
                                notifAdvSetUp = eserviceplus.GetNotifSetupAdv(notifSetUp[0].NotifSetupId, tenantCode);
                            }
                            else if (assignmentLog.Action.ToLower() == "realloc")
                            {
                                CcAddress = notifReAllocSetup[0].EmailGenCc ?? string.Empty;
                                List<eServicePlusNotifSetup> notifSetUp = notifReAllocSetup.Where(m => m.Company == assignmentLog.Company && m.ServiceCenter == assignmentLog.ServiceCenter).ToList();
                                if (notifSetUp == null || notifSetUp.Count == 0)
                                {
                                    notifSetUp = notifReAllocSetup.Where(n => n.IsDefault && !n.IsDelete).ToList();
                                }
                                notifAdvSetUp = eserviceplus.GetNotifSetupAdv(notifSetUp[0].NotifSetupId, tenantCode);
                            }

                            // Send-to and type come from the first pending entry for this log.
                            // With no entry, FirstOrDefault returns null and the property read
                            // throws.
                            int sendTo = pendingNotif.Where(x => x.AssignmentLogId == assignmentLog.AssignmentLogId).ToList().FirstOrDefault().SendTo;
                            // The same filter runs twice and reads the same first entry, so
                            // send-to and type always come from one notice.
                            string notifType = pendingNotif.Where(x => x.AssignmentLogId == assignmentLog.AssignmentLogId).ToList().FirstOrDefault().NotifType;

                            // Employee and segment details already fetched for an earlier summary
                            // are reused instead of calling the ERP again.
                            if (sumNotifs.Count() > 0)
                            {
                                // The cache covers only summaries already built. A log whose
                                // employee has no summary yet triggers a new ERP call.
                                if (sumNotifs.Any(x => x.EmpCode == assignmentLog.EmployeeCode))
                                {
                                    // Takes the employee list stored on the first summary for that
                                    // employee code.
                                    empDetailsList = sumNotifs.Where(x => x.EmpCode == assignmentLog.EmployeeCode).ToList().FirstOrDefault().EmployeeDetailsList;
                                }
                                else
                                {
                                    empDetailsList = erpmaster.GetEmpDetails(assignmentLog.Company, tenantCode, assignmentLog.EmployeeCode);
                                }

                                // Segments are keyed as "order-segment" plus company, the same
                                // format as ServiceOrderNo below. For example, order 1000 segment
                                // 2 gives "1000-2".
                                if (sumNotifs.Any(x => x.ServiceOrderNo == assignmentLog.ServiceOrder + "-" + assignmentLog.SegmentNo.ToString() && x.Company == assignmentLog.Company))
                                {

                                    // Reads the segment list stored on the summary with the same
                                    // order-segment key and company, and uses its first entry.
                                    List<ServiceOrderSegmentDetails> sosDetails = sumNotifs.Where(x => x.ServiceOrderNo == assignmentLog.ServiceOrder + "-" + assignmentLog.SegmentNo.ToString() && x.Company == assignmentLog.Company).ToList().FirstOrDefault().SOSDetails;
                                    segmentDetails = sosDetails.FirstOrDefault();
                                }
                                else
                                {
                                    segmentDetails = erpmaster.GetServiceOrderSegmentDetails(tenantCode, assignmentLog.ServiceOrder, assignmentLog.SegmentNo,assignmentLog.Company);
                                }
                            }
                            else
                            {
                                empDetailsList = erpmaster.GetEmpDetails(assignmentLog.Company, tenantCode, assignmentLog.EmployeeCode);
                                segmentDetails = erpmaster.GetServiceOrderSegmentDetails(tenantCode, assignmentLog.ServiceOrder, assignmentLog.SegmentNo,assignmentLog.Company);
                            }

                            // Throws when the ERP returns no employee rows, which ends the summary
                            // pass and reaches RunUtility's tenant catch.
                            assignToEmployee = empDetailsList[0];
                            empCulture = GetCulture(assignToEmployee.EmpCulture);
                            forCulture = GetCulture(assignToEmployee.ForemanCulture);
                            custCulture = GetCulture(segmentDetails.CustCulture);
                            // Reset for each log, so a culture from the previous log does not
                            // carry over when sendTo matches no branch below.
                            culture = "en-US";
                            ToAddress = string.Empty;
                            // Overwrites the action-specific CC above with the CC from the current
                            // notifSetup list.
                            CcAddress = notifSetup[0].EmailGenCc??string.Empty;
                            empMobile = string.Empty;
                            fromAddress = string.Empty;
                            toSMSAddress = string.Empty;

                            #region Email & SMS address based on sendTo functional point
                            // The same address rules as ProccessNotifUtility: technician email or
                            // mobiles, foreman email, customer email or mobile.
                            if (sendTo == Convert.ToInt32(NotifSendTo.Technician))
                            {
                                culture = GetCulture(assignToEmployee.EmpCulture);
                                if (notifType == "email")
                                {
                                    ToAddress = assignToEmployee.EmployeeEmail;
                                }
                                else if (notifType == "sms")
                                {
                                    if ((assignToEmployee.EmpMobile1 != string.Empty) || (assignToEmployee.EmpMobile2 != string.Empty))
                                    {
                                        if (assignToEmployee.EmpMobile1 != null && assignToEmployee.EmpMobile1 != string.Empty)
                                            toSMSAddress = notifSetup[0].CountryCode + assignToEmployee.EmpMobile1 + ",";
                                        if (assignToEmployee.EmpMobile2 != null && assignToEmployee.EmpMobile2 != string.Empty)
                                            toSMSAddress = toSMSAddress + notifSetup[0].CountryCode + assignToEmployee.EmpMobile2 + ",";
                                    }
                                }
                            }
                            else if (sendTo == Convert.ToInt32(NotifSendTo.Foreman))
                            {
                                culture = GetCulture(assignToEmployee.ForemanCulture);
                                ToAddress = assignToEmployee.ForemanEmailId;
                            }
                            else if (sendTo == Convert.ToInt32(NotifSendTo.Customer))
                            {
                                culture = GetCulture(segmentDetails.CustCulture);
                                if (notifType == "email")
                                {
                                    ToAddress = segmentDetails.CustEmailId;
                                }
                                else if (notifType == "sms")
                                {
                                    toSMSAddress = notifSetup[0].CountryCode + segmentDetails.CustMobile;
                                }
                            }
                            #endregion

                            // notifAdvSetUp here is the list that the action branch above loaded
                            // for this log.
                            List<eServicePlusNotifAdvSetup> sendToDetails = notifAdvSetUp.Where(t => t.SendToId == sendTo).ToList();

                            // Templates must have IsSummarized equal to the recipient's EmailIsSum
                            // or SmsisSum flag, so a non-summary template can be chosen here.
                            if (sendToDetails != null && sendToDetails.Count() > 0 && !string.IsNullOrEmpty(sendToDetails[0].Email))
                            {
                                if (notifType == "email")
                                {
                                    List<eServicePlusNotifTemplateSetup> notifTemplateMail = notifTemplateSetup.Where(m => m.Company == assignmentLog.Company
                                                                                                                        && m.ServiceCenter == assignmentLog.ServiceCenter
                                                                                                                        && m.SendToId == sendTo
                                                                                                                        && m.Culture == culture
                                                                                                                        && m.Type.ToLower() == notifType
                                                                                                                        && m.IsSummarized == sendToDetails[0].EmailIsSum
                                                                                                                        ).ToList();
                                    if (notifTemplateMail == null || notifTemplateMail.Count() == 0)
                                    {
                                        notifTemplateMail = notifTemplateSetup.Where(n => n.Company.ToLower() == "all"
                                                                                        && n.ServiceCenter.ToLower() == "all"
                                                                                        && n.IsDefault == true
                                                                                        && n.SendToId == sendTo
                                                                                        && n.Culture == culture
                                                                                        && n.Type.ToLower() == notifType
                                                                                        && n.IsSummarized == sendToDetails[0].EmailIsSum
                                                                                        ).ToList();
                                    }
                                    if (notifTemplateMail != null && notifTemplateMail.Count() > 0)
                                    {
                                        // Only one summary is built per address, recipient type
                                        // and action, because FillSumMailContent already lists all
                                        // of the employee's matching assignments.
                                        if (sumNotifs.Where(x => x.ToMailAddress == ToAddress && x.SendToId == sendTo && x.ActionInMail == assignmentLog.Action).Count() == 0 && ToAddress != string.Empty)
                                        {
                                            // The whole log list is passed, so the filler can
                                            // gather every log of this employee and action into
                                            // one table, not just the current log.
                                            mailContent = FillSumMailContent(notifTemplateMail[0].Body, assignToEmployee.EmployeeName, assignToEmployee.ForemanCode, assignToEmployee.ForemanName, assingnLogs, timeZone, assignmentLog.Action,assignmentLog.EmployeeCode);
                                            mailContent = mailContent.Trim();

                                            // Segment details are fetched again so the subject is
                                            // filled from fresh ERP data. The work-order foreman
                                            // is passed empty.
                                            segmentDetails = erpmaster.GetServiceOrderSegmentDetails(tenantCode, assignmentLog.ServiceOrder, assignmentLog.SegmentNo, assignmentLog.Company);

                                            // Subject placeholders are filled from the current log
                                            // only. workOrderForeman is passed empty, so
                                            // <%OrderForeman%> becomes an empty string in the
                                            // subject.
                                            mailSubject = FillMailContent(notifTemplateMail[0].Subject.Trim().Replace('\r', ' ').Replace('\n', ' '), segmentDetails, assignToEmployee.EmployeeName, assignToEmployee.ForemanCode, assignToEmployee.ForemanName, assignmentLog, timeZone,string.Empty);

                                            sumarrizeNotif.MailSubject = mailSubject;
                                            sumarrizeNotif.MailBody = mailContent;
                                            sumarrizeNotif.ToMailAddress = ToAddress;
                                            sumarrizeNotif.ActionInMail = assignmentLog.Action;
                                            sumarrizeNotif.EmpCode = assignmentLog.EmployeeCode;
                                            sumarrizeNotif.EmployeeDetailsList = empDetailsList;
                                            // This order-segment key and the employee code stored
                                            // above are what later logs use to find cached
                                            // details.
                                            sumarrizeNotif.ServiceOrderNo = assignmentLog.ServiceOrder + "-" + assignmentLog.SegmentNo.ToString();
                                            sumarrizeNotif.SendToId = sendTo;
                                            // Stored as @Vendor when the summary is queued.
                                            sumarrizeNotif.Vendor = "servicemail";
                                            sumarrizeNotif.Notiftype = "email";

                                            sumNotifs.Add(sumarrizeNotif);
                                        }

                                    }
                                }
                                else if (notifType == "sms")
                                {
                                    List<eServicePlusNotifTemplateSetup> notifTemplateSMS = notifTemplateSetup.Where(m => m.Company == assignmentLog.Company
                                                                                                            && m.ServiceCenter == assignmentLog.ServiceCenter
                                                                                                            && m.SendToId == sendTo
                                                                                                            && m.Culture == culture
                                                                                                            && m.Type.ToLower() == notifType
                                                                                                            && m.IsSummarized == sendToDetails[0].SmsisSum
                                                                                                            ).ToList();
                                    if (notifTemplateSMS == null || notifTemplateSMS.Count() == 0)
                                    {
                                        notifTemplateSMS = notifTemplateSetup.Where(n => n.Company.ToLower() == "all"
                                                                                        && n.ServiceCenter.ToLower() == "all"
                                                                                        && n.IsDefault == true
                                                                                        && n.SendToId == sendTo
                                                                                        && n.Culture == culture
                                                                                        && n.Type.ToLower() == notifType
                                                                                        && n.IsSummarized == sendToDetails[0].SmsisSum
                                                                                        ).ToList();
                                    }
                                    if (notifTemplateSMS != null && notifTemplateSMS.Count() > 0)
                                    {
                                        // The duplicate check and the non-empty condition use
                                        // the SMS numbers, without the list's trailing comma.
                                        if (sumNotifs.Where(x => x.ToSMSAddress == toSMSAddress.TrimEnd(',') && x.SendToId == sendTo && x.ActionInSMS == assignmentLog.Action).Count() == 0 && toSMSAddress != string.Empty)
                                        {
                                            string smsContent = FillSumSMSContent(notifTemplateSMS[0].Body, assignToEmployee.EmployeeName, assignToEmployee.EmployeeCode, assignmentLog.Action, assingnLogs);

                                            smsContent = Regex.Replace(smsContent, "<.*?>", string.Empty);
                                            smsContent = string.Join(" ", Regex.Split(smsContent, @"(?:\r\n|\n|\r|&nbsp;)"));
                                            smsContent = smsContent.Trim();

                                            // Clearing ToMailAddress makes
                                            // SendNotificationsWithAttachments take its SMS branch
                                            // for this summary in the direct path.
                                            sumarrizeNotif.ToMailAddress = string.Empty;
                                            // Uses mailSubject from the most recent email summary
                                            // in this call. It is empty if no email summary came
                                            // before.
                                            sumarrizeNotif.SMSSubject = mailSubject;
                                            sumarrizeNotif.SMSBody = smsContent;
                                            // Stored without the trailing comma, the same form the
                                            // duplicate check above compares against.
                                            sumarrizeNotif.ToSMSAddress = toSMSAddress.TrimEnd(',');
                                            sumarrizeNotif.ActionInSMS = assignmentLog.Action;
                                            sumarrizeNotif.EmpCode = assignmentLog.EmployeeCode;
                                            sumarrizeNotif.EmployeeDetailsList = empDetailsList;
                                            sumarrizeNotif.ServiceOrderNo = assignmentLog.ServiceOrder + "-" + assignmentLog.SegmentNo.ToString();
                                            sumarrizeNotif.SendToId = sendTo;
                                            sumarrizeNotif.Vendor = "twilio";
                                            sumarrizeNotif.Notiftype = "sms";

                                            sumNotifs.Add(sumarrizeNotif);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Nothing is sent when no summary passed the checks.
                    if (sumNotifs.Count() > 0)
                    {
                        // All of the tenant's summaries are sent in one call after every log is
                        // handled. A failure on one summary stops the ones after it.
                        SendNotificationsWithAttachments(sumNotifs);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        #region "content filling"
        /// <summary>
        /// Replaces &lt;%Name%&gt; placeholders, and their HTML-escaped &amp;lt;%Name%&amp;gt;
        /// forms from rich-text templates, with order and assignment values. Empty ERP fields
        /// become "n/a". With a null segment, only FirstName is filled.
        /// </summary>
        public string FillMailContent(string mailStructure, ServiceOrderSegmentDetails segmentDetails,
string receiverName, string techForemanCode, string techForemanName, eServicePlusAssignmentLog empAssignment, string empTimezone,string workOrderForeman)
        {
            try
            {
                ERPMaster erpmaster = new ERPMaster(tenantCode, suffix, erptimeout);

                // Only the raw form is replaced when both forms are present, because of else-if.
                // The other tags below handle each form separately.
                if (mailStructure.Contains("<%FirstName%>"))
                    mailStructure = mailStructure.Replace("<%FirstName%>", receiverName.Trim());
                else if (mailStructure.Contains("&lt;%FirstName%&gt;"))
                    mailStructure = mailStructure.Replace("&lt;%FirstName%&gt;", receiverName.Trim());


                // With a null segment, every placeholder other than FirstName stays in the text as
                // typed.
                if (segmentDetails != null)
                {
                    // Starts at zero, so without an assignment the duration text is "0.0".
                    double employeeDuration = 0.00;
                    string duration = "";
                    /*----------ERP details------ */
                    string custName = segmentDetails.CustName != string.Empty ? segmentDetails.CustName : "n/a";
                    string custContact = segmentDetails.CustContactName != string.Empty ? segmentDetails.CustContactName : "n/a";
                    string manufCode = segmentDetails.ManufCode.ToString().Trim() != string.Empty ? segmentDetails.ManufCode.ToString().Trim() : "n/a";
                    string modelNo = segmentDetails.ModelNo.ToString().Trim() != string.Empty ? segmentDetails.ModelNo.ToString().Trim() : "n/a";
                    string serialNo = segmentDetails.SerialNo.ToString().Trim() != string.Empty ? segmentDetails.SerialNo.ToString().Trim() : "n/a";
                    string unitNo = segmentDetails.UnitNo.ToString().Trim() != string.Empty ? segmentDetails.UnitNo.ToString().Trim() : "n/a";
                    string serviceRepCode = segmentDetails.ServRepCode.ToString().Trim() != string.Empty ? segmentDetails.ServRepCode.ToString().Trim() : "n/a";
                    string serviceRepName = segmentDetails.ServRepName.ToString().Trim() != string.Empty ? segmentDetails.ServRepName.ToString().Trim() : "n/a";
                    string jobCode = segmentDetails.JobCode.ToString().Trim() != string.Empty ? segmentDetails.JobCode.ToString().Trim() : "n/a";
                    string jobDescription = segmentDetails.JobDesc.ToString().Trim() != string.Empty ? segmentDetails.JobDesc.ToString().Trim() : "n/a";
                    string startDate = segmentDetails.StartTime != string.Empty ? segmentDetails.StartTime : "n/a";
                    string endDate = segmentDetails.EndTime != string.Empty ? segmentDetails.EndTime : "n/a";
                    string complaint = segmentDetails.Complaint != string.Empty ? segmentDetails.Complaint : "n/a";
                    string createdDate = segmentDetails.SOSCreatedDate != string.Empty ? segmentDetails.SOSCreatedDate : "n/a";
                    // For example, foreman code "F1" and name "FM" give "FM(F1)". An empty code
                    // gives "n/a" even if a name is present.
                    string techForemanDetails = (techForemanCode != string.Empty) ? techForemanName + "(" + techForemanCode + ")" : "n/a";
                    // A trailing comma is dropped and inner text is kept, for example "A, B,"
                    // gives "A, B".
                    string addr = segmentDetails.WOSegAddr.ToString().Trim() != "" ? segmentDetails.WOSegAddr.ToString().TrimEnd(',') : "n/a";

                    // Work order text is the order number, a dash and the trimmed segment number,
                    // for example 1000 and 2 give "1000-2".
                    if (mailStructure.Contains("<%WorkOrder%>"))
                        mailStructure = mailStructure.Replace("<%WorkOrder%>", segmentDetails.SONo + "-" + segmentDetails.SOSNo.ToString().Trim());

                    if (mailStructure.Contains("&lt;%WorkOrder%&gt;"))
                        mailStructure = mailStructure.Replace("&lt;%WorkOrder%&gt;", segmentDetails.SONo + "-" + segmentDetails.SOSNo.ToString().Trim());

                    if (mailStructure.Contains("<%Customer%>"))
                        mailStructure = mailStructure.Replace("<%Customer%>", custName.ToString().Trim());

                    if (mailStructure.Contains("&lt;%Customer%&gt;"))
                        mailStructure = mailStructure.Replace("&lt;%Customer%&gt;", custName.ToString().Trim());

                    if (mailStructure.Contains("<%CustomerContact%>"))
                        mailStructure = mailStructure.Replace("<%CustomerContact%>", custContact.ToString().Trim());

                    if (mailStructure.Contains("&lt;%CustomerContact%&gt;"))
                        mailStructure = mailStructure.Replace("&lt;%CustomerContact%&gt;", custContact.ToString().Trim());

                    if (mailStructure.Contains("<%Manufacturer%>"))
                        mailStructure = mailStructure.Replace("<%Manufacturer%>", manufCode.ToString().Trim());

                    if (mailStructure.Contains("&lt;%Manufacturer%&gt;"))
                        mailStructure = mailStructure.Replace("&lt;%Manufacturer%&gt;", manufCode.ToString().Trim());

                    if (mailStructure.Contains("<%Model%>"))
                        mailStructure = mailStructure.Replace("<%Model%>", modelNo.ToString().Trim());

                    if (mailStructure.Contains("&lt;%Model%&gt;"))
                        mailStructure = mailStructure.Replace("&lt;%Model%&gt;", modelNo.ToString().Trim());

                    if (mailStructure.Contains("<%SerialNumber%>"))
                        mailStructure = mailStructure.Replace("<%SerialNumber%>", serialNo.ToString().Trim());

                    if (mailStructure.Contains("&lt;%SerialNumber%&gt;"))
                        mailStructure = mailStructure.Replace("&lt;%SerialNumber%&gt;", serialNo.ToString().Trim());

                    if (mailStructure.Contains("<%UnitNumber%>"))
                        mailStructure = mailStructure.Replace("<%UnitNumber%>", unitNo.ToString().Trim());

                    if (mailStructure.Contains("&lt;%UnitNumber%&gt;"))
                        mailStructure = mailStructure.Replace("&lt;%UnitNumber%&gt;", unitNo.ToString().Trim());

                    if (mailStructure.Contains("<%WorksiteAddress%>"))
                        mailStructure = mailStructure.Replace("<%WorksiteAddress%>", addr.ToString().Trim());

                    if (mailStructure.Contains("&lt;%WorksiteAddress%&gt;"))
                        mailStructure = mailStructure.Replace("&lt;%WorksiteAddress%&gt;", addr.ToString().Trim());

                    // The ForemanCode and ForemanName tags are filled from the segment's service
                    // rep fields, not from the technician's foreman.
                    if (mailStructure.Contains("<%ForemanCode%>"))
                        mailStructure = mailStructure.Replace("<%ForemanCode%>", serviceRepCode.ToString().Trim());

                    if (mailStructure.Contains("&lt;%ForemanCode%&gt;"))
                        mailStructure = mailStructure.Replace("&lt;%ForemanCode%&gt;", serviceRepCode.ToString().Trim());

                    if (mailStructure.Contains("<%ForemanName%>"))
                        mailStructure = mailStructure.Replace("<%ForemanName%>", serviceRepName.ToString().Trim());

                    if (mailStructure.Contains("&lt;%ForemanName%&gt;"))
                        mailStructure = mailStructure.Replace("&lt;%ForemanName%&gt;", serviceRepName.ToString().Trim());


                    // serviceRepCode is already "n/a" when empty, so the first branch does not run
                    // for empty codes.
                    if (serviceRepCode == string.Empty || serviceRepCode == null)
                    {
                        if (mailStructure.Contains("<%ServiceRep%>"))
                            mailStructure = mailStructure.Replace("<%ServiceRep%>", "n/a");

                        if (mailStructure.Contains("&lt;%ServiceRep%&gt;"))
                            mailStructure = mailStructure.Replace("&lt;%ServiceRep%&gt;", "n/a");
                    }
                    else
                    {
                        if (mailStructure.Contains("<%ServiceRep%>"))
                            mailStructure = mailStructure.Replace("<%ServiceRep%>", serviceRepName.ToString().Trim() + " (" + serviceRepCode.ToString().Trim() + ")");

                        if (mailStructure.Contains("&lt;%ServiceRep%&gt;"))
                            mailStructure = mailStructure.Replace("&lt;%ServiceRep%&gt;", serviceRepName.ToString().Trim() + " (" + serviceRepCode.ToString().Trim() + ")");

                    }

                    // The order foreman is inserted as given, with no "n/a" fallback, so an empty
                    // value leaves a blank.
                    if (mailStructure.Contains("<%OrderForeman%>"))
                        mailStructure = mailStructure.Replace("<%OrderForeman%>", workOrderForeman);

                    if (mailStructure.Contains("&lt;%OrderForeman%&gt;"))
                        mailStructure = mailStructure.Replace("&lt;%OrderForeman%&gt;", workOrderForeman);

                    // Uses the technician's foreman passed in by the caller, in the form built
                    // above.
                    if (mailStructure.Contains("<%TechnicianForeman%>"))
                        mailStructure = mailStructure.Replace("<%TechnicianForeman%>", techForemanDetails);

                    if (mailStructure.Contains("&lt;%TechnicianForeman%&gt;"))
                        mailStructure = mailStructure.Replace("&lt;%TechnicianForeman%&gt;", techForemanDetails);

                    if (mailStructure.Contains("<%JobCode%>"))
                        mailStructure = mailStructure.Replace("<%JobCode%>", jobCode.ToString().Trim());

                    if (mailStructure.Contains("&lt;%JobCode%&gt;"))
                        mailStructure = mailStructure.Replace("&lt;%JobCode%&gt;", jobCode.ToString().Trim());

                    // Shows the description with the code in brackets, for example "Repair (J1)".
                    if (mailStructure.Contains("<%JobDescription%>"))
                        mailStructure = mailStructure.Replace("<%JobDescription%>", jobDescription.ToString().Trim() + " (" + jobCode.ToString().Trim() + ")");

                    if (mailStructure.Contains("&lt;%JobDescription%&gt;"))
                        mailStructure = mailStructure.Replace("&lt;%JobDescription%&gt;", jobDescription.ToString().Trim() + " (" + jobCode.ToString().Trim() + ")");

                    if (empAssignment != null)
                    {
                        // Assignment dates replace the ERP segment dates. They are read as UTC and
                        // shown in the tenant zone, for example "05-Mar-2021 2:30:00 PM".
                        startDate = GetLocalDateTime(empAssignment.AssignmentStartDate, empTimezone).ToString("dd-MMM-yyyy h:mm:ss tt").Trim() != "" ? GetLocalDateTime(empAssignment.AssignmentStartDate, empTimezone).ToString("dd-MMM-yyyy h:mm:ss tt") : "n/a";
                        endDate = GetLocalDateTime(empAssignment.AssignmentEndDate, empTimezone).ToString("dd-MMM-yyyy h:mm:ss tt").Trim() != "" ? GetLocalDateTime(empAssignment.AssignmentEndDate, empTimezone).ToString("dd-MMM-yyyy h:mm:ss tt").Trim() : "n/a";
                        // The span is taken from the stored values before any zone conversion, so
                        // it is the same in every zone.
                        TimeSpan diff = empAssignment.AssignmentEndDate - empAssignment.AssignmentStartDate;
                        employeeDuration += diff.TotalMinutes;
                    }
                    // Duration is whole hours, a dot, then minutes without padding. 150 minutes
                    // gives "2.30"; 65 minutes gives "1.5".
                    TimeSpan timeDuration = TimeSpan.FromMinutes(employeeDuration);
                    int hrs = (int)timeDuration.TotalHours;
                    // Minutes is what is left after the whole hours, 0 to 59 for a positive span.
                    int min = timeDuration.Minutes;
                    duration = Convert.ToString(hrs) + "." + Convert.ToString(min);
                    // Stored on the segment so the attachment's Duration column shows the same
                    // text.
                    segmentDetails.Duration = duration;

                    if (mailStructure.Contains("<%StartDate%>"))
                        mailStructure = mailStructure.Replace("<%StartDate%>", startDate.ToString().Trim());

                    if (mailStructure.Contains("&lt;%StartDate%&gt;"))
                        mailStructure = mailStructure.Replace("&lt;%StartDate%&gt;", startDate.ToString().Trim());

                    if (mailStructure.Contains("<%EndDate%>"))
                        mailStructure = mailStructure.Replace("<%EndDate%>", endDate.ToString().Trim());

                    if (mailStructure.Contains("&lt;%EndDate%&gt;"))
                        mailStructure = mailStructure.Replace("&lt;%EndDate%&gt;", endDate.ToString().Trim());

                    // " Hours" is added after the number, for example "2.30 Hours".
                    if (mailStructure.Contains("<%Duration%>"))
                        mailStructure = mailStructure.Replace("<%Duration%>", duration.ToString() + " Hours");

                    if (mailStructure.Contains("&lt;%Duration%&gt;"))
                        mailStructure = mailStructure.Replace("&lt;%Duration%&gt;", duration.ToString() + " Hours");

                    // CreatedDate is the ERP's text as given, or "n/a" when empty.
                    if (mailStructure.Contains("<%CreatedDate%>"))
                        mailStructure = mailStructure.Replace("<%CreatedDate%>", createdDate);

                    if (mailStructure.Contains("&lt;%CreatedDate%&gt;"))
                        mailStructure = mailStructure.Replace("&lt;%CreatedDate%&gt;", createdDate);
                }

                return mailStructure;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds the summary body: one table row per assignment of the given employee and action,
        /// inserted at &lt;%AllocationDetails%&gt;. Each row's segment is also added to
        /// sumarrizeNotif.SOSDetails for the Excel attachment.
        /// </summary>
        public string FillSumMailContent(string mailStructure, string receiverName, string techForemanCode, string techForemanName, List<eServicePlusAssignmentLog> empAssignment, string empTimezone, string action,string employeeCode)
        {
            // Holds the finished outer table. It is built only when a placeholder is found below.
            StringBuilder sbAllocation = new StringBuilder();

            try
            {
                StringBuilder sbAllocationTable = new StringBuilder();
                // One ERP client serves every row of this summary.
                ERPMaster erpmaster = new ERPMaster(tenantCode, suffix, erptimeout);

                if (mailStructure.Contains("<%FirstName%>"))
                    mailStructure = mailStructure.Replace("<%FirstName%>", receiverName.Trim());
                else if (mailStructure.Contains("&lt;%FirstName%&gt;"))
                    mailStructure = mailStructure.Replace("&lt;%FirstName%&gt;", receiverName.Trim());

                if (empAssignment != null && empAssignment.Count() > 0)
                {
                    // Replaced on each call, so the list holds only the segments of the summary
                    // being built now.
                    sumarrizeNotif.SOSDetails = new List<ServiceOrderSegmentDetails>();
                    // The action comparison ignores case, so "Alloc" and "alloc" logs are grouped
                    // together.
                    foreach (eServicePlusAssignmentLog assignmentDetails in empAssignment.Where(x => x.EmployeeCode == employeeCode && x.Action.ToLower() == action.ToLower()).ToList())
                    {
                        // Each row costs two ERP calls, one for the segment and one for the
                        // work-order foreman.
                        ServiceOrderSegmentDetails segmentDetails = erpmaster.GetServiceOrderSegmentDetails(tenantCode, assignmentDetails.ServiceOrder, assignmentDetails.SegmentNo, assignmentDetails.Company);
                        Dictionary<string, string> dctWOForeman = erpmaster.GetWorkOrderForeman(tenantCode, assignmentDetails.Company, assignmentDetails.ServiceOrder, assignmentDetails.SegmentNo);
                        string workOrderForeman = string.Empty;
                        if (dctWOForeman != null && dctWOForeman.Count > 0)
                        {
                            workOrderForeman = dctWOForeman["WOForeman"];
                        }
                        // A log whose segment comes back null adds no table row and no attachment
                        // line.
                        if (segmentDetails != null)
                        {
                            double employeeDuration = 0.00;
                            string duration = "";
                            /*----------ERP details------ */
                            string custName = segmentDetails.CustName != string.Empty ? segmentDetails.CustName : "n/a";
                            string custContact = segmentDetails.CustContactName != string.Empty ? segmentDetails.CustContactName : "n/a";
                            string manufCode = segmentDetails.ManufCode.ToString().Trim() != string.Empty ? segmentDetails.ManufCode.ToString().Trim() : "n/a";
                            string modelNo = segmentDetails.ModelNo.ToString().Trim() != string.Empty ? segmentDetails.ModelNo.ToString().Trim() : "n/a";
                            string serialNo = segmentDetails.SerialNo.ToString().Trim() != string.Empty ? segmentDetails.SerialNo.ToString().Trim() : "n/a";
                            string unitNo = segmentDetails.UnitNo.ToString().Trim() != string.Empty ? segmentDetails.UnitNo.ToString().Trim() : "n/a";
                            string serviceRepCode = segmentDetails.ServRepCode.ToString().Trim() != string.Empty ? segmentDetails.ServRepCode.ToString().Trim() : "n/a";
                            string serviceRepName = segmentDetails.ServRepName.ToString().Trim() != string.Empty ? segmentDetails.ServRepName.ToString().Trim() : "n/a";
                            string jobCode = segmentDetails.JobCode.ToString().Trim() != string.Empty ? segmentDetails.JobCode.ToString().Trim() : "n/a";
                            string jobDescription = segmentDetails.JobDesc.ToString().Trim() != string.Empty ? segmentDetails.JobDesc.ToString().Trim() : "n/a";
                            string startDate = segmentDetails.StartTime != string.Empty ? segmentDetails.StartTime : "n/a";
                            string endDate = segmentDetails.EndTime != string.Empty ? segmentDetails.EndTime : "n/a";
                            string complaint = segmentDetails.Complaint != string.Empty ? segmentDetails.Complaint : "n/a";
                            string createdDate = segmentDetails.SOSCreatedDate != string.Empty ? segmentDetails.SOSCreatedDate : "n/a";
                            string techForemanDetails = (techForemanCode != string.Empty) ? techForemanName + "(" + techForemanCode + ")" : "n/a";
                            string addr = segmentDetails.WOSegAddr.ToString().Trim() != "" ? segmentDetails.WOSegAddr.ToString().TrimEnd(',') : "n/a";

                            // A row template is appended and its placeholders are replaced over
                            // the whole builder. Earlier rows are already filled, so only the new
                            // row changes.
                            sbAllocationTable.Append("<tr><td align='Center'>&lt;%WorkOrder%&gt;</td><td align='Center'>&lt;%StartDate%&gt;</td><td align='Center'>&lt;%EndDate%&gt;</td><td align='Center'>&lt;%Technician%&gt;</td></tr>");

                            sbAllocationTable.Replace("&lt;%WorkOrder%&gt;", segmentDetails.SONo + "-" + segmentDetails.SOSNo.ToString().Trim());
                            // The Technician cell is the receiver name with the given employee
                            // code, for example "Name (E1)".
                            sbAllocationTable.Replace("&lt;%Technician%&gt;", receiverName.ToString().Trim() + " (" + employeeCode + ")");

                            if (empAssignment != null)
                            {
                                // Row dates always come from the assignment in the tenant zone,
                                // and they replace the ERP start and end read above.
                                startDate = GetLocalDateTime(assignmentDetails.AssignmentStartDate, empTimezone).ToString("dd-MMM-yyyy h:mm:ss tt").Trim() != "" ? GetLocalDateTime(assignmentDetails.AssignmentStartDate, empTimezone).ToString("dd-MMM-yyyy h:mm:ss tt") : "n/a";
                                endDate = GetLocalDateTime(assignmentDetails.AssignmentEndDate, empTimezone).ToString("dd-MMM-yyyy h:mm:ss tt").Trim() != "" ? GetLocalDateTime(assignmentDetails.AssignmentEndDate, empTimezone).ToString("dd-MMM-yyyy h:mm:ss tt").Trim() : "n/a";
                                TimeSpan diff = assignmentDetails.AssignmentEndDate - assignmentDetails.AssignmentStartDate;
                                employeeDuration += diff.TotalMinutes;
                            }
                            TimeSpan timeDuration = TimeSpan.FromMinutes(employeeDuration);
                            int hrs = (int)timeDuration.TotalHours;
                            int min = timeDuration.Minutes;
                            duration = Convert.ToString(hrs) + "." + Convert.ToString(min);
                            segmentDetails.Duration = duration;

                            sbAllocationTable.Replace("<%StartDate%>", startDate.ToString().Trim());
                            sbAllocationTable.Replace("&lt;%StartDate%&gt;", startDate.ToString().Trim());
                            // The formatted dates are written back to the segment, so the Excel
                            // StartDate and EndDate columns match the mail table.
                            segmentDetails.StartTime = startDate.ToString().Trim();

                            sbAllocationTable.Replace("<%EndDate%>", endDate.ToString().Trim());
                            sbAllocationTable.Replace("&lt;%EndDate%&gt;", endDate.ToString().Trim());
                            segmentDetails.EndTime = endDate.ToString().Trim();

                            sumarrizeNotif.SOSDetails.Add(segmentDetails);
                        }
                    }
                }
                if (mailStructure.Contains("<%AllocationDetails%>"))
                {
                    // The table is inserted only where the template has the placeholder. Otherwise
                    // the rows are built but not used.
                    sbAllocation.Append("<table  border='2' cellpadding='1' cellspacing='1' style='clear:both;margin-bottom:20px;font-family:arial,verdana,sans-serif;height:100px;width:500px'><tbody><tr><td align='left'><strong> Work Order </strong></td><td align='Center'><strong>Start Date</strong></td><td align='Center'><strong>End Date</strong></td><td align='Center'><strong>Technician</strong></td></tr>" + (sbAllocationTable)?.ToString() + "</tbody></table><br/>");
                    mailStructure = mailStructure.Replace("<%AllocationDetails%>", sbAllocation.ToString());
                }
                // The escaped placeholder is replaced together with its <p> wrapper, so the table
                // is not nested inside a paragraph.
                if (mailStructure.Contains("<p>&lt;%AllocationDetails%&gt;</p>"))
                {
                    sbAllocation.Append("<table  border='2' cellpadding='1' cellspacing='1' style='clear:both;margin-bottom:20px;font-family:arial,verdana,sans-serif;height:100px;width:500px'><tbody><tr><td align='left'><strong> Work Order </strong></td><td align='Center'><strong>Start Date</strong></td><td align='Center'><strong>End Date</strong></td><td align='Center'><strong>Technician</strong></td></tr>" + (sbAllocationTable)?.ToString() + "</tbody></table><br/>");
                    mailStructure = mailStructure.Replace("<p>&lt;%AllocationDetails%&gt;</p>", sbAllocation.ToString());
                }

                return mailStructure;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// SMS version of the filler. Customer and foreman values include their codes in brackets,
        /// for example "Acme(C01)". Dates come from the ERP segment, not the assignment.
        /// </summary>
        public string FillSMSContent(string mailStructure, ServiceOrderSegmentDetails segmentDetails, string receiverName)
        {
            try
            {
                // With a null segment the template is returned unchanged, because this filler has
                // no FirstName tag.
                if (segmentDetails != null)
                {
                    string custCode = segmentDetails.CustCode != string.Empty ? segmentDetails.CustCode : "n/a";
                    string custName = segmentDetails.CustName != string.Empty ? segmentDetails.CustName : "n/a";
                    string serialNo = segmentDetails.SerialNo.ToString().Trim() != string.Empty ? segmentDetails.SerialNo.ToString().Trim() : "n/a";
                    string unitNo = segmentDetails.UnitNo.ToString().Trim() != string.Empty ? segmentDetails.UnitNo.ToString().Trim() : "n/a";
                    string modelNo = segmentDetails.ModelNo.ToString().Trim() != string.Empty ? segmentDetails.ModelNo.ToString().Trim() : "n/a";
                    string serviceRepCode = segmentDetails.ServRepCode.ToString().Trim() != string.Empty ? segmentDetails.ServRepCode.ToString().Trim() : "n/a";
                    string serviceRepName = segmentDetails.ServRepName.ToString().Trim() != string.Empty ? segmentDetails.ServRepName.ToString().Trim() : "n/a";
                    // Start and end are the ERP segment's text, not converted to any zone.
                    string startDate = segmentDetails.StartTime != string.Empty ? segmentDetails.StartTime : "n/a";
                    string endDate = segmentDetails.EndTime != string.Empty ? segmentDetails.EndTime : "n/a";

                    if (mailStructure.Contains("<%WorkOrder%>"))
                        mailStructure = mailStructure.Replace("<%WorkOrder%>", segmentDetails.SONo + "-" + segmentDetails.SOSNo.ToString().Trim());

                    if (mailStructure.Contains("&lt;%WorkOrder%&gt;"))
                        mailStructure = mailStructure.Replace("&lt;%WorkOrder%&gt;", segmentDetails.SONo + "-" + segmentDetails.SOSNo.ToString().Trim());

                    if (mailStructure.Contains("<%SerialNumber%>"))
                        mailStructure = mailStructure.Replace("<%SerialNumber%>", serialNo.ToString().Trim());

                    if (mailStructure.Contains("&lt;%SerialNumber%&gt;"))
                        mailStructure = mailStructure.Replace("&lt;%SerialNumber%&gt;", serialNo.ToString().Trim());

                    if (mailStructure.Contains("<%UnitNumber%>"))
                        mailStructure = mailStructure.Replace("<%UnitNumber%>", unitNo.ToString().Trim());

                    if (mailStructure.Contains("&lt;%UnitNumber%&gt;"))
                        mailStructure = mailStructure.Replace("&lt;%UnitNumber%&gt;", unitNo.ToString().Trim());

                    // The SMS filler uses <%ModelNumber%>, while the email filler uses <%Model%>
                    // for the same value.
                    if (mailStructure.Contains("<%ModelNumber%>"))
                        mailStructure = mailStructure.Replace("<%ModelNumber%>", modelNo.ToString().Trim());

                    if (mailStructure.Contains("&lt;%ModelNumber%&gt;"))
                        mailStructure = mailStructure.Replace("&lt;%ModelNumber%&gt;", modelNo.ToString().Trim());

                    if (mailStructure.Contains("<%Customer%>"))
                        mailStructure = mailStructure.Replace("<%Customer%>", custName.ToString().Trim() + "(" + custCode + ")");

                    if (mailStructure.Contains("&lt;%Customer%&gt;"))
                        mailStructure = mailStructure.Replace("&lt;%Customer%&gt;", custName.ToString().Trim() + "(" + custCode + ")");

                    // <%Foreman%> takes the service rep, for example "Rep(R1)". With both fields
                    // empty it gives "n/a(n/a)".
                    if (mailStructure.Contains("<%Foreman%>"))
                        mailStructure = mailStructure.Replace("<%Foreman%>", serviceRepName.ToString().Trim() + "(" + serviceRepCode + ")");

                    if (mailStructure.Contains("&lt;%Foreman%&gt;"))
                        mailStructure = mailStructure.Replace("&lt;%Foreman%&gt;", serviceRepName.ToString().Trim() + "(" + serviceRepCode + ")");

                    if (mailStructure.Contains("<%StartDate%>"))
                        mailStructure = mailStructure.Replace("<%StartDate%>", startDate.ToString().Trim());

                    if (mailStructure.Contains("&lt;%StartDate%&gt;"))
                        mailStructure = mailStructure.Replace("&lt;%StartDate%&gt;", startDate.ToString().Trim());

                    if (mailStructure.Contains("<%EndDate%>"))
                        mailStructure = mailStructure.Replace("<%EndDate%>", endDate.ToString().Trim());

                    if (mailStructure.Contains("&lt;%EndDate%&gt;"))
                        mailStructure = mailStructure.Replace("&lt;%EndDate%&gt;", endDate.ToString().Trim());

                    // The technician name is inserted untrimmed, as passed in.
                    if (mailStructure.Contains("<%TechnicianName%>"))
                        mailStructure = mailStructure.Replace("<%TechnicianName%>", receiverName);

                    if (mailStructure.Contains("&lt;%TechnicianName%&gt;"))
                        mailStructure = mailStructure.Replace("&lt;%TechnicianName%&gt;", receiverName);
                }
                return mailStructure;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// SMS version of the summary filler. It also fills sumarrizeNotif.SOSDetails, and the
        /// dates come from the ERP segment.
        /// </summary>
        public string FillSumSMSContent(string mailStructure, string receiverName, string employeeCode, string action, List<eServicePlusAssignmentLog> empAssignment)
        {
            StringBuilder sbAllocation = new StringBuilder();
            try
            {
                StringBuilder sbAllocationTable = new StringBuilder();
                ERPMaster erpmaster = new ERPMaster(tenantCode, suffix, erptimeout);

                // The same filter as the email summary: this employee's logs whose action matches,
                // ignoring case.
                if (empAssignment != null && empAssignment.Count() > 0)
                {
                    // Replaced on each call, so the segment list on sumarrizeNotif belongs to the
                    // most recent filler call.
                    sumarrizeNotif.SOSDetails = new List<ServiceOrderSegmentDetails>();
                    foreach (eServicePlusAssignmentLog assignDetails in empAssignment.Where(x => x.EmployeeCode == employeeCode && x.Action.ToLower() == action.ToLower()).ToList())
                    {
                        ServiceOrderSegmentDetails segmentDetails = erpmaster.GetServiceOrderSegmentDetails(tenantCode, assignDetails.ServiceOrder, assignDetails.SegmentNo, assignDetails.Company);
                        if (segmentDetails != null)
                        {
                            string custCode = segmentDetails.CustCode != string.Empty ? segmentDetails.CustCode : "n/a";
                            string custName = segmentDetails.CustName != string.Empty ? segmentDetails.CustName : "n/a";
                            string serialNo = segmentDetails.SerialNo.ToString().Trim() != string.Empty ? segmentDetails.SerialNo.ToString().Trim() : "n/a";
                            string unitNo = segmentDetails.UnitNo.ToString().Trim() != string.Empty ? segmentDetails.UnitNo.ToString().Trim() : "n/a";
                            string modelNo = segmentDetails.ModelNo.ToString().Trim() != string.Empty ? segmentDetails.ModelNo.ToString().Trim() : "n/a";
                            string serviceRepCode = segmentDetails.ServRepCode.ToString().Trim() != string.Empty ? segmentDetails.ServRepCode.ToString().Trim() : "n/a";
                            string serviceRepName = segmentDetails.ServRepName.ToString().Trim() != string.Empty ? segmentDetails.ServRepName.ToString().Trim() : "n/a";
                            // Unlike the email summary, the dates stay as the ERP text and no
                            // Duration is computed for the segments.
                            string startDate = segmentDetails.StartTime != string.Empty ? segmentDetails.StartTime : "n/a";
                            string endDate = segmentDetails.EndTime != string.Empty ? segmentDetails.EndTime : "n/a";

                            sbAllocationTable.Append("<tr><td align='Center'>&lt;%WorkOrder%&gt;</td><td align='Center'>&lt;%StartDate%&gt;</td><td align='Center'>&lt;%EndDate%&gt;</td><td align='Center'>&lt;%Technician%&gt;</td></tr>");

                            sbAllocationTable.Replace("&lt;%WorkOrder%&gt;", segmentDetails.SONo + "-" + segmentDetails.SOSNo.ToString().Trim());
                            sbAllocationTable.Replace("&lt;%Technician%&gt;", receiverName.ToString().Trim() + " (" + employeeCode + ")");
                            sbAllocationTable.Replace("<%StartDate%>", startDate.ToString().Trim());
                            sbAllocationTable.Replace("&lt;%StartDate%&gt;", startDate.ToString().Trim());
                            segmentDetails.StartTime = startDate.ToString().Trim();
                            sbAllocationTable.Replace("<%EndDate%>", endDate.ToString().Trim());
                            sbAllocationTable.Replace("&lt;%EndDate%&gt;", endDate.ToString().Trim());
                            segmentDetails.EndTime = endDate.ToString().Trim();

                            sumarrizeNotif.SOSDetails.Add(segmentDetails);
                        }
                    }
                }
                if (mailStructure.Contains("<%AllocationDetails%>"))
                {
                    sbAllocation.Append("<table  border='2' cellpadding='1' cellspacing='1' style='clear:both;margin-bottom:20px;font-family:arial,verdana,sans-serif;height:100px;width:500px'><tbody><tr><td align='left'><strong> Work Order </strong></td><td align='Center'><strong>Start Date</strong></td><td align='Center'><strong>End Date</strong></td><td align='Center'><strong>Technician</strong></td></tr>" + (sbAllocationTable)?.ToString() + "</tbody></table><br/>");
                    mailStructure = mailStructure.Replace("<%AllocationDetails%>", sbAllocation.ToString());
                }
                if (mailStructure.Contains("<p>&lt;%AllocationDetails%&gt;</p>"))
                {
                    sbAllocation.Append("<table  border='2' cellpadding='1' cellspacing='1' style='clear:both;margin-bottom:20px;font-family:arial,verdana,sans-serif;height:100px;width:500px'><tbody><tr><td align='left'><strong> Work Order </strong></td><td align='Center'><strong>Start Date</strong></td><td align='Center'><strong>End Date</strong></td><td align='Center'><strong>Technician</strong></td></tr>" + (sbAllocationTable)?.ToString() + "</tbody></table><br/>");
                    mailStructure = mailStructure.Replace("<p>&lt;%AllocationDetails%&gt;</p>", sbAllocation.ToString());
                }

                return mailStructure;
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region "Send notifictions"

        /// <summary>
        /// With "UseEltaVexJob" = "true" the message is saved through a stored procedure for later
        /// delivery. Otherwise it is sent now over SMTP using the tenant's request settings.
        /// </summary>
        public void SendNotifications(string tenantCode, string notificationType, string vendor, string body, string subject, string toAddr,
            string ccAddr, string emailFrom, bool isHtml, string priority)
        {
            try
            {
                // A missing "UseEltaVexJob" key throws KeyNotFoundException here.
                if (request["UseEltaVexJob"].ToLower() == "true")
                {
                    // Tenant data picks the database where the message row is stored.
                    TenantHelper tHelper = new TenantHelper();
                    TenantData data = tHelper.GetTenantData(tenantCode);
                    DBHelper _dbHelper = new DBHelper(data, DBHelper.DatabaseType.eltaVexSQL);

                    List<DbParameter> parameters = new List<DbParameter>();
                    // Parameter names must match the stored procedure's, because each one is bound
                    // by name.
                    parameters.Add(_dbHelper.GetParameter("@NotificationType", notificationType));
                    parameters.Add(_dbHelper.GetParameter("@Vendor", vendor));
                    // CreatedDate is stored in UTC.
                    parameters.Add(_dbHelper.GetParameter("@CreatedDate", DateTime.UtcNow));
                    parameters.Add(_dbHelper.GetParameter("@Subject", subject));
                    parameters.Add(_dbHelper.GetParameter("@Body", body));
                    parameters.Add(_dbHelper.GetParameter("@notificationTO", toAddr));
                    parameters.Add(_dbHelper.GetParameter("@notificationCC", ccAddr));
                    parameters.Add(_dbHelper.GetParameter("@ApplicationName", "eserviceplus"));
                    parameters.Add(_dbHelper.GetParameter("@TenantCode", tenantCode));
                    parameters.Add(_dbHelper.GetParameter("@NotificationFrom", emailFrom));
                    // isHtml and priority are stored as given. The callers in this class pass true
                    // and "1".
                    parameters.Add(_dbHelper.GetParameter("@IsBodyHtml", isHtml));
                    parameters.Add(_dbHelper.GetParameter("@Priority", priority));

                    // This path only stores the message. No delivery happens in this method.
                    _dbHelper.ExecuteNonQuery(eltaVex.Common.Entities.DBProperty.SaveEmailInEltavex, parameters, CommandType.StoredProcedure);
                }
                else
                {
                    // The direct path uses the tenant's ERP input settings, not the job's SMTP
                    // settings, and ignores ccAddr and emailFrom.
                    SmtpClient smtp = new SmtpClient(request["SMTPServer"]);
                    // Any value other than the exact lower-case "true" turns SSL off, so "True"
                    // gives no SSL.
                    if (request["IsSSL"] == "true")
                    {
                        smtp.EnableSsl = true;
                    }
                    else
                    {
                        smtp.EnableSsl = false;
                    }
                    // A non-numeric SMTPPort throws FormatException before anything is sent.
                    smtp.Port = Convert.ToInt32(request["SMTPPort"]);
                    smtp.Credentials = new System.Net.NetworkCredential(request["SMTPAuthUser"], request["SMTPAuthPwd"]);

                    // toAddr must be a single address or a comma-separated list that MailMessage
                    // accepts. An empty value throws.
                    MailMessage objMailMsg = new MailMessage(request["AdminEmailId"], toAddr);

                    objMailMsg.Body = body;
                    objMailMsg.IsBodyHtml = isHtml;
                    objMailMsg.Subject = subject;
                    // Send blocks until the server accepts or rejects the message. An
                    // SmtpException goes back to the caller.
                    smtp.Send(objMailMsg);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Adds a column to the shared table attachmentTable for each placeholder found in the template
        /// attributes, then one row per segment. attachmentTable must be a new table before this is
        /// called.
        /// </summary>
        public void CreateTableFormat(List<eServicePlusNotifTemplateAttribute> tempAttrib, eServicePlusSumMailSMS mailSMSContent)
        {
            try
            {
                // The segments come from the summary, where FillSumMailContent placed them with
                // formatted dates and duration.
                List<ServiceOrderSegmentDetails> sosDetails = mailSMSContent.SOSDetails;
                
                DataColumnCollection cols = attachmentTable.Columns;

                // With no attributes the table has no columns, but a row is still added for each
                // segment.
                if (tempAttrib != null && tempAttrib.Count > 0)
                {
                    foreach (eServicePlusNotifTemplateAttribute attribute in tempAttrib)
                    {
                        // Contains is case-sensitive and searches only the raw <%Name%> form. An
                        // attribute holding only the escaped &lt;%Name%&gt; form adds no column.
                        if (attribute.AttributeValue.Contains("<%WorkOrder%>"))
                        {
                            // A placeholder that appears in two attributes adds the same column
                            // twice, and DataTable throws DuplicateNameException.
                            attachmentTable.Columns.Add("WorkOrder");
                        }
                        if (attribute.AttributeValue.Contains("<%Customer%>"))
                        {
                            attachmentTable.Columns.Add("Customer");
                        }
                        if (attribute.AttributeValue.Contains("<%CustomerContact%>"))
                        {
                            attachmentTable.Columns.Add("CustomerContact");
                        }
                        if (attribute.AttributeValue.Contains("<%Manufacturer%>"))
                        {
                            attachmentTable.Columns.Add("Manufacturer");
                        }
                        if (attribute.AttributeValue.Contains("<%Model%>"))
                        {
                            attachmentTable.Columns.Add("Model");
                        }
                        if (attribute.AttributeValue.Contains("<%SerialNumber%>"))
                        {
                            attachmentTable.Columns.Add("SerialNumber");
                        }
                        if (attribute.AttributeValue.Contains("<%UnitNumber%>"))
                        {
                            attachmentTable.Columns.Add("UnitNumber");
                        }
                        if (attribute.AttributeValue.Contains("<%WorksiteAddress%>"))
                        {
                            attachmentTable.Columns.Add("WorksiteAddress");
                        }
                        if (attribute.AttributeValue.Contains("<%ServiceRep%>"))
                        {
                            attachmentTable.Columns.Add("ServiceRep");
                        }
                        if (attribute.AttributeValue.Contains("<%OrderForeman%>"))
                        {
                            attachmentTable.Columns.Add("OrderForeman");
                        }
                        if (attribute.AttributeValue.Contains("<%TechnicianForeman%>"))
                        {
                            attachmentTable.Columns.Add("TechnicianForeman");
                        }
                        if (attribute.AttributeValue.Contains("<%JobDescription%>"))
                        {
                            attachmentTable.Columns.Add("JobDescription");
                        }
                        if (attribute.AttributeValue.Contains("<%StartDate%>"))
                        {
                            attachmentTable.Columns.Add("StartDate");
                        }
                        if (attribute.AttributeValue.Contains("<%EndDate%>"))
                        {
                            attachmentTable.Columns.Add("EndDate");
                        }
                        if (attribute.AttributeValue.Contains("<%Duration%>"))
                        {
                            attachmentTable.Columns.Add("Duration");
                        }
                        if (attribute.AttributeValue.Contains("<%Complaint%>"))
                        {
                            attachmentTable.Columns.Add("Complaint");
                        }
                        if (attribute.AttributeValue.Contains("<%CreatedDate%>"))
                        {
                            attachmentTable.Columns.Add("CreatedDate");
                        }
                    }
                }

                cols = attachmentTable.Columns;
                if (sosDetails != null && sosDetails.Count > 0)
                {
                    foreach (ServiceOrderSegmentDetails sosDateail in sosDetails)
                    {
                        DataRow row = attachmentTable.NewRow();
                        if (cols.Contains("WorkOrder"))
                        {
                            // No separator is used here, unlike the mail text. Order 1000 segment
                            // 2 gives "10002".
                            row["WorkOrder"] = sosDateail.SONo + sosDateail.SOSNo.ToString();
                        }
                        if (cols.Contains("Customer"))
                        {
                            row["Customer"] = sosDateail.CustName;
                        }
                        if (cols.Contains("CustomerContact"))
                        {
                            row["CustomerContact"] = sosDateail.CustContactName;
                        }
                        if (cols.Contains("Manufacturer"))
                        {
                            // Here and below, the ERP fields are stored raw, without the "n/a"
                            // fallback used in the mail text.
                            row["Manufacturer"] = sosDateail.ManufCode;
                        }
                        if (cols.Contains("Model"))
                        {
                            row["Model"] = sosDateail.ModelNo;
                        }
                        if (cols.Contains("SerialNumber"))
                        {
                            row["SerialNumber"] = sosDateail.SerialNo;
                        }
                        if (cols.Contains("UnitNumber"))
                        {
                            row["UnitNumber"] = sosDateail.UnitNo;
                        }
                        if (cols.Contains("WorksiteAddress"))
                        {
                            row["WorksiteAddress"] = sosDateail.WOSegAddr;
                        }
                        if (cols.Contains("ServiceRep"))
                        {
                            // For example, name "Rep" and code "R1" give "Rep (R1)", with a space
                            // before the bracket, unlike the SMS form.
                            row["ServiceRep"] = sosDateail.ServRepName + " (" + sosDateail.ServRepCode + ")";
                        }
                        if (cols.Contains("OrderForeman"))
                        {
                            row["OrderForeman"] = sosDateail.OrderForeman;
                        }
                        if (cols.Contains("OrderForeman"))
                        {
                            row["OrderForeman"] = sosDateail.OrderForeman;
                        }
                        // Requires EmployeeDetailsList to have at least one row. Index 0 throws
                        // otherwise.
                        if (cols.Contains("TechnicianForeman"))
                        {
                            // Filled from the summary's employee, not from the segment.
                            row["TechnicianForeman"] = mailSMSContent.EmployeeDetailsList[0].EmployeeName + " (" + mailSMSContent.EmployeeDetailsList[0].EmployeeCode + ")";
                        }
                        if (cols.Contains("JobDescription"))
                        {
                            row["JobDescription"] = sosDateail.JobDesc + " (" + sosDateail.JobCode + ")";
                        }
                        // StartDate and EndDate hold the formatted assignment times that
                        // FillSumMailContent wrote back.
                        if (cols.Contains("StartDate"))
                        {
                            row["StartDate"] = sosDateail.StartTime;
                        }
                        if (cols.Contains("EndDate"))
                        {
                            row["EndDate"] = sosDateail.EndTime;
                        }
                        if (cols.Contains("Duration"))
                        {
                            row["Duration"] = sosDateail.Duration;
                        }
                        if (cols.Contains("Complaint"))
                        {
                            row["Complaint"] = sosDateail.Complaint;
                        }
                        if (cols.Contains("CreatedDate"))
                        {
                            row["CreatedDate"] = sosDateail.SOSCreatedDate;
                        }
                        // Rows follow the order of SOSDetails, which is the order of the filtered
                        // logs.
                        attachmentTable.Rows.Add(row);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Sends each notice through the IDM SMS endpoint. TO and CC numbers are joined into one
        /// comma-separated list.
        /// </summary>
        public void SendSMS(List<NotificationInfo> notifList)
        {
            try
            {
                if (notifList != null && notifList.Count > 0)
                {
                    foreach (NotificationInfo notifInfo in notifList)
                    {
                        // TO numbers come first, then CC numbers, all in one string. For example,
                        // TO "+1555" and CC "+1777" give "+1555,+1777" after the trim below.
                        string toAddress = string.Empty;
                        if (notifInfo.notificationTO != null && notifInfo.notificationTO.Count() > 0)
                        {
                            foreach (string numbers in notifInfo.notificationTO)
                                toAddress = toAddress + numbers + ",";
                        }
                        if (notifInfo.notificationCC != null && notifInfo.notificationCC.Count() > 0)
                        {
                            foreach (string numbers in notifInfo.notificationCC)
                                toAddress = toAddress + numbers + ",";
                        }

                        // The keys smsbody, numbers and url form the JSON body, and url is sent
                        // empty.
                        Dictionary<string, string> sendNotification = new Dictionary<string, string>();
                        sendNotification.Add("smsbody", notifInfo.Body);
                        sendNotification.Add("numbers", toAddress.TrimEnd(','));
                        sendNotification.Add("url", "");

                        string jsonMsg = DictionaryToJson(sendNotification);
                        // IDMTokenService is read from the tenant settings for each notice, and
                        // "/sendSMS" is appended to it.
                        string smsResponse = CallIDMServiceForSMS((request["IDMTokenService"]) + "/sendSMS", "POST", jsonMsg, "");
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Sends a JSON request and returns the response body. Any status other than 200 throws,
        /// and the timeout is 600000 ms (10 minutes).
        /// </summary>
        public string CallIDMServiceForSMS(string endPoint, string HttpVerb, string postData, string uri)
        {
            string resValue = string.Empty;
            // This local request hides the request field. It is the HTTP request here, not the
            // tenant settings.
            var request = (HttpWebRequest)WebRequest.Create(endPoint + uri);
            request.Method = HttpVerb.ToString();
            // Stays 0 for non-POST calls and for empty bodies, so no request stream is opened.
            request.ContentLength = 0;
            request.ContentType = "application/json; charset=UTF-8";
            request.Timeout = 600000;

            // A body is written only for POST with non-empty data. Otherwise ContentLength stays
            // 0.
            if (!string.IsNullOrEmpty(postData) && HttpVerb == "POST")
            {
                var encoding = new UTF8Encoding();
                // ContentLength is set from the UTF-8 bytes, so non-ASCII text is counted in
                // bytes, not characters.
                var bytes = Encoding.GetEncoding("UTF-8").GetBytes(postData);
                request.ContentLength = bytes.Length;

                using (var writeStream = request.GetRequestStream())
                {
                    writeStream.Write(bytes, 0, bytes.Length);
                }
            }

            // GetResponse throws WebException for 4xx and 5xx statuses, so the check below only
            // sees other success codes, such as 201 or 204.
            using (var response = (HttpWebResponse)request.GetResponse())
            {
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    var message = String.Format("Request failed. Received HTTP {0}", response.StatusCode);
                    throw new ApplicationException(message);
                }
                using (var responseStream = response.GetResponseStream())
                {
                    if (responseStream != null)
                        using (var reader = new StreamReader(responseStream))
                        {
                            resValue = reader.ReadToEnd();
                        }
                }
            }
            return resValue;
        }

        /// <summary>
        /// Builds flat JSON by string formatting. Only the four part keys are escaped; other values
        /// are inserted as they are.
        /// </summary>
        public string DictionaryToJson(Dictionary<string, string> reqDictionary)
        {
            string vjson = string.Empty;
            IEnumerable<string> result;
            try
            {

                // For example, smsbody "Hi" and numbers "+1555" give {"smsbody": "Hi","numbers":
                // "+1555"}. Keys are written without escaping.
                result = reqDictionary.Select(d => string.Format("\"{0}\": \"{1}\"", d.Key, string.Join(",",
                    (d.Key.ToLower() == "partcode" || d.Key.ToLower() == "partdescription" || d.Key.ToLower() == "customerpartnumber" || d.Key.ToLower() == "customerpartcode") ? EncodeSpecialCharacter(d.Value) : d.Value)));

                vjson = "{" + string.Join(",", result) + "}";

                // A value that is itself a JSON object loses its surrounding quotes. For example,
                // "k": "{"a":1}" becomes "k": {"a":1}.
                vjson = vjson.Replace("\"{\"", "{\"").Replace("\"}\"", "\"}");
            }
            catch (Exception)
            {
                throw;
            }
            return vjson;
        }

        /// <summary>
        /// Escapes a string for use inside JSON quotes. Null or empty input returns an empty
        /// string.
        /// </summary>
        public static string EncodeSpecialCharacter(string content)
        {
            if (content == null || content.Length == 0)
            {
                return "";
            }

            char character = '\0';
            int index;
            int length = content.Length;
            // Length plus 4 is only a starting capacity. The builder grows when escapes add
            // characters.
            StringBuilder responseText = new StringBuilder(length + 4);

            try
            {
                for (index = 0; index < length; index++)
                {
                    character = content[index];

                    switch (character)
                    {
                        // A quote or backslash gets a backslash in front, so a"b becomes a\"b.
                        case '"':
                        case '\\':
                            responseText.Append('\\');
                            responseText.Append(character);
                            break;

                        // Escaping '/' is allowed in JSON but not required.
                        case '/':
                            responseText.Append('\\');
                            responseText.Append(character);
                            break;

                        case '\b':
                            responseText.Append("\\b");
                            break;

                        case '\t':
                            responseText.Append("\\t");
                            break;

                        case '\n':
                            responseText.Append("\\n");
                            break;

                        case '\f':
                            responseText.Append("\\f");
                            break;

                        case '\r':
                            responseText.Append("\\r");
                            break;

                        default:
                            if (character < ' ')
                            {
                                string t = "000" + string.Format("{0:X}", (int)character);
                                responseText.Append("\\u" + t.Substring(t.Length - 4));
                            }
                            else
                            {
                                responseText.Append(character);
                            }
                            break;
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return responseText.ToString();
        }

        /// <summary>
        /// Sends each summary. In the queue path the content is saved; in the direct path email
        /// summaries get an Excel attachment and SMS summaries go to the SMS service.
        /// </summary>
        public void SendNotificationsWithAttachments(List<eServicePlusSumMailSMS> sendNotifications)
        {
            try
            {
                // Each summary is handled on its own, and the queue-or-send choice is read from
                // request for each one.
                foreach (eServicePlusSumMailSMS eNotifs in sendNotifications)
                {
                    if (request["UseEltaVexJob"].ToLower() == "true")
                    {
                        TenantHelper tHelper = new TenantHelper();
                        TenantData data = tHelper.GetTenantData(tenantCode);
                        DBHelper _dbHelper = new DBHelper(data, DBHelper.DatabaseType.eltaVexSQL);

                        List<DbParameter> parameters = new List<DbParameter>();
                        // The queued type is "mail" for email summaries and "sms" otherwise, the
                        // same values SendNotifications stores.
                        parameters.Add(_dbHelper.GetParameter("@NotificationType", eNotifs.Notiftype == "email" ? "mail" : "sms"));
                        parameters.Add(_dbHelper.GetParameter("@Vendor", eNotifs.Vendor));
                        parameters.Add(_dbHelper.GetParameter("@CreatedDate", DateTime.UtcNow));
                        parameters.Add(_dbHelper.GetParameter("@Subject", eNotifs.Notiftype == "email" ? eNotifs.MailSubject : eNotifs.SMSSubject));
                        parameters.Add(_dbHelper.GetParameter("@Body", eNotifs.Notiftype == "email" ? eNotifs.MailBody : eNotifs.SMSBody));
                        parameters.Add(_dbHelper.GetParameter("@notificationTO", eNotifs.Notiftype == "email" ? eNotifs.ToMailAddress : eNotifs.ToSMSAddress));
                        // Summaries are queued with no CC, with AdminEmailId as sender, as HTML
                        // and with priority "1".
                        parameters.Add(_dbHelper.GetParameter("@notificationCC", string.Empty));
                        parameters.Add(_dbHelper.GetParameter("@ApplicationName", "eserviceplus"));
                        parameters.Add(_dbHelper.GetParameter("@TenantCode", tenantCode));
                        parameters.Add(_dbHelper.GetParameter("@NotificationFrom", request["AdminEmailId"]));
                        parameters.Add(_dbHelper.GetParameter("@IsBodyHtml", true));
                        parameters.Add(_dbHelper.GetParameter("@Priority", "1"));

                        // No Excel attachment is created in this path. Only the subject and body
                        // are stored.
                        _dbHelper.ExecuteNonQuery(eltaVex.Common.Entities.DBProperty.SaveEmailInEltavex, parameters, CommandType.StoredProcedure);
                    }
                    else
                    {
                        // Email summaries take this branch. SMS summaries have an empty
                        // ToMailAddress and go to the branch below.
                        if (eNotifs.ToMailAddress != null && eNotifs.ToMailAddress != string.Empty)
                        {
                            // Spaces are removed and colons become underscores so the timestamp is
                            // valid in a file name. The employee code and a new GUID are added to
                            // tell files from the same second apart. AttachmentsPath must end with
                            // a path separator.
                            string attachmentFileName = appconfig.getValuebyKey(string.Empty, applicationconfig, "AttachmentsPath") +  "Attachments_" + DateTime.Now.ToString("MM-dd-yyyy HH:mm:ss").Replace(" ", "").Replace(":", "_") + "_" + eNotifs.EmpCode + "_" + Guid.NewGuid().ToString("N") + ".xlsx";
                            // Needs Excel on the machine, because a new COM instance is started
                            // for each email summary.
                            var excelApp = new Microsoft.Office.Interop.Excel.Application();
                            DateTime start = DateTime.Now;
                            if (excelApp == null)
                            {
                                throw new Exception();
                            }
                            excelApp.Visible = false;
                            object misValue = System.Reflection.Missing.Value;
                            var excelWorkbook = excelApp.Workbooks.Add(misValue);
                            // Worksheets is 1-based, so index 1 is the first sheet of the new
                            // workbook.
                            var excelWorkSheet = (Microsoft.Office.Interop.Excel.Worksheet)excelWorkbook.Worksheets[1];
                            
                            // An empty workbook is saved first so the ACE OLE DB provider has an
                            // existing .xlsx file to open and write to.
                            excelWorkbook.SaveAs(attachmentFileName, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                            // The workbook is closed and Excel is quit before the OLE DB
                            // connection opens, so Excel no longer holds the file.
                            excelWorkbook.Close(Type.Missing, Type.Missing, Type.Missing);
                            excelApp.Quit();

                            // COM objects are released so the Excel process can exit after Quit.
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(excelWorkSheet);
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(excelWorkbook);
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(excelApp);

                            // HDR=YES makes the first row column names. IMEX=0 opens the file for
                            // writing.
                            string _connectionString = string.Format("Provider=Microsoft.ACE.OLEDB.12.0;Data Source={0};Extended Properties='Excel 12.0;HDR=YES;IMEX=0'", attachmentFileName);
                            // A new table per summary, so columns and rows do not carry over to
                            // the next attachment.
                            attachmentTable = new DataTable();

                            // The attributes for the scheduler module and this summary's type
                            // decide which columns the sheet gets.
                            List<eServicePlusNotifTemplateAttribute> tempAttrib = eserviceplus.GetTemplateAttrib(Convert.ToInt32(Module.eScheduler), eNotifs.Notiftype, true, tenantCode);
                            // Fills attachmentTable, which must be the new table created just
                            // above.
                            CreateTableFormat(tempAttrib, eNotifs);
                            List<string> columns = new List<string>();
                            foreach (DataColumn col in attachmentTable.Columns)
                            {
                                columns.Add(col.ColumnName);
                            }

                            using (OleDbConnection cn = new OleDbConnection(_connectionString))
                            {
                                // Requires the ACE OLE DB 12.0 provider to be installed. Opening
                                // fails if the saved file is missing.
                                cn.Open();
                                using (OleDbCommand cmd = new OleDbCommand())
                                {
                                    cmd.Connection = cn;
                                    // Creates a sheet with one text column per placeholder column.
                                    // With no columns the statement is "CREATE TABLE [Sheet1$]
                                    // ();".
                                    cmd.CommandText = "CREATE TABLE [Sheet1$] (" + string.Join(",", columns.Select(c => "[" + c + "] VARCHAR").ToArray()) + ");";
                                    cmd.ExecuteNonQuery();

                                    foreach (DataRow row in attachmentTable.Rows)
                                    {
                                        List<string> items = new List<string>();
                                        foreach (DataColumn col in attachmentTable.Columns)
                                        {
                                            // Null and DBNull cells become empty strings, so every
                                            // column gets a text value.
                                            items.Add(row[col] != null && row[col] != DBNull.Value ? row[col].ToString() : string.Empty);
                                        }
                                        // OLE DB uses positional "?" parameters, so they are added
                                        // in column order.
                                        cmd.CommandText = "INSERT INTO [Sheet1$]  VALUES (" + string.Join(",", items.Select(r => "?").ToArray()) + ");";
                                        // The command object is reused for every row, so the
                                        // previous row's parameters are cleared first.
                                        cmd.Parameters.Clear();
                                        foreach (string item in items)
                                            cmd.Parameters.AddWithValue("?", item);
                                        cmd.ExecuteNonQuery();

                                    }
                                }

                            }
                            // The same SMTP settings and SSL rule as SendNotifications: only an
                            // exact "true" enables SSL.
                            SmtpClient smtp = new SmtpClient(request["SMTPServer"]);
                            if (request["IsSSL"] == "true")
                            {
                                smtp.EnableSsl = true;
                            }
                            else
                            {
                                smtp.EnableSsl = false;
                            }
                            smtp.Port = Convert.ToInt32(request["SMTPPort"]);
                            smtp.Credentials = new System.Net.NetworkCredential(request["SMTPAuthUser"], request["SMTPAuthPwd"]);

                            // The sender is the tenant's AdminEmailId. No CC is added to summary
                            // mails.
                            MailMessage objMailMsg = new MailMessage(request["AdminEmailId"], eNotifs.ToMailAddress);
                            objMailMsg.Body = eNotifs.MailBody;
                            objMailMsg.IsBodyHtml = true;
                            objMailMsg.Subject = eNotifs.MailSubject;
                            var attachment = new Attachment(attachmentFileName);
                            objMailMsg.Attachments.Add(attachment);

                            smtp.Send(objMailMsg);
                            // Send is synchronous and raises no SendCompleted, so the attachment
                            // (which unlocks the xlsx), the message and the client are released here.
                            objMailMsg.Attachments.Dispose();
                            objMailMsg.Dispose();
                            smtp.Dispose();
                        }
                        else if (eNotifs.ToSMSAddress != null && eNotifs.ToSMSAddress != string.Empty)
                        {
                            List<NotificationInfo> notifs = new List<NotificationInfo>();
                            // Numbers were stored comma-separated, so they are split back into a
                            // list.
                            notifs.Add(new NotificationInfo { Body = eNotifs.SMSBody, notificationTO = eNotifs.ToSMSAddress.Split(",").ToList() });
                            // SMS summaries go to the IDM SMS endpoint, not through
                            // SendNotifications.
                            SendSMS(notifs);
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion
        #region "Others"
        /// <summary>
        /// Converts segments to a table with one column per public property. Nullable property
        /// types are unwrapped because DataTable does not accept Nullable&lt;T&gt; column types.
        /// </summary>
        public DataTable ToDataTable(List<ServiceOrderSegmentDetails> iList, List<eServicePlusNotifTemplateAttribute> tempAttrib)
        {
            DataTable dataTable = new DataTable();
            // Columns follow the property order that TypeDescriptor reports for the segment type.
            PropertyDescriptorCollection propertyDescriptorCollection = TypeDescriptor.GetProperties(typeof(ServiceOrderSegmentDetails));

            for (int i = 0; i < propertyDescriptorCollection.Count; i++)
            {
                PropertyDescriptor propertyDescriptor = propertyDescriptorCollection[i];
                Type type = propertyDescriptor.PropertyType;

                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
                    type = Nullable.GetUnderlyingType(type);

                dataTable.Columns.Add(propertyDescriptor.Name, type);
            }

            // Rows.Add copies the array's values into the new row, so the same array can be
            // refilled for the next item.
            object[] values = new object[propertyDescriptorCollection.Count];
            foreach (ServiceOrderSegmentDetails iListItem in iList)
            {
                for (int i = 0; i < values.Length; i++)
                {
                    values[i] = propertyDescriptorCollection[i].GetValue(iListItem);
                }
                dataTable.Rows.Add(values);
            }
            return dataTable;
        }

        /// <summary>
        /// Logs the exception and mails it to the configured recipients. When a company is known or
        /// logging is off, the error text goes in the body; otherwise the day's log file is
        /// attached.
        /// </summary>
        public void logException(Exception ex)
        {
            string messageBody = string.Empty;
            // The logged text has the message, the inner exception and the stack trace, each on
            // its own line.
            string msg = ex.Message + "\n" + (ex.InnerException != null ? " \n Inner exception : " + ex.InnerException.ToString() : "") + "\n " + ex.StackTrace + "\n";
            LogHandler.WriteLogs(msg + " ");
            List<FileAttachment> attachments = null;

            // With logging off, the body carries the error text and asks for logging to be enabled
            // instead of attaching a file.
            if (proocessingcompany != string.Empty || !LogHandler.enablelogging)
            {
                var logmassage = LogHandler.enablelogging ? "<br/> Please check log file  for more detail." : "<br/> Please enable a loging. ";
                var cerrormessage = proocessingcompany != string.Empty ? "' Error occured at time of processing '" + proocessingcompany + "' company. <br/>" : "<br/>";
                // The path shown joins LogPath and the file name directly, so LogPath needs its
                // trailing separator to read as a full path.
                messageBody = "'" + ex.Message + (ex.InnerException != null ? " \n Inner exception : " + ex.InnerException.ToString() : "") + "\n " + cerrormessage + logmassage + "<br/> Server: "
                    + client + "<br/> Path: " + LogHandler.LogPath + LogHandler.filename;
            }
            else
            {
                // The day's log file is attached by path. "Error" is passed to the mail helper as
                // its file type.
                attachments = new List<FileAttachment>();
                FileAttachment file = new FileAttachment();
                file.filepath = LogHandler.LogPath + LogHandler.filename;
                file.filename = LogHandler.filename;
                file.filetype = "Error";
                attachments.Add(file);
                messageBody = "Please check attched log file for more details.";
            }

            // Send a mail
            string subject = "Error while excecuting  " + utilityname + " Server: " + client;
            // Wraps the body with a greeting, a sign-off and a no-reply note, and sends it as
            // HTML.
            messageBody = "<html><body><div>Hi,<br/><br/> </div>" + messageBody + "</body> </html><html><body><div><br/> </div><div>Thanks,<br/>Admin<br/><br/><br/>***This is an automatically generated email, please do not reply *** </div></body></html>";

            // Recipients may be separated by ';' or ','.
            List<string> recipients = new List<string>(EmailRecipient.Replace(';', ',').Split(','));
            // Uses the job SMTP credentials loaded in RunUtility. Before they are loaded, smtp is
            // still null.
            EmailManager emailManager = new EmailManager(smtp);
            emailManager.SendEmail(recipients, new List<string>(), subject, messageBody, emailfrom, attachments, true, LogHandler.EventLogger, string.Empty, string.Empty, LogHandler.filename);
        }
        /// <summary>
        /// Treats the input as UTC whatever its Kind, and converts it to the given Windows or IANA
        /// zone id. An empty zone returns the input unchanged; an unknown id throws.
        /// </summary>
        public static DateTime GetLocalDateTime(DateTime dateTime, string employeeTimeZone)
        {
            DateTime localTime = dateTime;
            try
            {
                if (!string.IsNullOrEmpty(employeeTimeZone))
                {
                    // Rebuilding the value from its parts drops fractions of a second and sets
                    // Kind to Utc, so a Local input does not throw in ConvertTimeFromUtc. For
                    // example, 10:15:42.500 becomes 10:15:42.
                    DateTime utcTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second, DateTimeKind.Utc);
                    // For example, 14:30 UTC converted to a zone at UTC-5 without daylight saving
                    // gives 9:30.
                    localTime = TimeZoneInfo.ConvertTimeFromUtc(utcTime, TimeZoneInfo.FindSystemTimeZoneById(employeeTimeZone));
                }
            }
            catch (TimeZoneNotFoundException tmEx)
            {
                throw tmEx;
            }
            catch (Exception)
            {
                throw;
            }
            return localTime;
        }
        /// <summary>
        /// Maps the ERP language code to a template culture. Unknown or null codes give en-US.
        /// </summary>
        public string GetCulture(string language)
        {
            string culture = string.Empty;
            try
            {
                // Codes match exactly and case-sensitively, so "fr" or "en" fall to the default. A
                // null language also reaches the default.
                switch (language)
                {
                    case "EN":
                        culture = "en-US";
                        break;
                    case "FRN":
                        culture = "fr-CA";
                        break;
                    case "HOL":
                        culture = "de-CH";
                        break;
                    case "JP":
                        culture = "ja-JP";
                        break;
                    default:
                        culture = "en-US";
                        break;
                }
            }
            catch (Exception)
            {
                throw;
            }
            return culture;
        }
        #endregion
        #region "private variables"

        /// <summary>
        /// Setup rows for each action, loaded per tenant in RunUtility. Both processing methods
        /// read them for the general CC and the advanced setup lookup.
        /// </summary>
        List<eServicePlusNotifSetup> notifAllocSetup = null;
        List<eServicePlusNotifSetup> notifDeAllocSetup = null;
        List<eServicePlusNotifSetup> notifReAllocSetup = null;
        /// <summary>
        /// Template rows for each action. RunUtility copies the matching list into
        /// notifTemplateSetup before a notice is processed.
        /// </summary>
        List<eServicePlusNotifTemplateSetup> notifAllocTemplateSetup = null;
        List<eServicePlusNotifTemplateSetup> notifDeAllocTemplateSetup = null;
        List<eServicePlusNotifTemplateSetup> notifReAllocTemplateSetup = null;
        /// <summary>
        /// Rebuilt for each email summary in SendNotificationsWithAttachments and filled by
        /// CreateTableFormat.
        /// </summary>
        DataTable attachmentTable = null;

        /// <summary>
        /// One log file per day, named from the date when the instance is created. For example,
        /// "03-05-2021.txt", with "eserviceplus_" added in front once the product is known.
        /// </summary>
        string logFileName = DateTime.Now.ToString("MM-dd-yyyy") + ".txt";
        string client = string.Empty;
        MailCredentials smtp = null;
        string EmailRecipient = string.Empty;
        protected string customer = string.Empty;
        protected string environment = string.Empty;
        protected eServicePlusMaster eserviceplus = null;
        protected List<ApplicationConfiguration> applicationconfig = null;
        protected List<eServicePlusPendingNotifLog> pendingNotif = null;
        protected List<eServicePlusAssignmentLog> assignmentLog = null;
        /// <summary>
        /// The setup list for the action of the current notice. It is set inside RunUtility's loop
        /// and read for country codes and the summary CC.
        /// </summary>
        List<eServicePlusNotifSetup> notifSetup = null;
        /// <summary>
        /// Advanced setup rows for the current action's setup. They are replaced for every
        /// processed notice or summary log.
        /// </summary>
        List<eServicePlusNotifAdvSetup> notifAdvSetUp = null;
        List<eServicePlusNotifTemplateSetup> notifTemplateSetup = null;
        protected Dictionary<string, string> request = null;
        /// <summary>
        /// The current tenant code, set at the start of each tenant pass and read by every ERP,
        /// queue and SMS call.
        /// </summary>
        protected string tenantCode = string.Empty;
        protected string company = string.Empty;
        protected string orderStatus = string.Empty;
        protected string allowIsBlocked = string.Empty;
        protected int batchSize = 0;
        /// <summary>
        /// Taken from the tenant settings and passed to every ERPMaster built in this class.
        /// </summary>
        protected string suffix = string.Empty;
        protected string[] companyList = null;
        protected string proocessingcompany = string.Empty;
        protected AppConfigurationMaster appconfig = null;
        /// <summary>
        /// Default ERP timeout used when "erptimeout" is not configured.
        /// </summary>
        protected int erptimeout = 30;
       
        /// <summary>
        /// Utility name
        /// </summary>
        private string utilityname = string.Empty;
        /// <summary>
        /// eltaVex job
        /// </summary>
        protected trneToolsJob eltavexJob = null;
        /// <summary>
        /// Job master instance
        /// </summary>
        protected eltaVexJobMaster jobmaster = new eltaVexJobMaster();
        /// <summary>
        /// eltaVex job id
        /// </summary>
        protected int etoolsjobid = 0;
        public string eServiceAnalyticsBaseService = string.Empty;
        /// <summary>
        /// Defaults to true, so job status is pushed unless the job is listed in
        /// instancepushjoblist.
        /// </summary>
        protected bool sendinstanceinfo = true;
        protected string emailfrom = string.Empty;
        private DateTime currentTime = DateTime.Now;
        /// <summary>
        /// The last run's start in the tenant zone. It is set per tenant before notices are checked
        /// against it.
        /// </summary>
        private DateTime dtlastJobRun;
        private eServicePlusSumMailSMS sumarrizeNotif = null;
        /// <summary>
        /// The zone id from configuration, read per tenant. The schedule checks and
        /// GetLocalDateTime use it.
        /// </summary>
        private  string timeZone = string.Empty;

        #endregion
    }
}
