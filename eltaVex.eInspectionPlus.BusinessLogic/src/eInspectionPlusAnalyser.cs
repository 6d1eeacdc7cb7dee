/*
 * Runs a batch job that moves inspection form transactions from each tenant's form database into
 * that tenant's analyser database, then reports per-tenant results. RunUtility sets up LogHandler
 * from app settings, stores a job record through eltaVexJobMaster, reads shared configuration and
 * mail settings, and then loops over the pipe-separated tenant codes. For each tenant it fetches a
 * JobStatus, calls ProcessDataForAnalyser and records either the transaction count or the error on
 * that status. ProcessDataForAnalyser walks each configured company, resolves media path
 * templates, lists transaction ids through GetResponseLinesId, and writes one row per answer
 * through SaveData and CheckForDepdantQuestion. The collected statuses are posted to the
 * JobStatus/add service, the job record is updated in a finally block, and logException mails the
 * error when the run fails outside the tenant loop, using fields that RunUtility fills first.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Linq;
using eltavex.Common.Data;
using eltaVex.Common.Entities;
using static eltaVex.Common.Entities.Variables;
using eltaVex.Common.Utilities;
using eltaVex.Data.Entities;
using eltaVex.Helper.BusinessLogic;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;

namespace eltaVex.eInspectionPlus.BusinessLogic
{
   /// <summary>
   /// Run-wide state lives in instance fields. RunUtility fills them in a fixed order: logging,
   /// then the job record, then configuration and mail settings. The processing steps and
   /// logException read them back afterwards.
   /// </summary>
   public class eInspectionPlusAnalyser
    {

        #region  Define Local Variable

        /// <summary>
        /// Its name prefixes the log file name, its ProductID goes into each tenant's JobStatus,
        /// and logException reads its Name for the mail subject.
        /// </summary>
        protected Product product = null;
        /// <summary>
        /// Passed to GetJobObject. Its JobID goes into each JobStatus and its Name into the error
        /// mail subject.
        /// </summary>
        protected Job job = null;
        /// <summary>
        /// Server name from the Server app setting. It is sent to GetJobObject and shown in the
        /// error mail's subject and body.
        /// </summary>
        private string client = string.Empty;
        /// <summary>
        /// Created only when still null, so a later run on the same instance reuses it for Add,
        /// GetJobstatus and Update.
        /// </summary>
        protected eltaVexJobMaster jobmaster = null;
        /// <summary>
        /// The stored job record for the run. RunUtility's catch and finally test for a nonzero
        /// eltaVexJobID to decide whether there is a record to mark failed and update.
        /// </summary>
        protected trneToolsJob eltavexJob = null;
        protected int etoolsjobid = 0;
        /// <summary>
        /// Evaluated when the instance is constructed, not per run. Every run on this instance
        /// writes to the file named for the construction day in month-day-year form.
        /// </summary>
        private string logFileName = DateTime.Now.ToString("MM-dd-yyyy") + ".txt";
        /// <summary>
        /// Created on first use. GetApplicationConfig fills applicationconfig, and the
        /// getValuebyKey and getValueKeywithAppName helpers then look keys up in that list.
        /// </summary>
        AppConfigurationMaster appconfig = null;
        /// <summary>
        /// Configuration rows whose GroupType matched the two LIKE patterns built in RunUtility.
        /// Every later setting is looked up here: log folder, SMTP values, tenant codes, company,
        /// module and the analytics base address.
        /// </summary>
        List<ApplicationConfiguration> applicationconfig = null;
        /// <summary>
        /// SMTP settings handed to EmailManager by logException. The field stays null if the run
        /// fails before the configuration step fills it.
        /// </summary>
        MailCredentials smtp = null;
        /// <summary>
        /// Error mail recipients in one string, separated by ';' or ','. logException splits it
        /// into a list.
        /// </summary>
        string EmailRecipient = string.Empty;

        /// <summary>
        /// Per-tenant values taken from the first tenant-code row. They are reset at the start of
        /// each tenant so one tenant never reports the previous tenant's customer or environment.
        /// </summary>
        protected string customer = string.Empty;
        protected string environment = string.Empty;

        /// <summary>
        /// Gates the JobStatus post at the end of RunUtility. It starts true, and the tenant
        /// finally block sets it true again whenever a tenant's status is not completed.
        /// </summary>
        protected bool sendinstanceinfo = true;

        /// <summary>
        /// Base address of the analytics service. RunUtility concatenates JobStatus/add to it
        /// directly, so a configured base of "api/" gives "api/JobStatus/add"; a base without a
        /// trailing slash runs the two parts together.
        /// </summary>
        private string eServiceAnalyticsBaseService = string.Empty;
        /// <summary>
        /// Sender address for the error mail. It is looked up under the EmailFrom key with the SMTP
        /// user name passed alongside the key.
        /// </summary>
        protected string emailfrom = string.Empty;

        #endregion Define Local Variable

        #region Main Process
        //Main Process  
        public void RunUtility()
        {
            // The whole run sits in this try. Any failure outside the tenant loop, including a
            // missing app setting, lands in the catch below, which marks the job failed if it was
            // stored and sends the error mail. The finally then updates the job record. Failures
            // inside the loop are caught per tenant and do not stop the next tenant.
            try
            {
                // Collects one JobStatus for each tenant that got one. It is created in the tenant
                // loop's finally and posted to the analytics service after the loop.
                List<JobStatus> jobstatuslist = null;

                #region [ Logging Initialization ]
                // Product and job come first because the log file name, the job record lookup and
                // the error mail subject all depend on them.
                product = new Product("einspectionplus");
                job = new Job("einspectionplusanalytics");

                // LogHandler is configured through static members, so these settings apply to
                // every WriteLogs call in the process from here on, including calls made by other
                // classes.
                LogHandler.product = product.Name;

                // AppSettings returns null for a missing key, so a missing LogFolder, EventLogger
                // or Server setting throws on ToString. That failure goes straight to the outer
                // catch before any job record exists.
                LogHandler.LogPath = ConfigurationManager.AppSettings["LogFolder"].ToString();

                // Convert.ToBoolean gives false for a missing (null) setting. Text other than true
                // or false, in any letter case, throws FormatException and ends the run in the
                // outer catch.
                LogHandler.enablelogging = Convert.ToBoolean(ConfigurationManager.AppSettings["EnableLogging"]);

                LogHandler.EventLogger = ConfigurationManager.AppSettings["EventLogger"].ToString();
                client = System.Configuration.ConfigurationManager.AppSettings["Server"].ToString();
                // With a non-empty product name the log file becomes the product name, an
                // underscore and the dated file name. Otherwise only the dated name is used.
                if (product != null && product.Name != "")
                    LogHandler.filename = product.Name + "_" + logFileName;
                else
                    LogHandler.filename = logFileName;
                #endregion

                LogHandler.WriteLogs("Start - eInspection+ Analyzer");

                #region [ EltaVex Job Begin ]


                if (jobmaster == null)
                    jobmaster = new eltaVexJobMaster();

                LogHandler.WriteLogs("eInspection+ Analyzer Start - GetJobObject() Method Called Param Product - " + product.Name + ", Job - " + job.Name + ", client - " + client);

                eltavexJob = jobmaster.GetJobObject(product, job, client);

                LogHandler.WriteLogs("eInspection+ Analyzer End - GetJobObject()");

                // Add returns the stored job, and its eltaVexJobID is needed for every tenant
                // status and for the final update.
                eltavexJob = jobmaster.Add(eltavexJob);

                etoolsjobid = eltavexJob.eltaVexJobID;

                // Starts as successful. A tenant failure or an outer exception sets it to false,
                // and the Update in the finally stores whatever value is left.
                eltavexJob.IsSuccessful = true;

                #endregion

                #region [ Get Config Data For [ Common, einspectionplusanalytics ] ]

                LogHandler.WriteLogs("eInspection+ Analyzer - Fetch eltavex app config - common|einspectionplusanalytics. ");

                // One WhereClause on GroupType carries two LIKE patterns, one for
                // einspectionplusanalytics and one for common. The returned list feeds every
                // setting read below.
                List<WhereClause> lstclause = new List<WhereClause>();

                if (appconfig == null)
                    appconfig = new AppConfigurationMaster();
                List<Expression> lstexpr = new List<Expression>();
                lstexpr.Add(new Expression("%einspectionplusanalytics%", "string", "like"));
                lstexpr.Add(new Expression("%common%", "string", "like"));

                lstclause.Add(new WhereClause("GroupType", lstexpr));

                applicationconfig = appconfig.GetApplicationConfig(lstclause);
                // Logged before LogPath switches, so this line still goes to the folder from app
                // settings. It tells the reader where the rest of the run's log lines will be
                // written.
                LogHandler.WriteLogs("eInspection+ Analyzer - Fetched, Please follow logs from " + appconfig.getValuebyKey(LogHandler.LogPath, applicationconfig, "logfolder") + " Common logging end.");

                // The current app-settings value is passed in with each key, and the results
                // replace LogHandler's static settings. Log lines after this point follow the
                // configured folder, flag and event logger.
                LogHandler.LogPath = appconfig.getValuebyKey(LogHandler.LogPath, applicationconfig, "logfolder");

                // The flag round-trips through text. The bool becomes "True" or "False", is passed
                // with the key, and the returned text is parsed back. A configured value that is
                // not true or false throws FormatException.
                LogHandler.enablelogging = Convert.ToBoolean(appconfig.getValuebyKey(Convert.ToString(LogHandler.enablelogging), applicationconfig, "enablelogging"));
                LogHandler.EventLogger = appconfig.getValuebyKey(LogHandler.EventLogger, applicationconfig, "eventlogger");
                // Looked up by key and application name rather than by key alone. The value
                // becomes the prefix of the status post address after the tenant loop.
                eServiceAnalyticsBaseService = appconfig.getValueKeywithAppName(applicationconfig, "baseservice", "eserviceanalytics");
                // Copies the final log settings onto the job record, so the Update in the finally
                // stores them with the job.
                eltavexJob.LogPath = LogHandler.LogPath;
                eltavexJob.Eventlogger = LogHandler.EventLogger;


                // Mail settings are read here so logException can send mail for any later failure.
                // A failure before this point leaves smtp null.
                smtp = new MailCredentials();

                smtp.Server = appconfig.getValuebyKey(applicationconfig, "SMTPServer");
                smtp.Username = appconfig.getValuebyKey(applicationconfig, "SMTPUserName");
                smtp.Password = appconfig.getValuebyKey(applicationconfig, "SMTPPassword");
                smtp.SMTPPort = appconfig.getValuebyKey(applicationconfig, "SMTPPort");
                smtp.SMTPSSLEnabled = appconfig.getValuebyKey(applicationconfig, "SMTPSSLEnabled");
                emailfrom = appconfig.getValuebyKey(smtp.Username, applicationconfig, "EmailFrom");


                // With a product name, the lookup is given the product-specific key
                // EmailRecipient_ plus that name, together with the plain EmailRecipient key.
                // Without a name, only the plain key is used.
                if (product != null && product.Name != null)
                    EmailRecipient = appconfig.getValuebyKey(applicationconfig, "EmailRecipient_" + product.Name, "EmailRecipient");
                else
                    EmailRecipient = appconfig.getValuebyKey(applicationconfig, "EmailRecipient");


                #endregion

                #region [ Fetch Tenant Codes ]
                // Tenant codes are one pipe-separated value, so "T1|T2" gives T1 and T2. A code
                // repeated in the value is processed twice. An empty value gives one empty code
                // that still runs through the loop.
                string tenantcode = appconfig.getValuebyKey(applicationconfig, "tenantcode");
                var tenantCodeArray = new List<string>(tenantcode.Split('|'));

                #region Set Default Connection For Tenant DB
                LogHandler.WriteLogs("Setting default connection for tenant DB.  ");
                // Builds default tenant database settings from the TenantDB connection string, its
                // provider name and the DBOwner app setting. A missing TenantDB entry or DBOwner
                // setting throws here, and the outer catch handles it.
                DefaultSetting setting = new DefaultSetting();
                setting.DefaultConnectionString = ConfigurationManager.ConnectionStrings["TenantDB"].ConnectionString;
                setting.DBProvider = ConfigurationManager.ConnectionStrings["TenantDB"].ProviderName;
                setting.DBOwner = ConfigurationManager.AppSettings["DBOwner"].ToString();
                // Options.Create wraps the settings as IOptions<DefaultSetting> for
                // DefaultConfig's constructor.
                DefaultConfig defaultConfig = new DefaultConfig(Options.Create(setting));
                #endregion

                #endregion

                #region [ Loop for Multiple Tenant Code ]


                // Each tenant runs inside its own try. One tenant's failure is recorded on its
                // status and on the job, and the loop then moves on to the next code.
                foreach (string tenantCode in tenantCodeArray)
                {
                    // Reset before each tenant, so a tenant with no tenant-code row does not
                    // inherit the previous tenant's customer and environment.
                    customer = string.Empty; environment = string.Empty;
                    JobStatus jobstatus = null;
                    try
                    {

                        #region [ Fetch Customer,Enviroment Detail ]
                        TeanantCodeMaster tcm = new TeanantCodeMaster();

                        List<WhereClause> lstclausetc = new List<WhereClause>();
                        List<Expression> lstexprtc = new List<Expression>();
                        // An exact match on TenantCode, unlike the LIKE patterns used for
                        // configuration.
                        lstexprtc.Add(new Expression(tenantCode, "string", "="));

                        lstclausetc.Add(new WhereClause("TenantCode", lstexprtc));

                        List<TenantCodeInfo> tci = tcm.GetTenantCodeInfo(lstclausetc);

                        // Only the first returned row is used when several rows share the code.
                        if (tci != null && tci.Count > 0)
                        {
                            customer = tci[0].Customer;
                            environment = tci[0].Environment;
                            LogHandler.WriteLogs(" Tenant Code : " + tenantCode + "(" + customer + " " + environment + ") ");
                        }


                        // Missing details are only logged. The tenant is still processed, and its
                        // JobStatus is requested with the empty customer or environment.
                        if (customer == "" || environment == "")
                            LogHandler.WriteLogs(" Tenant Code : " + tenantCode + " - Customer or environment details are not maintained in mstTenantCode.");


                        #endregion

                        #region [ Process Data For Analyser ]

                        // The status is fetched before processing, so a failure in
                        // ProcessDataForAnalyser still has a status to mark as not completed. If
                        // this call itself throws, jobstatus stays null and the tenant adds no
                        // status to the list.
                        jobstatus = jobmaster.GetJobstatus(customer, environment, eltavexJob.ExcecutionDateTime, eltavexJob.eltaVexJobID, job.JobID, product.ProductID);
                        // Company and module come from the same configuration for every tenant, so
                        // each tenant processes the same company list and module. Company may hold
                        // several names separated by commas.
                        string company = Convert.ToString(appconfig.getValueKeywithAppName(applicationconfig, "Company", "einspectionplus"));
                        string module = Convert.ToString(appconfig.getValueKeywithAppName(applicationconfig, "Module", "einspectionplus"));
                        // Returns the number of transaction ids seen across all companies of this
                        // tenant. Each id is counted whether or not it saved.
                        int count=ProcessDataForAnalyser(company, tenantCode, module);

                        #endregion

                        // Reached only when processing did not throw. AdditionalInfo holds the
                        // count as text, so 7 transactions give "7".
                        jobstatus.IsJobCompleted = true;
                        jobstatus.AdditionalInfo = Convert.ToString(count);
                    }
                    catch (Exception ex)
                    {
                        // Builds the message from the exception text plus the full inner
                        // exception, when there is one. The message is stored on both the job and
                        // this tenant's status.
                        string msg = ex.Message + (ex.InnerException != null ? " Inner exception : " + ex.InnerException.ToString() : "");
                        // One failed tenant marks the whole job unsuccessful. Each later failing
                        // tenant overwrites the job's ErrorMessage, so it ends up holding the last
                        // failure.
                        eltavexJob.IsSuccessful = false;
                        eltavexJob.ErrorMessage = msg;
                        if (jobstatus != null)
                        {
                            jobstatus.ErrorMessage = msg;
                            jobstatus.IsJobCompleted = false;
                        }
                        LogHandler.WriteLogs("Error fetching data for tenantcode: " + tenantCode + "., " + ex.Message);
                        LogHandler.WriteLogs(ex.StackTrace);
                    }
                    finally
                    {
                        // Only this tenant's own failure marks its status. The job's ErrorMessage
                        // then holds this tenant's error, set in the catch above. A tenant that got
                        // no status adds none.
                        if (jobstatus != null && !jobstatus.IsJobCompleted)
                        {
                            jobstatus.ErrorMessage = eltavexJob.ErrorMessage;
                            jobstatus.IsJobCompleted = false;
                            sendinstanceinfo = true;
                        }
                        if (jobstatuslist == null)
                            jobstatuslist = new List<JobStatus>();
                        if (jobstatus != null) jobstatuslist.Add(jobstatus);
                    }

                    LogHandler.WriteLogs(" Tenant Code : " + tenantCode + " - Processing completed for analysis.");
                }

                #endregion

                #region [ Save Job Log Details on Server ]
                // Posts only when the flag is set and at least one tenant produced a status.
                // Otherwise the else branch logs that nothing was sent, together with the flag's
                // value.
                if (sendinstanceinfo && jobstatuslist != null && jobstatuslist.Count > 0)
                {
                    LogHandler.WriteLogs("API call to save synced analysis data count list");
                    var postObject = JSONHelper.JsonSerializer<List<JobStatus>>(jobstatuslist);

                    string resultJson = RestClient.MakeRequest(postObject, eServiceAnalyticsBaseService + "JobStatus/add", true);

                    // A non-empty response is read back as a status list and replaces the local
                    // one. An empty response sets the local list to null.
                    if (resultJson != "")
                    {
                        LogHandler.WriteLogs("Save Complete.");
                        jobstatuslist = Newtonsoft.Json.JsonConvert.DeserializeObject<List<JobStatus>>(resultJson);
                    }
                    else
                    {
                        jobstatuslist = null;
                    }
                }
                else
                    LogHandler.WriteLogs("No any Transaction data to save. or sendinstanceinfo :" + sendinstanceinfo.ToString());

                #endregion


                LogHandler.WriteLogs("End - eInspection+ Analyzer - Utility");
            }
            catch (Exception ex)
            {
                // Only a stored job, one with a nonzero id, is marked failed. A failure before Add
                // leaves no record to mark, but the mail below is still sent.
                if (eltavexJob != null && eltavexJob.eltaVexJobID != 0)
                {
                    eltavexJob.IsSuccessful = false;
                    eltavexJob.ErrorMessage = ex.Message + (ex.InnerException != null ? " Inner exception : " + ex.InnerException.ToString() : "");
                }

                #region [ Log Exception ]
                // Log Exception                
                logException(ex);
                #endregion

                LogHandler.WriteLogs("Error - eInspection+ Analyzer");
            }
            finally
            {

                #region [ Update Job Log ]
                // The job is closed as completed even after a failure. Success or failure is
                // carried by IsSuccessful and ErrorMessage, which were set earlier. Without a
                // stored id, only a log line is written.
                if (eltavexJob != null && eltavexJob.eltaVexJobID != 0)
                {
                    eltavexJob.IsJobCompleted = true;
                    jobmaster.Update(eltavexJob);
                }
                else
                {
                    LogHandler.WriteLogs("Job Id not created yet.");
                }
                #endregion

                LogHandler.WriteLogs("End - eInspection+ Analyzer");
            }
        }

       

        /// <summary>
        /// Processes one tenant. For each comma-separated company it reads media path templates and
        /// a custom report base path from the form database, then lists the company's transaction
        /// ids. It reads each transaction and writes its media paths, additional info, answers and
        /// meter readings to the analyser database. Read and save failures for a single transaction
        /// are logged, recorded through SaveExceptionDetails and skipped. Anything else propagates
        /// to RunUtility's tenant catch. For example, companies "C1, C2" with 3 and 4 transactions
        /// return 7.
        /// </summary>
        private int ProcessDataForAnalyser(string lstStrCompany, string tenantCode, string module)
        {
            int count = 0;
            string logText;
            try {
            string CustomAPIBasePath = string.Empty;
                
            // An empty company setting skips all work and returns 0.
            if (lstStrCompany.Length > 0)
            {   
                // Names are trimmed where they are used, so "C1, C2" gives C1 and C2.
                string[] lstCompany = lstStrCompany.Split(',');
                TenantHelper objTenantHelper = new TenantHelper();
                LogHandler.WriteLogs(" Get and set tenant data - " + tenantCode + " ");
                // Tenant data supplies the per-application connection strings for both databases
                // used below. It is fetched once per tenant and shared by all companies.
                TenantData tentantData = objTenantHelper.GetTenantData(tenantCode);    
                
                for (int i = 0; i < lstCompany.Length; i++)
                {
                    List<string> lstTransactionIds = new List<string>();
                    List<AppConfig> lstpath = new List<AppConfig>();                    
                    string company = lstCompany[i].Trim();
                    CustomAPIBasePath = string.Empty;
                    // A new pair of helpers is built for every company from the same tenant data.
                    // The analyser database receives all writes and exception records; the form
                    // database serves all reads.
                    DBHelper analyzerDBHelper = new DBHelper(tentantData.GetAppConnectionstring("einspectionplusanalyzer"));

                    DBHelper formDBHelper = new DBHelper(tentantData.GetAppConnectionstring("eform"));
                    List<DbParameter> dbparams = new List<DbParameter>
                    {
                        formDBHelper.GetParameter(DBParameterLocal.Company, lstCompany[i].Trim()),
                        formDBHelper.GetParameter(DBParameterLocal.Module, module)
                    };

                    // The procedure returns two result sets. The first holds path rows keyed by
                    // BHLKey; the second holds rows whose Value column carries the custom report
                    // base path. The second set is read only when the first one has rows.
                    using (DbDataReader dataReader = formDBHelper.GetDataReader("eForms_Analyser_GetTransactionData", dbparams, CommandType.StoredProcedure, 30))
                    {
                        if (dataReader != null)
                        {
                            if (dataReader.HasRows == true)
                            {
                                while (dataReader.Read())
                                {
                                    AppConfig apc = new AppConfig();
                                    apc.ConfigKey = Convert.ToString(dataReader["BHLKey"]);
                                    apc.ConfigValue = Convert.ToString(dataReader["BHLPath"]);
                                    lstpath.Add(apc);
                                }
                                if (dataReader.NextResult())
                                {
                                    while (dataReader.Read())
                                    {
                                        // When several rows come back, the last row's Value wins.
                                        CustomAPIBasePath = Convert.ToString(dataReader["Value"]);
                                    }
                                }
                            }
                        }
                    }

                    // Per-company path sets. The M set is filled from the einspection_inspection
                    // key, FI from einspection_checkin and E from einspection_checkout. All of
                    // them stay empty when no key matches.
                    string ImagePathM = "";
                    string ImagePathFI = "";
                    string ImagePathE = "";
                    string ReportPathM = "";
                    string ReportPathFI = "";
                    string ReportPathE = "";
                    string VideoPathM = "";
                    string VideoPathFI = "";
                    string VideoPathE = "";
                    // Report paths come only from the custom base path and are never run through
                    // placeholder replacement. Without a custom path, all three stay empty.
                    if (CustomAPIBasePath != null && CustomAPIBasePath != "")
                    {
                        ReportPathM = CustomAPIBasePath;
                        ReportPathFI = CustomAPIBasePath;
                        ReportPathE = CustomAPIBasePath;
                    }
                    for (int i1 = 0; i1 < lstpath.Count; i1++)
                    {
                        // Keys are split on underscores, and only the first two parts are
                        // compared, lower-cased and trimmed. For example,
                        // "eInspection_CheckIn_Site1" gives "einspectioncheckin". Every key needs
                        // at least one underscore; a key without one throws here and fails the
                        // whole tenant.
                        string[] singlebhl = lstpath[i1].ConfigKey.Split('_');
                        if (singlebhl[0].ToLower().Trim()+ singlebhl[1].ToLower().Trim()== "einspectioninspection")
                        {
                            // Image and video folders are appended to the configured value.
                            // Placeholders such as {company} inside the value are kept and filled
                            // per transaction. If two keys map to the same set, the later row
                            // wins.
                            ImagePathM = lstpath[i1].ConfigValue + "\\File\\Image\\";
                            VideoPathM = lstpath[i1].ConfigValue + "\\File\\Video\\";
                        }
                        else if (singlebhl[0].ToLower().Trim() + singlebhl[1].ToLower().Trim() == "einspectioncheckin")
                        {
                            ImagePathFI= lstpath[i1].ConfigValue + "\\File\\Image\\";
                            VideoPathFI = lstpath[i1].ConfigValue + "\\File\\Video\\";
                        }
                        else if (singlebhl[0].ToLower().Trim() + singlebhl[1].ToLower().Trim() == "einspectioncheckout")
                        {
                            ImagePathE = lstpath[i1].ConfigValue + "\\File\\Image\\";
                            VideoPathE = lstpath[i1].ConfigValue + "\\File\\Video\\";
                        }                        
                    }
                    string ImagePath = "";
                    string ReportPath = "";
                    string VideoPath = "";
                    // Reads from the form database. The ids come back as strings and are passed
                    // back unchanged as procedure parameters.
                    lstTransactionIds = GetResponseLinesId(lstCompany[i].Trim(), formDBHelper);
                    LogHandler.WriteLogs(" Processing data for company - " + lstCompany[i] + ". Total Transactions - " + lstTransactionIds.Count.ToString());


                    for (int j = 0; j < lstTransactionIds.Count; j++)
                    {
                        // New instances for each transaction, so values from the previous
                        // transaction are not reused in this one's read.
                        TemplateInfo template = new TemplateInfo();
                        AdditionalInfo additionalInfo = new AdditionalInfo();
                        // Count is not reset per company, so the value returned is the total of
                        // transactions across companies.
                        count++;
                        string productCategory = string.Empty;
                        try
                        {
                            // Both the transaction id and the trimmed company name are sent.
                            List<DbParameter> transactionParams = new List<DbParameter> {
                            formDBHelper.GetParameter(DBParameterLocal.ResponseLinesID, lstTransactionIds[j]),
                            formDBHelper.GetParameter(DBParameterLocal.Company, lstCompany[i].Trim())
                            };
                            using (DbDataReader drTransaction = formDBHelper.GetDataReader("eForms_Analyser_GetTransactionRecord", transactionParams, CommandType.StoredProcedure, 30))
                            {
                                if (drTransaction != null)
                                {
                                    if (drTransaction.HasRows == true)
                                    {
                                        while (drTransaction.Read())
                                        {
                                            // MappingValue must contain '*'; the part before it
                                            // becomes the product category, so "A*B" gives "A".
                                            // Without '*', IndexOf returns -1, Substring throws,
                                            // and the catch below records the failure.
                                            productCategory = Convert.ToString(drTransaction["MappingValue"]);
                                            productCategory = productCategory.Substring(0, productCategory.IndexOf("*"));
                                            // Template and additional info are JSON columns. When
                                            // several rows come back, the values from the last row
                                            // are kept.
                                            template = DeserializeObjectUsingNewtonsoft<TemplateInfo>(drTransaction["TemplateJson"].ToString());
                                            additionalInfo = DeserializeObjectUsingNewtonsoft<AdditionalInfo>(drTransaction["AdditionalInfo"].ToString());
                                            // Set after deserializing, so these column values
                                            // replace whatever TemplateJson held for the same
                                            // properties.
                                            template.ResponseLinesID = Convert.ToInt32(drTransaction["TransactionId"]);
                                            template.Company = Convert.ToString(drTransaction["Company"]);
                                            template.ServiceCenter = Convert.ToString(drTransaction["ServiceCenter"]);
                                            // Unit, serial and model come from the additional-info
                                            // JSON, not from columns. That object must be non-null
                                            // here.
                                            template.UnitNo = Convert.ToString(additionalInfo.unitNo);
                                            template.SerialNo = Convert.ToString(additionalInfo.SerialNumber);
                                            template.Model = Convert.ToString(additionalInfo.Model);
                                            // A category of "all", in any letter case, is stored
                                            // as an empty string.
                                            template.ProductCategory = productCategory.ToLower() == "all" ? "" : productCategory;
                                            // isActive is taken from the IsSubmitted column.
                                            template.isActive = Convert.ToBoolean(drTransaction["IsSubmitted"]);
                                            template.activityTypeId = Convert.ToInt32(drTransaction["ActivityTypeId"]);
                                            template.UserId = Convert.ToString(drTransaction["UserId"]);
                                            // EmployeeId and UserId both take the UserId column.
                                            template.EmployeeId= Convert.ToString(drTransaction["UserId"]);

                                            template.CreatedOn = Convert.ToDateTime(drTransaction["CreatedOn"]);                                           
                                            // A null or DBNull ModifiedOn leaves modifiedOn at
                                            // whatever value TemplateInfo holds.
                                            if(drTransaction["ModifiedOn"] != null && drTransaction["ModifiedOn"] != DBNull.Value)
                                            template.modifiedOn = Convert.ToDateTime(drTransaction["ModifiedOn"]);
                                        }
                                    }

                                }


                            }
                        }
                        catch (Exception e)
                        {
                            // A failed read is logged and then recorded in the analyser database
                            // under the SaveTransactionData procedure name, with the transaction
                            // id as request data. Processing continues to the save check below.
                            logText = "Exception occured while getting data for ResponseLineId : " + Convert.ToString(lstTransactionIds[j]);
                            LogHandler.WriteLogs(logText + "\n Error Message: " + e.Message + "\n Error stack trace: " + e.StackTrace);
                            List<DbParameter> dbExceptionParams = new List<DbParameter> {
                                analyzerDBHelper.GetParameter(DBParameterLocal.Source, e.Source),
                                analyzerDBHelper.GetParameter(DBParameterLocal.Message, e.Message),
                                analyzerDBHelper.GetParameter(DBParameterLocal.StackTrace, e.StackTrace),
                                analyzerDBHelper.GetParameter(DBParameterLocal.ExceptionType, Convert.ToString(e.InnerException)),
                                analyzerDBHelper.GetParameter(DBParameterLocal.ProcedureName, "SaveTransactionData"),
                                analyzerDBHelper.GetParameter(DBParameterLocal.RequestData, lstTransactionIds[j])
                            };
                            analyzerDBHelper.ExecuteNonQuery("SaveExceptionDetails", dbExceptionParams, CommandType.StoredProcedure);
                        }

                        // Saving runs only when the read set a positive ResponseLinesID.
                        if (template.ResponseLinesID > 0)
                        {
                            try {
                                // The activity type picks the path set: 2 uses the FI paths, 3 the
                                // M paths and 4 the E paths. Other values do not assign ImagePath,
                                // ReportPath or VideoPath in this step.
                                if (Convert.ToString(template.activityTypeId) == "2" )
                                {
                                    ImagePath = ImagePathFI;
                                    ReportPath = ReportPathFI;
                                    VideoPath = VideoPathFI;
                                    // Placeholders are filled only when the transaction has a unit
                                    // number, and the replacements are case-sensitive. For
                                    // example, srv\{company}\{unitnumber}\File\Image\ with company
                                    // C1 and unit U7 becomes srv\C1\U7\File\Image\. The report
                                    // path is not touched.
                                    if (!string.IsNullOrEmpty(template.UnitNo))
                                    {
                                        if (ImagePathFI != null)
                                        {
                                            ImagePath = ImagePathFI.Replace("{unitnumber}", template.UnitNo).Replace("{company}", template.Company)
                                        .Replace("{servicecenter}", template.ServiceCenter).Replace("{serialnumber}", template.SerialNo).Replace("{transactionid}", (template.ResponseLinesID).ToString());
                                            VideoPath = VideoPathFI.Replace("{unitnumber}", template.UnitNo).Replace("{company}", template.Company)
                                        .Replace("{servicecenter}", template.ServiceCenter).Replace("{serialnumber}", template.SerialNo).Replace("{transactionid}", (template.ResponseLinesID).ToString());
                                        }
                                    }
                                    else
                                    {
                                        // Without a unit number, the path templates are stored as
                                        // they are, placeholders included.
                                        ImagePath = ImagePathFI;
                                        ReportPath = ReportPathFI;
                                        VideoPath = VideoPathFI;
                                    }
                                }
                                else if (Convert.ToString(template.activityTypeId) == "3" )
                                {
                                    ImagePath = ImagePathM;
                                    ReportPath = ReportPathM;
                                    VideoPath = VideoPathM;
                                    if (!string.IsNullOrEmpty(template.UnitNo))
                                    {
                                        if (ImagePathM != null)
                                        {
                                            ImagePath = ImagePathM.Replace("{unitnumber}", template.UnitNo).Replace("{company}", template.Company)
                                        .Replace("{servicecenter}", template.ServiceCenter).Replace("{serialnumber}", template.SerialNo).Replace("{transactionid}", (template.ResponseLinesID).ToString());
                                            VideoPath = VideoPathM.Replace("{unitnumber}", template.UnitNo).Replace("{company}", template.Company)
                                        .Replace("{servicecenter}", template.ServiceCenter).Replace("{serialnumber}", template.SerialNo).Replace("{transactionid}", (template.ResponseLinesID).ToString());
                                        }
                                    }
                                    else
                                    {

                                        ImagePath = ImagePathM;
                                        ReportPath = ReportPathM;
                                        VideoPath = VideoPathM;
                                    }
                                }
                                else if (Convert.ToString(template.activityTypeId) == "4" )
                                {
                                    ImagePath = ImagePathE;
                                    ReportPath = ReportPathE;
                                    VideoPath = VideoPathE;
                                    if (!string.IsNullOrEmpty(template.UnitNo))
                                    {
                                        if (ImagePathE != null)
                                        {
                                            ImagePath = ImagePathE.Replace("{unitnumber}", template.UnitNo).Replace("{company}", template.Company)
                                        .Replace("{servicecenter}", template.ServiceCenter).Replace("{serialnumber}", template.SerialNo).Replace("{transactionid}", (template.ResponseLinesID).ToString());
                                            VideoPath = VideoPathE.Replace("{unitnumber}", template.UnitNo).Replace("{company}", template.Company)
                                        .Replace("{servicecenter}", template.ServiceCenter).Replace("{serialnumber}", template.SerialNo).Replace("{transactionid}", (template.ResponseLinesID).ToString());
                                        }
                                    }
                                    else
                                    {
                                        ImagePath = ImagePathE;
                                        ReportPath = ReportPathE;
                                        VideoPath = VideoPathE;
                                    }
                                }                               





                                // One media row per transaction. It carries question id 0 and the
                                // activity type as the form master id.
                                List<DbParameter> dbparamsMD = new List<DbParameter> {
                            analyzerDBHelper.GetParameter(DBParameterLocal.ImageBasePath, ImagePath),
                            analyzerDBHelper.GetParameter(DBParameterLocal.ReportBasePath, ReportPath),
                            analyzerDBHelper.GetParameter(DBParameterLocal.VideoBasePath, VideoPath),
                                analyzerDBHelper.GetParameter(DBParameterLocal.ResponseLinesID, template.ResponseLinesID),
                                analyzerDBHelper.GetParameter(DBParameterLocal.FormMasterId, template.activityTypeId),
                                analyzerDBHelper.GetParameter(DBParameterLocal.QuestionId, 0)

                                };
                                // Written before any answer row, so each transaction's media paths
                                // are stored even if a later answer save throws.
                                analyzerDBHelper.ExecuteNonQuery("Analyser_SaveMediaDetails", dbparamsMD, CommandType.StoredProcedure);


                                int qCount = 0, caCount = 0, qcnt = 0;

                                if (additionalInfo != null)
                                {
                                   
                                    #region Save Additional Info


                                    // Each non-empty additional-info field becomes its own row
                                    // with question id 0, answer id 0, category AdditionalInfo and
                                    // the field name as question text. The thirteen fields are
                                    // saved in this fixed order, and null or empty ones are
                                    // skipped.
                                    if (additionalInfo.SequenceNo != null && additionalInfo.SequenceNo != "")
                                    {
                                        string questionId = ""; string questionText = ""; string answerId = ""; string answerText = ""; string fieldtype = ""; string comment = ""; bool IsMissing = false; string QuestionCategory = ""; string answerType = "";
                                        questionId = "0";
                                        questionText = "SequenceNo";
                                        answerId = "0";
                                        answerText = additionalInfo.SequenceNo;
                                        QuestionCategory = "AdditionalInfo";
                                        int res = SaveData(template, questionId, questionText, answerId, answerText, fieldtype, comment, ReportPath, ImagePath, answerType, QuestionCategory, VideoPath, analyzerDBHelper);
                                    }
                                    if (additionalInfo.SONumber != null && additionalInfo.SONumber != "")
                                    {
                                        string questionId = ""; string questionText = ""; string answerId = ""; string answerText = ""; string fieldtype = ""; string comment = ""; bool IsMissing = false; string QuestionCategory = ""; string answerType = "";
                                        questionId = "0";
                                        questionText = "SONumber";
                                        answerId = "0";
                                        answerText = additionalInfo.SONumber;
                                        QuestionCategory = "AdditionalInfo";
                                        int res = SaveData(template, questionId, questionText, answerId, answerText, fieldtype, comment, ReportPath, ImagePath, answerType, QuestionCategory, VideoPath, analyzerDBHelper);
                                    }
                                    if (additionalInfo.unitNo != null && additionalInfo.unitNo != "")
                                    {
                                        string questionId = ""; string questionText = ""; string answerId = ""; string answerText = ""; string fieldtype = ""; string comment = ""; bool IsMissing = false; string QuestionCategory = ""; string answerType = "";
                                        questionId = "0";
                                        questionText = "unitNo";
                                        answerId = "0";
                                        answerText = additionalInfo.unitNo;
                                        QuestionCategory = "AdditionalInfo";
                                        int res = SaveData(template, questionId, questionText, answerId, answerText, fieldtype, comment, ReportPath, ImagePath, answerType, QuestionCategory, VideoPath, analyzerDBHelper);
                                    }
                                    if (additionalInfo.SOSNumber != null && additionalInfo.SOSNumber != "")
                                    {
                                        string questionId = ""; string questionText = ""; string answerId = ""; string answerText = ""; string fieldtype = ""; string comment = ""; bool IsMissing = false; string QuestionCategory = ""; string answerType = "";
                                        questionId = "0";
                                        questionText = "SOSNumber";
                                        answerId = "0";
                                        answerText = additionalInfo.SOSNumber;
                                        QuestionCategory = "AdditionalInfo";
                                        int res = SaveData(template, questionId, questionText, answerId, answerText, fieldtype, comment, ReportPath, ImagePath, answerType, QuestionCategory, VideoPath, analyzerDBHelper);
                                    }
                                    if (additionalInfo.UserName != null && additionalInfo.UserName != "")
                                    {
                                        string questionId = ""; string questionText = ""; string answerId = ""; string answerText = ""; string fieldtype = ""; string comment = ""; bool IsMissing = false; string QuestionCategory = ""; string answerType = "";
                                        questionId = "0";
                                        questionText = "UserName";
                                        answerId = "0";
                                        answerText = additionalInfo.UserName;
                                        QuestionCategory = "AdditionalInfo";
                                        int res = SaveData(template, questionId, questionText, answerId, answerText, fieldtype, comment, ReportPath, ImagePath, answerType, QuestionCategory, VideoPath, analyzerDBHelper);
                                    }
                                    if (additionalInfo.TimeZoneOffset != null && additionalInfo.TimeZoneOffset != "")
                                    {
                                        string questionId = ""; string questionText = ""; string answerId = ""; string answerText = ""; string fieldtype = ""; string comment = ""; bool IsMissing = false; string QuestionCategory = ""; string answerType = "";
                                        questionId = "0";
                                        questionText = "TimeZoneOffset";
                                        answerId = "0";
                                        answerText = additionalInfo.TimeZoneOffset;
                                        QuestionCategory = "AdditionalInfo";
                                        int res = SaveData(template, questionId, questionText, answerId, answerText, fieldtype, comment, ReportPath, ImagePath, answerType, QuestionCategory, VideoPath, analyzerDBHelper);
                                    }
                                    if (additionalInfo.PositionNo != null && additionalInfo.PositionNo != "")
                                    {
                                        string questionId = ""; string questionText = ""; string answerId = ""; string answerText = ""; string fieldtype = ""; string comment = ""; bool IsMissing = false; string QuestionCategory = ""; string answerType = "";
                                        questionId = "0";
                                        questionText = "PositionNo";
                                        answerId = "0";
                                        answerText = additionalInfo.PositionNo;
                                        QuestionCategory = "AdditionalInfo";
                                        int res = SaveData(template, questionId, questionText, answerId, answerText, fieldtype, comment, ReportPath, ImagePath, answerType, QuestionCategory, VideoPath, analyzerDBHelper);
                                    }
                                    if (additionalInfo.rentalContractNo != null && additionalInfo.rentalContractNo != "")
                                    {
                                        string questionId = ""; string questionText = ""; string answerId = ""; string answerText = ""; string fieldtype = ""; string comment = ""; bool IsMissing = false; string QuestionCategory = ""; string answerType = "";
                                        questionId = "0";
                                        questionText = "rentalContractNo";
                                        answerId = "0";
                                        answerText = additionalInfo.rentalContractNo;
                                        QuestionCategory = "AdditionalInfo";
                                        int res = SaveData(template, questionId, questionText, answerId, answerText, fieldtype, comment, ReportPath, ImagePath, answerType, QuestionCategory, VideoPath, analyzerDBHelper);
                                    }
                                    if (additionalInfo.EquipmentType != null && additionalInfo.EquipmentType != "")
                                    {
                                        string questionId = ""; string questionText = ""; string answerId = ""; string answerText = ""; string fieldtype = ""; string comment = ""; bool IsMissing = false; string QuestionCategory = ""; string answerType = "";
                                        questionId = "0";
                                        questionText = "EquipmentType";
                                        answerId = "0";
                                        answerText = additionalInfo.EquipmentType;
                                        QuestionCategory = "AdditionalInfo";
                                        int res = SaveData(template, questionId, questionText, answerId, answerText, fieldtype, comment, ReportPath, ImagePath, answerType, QuestionCategory, VideoPath, analyzerDBHelper);
                                    }
                                    if (additionalInfo.SerialNumber != null && additionalInfo.SerialNumber != "")
                                    {
                                        string questionId = ""; string questionText = ""; string answerId = ""; string answerText = ""; string fieldtype = ""; string comment = ""; bool IsMissing = false; string QuestionCategory = ""; string answerType = "";
                                        questionId = "0";
                                        questionText = "SerialNumber";
                                        answerId = "0";
                                        answerText = additionalInfo.SerialNumber;
                                        QuestionCategory = "AdditionalInfo";
                                        int res = SaveData(template, questionId, questionText, answerId, answerText, fieldtype, comment, ReportPath, ImagePath, answerType, QuestionCategory, VideoPath, analyzerDBHelper);
                                    }
                                    if (additionalInfo.Model != null && additionalInfo.Model != "")
                                    {
                                        string questionId = ""; string questionText = ""; string answerId = ""; string answerText = ""; string fieldtype = ""; string comment = ""; bool IsMissing = false; string QuestionCategory = ""; string answerType = "";
                                        questionId = "0";
                                        questionText = "Model";
                                        answerId = "0";
                                        answerText = additionalInfo.Model;
                                        QuestionCategory = "AdditionalInfo";
                                        int res = SaveData(template, questionId, questionText, answerId, answerText, fieldtype, comment, ReportPath, ImagePath, answerType, QuestionCategory, VideoPath, analyzerDBHelper);
                                    }
                                    if (additionalInfo.ModelDescription != null && additionalInfo.ModelDescription != "")
                                    {
                                        string questionId = ""; string questionText = ""; string answerId = ""; string answerText = ""; string fieldtype = ""; string comment = ""; bool IsMissing = false; string QuestionCategory = ""; string answerType = "";
                                        questionId = "0";
                                        questionText = "ModelDescription";
                                        answerId = "0";
                                        answerText = additionalInfo.ModelDescription;
                                        QuestionCategory = "AdditionalInfo";
                                        int res = SaveData(template, questionId, questionText, answerId, answerText, fieldtype, comment, ReportPath, ImagePath, answerType, QuestionCategory, VideoPath, analyzerDBHelper);
                                    }
                                    if (additionalInfo.Customer != null && additionalInfo.Customer != "")
                                    {
                                        string questionId = ""; string questionText = ""; string answerId = ""; string answerText = ""; string fieldtype = ""; string comment = ""; bool IsMissing = false; string QuestionCategory = ""; string answerType = "";
                                        questionId = "0";
                                        questionText = "Customer";
                                        answerId = "0";
                                        answerText = additionalInfo.Customer;
                                        QuestionCategory = "AdditionalInfo";
                                        int res = SaveData(template, questionId, questionText, answerId, answerText, fieldtype, comment, ReportPath, ImagePath, answerType, QuestionCategory, VideoPath, analyzerDBHelper);
                                    }
                                    #endregion
                                }
                                // The template's answers are saved first, then the meter readings
                                // from its dynamic field data.
                                if (template != null)
                                {
                                    #region             TemplateInfo

                                    bool IsFIRequired = false;
                                    bool IsMeterRequired = false;
                                    int CountTrueForFormType = 0;
                                    bool IsSignRequired = false;
                                    // The meter reading counters last for the whole transaction,
                                    // so numbering continues across categories. The first "Current
                                    // Meter Reading" dependant is saved as "Current Meter
                                    // Reading1" and the next as "Current Meter Reading2".
                                    int CurrentReading = 1;
                                    int LastReading = 1;


                                    #region SaveQusAns


                                    // qCount counts the template's categories. The list must not
                                    // be null, since a foreach over null throws and the save catch
                                    // below records it.
                                    foreach (QuestionCategoryInfo QCI in template.questionCategoryInfo)
                                    {
                                        qCount++;
                                        // A category with any question whose answerTypeId is "25"
                                        // sets IsSignRequired for that category. The flag is
                                        // recomputed for each category.
                                        if (QCI.questionInfo.Where(x => x.answerTypeId == "25").FirstOrDefault() != null)
                                        {
                                            IsSignRequired = true;
                                        }
                                        else
                                            IsSignRequired = false;
                                        if (IsSignRequired)
                                        {

                                            // With the flag set, the category's question count
                                            // minus one is divided by four using integer division,
                                            // so 9 questions give 8/4 = 2. Once set, IsFIRequired
                                            // stays true for the rest of the transaction.
                                            int CountSet = QCI.questionInfo.Count() - 1;
                                            caCount = CountSet / 4;
                                            IsFIRequired = true;
                                        }



                                        // Each question is routed by category name and answer
                                        // type. The branch it takes decides how many rows it
                                        // produces.
                                        foreach (QuestionInfo QI in QCI.questionInfo)
                                        {
                                            string questionId = ""; string questionText = ""; string answerId = ""; string answerText = ""; string fieldtype = ""; string comment = ""; bool IsMissing = false; string QuestionCategory = ""; string answerType = "";
                                            // Outside the Meter Reading category, text, date,
                                            // drop-down and multi-line questions save one row.
                                            // Only the first selected option is used, and only
                                            // when its value is not null; otherwise the answer id
                                            // and text go out empty. A selectedOption list that is
                                            // present but empty throws on [0], and the save catch
                                            // skips the rest of the transaction.
                                            if (QCI.questionCategoryName != "Meter Reading" && (QI.answerType == "CtrlTextBox" || QI.answerType == "CtrlDate" || QI.answerType == "CtrlDropDown" || QI.answerType == "CtrlMultiLineTextBox"))
                                            {
                                                questionId = Convert.ToString(QI.questionId);
                                                questionText = Convert.ToString(QI.questionText);

                                                fieldtype = Convert.ToString(QI.answerType);

                                                if (QI.selectedOption != null)
                                                {
                                                    if (QI.selectedOption[0].value != null)
                                                    {
                                                        answerId = Convert.ToString(QI.selectedOption[0].key);
                                                        answerText = Convert.ToString(QI.selectedOption[0].value);
                                                    }
                                                }

                                                answerType = Convert.ToString(QI.answerType);
                                                comment = Convert.ToString(QI.comment);                                              
                                                QuestionCategory = Convert.ToString(QCI.questionCategoryName);
                                                int res = SaveData(template, questionId, questionText, answerId, answerText, fieldtype, comment, ReportPath, ImagePath, answerType, QuestionCategory, VideoPath, analyzerDBHelper);
                                                // Dependant questions under every option are saved
                                                // after the question itself.
                                                CheckForDepdantQuestion(QI, QCI, template, ImagePath, ReportPath, VideoPath, analyzerDBHelper);
                                                IsMissing = true;
                                            }
                                            else if (QCI.questionCategoryName != "Meter Reading" && QI.answerType == "CtrlRadioButton")
                                            {
                                                // Radio questions outside Meter Reading save one row
                                                // per selected option, each with that option's own
                                                // comment. With no selection nothing is saved for
                                                // the question itself, but its dependants still are.
                                                questionId = Convert.ToString(QI.questionId);
                                                questionText = Convert.ToString(QI.questionText);
                                                fieldtype = Convert.ToString(QI.answerType);
                                                if (QI.selectedOption != null)
                                                {
                                                    foreach (var selected in QI.selectedOption)
                                                    {
                                                        answerId = Convert.ToString(selected.key);
                                                        answerText = Convert.ToString(selected.value);
                                                        answerType = Convert.ToString(QI.answerType);
                                                        comment = Convert.ToString(selected.comment);
                                                        QuestionCategory = Convert.ToString(QCI.questionCategoryName);
                                                        int res = SaveData(template, questionId, questionText, answerId, answerText, fieldtype, comment, ReportPath, ImagePath, answerType, QuestionCategory, VideoPath, analyzerDBHelper);

                                                    }
                                                }


                                                CheckForDepdantQuestion(QI, QCI, template, ImagePath, ReportPath, VideoPath, analyzerDBHelper);
                                                IsMissing = true;
                                            }
                                            else if (QI.answerType == "CtrlCheckBox")
                                            {
                                                // Check boxes are handled the same way in every
                                                // category, Meter Reading included, because this
                                                // test does not look at the category.
                                                questionId = Convert.ToString(QI.questionId);
                                                questionText = Convert.ToString(QI.questionText);
                                                fieldtype = Convert.ToString(QI.answerType);
                                                if (QI.selectedOption != null)
                                                {

                                                    foreach (var selected in QI.selectedOption)
                                                    {
                                                        answerId = Convert.ToString(selected.key);
                                                        answerText = Convert.ToString(selected.value);
                                                        answerType = Convert.ToString(QI.answerType);
                                                        comment = Convert.ToString(selected.comment);
                                                        QuestionCategory = Convert.ToString(QCI.questionCategoryName);
                                                        int res = SaveData(template, questionId, questionText, answerId, answerText, fieldtype, comment, ReportPath, ImagePath, answerType, QuestionCategory, VideoPath, analyzerDBHelper);
                                                    }
                                                }

                                                CheckForDepdantQuestion(QI, QCI, template, ImagePath, ReportPath, VideoPath, analyzerDBHelper);
                                                IsMissing = true;
                                            }
                                            else
                                            {
                                                // The questions left here are linked-id questions in
                                                // any category, Meter Reading questions other than
                                                // check boxes, and other answer types outside Meter
                                                // Reading. Only linked-id questions set IsMissing,
                                                // so only they reach the general save at the bottom.
                                                // The rest save nothing unless they are handled as
                                                // Meter Replaced.
                                                if (QI.answerType == "CtrlLinkedId")
                                                {
                                                    questionId = Convert.ToString(QI.questionId);
                                                    questionText = Convert.ToString(QI.questionText);
                                                    fieldtype = Convert.ToString(QI.answerType);
                                                    // The answer id carries the question's answerTypeId.
                                                    // The linked records themselves are read from the
                                                    // selected option after the row is saved.
                                                    answerId = Convert.ToString(QI.answerTypeId);
                                                    answerType = Convert.ToString(QI.answerType);
                                                    IsMissing = true;
                                                }
                                                else if (QCI.questionCategoryName == "Meter Reading")
                                                {
                                                    // A Meter Replaced answer of yes or no, in any
                                                    // letter case, saves the dependant questions of
                                                    // every option as MeterReading rows, not only those
                                                    // of the chosen option. It then skips the general
                                                    // save with continue. Any other answer falls through
                                                    // and saves nothing, because IsMissing is still
                                                    // false.
                                                    if (QI.questionText == "Meter Replaced")
                                                    {
                                                        if (QI.selectedOption[0].value != null)
                                                        {
                                                            if (QI.selectedOption[0].value.ToString().ToLower() == "yes")
                                                            {
                                                                if (QI.options != null)
                                                                {
                                                                    foreach (var O in QI.options)
                                                                    {
                                                                        if (O.dependantQuestion != null)
                                                                        {
                                                                            foreach (var DQ in O.dependantQuestion)
                                                                            {
                                                                                questionId = "0";
                                                                                // Current and last meter readings get separate
                                                                                // counters appended to their question text. Rows
                                                                                // saved here use category MeterReading without a
                                                                                // space, while the test above matches the category
                                                                                // name "Meter Reading".
                                                                                if (Convert.ToString(DQ.questionText).ToLower() == "current meter reading")
                                                                                {
                                                                                    questionText = Convert.ToString(DQ.questionText) + Convert.ToString(CurrentReading);
                                                                                    CurrentReading++;

                                                                                }
                                                                                else if (Convert.ToString(DQ.questionText).ToLower() == "last meter reading")
                                                                                {
                                                                                    questionText = Convert.ToString(DQ.questionText) + Convert.ToString(LastReading);
                                                                                    LastReading++;
                                                                                }
                                                                                fieldtype = "";
                                                                                answerId = "0";
                                                                                if (DQ.selectedOption != null)
                                                                                {
                                                                                    if (DQ.selectedOption[0].value != null)

                                                                                        answerText = Convert.ToString(DQ.selectedOption[0].value);

                                                                                }
                                                                                answerType = "";
                                                                                IsMissing = true;
                                                                                comment = "";
                                                                                QuestionCategory = "MeterReading";
                                                                                int res = SaveData(template, questionId, questionText, answerId, answerText, fieldtype, comment, ReportPath, ImagePath, answerType, QuestionCategory, VideoPath, analyzerDBHelper);
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                                continue;
                                                            }
                                                            else if (QI.selectedOption[0].value.ToString().ToLower() == "no")
                                                            {
                                                                // The no branch repeats the yes branch step for step
                                                                // and shares the same counters.
                                                                if (QI.options != null)
                                                                {
                                                                    foreach (var O in QI.options)
                                                                    {
                                                                        if (O.dependantQuestion != null)
                                                                        {
                                                                            foreach (var DQ in O.dependantQuestion)
                                                                            {

                                                                                questionId = "0";
                                                                                if (Convert.ToString(DQ.questionText).ToLower() == "current meter reading")
                                                                                {
                                                                                    questionText = Convert.ToString(DQ.questionText) + Convert.ToString(CurrentReading);
                                                                                    CurrentReading++;
                                                                                }
                                                                                else if (Convert.ToString(DQ.questionText).ToLower() == "last meter reading")
                                                                                {
                                                                                    questionText = Convert.ToString(DQ.questionText) + Convert.ToString(LastReading);
                                                                                    LastReading++;
                                                                                }
                                                                                fieldtype = "";
                                                                                answerId = "0";
                                                                                if (DQ.selectedOption != null)
                                                                                {
                                                                                    if (DQ.selectedOption[0].value != null)

                                                                                        answerText = Convert.ToString(DQ.selectedOption[0].value);
                                                                                }
                                                                                answerType = "";
                                                                                IsMissing = true;
                                                                                comment = "";
                                                                                QuestionCategory = "MeterReading";
                                                                                int res = SaveData(template, questionId, questionText, answerId, answerText, fieldtype, comment, ReportPath, ImagePath, answerType, QuestionCategory, VideoPath, analyzerDBHelper);
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                                continue;
                                                            }
                                                        }
                                                    }
                                                }

                                                comment = Convert.ToString(QI.comment);
                                                QuestionCategory = Convert.ToString(QCI.questionCategoryName);
                                                // Only linked-id questions arrive here with
                                                // IsMissing set.
                                                if (IsMissing)
                                                {
                                                    int res = SaveData(template, questionId, questionText, answerId, answerText, fieldtype, comment, ReportPath, ImagePath, answerType, QuestionCategory, VideoPath, analyzerDBHelper);
                                                    // For a linked-id question, the saved row's id (res)
                                                    // links the attachment rows. A result of 0 means
                                                    // SaveData failed, and no attachments are written.
                                                    if (QI.answerType == "CtrlLinkedId")
                                                    {
                                                        if (res > 0)
                                                        {
                                                            if (QI.selectedOption != null)
                                                            {
                                                                List<LinkedId> lstLinkedId = new List<LinkedId>();
                                                                // The first selected option's value holds a JSON
                                                                // array of linked records. Each record becomes one
                                                                // SaveTransactionAttachmentData call, with the RFID
                                                                // tag number sent as an empty string.
                                                                lstLinkedId = DeserializeObjectUsingNewtonsoft<List<LinkedId>>(Convert.ToString(QI.selectedOption[0].value));
                                                                for (int i2 = 0; i2 < lstLinkedId.Count; i2++)
                                                                {

                                                                    List<DbParameter> dbparamsLD = new List<DbParameter> {
                                                        analyzerDBHelper.GetParameter(DBParameterLocal.TrnDtlId, res),
                                                        analyzerDBHelper.GetParameter(DBParameterLocal.QuestionId, questionId),
                                                        analyzerDBHelper.GetParameter(DBParameterLocal.ResponseLinesID, template.ResponseLinesID),
                                                        analyzerDBHelper.GetParameter(DBParameterLocal.Comment, lstLinkedId[i2].comment),
                                                        analyzerDBHelper.GetParameter(DBParameterLocal.IsMissing, lstLinkedId[i2].isMissing),
                                                        analyzerDBHelper.GetParameter(DBParameterLocal.Description, lstLinkedId[i2].description),
                                                        analyzerDBHelper.GetParameter(DBParameterLocal.RFIDTagNumber, ""),
                                                        analyzerDBHelper.GetParameter(DBParameterLocal.SerialNo, lstLinkedId[i2].serialNo),
                                                        analyzerDBHelper.GetParameter(DBParameterLocal.UnitNo, lstLinkedId[i2].unitNo)

                                                                    };
                                                                    analyzerDBHelper.ExecuteNonQuery("SaveTransactionAttachmentData", dbparamsLD, CommandType.StoredProcedure);
                                                                }


                                                            }
                                                        }
                                                    }

                                                    if (System.Configuration.ConfigurationManager.AppSettings["IsLogRequired"] == "true")
                                                    {
                                                        string meterLog = "";
                                                        meterLog = "\nResponseLineId: " + template.ResponseLinesID.ToString() + " QuestionId :" + questionId;
                                                    }

                                                }
                                            }
                                        }
                                    }
                                    #endregion
                                    #region  [ Save Meter Reading Dynamic Data ]

                                    // Meter values from dynamicFieldData are saved as MeterReading
                                    // rows, using each item's key as the question text and its
                                    // value as the answer text.
                                    if (template.dynamicFieldData != null)
                                    {
                                        

                                        if (template.dynamicFieldData.ContainsKey("MeterReading"))
                                        {

                                            foreach (var Meterdata in template.dynamicFieldData.Where(x => x.Key == "MeterReading").Select(x => x.Value))
                                            {


                                                foreach (var item in Meterdata)
                                                {

                                                    // Any key containing "currentreading", in any letter
                                                    // case, is skipped. Every other item under the
                                                    // MeterReading entry is saved.
                                                    if (!item.key.ToLower().Contains("currentreading"))
                                                    {
                                                        string questionId = ""; string questionText = ""; string answerId = ""; string answerText = ""; string fieldtype = ""; string comment = ""; bool IsMissing = false; string QuestionCategory = ""; string answerType = "";
                                                        questionId = "0";
                                                        questionText = item.key;
                                                        fieldtype = "";
                                                        answerId = "0";
                                                        answerText = Convert.ToString(item.value);                                                        

                                                        comment = "";
                                                        QuestionCategory = "MeterReading";

                                                        int res1 = SaveData(template, questionId, questionText, answerId, answerText, fieldtype, comment, ReportPath, ImagePath, answerType, QuestionCategory, VideoPath, analyzerDBHelper);

                                                    }
                                                }
                                            }

                                        }

                                    }
                                    #endregion                                                    
                                    #endregion
                                }
                            }catch(Exception e)
                            {
                                // A save failure stops the remaining steps for this transaction
                                // only. Rows that SaveData already wrote stay in place, and the
                                // failure is logged and recorded before the next transaction
                                // starts.
                                logText = "\nException occured while saving ResponseLineId : " + Convert.ToString(template.ResponseLinesID);
                                LogHandler.WriteLogs(logText + "\n Error Message: " + e.Message + "\n Error stack trace: " + e.StackTrace);
                                List<DbParameter> dbExceptionParams = new List<DbParameter> {
                                
                                analyzerDBHelper.GetParameter(DBParameterLocal.Source, e.Source),
                                analyzerDBHelper.GetParameter(DBParameterLocal.Message, e.Message),
                                analyzerDBHelper.GetParameter(DBParameterLocal.StackTrace, e.StackTrace),
                                analyzerDBHelper.GetParameter(DBParameterLocal.ExceptionType, Convert.ToString(e.InnerException)),
                                analyzerDBHelper.GetParameter(DBParameterLocal.ProcedureName, "SaveTransactionData"),
                                analyzerDBHelper.GetParameter(DBParameterLocal.RequestData, template.ResponseLinesID)
                            };
                                analyzerDBHelper.ExecuteNonQuery("SaveExceptionDetails", dbExceptionParams, CommandType.StoredProcedure);

                            }
                        }
                    }
                }

            }
            }
            catch (Exception ex)
            {
                // Rethrown unchanged, so RunUtility's tenant catch marks the tenant failed. The
                // count reached so far is not returned.
                throw;
            }
            return count;
        }

       

        /// <summary>
        /// Returns the company's transaction ids as strings, in reader order. The list is empty
        /// when the procedure returns no reader or no rows, and errors are rethrown to the caller.
        /// </summary>
        public List<string> GetResponseLinesId(string company, DBHelper dBHelper)
        {
            List<string> responseLinesId = new List<string>();
            try
            {
                List<DbParameter> dBParams = new List<DbParameter> { dBHelper.GetParameter(eltavex.Common.Data.DBParameterLocal.Company, company) };
                // The reader is disposed by the using block once the ids are copied out, before
                // the list is returned.
                using (DbDataReader dataReader = dBHelper.GetDataReader("eForms_Analyser_GetTransactionId", dBParams, CommandType.StoredProcedure, 30))
                {
                    if (dataReader != null)
                    {
                        if (dataReader.HasRows == true)
                        {
                            while (dataReader.Read())
                            {

                                responseLinesId.Add(Convert.ToString(dataReader["TransactionId"]));                                
                            }
                        }
                    }
                }
                return responseLinesId;
            }
            catch(Exception ex)
            {
                throw;
            }
            
        }

        /// <summary>
        /// A thin wrapper over Json.NET, used for the template, the additional info and the
        /// linked-id JSON.
        /// </summary>
        public static T DeserializeObjectUsingNewtonsoft<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// Writes one answer row through SaveTransactionData. It returns the CurrentTrnId from the
        /// last row the procedure returns, or 0 when the procedure returns none. A failure is
        /// recorded through SaveExceptionDetails on the same helper and also returns 0, so callers
        /// can treat 0 as not saved. Only an exception thrown while recording the failure reaches
        /// the caller.
        /// </summary>
        public int SaveData(TemplateInfo templateInfo, string questionId, string questionText, string answerId, string answerText, string fieldType, string comment, string reportPath, string imagePath, string answerType, string questionCategory, string videopath, DBHelper dBHelperSave)
        {
            try
            {
                // Transaction-level values come from the template and are repeated on every row
                // for that transaction. The OEM parameter is filled from the Model property.
                List<DbParameter> objDbParam = new List<DbParameter> {
                        dBHelperSave.GetParameter(DBParameterLocal.ResponseLinesID, templateInfo.ResponseLinesID),
                        dBHelperSave.GetParameter(eltavex.Common.Data.DBParameterLocal.Company, templateInfo.Company),
                        dBHelperSave.GetParameter(DBParameterLocal.ServiceCenter, templateInfo.ServiceCenter),
                        dBHelperSave.GetParameter(DBParameterLocal.UnitNo, templateInfo.UnitNo),
                        dBHelperSave.GetParameter(DBParameterLocal.SerialNo, templateInfo.SerialNo),
                        dBHelperSave.GetParameter(DBParameterLocal.Model, templateInfo.Model),
                        dBHelperSave.GetParameter(DBParameterLocal.ProductCategory, templateInfo.ProductCategory),
                        dBHelperSave.GetParameter(DBParameterLocal.OEM, templateInfo.Model),
                        dBHelperSave.GetParameter(DBParameterLocal.EmployeeId, templateInfo.EmployeeId),
                        dBHelperSave.GetParameter(DBParameterLocal.UserId, templateInfo.UserId),
                        dBHelperSave.GetParameter(DBParameterLocal.FormType, templateInfo.activityTypeId),
                        dBHelperSave.GetParameter(DBParameterLocal.IsActive, templateInfo.isActive)
                    };

                // Question id, question text, answer id, answer text and comment are trimmed when
                // they are not null. Field type, paths, answer type and category go through as
                // given.
                objDbParam.Add(dBHelperSave.GetParameter(DBParameterLocal.QuestionId, questionId == null ? questionId : questionId.Trim()));
                objDbParam.Add(dBHelperSave.GetParameter(DBParameterLocal.QuestionText, questionText == null ? questionText : questionText.Trim()));
                objDbParam.Add(dBHelperSave.GetParameter(DBParameterLocal.AnswerId, answerId == null ? answerId : answerId.Trim()));
                objDbParam.Add(dBHelperSave.GetParameter(DBParameterLocal.AnswerText, answerText == null ? answerText : answerText.Trim()));
                objDbParam.Add(dBHelperSave.GetParameter(DBParameterLocal.Comment, comment == null ? comment : comment.Trim()));
                objDbParam.Add(dBHelperSave.GetParameter(DBParameterLocal.FieldType, fieldType));
                objDbParam.Add(dBHelperSave.GetParameter(DBParameterLocal.TrnCreatedOn, templateInfo.CreatedOn));
                objDbParam.Add(dBHelperSave.GetParameter(DBParameterLocal.TrnModifiedOn, templateInfo.modifiedOn));
                // Stamped with the UTC time of this save, separate from the transaction's own
                // created and modified times.
                objDbParam.Add(dBHelperSave.GetParameter(DBParameterLocal.CreatedOn, DateTime.UtcNow));
                objDbParam.Add(dBHelperSave.GetParameter(DBParameterLocal.ReportBasePath, reportPath));
                objDbParam.Add(dBHelperSave.GetParameter(DBParameterLocal.ImageBasePath, imagePath));
                objDbParam.Add(dBHelperSave.GetParameter(DBParameterLocal.VideoBasePath, videopath));
                objDbParam.Add(dBHelperSave.GetParameter(DBParameterLocal.FormMasterId, templateInfo.activityTypeId));
                objDbParam.Add(dBHelperSave.GetParameter(DBParameterLocal.AnswerType, answerType));
                objDbParam.Add(dBHelperSave.GetParameter(DBParameterLocal.QuestionCategory, questionCategory));
                
                int currentTransactionId = 0;
                using (DbDataReader dataReader = dBHelperSave.GetDataReader("SaveTransactionData", objDbParam, CommandType.StoredProcedure, 30))
                {
                    if (dataReader != null && dataReader.HasRows == true)
                    {
                        while (dataReader.Read())
                        {
                            if (dataReader["CurrentTrnId"] != null)
                                currentTransactionId = Convert.ToInt32(dataReader["CurrentTrnId"]);
                            else
                                currentTransactionId = 0;
                        }
                    }
                }
                return currentTransactionId;

            }
            catch(Exception e)
            {
                List<DbParameter> dbExceptionParams = new List<DbParameter> {
                                dBHelperSave.GetParameter(DBParameterLocal.Source, e.Source),
                                dBHelperSave.GetParameter(DBParameterLocal.Message, e.Message),
                                dBHelperSave.GetParameter(DBParameterLocal.StackTrace, e.StackTrace),
                                dBHelperSave.GetParameter(DBParameterLocal.ExceptionType, Convert.ToString(e.InnerException)),
                                dBHelperSave.GetParameter(DBParameterLocal.ProcedureName, "SaveTransactionData"),
                                dBHelperSave.GetParameter(DBParameterLocal.RequestData, templateInfo.ResponseLinesID)
                            };
                dBHelperSave.ExecuteNonQuery("SaveExceptionDetails", dbExceptionParams, CommandType.StoredProcedure);

                return 0;
            }
            
        }
        /// <summary>
        /// For every option of the question that has dependants, saves each dependant question as a
        /// row in the parent's category, whether or not that option was selected. Only the first
        /// selected option of a dependant is used, and only when its value is not null. A failure
        /// is recorded and ends the method, so dependants after the failing one are not saved;
        /// nothing is rethrown.
        /// </summary>
        public void CheckForDepdantQuestion(QuestionInfo QI, QuestionCategoryInfo QCI, TemplateInfo templateInfo, string imagePath, string reportPath, string videopath, DBHelper dBHelperSave)
        {
            try
            {
            if (QI.options != null)
            {
                foreach (Option O in QI.options)
                {
                    if (O.dependantQuestion != null)
                    {
                        foreach (QuestionInfo DQ in O.dependantQuestion)
                        {
                            string questionId = ""; string questionText = ""; string answerId = ""; string answerText = ""; string fieldtype = ""; string comment = ""; bool IsMissing = false; string QuestionCategory = ""; string answerType = "";
                            questionId = Convert.ToString(DQ.questionId);
                            questionText = Convert.ToString(DQ.questionText);
                            fieldtype = Convert.ToString(DQ.answerType);

                            if (DQ.selectedOption != null && DQ.selectedOption[0].value!=null)
                            {
                                answerId = Convert.ToString(DQ.selectedOption[0].key);
                                answerText = Convert.ToString(DQ.selectedOption[0].value);
                            }

                            answerType = Convert.ToString(DQ.answerType);
                            comment = Convert.ToString(DQ.comment);

                            QuestionCategory = Convert.ToString(QCI.questionCategoryName);
                            int res = SaveData(templateInfo, questionId, questionText, answerId, answerText, fieldtype, comment, reportPath, imagePath, answerType, QuestionCategory, videopath, dBHelperSave);
                        }
                    }
                }
            }
            }
            catch (Exception e)
            {
                List<DbParameter> dbExceptionParams = new List<DbParameter> {
                                dBHelperSave.GetParameter(DBParameterLocal.Source, e.Source),
                                dBHelperSave.GetParameter(DBParameterLocal.Message, e.Message),
                                dBHelperSave.GetParameter(DBParameterLocal.StackTrace, e.StackTrace),
                                dBHelperSave.GetParameter(DBParameterLocal.ExceptionType, Convert.ToString(e.InnerException)),
                                dBHelperSave.GetParameter(DBParameterLocal.ProcedureName, "SaveTransactionData"),
                                dBHelperSave.GetParameter(DBParameterLocal.RequestData, templateInfo.ResponseLinesID)
                            };
                dBHelperSave.ExecuteNonQuery("SaveExceptionDetails", dbExceptionParams, CommandType.StoredProcedure);

            }
        }
        
        #endregion

        #region [ Mail procedure With Attachment On Exception ]

        /// <summary>
        /// Builds and sends the error mail for a failed run, after first writing the message and
        /// stack trace to the log. It reads client, product, job, smtp, EmailRecipient and
        /// emailfrom from the instance, so it relies on RunUtility having set them.
        /// </summary>
        public void logException(Exception ex)
        {
            string Body = string.Empty;
            string message = ex.Message + (ex.InnerException != null ? " \n Inner exception : " + ex.InnerException.ToString() : "") + "\n" + ex.StackTrace + "\n";
            LogHandler.WriteLogs(message + " ");

            #region  [ Email Body ]

            List<FileAttachment> attachments = null;
            // With logging off, the body carries the error text, the server and the expected log
            // path. With logging on, the log file is attached instead.
            if (!LogHandler.enablelogging)
            {
                // Logging is off inside this branch, so LogMsg is always the request to enable
                // logging.
                string LogMsg = LogHandler.enablelogging ? "<br/> Please check log file  for more detail." : "<br/> Please enable a loging. ";
                Body = "'" + ex.Message + (ex.InnerException != null ? " <br/> Inner exception : " + ex.InnerException.ToString() : "") + LogMsg + "<br/> Server: " + client + "<br/> Path: "
                                + LogHandler.LogPath + LogHandler.filename;
            }
            else
            {
                attachments = new List<FileAttachment>();
                FileAttachment attachment = new FileAttachment();
                // Path and file name are joined directly, so LogPath needs a trailing separator
                // for the attachment path to be valid.
                attachment.filepath = LogHandler.LogPath + LogHandler.filename;
                attachment.filename = LogHandler.filename;
                attachment.filetype = "Error";
                attachments.Add(attachment);
                Body = "Please check attched log file for more details.";
            }

            #endregion

            #region [ Email Subject ]
            // A null product name leaves an empty part in the subject. The job name and server
            // always follow.
            string subject = "Error while excecuting  " + ((product.Name == null) ? "" : product.Name) + " " + job.Name + "  Server: " + client;


            #endregion

            #region [ Send Mail ]
            // The body is wrapped in a greeting and a signature block before sending.
            Body = "<html><body><div>Hi,<br/><br/> </div>" + Body + "</body> </html>" +
                   "<html><body><div><br/> </div><div>Thanks,<br/>Admin<br/><br/><br/>***This is an automatically generated email, please do not reply *** </div></body></html>";
            
            // Recipients may be separated by ';' or ',', so "ops1;ops2,ops3" gives three entries.
            // An empty setting gives one empty entry.
            List<string> lstrecipients = new List<string>(EmailRecipient.Replace(';', ',').Split(','));

            EmailManager mailmanager = new EmailManager(smtp);


            // An empty list goes in the second position. The event logger and the log file name
            // are passed along with the recipients, subject, body, sender and attachments.
            mailmanager.SendEmail(lstrecipients, new List<string>(), subject, Body, emailfrom, attachments, true, LogHandler.EventLogger, "", "", LogHandler.filename);
            #endregion
        }



        #endregion

    }
}
