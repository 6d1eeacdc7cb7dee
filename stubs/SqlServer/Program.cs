// Stand-in for SQL Server for this project only (not a product): listens for TDS on 127.0.0.1 and
// keeps each database X in <data>/X.db (SQLite). Implements only what this project's SQL and its
// drivers use. Start: dotnet run --project stubs/SqlServer -- --port 14330 --data <folder> --init Database
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    sealed class Server
    {
        readonly string data, init;
        readonly object gate = new object();

        public Server(string data, string init) { this.data = data; this.init = init; }

        /// <summary>Opens database name; a new file first runs init/name.sql.</summary>
        public SqliteConnection Open(string name)
        {
            lock (gate)
            {
                // Database names are matched to files without regard to case, and a database with
                // no file is created as a new, empty SQLite file here, where SQL Server refuses a
                // login to a database that does not exist (error 4060).
                string path = Find(data, name + ".db") ?? Path.Combine(data, name + ".db");
                bool isNew = !File.Exists(path);
                var cn = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path }.ToString());
                cn.Open();
                Types.Register(cn);
                using (var c = cn.CreateCommand())
                {
                    c.CommandText = "PRAGMA journal_mode=WAL; CREATE TABLE IF NOT EXISTS __procedures (name TEXT PRIMARY KEY COLLATE NOCASE, definition TEXT)";
                    c.ExecuteNonQuery();
                }
                string script = isNew && init != null ? Find(init, name + ".sql") : null;
                if (script != null)
                {
                    var ex = new Executor(cn);
                    foreach (var batch in Regex.Split(File.ReadAllText(script), @"^\s*GO\s*;?\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                        ex.Batch(new TokenWriter(), batch);
                    foreach (var e in ex.Errors) Console.Error.WriteLine("init " + name + ": " + e);
                    Console.WriteLine("initialized database " + name + " from " + script + (ex.Errors.Count > 0 ? " with " + ex.Errors.Count + " error(s)" : ""));
                }
                return cn;
            }
        }

        static string Find(string dir, string file)
        {
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileName(f).Equals(file, StringComparison.OrdinalIgnoreCase));
        }

        static int Main(string[] args)
        {
            int port = 14330;
            string data = "data", init = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--data") data = args[i + 1];
                else if (args[i] == "--init") init = Path.GetFullPath(args[i + 1]);
                else { Console.Error.WriteLine("usage: SqlServer --port <n> --data <folder> [--init <folder>]"); return 2; }
            }
            Directory.CreateDirectory(data);
            var server = new Server(Path.GetFullPath(data), init);
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port + ", data in " + Path.GetFullPath(data));
            while (true)
            {
                var client = listener.AcceptTcpClient();
                client.NoDelay = true;
                new Thread(() => new Session(client.GetStream(), server).Run()) { IsBackground = true }.Start();
            }
        }
    }
}
