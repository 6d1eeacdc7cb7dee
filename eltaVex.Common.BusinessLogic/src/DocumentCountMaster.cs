/*
 * Stores document-count rows and links them to job statuses. The two-list Add posts the statuses
 * to the JobStatus/Add service, copies each returned JobStatusID onto the count rows it matches,
 * then calls the one-list Add. That Add inserts each row through the generic repository and writes
 * the generated ID back into the caller's objects. Get reads rows back by JobStatusID. Every
 * method logs an exception with its inner exception and stack trace, then rethrows it.
 */
using eltavex.Common.Data;
using eltaVex.Common.Entities;
using eltaVex.Common.Utilities;
using eltaVex.Data.Entities;
using eltaVex.Helper.BusinessLogic;
using System;
using System.Collections.Generic;
using System.Linq;

namespace eltaVex.Common.BusinessLogic
{
    public  class DocumentCountMaster
    {

        public GenericRepository<DocumentCount> objdoccount;
        public DocumentCountMaster(GenericRepository<DocumentCount> repoobjdoccount)
        {
            try
            {
                objdoccount = repoobjdoccount;
            }
            catch (Exception)
            {

                throw;
            }

        }


        /// <summary>
        /// Inserts one entity per item, in list order. If an insert fails, the loop stops and the
        /// exception is rethrown; items handled before that already have their DocumentCountID set.
        /// A null list also throws and is rethrown.
        /// </summary>
        public List<DocumentCountDetails> Add(List<DocumentCountDetails> documentcountlist)
        {
            try
            {
                LogHandler.WriteLogs("Started adding  count in DocumentCount Table.  ");
                foreach (DocumentCountDetails dc in documentcountlist)
                {

                    DocumentCount dcon = new DocumentCount();

                    // Customer, Environment and eltaVexJobID, which are used for matching, are not
                    // copied onto the stored entity.
                    dcon.CreatedDate = dc.CreatedDate;
                    dcon.JobID = dc.JobID;
                    dcon.TransactionID = dc.TransactionID;
                    dcon.DocValue = dc.DocValue;
                    dcon.ImageValue = dc.ImageValue;
                    dcon.OtherValue = dc.OtherValue;
                    dcon.VideoValue = dc.VideoValue;
                    dcon.Company = dc.Company;
                    dcon.ServiceCenter = dc.ServiceCenter;
                    dcon.PeriodInDays = dc.PeriodInDays;
                    dcon.ProductID = dc.ProductID;
                    dcon.JobStatusID = dc.JobStatusID;
                    dcon = objdoccount.Insert(dcon);
                    // Writes the generated key back into the caller's object, which is why the
                    // same list is returned.
                    dc.DocumentCountID = dcon.DocumentCountID;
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


            return documentcountlist;
        }
        public List<DocumentCountDetails> Add(List<DocumentCountDetails> doccountlist, List<JobStatus> jobstatuslist)
        {
            string service = ProductConfig.RootService;
            try
            {
                // The service response replaces the list, so the matching below uses the
                // JobStatusIDs it returned.
                jobstatuslist = AnalyticalHelper<List<JobStatus>>.Call(service + "JobStatus/Add", jobstatuslist);
                // With no count rows, the statuses are still posted and null is returned.
                if (doccountlist != null)
                {
                    foreach (JobStatus jobstatus in jobstatuslist)
                    {
                        // A count row is matched to a status on customer, environment and
                        // eltaVexJobID. Rows with no matching status keep whatever JobStatusID they
                        // already had.
                        doccountlist.FindAll(x => (x.Customer == jobstatus.Customer && x.Environment == jobstatus.Environment && x.eltaVexJobID == jobstatus.eltaVexJobID)).ForEach(x => x.JobStatusID = jobstatus.JobStatusID);
                    }
                    doccountlist = Add(doccountlist);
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


            return doccountlist;
        }

        public List<DocumentCountDetails> Get(string Id)
        {

            List<DocumentCountDetails> doccountlist = null;
            List<DocumentCount> doccountlistObj = null;
            System.Linq.Expressions.Expression<Func<DocumentCount, bool>> criteria = null;
            try
            {
                LogHandler.WriteLogs("Started fetching  transaction information from Document count Table.");

                // A null or empty Id leaves the criteria null. "42" filters on JobStatusID 42,
                // using Convert.ToInt64.
                if (Id != null && Id != "")
                    criteria = x => x.JobStatusID == Convert.ToInt64(Id);

                doccountlistObj = objdoccount.Get(criteria).ToList();
                // Returns null, not an empty list, when no rows are found.
                if (doccountlistObj != null && doccountlistObj.Count > 0)
                {
                    doccountlist = new List<DocumentCountDetails>();
                    foreach (DocumentCount doccountobj in doccountlistObj)
                    {
                        DocumentCountDetails doccount = new DocumentCountDetails();
                        // Customer, Environment, eltaVexJobID and ProductID are left unset in the
                        // returned objects.
                        doccount.DocumentCountID = doccountobj.DocumentCountID;
                        doccount.JobStatusID = doccountobj.JobStatusID;
                        doccount.CreatedDate = doccountobj.CreatedDate;
                        doccount.JobID = doccountobj.JobID;
                        doccount.TransactionID = doccountobj.TransactionID;
                        doccount.DocValue = doccountobj.DocValue;
                        doccount.ImageValue = doccountobj.ImageValue;
                        doccount.VideoValue = doccountobj.VideoValue;
                        doccount.OtherValue = doccountobj.OtherValue;
                        doccount.Company = doccountobj.Company;
                        doccount.ServiceCenter = doccountobj.ServiceCenter;
                        doccount.PeriodInDays = doccountobj.PeriodInDays;
                        doccountlist.Add(doccount);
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

            return doccountlist;
        }
    }
}
