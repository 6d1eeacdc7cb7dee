/*
 * Checks the transactioncount and documentcount jobs by seeding rows for company EV09 into one app
 * database, running the job for that app, and reading the count rows the job posts. PostedCounts
 * runs the job, requires a single collectiveadd post whose tenant status is completed, and returns
 * only the EV09 rows. TransactionCounts turns those rows into sorted text so a whole result can be
 * compared in one assertion. The shared row constants let three apps be checked against the same
 * expected counts. The last test breaks the "day" setting to check how a setup failure is
 * reported.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace eltaVex.Tests
{
    /// <summary>
    /// transactioncount and documentcount per app: rows of company EV09 are put in the tenant's
    /// product database (config "day" = 7), and the counts posted to the analytics API are checked.
    /// </summary>
    [Collection("stand-ins")]
    public class CountJobsTests
    {
        // EV09: Check-In (form 1) twice at SC05 with two images and a video, an Inspection (form 2)
        // with an empty service centre (user 9 is at SC06) and an image; an open Check-In and one
        // ten days old are not counted.
        private const string InspectionRows =
            "INSERT INTO users (userid, UserName, ServiceCenterCode) VALUES (9, 'tech9', 'SC06');"
            + "INSERT INTO responselines (responselinesid, customermasterid, FormMasterID, servicecenter, userid, isactive, createdon) VALUES"
            + " (2001, 'EV09', 1, 'SC05', 9, 0, dateadd(day, -1, getutcdate())), (2002, 'EV09', 1, 'SC05', 9, 0, dateadd(day, -2, getutcdate())),"
            + " (2003, 'EV09', 2, '', 9, 0, dateadd(day, -1, getutcdate())), (2004, 'EV09', 1, 'SC05', 9, 1, getutcdate()),"
            + " (2005, 'EV09', 1, 'SC05', 9, 0, dateadd(day, -10, getutcdate()));"
            + "INSERT INTO photo (responselinesid, filetype) VALUES (2001, 'image'), (2001, 'image'), (2002, 'video'), (2003, 'image'), (2005, 'image');";

        // EV09: two allocations and a deallocation at SC05, an allocation at SC06, and a
        // reallocation ten days old.
        private const string AssignmentValues =
            " ('EV09', 'SC05', 'SWO9001', 1, 'EMP09', 'Alloc', dateadd(day, -1, getutcdate())), ('EV09', 'SC05', 'SWO9002', 1, 'EMP09', 'Alloc', dateadd(day, -2, getutcdate())),"
            + " ('EV09', 'SC05', 'SWO9001', 1, 'EMP09', 'Dealloc', dateadd(hour, -1, getutcdate())), ('EV09', 'SC06', 'SWO9003', 1, 'EMP09', 'Alloc', dateadd(day, -1, getutcdate())),"
            + " ('EV09', 'SC05', 'SWO9004', 1, 'EMP09', 'Realloc', dateadd(day, -10, getutcdate()))";

        /// <summary>
        /// Column list for the assignment-log table used by eScheduler and eServiceTech.
        /// eServicePlus writes a different table with four more columns, so its test builds its own
        /// insert.
        /// </summary>
        private const string AssignmentLogInsert = "INSERT INTO eInfra_AssignmentLog (Company, ServiceCenter, ServiceOrder, SegmentNo, EmployeeCode, [Action], CreatedOn) VALUES";

        /// <summary>
        /// Runs the job and returns the posted count rows of company EV09, after checking that the
        /// tenant's status went with them as completed.
        /// </summary>
        private static List<JToken> PostedCounts(StandIns standIns, string job, string app)
        {
            // Exit code 0 alone does not prove success, because the setup-failure test also exits
            // with 0. The completed flag checked below is what shows the tenant succeeded.
            Assert.Equal(0, standIns.Run(job, app).ExitCode);
            // Single fails the test unless exactly one collectiveadd post was recorded for this
            // job. That post carries the count rows in FirstObj and the tenant status in
            // SecondObj.
            JToken body = standIns.Journal(job + "-collectiveadd").Single()["body"];
            JToken status = body["SecondObj"].Single();
            // The tenant's ErrorMessage is the assertion message, so a failing run shows the job's
            // own error text.
            Assert.True((bool)status["IsJobCompleted"], (string)status["ErrorMessage"]);
            // Rows of any other company in the same post are dropped, so only the EV09 rows seeded
            // by each test are compared.
            return body["FirstObj"].Where(count => (string)count["Company"] == "EV09").ToList();
        }

        private static string[] TransactionCounts(List<JToken> counts)
        {
            // Each row becomes "ServiceCenter TransactionID: CountValue", and the list is sorted
            // so the comparison does not depend on the order of the post. For example, SC05, form
            // 1, count 2 gives "SC05 1: 2".
            return counts.Select(count => count["ServiceCenter"] + " " + count["TransactionID"] + ": " + count["CountValue"]).OrderBy(text => text).ToArray();
        }

        [Fact]
        public void TransactionCount_eInspection_CountsSubmittedTransactionsPerServiceCenterAndForm()
        {
            using (StandIns standIns = new StandIns())
            {
                standIns.Execute("eInspection", InspectionRows);

                List<JToken> counts = PostedCounts(standIns, "transactioncount", "einspection");

                // Rows 2001 and 2002 are closed form-1 Check-Ins at SC05 within the window, giving
                // "SC05 1: 2". Row 2003 has an empty service centre and counts under its user's
                // SC06. Row 2004 is still active and row 2005 is outside the 7-day window, so
                // neither is counted.
                Assert.Equal(new[] { "SC05 1: 2", "SC06 2: 1" }, TransactionCounts(counts));
                // Every row carries the configured window of 7 days, not the age of the rows.
                Assert.All(counts, count => Assert.Equal(7, (int)count["PeriodInDays"]));
            }
        }

        [Fact]
        public void DocumentCount_eInspection_CountsTransactionsPhotosAndVideosPerServiceCenterAndForm()
        {
            using (StandIns standIns = new StandIns())
            {
                standIns.Execute("eInspection", InspectionRows);

                List<JToken> counts = PostedCounts(standIns, "documentcount", "einspection");

                // SC05 has two transactions (2001, 2002), two images from 2001 and one video from
                // 2002. SC06 gets row 2003 with its one image. The image of the ten-day-old row
                // 2005 is left out, as are any photos of the open row.
                Assert.Equal(new[] { "SC05 2 2 1", "SC06 1 1 0" }, counts.Select(count => count["ServiceCenter"] + " " + count["DocValue"] + " " + count["ImageValue"] + " " + count["VideoValue"]).OrderBy(text => text));
            }
        }

        [Fact]
        public void TransactionCount_eScheduler_CountsEachActionPerServiceCenter()
        {
            using (StandIns standIns = new StandIns())
            {
                standIns.Execute("eScheduler", AssignmentLogInsert + AssignmentValues);

                // Within the window, SC05 has two allocations and one deallocation, so its two
                // transaction IDs carry 2 and 1. SC06 has a single allocation. The ten-day-old
                // reallocation drops out, which leaves no third ID at SC05.
                Assert.Equal(new[] { "SC05 5: 2", "SC05 6: 1", "SC06 5: 1" }, TransactionCounts(PostedCounts(standIns, "transactioncount", "escheduler")));
            }
        }

        [Fact]
        public void TransactionCount_eServicePlus_CountsEachActionOfTheDayWindowPerServiceCenter()
        {
            using (StandIns standIns = new StandIns())
            {
                // Each of the five tuples ends in "getutcdate()))". The Replace inserts LineNo 1,
                // start and end dates of now, and ActivityHours 0 before the closing parenthesis,
                // so the same rows fit trnAssignmentLog and the expected counts stay unchanged.
                standIns.Execute("eServicePlus", "INSERT INTO trnAssignmentLog (Company, ServiceCenter, ServiceOrder, SegmentNo, EmployeeCode, [Action], CreatedOn, [LineNo], AssignmentStartDate, AssignmentEndDate, ActivityHours) VALUES"
                    + AssignmentValues.Replace("getutcdate()))", "getutcdate()), 1, getutcdate(), getutcdate(), 0)"));

                Assert.Equal(new[] { "SC05 5: 2", "SC05 6: 1", "SC06 5: 1" }, TransactionCounts(PostedCounts(standIns, "transactioncount", "eserviceplus")));
            }
        }

        [Fact]
        public void TransactionCount_eServiceTech_CountsEachActionPerServiceCenter()
        {
            using (StandIns standIns = new StandIns())
            {
                // The table is emptied first, so the counts come only from the five rows inserted
                // here.
                standIns.Execute("eServiceTech", "DELETE FROM eInfra_AssignmentLog;" + AssignmentLogInsert + AssignmentValues);

                Assert.Equal(new[] { "SC05 5: 2", "SC05 6: 1", "SC06 5: 1" }, TransactionCounts(PostedCounts(standIns, "transactioncount", "eservicetech")));
            }
        }

        [Fact]
        public void DocumentCount_eServiceTech_SortsFileTypesIntoImageDocumentVideoAndOther()
        {
            using (StandIns standIns = new StandIns())
            {
                standIns.Execute("eServiceTech", "INSERT INTO eServicetech_filedetails (FileName, FileType, Company, DateUploaded) VALUES"
                    + " ('a.jpg', 'Images', 'EV09', getutcdate()), ('b.jpg', 'travel', 'EV09', getutcdate()), ('c.pdf', 'signoffs', 'EV09', getutcdate()),"
                    + " ('d.mp4', 'videos', 'EV09', getutcdate()), ('e.txt', 'others', 'EV09', getutcdate()), ('f.zip', 'archive', 'EV09', getutcdate()),"
                    + " ('g.jpg', 'image', 'EV09', dateadd(day, -10, getutcdate()))");

                JToken count = PostedCounts(standIns, "documentcount", "eservicetech").Single();

                // The six recent rows yield the counts 2, 1, 1 and 1, which add up to 5. The
                // ten-day-old 'image' row is outside the window and adds nothing.
                Assert.Equal(new[] { 2, 1, 1, 1 }, new[] { "ImageValue", "DocValue", "VideoValue", "OtherValue" }.Select(name => (int)count[name]));
            }
        }

        [Fact]
        public void DocumentCount_LogsAndMailsAFailureOfItsSetup()
        {
            using (StandIns standIns = new StandIns())
            {
                // A window value that cannot be parsed makes the job's setup fail before any
                // counting.
                standIns.Execute("JobLocalDB", "UPDATE ApplicationConfiguration SET ConfigValue = 'seven' WHERE ConfigKey = 'day' AND GroupType = 'documentcount'");

                // The job still exits with 0, so the failure shows only in the mail and the log.
                Assert.Equal(0, standIns.Run("documentcount", "einspection").ExitCode);

                Assert.StartsWith("Error while excecuting  einspection documentcount", (string)standIns.Journal("smtp-mail").Single()["subject"]);
                // The log must contain the parse error for the text 'seven'.
                Assert.Contains("The input string 'seven' was not in a correct format", standIns.Log());
            }
        }
    }
}
