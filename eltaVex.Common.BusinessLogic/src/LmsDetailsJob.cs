/*
 * Runs the license-management details job. It loads settings from App.config and from the
 * application-configuration store, records a job row and a job-information row, calls two
 * endpoints of the license service, and mails the results. GetDetails drives the whole run:
 * ExportReport writes the license rows to an Excel file and leaves its path in the filepath and
 * attachfilename fields for GetDetails to attach, and createtable turns the over-allocation pivot
 * into the HTML table placed in the mail body. Failures in the remote section are mailed through
 * logException, and the job status is then posted to the analytics service unless the job ID is
 * listed in instancepushjoblist and the run succeeded. The fields carry state between these
 * methods, so GetDetails must fill them before the helpers read them.
 */
using System;
using System.Collections.Generic;

using eltaVex.Common.Entities;
using static eltaVex.Common.Entities.Variables;
using eltaVex.Common.Utilities;
using eltaVex.Data.Entities;
using eltaVex.Helper.BusinessLogic;
using System.Configuration;
using Newtonsoft.Json;
using System.Linq;
using System.Data;
using System.IO;
using ClosedXML.Excel;

namespace eltaVex.Common.BusinessLogic
{
    public class LmsDetailsJob
    {
        protected eltaVex.Common.Entities.Variables.Product product = null;
        protected eltaVex.Common.Entities.Variables.Job job = null;
        protected string client = string.Empty;
        protected List<ApplicationConfiguration> applicationconfig = null;
        protected MailCredentials smtp = null;
        protected string EmailRecipient = string.Empty;
        protected string TaskScheduler = string.Empty;
        /// <summary>
        /// Evaluated once when the instance is built, so every log line of one instance goes to the
        /// file named for the local date of construction, in month-day-year form.
        /// </summary>
        protected string logFileName = DateTime.Now.ToString("MM-dd-yyyy") + ".txt";
        protected DateTime excecutiontime = DateTime.UtcNow;
        protected string customer = string.Empty;
        protected string environment = string.Empty;
        protected int etoolsjobid = 0;
        protected eltaVexJobMaster jobmaster = null;
        protected eltaVex.Data.Entities.trneToolsJob eltavexJob = null;
        protected int totalcount = 0;
        /// <summary>
        /// Defaults to true. GetDetails clears it when this job's ID is in instancepushjoblist and
        /// sets it again after a failure. The status is posted only while it is true.
        /// </summary>
        protected bool sendinstanceinfo = true;
        protected string emailfrom = string.Empty;
        protected string lmsBaseService = string.Empty;
        protected string emailbody = string.Empty;
        protected string emailsubject = string.Empty;
        /// <summary>
        /// Set by ExportReport and read by GetDetails when building the attachment; both stay empty
        /// when no license rows come back.
        /// </summary>
        protected string filepath = string.Empty;
        protected string attachfilename = string.Empty;

