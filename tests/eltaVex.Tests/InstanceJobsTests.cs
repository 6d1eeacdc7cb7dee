/*
 * Tests of the instancepush, instancedump and apiavailibilityarchive jobs, each run as a separate
 * process through StandIns. A test adjusts ApplicationConfiguration or seeds trneToolsJob and
 * trnJobInformation rows, runs the job, then reads what it posted from the journal.
 * AssertRunRecorded then checks the row each job writes for its own run: exactly one trneToolsJob
 * row for the job name, completed and successful, with a given number of trnJobInformation rows
 * linked by eltaVexJobID.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace eltaVex.Tests
{
    [Collection("stand-ins")]
    public class InstanceJobsTests
    {
        /// <summary>
        /// Column list for seeding earlier runs; ExcecutionDateTime uses SQL Server dateadd on
        /// getutcdate so each row sits a fixed span before the job runs.
        /// </summary>
        private const string ToolsJobColumns = "INSERT INTO trneToolsJob (JobName, ProductName, ProductType, ProductTeam, ExcecutionDateTime, IsJobCompleted, IsSuccessful, JobType) VALUES ";

        private static JArray PostedStatuses(StandIns standIns)
        {
            // Single requires exactly one bulk save, and its body must be a JSON array of
            // statuses.
            return (JArray)standIns.Journal("jobstatus-bulksave").Single()["body"];
        }

        private static void AssertRunRecorded(StandIns standIns, string job, int jobInformationRows = 1)
        {
            // Single fails the test if the job recorded no run or more than one; the flags are
            // read back as long values, hence 1L.
            var run = standIns.Rows("JobLocalDB", "SELECT * FROM trneToolsJob WHERE JobName = '" + job + "'").Single();
            Assert.Equal(1L, run["IsJobCompleted"]);
            Assert.Equal(1L, run["IsSuccessful"]);
            // The default of 1 fits the instance jobs; apiavailibilityarchive passes 0.
            Assert.Equal(jobInformationRows, standIns.Rows("JobLocalDB", "SELECT * FROM trnJobInformation WHERE eltaVexJobID = " + run["eltaVexJobID"]).Count);
        }

        [Fact]
        public void InstancePush_PostsTheLatestRunOfEachListedJobAndItsOwnStatus()
        {
            using (StandIns standIns = new StandIns())
            {
                // With only job 4 listed, the post holds two statuses: job 4's and one with JobID
                // 15.
                standIns.Execute("JobLocalDB", "UPDATE ApplicationConfiguration SET ConfigValue = '4' WHERE ConfigKey = 'instancepushjoblist'");
                // Two notclockedout runs, three and two hours ago, which get eltaVexJobIDs 1 and
                // 2; the newer one is unsuccessful.
                standIns.Execute("JobLocalDB", ToolsJobColumns
                    + "('notclockedout', 'eservicetech', 'app', 'xapps', dateadd(hour, -3, getutcdate()), 1, 1, 'analytical'),"
                    + "('notclockedout', 'eservicetech', 'app', 'xapps', dateadd(hour, -2, getutcdate()), 1, 0, 'analytical')");
                // Attaches a tenant error to run 2, the newer one, which the post must carry as
                // job 4's ErrorMessage.
                standIns.Execute("JobLocalDB", "INSERT INTO trnJobInformation (StartUTCTime, TenantCode, ErrorMessage, eltaVexJobID, JobName) VALUES (getutcdate(), 'T1', 'tenant T1 failed', 2, 'notclockedout')");

                Assert.Equal(0, standIns.Run("instancepush", "eservicejob").ExitCode);

                JArray statuses = PostedStatuses(standIns);
                Assert.Equal(2, statuses.Count);
                // Only the latest run of job 4 is posted: eltaVexJobID 2, ProductID 5, with the
                // tenant error.
                JToken latest = statuses.Single(s => (int)s["JobID"] == 4);
                Assert.Equal(2, (int)latest["eltaVexJobID"]);
                Assert.Equal(5, (int)latest["ProductID"]);
                Assert.Equal("tenant T1 failed", (string)latest["ErrorMessage"]);
                JToken own = statuses.Single(s => (int)s["JobID"] == 15);
                Assert.True((bool)own["IsJobCompleted"]);
                Assert.Equal("Eltavex Demo", (string)own["Customer"]);
                AssertRunRecorded(standIns, "instancepush");
            }
        }

        [Fact]
        public void InstanceDump_PostsTheRunsInsideItsWindowOnly()
        {
            using (StandIns standIns = new StandIns())
            {
                // Lists jobs 4 and 17 for this run.
                standIns.Execute("JobLocalDB", "UPDATE ApplicationConfiguration SET ConfigValue = '4,17' WHERE ConfigKey = 'instancepushjoblist'");
                // Job 4 ran two days and one hour ago, job 17 five hours ago; the two-day-old run
                // (id 1) lies outside the window, leaving runs 2 and 3.
                standIns.Execute("JobLocalDB", ToolsJobColumns
                    + "('notclockedout', 'eservicetech', 'app', 'xapps', dateadd(day, -2, getutcdate()), 1, 1, 'analytical'),"
                    + "('notclockedout', 'eservicetech', 'app', 'xapps', dateadd(hour, -1, getutcdate()), 1, 1, 'analytical'),"
                    + "('documentcount', 'einspection', 'app', 'xapps', dateadd(hour, -5, getutcdate()), 1, 1, 'analytical')");

                Assert.Equal(0, standIns.Run("instancedump", "eservicejob").ExitCode);

                JArray statuses = PostedStatuses(standIns);
                // Statuses with JobID 16 are set aside; the rest are sorted because their order is
                // not asserted, and they must be runs 2 and 3.
                Assert.Equal(new[] { 2, 3 }, statuses.Where(s => (int)s["JobID"] != 16).Select(s => (int)s["eltaVexJobID"]).OrderBy(id => id));
                // Job 17's run, seeded for einspection, is posted with ProductID 2.
                Assert.Equal(2, (int)statuses.Single(s => (int)s["JobID"] == 17)["ProductID"]);
                AssertRunRecorded(standIns, "instancedump");
            }
        }

        [Fact]
        public void ApiAvailibilityArchive_PostsItsStatusToTheArchive()
        {
            using (StandIns standIns = new StandIns())
            {
                Assert.Equal(0, standIns.Run("apiavailibilityarchive", "eserviceanalytics").ExitCode);

                // Exactly one archive post whose body is a one-element array: JobID 14 and
                // ProductID 9.
                JToken posted = standIns.Journal("serviceavailability-archive").Single();
                JToken status = ((JArray)posted["body"]).Single();
                Assert.Equal(14, (int)status["JobID"]);
                Assert.Equal(9, (int)status["ProductID"]);
                // The response is compared as lowercased text, so either "True" or "true" passes.
                Assert.Equal("true", posted["response"]["body"].ToString().ToLower());
                AssertRunRecorded(standIns, "apiavailibilityarchive", 0);
            }
        }

        [Fact]
        public void ApiAvailibilityArchive_WhenTheServiceIsDown_RecordsTheErrorAndMailsTheLog()
        {
            using (StandIns standIns = new StandIns())
            {
                // Moves the eserviceanalytics base service to an endpoint that refuses
                // connections.
                standIns.Execute("JobLocalDB", "UPDATE ApplicationConfiguration SET ConfigValue = 'http://127.0.0.1:1/' WHERE ConfigKey = 'baseservice' AND ApplicationName = 'eserviceanalytics'");

                // The process still exits 0; the failure shows in the run row, the mail and the
                // log.
                Assert.Equal(0, standIns.Run("apiavailibilityarchive", "eserviceanalytics").ExitCode);

                var run = standIns.Rows("JobLocalDB", "SELECT * FROM trneToolsJob").Single();
                Assert.Equal(0L, run["IsSuccessful"]);
                Assert.Contains("refused", (string)run["ErrorMessage"]);
                // One mail whose subject names the archive job, with a .txt attachment, sent to
                // the configured operations recipient.
                JToken mail = standIns.Journal("smtp-mail").Single();
                Assert.StartsWith("Error in Archive-APIAvailibility Job", (string)mail["subject"]);
                Assert.EndsWith(".txt", (string)mail["attachments"][0]["name"]);
                Assert.Contains("ops@eltavex.local", mail.ToString());
                Assert.Contains("refused", standIns.Log());
            }
        }

        [Fact]
        public void InstancePush_WithoutItsEnvironmentSetting_RecordsTheFailedRun()
        {
            using (StandIns standIns = new StandIns())
            {
                // Removes the environment key for instancepush only, so the job fails on the
                // missing setting.
                standIns.Execute("JobLocalDB", "DELETE FROM ApplicationConfiguration WHERE ConfigKey = 'environment' AND GroupType = 'instancepush'");

                Assert.Equal(0, standIns.Run("instancepush", "eservicejob").ExitCode);

                // The single run row records IsSuccessful 0 and the log names the missing key.
                Assert.Equal(0L, standIns.Rows("JobLocalDB", "SELECT IsSuccessful FROM trneToolsJob").Single()["IsSuccessful"]);
                Assert.Contains("config key :environment missing", standIns.Log());
            }
        }
    }
}
