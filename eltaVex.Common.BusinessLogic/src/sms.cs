/*
 * Groups queued text notifications by lowercased vendor and loads the "twilio" group's settings,
 * filtered by type "sms", vendor, tenant and either the product's application name or "common". It
 * then sends one Twilio message per recipient of each notification. The settings are held in
 * instance fields, which is how ApplicationLogic reaches the shortening service in the middle of a
 * send. After each notification, its status and body are saved, followed by its recipient rows,
 * whether the attempt succeeded or failed.
 */
using System;
using System.Linq;
using System.Net;
using Twilio;
using System.Collections.Generic;
using eltaVex.Common.Entities;
using Newtonsoft.Json;
using eltaVex.Helper.BusinessLogic;
using Twilio.Types;
namespace eltaVex.Common.BusinessLogic
{
    /// <summary>
    /// Sends queued text messages through Twilio. It follows the same attempt, status and recipient
    /// bookkeeping as push, and appends a shortened link for inspection-app messages.
    /// </summary>
    public class sms : NotificationJob
    {
        private string message=string.Empty;
        /// <summary>
        /// Media URLs are never attached to the messages sent below.
        /// </summary>
        private List<Uri> mediaUrl = new List<Uri>();
        private string accountSID = string.Empty;
        private string AuthToken = string.Empty;
        private string FromNumber = string.Empty;
        /// <summary>
        /// sendTwilio fills these four fields from settings once per batch. ApplicationLogic reads
        /// TinyURLService through ShrinkURL, so the fields must be loaded before any notification
        /// is processed.
        /// </summary>
        private string TinyURLService = string.Empty;
        public override void SendProcess(List<NotificationInfo> notificationinfolist)
        {
            try
            {
                LogHandler.WriteLogs("Notification list sort by vendor.  ");
                List<groupclass<string, List<NotificationInfo>>> Notificationlist = notificationinfolist.GroupBy(item => item.Vendor)
              .Select(group => new groupclass<string, List<NotificationInfo>>(group.Key.ToLower(), group.ToList())).ToList();
                foreach (groupclass<string, List<NotificationInfo>> objvendor in Notificationlist)
                {
                    LogHandler.WriteLogs("Process started for   " + objvendor.vendor + ".  ");
                    
                    // Only the "twilio" vendor is sent, and groups of other vendors are left
                    // unprocessed; their settings are not looked up, so they need none.
                    if (objvendor.vendor == "twilio")
                    {
                        List<NotificationSetting> notificationsettinglist= GetNotificationSettings(objvendor.vendor);
                        sendTwilio(objvendor.NotificationInfoItemsList, notificationsettinglist);
                    }
                }
            }
            catch (Exception excep)
            {
                throw;
            }
        }
        /// <summary>
        /// Throws when no rows match. SendProcess rethrows, so a "twilio" group without settings
        /// ends the run before any of its notifications is updated.
        /// </summary>
        public override List<NotificationSetting> GetNotificationSettings(string vendor)
        {
            List<NotificationSetting> notificationsettinglist = null;
            try
            {
                // The master is created lazily here, and sendTwilio later uses the same instance
                // for its key lookups, so settings must be fetched before sending.
                if (notificationsettingmaster == null)
                    notificationsettingmaster = new NotificationSettingMaster();
                LogHandler.WriteLogs("Fetch type,vendor and tenant code based settings.  ");
                List<WhereClause> whereClauses =
                       new List<WhereClause>();
                List<Expression> expressionList = new List<Expression>();
                expressionList.Add(new Expression("sms", "string", "="));
                whereClauses.Add(new WhereClause("NotificationType", expressionList));

                expressionList = new List<Expression>();
                expressionList.Add(new Expression(vendor, "string", "="));
                whereClauses.Add(new WhereClause("Vendor", expressionList));
                expressionList = new List<Expression>();
                expressionList.Add(new Expression(TenantCode, "string", "="));
                whereClauses.Add(new WhereClause("TenantCode", expressionList));
                expressionList = new List<Expression>();
                expressionList.Add(new Expression(product.Name, "string", "="));
                // Two expressions under one ApplicationName clause fetch rows stored under
                // "common" together with the product's own rows.
                expressionList.Add(new Expression("common", "string", "="));
                whereClauses.Add(new WhereClause("ApplicationName", expressionList));
                notificationsettinglist = notificationsettingmaster.GetNotificationConfig(whereClauses);
                if (notificationsettinglist == null || notificationsettinglist.Count < 1)
                {
                   throw new Exception("SMS Notification Settings are not maintained for Vendor  " + vendor + " and Tenant " + TenantCode + ".");
                }

            }
            catch (Exception excep)
            {
                throw;
            }
            return notificationsettinglist;
        }
        public void sendTwilio(List<NotificationInfo> notificationinfolist, List<NotificationSetting> notificationsettinglist)
        {
            try
            {
                // Twilio's REST API is reached over TLS 1.2. This setting is process-wide and also
                // affects other HttpWebRequest traffic.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                // Each key is resolved against the product name from the fetched rows; a missing
                // key surfaces only when Twilio or the shortener is called.
                accountSID = notificationsettingmaster.getValuebyKey(notificationsettinglist, "TwilioAccountSID", product.Name);
                AuthToken = notificationsettingmaster.getValuebyKey(notificationsettinglist, "TwilioAuthToken", product.Name);
                FromNumber = notificationsettingmaster.getValuebyKey(notificationsettinglist, "TwilioFromNumber", product.Name);
                TinyURLService = notificationsettingmaster.getValuebyKey(notificationsettinglist, "TinyURLService", product.Name);
                for (int index = 0; index < notificationinfolist.Count; index++)
                {
                    NotificationInfo notificationinfo = notificationinfolist[index];
                    // The body is captured before ApplicationLogic can append a link, so the
                    // finally block can restore it.
                    string body = notificationinfo.Body;
                    // The count is raised outside the try, so the save in finally records it even
                    // when the attempt fails. A first run goes from 0 to 1 and uses the
                    // notification's TO list; a retry goes from 1 to 2 and reloads the saved
                    // recipients.
                    notificationinfo.Attempt = notificationinfo.Attempt + 1;
                    List<string> TO = null;
                    List<RecipientInfo> recipientinfolist = null;
                    try
                    {

                        if (notificationinfo.Attempt > 1)
                        {
                            // These are the rows written by SaveRecipient on an earlier attempt,
                            // so each retry revisits the same recipients and overwrites their
                            // errors.
                            recipientinfolist = MapRecipient(notificationinfo.NotificationId);
                            if (recipientinfolist != null)
                                TO = recipientinfolist.FindAll(d => d.RecipientType == "TO").Select(d => d.Recipient).ToList();
                        }
                        else
                        {
                            TO = notificationinfo.notificationTO;
                            // With no TO list the loop below sends nothing, and a notification
                            // still "inprogress" is marked sent.
                            recipientinfolist = new List<RecipientInfo>();
                            if(TO !=null)
                                recipientinfolist = FormRecipient(notificationinfo.NotificationId, TO, "TO");
                        }
                        // The link is added once per attempt; a failed attempt saves the body
                        // without it, so the retry adds it once.
                        if (notificationinfo.OtherData!=null && notificationinfo.OtherData!="")
                            notificationinfo =ApplicationLogic(notificationinfo);

                        // Init sets static client credentials, which all later Twilio calls in the
                        // process share.
                        TwilioClient.Init(accountSID, AuthToken);
                        // The start time is reset on every attempt, so it reflects the latest try,
                        // not the first.
                        notificationinfo.StartDatetime = DateTime.UtcNow;
                        foreach (RecipientInfo recipientinfoitem in recipientinfolist)
                        {
                            try
                            {
                                // A sender set on the notification overrides the tenant's
                                // configured from number.
                                string fromNumber = (notificationinfo.NotificationFrom != null && notificationinfo.NotificationFrom != "") ? notificationinfo.NotificationFrom : FromNumber;
                                // One REST call is made per recipient, and the returned resource
                                // is not inspected. The body used here already includes any link
                                // added by ApplicationLogic.
                                var message = Twilio.Rest.Api.V2010.Account.MessageResource.Create(
                                new PhoneNumber(recipientinfoitem.Recipient),
                                from: new PhoneNumber(fromNumber),
                                body: notificationinfo.Body
                            );
                                recipientinfoitem.ErrorMessage = string.Empty;
                            }
                            catch (Exception excep)
                            {
                                // A failing recipient marks the whole notification failed, but the
                                // loop keeps sending to the rest, and each recipient keeps its own
                                // error.
                                notificationinfo.Status = "failed";
                                recipientinfoitem.ErrorMessage = excep.Message;
                            }
                        }
                        // The notification is only promoted from "inprogress", so one recipient
                        // failure above leaves it "failed".
                        if (notificationinfo.Status == "inprogress")
                        {
                            notificationinfo.Status = "sent";
                            notificationinfo.SentDateTime = DateTime.UtcNow;

                            if (recipientinfolist != null)
                                recipientinfolist.ForEach(x => x.ErrorMessage = "");
                        }

                    }
                    catch (Exception excep)
                    {
                        // This catch covers failures outside the per-recipient try, such as the
                        // shortener call or client setup. Every recipient then gets the same
                        // message, even ones never tried.
                        LogHandler.WriteLogs("Error occured in notificationlist process loop \r\n" + excep.Message + "\r\n" + excep.StackTrace);
                        notificationinfo.Status = "failed";
                        if (recipientinfolist != null)
                            recipientinfolist.ForEach(x => x.ErrorMessage = excep.Message);
                    }
                    finally
                    {
                        // A sent notification is saved with the link included. For example, a
                        // "Report ready" body saved as "Report ready " plus the short link is not
                        // restored, while a failed one returns to "Report ready".
                        if (notificationinfo.Status == "failed") notificationinfo.Body = body;
                        notificationinfomaster.UpdateNotifications(notificationinfo);
                        if (recipientinfolist != null)
                        {

                            recipientinfolist = recipientinfolist.Distinct().ToList();

                            // Recipient rows are saved after the notification, and only when a
                            // list exists, which feeds MapRecipient on the next retry.
                            notificationinfomaster.SaveRecipient(recipientinfolist);
                        }
                    }
                }
            }
            catch (Exception excep)
            {
                throw;
            }

        }
        /// <summary>
        /// Calls a URL-shortening service by appending the long URL to its base address, and
        /// returns the raw response text as the short link.
        /// </summary>
        private string ShrinkURL(string TinyURL, string strURL)
        {
            // The URL is passed as it is, so case-sensitive paths and query values are kept.
            string turl = TinyURL + strURL;
            string tinyUrl = string.Empty;
            try
            {
                // A plain GET is sent, and the whole response text is taken untrimmed as the short
                // link.
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(turl);
                req.Method = "GET";
                using HttpWebResponse res = (HttpWebResponse)req.GetResponse();
                using System.IO.StreamReader sr = new System.IO.StreamReader(res.GetResponseStream());
                tinyUrl = sr.ReadToEnd();
                sr.Close();
                res.Close();
                req.Abort();
            }
            catch (Exception excep)
            {
                // A failing shortener call propagates through ApplicationLogic into sendTwilio's
                // outer catch. The notification is then failed before any message goes out.
                throw;
            }

            return tinyUrl;

        }
        /// <summary>
        /// Only the "einspection" and "einspectionplus" applications (in any case) get a link
        /// appended. Other applications keep their body unchanged.
        /// </summary>
        private NotificationInfo ApplicationLogic(NotificationInfo notificationinfo)
        {
            try
            {
                if (notificationinfo.ApplicationName.ToLower() == "einspection" || notificationinfo.ApplicationName.ToLower() == "einspectionplus")
                {
                    // A link that is already a tinyurl.com address is appended as it is, saving a
                    // call to the service.
                    if (notificationinfo.OtherData.ToLower().Contains("tinyurl.com"))
                    {
                        // The body and link are joined with a single space.
                        notificationinfo.Body = notificationinfo.Body + " " + notificationinfo.OtherData;
                    }
                    else
                    {
                        // The configured service base is prefixed to the long URL, so
                        // TinyURLService must end where the URL parameter begins.
                        string shrankurl = ShrinkURL(TinyURLService, notificationinfo.OtherData);
                        notificationinfo.Body = notificationinfo.Body + " " + shrankurl;
                    }
                }
            }
            catch (Exception excep)
            {
                throw;
            }
            // The same object is modified in place and returned, so the caller's reassignment
            // changes no other reference.
            return notificationinfo;
        }
    }
}