        /// <summary>
        /// Runs one pass of the job inside two nested try blocks. The outer block covers setup and
        /// always ends by updating the job row if it exists. The inner block covers the remote
        /// calls and mail, and always updates the job-information row if it was saved. An inner
        /// failure is logged, mailed and marked on the status, but the status post that follows
        /// still runs.
        /// </summary>
        public void GetDetails()
        {
            
            try
            {
                List<JobStatus> lstjobstaus = null;
                product = new eltaVex.Common.Entities.Variables.Product("lms");
                job = new Job("lmsdetails");

                // The static LogHandler is set from App.config first, so logging works before the
                // configuration store is read. Later lines may replace these values.
                eltaVex.Helper.BusinessLogic.LogHandler.product = product.Name;
                eltaVex.Helper.BusinessLogic.LogHandler.LogPath = ConfigurationManager.AppSettings["LogFolder"].ToString();
                eltaVex.Helper.BusinessLogic.LogHandler.enablelogging = Convert.ToBoolean(ConfigurationManager.AppSettings["EnableLogging"]);
                eltaVex.Helper.BusinessLogic.LogHandler.EventLogger = ConfigurationManager.AppSettings["EventLogger"].ToString();

                client = ConfigurationManager.AppSettings["Server"].ToString();
                if (jobmaster == null)
                    jobmaster = new eltaVexJobMaster();
                eltavexJob = jobmaster.GetJobObject(product, job, client);

                // The job row must be created first, because its eltaVexJobID is needed both for
                // the job-status record and by the outer finally block to decide whether to update
                // the row.
                eltavexJob = jobmaster.Add(eltavexJob);
                etoolsjobid = eltavexJob.eltaVexJobID;
                // Starts as successful; only the two catch blocks set it to false.
                eltavexJob.IsSuccessful = true;

                string BaseURL = string.Empty;
                string EServiceAnalyticsBaseURL = string.Empty;
                eltaVex.Helper.BusinessLogic.AppConfigurationMaster appconfig = null;
                List<eltaVex.Common.Entities.WhereClause> whereClauseList = new List<WhereClause>();
                if (appconfig == null)
                    appconfig = new eltaVex.Helper.BusinessLogic.AppConfigurationMaster();

                //getting application configurations

                List<Entities.Expression> groupnameexpressionList = new List<Entities.Expression>();
                // The GroupType filter carries two LIKE patterns, one for this job's group and one
                // for common settings.
                groupnameexpressionList.Add(new Entities.Expression("%lmsdetails%", "string", "like"));
                groupnameexpressionList.Add(new Entities.Expression("%common%", "string", "like"));
                whereClauseList.Add(new WhereClause("GroupType", groupnameexpressionList));
                
                applicationconfig = appconfig.GetApplicationConfig(whereClauseList);

                // With product "lms" the log file becomes "lms_" followed by the date-named file
                // from logFileName.
                if (product != null && product.Name != "")
                    LogHandler.filename = product.Name + "_" + logFileName;
                else
                    LogHandler.filename = logFileName;

                smtp = new MailCredentials();

                smtp.Server = appconfig.getValuebyKey(applicationconfig, "SMTPServer");
                smtp.Username = appconfig.getValuebyKey(applicationconfig, "SMTPUserName");
                smtp.Password = appconfig.getValuebyKey(applicationconfig, "SMTPPassword");
                smtp.SMTPPort = appconfig.getValuebyKey(applicationconfig, "SMTPPort");
                smtp.SMTPSSLEnabled = appconfig.getValuebyKey(applicationconfig, "SMTPSSLEnabled");
                // EmailFrom is given the SMTP user name as its first argument, the same form used
                // below for the log settings, where the first argument is the value already in
                // effect.
                emailfrom = appconfig.getValuebyKey(smtp.Username, applicationconfig, "EmailFrom");
                // A product-specific key such as EmailRecipient_lms is looked up together with the
                // general EmailRecipient key.
                if (product != null && product.Name != null)
                    EmailRecipient = appconfig.getValuebyKey(applicationconfig, "EmailRecipient_" + product.Name, "EmailRecipient");
                else
                    EmailRecipient = appconfig.getValuebyKey(applicationconfig, "EmailRecipient");

                // These three calls pass the App.config values set earlier as their first
                // argument, so the store values are read on top of them. Convert.ToBoolean throws
                // if the enablelogging result is not "True" or "False", which ends in the outer
                // catch.
                LogHandler.LogPath = appconfig.getValuebyKey(LogHandler.LogPath, applicationconfig, "logfolder");
                LogHandler.enablelogging = Convert.ToBoolean(appconfig.getValuebyKey(Convert.ToString(LogHandler.enablelogging), applicationconfig, "enablelogging"));
                LogHandler.EventLogger = appconfig.getValuebyKey(LogHandler.EventLogger, applicationconfig, "eventlogger");

                emailbody = appconfig.getValuebyKey(applicationconfig, "body");
                emailsubject = appconfig.getValuebyKey(applicationconfig, "subject");

                // An empty first argument is passed; a null or empty result leaves
                // sendinstanceinfo true.
                string jobs = appconfig.getValuebyKey("", applicationconfig, "instancepushjoblist");
                if (jobs != "" && jobs != null)
                {
                    List<string> lstjobs = jobs.Split(',').Select(x => x.Trim()).ToList<string>();
                    // "instancepushjoblist" is a comma-separated list of JobIDs. Entries are
                    // trimmed and compared as exact strings, so a space after a comma does not
                    // stop that ID from matching.
                    if (lstjobs.Contains(Convert.ToString(job.JobID)))
                        sendinstanceinfo = false;
                }
                //getting application configuration value.
                eltavexJob.LogPath = LogHandler.LogPath;
                eltavexJob.Eventlogger = LogHandler.EventLogger;
                customer = appconfig.getValuebyKey(applicationconfig, "customername");
                environment = appconfig.getValuebyKey(applicationconfig, "environment");

                string request = appconfig.getValuebyKey(applicationconfig, "request");

                // The key "baseservice" resolves to a different URL for each application name.
                // Endpoint paths are appended directly, as in lmsBaseService +
                // "License/GetLicenseDetails", so each base URL must end with a slash.
                EServiceAnalyticsBaseURL = appconfig.getValueKeywithAppName(applicationconfig, "baseservice", "eserviceanalytics");
                lmsBaseService = appconfig.getValueKeywithAppName(applicationconfig, "baseservice", "lms");

                LogHandler.WriteLogs("Fetched application config.");

                // JobInfoID becomes nonzero only after the Add below succeeds, and the inner
                // finally checks it before updating.
                trnJobInformation jobinfo = jobmaster.GetJobinfoObject(eltavexJob);
                JobStatus jbstatus = null;
                try
                {
                    jobinfo = jobmaster.Add(jobinfo);
                    jobinfo.Customer = customer;
                    jobinfo.Enviroment = environment;

                    // The status object is built before the remote calls, so the catch block can
                    // set its error fields. If this call or the Add above throws, jbstatus stays
                    // null and the catch and finally skip it.
                    jbstatus = jobmaster.GetJobstatus(customer, environment, eltavexJob.ExcecutionDateTime, eltavexJob.eltaVexJobID, job.JobID, product.ProductID);

                    // Both requests send the same configured request body; an empty reply from
                    // either is treated as no data.
                    string lmsdetailsresponse = RestClient.MakeRequest(request, lmsBaseService + "License/GetLicenseDetails", true, null);
                    string overallocatedlmsdetailsresponse = RestClient.MakeRequest(request, lmsBaseService + "License/GetOverAllocatedLicensePivot", true, null);

                    List<LMSDetailsResponse> lmsresponse = new List<LMSDetailsResponse>();
                    string[,] overallocatedresponse = null;
                    // An empty reply sets lmsresponse to null, which skips the Excel export and
                    // leaves attachments null.
                    if (lmsdetailsresponse != "")
                    {

                        LogHandler.WriteLogs("Save Complete.");
                        lmsresponse = JsonConvert.DeserializeObject<List<LMSDetailsResponse>>(lmsdetailsresponse);
                    }
                    else
                    {
                        lmsresponse = null;

                    }

                    if (overallocatedlmsdetailsresponse != "")
                    {

                        LogHandler.WriteLogs("Save Complete.");
                        // The pivot is a two-dimensional string array whose first row holds the
                        // column headers, the layout createtable expects.
                        overallocatedresponse = JsonConvert.DeserializeObject<string[,]>(overallocatedlmsdetailsresponse);
                    }
                    List<FileAttachment> attachments = null;
                    if (lmsresponse != null && lmsresponse.Count > 0)
                    {
                            // ExportReport must run before the attachment is built, because it
                            // sets the filepath and attachfilename fields read on the next lines.
                            ExportReport(lmsresponse);
                            attachments = new List<FileAttachment>();
                            FileAttachment attach = new FileAttachment();
                            attach.filepath = filepath;
                            attach.filename = attachfilename;
                            attach.filetype = "Info";
                            attachments.Add(attach);
                    }



                    List<string> recipients = new List<string>(EmailRecipient.Replace(';', ',').Split(','));

                    EmailManager customeremail = new EmailManager(smtp);
                    // Placeholders are replaced literally: {%product%} becomes "LMS", and
                    // {%utcdate%} and {%date%} take the UTC and local day in dd-MMM-yyyy form. A
                    // template without them is used unchanged.
                    emailsubject = emailsubject.Replace("{%product%}", product.Name.ToUpper()).Replace("{%utcdate%}", DateTime.UtcNow.ToString("dd-MMM-yyyy")).Replace("{%date%}", DateTime.Now.ToString("dd-MMM-yyyy"));

                    // {%details%} receives the HTML table, or an empty string when the pivot call
                    // returned nothing.
                    emailbody = emailbody.Replace("{%product%}", product.Name.ToUpper()).Replace("{%utcdate%}", DateTime.UtcNow.ToString("dd-MMM-yyyy")).Replace("{%date%}", DateTime.Now.ToString("dd-MMM-yyyy")).Replace("{%details%}", createtable(overallocatedresponse));

                    customeremail.SendEmail(recipients, new List<string>(), emailsubject, emailbody, emailfrom, attachments, true, LogHandler.EventLogger, "", "", "");

                    // Reached only after the mail call returns, so EndUTCTime is not set here when
                    // any step above throws.
                    jobinfo.EndUTCTime = DateTime.UtcNow;

                    jbstatus.IsJobCompleted = true;
                    jbstatus.AdditionalInfo = totalcount.ToString();

                }
                catch (Exception ex)
                {
                    // Exception.ToString is used on the inner exception, so its type and stack
                    // trace are kept in the message as well.
                    string errormessage = ex.Message + (ex.InnerException != null ? " Inner exception : " + ex.InnerException.ToString() : "");
                    eltavexJob.IsSuccessful = false;
                    jobinfo.ErrorMessage = errormessage;

                    if (jbstatus != null)
                    {
                        jbstatus.ErrorMessage = errormessage;
                        jbstatus.IsJobCompleted = false;
                    }
                    // Forces the status post after a failure, even for a job listed in
                    // instancepushjoblist, so the error still reaches the analytics service.
                    sendinstanceinfo = true;
                    LogHandler.WriteLogs("Error :" + ex.Message);
                    LogHandler.WriteLogs(ex.StackTrace);


                    // Sends the error mail to the same recipients as the report, using the SMTP
                    // settings loaded above.
                    logException(ex);
                }
                finally
                {
                    // The finally block adds jbstatus unless building it failed, in which case
                    // the list stays empty and nothing is posted below.
                    if (lstjobstaus == null)
                        lstjobstaus = new List<JobStatus>();
                    if (jbstatus != null)
                        lstjobstaus.Add(jbstatus);

                    // A nonzero JobInfoID means the Add succeeded; updating stores the end time or
                    // error message set above.
                    if (jobinfo != null && jobinfo.JobInfoID != 0)
                    {
                        jobinfo = jobmaster.Update(jobinfo);
                    }
                    else
                    {
                        LogHandler.WriteLogs("Job info Id not yet created.");
                    }
                }
                // lstjobstaus cannot be null here because the finally block creates it; it is
                // empty only when jbstatus could not be built.
                if (sendinstanceinfo && lstjobstaus != null && lstjobstaus.Count > 0)
                {
                    LogHandler.WriteLogs("API call to job list");
                    string Json = JSONHelper.JsonSerializer(lstjobstaus);
                    // The status list is posted as JSON to the analytics base URL, and a non-empty
                    // reply is deserialized back into the list.
                    string jsonResponse = RestClient.MakeRequest(Json, EServiceAnalyticsBaseURL + "JobStatus/add", true, null);

                    if (jsonResponse != "")
                    {

                        LogHandler.WriteLogs("Save Complete.");
                        lstjobstaus = JsonConvert.DeserializeObject<List<JobStatus>>(jsonResponse);
                    }
                    else
                    {
                        lstjobstaus = null;
                    }
                }
                else
                    LogHandler.WriteLogs("No any Transaction data to save. or sendinstanceinfo:" + sendinstanceinfo);
            }
            catch (Exception ex)
            {
                
                // This records the failure only when a job row was already created. Otherwise
                // nothing is persisted, and only the log keeps the error.
                if (eltavexJob != null && eltavexJob.eltaVexJobID != 0)
                {
                    eltavexJob.IsSuccessful = false;
                    eltavexJob.ErrorMessage = ex.Message + (ex.InnerException != null ? " Inner exception : " + ex.InnerException.ToString() : "");
                }
                LogHandler.WriteLogs("Error :" + ex.Message);
                LogHandler.WriteLogs(ex.StackTrace);
            }
            finally
            {
                // Runs after both success and failure. IsJobCompleted is set to true either way,
                // and IsSuccessful records the outcome.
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
        /// Writes the exception to the log, then mails it. When logging is enabled the log file is
        /// attached; otherwise the body carries the message, the server name and the log path. It
        /// reads client, product, job, smtp, EmailRecipient and emailfrom, so GetDetails must have
        /// set them first.
        /// </summary>
        public void logException(Exception ex)
        {
            String emailbody = String.Empty;
            String errormessage = ex.Message + (ex.InnerException != null ? " \n Inner exception : " + ex.InnerException.ToString() : "") + "\n" + ex.StackTrace + "\n";
            LogHandler.WriteLogs(errormessage + " ");
            List<FileAttachment> attachments = null;


            if (LogHandler.enablelogging == false)
            {

                string logString = LogHandler.enablelogging == true ? "<br/> Please check log file  for more detail." : "<br/> Please enable a loging. ";
                emailbody = "'" + ex.Message + (ex.InnerException != null ? " <br/> Inner exception : " + ex.InnerException.ToString() : "") + logString + "<br/> Server: " + client + "<br/> Path: " + LogHandler.LogPath + LogHandler.filename;
            }
            else
            {
                attachments = new List<FileAttachment>();
                FileAttachment attach = new FileAttachment();
                // LogPath and filename are joined by plain concatenation, so LogPath needs a
                // trailing separator for this to name the file.
                attach.filepath = LogHandler.LogPath + LogHandler.filename;
                attach.filename = LogHandler.filename;
                attach.filetype = "Error";
                attachments.Add(attach);

                emailbody = "Please check attched log file for more details.";
            }

            //send email to admin

            string emailsubject = "Error while excecuting  " + (product.Name == null ? "" : product.Name) + " " + job.Name + "  Server: " + client;

            // The subject built above swaps a null product name for an empty string. This line
            // wraps the body in a greeting and a signature block.
            emailbody = "<html><body><div>Hi,<br/><br/> </div>" + emailbody + "</body> </html>" +
                "<html><body><div><br/> </div>" +
                "<div>Thanks,<br/>Admin<br/><br/><br/>***This is an automatically generated email, please do not reply *** </div></body></html>";



            List<string> recipients = new List<string>(EmailRecipient.Replace(';', ',').Split(','));


            EmailManager adminemail = new EmailManager(smtp);
            // The log file name is passed as the last argument in addition to the attachment built
            // above.
            adminemail.SendEmail(recipients, new List<string>(), emailsubject, emailbody, emailfrom, attachments, true, LogHandler.EventLogger, "", "", LogHandler.filename);


        }
        /// <summary>
        /// Writes one worksheet named lmsDetails, with six columns and one row per license record,
        /// and saves it in the log folder. The name is the upper-case product, then
        /// "_OverAllocation_", then the local day, month abbreviation, two-digit year, hour and
        /// minute, then ".xlsx". The name and full path go into fields for GetDetails.
        /// </summary>
        private void ExportReport(List<LMSDetailsResponse> lmsresponse)
        {
            try
            {
                
                
                // Creating an instance  
                // of XLWorkbook class 
                using XLWorkbook wb = new XLWorkbook();

                // Defining a DataTable 
                DataTable dt = new DataTable();

                // Defining DataColumn 
                // of DataTable 
                dt.Columns.Add("Customer");
                dt.Columns.Add("Product");
                dt.Columns.Add("Edition");
                dt.Columns.Add("Contract Count");
                dt.Columns.Add("Actual Count");
                dt.Columns.Add("Overallocated Count");

              
               
                // An empty list still produces a sheet with only headers, but GetDetails calls
                // this only when the list has at least one record.
                for (int i = 0; i < lmsresponse.Count; i++)
                {
                    // Storing all the 
                    // data in data Row 
                    DataRow row = dt.NewRow();

                    row["Customer"] = lmsresponse[i].customerName;
                    row["Product"] = lmsresponse[i].applicationName;
                    row["Edition"] = lmsresponse[i].editionName;
                    row["Contract Count"] = lmsresponse[i].clientLicenseCountContract;
                    row["Actual Count"] = lmsresponse[i].clientLicenseCountActual;
                    // The delta is negated for display, so a delta of -3 shows as 3 and a delta of
                    // 2 shows as -2.
                    row["Overallocated Count"] = Convert.ToString(Convert.ToInt32(lmsresponse[i].clientLicenseDelta) * -1);

                   




                    // On every iteration of loop 
                    // Data Row is added to DataTable 
                    dt.Rows.Add(row);
                }

                // Adding a worksheet in  
                // XLWorkbook class 
                var ws = wb.Worksheets.Add(dt, "lmsDetails");

                
              

                // Adjust the width  
                // of the column to contents 
                ws.Columns().AdjustToContents();
                ws.Rows().AdjustToContents();

                // Specifying file name with extension 
                attachfilename = product.Name.ToUpper() + "_OverAllocation_" + DateTime.Now.ToString("ddMMMyy_HHmm") + ".xlsx";

                // Specifying path to save the file along with  
                // actual file name 
                filepath = Path.Combine(LogHandler.LogPath, "", attachfilename);

                // Checking if file already exist on the path 
                if (File.Exists(filepath))
                {
                    // Path.Combine ignores the empty middle segment, so the file goes straight
                    // into the log folder. A second run within the same minute gives the same
                    // name, so the earlier file is deleted before saving.
                    File.Delete(filepath);
                }

                // Saving the file 
                wb.SaveAs(filepath);

            }
            catch (Exception)
            {
                // Rethrows with the original stack, so a failure here reaches the inner catch in
                // GetDetails.
                throw;
            }
        }

        /// <summary>
        /// Builds an HTML table from the pivot. Row 0 becomes bold white header cells on the red
        /// primary color, and later rows alternate grey shades. In data rows the first column is
        /// copied as text and every other cell is negated, so "-4" shows as "4" and an empty cell
        /// stays blank. A null pivot gives an empty string.
        /// </summary>
        private string createtable(string[,] lmsresponse)
        {
            string primaryhexacolor = "#d81f24";



            string emailbody = "";

            if (lmsresponse != null)
            {

                // The table is opened here; the loop adds every row, the header row first.
                emailbody= "<p style=\"font-size:11pt;font-family:Calibri,sans-serif;margin:0;\">&nbsp;</p>"
                          + "<table border = \"0\" cellspacing = \"0\" cellpadding = \"4\" style = \"border-collapse:collapse;margin-left:0.15pt;\" > <tbody>" ;
                try
                {
                    string tablestyle = "background-color:#c9c9c9;";


                    // GetUpperBound returns the last index, hence <=; a 3-by-4 array gives rows 0
                    // to 2 and columns 0 to 3.
                    for (int row = 0; row <= lmsresponse.GetUpperBound(0); row++)
                    {
                        emailbody += "<tr>";

                        // Row 1 gets #fafafa, row 2 #c9c9c9, and so on. Row 0 does not use this
                        // style because header cells set their own background.
                        if (row % 2 == 0)
                            tablestyle = "background-color:#c9c9c9;";
                        else
                            tablestyle = "background-color:#fafafa;";

                        for (int col = 0; col <= lmsresponse.GetUpperBound(1); col++)
                        {
                            if (row == 0)
                            { 
                                // A "|" in a header cell splits its text onto separate lines.
                                emailbody = emailbody + "<td valign =\"bottom\" nowrap=\"\" style=\"background-color:" + primaryhexacolor + ";width:63.55pt;height:15pt;padding:0 5.4pt;border:1pt solid windowtext;\"><p style =\"font-size:11pt;font-family:Calibri,sans-serif;margin:0;\"><b><span style=\"color:white;\">" + lmsresponse[row, col].Replace("|", "</br>") + "</span></b></p></td>";
                            }
                            else
                            {
                                if(col==0)
                                {
                                    emailbody = emailbody + "<td style =\"border: 1px solid black; " + tablestyle + "\"> " + lmsresponse[row, col] + "</td>";
                                }
                                else
                                {
                                    string overallocated = "";
                                    // A non-numeric cell makes Convert.ToInt32 throw a
                                    // FormatException, which the catch below rethrows to
                                    // GetDetails.
                                    if(!string.IsNullOrEmpty(lmsresponse[row, col]))
                                        overallocated = Convert.ToString(Convert.ToInt32(lmsresponse[row, col]) * -1);
                                    emailbody = emailbody + "<td style =\"border: 1px solid black;  text-align: center;" + tablestyle + "\"> " +  overallocated + "</td>";

                                }
                            }
                        }
                        emailbody = emailbody + "</tr>";
                    }
                    emailbody = emailbody + "</tbody></table>";
                }
                catch (Exception)
                {
                    throw;
                }


            }

            // Returns the markup with no surrounding html or body tags, because it is substituted
            // into the configured body template.
            return emailbody;
        }
    }







}
