/*
 * Reads and writes notification and recipient records through stored procedures on the
 * "JobLocalDB" connection. The two Get methods turn where and update clause lists into strings
 * with HelperClass and send them as @WhereClause and @UpdateClause. The DataSet that comes back is
 * mapped into entity lists by SetNotification or SetRecipient, and only its first table is read.
 * The save and update methods send one parameter dictionary per call and report the outcome as a
 * bool. Every call builds its own DataManager and the class has no fields, so no state is shared
 * between calls. Each catch block rethrows, so errors reach the caller instead of turning into a
 * false or null result.
 */
using eltaVex.Common.Entities;
using eltavex.Common.Data;
using eltaVex.Common.Utilities;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
namespace eltaVex.Common.BusinessLogic
{
    public class NotificationInfoMaster
    {
        #region GetNotification
        /// <summary>
        /// Both clause lists default to null and go to HelperClass unchanged. Both strings are sent
        /// to the procedure even though this method only reads. The result is null, not an empty
        /// list, when no rows come back, because SetNotification only creates the list once it has
        /// found rows.
        /// </summary>
        public List<NotificationInfo> GetNotifications(List<WhereClause> Whereclauselist = null, List<UpdateClause> Updateclauselist = null)
        {
            List<NotificationInfo> NotificationList = null;
            try
            {
                string whereClause = HelperClass.GetWhereClauseQueryString(Whereclauselist);
                string updateQuery = HelperClass.GetUpdateQueryString(Updateclauselist);

                string sql = "eJobs_GetNotifications";
                Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {"@WhereClause", whereClause },
                {"@UpdateClause", updateQuery }

            };
                DataManager dm = new DataManager("JobLocalDB");
                DataSet ds = dm.GetData(sql, parameters, false);

                NotificationList = SetNotification(ds);
            }
            catch (Exception ex)
            {
                throw;
            }
            return NotificationList;
        }
        #endregion



        #region UpdateNotification
        /// <summary>
        /// Applies one set of changes to every notification matched by the where clause, in a
        /// single procedure call. The method either returns true or throws. SetData's row count is
        /// ignored, so a where clause that matches nothing still returns true.
        /// </summary>
        public bool UpdateNotifications(List<WhereClause> Whereclauselist = null, List<UpdateClause> Updateclauselist = null)
        {
            bool Response = false;
            try
            {
                string whereClause = HelperClass.GetWhereClauseQueryString(Whereclauselist);
                string updateQuery = HelperClass.GetUpdateQueryString(Updateclauselist);

                string sql = "eJobs_UpdateGroupOfNotifications";
                Dictionary<string, object> parameters = new Dictionary<string, object>()
              {
                  {"@WhereClause", whereClause },
                  {"@UpdateClause", updateQuery }
              };
                DataManager dm = new DataManager("JobLocalDB");
                dm.SetData(sql, parameters);
                Response = true;
            }
            catch (Exception ex)
            {
                Response = false;
                throw;
            }
            return Response;
        }

