using Microsoft.Extensions.Options;
using eltaVex.Common.BusinessLogic;
using eltaVex.Common.Entities;
using eltaVex.Common.Utilities;
using eltaVex.Helper.BusinessLogic;
using eltaVex.Data.Entities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using System.Configuration;

namespace eltaVex.eInspectionPlus.BusinessLogic
{
    /// <summary>
    /// Clean-up job for one tenant's form attachments: asks the forms service which report and
    /// document files it has already taken up and lets the base deletion run delete them.
    /// </summary>
    public class eInspectionPlusDataDeletionJob : DataDeletionJob
    {
        protected eInspectionPlusApplicationConfig configs = null;
        
        /// <summary>
        /// Filled from the service response, keyed by folder kind; only the "reports" and
        /// "documents" keys are read, matched case-insensitively.
        /// </summary>
        protected Dictionary<string, List<FileUploadDetails>> uploadedfiles = null;

        protected trnJobInformation jobinfo = null;

        protected string dealercode = string.Empty;

        protected string TenantCode = string.Empty;

        /// <summary>
        /// set a veriable  to folder path for images and signature.
        /// </summary>
        private string imagefolderpath = string.Empty;

        /// <summary>
        /// set a veriable to report folder path for reports.
        /// </summary>
        private string reportfolderpath = string.Empty;

        private Boolean SendACKmail = false;

        private string eformsbase = string.Empty;

