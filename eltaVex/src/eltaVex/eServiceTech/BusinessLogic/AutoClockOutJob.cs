/*
 * Clocks out technicians who are still clocked in, tenant by tenant, and records each tenant's
 * outcome before posting everything to a web API in one request. AutoClockOutTech reads
 * AppSettings, overrides them from application configuration rows and creates a job record. For
 * each pipe-separated tenant code it creates a job-info row, resolves customer and environment,
 * and calls FetchTechAndClockOut. That method lists pending employees through the WCF employee
 * service, works out each clock-out time and clocks each one out through the authentication
 * service, rebuilding the shared proxy fields through ServiceOpen, ServiceClose and ServiceAbort.
 * Failures are logged and emailed by logException, which reads the mail settings, recipients,
 * product and job set earlier in the same run.
 */
using eltaVex.Common.Entities;
using static eltaVex.Common.Entities.Variables;
using eltaVex.Common.Utilities;
using eltaVex.Data.Entities;
using eltaVex.eServiceTech.BusinessLogic.AuthenticationService;
using eltaVex.eServiceTech.BusinessLogic.EmployeeService;
using eltaVex.Helper.BusinessLogic;
using eltavex.Common.Data;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace eltaVex.eServiceTech.BusinessLogic
{
    public class AutoClockOutJob
    {
        /// <summary>
        /// Set at the start of AutoClockOutTech. logException reads product.Name and job.Name, so
        /// it needs that method to have run first.
        /// </summary>
        protected Product product = null;
        protected Job job = null;

        private string idmToken = string.Empty;
        /// <summary>
        /// Built from the local date when the instance is created. A run that crosses midnight
        /// keeps writing to the first day's file.
        /// </summary>
        private string logFileName = System.DateTime.Now.ToString("MM-dd-yyyy") + ".txt";
        /// <summary>
        /// Server name from AppSettings. It appears in the error email subject and body.
        /// </summary>
        private string client = string.Empty;
        private string processingFileName = string.Empty;


        /// <summary>
        /// Configuration rows fetched once per run. Every later getValuebyKey lookup searches this
        /// list.
        /// </summary>
        private List<ApplicationConfiguration> applicationconfig = null;
        private AppConfigurationMaster appconfig = null;
        /// <summary>
        /// Stays null until the mail settings are read. While it is null, logException logs but
        /// sends no email.
        /// </summary>
        private MailCredentials smtp = null;
        private string EmailRecipient = string.Empty;
        protected DateTime excecutiontime = DateTime.UtcNow;
        /// <summary>
        /// Replaced by a new client on every ServiceOpen call for the employee service.
        /// ServiceClose and ServiceAbort act on whichever client is current.
        /// </summary>
        public EmployeeClient proxyEmployee;
        public AuthenticationClient proxyAuthentication;

        protected int day = 0;

        protected string customer = string.Empty;
        protected string environment = string.Empty;

        private static object _sync = new object();

        protected int etoolsjobid = 0;
        protected eltaVexJobMaster jobmaster = null;
        /// <summary>
        /// Job record for the whole run. IsSuccessful starts true and is cleared by any tenant
        /// failure or outer failure. The finally block marks it completed and writes it back.
        /// </summary>
        protected trneToolsJob eltavexJob = null;
        /// <summary>
        /// Reset per tenant. It holds that tenant's technician count, which is stored in the
        /// tenant's job status as AdditionalInfo.
        /// </summary>
        protected int totalcount = 0;

        public static string GeneralSegmentID = "-1"; //General as a Default
        public static string LunchSegmentID = "-2";
        public static string ClockInOutSegmentID = "-3";
        public static string IdleSegmentID = "-4";
        public static string TravelSegmentID = "-5";

        /// <summary>
        /// Starts true. It is cleared when this job's ID is listed in instancepushjoblist, and set
        /// back to true by any tenant failure. While it is false, the final push is skipped.
        /// </summary>
        protected bool sendinstanceinfo = true;
        /// <summary>
        /// Runs the whole job and handles its own errors. The steps must run in order: settings and
        /// job record first, then one pass per tenant, then the single push. The catch and finally
        /// blocks record failure on the job record and email it.
        /// </summary>
        public void AutoClockOutTech()
        {
            List<JobStatus> lstJobStatus = null;
            product = new Product("eservicetech");
            job = new Job("autoclockout");

            LogHandler.product = product.Name;
            // These AppSettings values are defaults. Lines further down replace them with values
            // from the application configuration.
            LogHandler.LogPath = ConfigurationManager.AppSettings["LogFolder"].ToString();
            LogHandler.enablelogging = Convert.ToBoolean(ConfigurationManager.AppSettings["EnableLogging"]);
            LogHandler.EventLogger = ConfigurationManager.AppSettings["EventLogger"].ToString();
            client = ConfigurationManager.AppSettings["Server"].ToString();
            if (jobmaster == null)
                jobmaster = new eltaVexJobMaster();

            // The job record is created outside the try block. A failure here, or in the
            // AppSettings reads above, escapes to the caller with no email and no job update.
            eltavexJob = jobmaster.GetJobObject(product, job, client);
            eltavexJob = jobmaster.Add(eltavexJob);
            etoolsjobid = eltavexJob.eltaVexJobID;
            eltavexJob.IsSuccessful = true;
            string baseurl = string.Empty;
            string weburl = string.Empty;
            int WCFTimeOut = 180;

            // Gives a file name such as "<product>_03-15-2024.txt". logException uses this file
            // for the attachment and the path it reports.
            if (product != null && product.Name != "")
                LogHandler.filename = product.Name + "_" + logFileName;
            else
                LogHandler.filename = logFileName;

            try
            {
                List<WhereClause> wherecldetail = new List<WhereClause>();
                if (appconfig == null)
                {
                    appconfig = new AppConfigurationMaster();
                }
                List<Expression> expdetail = new List<Expression>();
                // Both patterns go under one GroupType clause, so rows for this job and shared
                // rows are fetched in a single query.
                expdetail.Add(new Expression("%autoclockout%", "string", "like"));
                expdetail.Add(new Expression("%common%", "string", "like"));
                wherecldetail.Add(new WhereClause("GroupType", expdetail));

                applicationconfig = appconfig.GetApplicationConfig(wherecldetail);
                LogHandler.WriteLogs("Setting of Parameters based on eltavex app config. ");
                // Each call passes the current value from AppSettings together with the key name.
                LogHandler.LogPath = appconfig.getValuebyKey(LogHandler.LogPath, applicationconfig, "logfolder");
                LogHandler.enablelogging = Convert.ToBoolean(appconfig.getValuebyKey(Convert.ToString(LogHandler.enablelogging), applicationconfig, "enablelogging"));
                LogHandler.EventLogger = appconfig.getValuebyKey(LogHandler.EventLogger, applicationconfig, "eventlogger");
                eltavexJob.LogPath = LogHandler.LogPath;
                eltavexJob.Eventlogger = LogHandler.EventLogger;
                smtp = new MailCredentials();
                smtp.Server = appconfig.getValuebyKey(applicationconfig, "SMTPServer");
                smtp.Username = appconfig.getValuebyKey(applicationconfig, "SMTPUserName");
                smtp.Password = appconfig.getValuebyKey(applicationconfig, "SMTPPassword");
                smtp.SMTPPort = appconfig.getValuebyKey(applicationconfig, "SMTPPort");
                smtp.SMTPSSLEnabled = appconfig.getValuebyKey(applicationconfig, "SMTPSSLEnabled");
                // The lookup gets both a product-specific key and the general "EmailRecipient"
                // key.
                if (product != null && product.Name != null)
                    EmailRecipient = appconfig.getValuebyKey(applicationconfig, "EmailRecipient_" + product.Name, "EmailRecipient");
                else
                    EmailRecipient = appconfig.getValuebyKey(applicationconfig, "EmailRecipient");
                // Two base URLs are used. weburl is the target of the final REST push. baseurl is
                // the root that ServiceOpen adds the WCF service paths to.
                weburl = appconfig.getValueKeywithAppName(applicationconfig, "baseservice", "eserviceanalytics");
                baseurl = appconfig.getValueKeywithAppName(applicationconfig, "baseservice", product.Name);
                // This value replaces the default of 180. ServiceOpen reads it as seconds for the
                // binding's send timeout.
                WCFTimeOut = Convert.ToInt32(appconfig.getValuebyKey(applicationconfig, "wcftimeout"));
                string tenantcode = appconfig.getValuebyKey(applicationconfig, "tenantcode");
                // Split keeps empty entries. For example, "A||B" yields "A", "" and "B", and the
                // empty code is processed as a tenant of its own.
                List<string> TenantCode = new List<string>(tenantcode.ToString().Split('|'));
                // The value is a comma-separated list of job IDs matched as exact strings. "5,7"
                // suppresses the push for job 5, but "5, 7" does not match 7 because of the space.
                string jobs = appconfig.getValuebyKey("", applicationconfig, "instancepushjoblist");
                if (!string.IsNullOrEmpty(jobs))
                {
                    List<string> jobslist = new List<string>(jobs.Split(',').ToList());
                    if (jobslist.Contains(Convert.ToString(job.JobID)))
                        sendinstanceinfo = false;
                }
                LogHandler.WriteLogs("Fetched application config  ");

                LogHandler.WriteLogs("Setting default connection for tenant DB.  ");
                // Tenant database settings come from the TenantDB connection string and DBOwner in
                // the application config file.
                DefaultSetting defaultsetting = new DefaultSetting();

                defaultsetting.DefaultConnectionString = ConfigurationManager.ConnectionStrings["TenantDB"].ConnectionString;
                defaultsetting.DBProvider = ConfigurationManager.ConnectionStrings["TenantDB"].ProviderName;
                defaultsetting.DBOwner = ConfigurationManager.AppSettings["DBOwner"].ToString();
                var defaultconfig = new DefaultConfig(Options.Create<DefaultSetting>(defaultsetting));
                // Collects technicians across all tenants. It is posted once after the loop, not
                // per tenant.
                List<TechnicianStateDetails> lstTechnicianStateDetail = new List<TechnicianStateDetails>();
                LogHandler.WriteLogs("fetching transaction data according to tenantcode.");
                
                foreach (string tenant in TenantCode)
                {
                    // Resetting here keeps a tenant that has no master record from inheriting the
                    // previous tenant's customer and environment.
                    totalcount = 0;
                    customer = string.Empty;
                    environment = string.Empty;
                    // One job-info row per tenant. Add gives it the JobInfoID that the finally
                    // block checks before updating.
                    trnJobInformation jobinfo = jobmaster.GetJobinfoObject(eltavexJob);
                    jobinfo.TenantCode = tenant;
                    JobStatus jobstatusObj = null;
                    try
                    {
                        jobinfo = jobmaster.Add(jobinfo);
                        TeanantCodeMaster masterManager = new TeanantCodeMaster();
                        List<WhereClause> whereCl = new List<WhereClause>();
                        List<Expression> exp = new List<Expression>();
                        exp.Add(new Expression(tenant, "string", "="));
                        whereCl.Add(new WhereClause("TenantCode", exp));
                        // Only the first matching tenant record is used.
                        List<TenantCodeInfo> tenantInfo = masterManager.GetTenantCodeInfo(whereCl);
                        if (tenantInfo != null && tenantInfo.Count > 0)
                        {
                            customer = tenantInfo[0].Customer;
                            environment = tenantInfo[0].Environment;
                            LogHandler.WriteLogs(" Tenant Code : " + tenant + "(" + customer + " " + environment + ") ");
                        }
                        // A tenant with no customer or environment is still processed, with empty
                        // strings passed to GetJobstatus and FetchTechAndClockOut.
                        if (customer == "" || environment == "")
                            LogHandler.WriteLogs(" Tenant Code : " + tenant + " - Customer or environment details are not maintained.");

                        jobinfo.Customer = customer;
                        jobinfo.Enviroment = environment;
                        // The job status is keyed by customer, environment, execution time and the
                        // job and product IDs. Its JobStatusID is stamped on every technician row
                        // for this tenant.
                        jobstatusObj = jobmaster.GetJobstatus(customer, environment, eltavexJob.ExcecutionDateTime, eltavexJob.eltaVexJobID, job.JobID, product.ProductID);
                        List<TechnicianStateDetails> lstTenantTechnicians = FetchTechAndClockOut(baseurl, eltavexJob.eltaVexJobID, job.JobID, product.ProductID, jobstatusObj.JobStatusID, customer, environment, WCFTimeOut);

                        // ProccessedRowCount is only set when technicians were returned. Otherwise
                        // totalcount stays 0 and is still written to AdditionalInfo. The tenant's
                        // technicians join those of the tenants before it for the push below.
                        if (lstTenantTechnicians != null && lstTenantTechnicians.Count > 0)
                        {
                            jobinfo.ProccessedRowCount = Convert.ToString(lstTenantTechnicians.Count);
                            totalcount = lstTenantTechnicians.Count;
                            lstTechnicianStateDetail.AddRange(lstTenantTechnicians);
                        }
                        jobinfo.EndUTCTime = DateTime.UtcNow;
                        jobstatusObj.IsJobCompleted = true;
                        jobstatusObj.AdditionalInfo = totalcount.ToString();
                    }
                    catch (Exception ex)
                    {
                        // The inner exception is added in full through ToString, so its stack
                        // trace reaches the stored error text.
                        string errormsg = ex.Message + (ex.InnerException != null ? " Inner exception : " + ex.InnerException.ToString() : "");
                        eltavexJob.IsSuccessful = false;
                        if (jobstatusObj != null)
                        {
                            jobstatusObj.ErrorMessage = errormsg;
                            jobstatusObj.IsJobCompleted = false;
                        }
                        // A tenant failure forces the push on even when instancepushjoblist
                        // suppressed it, so the failure status still gets posted.
                        sendinstanceinfo = true;
                        jobinfo.ErrorMessage = errormsg;
                        LogHandler.WriteLogs("Error fetching transaction for tenantcode:" + tenant + ".," + ex.Message);
                        LogHandler.WriteLogs(ex.StackTrace);
                    }
                    finally
                    {
                        // One status is appended per tenant whether it succeeded or failed, so the
                        // push below carries every tenant's outcome. A tenant that failed before its
                        // status was made has none to append.
                        if (lstJobStatus == null)
                            lstJobStatus = new List<JobStatus>();
                        if (jobstatusObj != null)
                            lstJobStatus.Add(jobstatusObj);

                        // A JobInfoID of 0 means the Add above did not finish, so there is no row
                        // to update.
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
                // The push needs at least one tenant status. A run where every tenant found no
                // technicians still posts its statuses with an empty technician list.
                if (sendinstanceinfo && lstJobStatus != null && lstJobStatus.Count > 0)
                {
                    LogHandler.WriteLogs("API call to save not clocked out count list");
                    string jsonadd = eltaVex.Common.Utilities.JSONHelper.JsonSerializer<List<TechnicianStateDetails>>(lstTechnicianStateDetail);
                    // FirstObj carries the technician rows and SecondObj the per-tenant job
                    // statuses. Both are serialized together into a single request body.
                    CollectiveObject<TechnicianStateDetails, JobStatus> collectiveObject = new CollectiveObject<TechnicianStateDetails, JobStatus>();
                    collectiveObject.FirstObj = lstTechnicianStateDetail;
                    collectiveObject.SecondObj = lstJobStatus;
                    jsonadd = eltaVex.Common.Utilities.JSONHelper.JsonSerializer<CollectiveObject<TechnicianStateDetails, JobStatus>>(collectiveObject);
                    // The request goes to weburl plus "Technician/CollectiveAdd". Any non-empty
                    // response is read back as a technician list. An empty response counts as a
                    // failed save, but it is not logged.
                    string responseadd = RestClient.MakeRequest(jsonadd, weburl + "Technician/CollectiveAdd", true, null);
                    if (responseadd != "")
                    {
                        LogHandler.WriteLogs("Save Complete. ");
                        lstTechnicianStateDetail = JsonConvert.DeserializeObject<List<TechnicianStateDetails>>(responseadd);
                    }
                    else
                    {
                        lstTechnicianStateDetail = null;
                    }
                }
                else
                    LogHandler.WriteLogs("No any not Clocked Out data to save. ");
            }
            catch (Exception ex)
            {
                // Failure is recorded on the job only once the job row exists. The email in
                // logException is sent either way, once the mail settings are loaded.
                if (eltavexJob != null && eltavexJob.eltaVexJobID != 0)
                {
                    eltavexJob.IsSuccessful = false;
                    eltavexJob.ErrorMessage = ex.Message + (ex.InnerException != null ? " Inner exception : " + ex.InnerException.ToString() : "");
                }
                logException(ex);
            }
            finally
            {
                // The job is marked completed on both success and failure. IsSuccessful and
                // ErrorMessage carry the outcome.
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
        /// Returns one row for each employee that reached a clock-out attempt, whether the attempt
        /// succeeded or failed. Employees with no company and service-centre mapping, or no
        /// service-centre end time, are logged and left out. An error from the employee service or
        /// from opening the authentication client throws to the caller, which fails the whole
        /// tenant. A failed ClockOutAsync only marks that row as failed.
        /// </summary>
        public List<TechnicianStateDetails> FetchTechAndClockOut(string baseUrl, int eltaVexJobId, int JobId, int ProductId, int JobStatusID, string cust, string env, int wcfTimeOut)
        {
            LogHandler.WriteLogs(" Get Not clocked out users  Inside FetchTechAndClockOut Method , BaseUrl: " + baseUrl
                + "eltaVexJobId:" + eltaVexJobId.ToString() + "JobId:" + JobId.ToString() + "ProductId:" + ProductId.ToString()
                + "JobStatusID:" + JobStatusID.ToString() + "Customer:" + cust + "Enviroment:" + env);

            List<TechnicianStateDetails> ltechniciandetails = new List<TechnicianStateDetails>();
            try
            {
                LogHandler.WriteLogs("Employee Service Called- GetAutoClockOutEmpListAsync() Start");
                ServiceOpen("EmployeeService", baseUrl, wcfTimeOut);
                // GetAwaiter().GetResult() blocks on the async WCF call and rethrows the original
                // exception rather than an AggregateException.
                GetAutoClockOutEmpListResponse response = proxyEmployee.GetAutoClockOutEmpListAsync().GetAwaiter().GetResult();
                List<AutoClockOutEmployee> LstNotClockedOutEmployee = response.GetAutoClockOutEmpListResult.ToList();
                ServiceClose("EmployeeService");
                LogHandler.WriteLogs("Employee Service Called- GetAutoClockOutEmpListAsync() End ");

                LogHandler.WriteLogs(LstNotClockedOutEmployee.Count().ToString() + " Technicians Found.");
                if (LstNotClockedOutEmployee.Count() > 0)
                {
                    for (int i = 0; i < LstNotClockedOutEmployee.Count(); i++)
                    {
                        LogHandler.WriteLogs((i + 1).ToString() + " Employee Service Called- GetEmployeeAsync() Start");
                        // A new employee client is opened and closed for every employee. The list
                        // call's client was already closed above.
                        ServiceOpen("EmployeeService", baseUrl, wcfTimeOut);
                        var employeeResponse = proxyEmployee.GetEmployeeAsync("autoclockoutjob", Convert.ToString(LstNotClockedOutEmployee[i].EmployeeId), LstNotClockedOutEmployee[i].Company, LstNotClockedOutEmployee[i].ServiceCenter, "employee").GetAwaiter().GetResult();
                        var employee = employeeResponse.GetEmployeeResult;
                        ServiceClose("EmployeeService");
                        LogHandler.WriteLogs((i + 1).ToString() + " Employee Service Called- GetEmployeeAsync() End");

                        // A null mapping means the employee is skipped, so it is not added to the
                        // returned list.
                        if (employee.MappedCompaniesServiceCenters == null)
                        {
                            LogHandler.WriteLogs("EmployeeID- " + LstNotClockedOutEmployee[i].EmployeeId.ToString() + " Sevice Center not mapped or inactive employee");
                            continue;
                        }

                        // The employee is copied from the employee-service type to the
                        // authentication-service type. The mapped pairs are copied by hand below
                        // because the two services define separate pair types.
                        eltaVex.eServiceTech.BusinessLogic.AuthenticationService.Employee clockOutEmployee = Mapper.Convert<eltaVex.eServiceTech.BusinessLogic.EmployeeService.Employee, eltaVex.eServiceTech.BusinessLogic.AuthenticationService.Employee>(employee);

                        // The array is sized to the source count and filled in order by pairIndex.
                        // Each slot gets a new pair object, so no two slots share one.
                        eltaVex.eServiceTech.BusinessLogic.AuthenticationService.CompanyServiceCenterPair[] mappedCompaniesServiceCenters = new eltaVex.eServiceTech.BusinessLogic.AuthenticationService.CompanyServiceCenterPair[employee.MappedCompaniesServiceCenters.Count()];
                        eltaVex.eServiceTech.BusinessLogic.AuthenticationService.CompanyServiceCenterPair newCompanyCenters = new eltaVex.eServiceTech.BusinessLogic.AuthenticationService.CompanyServiceCenterPair();
                        int pairIndex = 0;
                        foreach (eltaVex.eServiceTech.BusinessLogic.EmployeeService.CompanyServiceCenterPair entry in employee.MappedCompaniesServiceCenters)
                        {
                            newCompanyCenters = new eltaVex.eServiceTech.BusinessLogic.AuthenticationService.CompanyServiceCenterPair();
                            newCompanyCenters.Company = entry.Company;
                            newCompanyCenters.ServiceCenter = entry.ServiceCenter;
                            newCompanyCenters.ExtendServiceCenter = entry.ExtendServiceCenter;
                            mappedCompaniesServiceCenters[pairIndex] = newCompanyCenters;
                            pairIndex = pairIndex + 1;
                        }
                        clockOutEmployee.MappedCompaniesServiceCenters = mappedCompaniesServiceCenters;
                        DateTime LastUserClockOut;
                        if (LstNotClockedOutEmployee[i].SCEndTime != null && LstNotClockedOutEmployee[i].SCEndTime != "")
                        {

                            // Keeps only the date of the clock-in and drops the time of day.
                            DateTime clockindate = new DateTime(employee.ClockInTime.Year, employee.ClockInTime.Month, employee.ClockInTime.Day);
                            string clockInDateText = clockindate.ToShortDateString();
                            string scEndTimeText = Convert.ToDateTime(LstNotClockedOutEmployee[i].SCEndTime).ToShortTimeString();
                            // The computed clock-out is the service centre's end time on the
                            // calendar day of the clock-in, in the employee's zone. For example, a
                            // clock-in at 08:10 on day D with SCEndTime "17:30" gives D 17:30 there,
                            // taken to UTC below. The date and time go to text and back through the
                            // current culture, so the format must parse in the same culture it was
                            // written in.
                            DateTime LastUserClockOutDateTime = Convert.ToDateTime(clockInDateText + " " + scEndTimeText);

                            // ClockInTime and the end time are read as wall-clock times in
                            // EmployeeTimeZone and converted to UTC for the comparison below. An
                            // unknown zone ID throws, which fails the whole tenant, not just this
                            // technician.
                            DateTime usersClockIn = TimeZoneInfo.ConvertTimeToUtc(employee.ClockInTime, TimeZoneInfo.FindSystemTimeZoneById(employee.EmployeeTimeZone));
                            LastUserClockOut = TimeZoneInfo.ConvertTimeToUtc(LastUserClockOutDateTime, TimeZoneInfo.FindSystemTimeZoneById(employee.EmployeeTimeZone));
                            if (usersClockIn >= LastUserClockOut)
                            {
                                // When the clock-in is at or after the computed end time, the
                                // clock-out becomes 23:59 on the clock-in day. For example, a
                                // clock-in at 18:00 with an end time of 17:30 gives 23:59 that day
                                // in the employee's zone. The Unspecified kind lets
                                // ConvertTimeToUtc apply the given zone without a kind mismatch.
                                DateTime correctedtime = new DateTime(employee.ClockInTime.Year, employee.ClockInTime.Month, employee.ClockInTime.Day, 23, 59, 00, DateTimeKind.Unspecified);
                                LastUserClockOut = TimeZoneInfo.ConvertTimeToUtc(correctedtime, TimeZoneInfo.FindSystemTimeZoneById(employee.EmployeeTimeZone));
                            }
                        }
                        else
                        {
                            // A technician with no service-centre end time is skipped and does not
                            // appear in the pushed results.
                            LogHandler.WriteLogs("Service Center End time not found for EmployeeID- " + clockOutEmployee.EmployeeID.ToString() + "  Company- " + LstNotClockedOutEmployee[i].Company + "  ServiceCenter- " + LstNotClockedOutEmployee[i].ServiceCenter);
                            continue;
                        }
                        TechnicianStateDetails ltechniciandetail = new TechnicianStateDetails();
                        // StartedTime comes from the pending-employee list. ClockOutTime is the
                        // computed UTC value that is also sent to ClockOutAsync.
                        ltechniciandetail.CreatedDate = System.DateTime.UtcNow;
                        ltechniciandetail.eltaVexJobID = eltaVexJobId;
                        ltechniciandetail.JobID = JobId;
                        ltechniciandetail.Company = LstNotClockedOutEmployee[i].Company;
                        ltechniciandetail.ServiceCenter = LstNotClockedOutEmployee[i].ServiceCenter;
                        ltechniciandetail.Technician = LstNotClockedOutEmployee[i].EmployeeNo;
                        ltechniciandetail.JobStatusID = JobStatusID;
                        ltechniciandetail.StartedTime = LstNotClockedOutEmployee[i].StartTime;
                        ltechniciandetail.ClockOutTime = LastUserClockOut;
                        ltechniciandetail.ProductID = ProductId;
                        ltechniciandetail.Customer = cust;
                        ltechniciandetail.environment = env;
                        // Opening happens outside the inner try. An open failure reaches the outer
                        // catch and stops the loop for every remaining employee of this tenant.
                        ServiceOpen("AuthenticationService", baseUrl, wcfTimeOut);
                        try
                        {
                            LogHandler.WriteLogs("EmployeeID- " + clockOutEmployee.EmployeeID.ToString() + "-AuthenticationService Service Called- ClockOutAsync() Start");
                            // The computed UTC time goes to the service as the clock-out time.
                            // MealIdleSC is passed through unchanged from the pending-employee
                            // entry.
                            proxyAuthentication.ClockOutAsync("autoclockoutjob", "auto_clockout_job", clockOutEmployee, LstNotClockedOutEmployee[i].Company, LstNotClockedOutEmployee[i].ServiceCenter,
                                "", LstNotClockedOutEmployee[i].MealIdleSC,
                                "eltaVex_auto_clockout_job", LastUserClockOut).GetAwaiter().GetResult();
                            ltechniciandetail.AutoClockOutStatus = "Success";
                            LogHandler.WriteLogs("EmployeeID- " + clockOutEmployee.EmployeeID.ToString() + "AuthenticationService Service Called- ClockOutAsync() Technician ClockedOut End");
                        }
                        catch (Exception ex)
                        {
                            LogHandler.WriteLogs("EmployeeID- " + clockOutEmployee.EmployeeID.ToString() + "AuthenticationService Service Called- ClockOutAsync() Technician Not ClockedOut Error Occures -" + ex.Message);
                            // The row keeps the failure text and is still added below. One failed
                            // clock-out does not stop the loop.
                            ltechniciandetail.AutoClockOutStatus = "Fail ErrorMessage- " + ex.Message;
                            // A timeout or communication error faults the channel, which cannot be
                            // closed; it is dropped here, so ServiceClose below skips it.
                            ServiceAbort("AuthenticationService");
                        }
                        ServiceClose("AuthenticationService");

                        ltechniciandetails.Add(ltechniciandetail);
                    }
                }
            }
            catch (Exception)
            {
                // An employee service call that threw leaves its client open.
                ServiceAbort("EmployeeService");
                // A bare throw keeps the original stack trace. The caller marks the tenant failed.
                throw;
            }

            // When the service returns no pending employees, the list comes back empty and the
            // caller records a count of 0.
            return ltechniciandetails;
        }

        /// <summary>
        /// Always builds a new client, replacing the current proxy field. The service name is
        /// matched by substring, and the employee branch is checked first. The endpoint is the base
        /// URL with the relative service path appended directly, so the base URL needs its trailing
        /// separator. The timeout is in seconds, so 180 gives a three-minute send timeout.
        /// </summary>
        public void ServiceOpen(string servicesname, string wcfBaseURL, int timeOut)
        {
            try
            {
                if (servicesname.Contains("EmployeeService"))
                {
                    proxyEmployee = new EmployeeClient();
                    // The address and timeout are set before opening, because a WCF client's
                    // endpoint settings cannot be changed once it is open.
                    proxyEmployee.Endpoint.Address = new System.ServiceModel.EndpointAddress(wcfBaseURL + "OrganisationManager/EmployeeService.svc");
                    proxyEmployee.Endpoint.Binding.SendTimeout = new TimeSpan(0, 0, timeOut);
                    if (servicesname.Contains("EmployeeService") && proxyEmployee.State == System.ServiceModel.CommunicationState.Faulted)
                        ServiceClose("EmployeeService");
                    if (servicesname.Contains("EmployeeService") && proxyEmployee.State != System.ServiceModel.CommunicationState.Opened)
                        proxyEmployee.OpenAsync().GetAwaiter().GetResult();
                }
                else if (servicesname.Contains("AuthenticationService"))
                {
                    proxyAuthentication = new AuthenticationClient();
                    proxyAuthentication.Endpoint.Address = new System.ServiceModel.EndpointAddress(wcfBaseURL + "OrganisationManager/AuthenticationService.svc");
                    proxyAuthentication.Endpoint.Binding.SendTimeout = new TimeSpan(0, 0, timeOut);
                    if (servicesname.Contains("AuthenticationService") && proxyAuthentication.State == System.ServiceModel.CommunicationState.Faulted)
                        ServiceClose("AuthenticationService");
                    if (servicesname.Contains("AuthenticationService") && proxyAuthentication.State != System.ServiceModel.CommunicationState.Opened)
                        proxyAuthentication.OpenAsync().GetAwaiter().GetResult();
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Closes the named client unless it is already Closed. A client that was aborted is in the
        /// Closed state, so it is passed over here. Closing a faulted client throws, so callers
        /// abort first after a channel error.
        /// </summary>
        public void ServiceClose(string servicesname)
        {
            try
            {
                if (servicesname.Contains("EmployeeService") && proxyEmployee != null && proxyEmployee.State != System.ServiceModel.CommunicationState.Closed)
                    proxyEmployee.CloseAsync().GetAwaiter().GetResult();
                else if (servicesname.Contains("AuthenticationService") && proxyAuthentication != null && proxyAuthentication.State != System.ServiceModel.CommunicationState.Closed)
                    proxyAuthentication.CloseAsync().GetAwaiter().GetResult();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Abort tears the channel down at once without the close handshake. It moves the client to
        /// Closed, so a later ServiceClose does nothing.
        /// </summary>
        private void ServiceAbort(string servicesname)
        {
            try
            {
                if (servicesname.Contains("EmployeeService") && proxyEmployee != null)
                    proxyEmployee.Abort();
                else if (servicesname.Contains("AuthenticationService") && proxyAuthentication != null)
                    proxyAuthentication.Abort();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Writes the exception to the log and emails it, once the mail settings are loaded (a
        /// failure to load the configuration is only logged). The log file is attached when logging is
        /// enabled. Otherwise the body gives the server and log path instead.
        /// </summary>
        public void logException(Exception ex)
        {
            string errormessage = string.Empty;
            // The full text, including the stack trace, goes only to the log. The email body below
            // leaves out the stack trace.
            string strMessage = ex.Message + (ex.InnerException != null ? " \n Inner exception : " + ex.InnerException.ToString() : "")
                          + "\n" + ex.StackTrace + "\n";

            LogHandler.WriteLogs(strMessage + " ");
            List<FileAttachment> attachment = null;
            // With logging off there is no file to attach, so the body gives the server and the
            // expected log path instead.
            if (LogHandler.enablelogging == false)
            {
                var msg = LogHandler.enablelogging ? "<br/> Please check log file  for more detail." : "<br/> Please enable a loging. ";
                errormessage = "'" + ex.Message + (ex.InnerException != null ? " \n Inner exception : " + ex.InnerException.ToString() : "") + msg +
                "<br/> Server: " + client +
                "<br/> Path: " + LogHandler.LogPath + LogHandler.filename;
            }
            else
            {
                attachment = new List<FileAttachment>();
                FileAttachment fileAttachment = new FileAttachment();
                // LogPath and the file name are joined directly, so LogPath must end with a path
                // separator for the attachment to be found.
                fileAttachment.filepath = LogHandler.LogPath + LogHandler.filename;
                fileAttachment.filename = LogHandler.filename;
                fileAttachment.filetype = "Error";
                attachment.Add(fileAttachment);
                errormessage = "Please check attched log file for more details.";
            }

            // The subject names the product, the job and the server, so the product and job must
            // already be set when this runs.
            string subject = "Error while excecuting  " + ((product.Name == null) ? "" : product.Name) + " " + job.Name + "  Server: " + client;

            errormessage = "<html><body><div>Hi,<br/><br/> </div>"
                                 + errormessage + "</body> </html>" +
                                 "<html><body><div><br/> </div><div>Thanks,<br/>Admin<br/><br/><br/>***This is an automatically generated email, please do not reply *** </div></body></html>";

            // Recipients may be separated by semicolons or commas. For example, "a;b,c" becomes
            // three addresses.
            List<string> EmailToList = new List<string>(EmailRecipient.Replace(';', ',').Split(','));
            if (smtp != null)
            {
                EmailManager emailManager = new EmailManager(smtp);
                // The log file name is also passed to the email manager along with the event
                // logger setting. The message is sent as HTML from the SMTP user name, with no CC
                // addresses.
                emailManager.SendEmail(EmailToList, new List<string>(), subject, errormessage, smtp.Username, attachment, true, LogHandler.EventLogger, "", "", LogHandler.filename);
            }
        }
    }
}
