using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace eltaVex.Tests
{
    [Collection("stand-ins")]
    public class ClockOutJobsTests
    {
        /// <summary>
        /// A technician of the OrganisationManager stand-in, clocked in on 1 May 2024 at the given
        /// wall-clock time of their zone.
        /// </summary>
        private static object Technician(int employeeId, string serviceCenter, string clockInTime, string serviceCenterEndTime, string timeZone = "UTC", bool active = true)
        {
            return new
            {
                EmployeeID = employeeId,
                EmployeeNo = "T" + employeeId,
                Company = "EV01",
                ServiceCenter = serviceCenter,
                SCEndTime = serviceCenterEndTime,
                MealIdleSC = serviceCenter,
                StartTime = "2024-05-01T" + clockInTime,
                ClockInTime = "2024-05-01T" + clockInTime,
                EmployeeTimeZone = timeZone,
                IsActive = active,
                IsClockedIn = true,
                MappedCompaniesServiceCenters = new[] { new { Company = "EV01", ServiceCenter = serviceCenter, ExtendServiceCenter = "X" + serviceCenter } }
            };
        }

        private static StandIns WithTechnicians(params object[] technicians)
        {
            // The callback gets the seed folder and puts the technicians in soap/technicians.json.
            // Calling WithTechnicians() with no technicians writes "[]".
            return new StandIns(seed =>
            {
                Directory.CreateDirectory(Path.Combine(seed, "soap"));
                File.WriteAllText(Path.Combine(seed, "soap", "technicians.json"), JsonConvert.SerializeObject(technicians));
            });
        }

        private static JArray ClockOuts(StandIns standIns)
        {
            // A missing clockouts.json means no clock-out was recorded, so it yields an empty
            // array rather than throwing, and Assert.Empty still works.
            string file = Path.Combine(standIns.ServicesFolder, "data", "soap", "clockouts.json");
            return File.Exists(file) ? JArray.Parse(File.ReadAllText(file)) : new JArray();
        }

        private static JToken Posted(StandIns standIns)
        {
            // Single throws unless the journal holds exactly one technician-collectiveadd call, so
            // every caller also asserts that the run posted once, even when several tenants are
            // processed.
            return standIns.Journal("technician-collectiveadd").Single()["body"];
        }

        private static void AssertRunSucceeded(StandIns standIns, string job)
        {
            // Single requires exactly one trneToolsJob row for the job. The flags are compared
            // with 1L because the rows hold 64-bit integers.
            var run = standIns.Rows("JobLocalDB", "SELECT * FROM trneToolsJob WHERE JobName = '" + job + "'").Single();
            Assert.Equal(1L, run["IsJobCompleted"]);
            Assert.Equal(1L, run["IsSuccessful"]);
        }

        [Fact]
        public void AutoClockOut_ClocksOutEachTechnicianAtTheServiceCenterEndAndPostsThem()
        {
            using (StandIns standIns = WithTechnicians(Technician(201, "SC01", "08:00:00", "17:30", "India Standard Time")))
            {
                // Exit code 0 alone does not prove success: the last test gets 0 from a run that
                // failed, so the job row is checked too.
                Assert.Equal(0, standIns.Run("autoclockout", "eservicetech").ExitCode);

                JToken clockOut = ClockOuts(standIns).Single();
                Assert.Equal("201", (string)clockOut["EmployeeID"]);
                // 17:30 in India is 12:00 UTC.
                Assert.Equal(new DateTime(2024, 5, 1, 12, 0, 0, DateTimeKind.Utc), ((DateTime)clockOut["clockOutTime"]).ToUniversalTime());
                Assert.Equal(new[] { "EV01", "SC01", "SC01", "eltaVex_auto_clockout_job" }, new[] { "company", "serviceCenter", "mealIdleSC", "source" }.Select(name => (string)clockOut[name]));
                Assert.Equal("EV01/XSC01/SC01", (string)clockOut["mappedCompaniesServiceCenters"].Single());

                JToken posted = Posted(standIns);
                JToken technician = posted["FirstObj"].Single();
                Assert.Equal("T201", (string)technician["Technician"]);
                Assert.Equal("Success", (string)technician["AutoClockOutStatus"]);
                Assert.Equal(new DateTime(2024, 5, 1, 12, 0, 0, DateTimeKind.Utc), ((DateTime)technician["ClockOutTime"]).ToUniversalTime());
                // StartedTime is compared without a UTC conversion and comes back as the seeded
                // local 08:00.
                Assert.Equal(new DateTime(2024, 5, 1, 8, 0, 0), (DateTime)technician["StartedTime"]);
                JToken status = posted["SecondObj"].Single();
                // JobID 18 identifies autoclockout in the status object, and AdditionalInfo is the
                // count of posted technician rows as text.
                Assert.Equal(18, (int)status["JobID"]);
                Assert.True((bool)status["IsJobCompleted"]);
                Assert.Equal("1", (string)status["AdditionalInfo"]);
                AssertRunSucceeded(standIns, "autoclockout");
            }
        }

        [Fact]
        public void AutoClockOut_SkipsUnmappedAndEndlessTechniciansEndsLateClockInsAtMidnightAndPostsFailedClockOuts()
        {
            // 203 is inactive, 204 has an empty end time, and 205 is clocked in at two service
            // centers. The assertions show neither 203 nor 204 is recorded or posted.
            using (StandIns standIns = WithTechnicians(
                Technician(202, "SC02", "23:30:00", "17:30", "India Standard Time"),
                Technician(203, "SC01", "08:00:00", "17:30", active: false),
                Technician(204, "SC01", "08:00:00", ""),
                Technician(205, "SC01", "09:00:00", "18:00"),
                Technician(205, "SC02", "09:00:00", "18:00")))
            {
                Assert.Equal(0, standIns.Run("autoclockout", "eservicetech").ExitCode);

                // 23:30 in India (18:00 UTC) is after the 17:30 end: the clock-out is 23:59 there, 18:29 UTC.
                JArray clockOuts = ClockOuts(standIns);
                Assert.Equal(new[] { "202", "205" }, clockOuts.Select(record => (string)record["EmployeeID"]));
                Assert.Equal(new DateTime(2024, 5, 1, 18, 29, 0, DateTimeKind.Utc), ((DateTime)clockOuts[0]["clockOutTime"]).ToUniversalTime());

                JArray technicians = (JArray)Posted(standIns)["FirstObj"];
                Assert.Equal(new[] { "T202 SC02 Success", "T205 SC01 Success", "T205 SC02 Fail ErrorMessage- Employee 205 is not clocked in" },
                    technicians.Select(row => row["Technician"] + " " + row["ServiceCenter"] + " " + row["AutoClockOutStatus"]));
                // The failed row is counted as well: two successes plus one failure give "3".
                Assert.Equal("3", (string)Posted(standIns)["SecondObj"].Single()["AdditionalInfo"]);
                AssertRunSucceeded(standIns, "autoclockout");
            }
        }

        [Fact]
        public void NotClockedOut_PostsTheOpenClockInsOfTheTenant()
        {
            using (StandIns standIns = new StandIns())
            {
                // Task -3 with status WIP is an open clock-in for EMP04. The expected list places
                // it after EMP01 and EMP02, which this test does not insert.
                standIns.Execute("eServiceTech", "INSERT INTO eServiceTech_TimeLog (Technician, Task, TaskStatus, StartTime, StartedCompany, StartedServiceCenter) VALUES ('EMP04', -3, 'WIP', '2024-05-01 07:45:00', 'EV02', 'SC04')");

                Assert.Equal(0, standIns.Run("notclockedout", "eservicetech").ExitCode);

                JToken posted = Posted(standIns);
                JArray technicians = (JArray)posted["FirstObj"];
                Assert.Equal(new[] { "EMP01 EV01 SC01", "EMP02 EV01 SC02", "EMP04 EV02 SC04" },
                    technicians.Select(row => row["Technician"] + " " + row["Company"] + " " + row["ServiceCenter"]));
                Assert.Equal(new DateTime(2024, 5, 1, 7, 45, 0), (DateTime)technicians[2]["StartedTime"]);
                Assert.All(technicians, row => Assert.Equal("Eltavex Demo", (string)row["Customer"]));
                JToken status = posted["SecondObj"].Single();
                // JobID 4 identifies notclockedout. The job only reports open clock-ins, so
                // clockouts.json stays absent and ClockOuts is empty.
                Assert.Equal(4, (int)status["JobID"]);
                Assert.Equal("3", (string)status["AdditionalInfo"]);
                Assert.Empty(ClockOuts(standIns));
                Assert.Contains("rows found", standIns.Log());
                AssertRunSucceeded(standIns, "notclockedout");
            }
        }

        [Fact]
        public void AutoClockOut_PostsTheTechniciansOfEveryTenantAndEndsAClockInAfterTheLocalEndTimeAtMidnight()
        {
            using (StandIns standIns = WithTechnicians(Technician(206, "SC01", "18:00:00", "17:30", "India Standard Time")))
            {
                // With two tenant codes the run still posts once, but SecondObj holds one status
                // per tenant: "1" for the tenant with the technician and "0" for the other.
                standIns.Execute("JobLocalDB", "UPDATE ApplicationConfiguration SET ConfigValue = 'T1|T2' WHERE GroupType = 'autoclockout' AND ConfigKey = 'tenantcode'");

                Assert.Equal(0, standIns.Run("autoclockout", "eservicetech").ExitCode);

                // 18:00 in India (12:30 UTC) is after the 17:30 end (12:00 UTC): 23:59 there, 18:29 UTC.
                JToken technician = Posted(standIns)["FirstObj"].Single();
                Assert.Equal("T206 Success", technician["Technician"] + " " + technician["AutoClockOutStatus"]);
                Assert.Equal(new DateTime(2024, 5, 1, 18, 29, 0, DateTimeKind.Utc), ((DateTime)technician["ClockOutTime"]).ToUniversalTime());
                Assert.Equal(new[] { "1", "0" }, Posted(standIns)["SecondObj"].Select(status => (string)status["AdditionalInfo"]));
            }
        }

        [Fact]
        public void AutoClockOut_RecordsAConfigurationThatFailsToLoadAndEndsNormally()
        {
            using (StandIns standIns = WithTechnicians())
            {
                // Adding enablelogging 'yes' makes the configuration fail to load. The process
                // still exits with 0, but the job row records IsSuccessful 0 and an error message
                // quoting the value.
                standIns.Execute("JobLocalDB", "INSERT INTO ApplicationConfiguration (ConfigKey, ConfigValue, GroupType, ApplicationName) VALUES ('enablelogging', 'yes', 'autoclockout', 'eservicetech')");

                Assert.Equal(0, standIns.Run("autoclockout", "eservicetech").ExitCode);

                var run = standIns.Rows("JobLocalDB", "SELECT * FROM trneToolsJob WHERE JobName = 'autoclockout'").Single();
                Assert.Equal(0L, run["IsSuccessful"]);
                Assert.Contains("'yes'", (string)run["ErrorMessage"]);
            }
        }
    }
}
