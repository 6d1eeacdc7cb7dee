/*
 * Deletes old eInspection files from local folders for one dealer while sparing reports, annotated
 * images and videos that the eInspection service still lists as not uploaded. setparameter reads
 * the folder paths, day ranges, dealer code, mail flag and service base address from
 * configuration. datadeletelogic then fetches the application configuration from the service,
 * builds the folder list and passes it to deletefiles along with priordays. When both IDM flags
 * are on, a second service call returns the not-uploaded file names by category, and these are
 * attached to the matching folders. An optional acknowledgement mail afterwards summarises counts,
 * sizes and drive space.
 */
using eltaVex.Common.BusinessLogic;
using eltaVex.Common.Entities;
using eltaVex.Common.Utilities;
using eltaVex.Helper.BusinessLogic;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using eltaVex.Data.Entities;
namespace eltaVex.eInspection.BusinessLogic
{
    /// <summary>
    /// Data deletion job for eInspection; folderlist, priordays, startdays, deletefiles,
    /// logException and the mail settings used below come from DataDeletionJob.
    /// </summary>
    public class eInspectionDataDeletionJob : DataDeletionJob
    {
        /// <summary>
        /// Application configuration returned by the eInspection service on each run; its flags
        /// decide whether reports are excluded and whether upload status is checked.
        /// </summary>
        protected eInspectionApplicationConfig configs = null;
        /// <summary>
        /// Pairs of category key and file names not yet uploaded; only the keys "reports", "images"
        /// and "videos" are read, and the whole list is null when the service answers with an empty
        /// string.
        /// </summary>
        protected List<KeyValuePair<string, List<string>>> notuploadedfiles = null;
        protected trnJobInformation jobinfo = null;

        /// <summary>
        /// Sent with both service requests as the dealercode value.
        /// </summary>
        protected string dealercode = string.Empty;

        /// <summary>
        /// For this and the other folder paths, an empty string leaves that folder out of the
        /// deletion list altogether.
        /// </summary>
        private string imagefolderpath = string.Empty;

        private string annotationfolderpath = string.Empty;

        /// <summary>
        /// Also blanked at run time when the service reports that reports are saved locally.
        /// </summary>
        private string reportfolderpath = string.Empty;

        private string previewreportfolderpath = string.Empty;

        private string videofolderpath = string.Empty;

        private string signaturefolderpath = string.Empty;

        /// <summary>
        /// Read from configuration; when true, SendSuccessMail runs after deletion.
        /// </summary>
        private bool SendACKmail = false;

        /// <summary>
        /// Endpoint paths are appended to this address directly, so it must end with its own
        /// separator to form a valid URL.
        /// </summary>
        private string einspectionbase = string.Empty;

