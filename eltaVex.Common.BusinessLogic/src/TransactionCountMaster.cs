/*
 * Maps TransactionCountDetails objects to TransactionCount entities and back, through the
 * repository given to the constructor. The two-list Add first posts the job statuses to the
 * JobStatus/Add service under ProductConfig.RootService. It then copies the returned JobStatusID
 * onto the matching counts and passes them to the single-list Add, which inserts them one at a
 * time. Get reads counts back by JobStatusID. Every method logs errors to LogHandler and rethrows
 * them.
 */
using eltavex.Common.Data;
using eltaVex.Common.Entities;
using eltaVex.Data.Entities;
using eltaVex.Helper.BusinessLogic;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;

namespace eltaVex.Common.BusinessLogic
{
    public class TransactionCountMaster
    {
       /// <summary>
       /// Set only by the constructor, and used by both the insert path and the read path.
       /// </summary>
       public GenericRepository<TransactionCount> objtransactioncount;
       public TransactionCountMaster(GenericRepository<TransactionCount> repoobjtransactioncount)
        {
            try
            {
                this.objtransactioncount = repoobjtransactioncount;
            }
            catch (Exception)
            {
                throw;
            }

        }
        /// <summary>
        /// Each item is inserted with its own call. The generated TransactionCountID is written
        /// back onto the caller's object, and the same list is returned. Customer and Environment
        /// are not copied to the entity. A failure partway stops the loop, leaving only the earlier
        /// items with IDs. A null list throws inside the try, and that exception is logged and
        /// rethrown.
        /// </summary>
        public List<TransactionCountDetails> Add(List<TransactionCountDetails> transactioncountlist)
        {
            try
            {
                LogHandler.WriteLogs("Started adding transaction count in TransactionCount Table.  ");
                    
                    foreach (TransactionCountDetails transactioncount in transactioncountlist)
                    {
                        TransactionCount tcount = new TransactionCount();
                        tcount.CreatedDate = transactioncount.CreatedDate;
                        tcount.JobID = transactioncount.JobID;
                        tcount.TransactionID = transactioncount.TransactionID;
                        tcount.CountValue = transactioncount.CountValue;
                        tcount.Company = transactioncount.Company;
                        tcount.ServiceCenter = transactioncount.ServiceCenter;
                        tcount.PeriodInDays = transactioncount.PeriodInDays;
                        tcount.ProductID = transactioncount.ProductID;
                        tcount.JobStatusID = transactioncount.JobStatusID;
                        tcount = this.objtransactioncount.Insert(tcount);
                        transactioncount.TransactionCountID = tcount.TransactionCountID;
                    }

            }
            catch (Exception ex)
            {
                LogHandler.WriteLogs("Error occured :" + ex.Message);
                if (ex.InnerException != null)
                    LogHandler.WriteLogs("Error occured :" + ex.InnerException.ToString());
                LogHandler.WriteLogs("Error StackTrace :" + ex.StackTrace);
                throw;
            }
            return transactioncountlist;
        }

        /// <summary>
        /// The statuses returned by the service replace the argument, so the JobStatusID values
        /// used for matching come from that call. When transactioncountlist is null, the statuses
        /// are still posted and null is returned.
        /// </summary>
        public List<TransactionCountDetails> Add(List<TransactionCountDetails> transactioncountlist, List<eltaVex.Data.Entities.JobStatus> jobstatuslist)
        {
            string service = eltavex.Common.Data.ProductConfig.RootService;
            try
            {
                jobstatuslist = AnalyticalHelper<List<eltaVex.Data.Entities.JobStatus>>.Call(service + "JobStatus/Add", jobstatuslist);

                if (transactioncountlist != null)
                {
                    // Counts match a status by customer, environment and eltaVexJobID; counts with
                    // no match keep their existing JobStatusID.
                    foreach (var jobstatus in jobstatuslist)
                        transactioncountlist.FindAll(x => x.Customer == jobstatus.Customer &&
                                                                         x.Environment == jobstatus.Environment &&
                                                                          x.eltaVexJobID == jobstatus.eltaVexJobID).ForEach(x => x.JobStatusID = jobstatus.JobStatusID);
                    // Inserted only after the JobStatusID values are assigned, so each saved row
                    // points at the status returned by the service.
                    transactioncountlist = Add(transactioncountlist);
                }
            }
            catch (Exception ex)
            {
                LogHandler.WriteLogs("Error occured :" + ex.Message);
                if (ex.InnerException != null)
                    LogHandler.WriteLogs("Error occured :" + ex.InnerException.ToString());
                LogHandler.WriteLogs("Error StackTrace :" + ex.StackTrace);
                throw;
            }
            return transactioncountlist;
        }
        /// <summary>
        /// A null or empty Id leaves whereClause null, and that null is passed straight to the
        /// repository. When no rows come back the method returns null, not an empty list.
        /// ProductID, Customer and Environment are not copied back.
        /// </summary>
        public List<TransactionCountDetails> Get(string Id)
        {
            List<TransactionCountDetails> listcount = null;
            List<TransactionCount> listcounts = null;
            Expression<Func<TransactionCount, bool>> whereClause = null;
            try
            {
                LogHandler.WriteLogs("Started fetching  transaction information from transaction  count Table.");
                if (Id != null && Id != "")
                    whereClause = x => x.JobStatusID == Convert.ToInt64(Id);

                listcounts = objtransactioncount.Get(whereClause).ToList<TransactionCount>();
                if (listcounts != null && listcounts.Count > 0)
                {

                    // The result list is only created when at least one row came back.
                    listcount = new List<TransactionCountDetails>();
                    foreach (TransactionCount count in listcounts)
                    {
                        TransactionCountDetails countdetails = new TransactionCountDetails();
                        countdetails.TransactionCountID = count.TransactionCountID;
                        countdetails.JobStatusID = count.JobStatusID;
                        countdetails.CreatedDate = count.CreatedDate;
                        countdetails.JobID = count.JobID;
                        countdetails.TransactionID = count.TransactionID;
                        countdetails.CountValue = count.CountValue;
                        countdetails.Company = count.Company;
                        countdetails.ServiceCenter = count.ServiceCenter;
                        countdetails.PeriodInDays = count.PeriodInDays;
                        listcount.Add(countdetails);
                    }
                }

            }
            catch (Exception ex)
            {
                LogHandler.WriteLogs("Error occured :" + ex.Message);
                if (ex.InnerException != null)
                    LogHandler.WriteLogs("Error occured :" + ex.InnerException.ToString());
                LogHandler.WriteLogs("Error StackTrace :" + ex.StackTrace);
                throw;
            }
            return listcount;
        }
    }
}
