/*
 * Runs one upload pass for a product. It picks pending document rows, reads each file from disk
 * (under impersonation when a domain and user are configured), places the base64 content into the
 * row's stored request body and posts it to an IDM service. The result of each row is written back
 * to the database. A job row and a job-info row are created before processing and updated in
 * finally blocks, and a job status summary may be posted to an analytics service. Fields hold
 * per-run state that logException reads, such as the current file name, its attempt count and the
 * loaded configuration. processDocument must therefore run before logException or updateStatus are
 * used.
 */
using eltaVex.Common.Entities;
using eltaVex.Common.Utilities;
using eltaVex.Data.Entities;
using eltaVex.Helper.BusinessLogic;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;

namespace eltaVex.Common.BusinessLogic
{
    /// <summary>
    /// Holds the state of one run. The current document's file name and attempt count are kept in
    /// fields so logException can build its message and decide whether to send mail.
    /// </summary>
    public class UploadJob
    {
        private Common.Entities.Variables.Product product = null;
        protected Common.Entities.Variables.Job job = null;
        /// <summary>
        /// Fetched once per run, after documents are found, and reused for every document's upload
        /// request.
        /// </summary>
        private string idmToken = string.Empty;
        /// <summary>
        /// Fixed when the instance is built, as a month-day-year stamp of the current local time
        /// plus ".txt". A run that crosses midnight keeps logging to the same file.
        /// </summary>
        private string logFileName = DateTime.Now.ToString("MM-dd-yyyy") + ".txt";
        private string client = string.Empty;
        private string processingFileName = string.Empty;
        /// <summary>
        /// Holds the attempt count read from the row before the loop increments it. logException
        /// sends mail only when this is above 2.
        /// </summary>
        private int processingFileAttempt = 0;
        /// <summary>
        /// Configuration rows loaded by processDocument. logException and the ack lookup read keys
        /// from them, so they are null until that load has happened.
        /// </summary>
        private List<ApplicationConfiguration> applicationconfig = null;
        private AppConfigurationMaster appconfig = null;
        protected int etoolsjobid = 0;
        protected eltaVexJobMaster jobmaster = null;
        protected trneToolsJob eltavexJob = null;
        protected trnJobInformation jobinfo = null;
        protected string customer = string.Empty;
        protected string inspimagepath = string.Empty;
        protected string environment = string.Empty;
        /// <summary>
        /// Decides whether the job status summary is posted at the end. It is cleared when the job
        /// id is on the configured exclusion list and forced back on when the run fails.
        /// </summary>
        protected bool sendinstanceinfo = true;
	protected string emailfrom = string.Empty;
        /// <summary>
        /// Drives the whole run. It sets up logging from app settings, creates the job row, loads
        /// DB configuration, fetches and locks pending documents, uploads each one, and then
        /// records job info and status. Per-document failures are caught inside the loop so the
        /// remaining documents still run. Failures before the loop end the run through the catch
        /// blocks.
        /// </summary>
        public void processDocument(string app)
        {
            List<JobStatus> joblist = null;
            product = new Common.Entities.Variables.Product(app);
            job = new Common.Entities.Variables.Job("idmupload");
            LogHandler.product = product.Name;
            LogHandler.LogPath = ConfigurationManager.AppSettings["LogFolder"].ToString();
            LogHandler.enablelogging = Convert.ToBoolean(ConfigurationManager.AppSettings["EnableLogging"]);
            LogHandler.EventLogger = ConfigurationManager.AppSettings["EventLogger"].ToString();

            client = ConfigurationManager.AppSettings["Server"].ToString();

            string appService = string.Empty;
            JobStatus jobstatus = null;
            try
            {
                if (jobmaster == null)
                    jobmaster = new eltaVexJobMaster();
                // The job row must exist before documents are fetched. Its generated id is stamped
                // on every document and checked in the final block before updating.
                eltavexJob = jobmaster.GetJobObject(product, job, client);
                eltavexJob = jobmaster.Add(eltavexJob);
                etoolsjobid = eltavexJob.eltaVexJobID;
                // Starts as successful. Only the catch blocks below clear it.
                eltavexJob.IsSuccessful = true;
                DocumentToUploadMaster documentmaster = null;
                IDM idm = null;
                List<DocumentDetails> documents = null;
                string endpoint = string.Empty;
                string idmdomain = string.Empty;
                string idmpwd = string.Empty;
                string idmuid = string.Empty;
                string idminforservice = string.Empty;
                string fileUploadService = string.Empty;
                if (product != null && product.Name != "")
                    LogHandler.filename = product.Name + "_" + logFileName;
                else
                    LogHandler.filename = logFileName;
                // Builds one GroupType filter with three "like" patterns, so the upload, common
                // and data-deletion settings come back in a single list.
                List<WhereClause> whrcls = new List<WhereClause>();
                List<Expression> exp = new List<Expression>();
                exp.Add(new Expression("%idmupload%", "string", "like"));
                exp.Add(new Expression("%common%", "string", "like"));
                exp.Add(new Expression("%datadeletion%", "string", "like"));
                whrcls.Add(new WhereClause("GroupType", exp));
                if (appconfig == null)
                    appconfig = new AppConfigurationMaster();
                applicationconfig = appconfig.GetApplicationConfig(whrcls);
                LogHandler.LogPath = appconfig.getValuebyKey(LogHandler.LogPath, applicationconfig, "logfolder");
                // The boolean round-trips through text: Convert.ToString gives "True" or "False",
                // and Convert.ToBoolean parses the configured or default text back.
                LogHandler.enablelogging = Convert.ToBoolean(appconfig.getValuebyKey(Convert.ToString(LogHandler.enablelogging), applicationconfig, "enablelogging"));
                LogHandler.EventLogger = appconfig.getValuebyKey(LogHandler.EventLogger, applicationconfig, "eventlogger");

                customer = appconfig.getValuebyKey(applicationconfig, "customername");
                environment = appconfig.getValuebyKey(applicationconfig, "environment");
                string instancecheckjoblist = appconfig.getValuebyKey("", applicationconfig, "instancepushjoblist");
                if (instancecheckjoblist != "" || instancecheckjoblist != null)
                {
                    // The setting is a comma-separated list of job ids, and entries are trimmed.
                    // For example, " 12, 15" matches JobID 15 and turns the status post off for
                    // this run.
                    List<string> jobidexcludedlist = instancecheckjoblist.Split(',').Select(x => x.Trim()).ToList<string>();
                    if (jobidexcludedlist.Contains(Convert.ToString(job.JobID))) sendinstanceinfo = false;
                }

                // Base address of the analytics service. "JobStatus/add" is appended to it when
                // the summary is posted.
                appService = appconfig.getValueKeywithAppName(applicationconfig, "baseservice", "eserviceanalytics");
                eltavexJob.LogPath = LogHandler.LogPath;
                eltavexJob.Eventlogger = LogHandler.EventLogger;
                LogHandler.WriteLogs("Fetching of Application settings from DB is completed. ");
                try
                {
                    LogHandler.WriteLogs("Upload Document job started - '" + product.Name + "'  ");
                    // Selects rows that are not uploaded, have status open or failed, and have
                    // Attempt below 4. Because the loop adds one attempt per pass, each row gets
                    // at most four passes (attempts 0 to 3).
                    List<WhereClause> whereClause = new List<WhereClause>();
                    List<Expression> isuploadedclause = new List<Expression>();
                    isuploadedclause.Add(new Expression("0", "bool", "="));
                    whereClause.Add(new WhereClause("IsUploaded", isuploadedclause));
                    List<Expression> statusclause = new List<Expression>();
                    statusclause.Add(new Expression("open", "string", "="));
                    statusclause.Add(new Expression("failed", "string", "="));
                    whereClause.Add(new WhereClause("Status", statusclause));
                    List<Expression> attemptclause = new List<Expression>();
                    attemptclause.Add(new Expression("4", "int", "<"));
                    whereClause.Add(new WhereClause("Attempt", attemptclause));

                    List<Expression> productclause = null;
                    if (product != null && product.Name != "")
                    {
                        productclause = new List<Expression>();
                        productclause.Add(new Expression(product.Name, "string", "="));
                        whereClause.Add(new WhereClause("ApplicationName", productclause));
                    }
                    // Handed to GetDocuments together with the filter, so the fetched rows are set
                    // to "inprogress" in the same call. Another run with the same filter then does
                    // not pick them up again.
                    List<UpdateClause> updtcls = new List<UpdateClause>();
                    updtcls.Add(new UpdateClause("Status", "inprogress", "string"));
                    LogHandler.WriteLogs("Fetching of  Document from DB started.");
                    if (documentmaster == null)
                        documentmaster = new DocumentToUploadMaster();
                    documents = documentmaster.GetDocuments(whereClause, updtcls);
                    jobinfo = jobmaster.GetJobinfoObject(eltavexJob);
                    // The job info row must be added before jobstatus is built. Its JobInfoID being
                    // non-zero is what allows the update in the finally block.
                    jobinfo.TenantCode = "";
                    jobinfo.Customer = customer;
                    jobinfo.Enviroment = environment;
                    jobinfo = jobmaster.Add(jobinfo);
                    // Built only after the job-info row is added. If anything above throws,
                    // jobstatus stays null.
                    jobstatus = jobmaster.GetJobstatus(customer, environment, eltavexJob.ExcecutionDateTime,
                                                eltavexJob.eltaVexJobID, job.JobID, product.ProductID);
                    if (documents != null && documents.Count > 0)
                    {
                        LogHandler.WriteLogs("Document Count - " + documents.Count + "  ");
                        try
                        {
                            // Mirrors the status set in the database onto the in-memory items and
                            // tags each one with this run's job id before they are written back
                            // one by one.
                            documents.ForEach(item => item.Status = "inprogress");
                            documents.ForEach(item => item.JobId = Convert.ToString(eltavexJob.eltaVexJobID));
                            LogHandler.WriteLogs("Setting of Parameters based on app config.   ");

                            idminforservice = appconfig.getValuebyKey(applicationconfig, "IDMinforService");
                            endpoint = appconfig.getValuebyKey(applicationconfig, "IDMservice");
                            idmdomain = appconfig.getValuebyKey("", applicationconfig, "Domain");
                            idmuid = appconfig.getValuebyKey("", applicationconfig, "UID");
                            idmpwd = appconfig.getValuebyKey("", applicationconfig, "PWD");
                            LogHandler.WriteLogs("Accesstoken service call started.");
                            if (idm == null)
                                idm = new IDM();
                            // The token request is tried twice. A second failure is rethrown to
                            // the catch below, which marks the whole batch failed.
                            try
                            {
                                idmToken = idm.GetIDMServiceAccessToken(endpoint, "");
                            }
                            catch (Exception)
                            {
                                try
                                {
                                    idmToken = idm.GetIDMServiceAccessToken(endpoint, "");
                                }
                                catch (Exception)
                                {
                                    throw;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Reached when configuration or the token fails before any document is
                            // processed. Every fetched row is set back to "failed" with the error
                            // message and the exception is rethrown, so the outer catch records
                            // the job as failed.
                            LogHandler.WriteLogs("Following Error occured before Document processing  loop start for each doc. ");
                            LogHandler.WriteLogs("Error message -' " + ex.Message + (ex.InnerException != null ? " \n Inner exception : " + ex.InnerException.ToString() : "") + " ' ");
                            //Update the status to failed
                            updtcls = new List<UpdateClause>();
                            updtcls.Add(new UpdateClause("Status", "failed", "string"));
                            updtcls.Add(new UpdateClause("Message", ex.Message, "string"));
                            whereClause = new List<WhereClause>();
                            statusclause = new List<Expression>();
                            statusclause.Add(new Expression("inprogress", "string", "="));
                            whereClause.Add(new WhereClause("Status", statusclause));
                            List<Expression> documentidclause = new List<Expression>();
                            // Builds the id list for the "in" filter. For ids 5 and 7 the builder
                            // holds "( 5 , 7 , ". Removing two characters starting three from the
                            // end leaves "( 5 , 7  ", and the closing gives "( 5 , 7  ) ".
                            StringBuilder arrdoc = new StringBuilder("( ");
                            foreach (DocumentDetails doc in documents)
                            {
                                arrdoc.Append(doc.DocumentID.ToString() + " , ");
                            }
                            arrdoc.Remove(arrdoc.Length - 3, 2);
                            arrdoc.Append(" ) ");
                            documentidclause.Add(new Expression(arrdoc.ToString(), "int", "in"));
                            whereClause.Add(new WhereClause("DocumentID", documentidclause));
                            if (product != null && product.Name != "")
                            {
                                whereClause.Add(new WhereClause("ApplicationName", productclause));
                            }
                            LogHandler.WriteLogs("Change status from inprogrss to failed of all bunch of document fetch for upload. ");
                            documentmaster.UpdateDocuments(whereClause, updtcls);
                            LogHandler.WriteLogs("Status changed from inprogress to failed. ");
                            throw;
                        }
                        LogHandler.WriteLogs("Document process started ");
                        List<eServicePlusFileUploadDetails> idmresultlist = new List<eServicePlusFileUploadDetails>();
                        // Each document has its own try, catch and finally. A failure marks only
                        // that row, and the loop goes on to the next one.
                        for (int i = 0; i < documents.Count; i++)
                        {
                            DocumentDetails item = documents[i];
                            processingFileName = item.FileName;
                            processingFileAttempt = item.Attempt;
                            item.IsUploaded = false;
                            LogHandler.WriteLogs(i + " ) Document  -" + item.DocumentID.ToString() + " ");
                            string base64string = string.Empty;
                            List<Entities.Item> idmresult = null;
                            try
                            {
                                LogHandler.WriteLogs(item.DocumentID.ToString() + " - started Reading File from Physical path ");
                                // Only the einspection product sets the image folder.
                                // getphysicalfile uses it to restore a missing file from that
                                // folder.
                                if (product.Name.ToLower() == "einspection")
                                    inspimagepath = appconfig.getValuebyKey(applicationconfig, "imagefolderpath");
                                base64string = getphysicalfile(idmdomain, idmuid, idmpwd, item, inspimagepath);

                                LogHandler.WriteLogs(item.DocumentID.ToString() + " - Competed File reading  ");
                                // The row's stored request body carries the placeholder text
                                // "BASE64STRING", which is replaced by the file content before the
                                // upload.
                                string postdata = item.FileAttributeObj.Replace("BASE64STRING", base64string);
                                LogHandler.WriteLogs(item.DocumentID.ToString() + " - Replaced  file bytes  in post data  ");
                                item.StartDatetime = DateTime.UtcNow;
                                LogHandler.WriteLogs(item.DocumentID.ToString() + " - IDM uploading started  ");
                                if (idm == null)
                                    idm = new IDM();
                                string res = idm.IDMdocumentRequest(idmToken, postdata, idminforservice, item.PId);
                                idmresult = JSONHelper.JsonDeserialize<List<Entities.Item>>(res);
                                item.UploadDatetime = DateTime.UtcNow;
                                // A null response, or one that deserializes to null or an empty
                                // list, counts as a failed upload. The thrown exception moves
                                // control to the catch below, which records the message on the
                                // row.
                                if (!(res != null && idmresult != null && idmresult.Count > 0))
                                {
                                    LogHandler.WriteLogs(item.DocumentID.ToString() + " - Response is null or No data recieved.  ");
                                    // Keeps any message already on the row, and uses the default
                                    // text only when it is empty.
                                    if (item.Message == null || item.Message == string.Empty)
                                        item.Message = "Document not uploaded on IDM.";
                                    item.IsUploaded = false;
                                    item.Status = "failed";
                                    LogHandler.WriteLogs(item.DocumentID.ToString() + " - Document not uploaded on IDM.  ");

                                    throw new Exception(item.Message);
                                }
                                LogHandler.WriteLogs(item.DocumentID.ToString() + " - Document uploaded on IDM.  ");
                                item.IsUploaded = true;
                                item.Status = "uploaded";
                                LogHandler.WriteLogs(item.DocumentID.ToString() + " - searching for PID started.  ");
                                if (idm == null)
                                    idm = new IDM();
                                // The PID found in the upload result replaces the one sent with
                                // the request. For the eservicetech and eserviceplus products an
                                // upload with a non-empty PID later decides whether the source
                                // file is deleted.
                                item.PId = idm.getPID(item.FileName, idmresult);
                                if (item.IsUploaded && item.ApplicationName != null && item.ApplicationName != "")
                                {

                                    LogHandler.WriteLogs(item.DocumentID.ToString() + " - Started ack  ");
                                    // The ack endpoint is looked up per application, as "AppAck_"
                                    // plus the lowercased application name. When no endpoint is
                                    // configured, the row is still saved as uploaded without an
                                    // ack.
                                    string appackendpoint = appconfig.getValuebyKey("", applicationconfig, "AppAck_" + item.ApplicationName.ToLower());
                                    if (appackendpoint != null && appackendpoint != string.Empty)
                                        item = updateStatus(item, appackendpoint);
                                    else
                                        LogHandler.WriteLogs(item.DocumentID.ToString() + " - No ack service mentioned for app  " + item.ApplicationName + " ");
                                }
                            }
                            catch (Exception ex)
                            {
                                // logException sees processingFileName and processingFileAttempt
                                // set for this document, so its message names the file, and mail
                                // goes out once the row's prior attempts exceed 2.
                                LogHandler.WriteLogs(item.DocumentID.ToString() + "Failed to upload because of  " + ex.Message + " ");
                                item.Message = ex.Message;
                                item.Status = "failed";
                                logException(ex);
                            }
                            finally
                            {
                                LogHandler.WriteLogs(item.DocumentID.ToString() + "-Updating status in DB  ");
                                item.Attempt = item.Attempt + 1;
                                try
                                {
                                    documentmaster.UpdateDocuments(item);
                                    // Files are only deleted for these two products, only once
                                    // uploaded, and only after the row update above succeeded. If
                                    // the DB update throws, the delete is skipped and the file
                                    // stays for the next run.
                                    if (product.Name.ToLower() == "eservicetech" || product.Name.ToLower() == "eserviceplus")
                                    {
                                        if (item.IsUploaded && !string.IsNullOrEmpty(item.PId))
                                        {
                                            LogHandler.WriteLogs(item.DocumentID.ToString() + "-Delete file start from physical path");
                                            // Any exception from DeleteFile is caught by the
                                            // handler below, which only logs it. The row update
                                            // has already been made.
                                            DeleteFile(idmdomain, idmuid, idmpwd, item);
                                        }
                                        LogHandler.WriteLogs(item.DocumentID.ToString() + "-Delete file end from physical path");
                                    }
                                }
                                catch (Exception ex)
                                {
                                    LogHandler.WriteLogs("Not updated in DB because of " + ex.Message + (ex.InnerException != null ? " \n Inner exception : " + ex.InnerException.ToString() : ""));
                                }

                                LogHandler.WriteLogs(item.DocumentID.ToString() + "-Status for " + item.FileName + " -" + item.IsUploaded.ToString());
                            }
                        }
                        // Counts every fetched document, whether or not its upload succeeded.
                        jobinfo.ProccessedRowCount = Convert.ToString(documents.Count);
                    }
                    else
                    {
                        LogHandler.WriteLogs("No document present for upload.");
                        jobinfo.ProccessedRowCount = "0";
                    }
                    jobinfo.EndUTCTime = DateTime.UtcNow;
                    // jobstatus is only assigned after the job info row is added. An exception thrown
                    // before that leaves jobstatus null, and the catch and finally then skip it.
                    jobstatus.IsJobCompleted = true;
                }
                catch (Exception ex)
                {
                    // The inner exception is included in full so the job-info and status records
                    // carry the whole chain.
                    string exceptionmsg = ex.Message + (ex.InnerException != null ? " Inner exception : " + ex.InnerException.ToString() + "" : "");
                    if (jobstatus != null)
                    {
                        jobstatus.ErrorMessage = exceptionmsg;
                        jobstatus.IsJobCompleted = false;
                    }
                    // A failed run posts its status even when the job id is on the exclusion list.
                    sendinstanceinfo = true;
                    eltavexJob.IsSuccessful = false;
                    // The error is recorded only on a job-info row that was actually created.
                    // Otherwise the finally block has nothing to update.
                    if (jobinfo != null && jobinfo.JobInfoID != 0)
                    {
                        jobinfo.ErrorMessage = exceptionmsg;
                    }
                    LogHandler.WriteLogs(exceptionmsg);
                    LogHandler.WriteLogs(ex.StackTrace);
                }
                finally
                {
                    if (joblist == null)
                        joblist = new List<JobStatus>();
                    // At most one status entry is sent per run.
                    if (jobstatus != null)
                        joblist.Add(jobstatus);
                    // A JobInfoID of zero means the row was never added, so the update is skipped.
                    if (jobinfo != null && jobinfo.JobInfoID != 0)
                    {
                        jobinfo = jobmaster.Update(jobinfo);
                    }
                    else
                    {
                        LogHandler.WriteLogs("Job info Id not yet created.");
                    }
                }
                // The status list is serialized and posted to the analytics service. A non-empty
                // response is deserialized back into joblist, and an empty response sets it to
                // null.
                if (sendinstanceinfo && joblist != null && joblist.Count > 0)
                {
                    LogHandler.WriteLogs("API call to job list");
                    string data = JSONHelper.JsonSerializer<List<JobStatus>>(joblist);
                    string result = RestClient.MakeRequest(data, appService + "JobStatus/add", true, null);

                    if (result != "")
                    {
                        LogHandler.WriteLogs("Save Complete.");
                        joblist = JsonConvert.DeserializeObject<List<JobStatus>>(result);
                    }
                    else
                    {
                        joblist = null;
                    }
                }
                else
                    LogHandler.WriteLogs("No any Transaction data to save. or sendinstanceinfo:" + sendinstanceinfo);
            }
            catch (Exception ex)
            {
                // Handles failures outside the inner block, including job creation, config loading
                // and the status post. The job is marked failed only when its row exists.
                if (eltavexJob != null && eltavexJob.eltaVexJobID != 0)
                {
                    eltavexJob.IsSuccessful = false;
                    eltavexJob.ErrorMessage = ex.Message + (ex.InnerException != null ? " Inner exception : " + ex.InnerException.ToString() + "" : "");
                }
                logException(ex);
            }
            finally
            {
                // The job row is marked completed whether the run succeeded or failed.
                // IsSuccessful and ErrorMessage tell the two apart.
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
        /// Reads the whole file at FilePath joined with FileName by a backslash and returns it as
        /// base64. Impersonation is used only when both domain and uid are non-empty; otherwise the
        /// file is read as the process identity.
        /// </summary>
        public string getphysicalfile(string domain, string uid, string pwd, DocumentDetails documentdetails, string inspimagepath = "")
        {
            string base64String = string.Empty;
            try
            {
                if (domain != null && domain != "" && uid != null && uid != "")
                {
                    using (new Impersonator(domain, uid, pwd))
                    {
                        using (FileStream fs = new FileStream(documentdetails.FilePath.ToString() + "\\" + documentdetails.FileName.ToString(), FileMode.Open, FileAccess.Read))
                        {
                            byte[] bytes;
                            using (MemoryStream ms = new MemoryStream())
                            {
                                // Copies the file into memory first so the full byte array can be
                                // base64-encoded in one call.
                                fs.CopyTo(ms);
                                bytes = ms.ToArray();
                            }
                            base64String = Convert.ToBase64String(bytes);
                        }
                    }
                }
                else
                {
                    using (FileStream fs = new FileStream(documentdetails.FilePath.ToString() + "\\" + documentdetails.FileName.ToString(), FileMode.Open, FileAccess.Read))
                    {
                        byte[] bytes;
                        using (MemoryStream ms = new MemoryStream())
                        {
                            fs.CopyTo(ms);
                            bytes = ms.ToArray();
                        }
                        base64String = Convert.ToBase64String(bytes);
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    // The restore path runs only when an image folder is given and the error text
                    // contains "could not find file". Any other failure goes straight to the
                    // rethrow.
                    if (inspimagepath != null && inspimagepath != "" && ex.Message.ToLower().Contains("could not find file"))
                    {
                        // The copy in the image folder is loaded as an image and saved to the
                        // expected path if no file exists there. This path does not use
                        // impersonation.
                        using (FileStream fs = new FileStream(inspimagepath + "\\" + documentdetails.FileName.ToString(), FileMode.Open, FileAccess.Read))
                        {
                            using (Image img = Image.FromStream(fs))
                            {
                                if (!System.IO.File.Exists(documentdetails.FilePath.ToString() + "\\" + documentdetails.FileName.ToString()))
                                    img.Save(documentdetails.FilePath.ToString() + "\\" + documentdetails.FileName.ToString());
                                img.Dispose();
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    throw;
                }
                // The original exception is rethrown even after a restore, so this document fails
                // for this pass. The restored file can be read on the row's next pass.
                throw;
            }
            return base64String;
        }

        /// <summary>
        /// Logs an exception with file, server and log-path details. Mail is sent only when
        /// processingFileAttempt is above 2. For example, a row fetched with Attempt 3 sends mail,
        /// while a row fetched with Attempt 2 only logs.
        /// </summary>
        public void logException(Exception ex)
        {
            string errormsgtoloq = string.Empty;
            string msgcontant = string.Empty;
            List<FileAttachment> files = null;
            // With a file in progress, or with logging off, the details go into the mail body.
            // Otherwise the current log file is attached and the body points to it.
            if (processingFileName != string.Empty || LogHandler.enablelogging == false)
            {
                string logtomail = LogHandler.enablelogging == true ? "<br/> Please check log file  for more detail." : "<br/> Please enable a loging. ";
                string filenameerr
                       = processingFileName != string.Empty ? "' Error occured at time of processing '"
                       + processingFileName + "' File. <br/>" : "<br/>";


                msgcontant
                    = "'" + ex.Message
                                        + (ex.InnerException != null ? " \n Inner exception : " + ex.InnerException.ToString() : "")
                                        + "' Error occured at time of processing '"
                                         + processingFileName + "' File. <br/>" + filenameerr + logtomail + "<br/> Server: " + client
                    + "<br/> Path: " + LogHandler.LogPath + LogHandler.filename;

                errormsgtoloq = ex.Message + (ex.InnerException != null ? " \n Inner exception : " + ex.InnerException.ToString() : "")
                    + "\n" + processingFileName + "\n" + ex.StackTrace + "\n";
            }
            else
            {
                files = new List<FileAttachment>();
                FileAttachment attachment = new FileAttachment();
                // LogPath and the file name are joined with no separator, as they are for the path
                // shown in the message above.
                attachment.filepath = LogHandler.LogPath + LogHandler.filename;
                attachment.filename = LogHandler.filename;
                attachment.filetype = "Error";
                files.Add(attachment);
                msgcontant = "Please check attched log file for more details.";
                errormsgtoloq = ex.Message + (ex.InnerException != null ? " \n Inner exception : " + ex.InnerException.ToString() : "") +
                        "\n" + ex.StackTrace + "\n";
            }
            LogHandler.WriteLogs(errormsgtoloq);
            if (processingFileAttempt > 2)
            {
                MailCredentials credentails = new MailCredentials();
                // SMTP settings come from the configuration rows loaded by processDocument, so
                // appconfig and applicationconfig must already be set when this branch runs.
                credentails.Server = appconfig.getValuebyKey(applicationconfig, "SMTPServer");
                credentails.Username = appconfig.getValuebyKey(applicationconfig, "SMTPUserName");
                credentails.Password = appconfig.getValuebyKey(applicationconfig, "SMTPPassword");
                credentails.SMTPPort = appconfig.getValuebyKey(applicationconfig, "SMTPPort");
                credentails.SMTPSSLEnabled = appconfig.getValuebyKey(applicationconfig, "SMTPSSLEnabled");
                emailfrom = appconfig.getValuebyKey(credentails.Username, applicationconfig, "EmailFrom");
                string emailrecipients = string.Empty;
                if (product != null && product.Name != null)
                    emailrecipients = appconfig.getValuebyKey(applicationconfig, "EmailRecipient_" + product.Name, "EmailRecipient");
                else
                    emailrecipients = appconfig.getValuebyKey(applicationconfig, "EmailRecipient");
                EmailManager email = new EmailManager(credentails);
                string subject = "Error while uploading file to IDM via upload job CUSTOMER: " + client;

                msgcontant
                    = "<html>" +
                    "<body>" +
                    "<div>Hi,<br/><br/> </div>"
                                        + msgcontant +
                    "</body>" +
                    " </html>" +
                    "<html>" +
                    "<body>" +
                    "<div><br/> </div>" +
                    "<div>Thanks,<br/>Admin<br/><br/><br/>***This is an automatically generated email, please do not reply *** </div>" +
                    "</body>" +
                    "</html>";
                // Semicolons and commas are both accepted as separators, and entries are not
                // trimmed. For example, "a;b,c" gives three recipients.
                List<string> recipientList = new List<string>(emailrecipients.Replace(';', ',').Split(','));

                email.SendEmail(recipientList, new List<string>(),
                     subject, msgcontant, emailfrom, files, true, LogHandler.EventLogger, "", "", LogHandler.filename);
            }
        }

        /// <summary>
        /// Sends the upload result to the application's ack endpoint. The document is serialized in
        /// camelCase with dates formatted to the second. Errors are caught here, so the caller
        /// always gets the same document back, with SentAck and, on failure, Message updated.
        /// </summary>
        public DocumentDetails updateStatus(DocumentDetails document, string AppServce)
        {
            try
            {
                var jsonSerializerSettings = new JsonSerializerSettings { ContractResolver = new CamelCasePropertyNamesContractResolver() };
                jsonSerializerSettings.DateFormatString = "yyyy-MM-ddTHH:mm:ss";
                string jsonString = JsonConvert.SerializeObject(document, jsonSerializerSettings);

                // The response body is not inspected. Only an exception counts as a failed ack.
                string res = RestClient.MakeRequest(jsonString, AppServce, true, null);
                document.AckDatetime = DateTime.UtcNow;
                document.SentAck = true;
            }
            catch (Exception ex)
            {
                document.SentAck = false;
                // Replaces any earlier message on the row, and the "ACK Error-" prefix marks where
                // it came from.
                document.Message = "ACK Error-" + ex.Message;
                logException(ex);
            }
            return document;
        }

        /// <summary>
        /// Deletes FilePath joined with FileName if the file exists, under impersonation when both
        /// domain and uid are non-empty. A missing file is not an error. Other exceptions propagate
        /// to the caller.
        /// </summary>
        public void DeleteFile(string domain, string uid, string pwd, DocumentDetails documentdetails)
        {
            try
            {

                if (domain != null && domain != "" && uid != null && uid != "")
                {
                    using (new Impersonator(domain, uid, pwd))
                    {
                        if (System.IO.File.Exists(documentdetails.FilePath + "\\" + documentdetails.FileName))
                        {
                            System.IO.File.Delete(documentdetails.FilePath + "\\" + documentdetails.FileName);
                        }
                    }
                }
                else
                {
                    if (System.IO.File.Exists(documentdetails.FilePath + "\\" + documentdetails.FileName))
                    {
                        System.IO.File.Delete(documentdetails.FilePath + "\\" + documentdetails.FileName);
                    }
                }

            }
            catch (Exception)
            {
                throw;
            }
        }

    }
}