        /// <summary>
        /// perform a data delete logic for attachments that is images , signature and reports
        /// this method performs a following things.
        /// 1. end point in eForm for fetching a default data
        /// 2. fetch a data from eInspection Plus application configuration
        /// 3. based on transaction id fetch a perticular files
        /// 4. this method delete files and folders older than the configured prior days.this is ongoing logic
        /// 5. get email config values
        /// 6. get email recipients from eInspection Plus application configuration and send a completion report.
        /// </summary>
        /// <param name="filedeletiondetails"></param>
        /// <returns></returns>
        public override FileDeletionDetails datadeletelogic(FileDeletionDetails filedeletiondetails)
        {
            try
            {
                //get a file uploaded files
                Dictionary<string, string> uploadedFilesRequest = new Dictionary<string, string>();
                LogHandler.WriteLogs("Fetching of Application Configuration from eInspecton completed.");
                /// this is a start step of data delete
                /// this is delete eform attachments that is images and videos.
                /// #getting files from API
                /// #send email
                folderlist = new List<FilesInformation>();



                LogHandler.WriteLogs("Fetch list of eInspection uploaded images/video/report/signature.");
                uploadedFilesRequest = new Dictionary<string, string>();
                // The service receives the day window as strings; startday and priorday bound
                // which uploaded files it returns.
                uploadedFilesRequest.Add("startday", startdays.ToString());
                uploadedFilesRequest.Add("priorday", priordays.ToString());

                /// added to filter data by tenantcode
                uploadedFilesRequest.Add("tenantCode", TenantCode.ToString());

                /// moduleId:2 is related to eInspection Plus application, 1 for eRental and 3 for AIOT
                uploadedFilesRequest.Add("moduleId", "2");

                string postdata = JSONHelper.DictionaryToJson(uploadedFilesRequest);

                //fetch a data for service to get files details.
                string fileresponsestr = RestClient.MakeRequest(postdata, eformsbase + "api/FormTransaction/GetUploadedFiles", true, null);
                // An empty response leaves uploadedfiles null, so no folders are queued and the
                // base call gets an empty list.
                if(fileresponsestr != "")
                {
                    uploadedfiles = JsonConvert.DeserializeObject<Dictionary<string, List<FileUploadDetails>>>(fileresponsestr);
                }
                else
                {
                    uploadedfiles = null;
                }

                if(uploadedfiles != null)
                {
                    LogHandler.WriteLogs("Some of the files are uploaded yet . ");
                    LogHandler.WriteLogs("Uploaded file count : " + uploadedfiles.Count.ToString());
                    // The report folder is always added once a response exists, even with no
                    // "reports" key; then deleteexceptfilelist stays false for it.
                    FilesInformation reportfolder = new FilesInformation();
                    List<String> reportlist = new List<string>();
                    reportfolder.Name = "Report";
                    reportfolder.FolderPath = reportfolderpath;
                    foreach (KeyValuePair<string, List<FileUploadDetails>> entry in uploadedfiles)
                    {
                        if (entry.Key.ToLower() == "reports")
                        {
                            // If the response held the key twice with different casing, the last
                            // match wins for fileUploadedlist while reportlist gathers names from
                            // both.
                            reportfolder.fileUploadedlist = entry.Value;
                            foreach (FileUploadDetails item in entry.Value)
                            {
                                reportlist.Add(item.FileName);
                            }
                            reportfolder.filelist = reportlist;
                        }
                    }
                    // The flag is set only when at least one uploaded file was returned; an empty
                    // list leaves it false.
                    if (reportfolder.fileUploadedlist != null && reportfolder.fileUploadedlist.Count > 0)
                    {
                        LogHandler.WriteLogs("Report files  " + reportfolder.fileUploadedlist.Count.ToString());
                        reportfolder.deleteexceptfilelist = true;
                    }
                    folderlist.Add(reportfolder);
                    LogHandler.WriteLogs("set a data related Report folder.  ");


                    FilesInformation documentsfolder = new FilesInformation();
                    List<String> documentslist = new List<string>();
                    documentsfolder.Name = "Documents";
                    // Images, videos and signatures share the document folder path, so they are
                    // reported in one row of the summary mail.
                    documentsfolder.FolderPath = imagefolderpath;
                    foreach (KeyValuePair<string, List<FileUploadDetails>> entry in uploadedfiles)
                    {
                        if (entry.Key.ToLower() == "documents")
                        {
                            documentsfolder.fileUploadedlist = entry.Value;
                            foreach (FileUploadDetails item in entry.Value)
                            {
                                documentslist.Add(item.FileName);
                            }
                            documentsfolder.filelist = documentslist;
                        }
                    }
                    if (documentsfolder.fileUploadedlist != null && documentsfolder.fileUploadedlist.Count > 0)
                    {
                        LogHandler.WriteLogs("Image, Video and Signature files  " + documentsfolder.fileUploadedlist.Count.ToString());
                        documentsfolder.deleteexceptfilelist = true;
                    }
                    folderlist.Add(documentsfolder);
                    LogHandler.WriteLogs("set a data related Image, Video and Signature foler.  ");

                }
                else
                {
                    LogHandler.WriteLogs("There are no any uploaded files ");
                }

                ///pass a all values 
                filedeletiondetails.IsDeleted = base.deleteeInspectionPlusfiles(folderlist, priordays.ToString(), TenantCode, eformsbase);

                // Upload details are cleared after deletion so the summary mail and anything
                // holding the list afterwards carry only names and counts, not the full records.
                if (folderlist != null && folderlist.Count > 0)
                {
                    for (int i = 0; i < folderlist.Count; i++)
                    {
                        folderlist[i].fileUploadedlist = null;
                    }
                }
                // Mail is sent only after deletion, so the counts and sizes it reads are already
                // final.
                if (SendACKmail)
                {
                    SendSuccessMail(filedeletiondetails.IsDeleted, folderlist, Drive, smtp);
                }
            }
            catch (Exception ex)
            {
                // The exception is reported by mail and then rethrown so the scheduler still sees
                // the run fail.
                base.logException(ex, smtp, EmailRecipient);
                throw;
            }


            return filedeletiondetails;
        }

        /// <summary>
        /// 1. read a values from eInspectio eAdmin application configuration
        /// </summary>
        public override void setparameter()
        {

            // Document and report paths and the day window are read from this app's configuration,
            // while tenant, base address, mail flag and drive come from the shared configuration.
            imagefolderpath = appconfig.getValuebyKey(applicationconfigbyapp, "documentfolderpath");      


            reportfolderpath = appconfig.getValuebyKey(applicationconfigbyapp, "reportfolderpath");

            TenantCode = appconfig.getValueKeywithAppName(applicationconfig, "tenantcode", "eforms");
            // Convert.ToInt16 throws when priordays is missing or non-numeric and overflows past
            // 32767; with a null value it gives 0.
            priordays = Convert.ToInt16(appconfig.getValuebyKey(applicationconfigbyapp, "priordays"));
            startdays = Convert.ToInt32(appconfig.getValuebyKey(applicationconfigbyapp, "startdays"));
            
            // The first argument is the fallback, so mail stays off when SendACKmail is not
            // configured.
            SendACKmail = Convert.ToBoolean(appconfig.getValuebyKey("false",applicationconfig, "SendACKmail"));

            // The base address is joined directly with "api/...", so it must end with a slash.
            eformsbase = appconfig.getValueKeywithAppName(applicationconfig, "baseservice", "eforms");

            Drive = appconfig.getValuebyKey(applicationconfig, "Drive");



        }

