/*
 * Loads application configuration rows through a stored procedure on the "JobLocalDB" connection
 * and maps the first result table into ApplicationConfiguration objects. It also offers several
 * lookups over the resulting list. Callers first call GetApplicationConfig and then pass its list
 * to the getValue methods. All lookups lowercase both sides to compare keys and take the first
 * match. They differ in how a missing or empty key is handled: one returns a fallback supplied by
 * the caller, one throws an exception that names the key, one falls back to a second key, and one
 * also requires an exact match on the application name.
 */
using eltavex.Common.Data;
using eltaVex.Common.Entities;
using eltaVex.Common.Utilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;

namespace eltaVex.Helper.BusinessLogic
{
 public  class AppConfigurationMaster
 {
    public List<ApplicationConfiguration> GetApplicationConfig(List<WhereClause> Whereclauselist=null)
    {
        List<ApplicationConfiguration> result = null;
        try
        {
            // HelperClass turns the optional filter list into the string that the procedure
            // receives as @WhereClause. The list defaults to null.
            string whereclauses = HelperClass.GetWhereClauseQueryString(Whereclauselist, "");
            string sp = "eJobs_GetAppConfig";
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("@WhereClause", whereclauses);
            DataManager dm = new DataManager("JobLocalDB");
            DataSet docdata = dm.GetData(sp, parameters, false);
            result = SetAppConfigData(docdata);
         }
        catch (Exception)
        {
            throw;
        }
        return result;
    }

        public List<ApplicationConfiguration> SetAppConfigData(DataSet docdata)
        {
            // Stays null rather than becoming an empty list when the DataSet is null or its first
            // table has no rows. Lookups given this null list either return the fallback or throw.
            // A DataSet with no tables at all throws at Tables[0], and that exception is rethrown.
            List<ApplicationConfiguration> applicationconfiglist = null;
            try
            {
                if (docdata != null &&
                     docdata.Tables[0] != null &&
                     docdata.Tables[0].Rows != null &&
                     docdata.Tables[0].Rows.Count > 0)
                {
                    applicationconfiglist = new List<ApplicationConfiguration>();
                    for (int i = 0; i < docdata.Tables[0].Rows.Count; i++)
                    {
                        ApplicationConfiguration config = new ApplicationConfiguration();
                        // A DBNull id makes Convert.ToInt32 throw. A DBNull text column becomes ""
                        // through Convert.ToString. A column missing from the result throws
                        // ArgumentException.
                        config.ApplicationConfigurationId = Convert.ToInt32(docdata.Tables[0].Rows[i]["ApplicationConfigurationId"]);
                        config.ConfigKey = Convert.ToString(docdata.Tables[0].Rows[i]["ConfigKey"]);
                        config.ConfigValue = Convert.ToString(docdata.Tables[0].Rows[i]["ConfigValue"]);
                        config.Description = Convert.ToString(docdata.Tables[0].Rows[i]["Description"]);
                        config.GroupType = Convert.ToString(docdata.Tables[0].Rows[i]["GroupType"]);
                        config.ApplicationName = Convert.ToString(docdata.Tables[0].Rows[i]["ApplicationName"]);
                        config.CreatedBy = Convert.ToString(docdata.Tables[0].Rows[i]["CreatedBy"]);
                        config.CreatedOn = HelperClass.CheckForDBNullDatetime(docdata.Tables[0].Rows[i]["CreatedOn"]);
                        config.ModifiedBy = Convert.ToString(docdata.Tables[0].Rows[i]["ModifiedBy"]);
                        config.ModifiedOn = HelperClass.CheckForDBNullDatetime(docdata.Tables[0].Rows[i]["ModifiedOn"]);
                        applicationconfiglist.Add(config);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return applicationconfiglist;
        }
        public string getValuebyKey(string value, List<ApplicationConfiguration> applicationconfig,string key)
        {
            try
            {

                // The value is returned only when a key matches and its value is neither null nor
                // "". For example, if the key "Timeout" matches "TIMEOUT" with value "", the
                // fallback value is returned. Any exception, such as a null list or an entry with
                // a null ConfigKey, also yields the fallback.
                if (applicationconfig.Find(x => x.ConfigKey.ToLower() == key.ToLower())!=null && applicationconfig.Find(x => x.ConfigKey.ToLower() == key.ToLower()).ConfigValue!=null && applicationconfig.Find(x => x.ConfigKey.ToLower() == key.ToLower()).ConfigValue!="")
                {
                    return applicationconfig.Find(x => x.ConfigKey.ToLower() == key.ToLower()).ConfigValue;                        

                }
                else
                {
                    return value;
                }

            }
            catch(Exception)
            {
               return value;
            }
        }
        public string getValuebyKey(List<ApplicationConfiguration> applicationconfig, string key)
        {
            try
            {
                // Find returns null when no key matches, so reading ConfigValue throws. That
                // exception is wrapped with the key name. A null or empty ConfigValue is returned
                // as it is.
                return applicationconfig.Find(x => x.ConfigKey.ToLower() == key.ToLower()).ConfigValue;

            }
            catch (Exception ex)
            {
                throw new Exception("Error in access a config key :" + key +" missing or wrong spelled -" + ex.Message);
            }
        }

        public string getValueKeywithAppName(List<ApplicationConfiguration> applicationconfig, string key,string applicationname)
        {
            try
            {
                // The key comparison ignores case, but the application name must match exactly,
                // including case.
                return applicationconfig.Find(x => x.ConfigKey.ToLower() == key.ToLower() && x.ApplicationName == applicationname).ConfigValue;

            }
            catch (Exception ex)
            {
                throw new Exception("Error in access a config key :" + key + " missing or wrong spelled -" + ex.Message);
            }
        }

        public string getValuebyKey(List<ApplicationConfiguration> applicationconfig,string key,string defaultkey)
        {
            try
            {
                string Value = "";
                // When key is missing or its value is null or "", the value of defaultkey is used.
                // For example, key "A" with value "" and defaultkey "B" with value "x" gives "x".
                // If defaultkey is missing too, the exception message names key, not defaultkey.
                if (applicationconfig.Find(x => x.ConfigKey.ToLower() == key.ToLower()) != null && applicationconfig.Find(x => x.ConfigKey.ToLower() == key.ToLower()).ConfigValue!= null && applicationconfig.Find(x => x.ConfigKey.ToLower() == key.ToLower()).ConfigValue!="") {
                    Value = applicationconfig.Find(x => x.ConfigKey.ToLower() == key.ToLower()).ConfigValue;
                    if (Value == "" || Value==null)
                        Value = applicationconfig.Find(x => x.ConfigKey.ToLower() == defaultkey.ToLower()).ConfigValue;
                }
                else
                    Value = applicationconfig.Find(x => x.ConfigKey.ToLower() == defaultkey.ToLower()).ConfigValue;
                // The value found under defaultkey is returned even when it is null or "".
                return Value;

            }
            catch (Exception ex)
            {
                throw new Exception("Error in access a config key :" + key + " missing or wrong spelled -" + ex.Message);
            }
        }
        


    }
}
