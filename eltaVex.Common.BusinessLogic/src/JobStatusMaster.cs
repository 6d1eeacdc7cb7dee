/*
 * Wraps a GenericRepository of JobStatus with bulk add, bulk update, add-or-update and a filtered
 * query. Each method that catches logs the message, the inner exception and the stack trace
 * through LogHandler and then rethrows, so callers still receive the original exception. Get
 * chains optional conditions with And, asks the repository for the matching rows, and can then
 * reduce them in memory to the newest status per job, or per customer, environment, job and
 * product.
 */
using eltaVex.Common.Entities;
using static eltaVex.Common.Entities.Variables;
using eltaVex.Common.Utilities;
using eltaVex.Data.Entities;
using eltaVex.Helper.BusinessLogic;
using eltavex.Common.Data;

using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;

namespace eltaVex.Common.BusinessLogic
{
   public class JobStatusMaster 
   {
        /// <summary>
        /// Public and assigned by the constructor, so callers can reach the repository directly.
        /// </summary>
        public GenericRepository<JobStatus> objjobstatusmaster;

        public JobStatusMaster(GenericRepository<JobStatus> repoobjjobstatusmaster)
        {
            try
            {                
                objjobstatusmaster = repoobjjobstatusmaster;
            }
            catch(Exception )
            {
                throw;
            }

        }

        /// <summary>
        /// The list returned is the one InsertRange hands back, which replaces the caller's
        /// reference inside this method.
        /// </summary>
        public List<JobStatus> Add(List<JobStatus> jobstatus)
        {
            try
            {
                jobstatus= objjobstatusmaster.InsertRange(jobstatus);
            }
            catch (Exception ex)
            {
                LogHandler.WriteLogs("Error occured :" + ex.Message);
                if (ex.InnerException != null)
                    LogHandler.WriteLogs("Error occured :" + (ex.InnerException != null ? ex.InnerException.ToString() : ""));
                LogHandler.WriteLogs("Error StackTrace :" + ex.StackTrace);
                throw;
            }

            return jobstatus;
        }

        /// <summary>
        /// Matches existing records by eltaVexJobID, Environment and Customer. A match is updated
        /// using its JobStatusID, and otherwise a new record is inserted. The returned list is the
        /// input list, not the repository results collected in savedjobstatuslist.
        /// </summary>
        public List<JobStatus> AddOrUpdate(List<JobStatus> jobstatus)
        {
            List<JobStatus> savedjobstatuslist = new List<JobStatus>();
            try
            {
                foreach (var item in jobstatus)
                {
                    // One repository query runs per item, and when several rows match, the first
                    // row's JobStatusID is used.
                    var results = objjobstatusmaster.Get(m => m.eltaVexJobID == item.eltaVexJobID && m.Environment == item.Environment && m.Customer == item.Customer);
                    JobStatus savedjobstatus = null;
                    if (results != null && results.Count() > 0)
                    {
                        // The caller's item is changed in place, so after the call it carries the
                        // id of the row it updated.
                        item.JobStatusID = results.First().JobStatusID;
                        savedjobstatus = objjobstatusmaster.Update(item, item.JobStatusID);
                    }
                    else
                        savedjobstatus = objjobstatusmaster.Insert(item);
                    savedjobstatuslist.Add(savedjobstatus);
                }                 
            }
            catch (Exception ex)
            {
                LogHandler.WriteLogs("Error occured :" + ex.Message);
                if (ex.InnerException != null)
                    LogHandler.WriteLogs("Error occured :" + (ex.InnerException != null ? ex.InnerException.ToString() : ""));
                LogHandler.WriteLogs("Error StackTrace :" + ex.StackTrace);
                throw;
            }

            return jobstatus;
        }

        /// <summary>
        /// Returns whatever UpdateRange hands back in place of the input list.
        /// </summary>
        public List<JobStatus> Update(List<JobStatus> jobstatus)
        {
            try
            {
                LogHandler.WriteLogs("Started  Updating Job.");
                jobstatus=objjobstatusmaster.UpdateRange(jobstatus);
            }
            catch (Exception ex)
            {
                LogHandler.WriteLogs("Error occured :" + ex.Message);
                if (ex.InnerException != null)
                    LogHandler.WriteLogs("Error occured :" + (ex.InnerException != null ? ex.InnerException.ToString() : ""));
                LogHandler.WriteLogs("Error StackTrace :" + ex.StackTrace);
                throw;
            }

            return jobstatus;
        }

        /// <summary>
        /// Null or empty arguments add no condition, and searchcriteria values other than the two
        /// handled below return the filtered rows unchanged.
        /// </summary>
        public List<JobStatus> Get(string searchcriteria,string jobid,string customer,string environment,string product)
        {
            List<JobStatus> jobstatuslist = null;
            Expression<Func<JobStatus, bool>> expr = null;

            try
            {
                if (jobid != null && jobid != string.Empty)
                {
                    // Convert.ToInt32 sits inside the lambda, so the id text is parsed when the
                    // repository evaluates or translates the expression, not here.
                    expr = x => x.JobID == Convert.ToInt32(jobid);
                }
                if (customer != null && customer != string.Empty)
                {
                    expr = expr.And(x => x.Customer == customer);
                }
                if (environment != null && environment != string.Empty)
                {
                    expr = expr.And(x => x.Environment == environment);
                }
                if(product != null && product != string.Empty)
                {
                    expr = expr.And(x => x.ProductID == Convert.ToInt32(product));
                }
                LogHandler.WriteLogs("Started  adding Job.");
                // Filtering happens in the repository, and ToList brings the rows into memory,
                // where any grouping below runs.
                jobstatuslist = objjobstatusmaster.Get(expr).ToList();

                if (searchcriteria == "groupbyjoblastrunning")
                {
                    // Rows are sorted newest first before grouping, and GroupBy keeps that order
                    // within each group, so First is each job's latest run; job 5 run at 10:00 and
                    // 12:00 keeps the 12:00 row, with one row per job id across all customers.
                    jobstatuslist = jobstatuslist.OrderByDescending(x => x.ExcecutionDateTime)
                        .GroupBy(x => x.JobID)
                        .Select(group => group.ToList().First())
                        .ToList();
                }
                else if (searchcriteria == "groupbyjoblastrunningeachproduct")
                {
                    // Keeps one row for each customer, environment, job and product combination,
                    // the one with the latest ExcecutionDateTime; OrderBy is stable, so among
                    // equal times the row that came later from the repository wins.
                    jobstatuslist=jobstatuslist.GroupBy(custwise => custwise.Customer)
                                   .SelectMany(custgrp => custgrp.GroupBy(envwise => envwise.Environment)
                                   .SelectMany(envgrp=>envgrp.GroupBy(jobwise=>jobwise.JobID)
                                   .SelectMany(jobgroup=>jobgroup.ToList().Select(prodgrp=>prodgrp).GroupBy(prodwise=>prodwise.ProductID)
                                   .Select(prodgrp =>prodgrp.OrderBy(datewise=>datewise.ExcecutionDateTime).ToList().Last())))).ToList();
                }

            }
            catch(Exception ex)
            {
                LogHandler.WriteLogs("Error occured :" + ex.Message);
                if (ex.InnerException != null)
                    LogHandler.WriteLogs("Error occured :" + (ex.InnerException != null ? ex.InnerException.ToString() : ""));
                LogHandler.WriteLogs("Error StackTrace :" + ex.StackTrace);
                throw;
            }

            return jobstatuslist;
        }

    }
}
