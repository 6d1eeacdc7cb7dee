/*
 * Runs one data-deletion job for a product. It inserts a job row, loads settings from the config
 * file and then from the database config table, lets a subclass set its parameters and delete
 * data, and posts the resulting file analytics and job status to a service. Subclasses supply
 * setparameter and datadeletelogic, and can call deletefiles or deleteeInspectionPlusfiles, which
 * walk folder lists, delete files and add to shared count and size fields. Sizes build up in bytes
 * and are turned into KB at the end of each delete helper, before DeleteData copies them into the
 * posted details. Errors are logged and mailed through logException, and the job row gets its
 * outcome in a finally block.
 */
using System;
using System.Collections.Generic;
using eltaVex.Common.Entities;
using static eltaVex.Common.Entities.Variables;
using eltaVex.Common.Utilities;
using eltaVex.Data.Entities;
using eltaVex.Helper.BusinessLogic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using System.Configuration;

namespace eltaVex.Common.BusinessLogic
{
    /// <summary>
    /// Base for a deletion job. DeleteData drives the run and calls the two abstract hooks in a
    /// fixed order, and the protected fields below carry state between DeleteData, the hooks and
    /// the delete helpers.
    /// </summary>
    public abstract class DataDeletionJob
    {
        #region Variables 

        protected Product product = null;
        protected Job job = null;
        protected string client = string.Empty;
        /// <summary>
        /// Config rows whose GroupType matches datadeletion or common. DeleteData fills this before
        /// setparameter runs, so subclasses can read it there.
        /// </summary>
        protected List<ApplicationConfiguration> applicationconfig = null;
        /// <summary>
        /// The same rows narrowed to entries whose ApplicationName matches the product.
        /// </summary>
        protected List<ApplicationConfiguration> applicationconfigbyapp = null;
        protected MailCredentials smtp = null;
        protected string EmailRecipient = string.Empty;
        protected string TaskScheduler = string.Empty;
        /// <summary>
        /// Built once when the instance is created, from the local date in month-day-year form plus
        /// ".txt". DeleteData prefixes it with the product name.
        /// </summary>
        protected string logFileName = DateTime.Now.ToString("MM-dd-yyyy") + ".txt";
        protected DateTime excecutiontime = DateTime.UtcNow;
        protected int day = 0;
        protected string customer = string.Empty;
        protected string environment = string.Empty;
        protected int etoolsjobid = 0;

        protected eltaVexJobMaster jobmaster = null;
        protected trneToolsJob eltavexJob = null;
        /// <summary>
        /// Running totals fed by the delete helpers. Sizes are summed in bytes while files are
        /// processed and divided into KB once at the end of each helper, so they are in KB when
        /// DeleteData copies them out. The helpers never reset these totals.
        /// </summary>
        protected double totalsize = 0;
        protected int totalcount = 0;
        protected double totaldeletedsize = 0;
        protected int totaldeletedcount = 0;
        /// <summary>
        /// Empty unless a subclass sets it. When it is non-empty, DeleteData reports the free and
        /// total space of this drive in GB.
        /// </summary>
        protected string Drive = string.Empty;
        protected string eServiceAnalyticsBaseService = string.Empty;
        protected AppConfigurationMaster appconfig = null;
        /// <summary>
        /// Details record posted to the analytics service. DeleteData fills its identity fields,
        /// hands it to datadeletelogic and keeps whatever that returns.
        /// </summary>
        protected FileDeletionDetails filedeletiondetails = new FileDeletionDetails();
        /// <summary>
        /// Folder list a subclass may set; it is copied into the posted details as FileInfo.
        /// </summary>
        protected List<FilesInformation> folderlist = null;
        protected int priordays = 0;
        protected int startdays = 0;
        /// <summary>
        /// Cleared when this job's ID is listed in the instancepushjoblist setting. It is forced
        /// back to true when the deletion step throws, so a failed deletion is still posted.
        /// </summary>
        protected bool sendinstanceinfo = true;
        /// <summary>
        /// Sender address for error mails, read from EmailFrom with the SMTP user name passed
        /// along; logException uses it.
        /// </summary>
        protected string emailfrom = string.Empty;

