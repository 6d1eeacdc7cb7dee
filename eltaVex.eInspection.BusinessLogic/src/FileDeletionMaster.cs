/*
 * Saves disk-cleanup results and reads them back. Each FileDeletionDetails becomes one
 * FileDeletion row, and its FilesInformation entries become DeletedFolder rows linked by the new
 * FileDeletionID. Get rebuilds the same nested shape from both tables. The two repositories given
 * to the constructor are the only state, and every method uses them. The two-argument Add first
 * posts job statuses to a remote service, copies the returned JobStatusID values onto matching
 * details, then hands off to the single-list Add. Folder rows can only be written after their
 * parent insert has yielded an ID.
 */
using eltaVex.Common.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using eltavex.Common.Data;
using eltaVex.Data.Entities;
using eltaVex.Helper.BusinessLogic;
namespace eltaVex.eInspection.BusinessLogic
{
    #region----FileDeletionMaster Class----
    /// <summary>
    /// Stores and reads file deletion and deleted folder information.
    /// </summary>
    public class FileDeletionMaster
    {
        /// <summary>
        /// Repository for FileDeletion rows; the object returned by its Insert supplies the
        /// FileDeletionID used to link folder rows.
        /// </summary>
        GenericRepository<FileDeletion> objdatadeletion;
        /// <summary>
        /// Repository for DeletedFolder rows, each a child of one FileDeletion through
        /// FileDeletionID.
        /// </summary>
        GenericRepository<DeletedFolder> objfolderdeletion;
        /// <summary>
        /// Initializes a new instance of the <see cref="FileDeletionMaster"/> class.
        /// </summary>
        /// <param name="repoobjdatadeletion">The repoobjdatadeletion.</param>
        /// <param name="repoobjfolderdeletion">The repoobjfolderdeletion.</param>
        public FileDeletionMaster(GenericRepository<FileDeletion> repoobjdatadeletion, GenericRepository<DeletedFolder> repoobjfolderdeletion)
        {
            try
            {
                // Neither repository is checked for null, so a null argument only fails at the
                // first Insert or Get call on it.
                objdatadeletion = repoobjdatadeletion;
                objfolderdeletion = repoobjfolderdeletion;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Adds the list of FileDeletion.
        /// </summary>
        /// <param name="datadeletioninfolist">The list for  datadeletioninfo.</param>
        /// <returns> list of FileDeletionDetails.</returns>
        /// <exception cref="Exception">
        /// Error occured while adding  file deletion information in eInspectionFileDeletion Table.
        /// </exception> 
        public List<FileDeletionDetails> Add(List<FileDeletionDetails> datadeletioninfolist)
        {
            try
            {
                LogHandler.WriteLogs("Started adding eInspection File deleted data in eInspectionFileDeletion Table.  ");
                // Items are inserted one at a time in list order. If one fails, rows already
                // inserted for earlier items stay in place and the exception is rethrown. A null
                // list fails here at Count.
                for (int i = 0; i < datadeletioninfolist.Count; i++)
                {
                    FileDeletionDetails item = datadeletioninfolist[i];
                    FileDeletion filedeletion = new FileDeletion();
                    filedeletion.CreatedDate = item.CreatedDate;
                    filedeletion.IsDeleted = item.IsDeleted;
                    filedeletion.Drive = item.Drive;
                    // Sizes are stored as text formatted with the current culture. Get parses them
                    // back with culture-dependent Convert calls, so writer and reader need
                    // compatible cultures for values with decimals.
                    filedeletion.AvailableSpaceOnDrive = Convert.ToString(item.AvailableSpaceOnDrive);
                    filedeletion.TotalSpaceOnDrive = Convert.ToString(item.TotalSpaceOnDrive);
                    filedeletion.TotalFiles = item.TotalFiles;
                    filedeletion.TotalFilesSize = Convert.ToString(item.TotalFilesSize);
                    filedeletion.TotalDeletedFiles = item.TotalDeletedFiles;
                    filedeletion.TotalDeletedFilesSize = Convert.ToString(item.TotalDeletedFilesSize);
                    filedeletion.Startday = item.Startday;
                    filedeletion.Priorday = item.Priorday;
                    filedeletion.ProductID = item.ProductID;
                    filedeletion.JobStatusID = item.JobStatusID;
                    // The generated ID is written back onto the caller's item, so the input list
                    // is changed in place and returned with IDs filled in. The folder rows below
                    // depend on this ID.
                    filedeletion = objdatadeletion.Insert(filedeletion);
                    item.FileDeletionID = filedeletion.FileDeletionID;
                    // Folder rows are written only when TotalFilesSize is above zero and FileInfo
                    // has entries. For example, TotalFilesSize 0 with three FileInfo entries
                    // writes no folder rows and goes to the log branch instead.
                    if (item.TotalFilesSize > 0 && item.FileInfo != null && item.FileInfo.Count > 0)
                    {
                        LogHandler.WriteLogs("Started adding eInspection folder deleted data in DeletedFolder Table.  ");
                        foreach (var FileInfo in item.FileInfo)
                        {
                            DeletedFolder objdatafolderdeletion = new DeletedFolder();
                            objdatafolderdeletion.Name = FileInfo.Name;
                            objdatafolderdeletion.FolderPath = FileInfo.FolderPath;
                            objdatafolderdeletion.FileSize = FileInfo.FileSize;
                            objdatafolderdeletion.FileCount = FileInfo.FileCount;
                            objdatafolderdeletion.DeletedFileSize = FileInfo.DeletedFileSize;
                            objdatafolderdeletion.DeletedFileCount = FileInfo.DeletedFileCount;
                            objdatafolderdeletion.FileDeletionID = item.FileDeletionID;
                            objfolderdeletion.Insert(objdatafolderdeletion);
                        }
                    }
                    else
                    {
                        // This branch is also reached when FileInfo is null or empty, yet the
                        // message reports only TotalFilesSize.
                        LogHandler.WriteLogs("No data available to add in deleted folder table as deleted total file size is   " + item.TotalFilesSize + " KB ");
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the message, the inner exception if any, and the stack trace, then uses a
                // bare throw so the caller sees the original exception and stack.
                LogHandler.WriteLogs("Error occured :" + ex.Message);
                if (ex.InnerException != null)
                    LogHandler.WriteLogs("Error occured :" + ex.InnerException?.ToString());
                LogHandler.WriteLogs("Error StackTrace :" + ex.StackTrace);
                throw;
            }
            // Returns the same list instance that was passed in, now carrying FileDeletionIDs.
            return datadeletioninfolist;
        }

        /// <summary>
        /// Adds the job statuses, then adds the list of FileDeletion linked to them.
        /// </summary>
        /// <param name="datadeletioninfo">The datadeletioninfo.</param>
        /// <param name="jobstatuslist">The job status list.</param>
        /// <returns> list of FileDeletionDetails.</returns>
        /// <exception cref="Exception">Error occured while adding  file deletion information in eInspectionFileDeletion Table.</exception> 
        public List<FileDeletionDetails> Add(List<FileDeletionDetails> datadeletioninfo, List<JobStatus> jobstatuslist)
        {
            // The endpoint is built by plain concatenation, so RootService must already end with a
            // path separator for "JobStatus/Add" to land on the right route.
            string url = ProductConfig.RootService;
            try
            {
                // Statuses are posted even when datadeletioninfo is null. The service's response
                // replaces the local list, and its JobStatusID values are the ones copied below.
                jobstatuslist = AnalyticalHelper<List<JobStatus>>.Call(url + "JobStatus/Add", jobstatuslist);
                if (datadeletioninfo != null)
                {
                    // A null response would fail in this loop, which only runs when there are
                    // details to update.
                    foreach (JobStatus jobstatus in jobstatuslist)
                    {
                        // A detail matches a status when Customer, environment and eltaVexJobID
                        // are all equal, and every match gets that status's ID. Details with no
                        // match keep whatever JobStatusID they had. If two statuses share the same
                        // triple, the later one in the list wins.
                        datadeletioninfo.FindAll(x => x.Customer == jobstatus.Customer && x.environment == jobstatus.Environment && x.eltaVexJobID == jobstatus.eltaVexJobID).ForEach(x => x.JobStatusID = jobstatus.JobStatusID);
                    }
                    // Delegates to the single-list overload, which inserts rows carrying the
                    // JobStatusID values just assigned.
                    datadeletioninfo = Add(datadeletioninfo);
                }
            }
            catch (Exception ex)
            {
                LogHandler.WriteLogs("Error occured :" + ex.Message);
                if (ex.InnerException != null)
                    LogHandler.WriteLogs("Error occured :" + ex.InnerException?.ToString());
                LogHandler.WriteLogs("Error StackTrace :" + ex.StackTrace);
                throw;
            }
            // Null when the caller passed null details; otherwise the same list, with JobStatusID
            // and FileDeletionID filled in.
            return datadeletioninfo;
        }

        /// <summary>
        /// Gets the file deletion information for the specified job status identifier. If identifier is null or empty, then all the file 
        /// deletion information will be fetched.
        /// </summary>
        /// <param name="Id">The job status identifier.</param>
        /// <returns> List of FileDeletionDetails.</returns>
        /// <exception cref="Exception">Error occured while fetching file delete information in eInspectionFileDeletion Table.</exception>
        public List<FileDeletionDetails> Get(string Id)
        {
            // Stays null when no rows are found, so callers get null rather than an empty list.
            List<FileDeletionDetails> deletioninfolist = null;
            List<FileDeletion> dataFileDeletion = null;
            System.Linq.Expressions.Expression<Func<FileDeletion, bool>> expressionfiledeletion = null;
            IEnumerable<FileDeletion> dataFileDeletionquery;
            try
            {
                LogHandler.WriteLogs("Started fetching  file delete information in deletioninfoState Table.");
                // Null or empty Id reads every FileDeletion row. A whitespace or non-numeric Id
                // takes the filtered branch, where Convert.ToInt64 throws once the filter is
                // evaluated. That error is caught, logged and rethrown.
                if (Id != null && Id != "")
                {
                    expressionfiledeletion = (x => x.JobStatusID == Convert.ToInt64(Id));
                    dataFileDeletionquery = objdatadeletion.Get(expressionfiledeletion);
                    dataFileDeletion = dataFileDeletionquery.ToList();
                }
                else
                {
                    dataFileDeletion = objdatadeletion.Get().ToList();
                }
                if (dataFileDeletion != null && dataFileDeletion.Count > 0)
                {
                    deletioninfolist = new List<FileDeletionDetails>();
                    foreach (var item in dataFileDeletion)
                    {
                        FileDeletionDetails deletioninfo = new FileDeletionDetails();
                        deletioninfo.FileDeletionID = item.FileDeletionID;
                        deletioninfo.CreatedDate = item.CreatedDate;
                        deletioninfo.IsDeleted = item.IsDeleted;
                        deletioninfo.Drive = item.Drive;
                        // Reverses the text storage from Add. A null stored string converts to 0,
                        // while an empty or malformed one throws FormatException.
                        deletioninfo.AvailableSpaceOnDrive = Convert.ToSingle(item.AvailableSpaceOnDrive);
                        deletioninfo.TotalSpaceOnDrive = Convert.ToSingle(item.TotalSpaceOnDrive);
                        deletioninfo.TotalFiles = item.TotalFiles;
                        deletioninfo.TotalFilesSize = Convert.ToDouble(item.TotalFilesSize);
                        deletioninfo.TotalDeletedFilesSize = Convert.ToDouble(item.TotalDeletedFilesSize);
                        deletioninfo.TotalDeletedFiles = item.TotalDeletedFiles;
                        deletioninfo.ProductID = item.ProductID;
                        deletioninfo.Priorday = item.Priorday;
                        deletioninfo.Startday = item.Startday;
                        deletioninfo.JobStatusID = item.JobStatusID;

                        // Select The folder details from the Folder table since it is 1 to many relation in DB
                        var dataFolderDeletion = objfolderdeletion.Get(x => x.FileDeletionID == deletioninfo.FileDeletionID).ToList();
                        if (dataFolderDeletion != null && dataFolderDeletion.Count > 0)
                        {
                            // FileInfo is created only when folder rows exist, so a record with
                            // none keeps FileInfo null, the same shape Add treats as having no
                            // folders.
                            deletioninfo.FileInfo = new List<FilesInformation>();

                            foreach (var itemFile in dataFolderDeletion)
                            {
                                FilesInformation Fileinfo = new FilesInformation();
                                Fileinfo.Name = itemFile.Name;
                                Fileinfo.FolderPath = itemFile.FolderPath;
                                Fileinfo.FileSize = itemFile.FileSize;
                                Fileinfo.FileCount = itemFile.FileCount;
                                Fileinfo.DeletedFileSize = itemFile.DeletedFileSize;
                                Fileinfo.DeletedFileCount = itemFile.DeletedFileCount;
                                deletioninfo.FileInfo.Add(Fileinfo);
                            }
                        }
                        // Parent records are added in the order the repository returned them,
                        // whether or not they have folder details.
                        deletioninfolist.Add(deletioninfo);

                    }
                }
            }
            catch (Exception ex)
            {
                LogHandler.WriteLogs("Error occured :" + ex.Message);
                if (ex.InnerException != null)
                    LogHandler.WriteLogs("Error occured :" + ex.InnerException?.ToString());
                LogHandler.WriteLogs("Error StackTrace :" + ex.StackTrace);
                throw;
            }
            // Returns null when nothing matched; errors never reach this line because they are
            // rethrown above.
            return deletioninfolist;
        }
    }

    #endregion
}
