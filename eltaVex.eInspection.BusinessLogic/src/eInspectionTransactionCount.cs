/*
 * Counts response lines for one tenant by company, service center and form, over a window that
 * starts at UTC midnight "day" days back. GetTransactionCount resolves the tenant's application
 * connection from product.Name and runs one grouped query. It turns each group into a
 * TransactionCountDetails that carries the job, product, customer and environment values from the
 * base job, and adds each group's count to the inherited totalcount. FetchDocCount then splits
 * photo rows by FileType for one company and form, reusing the connection stored by the earlier
 * call.
 */
using eltaVex.Common.BusinessLogic;
using eltaVex.Common.Entities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using eltaVex.Helper.BusinessLogic;

namespace eltaVex.eInspection.BusinessLogic
{
    /// <summary>
    /// Counts responses per company, service center and form type over the last "day" days for one
    /// tenant, without photo or video counts.
    /// </summary>
    public class eInspectionTransactionCount : TransactionCountJob
    {
        /// <summary>
        /// Replaced on every GetTransactionCount call, so after calls for two different tenants it
        /// points at the second tenant's database, and FetchDocCount then queries that one.
        /// </summary>
        private eltavex.Common.Data.DBHelper dbhelper = null;
        private eltavex.Common.Data.DBPropertyLocal dBProperty = null;


        /// <summary>
        /// Runs inside one try whose catch only rethrows, so any failure in tenant lookup,
        /// connecting or reading reaches the caller unchanged.
        /// </summary>
        public override List<TransactionCountDetails> GetTransactionCount(string tenantcode)
        {
            List<TransactionCountDetails> sdata = null;

            LogHandler.WriteLogs(" Get tranaction count for eInspection, tenant code: " + tenantcode + " ");
            try
            {

                eltavex.Common.Data.TenantHelper tenanthelper = new eltavex.Common.Data.TenantHelper();
                LogHandler.WriteLogs(" Get and set tenant data. " + tenantcode + " ");
                // Tenant data supplies the connection string, owner and provider, and each lookup
                // below is keyed by product.Name from the base job.
                TenantData tdata = tenanthelper.GetTenantData(tenantcode);

                LogHandler.WriteLogs("set connection to application DB by passing tenant string of app. " + tenantcode + " ");
                dbhelper = new eltavex.Common.Data.DBHelper(tdata.GetAppConnectionstring(product.Name));

                dBProperty = new eltavex.Common.Data.DBPropertyLocal(tdata.GetDBOwner(product.Name),
                     tdata.GetDBProvider(product.Name),
                     string.Empty);

                // Same grouping and UTC-midnight window as the document count query: a blank
                // service center falls back to the user's code, and rows count only when isactive
                // is 0.
                string sql = "  SELECT Sub.company , Sub.servicecentercode,Sub.Activity,sub.FormMasterID, count(*) TransactionCount " +
    "FROM (select customermasterid company, CASE(FormMasterID) WHEN 1 THEN 'Check-In' WHEN 2 THEN 'Inspection' WHEN 3 THEN 'Check-Out' END Activity, FormMasterID, Case( r.servicecenter) " +
    "when '' then(select ServiceCenterCode from users where userid = r.userid) ELSE r.servicecenter END servicecentercode,isactive,createdon,responselinesid FROM responselines r " +
    " with(nolock)" +
    " ) AS Sub WHERE Sub.createdon >= dateadd(dd, -" + day.ToString() + ", cast(getutcdate() as date)) AND Sub.isactive = 0 Group By Sub.company, Sub.servicecentercode, Sub.Activity,sub.FormMasterID";
                LogHandler.WriteLogs("perform DB script " + tenantcode + " ");

                // Only day is spliced into the SQL text, so no parameter list is passed.
                using (DbDataReader dr = dbhelper.GetDataReader(sql, null, System.Data.CommandType.Text, 30))
                {
                    // A null reader and a reader with no rows are treated alike: a log line is
                    // written and no list is created.
                    if ((dr != null) && (dr.HasRows))
                    {
                        sdata = new List<TransactionCountDetails>();
                        TransactionCountDetails cdata = null;
                        LogHandler.WriteLogs("rows found !" + tenantcode + " ");
                        while (dr.Read())
                        {
                            try
                            {
                                cdata = new TransactionCountDetails();
                                // TransactionID holds the numeric form ID, and the Activity label
                                // that the query selects is not read.
                                cdata.TransactionID = Convert.ToInt32(dr["FormMasterID"]);
                                // Column names are looked up without regard to case, so
                                // "transactioncount" matches the TransactionCount alias.
                                cdata.CountValue = Convert.ToInt32(dr["transactioncount"]);
                                cdata.Company = dr["company"].ToString();
                                // When a blank service center's user lookup finds no user, the
                                // column is DBNull and ToString gives an empty string.
                                cdata.ServiceCenter = dr["servicecentercode"].ToString();
                                cdata.PeriodInDays = day;
                                cdata.JobID = job.JobID;
                                cdata.ProductID = product.ProductID;
                                cdata.Customer = customer;
                                cdata.Environment = environment;
                                cdata.eltaVexJobID = etoolsjobid;
                                cdata.CreatedDate = DateTime.UtcNow;
                                // totalcount is never reset here, so it keeps growing across calls
                                // on one instance; groups counting 5 and 3 add 8.
                                totalcount = totalcount + cdata.CountValue;
                            }
                            catch (Exception ex)
                            {
                                LogHandler.WriteLogs("Error in fetch transaction data from app" + ex.Message + " ");
                                LogHandler.WriteLogs(ex.StackTrace + " ");
                                // Rethrowing ends the whole call, so rows already read are not
                                // returned.
                                throw;
                            }
                            sdata.Add(cdata);
                        }
                    }
                    else
                    {
                        LogHandler.WriteLogs("No rows for einspection transaction.  ");
                    }

                }
            }
            catch (Exception)
            {
                throw;
            }

            // Returns null when no rows come back, so callers must check for null before
            // iterating.
            return sdata;
        }

