/*
 * Delivers a tenant's notifications by SMTP. Notifications are grouped by vendor, and for a
 * servicemail group the code loads mail settings matching that vendor, tenant and product or
 * common application, then sends each notification through one SMTP client built from those
 * settings. Each notification's attempt count goes up before it is sent. A first try takes its
 * recipients from the notification itself, and a retry takes them from the stored recipient rows.
 * After every try the notification's status and attempt, and the recipient rows with their
 * per-recipient errors, are written back whether the send succeeded or not.
 */
using eltaVex.Common.Entities;
using eltaVex.Common.Utilities;
using eltaVex.Helper.BusinessLogic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Mail;
namespace eltaVex.Common.BusinessLogic
{
	public partial class mail : NotificationJob
	{
		/// <summary>
		/// Settings must match mail type, the vendor, the current TenantCode and either the product
		/// name or "common"; an empty result throws, which ends SendProcess and is handled by the
		/// per-tenant catch in SendNotification.
		/// </summary>
		public override List<NotificationSetting> GetNotificationSettings(string vendor)
		{
			List<NotificationSetting> notificationsettinglist = null;
			try
			{
				if (notificationsettingmaster == null) notificationsettingmaster = new NotificationSettingMaster();
				LogHandler.WriteLogs("Fetch type,vendor and tenant code based settings.");
				List<WhereClause> whr = new List<WhereClause>();

				List<Expression> notificationTypeValues = new List<Expression>();
				notificationTypeValues.Add(new Expression("mail", "string", "="));
				whr.Add(new WhereClause("NotificationType", notificationTypeValues));

				List<Expression> vendorValues = new List<Expression>();
				vendorValues.Add(new Expression(vendor, "string", "="));
				whr.Add(new WhereClause("Vendor", vendorValues));

				List<Expression> tenantCodeValues = new List<Expression>();
				tenantCodeValues.Add(new Expression(TenantCode, "string", "="));
				whr.Add(new WhereClause("TenantCode", tenantCodeValues));

				List<Expression> applicationNameValues = new List<Expression>();
				applicationNameValues.Add(new Expression(product.Name, "string", "="));
				applicationNameValues.Add(new Expression("common", "string", "="));
				whr.Add(new WhereClause("ApplicationName", applicationNameValues));

				notificationsettinglist = notificationsettingmaster.GetNotificationConfig(whr);
				if (notificationsettinglist == null || notificationsettinglist.Count < 1)
				{
					throw new Exception("Mail Notification Settings are not maintained for Vendor." + vendor + " and Tenant " + TenantCode + ".");
				}
			}
			catch (Exception)
			{
				throw;
			}
			return notificationsettinglist;

		}

