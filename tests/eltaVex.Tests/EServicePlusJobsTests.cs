/*
 * Runs each eServicePlus job against the sample ERP and eServicePlus rows and checks the staging,
 * archive, alarm, employee and notification tables it writes. RunJob is the common path: it runs
 * the job, checks the trneToolsJob row, the single JobStatus/add post for the expected JobID and
 * the error-free trnJobInformation row, then returns MstSegmentData keyed by SONo. Tests change
 * rows or configuration with Execute before running, and some run the job directly to set a
 * culture or to check several tenants. Integer columns come back as long, hence the 1L and 0L
 * values.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace eltaVex.Tests
{
    /// <summary>
    /// The eServicePlus jobs on the sample rows of Database/ERP.sql and Database/eServicePlus.sql
    /// (company EV01, service centres SC01 and SC02, live status codes 1,2,3).
    /// </summary>
    [Collection("stand-ins")]
    public class EServicePlusJobsTests
    {
        /// <summary>
        /// Runs the job, checks that its run and its JobStatus/add post succeeded, and gives its
        /// staging rows and its trnJobInformation row.
        /// </summary>
        private static (Dictionary<string, Dictionary<string, object>> Segments, Dictionary<string, object> JobInformation) RunJob(StandIns standIns, string job, int jobId)
        {
            // The job is run for the eserviceplus app. A non-zero exit fails the test before any
            // row is read.
            Assert.Equal(0, standIns.Run(job, "eserviceplus").ExitCode);
            Dictionary<string, object> run = standIns.Rows("JobLocalDB", "SELECT * FROM trneToolsJob WHERE JobName = '" + job + "'").Single();
            Assert.Equal(1L, run["IsSuccessful"]);
            // The journal must hold exactly one jobstatus-add post, and its body must be an array
            // with exactly one status, so this helper suits single-tenant runs only.
            JToken status = ((JArray)standIns.Journal("jobstatus-add").Single()["body"]).Single();
            Assert.Equal(jobId, (int)status["JobID"]);
            Assert.True((bool)status["IsJobCompleted"]);
            // The trnJobInformation row is found through the eltaVexJobID of the run row, which
            // ties it to this run.
            Dictionary<string, object> jobInformation = standIns.Rows("JobLocalDB", "SELECT * FROM trnJobInformation WHERE eltaVexJobID = " + run["eltaVexJobID"]).Single();
            Assert.Null(jobInformation["ErrorMessage"]);
            // ToDictionary throws if two staging rows share an SONo, so each segment appears at
            // most once.
            Dictionary<string, Dictionary<string, object>> segments = standIns.Rows("eServicePlus", "SELECT * FROM MstSegmentData").ToDictionary(row => (string)row["SONo"]);
            return (segments, jobInformation);
        }

        [Fact]
        public void SyncStaging_UpdatesKnownSegmentsAndInsertsNewLiveOnes()
        {
            using (StandIns standIns = new StandIns())
            {
                var (segments, jobInformation) = RunJob(standIns, "syncstaging", 9);

                // SWO005137 is a known segment whose description is taken from the ERP and marked
                // as changed by "utility". SWO005141 takes its status code.
                Assert.Equal("Engine service (500 h)", segments["SWO005137"]["SegDesc"]);
                Assert.Equal("utility", segments["SWO005137"]["ModifiedBy"]);
                Assert.Equal(3L, segments["SWO005141"]["StatusCode"]);
                // SWO005160 is not yet in staging, so it is inserted with CreatedBy "utility".
                Assert.Equal("Open", segments["SWO005160"]["Status"]);
                Assert.Equal("utility", segments["SWO005160"]["CreatedBy"]);
                // SWO005150 stays unmodified, so only three segments are processed: two updated
                // and one inserted.
                Assert.Null(segments["SWO005150"]["ModifiedBy"]);
                Assert.Equal("3", jobInformation["ProccessedRowCount"]);
            }
        }

        [Fact]
        public void FetchSOSArchive_ArchivesClosedAndBlockedSegmentsAndDeletesThemFromStaging()
        {
            using (StandIns standIns = new StandIns())
            {
                // Blocking credit on SWO005141 makes it an archive candidate next to the closed
                // SWO005150.
                standIns.Execute("ERP", "UPDATE ERP_ServiceOrderSegment SET IsBlockedCredit = 1 WHERE SONo = 'SWO005141'");

                var (segments, jobInformation) = RunJob(standIns, "fetchsosarchive", 10);

                // Archived segments are deleted from staging, leaving only SWO005137.
                Assert.Equal(new[] { "SWO005137" }, segments.Keys);
                var archive = standIns.Rows("eServicePlus", "SELECT * FROM MstSegmentDataArchive").ToDictionary(row => (string)row["SONo"]);
                Assert.Equal(new[] { "SWO005141", "SWO005150" }, archive.Keys.OrderBy(key => key));
                // The archive row takes the ERP's closed status (code 9) and its address fields,
                // not the staging values.
                Assert.Equal(9L, archive["SWO005150"]["StatusCode"]);
                Assert.Equal("Closed", archive["SWO005150"]["Status"]);
                Assert.Equal("Springfield", archive["SWO005150"]["City"]);
                // The blocked segment carries its IsBlockedCredit flag and an archive date. Two
                // segments are archived, so the processed count is "2".
                Assert.Equal(1L, archive["SWO005141"]["IsBlockedCredit"]);
                Assert.NotNull(archive["SWO005141"]["ArchiveDate"]);
                Assert.Equal("2", jobInformation["ProccessedRowCount"]);
            }
        }

        [Fact]
        public void UpdateDesc_RefreshesTheDescriptionsOfLiveSegments()
        {
            using (StandIns standIns = new StandIns())
            {
                var (segments, jobInformation) = RunJob(standIns, "updatedesc", 11);

                // The equipment and model descriptions of all three live segments are refreshed
                // from the ERP, so the processed count is "3".
                Assert.Equal("Standby generator", segments["SWO005137"]["EquipDesc"]);
                Assert.Equal("C15 industrial engine", segments["SWO005137"]["ModelDesc"]);
                Assert.Equal("Crawler excavator", segments["SWO005141"]["EquipDesc"]);
                Assert.Equal("Loader", segments["SWO005150"]["EquipDesc"]);
                Assert.Equal("3", jobInformation["ProccessedRowCount"]);
            }
        }

        [Fact]
        public void NewColumn_FillsNewColumnsOfKnownLiveSegmentsOnly()
        {
            using (StandIns standIns = new StandIns())
            {
                var (segments, jobInformation) = RunJob(standIns, "newcolumn", 12);

                // No segment is added. SWO005150 stays without a service type, so only two of the
                // three segments get the new columns.
                Assert.Equal(3, segments.Count);
                Assert.Equal("FS", segments["SWO005137"]["ServiceTypeCode"]);
                Assert.Equal("Field service", segments["SWO005141"]["ServiceTypeDesc"]);
                Assert.Null(segments["SWO005150"]["ServiceTypeCode"]);
                Assert.Equal("2", jobInformation["ProccessedRowCount"]);
            }
        }

        [Fact]
        public void ExtractAlarmCode_SendsUnprocessedComplaintsAndStoresTheirAlarms()
        {
            using (StandIns standIns = new StandIns())
            {
                var (_, jobInformation) = RunJob(standIns, "extractalarmcode", 21);

                // Only the complaints of SWO005137 and SWO005141 go out in a single alarm-suggest
                // request.
                JArray sent = (JArray)standIns.Journal("alarm-suggest").Single()["body"]["segments"];
                Assert.Equal(new[] { "SWO005137", "SWO005141" }, sent.Select(segment => (string)segment["order"]));
                var alarms = standIns.Rows("eServicePlus", "SELECT * FROM mstSegmentTextAlarms").ToDictionary(row => (string)row["SONo"]);
                // Each stored alarm row is marked processed with RecordStatus 1.
                Assert.All(alarms.Values, row => Assert.Equal(1L, row["RecordStatus"]));
                // SWO005137 gets red and yellow but not green. SWO005141 gets yellow without red.
                Assert.Equal((1L, 1L, 0L), ((long)alarms["SWO005137"]["IsRedAlarm"], (long)alarms["SWO005137"]["IsYellowAlarm"], (long)alarms["SWO005137"]["IsGreenAlarm"]));
                Assert.Equal((0L, 1L), ((long)alarms["SWO005141"]["IsRedAlarm"], (long)alarms["SWO005141"]["IsYellowAlarm"]));
                JArray codes = (JArray)JObject.Parse((string)alarms["SWO005137"]["AlarmJson"])["complaint"]["alarmCodes"];
                // The stored AlarmJson keeps each code exactly as returned, parentheses included.
                Assert.Equal(new[] { "E101", "(E202)" }, codes.Select(code => (string)code["code"]));
                Assert.Equal("2", jobInformation["ProccessedRowCount"]);
            }
        }

        [Fact]
        public void SyncEmployeeName_UpdatesKnownEmployeesAndInsertsNewOnes()
        {
            using (StandIns standIns = new StandIns())
            {
                var (_, jobInformation) = RunJob(standIns, "syncemployeename", 13);

                var employees = standIns.Rows("eServicePlus", "SELECT * FROM MstEmployee").ToDictionary(row => (string)row["EmployeeCode"]);
                // EMP01 and EMP02 are known employees that get updated, and EMP03 is inserted.
                // That makes three processed.
                Assert.Equal(new[] { "EMP01", "EMP02", "EMP03" }, employees.Keys.OrderBy(key => key));
                Assert.Equal("Alex Tech", employees["EMP01"]["EmployeeName"]);
                Assert.Equal("utility", employees["EMP01"]["ModifiedBy"]);
                Assert.Equal("Kim Tech", employees["EMP03"]["EmployeeName"]);
                Assert.Equal("utility", employees["EMP03"]["CreatedBy"]);
                Assert.Equal("3", jobInformation["ProccessedRowCount"]);
            }
        }

        [Fact]
        public void EServicePlusNotif_QueuesMailsForTheMailJobAndTextsForTheSmsJob()
        {
            using (StandIns standIns = new StandIns())
            {
                // A pending text due five minutes ago, not summarized, sent to recipient kind 2
                // and tied to assignment log 1.
                standIns.Execute("eServicePlus", "INSERT INTO trnPendingNotificationLog (AssignmentLogId, CreatedBy, CreatedDate, ScheduleAt, IsSummarized, SendTo, NotifType) VALUES (1, 'test', getutcdate(), dateadd(minute, -5, getutcdate()), 0, 2, 'sms')");
                // The default sms template for recipient kind 2 matches the pending row above.
                // <%WorkOrder%> is replaced and the HTML tags are stripped in the text asserted
                // below.
                standIns.Execute("eServicePlus", "INSERT INTO trnNotifTemplateSetup (ModuleId, FunctionalPointId, IsDefault, Culture, Company, ServiceCenter, Type, SendToId, IsSummarized, Subject, Body, CreatedOn, IsDelete, IsActive) VALUES (1, 1, 1, 'en-US', 'all', 'all', 'sms', 2, 0, 'Assignment', '<p>Work order <%WorkOrder%> is yours</p>', getutcdate(), 0, 1)");

                RunJob(standIns, "eserviceplusnotif", 23);

                // Mails whose subject contains "-1" are keyed by recipient. The query fails on a
                // duplicate recipient, so each recipient gets one such mail.
                var queued = standIns.Rows("JobLocalDB", "SELECT * FROM Notification WHERE ApplicationName = 'eserviceplus' AND Subject LIKE '%-1%'").ToDictionary(row => (string)row["notificationTO"]);
                Assert.Equal(new[] { "tech1@eltavex.local", "tech2@eltavex.local" }, queued.Keys.OrderBy(key => key));
                // Every queued mail is an open HTML mail through servicemail for tenant T1, left
                // for the mail job to send.
                Assert.All(queued.Values, row => Assert.Equal(("mail", "servicemail", 1L, "open", "T1"), ((string)row["NotificationType"], (string)row["Vendor"], (long)row["IsBodyHtml"], (string)row["Status"], (string)row["TenantCode"])));
                Assert.Equal("Work order SWO005137-1 assigned", queued["tech1@eltavex.local"]["Subject"]);
                Assert.Equal("ops@eltavex.local", queued["tech1@eltavex.local"]["notificationCC"]);
                Assert.Contains("Job: Scheduled service (J100)", (string)queued["tech1@eltavex.local"]["Body"]);
                // The summary mail to the second technician lists SWO005141-1 and puts the
                // employee name and code in a centred table cell.
                Assert.Equal("Your new assignments (SWO005141-1)", queued["tech2@eltavex.local"]["Subject"]);
                Assert.Contains("<td align='Center'>Sam Tech (EMP02)</td>", (string)queued["tech2@eltavex.local"]["Body"]);
                Dictionary<string, object> text = standIns.Rows("JobLocalDB", "SELECT * FROM Notification WHERE ApplicationName = 'eserviceplus' AND NotificationType = 'sms'").Single();
                // Exactly one text is queued, with the template body filled in and its tags
                // removed.
                Assert.Equal(("twilio", "+15550111", "Work order SWO005137-1 is yours"), ((string)text["Vendor"], (string)text["notificationTO"], (string)text["Body"]));
            }
        }

        [Fact]
        public void FetchSOSArchive_ACompanyWithoutCandidatesArchivesNothing()
        {
            using (StandIns standIns = new StandIns())
            {
                // A company and service centre pair with no segments behind it.
                standIns.Execute("eServicePlus", "INSERT INTO MstCompanyAndServiceCenterDetail (UserId, Company, ServiceCenter, IsDelete) VALUES (0, 'EV02', 'SC09', 0)");

                Assert.Equal(0, standIns.Run("fetchsosarchive", "eserviceplus").ExitCode);

                // The empty company must not add an error to any job row.
                Assert.All(standIns.Rows("JobLocalDB", "SELECT ErrorMessage FROM trnJobInformation"), row => Assert.Null(row["ErrorMessage"]));
                // Archiving for EV01 goes on as usual, so only its closed segment is archived.
                Assert.Equal(new[] { "SWO005150" }, standIns.Rows("eServicePlus", "SELECT SONo FROM MstSegmentDataArchive").Select(row => (string)row["SONo"]));
            }
        }

        [Fact]
        public void ExtractAlarmCode_UnderACommaCultureSavesTheLastPartialBatchAndNoInventedReasons()
        {
            using (StandIns standIns = new StandIns())
            {
                // Two more unprocessed complaints bring the rows to four, so a batch size of 3
                // gives one full batch and a last batch of one.
                standIns.Execute("eServicePlus", "INSERT INTO mstSegmentTextAlarms (Company, SONo, SOSNo, ComplaintText, AlarmJson, IsRedAlarm, IsYellowAlarm, IsGreenAlarm, IsGrayAlarm, RecordStatus, ManufCode) VALUES ('EV01', 'SWO005160', 1, 'Tyre worn', '', 0, 0, 0, 0, 0, 'JCB'), ('EV01', 'SWO005161', 1, 'Tyre flat', '', 0, 0, 0, 0, 0, 'JCB')");
                standIns.Execute("JobLocalDB", "UPDATE ApplicationConfiguration SET ConfigValue = '3' WHERE ConfigKey = 'batchSize' AND GroupType = 'eserviceplusextractalarmcode'");

                // The job is started directly with LC_ALL set to a German locale, where the
                // decimal separator is a comma.
                Assert.Equal(0, JobRun.Start("extractalarmcode", "eserviceplus", standIns.RunFolder, ("LC_ALL", "de_DE.UTF-8")).ExitCode);

                var alarms = standIns.Rows("eServicePlus", "SELECT * FROM mstSegmentTextAlarms").ToDictionary(row => (string)row["SONo"]);
                // RecordStatus 1 on every row shows that the last, partial batch was saved as
                // well.
                Assert.All(alarms.Values, row => Assert.Equal(1L, row["RecordStatus"]));
                Assert.All(alarms.Values, row => Assert.Equal(0L, row["IsGrayAlarm"]));
                // No row may get a gray alarm or reason texts that the service did not return.
                Assert.Empty(JObject.Parse((string)alarms["SWO005137"]["AlarmJson"])["complaint"]["alarmReasonTexts"]);
            }
        }

        [Fact]
        public void SyncEmployeeName_EachTenantReportsOnlyItsOwnCount()
        {
            using (StandIns standIns = new StandIns())
            {
                // T2 is a copy of T1 with the same connection strings, so both tenants read and
                // write the same databases.
                standIns.Execute("TenantDB", "INSERT INTO Tenant SELECT 'T2', TenantDesc, eServicePlusConnString, ERPConnString, eSchedulerConnString, eServiceTechConnString, eServiceJobConnString, HangFireConnString, XappsAuditConnString, eFormsConnString, eInspectionConnString, eInspectionPlusConnString, eInspectionPlusAnalyserConnString, XIConnString, e360ConnString, eWarehouseConnString, ExtendDbOwner, ExtendDbProvider, LocalDbOwner, LocalDbProvider, IDMDbOwner FROM Tenant WHERE TenantCode = 'T1'");
                // The tenant list is split on "|", so the job runs once for T1 and once for T2.
                standIns.Execute("JobLocalDB", "UPDATE ApplicationConfiguration SET ConfigValue = 'T1|T2' WHERE GroupType = 'eserviceplussyncempname' AND ConfigKey = 'tenantcode'");

                Assert.Equal(0, standIns.Run("syncemployeename", "eserviceplus").ExitCode);

                // Each tenant's row and status show 3, its own count, rather than a total of 6
                // across both.
                Assert.Equal(new[] { "3", "3" }, standIns.Rows("JobLocalDB", "SELECT ProccessedRowCount FROM trnJobInformation ORDER BY JobInfoID").Select(row => (string)row["ProccessedRowCount"]));
                Assert.Equal(new[] { "3", "3" }, ((JArray)standIns.Journal("jobstatus-add").Single()["body"]).Select(status => (string)status["AdditionalInfo"]));
            }
        }

        [Fact]
        public void EServicePlusNotif_SendsDueNoticesInTheConfiguredZoneAndTextSummaries()
        {
            using (StandIns standIns = new StandIns())
            {
                // Due times are read in the configured time zone, and the due notice must still be
                // sent exactly once.
                standIns.Execute("JobLocalDB", "UPDATE ApplicationConfiguration SET ConfigValue = 'Asia/Tokyo' WHERE ConfigKey = 'TimeZone' AND GroupType = 'eserviceplusnotif'");
                standIns.Execute("eServicePlus", "INSERT INTO trnAssignmentLog (ParentId, Company, ServiceCenter, ServiceOrder, SegmentNo, [LineNo], EmployeeCode, AssignmentStartDate, AssignmentEndDate, ActivityHours, [Action], UserTimeZone, CreatedOn, CreatedBy) VALUES (NULL, 'EV01', 'SC01', 'SWO005160', 1, 1, 'EMP01', dateadd(hour, 2, getutcdate()), dateadd(hour, 4, getutcdate()), 2.00, 'Alloc', 'UTC', getutcdate(), 'test')");
                // A summarized pending text on assignment log 4, whose template fills
                // <%AllocationDetails%> with the allocations.
                standIns.Execute("eServicePlus", "INSERT INTO trnPendingNotificationLog (AssignmentLogId, CreatedBy, CreatedDate, ScheduleAt, IsSummarized, SendTo, NotifType) VALUES (4, 'test', getutcdate(), dateadd(minute, -5, getutcdate()), 1, 2, 'sms')");
                standIns.Execute("eServicePlus", "INSERT INTO trnNotifTemplateSetup (ModuleId, FunctionalPointId, IsDefault, Culture, Company, ServiceCenter, Type, SendToId, IsSummarized, Subject, Body, CreatedOn, IsDelete, IsActive) VALUES (1, 1, 1, 'en-US', 'all', 'all', 'sms', 2, 0, 'Assignments', '<p>New jobs:</p><%AllocationDetails%>', getutcdate(), 0, 1)");

                RunJob(standIns, "eserviceplusnotif", 23);

                Assert.Single(standIns.Rows("JobLocalDB", "SELECT * FROM Notification WHERE ApplicationName = 'eserviceplus' AND Subject = 'Work order SWO005137-1 assigned'"));
                Dictionary<string, object> text = standIns.Rows("JobLocalDB", "SELECT * FROM Notification WHERE ApplicationName = 'eserviceplus' AND NotificationType = 'sms'").Single();
                Assert.Equal(("twilio", "+15550111"), ((string)text["Vendor"], (string)text["notificationTO"]));
                // The single text goes to the same number and lists SWO005160-1 from the
                // allocation inserted above.
                Assert.Contains("SWO005160-1", (string)text["Body"]);
            }
        }

        [Fact]
        public void SyncStaging_AppliesStatusOnlyChangesWhenTheErpHasNoLiveSegments()
        {
            using (StandIns standIns = new StandIns())
            {
                // Every ERP segment is set to cancelled status code 0, so none is live.
                standIns.Execute("ERP", "UPDATE ERP_ServiceOrderSegment SET StatusCode = 0, Status = 'Cancelled'");

                var (segments, jobInformation) = RunJob(standIns, "syncstaging", 9);

                // SWO005137 still takes the status-only change. SWO005160 is not inserted because
                // it is no longer live. The processed count stays "3", one for each updated
                // staging segment.
                Assert.Equal(("Cancelled", 0L), ((string)segments["SWO005137"]["Status"], (long)segments["SWO005137"]["StatusCode"]));
                Assert.False(segments.ContainsKey("SWO005160"));
                Assert.Equal("3", jobInformation["ProccessedRowCount"]);
            }
        }
    }
}
