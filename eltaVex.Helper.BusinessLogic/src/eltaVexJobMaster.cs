/*
 * Stores and reads job definitions (trneToolsJob) and their run records (trnJobInformation)
 * through two generic repositories held in public fields. GetJobObject, GetJobinfoObject and
 * GetJobstatus only fill new objects from their arguments and the current UTC time. Nothing is
 * saved until Add, AddRange, Update or UpdateRange is called. The write methods return the same
 * instances or list they were given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using eltaVex.Data.Entities;
using eltaVex.Common.Utilities;
using System.Linq.Expressions;
using Microsoft.Extensions.Options;
using eltaVex.Common.Entities;
using System.Configuration;

namespace eltaVex.Helper.BusinessLogic
{
    public class eltaVexJobMaster
    {
        /// <summary>
        /// These public fields are created in the constructor and used by every data method below.
        /// </summary>
        public eltavex.Common.Data.GenericRepository<trneToolsJob> objjobdb;
        public eltavex.Common.Data.GenericRepository<trnJobInformation> objjobinfodb;


        private string connectionstring = string.Empty;

        public eltaVexJobMaster()
        {
            try
            {
                objjobdb = new eltavex.Common.Data.GenericRepository<trneToolsJob>();
                objjobinfodb = new eltavex.Common.Data.GenericRepository<trnJobInformation>();
                // This throws a NullReferenceException when the JobLocalDB connection string or
                // the DBOwner app setting is missing, so both must exist in the application config
                // before this class can be created.
                eltavex.Common.Data.ProductConfig prodconfig = new eltavex.Common.Data.ProductConfig(Options.Create(new eltaVex.Common.Entities.ProductSetting
                {
                    ProductConnectionString = ConfigurationManager.ConnectionStrings["JobLocalDB"].ConnectionString,
                    DBProvider = ConfigurationManager.ConnectionStrings["JobLocalDB"].ProviderName,
                    DBOwner = ConfigurationManager.AppSettings["DBOwner"].ToString()
                }));

            }
            catch (Exception)
            {

                throw;
            }



        }
        public trneToolsJob Add(trneToolsJob job)
        {
            try
            {
                objjobdb.Insert(job);
            }
            catch (Exception)
            {

                throw;
            }
            return job;
        }
        /// <summary>
        /// Updates the row keyed by eltaVexJobID and returns the same instance that was passed in.
        /// </summary>
        public trneToolsJob Update(trneToolsJob job)
        {
            try
            {
                objjobdb.Update(job, job.eltaVexJobID);
            }
            catch (Exception)
            {

                throw;
            }
            return job;
        }
        public List<trneToolsJob> Get(Expression<Func<trneToolsJob, bool>> filter)
        {

            try
            {
                // ToList runs the query here, inside the try block, and returns a list rather than
                // a deferred query; filters can be joined with ExpressionModifier.Combine first.
                return objjobdb.Get(filter).ToList<trneToolsJob>();
            }
            catch (Exception)
            {

                throw;
            }
        }

        public trnJobInformation Add(trnJobInformation job)
        {
            try
            {
                objjobinfodb.Insert(job);
            }
            catch (Exception)
            {

                throw;
            }
            return job;
        }
        public trnJobInformation Update(trnJobInformation jobinfo)
        {
            try
            {
                // The record is keyed by JobInfoID, so that ID must be set on the record being
                // updated.
                objjobinfodb.Update(jobinfo, jobinfo.JobInfoID);
            }
            catch (Exception)
            {

                throw;
            }
            return jobinfo;
        }



        /// <summary>
        /// Inserts the whole list in one repository call and returns the same list.
        /// </summary>
        public List<trnJobInformation> AddRange(List<trnJobInformation> joblist)
        {
            try
            {
                objjobinfodb.InsertRange(joblist);

            }
            catch (Exception)
            {

                throw;
            }
            return joblist;
        }

        /// <summary>
        /// Updates all records in one repository call; unlike Update, no key is passed here, so the
        /// repository matches each record itself.
        /// </summary>
        public List<trnJobInformation> UpdateRange(List<trnJobInformation> joblist)
        {
            try
            {
                objjobinfodb.UpdateRange(joblist);
            }
            catch (Exception)
            {

                throw;
            }
            return joblist;
        }

        public List<trnJobInformation> GetJobInfo(Expression<Func<trnJobInformation, bool>> filter)
        {
            try
            {
                return objjobinfodb.Get(filter).ToList<trnJobInformation>();
            }
            catch (Exception)
            {

                throw;
            }
        }


        public trnJobInformation GetLatestJobinfo(string company, string jobname, string customer, string environment)
        {
            trnJobInformation result = null;
            try
            {
                // Only finished runs, those with a non-null EndUTCTime, count, and latest means
                // the highest JobInfoID, not the latest time. For example, matching runs 7 and 9
                // that have finished and run 10 with no end time give 9; no match gives null.
                result = objjobinfodb.Get(n => n.Company == company && n.EndUTCTime != null && n.JobName == jobname && n.Customer == customer && n.Enviroment == environment).OrderByDescending(m => m.JobInfoID).FirstOrDefault();



            }
            catch (Exception)
            {

                throw;
            }
            return result;
        }


        public trneToolsJob GetJobObject(Variables.Product app, Variables.Job job, string client)
        {
            // The job's eltaVexJobID stays at its default value here; ServerName takes client, and
            // ExcecutionDateTime takes the current UTC time.
            trneToolsJob _job = new trneToolsJob();
            try
            {

                _job.JobName = job.Name;
                _job.JobType = job.Type;
                _job.ProductName = app.Name;
                _job.ProductTeam = app.Team;
                _job.ProductType = app.Type;
                _job.ServerName = client;
                _job.ExcecutionDateTime = DateTime.UtcNow;



            }
            catch (Exception)
            {
                throw;
            }
            return _job;
        }


        /// <summary>
        /// Starts a run record for the given job. It copies eltaVexJobID as the job holds it, so the
        /// ID must already be set on the job, or the run will carry the unset value.
        /// </summary>
        public trnJobInformation GetJobinfoObject(trneToolsJob job)
        {
            // EndUTCTime is left unset here, and GetLatestJobinfo only returns runs where it is
            // non-null.
            trnJobInformation jobinfo = new trnJobInformation();
            try
            {
                jobinfo.eltaVexJobID = job.eltaVexJobID;
                jobinfo.JobName = job.JobName;
                jobinfo.StartUTCTime = DateTime.UtcNow;
                jobinfo.ApplicationName = job.ProductName;

            }
            catch (Exception)
            {

                throw;
            }
            return jobinfo;
        }


        public eltaVex.Data.Entities.JobStatus GetJobstatus(string Customer, string environment, DateTime datetime, int etoolsjobid, int jobid, int productid)
        {
            // Each argument is copied into the new JobStatus field by field, with etoolsjobid
            // filling eltaVexJobID; no lookup or save happens here.
            eltaVex.Data.Entities.JobStatus jobstat = new eltaVex.Data.Entities.JobStatus();
            try
            {
                jobstat.eltaVexJobID = etoolsjobid;
                jobstat.JobID = jobid;
                jobstat.Customer = Customer;
                jobstat.Environment = environment;
                jobstat.ExcecutionDateTime = datetime;
                jobstat.ProductID = productid;



            }
            catch (Exception)
            {
                throw;
            }
            return jobstat;
        }
    }
}