		public override void SendProcess(List<NotificationInfo> notificationinfolist)
		{
			
			try
			{
				LogHandler.WriteLogs("Notification list sort by vendor.");
				// GroupBy compares vendors case-sensitively before the key is lowercased, so
				// "ServiceMail" and "servicemail" form two groups that are both keyed and sent as
				// "servicemail"; a null Vendor makes ToLower throw.
				List<groupclass<string, List<NotificationInfo>>> grouplist = notificationinfolist.GroupBy(item => item.Vendor).Select(group => new groupclass<string, List<NotificationInfo>>(group.Key.ToLower(), group.ToList())).ToList();
				foreach (groupclass<string, List<NotificationInfo>> item in grouplist)
				{
					
					LogHandler.WriteLogs("Process started for   " + item.vendor + ".");
					// Only "servicemail" groups are sent, and only their settings are fetched;
					// other vendors stay "inprogress" and need no settings.
					if (item.vendor == "servicemail")
					{
						List<NotificationSetting> notificationsettinglist = GetNotificationSettings(item.vendor);
						sendservicemail(item.NotificationInfoItemsList, notificationsettinglist);
					}
				}
			}
			catch (Exception)
			{
				
				throw;
			}
		}
		/// <summary>
		/// The settings list supplies the SMTP server, credentials, SSL flag and port, each looked
		/// up for the current product name.
		/// </summary>
		public void sendservicemail(List<NotificationInfo> notificationinfolist, List<NotificationSetting> notificationsettinglist)
		{
			try
			{
				using SmtpClient client = new SmtpClient(notificationsettingmaster.getValuebyKey(notificationsettinglist, "smtpserver", product.Name));
				client.UseDefaultCredentials = false;
				client.Credentials = new NetworkCredential(notificationsettingmaster.getValuebyKey(notificationsettinglist, "smtpusername", product.Name), notificationsettingmaster.getValuebyKey(notificationsettinglist, "smtppassword", product.Name));
				client.EnableSsl = Convert.ToBoolean(notificationsettingmaster.getValuebyKey(notificationsettinglist, "smtpsslenabled", product.Name));
				// The configured port is applied only with SSL on; otherwise SmtpClient keeps its
				// default port.
				if(client.EnableSsl)
					client.Port = Convert.ToInt32(notificationsettingmaster.getValuebyKey(notificationsettinglist, "smtpport", product.Name));

				foreach (NotificationInfo info in notificationinfolist)
				{
					// Each notification starts with a list of its own, so an error before its
					// recipients are loaded is not put on the previous notification's rows.
					List<RecipientInfo> recipient = new List<RecipientInfo>();
					try
					{
						List<string> _TO = new List<string>();
						List<string> _CC = new List<string>();
						// The attempt is counted before sending, so a failed try still moves the
						// notification toward the fetch limit of 4.
						info.Attempt = info.Attempt + 1;
						
						// After the increment, a value above 1 means an earlier try existed and
						// its saved recipients are used.
						if (info.Attempt > 1)
						{
							 recipient = MapRecipient(info.NotificationId);
							 _TO = recipient.FindAll(d => d.RecipientType == "TO").Select(d => d.Recipient).ToList();
							 _CC = recipient.FindAll(d => d.RecipientType == "CC").Select(d => d.Recipient).ToList();

						}
						else
						{
							_TO = info.notificationTO;
							_CC = info.notificationCC;
							recipient = new List<RecipientInfo>();
							if(_TO!=null)recipient = FormRecipient(info.NotificationId, _TO, "TO");
							if (_CC != null) recipient.AddRange(FormRecipient(info.NotificationId, _CC, "CC"));

						}

						using MailMessage message = new MailMessage();
						if(info.NotificationFrom != null && info.NotificationFrom != string.Empty) message.From = new System.Net.Mail.MailAddress(info.NotificationFrom);
						else message.From = new System.Net.Mail.MailAddress(notificationsettingmaster.getValuebyKey(notificationsettinglist, "smtpusername", product.Name));
						// With no TO addresses the CC list becomes the To list and nothing goes to
						// CC; for example, TO empty and CC [a] sends to a as To.
						if(_TO == null || _TO.Count == 0) _TO = _CC;
						else if (_CC != null){
							foreach (string _cc in _CC)
							{
								if (_cc != "" && _cc != null)message.CC.Add(new MailAddress(_cc));
							}
						}
						if(_TO!=null){
						foreach (string _to in _TO)
						{
							if(_to!="" && _to!= null)message.To.Add(new MailAddress(_to));
						}}
						message.Body = info.Body;
						message.Subject = info.Subject;
						message.IsBodyHtml = info.IsBodyHtml;
 
						info.StartDatetime = DateTime.UtcNow;
						// The check looks at the lists the mail is sent to, which a retry takes from
						// the stored recipients.
						if ((_TO != null && _TO.Count > 0) || (_CC != null && _CC.Count > 0))
						{
							// Attachments are opened inside the impersonation, so the files are
							// read under the tenant's identity when domain and uid are set.
							if (domain != null && domain != "" && uid != null && uid != "")
							{
								using (var impersonator = new Impersonator(domain, uid, pwd))
								{

									if (info.Attachments != null && info.Attachments.Count > 0)
									{
										foreach (string filename in info.Attachments)
										{
											var attachment = new System.Net.Mail.Attachment(filename);
											message.Attachments.Add(attachment);
										}
									}
									client.Send(message);
								}
							}
							else {
								if(info.Attachments != null && info.Attachments.Count > 0)
								{
									foreach (string filename in info.Attachments)
									{
										var attachment = new System.Net.Mail.Attachment(filename);
										message.Attachments.Add(attachment);
									}
								}
								client.Send(message);
							}
						}
						// Also reached when both lists are empty and nothing was sent, so such a
						// notification is marked sent unless the recipient checks below mark it
						// failed.
						info.Status = "sent"; info.SentDateTime = DateTime.UtcNow;
						if (recipient != null)recipient.ForEach(x => x.ErrorMessage ="");
 					}
					catch (Exception e)
					{
						LogHandler.WriteLogs("Error occured in notificationlist process loop \r\n" + e.Message + "\r\n" + e.StackTrace);
						info.Status = "failed";
						if (recipient != null)recipient.ForEach(x => x.ErrorMessage = e.Message);
					}
					finally
					{
						 
						int _fail = 0;
						if (recipient != null) {

							for (int i = 0; i < recipient.Count; i++)
							{
								if(!IsValidEmail(recipient[i].Recipient))
								{
									recipient[i].ErrorMessage = "Invalid Mail Address";
								}
								
								if (recipient[i].ErrorMessage != null && recipient[i].ErrorMessage != string.Empty) _fail++;
							}
						}

						if (_fail > 0)
							info.Status = "failed";
						 // Saves the status, the incremented Attempt and the timestamps, so a
						 // failed notification can be fetched again on a later run while Attempt
						 // is below 4.
						 notificationinfomaster.UpdateNotifications(info);
						//Save Recipient
						if (recipient != null) {
							recipient = recipient.Distinct().ToList<RecipientInfo>();
							notificationinfomaster.SaveRecipient(recipient);
						}
					}
				}
			}
			catch (Exception)
			{
				throw;
			}
		}
		bool IsValidEmail(string email)
		{
			try
			{
				var addr = new System.Net.Mail.MailAddress(email);
				return addr.Address == email;
			}
			catch
			{
				return false;
			}
		}
	}
}
