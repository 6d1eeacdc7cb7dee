/*
 * Starts the database and services processes for one test on a fresh temporary folder, then runs
 * the program against them. The constructor writes optional seed files, starts both processes and
 * blocks until all three ports accept connections. Run then waits for the TLS bundle the services
 * process writes and starts a job with the proxy and certificate environment. Tests change data
 * through SQL with Execute, but read it back straight from the SQLite files with Rows, and read
 * what the services received with Journal. Dispose kills the processes and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json.Linq;
using Xunit;

namespace eltaVex.Tests
{
    /// <summary>
    /// Tests in this collection never run in parallel, because each StandIns binds the same fixed
    /// ports.
    /// </summary>
    [CollectionDefinition("stand-ins", DisableParallelization = true)]
    public class StandInsCollection
    {
    }

    /// <summary>
    /// The SQL Server and outside-services stand-ins, started as the README says on fresh data
    /// folders, and the program run against them as a scheduler would.
    /// </summary>
    public sealed class StandIns : IDisposable
    {
        /// <summary>
        /// Every process started by Start, kept so that Dispose can kill them all.
        /// </summary>
        private readonly List<Process> processes = new List<Process>();

        /// <summary>
        /// A GUID in the name gives each instance its own folder, so data never carries over from
        /// one test to the next.
        /// </summary>
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "eltaVex-" + Guid.NewGuid().ToString("N"));
        public string DatabaseFolder => Path.Combine(Folder, "db");
        public string ServicesFolder => Path.Combine(Folder, "services");
        public string RunFolder => Path.Combine(Folder, "run");

        public StandIns(Action<string> seedServices = null)
        {
            Directory.CreateDirectory(RunFolder);
            Directory.CreateDirectory(Path.Combine(ServicesFolder, "seed"));
            // Seed files must exist before the services process starts, because its --seed
            // argument points at this folder.
            seedServices?.Invoke(Path.Combine(ServicesFolder, "seed"));
            Start("stubs/SqlServer", "SqlServer.dll", "--port", "14330", "--data", DatabaseFolder, "--init", Path.Combine(JobRun.RepositoryRoot, "Database"));
            Start("stubs/Services", "Services.dll", "--data", Path.Combine(ServicesFolder, "data"), "--seed", Path.Combine(ServicesFolder, "seed"));
            // Each port gets up to 300 attempts 100 ms apart, roughly 30 seconds, before a
            // TimeoutException is thrown.
            foreach (int port in new[] { 14330, 18080, 25 })
                WaitFor(port);
        }

        /// <summary>
        /// Runs a job with the environment the README gives for the TLS services and Twilio.
        /// </summary>
        public JobRun Run(string job, string app)
        {
            string tls = Path.Combine(ServicesFolder, "data", "tls");
            // The services process writes the CA bundle, possibly after its port opens.
            // WaitForFile gives up after about 30 seconds without an error, and the job then
            // starts anyway.
            WaitForFile(Path.Combine(tls, "ca-bundle.pem"));
            return JobRun.Start(job, app, RunFolder,
                ("SSL_CERT_FILE", Path.Combine(tls, "ca-bundle.pem")),
                ("HTTPS_PROXY", "http://127.0.0.1:18888"),
                ("NO_PROXY", "localhost,127.0.0.1"));
        }

        /// <summary>
        /// Runs SQL through the SQL Server stand-in, as a person would with a SQL client.
        /// </summary>
        public void Execute(string database, string sql)
        {
            // Writes go through the SQL Server protocol on port 14330, so they follow the same
            // path as the job's own queries.
            using (SqlConnection connection = new SqlConnection("Server=127.0.0.1,14330;Database=" + database + ";User Id=sa;Password=x;Encrypt=False"))
            using (SqlCommand command = new SqlCommand(sql, connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Rows of a query on the SQLite file that holds the database.
        /// </summary>
        public List<Dictionary<string, object>> Rows(string database, string sql)
        {
            // Reads bypass the server and open the SQLite file read-only. Pooling is off, so no
            // connection stays open to block Dispose from deleting the folder.
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + Path.Combine(DatabaseFolder, database + ".db") + ";Mode=ReadOnly;Pooling=False"))
            using (SqliteCommand command = new SqliteCommand(sql, connection))
            {
                connection.Open();
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
                    while (reader.Read())
                        rows.Add(Enumerable.Range(0, reader.FieldCount).ToDictionary(reader.GetName, i => reader.IsDBNull(i) ? null : reader.GetValue(i)));
                    return rows;
                }
            }
        }

        /// <summary>
        /// What the services stand-in received, oldest first, for routes whose file name holds the
        /// given text.
        /// </summary>
        public List<JObject> Journal(string route)
        {
            string folder = Path.Combine(ServicesFolder, "data", "journal");
            if (!Directory.Exists(folder))
                return new List<JObject>();
            // Matching is a case-insensitive substring of the file name, so a route text can also
            // match other routes that contain it. Files are sorted by ordinal name.
            return Directory.GetFiles(folder).Where(file => Path.GetFileName(file).Contains(route, StringComparison.OrdinalIgnoreCase))
                .OrderBy(file => file, StringComparer.Ordinal).Select(file => JObject.Parse(File.ReadAllText(file))).ToList();
        }

        public string Log()
        {
            string folder = Path.Combine(RunFolder, "logs");
            // Joins the contents of every log file with newlines, and returns an empty string when
            // the job wrote no logs folder.
            return Directory.Exists(folder) ? string.Join("\n", Directory.GetFiles(folder).Select(File.ReadAllText)) : string.Empty;
        }

        public void Dispose()
        {
            foreach (Process process in processes)
            {
                // Kill(true) ends the whole process tree. InvalidOperationException is ignored,
                // for example when the process has already exited.
                try { process.Kill(true); process.WaitForExit(10000); } catch (InvalidOperationException) { }
                process.Dispose();
            }
            // A file that is still locked leaves the folder behind instead of failing the test.
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }

        private void Start(string project, string assembly, params string[] arguments)
        {
            // The built assembly runs under dotnet, with the test's folder as its working
            // directory.
            ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = Folder };
            start.ArgumentList.Add(JobRun.Built(project, assembly));
            foreach (string argument in arguments)
                start.ArgumentList.Add(argument);
            Process process = Process.Start(start);
            process.OutputDataReceived += (sender, e) => { };
            process.ErrorDataReceived += (sender, e) => { };
            // Output is read asynchronously and thrown away, so the child never stalls on a full
            // pipe.
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            processes.Add(process);
        }

        private static void WaitFor(int port)
        {
            for (int i = 0; i < 300; i++)
            {
                try
                {
                    using (TcpClient client = new TcpClient("127.0.0.1", port))
                        return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new TimeoutException("Nothing listens on port " + port);
        }

        private static void WaitForFile(string path)
        {
            // Returns silently once 300 polls of 100 ms have passed, whether or not the file
            // appeared.
            for (int i = 0; i < 300 && !File.Exists(path); i++)
                Thread.Sleep(100);
        }
    }
}