        /// <summary>
        /// Builds the list of folders to clean, runs the deletion and returns the same
        /// filedeletiondetails with IsDeleted set from deletefiles. Any exception is passed to
        /// logException with the mail settings and then rethrown, so the caller still sees the
        /// failure.
        /// </summary>
        public override FileDeletionDetails datadeletelogic(FileDeletionDetails filedeletiondetails)
        {
            try
            {
                // userid and accesstoken are sent as empty strings; only dealercode carries a
                // value.
                Dictionary<string, string> formdata = new Dictionary<string, string>();
                formdata.Add("userid", "");
                formdata.Add("accesstoken", "");
                formdata.Add("dealercode", dealercode);
                string jsondata = JSONHelper.DictionaryToJson(formdata);
                string strresult = RestClient.MakeRequest(jsondata, einspectionbase + "eApplicationService.svc/applicationconfiguration");
                // An empty reply leaves configs null instead of deserializing.
                if (strresult != "")
                {

                    configs = JSONHelper.JsonDeserialize<eInspectionApplicationConfig>(strresult);
                }
                else
                {
                    configs = null;
                }
                LogHandler.WriteLogs("Fetching of Application Configuration from eInspecton completed.");
                // ToString().ToLower() compares the flag as text, so it matches a bool True as
                // well as the strings "true" or "TRUE".
                if (configs.EnableSaveReportOnLocal.ToString().ToLower() == "true")
                {
                    // Blanking the path here keeps the Report folder out of both later branches,
                    // which guard on reportfolderpath being non-empty.
                    reportfolderpath = "";
                    LogHandler.WriteLogs("Not allowed to delete reports from eInspection.");
                }

                // A new list on each run, so folders from a previous run are not carried over.
                folderlist = new List<FilesInformation>();


                // Original images, their CompressedImage subfolder, previews and signatures are
                // added without a keep list, whatever the upload status.
                if (imagefolderpath != "")
                {
                    FilesInformation imagefolder = new FilesInformation();
                    imagefolder.Name = "OriginalImage";
                    imagefolder.FolderPath = imagefolderpath;
                    folderlist.Add(imagefolder);
                    LogHandler.WriteLogs("Set a data related orignial image.  ");
                    // The subfolder is added only if it exists on disk at this moment.
                    if (Directory.Exists(imagefolderpath + "\\CompressedImage"))
                    {
                        FilesInformation compressedimagefolder = new FilesInformation();
                        compressedimagefolder.Name = "OriginalCompressedImage";
                        compressedimagefolder.FolderPath = imagefolderpath + "\\CompressedImage";
                        folderlist.Add(compressedimagefolder);
                        LogHandler.WriteLogs("Set a data related orignial image -CompressedImage.  ");
                    }
                }

                if (previewreportfolderpath != "")
                {
                    FilesInformation previewfolder = new FilesInformation();
                    previewfolder.Name = "Preview";
                    previewfolder.FolderPath = previewreportfolderpath;
                    folderlist.Add(previewfolder);
                    LogHandler.WriteLogs("set a data related Preview folder.  ");
                }


                if (signaturefolderpath != "")
                {
                    FilesInformation signaturefolder = new FilesInformation();
                    signaturefolder.Name = "Signature";
                    signaturefolder.FolderPath = signaturefolderpath;
                    folderlist.Add(signaturefolder);
                    LogHandler.WriteLogs("set a data related signature folder.  ");
                }


                // Upload status is requested only when both IDM flags read true; otherwise
                // notuploadedfiles is not assigned here.
                if (configs.IsIDMEnabled.ToString().ToLower() == "true" && configs.EnableIDMUploadByJob.ToString().ToLower() == "true")
                {

                    LogHandler.WriteLogs("Fetch list of eInspection not uploaded images/video/report.");
                    formdata = new Dictionary<string, string>();
                    // startdays and priordays are sent as strings, alongside the dealer code.
                    formdata.Add("startday", startdays.ToString());
                    formdata.Add("priorday", priordays.ToString());
                    formdata.Add("dealercode", dealercode);
                    jsondata = JSONHelper.DictionaryToJson(formdata);
                    strresult = RestClient.MakeRequest(jsondata, einspectionbase + "eTransactionService.svc/get/Uploaded/Files");
                    if (strresult != "")
                    {
                        // Json.NET reads this as a list of key/value pairs, e.g.
                        // [{"Key":"reports","Value":["a.pdf"]}] gives one entry for the reports
                        // category.
                        notuploadedfiles = JsonConvert.DeserializeObject<List<KeyValuePair<string, List<string>>>>(strresult);
                    }

                    else
                    {
                        notuploadedfiles = null;
                    }
                }
                else
                    LogHandler.WriteLogs("Stagging by eltaVex job is not enbled so no need to check files upload status . ");

                // With a not-uploaded list, the report, annotated-image and video folders carry
                // the names to spare; without one, the else branch adds the same folders with no
                // list.
                if (notuploadedfiles != null)
                {


                    if (reportfolderpath != "")
                    {
                        LogHandler.WriteLogs("Some of the files are not uploaded yet . ");
                        LogHandler.WriteLogs("Not uploaded file count : " + notuploadedfiles.Count.ToString());
                        FilesInformation reportfolder = new FilesInformation();
                        reportfolder.Name = "Report";
                        reportfolder.FolderPath = reportfolderpath;

                        // Each match overwrites filelist, so if a key appears more than once, the
                        // last entry wins.
                        foreach (KeyValuePair<string, List<string>> entry in notuploadedfiles)
                        {
                            if (entry.Key == "reports")
                            {
                                reportfolder.filelist = entry.Value;
                            }
                        }
                        // deleteexceptfilelist is set only when the list has at least one name, so
                        // a missing or empty "reports" entry leaves the folder as a plain deletion
                        // target.
                        if (reportfolder.filelist != null && reportfolder.filelist.Count > 0)
                        {
                            LogHandler.WriteLogs("Report files  " + reportfolder.filelist.Count.ToString());
                            reportfolder.deleteexceptfilelist = true;
                        }
                        folderlist.Add(reportfolder);
                        LogHandler.WriteLogs("set a data related Report folder.  ");


                        // ReportWithServiceOrder reuses the same "reports" names as its parent
                        // Report folder, and it is added only if the subfolder exists.
                        if (Directory.Exists(reportfolderpath + "\\ReportWithServiceOrder"))
                        {
                            FilesInformation reportwithsofolder = new FilesInformation();
                            reportwithsofolder.Name = "reportwithSO";
                            reportwithsofolder.FolderPath = reportfolderpath + "\\ReportWithServiceOrder";

                            foreach (KeyValuePair<string, List<string>> entry in notuploadedfiles)
                            {
                                if (entry.Key == "reports")
                                {
                                    reportwithsofolder.filelist = entry.Value;
                                }
                            }
                            if (reportwithsofolder.filelist != null && reportwithsofolder.filelist.Count > 0)
                            {
                                LogHandler.WriteLogs("ReportWithServiceOrder files  " + reportwithsofolder.filelist.Count.ToString());
                                reportwithsofolder.deleteexceptfilelist = true;
                            }
                            folderlist.Add(reportwithsofolder);
                            LogHandler.WriteLogs("set a data related Report folder-ReportWithServiceOrder.  ");
                        }
                    }

                    // Annotated images take their list from the "images" key.
                    if (annotationfolderpath != "")
                    {
                        FilesInformation annotationfolder = new FilesInformation();
                        annotationfolder.Name = "AnnotatedImage";
                        annotationfolder.FolderPath = annotationfolderpath;

                        foreach (KeyValuePair<string, List<string>> entry in notuploadedfiles)
                        {
                            if (entry.Key == "images")
                            {
                                annotationfolder.filelist = entry.Value;
                            }
                        }
                        if (annotationfolder.filelist != null && annotationfolder.filelist.Count > 0)
                        {
                            LogHandler.WriteLogs("ReportWithServiceOrder files  " + annotationfolder.filelist.Count.ToString());
                            annotationfolder.deleteexceptfilelist = true;
                        }
                        folderlist.Add(annotationfolder);
                        LogHandler.WriteLogs("set a data related annotation foler.  ");
                    }

                    // Videos take their list from the "videos" key.
                    if (videofolderpath != "")
                    {
                        FilesInformation videofolder = new FilesInformation();
                        videofolder.Name = "Video";
                        videofolder.FolderPath = videofolderpath;
                        foreach (KeyValuePair<string, List<string>> entry in notuploadedfiles)
                        {
                            if (entry.Key == "videos")
                            {
                                videofolder.filelist = entry.Value;
                            }
                        }
                        if (videofolder.filelist != null && videofolder.filelist.Count > 0)
                        {
                            LogHandler.WriteLogs("ReportWithServiceOrder files  " + videofolder.filelist.Count.ToString());
                            videofolder.deleteexceptfilelist = true;
                        }
                        videofolder.deleteexceptfilelist = true;
                        folderlist.Add(videofolder);
                        LogHandler.WriteLogs("set a data related video folder.  ");
                    }
                }
                else
                {
                    LogHandler.WriteLogs("There are no any Not uploaded files ");
                    if (reportfolderpath != "")
                    {
                        FilesInformation reportfolder = new FilesInformation();
                        reportfolder.Name = "Report";
                        reportfolder.FolderPath = reportfolderpath;
                        folderlist.Add(reportfolder);
                        LogHandler.WriteLogs("set a data related Report folder.  ");
                    }

                    if (Directory.Exists(reportfolderpath + "\\ReportWithServiceOrder"))
                    {
                        FilesInformation reportwithsofolder = new FilesInformation();
                        reportwithsofolder.Name = "reportwithSO";
                        reportwithsofolder.FolderPath = reportfolderpath + "\\ReportWithServiceOrder";
                        folderlist.Add(reportwithsofolder);
                        LogHandler.WriteLogs("set a data related Report folder-ReportWithServiceOrder.  ");
                    }

                    if (annotationfolderpath != "")
                    {
                        FilesInformation annotationfolder = new FilesInformation();
                        annotationfolder.Name = "AnnotatedImage";
                        annotationfolder.FolderPath = annotationfolderpath;
                        folderlist.Add(annotationfolder);
                        LogHandler.WriteLogs("set a data related annotation foler.  ");
                    }

                    if (videofolderpath != "")
                    {
                        FilesInformation videofolder = new FilesInformation();
                        videofolder.Name = "Video";
                        videofolder.FolderPath = videofolderpath;
                        folderlist.Add(videofolder);
                        LogHandler.WriteLogs("set a data related video folder.  ");
                    }
                }

                // deletefiles receives priordays as text; its boolean result becomes IsDeleted and
                // is also passed to the mail.
                filedeletiondetails.IsDeleted = deletefiles(folderlist, priordays.ToString());


                // The mail is sent only after deletion has returned, and only when SendACKmail was
                // read as true.
                if (this.SendACKmail)
                {
                    this.SendSuccessMail(filedeletiondetails.IsDeleted, folderlist, Drive, smtp);
                }
            }
            catch (Exception ex)
            {
                logException(ex, smtp, EmailRecipient);
                throw;
            }
            return filedeletiondetails;
        }
        /// <summary>
        /// Loads this job's settings from configuration. datadeletelogic reads these fields, so
        /// this must run first or every folder path stays empty. priordays goes through
        /// Convert.ToInt16, so a non-numeric value throws FormatException and a value above 32767
        /// throws OverflowException.
        /// </summary>
        public override void setparameter()
        {
            imagefolderpath = appconfig.getValuebyKey(applicationconfigbyapp, "imagefolderpath");
            annotationfolderpath = appconfig.getValuebyKey(applicationconfigbyapp, "annotationfolderpath");
            reportfolderpath = appconfig.getValuebyKey(applicationconfigbyapp, "reportfolderpath");
            previewreportfolderpath = appconfig.getValuebyKey(applicationconfigbyapp, "previewreportfolderpath");
            videofolderpath = appconfig.getValuebyKey(applicationconfigbyapp, "videofolderpath");
            signaturefolderpath = appconfig.getValuebyKey(applicationconfigbyapp, "signaturefolderpath");
            priordays = Convert.ToInt16(appconfig.getValuebyKey(applicationconfigbyapp, "priordays"));
            startdays = Convert.ToInt32(appconfig.getValuebyKey(applicationconfigbyapp, "startdays"));
            dealercode = appconfig.getValuebyKey(applicationconfigbyapp, "dealercode");
            SendACKmail = Convert.ToBoolean(appconfig.getValuebyKey("false", applicationconfig, "SendACKmail"));
            // The service base address is looked up under the lowercased product name.
            einspectionbase = appconfig.getValueKeywithAppName(applicationconfig, "baseservice", product.Name.ToLower());
            Drive = appconfig.getValuebyKey(applicationconfig, "Drive");

        }

