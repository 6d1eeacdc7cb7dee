/*
 * Loads notification settings from the JobLocalDB database through a stored procedure, maps the
 * rows to NotificationSetting objects and looks values up by key. GetNotificationConfig turns the
 * optional where-clause list into a condition string, runs the procedure and hands the first
 * result table to SetNotificationSettings. The getValuebyKey overloads then read from that list.
 */
using eltaVex.Common.Entities;
using eltaVex.Common.Utilities;
using System;
using System.Collections.Generic;
using System.Data;
using eltavex.Common.Data;

namespace eltaVex.Helper.BusinessLogic
{
    public class NotificationSettingMaster
    {
        public List<NotificationSetting> GetNotificationConfig(List<WhereClause> Whereclauselist = null)
        {
            List<NotificationSetting> NotificationObjList = null;
            try
            {
                string condition = HelperClass.GetWhereClauseQueryString(Whereclauselist, "");

                string spname = "eJobs_GetNotificationConfig";

                Dictionary<string, object> Parameters = new Dictionary<string, object>();

                Parameters.Add("@WhereClause", condition);

                eltavex.Common.Data.DataManager dm = new eltavex.Common.Data.DataManager("JobLocalDB");

                DataSet ds = dm.GetData(spname, Parameters, false);

                NotificationObjList = SetNotificationSettings(ds);
            }
            catch (Exception)
            {

                throw;
            }

            return NotificationObjList;
        }

        public List<NotificationSetting> SetNotificationSettings(DataSet docdata)
        {
            List<NotificationSetting> NotificationObjList = null;
            try
            {

                // No rows gives null rather than an empty list, so callers must check for null;
                // getValuebyKey on a null list would wrap the null reference into its missing-key
                // error.
                if (docdata != null && docdata.Tables[0] != null && docdata.Tables[0].Rows != null && docdata.Tables[0].Rows.Count > 0)
                {
                    NotificationObjList = new List<NotificationSetting>();
                    for (int i = 0; i < docdata.Tables[0].Rows.Count; i++)
                    {
                        NotificationSetting NotificationObj = new NotificationSetting();

                        // The ID uses Convert.ToInt32, which throws on a database null, while the
                        // text columns use Convert.ToString, which turns a database null into an
                        // empty string.
                        NotificationObj.NotificationMasterId = Convert.ToInt32(docdata.Tables[0].Rows[i]["NotificationConfigurationID"]);                        
                        NotificationObj.ConfigKey = Convert.ToString(docdata.Tables[0].Rows[i]["ConfigKey"]);
                        NotificationObj.ConfigValue = Convert.ToString(docdata.Tables[0].Rows[i]["ConfigValue"]);
                        NotificationObj.NotificationType = Convert.ToString(docdata.Tables[0].Rows[i]["NotificationType"]);
                        NotificationObj.Vendor = Convert.ToString(docdata.Tables[0].Rows[i]["Vendor"]);
                        NotificationObj.ApplicationName = Convert.ToString(docdata.Tables[0].Rows[i]["ApplicationName"]);
                        
                        NotificationObjList.Add(NotificationObj);
                    }
                }
            }
            catch (Exception)
            {

                throw;
            }

            return NotificationObjList;
        }

        public string getValuebyKey(List<NotificationSetting> config, string key)
        {
            try
            {
                // Keys match case-insensitively and the first match wins; when none matches, Find
                // returns null, and the resulting null reference is rethrown with the key in the
                // message.
                return config.Find(x => x.ConfigKey.ToLower() == key.ToLower()).ConfigValue;

            }
            catch (Exception ex)
            {
                throw new Exception("Error in access a notification config key :" + key + " missing or wrong spelled -" + ex.Message);

            }
        }
        public string getValuebyKey(List<NotificationSetting> config, string key, string applicationname)
        {
            string _value = null;
            NotificationSetting appSetting;
            try
            {
                if (applicationname != null && applicationname != "")
                {
                    
                            // Unlike keys, application names must match exactly, including case.
                            appSetting = config.Find(x => x.ConfigKey.ToLower() == key.ToLower() && x.ApplicationName == applicationname);
                        if (appSetting != null)
                            _value = appSetting.ConfigValue;
                    
                }
                // This falls back to the first key match in list order from any application, and
                // also does so when the application match has a null value. For example, with rows
                // (SmtpHost, AppA, x) then (smtphost, AppB, y), key SMTPHOST with AppB gives y and
                // with AppC gives x.
                if (_value == null)
                    _value = config.Find(x => x.ConfigKey.ToLower() == key.ToLower()).ConfigValue;

                return _value;
            }
            catch (Exception ex)
            {
                throw new Exception("Error in access a notification config key :" + key + " missing or wrong spelled -" + ex.Message);
            }
        }
    }
}
