/*
 * Runs a job that finds technicians with open time-log entries in each configured tenant's
 * application database and posts them, together with one job status record per tenant, to a remote
 * service in a single request. GetNotClockedOutUser drives the run: it registers the job through
 * eltaVexJobMaster, loads logging, mail, URL and tenant settings from the application
 * configuration, then loops over the tenant codes calling GetNotClockedUsersdetails for each.
 * GetNotClockedUsersdetails stamps each row from the fields customer, environment, etoolsjobid,
 * day, job and product, so GetNotClockedOutUser must set those for the current tenant before
 * calling it. Errors are recorded on the job records, and an exception outside the tenant loop is
 * also emailed by logException.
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
using System.Data.Common;
using System.Linq;

namespace eltaVex.eServiceTech.BusinessLogic
{
    /// <summary>
    /// Instance fields carry the run's context between the three methods, so one instance serves
    /// one run at a time.
    /// </summary>
    public class NonClockedOutUsersJob
    {
        protected Product product = null;
        protected Job job = null;
        private string idmToken = string.Empty;
        /// <summary>
        /// Fixed when the instance is built, from the local date in month-day-year form with ".txt"
        /// appended; the run later prefixes the product name to it.
        /// </summary>
        private string logFileName = DateTime.Now.ToString("MM-dd-yyyy") + ".txt";
        private string client = string.Empty;
        private string processingFileName = string.Empty;
        private List<ApplicationConfiguration> applicationconfig = null;
        private AppConfigurationMaster appconfig = null;
        private MailCredentials smtp = null;

        private string EmailRecipient = string.Empty;
        protected DateTime excecutiontime = DateTime.UtcNow;
        /// <summary>
        /// Copied into PeriodInDays on every row built by GetNotClockedUsersdetails.
        /// </summary>
        protected int day = 0;
        protected string customer = string.Empty;
        protected string environment = string.Empty;
        protected int etoolsjobid = 0;
        protected eltaVexJobMaster jobmaster = null;
        protected trneToolsJob eltavexJob = null;
        protected int totalcount = 0;
        /// <summary>
        /// Starts true; cleared when this job's id is listed in the instancepushjoblist setting and
        /// set back to true by any tenant failure; it decides whether the final POST is made.
        /// </summary>
        protected bool sendinstanceinfo = true;

        protected string emailfrom = string.Empty;
        /// <summary>
        /// Runs the whole job: register the job, read settings, gather rows per tenant, post the
        /// results, then close the job record in the outer finally.
        /// </summary>
        public void GetNotClockedOutUser()
        {
            List<JobStatus> jobstatuslist = null;
            product = new Product("eservicetech");
            job = new Job("notclockedout");

            LogHandler.product = product.Name;
            // Logging is configured from app.config first so log lines can be written before the
            // database settings are read; the keys read later can replace these values.
            LogHandler.LogPath = ConfigurationManager.AppSettings["LogFolder"].ToString();
            LogHandler.enablelogging = Convert.ToBoolean(ConfigurationManager.AppSettings["EnableLogging"]);
            LogHandler.EventLogger = ConfigurationManager.AppSettings["EventLogger"].ToString();

            client = ConfigurationManager.AppSettings["Server"].ToString();
            if (jobmaster == null) jobmaster = new eltaVexJobMaster();
            eltavexJob = jobmaster.GetJobObject(product, job, client);
            // Add returns the stored object, whose eltaVexJobID is what later checks against 0 use
            // to decide whether an update is possible.
            eltavexJob = jobmaster.Add(eltavexJob);
            etoolsjobid = eltavexJob.eltaVexJobID;
            // Success starts true and is cleared by any tenant failure or by an exception outside
            // the loop, so a single failing tenant marks the whole run unsuccessful.
            eltavexJob.IsSuccessful = true;


            string applicationmasterurl = string.Empty;

            // With product "eservicetech" the log file becomes "eservicetech_" followed by the
            // dated name.
            if (product != null && product.Name != "") LogHandler.filename = product.Name + "_" + logFileName; else LogHandler.filename = logFileName;




            try
            {


                List<WhereClause> searchparameters = new List<WhereClause>();

                if (appconfig == null) appconfig = new AppConfigurationMaster();
                List<Expression> exp = new List<Expression>();
                // A single where clause on GroupType carrying two like-expressions, one for the
                // job's own settings group and one for the common group.
                exp.Add(new Expression("%notclockedoutusers%", "string", "like"));
                exp.Add(new Expression("%common%", "string", "like"));
                searchparameters.Add(new WhereClause("GroupType", exp));

                applicationconfig = appconfig.GetApplicationConfig(searchparameters);


                LogHandler.WriteLogs("Setting of Parameters based on eltavex app config. ");

                // The value already read from app.config is passed in together with the key, so
                // the stored setting can replace it.
                LogHandler.LogPath = appconfig.getValuebyKey(LogHandler.LogPath, applicationconfig, "logfolder");
                LogHandler.enablelogging =Convert.ToBoolean(appconfig.getValuebyKey(Convert.ToString(LogHandler.enablelogging), applicationconfig, "enablelogging"));
                LogHandler.EventLogger = appconfig.getValuebyKey(LogHandler.EventLogger, applicationconfig, "eventlogger");

                eltavexJob.LogPath = LogHandler.LogPath;
                eltavexJob.Eventlogger = LogHandler.EventLogger;
                smtp = new MailCredentials();


                smtp.Server = appconfig.getValuebyKey(applicationconfig, "SMTPServer");
                smtp.Username = appconfig.getValuebyKey(applicationconfig, "SMTPUserName");
                smtp.Password = appconfig.getValuebyKey(applicationconfig, "SMTPPassword");
                smtp.SMTPPort = appconfig.getValuebyKey(applicationconfig, "SMTPPort");
                smtp.SMTPSSLEnabled = appconfig.getValuebyKey(applicationconfig, "SMTPSSLEnabled");
                // The SMTP user name is passed along with the EmailFrom key.
                emailfrom = appconfig.getValuebyKey(smtp.Username, applicationconfig, "EmailFrom");


                // Looks up the product-specific key first (here "EmailRecipient_eservicetech"),
                // with plain "EmailRecipient" as the second key.
                if (product != null && product.Name != null) EmailRecipient = appconfig.getValuebyKey(applicationconfig, "EmailRecipient_" + product.Name, "EmailRecipient");
                else EmailRecipient = appconfig.getValuebyKey(applicationconfig, "EmailRecipient");



                // Base URL of the service; "Technician/CollectiveAdd" is appended to it for the
                // final POST.
                applicationmasterurl = appconfig.getValueKeywithAppName(applicationconfig, "baseservice", "eserviceanalytics");

                string tenantcode = appconfig.getValuebyKey(applicationconfig, "tenantcode");

                // Tenant codes are separated by '|', so "A|B" yields two iterations of the loop
                // below; a null setting throws here and is handled by the outer catch.
                List<string> ltenantcode = new List<string>(tenantcode.ToString().Split('|'));

                string instancelist = appconfig.getValuebyKey("", applicationconfig, "instancepushjoblist");
                if (instancelist != "" || instancelist != null)
                {
                    // The setting is a comma-separated list of job ids compared as exact strings:
                    // with "3,7" and JobID 7 the post is skipped, while "3, 7" would not match,
                    // because of the space.
                    List<string> ilist = instancelist.Split(',').ToList();
                    if (ilist.Contains(Convert.ToString(job.JobID))) sendinstanceinfo = false;
                }


                LogHandler.WriteLogs("Fetched application config  ");

                #region defaultconnectionset


                LogHandler.WriteLogs("Setting default connection for tenant DB.  ");

                DefaultSetting dbsetting = new DefaultSetting();
                dbsetting.DefaultConnectionString = ConfigurationManager.ConnectionStrings["TenantDB"].ConnectionString;
                dbsetting.DBProvider = ConfigurationManager.ConnectionStrings["TenantDB"].ProviderName;
                dbsetting.DBOwner = ConfigurationManager.AppSettings["DBOwner"].ToString();

                var defaultConfig = new DefaultConfig(Options.Create(dbsetting));

                // Collects rows from every tenant; they are sent in one request after the loop,
                // not per tenant.
                List<TechnicianStateDetails> listtechnicianstate = new List<TechnicianStateDetails>();

                LogHandler.WriteLogs("fetching transaction data according to tenantcode.");

                foreach (string tenantcodenew in ltenantcode)
                {
                    // Reset for each tenant because GetNotClockedUsersdetails stamps these fields
                    // onto every row; without the reset a tenant with no master data would carry
                    // the previous tenant's customer and environment.
                    totalcount = 0;
                    customer = string.Empty;
                    environment = string.Empty;

                   
                    // One job info record per tenant; Add assigns its JobInfoID, which the finally
                    // block needs before it can update the record.
                    trnJobInformation jobinfo = jobmaster.GetJobinfoObject(eltavexJob);
                    jobinfo.TenantCode = tenantcodenew;
                    JobStatus jobstatus = null;

                    try
                    {
                        jobinfo = jobmaster.Add(jobinfo);

                        // get customer and environment details.
                        TeanantCodeMaster tenantcodemaster = new TeanantCodeMaster();

                        List<WhereClause> searchparameterstenant = new List<WhereClause>();

                        List<Expression> exptenant = new List<Expression>();
                        exptenant.Add(new Expression(tenantcodenew, "string", "="));

                        searchparameterstenant.Add(new WhereClause("TenantCode", exptenant));

                        List<TenantCodeInfo> tenantCodeInfos = tenantcodemaster.GetTenantCodeInfo(searchparameterstenant);
                        // Only the first matching master row is used for customer and environment.
                        if (tenantCodeInfos != null && tenantCodeInfos.Count > 0)
                        {
                            customer = tenantCodeInfos[0].Customer;
                            environment = tenantCodeInfos[0].Environment;

                            LogHandler.WriteLogs(" Tenant Code : " + tenantcodenew + "(" + customer + " " + environment + ") ");
                        }
                        // Missing master data is only logged; the tenant is still processed with
                        // empty customer and environment.
                        if (customer == "" || environment == "") LogHandler.WriteLogs(" Tenant Code : " + tenantcodenew + " - Customer or environment details are not maintained.");

                        jobinfo.Customer = customer;
                        jobinfo.Enviroment = environment;

                        #region generatejobstatus
                        // The status record is built before the rows are read, so a failure in the
                        // read still leaves a status that the finally block adds to the list.
                        jobstatus = jobmaster.GetJobstatus(customer, environment, eltavexJob.ExcecutionDateTime, eltavexJob.eltaVexJobID, job.JobID, product.ProductID);
                        #endregion


                        List<TechnicianStateDetails> lstTenantTechnicians = GetNotClockedUsersdetails(tenantcodenew);

                        // With no rows, totalcount stays 0, so AdditionalInfo becomes "0" and
                        // ProccessedRowCount is left unchanged.
                        if (lstTenantTechnicians != null && lstTenantTechnicians.Count > 0)
                        {
                            listtechnicianstate.AddRange(lstTenantTechnicians);
                            jobinfo.ProccessedRowCount =Convert.ToString( lstTenantTechnicians.Count);
                            totalcount = lstTenantTechnicians.Count;
                        }

                        jobinfo.EndUTCTime = DateTime.UtcNow;
                        jobstatus.IsJobCompleted = true;
                        jobstatus.AdditionalInfo = totalcount.ToString();
                    }
                    catch (Exception ex)
                    {
                        string errormsg = ex.Message + (ex.InnerException != null ? " Inner exception : " + ex.InnerException.ToString() : "");
                        eltavexJob.IsSuccessful = false;
                        if (jobstatus != null)
                        {
                            jobstatus.ErrorMessage = errormsg;
                            jobstatus.IsJobCompleted = false;
                        }
                        // A tenant error forces the final post even for jobs listed in
                        // instancepushjoblist, so the error statuses reach the service.
                        sendinstanceinfo = true;
                        jobinfo.ErrorMessage = errormsg;
                        LogHandler.WriteLogs("Error fetching transactio for tenantcode:" + tenantcodenew + ".," + ex.Message);
                        LogHandler.WriteLogs(ex.StackTrace);
                    }
                    finally
                    {
                        // Runs for every tenant, whether it succeeded or failed, so each status
                        // built is queued and each created job info record is updated.
                        if (jobstatuslist == null) jobstatuslist = new List<JobStatus>();

                        if (jobstatus != null) jobstatuslist.Add(jobstatus);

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


                // The post needs at least one status record; the row list sent with it may be
                // empty.
                if (sendinstanceinfo && jobstatuslist != null && jobstatuslist.Count > 0)
                {
                    LogHandler.WriteLogs("API call to save not clocked out count list");
                    string jsonadd = JSONHelper.JsonSerializer<List<TechnicianStateDetails>>(listtechnicianstate);
                    CollectiveObject<TechnicianStateDetails, JobStatus> collectiveObject = new CollectiveObject<TechnicianStateDetails, JobStatus>();
                    collectiveObject.FirstObj = listtechnicianstate;
                    collectiveObject.SecondObj = jobstatuslist;

                    // The rows and the per-tenant statuses are sent together as one object built
                    // from the two lists.
                    jsonadd = JSONHelper.JsonSerializer<CollectiveObject<TechnicianStateDetails, JobStatus>>(collectiveObject);

                    string responseadd = RestClient.MakeRequest(jsonadd, applicationmasterurl + "Technician/CollectiveAdd", true, null);

                    // A non-empty response is read back as the saved rows; an empty response sets
                    // the list to null.
                    if (responseadd != "")
                    {
                        LogHandler.WriteLogs("Save Complete. ");

                        listtechnicianstate = JsonConvert.DeserializeObject<List<TechnicianStateDetails> >(responseadd);
                    }
                    else
                    {
                        listtechnicianstate = null;
                    }
                }
                else LogHandler.WriteLogs("No any not Clocked Out data to save. or sendinstanceinfo: " + sendinstanceinfo.ToString());
                #endregion

            }
            catch (Exception ex)
            {
                // Failure is recorded only when the job record exists (nonzero id); logException
                // then logs the error and emails it.
                if (eltavexJob != null && eltavexJob.eltaVexJobID != 0)
                {
                    eltavexJob.IsSuccessful = false;
                    eltavexJob.ErrorMessage = ex.Message + (ex.InnerException != null ? " Inner exception : " + ex.InnerException.ToString() : "");
                }
                logException(ex);
            }
            finally
            {
                //all the db related status/end time save to be happen here.
                if (eltavexJob != null && eltavexJob.eltaVexJobID != 0)
                {
                    // The job is marked completed even after a failure; IsSuccessful and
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
        /// Reads one tenant's open time-log rows and returns them as details objects, or null when
        /// the query returns no rows, which is why the caller checks for both null and an empty
        /// list.
        /// </summary>
        public List<TechnicianStateDetails> GetNotClockedUsersdetails(string tenantcode)
        {
            DBHelper dbhelper = null;
            DBPropertyLocal dbproperty = null;
            List<TechnicianStateDetails> technicianStates = null;
            LogHandler.WriteLogs(" Get Not clocked out users , tenant code: " + tenantcode + " ");
            try
            {
                TenantHelper helper = new TenantHelper();

                LogHandler.WriteLogs(" Get and set tenant data. " + tenantcode + " ");

                // Connection string, owner and provider all come from the tenant's data for the
                // "eservicetech" application.
                TenantData tenantData = helper.GetTenantData(tenantcode);

                LogHandler.WriteLogs("set connection to application DB by passing tenant string of app. " + tenantcode + " ");
                dbhelper= new eltavex.Common.Data.DBHelper(tenantData.GetAppConnectionstring("eservicetech"));

                dbproperty = new eltavex.Common.Data.DBPropertyLocal(tenantData.GetDBOwner("eservicetech"), tenantData.GetDBProvider("eservicetech"), string.Empty);

                // Selects rows with TaskStatus 'WIP' and a fixed Task value, read with NOLOCK; the
                // query takes no parameters, and the tenant is chosen only by the connection.
                string sqlquery = "SELECT " +
                                 " [Technician],[StartTime],[StartedServiceCenter], [StartedCompany]" +
                                " FROM  [dbo].[eServiceTech_TimeLog]  as TL with(nolock) where TaskStatus = 'WIP' and Task = -3";

                LogHandler.WriteLogs("perform DB script " + tenantcode + " ");

                using (DbDataReader dr = dbhelper.GetDataReader(sqlquery, null,
                    System.Data.CommandType.Text, 30))
                {
                    if (dr != null && dr.HasRows)
                    {
                        // The list is created only when rows exist, which is how an empty result
                        // comes back as null.
                        technicianStates = new List<TechnicianStateDetails>();

                        TechnicianStateDetails estate = null;
                        LogHandler.WriteLogs("rows found ! " + tenantcode + " ");
                        while (dr.Read())
                        {
                            try
                            {
                                estate = new TechnicianStateDetails();


                                // DBNull in these text columns converts to an empty string;
                                // StartTime goes through a helper that handles DBNull.
                                estate.ServiceCenter = dr["StartedServiceCenter"].ToString();
                                estate.Technician = dr["Technician"].ToString();
                                estate.StartedTime =HelperClass.CheckForDBNullDatetime(dr["StartTime"]); ;
                                estate.Company = dr["StartedCompany"].ToString();
                                // Job, product, run id, customer and environment come from the
                                // instance fields set by GetNotClockedOutUser for the current
                                // tenant.
                                estate.JobID = job.JobID;
                                estate.PeriodInDays = day;
                                estate.ProductID = product.ProductID;
                                estate.eltaVexJobID = etoolsjobid;
                                estate.Customer = customer;
                                estate.environment = environment;
                                estate.CreatedDate = DateTime.UtcNow;


                            }
                            catch (Exception ex)
                            {
                                LogHandler.WriteLogs("Error in fetching data from eservicetech db" + ex.Message + " ");
                                LogHandler.WriteLogs(ex.StackTrace + " ");

                                // A failing row stops the read and rethrows, so none of the
                                // tenant's rows are returned and the caller marks the tenant as
                                // failed.
                                throw;

                            }
                            technicianStates.Add(estate);
                        }
                    }
                    else
                    {
                        LogHandler.WriteLogs("No rows for eservicetech not clocked out users. ");
                    }
                }




            }
            catch (Exception err)
            {
                throw;
            }
            return technicianStates;
        }


        /// <summary>
        /// Logs the exception, then emails it: with logging enabled the log file is attached,
        /// otherwise the body carries the message, server and log path.
        /// </summary>
        public void logException(Exception ex)
        {

            string emailBody = string.Empty;

            string logoutput = ex.Message + (ex.InnerException != null ? " \n Inner exception : " + ex.InnerException.ToString() : "") + "\n" + ex.StackTrace + "\n";

            LogHandler.WriteLogs(logoutput + " ");
            List<FileAttachment> attachments = null;
            //Send email.
            if (!LogHandler.enablelogging) emailBody = "'" + ex.Message + (ex.InnerException != null ? " \n Inner exception : " + ex.InnerException.ToString() : "") + ((LogHandler.enablelogging ? "<br/> Please check log file  for more detail." : "<br/> Please enable a loging. ")) + "<br/> Server: " + client + "<br/> Path: " + LogHandler.LogPath + LogHandler.filename;
            else
            {
                attachments = new List<FileAttachment>();
                FileAttachment attachment = new FileAttachment();
                attachment.filepath = LogHandler.LogPath + LogHandler.filename;
                attachment.filename = LogHandler.filename;
                attachment.filetype = "Error";
                attachments.Add(attachment);
                emailBody = "Please check attched log file for more details.";
            }
            // Uses product and job, so it relies on GetNotClockedOutUser having set them.
            string EmailSubject = "Error while excecuting  " + (product.Name == null ? "" : product.Name) + " " + job.Name + "  Server: " + client;

            emailBody = "<html><body><div>Hi,<br/><br/> </div>" + emailBody + "</body> </html>" + "<html><body><div><br/> </div>" +
                "<div>Thanks,<br/>Admin" + "<br/><br/><br/>***This is an automatically generated email, please do not reply *** </div></body></html>";
            // Semicolons are turned into commas before splitting, so "a;b,c" yields three
            // recipients.
            List<string> recipeintsList = new List<string>(EmailRecipient.Replace(';', ',').Split(','));
            EmailManager email = new EmailManager(smtp);
            email.SendEmail(recipeintsList, new List<string>(), EmailSubject, emailBody, emailfrom, attachments, true, LogHandler.EventLogger, "", "", LogHandler.filename);
        }
    }
}
