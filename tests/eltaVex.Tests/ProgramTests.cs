/*
 * Runs the program with a job name it does not know, and then with a known job paired with an app
 * that job does not serve, and checks that each run exits non-zero and lists the valid choices.
 */
using Xunit;

namespace eltaVex.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void UnknownJob_IsRefusedWithTheJobNames()
        {
            JobRun run = JobRun.Start("nosuchjob", "einspection");

            Assert.NotEqual(0, run.ExitCode);
            Assert.Contains("Unknown job 'nosuchjob'", run.Error);
            Assert.Contains("transactioncount", run.Error);
        }

        [Fact]
        public void UnknownAppForAJob_IsRefusedWithTheJobsApps()
        {
            JobRun run = JobRun.Start("transactioncount", "lms");

            Assert.NotEqual(0, run.ExitCode);
            Assert.Contains("einspection, escheduler, eserviceplus, eservicetech", run.Error);
        }
    }
}
