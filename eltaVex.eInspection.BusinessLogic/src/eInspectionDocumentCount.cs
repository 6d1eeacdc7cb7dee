/*
 * Counts recent inactive eInspection transactions for one tenant, grouped by company, service
 * center and activity, together with image and video counts for each group. TenantHelper resolves
 * the tenant's application connection string and database settings, and a fixed SQL query then
 * runs over responselines and photo. Each result row becomes a DocumentCountDetails stamped with
 * the job, product, customer and environment, and the inherited totalcount grows by that row's
 * counts.
 */
using eltaVex.Common.BusinessLogic;
using eltaVex.Common.Entities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using eltaVex.Helper.BusinessLogic;

namespace eltaVex.eInspection.BusinessLogic
{
    public class eInspectionDocumentCount : DocumentCountJob
    {
        /// <summary>
        /// Created on each call from the tenant's application connection string.
        /// </summary>
        private eltavex.Common.Data.DBHelper dbhelper = null;
        private eltavex.Common.Data.DBPropertyLocal dBProperty = null;

        /// <summary>
        /// Returns null, not an empty list, when the query yields no rows.
        /// </summary>
        public override List<DocumentCountDetails> GetDocumentCount(string tenantcode)
        {
            List<DocumentCountDetails> sdata = null;

            LogHandler.WriteLogs(" Get tranaction count for eInspection, tenant code: " + tenantcode + " ");
            try
            {

                eltavex.Common.Data.TenantHelper tenanthelper = new eltavex.Common.Data.TenantHelper();
                LogHandler.WriteLogs(" Get and set tenant data. " + tenantcode + " ");
                TenantData tdata = tenanthelper.GetTenantData(tenantcode);

                LogHandler.WriteLogs("set connection to application DB by passing tenant string of app. " + tenantcode + " ");
                // The connection string, owner and provider are all chosen by product.Name, so
                // product must be set before this is called.
                dbhelper = new eltavex.Common.Data.DBHelper(tdata.GetAppConnectionstring(product.Name));

                dBProperty = new eltavex.Common.Data.DBPropertyLocal(tdata.GetDBOwner(product.Name),
                     tdata.GetDBProvider(product.Name),
                     string.Empty);

                // The inner query maps FormMasterID 1, 2 and 3 to Check-In, Inspection and
                // Check-Out; any other value gives NULL. It uses the user's ServiceCenterCode when
                // servicecenter is an empty string, and counts image and video photo rows for each
                // response. The outer query keeps rows with isactive 0 created on or after the
                // current UTC date minus day days, then groups them.
                string sql = "  SELECT Sub.company , Sub.servicecentercode ServiceCenter,Sub.Activity,sub.FormMasterID, Sum(sub.photocount) PhotoCount,sum(videocount) VideoCount, count(*) TransactionCount " +
   "FROM (select customermasterid company, CASE(FormMasterID) WHEN 1 THEN 'Check-In' WHEN 2 THEN 'Inspection' WHEN 3 THEN 'Check-Out' END Activity, FormMasterID, Case( r.servicecenter) " +
   "when '' then(select ServiceCenterCode from users where userid = r.userid) ELSE r.servicecenter END servicecentercode,isactive,createdon,responselinesid, (select Count(*) from photo where" +
   " responselinesid = r.responselinesid and filetype = 'image') photocount, (select Count(*) from photo where responselinesid = r.responselinesid and filetype = 'video') videocount FROM responselines r " +
   " with(nolock)" +
   " ) AS Sub WHERE Sub.createdon >= dateadd(dd, -" + day.ToString() + ", cast(getutcdate() as date)) AND Sub.isactive = 0 Group By Sub.company, Sub.servicecentercode, Sub.Activity,sub.FormMasterID";
                LogHandler.WriteLogs("perform DB script " + tenantcode + " ");

                using (DbDataReader dr = dbhelper.GetDataReader(sql, null, System.Data.CommandType.Text, 30))
                {
                    if ((dr != null) && (dr.HasRows))
                    {
                        sdata = new List<DocumentCountDetails>();
                        DocumentCountDetails cdata = null;
                        LogHandler.WriteLogs("rows found !" + tenantcode + " ");
                        while (dr.Read())
                        {
                            try
                            {
                                cdata = new DocumentCountDetails();
                                cdata.ServiceCenter = dr["ServiceCenter"].ToString();
                                cdata.Company = dr["Company"].ToString();
                                // Every row gets the same job, product, period, customer,
                                // environment and creation time; only the company, service center
                                // and counts differ between rows.
                                cdata.JobID = job.JobID;
                                cdata.ProductID = product.ProductID;
                                cdata.PeriodInDays = day;
                                cdata.Customer = customer;
                                cdata.Environment = environment;
                                cdata.eltaVexJobID = etoolsjobid;
                                cdata.CreatedDate = DateTime.UtcNow;
                                cdata.DocValue = Convert.ToInt32(dr["TransactionCount"]);
                                cdata.ImageValue = Convert.ToInt32(dr["PhotoCount"]);
                                cdata.VideoValue = Convert.ToInt32(dr["VideoCount"]);
                                cdata.OtherValue = 0;

                                // Each row adds its transactions, photos and videos together: 4
                                // transactions, 10 photos and 1 video add 15 to totalcount.
                                totalcount = totalcount + cdata.DocValue + cdata.ImageValue + cdata.VideoValue + cdata.OtherValue;

                            }
                            catch (Exception ex)
                            {
                                LogHandler.WriteLogs("Error in fetch Document data from app" + ex.Message + " ");
                                LogHandler.WriteLogs(ex.StackTrace + " ");
                                // A conversion failure stops the whole read, and the row being
                                // filled is not added.
                                throw;
                            }
                            sdata.Add(cdata);
                        }
                    }
                    else
                    {
                        LogHandler.WriteLogs("No rows for eInsppection transaction. ");
                    }

                }
            }
            catch (Exception)
            {
                throw;
            }

            return sdata;
        }
    }
}
