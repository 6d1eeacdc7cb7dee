/*
 * Runs report jobs end to end. Each test builds a fresh StandIns, which starts the database and
 * services processes, and may change seed data or configuration through SQL. It then runs one job
 * for one app and reads back what the job left: database rows, the services journal, saved mails,
 * and files under the run folder. RecordedRun, PostedStatus and MailText wrap the checks most
 * tests repeat. The last test calls EmailManager directly and needs no StandIns.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using eltaVex.Common.Entities;
using eltaVex.Helper.BusinessLogic;
using Newtonsoft.Json.Linq;
using Xunit;

namespace eltaVex.Tests
{
    /// <summary>
    /// Every StandIns listens on the same fixed ports, so the collection, defined with
    /// parallelization disabled, runs these tests one at a time.
    /// </summary>
    [Collection("stand-ins")]
    public class ReportJobsTests
    {
        /// <summary>
        /// The first licence has a contract count of 2 and an allocation of 3, so it is over by 1.
        /// The second has 5 against 2 allocated, so it is under. Only the first should reach the
        /// report and the mail.
        /// </summary>
        private const string Licences = @"{
  ""licenses"": [
    {""customerName"":""Acme"",""applicationName"":""eServiceTech"",""editionName"":""Standard"",""clientLicenseCountContract"":2},
    {""customerName"":""Beta"",""applicationName"":""eInspection"",""editionName"":""Premium"",""clientLicenseCountContract"":5}
  ],
  ""allocations"": [
    {""customerName"":""Acme"",""applicationName"":""eServiceTech"",""editionName"":""Standard"",""type"":""client"",""count"":3},
    {""customerName"":""Beta"",""applicationName"":""eInspection"",""editionName"":""Premium"",""type"":""client"",""count"":2}
  ]
}";

        /// <summary>
        /// Reads the trneToolsJob row for the job name, which is placed into the query text as
        /// given. Single fails the test unless exactly one run was recorded. The row comes from
        /// SQLite, which returns integers as long, hence 1L rather than 1.
        /// </summary>
        private static Dictionary<string, object> RecordedRun(StandIns standIns, string job)
        {
            var run = standIns.Rows("JobLocalDB", "SELECT * FROM trneToolsJob WHERE JobName = '" + job + "'").Single();
            Assert.Equal(1L, run["IsJobCompleted"]);
            return run;
        }

        private static JToken PostedStatus(StandIns standIns)
        {
            // Expects exactly one jobstatus-add journal entry whose body array holds exactly one
            // status. The tests with two tenants index that array themselves instead.
            return ((JArray)standIns.Journal("jobstatus-add").Single()["body"]).Single();
        }

        /// <summary>
        /// Loads the .eml file that the journal entry names under the services data folder, so that
        /// assertions can match the HTML as the job wrote it.
        /// </summary>
        private static string MailText(StandIns standIns, JToken mail)
        {
            string text = File.ReadAllText(Path.Combine(standIns.ServicesFolder, "data", (string)mail["eml"]));
            // Removes quoted-printable soft line breaks before decoding =3D. If the order were
            // reversed, a decoded "=" that happened to end a line, as in "=3D\n", would turn into
            // a soft break and be removed.
            return text.Replace("=\r\n", "").Replace("=\n", "").Replace("=3D", "=");
        }

        [Fact]
        public void LmsDetails_MailsTheOverAllocatedLicencesWithTheirWorkbook()
        {
            // StandIns calls this before it starts the services process, so the licence file is
            // already in the seed folder when the services process starts.
            using (StandIns standIns = new StandIns(seed =>
            {
                Directory.CreateDirectory(Path.Combine(seed, "lms"));
                File.WriteAllText(Path.Combine(seed, "lms", "licenses.json"), Licences);
            }))
            {
                Assert.Equal(0, standIns.Run("lmsdetails", "lms").ExitCode);

                // The job must ask the licence service for over-allocated rows only, not filter a
                // full list itself.
                Assert.True((bool)standIns.Journal("getlicensedetails").Single()["body"]["overAllocatedOnly"]);
                string workbook = Directory.GetFiles(Path.Combine(standIns.RunFolder, "logs"), "LMS_OverAllocation_*.xlsx").Single();
                string cells;
                // An xlsx file is a zip package, and its cell text sits in the shared strings
                // part. The regex only matches elements written with the "x:" prefix, and it keeps
                // them in document order.
                using (ZipArchive zip = ZipFile.OpenRead(workbook))
                using (StreamReader reader = new StreamReader(zip.GetEntry("xl/sharedStrings.xml").Open()))
                    cells = string.Join("|", Regex.Matches(reader.ReadToEnd(), "<x:t>([^<]*)</x:t>").Select(match => match.Groups[1].Value));
                // There are six headers, then one data row: contract 2, actual 3, and an
                // over-allocation of 3 − 2 = 1. The under-allocated licence has no row.
                Assert.Equal("Customer|Product|Edition|Contract Count|Actual Count|Overallocated Count|Acme|eServiceTech|Standard|2|3|1", cells);

                JToken mail = standIns.Journal("smtp-mail").Single();
                Assert.StartsWith("LMS licence report ", (string)mail["subject"]);
                // The mail attaches the same workbook that was written to the logs folder, under
                // the same file name.
                Assert.Equal(Path.GetFileName(workbook), (string)mail["attachments"].Single()["name"]);
                string body = MailText(standIns, mail);
                Assert.Contains("eServiceTech</br>Standard", body);
                // The customer cell must be followed directly by a cell holding the over-allocated
                // count of 1. The exact inline style text is part of the match, so a change to the
                // markup breaks this check.
                Assert.Contains("> Acme</td><td style =\"border: 1px solid black;  text-align: center;background-color:#fafafa;\"> 1</td>", body);
                Assert.DoesNotContain("Beta", body);

                Assert.Equal(1L, RecordedRun(standIns, "lmsdetails")["IsSuccessful"]);
                // A successful job must both mark its own record successful and post a completed
                // status.
                Assert.True((bool)PostedStatus(standIns)["IsJobCompleted"]);
            }
        }

        [Fact]
        public void VisualNotification_RefreshesTheActualHoursOfEachCompanyAndPostsTheirCount()
        {
            using (StandIns standIns = new StandIns())
            {
                Assert.Equal(0, standIns.Run("visualnotification", "escheduler").ExitCode);

                // Ordering by service order and then employee makes the comparison independent of
                // insertion order.
                var hours = standIns.Rows("JobLocalDB", "SELECT ServiceOrder, EmployeeCode, ActHours FROM eScheduler_ActualHours ORDER BY ServiceOrder, EmployeeCode");
                Assert.Equal(new[] { "SWO005137 EMP01 4", "SWO005141 EMP02 2", "SWO005150 EMP01 8", "SWO005150 EMP02 8" },
                    hours.Select(row => row["ServiceOrder"] + " " + row["EmployeeCode"] + " " + row["ActHours"]));
                var run = RecordedRun(standIns, "visualnotification");
                Assert.Equal(1L, run["IsSuccessful"]);
                // The per-company detail row is linked to the job run through eltaVexJobID, and it
                // stores the processed count as text.
                var company = standIns.Rows("JobLocalDB", "SELECT * FROM trnJobInformation WHERE eltaVexJobID = " + run["eltaVexJobID"]).Single();
                Assert.Equal("EV01", company["Company"]);
                Assert.Equal("4", company["ProccessedRowCount"]);
                JToken status = PostedStatus(standIns);
                Assert.Equal(20, (int)status["JobID"]);
                // The posted status repeats the same count of 4 rows that were refreshed above.
                Assert.Equal("4", (string)status["AdditionalInfo"]);
            }
        }

        [Fact]
        public void VisualNotification_RecordsAProcedureThatFailsOnTheCompanyAndTheJob()
        {
            using (StandIns standIns = new StandIns())
            {
                // With the suffix set to T9, the job calls eScheduler_InsertUpdateActHrs_T9, and
                // the error check below expects the run to fail on that procedure.
                standIns.Execute("JobLocalDB", "UPDATE ApplicationConfiguration SET ConfigValue = 'T9' WHERE ConfigKey = 'SPSuffix'");

                // The exit code stays 0 even though the work failed. The failure shows up only in
                // the job record, the company row and the posted status.
                Assert.Equal(0, standIns.Run("visualnotification", "escheduler").ExitCode);

                var run = RecordedRun(standIns, "visualnotification");
                Assert.Equal(0L, run["IsSuccessful"]);
                var company = standIns.Rows("JobLocalDB", "SELECT * FROM trnJobInformation WHERE eltaVexJobID = " + run["eltaVexJobID"]).Single();
                Assert.Contains("eScheduler_InsertUpdateActHrs_T9", (string)company["ErrorMessage"]);
                JToken status = PostedStatus(standIns);
                Assert.False((bool)status["IsJobCompleted"]);
                // The error message on the job record and on the posted status must be the same
                // text.
                Assert.Equal(run["ErrorMessage"], (string)status["ErrorMessage"]);
            }
        }

        [Fact]
        public void EInspectionPlusAnalytics_SavesTheAnswersMediaAndLinkedItemsOfSubmittedForms()
        {
            using (StandIns standIns = new StandIns())
            {
                Assert.Equal(0, standIns.Run("einspectionplusanalytics", "einspectionplus").ExitCode);

                var media = standIns.Rows("eInspectionPlusAnalyser", "SELECT * FROM Analyser_MediaDetails ORDER BY ResponseLinesID");
                Assert.Equal(new[] { 2001L, 2002L }, media.Select(row => (long)row["ResponseLinesID"]));
                // For transaction 2001, the company, service center and unit are filled into the
                // image path, which keeps its mix of forward slashes and backslashes as stored.
                Assert.Equal("data/einspectionplus/EV01/SC01/U500/checkin\\File\\Image\\", media[0]["ImageBasePath"]);
                Assert.Equal("http://127.0.0.1:18080/eforms/api/Report/", media[0]["ReportBasePath"]);

                // Question 103 yields one row per selected choice, so it appears twice. Question
                // 202 has an empty answer, which still gets a row.
                var answers = standIns.Rows("eInspectionPlusAnalyser", "SELECT * FROM Analyser_TransactionData WHERE QuestionId <> '0' ORDER BY TrnDtlId");
                Assert.Equal(new[] { "2001 101 1250", "2001 102 Yes", "2001 103 Head lights", "2001 103 Beacon", "2002 201 Minor wear", "2002 202 " },
                    answers.Select(row => row["ResponseLinesID"] + " " + row["QuestionId"] + " " + row["AnswerText"]));
                Assert.Equal("Forklift", answers[0]["ProductCategory"]);
                // Responses of transaction 2002 carry an empty product category, not null.
                Assert.Equal("", answers[4]["ProductCategory"]);
                Assert.Equal("checked all four", answers[1]["Comment"]);
                // Additional-info values are stored as rows of their own, with the key as question
                // text and the value as answer text.
                Assert.Contains(standIns.Rows("eInspectionPlusAnalyser", "SELECT * FROM Analyser_TransactionData WHERE ResponseLinesID = 2001 AND QuestionCategory = 'AdditionalInfo'"),
                    row => (string)row["QuestionText"] == "SONumber" && (string)row["AnswerText"] == "SWO005137");

                var linked = standIns.Rows("eInspectionPlusAnalyser", "SELECT * FROM Analyser_TransactionAttachmentData ORDER BY AttachmentId");
                // IsMissing is stored as the text "false" or "true", as the concatenation shows.
                Assert.Equal(new[] { "AT-01 false", "AT-02 true" }, linked.Select(row => row["SerialNo"] + " " + row["IsMissing"]));
                // Both linked items belong to the row of question 202, the sixth answer in
                // TrnDtlId order.
                Assert.All(linked, row => Assert.Equal(answers[5]["TrnDtlId"], row["TrnDtlId"]));
                Assert.Empty(standIns.Rows("eInspectionPlusAnalyser", "SELECT * FROM Analyser_ExceptionDetails"));

                Assert.Equal(1L, RecordedRun(standIns, "einspectionplusanalytics")["IsSuccessful"]);
                // The count "2" matches the two transactions, 2001 and 2002, processed above.
                Assert.Equal("2", (string)PostedStatus(standIns)["AdditionalInfo"]);
            }
        }

        [Fact]
        public void EInspectionPlusAnalytics_RecordsAnUnreadableTransactionAndGoesOnWithTheNext()
        {
            using (StandIns standIns = new StandIns())
            {
                // Transaction 1998 has an empty template object. Transaction 1999 has a null
                // templateId, which the assertions below expect to surface as an
                // InvalidCastException.
                standIns.Execute("eForms", "INSERT INTO eForms_Transaction (TransactionId, ModuleId, Company, ServiceCenter, MappingValue, TemplateJson, AdditionalInfo, IsSubmitted, ActivityTypeId, UserId, CreatedOn) VALUES "
                    + "(1998, 2, 'EV01', 'SC01', 'Forklift', '{}', '{}', 1, 2, 'tech1', getutcdate()),"
                    + "(1999, 2, 'EV01', 'SC01', 'Forklift*2', '{\"templateId\":null}', '{}', 1, 2, 'tech1', getutcdate())");

                Assert.Equal(0, standIns.Run("einspectionplusanalytics", "einspectionplus").ExitCode);

                var exceptions = standIns.Rows("eInspectionPlusAnalyser", "SELECT * FROM Analyser_ExceptionDetails ORDER BY ExceptionId");
                // Each bad transaction is recorded with its ID as the request data, in the order
                // it was met.
                Assert.Equal(new[] { "1998", "1999" }, exceptions.Select(row => (string)row["RequestData"]));
                Assert.Contains("InvalidCastException", (string)exceptions[1]["ExceptionType"]);
                // The good transactions are still saved after the bad ones, and the run as a whole
                // counts as successful.
                Assert.Equal(new[] { 2001L, 2002L }, standIns.Rows("eInspectionPlusAnalyser", "SELECT * FROM Analyser_MediaDetails ORDER BY ResponseLinesID").Select(row => (long)row["ResponseLinesID"]));
                Assert.Equal(1L, RecordedRun(standIns, "einspectionplusanalytics")["IsSuccessful"]);
            }
        }

        [Fact]
        public void DataArchive_ArchivesTheTransactionsOfOrdersNoLongerOpenAndMailsTheSummary()
        {
            using (StandIns standIns = new StandIns())
            {
                Assert.Equal(0, standIns.Run("dataarchive", "eservicetech").ExitCode);

                // Transactions 1002 and 1003 move to the archive table, and 1001 stays in the live
                // table.
                Assert.Equal(new[] { 1002L, 1003L }, standIns.Rows("eForms", "SELECT TransactionId FROM eForms_TransactionArchive ORDER BY TransactionId").Select(row => (long)row["TransactionId"]));
                Assert.Equal(new[] { 1001L }, standIns.Rows("eForms", "SELECT TransactionId FROM eForms_Transaction WHERE ModuleId = 1").Select(row => (long)row["TransactionId"]));
                string archiveLog = Directory.GetFiles(Path.Combine(standIns.RunFolder, "logs"), "DataArchive_eForms_eservicetech_*.txt").Single();
                // The archive log is pipe-separated: a header line, then one line per archived
                // transaction, with nothing else in the file.
                Assert.Equal(new[] { "TransactionId|Company|ServiceOrderSegment", "1002|EV01|SWO005150", "1003|EV01|SWO004900" }, File.ReadAllLines(archiveLog));

                JToken mail = standIns.Journal("smtp-mail").Single();
                // The subject is trimmed before it is compared, so surrounding whitespace does not
                // matter.
                Assert.Equal("eForms - Data Archival Job Status Report", ((string)mail["subject"]).Trim());
                // The archived count of 2 in the mail body matches the two rows moved above.
                Assert.Contains("Number of records archived: 2", (string)mail["bodyStart"]);
                Assert.Equal(Path.GetFileName(archiveLog), (string)mail["attachments"].Single()["name"]);
                Assert.Equal(1L, RecordedRun(standIns, "dataarchive")["IsSuccessful"]);
            }
        }

        [Fact]
        public void DataArchive_SummaryOfEachTenantCountsOnlyItsOwnRecords()
        {
            using (StandIns standIns = new StandIns())
            {
                // Copies tenant T1 as T2 with the same connection strings, so both tenants point
                // at the same databases.
                standIns.Execute("TenantDB", "INSERT INTO Tenant SELECT 'T2', TenantDesc, eServicePlusConnString, ERPConnString, eSchedulerConnString, eServiceTechConnString, eServiceJobConnString, HangFireConnString, XappsAuditConnString, eFormsConnString, eInspectionConnString, eInspectionPlusConnString, eInspectionPlusAnalyserConnString, XIConnString, e360ConnString, eWarehouseConnString, ExtendDbOwner, ExtendDbProvider, LocalDbOwner, LocalDbProvider, IDMDbOwner FROM Tenant WHERE TenantCode = 'T1'");
                // Tenants in this setting are separated by "|".
                standIns.Execute("JobLocalDB", "UPDATE ApplicationConfiguration SET ConfigValue = 'T1|T2' WHERE GroupType = 'dataarchive' AND ConfigKey = 'tenantcode'");

                Assert.Equal(0, standIns.Run("dataarchive", "eservicetech").ExitCode);

                List<JObject> mails = standIns.Journal("smtp-mail");
                Assert.Equal(2, mails.Count);
                Assert.Contains("Number of records archived: 2", (string)mails[0]["bodyStart"]);
                // T1 runs first and archives both records, so T2 finds nothing left. If the count
                // carried over between tenants, the second mail would also read 2.
                Assert.Contains("Number of records archived: 0", (string)mails[1]["bodyStart"]);
            }
        }

        [Fact]
        public void VisualNotification_StatusOfEachTenantShowsOnlyItsOwnFailure()
        {
            using (StandIns standIns = new StandIns())
            {
                // T9 is listed first and is expected to fail, and T1 after it is expected to
                // succeed. The status array follows this order.
                standIns.Execute("JobLocalDB", "UPDATE ApplicationConfiguration SET ConfigValue = 'T9|T1' WHERE GroupType = 'visualnotification' AND ConfigKey = 'tenantcode'");

                Assert.Equal(0, standIns.Run("visualnotification", "escheduler").ExitCode);

                JArray statuses = (JArray)standIns.Journal("jobstatus-add").Single()["body"];
                Assert.False((bool)statuses[0]["IsJobCompleted"]);
                Assert.NotNull((string)statuses[0]["ErrorMessage"]);
                Assert.True((bool)statuses[1]["IsJobCompleted"]);
                Assert.Equal("4", (string)statuses[1]["AdditionalInfo"]);
                // One failing tenant is enough to mark the whole run unsuccessful, even though T1
                // completed.
                Assert.Equal(0L, RecordedRun(standIns, "visualnotification")["IsSuccessful"]);
            }
        }

        [Fact]
        public void VisualNotification_ASettingThatFailsToLoadIsRecordedOnTheJob()
        {
            using (StandIns standIns = new StandIns())
            {
                // Adds an enablelogging row with value '1' to this job's group. The run is
                // expected to fail while loading it and to quote the value in its error.
                standIns.Execute("JobLocalDB", "INSERT INTO ApplicationConfiguration (ConfigKey, ConfigValue, GroupType, ApplicationName) VALUES ('enablelogging', '1', 'visualnotification', 'escheduler')");

                Assert.Equal(0, standIns.Run("visualnotification", "escheduler").ExitCode);

                var run = RecordedRun(standIns, "visualnotification");
                Assert.Equal(0L, run["IsSuccessful"]);
                Assert.Contains("'1'", (string)run["ErrorMessage"]);
            }
        }

        [Fact]
        public void EInspectionPlusAnalytics_CountsEveryCompanyAndReportsEachTenantsOwnFailure()
        {
            using (StandIns standIns = new StandIns())
            {
                // In one statement, sets the tenants to 'T9|T1' and the companies to the
                // comma-separated 'EV01,EV02'.
                standIns.Execute("JobLocalDB", "UPDATE ApplicationConfiguration SET ConfigValue = CASE ConfigKey WHEN 'tenantcode' THEN 'T9|T1' ELSE 'EV01,EV02' END WHERE GroupType = 'einspectionplusanalytics' AND ConfigKey IN ('tenantcode', 'Company')");
                // Copies 2001 and 2002 as 2004 (company EV01) and 2005 (company EV02). Each copy's
                // additional info holds only a serial number.
                standIns.Execute("eForms", "INSERT INTO eForms_Transaction (TransactionId, ModuleId, Company, ServiceCenter, MappingValue, TemplateJson, AdditionalInfo, IsSubmitted, ActivityTypeId, UserId, CreatedOn) "
                    + "SELECT TransactionId + 3, ModuleId, CASE TransactionId WHEN 2001 THEN 'EV01' ELSE 'EV02' END, ServiceCenter, MappingValue, TemplateJson, '{\"SerialNumber\":\"SN9\"}', IsSubmitted, ActivityTypeId, UserId, CreatedOn FROM eForms_Transaction WHERE TransactionId IN (2001, 2002)");

                Assert.Equal(0, standIns.Run("einspectionplusanalytics", "einspectionplus").ExitCode);

                // Transaction 2004 yields the same four answer rows as 2001: questions 101 and
                // 102, plus two choices for 103.
                Assert.Equal(4, standIns.Rows("eInspectionPlusAnalyser", "SELECT * FROM Analyser_TransactionData WHERE ResponseLinesID = 2004 AND QuestionId <> '0'").Count);
                // For the copied transaction, the image path keeps its company, service center and
                // unit placeholders unfilled.
                Assert.Equal("data/einspectionplus/{company}/{servicecenter}/{unitnumber}/checkin\\File\\Image\\", standIns.Rows("eInspectionPlusAnalyser", "SELECT * FROM Analyser_MediaDetails WHERE ResponseLinesID = 2004").Single()["ImageBasePath"]);
                JArray statuses = (JArray)standIns.Journal("jobstatus-add").Single()["body"];
                Assert.NotNull((string)statuses[0]["ErrorMessage"]);
                Assert.True((bool)statuses[1]["IsJobCompleted"]);
                // The count covers both companies, 2001, 2002, 2004 and 2005, which gives 4. The
                // failure of T9 is reported only in its own status.
                Assert.Equal("4", (string)statuses[1]["AdditionalInfo"]);
            }
        }

        [Fact]
        public void EmailManager_ReleasesTheAttachedFilesWhenTheMailIsNotSent()
        {
            string file = Path.GetTempFileName();
            // The second attachment points at a file that does not exist.
            List<FileAttachment> attachments = new List<FileAttachment> { new FileAttachment { filepath = file }, new FileAttachment { filepath = file + ".missing" } };

            // SendEmail is expected to return false for this server and these attachments.
            Assert.False(new EmailManager(new MailCredentials { Server = "127.0.0.1" }).SendEmail(new List<string> { "ops@eltavex.local" }, null, "Report", "body", "job@eltavex.local", attachments, true, "eltaVex"));
            // Opening the file with FileShare.None succeeds only if no handle to it remains open,
            // which proves the attachment was released.
            File.Open(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
            File.Delete(file);
        }
    }
}
