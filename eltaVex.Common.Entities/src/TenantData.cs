namespace eltaVex.Common.Entities
{
    /// <summary>
    /// TenantList Entity
    /// </summary>
    public class TenantData
    {
        /// <summary>
        /// Property for Tenant Code
        /// </summary>
        public string TenantCode { get; set; }

        /// <summary>
        /// Property for Tenant Description
        /// </summary>
        public string TenantDesc { get; set; }

        /// <summary>
        /// Property for eService connection
        /// </summary>
        public string eServicePlusConnString { get; set; }

        /// <summary>
        /// Property for ERP connection
        /// </summary>
        public string ERPConnString { get; set; }

        /// <summary>
        /// Property for eScheduler connection
        /// </summary>
        public string eSchedulerConnString { get; set; }

        /// <summary>
        /// Property for eServiceTech connection
        /// </summary>
        public string eServiceTechConnString { get; set; }

        /// <summary>
        /// Property for eServiceJob connection
        /// </summary>
        public string eServiceJobConnString { get; set; }

        /// <summary>
        /// Property for HangFire connection
        /// </summary>
        public string HangFireConnString { get; set; }

        /// <summary>
        /// Property for Xapps connection
        /// </summary>
        public string XappsAuditConnString { get; set; }


        /// <summary>
        /// Property for eForms connection
        /// </summary>
        public string eFormsConnString { get; set; }

        /// <summary>
        /// Property for eInspection connection
        /// </summary>
        public string eInspectionConnString { get; set; }

        /// <summary>
        /// Property for eInspection connection
        /// </summary>
        public string eInspectionPlusConnString { get; set; }

        /// <summary>
        /// Property for Extend database owner
        /// </summary>
        public string ExtendDbOwner { get; set; }

        /// <summary>
        /// Property eltaVexDB database owner
        /// </summary>
        public string LocalDbOwner { get; set; }

        /// <summary>
        /// Property Extend database provider
        /// </summary>
        public string ExtendDbProvider { get; set; }

        /// <summary>
        /// Property eltaVexDB database provider
        /// </summary>
        public string LocalDbProvider { get; set; }

        /// <summary>
        /// License key
        /// </summary>
        public string LicenseKey { get; set; }

        /// <summary>
        /// Property for eInspectionPlusAnalyser connection
        /// </summary>
        public string eInspectionPlusAnalyserConnString { get; set; }

        /// <summary>
        /// Property for IDM database owner
        /// </summary>
        public string IDMDbOwner { get; set; }

        /// <summary>
        /// Property for IDM connection
        /// </summary>
        public string XIConnString { get; set; }
             /// <summary>
             /// Property for e360 conenction
             /// </summary>
        public string e360 { get; set; }
      
        /// <summary>
    /// Property for eWarehouse Connec
    /// </summary>
        public string eWarehouseConnString { get; set; }





        /// <summary>
        /// Property to get app specific database connection
        /// </summary>
        /// <param name="appname">application name</param>
        /// <returns>returns database connection accordingly</returns>
        public string GetAppConnectionstring(string appname)
        {
            // appname is lowered before every comparison, so "HangFire" and "hangfire" both match.
            // A null appname throws before any branch runs. Some keys differ from property names:
            // "eform" returns eFormsConnString, and "einspectionplusanalyzer" returns
            // eInspectionPlusAnalyserConnString.
            if (appname.ToLower() == "eserviceplus") return eServicePlusConnString;

            else if (appname.ToLower() == "escheduler") return eSchedulerConnString;

            else if (appname.ToLower() == "eservicetech") return eServiceTechConnString;

            else if (appname.ToLower() == "eservicejob") return eServiceJobConnString;

            else if (appname.ToLower() == "hangfire") return HangFireConnString;

            else if (appname.ToLower() == "xappsaudit") return XappsAuditConnString;

            else if (appname.ToLower() == "eform") return eFormsConnString;

            else if (appname.ToLower() == "einspection") return eInspectionConnString;

            else if (appname.ToLower() == "einspectionplus") return eInspectionPlusConnString;

            else if (appname.ToLower() == "einspectionplusanalyzer") return eInspectionPlusAnalyserConnString;

            // Every branch above returns, so this plain if continues the same chain. "erp" and
            // "extend" both map to ERPConnString. An unknown name returns an empty string, never
            // null, so callers must test for empty.
            if (appname.ToLower() == "erp" || appname.ToLower() == "extend") return ERPConnString;
            else if (appname.ToLower() == "xi") return XIConnString;
            else if (appname.ToLower() == "e360") return e360;
            else if (appname.ToLower() == "ewarehouse") return eWarehouseConnString;
            else return "";
        }
        /// <summary>
        /// Get the database Owner accroding to app name
        /// </summary>
        /// <param name="appname">application name</param>
        /// <returns>returns database Owner accordingly</returns>
        public string GetDBOwner(string appname)
        {
            // "erp" and "extend" share ExtendDbOwner, and "xi" gets IDMDbOwner. Every other name,
            // known or not, falls back to LocalDbOwner: "hangfire" and "foo" both return it. A
            // null appname throws.
            if (appname.ToLower() == "erp" || appname.ToLower() == "extend") return ExtendDbOwner;

            else if (appname.ToLower() == "xi") return IDMDbOwner;

            else return LocalDbOwner;
        }


        /// <summary>
        /// Get the database provider accroding to app name
        /// </summary>
        /// <param name="appname">application name</param>
        /// <returns>returns database provider accordingly</returns>
        public string GetDBProvider(string appname)
        {
            // Here "xi" shares ExtendDbProvider with "erp" and "extend", while GetDBOwner gives it
            // IDMDbOwner. All other names, unknown ones included, fall back to LocalDbProvider.
            if (appname.ToLower() == "erp" || appname.ToLower() == "extend" || appname.ToLower() == "xi") return ExtendDbProvider;

            else return LocalDbProvider;

        }
    }
}
