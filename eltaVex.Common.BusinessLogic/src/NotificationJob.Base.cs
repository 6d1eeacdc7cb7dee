/*
 * Runs one notification job for a job type and application. It reads logging and server defaults
 * from the app config file, registers a job record, and loads the notification and common
 * application configuration. Then, for each tenant code in a pipe-separated list, it registers a
 * job-information row, loads that tenant's credentials, fetches due notifications and hands them
 * in priority order to the subclass's SendProcess. The protected fields carry the current tenant's
 * values (TenantCode, domain, uid, pwd) and the product into the subclass while SendProcess runs.
 * A failing tenant is recorded and the loop moves on, and the job status rows gathered across
 * tenants are posted to an analytics service at the end. Errors outside the tenant loop go to
 * logException, and the job record is always saved as completed when it exists.
 */
using eltaVex.Helper.BusinessLogic;
using eltaVex.Common.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using eltaVex.Common.Utilities;
using System.IO;
using Newtonsoft.Json;

namespace eltaVex.Common.BusinessLogic
{
	/// <summary>
	/// Subclasses supply SendProcess, which delivers one tenant's batch, and
	/// GetNotificationSettings, which loads delivery settings for a vendor; the run itself, the
	/// recipient helpers and the admin error email are shared here.
	/// </summary>
	public abstract class NotificationJob
	{
		protected Variables.Product product = null;
		protected Variables.Job job=null;
		protected string client = string.Empty;
		protected List<ApplicationConfiguration> applicationconfig = null;
		protected MailCredentials smtp = null;
		protected string EmailRecipient = "";
		protected string TaskScheduler = string.Empty;
		/// <summary>
		/// Computed once when the instance is built, as month-day-year plus .txt, so a run that
		/// crosses midnight keeps the starting day's name; SendNotification prefixes the job type
		/// and application to it.
		/// </summary>
		protected string logFileName = DateTime.Now.ToString("MM-dd-yyyy") + ".txt";
		protected string customer = string.Empty;
		protected string environment = string.Empty;
		protected AppConfigurationMaster appconfig = null;
		protected NotificationInfoMaster notificationinfomaster = null;
		protected NotificationSettingMaster notificationsettingmaster = null;
		/// <summary>
		/// pwd, uid and domain are overwritten for each tenant from the tenant information table;
		/// the mail subclass impersonates with them when domain and uid are set.
		/// </summary>
		protected string pwd = string.Empty;
		protected string uid = string.Empty;
		protected string domain = string.Empty;
		protected string TenantCode = string.Empty;
		/// <summary>
		/// When not empty, logException names this notification in the admin email body and
		/// attaches no log file.
		/// </summary>
		protected string ProccessingNotification = string.Empty;
		/// <summary>
		/// The id returned when the job record is added; it is written into the JobId column of
		/// each fetched notification.
		/// </summary>
		protected int etoolsjobid = 0;
		protected eltaVexJobMaster jobmaster = null;
		protected  Data.Entities.trneToolsJob eltavexJob = null;
		/// <summary>
		/// Prefixed directly to "JobStatus/add" to form the analytics endpoint.
		/// </summary>
		private string eServiceAnalyticsBaseService = string.Empty;
		/// <summary>
		/// Starts true, is cleared when the job id is listed in instancepushjoblist, and is set
		/// back to true whenever any tenant fails, so failed runs always post their job status.
		/// </summary>
		protected bool sendinstanceinfo = true;
		protected string  emailfrom= string.Empty;
		/// <summary>
		/// Receives one tenant's notifications sorted by ascending Priority, each already marked
		/// "inprogress"; anything it throws is caught by the per-tenant handler, which marks that
		/// tenant and the whole job unsuccessful.
		/// </summary>
		public abstract void SendProcess(List<NotificationInfo> notificationlist);
		/// <summary>
		/// One vendor's notifications, as SendProcess groups them.
		/// </summary>
		protected class groupclass<TKey, TList>
		{
			public TKey vendor;
			public TList NotificationInfoItemsList;
			public groupclass(TKey key, TList list)
			{
				vendor = key;
				NotificationInfoItemsList = list;
			}
		}
		/// <summary>
		/// Called by subclasses with a vendor name; TenantCode and product are already set for the
		/// tenant being processed.
		/// </summary>
		public abstract List<NotificationSetting> GetNotificationSettings(string vendor);
		/// <summary>
		/// The type selects the job and the NotificationType filter, and app builds the product
		/// used in filters, log names and settings lookups.
		/// </summary>
		public void SendNotification(string type,string app)
		{
			List<Data.Entities.JobStatus> jobstatuslist = null;
			product = new Variables.Product(app);
			LogHandler.product = product.Name;
			// These appSettings values are read before the try so logging works early; they serve
			// as defaults that the database configuration at the getValuebyKey calls below can
			// replace.
			LogHandler.LogPath = System.Configuration.ConfigurationManager.AppSettings["LogFolder"].ToString();
			LogHandler.enablelogging = Convert.ToBoolean(System.Configuration.ConfigurationManager.AppSettings["EnableLogging"]);
			LogHandler.EventLogger = System.Configuration.ConfigurationManager.AppSettings["EventLogger"].ToString();
			client = System.Configuration.ConfigurationManager.AppSettings["Server"].ToString();
			try
			{
				//Register etoolsjob
				job = new Variables.Job(type);
				if (jobmaster == null) jobmaster = new eltaVexJobMaster();
				// Builds a job object from product, job and server, and Add returns the stored
				// record whose eltaVexJobID the finally block checks before updating.
				eltavexJob = jobmaster.GetJobObject(product, job, client);
				eltavexJob = jobmaster.Add(eltavexJob);
				etoolsjobid = eltavexJob.eltaVexJobID;
				// Starts as successful; a failure in any tenant or an outer exception sets it to
				// false.
				eltavexJob.IsSuccessful = true;

				List<NotificationInfo> notificationlist = null;
				List<WhereClause> whr = new List<WhereClause>();
				if (appconfig == null) appconfig = new AppConfigurationMaster();
				List<Expression> groupTypeValues = new List<Expression>();
				groupTypeValues.Add(new Expression("%notification%", "string", "like"));
				groupTypeValues.Add(new Expression("%common%", "string", "like"));
				whr.Add(new WhereClause("GroupType", groupTypeValues));
				applicationconfig = appconfig.GetApplicationConfig(whr);
				// For type "mail" and app "X" the log is "mail_X_" plus the date file name; with a
				// null or empty app it is "mail_" plus the date file name.
				if (app != null && app!="") LogHandler.filename = type + "_"+app+ "_" + logFileName;
				else LogHandler.filename = type + "_" + logFileName;
				LogHandler.LogPath = appconfig.getValuebyKey(LogHandler.LogPath, applicationconfig, "logfolder");
				LogHandler.enablelogging = Convert.ToBoolean(appconfig.getValuebyKey(Convert.ToString(LogHandler.enablelogging), applicationconfig, "enablelogging"));
				LogHandler.EventLogger = appconfig.getValuebyKey(LogHandler.EventLogger, applicationconfig, "eventlogger");
				eServiceAnalyticsBaseService = appconfig.getValueKeywithAppName(applicationconfig, "baseservice", "eserviceanalytics");
				eltavexJob.LogPath = LogHandler.LogPath;
				eltavexJob.Eventlogger = LogHandler.EventLogger;
				// A comma-separated list of job ids matched as exact strings: with "3,7" and JobID
				// 7 the status post is skipped, but " 7" with a space would not match.
				string _pushjoblist = appconfig.getValuebyKey("", applicationconfig,"instancepushjoblist");
				if (_pushjoblist != "" && _pushjoblist != null)
				{
					List<string> _pushjobs = _pushjoblist.Split(',').ToList<string>();
					if (_pushjobs.Contains(Convert.ToString(job.JobID)))
						sendinstanceinfo = false;
				}
				string _tenantcode = appconfig.getValuebyKey(applicationconfig, "tenantcode");

				// Thrown before any tenant runs, so it reaches the outer handler, which can email
				// the admins because the configuration is already loaded.
				if (_tenantcode == null || _tenantcode == "") throw new Exception("Configure Tenant code in Application Configuration for Notification Job. ");
				// "A|B" runs tenant A, then B, each with its own job-information row and status.
				List<string> tenantcodelist = new List<string>(_tenantcode.Split('|'));
				LogHandler.WriteLogs("Fetched application config.");


				foreach (string tc in tenantcodelist)
				{
					Data.Entities.JobStatus jobstat = null;
					TenantCode = tc;
					// Created before the inner try so the catch and finally can tell from
					// JobInfoID whether the row was actually stored.
					Data.Entities.trnJobInformation jobinfo = jobmaster.GetJobinfoObject(eltavexJob);
					try
					{
						jobinfo.TenantCode = tc;
						jobinfo = jobmaster.Add(jobinfo);
						LogHandler.WriteLogs("--------------Job type    :'" + type + "--------------- \r\n" +
							"--------------Application :'" + product.Name + "---------------\r\n" +
							" --------------Tenant code :'" + tc + "--------------- ");
						LogHandler.WriteLogs("Fetching Notification data according to application and according to notification type and tenantcode ");
						List<WhereClause> whereClauses = new List<WhereClause>();
						List<Expression> tenantCodeValues = new List<Expression>();
						tenantCodeValues.Add(new Expression(tc, "string", "="));
						whereClauses.Add(new WhereClause("TenantCode", tenantCodeValues));

						TeanantCodeMaster tenantmaster = new TeanantCodeMaster();
						List<WhereClause> tenantInfoWhereClauses = new List<WhereClause>();
						List<Expression> tenantInfoCodeValues = new List<Expression>();
						tenantInfoCodeValues.Add(new Expression(tc, "string", "="));
						tenantInfoWhereClauses.Add(new WhereClause("TenantCode", tenantInfoCodeValues));
						// A tenant with no information row throws before jobstat exists, so that
						// tenant adds no status row to the posted list.
						List<TenantCodeInfo> tenantcodeinfo = tenantmaster.GetTenantCodeInfo(tenantInfoWhereClauses);
						if (tenantcodeinfo != null && tenantcodeinfo.Count > 0)
						{
							domain = tenantcodeinfo[0].Domain;
							pwd = tenantcodeinfo[0].pwd;
							uid = tenantcodeinfo[0].uid;
							customer = tenantcodeinfo[0].Customer;
							environment = tenantcodeinfo[0].Environment;
						}
						else
							throw new Exception(tc + "Tenant code information is not maintained in Tenant Information DB. ");

						jobinfo.Customer = customer;
						jobinfo.Enviroment = environment;

						//Register jobstatus
						jobstat = jobmaster.GetJobstatus(customer, environment, eltavexJob.ExcecutionDateTime, eltavexJob.eltaVexJobID, job.JobID, product.ProductID);

						List<Expression> notificationTypeValues = new List<Expression>();
						notificationTypeValues.Add(new Expression(type, "string", "="));
						whereClauses.Add(new WhereClause("NotificationType", notificationTypeValues));

						if (product != null && product.Name != "")
						{
							List<Expression> applicationNameValues = null;
							applicationNameValues = new List<Expression>();
							applicationNameValues.Add(new Expression(product.Name, "string", "="));
							whereClauses.Add(new WhereClause("ApplicationName", applicationNameValues));
						}
						List<Expression> scheduleDateTimeValues = new List<Expression>();
						// Two conditions on ScheduleDateTime, "< getutcdate()" and "is null",
						// aimed at notifications that are due or have no schedule.
						scheduleDateTimeValues.Add(new Expression("getutcdate() ", "", "<"));
						scheduleDateTimeValues.Add(new Expression(" null ", "", " is  "));
						whereClauses.Add(new WhereClause("ScheduleDateTime", scheduleDateTimeValues));

						List<Expression> statusValues = new List<Expression>();
						// Only "open" or "failed" rows are picked up, so rows left "inprogress" by
						// an earlier run are not fetched again.
						statusValues.Add(new Expression("open", "string", "="));
						statusValues.Add(new Expression("failed", "string", "="));
						whereClauses.Add(new WhereClause("Status", statusValues));

						List<Expression> attemptValues = new List<Expression>();
						// A notification whose Attempt has reached 4 is no longer fetched; the
						// mail sender adds one to Attempt on every try.
						attemptValues.Add(new Expression("4", "int", "<"));
						whereClauses.Add(new WhereClause("Attempt", attemptValues));

						//Update
						List<UpdateClause> updatecolumns = new List<UpdateClause>();
						// Passed with the filters so the fetched rows are tagged with Status
						// "inprogress" and this job's id.
						updatecolumns.Add(new UpdateClause("Status", "inprogress", "string"));
						updatecolumns.Add(new UpdateClause("JobId", Convert.ToString(etoolsjobid), "int"));
						LogHandler.WriteLogs("Fetching of  Notification list from Database started.");
						if (notificationinfomaster == null) notificationinfomaster = new NotificationInfoMaster();
						notificationlist = notificationinfomaster.GetNotifications(whereClauses, updatecolumns);
						if (notificationlist != null && notificationlist.Count > 0)
						{
							LogHandler.WriteLogs("Notification Total Count - " + notificationlist.Count.ToString() + "  ");
							// Brings the in-memory items in line with the status given in the
							// update columns before they are sent.
							notificationlist.ForEach(item => item.Status = "inprogress");
							LogHandler.WriteLogs("Set notifications according to priority.  ");

							// A lower Priority value is sent first, and items with equal priority
							// keep their fetched order.
							notificationlist = notificationlist.OrderBy(s => s.Priority).ToList();
							SendProcess(notificationlist);
							// This counts the notifications fetched, not how many were sent.
							jobinfo.ProccessedRowCount = Convert.ToString(notificationlist.Count);
						}
						else { jobinfo.ProccessedRowCount = "0"; LogHandler.WriteLogs("No Notification found for app: " + product.Name + " and type : " + type + " and tenant : " + tc + "  "); }
						jobinfo.EndUTCTime = DateTime.UtcNow;
						jobstat.IsJobCompleted = true;
					}
					catch (Exception ex)
					{
						eltavexJob.IsSuccessful = false;
						// The message and the full inner exception text go onto the
						// job-information row only if it was stored, and onto the status row only
						// if it exists.
						string _exc = ex.Message + ((ex.InnerException != null) ? " Inner exception : " + ex.InnerException.ToString() : "");
						if (jobinfo != null && jobinfo.JobInfoID != 0)
							jobinfo.ErrorMessage = _exc;
						if (jobstat != null)
						{
							jobstat.ErrorMessage = _exc;
							jobstat.IsJobCompleted = false;
						}
						// A failed tenant forces the status post even when the job id is in
						// instancepushjoblist.
						sendinstanceinfo = true;
						LogHandler.WriteLogs(_exc);
						LogHandler.WriteLogs(ex.StackTrace);
					}
					finally
					{
						if (jobstatuslist == null) jobstatuslist = new List<Data.Entities.JobStatus>();
						// Status rows from failed tenants are kept as well, with their error
						// messages, so the analytics post covers every tenant that got that far.
						if (jobstat != null) jobstatuslist.Add(jobstat);
						if (jobinfo != null && jobinfo.JobInfoID != 0)
						{
							jobinfo = jobmaster.Update(jobinfo);
						}else
						{ LogHandler.WriteLogs("Job info Id not yet created.");
						}
					}
				}
				// Posted once for all tenants after the loop; if no tenant created a status row,
				// only a log line is written.
				if (sendinstanceinfo && jobstatuslist != null && jobstatuslist.Count > 0)
				{
					LogHandler.WriteLogs("API call to save transaction count list");
					string _json = JSONHelper.JsonSerializer<List<Data.Entities.JobStatus>>(jobstatuslist);
					string _response = RestClient.MakeRequest(_json, eServiceAnalyticsBaseService + "JobStatus/add", true, null);
					if (_response != "")
					{
						LogHandler.WriteLogs("Save Complete.");
						// A non-empty response is read back as the saved status list and an empty
						// one clears it; the result is not used afterwards in this method.
						jobstatuslist = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Data.Entities.JobStatus>>(_response);
					}
					else
					{
						jobstatuslist = null;
					}
				}
				else
					LogHandler.WriteLogs("No any Transaction data to save or sendinstanceinfo:" + sendinstanceinfo.ToString());
			}
			catch (Exception ex)
			{
				// The error goes onto the job record only if the record exists, and the admin
				// email is sent once the application configuration (its SMTP settings) is loaded.
				if (eltavexJob != null && eltavexJob.eltaVexJobID != 0)
				{
					eltavexJob.IsSuccessful = false;
					eltavexJob.ErrorMessage = ex.Message + ((ex.InnerException != null)? " Inner exception : " + ex.InnerException.ToString():"");
				}
				// Also logs the error, which matters when applicationconfig is null, because no
				// email is sent then.
				logException(ex);
			}
			finally
			{
				//Update Job
				if (eltavexJob != null && eltavexJob.eltaVexJobID != 0) {
					// Runs even after an outer exception, so a registered job is always saved as
					// completed with its final IsSuccessful and error.
					eltavexJob.IsJobCompleted = true;
					 jobmaster.Update(eltavexJob);
				}
				else
					LogHandler.WriteLogs("Job Id not yet created.");
			}
		}
		/// <summary>
		/// Loads the recipient rows saved for a notification, which the mail sender uses on
		/// retries; it needs notificationinfomaster, which SendNotification creates before
		/// SendProcess runs.
		/// </summary>
		public List<RecipientInfo> MapRecipient(int notificationid)
		{
			List<WhereClause> whr = new List<WhereClause>();
			List<RecipientInfo> recipient = null;
			try
			{
				List<Expression> notificationIdValues = new List<Expression>();
				notificationIdValues.Add(new Expression(Convert.ToString(notificationid), "int", "="));
				whr.Add(new WhereClause("NotificationID", notificationIdValues));
				recipient = notificationinfomaster.Getrecipients(whr, null);
			}
			catch (Exception)
			{
				throw;
			}
			return recipient;
		}
		/// <summary>
		/// Builds unsaved recipient rows, with RecipientID 0 and an empty error, one per address in
		/// TO; callers check the list for null first because a null TO would throw in the foreach.
		/// </summary>
		public List<RecipientInfo> FormRecipient(int notificationid, List<string> TO, string type)
		{
			List<RecipientInfo> recipient = new List<RecipientInfo>();
			try
			{
				foreach (string email in TO)
				{
					RecipientInfo rr = new RecipientInfo();
					rr.RecipientID = 0;
					rr.Recipient = email;
					rr.NotificationID = notificationid;
					rr.ErrorMessage = string.Empty;
					rr.RecipientType = type;
					recipient.Add(rr);
				}
			}
			catch (Exception)
			{
				throw;
			}
			return recipient;
		}
		/// <summary>
		/// Emails administrators about a failure. The mail settings come from applicationconfig,
		/// so an error that happens before it is loaded is only logged.
		/// </summary>
		public void logException(Exception ex)
		{
			string body = string.Empty;
			// Plain-text form for the log, with the stack trace; the email body below is built
			// separately in HTML.
			string _exc = ex.Message + ((ex.InnerException != null) ? " \n Inner exception : " + ex.InnerException.ToString() : "") +"\n" + ex.StackTrace +"\n";
			LogHandler.WriteLogs(_exc + " " );
			if (applicationconfig == null) return;
			List<FileAttachment> fileattachments = null;
			// With a notification in process or logging disabled, the details go in the body text;
			// otherwise the day's log file, at LogPath joined directly to the file name, is
			// attached instead.
			if ((ProccessingNotification != string.Empty) || (!LogHandler.enablelogging))
			{
				string notification = ProccessingNotification != string.Empty ? "' Error occured at time of processing '" + ProccessingNotification + "' Notification. <br/>" : "<br/>";
				string _log = LogHandler.enablelogging ? "Please check log file  for more detail." : "Please enable a loging. ";
				body = "'" + ex.Message + ((ex.InnerException != null) ? " <br/> Inner exception : " + ex.InnerException.ToString() : "") + notification + _log + "<br/> Server: " + client + "<br/> Path: " + LogHandler.LogPath + LogHandler.filename;
			}
			else
			{
				fileattachments = new List<FileAttachment>();
				FileAttachment fileAttachment = new FileAttachment();
				fileAttachment.filepath = LogHandler.LogPath + LogHandler.filename;
				fileAttachment.filename = LogHandler.filename;
				fileAttachment.filetype = "Error";
				fileattachments.Add(fileAttachment);
				body = "Please check attched log file for more details.";
			}

			MailCredentials smtp = new MailCredentials();
			smtp.Server = appconfig.getValuebyKey(applicationconfig, "SMTPServer");
			smtp.Username = appconfig.getValuebyKey(applicationconfig, "SMTPUserName");
			smtp.Password = appconfig.getValuebyKey(applicationconfig, "SMTPPassword");
			smtp.SMTPPort = appconfig.getValuebyKey(applicationconfig, "SMTPPort");
			smtp.SMTPSSLEnabled = appconfig.getValuebyKey(applicationconfig, "SMTPSSLEnabled");
			// The sender address falls back to the SMTP user name when EmailFrom is not
			// configured.
			emailfrom = appconfig.getValuebyKey(smtp.Username, applicationconfig, "EmailFrom");
			string emailCC = string.Empty;
			// Looks up the product-specific key EmailRecipient_ plus the product name, giving
			// EmailRecipient as the other key.
			if (product != null && product.Name != null) emailCC = appconfig.getValuebyKey(applicationconfig, "EmailRecipient_" + product.Name, "EmailRecipient");
			else
				emailCC = appconfig.getValuebyKey(applicationconfig, "EmailRecipient");
			EmailManager emailManager = new EmailManager(smtp);
			string subject = "Error while sending " + ((product.Name == null) ? "" : product.Name) + " " + job.Name + " Server: " + client;
			 body = "<html><body><div>Hi,<br/><br/> </div>" + body + "</body> </html>" +
			"<html><body><div><br/> </div><div>Thanks,<br/>Admin<br/><br/><br/>***This is an automatically generated email, please do not reply *** </div></body></html>";
			// Semicolons and commas both separate addresses: "a@x;b@y,c@z" gives three recipients.
			List<string> _toAddress = new List<string>(emailCC.Replace(';', ',').Split(','));
			emailManager.SendEmail(_toAddress, new List<string>(), subject, body, emailfrom, fileattachments, true, LogHandler.EventLogger, "", "",LogHandler.filename);

		}
	}
}