        /// <summary>
        /// send a success completion mail 
        /// </summary>
        /// <param name="IsDeleted"></param>
        /// <param name="folderlist"></param>
        /// <param name="Drive"></param>
        /// <param name="smtp"></param>
        public void SendSuccessMail(Boolean IsDeleted, List<FilesInformation> folderlist, string Drive, MailCredentials smtp)
        {
            try
            {
                string totalsize = SetUnitSizeinKB(totaldeletedsize);
                string subject = TaskScheduler + " job report for data delete in eForms app.";
                // The date is built in parts, e.g. "07 March 2024, 03:15:PM".
                string SuccessEmail = @"<div style='font-family: Trebuchet MS; font-size: 14px;'><br/>" + TaskScheduler + " job has executed successfully." +
                    "<br/>Following are the details:- " +
                    "<br/>Date & Time: " + DateTime.Now.ToString("dd") + " " + DateTime.Now.ToString("MMMM") + " " + DateTime.Now.ToString("yyyy") + ", " + DateTime.Now.ToString("hh:mm:tt") +
                    "<br/>Server Details: " + client +
                    "<br/>Number of files deleted: " + totaldeletedcount.ToString() +
                    "<br/>Total size of deleted files: " + totalsize + "<br/></div>";


                // check for a any file are deleted or not
                if (IsDeleted)
                {
                    SuccessEmail += "<div style='font-family: Trebuchet MS; font-size: 14px;'>Details of deleted files: <br/>" +
                        "<table style='border: 1px solid black; border-collapse:collapse;' cellpadding='5'> <tr>" +
                           "<th style='border: 1px solid black; border-collapse:collapse;'>Path</th>" +
                           "<th style='border: 1px solid black; border-collapse:collapse;'>Number of files</th>" +
                           "<th style='border: 1px solid black; border-collapse:collapse;'> Size</th>" +
                        "</tr>";

                    for (int i = 0; i < folderlist.Count; i++)
                    {
                        // Folders where nothing was deleted get no row in the table.
                        if (folderlist[i].DeletedFileCount > 0)
                        {
                            SuccessEmail += "<tr><td style='border: 1px solid black; border-collapse:collapse; text-align:center;'>" + folderlist[i].FolderPath + "</td>" +
                                            "<td style='border: 1px solid black; border-collapse:collapse; text-align:center;'>" + folderlist[i].DeletedFileCount.ToString() + "</td>" +
                                            "<td style='border: 1px solid black; border-collapse:collapse; text-align:center;'>" + SetUnitSizeinKB(folderlist[i].DeletedFileSize) + "</td></tr>";
                        }
                    }
                }

                // This closing tag is appended even when no table was opened, because IsDeleted
                // was false.
                SuccessEmail += "</table></div>";

                // An empty Drive skips the disk-space section; an invalid drive name throws and is
                // caught below, so no mail goes out.
                if (Drive != "")
                {
                    // Read Disk Space
                    DriveInfo drive = new DriveInfo(Drive);
                    long availableDiskSpace = drive.AvailableFreeSpace;
                    string diskspace = SetUnit(availableDiskSpace);

                    //Get Total Size of the Drive
                    long totalDiskSpace = drive.TotalSize;
                    string totalspace = SetUnit(totalDiskSpace);

                    SuccessEmail += "<div style='font-family: Trebuchet MS; font-size: 14px;'>Available space on " + Drive + " Drive: " + diskspace + "<br/>" +
                        "Total space of " + Drive + " Drive: " + totalspace + "</div>";

                }

                List<string> to = new List<string>();
                // Recipients may be separated by ';' or ','; an empty entry from a trailing
                // separator is kept in the list.
                to = EmailRecipient.Replace(';', ',').Split(',').ToList();

                EmailManager emailObj = new EmailManager(smtp);
                // The sender is the SMTP user name and the body is sent as HTML.
                emailObj.SendEmail(to, new List<string>(), subject, SuccessEmail, smtp.Username, null, true, LogHandler.EventLogger, "", "", LogHandler.filename);

            }
            catch (Exception ex)
            {
                LogHandler.WriteLogs("Error in success mail method  " + ex.Message);
            }

        }

    }
}