        /// <summary>
        /// Builds an HTML summary of the run and mails it to EmailRecipient. Every exception inside
        /// is caught and only logged, so a mail failure does not fail the deletion.
        /// </summary>
        public void SendSuccessMail(bool IsDeleted, List<FilesInformation> folderlist, string Drive, MailCredentials smtp)
        {
            try
            {
                // The total deleted size is formatted with SetUnitSizeinKB, while the drive sizes
                // below use SetUnit.
                string unitused = base.SetUnitSizeinKB(totaldeletedsize);
                string subject = TaskScheduler + " job report for data delete in eInspection app.";
                // The timestamp is built from separate parts: two-digit day, full month name,
                // four-digit year, then a 12-hour time with a colon before the AM/PM marker.
                string messageText = "<div style='font-family: Trebuchet MS; font-size: 14px;'><br/>" + TaskScheduler + " job has executed successfully.<br/>" +
                    "Following are the details:- <br/>" +
                    "Date & Time: " + DateTime.Now.ToString("dd") + " " + DateTime.Now.ToString("MMMM") + " " + DateTime.Now.ToString("yyyy") + ", " + DateTime.Now.ToString("hh:mm:tt") + "<br/>" +
                                   "Server Details: " + client + "<br/>" +
                    "Number of files deleted: " + totaldeletedcount.ToString() + "<br/>" +
                                   "Total size of deleted files: " + unitused + "<br/></div>";


                // Table rows are added only when IsDeleted is true, and only for folders whose
                // DeletedFileCount is above zero, so folders with nothing deleted are left out.
                if (IsDeleted)
                {
                    messageText += "<div style='font-family: Trebuchet MS; font-size: 14px;'>Details of deleted files: " +
                             "<br/><table style='border: 1px solid black; border-collapse:collapse;' cellpadding='5'> " +
                             "<tr><th style='border: 1px solid black; border-collapse:collapse;'>Path</th>" +
                              "<th style='border: 1px solid black; border-collapse:collapse;'>Number of files</th>" +
                              "<th style='border: 1px solid black; border-collapse:collapse;'> Size</th></tr>";
                    for (int i = 0; i < folderlist.Count; i++)
                    {
                        if (folderlist[i].DeletedFileCount > 0)
                        {
                            messageText += "<tr>" +
                                 "<td style='border: 1px solid black; border-collapse:collapse; text-align:center;'>" + folderlist[i].FolderPath + "</td>" +
                                 "<td style='border: 1px solid black; border-collapse:collapse; text-align:center;'>" + folderlist[i].DeletedFileCount.ToString() + "</td>" +
                                 "<td style='border: 1px solid black; border-collapse:collapse; text-align:center;'>" + SetUnitSizeinKB(folderlist[i].DeletedFileSize) + "</td>" +
                                 "</tr>";
                        }

                    }

                }

                messageText += "</table></div>";
                // Free and total space are added only when Drive is configured; DriveInfo reads
                // the live values at send time.
                if (Drive != "")
                {
                    DriveInfo driveinfo = new DriveInfo(Drive);
                    Int64 Spaceinbytes = driveinfo.AvailableFreeSpace;
                    string freespace = base.SetUnit(Spaceinbytes);
                    Int64 totalsizeinbytes = driveinfo.TotalSize;
                    string totalsize = base.SetUnit(totalsizeinbytes);

                    messageText += "<div style='font-family: Trebuchet MS; font-size: 14px;'>" +
                                    "Available space on " + Drive + " Drive: " + freespace + "<br/>" +
                                   "Total space of " + Drive + " Drive: " + totalsize + "</div>";
                }

                // Semicolons are turned into commas before splitting, so "a;b,c" yields three
                // recipients.
                List<string> to = new List<string>(EmailRecipient.Replace(';', ',').Split(','));
                EmailManager email = new EmailManager(smtp);
                // Sent from smtp.Username with an empty CC list.
                email.SendEmail(to, new List<string>(), subject, messageText, smtp.Username, null, true, LogHandler.EventLogger, "", "", LogHandler.filename);
            }
            catch (Exception ex)
            {
                LogHandler.WriteLogs("Error in success mail method  " + ex.Message.ToString());
            }

        }

    }

}