        #endregion

        #region Methods
        /// <summary>
        /// Hook called after all settings are loaded and before the job info row is added.
        /// Subclasses read the config fields here.
        /// </summary>
        public abstract void setparameter();
        /// <summary>
        /// Does the deletion. It receives the prefilled details object, and its return value
        /// replaces the filedeletiondetails field. Exceptions thrown here are caught in DeleteData
        /// and mark the run failed.
        /// </summary>
        public abstract FileDeletionDetails datadeletelogic(FileDeletionDetails filedeletiondetails);

        /// <summary>
        /// Entry point for one run of the job for the given app. The steps before the outer try are
        /// not guarded: the AppSettings reads and the job row insert. A missing AppSettings key or
        /// a failing insert therefore reaches the caller without logging or mail.
        /// </summary>
        public void DeleteData(string app)
        {
            // Status list sent with the analytics payload; the inner finally builds it.
            List<Data.Entities.JobStatus> JobStatuses = null;
            product = new Product(app);
            LogHandler.product = product.Name;
            job = new Job("datadeletion");
            LogHandler.LogPath = ConfigurationManager.AppSettings["LogFolder"].ToString();
            // Convert.ToBoolean gives false for a missing key, so logging stays off unless
            // EnableLogging is set.
            LogHandler.enablelogging = Convert.ToBoolean(ConfigurationManager.AppSettings["EnableLogging"]);
            LogHandler.EventLogger = ConfigurationManager.AppSettings["EventLogger"].ToString();
            client = ConfigurationManager.AppSettings["Server"].ToString();
            trnJobInformation jobinfo = null;
            Data.Entities.JobStatus etoolsjobjobstatus = null;
            //Create Job

            if (jobmaster == null)
                jobmaster = new eltaVexJobMaster();


            // Builds the job record and inserts it. The outer catch and finally check the ID of
            // the inserted record before they touch the row.
            eltavexJob = jobmaster.GetJobObject(product, job, client);
            eltavexJob = jobmaster.Add(eltavexJob);
            etoolsjobid = eltavexJob.eltaVexJobID;
            // Starts as successful. Both catches and an empty analytics response set it false.
            eltavexJob.IsSuccessful = true;
            // With product name "abc", the log file becomes "abc_" followed by the date-based
            // name.
            if ((product != null) && product.Name != "")
                LogHandler.filename = product.Name + "_" + logFileName;
            else
                LogHandler.filename = logFileName;
            try
            {
                // Configuration settings from eltavex
                List<WhereClause> wherecon = new List<WhereClause>();
                // Created only when absent, so a value a subclass already assigned is kept.
                if (appconfig == null)
                    appconfig = new AppConfigurationMaster();

                // Two like patterns on GroupType select the rows in the datadeletion group and in
                // the common group.
                List<Expression> expressions = new List<Expression>();
                expressions.Add(new Expression("%datadeletion%", "string", "like"));
                expressions.Add(new Expression("%common%", "string", "like"));
                wherecon.Add(new WhereClause("GroupType", expressions));
                applicationconfig = appconfig.GetApplicationConfig(wherecon);


                applicationconfigbyapp = applicationconfig.FindAll(x => x.ApplicationName.ToLower() == product.Name);


                LogHandler.WriteLogs("Setting of Parameters based on eltavex app config.");
                // The LogHandler settings are replaced by what getValuebyKey returns for each key,
                // given the AppSettings value already held. Later log writes use these results.
                LogHandler.LogPath = appconfig.getValuebyKey(LogHandler.LogPath, applicationconfig, "logfolder");
                LogHandler.enablelogging = Convert.ToBoolean(appconfig.getValuebyKey(Convert.ToString(LogHandler.enablelogging), applicationconfig, "enablelogging"));
                LogHandler.EventLogger = appconfig.getValuebyKey(LogHandler.EventLogger, applicationconfig, "eventlogger");
                // The job row records the log path and event logger in effect for this run.
                eltavexJob.LogPath = LogHandler.LogPath;
                eltavexJob.Eventlogger = LogHandler.EventLogger;
                TaskScheduler = appconfig.getValuebyKey(applicationconfig, "TaskScheduler");
                // Base URL of the analytics service. It is joined to the endpoint by plain
                // concatenation, so it needs a trailing slash.
                eServiceAnalyticsBaseService = appconfig.getValueKeywithAppName(applicationconfig, "baseservice", "eserviceanalytics");
                // The server name from AppSettings is passed along with the CustomerName key.
                customer = appconfig.getValuebyKey(client, applicationconfig, "CustomerName");
                environment = appconfig.getValuebyKey(applicationconfig, "Environment");

                // Comma-separated job IDs. Split does not trim: with "3,7" and JobID 7 the run is
                // not posted, while "3, 7" yields " 7" and does not match.
                string instancepushjoblist = appconfig.getValuebyKey(applicationconfig, "instancepushjoblist");
                if (instancepushjoblist != "" && instancepushjoblist != null)
                {
                    List<string> jobids = instancepushjoblist.Split(',').ToList();
                    if (jobids.Contains(Convert.ToString(job.JobID)))
                        sendinstanceinfo = false;
                }
                // These identity fields are set before setparameter and datadeletelogic run, so
                // the hooks can see them.
                filedeletiondetails.ProductID = product.ProductID;
                filedeletiondetails.CreatedDate = DateTime.UtcNow;
                filedeletiondetails.eltaVexJobID = etoolsjobid;
                filedeletiondetails.environment = environment;
                filedeletiondetails.Customer = customer;
                //Email Configuration
                smtp = new MailCredentials();
                smtp.Server = appconfig.getValuebyKey(applicationconfig, "SMTPServer");
                smtp.Username = appconfig.getValuebyKey(applicationconfig, "SMTPUserName");
                smtp.Password = appconfig.getValuebyKey(applicationconfig, "SMTPPassword");
                smtp.SMTPPort = appconfig.getValuebyKey(applicationconfig, "SMTPPort");
                smtp.SMTPSSLEnabled = appconfig.getValuebyKey(applicationconfig, "SMTPSSLEnabled");
                emailfrom = appconfig.getValuebyKey(smtp.Username, applicationconfig, "EmailFrom");
                // The product-specific key "EmailRecipient_" plus the product name is passed
                // together with the general EmailRecipient key.
                if ((product != null) && product.Name != "")
                    EmailRecipient = appconfig.getValuebyKey(applicationconfig, "EmailRecipient_" + product.Name, "EmailRecipient");
                else
                    EmailRecipient = appconfig.getValuebyKey(applicationconfig, "EmailRecipient");


                // Must run after the settings above and before the job info row, because the row
                // and the deletion use fields the subclass may set here.
                setparameter();
                try
                {
                    // From here on, a failure marks the status and the run failed. The drive,
                    // totals and analytics-post steps below still run.
                    jobinfo = jobmaster.GetJobinfoObject(eltavexJob);
                    jobinfo.TenantCode = "";
                    jobinfo.Customer = customer;
                    jobinfo.Enviroment = environment;
                    // The insert returns the row with its ID. A zero ID later means no update is
                    // sent for it.
                    jobinfo = jobmaster.Add(jobinfo);

                    // Status record for this execution, keyed by customer, environment, run time,
                    // job row ID, job and product.
                    etoolsjobjobstatus = jobmaster.GetJobstatus(customer, environment, eltavexJob.ExcecutionDateTime, eltavexJob.eltaVexJobID, job.JobID, product.ProductID);

                    #region Data deletion
                    filedeletiondetails = datadeletelogic(filedeletiondetails);

                    //Update Job Info instance


                    jobinfo.EndUTCTime = DateTime.UtcNow;
                    // totaldeletedsize is in KB here only if a delete helper converted it. It is
                    // stored as text with a unit.
                    jobinfo.ProccessedRowCount = totaldeletedsize.ToString() + " KB";
                    // The deleted file count is carried as text in AdditionalInfo.
                    etoolsjobjobstatus.AdditionalInfo = Convert.ToString(totaldeletedcount);
                    etoolsjobjobstatus.IsJobCompleted = true;

                    #endregion
                }
                #region catch and finally
                catch (Exception ex)
                {
                    // Message plus the full inner exception text, reused for the status and job
                    // info rows.
                    string msg = ex.Message + (ex.InnerException != null ? " Inner exception : " + ex.InnerException.ToString() : "");
                    // The status is still null when adding the job info row failed.
                    if (etoolsjobjobstatus != null)
                    {
                        etoolsjobjobstatus.ErrorMessage = msg;
                        etoolsjobjobstatus.IsJobCompleted = false;
                    }

                    // Forces the analytics post even if instancepushjoblist turned it off.
                    sendinstanceinfo = true;
                    eltavexJob.IsSuccessful = false;
                    if ((jobinfo != null) && jobinfo.JobInfoID != 0)
                        jobinfo.ErrorMessage = msg;
                    // The error is logged and mailed, and the method goes on to report totals and
                    // post results.
                    logException(ex, smtp, EmailRecipient);
                }
                finally
                {
                    // JobStatuses is always a list after this step, empty when no status record
                    // was created.
                    if (JobStatuses == null)
                        JobStatuses = new List<Data.Entities.JobStatus>();
                    if (etoolsjobjobstatus != null)
                        JobStatuses.Add(etoolsjobjobstatus);
                    // Job info is updated only if its insert returned an ID.
                    if ((jobinfo != null) && jobinfo.JobInfoID != 0)
                    {
                        jobinfo = jobmaster.Update(jobinfo);
                    }
                    else
                    {
                        LogHandler.WriteLogs("Job info Id not yet created.");
                    }

                }
                #endregion

                #region Get Available and total space from drive

                // Drive space goes into the details in GB, e.g. 5368709120 bytes gives 5. An
                // invalid drive name makes DriveInfo throw, and the outer catch handles it.
                if (Drive != "")
                {
                    DriveInfo driveinfo = new DriveInfo(Drive);
                    var FreeSpace = driveinfo.AvailableFreeSpace;
                    var TotalSize = driveinfo.TotalSize;
                    filedeletiondetails.Drive = Drive;
                    filedeletiondetails.AvailableSpaceOnDrive = SetSizeInGB(FreeSpace);
                    filedeletiondetails.TotalSpaceOnDrive = SetSizeInGB(TotalSize);
                }
                // Totals are copied after the deletion step whether or not it threw, so a failed
                // run reports whatever was counted before the failure.
                filedeletiondetails.TotalFilesSize = totalsize;
                filedeletiondetails.TotalFiles = totalcount;
                filedeletiondetails.TotalDeletedFilesSize = totaldeletedsize;
                filedeletiondetails.TotalDeletedFiles = totaldeletedcount;
                // folderlist, startdays and priordays hold whatever the subclass left in them.
                filedeletiondetails.FileInfo = folderlist;
                filedeletiondetails.Startday = startdays;
                filedeletiondetails.Priorday = priordays;
                #endregion



                // Saving  instance data to database using service API
                if (sendinstanceinfo)
                {

                    LogHandler.WriteLogs("Calling service to save file deletion analytics.");
                    List<FileDeletionDetails> deletiondetailslist = new List<FileDeletionDetails>();
                    deletiondetailslist.Add(filedeletiondetails);

                    // The payload pairs the single details record with the status list. It is
                    // serialized to JSON and posted to the collective-add endpoint.
                    CollectiveObject<FileDeletionDetails, Data.Entities.JobStatus> EntytyObj = new CollectiveObject<FileDeletionDetails, Data.Entities.JobStatus>();
                    EntytyObj.FirstObj = deletiondetailslist;
                    EntytyObj.SecondObj = JobStatuses;
                    string jsonentity = JSONHelper.JsonSerializer<CollectiveObject<FileDeletionDetails, Data.Entities.JobStatus>>(EntytyObj);
                    string result = RestClient.MakeRequest(jsonentity, eServiceAnalyticsBaseService + "FileDeletion/collectiveadd", true);
                    // An empty response means nothing was saved: the job is marked failed and the
                    // returned list is dropped.
                    if (result != "")
                    {
                        LogHandler.WriteLogs("Save Complete.");
                        deletiondetailslist = JsonConvert.DeserializeObject<List<FileDeletionDetails>>(result);
                    }
                    else
                    {
                        deletiondetailslist = null;
                        eltavexJob.IsSuccessful = false;
                        eltavexJob.ErrorMessage = "FileDeletion/collectiveadd returned an empty response.";
                    }

                }
            }
            #region catch and finally
            catch (Exception ex)
            {
                // The job row is updated only when its insert produced an ID. Otherwise the error
                // is reported only through the log and mail.
                if (eltavexJob != null && etoolsjobid != 0)
                {
                    eltavexJob.IsSuccessful = false;
                    eltavexJob.ErrorMessage = ex.Message + (ex.InnerException != null ? " Inner exception : " + ex.InnerException.ToString() : "");
                }
                logException(ex, smtp, EmailRecipient);
            }
            finally
            {
                // IsJobCompleted is set true even on failure; the outcome is carried by
                // IsSuccessful and ErrorMessage.
                if (eltavexJob != null && etoolsjobid != 0)
                {
                    eltavexJob.IsJobCompleted = true;
                    jobmaster.Update(eltavexJob);
                }
                else
                {
                    LogHandler.WriteLogs("Job Id not created yet.");
                }
            }
            #endregion

        }