        /// <summary>
        /// Saves one notification by sending all of its fields to eJob_SaveNotification in one
        /// call. Success means only that SaveData did not throw, because its result is not read.
        /// </summary>
        public bool UpdateNotifications(NotificationInfo notification)
        {
            bool Response = false;
            try
            {
                DataManager dm = new DataManager("JobLocalDB");
                string sql = "eJob_SaveNotification";
                // The TO, CC and attachment lists are joined with commas, so ["a@x","b@y"] is sent
                // as "a@x,b@y", and a null or empty list is sent as null. SetNotification splits
                // these columns on commas when reading, so entries must not contain commas or they
                // come back split. Attachment paths are stored as given, but they are read back as
                // file names only.
                Dictionary<string, object> parameters = new Dictionary<string, object>()
                {
                    {"@NotificationId", notification.NotificationId },
                    {"@NotificationType", notification.NotificationType },
                    {"@Vendor", notification.Vendor },
                    {"@TenantCode", notification.TenantCode },
                    {"@CreatedDate", notification.CreatedDate },
                    {"@Subject", notification.Subject },
                    {"@Body", notification.Body},
                    {"@NotificationFrom", notification.NotificationFrom},
                    {"@notificationTO", notification.notificationTO != null && notification.notificationTO.Count > 0 ? string.Join(",", notification.notificationTO.Select(n => n).ToList()) : null},
                    {"@notificationCC", notification.notificationCC != null && notification.notificationCC.Count > 0 ? string.Join(",", notification.notificationCC.Select(n => n).ToList()) : null},
                    {"@Attachments", notification.Attachments != null && notification.Attachments.Count > 0 ? string.Join(",", notification.Attachments.Select(a => a).ToList()) : null},
                    {"@IsBodyHtml", notification.IsBodyHtml },
                    {"@ScheduleDateTime", notification.ScheduleDateTime},
                    {"@Priority", notification.Priority },
                    {"@OtherData", notification.OtherData },
                    {"@ApplicationName", notification.ApplicationName },
                    {"@Status", notification.Status },
                    {"@StartDatetime",notification.StartDatetime },
                    {"@SentDateTime", notification.SentDateTime},
                    {"@DeliveryDateTime", notification.DeliveryDateTime},
                     {"@Attempt", notification.Attempt}
                };

                dm.SaveData(sql, parameters);
                Response = true;
            }
            catch (Exception ex)
            {
                throw;
            }
            return Response;
        }
        #endregion

