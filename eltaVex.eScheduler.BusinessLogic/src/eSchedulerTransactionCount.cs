/*
 * Builds per-company, per-service-centre counts of assignment-log actions for one tenant from that
 * tenant's eScheduler application database. GetTransactionCount resolves the tenant's data, opens
 * a connection, runs the three-part query and maps each row to a TransactionCountDetails. Each row
 * is stamped with job, product, day, customer, environment and etoolsjobid, which are not declared
 * here and so come from TransactionCountJob. The caller must set them before the call. Errors are
 * never swallowed: row failures are logged and rethrown, and earlier failures are rethrown
 * unlogged.
 */
using eltaVex.Common.BusinessLogic;
using System;
using System.Collections.Generic;

namespace eltaVex.eScheduler.BusinessLogic
{
    /// <summary>
    /// Counts allocation, deallocation and reallocation log entries per company and service centre
    /// for a tenant.
    /// </summary>
    public class eSchedulerTransactionCount : TransactionCountJob
    {
        /// <summary>
        /// Held in a field, so each call replaces the helper created by the previous call on the
        /// same instance.
        /// </summary>
        private eltavex.Common.Data.DBHelper dbhelper = null;
        private eltavex.Common.Data.DBPropertyLocal dBProperty = null;
       
        public eSchedulerTransactionCount( )
        {
           
        }
         
        /// <summary>
        /// Returns null, not an empty list, when the query finds no rows.
        /// </summary>
        public override List<Common.Entities.TransactionCountDetails> GetTransactionCount(string tenantcode)
        {
            List<Common.Entities.TransactionCountDetails> transactionCounts = null;

            Helper.BusinessLogic.LogHandler.WriteLogs(" Get tranaction count for eInspection, tenant code: " + tenantcode +  " ");

            try
            {
                eltavex.Common.Data.TenantHelper helper = new eltavex.Common.Data.TenantHelper();
                Helper.BusinessLogic.LogHandler.WriteLogs(" Get and set tenant data. " + tenantcode + " ");

                Common.Entities.TenantData data = helper.GetTenantData(tenantcode);

                

                Helper.BusinessLogic.LogHandler.WriteLogs("set connection to application DB by passing tenant string of app. " + tenantcode + " ");
                // The connection string, owner and provider are all taken for the "eScheduler"
                // application of this tenant.
                dbhelper = new eltavex.Common.Data.DBHelper(data.GetAppConnectionstring("eScheduler"));
                dBProperty = new eltavex.Common.Data.DBPropertyLocal(data.GetDBOwner("eScheduler"), data.GetDBProvider("eScheduler"), string.Empty);
                
                // Types are numbered 5 for Alloc, 6 for Dealloc and 7 for Realloc. UNION takes its
                // column names from the first SELECT, which is why the reader uses
                // TransactionCount and Allocation. With day = 7, rows from midnight UTC seven days
                // before today onward are counted.
                string strSql = " SELECT Company,ServiceCenter,COUNT(*) AS [TransactionCount],'5' AS Allocation FROM [dbo].[eInfra_AssignmentLog] WHERE CreatedOn >=dateadd(dd, -" + this.day.ToString() + ",  cast(getutcdate() as date)) AND [Action] = 'Alloc' GROUP BY ServiceCenter, Company  UNION  SELECT Company, ServiceCenter, COUNT(*) AS [Total Count],'6' AS Deallocation FROM [dbo].[eInfra_AssignmentLog] WHERE CreatedOn >=dateadd(dd, -" + this.day.ToString() + ", cast(getutcdate() as date))  AND [Action] = 'Dealloc' GROUP BY ServiceCenter, Company  UNION  SELECT Company, ServiceCenter, COUNT(*) AS [Total Count],'7' AS Reallocation FROM [dbo].[eInfra_AssignmentLog] WHERE CreatedOn >= dateadd(dd, -" + this.day.ToString() + ", cast(getutcdate() as date))  AND [Action] = 'Realloc' GROUP BY ServiceCenter, Company ";

                Helper.BusinessLogic.LogHandler.WriteLogs("perform DB script " + tenantcode + " ");
                // The using disposes the reader on every path, including when a bad row rethrows.
                using (System.Data.Common.DbDataReader reader = dbhelper.GetDataReader(strSql, null, System.Data.CommandType.Text, 30))
                {
                    // A null reader or one without rows leaves transactionCounts null, which is
                    // then returned.
                    if (reader != null && reader.HasRows)
                    {
                        transactionCounts = new List<Common.Entities.TransactionCountDetails>();
                        // Declared outside the try so that the Add after it can use the object
                        // built for the current row.
                        Common.Entities.TransactionCountDetails tc = null;
                        Helper.BusinessLogic.LogHandler.WriteLogs("rows found !" + tenantcode + " ");
                        // Each row is one company, service centre and action group. For example, a
                        // pair with 4 Alloc and 2 Realloc entries yields two rows, (…, 4, 5) and
                        // (…, 2, 7), and adds 6 to totalcount.
                        while (reader.Read())
                        {
                            try
                            {
                               
                                tc = new Common.Entities.TransactionCountDetails();
                                tc.ServiceCenter = reader["ServiceCenter"].ToString();
                                // Holds the action type (5, 6 or 7), not an allocation count.
                                tc.TransactionID = System.Convert.ToInt32(reader["Allocation"]);
                                tc.CountValue = System.Convert.ToInt32(reader["TransactionCount"]);
                                tc.Company = reader["Company"].ToString();
                                // A null job or product throws here, inside the row try, so it is
                                // logged and rethrown like a bad column value.
                                tc.JobID = job.JobID;
                                tc.ProductID = product.ProductID;
                                // Records the same day value used for the query window, so a
                                // stored count can be matched to its period.
                                tc.PeriodInDays = this.day;
                                tc.Customer = this.customer;
                                tc.Environment = this.environment;
                                tc.eltaVexJobID = this.etoolsjobid;
                                    // This is the time the row was read, not the CreatedOn of the
                                    // counted log entries.
                                    tc.CreatedDate =  DateTime.UtcNow;
                                    // totalcount accumulates across calls; the caller must reset
                                    // it between tenants.
                                    totalcount += tc.CountValue;

                            }
                            catch (Exception ex)
                            {
                                Helper.BusinessLogic.LogHandler.WriteLogs("Error in fetch transaction data from app" + ex.Message + " ");
                                Helper.BusinessLogic.LogHandler.WriteLogs(ex.StackTrace + " ");
                                // One bad row aborts the whole tenant; the rows already read are
                                // not returned.
                                throw;
                            }
                            // Reached only when every field of the row converted, so a half-filled
                            // object is never added.
                            transactionCounts.Add(tc);
                        }
                    }
                    else
                    {
                        Helper.BusinessLogic.LogHandler.WriteLogs("No rows for escheduler transaction.  ");
                    }
                    
                }
            }
            catch (Exception)
            {
                // Failures in the tenant lookup or connection reach the caller here without being
                // logged by this method.
                throw;
            }
            return transactionCounts;
        }

    }
}
