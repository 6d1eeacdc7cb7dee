/*
 * Runs a scheduled job that, for each configured tenant, reads tenant inputs, picks a list of
 * companies and hands them to a subclass that moves service order data between an ERP and staging
 * tables. runUtility sets the order of work: it loads configuration through setutilityconfig,
 * registers a job record, loops over tenants and calls proccessutility once per tenant. It
 * collects one JobStatus per tenant, can post them to a status service, and then closes the job
 * record. The subclasses share state only through the protected fields that runUtility fills
 * before each proccessutility call, such as companyList, tenantCode, eserviceplus and totalCount.
 * SyncStagingUtility copies ERP service order segments into staging, while FetchSOSArchiveUtility
 * refreshes statuses, archives candidates and deletes them from master. Failures are logged and
 * mailed through logException without stopping the remaining companies or tenants.
 */
using System;
using System.IO;
using System.Net.Mail;
using System.Net.Http;
using System.Linq;
using System.Collections.Generic;
using System.Configuration;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json;
using System.Data;
using System.Net.Http.Headers;
using eltaVex.Common.Entities;
using static eltaVex.Common.Entities.Variables;
using eltaVex.Common.Utilities;
using eltaVex.Data.Entities;
using eltaVex.Helper.BusinessLogic;

namespace eltaVex.eServicePlus.BusinessLogic
{
    /// <summary>
    /// Base class for the utilities; a subclass supplies setutilityconfig, which must set job and
    /// applicationconfig, and proccessutility, which reads the per-tenant fields set here.
    /// </summary>
    public abstract class Utility
    {
        #region constants.
        protected Product product = null;
        protected Job job = null;
        /// <summary>
        /// Built once when the object is created, as the month-day-year date plus ".txt";
        /// runUtility prefixes it with the product name and an underscore to form the log file
        /// name.
        /// </summary>
        protected string logFileName = DateTime.Now.ToString("MM-dd-yyyy") + ".txt";
        protected string client = string.Empty;
        protected List<ApplicationConfiguration> applicationconfig = null;
        #region mail Setting
        private MailCredentials smtp = null;
        private string EmailRecipient = string.Empty;
        #endregion
        #region Sync Parameter
        protected string customer = string.Empty;
        protected string environment = string.Empty;

        protected eServicePlusMaster eserviceplus = null;
        #endregion

        protected Dictionary<string, string> req = null;
        protected string tenantCode = string.Empty;
        protected string company = string.Empty;
        protected string orderStatus = string.Empty;
        protected string allowIsBlocked = string.Empty;
        protected string warrantyExpDays = string.Empty;
        protected string allowExpWarranty = string.Empty;
        protected int batchSize = 0;
        protected string suffix = string.Empty;
        protected string[] companyList = null;
        /// <summary>
        /// Company currently being processed; logException uses it to choose between an inline
        /// message naming the company and a mail with the log file attached.
        /// </summary>
        protected string proocessingcompany = string.Empty;
        protected AppConfigurationMaster appconfig = null;
        protected int erptimeout = 30;
        protected string utilityname = "eserviceplus utility";
        /// <summary>
        /// Copy of the id assigned when the job record is added in runUtility.
        /// </summary>
        protected int etoolsjobid = 0;
        protected eltaVexJobMaster jobmaster = null;
        protected trneToolsJob eltavexJob = null;
        /// <summary>
        /// Controls whether the collected JobStatus list is posted at the end; cleared for jobs
        /// listed in the instancepushjoblist setting and forced back on when any tenant fails.
        /// </summary>
        protected bool sendinstanceinfo = true;
        protected string emailfrom = string.Empty;
        protected string callType = string.Empty;
        /// <summary>
        /// Row count summed by proccessutility across the companies of the current tenant.
        /// </summary>
        protected int totalCount = 0;

