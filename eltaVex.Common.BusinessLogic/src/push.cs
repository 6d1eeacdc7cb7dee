/*
 * Sends push notifications either as binary frames over a TLS socket to an APNs host or as JSON
 * posts to an FCM endpoint, all as a NotificationJob. SendProcess groups the notifications by
 * lower-cased vendor, loads that vendor's settings with GetNotificationSettings and passes each
 * group to sendbyAPNS or sendbyFCM. Both senders raise the attempt count, build or reload the
 * recipient list, send to each recipient, then store the status and per-recipient errors through
 * notificationinfomaster. GetNotificationSettings also creates the shared
 * notificationsettingmaster that the senders read their keys from, so in SendProcess it runs
 * before either sender. GeneratePayload and the byte helpers below it build each APNs frame.
 */
using System;
using System.IO;
using eltaVex.Common.Entities;
using eltaVex.Common.Utilities;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Net.Sockets;
using System.Security.Authentication;
using eltaVex.Helper.BusinessLogic;
using System.Text;

namespace eltaVex.Common.BusinessLogic
{
    public class push : NotificationJob
    {
        /// <summary>
        /// Loads push settings for this tenant, vendor and either the product's own application
        /// name or "common", and throws when none exist, so an "apns" or "fcm" group with no
        /// settings stops the whole run.
        /// </summary>
        public override List<NotificationSetting> GetNotificationSettings(string vendor)
        {
            List<NotificationSetting> notificationsettinglist = null;
            try
            {
                // Created on first use and kept on the instance, because sendbyAPNS and sendbyFCM
                // call getValuebyKey on this same field.
                if (notificationsettingmaster == null)
                    notificationsettingmaster = new NotificationSettingMaster();
                LogHandler.WriteLogs("Fetch type,vendor and tenant code based settings.  ");
                List<WhereClause> whereClauses =
                       new List<WhereClause>();
                List<Expression> expressionList = new List<Expression>();
                // Each WhereClause names one column and holds the values it may take, each
                // compared with "=".
                expressionList.Add(new Expression("push", "string", "="));
                whereClauses.Add(new WhereClause("NotificationType", expressionList));

                expressionList = new List<Expression>();
                expressionList.Add(new Expression(vendor, "string", "="));
                whereClauses.Add(new WhereClause("Vendor", expressionList));
                expressionList = new List<Expression>();
                expressionList.Add(new Expression(TenantCode, "string", "="));
                whereClauses.Add(new WhereClause("TenantCode", expressionList));
                expressionList = new List<Expression>();
                expressionList.Add(new Expression(product.Name, "string", "="));
                expressionList.Add(new Expression("common", "string", "="));
                whereClauses.Add(new WhereClause("ApplicationName", expressionList));

                notificationsettinglist = notificationsettingmaster.GetNotificationConfig(whereClauses);
             
                // Both a null result and an empty list count as missing settings. The exception is
                // rethrown unchanged, so SendProcess stops at the first vendor group that has
                // none.
                if (notificationsettinglist == null || notificationsettinglist.Count < 1)
                {
                    throw new Exception("Push Notification Settings are not maintained for Vendor  " + vendor + " and Tenant " + TenantCode + ".");
                }

            }
            catch (Exception excep)
            {
                throw;
            }
            return notificationsettinglist;
        }
        public override void SendProcess(List<NotificationInfo> notificationinfolist)
        {
            try
            {

                LogHandler.WriteLogs("Notification list sort by vendor.  ");
                // GroupBy compares the raw Vendor values, so "APNS" and "apns" form two groups
                // that both get the key "apns", and each loads its own settings. A null Vendor
                // makes ToLower throw before any group is sent.
                List<groupclass<string, List<NotificationInfo>>> Notificationlist = notificationinfolist.GroupBy(item => item.Vendor)
              .Select(group => new groupclass<string, List<NotificationInfo>>(group.Key.ToLower(), group.ToList())).ToList();
                foreach (groupclass<string, List<NotificationInfo>> objvendor in Notificationlist)
                {
                    LogHandler.WriteLogs("Process started for   " + objvendor.vendor  + ".  ");
                  
                    // Groups of any vendor other than "apns" or "fcm" are skipped, and their
                    // notifications are neither updated nor saved; their settings are not looked
                    // up, so they need none.
                    if (objvendor.vendor == "apns")
                    {
                        // The settings argument is evaluated before sendbyAPNS starts, so
                        // notificationsettingmaster already exists when the sender reads its keys.
                        sendbyAPNS(objvendor.NotificationInfoItemsList, GetNotificationSettings(objvendor.vendor));
                    }
                    else if (objvendor.vendor == "fcm")
                    {
                        sendbyFCM(objvendor.NotificationInfoItemsList, GetNotificationSettings(objvendor.vendor));
                    }
                }
            }
            catch (Exception excep)
            {
                throw;
            }
        }
        public void sendbyAPNS(List<NotificationInfo> notificationinfolist, List<NotificationSetting> notificationsettinglist)
        {
            string APPLEPORT = string.Empty;
            string APPLEHOST = string.Empty;
            string PFXPath = string.Empty;
            string CERTPASSWORD = string.Empty;
            string PFXPassword = string.Empty;
            TcpClient client = null;
            try
            {
                int index = 0;
                // The four values are read once per vendor group and reused for every notification
                // in it. A port that is not numeric makes Convert.ToInt32 throw inside the
                // per-notification try, so each notification then fails on its own.
                APPLEPORT = notificationsettingmaster.getValuebyKey(notificationsettinglist, "certificateport", product.Name);
                APPLEHOST = notificationsettingmaster.getValuebyKey(notificationsettinglist, "certificatehostname", product.Name);
                CERTPASSWORD = notificationsettingmaster.getValuebyKey(notificationsettinglist, "certificatepassword", product.Name);
                PFXPath = notificationsettingmaster.getValuebyKey(notificationsettinglist, "certificatepath", product.Name);
                // An index loop whose index++ sits in the finally block, so a failed notification
                // still moves the loop on to the next one.
                while (index < notificationinfolist.Count)
                {
                    NotificationInfo notificationinfo = notificationinfolist[index];
                    // Attempt is raised before the send. A new notification goes from 0 to 1 and
                    // takes the first-attempt branch, while any value above 1 marks a retry.
                    notificationinfo.Attempt = notificationinfo.Attempt + 1;
                    List<string> TO = null;
                    List<RecipientInfo> recipientinfolist = null;
                    try
                    {

                        // On a retry the recipients are reloaded from storage with MapRecipient,
                        // so their earlier error messages can be overwritten. TO is filled here
                        // but the send loop below goes through recipientinfolist.
                        if (notificationinfo.Attempt > 1)
                        {
                            recipientinfolist = MapRecipient(notificationinfo.NotificationId);
                            TO = recipientinfolist.FindAll(d => d.RecipientType == "TO").Select(d => d.Recipient).ToList();
                        }
                        else
                        {
                            // On a first attempt the recipients are built from notificationTO. A
                            // null list leaves an empty recipient list, so nothing is sent, and
                            // the notification can still be marked sent below.
                            TO = notificationinfo.notificationTO;
                            recipientinfolist = new List<RecipientInfo>();
                            if (TO != null)
                                recipientinfolist = FormRecipient(notificationinfo.NotificationId, TO, "TO");
                        }
                        // The PFX file is read and a new TCP connection is opened for each
                        // notification. The finally block closes that connection after the
                        // notification is done.
                        var certificate = new X509Certificate2(File.ReadAllBytes(PFXPath), CERTPASSWORD);
                        X509Certificate2Collection certificatecollection = new X509Certificate2Collection(certificate);
                        client = new TcpClient(APPLEHOST, Convert.ToInt32(APPLEPORT));
                        // ValidateServerCertificate decides whether the host's certificate is
                        // accepted. Returning false makes AuthenticateAsClient throw, and the
                        // catch below then marks this notification failed.
                        SslStream stream = new SslStream(client.GetStream(), false, new RemoteCertificateValidationCallback(ValidateServerCertificate), null);
                        Dictionary<string, string> failednotification = new Dictionary<string, string>();
                        // The client certificate from the PFX is offered to the host. Only TLS 1.2
                        // is allowed, and the final false turns off the revocation check.
                        stream.AuthenticateAsClient(
                            APPLEHOST,
                            certificatecollection,
                            SslProtocols.Tls12,
                            false
                        );
                        // One buffer serves all recipients of this notification. GeneratePayload
                        // returns its whole contents, so it is emptied before each frame.
                        MemoryStream memoryStream = new MemoryStream();
                        notificationinfo.StartDatetime = DateTime.UtcNow;
                        // Every entry in recipientinfolist gets one frame, whatever its
                        // RecipientType.
                        foreach (RecipientInfo recipientinfoitem in recipientinfolist)
                        {
                            try
                            {
                                memoryStream.SetLength(0);
                                string message = notificationinfo.Body;
                                byte[] frame = GeneratePayload(recipientinfoitem.Recipient, message, memoryStream);
                                stream.Write(frame);
                                recipientinfoitem.ErrorMessage = string.Empty;
                            }
                            catch (Exception excep)
                            {
                                // A failed recipient marks the whole notification failed but does
                                // not stop the frames to the remaining recipients.
                                notificationinfo.Status = "failed";
                                recipientinfoitem.ErrorMessage = excep.Message;
                            }
                            finally
                            {
                                // An exception thrown by Flush leaves this loop and reaches the
                                // outer catch, which puts that message on every recipient.
                                stream.Flush();
                            }
                        }
                        // The status becomes "sent" only when it was "inprogress" on arrival and
                        // no recipient failure changed it to "failed". Any other incoming status
                        // is left as it is.
                        if (notificationinfo.Status == "inprogress")
                        {
                            notificationinfo.Status = "sent";
                            notificationinfo.SentDateTime = DateTime.UtcNow;

                            if (recipientinfolist != null)
                                recipientinfolist.ForEach(x => x.ErrorMessage="");
                        }

                    }
                    catch (Exception excep)
                    {
                        // Failures in the certificate, connection or handshake land here. The same
                        // message is put on every recipient loaded so far.
                        LogHandler.WriteLogs("Error occured in notificationlist process loop \r\n" + excep.Message + "\r\n" + excep.StackTrace);
                        notificationinfo.Status = "failed";
                        if (recipientinfolist != null)
                        recipientinfolist.ForEach(x => x.ErrorMessage = excep.Message);
                    }
                    finally
                    {
                        if (client != null)
                            client.Close();
                        // The notification and its recipients are saved whether the send worked or
                        // not. An exception while saving escapes this finally block and ends the
                        // run for the remaining notifications.
                        notificationinfomaster.UpdateNotifications(notificationinfo);
                        if (recipientinfolist != null)
                        {
                            // Distinct drops entries that the type's equality treats as the same
                            // before they are saved.
                            recipientinfolist = recipientinfolist.Distinct().ToList();
                            notificationinfomaster.SaveRecipient(recipientinfolist);
                        }

                        index++;
                    }
                }
            }
            catch (Exception excep)
            {
                throw;
            }

        }
        public void sendbyFCM(List<NotificationInfo> notificationinfolist, List<NotificationSetting> notificationsettinglist)
        {
            string FCMApiKey = string.Empty;
            string SenderID = string.Empty;
            string FCMUrl = string.Empty;
            List<string> TO = null;
            try
            {
                // As in sendbyAPNS, the key, sender id and URL are read once per group, using
                // product.Name.
                FCMApiKey = notificationsettingmaster.getValuebyKey(notificationsettinglist, "googleapi", product.Name);
                SenderID = notificationsettingmaster.getValuebyKey(notificationsettinglist, "senderid", product.Name);
                FCMUrl = notificationsettingmaster.getValuebyKey(notificationsettinglist, "fcmservice", product.Name);
                foreach (NotificationInfo notificationinfo in notificationinfolist)
                {
                    // Declared per notification, so an error before the list is loaded is not
                    // put on the previous notification's recipients.
                    List<RecipientInfo> recipientinfolist = null;
                    try
                    {
                        notificationinfo.Attempt = notificationinfo.Attempt + 1;
                        if (notificationinfo.Attempt > 1)
                        {
                            recipientinfolist = MapRecipient(notificationinfo.NotificationId);
                            TO = recipientinfolist.FindAll(d => d.RecipientType == "TO").Select(d => d.Recipient).ToList();
                        }
                        else
                        {
                            TO = notificationinfo.notificationTO;
                            recipientinfolist = new List<RecipientInfo>();
                            if (TO != null)
                                recipientinfolist= FormRecipient(notificationinfo.NotificationId, TO, "TO");
                        }
                        
                        notificationinfo.StartDatetime = DateTime.UtcNow;
                        // A new WebRequest is built for each recipient, because a request can only
                        // be sent once.
                        foreach (RecipientInfo recipientinfoitem in recipientinfolist)
                        {

                            WebRequest wRequest;
                            wRequest = WebRequest.Create(FCMUrl);
                            wRequest.Method = "post";
                            wRequest.ContentType = "application/json";
                            // Both headers carry values straight from the settings, in the "key="
                            // and "id=" forms.
                            wRequest.Headers.Add(string.Format("Authorization: key={0}", FCMApiKey));
                            wRequest.Headers.Add(string.Format("Sender: id={0}", SenderID));
                            FCMResponse fcmresponse = null;
                            try
                            {
                                string message = notificationinfo.Body;
                                // Body is a template: each recipient gets its own copy with
                                // {DEVICEID} replaced by the recipient value.
                                message = message.Replace("{DEVICEID}", recipientinfoitem.Recipient);
                                byte[] byteArray = Encoding.UTF8.GetBytes(message);
                                // ContentLength counts UTF-8 bytes, not characters, so a body with
                                // multi-byte characters still matches what is written.
                                wRequest.ContentLength = byteArray.Length;
                                Stream dataStream = wRequest.GetRequestStream();
                                dataStream.Write(byteArray, 0, byteArray.Length);
                                dataStream.Close();
                                WebResponse tResponse = wRequest.GetResponse();
                                dataStream = tResponse.GetResponseStream();
                                using (StreamReader tReader = new StreamReader(dataStream))
                                {
                                    string tResult = tReader.ReadToEnd();
                                    // A response body that deserializes to null skips the failure
                                    // check below, and the recipient counts as sent.
                                    fcmresponse = JSONHelper.JsonDeserialize<FCMResponse>(tResult);
                                    HttpWebResponse httpResponse = (HttpWebResponse)tResponse;
                                    string statusCode = httpResponse.StatusCode.ToString();
                                    tReader.Close();
                                    tResponse.Close();
                                }
                                dataStream.Close();
                                if (fcmresponse != null)
                                {
                                    // Each request has one recipient, so only results[0] is
                                    // checked. A reported failure is thrown so that the catch
                                    // below records it for this recipient.
                                    if (fcmresponse.failure == 1 && fcmresponse.results != null && fcmresponse.results[0].error != null)
                                        throw new Exception(fcmresponse.results[0].error);
                                }
                                recipientinfoitem.ErrorMessage = string.Empty;

                            }
                            catch (Exception excep)
                            {
                                (excep as WebException)?.Response?.Close();
                                LogHandler.WriteLogs("Error occured in notificationlist process loop \r\n" + excep.Message + "\r\n" + excep.StackTrace);
                                notificationinfo.Status = "failed";
                                recipientinfoitem.ErrorMessage = excep.Message;
                            }
                        }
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
                        // This catch writes no log, unlike the per-recipient one. It covers errors
                        // such as MapRecipient or FormRecipient throwing, and also a null Body,
                        // since Replace then throws for each recipient.
                        notificationinfo.Status = "failed";
                        if (recipientinfolist != null)
                            recipientinfolist.ForEach(x => x.ErrorMessage = excep.Message);

                    }
                    finally
                    {
                        // As in sendbyAPNS, saving always runs for each notification. A failure
                        // here ends the whole loop.
                        notificationinfomaster.UpdateNotifications(notificationinfo);
                        if (recipientinfolist != null)
                        {
                            recipientinfolist = recipientinfolist.Distinct().ToList();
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
        /// Builds one frame: command byte 2, a 4-byte frame length, item 1 with the token, then
        /// item 2 with the payload. Each item has a 2-byte length.
        /// </summary>
        private static byte[] GeneratePayload(string deviceID, string payload, MemoryStream memoryStream)
        {
            try
            {
                // The writer is not disposed, which keeps the shared memoryStream open for the
                // next recipient.
                BinaryWriter writer = new BinaryWriter(memoryStream);
                writer.Write((byte)2);
                // The 32 assumes a 32-byte token and the 6 covers the two 3-byte item headers. A
                // 100-byte payload gives 32 + 6 + 100 = 138.
                int frameLength = 32 + 6 + Encoding.UTF8.GetByteCount(payload);
                writeIntBytesAsBigEndian(writer, frameLength, 4);
                writer.Write((byte)1);
                // The token is written as raw bytes, not text. A 64-digit hex token gives 32
                // bytes, so the 2-byte length written next is 32.
                byte[] deviceToken = StringToByteArrayFastest(deviceID.ToUpper());
                writeIntBytesAsBigEndian(writer, deviceToken.Length, 2);
                writer.Write(deviceToken);
                writer.Write((byte)2);
                writeIntBytesAsBigEndian(writer, Encoding.UTF8.GetByteCount(payload), 2);
                // The payload is written as UTF-8, with its byte count as the length.
                writer.Write(Encoding.UTF8.GetBytes(payload));
                writer.Flush();
                return memoryStream.ToArray();
            }
            catch (Exception excep)
            {
                throw;
            }
        }
        /// <summary>
        /// Writes the low bytesCount bytes of value, most significant first. Any count other than
        /// 2, 4 or 8 writes nothing.
        /// </summary>
        private static void writeIntBytesAsBigEndian(BinaryWriter writer, int value, int bytesCount)
        {
            try
            {
                byte[] byteValue = null;
                if (bytesCount == 2)
                    byteValue = BitConverter.GetBytes((short)value);
                else if (bytesCount == 4)
                    byteValue = BitConverter.GetBytes(value);
                else if (bytesCount == 8)
                    byteValue = BitConverter.GetBytes((long)value);
                if (byteValue != null)
                {
                    // Reversing assumes BitConverter gave little-endian bytes. For 138 in 4 bytes,
                    // 8A 00 00 00 becomes 00 00 00 8A.
                    Array.Reverse(byteValue);
                    writer.Write(byteValue, 0, bytesCount);

                }
            }
            catch (Exception excep)
            {
                throw;
            }
        }
        /// <summary>
        /// A certificate is accepted only when there are no policy errors. Otherwise the errors go
        /// to the console and false fails the handshake.
        /// </summary>
        public static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            try
            {
                if (sslPolicyErrors == SslPolicyErrors.None)
                    return true;
                Console.WriteLine("Certificate error: {0}", sslPolicyErrors);
            }
            catch (Exception)
            {
                throw;
            }
            return false;
        }
        /// <summary>
        /// Turns a string of hex digits into bytes, two digits per byte, and throws on an odd
        /// length.
        /// </summary>
        public static byte[] StringToByteArrayFastest(string hex)
        {
            if (hex.Length % 2 == 1)
                throw new Exception("The binary key cannot have an odd number of digits");

            byte[] arr = new byte[hex.Length >> 1];
            try
            {
                for (int i = 0; i < hex.Length >> 1; i++)
                {
                    // The even-index digit is the high nibble. For "1F", '1' gives 1 and 'F' gives
                    // 15, so the byte is 16 + 15 = 31.
                    arr[i] = (byte)((GetHexVal(hex[i << 1]) << 4) + (GetHexVal(hex[(i << 1) + 1])));
                }
            }
            catch
            {
                throw;
            }
            return arr;
        }
        /// <summary>
        /// Maps a digit character to its value by character code only. Lowercase letters give wrong
        /// values, which is why the token is upper-cased before this is called.
        /// </summary>
        public static int GetHexVal(char hex)
        {
            int val=0;
            try
            {
                val = (int)hex;
            }
            catch 
            {
                throw;
            }
            // Codes below 58 are digits '0' to '9' (48 to 57), so 48 is subtracted, as in '7' (55)
            // giving 7. Otherwise 55 is subtracted, so 'A' (65) gives 10.
            return val - (val < 58 ? 48 : 55);
        }
    }
}
