using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace eltaVex.Tests
{
    /// <summary>
    /// datadeletion: the folders are the relative config paths of Database/JobLocalDB.sql under
    /// the run folder; the code appends subfolders with "\\", which on Linux is part of a folder
    /// name (data/einspection/images\CompressedImage).
    /// </summary>
    [Collection("stand-ins")]
    public class DataDeletionJobsTests
    {
        private static string WriteFile(StandIns standIns, string path)
        {
            string file = Path.Combine(standIns.RunFolder, path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, new byte[2048]);
            return file;
        }

        private static void Seed(string seedFolder, string path, string json)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(seedFolder, path)));
            File.WriteAllText(Path.Combine(seedFolder, path), json);
        }

        private static JToken PostedDeletion(StandIns standIns)
        {
            return standIns.Journal("filedeletion-collectiveadd").Single()["body"];
        }

        [Fact]
        public void eInspection_DeletesEveryFileButThoseWaitingForUploadAndReportsThem()
        {
            using (StandIns standIns = new StandIns(seed => Seed(seed, "einspection/uploaded-files.EV01.json",
                "{\"reports\":[\"pending.pdf\"],\"images\":[\"pending.jpg\"],\"videos\":[\"pending.mp4\"]}")))
            {
                string[] gone =
                {
                    "data/einspection/images/old.jpg", "data/einspection/images\\CompressedImage/old.jpg",
                    "data/einspection/previewreports/old.pdf", "data/einspection/signatures/old.png",
                    "data/einspection/reports/old.pdf", "data/einspection/reports\\ReportWithServiceOrder/old.pdf",
                    "data/einspection/annotations/old.jpg", "data/einspection/videos/old.mp4",
                };
                string[] kept =
                {
                    "data/einspection/reports/pending.pdf", "data/einspection/reports\\ReportWithServiceOrder/pending.pdf",
                    "data/einspection/annotations/pending.jpg", "data/einspection/videos/pending.mp4",
                };
                string[] goneFiles = gone.Select(path => WriteFile(standIns, path)).ToArray();
                string[] keptFiles = kept.Select(path => WriteFile(standIns, path)).ToArray();

                Assert.Equal(0, standIns.Run("datadeletion", "einspection").ExitCode);

                Assert.All(goneFiles, file => Assert.False(File.Exists(file), file));
                Assert.All(keptFiles, file => Assert.True(File.Exists(file), file));
                JToken posted = PostedDeletion(standIns);
                JToken details = posted["FirstObj"].Single();
                Assert.Equal(12, (int)details["TotalFiles"]);
                Assert.Equal(8, (int)details["TotalDeletedFiles"]);
                Assert.Equal(24.0, (double)details["TotalFilesSize"]);
                Assert.Equal(16.0, (double)details["TotalDeletedFilesSize"]);
                Assert.Equal(1, (int)details["FileInfo"].Single(folder => (string)folder["Name"] == "Report")["DeletedFileCount"]);
                JToken status = posted["SecondObj"].Single();
                Assert.True((bool)status["IsJobCompleted"]);
                Assert.Equal("8", (string)status["AdditionalInfo"]);
                Assert.Contains("Number of files deleted: 8", (string)standIns.Journal("smtp-mail").Single()["bodyStart"]);
                var run = standIns.Rows("JobLocalDB", "SELECT * FROM trneToolsJob WHERE JobName = 'datadeletion'").Single();
                Assert.Equal(1L, run["IsSuccessful"]);
                Assert.Equal("16 KB", standIns.Rows("JobLocalDB", "SELECT ProccessedRowCount FROM trnJobInformation").Single()["ProccessedRowCount"]);
            }
        }

        [Fact]
        public void eInspection_KeepsReportsSavedOnLocalAndSparesNothingWithoutUploadByJob()
        {
            using (StandIns standIns = new StandIns(seed =>
            {
                Seed(seed, "einspection/applicationconfiguration.EV01.json",
                    "{\"EnableSaveReportOnLocal\":\"true\",\"IsIDMEnabled\":\"true\",\"EnableIDMUploadByJob\":\"false\"}");
                Seed(seed, "einspection/uploaded-files.EV01.json", "{\"videos\":[\"pending.mp4\"]}");
            }))
            {
                string report = WriteFile(standIns, "data/einspection/reports/old.pdf");
                string[] goneFiles = new[] { "images", "annotations", "previewreports", "signatures", "videos" }
                    .Select(folder => WriteFile(standIns, "data/einspection/" + folder + "/pending.mp4")).ToArray();

                Assert.Equal(0, standIns.Run("datadeletion", "einspection").ExitCode);

                Assert.True(File.Exists(report));
                Assert.All(goneFiles, file => Assert.False(File.Exists(file), file));
                Assert.Empty(standIns.Journal("get-uploaded-files"));
                Assert.DoesNotContain(PostedDeletion(standIns)["FirstObj"].Single()["FileInfo"], folder => (string)folder["Name"] == "Report");
            }
        }

        [Fact]
        public void eInspection_UnreachableServiceFailsTheRunAndStillReportsItsStatus()
        {
            using (StandIns standIns = new StandIns())
            {
                standIns.Execute("JobLocalDB", "UPDATE ApplicationConfiguration SET ConfigValue = 'http://127.0.0.1:18081/' WHERE ConfigKey = 'baseservice' AND ApplicationName = 'einspection'");
                string image = WriteFile(standIns, "data/einspection/images/old.jpg");

                standIns.Run("datadeletion", "einspection");

                Assert.True(File.Exists(image));
                JToken status = PostedDeletion(standIns)["SecondObj"].Single();
                Assert.False((bool)status["IsJobCompleted"]);
                Assert.False(string.IsNullOrEmpty((string)status["ErrorMessage"]));
                Assert.Equal(0L, standIns.Rows("JobLocalDB", "SELECT IsSuccessful FROM trneToolsJob").Single()["IsSuccessful"]);
            }
        }

        [Fact]
        public void eInspectionPlus_DeletesTheUploadedFilesAndAcknowledgesThemToEForms()
        {
            using (StandIns standIns = new StandIns(seed => Seed(seed, "eforms/uploaded-files.T1.json", @"{
                ""reports"": [{""FileId"":11, ""FileName"":""r1.pdf"", ""FileStagingPath"":""data/einspectionplus/reports/r1.pdf""}],
                ""documents"": [{""FileId"":21, ""FileName"":""d1.jpg"", ""FileStagingPath"":""data/einspectionplus/documents/d1.jpg""},
                                {""FileId"":22, ""FileName"":""missing.jpg"", ""FileStagingPath"":""data/einspectionplus/documents/missing.jpg""}]}")))
            {
                string[] goneFiles = { WriteFile(standIns, "data/einspectionplus/reports/r1.pdf"), WriteFile(standIns, "data/einspectionplus/documents/d1.jpg") };
                string[] keptFiles = { WriteFile(standIns, "data/einspectionplus/reports/r2.pdf"), WriteFile(standIns, "data/einspectionplus/documents/d2.jpg") };

                Assert.Equal(0, standIns.Run("datadeletion", "einspectionplus").ExitCode);

                Assert.All(goneFiles, file => Assert.False(File.Exists(file), file));
                Assert.All(keptFiles, file => Assert.True(File.Exists(file), file));
                Assert.Equal(new[] { "11", "21" }, standIns.Journal("acknowledgefiledeletedstatus").Select(ack => (string)ack["body"]["fileId"]));
                Assert.All(standIns.Journal("acknowledgefiledeletedstatus"), ack => Assert.Equal("T1", (string)ack["body"]["tenantCode"]));
                JToken posted = PostedDeletion(standIns);
                JToken details = posted["FirstObj"].Single();
                Assert.Equal(2, (int)details["TotalDeletedFiles"]);
                Assert.Equal(4.0, (double)details["TotalDeletedFilesSize"]);
                Assert.Equal(3, (int)details["ProductID"]);
                Assert.Equal("2", (string)posted["SecondObj"].Single()["AdditionalInfo"]);
                Assert.Contains("data delete in eForms app", (string)standIns.Journal("smtp-mail").Single()["subject"]);
            }
        }

        [Fact]
        public void eInspection_RecordsAFailedJobInfoRowAndStillReportsTheDeletion()
        {
            using (StandIns standIns = new StandIns())
            {
                standIns.Execute("JobLocalDB", "DROP TABLE trnJobInformation");

                Assert.Equal(0, standIns.Run("datadeletion", "einspection").ExitCode);

                Assert.Empty(PostedDeletion(standIns)["SecondObj"]);
                Assert.Contains("no such table: trnJobInformation", standIns.Log());
                Assert.Equal(new object[] { 0L, null }, standIns.Rows("JobLocalDB", "SELECT IsSuccessful, ErrorMessage FROM trneToolsJob").Single().Values);
            }
        }
    }
}