        protected bool isStatusChange = false;
        protected bool isServCenterChange = false;
        /// <summary>
        /// Raw service center text from a service-center-change request, kept for proccessutility
        /// to split per company.
        /// </summary>
        protected string newCompSC = string.Empty;
        #endregion
        #region Processs
        /// <summary>
        /// Entry point; callType is stored for subclasses, and reqCompany is either null or empty
        /// (use configured companies), a plain company list, or a single encoded status-change or
        /// service-center-change request in its first element.
        /// </summary>
        public void runUtility(string callType, string[] reqCompany )
        {
            List<JobStatus> JobStatusList = null;
            product = new Product("eserviceplus");
            LogHandler.product = product.Name;
            // These app settings become the defaults for logging; setutilityconfig then reads
            // database values, passing these current values as the first argument to
            // getValuebyKey.
            LogHandler.LogPath = System.Configuration.ConfigurationManager.AppSettings["LogFolder"].ToString();
            LogHandler.enablelogging = Convert.ToBoolean(ConfigurationManager.AppSettings["EnableLogging"]);
            LogHandler.EventLogger = ConfigurationManager.AppSettings["EventLogger"].ToString();
            client = System.Configuration.ConfigurationManager.AppSettings["Server"].ToString();
            string baseService = string.Empty;

            try
            {
                #region Set config
                LogHandler.WriteLogs("Fetching eltaVex application configuration. ");
                if (appconfig == null) appconfig = new AppConfigurationMaster();
                // Must run before anything below, because it sets job and applicationconfig, which
                // the exclude list check and every later getValuebyKey call rely on.
                setutilityconfig();

                #region to exclude instance push json file
                // Comma-separated job ids whose status list should not be posted; if this job's id
                // is in it, sendinstanceinfo is turned off.
                string instanceexcludelist = appconfig.getValuebyKey("", applicationconfig, "instancepushjoblist");
                if (instanceexcludelist != "" || instanceexcludelist != null)
                {
                    List<string> joblist = instanceexcludelist.Split(',').ToList();
                    if (joblist.Contains(Convert.ToString(job.JobID)))
                        sendinstanceinfo = false;
                }
                #endregion

                if (jobmaster == null) jobmaster = new eltaVexJobMaster();
                // Builds a job record for this product, job and server and adds it; the returned
                // object carries the generated id, which the outer finally needs before it will
                // update the record.
                eltavexJob = jobmaster.GetJobObject(product, job, client);
                eltavexJob = jobmaster.Add(eltavexJob);
                etoolsjobid = eltavexJob.eltaVexJobID;
                eltavexJob.IsSuccessful = true;
                eltavexJob.LogPath = LogHandler.LogPath;
                eltavexJob.Eventlogger = LogHandler.EventLogger;
                if (product != null && product.Name != "")
                    LogHandler.filename = product.Name + "_" + logFileName;
                else
                    LogHandler.filename = logFileName;
                #region mail settings
                // SMTP settings and recipients are read here so logException can mail errors; an
                // exception thrown before this point reaches logException with smtp still null.
                smtp = new MailCredentials();
                smtp.Server = appconfig.getValuebyKey(applicationconfig, "SMTPServer");
                smtp.Username = appconfig.getValuebyKey(applicationconfig, "SMTPUserName");
                smtp.Password = appconfig.getValuebyKey(applicationconfig, "SMTPPassword");
                smtp.SMTPPort = appconfig.getValuebyKey(applicationconfig, "SMTPPort");
                smtp.SMTPSSLEnabled = appconfig.getValuebyKey(applicationconfig, "SMTPSSLEnabled");
                emailfrom = appconfig.getValuebyKey(smtp.Username, applicationconfig, "EmailFrom");
                if (product != null && product.Name != "")
                    EmailRecipient = appconfig.getValuebyKey(applicationconfig, "EmailRecipient_" + product.Name, "EmailRecipient");
                else
                    EmailRecipient = appconfig.getValuebyKey(applicationconfig, "EmailRecipient");
                #endregion

                // Tenant codes are stored as one '|' separated value; for example "T1|T2" gives
                // two passes of the loop below, T1 then T2.
                string tenant = appconfig.getValueKeywithAppName(applicationconfig, "tenantcode",product.Name.ToLower());

                List<string> tenantlist = new List<string>(tenant.ToString().Split('|'));

                // The current value 30 is passed in as text alongside the erptimeout key, and the
                // result is converted back to an int, so a non-numeric setting throws into the
                // outer catch.
                erptimeout = Convert.ToInt32(appconfig.getValuebyKey(erptimeout.ToString(), applicationconfig, "erptimeout"));
                #endregion

                // Base address of the service that receives the JobStatus list after the tenant
                // loop.
                baseService = appconfig.getValueKeywithAppName(applicationconfig, "baseservice", "eserviceanalytics");

                foreach (string strTenentCode in tenantlist)
                {
                    #region transaction count for individual ERP and tenant code 
                    JobStatus jobstatus = null;
                    #endregion

                    // customer and environment are cleared so a tenant with no TenantCodeInfo row
                    // does not reuse the previous tenant's values.
                    customer = string.Empty;
                    environment = string.Empty;
                    tenantCode = strTenentCode;
                    LogHandler.WriteLogs("Start proccessing for tenantcode  " + tenantCode);
                    TeanantCodeMaster teanantCodeMaster = new TeanantCodeMaster();
                    List<WhereClause> clause = new List<WhereClause>();
                    List<Expression> lstExpression = new List<Expression>();
                    lstExpression.Add(new Expression(strTenentCode, "string", "="));
                    clause.Add(new WhereClause("TenantCode", lstExpression));
                    List<TenantCodeInfo> tenantInfo = teanantCodeMaster.GetTenantCodeInfo(clause);
                    if (tenantInfo != null && tenantInfo.Count > 0)
                    {
                        customer = tenantInfo[0].Customer;
                        environment = tenantInfo[0].Environment;
                        LogHandler.WriteLogs(" Tenant Code : " + strTenentCode + "(" + customer + " " + environment + ") ");
                    }
                    if (customer == "" || environment == "")
                        LogHandler.WriteLogs(" Tenant Code : " + strTenentCode + " - Customer or environment details are not maintained.");

                    // Fetched outside the inner try, so a failure here skips the tenant's finally
                    // and goes to the outer catch, ending the whole tenant loop.
                    jobstatus = jobmaster.GetJobstatus(customer, environment, eltavexJob.ExcecutionDateTime, eltavexJob.eltaVexJobID, job.JobID, product.ProductID);

                    try
                    {
                        LogHandler.WriteLogs("Intialising object for eservice plus master for tenant " + tenantCode);
                        eserviceplus = new eServicePlusMaster(tenantCode);
                        Dictionary<string, string> sosinput = eserviceplus.GetInputData(tenantCode);

                        // Each key is read with the indexer, so an input dictionary missing any of
                        // these keys throws and the tenant is recorded as failed.
                        company = sosinput["Company"];
                        orderStatus = sosinput["OrderStatus"];
                        allowIsBlocked = sosinput["AllowIsBlocked"];
                        warrantyExpDays = sosinput["WarrantyExpDays"];
                        allowExpWarranty = sosinput["AllowExpWarranty"];
                        // BatchSize must be numeric text; it is passed to the staging save, update
                        // and delete calls as the batch size.
                        batchSize = Convert.ToInt32(sosinput["BatchSize"]);
                        suffix = sosinput["Suffix"];

                        if (reqCompany != null && reqCompany.Length > 0)
                        {
                            // Status-change form: for example "IsStatusChange~5,6" replaces
                            // orderStatus with "5,6", while a request containing "block" keeps the
                            // tenant's configured order status; companies come from the configured
                            // list either way.
                            if (reqCompany[0] != null && reqCompany[0].Contains("IsStatusChange"))
                            {
                                isStatusChange = true;
                                if (!reqCompany[0].Contains("block"))
                                {
                                    orderStatus = reqCompany[0].Split('~')[1];
                                }
                                companyList = company.Split(',');
                            }
                            else if (reqCompany[0] != null && reqCompany[0].Contains("IsServCenterChange"))
                            {
                                isServCenterChange = true;

                                // Service-center-change form: for example
                                // "IsServCenterChange^C1,C2,:C1,SC1,SC2~C2,SC3" takes "C1,C2,"
                                // between '^' and the first ':', drops the empty entry and gives
                                // companies C1 and C2.
                                int startIndex = reqCompany[0].IndexOf("^");
                                int endIndex = reqCompany[0].IndexOf(":");
                                string companyText = reqCompany[0].Substring(startIndex + 1, (endIndex - (startIndex + 1)));
                                string[] arrCompSC = companyText.Split(',');
                                List<string> newCompSCList = arrCompSC.Where(value => !string.IsNullOrEmpty(value)).ToList();
                                companyList = newCompSCList.ToArray();


                                // Everything after the first ':' is kept for proccessutility, here
                                // "C1,SC1,SC2~C2,SC3".
                                string[] strNewCompSC = reqCompany[0].Split(':');
                                newCompSC = strNewCompSC[1];
                            }
                            else
                            {
                                // Any other request is taken as a list of company names exactly as
                                // passed.
                                companyList = reqCompany;
                            }
                        }
                        else
                            companyList = company.Split(',');

                        // totalCount starts again for each tenant. isStatusChange and
                        // isServCenterChange carry over from the previous tenant, because they
                        // are not reset here.
                        totalCount = 0;
                        this.callType = callType;
                        proccessutility();
                        // Reached only when proccessutility returns; failures inside a single
                        // company are caught there and do not make this flag false.
                        jobstatus.IsJobCompleted = true;
                        // AdditionalInfo holds totalCount, the sum over this tenant's companies.
                        jobstatus.AdditionalInfo = totalCount.ToString();

                    }
                    catch (Exception ex)
                    {
                        LogHandler.WriteLogs("Error in tenant loop for tenantcode:" + tenantCode + ".," + ex.Message);
                        // The inner exception is added in full with its stack text, not just its
                        // message.
                        jobstatus.ErrorMessage = ex.Message + (ex.InnerException != null ? " Inner exception : " + ex.InnerException.ToString() : "");

                        jobstatus.IsJobCompleted = false;
                        // A failed tenant forces the status list to be posted even when this job
                        // id was on the exclude list.
                        sendinstanceinfo = true;

                        logException(ex);
                    }
                    finally
                    {
                        #region Job status
                        if (JobStatusList == null)
                            JobStatusList = new List<JobStatus>();

                        // Runs for success and failure alike, so the list holds one entry per
                        // tenant that reached the inner try.
                        JobStatusList.Add(jobstatus);
                        #endregion
                    }

                }

                #region save latest transaction count in json file
                if (sendinstanceinfo && JobStatusList != null && JobStatusList.Count > 0)
                {
                    LogHandler.WriteLogs("API call to save transaction count list");
                    // Serialized with JSONHelper and posted to the JobStatus/add endpoint of the
                    // base service; a non-empty response is parsed back into the list, an empty
                    // one clears it.
                    string request = JSONHelper.JsonSerializer<List<JobStatus>>(JobStatusList);

                    string response = RestClient.MakeRequest(request, baseService + "JobStatus/add",true);
                    if (response != "")
                    {
                        LogHandler.WriteLogs("Save Complete.");
                        JobStatusList = JsonConvert.DeserializeObject<List<JobStatus>>(response);
                    }
                    else
                    {
                        JobStatusList = null;
                    }
                }
                else
                    LogHandler.WriteLogs("No any Transaction data to save. or sendinstanceinfo :"+ sendinstanceinfo.ToString());

                #endregion


            }
            catch (Exception ex)
            {
                // Only a job record that was already added, and so has a non-zero id, gets the
                // failure recorded.
                if (eltavexJob != null && eltavexJob.eltaVexJobID != 0)
                {
                    eltavexJob.IsSuccessful = false;
                    eltavexJob.ErrorMessage = ex.Message + (ex.InnerException != null ? " Inner exception : " + ex.InnerException.ToString() : "");
                }

                logException(ex);
            }
            finally
            {
                // Marked completed whether or not it succeeded; IsSuccessful is what tells success
                // from failure, and per-company catches can set it false too.
                if (eltavexJob != null && eltavexJob.eltaVexJobID != 0)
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
        /// Logs the full exception, then mails it: with a company set or logging off, the text goes
        /// in the body; otherwise the day's log file is attached instead.
        /// </summary>
        public void logException(Exception ex)
        {
            string mesg = string.Empty;
            string message = ex.Message + "\n" + (ex.InnerException != null ? " \n Inner exception : " + ex.InnerException.ToString() : "") + "\n " + ex.StackTrace + "\n";
            LogHandler.WriteLogs(message + " ");

            List<FileAttachment> filesToAttch = null;
            if (proocessingcompany != string.Empty || !LogHandler.enablelogging)
            {
                // When logging is off there is no log file to point at or attach, so the body asks
                // for logging to be turned on.
                string logInfo = LogHandler.enablelogging ? "<br/> Please check log file  for more detail." : "<br/> Please enable a loging. ";
                string companyInfo = proocessingcompany != string.Empty ? "' Error occured at time of processing '" + proocessingcompany + "' company. <br/>" : "<br/>";
                mesg = "'" + ex.Message + (ex.InnerException != null ? " \n Inner exception : " + ex.InnerException.ToString() : "") + "\n " + companyInfo + logInfo + "<br/> Server: " + client + "<br/> Path: " + LogHandler.LogPath + LogHandler.filename;
            }
            else
            {
                filesToAttch = new List<FileAttachment>();
                FileAttachment fileAttachment = new FileAttachment();
                fileAttachment.filepath = LogHandler.LogPath + LogHandler.filename;
                fileAttachment.filename = LogHandler.filename;
                fileAttachment.filetype = "Error";
                filesToAttch.Add(fileAttachment);
                mesg = "Please check attched log file for more details.";
            }
            string subject = "Error while excecuting  " + utilityname + " Server: " + client;
            mesg = "<html><body><div>Hi,<br/><br/> </div>" + mesg + "</body> </html><html><body><div><br/> </div><div>Thanks,<br/>Admin<br/><br/><br/>***This is an automatically generated email, please do not reply *** </div></body></html>";

            // Recipients may be separated by ';' or ','; for example "a;b,c" becomes three
            // addresses.
            List<string> toEmail = new List<string>(EmailRecipient.Replace(';', ',').Split(','));
            EmailManager emailManager = new EmailManager(smtp);
            emailManager.SendEmail(toEmail, new List<string>(), subject, mesg, emailfrom, filesToAttch, true, LogHandler.EventLogger, "", "", LogHandler.filename);

        }
        public abstract void proccessutility();
        public abstract void setutilityconfig();
        #endregion
    }
    /// <summary>
    /// Copies ERP service order segments for each company into staging, using the previous run's
    /// start time for incremental fetches.
    /// </summary>
    public class SyncStagingUtility : Utility
    {
        /// <summary>
        /// Marks this run as the syncstaging job and loads settings whose GroupType matches the
        /// sync staging group or the common group, then overrides the log path, logging flag and
        /// event logger from them.
        /// </summary>
        public override void setutilityconfig()
        {
            try
            {
                utilityname = "SyncStaging utility";
                job = new Job("syncstaging");
                List<WhereClause> whereClause = new List<WhereClause>();
                if (appconfig == null) appconfig = new AppConfigurationMaster();
                List<Expression> lstexp = new List<Expression>();
                // Both expressions sit in one WhereClause on GroupType, so rows from either group
                // are returned.
                lstexp.Add(new Expression("%eserviceplussyncstaging%", "string", "like"));
                lstexp.Add(new Expression("%common%", "string", "like"));
                whereClause.Add(new WhereClause("GroupType", lstexp));
                applicationconfig = appconfig.GetApplicationConfig(whereClause);
                LogHandler.LogPath = appconfig.getValuebyKey(LogHandler.LogPath, applicationconfig, "logfolder");
                LogHandler.enablelogging = Convert.ToBoolean(appconfig.getValuebyKey(Convert.ToString(LogHandler.enablelogging), applicationconfig, "enablelogging"));
                LogHandler.EventLogger = appconfig.getValuebyKey(LogHandler.EventLogger, applicationconfig, "eventlogger");
            }
            catch (Exception)
            {
                throw;
            }
        }
        public override void proccessutility()
        {
            LogHandler.WriteLogs("-------Staging utility process start.---------------");
            List<MstSegmentData> sos = null;
            
            
            foreach (string comp in companyList)
            {
                #region job information
                // A job information row is built per company so each company's row count and error
                // are recorded separately.
                trnJobInformation jobinfo = jobmaster.GetJobinfoObject(eltavexJob);
                jobinfo.TenantCode = tenantCode;
                jobinfo.Customer = customer;
                jobinfo.Enviroment = environment;
                jobinfo.Company = comp;
                #endregion
                try
                {
                    // Set before work starts so an error mail names this company; it is cleared
                    // after a failure and left set after success.
                    proocessingcompany = comp;
                    LogHandler.WriteLogs("-------Company : " + comp + "---------------");

                    LogHandler.WriteLogs("Fetching last sync data for company  " + comp);
                    // Read before the Add below, so the row inserted for this run cannot be
                    // returned as the latest; with no earlier run lastdt is empty.
                    trnJobInformation jobinfolast = jobmaster.GetLatestJobinfo(comp, job.Name, customer, environment);
                    string lastdt = jobinfolast != null ? jobinfolast.StartUTCTime.ToString("MM/dd/yyyy HH:mm:ss") : string.Empty;
                    LogHandler.WriteLogs("Insert new job sync for company " + comp);
                    jobinfo = jobmaster.Add(jobinfo);

                    //Fetch Service Center
                    LogHandler.WriteLogs("Fetch Service Center for company " + comp);
                    IEnumerable<string> distinctResults=null;
                    if (!isServCenterChange)
                    {
                        // Normal runs send every distinct service center that the user-company
                        // list maps to this company name.
                        List<eServicePlusCompanyAndServiceCenterDetail> companyServiceCenterDetail = eserviceplus.GetUserCompanies(0, tenantCode);
                        //Send All Service Center
                        distinctResults = (from item in companyServiceCenterDetail where item.Company == comp select item.ServiceCenter).ToArray().Distinct();
                    }
                    else
                    {
                        //Send Only changed Service Center
                        string[] comnSC = newCompSC.Split('~');
                        // Each '~' segment is split on ','; the first segment that contains the
                        // company name supplies its remaining entries, so for C1 in
                        // "C1,SC1,SC2~C2,SC3" the result is SC1 and SC2.
                        var serviceCenters = comnSC.Select(segment => segment.Split(',')).Where(parts => parts.Contains(comp)).Select(parts => parts.Skip(1)).FirstOrDefault();
                        distinctResults = serviceCenters.ToList();
                    }

                    //Intialising object for ERP master
                    LogHandler.WriteLogs("Intialising object for ERP master " + tenantCode);
                    ERPMaster erpmaster = new ERPMaster(tenantCode, suffix,erptimeout);
                    // Status-change and service-center-change runs pass an empty date instead of
                    // lastdt. The service centers are joined with "','", so SC1 and SC2 become
                    // "SC1','SC2".
                    sos = erpmaster.GetAllServiceOrdersDetailsFromERP(comp.Trim(), (isStatusChange || isServCenterChange==true)?string.Empty:lastdt, tenantCode, orderStatus, string.Join("','", distinctResults), warrantyExpDays, allowExpWarranty);

                    //Save service order segment in stagging
                    LogHandler.WriteLogs("Save service order segment in stagging. " + tenantCode);
                    if (sos != null && sos.Count > 0)
                    {
                        // The order status list is split on ',' and trimmed. For example, "1, 2"
                        // gives "1" and "2".
                        int savedRecordsCount = eserviceplus.SaveServiceOrderSegmentsInStaging(sos, tenantCode, batchSize,comp.Trim(),orderStatus.Split(',').Select(s => s.Trim()).ToList());
                        // Adds to the tenant total that runUtility reports through AdditionalInfo.
                        totalCount = totalCount + savedRecordsCount;
                        jobinfo.ProccessedRowCount = savedRecordsCount.ToString();
                    }
                    else
                    {
                        jobinfo.ProccessedRowCount = "0";
                    }

                    jobinfo.EndUTCTime = DateTime.UtcNow;
                }
                catch (Exception ex)
                {
                    // One company's failure marks the whole job unsuccessful but the loop goes on
                    // to the next company.
                    eltavexJob.IsSuccessful = false;
                    jobinfo.ErrorMessage = ex.Message + (ex.InnerException != null ? " Inner exception : " + ex.InnerException.ToString() : "");
                    logException(ex);
                    proocessingcompany = string.Empty;
                }
                finally
                {
                    #region Save job information
                    LogHandler.WriteLogs("update new job sync for company " + comp);
                    // An Add that never ran or failed leaves JobInfoID at zero, and then the row
                    // is not updated.
                    if (jobinfo != null && jobinfo.JobInfoID != 0)
                    {
                        jobinfo = jobmaster.Update(jobinfo);
                    }
                    else
                    {
                        LogHandler.WriteLogs("Job info Id not yet created.");
                    }
                    #endregion

                }
            }
        }
    }
    /// <summary>
    /// For each company, refreshes service order statuses in staging from the ERP, copies archive
    /// candidates to the archive store, then deletes them from master.
    /// </summary>
    public class FetchSOSArchiveUtility : Utility
    {
        /// <summary>
        /// Same setup as the staging utility but for the fetchsosarchive job and its own settings
        /// group plus the common group.
        /// </summary>
        public override void setutilityconfig()
        {
            try
            {
                utilityname = "FetchSOSArchive Utility";
                job = new Job("fetchsosarchive");
                List<WhereClause> whereClause = new List<WhereClause>();
                if (appconfig == null) appconfig = new AppConfigurationMaster();
                List<Expression> lstexp = new List<Expression>();
                lstexp.Add(new Expression("%eserviceplusfetchsosarchive%", "string", "like"));
                lstexp.Add(new Expression("%common%", "string", "like"));
                whereClause.Add(new WhereClause("GroupType", lstexp));
                applicationconfig = appconfig.GetApplicationConfig(whereClause);
                LogHandler.LogPath = appconfig.getValuebyKey(LogHandler.LogPath, applicationconfig, "logfolder");
                LogHandler.enablelogging = Convert.ToBoolean(appconfig.getValuebyKey(Convert.ToString(LogHandler.enablelogging), applicationconfig, "enablelogging"));
                LogHandler.EventLogger = appconfig.getValuebyKey(LogHandler.EventLogger, applicationconfig, "eventlogger");
            }
            catch (Exception)
            {
                throw;
            }
        }

        public override void proccessutility()
        {
            LogHandler.WriteLogs("-------Fetch SOS Archive Data utility process start.---------------");
            List<MstSegmentDataArchive> archiveData = null;
            List<MstSegmentData> lstUpdateData = null;
            foreach (string comp in companyList)
            {
                LogHandler.WriteLogs("-------Company : " + comp + "---------------");
                LogHandler.WriteLogs("Fetching last sync data for company  " + comp);
                #region job information
                trnJobInformation jobinfo = jobmaster.GetJobinfoObject(eltavexJob);
                jobinfo.TenantCode = tenantCode;
                jobinfo.Customer = customer;
                jobinfo.Enviroment = environment;
                jobinfo.Company = comp;
                #endregion
                try
                {
                    //Save job information
                    LogHandler.WriteLogs("Insert new job sync for company " + comp);

                    // Read before the Add below so the latest row found belongs to an earlier run;
                    // the empty string stands for no earlier run.
                    trnJobInformation jobinfolast = jobmaster.GetLatestJobinfo(comp, job.Name, customer, environment);
                    string lastdt = jobinfolast != null ? jobinfolast.StartUTCTime.ToString("MM/dd/yyyy HH:mm:ss") : string.Empty;

                    jobinfo.Company = comp;
                    jobinfo = jobmaster.Add(jobinfo);


                    //Fetch Service Center
                    LogHandler.WriteLogs("Fetch Service Center for company " + comp);
                    List<eServicePlusCompanyAndServiceCenterDetail> serviceCenterList = eserviceplus.GetUserCompanies(0, tenantCode);
                    // Here the company name is trimmed before matching service centers, unlike the
                    // staging utility.
                    IEnumerable<string> distinctResults = (from item in serviceCenterList where item.Company == comp.Trim() select item.ServiceCenter).ToArray().Distinct();

                    //Intialising object for ERP master
                    LogHandler.WriteLogs("Intialising object for ERP master " + tenantCode);
                    ERPMaster erpmaster = new ERPMaster(tenantCode, suffix,erptimeout);
                    
                    // Status updates since the last run's start time are applied to staging first,
                    // before archive candidates are picked from orderStatus and allowIsBlocked.
                    lstUpdateData = erpmaster.GetAllServiceOrdersStatusUpdates(comp.Trim(), lastdt, tenantCode,string.Join("','", distinctResults));

                    if (lstUpdateData != null && lstUpdateData.Count > 0)
                    {
                        eserviceplus.UpdateSOSStatusinStaging(lstUpdateData, tenantCode,comp.Trim(), batchSize);
                    }


                    // Candidates are chosen by the tenant's order status and block setting for
                    // this company.
                    List<MstSegmentData> sosdetailsarchive = eserviceplus.GetArchiveServiceOrdersDetails(tenantCode, orderStatus, allowIsBlocked,comp);
                    
                    archiveData = null;
                    if(sosdetailsarchive!=null && sosdetailsarchive.Count>0)
                        archiveData = eserviceplus.setMstSegmentDataArchive(sosdetailsarchive);

                    LogHandler.WriteLogs("Save Archive Data. ");
                    // archiveData is cleared above, so a company without candidates saves
                    // nothing.
                    if (archiveData != null && archiveData.Count > 0)
                        eserviceplus.SaveSOSArchiveData(archiveData, tenantCode,batchSize);

                     
                    LogHandler.WriteLogs("Delete archive records from Master ");
                    if (sosdetailsarchive != null && sosdetailsarchive.Count > 0)
                    {
                        // Runs after the archive save, so a failing save throws before any master
                        // rows are deleted; a company with no candidates keeps whatever
                        // ProccessedRowCount the job info object started with.
                        eserviceplus.DeleteSOSArchiveDataInMaster(sosdetailsarchive,tenantCode,batchSize);
                        totalCount = totalCount + sosdetailsarchive.Count;
                        jobinfo.ProccessedRowCount = sosdetailsarchive.Count.ToString();
                    }
                    
                    jobinfo.EndUTCTime = DateTime.UtcNow;
                }
                catch (Exception ex)
                {
                    // The company is recorded as failed and the loop continues. This class never
                    // sets proocessingcompany, so the error mail follows the logging flag alone.
                    eltavexJob.IsSuccessful = false;
                    jobinfo.ErrorMessage = ex.Message + (ex.InnerException != null ? " Inner exception : " + ex.InnerException.ToString() : "");
                    logException(ex);
                    proocessingcompany = string.Empty;
                }
                finally
                {
                    #region Save job information
                    LogHandler.WriteLogs("update new job sync for company " + comp);
                    // Updated only when the Add earlier in the try gave the row an id.
                    if (jobinfo != null && jobinfo.JobInfoID != 0)
                    {
                        jobinfo = jobmaster.Update(jobinfo);
                    }
                    else
                    {
                        LogHandler.WriteLogs("Job info Id not yet created.");
                    }
                    #endregion
                }



            }
        }
    }
}