        #region setMethod
        /// <summary>
        /// Turns the first table of a DataSet into notifications, one per row, in row order. It
        /// returns null when the DataSet is null or the table has no rows. A DataSet with no tables
        /// makes Tables[0] throw instead of returning null.
        /// </summary>
        public List<NotificationInfo> SetNotification(DataSet docdata)
        {
            List<NotificationInfo> notificationlist = null;
            try
            {
                if (docdata != null && docdata.Tables[0] != null && docdata.Tables[0].Rows != null && docdata.Tables[0].Rows.Count > 0)
                {
                    notificationlist = new List<NotificationInfo>();
                    for (int i = 0; i < docdata.Tables[0].Rows.Count; i++)
                    {
                        NotificationInfo NotificationInfo = new NotificationInfo();
                        // Convert.ToInt32 throws on DBNull, so NotificationId, Priority,
                        // IsBodyHtml and Attempt must never be null in the result set. A NULL
                        // date column stays null, so it is saved back as NULL.
                        NotificationInfo.NotificationId = Convert.ToInt32(docdata.Tables[0].Rows[i]["NotificationId"]);
                        NotificationInfo.Priority = Convert.ToInt32(docdata.Tables[0].Rows[i]["Priority"]);
                        // Convert.ToString turns a NULL column (DBNull) into an empty string, not
                        // null. A notification read and then saved again therefore sends "" where
                        // the database had NULL.
                        NotificationInfo.NotificationType = Convert.ToString(docdata.Tables[0].Rows[i]["NotificationType"]);
                        NotificationInfo.Vendor = Convert.ToString(docdata.Tables[0].Rows[i]["Vendor"]);
                        NotificationInfo.TenantCode = Convert.ToString(docdata.Tables[0].Rows[i]["TenantCode"]);
                        // The "as DateTime?" cast gives null for any value that is not a DateTime.
                        // A date stored in a text column is dropped without an error.
                        NotificationInfo.CreatedDate = docdata.Tables[0].Rows[i]["CreatedDate"] as DateTime?;
                        NotificationInfo.Subject = Convert.ToString(docdata.Tables[0].Rows[i]["Subject"]);
                        NotificationInfo.Body = Convert.ToString(docdata.Tables[0].Rows[i]["Body"]);
                        // DBNull.ToString() is empty, so a NULL column gives a null list rather
                        // than an empty one. Split keeps empty entries, so "a@x," becomes ["a@x",
                        // ""], and no entry is trimmed.
                        NotificationInfo.notificationTO = docdata.Tables[0].Rows[i]["notificationTO"] != null && docdata.Tables[0].Rows[i]["notificationTO"].ToString() != string.Empty ? docdata.Tables[0].Rows[i]["notificationTO"].ToString().Split(',').ToList() : null;
                        NotificationInfo.notificationCC = docdata.Tables[0].Rows[i]["notificationCC"] != null && docdata.Tables[0].Rows[i]["notificationCC"].ToString() != string.Empty ? docdata.Tables[0].Rows[i]["notificationCC"].ToString().Split(',').ToList() : null;
                        NotificationInfo.OtherData = Convert.ToString(docdata.Tables[0].Rows[i]["OtherData"]);
                        NotificationInfo.NotificationFrom = Convert.ToString(docdata.Tables[0].Rows[i]["NotificationFrom"]);
                        // The joined list is split first, then each entry is cut to its file
                        // name: "a\x.pdf,b\y.pdf" gives "x.pdf" and "y.pdf".
                        NotificationInfo.Attachments = docdata.Tables[0].Rows[i]["Attachments"] != null && docdata.Tables[0].Rows[i]["Attachments"].ToString() != string.Empty ? docdata.Tables[0].Rows[i]["Attachments"].ToString().Split(',').Select(Path.GetFileName).ToList() : null;
                        NotificationInfo.ScheduleDateTime = docdata.Tables[0].Rows[i]["ScheduleDateTime"] as DateTime?;
                        // Convert.ToBoolean accepts a bit or number, where any nonzero value is
                        // true, or the text "True"/"False". Text such as "1" throws a
                        // FormatException, and that error propagates out of the whole mapping.
                        NotificationInfo.IsBodyHtml = Convert.ToBoolean(docdata.Tables[0].Rows[i]["IsBodyHtml"]);
                        NotificationInfo.ApplicationName = Convert.ToString(docdata.Tables[0].Rows[i]["ApplicationName"]);
                        NotificationInfo.Status = Convert.ToString(docdata.Tables[0].Rows[i]["Status"]);
                        NotificationInfo.StartDatetime = docdata.Tables[0].Rows[i]["StartDateTime"] as DateTime?;
                        NotificationInfo.SentDateTime = docdata.Tables[0].Rows[i]["SentDateTime"] as DateTime?;
                        NotificationInfo.DeliveryDateTime = docdata.Tables[0].Rows[i]["DeliveryDateTime"] as DateTime?;
                        NotificationInfo.Attempt = Convert.ToInt32(docdata.Tables[0].Rows[i]["Attempt"]);
                        notificationlist.Add(NotificationInfo);
                    }
                }
            }
            catch (Exception ex)
            {
                throw;
            }
            return notificationlist;
        }
        #endregion

        #region GetRecipients
        /// <summary>
        /// Follows the same path as GetNotifications but calls eJobs_GetRecipients and maps the
        /// rows with SetRecipient. The result is null when no rows match.
        /// </summary>
        public List<RecipientInfo> Getrecipients(List<WhereClause> Whereclauselist = null, List<UpdateClause> Updateclauselist = null)
        {
            List<RecipientInfo> RecipientInfoList = null;
            try
            {
                string whereClause = HelperClass.GetWhereClauseQueryString(Whereclauselist);
                string updateQuery = HelperClass.GetUpdateQueryString(Updateclauselist);

                string sql = "eJobs_GetRecipients";
                Dictionary<string, object> parameters = new Dictionary<string, object>()
                {
                    {"@WhereClause", whereClause },
                    {"@UpdateClause", updateQuery }

                };
                DataManager dm = new DataManager("JobLocalDB");
                DataSet ds = dm.GetData(sql, parameters, false);

                RecipientInfoList = SetRecipient(ds);
            }
            catch (Exception ex)
            {
                throw;
            }
            return RecipientInfoList;
        }
        #endregion

