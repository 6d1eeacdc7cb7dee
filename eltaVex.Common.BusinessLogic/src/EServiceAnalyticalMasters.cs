/*
 * Loads whole master tables for jobs, products, customers, environments, transaction types and
 * job-to-product mappings through six GenericRepository instances passed to the constructor. Each
 * Get method writes a start line to LogHandler, calls Get on its repository and copies the result
 * into a List. On failure it logs the message, any inner exception and the stack trace, then
 * rethrows the original exception, so callers still need their own handling. The repositories are
 * public fields that are read on every call, so replacing one after construction changes what
 * later calls return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using eltaVex.Data.Entities;
using eltavex.Common.Data;
using System.Linq.Expressions;
using DBEntities = eltaVex.Data.Entities;
using eltaVex.Helper.BusinessLogic;
namespace eltaVex.Common.BusinessLogic
{
    public class eServiceAnalyticalMasters
    {
        /// <summary>
        /// Held as given, with no null check; a null repository makes its Get method throw a
        /// NullReferenceException, which is logged and rethrown.
        /// </summary>
        public GenericRepository<mstJob> objmstjob;
        public GenericRepository<mstProduct> objmstproduct;
        public GenericRepository<mstCustomer> objmstcustomer;
        public GenericRepository<mstEnvironment> objmstenvironment;
        public GenericRepository<mstTransactionType> objmsttransactiontype;
        public GenericRepository<mstJobProductMapping> objmstjobproductmap;
        public eServiceAnalyticalMasters(GenericRepository<mstJob> repoobjmstjob,GenericRepository<mstProduct> repoobjmstproduct, 
            GenericRepository<mstCustomer> repoobjmstcustomer, GenericRepository<mstEnvironment> repoobjmstenvironment,
            GenericRepository<mstTransactionType> repoobjmsttransactiontype, GenericRepository<mstJobProductMapping> repoobjmstjobproductmap)
        {
            try
            {
                // Only copies references; no repository is queried here, so a broken repository
                // shows up only at the first Get call that uses it.
                objmstjob = repoobjmstjob;
                objmstproduct = repoobjmstproduct;
                objmstcustomer = repoobjmstcustomer;
                objmstenvironment = repoobjmstenvironment;
                objmsttransactiontype = repoobjmsttransactiontype;
                objmstjobproductmap = repoobjmstjobproductmap;
            }

            catch (Exception exp)
            {
                throw;
            }
        }

        /// <summary>
        /// Get the List of Job entities.
        /// </summary>
        /// <returns></returns>
        public List<DBEntities.mstJob> GetJob()
        {
            // Stays null only if Get or ToList throws, and then the method leaves through throw,
            // so a normal return always carries a list, possibly empty.
            List<DBEntities.mstJob> listdetails = null;
            try
            {
                LogHandler.WriteLogs("Get Masters-job from analytics Table.");
                // ToList runs the query inside the try, so an error raised while reading rows is
                // caught and logged here rather than at the caller.
                listdetails = objmstjob.Get().ToList();
            }
            catch (Exception exp)
            {
                LogHandler.WriteLogs("Error occured :" + exp.Message);
                // The inner exception is logged with ToString, which includes its type and stack
                // trace, while the outer one logs only Message and StackTrace; no inner line is
                // written when there is no inner exception.
                if (exp.InnerException != null) LogHandler.WriteLogs("Error occured :" + exp.InnerException?.ToString());
                LogHandler.WriteLogs("Error StackTrace :" + exp.StackTrace);
                // A throw without an argument keeps the original stack trace for the caller.
                throw;
            }
            return listdetails;

        }
        /// <summary>
        /// Get the List of objmstproduct entities.
        /// </summary>
        /// <returns></returns>
        public List<DBEntities.mstProduct> GetProduct()
        {
            List<DBEntities.mstProduct> listdetails = null;
            try
            {
                LogHandler.WriteLogs("Get Masters-product from analytics Table.");
                // Uses the same log, load and rethrow steps as GetJob, reading the product
                // repository.
                listdetails = objmstproduct.Get().ToList();
            }
            catch (Exception exp)
            {
                LogHandler.WriteLogs("Error occured :" + exp.Message);
                if (exp.InnerException != null) LogHandler.WriteLogs("Error occured :" + exp.InnerException?.ToString());
                LogHandler.WriteLogs("Error StackTrace :" + exp.StackTrace);
                throw;
            }
            return listdetails;
        }

        /// <summary>
        /// Get the List of Customer entities.
        /// </summary>
        /// <returns></returns>
        public List<DBEntities.mstCustomer> GetCustomer()
        {
            List<DBEntities.mstCustomer> listdetails = null;
            try
            {               
                LogHandler.WriteLogs("Get Masters-product from analytics Table.");
                // No filter is passed to Get, so every customer row is loaded into memory at once.
                listdetails = objmstcustomer.Get().ToList();
            }
            catch (Exception exp)
            {
                LogHandler.WriteLogs("Error occured :" + exp.Message);
                if (exp.InnerException != null) LogHandler.WriteLogs("Error occured :" + exp.InnerException?.ToString());
                LogHandler.WriteLogs("Error StackTrace :" + exp.StackTrace);
                throw;
            }
            return listdetails;
        }
        /// <summary>
        /// Get the List of Environment entities.
        /// </summary>
        /// <returns></returns>
        public List<DBEntities.mstEnvironment> GetEnvironment()
        {
            List<DBEntities.mstEnvironment> listdetails = null;
            try
            {                
                LogHandler.WriteLogs("Get Masters-product from analytics Table.");
                // Follows the same pattern, and an empty table gives an empty list, not null.
                listdetails = objmstenvironment.Get().ToList();
            }
            catch (Exception exp)
            {
                LogHandler.WriteLogs("Error occured :" + exp.Message);
                if (exp.InnerException != null) LogHandler.WriteLogs("Error occured :" + exp.InnerException?.ToString());
                LogHandler.WriteLogs("Error StackTrace :" + exp.StackTrace);
                throw;
            }
            return listdetails;
        }
        /// <summary>
        /// Get the List of TransactionTypes entities.
        /// </summary>
        /// <returns></returns>
        public List<DBEntities.mstTransactionType> GetTransactionType()
        {
            List<DBEntities.mstTransactionType> listdetails = null;
            try
            {              
                LogHandler.WriteLogs("Get Masters-TransactionType from analytics Table.");
                // Loads the whole transaction type table, with errors logged the same way as in
                // GetJob.
                listdetails = objmsttransactiontype.Get().ToList();
            }
            catch (Exception exp)
            {
                LogHandler.WriteLogs("Error occured :" + exp.Message);
                if (exp.InnerException != null) LogHandler.WriteLogs("Error occured :" + exp.InnerException?.ToString());
                LogHandler.WriteLogs("Error StackTrace :" + exp.StackTrace);
                throw;
            }
            return listdetails;
        }

        /// <summary>
        /// Get the List of objmstjobproductmap entities.
        /// </summary>
        /// <returns></returns>
        public List<DBEntities.mstJobProductMapping> GetJobProductMap()
        {
            List<DBEntities.mstJobProductMapping> listdetails = null;
            try
            {
                LogHandler.WriteLogs("Get Masters-TransactionType from analytics Table.");
                // Returns every job-to-product mapping row unfiltered; any joining to jobs or
                // products is left to the caller, which can use the lists from GetJob and
                // GetProduct.
                listdetails = objmstjobproductmap.Get().ToList();
            }
            catch (Exception exp)
            {
                LogHandler.WriteLogs("Error occured :" + exp.Message);
                if (exp.InnerException != null) LogHandler.WriteLogs("Error occured :" + exp.InnerException?.ToString());
                LogHandler.WriteLogs("Error StackTrace :" + exp.StackTrace);
                throw;
            }
            return listdetails;
        }
    }
}
