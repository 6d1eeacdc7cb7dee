/*
 * End-to-end tests of the idmupload and servicecheck jobs, plus one direct call to IDM.getPID.
 * Each test builds a StandIns, seeds queued files and DocumentUpload rows, starts the built
 * program through standIns.Run, then checks the requests in the journal, the rows left in
 * JobLocalDB and which queued files remain on disk. DocumentColumns and QueueDocument together
 * form one INSERT statement, QueuedFile gives the path the job reads, and Document reads back the
 * single row for a file name. Within a test, later runs see the database and files left by earlier
 * ones, so the assertions follow the order of the runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using eltaVex.Common.Entities;
using eltaVex.Helper.BusinessLogic;
using Newtonsoft.Json.Linq;
using Xunit;

namespace eltaVex.Tests
{
    /// <summary>
    /// xUnit runs tests that share a named collection one after another rather than in parallel, so
    /// tests in this collection never run at the same time.
    /// </summary>
    [Collection("stand-ins")]
    public class IdmJobsTests
    {
        /// <summary>
        /// Column list for a multi-row INSERT; each QueueDocument call supplies one parenthesised
        /// tuple in this column order, and callers join several tuples with commas.
        /// </summary>
        private const string DocumentColumns = "INSERT INTO DocumentUpload (FileName, FilePath, FileAttributeObj, ApplicationName, Status, Attempt, PId) VALUES ";
        /// <summary>
        /// Item JSON stored as FileAttributeObj; QueueDocument replaces only FILE with the file
        /// name, so BASE64STRING stays as written in the stored row.
        /// </summary>
        private const string ItemTemplate = "{\"item\":{\"entityName\":\"eServicePlus_Document\",\"attrs\":{\"attr\":[]},\"resrs\":{\"res\":[{\"filename\":\"FILE\",\"base64\":\"BASE64STRING\"}]}}}";

        /// <summary>
        /// The job reads FilePath + "\" + FileName; on Linux the backslash is part of the file name.
        /// </summary>
        private static string QueuedFile(StandIns standIns, string fileName)
        {
            // Creates the data folder so the write cannot fail on a missing directory; the
            // returned name itself contains "files\", so on Linux the file sits directly in data
            // rather than in a files subfolder.
            Directory.CreateDirectory(Path.Combine(standIns.RunFolder, "data"));
            return Path.Combine(standIns.RunFolder, "data/files\\" + fileName);
        }

        /// <summary>
        /// Builds one value tuple with FilePath 'data/files', so the job's FilePath + "\" +
        /// FileName is the same path QueuedFile writes; a null pid becomes SQL NULL, e.g. ("a.pdf",
        /// "eserviceplus", "open", 0) gives ('a.pdf', 'data/files', '{...a.pdf...}',
        /// 'eserviceplus', 'open', 0, NULL).
        /// </summary>
        private static string QueueDocument(string fileName, string app, string status, int attempt, string pid = null)
        {
            return "('" + fileName + "', 'data/files', '" + ItemTemplate.Replace("FILE", fileName) + "', '" + app + "', '" + status + "', " + attempt + ", "
                + (pid == null ? "NULL" : "'" + pid + "'") + ")";
        }

        /// <summary>
        /// Single throws unless exactly one row has that file name, so a missing or duplicated
        /// queue entry fails the test here.
        /// </summary>
        private static JObject Document(StandIns standIns, string fileName)
        {
            return JObject.FromObject(standIns.Rows("JobLocalDB", "SELECT * FROM DocumentUpload WHERE FileName = '" + fileName + "'").Single());
        }

        [Fact]
        public void IdmUpload_UploadsTheQueuedDocumentsOfEachAppAcknowledgesThemAndSavesTheirStatus()
        {
            using (StandIns standIns = new StandIns())
            {
                // Only the files are written; this test inserts no DocumentUpload rows for these
                // names, yet Document later finds exactly one row for each.
                File.WriteAllText(QueuedFile(standIns, "inspection_1001.jpg"), "inspection image");
                File.WriteAllText(QueuedFile(standIns, "signoff_SWO005137_1.pdf"), "signoff");

                // One run per app; the journal and acknowledgement assertions below expect the
                // einspection requests before the eservicetech ones.
                Assert.Equal(0, standIns.Run("idmupload", "einspection").ExitCode);
                Assert.Equal(0, standIns.Run("idmupload", "eservicetech").ExitCode);

                var created = standIns.Journal("idm-items-create");
                // The base64 payloads of the created items, in request order, must equal these two
                // values, the first for the einspection file and the second for the eservicetech
                // file.
                Assert.Equal(new[] { "aW5zcGVjdGlvbiBpbWFnZQ==", "c2lnbm9mZg==" }, created.Select(c => (string)c["body"]["item"]["resrs"]["res"][0]["base64"]));
                // The sequences are compared in order, so there is one token fetch per created
                // item and each create carries the bearer token returned by the matching fetch.
                Assert.Equal(standIns.Journal("idm-getaccesstoken").Select(t => "Bearer " + t["response"]["body"]["access_token"]), created.Select(c => (string)c["headers"]["Authorization"]));
                foreach (string fileName in new[] { "inspection_1001.jpg", "signoff_SWO005137_1.pdf" })
                {
                    JObject document = Document(standIns, fileName);
                    Assert.Equal("uploaded", (string)document["Status"]);
                    Assert.Equal(1, (int)document["Attempt"]);
                    Assert.Equal(1, (int)document["SentAck"]);
                    // The pid comes from the create response whose filename matches, and it must
                    // equal both the row's PId and the pId sent in that file's acknowledgement.
                    string pid = (string)created.Single(c => (string)c["response"]["body"][0]["filename"] == fileName)["response"]["body"][0]["pid"];
                    Assert.Equal(pid, (string)document["PId"]);
                    Assert.Equal(pid, (string)standIns.Journal("ack").Single(a => (string)a["body"]["fileName"] == fileName)["body"]["pId"]);
                }
                // Exactly two acknowledgements, one per app path, in run order.
                Assert.Equal(new[] { "/ack/einspection", "/ack/eservicetech" }, standIns.Journal("ack").Select(a => (string)a["path"]));
                // After upload the einspection file stays on disk while the eservicetech file is
                // gone.
                Assert.True(File.Exists(QueuedFile(standIns, "inspection_1001.jpg")));
                Assert.False(File.Exists(QueuedFile(standIns, "signoff_SWO005137_1.pdf")));

                // A document that already has a pid goes to IDM as a new version of that item;
                // eserviceplus deletes its file too.
                string signoffPid = (string)Document(standIns, "signoff_SWO005137_1.pdf")["PId"];
                File.WriteAllText(QueuedFile(standIns, "signoff_v2.pdf"), "signoff v2");
                standIns.Execute("JobLocalDB", DocumentColumns + QueueDocument("signoff_v2.pdf", "eserviceplus", "open", 0, signoffPid));

                Assert.Equal(0, standIns.Run("idmupload", "eserviceplus").ExitCode);

                // Single requires exactly one update request; it must be a PUT to the item's own
                // path, and the response reports version 2.
                JObject updated = standIns.Journal("idm-items-update").Single();
                Assert.Equal("PUT", (string)updated["method"]);
                Assert.Contains("/items/" + signoffPid + "?", (string)updated["path"]);
                Assert.Equal(2, (int)updated["response"]["body"][0]["version"]);
                Assert.Equal("uploaded", (string)Document(standIns, "signoff_v2.pdf")["Status"]);
                Assert.False(File.Exists(QueuedFile(standIns, "signoff_v2.pdf")));

                // Each job-status post has a single-element body; the three posts, read in the
                // order of the three runs, carry ProductID 2, 5 and 1, and every one has JobID 1
                // and is completed.
                var statuses = standIns.Journal("jobstatus-add").Select(s => s["body"].Single()).ToList();
                Assert.Equal(new[] { 2, 5, 1 }, statuses.Select(s => (int)s["ProductID"]));
                Assert.All(statuses, s => Assert.True((int)s["JobID"] == 1 && (bool)s["IsJobCompleted"]));
                // One completed, successful trneToolsJob row per idmupload run, three in all.
                Assert.Equal(3, standIns.Rows("JobLocalDB", "SELECT * FROM trneToolsJob WHERE JobName = 'idmupload' AND IsJobCompleted = 1 AND IsSuccessful = 1").Count);
            }
        }

        [Fact]
        public void IdmUpload_MarksDocumentsItCannotUploadFailedAndCountsTheirAttempts()
        {
            using (StandIns standIns = new StandIns())
            {
                // Three rows whose files were never written: a first try (attempt 0), a row at
                // attempt 3 and a row already at attempt 4.
                standIns.Execute("JobLocalDB", DocumentColumns
                    + QueueDocument("missing_first.pdf", "eserviceplus", "open", 0) + ", "
                    + QueueDocument("missing_last.pdf", "eserviceplus", "failed", 3) + ", "
                    + QueueDocument("missing_given_up.pdf", "eserviceplus", "failed", 4));

                // The process exits 0 even though every document fails; the failures show only in
                // the rows, the mail and the status post.
                Assert.Equal(0, standIns.Run("idmupload", "eserviceplus").ExitCode);

                // The missing file turns the row failed, raises Attempt from 0 to 1, and the
                // message names the path with its backslash.
                JObject first = Document(standIns, "missing_first.pdf");
                Assert.Equal("failed", (string)first["Status"]);
                Assert.Equal(1, (int)first["Attempt"]);
                Assert.Contains("files\\missing_first.pdf", (string)first["Message"]);
                // Attempt 3 rises to 4, while the row already at 4 keeps 4.
                JObject last = Document(standIns, "missing_last.pdf");
                Assert.Equal("failed", (string)last["Status"]);
                Assert.Equal(4, (int)last["Attempt"]);
                Assert.Equal(4, (int)Document(standIns, "missing_given_up.pdf")["Attempt"]);
                // No request is journalled under idm-items, since no file could be read.
                Assert.Empty(standIns.Journal("idm-items"));
                // Only the last allowed attempt mails the error.
                Assert.Contains("missing_last.pdf", (string)standIns.Journal("smtp").Single()["bodyStart"]);
                // A run in which every document failed still posts the job as completed.
                Assert.True((bool)standIns.Journal("jobstatus-add").Single()["body"][0]["IsJobCompleted"]);

                // Without an IDM token the whole batch is marked failed; its attempts are not counted.
                standIns.Execute("JobLocalDB", "UPDATE ApplicationConfiguration SET ConfigValue = 'http://127.0.0.1:1/idm/' WHERE ConfigKey = 'IDMservice' AND GroupType = 'idmupload'");

                Assert.Equal(0, standIns.Run("idmupload", "eserviceplus").ExitCode);

                // Status stays failed and Attempt stays 1 while Message now holds the connection
                // error.
                first = Document(standIns, "missing_first.pdf");
                Assert.Equal("failed", (string)first["Status"]);
                Assert.Equal(1, (int)first["Attempt"]);
                Assert.Contains("Connection refused", (string)first["Message"]);
                // The newest status post reports the run as not completed with the same error, and
                // the newest trneToolsJob row, found by the highest eltaVexJobID, is not
                // successful.
                JToken status = standIns.Journal("jobstatus-add").Last()["body"][0];
                Assert.False((bool)status["IsJobCompleted"]);
                Assert.Contains("Connection refused", (string)status["ErrorMessage"]);
                Assert.Equal(0L, standIns.Rows("JobLocalDB", "SELECT IsSuccessful FROM trneToolsJob ORDER BY eltaVexJobID DESC").First()["IsSuccessful"]);
            }
        }

        [Fact]
        public void ServiceCheck_PostsWhetherIdmGivesATokenAndAnswersTheSearch()
        {
            using (StandIns standIns = new StandIns())
            {
                // With the seeded settings the check fetches one token and then searches IDM for
                // dummy.jpg using that token.
                Assert.Equal(0, standIns.Run("servicecheck", "idm").ExitCode);

                JObject search = standIns.Journal("idm-items-search").Single();
                Assert.Equal("Bearer " + standIns.Journal("idm-getaccesstoken").Single()["response"]["body"]["access_token"], (string)search["headers"]["Authorization"]);
                Assert.Equal("dummy.jpg", (string)search["body"]["queries"]["query"][0]["arguments"]["argument"][0]["value"]);
                // One collective post: FirstObj holds the service check (valid token, service
                // running) and SecondObj the job status for JobID 2, completed.
                JToken posted = standIns.Journal("serviceavailability-collectiveadd").Single()["body"];
                Assert.True((bool)posted["FirstObj"][0]["IsValidToken"]);
                Assert.True((bool)posted["FirstObj"][0]["IsServiceRunning"]);
                Assert.Equal(2, (int)posted["SecondObj"][0]["JobID"]);
                Assert.True((bool)posted["SecondObj"][0]["IsJobCompleted"]);

                // A token but no search answer: the service is posted as not running, the run as failed.
                standIns.Execute("JobLocalDB", "UPDATE ApplicationConfiguration SET ConfigValue = 'http://127.0.0.1:1/idm/' WHERE ConfigKey = 'IDMinforService' AND GroupType = 'servicecheck'");

                // Only the search setting now refuses connections while the token setting is
                // untouched, so the token stays valid but the service counts as not running.
                Assert.Equal(0, standIns.Run("servicecheck", "idm").ExitCode);

                posted = standIns.Journal("serviceavailability-collectiveadd").Last()["body"];
                Assert.True((bool)posted["FirstObj"][0]["IsValidToken"]);
                Assert.False((bool)posted["FirstObj"][0]["IsServiceRunning"]);
                Assert.False((bool)posted["SecondObj"][0]["IsJobCompleted"]);
                // Two servicecheck rows in run order, the first successful and the second not.
                Assert.Equal(new[] { 1L, 0L }, standIns.Rows("JobLocalDB", "SELECT IsSuccessful FROM trneToolsJob WHERE JobName = 'servicecheck' ORDER BY eltaVexJobID").Select(r => (long)r["IsSuccessful"]));
            }
        }

        [Fact]
        public void IdmUpload_KeepsTheFileOfAFailedNewVersion()
        {
            using (StandIns standIns = new StandIns())
            {
                File.WriteAllText(QueuedFile(standIns, "signoff_v2.pdf"), "signoff v2");
                // Queues a new version under a pid that no create in this run returned.
                standIns.Execute("JobLocalDB", DocumentColumns + QueueDocument("signoff_v2.pdf", "eserviceplus", "open", 0, "eServicePlus_Document-9-1-LATEST"));

                Assert.Equal(0, standIns.Run("idmupload", "eserviceplus").ExitCode);

                // The upload ends failed and, unlike a successful eserviceplus upload, the queued
                // file stays on disk.
                Assert.Equal("failed", (string)Document(standIns, "signoff_v2.pdf")["Status"]);
                Assert.True(File.Exists(QueuedFile(standIns, "signoff_v2.pdf")));
            }
        }

        [Fact]
        public void GetPID_TakesTheItemOfThatFileNameOnly()
        {
            // The two names differ only by a prefix and the longer one comes first, so getPID must
            // match the whole name rather than a suffix; "old_signoff_SWO005137_1.pdf" ends with
            // the searched name but is not taken.
            var items = new List<Item> { new Item { pid = "Doc-1", filename = "old_signoff_SWO005137_1.pdf" }, new Item { pid = "Doc-2", filename = "signoff_SWO005137_1.pdf" } };

            Assert.Equal("Doc-2", new IDM().getPID("signoff_SWO005137_1.pdf", items));
        }
    }
}
