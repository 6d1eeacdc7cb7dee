/*
 * Reads a tenant's eServicePlus transaction counts from its local database through a stored
 * procedure. Each row becomes a TransactionCountDetails tagged with the job, product, customer,
 * environment and run ID, and each count is added to totalcount.
 */
namespace eltaVex.eServicePlus.BusinessLogic
{
    using eltavex.Common.Data;
    using eltaVex.Common.Entities;
    using eltaVex.Common.BusinessLogic;
    using eltaVex.Helper.BusinessLogic;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;

    public class eServicePlusTransactionCount : TransactionCountJob
    {
        #region class variable declarations
        private DBHelper dBHelper = null;
        private DBPropertyLocal dBProperty = null;
        private string suffix = string.Empty;
        #endregion


        #region  Get Tranansaction Data for eServicePlus
        /// <summary>
        /// Returns null when the procedure returns no rows. A conversion error on any row is logged
        /// and rethrown, so no partial list is returned.
        /// </summary>
        public override List<TransactionCountDetails> GetTransactionCount(string tenantCode)
        {
            List<TransactionCountDetails> transactions = null;
            LogHandler.WriteLogs(" Get tranaction count for eServicePlus, tenant code: " + tenantCode + " "); ;
            try
            {
                //Get instance and application DB connections
                TenantHelper helper = new TenantHelper();
                LogHandler.WriteLogs(" Get and set tenant data. " + tenantCode + " ");
                TenantData tenantData = helper.GetTenantData(tenantCode);
                LogHandler.WriteLogs("set connection to application DB by passing tenant string of app. " + tenantCode + " ");
                // When the first lookup returns null, it is tried once more with the same tenant
                // code.
                if (tenantData == null)
                {
                    LogHandler.WriteLogs(" Get and set tenant data. " + tenantCode + " ");
                    tenantData = helper.GetTenantData(tenantCode);
                }
                eServicePlusMaster eserviceplus = new eServicePlusMaster(tenantCode);
                Dictionary<string, string> req = eserviceplus.GetInputData(tenantCode);
                // The suffix selects which local database DBHelper connects to.
                suffix = req["Suffix"];
                // This local dBHelper is used, not the class field.
                DBHelper dBHelper = new DBHelper(tenantData, DBHelper.DatabaseType.Local, suffix);
                // The same day value is sent as @Day and stored on each row as PeriodInDays.
                List<DbParameter> parameters = new List<DbParameter>() { dBHelper.GetParameter("@Day", day) };
                LogHandler.WriteLogs("perform DB script " + tenantCode + " ");
                using (DbDataReader dr = dBHelper.GetDataReader(DBProperty.GeteServicePlusTransactionCount, parameters, CommandType.StoredProcedure, 30))
                {
                    if (dr != null && dr.HasRows)
                    {
                        transactions = new List<TransactionCountDetails>();
                        TransactionCountDetails transaction = null;
                        while (dr.Read())
                        {
                            try
                            {
                                transaction = new TransactionCountDetails();
                                transaction.ServiceCenter = dr["ServiceCenter"].ToString();
                                // The Allocation column is stored as TransactionID. A non-numeric
                                // value throws and is handled by the catch below.
                                transaction.TransactionID = Convert.ToInt32(dr["Allocation"]);
                                transaction.CountValue = Convert.ToInt32(dr["TransactionCount"]);
                                transaction.Company = dr["Company"].ToString();
                                transaction.JobID = job.JobID;
                                transaction.ProductID = product.ProductID;
                                transaction.PeriodInDays = day;
                                transaction.Customer = customer;
                                transaction.Environment = environment;
                                transaction.eltaVexJobID = etoolsjobid;
                                transaction.CreatedDate = DateTime.UtcNow;
                                // This method never resets totalcount, so repeated calls on one
                                // instance keep adding to it.
                                this.totalcount = this.totalcount + transaction.CountValue;
                            }
                            catch (Exception ex)
                            {
                                LogHandler.WriteLogs("Error in fetch transaction data from app" + ex.Message + " ");
                                LogHandler.WriteLogs(ex.StackTrace + " ");
                                throw;
                            }
                            transactions.Add(transaction);
                        }
                        LogHandler.WriteLogs("rows found " + this.totalcount + " ");
                    }
                    else
                    {
                        LogHandler.WriteLogs("No rows for eServicePlus transaction.  ");
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return transactions;
        }
        #endregion
    }
}
