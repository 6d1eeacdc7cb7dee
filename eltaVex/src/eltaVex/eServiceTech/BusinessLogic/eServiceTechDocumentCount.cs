/*
 * Counts files uploaded in the last day days in a tenant's eServicetech_filedetails table and
 * folds them into one DocumentCountDetails per company. GetDocumentCount looks up the tenant,
 * opens the product's application database and runs one grouped query. It then walks the rows,
 * adding each row's FileCount both to the image, signoff, video or other value of that company's
 * entry and to the running totalcount. Each entry also carries the day, job, product, customer,
 * environment and etoolsjobid values of the run.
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
    public class eServiceTechDocumentCount : DocumentCountJob
    {
        /// <summary>
        /// Both are rebuilt on every GetDocumentCount call from the tenant's settings for
        /// product.Name, so they always reflect the tenant of the latest call.
        /// </summary>
        DBHelper dbhelper = null;
        DBPropertyLocal dBProperty = null;

        public override List<DocumentCountDetails> GetDocumentCount(string tenantcode)
        {
            List<DocumentCountDetails> documentCountDetailsList = null;
            LogHandler.WriteLogs(" Get tranaction count for eInspection, tenant code: " + tenantcode + " ");
            try
            {
                TenantHelper tenantHelper = new TenantHelper();
                LogHandler.WriteLogs(" Get and set tenant data. " + tenantcode + " ");
                TenantData tenantData = tenantHelper.GetTenantData(tenantcode);

                LogHandler.WriteLogs("set connection to application DB by passing tenant string of app. " + tenantcode + " ");
                dbhelper = new DBHelper(tenantData.GetAppConnectionstring(product.Name));
                dBProperty = new DBPropertyLocal(tenantData.GetDBOwner(product.Name), tenantData.GetDBProvider(product.Name), string.Empty);

                // Returns one row per FileType and Company pair with its count. The window starts
                // at midnight UTC of today minus day days: with day = 1, a run at 15:00 UTC counts
                // uploads from 00:00 of the previous day onward, about 39 hours.
                string selectQuery = "select FileType, count(FileType) FileCount, Company from eServicetech_filedetails ";
                selectQuery = selectQuery + " where DateUploaded >= dateadd(dd, - " + day.ToString() + ", cast(getutcdate() as date))";
                selectQuery = selectQuery + " group by FileType  ,Company";

                LogHandler.WriteLogs("perform DB script " + tenantcode + " ");

                using (var dataReader = dbhelper.GetDataReader(selectQuery, null, CommandType.Text, 30))
                {
                    if (dataReader != null && dataReader.HasRows)
                    {
                        documentCountDetailsList = new List<DocumentCountDetails>();
                        LogHandler.WriteLogs("rows found !" + tenantcode + " ");
                        while (dataReader.Read())
                        {
                            // Each row either finds the entry an earlier row created for its
                            // company or builds a new one. isExisting and index record which path
                            // was taken, so that after the counts are added the entry is written
                            // back or appended.
                            DocumentCountDetails documentCountDetails = null;
                            bool isExisting = false;
                            int index = -1;
                            try
                            {
                                if ((documentCountDetailsList != null) && (documentCountDetailsList.Count > 0))
                                {
                                    // Company values are compared by exact string equality, so
                                    // values that differ only in case or spacing get separate
                                    // entries.
                                    documentCountDetails = documentCountDetailsList.Find(x => x.Company == Convert.ToString(dataReader["Company"]));
                                }

                                if (documentCountDetails == null)
                                {
                                    // The new entry is stamped with the run's identifiers and the
                                    // current UTC time.
                                    documentCountDetails = new DocumentCountDetails();
                                    documentCountDetails.Company = dataReader["Company"].ToString();
                                    documentCountDetails.JobID = job.JobID;
                                    documentCountDetails.ProductID = product.ProductID;
                                    documentCountDetails.PeriodInDays = day;
                                    documentCountDetails.Customer = customer;
                                    documentCountDetails.Environment = environment;
                                    documentCountDetails.eltaVexJobID = etoolsjobid;
                                    documentCountDetails.CreatedDate = DateTime.UtcNow;
                                }
                                else
                                {
                                    // The found entry is already in the list; its position is kept
                                    // so that the same object can be written back there below.
                                    index = documentCountDetailsList.IndexOf(documentCountDetailsList.Find(x => x.Company == Convert.ToString(dataReader["Company"])));
                                    isExisting = true;
                                }

                                if (dataReader["FileType"] != null)
                                {
                                    // FileType is lowercased before comparison, so 'Image',
                                    // 'IMAGES' and 'travel' all land in ImageValue. Example: rows
                                    // (image, A, 4), (video, A, 2) and (signoff, B, 1) give A an
                                    // ImageValue of 4 and a VideoValue of 2, give B a DocValue of
                                    // 1, and add 7 to totalcount.
                                    if ((Convert.ToString(dataReader["FileType"]).ToLower() == "images") || (Convert.ToString(dataReader["FileType"]).ToLower() == "image") || (Convert.ToString(dataReader["FileType"]).ToLower() == "travel") || (Convert.ToString(dataReader["FileType"]).ToLower() == "travels"))
                                    {
                                        documentCountDetails.ImageValue = (documentCountDetails.ImageValue) + (Convert.ToInt32(dataReader["FileCount"]));
                                        totalcount = totalcount + Convert.ToInt32(dataReader["FileCount"]);
                                    }
                                    else if ((Convert.ToString(dataReader["FileType"]).ToLower() == "signoff") || (Convert.ToString(dataReader["FileType"]).ToLower() == "signoffs"))
                                    {
                                        documentCountDetails.DocValue = (documentCountDetails.DocValue) + (Convert.ToInt32(dataReader["FileCount"]));
                                        totalcount = totalcount + Convert.ToInt32(dataReader["FileCount"]);
                                    }
                                    else if ((Convert.ToString(dataReader["FileType"]).ToLower() == "videos") || (Convert.ToString(dataReader["FileType"]).ToLower() == "video"))
                                    {
                                        documentCountDetails.VideoValue = (documentCountDetails.VideoValue) + (Convert.ToInt32(dataReader["FileCount"]));
                                        totalcount = totalcount + Convert.ToInt32(dataReader["FileCount"]);
                                    }
                                    else if ((Convert.ToString(dataReader["FileType"]).ToLower() == "others") || (Convert.ToString(dataReader["FileType"]).ToLower() == "other"))
                                    {
                                        // A FileType outside these four groups adds nothing to the
                                        // entry or to totalcount, though its company entry is
                                        // still created and kept.
                                        documentCountDetails.OtherValue = (documentCountDetails.OtherValue) + (Convert.ToInt32(dataReader["FileCount"]));
                                        totalcount = totalcount + Convert.ToInt32(dataReader["FileCount"]);
                                    }
                                }

                            }
                            catch (Exception Ex)
                            {
                                // A failure on any row is logged with its message and stack trace
                                // and rethrown, which ends the whole read and discards the partly
                                // built list.
                                LogHandler.WriteLogs("Error in fetch Document data from app" + Ex.Message + " ");
                                LogHandler.WriteLogs(Ex.StackTrace + " ");
                                throw;
                            }
                            // Appending happens only after the counts are added, so a row that
                            // throws never leaves a new entry in the list.
                            if (isExisting)
                            {
                                if (index != -1)
                                {
                                    documentCountDetailsList[index] = documentCountDetails;
                                }
                            }
                            else
                            {
                                documentCountDetailsList.Add(documentCountDetails);
                            }
                        }
                    }

                    else
                    {
                        LogHandler.WriteLogs("No rows for eservicetech transaction. ");

                    }
                }
            }
            catch (Exception)
            {

                throw;
            }
            // Null when the reader is null or has no rows; otherwise the list holds one entry per
            // distinct Company value read.
            return documentCountDetailsList;
        }
    }
}
