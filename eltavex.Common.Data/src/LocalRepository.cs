/*
 * Resolves a tenant code to that tenant's job database connection string through the shared
 * TenantHelper instance, and keeps it in a protected field that subclasses can read.
 */
using System;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using eltaVex.Common.Entities;

namespace eltavex.Common.Data
{
    public class LocalRepository   
    {
        /// <summary>
        /// Starts empty and holds the connection string stored by the most recent SetContext call;
        /// any lookup failure leaves the previous value in place.
        /// </summary>
        protected string LocalDBConString = "";
        
        public LocalRepository()
        {
        }


        private void SetContext(string tenantCode)
        {
            try
            {
                eltaVex.Common.Entities.TenantData tenantData = new eltaVex.Common.Entities.TenantData();
                tenantData = TenantHelper.Instance.GetTenantData(tenantCode);

                this.LocalDBConString = tenantData.eServiceJobConnString;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }

}