        #region  delete files methods

        /// <summary>
        /// Deletes files from each listed folder and adds to the per-folder and shared totals. It
        /// returns true only when the shared deleted count is above zero, and that count includes
        /// earlier calls on the same instance. Any exception stops the loop and reaches the caller,
        /// with the counts gathered so far already added; Directory.GetFiles throws for a missing
        /// folder, for example.
        /// </summary>
        public bool deletefiles(List<FilesInformation> folderlist, string days)
        {
            LogHandler.WriteLogs(" Delete files method start. ");
            bool isdeleted = false;
            try
            {
                foreach (FilesInformation folder in folderlist)
                {
                    LogHandler.WriteLogs(" Deletion start for folder : ------" + folder.Name + "------- ");
                    // get all files from a path before deletion
                    string[] files_before_deletion = Directory.GetFiles(folder.FolderPath, "*");
                    // Every file present is counted toward the totals, including files the list
                    // below later spares. Files of 1024, 2048 and 512 bytes give FileCount 3 and
                    // FileSize 3584 bytes.
                    foreach (string file in files_before_deletion)
                    {
                        var fileinfo = new FileInfo(file);
                        folder.FileCount++;
                        folder.FileSize += fileinfo.Length;
                        totalcount++;
                        totalsize += fileinfo.Length;
                    }
                    LogHandler.WriteLogs("File Count : " + folder.FileCount.ToString());
                    LogHandler.WriteLogs("FileTotal File size : " + SetUnit(folder.FileSize));
                    // A null or empty filelist keeps the full directory listing, so every file in
                    // the folder is deleted.
                    if (folder.filelist != null && folder.filelist.Count > 0)
                    {
                        if (folder.deleteexceptfilelist)
                        {
                            // With deleteexceptfilelist set, every file in the folder is deleted
                            // except the listed names. Otherwise only the listed names are
                            // deleted. Paths are rebuilt as FolderPath + separator + name (the
                            // separator Directory.GetFiles puts in), and Except compares them as
                            // exact, case-sensitive strings. A listed name therefore protects a
                            // file only when it matches the path Directory.GetFiles returned,
                            // character for character.
                            IEnumerable<string> listdifference = files_before_deletion.Except(folder.filelist.Select(p => folder.FolderPath + Path.DirectorySeparatorChar + p).ToList());
                            files_before_deletion = listdifference.ToArray();
                        }
                        else
                        {
                            // Listed names that do not exist are passed over by the File.Exists
                            // check below and are neither counted nor deleted.
                            files_before_deletion = folder.filelist.Select(p => folder.FolderPath + "\\" + p).ToArray();
                        }
                    }

                    // run a loop and delete files one by one
                    foreach (string file in files_before_deletion)
                    {
                        var fileinfo = new FileInfo(file);
                        if (File.Exists(file))
                        {
                            // The length is read before the file is deleted.
                            var FileDeletedSize = fileinfo.Length;
                            File.Delete(file);
                            folder.DeletedFileSize += FileDeletedSize;
                            totaldeletedsize += FileDeletedSize;
                            folder.DeletedFileCount++;
                            totaldeletedcount++;

                        }

                    }
                    LogHandler.WriteLogs("File Deleted Count : " + folder.DeletedFileCount.ToString());
                    LogHandler.WriteLogs("FileTotal Deleted size : " + SetUnit(folder.DeletedFileSize));
                    LogHandler.WriteLogs("Started conversion of folder specific data from  Byte TO KB  ");
                    // Per-folder sizes become KB, e.g. 3584 bytes becomes 3.5.
                    folder.FileSize = SetSizeInKB(folder.FileSize);
                    folder.DeletedFileSize = SetSizeInKB(folder.DeletedFileSize);
                }
                LogHandler.WriteLogs("All Total Count : " + totaldeletedcount.ToString());
                LogHandler.WriteLogs("All Deleted size : " + SetUnit(totaldeletedsize));
                LogHandler.WriteLogs("Started conversion of Total data from Byte To KB : ");
                totalsize = SetSizeInKB(totalsize);
                // The deleted size is converted only when something was deleted; at zero it stays
                // 0 either way.
                if (totaldeletedcount > 0)
                {
                    isdeleted = true;
                    totaldeletedsize = SetSizeInKB(totaldeletedsize);
                }
            }
            catch
            {
                // A bare rethrow keeps the original stack trace for the handlers in DeleteData.
                throw;
            }
            return isdeleted;

        }
        /// <summary>
        /// Deletes the staging files listed in each folder's fileUploadedlist. It then posts the
        /// IDs of the files it removed to the eForms acknowledgement endpoint for the tenant.
        /// Counting and KB conversion work as in deletefiles. A failed acknowledgement request is
        /// only logged.
        /// </summary>
        public bool deleteeInspectionPlusfiles(List<FilesInformation> folderlist, string days, string tenantCode, string eformsbase)
        {
            LogHandler.WriteLogs(" Delete files method start. ");
            bool isdeleted = false;
            try
            {
                foreach (FilesInformation folder in folderlist)
                {
                    LogHandler.WriteLogs(" Deletion start for folder : ------" + folder.Name + "------- ");
                    // Only staging files that exist are counted.
                    foreach (FileUploadDetails file in folder.fileUploadedlist)
                    {

                        var fileinfo = new FileInfo(file.FileStagingPath);
                        if (File.Exists(file.FileStagingPath))
                        {
                            folder.FileCount++;
                            folder.FileSize += fileinfo.Length;
                            totalcount++;
                            totalsize += fileinfo.Length;
                        }

                    }
                    LogHandler.WriteLogs("File Count : " + folder.FileCount.ToString());
                    LogHandler.WriteLogs("FileTotal File size : " + SetUnit(folder.FileSize));
                    // IDs of files actually deleted in this folder; only these are acknowledged.
                    List<string> filesuccesslist = new List<string>();
                    int filecount = 0;
                    // Now deleting files
                    Dictionary<string, string> dict = new Dictionary<string, string>();
                    foreach (FileUploadDetails file in folder.fileUploadedlist)
                    {
                        var fileinfo = new FileInfo(file.FileStagingPath);
                        if (File.Exists(file.FileStagingPath))
                        {
                            var FileDeletedSize = fileinfo.Length;
                            File.Delete(file.FileStagingPath);
                            folder.DeletedFileSize += FileDeletedSize;
                            totaldeletedsize += FileDeletedSize;
                            folder.DeletedFileCount++;
                            totaldeletedcount++;
                            filecount++;
                            filesuccesslist.Add(file.FileId.ToString());
                        }
                    }
                    if (filesuccesslist != null && filesuccesslist.Count > 0)
                    {
                        // IDs are joined with commas, e.g. files 12 and 15 give "12,15".
                        string[] fids = filesuccesslist.ToArray();
                        string fId = string.Join(",", fids);
                        bool res = false;
                        LogHandler.WriteLogs("Update eltaVex file deleted date & Time in eForms database.");

                        dict = new Dictionary<string, string>();
                        dict.Add("fileId", fId);
                        // This runs outside the inner try, so a null tenantCode throws and ends
                        // the whole method.
                        dict.Add("tenantCode", tenantCode.ToString());
                        string JSON = JSONHelper.DictionaryToJson(dict);
                        try
                        {
                            // eformsbase is joined by concatenation, so it needs a trailing slash.
                            // Any request error, or a response the cast below rejects, is caught
                            // below and only logged.
                            string output = RestClient.MakeRequest(JSON, eformsbase + "api/FormTransaction/AcknowledgeFileDeletedStatus", true);
                            if (output != "")
                            {
                                // The cast needs the response to be a JSON true or false.
                                isdeleted = (bool)JsonConvert.DeserializeObject(output);
                                LogHandler.WriteLogs("Successfully Updated eltaVex file deleted date & Time in eForms database.");
                            }
                            else
                            {
                                isdeleted = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            LogHandler.WriteLogs("Failed to update the data & time in eForms database. Exception : " + ex.Message);
                        }

                    }
                    LogHandler.WriteLogs("File Deleted Count : " + folder.DeletedFileCount.ToString());
                    LogHandler.WriteLogs("FileTotal Deleted size : " + SetUnit(folder.DeletedFileSize));
                    LogHandler.WriteLogs("Started conversion of folder specific data from  Byte TO KB  ");
                    folder.FileSize = SetSizeInKB(folder.FileSize);
                    folder.DeletedFileSize = SetSizeInKB(folder.DeletedFileSize);
                }
                LogHandler.WriteLogs("All Total Count : " + totaldeletedcount.ToString());
                LogHandler.WriteLogs("All Deleted size : " + SetUnit(totaldeletedsize));
                LogHandler.WriteLogs("Started conversion of Total data from Byte To KB : ");
                totalsize = SetSizeInKB(totalsize);
                // Whatever the acknowledgement returned, isdeleted becomes true once the shared
                // deleted count is above zero. When nothing was deleted, no acknowledgement is
                // sent and the result stays false.
                if (totaldeletedcount > 0)
                {
                    isdeleted = true;
                    totaldeletedsize = SetSizeInKB(totaldeletedsize);
                }
            }
            catch
            {
                throw;
            }
            return isdeleted;
        }
        #endregion


        /// <summary>
        /// Formats a byte count with the largest binary unit it exceeds, e.g. 1536 gives "1.5 KB"
        /// and 3221225472 gives "3 GB". The tests are strict, so exactly 1024 stays "1024 Bytes".
        /// The number is not rounded.
        /// </summary>
        public string SetUnit(double Size)
        {
            string res = "Bytes";
            if (Size > 1024 * 1024 * 1024)
            {
                Size = Size / (1024 * 1024 * 1024);
                res = "GB";
            }
            else if (Size > 1024 * 1024)
            {
                Size = Size / (1024 * 1024);
                res = "MB";
            }
            else if (Size > 1024)
            {
                Size = Size / (1024);
                res = "KB";
            }
            return Size.ToString() + " " + res;
        }

        /// <summary>
        /// Formats a KB value in decimal steps of 1000, e.g. 2500 gives "2.5 MB" and 3000000 gives
        /// "3 GB". Exactly 1000 stays "1000 KB".
        /// </summary>
        public string SetUnitSizeinKB(double Size)
        {
            string res = "KB";
            if (Size > 1000000)
            {
                Size = Size / (1000000);
                res = "GB";
            }
            else if (Size > 1000)
            {
                Size = Size / (1000);
                res = "MB";
            }
            return Size.ToString() + " " + res;
        }
        /// <summary>
        /// Divides by 1024 and rounds to two places with banker's rounding, e.g. 1000 bytes gives
        /// 0.98 (from 0.9765625).
        /// </summary>
        public double SetSizeInKB(double Size)
        {
            double res = Size / (1024);
            res = Math.Round(res, 2, MidpointRounding.ToEven);

            return res;
        }
        /// <summary>
        /// Converts bytes to GB as a float rounded to two places, e.g. 1610612736 gives 1.5.
        /// </summary>
        public float SetSizeInGB(long Size)
        {
            float res = Size / (1024f * 1024f * 1024f);
            res = (float)Math.Round((double)res, 2);
            return res;
        }

        /// <summary>
        /// Writes the exception, its inner exception and the stack trace to the log, then mails the
        /// recipients. Any failure while building or sending the mail is only logged. With logging
        /// on, the mail attaches the log file; with logging off, the message, server and log path
        /// go inline.
        /// </summary>
        public void logException(Exception ex, MailCredentials smtp, string EmailRecipient)
        {

            string exceptionmessage = string.Empty;

            string body = string.Empty;
            List<FileAttachment> fileattachments = null;
            exceptionmessage = ex.Message +
                               (ex.InnerException != null ? " \n Inner exception : " + ex.InnerException.ToString() : "") + "\n\n" +
                               ex.StackTrace + "\n";
            LogHandler.WriteLogs(exceptionmessage);
            try
            {
                if (!LogHandler.enablelogging)
                {
                    string info = LogHandler.enablelogging ? "<br/> Please check log file  for more detail." : "<br/> Please enable a loging. ";
                    body = "'" + ex.Message + (ex.InnerException != null ? " \n Inner exception : " + ex.InnerException.ToString() : "") + info + "<br/> Server: " + client + "<br/> Path: " + LogHandler.LogPath + LogHandler.filename;
                }
                else
                {
                    fileattachments = new List<FileAttachment>();
                    FileAttachment fileattachment = new FileAttachment();
                    // LogPath and the file name are joined directly, so LogPath needs a trailing
                    // separator.
                    fileattachment.filepath = LogHandler.LogPath + LogHandler.filename;
                    fileattachment.filename = LogHandler.filename;
                    fileattachment.filetype = "Error";
                    fileattachments.Add(fileattachment);
                    body = "Please check attched log file for more details.";

                }
                // Reads product.Name and job.Name, which DeleteData sets before any call here.
                string subject = "Error occured while exceuting " + product.Name + " " + job.Name + " : " + client;
                body = "<html><body><div>Hi,<br/><br/> </div>" + body + "</body> </html><html><body><div><br/> </div><div>Thanks,<br/>Admin<br/><br/><br/>***This is an automatically generated email, please do not reply *** </div></body></html>";
                // Semicolons become commas before splitting, so "a;b,c" gives three recipients,
                // and an empty string gives one empty entry. A null EmailRecipient throws and
                // lands in the catch below.
                var mailrecipient = new System.Collections.Generic.List<string>(EmailRecipient.Replace(';', ',').Split(','));
                EmailManager email = new EmailManager(smtp);
                email.SendEmail(mailrecipient, new List<string>(), subject, body, emailfrom, fileattachments, true, LogHandler.EventLogger, "", "", LogHandler.filename);

            }
            catch (Exception exp)
            {
                // A mail failure is only logged, so the caller carries on.
                LogHandler.WriteLogs("Error in logexception method  " + exp.Message + (exp.InnerException != null ? " \n Inner exception : " + exp.InnerException.ToString() : ""));
            }
        }
        #endregion
    }
}
