/*
 * Counts allocation, deallocation and reallocation entries in a tenant's eServicetech assignment
 * log per company and service centre over the last day days. GetTransactionCount opens the
 * eServicetech database and runs one three-part union query. It turns each result row into a
 * TransactionCountDetails carrying the action type, the count and the run's identifiers, and adds
 * each count to totalcount. The same company and service centre can appear up to three times, once
 * per action.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using eltaVex.Common.BusinessLogic;
using eltavex.Common.Data;
using eltaVex.Common.Entities;
using eltaVex.Helper.BusinessLogic;

namespace eltaVex.eServiceTech.BusinessLogic
{
    public class eServiceTechTransactionCount : TransactionCountJob
    {
        DBHelper dbhelper = null;
        DBPropertyLocal dBProperty = null;

        public override List<TransactionCountDetails> GetTransactionCount(string tenantcode)
        {
            List<TransactionCountDetails> transactionCountDetailsList = null;

            LogHandler.WriteLogs(" Get tranaction count for eInspection, tenant code: " + tenantcode + " ");
            try
            {
                TenantHelper tenantHelper = new TenantHelper();
                LogHandler.WriteLogs(" Get and set tenant data. " + tenantcode + " ");
                TenantData tenantData = tenantHelper.GetTenantData(tenantcode);

                LogHandler.WriteLogs("set connection to application DB by passing tenant string of app. " + tenantcode + " ");
                // Connection string, owner and provider all come from the tenant's "eServicetech"
                // settings and are rebuilt on every call.
                dbhelper = new DBHelper(tenantData.GetAppConnectionstring("eServicetech"));
                dBProperty = new DBPropertyLocal(tenantData.GetDBOwner("eServicetech"), tenantData.GetDBProvider("eServicetech"), string.Empty);

                // COUNT(*) over(partition by Company, ServiceCenter) is taken after filtering but
                // before distinct, so each row carries the number of log entries of that action for
                // its own company and service centre. With 3 Alloc rows for company A and 2 for B,
                // the rows read 3 and 2. The union names its columns from the first select, hence
                // TransactionCount and Allocation for all three parts, and the union removes exact
                // duplicate rows.
                string selectQuery = "select distinct Company,ServiceCenter,COUNT(*) over(partition by Company, ServiceCenter) as [TransactionCount],'Allocation' as Allocation from [dbo].[eInfra_AssignmentLog] where CreatedOn >=dateadd(dd, -" + day.ToString() + ",  cast(getutcdate() as date)) and [Action] = 'Alloc' union select distinct Company, ServiceCenter, COUNT(*) over(partition by Company, ServiceCenter) as [Total Count],'Deallocation' as Deallocation from [dbo].[eInfra_AssignmentLog] where CreatedOn >=dateadd(dd, -" + day.ToString() + ", cast(getutcdate() as date))  and [Action] = 'Dealloc' union select distinct Company, ServiceCenter, COUNT(*) over(partition by Company, ServiceCenter) as [Total Count],'Reallocation' as Reallocation from [dbo].[eInfra_AssignmentLog] where CreatedOn >= dateadd(dd, -" + day.ToString() + ", cast(getutcdate() as date)) and[Action] = 'Realloc' ";
                LogHandler.WriteLogs("perform DB script " + tenantcode + " ");

                // Each part keeps CreatedOn values from midnight UTC of today minus day days
                // onward. With day = 7, a run at any hour counts entries from 00:00 seven days
                // earlier.
                using (var dataReader = dbhelper.GetDataReader(selectQuery, null, CommandType.Text, 30))
                {
                    if (dataReader != null && dataReader.HasRows)
                    {
                        // The list is created only once the reader reports rows; otherwise it
                        // stays null.
                        transactionCountDetailsList = new List<TransactionCountDetails>();
                        // Declared once but replaced by a new object on every row, so each list
                        // element is a separate instance.
                        TransactionCountDetails transactionCountDetails = null;
                        LogHandler.WriteLogs("rows found !" + tenantcode + " ");
                        while (dataReader.Read())
                        {
                            // An error on any row is logged with its message and stack trace and
                            // rethrown, abandoning the rows already read.
                            try
                            {
                                transactionCountDetails = new TransactionCountDetails();
                                transactionCountDetails.ServiceCenter = dataReader["ServiceCenter"].ToString();
                                // The Allocation column holds the action label text; it is
                                // stored as the action type eScheduler uses (5, 6 or 7).
                                transactionCountDetails.TransactionID = dataReader["Allocation"].ToString() == "Allocation" ? 5 : dataReader["Allocation"].ToString() == "Deallocation" ? 6 : 7;
                                // Example: 3 Alloc entries for company A at centre C1 give the row
                                // (A, C1, 3, Allocation), which is stored as TransactionID 5 with
                                // a CountValue of 3.
                                transactionCountDetails.CountValue = Convert.ToInt32(dataReader["TransactionCount"]);
                                transactionCountDetails.Company = dataReader["Company"].ToString();
                                transactionCountDetails.JobID = job.JobID;
                                transactionCountDetails.ProductID = product.ProductID;
                                transactionCountDetails.PeriodInDays = day;
                                transactionCountDetails.Customer = customer;
                                transactionCountDetails.Environment = environment;
                                transactionCountDetails.eltaVexJobID = etoolsjobid;
                                transactionCountDetails.CreatedDate = DateTime.UtcNow;
                                // totalcount sums the counts of every company and service centre.
                                totalcount = totalcount + transactionCountDetails.CountValue;


                            }
                            catch (Exception Ex)
                            {
                                LogHandler.WriteLogs("Error in fetch transaction data from app" + Ex.Message + " ");
                                LogHandler.WriteLogs(Ex.StackTrace + " ");
                                throw;
                            }
                            // A row is added only after every field is set, so a row that throws
                            // is never added.
                            transactionCountDetailsList.Add(transactionCountDetails);
                        }
                    }

                    else
                    {
                        LogHandler.WriteLogs("No rows for escheduler transaction. ");

                    }
                }
            }
            catch (Exception)
            {

                throw;
            }
            // Null when the reader is null or empty, never an empty list.
            return transactionCountDetailsList;
        }
    }
}