        #region SetRecipient
        /// <summary>
        /// Maps the first table into recipients. RecipientID and NotificationID must not be NULL,
        /// because Convert.ToInt32 throws on DBNull. A NULL ErrorMessage becomes "", which
        /// SaveRecipient treats as having no error.
        /// </summary>
        public List<RecipientInfo> SetRecipient(DataSet docdata)
        {
            List<RecipientInfo> recipientlist = null;
            try
            {
                if (docdata != null && docdata.Tables[0] != null && docdata.Tables[0].Rows != null && docdata.Tables[0].Rows.Count > 0)
                {
                    recipientlist = new List<RecipientInfo>();
                    for (int i = 0; i < docdata.Tables[0].Rows.Count; i++)
                    {
                        RecipientInfo RecipientInfo = new RecipientInfo();
                        RecipientInfo.RecipientID = Convert.ToInt32(docdata.Tables[0].Rows[i]["RecipientID"]);
                        RecipientInfo.Recipient = Convert.ToString(docdata.Tables[0].Rows[i]["Recipient"]);
                        RecipientInfo.NotificationID = Convert.ToInt32(docdata.Tables[0].Rows[i]["NotificationID"]);
                        RecipientInfo.ErrorMessage = Convert.ToString(docdata.Tables[0].Rows[i]["ErrorMessage"]);
                        RecipientInfo.RecipientType = Convert.ToString(docdata.Tables[0].Rows[i]["RecipientType"]);
                        recipientlist.Add(RecipientInfo);
                    }
                }
            }
            catch (Exception ex)
            {
                throw;
            }
            return recipientlist;
        }
        #endregion

        #region SaveRecipient
        /// <summary>
        /// Chooses a call for each recipient in list order. A non-blank ErrorMessage saves the
        /// recipient with eJobs_SaveRecipient. A blank message with a nonzero RecipientID deletes
        /// that row. A blank message with RecipientID 0 causes no call. A null list throws on the
        /// foreach. Each executed call creates a new DataManager, and a failure stops the loop,
        /// leaving earlier calls already done.
        /// </summary>
        public bool SaveRecipient(List<RecipientInfo> recipientlist)
        {
            int numberofrowsaffected = 0;
            try
            {
                Dictionary<string, object> parameters = null;
                foreach (RecipientInfo recipient in recipientlist)
                {
                    // Trim makes a message of only whitespace, such as "  ", count as blank, so
                    // that recipient goes to the delete branch.
                    if (recipient.ErrorMessage != null && recipient.ErrorMessage != string.Empty && recipient.ErrorMessage.Trim() != string.Empty)
                    {
                        parameters = new Dictionary<string, object>();
                        string sql = "eJobs_SaveRecipient";
                        parameters.Add("@Recipient", recipient.Recipient);
                        parameters.Add("@ErrorMessage", recipient.ErrorMessage);
                        parameters.Add("@NotificationID", recipient.NotificationID);
                        parameters.Add("@RecipientID", recipient.RecipientID);
                        parameters.Add("@RecipientType", recipient.RecipientType);
                        DataManager dm = new DataManager("JobLocalDB");

                        numberofrowsaffected = dm.SetData(sql, parameters);
                    }
                    else
                    {
                        // A RecipientID of 0 produces no call. Such a recipient is skipped and
                        // does not change numberofrowsaffected.
                        if (recipient.RecipientID != 0)
                        {
                            parameters = new Dictionary<string, object>();
                            string sql = "eJobs_DeleteRecipient";
                            parameters.Add("@RecipientID", recipient.RecipientID);

                            DataManager dm = new DataManager("JobLocalDB");

                            numberofrowsaffected = dm.SetData(sql, parameters);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                throw;
            }
            // Only the row count of the last executed call decides the result, because each call
            // overwrites the one before. For example, counts 1, 1 and 0 return false, while 0 then
            // 1 returns true. Any nonzero count, including a negative one, gives true. The result
            // is false when the list is empty or every recipient was skipped.
            return Convert.ToBoolean(numberofrowsaffected);
        }
        #endregion
    }
}