        /// <summary>
        /// Returns photo counts keyed by FileType for one company and form, or null when nothing
        /// matches. It uses the dbhelper set by GetTransactionCount, so that method must run first
        /// on this instance.
        /// </summary>
        public Dictionary<string, int> FetchDocCount(string formmasterid, string company)
        {
            LogHandler.WriteLogs("Find Image Count and Video Count, For comany: " + company + "formmasterid: " + formmasterid + ". ");

            Dictionary<string, int> data = null;

            try
            {
                // Unlike the grouped count query, this one has no isactive filter, so it counts
                // photos on every response line in the window.
                string sql = "select FileType, Count(*) value FROM PHOTO where Responselinesid in " +
                    "(select Responselinesid FROM Responselines WHERE formMasterid = @formmasterid" +
                    " AND CustomerMasterid = @company " +
                    "AND CreatedOn >= dateadd(dd, -" + day.ToString() + ", cast(getutcdate() as date))) group by FileType ";

                List<DbParameter> parameters = new List<DbParameter>();
                // A null company is sent as an empty string, and formmasterid is sent unchanged.
                parameters.Add(new SqlParameter("@company", company ?? string.Empty));
                parameters.Add(new SqlParameter("@formmasterid", formmasterid));

                using (DbDataReader dr = dbhelper.GetDataReader(sql, parameters, System.Data.CommandType.Text, 30))
                {
                    if ((dr != null) && (dr.HasRows))
                    {
                        LogHandler.WriteLogs("Found row for Image Count and Video Count..!");
                        data = new Dictionary<string, int>();
                        while (dr.Read())
                        {
                            // Each FileType appears once because of the GROUP BY, so Add will not
                            // meet a duplicate key.
                            data.Add(dr["FileType"].ToString(), Convert.ToInt32(dr["value"]));
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

            return data;
        }


    }
}
