/*
 * Records API availability checks in a live table, links them to job status records held by a
 * remote status service, and moves older rows into an archive table. Both repositories come in
 * through the constructor, and every method shares them. The two-argument Add registers job
 * statuses with the service and links each availability record to its matching status. It then
 * calls the one-argument Add to insert the rows. Archive registers jobs and uses Get to pick the
 * rows created before each job's execution time. It copies those rows into the archive, removes
 * them through Delete and reports each job's outcome back to the service.
 */
using eltaVex.Common.Entities;
using eltaVex.Data.Entities;
using eltavex.Common.Data;
using eltaVex.Helper.BusinessLogic;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace eltaVex.Common.BusinessLogic
{
    public class APIAvailibilityMaster
    {
        /// <summary>
        /// Repository for the live table; Add, Get and Delete read and write through it.
        /// </summary>
        public GenericRepository<eltaVex.Data.Entities.APIAvailibility> objapiavailablity = null;
        /// <summary>
        /// Repository for the archive table; only Archive writes to it.
        /// </summary>
        public GenericRepository<eltaVex.Data.Entities.APIAvailibilityArchive> objapiavailablityarchive = null;
        /// <summary>
        /// Stores both repositories as given. The catch only rethrows, so a null argument is not
        /// rejected here and only fails once a method uses that field.
        /// </summary>
        public APIAvailibilityMaster(GenericRepository<eltaVex.Data.Entities.APIAvailibility> repoobjapiavailablity, GenericRepository<eltaVex.Data.Entities.APIAvailibilityArchive> repoobjapiavailablityarchive)
        {
            try
            {
                 objapiavailablity = repoobjapiavailablity;
                 objapiavailablityarchive = repoobjapiavailablityarchive;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Each detail becomes a new entity stamped with the current UTC time. The same list
        /// instance is returned, so the caller's objects also receive the new IDs.
        /// </summary>
        public List<APIAvailibilityDetails> Add(List<APIAvailibilityDetails> APIAvailibilitylist)
        {
            try
            {
                eltaVex.Helper.BusinessLogic.LogHandler.WriteLogs("Started adding IDM token info in IDM analytics Table.");
                APIAvailibility objapiavailabilty;
                // Rows are inserted one at a time. If the third insert throws, the first two stay
                // inserted and already carry their IDs, and the exception is rethrown. An empty
                // list returns unchanged with no inserts. A null list throws at Count and goes
                // through the same log-and-rethrow path.
                for (int i = 0; i < APIAvailibilitylist.Count; i++)
                {
                    objapiavailabilty = new eltaVex.Data.Entities.APIAvailibility();
                    objapiavailabilty.CreatedDate = DateTime.UtcNow;
                    objapiavailabilty.IsServiceRunning = APIAvailibilitylist[i].IsServiceRunning;
                    objapiavailabilty.IsValidToken = APIAvailibilitylist[i].IsValidToken;
                    objapiavailabilty.ProductID = APIAvailibilitylist[i].ProductID;
                    objapiavailabilty.JobStatusID = APIAvailibilitylist[i].JobStatusID;
                    objapiavailabilty = objapiavailablity.Insert(objapiavailabilty);

                    // Insert returns the stored entity, and its key is copied back so each detail
                    // can be traced to its database row.
                    APIAvailibilitylist[i].APIAvailibilityID = objapiavailabilty.APIAvailibilityID;

                }
            }
            catch (Exception ex)
            {
                // Every method logs failures in this pattern: message, inner exception when
                // present, stack trace. It then rethrows, so callers still see the exception.
                eltaVex.Helper.BusinessLogic.LogHandler.WriteLogs("Error message :" + ex.Message); if (ex.InnerException != null) eltaVex.Helper.BusinessLogic.LogHandler.WriteLogs("Error occured :" + ex.InnerException.ToString()); eltaVex.Helper.BusinessLogic.LogHandler.WriteLogs("Error StackTrace :" + ex.StackTrace);
                throw;
            }

            return APIAvailibilitylist;
        }
        public List<APIAvailibilityDetails> Add(List<APIAvailibilityDetails> APIAvailibilitylist, List<eltaVex.Data.Entities.JobStatus> jobstatuslist)
        {
            // The service base address; each call appends an endpoint name such as
            // "JobStatus/Add".
            string _RootService = ProductConfig.RootService;
            try
            {
                // The service's response replaces the argument, so the JobStatusID values used for
                // matching below come from the service.
                jobstatuslist = AnalyticalHelper<List<eltaVex.Data.Entities.JobStatus>>.Call(_RootService + "JobStatus/Add", jobstatuslist);
                // With a null details list the job statuses are still sent to the service, and
                // null is returned.
                if (APIAvailibilitylist != null)
                {
                    // A record is linked only when Customer, environment and eltaVexJobID all match
                    // a job status. A record that matches nothing keeps whatever JobStatusID it
                    // already had.
                    foreach(eltaVex.Data.Entities.JobStatus jobstatus in jobstatuslist)
                        APIAvailibilitylist.FindAll(x => x.Customer == jobstatus.Customer && x.environment==jobstatus.Environment && x.eltaVexJobID == jobstatus.eltaVexJobID).ForEach(x=>x.JobStatusID=jobstatus.JobStatusID);

                    // Insertion happens only after linking, so each row is stored with the
                    // JobStatusID it was matched to.
                    APIAvailibilitylist = Add(APIAvailibilitylist);
                }
            }
            catch (Exception ex)
            {
                // These logging lines read jobstatuslist[0], so they run only when the list has
                // an entry.
                if (jobstatuslist != null && jobstatuslist.Count > 0)
                {
                    eltaVex.Helper.BusinessLogic.LogHandler.WriteLogs("Customer :" + jobstatuslist[0].Customer);
                    eltaVex.Helper.BusinessLogic.LogHandler.WriteLogs("job ID/Job -etoolsid/job status id  :" + jobstatuslist[0].JobID.ToString()+"/"+jobstatuslist[0].eltaVexJobID.ToString()+"/"+jobstatuslist[0].JobStatusID.ToString());
                }
                eltaVex.Helper.BusinessLogic.LogHandler.WriteLogs("Error occured :" + ex.Message); if (ex.InnerException != null) eltaVex.Helper.BusinessLogic.LogHandler.WriteLogs("Error occured :" + ex.InnerException.ToString()); eltaVex.Helper.BusinessLogic.LogHandler.WriteLogs("Error StackTrace :" + ex.StackTrace);
                throw;
            }

            return APIAvailibilitylist;
        }
        /// <summary>
        /// A null filter reads every row of the live table.
        /// </summary>
        public List<APIAvailibility> Get(Expression<Func<APIAvailibility, bool>> filter = null)
        {
            List<APIAvailibility> _objAPIAvailibilitylist = null;
            IEnumerable<APIAvailibility> objAPIAvailibilityObj = null;
            try
            {
                eltaVex.Helper.BusinessLogic.LogHandler.WriteLogs("Get all from analytics Table.");

                if (filter != null)
                    objAPIAvailibilityObj = objapiavailablity.Get(filter);
                else
                    objAPIAvailibilityObj = objapiavailablity.Get();

                // When nothing matches, the result is null rather than an empty list; Archive
                // checks for null before using it.
                if (objAPIAvailibilityObj != null && objAPIAvailibilityObj.Count() > 0)
                {
                    _objAPIAvailibilitylist = new List<APIAvailibility>();
                    _objAPIAvailibilitylist = objAPIAvailibilityObj.ToList();
                }
            }
            catch (Exception ex)
            {
                eltaVex.Helper.BusinessLogic.LogHandler.WriteLogs("Error occured :" + ex.Message); if (ex.InnerException != null) eltaVex.Helper.BusinessLogic.LogHandler.WriteLogs("Error occured :" + ex.InnerException.ToString()); eltaVex.Helper.BusinessLogic.LogHandler.WriteLogs("Error StackTrace :" + ex.StackTrace);
                throw;
            }

            return _objAPIAvailibilitylist;
        }
        /// <summary>
        /// Builds a query filter from the given job status IDs and the product value set below.
        /// </summary>
        public List<APIAvailibilityDetails> Get(string searchcriteria, int[] jobstatusid)
        {
            List<APIAvailibilityDetails> _objAPIAvailibilityDetailslist = null;
            Expression<Func<APIAvailibility, bool>> filter = null;
            string product = "1";
            try
            {
                if (jobstatusid != null && jobstatusid.Length > 0)
                {
                    // Each ID is ORed into the filter. Since C# 5 a foreach variable is fresh in
                    // every pass, so each lambda keeps its own id. For IDs {3, 5} the filter
                    // becomes JobStatusID == 3 or JobStatusID == 5.
                    foreach (int id in jobstatusid)
                        filter = ExpressionHelper.Or<APIAvailibility>(filter, x => x.JobStatusID == id);
                }

                if ((product != null) && (product != ""))
                {
                    // product holds "1", so this condition compares ProductID with 1.
                    // ExpressionModifier.Combine joins it to the ID filter.
                    filter = ExpressionModifier<APIAvailibility>.Combine(filter, x => x.ProductID == (Convert.ToInt32(product)));
                }
                else
                {
                    filter = null;
                }


                eltaVex.Helper.BusinessLogic.LogHandler.WriteLogs("Started  adding Job.");

                List<APIAvailibility> APIAvailibilityObjs = objapiavailablity.Get(filter).ToList();

            }
            catch (Exception ex)
            {
                eltaVex.Helper.BusinessLogic.LogHandler.WriteLogs("Error occured :" + ex.Message); if (ex.InnerException != null) eltaVex.Helper.BusinessLogic.LogHandler.WriteLogs("Error occured :" + ex.InnerException.ToString()); eltaVex.Helper.BusinessLogic.LogHandler.WriteLogs("Error StackTrace :" + ex.StackTrace);
                throw;
            }


            return _objAPIAvailibilityDetailslist;
        }
        public List<APIAvailibilityDetails> Get(Dictionary<string, string> dictionary)
        {
            List<APIAvailibilityDetails> objapiavailableilitydetails = null;
            List<eltaVex.Data.Entities.JobStatus> joblist = null;
            string _RootService = ProductConfig.RootService;
            try
            {
                // The dictionary is passed as the request to the service's "JobStatus/get"
                // endpoint.
                joblist = AnalyticalHelper<List<eltaVex.Data.Entities.JobStatus>>.Call(_RootService + "JobStatus/get", dictionary);
            }
            catch (Exception ex)
            {
                eltaVex.Helper.BusinessLogic.LogHandler.WriteLogs("Error occured :" + ex.Message); if (ex.InnerException != null) eltaVex.Helper.BusinessLogic.LogHandler.WriteLogs("Error occured :" + ex.InnerException.ToString()); eltaVex.Helper.BusinessLogic.LogHandler.WriteLogs("Error StackTrace :" + ex.StackTrace);
                throw;
            }

            return objapiavailableilitydetails;
        }
        public bool Delete(List<APIAvailibility> APIAvailibilitylist)
        {
            bool isDeleted = false;
            try
            {
                eltaVex.Helper.BusinessLogic.LogHandler.WriteLogs("Delete all from analytics Table.");
                // The method reports true whenever DeleteRange returns without throwing. A failure
                // is rethrown rather than returned as false.
                List<APIAvailibility> filelst = objapiavailablity.DeleteRange(APIAvailibilitylist);
                
                isDeleted = true;

            }
            catch (Exception ex)
            {
                eltaVex.Helper.BusinessLogic.LogHandler.WriteLogs("Error occured :" + ex.Message); if (ex.InnerException != null) eltaVex.Helper.BusinessLogic.LogHandler.WriteLogs("Error occured :" + ex.InnerException.ToString()); eltaVex.Helper.BusinessLogic.LogHandler.WriteLogs("Error StackTrace :" + ex.StackTrace);
                throw;
            }

            return isDeleted;
        }
        /// <summary>
        /// Returns true only when every job was archived. It returns false when a job failed or
        /// when the status service sends back an empty list.
        /// </summary>
        public bool Archive(List<eltaVex.Data.Entities.JobStatus> jobstatuslist)
        {
            bool isArchieved = false;
            string _RootService = ProductConfig.RootService;
            try
            {
                // The loop runs over the service's response, not the list passed in, so the
                // JobStatusID values written below are those the service assigned.
                jobstatuslist = AnalyticalHelper<List<eltaVex.Data.Entities.JobStatus>>.Call(_RootService + "JobStatus/Add", jobstatuslist);
                foreach (eltaVex.Data.Entities.JobStatus jobstatus in jobstatuslist)
                {
                    try
                    {

                        // Each job's execution time is the cutoff for its rows. A value
                        // Convert.ToDateTime cannot read throws inside the inner try, so only that
                        // job is marked failed.
                        DateTime archivejobtime = Convert.ToDateTime(jobstatus.ExcecutionDateTime);
                        eltaVex.Helper.BusinessLogic.LogHandler.WriteLogs("Started archiving IDM analytics Table.");
                        // Picks rows created strictly before the cutoff. With jobs at 10:00 and
                        // then 12:00, the first moves rows older than 10:00. The second finds what
                        // remains and moves the rows from 10:00 up to 12:00.
                        List<APIAvailibility> APIAvailibilitylist = Get(x => x.CreatedDate < archivejobtime);

                        if (APIAvailibilitylist != null && APIAvailibilitylist.Count > 0)
                        {
                            for (int i = 0; i < APIAvailibilitylist.Count; i++)
                            {
                                // The archive row keeps the original ID, creation date, job status
                                // and product in its Archived fields. JobStatusID points at the
                                // job that archived it.
                                APIAvailibilityArchive APIAvailibilityobjarch = new APIAvailibilityArchive();

                                APIAvailibilityobjarch.APIAvailibilityID = APIAvailibilitylist[i].APIAvailibilityID;
                                APIAvailibilityobjarch.ArchivedCreatedDate = APIAvailibilitylist[i].CreatedDate;
                                APIAvailibilityobjarch.ArchivedJobStatusID = APIAvailibilitylist[i].JobStatusID;
                                APIAvailibilityobjarch.IsValidToken = APIAvailibilitylist[i].IsValidToken;
                                APIAvailibilityobjarch.IsServiceRunning = APIAvailibilitylist[i].IsServiceRunning;
                                APIAvailibilityobjarch.JobStatusID = jobstatus.JobStatusID;
                                APIAvailibilityobjarch.ArchivedProductID = APIAvailibilitylist[i].ProductID;
                                APIAvailibilityobjarch = objapiavailablityarchive.Insert(APIAvailibilityobjarch);
                            }
                            // Delete runs only after every copy has been inserted. If an insert
                            // throws first, the live rows stay where they are and the job is
                            // marked failed.
                            bool isdeleted = Delete(APIAvailibilitylist);
                            // isArchieved is only ever set to true and never reset, so it records
                            // just that some job got this far. The return line decides the full
                            // result from the per-job flags.
                            if (isdeleted)
                                isArchieved = true;
                        }
                        else
                            isArchieved = true;

                        // Reached only when copying and deleting finished without an exception,
                        // including when there was nothing to move.
                        jobstatus.IsJobCompleted = true;
                    }
                    catch (Exception ex)
                    {
                        // The error text is stored on the job status that goes to the service. The
                        // loop then carries on with the next job.
                        string errormsg = ex.Message + (ex.InnerException != null ? " Inner exception : " + ex.InnerException.ToString() : "");
                        jobstatus.ErrorMessage = errormsg;
                        jobstatus.IsJobCompleted = false;
                        eltaVex.Helper.BusinessLogic.LogHandler.WriteLogs(errormsg);
                        eltaVex.Helper.BusinessLogic.LogHandler.WriteLogs(ex.StackTrace);
                    }
                    finally
                    {
                        // Runs in finally, so the status service is told after every job whether
                        // it succeeded or failed. The whole list is sent each time; it stays the
                        // list the enclosing foreach sets the flags on, so each job's flags go out.
                        AnalyticalHelper<List<eltaVex.Data.Entities.JobStatus>>.Call(_RootService + "JobStatus/Update", jobstatuslist);
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached when the "JobStatus/Add" call fails, or when a "JobStatus/Update" call
                // in finally throws. Either case ends the loop.
                eltaVex.Helper.BusinessLogic.LogHandler.WriteLogs("Error occured :" + ex.Message); if (ex.InnerException != null) eltaVex.Helper.BusinessLogic.LogHandler.WriteLogs("Error occured :" + ex.InnerException.ToString()); eltaVex.Helper.BusinessLogic.LogHandler.WriteLogs("Error StackTrace :" + ex.StackTrace);
                throw;
            }

            // With two jobs, where the first succeeds and the second's Delete throws, isArchieved
            // is true but the second flag is false, so the method returns false.
            return isArchieved && jobstatuslist.TrueForAll(x => x.IsJobCompleted);
        }
    }
}
