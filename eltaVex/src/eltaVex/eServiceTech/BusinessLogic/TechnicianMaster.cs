/*
 * Maps technician state records between TechnicianStateDetails and the stored TechnicianState
 * entity through a repository passed to the constructor. The two-argument Add posts the job
 * statuses to the root service, copies each returned JobStatusID onto the rows with the same
 * customer, environment and job run id, then hands the rows to the one-argument Add, which inserts
 * them one at a time. Get reads the rows for one job status id, or all rows when none is given,
 * and maps them back to details objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using eltavex.Common.Data;
using eltaVex.Data.Entities;
using eltaVex.Helper.BusinessLogic;
using eltaVex.Common.Entities;
using System.Linq.Expressions;

namespace eltaVex.eServiceTech.BusinessLogic
{
    public class TechnicianMaster
    {
        GenericRepository<TechnicianState> objtech;


        /// <summary>
        /// Every method reads and writes through this repository.
        /// </summary>
        public TechnicianMaster(GenericRepository<TechnicianState> repoobjtech)
        {
            try
            {
                objtech = repoobjtech;
            }
            catch (Exception ex)
            {

                throw ex;
            }

        }
        /// <summary>
        /// Inserts each row separately and copies the generated TechnicianStateID back onto the
        /// input objects, so the same list is returned with ids filled in. Only the fields listed
        /// below are stored; Customer, environment, eltaVexJobID and PeriodInDays are not. If an
        /// insert throws, earlier rows stay inserted and the error is logged and rethrown.
        /// </summary>
        public List<TechnicianStateDetails> Add(List<TechnicianStateDetails> eservicetechstatelist)
        {
            try
            {

                LogHandler.WriteLogs("Started adding technician information in TechnicianState Table.");
                foreach (var tech in eservicetechstatelist)
                {
                    TechnicianState estate = new TechnicianState();
                    estate.CreatedDate = tech.CreatedDate;
                    estate.JobID = tech.JobID;
                    estate.Technician = tech.Technician;
                    estate.StartedTime = tech.StartedTime;
                    estate.Company = tech.Company;
                    estate.ServiceCenter = tech.ServiceCenter;
                    estate.JobStatusID = tech.JobStatusID;
                    estate.ProductID = tech.ProductID;
                    estate.AutoClockOutStatus = tech.AutoClockOutStatus;
                    estate.ClockOutTime = tech.ClockOutTime;

                    estate = objtech.Insert(estate);
                    tech.TechnicianStateID= estate.TechnicianStateID;

                }
               

            }
            catch (Exception ex)
            {
                LogHandler.WriteLogs("Error occured :" + ex.Message);
                if (ex.InnerException != null) LogHandler.WriteLogs("Error occured :" + ex.InnerException?.ToString());
                LogHandler.WriteLogs("Error StackTrace :" + ex.StackTrace);
                throw;
            }

            return eservicetechstatelist;
        }

        public List<TechnicianStateDetails> Add(List<TechnicianStateDetails> eservicetechstatelist, List<JobStatus> jobstatuslist)
        {
            // Base URL for the status call; "JobStatus/Add" is appended to it.
            string applicationmasterurl = ProductConfig.RootService;
            try
            {

                // The returned list replaces the one passed in, so the JobStatusID values matched
                // below are the ones the service assigned.
                jobstatuslist = AnalyticalHelper<List<JobStatus>>.Call(applicationmasterurl + "JobStatus/Add", jobstatuslist);
                if (eservicetechstatelist != null)
                {
                    foreach (var jobstatus in jobstatuslist)
                    {
                        // A status with customer "X", environment "Prod" and run id 12 gives its
                        // JobStatusID to every row with that same triple; rows with no matching
                        // status keep the JobStatusID they had.
                        eservicetechstatelist.FindAll(x => x.Customer == jobstatus.Customer && x.environment == jobstatus.Environment && x.eltaVexJobID == jobstatus.eltaVexJobID).ForEach(x => x.JobStatusID = jobstatus.JobStatusID);

                    }
                    // When the row list is null, the statuses are still posted and null is
                    // returned.
                    eservicetechstatelist = Add(eservicetechstatelist);
                }

            }
            catch (Exception ex)
            {
                LogHandler.WriteLogs("Error occured :" + ex.Message);
                if (ex.InnerException != null) LogHandler.WriteLogs("Error occured :" + ex.InnerException?.ToString());
                LogHandler.WriteLogs("Error StackTrace :" + ex.StackTrace);
                throw;
            }


            return eservicetechstatelist;
        }


        /// <summary>
        /// An empty or null Id reads every row; otherwise the Id is converted to a long and
        /// compared with JobStatusID. Returns null, not an empty list, when nothing matches.
        /// </summary>
        public List<TechnicianStateDetails> Get(string Id)
        {
            List<TechnicianStateDetails> eservicetechstatelist = null;
            List<TechnicianState> selectedeservicetechstatelist = null;
            Expression<Func<TechnicianState, bool>> exp = null;
            try
            {
                LogHandler.WriteLogs("Started fetching  technician information in TechnicianState Table.");
                if (Id != null && Id != "")
                {
                    exp = x => x.JobStatusID == Convert.ToInt64(Id);

                    selectedeservicetechstatelist = objtech.Get(exp).ToList();
                }
                else
                {
                    selectedeservicetechstatelist = objtech.Get().ToList();
                }

                if (selectedeservicetechstatelist != null && selectedeservicetechstatelist.Count > 0)
                {
                    eservicetechstatelist = new List<TechnicianStateDetails>();
                    foreach (var item in selectedeservicetechstatelist)
                    {
                        TechnicianStateDetails estate = new TechnicianStateDetails();
                        estate.TechnicianStateID = item.TechnicianStateID;
                        estate.CreatedDate = item.CreatedDate;
                        estate.JobID = item.JobID;
                        estate.Technician = item.Technician;
                        estate.StartedTime = item.StartedTime;
                        estate.Company = item.Company;
                        estate.ServiceCenter = item.ServiceCenter;
                        estate.JobStatusID = item.JobStatusID;
                        estate.ProductID = item.ProductID;
                        estate.AutoClockOutStatus = item.AutoClockOutStatus;
                        estate.ClockOutTime = item.ClockOutTime;
                        estate.TechnicianStateID = item.TechnicianStateID;
                        eservicetechstatelist.Add(estate);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHandler.WriteLogs("Error occured :" + ex.Message);
                if (ex.InnerException != null) LogHandler.WriteLogs("Error occured :" + ex.InnerException?.ToString());
                LogHandler.WriteLogs("Error StackTrace :" + ex.StackTrace);
                throw;
            }
            return eservicetechstatelist;
        }

    }
}
