// Stand-in for SQL Server for this project only (not a product): runs batches, sp_executesql and
// stored procedures on one SQLite connection and writes their results as TDS tokens. Procedures are
// kept in the database itself (table __procedures) and run statement by statement; only the plain
// T-SQL bodies this project's Database/*.sql use are understood (no variables, IF or loops).
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    sealed class Executor : IDisposable
    {
        static readonly bool Trace = Environment.GetEnvironmentVariable("SQLSERVER_STANDIN_TRACE") == "1";
        readonly SqliteConnection cn;
        bool inTran;
        /// <summary>Error messages sent so far (the --init run prints them).</summary>
        public readonly List<string> Errors = new List<string>();

        public Executor(SqliteConnection connection) { cn = connection; }
        public void Dispose() => cn.Dispose();

        // ---------------------------------------------------------------- transactions
        public void Begin() { if (!inTran) Exec("BEGIN IMMEDIATE"); inTran = true; }
        public void Commit() { if (inTran) Exec("COMMIT"); inTran = false; }
        public void Rollback()
        {
            if (inTran) Exec("ROLLBACK");
            inTran = false;
        }
        public void Reset() { if (inTran) Rollback(); }

        void Exec(string sql) { using var c = cn.CreateCommand(); c.CommandText = sql; c.ExecuteNonQuery(); }

        // ---------------------------------------------------------------- entry points
        public void Batch(TokenWriter w, string sql)
        {
            bool ok = Run(w, sql, new Dictionary<string, object>(), false);
            w.Done(TokenWriter.DONE, (ushort)(ok ? 0 : 0x02), 0, 0);
        }

        /// <summary>One RPC: sp_executesql or a stored procedure by name. False after an error.</summary>
        public bool Rpc(TokenWriter w, string name, List<RpcParam> ps, bool last)
        {
            bool ok;
            string proc = BareName(name);
            if (proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                var prms = new Dictionary<string, object>();
                // The second sp_executesql argument, the parameter declaration list, is skipped,
                // so the values keep the types the client sent; SQL Server applies the declared
                // types to them.
                foreach (var p in ps.Skip(2)) prms[p.Name.ToLowerInvariant()] = p.Value;
                ok = Run(w, Convert.ToString(ps[0].Value), prms, true);
            }
            else
            {
                var named = ps.Where(p => p.Name.Length > 0).ToDictionary(p => p.Name.ToLowerInvariant(), p => p.Value);
                var positional = ps.Where(p => p.Name.Length == 0).Select(p => p.Value).ToList();
                ok = Call(w, proc, named, positional);
            }
            // The return status sent is always 0, and no RETURNVALUE tokens follow it, so OUTPUT
            // parameters never come back to the client as they do from SQL Server.
            if (ok) { w.Byte(0x79); w.Int(0); }
            w.Done(TokenWriter.DONEPROC, (ushort)((ok ? 0 : 0x02) | (last ? 0 : 0x01)), 0, 0);
            return ok;
        }

        static string BareName(string name)
        {
            string n = name.Trim();
            int dot = n.LastIndexOf("].", StringComparison.Ordinal);
            if (dot >= 0) n = n.Substring(dot + 2);
            else if (!n.StartsWith("[") && n.Contains('.')) n = n.Substring(n.LastIndexOf('.') + 1);
            return n.Trim('[', ']');
        }

        // ---------------------------------------------------------------- statements
        bool Run(TokenWriter w, string sql, Dictionary<string, object> prms, bool inProc)
        {
            foreach (var stmt in Translator.SplitStatements(sql))
                if (!Statement(w, stmt, prms, inProc)) return false;
            return true;
        }

        bool Statement(TokenWriter w, List<Tok> t, Dictionary<string, object> prms, bool inProc)
        {
            var sig = t.Where(x => x.Kind != K.Space).ToList();
            byte done = inProc ? TokenWriter.DONEINPROC : TokenWriter.DONE;
            int procAt = sig.FindIndex(x => x.IsAny("PROC", "PROCEDURE"));
            try
            {
                if (sig[0].IsAny("CREATE", "ALTER") && procAt == 1)
                {
                    var def = Translator.Text(t).Trim();
                    string name = Parse(def).Name;
                    using (var c = cn.CreateCommand())
                    {
                        // INSERT OR REPLACE means CREATE on a name already stored overwrites it,
                        // and ALTER on an unknown name creates it; SQL Server fails the first with
                        // an error that the object already exists and the second because the
                        // object is not found.
                        c.CommandText = "INSERT OR REPLACE INTO __procedures (name, definition) VALUES (@n, @d)";
                        c.Parameters.AddWithValue("@n", name); c.Parameters.AddWithValue("@d", def);
                        c.ExecuteNonQuery();
                    }
                    w.Done(done, 0x01, 0, 0);
                    return true;
                }
                if (sig[0].IsAny("EXEC", "EXECUTE"))
                {
                    if (sig.Count > 1 && sig[1].Is("("))
                    {
                        // EXEC('..' + @WhereClause): evaluate the concatenation, run the result
                        int open = t.FindIndex(x => x.Is("("));
                        var expr = t.GetRange(open, Translator.Close(t, open) - open + 1).Select(x => x.Is("+") ? new Tok(K.Op, "||") : x).ToList();
                        var sql = Evaluate(expr, prms);
                        return sql is string s ? Run(w, s, prms, inProc) : true;
                    }
                }
            }
            catch (Exception ex)
            {
                return Fail(w, ex.Message + " | statement: " + Translator.Text(t).Trim());
            }
            List<SqlUnit> units;
            try { units = Translator.Translate(t); }
            catch (Exception ex)
            {
                return Fail(w, "stand-in could not translate: " + ex.Message + " | statement: " + Translator.Text(t).Trim());
            }
            for (int i = 0; i < units.Count;)
            {
                int j = i + 1;
                while (j < units.Count && units[j].Append) j++;
                if (!Units(w, units.GetRange(i, j - i), prms, done)) return false;
                i = j;
            }
            return true;
        }

        bool Fail(TokenWriter w, string message)
        {
            Errors.Add(message);
            w.Error(message);
            return false;
        }

        /// <summary>Runs SQLite statements whose rows make one result set.</summary>
        bool Units(TokenWriter w, List<SqlUnit> units, Dictionary<string, object> prms, byte done)
        {
            List<string> names = null, decl = null;
            var rows = new List<object[]>();
            long affected = -1;
            foreach (var u in units)
            {
                try
                {
                    using var c = cn.CreateCommand();
                    c.CommandText = u.Sql;
                    if (Trace) Console.WriteLine("sql: " + u.Sql + (prms.Count > 0 ? "  -- " + string.Join(", ", prms.Select(p => p.Key + "=" + p.Value)) : ""));
                    foreach (var p in prms) c.Parameters.AddWithValue(p.Key, p.Value ?? DBNull.Value);
                    using var r = c.ExecuteReader();
                    if (r.FieldCount > 0)
                    {
                        bool any = r.Read();
                        if (names == null)
                        {
                            names = Enumerable.Range(0, r.FieldCount).Select(r.GetName).ToList();
                            decl = Enumerable.Range(0, r.FieldCount).Select(k => { try { return r.GetDataTypeName(k); } catch (InvalidOperationException) { return ""; } }).ToList();
                        }
                        while (any)
                        {
                            var row = new object[r.FieldCount];
                            r.GetValues(row);
                            rows.Add(row);
                            any = r.Read();
                        }
                    }
                    r.Close();
                    if (r.RecordsAffected >= 0) affected = Math.Max(0, affected) + r.RecordsAffected;
                }
                catch (Exception ex)
                {
                    return Fail(w, ex.Message + " | SQL: " + u.Sql);
                }
            }
            if (names != null)
            {
                var casts = units[0].Casts;
                var cols = names.Select((n, k) => Types.Decide(n, decl[k], casts != null && k < casts.Length ? casts[k] : null, rows, k)).ToList();
                var tw = new TokenWriter();
                try
                {
                    tw.ColMetadata(cols);
                    foreach (var row in rows)
                    {
                        tw.Byte(0xD1);
                        for (int k = 0; k < cols.Count; k++) Types.WriteValue(tw, cols[k], row[k]);
                    }
                }
                catch (Exception ex)
                {
                    return Fail(w, "stand-in could not send a value as its column type: " + ex.Message + " | SQL: " + units[0].Sql);
                }
                w.Bytes(tw.ToArray());
                bool select = units[0].IsSelect;
                w.Done(done, 0x11, (ushort)(select ? 0xC1 : 0xC3), select ? rows.Count : Math.Max(affected, rows.Count));
            }
            else if (affected >= 0) w.Done(done, 0x11, 0xC3, affected);
            else w.Done(done, 0x01, 0, 0);
            return true;
        }

        object Evaluate(List<Tok> expr, Dictionary<string, object> prms)
        {
            using var c = cn.CreateCommand();
            c.CommandText = "SELECT " + Translator.Text(Translator.Common(expr));
            foreach (var p in prms) c.Parameters.AddWithValue(p.Key, p.Value ?? DBNull.Value);
            return c.ExecuteScalar();
        }

        // ---------------------------------------------------------------- procedures
        sealed class ProcParam { public string Name, Type; public List<Tok> Default; }
        sealed class Proc { public string Name; public List<ProcParam> Params = new List<ProcParam>(); public string Body; }

        /// <summary>CREATE PROCEDURE [owner].[Name] @a type [= default] [OUTPUT], .. AS [BEGIN] .. [END]</summary>
        static Proc Parse(string def)
        {
            var t = Translator.Tokenize(def);
            var proc = new Proc();
            int i = t.FindIndex(x => x.IsAny("PROC", "PROCEDURE")) + 1;
            int Next(int k) { k++; while (k < t.Count && t[k].Kind == K.Space) k++; return k; }
            i = Next(i - 1);
            while (Next(i) < t.Count && t[Next(i)].Is(".")) i = Next(Next(i));
            proc.Name = t[i].Name;
            int start = Next(i), asAt = start, depth = 0;
            for (; asAt < t.Count; asAt++)
            {
                if (t[asAt].Is("(")) depth++;
                else if (t[asAt].Is(")")) depth--;
                else if (depth == 0 && t[asAt].Is("AS"))
                {
                    int p = asAt - 1;
                    while (p >= 0 && t[p].Kind == K.Space) p--;
                    if (t[p].Kind != K.Var) break;
                }
            }
            var head = t.GetRange(start, asAt - start).Where(x => x.Kind != K.Space).ToList();
            if (head.Count > 0 && head[0].Is("(") && Translator.Close(head, 0) == head.Count - 1) head = head.GetRange(1, head.Count - 2);
            foreach (var p in Translator.SplitCommas(head).Where(x => x.Count > 0))
            {
                var pp = new ProcParam { Name = p[0].Text.ToLowerInvariant() };
                int k = p.Count > 1 && p[1].Is("AS") ? 2 : 1;
                pp.Type = p[k].Name;
                int eq = p.FindIndex(x => x.Is("="));
                if (eq > 0) pp.Default = p.Skip(eq + 1).Where(x => !x.IsAny("OUTPUT", "OUT", "READONLY")).ToList();
                proc.Params.Add(pp);
            }
            var body = t.Skip(asAt + 1).ToList();
            var bsig = body.Where(x => x.Kind != K.Space && !x.Is(";")).ToList();
            if (bsig.Count > 1 && bsig[0].Is("BEGIN") && bsig[bsig.Count - 1].Is("END"))
            {
                int b = body.IndexOf(bsig[0]), e = body.LastIndexOf(bsig[bsig.Count - 1]);
                body = body.GetRange(b + 1, e - b - 1);
            }
            proc.Body = Translator.Text(body);
            return proc;
        }

        bool Call(TokenWriter w, string name, Dictionary<string, object> named, List<object> positional)
        {
            string def;
            using (var c = cn.CreateCommand())
            {
                c.CommandText = "SELECT definition FROM __procedures WHERE name = @n";
                c.Parameters.AddWithValue("@n", name);
                def = c.ExecuteScalar() as string;
            }
            if (def == null) return Fail(w, "Could not find stored procedure '" + name + "'.");
            var proc = Parse(def);
            var prms = new Dictionary<string, object>();
            for (int i = 0; i < proc.Params.Count; i++)
            {
                var p = proc.Params[i];
                object v;
                if (named.TryGetValue(p.Name, out v)) { }
                else if (i < positional.Count) v = positional[i];
                else if (p.Default != null) v = Evaluate(p.Default, prms);
                else v = DBNull.Value;
                prms[p.Name] = Types.NormalizeFor(p.Type, v);
            }
            return Run(w, proc.Body, prms, true);
        }
    }
}
