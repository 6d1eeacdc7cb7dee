/*
 * Archives eForms transactions in a tenant's eform database through two stored procedures, both
 * called with ModuleId "1". GetFormsTransactions returns the DataSet from the procedure that lists
 * transaction details for archiving. DeleteAndArchiveData hands one transaction id to the
 * archiving procedure, counts each row it returns in totalArchiveRecords and logs the outcome.
 * Each method builds its own connection from the tenant's settings on every call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using eltaVex.Common.BusinessLogic;
using eltavex.Common.Data;
using eltaVex.Common.Entities;
using eltaVex.Helper.BusinessLogic;

namespace eltaVex.eServiceTech.BusinessLogic
{
    public class eServiceTechFormsTransactionDataArchive:DataArchive
    {
        DBHelper dbhelper = null;
        DBPropertyLocal dBProperty = null;

        public override DataSet GetFormsTransactions(string tenantcode)
        {
         
            DataSet result = null;
            LogHandler.WriteLogs(" Get tranaction Deatils for eServicetech, tenant code: " + tenantcode + " ");
            try
            {
                TenantHelper tenantHelper = new TenantHelper();
                LogHandler.WriteLogs(" Get and set tenant data. " + tenantcode + " ");
                TenantData tenantData = tenantHelper.GetTenantData(tenantcode);

                LogHandler.WriteLogs("set connection to application DB by passing tenant string of app. " + tenantcode + " ");
                // The connection always uses the tenant's "eform" entry, whatever the product.
                dbhelper = new DBHelper(tenantData.GetAppConnectionstring("eform"));
                dBProperty = new DBPropertyLocal(tenantData.GetDBOwner(product.Name), tenantData.GetDBProvider(product.Name), string.Empty);

                string procedurename = "[eForms_GetTransactionDetailsForArchive]";
                List<DbParameter> sqlParameters = new List<DbParameter>()
                {
                    dbhelper.GetParameter(DBParameterLocal.ModuleId,"1"),
                };
                LogHandler.WriteLogs("GetFormsTransactions : perform DB script " + tenantcode + " for eServicetech ");
                // The DataSet from the helper is passed back as it is; any error reaches the
                // caller unchanged.
                result = dbhelper.GetDataSets(procedurename, sqlParameters, CommandType.StoredProcedure);
            }
            catch (Exception)
            {
                throw;
            }
            return result;
        }
        /// <summary>
        /// company and soNumber appear only in the transaction log line; the archive procedure
        /// receives just the transaction id and the module id.
        /// </summary>
        public override void DeleteAndArchiveData(string transactionId, string company, string soNumber, string tenantcode)
        {
            string result = string.Empty;
            
            LogHandler.WriteLogs("Starting Archive transaction for, tenant code: " + tenantcode + ", TrsnactionId: " + transactionId + " ");
            try
            {
                TenantHelper tenantHelper = new TenantHelper();
                LogHandler.WriteLogs("DeleteAndArchiveData: Get and set tenant data. " + tenantcode + " ");
                TenantData tenantData = tenantHelper.GetTenantData(tenantcode);

                LogHandler.WriteLogs("set connection to application DB by passing tenant string of app. " + tenantcode + " ");
                dbhelper = new DBHelper(tenantData.GetAppConnectionstring("eform"));
                dBProperty = new DBPropertyLocal(tenantData.GetDBOwner("eform"), tenantData.GetDBProvider("eform"), string.Empty);

                string procedurename = "[eForms_ArchiveTransactionbyTransactionID]";
                List<DbParameter> sqlParameters = new List<DbParameter>()
                {
                    dbhelper.GetParameter(DBParameterLocal.TransactionId,transactionId),
                    dbhelper.GetParameter(DBParameterLocal.ModuleId,"1"),
                };
                LogHandler.WriteLogs("DeleteAndArchiveData: perform DB script " + tenantcode + " ");
                using (var dataReader = dbhelper.GetDataReader(procedurename, sqlParameters, CommandType.StoredProcedure, 30))
                {
                    // When no rows come back there is no status. This is only logged as a failure:
                    // no exception is raised and totalArchiveRecords stays unchanged.
                    if (dataReader != null && dataReader.HasRows)
                    {
                        while (dataReader.Read())
                        {
                            // Every returned row counts as one archived record, so a procedure
                            // that returns two status rows adds 2.
                            totalArchiveRecords++;
                            // result keeps only the last row's ArchiveStatus and is used only for
                            // logging.
                            result = Convert.ToString(dataReader["ArchiveStatus"]);
                            LogHandler.WriteLogs("Completed Archive transaction for, tenant code: " + tenantcode + ", TrsnactionId: " + transactionId + ", Status: " + result);
                            // Writes one pipe-separated line per returned row. For example,
                            // transaction T100, company A and soNumber SO5 give 'T100|A|SO5'.
                            LogHandler.WriteTransactionLogs(transactionId + "|" + company + "|" + soNumber);
                        }
                    }

                    else
                    {
                        LogHandler.WriteLogs("Failed to Archive transaction for, tenant code: " + tenantcode + ", TrsnactionId: " + transactionId + " ");

                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
