/*
 * Runs the built eltaVex.dll under dotnet with a job and an app as arguments, waits for the
 * process to exit, and returns its exit code and both output streams. It finds the repository root
 * by walking up to eltaVex.slnx and picks the build configuration that the tests themselves were
 * built with.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace eltaVex.Tests
{
    /// <summary>
    /// Runs the built program as the scheduler does: dotnet eltaVex.dll &lt;job&gt; &lt;app&gt;.
    /// </summary>
    public class JobRun
    {
        public int ExitCode { get; private set; }
        public string Output { get; private set; }
        public string Error { get; private set; }

        /// <summary>
        /// Walks up from the test binaries' folder until one holds eltaVex.slnx; at the root
        /// GetDirectoryName returns null, and Path.Combine then throws instead of looping forever.
        /// </summary>
        public static string RepositoryRoot
        {
            get
            {
                string folder = AppContext.BaseDirectory;
                while (!File.Exists(Path.Combine(folder, "eltaVex.slnx")))
                    folder = Path.GetDirectoryName(folder);
                return folder;
            }
        }

        public static string Built(string project, string assembly)
        {
            // With a base directory such as .../bin/Debug/net10.0/, the parent is Debug, so the
            // program is looked up under eltaVex/bin/Debug/net10.0.
            string configuration = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
            return Path.Combine(RepositoryRoot, project, "bin", configuration, "net10.0", assembly);
        }

        public static JobRun Start(string job, string app, string workingFolder = null, params (string Name, string Value)[] environment)
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = workingFolder ?? Path.GetTempPath()
            };
            start.ArgumentList.Add(Built("eltaVex", "eltaVex.dll"));
            start.ArgumentList.Add(job);
            start.ArgumentList.Add(app);
            // Each pair sets or overrides one environment variable for the child only.
            foreach ((string name, string value) in environment)
                start.Environment[name] = value;
            using (Process process = Process.Start(start))
            {
                // Output is read asynchronously while error is read synchronously, so both pipes
                // drain at once and a child that fills one pipe cannot block while the test waits
                // on the other.
                string output = process.StandardOutput.ReadToEndAsync().Result;
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                return new JobRun { ExitCode = process.ExitCode, Output = output, Error = error };
            }
        }
    }
}
