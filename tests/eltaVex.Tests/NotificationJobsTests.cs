/*
 * Tests of the mail, push and sms notification jobs, plus one direct call to
 * DataManager.AddConditionsToQuery. Each test runs a job against the Notification rows already in
 * JobLocalDB, sometimes after changing them or inserting more, then reads the journalled SMTP,
 * APNS, FCM, short-link and Twilio traffic and the rows left behind. AssertSent states what a
 * delivered notification looks like: status sent, the expected attempt count, a send time but no
 * delivery time, and no saved recipients. Rows 1 to 5 exist before any insert, so rows added here
 * take ids from 6 on.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace eltaVex.Tests
{
    [Collection("stand-ins")]
    public class NotificationJobsTests
    {
        /// <summary>
        /// Column list for extra notifications; a ScheduleDateTime in the future keeps a row from
        /// being sent yet, as row 8 shows.
        /// </summary>
        private const string NotificationColumns = "INSERT INTO Notification (NotificationType, Vendor, TenantCode, Subject, Body, notificationTO, ScheduleDateTime, ApplicationName, Priority, Status, Attempt) VALUES ";

        private static Dictionary<string, object> Notification(StandIns standIns, int notificationId)
        {
            // Single fails the test unless the id matches exactly one row; numbers come back as
            // long, so attempts are compared as long values.
            return standIns.Rows("JobLocalDB", "SELECT * FROM Notification WHERE NotificationId = " + notificationId).Single();
        }

        private static void AssertSent(StandIns standIns, int notificationId, long attempt)
        {
            var notification = Notification(standIns, notificationId);
            Assert.Equal("sent", notification["Status"]);
            Assert.Equal(attempt, notification["Attempt"]);
            Assert.NotNull(notification["SentDateTime"]);
            Assert.Null(notification["DeliveryDateTime"]);
            // A sent notification keeps no NotificationRecipient rows, while a failed one keeps
            // them for the next attempt.
            Assert.Empty(standIns.Rows("JobLocalDB", "SELECT * FROM NotificationRecipient WHERE NotificationID = " + notificationId));
        }

        private static void UseTheStandInsApnsCertificate(StandIns standIns)
        {
            // Points the APNS settings at the client certificate and its password file; Trim drops
            // whitespace such as a trailing newline from the password.
            string tls = Path.Combine(standIns.ServicesFolder, "data", "tls");
            standIns.Execute("JobLocalDB", "UPDATE NotificationConfiguration SET ConfigValue = '" + Path.Combine(tls, "apns-client.pfx") + "' WHERE ConfigKey = 'certificatepath'");
            standIns.Execute("JobLocalDB", "UPDATE NotificationConfiguration SET ConfigValue = '" + File.ReadAllText(Path.Combine(tls, "apns-client.password")).Trim() + "' WHERE ConfigKey = 'certificatepassword'");
        }

        [Fact]
        public void Mail_SendsTheQueuedMailsAndTheRetryToItsSavedRecipients()
        {
            using (StandIns standIns = new StandIns())
            {
                // Uses only the seeded rows: notification 1 is sent on its first attempt, and
                // notification 2, a retry, on its second.
                Assert.Equal(0, standIns.Run("mail", "eserviceplus").ExitCode);

                List<JObject> mails = standIns.Journal("smtp-mail");
                Assert.Equal(2, mails.Count);
                Assert.Equal("Work order SWO005137 assigned", (string)mails[0]["subject"]);
                Assert.Equal(new[] { "tech1@eltavex.local" }, mails[0]["to"].Select(to => (string)to));
                Assert.Equal(new[] { "ops@eltavex.local" }, mails[0]["cc"].Select(cc => (string)cc));
                Assert.True((bool)mails[0]["isHtml"]);
                // The retry's recipients are read from the SMTP envelope, and its text is checked
                // in the saved .eml file.
                Assert.Equal(new[] { "tech2@eltavex.local", "ops@eltavex.local" }, mails[1]["envelopeTo"].Select(to => (string)to));
                Assert.Contains("Work order SWO005141 segment 1 starts tomorrow.", File.ReadAllText(Path.Combine(standIns.ServicesFolder, "data", (string)mails[1]["eml"])));
                AssertSent(standIns, 1, 1);
                AssertSent(standIns, 2, 2);
            }
        }

        [Fact]
        public void Push_SendsThroughApnsAndFcm()
        {
            using (StandIns standIns = new StandIns())
            {
                // The certificate settings must be changed before the run, since the push job
                // reads them when it sends.
                UseTheStandInsApnsCertificate(standIns);

                Assert.Equal(0, standIns.Run("push", "eservicetech").ExitCode);

                JObject frame = standIns.Journal("apns-frame").Single();
                // The device token and alert of notification 3, then the FCM send of notification
                // 4 with its key-prefixed authorization.
                Assert.Equal("0f1e2d3c4b5a69788796a5b4c3d2e1f00f1e2d3c4b5a69788796a5b4c3d2e1f0", (string)frame["token"]);
                Assert.Equal("New job SWO005137 assigned", (string)frame["payloadJson"]["aps"]["alert"]);
                JObject fcm = standIns.Journal("fcm-send").Single();
                Assert.Equal("key=local-fcm-server-key", (string)fcm["headers"]["Authorization"]);
                Assert.Equal("fcm-device-token-0001", (string)fcm["body"]["to"]);
                AssertSent(standIns, 3, 1);
                AssertSent(standIns, 4, 1);
            }
        }

        [Fact]
        public void Sms_SendsThroughTwilioWithTheShortenedLink()
        {
            using (StandIns standIns = new StandIns())
            {
                // One shortened link, which the Twilio message (status 201) carries appended to
                // the report text.
                Assert.Equal(0, standIns.Run("sms", "einspection").ExitCode);

                string shortLink = (string)standIns.Journal("short-short").Single()["response"]["body"];
                Assert.StartsWith("http://127.0.0.1:18080/s/", shortLink);
                JObject message = (JObject)standIns.Journal("twilio-messages").Single()["response"];
                Assert.Equal(201, (int)message["status"]);
                Assert.Equal("+15005550010", (string)message["body"]["to"]);
                Assert.Equal("+15005550006", (string)message["body"]["from"]);
                Assert.Equal("Your inspection report for unit U100 is ready: " + shortLink, (string)message["body"]["body"]);
                AssertSent(standIns, 5, 1);
            }
        }

        [Fact]
        public void FailedNotification_IsSentAgainToItsSavedRecipientsWhileAttemptsAreLeft()
        {
            using (StandIns standIns = new StandIns())
            {
                // Three fcm rows: id 6 is due with a token FCM rejects, id 7 already failed at
                // attempt 4, and id 8 is scheduled an hour ahead.
                standIns.Execute("JobLocalDB", NotificationColumns
                    + "('push', 'fcm', 'T1', 'Job', '{\"to\":\"{DEVICEID}\"}', 'invalid-token-1', dateadd(minute, -1, getutcdate()), 'escheduler', 1, 'open', 0),"
                    + "('push', 'fcm', 'T1', 'Job', '{\"to\":\"{DEVICEID}\"}', 'device-4', dateadd(minute, -1, getutcdate()), 'escheduler', 1, 'failed', 4),"
                    + "('push', 'fcm', 'T1', 'Job', '{\"to\":\"{DEVICEID}\"}', 'device-later', dateadd(hour, 1, getutcdate()), 'escheduler', 1, 'open', 0)");

                Assert.Equal(0, standIns.Run("push", "escheduler").ExitCode);

                // Row 6 fails on attempt 1 without a send time, and its recipient is saved with
                // FCM's NotRegistered error.
                var failed = Notification(standIns, 6);
                Assert.Equal("failed", failed["Status"]);
                Assert.Equal(1L, failed["Attempt"]);
                Assert.Null(failed["SentDateTime"]);
                var recipient = standIns.Rows("JobLocalDB", "SELECT * FROM NotificationRecipient WHERE NotificationID = 6").Single();
                Assert.Equal("invalid-token-1", recipient["Recipient"]);
                Assert.Equal("NotRegistered", recipient["ErrorMessage"]);

                // Emptying the invalid-token list lets the token through next time, and changing
                // notificationTO shows the retry goes to the saved recipient, not to the column.
                File.WriteAllText(Path.Combine(standIns.ServicesFolder, "data", "fcm", "invalid-tokens.json"), "[]");
                standIns.Execute("JobLocalDB", "UPDATE Notification SET notificationTO = 'not-the-saved-recipient' WHERE NotificationId = 6");
                Assert.Equal(0, standIns.Run("push", "escheduler").ExitCode);

                // Both sends reach the saved token and row 6 is sent on attempt 2; row 7 stays
                // failed at 4, and row 8 stays open because its time has not come.
                Assert.Equal(new[] { "invalid-token-1", "invalid-token-1" }, standIns.Journal("fcm-send").Select(sent => (string)sent["body"]["to"]));
                AssertSent(standIns, 6, 2);
                Assert.Equal("failed", Notification(standIns, 7)["Status"]);
                Assert.Equal(4L, Notification(standIns, 7)["Attempt"]);
                Assert.Equal("open", Notification(standIns, 8)["Status"]);
            }
        }

        [Fact]
        public void Mail_SendsEveryAttachmentAndARetryWithoutItsOwnListsToItsSavedRecipients()
        {
            using (StandIns standIns = new StandIns())
            {
                File.WriteAllText(Path.Combine(standIns.RunFolder, "a.txt"), "a");
                File.WriteAllText(Path.Combine(standIns.RunFolder, "b.txt"), "b");
                // Attachments holds two comma-separated paths; both must arrive, under their file
                // names and in that order.
                standIns.Execute("JobLocalDB", "UPDATE Notification SET Attachments = 'files/a.txt,files/b.txt' WHERE NotificationId = 1");
                // With both lists cleared, retry 2 still reaches its saved recipients.
                standIns.Execute("JobLocalDB", "UPDATE Notification SET notificationTO = NULL, notificationCC = NULL WHERE NotificationId = 2");

                Assert.Equal(0, standIns.Run("mail", "eserviceplus").ExitCode);

                List<JObject> mails = standIns.Journal("smtp-mail");
                Assert.Equal(new[] { "a.txt", "b.txt" }, mails[0]["attachments"].Select(a => (string)a["name"]));
                Assert.Equal(new[] { "tech2@eltavex.local", "ops@eltavex.local" }, mails[1]["envelopeTo"].Select(to => (string)to));
                AssertSent(standIns, 2, 2);
            }
        }

        [Fact]
        public void Sms_SendsTwilioMessagesBesideAVendorWithoutSettingsAndKeepsTheLinksCase()
        {
            using (StandIns standIns = new StandIns())
            {
                // Adds an sms row for another vendor with a null schedule; row 5 must still be
                // shortened and sent through Twilio.
                standIns.Execute("JobLocalDB", NotificationColumns + "('sms', 'othersms', 'T1', 'Text', 'Hello', '+15005550011', NULL, 'einspection', 0, 'open', 0)");
                // The mixed-case token in OtherData must reach the shortener unchanged, so the
                // link is never lowercased.
                standIns.Execute("JobLocalDB", "UPDATE Notification SET OtherData = 'http://127.0.0.1:18080/einspection/report/1001?token=AbC9' WHERE NotificationId = 5");

                Assert.Equal(0, standIns.Run("sms", "einspection").ExitCode);

                Assert.Equal("http://127.0.0.1:18080/einspection/report/1001?token=AbC9", (string)standIns.Journal("short-short").Single()["note"]["url"]);
                AssertSent(standIns, 5, 1);
            }
        }

        [Fact]
        public void Push_SendsAccentedLettersToApns()
        {
            using (StandIns standIns = new StandIns())
            {
                UseTheStandInsApnsCertificate(standIns);
                // The N prefix makes the SQL Server literal Unicode, so the umlaut is stored and
                // must arrive in the APNS frame intact.
                standIns.Execute("JobLocalDB", "UPDATE Notification SET Body = N'{\"aps\":{\"alert\":\"Neuer Auftrag in Zürich\"}}' WHERE NotificationId = 3");

                Assert.Equal(0, standIns.Run("push", "eservicetech").ExitCode);

                Assert.Equal("Neuer Auftrag in Zürich", (string)standIns.Journal("apns-frame").Single()["payloadJson"]["aps"]["alert"]);
            }
        }

        [Fact]
        public void AddConditionsToQuery_AddsTheWhereClauseOfTheFilters()
        {
            // StartRow is left out of the WHERE clause, while Status and Vendor become quoted
            // equalities joined by AND in the order given.
            var filters = new Dictionary<string, object> { { "Status", "open" }, { "StartRow", 1 }, { "Vendor", "servicemail" } };

            Assert.Equal("SELECT * FROM Notification WHERE Status='open' AND Vendor='servicemail'", new eltavex.Common.Data.DataManager("JobLocalDB").AddConditionsToQuery("SELECT * FROM Notification", filters));
        }
    }
}
