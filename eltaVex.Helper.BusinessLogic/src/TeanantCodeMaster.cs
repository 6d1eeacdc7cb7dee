/*
 * Loads tenant code records through the eJobs_GetTenantCodeInfo stored procedure on the JobLocalDB
 * connection and maps them into TenantCodeInfo objects. GetTenantCodeInfo turns the optional
 * condition list into a where-clause string and passes it as the single @WhereClause parameter. It
 * then hands the returned DataSet to SetTenantCodeInfo, which can also be called on its own with
 * any DataSet of the same shape. No state is kept between calls, and each query creates its own
 * DataManager.
 */
using eltavex.Common.Data;
using eltaVex.Common.Entities;
using eltaVex.Common.Utilities;
using System;
using System.Collections.Generic;
using System.Data;

namespace eltaVex.Helper.BusinessLogic
{
    public class TeanantCodeMaster
    {
        
        public List<TenantCodeInfo> GetTenantCodeInfo(List<WhereClause> Whereclauselist = null)
        {
            List<TenantCodeInfo> Tenantcodelist = null;

            try
            {
                //SPName: eJobs_GetTenantCodeInfo
                string WhereClause = HelperClass.GetWhereClauseQueryString(Whereclauselist, "");

                string StoreProcedure = "eJobs_GetTenantCodeInfo";
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("@WhereClause", WhereClause);
                DataManager dataManager = new DataManager("JobLocalDB");

                DataSet docdata = dataManager.GetData(StoreProcedure, param, false);


                Tenantcodelist = SetTenantCodeInfo(docdata);


            }
            catch (Exception)
            {
                throw;
            }


            return Tenantcodelist;


        }
        public List<TenantCodeInfo> SetTenantCodeInfo(DataSet docdata)
        {
            List<TenantCodeInfo> Tenantcodelist =null;
            try
            {
                // Only the first table is read. A null DataSet or an empty first table gives back
                // null, not an empty list, so callers must check for null rather than test Count.
                if (docdata != null && docdata.Tables[0] != null && docdata.Tables[0].Rows != null && docdata.Tables[0].Rows.Count > 0)
                {

                    Tenantcodelist = new List<TenantCodeInfo>();

                    for (int rowindex = 0; rowindex < docdata.Tables[0].Rows.Count; rowindex++)
                    {


                        TenantCodeInfo _Tenantcodeinfo = new TenantCodeInfo();



                        // Convert.ToString turns DBNull column values into an empty string instead
                        // of throwing, so a missing field does not stop the row loop.
                        _Tenantcodeinfo.TenantCode = Convert.ToString(docdata.Tables[0].Rows[rowindex]["TenantCode"]);
                        _Tenantcodeinfo.Customer = Convert.ToString(docdata.Tables[0].Rows[rowindex]["Customer"]);

                        _Tenantcodeinfo.Environment = Convert.ToString(docdata.Tables[0].Rows[rowindex]["Environment"]);
                        _Tenantcodeinfo.Domain = Convert.ToString(docdata.Tables[0].Rows[rowindex]["Domain"]);

                        _Tenantcodeinfo.pwd = Convert.ToString(docdata.Tables[0].Rows[rowindex]["PWD"]);

                        _Tenantcodeinfo.uid = Convert.ToString(docdata.Tables[0].Rows[rowindex]["UID"]);

                        
                        Tenantcodelist.Add(_Tenantcodeinfo);
                    }
                }

            }
            catch (Exception)
            {
                throw;
            }


            return Tenantcodelist;

        }



    }
}
