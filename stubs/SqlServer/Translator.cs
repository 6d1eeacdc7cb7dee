// Stand-in for SQL Server for this project only (not a product): turns the T-SQL forms that this
// project's SQL and its drivers (System.Data.SqlClient, EF Core's SQL Server provider) send into
// SQLite statements. Only those forms are handled; anything else goes to SQLite as it is.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    enum K { Word, Quoted, Str, Num, Var, Op, Space }

    sealed class Tok
    {
        public K Kind;
        public string Text;
        public Tok(K kind, string text) { Kind = kind; Text = text; }
        public bool Is(string word) => (Kind == K.Word && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase)) || (Kind == K.Op && Text == word);
        public bool IsAny(params string[] words) => words.Any(Is);
        /// <summary>An identifier without its brackets.</summary>
        public string Name => Kind == K.Quoted ? Text.Substring(1, Text.Length - 2) : Text;
        public override string ToString() => Text;
    }

    /// <summary>One SQLite statement to run; Append = its rows join the previous statement's result set.</summary>
    sealed class SqlUnit
    {
        public string Sql;
        public bool Append;
        public bool IsSelect;
        /// <summary>Per result column, the type of a CAST(.. AS type) / CASE .. CAST(.. AS type) END item, else null.</summary>
        public string[] Casts;
    }

    static class Translator
    {
        // ---------------------------------------------------------------- tokens
        public static List<Tok> Tokenize(string s)
        {
            var list = new List<Tok>();
            int i = 0;
            while (i < s.Length)
            {
                char c = s[i];
                int start = i;
                if (char.IsWhiteSpace(c))
                {
                    while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
                    list.Add(new Tok(K.Space, s.Substring(start, i - start)));
                }
                else if (c == '-' && i + 1 < s.Length && s[i + 1] == '-')
                {
                    while (i < s.Length && s[i] != '\n') i++;
                    list.Add(new Tok(K.Space, "\n"));
                }
                else if (c == '/' && i + 1 < s.Length && s[i + 1] == '*')
                {
                    int e = s.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = e < 0 ? s.Length : e + 2;
                    list.Add(new Tok(K.Space, " "));
                }
                else if (c == '\'' || ((c == 'N' || c == 'n') && i + 1 < s.Length && s[i + 1] == '\''))
                {
                    if (c != '\'') i++;
                    int q = i++;
                    while (i < s.Length)
                    {
                        if (s[i] == '\'') { if (i + 1 < s.Length && s[i + 1] == '\'') i += 2; else { i++; break; } }
                        else i++;
                    }
                    list.Add(new Tok(K.Str, s.Substring(q, i - q)));
                }
                else if (c == '[')
                {
                    while (i < s.Length && s[i] != ']') i++;
                    i = Math.Min(i + 1, s.Length);
                    list.Add(new Tok(K.Quoted, s.Substring(start, i - start)));
                }
                else if (c == '@')
                {
                    i++;
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '@' || s[i] == '#' || s[i] == '$')) i++;
                    list.Add(new Tok(K.Var, s.Substring(start, i - start)));
                }
                else if (char.IsDigit(c) || (c == '.' && i + 1 < s.Length && char.IsDigit(s[i + 1])))
                {
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '.')) i++;
                    list.Add(new Tok(K.Num, s.Substring(start, i - start)));
                }
                else if (char.IsLetter(c) || c == '_' || c == '#')
                {
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '#' || s[i] == '$')) i++;
                    list.Add(new Tok(K.Word, s.Substring(start, i - start)));
                }
                else
                {
                    string two = i + 1 < s.Length ? s.Substring(i, 2) : "";
                    if (two == "<>" || two == "<=" || two == ">=" || two == "!=" || two == "||" || two == "!<" || two == "!>") { list.Add(new Tok(K.Op, two)); i += 2; }
                    else { list.Add(new Tok(K.Op, c.ToString())); i++; }
                }
            }
            return list;
        }

        public static string Text(IEnumerable<Tok> toks) => string.Concat(toks.Select(t => t.Text));

        static List<Tok> Sig(List<Tok> toks) => toks.Where(t => t.Kind != K.Space).ToList();

        /// <summary>Index of the token closing the parenthesis opened at open.</summary>
        public static int Close(List<Tok> t, int open)
        {
            int depth = 0;
            for (int i = open; i < t.Count; i++)
            {
                if (t[i].Is("(")) depth++;
                else if (t[i].Is(")") && --depth == 0) return i;
            }
            return t.Count - 1;
        }

        /// <summary>Splits at commas outside parentheses.</summary>
        public static List<List<Tok>> SplitCommas(List<Tok> t)
        {
            var res = new List<List<Tok>> { new List<Tok>() };
            int depth = 0;
            foreach (var x in t)
            {
                if (x.Is("(")) depth++;
                else if (x.Is(")")) depth--;
                if (depth == 0 && x.Is(",")) { res.Add(new List<Tok>()); continue; }
                res[res.Count - 1].Add(x);
            }
            return res;
        }

        // ---------------------------------------------------------------- statements
        static readonly string[] StatementStarts = { "SELECT", "INSERT", "UPDATE", "DELETE", "EXEC", "EXECUTE", "MERGE", "SET", "CREATE", "DROP", "ALTER", "DECLARE", "PRINT", "USE" };

        /// <summary>Splits a batch into statements: at ';' and before a statement keyword that starts a
        /// line (T-SQL needs no semicolons). CREATE PROCEDURE takes the rest of the batch.</summary>
        public static List<List<Tok>> SplitStatements(string batch)
        {
            var toks = Tokenize(batch);
            var res = new List<List<Tok>>();
            var cur = new List<Tok>();
            int depth = 0;
            bool lineStart = true;
            for (int i = 0; i < toks.Count; i++)
            {
                var t = toks[i];
                var sig = cur.Where(x => x.Kind != K.Space).ToList();
                if (sig.Count >= 2 && sig[0].IsAny("CREATE", "ALTER") && sig[1].IsAny("PROC", "PROCEDURE"))
                {
                    cur.AddRange(toks.Skip(i));
                    break;
                }
                if (t.Is("(")) depth++;
                else if (t.Is(")")) depth--;
                if (depth == 0 && t.Is(";"))
                {
                    Flush(res, cur); cur = new List<Tok>(); lineStart = false; continue;
                }
                if (depth == 0 && lineStart && t.Kind == K.Word && t.IsAny(StatementStarts) && sig.Count > 0 && !Continues(sig, t))
                {
                    Flush(res, cur); cur = new List<Tok>();
                }
                if (t.Kind == K.Space) { if (t.Text.Contains('\n')) lineStart = true; }
                else lineStart = false;
                cur.Add(t);
            }
            Flush(res, cur);
            return res;
        }

        static bool Continues(List<Tok> sig, Tok t)
        {
            var first = sig[0];
            var prev = sig[sig.Count - 1];
            if (prev.IsAny("UNION", "ALL", "EXCEPT", "INTERSECT", "AS", "THEN", ",", "=")) return true;
            if (first.Is("MERGE")) return true;
            if (t.Is("SET")) return first.Is("UPDATE");
            if (t.Is("SELECT") && first.Is("INSERT")) return !sig.Skip(1).Any(x => x.IsAny("SELECT", "VALUES"));
            if (t.Is("SELECT") && first.Is("WITH")) return true;
            return false;
        }

        static void Flush(List<List<Tok>> res, List<Tok> cur)
        {
            if (cur.Any(t => t.Kind != K.Space)) res.Add(cur);
        }

        // ---------------------------------------------------------------- translation
        static readonly string[] TableKeywords = { "FROM", "JOIN", "INTO", "UPDATE", "TABLE", "MERGE", "EXEC", "EXECUTE", "PROCEDURE", "PROC", "DELETE", "VIEW" };
        static readonly string[] DateParts = { "day", "dd", "hour", "minute" };

        /// <summary>Token-level rewrites shared by every statement and expression.</summary>
        public static List<Tok> Common(List<Tok> t)
        {
            t = new List<Tok>(t);
            for (int i = 0; i < t.Count; i++)
            {
                var x = t[i];
                // schema prefix: dbo.X anywhere, owner.X after a table keyword
                if ((x.Kind == K.Word || x.Kind == K.Quoted) && i + 2 < t.Count && t[i + 1].Is(".") && (t[i + 2].Kind == K.Word || t[i + 2].Kind == K.Quoted))
                {
                    int p = PrevSig(t, i);
                    bool afterTableKw = p >= 0 && t[p].IsAny(TableKeywords);
                    // A dbo prefix is dropped everywhere and any other owner after a table keyword
                    // as well, so every schema shares one set of table names.
                    if (string.Equals(x.Name, "dbo", StringComparison.OrdinalIgnoreCase) || afterTableKw)
                    {
                        t.RemoveRange(i, 2); i--; continue;
                    }
                }
                // WITH (NOLOCK)
                if (x.Is("WITH"))
                {
                    int o = NextSig(t, i);
                    if (o > 0 && t[o].Is("("))
                    {
                        int w = NextSig(t, o);
                        // The NOLOCK hint is removed, so reads see only committed data under
                        // SQLite's locking instead of SQL Server's dirty reads.
                        if (w > 0 && t[w].Is("NOLOCK")) { t.RemoveRange(i, Close(t, o) - i + 1); t.Insert(i, new Tok(K.Space, " ")); continue; }
                    }
                }
                // datetime literals in the stored text form, so that they compare as text
                if (x.Kind == K.Str && DateLiteral.IsMatch(x.Text))
                    t[i] = new Tok(K.Str, "'" + Types.Format(Types.ToDateTime(x.Text.Trim('\''))) + "'");
                // N'..' was made '..' by the tokenizer; '+' next to a string literal is concatenation
                if (x.Is("+"))
                {
                    int p = PrevSig(t, i), n = NextSig(t, i);
                    // Only a '+' with a string literal on one side becomes concatenation; between
                    // two string columns or variables it stays '+', which SQLite evaluates as
                    // numeric addition, unlike SQL Server.
                    if ((p >= 0 && t[p].Kind == K.Str) || (n > 0 && t[n].Kind == K.Str)) t[i] = new Tok(K.Op, "||");
                }
                // nvarchar(max) -> nvarchar
                if (x.IsAny("nvarchar", "varchar") && i + 3 < t.Count && t[i + 1].Is("(") && t[i + 2].Is("max") && t[i + 3].Is(")"))
                    t.RemoveRange(i + 1, 3);
                if (x.Kind == K.Var && !x.Text.StartsWith("@@")) t[i] = new Tok(K.Var, x.Text.ToLowerInvariant());
                if (x.Is("ISNULL") && NextSig(t, i) > 0 && t[NextSig(t, i)].Is("(")) t[i] = new Tok(K.Word, "ifnull"); // ISNULL is an operator in SQLite
                if (x.Is("SCOPE_IDENTITY")) t[i] = new Tok(K.Word, "last_insert_rowid");
                // date-part words given to dateadd
                if (x.Is("dateadd"))
                {
                    int o = NextSig(t, i);
                    int w = o > 0 && t[o].Is("(") ? NextSig(t, o) : -1;
                    if (w > 0 && t[w].Kind == K.Word && t[w].IsAny(DateParts)) t[w] = new Tok(K.Str, "'" + t[w].Text.ToLowerInvariant() + "'");
                }
                // CONVERT(type, x [, style]) -> CAST(x AS type)
                if (x.Is("CONVERT"))
                {
                    int o = NextSig(t, i);
                    if (o > 0 && t[o].Is("("))
                    {
                        int c = Close(t, o);
                        var args = SplitCommas(t.GetRange(o + 1, c - o - 1));
                        if (args.Count >= 2)
                        {
                            var repl = new List<Tok> { new Tok(K.Word, "CAST"), new Tok(K.Op, "(") };
                            repl.AddRange(args[1]); repl.Add(new Tok(K.Space, " ")); repl.Add(new Tok(K.Word, "AS")); repl.Add(new Tok(K.Space, " ")); repl.AddRange(args[0]); repl.Add(new Tok(K.Op, ")"));
                            // Any style argument is dropped: CONVERT(varchar(10), d, 120) becomes
                            // CAST(d AS varchar(10)), which the step below cuts to 10 characters,
                            // while SQL Server formats the value by the style.
                            t.RemoveRange(i, c - i + 1); t.InsertRange(i, repl);
                            x = t[i];
                        }
                    }
                }
                // CAST(x AS date) -> todate(x): SQLite's CAST would make a number
                if (x.Is("CAST"))
                {
                    int o = NextSig(t, i);
                    if (o > 0 && t[o].Is("("))
                    {
                        int c = Close(t, o);
                        int ty = PrevSig(t, c);
                        int a = ty > 0 ? PrevSig(t, ty) : -1;
                        // CAST(x AS varchar(n)) cuts to n characters (CONVERT(varchar(10), date, 120))
                        int sz = ty > 0 && t[ty].Is(")") ? PrevSig(t, ty) : -1;
                        int tn = sz > 0 ? PrevSig(t, PrevSig(t, sz)) : -1;
                        if (tn > 0 && t[sz].Kind == K.Num && t[tn].IsAny("char", "varchar", "nchar", "nvarchar") && PrevSig(t, tn) > o && t[PrevSig(t, tn)].Is("AS"))
                        {
                            string n = t[sz].Text;
                            t.Insert(c + 1, new Tok(K.Word, ", 1, " + n + ")"));
                            t.Insert(i, new Tok(K.Word, "substr("));
                            i++;
                        }
                        if (a > o && t[a].Is("AS") && t[ty].Is("date"))
                        {
                            t.RemoveRange(a, c - a); // keeps ')'
                            t[i] = new Tok(K.Word, "todate");
                        }
                    }
                }
            }
            return t;
        }

        static int PrevSig(List<Tok> t, int i) { for (int j = i - 1; j >= 0; j--) if (t[j].Kind != K.Space) return j; return -1; }
        static int NextSig(List<Tok> t, int i) { for (int j = i + 1; j < t.Count; j++) if (t[j].Kind != K.Space) return j; return -1; }

        /// <summary>Translates one T-SQL statement (not EXEC / CREATE PROCEDURE) into SQLite statements.</summary>
        public static List<SqlUnit> Translate(List<Tok> stmt)
        {
            var t = Common(stmt);
            var sig = Sig(t);
            if (sig.Count == 0) return new List<SqlUnit>();
            var first = sig[0];
            // These statements produce no SQL: SET options have no effect, USE does not switch
            // database, PRINT sends no message and DECLARE creates no variable, all of which SQL
            // Server would do.
            if (first.IsAny("SET", "USE", "PRINT", "DECLARE", "GO")) return new List<SqlUnit>();
            if (first.Is("CREATE") && sig.Count > 1 && sig[1].Is("TABLE")) return One(CreateTable(t));
            if (first.Is("MERGE")) return Merge(t);
            Top(t);
            Output(t);
            var u = new SqlUnit { Sql = Text(t).Trim(), IsSelect = first.IsAny("SELECT", "WITH"), Casts = first.Is("SELECT") ? Casts(Sig(stmt)) : null };
            return new List<SqlUnit> { u };
        }

        static readonly Regex CastItem = new Regex(@"^(CAST|CASE)\b.*\bAS\s+(\w+)\s*(\([^)]*\))?\s*\)\s*(END)?$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        static readonly Regex DateLiteral = new Regex(@"^'\d{4}-\d{2}-\d{2}[ T]\d{2}:\d{2}(:\d{2}(\.\d{1,7})?)?'$");
        static readonly Regex ConvertItem = new Regex(@"^CONVERT\s*\(\s*(\w+).*\)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        static readonly Regex Alias = new Regex(@"(\)|\bEND)\s*(AS\s+)?(\[[^\]]*\]|\w+)$", RegexOptions.IgnoreCase);

        /// <summary>A SELECT's items that are casts keep their type on the wire (SQLite values carry none).</summary>
        static string[] Casts(List<Tok> s)
        {
            int i = 1;
            if (i < s.Count && s[i].Is("DISTINCT")) i++;
            if (i < s.Count && s[i].Is("TOP")) i = s[i + 1].Is("(") ? Close(s, i + 1) + 1 : i + 2;
            int e = i, depth = 0;
            for (; e < s.Count; e++)
            {
                if (s[e].Is("(")) depth++;
                else if (s[e].Is(")")) depth--;
                else if (depth == 0 && s[e].IsAny("FROM", "UNION", ";", "INTO")) break;
            }
            var items = SplitCommas(s.GetRange(i, e - i)).Select(x => string.Join(" ", x.Select(y => y.Text))).ToList();
            var r = items.Select(x =>
            {
                var a = Alias.Match(x);
                if (a.Success && !a.Groups[3].Value.Equals("END", StringComparison.OrdinalIgnoreCase)) x = x.Substring(0, a.Index + a.Groups[1].Length);
                var m = CastItem.Match(x.Trim());
                if (m.Success) return m.Groups[2].Value.ToLowerInvariant();
                m = ConvertItem.Match(x.Trim());
                return m.Success ? m.Groups[1].Value.ToLowerInvariant() : null;
            }).ToArray();
            return r.Any(x => x != null) ? r : null;
        }

        static List<SqlUnit> One(string sql) => new List<SqlUnit> { new SqlUnit { Sql = sql } };

        /// <summary>SELECT [DISTINCT] TOP (n) .. -> SELECT [DISTINCT] .. LIMIT n, at the end of that SELECT's scope.</summary>
        static void Top(List<Tok> t)
        {
            while (true)
            {
                int top = -1;
                for (int i = t.Count - 1; i >= 0 && top < 0; i--)
                {
                    if (!t[i].Is("TOP")) continue;
                    int p = PrevSig(t, i);
                    if (p >= 0 && t[p].Is("DISTINCT")) p = PrevSig(t, p);
                    if (p >= 0 && t[p].Is("SELECT")) top = i;
                }
                if (top < 0) return;
                int a = NextSig(t, top), end;
                List<Tok> n;
                if (t[a].Is("(")) { end = Close(t, a); n = t.GetRange(a + 1, end - a - 1); }
                else { end = a; n = new List<Tok> { t[a] }; }
                t.RemoveRange(top, end - top + 1);
                // the end of this SELECT: the ')' closing its parenthesis, a ';' or the end
                int depth = 0, e = t.Count;
                for (int i = top; i < t.Count; i++)
                {
                    if (t[i].Is("(")) depth++;
                    else if (t[i].Is(")")) { if (depth == 0) { e = i; break; } depth--; }
                    else if (depth == 0 && t[i].Is(";")) { e = i; break; }
                }
                var lim = new List<Tok> { new Tok(K.Space, " "), new Tok(K.Word, "LIMIT"), new Tok(K.Space, " ") };
                lim.AddRange(n); lim.Add(new Tok(K.Space, " "));
                t.InsertRange(e, lim);
            }
        }

        /// <summary>INSERT/UPDATE/DELETE .. OUTPUT INSERTED.x, .. -> .. RETURNING x, .. at the end.</summary>
        static void Output(List<Tok> t)
        {
            int depth = 0, o = -1;
            for (int i = 0; i < t.Count; i++)
            {
                if (t[i].Is("(")) depth++;
                else if (t[i].Is(")")) depth--;
                else if (depth == 0 && t[i].Is("OUTPUT")) { o = i; break; }
            }
            if (o < 0) return;
            int e = o + 1;
            depth = 0;
            for (; e < t.Count; e++)
            {
                if (t[e].Is("(")) depth++;
                else if (t[e].Is(")")) depth--;
                if (depth == 0 && (t[e].IsAny("VALUES", "SELECT", "WHERE", "FROM", "DEFAULT", ";"))) break;
            }
            var list = StripPseudo(t.GetRange(o + 1, e - o - 1));
            t.RemoveRange(o, e - o);
            int end = t.Count;
            while (end > 0 && (t[end - 1].Kind == K.Space || t[end - 1].Is(";"))) end--;
            // SQLite's RETURNING gives the row as it is after the change, so DELETED.x on an
            // UPDATE yields the new value where SQL Server's OUTPUT gives the old one; OUTPUT ..
            // INTO is not handled here.
            var ret = new List<Tok> { new Tok(K.Word, " RETURNING ") };
            ret.AddRange(list);
            t.InsertRange(end, ret);
        }

        static List<Tok> StripPseudo(List<Tok> l)
        {
            var r = new List<Tok>();
            for (int i = 0; i < l.Count; i++)
            {
                if (l[i].IsAny("INSERTED", "DELETED") && i + 1 < l.Count && l[i + 1].Is(".")) { i++; continue; }
                r.Add(l[i]);
            }
            return r;
        }

        /// <summary>EF Core's MERGE [T] USING (VALUES (..),(..)) AS i (.., _Position) ON 1=0 WHEN NOT MATCHED
        /// THEN INSERT (..) VALUES (i.x, ..) OUTPUT INSERTED.[Id], i._Position -> one INSERT per row.</summary>
        static List<SqlUnit> Merge(List<Tok> t)
        {
            var s = Sig(t);
            int using_ = s.FindIndex(x => x.Is("USING"));
            string table = Text(s.GetRange(1, using_ - 1).Where(x => !x.Is("INTO")));
            int open = using_ + 1, close = Close(s, open);
            int v = open + 1; // VALUES
            var rows = SplitCommas(s.GetRange(v + 1, close - v - 1)).Select(r => SplitCommas(r.GetRange(1, r.Count - 2))).ToList();
            int asI = close + 1;
            string alias = s[asI + 1].Name;
            int co = asI + 2, cc = Close(s, co);
            var cols = SplitCommas(s.GetRange(co + 1, cc - co - 1)).Select(c => c[0].Name).ToList();
            int ins = s.FindIndex(cc, x => x.Is("INSERT"));
            int io = ins + 1, ic = Close(s, io);
            var insCols = s.GetRange(io, ic - io + 1);
            int vo = ic + 2, vc = Close(s, vo);
            var vals = s.GetRange(vo, vc - vo + 1);
            int outp = s.FindIndex(vc, x => x.Is("OUTPUT"));
            var outList = outp < 0 ? new List<Tok>() : StripPseudo(s.GetRange(outp + 1, s.Count - outp - 1).Where(x => !x.Is(";")).ToList());
            var units = new List<SqlUnit>();
            foreach (var row in rows)
            {
                string Sub(List<Tok> part)
                {
                    var sb = new StringBuilder();
                    for (int i = 0; i < part.Count; i++)
                    {
                        if (part[i].Name.Equals(alias, StringComparison.OrdinalIgnoreCase) && i + 2 < part.Count && part[i + 1].Is("."))
                        {
                            int k = cols.FindIndex(c => c.Equals(part[i + 2].Name, StringComparison.OrdinalIgnoreCase));
                            sb.Append(Text(row[k])); i += 2; continue;
                        }
                        sb.Append(part[i].Text); sb.Append(part[i].Is(",") ? " " : "");
                    }
                    return sb.ToString();
                }
                string sql = "INSERT INTO " + table + " " + Sub(insCols) + " VALUES " + Sub(vals) + (outList.Count > 0 ? " RETURNING " + Sub(outList) : "");
                // Any MERGE becomes one INSERT per VALUES row, with no matching at all: its ON
                // condition and any WHEN MATCHED branch are never applied, and each row's
                // RETURNING values join the first row's result set.
                units.Add(new SqlUnit { Sql = sql, Append = units.Count > 0 });
            }
            return units;
        }

        // ---------------------------------------------------------------- DDL
        static readonly string[] CharTypes = { "char", "nchar", "varchar", "nvarchar", "text", "ntext", "sysname", "xml" };

        /// <summary>CREATE TABLE: IDENTITY primary key -> INTEGER PRIMARY KEY AUTOINCREMENT, char columns case
        /// insensitive (as SQL Server's default collation), storage and index options dropped.</summary>
        static string CreateTable(List<Tok> t)
        {
            int open = t.FindIndex(x => x.Is("("));
            int close = Close(t, open);
            string head = Text(t.GetRange(0, open));
            var defs = SplitCommas(t.GetRange(open + 1, close - open - 1)).Select(Sig).Where(d => d.Count > 0).ToList();
            string identity = null;
            foreach (var d in defs)
                if (d[0].Kind != K.Word || !d[0].IsAny("CONSTRAINT", "PRIMARY", "UNIQUE", "INDEX"))
                    if (d.Any(x => x.Is("IDENTITY"))) identity = d[0].Name;
            var outDefs = new List<string>();
            foreach (var d in defs)
            {
                int k = d[0].Is("CONSTRAINT") ? 2 : 0;
                if (d[k].IsAny("PRIMARY", "UNIQUE", "INDEX"))
                {
                    // Inline INDEX definitions are dropped, so those indexes do not exist here.
                    if (d[k].Is("INDEX")) continue;
                    // With an IDENTITY column, that column becomes the primary key and any PRIMARY
                    // KEY constraint is dropped, even one naming other columns; the identity's
                    // seed and increment are ignored.
                    if (d[k].Is("PRIMARY") && identity != null) continue;
                    outDefs.Add(Constraint(d.GetRange(k, d.Count - k)));
                    continue;
                }
                outDefs.Add(Column(d, identity));
            }
            return head + "(\n  " + string.Join(",\n  ", outDefs) + "\n)";
        }

        static string Constraint(List<Tok> d)
        {
            var r = new List<string>();
            for (int i = 0; i < d.Count; i++)
            {
                // Options from WITH or ON onward, such as index options or a filegroup, are left
                // out of the constraint.
                if (d[i].Is("WITH") || d[i].Is("ON")) break;
                r.Add(d[i].Text);
            }
            return string.Join(" ", r);
        }

        static string Column(List<Tok> d, string identity)
        {
            string name = d[0].Text;
            int i = 1;
            string type = d[i].Name.ToLowerInvariant();
            // Microsoft.Data.Sqlite reports "integer" as INTEGER, like values: keep them apart
            if (type == "integer") type = "int";
            i++;
            string size = "";
            if (i < d.Count && d[i].Is("(")) { int c = Close(d, i); size = Text(d.GetRange(i, c - i + 1)); i = c + 1; }
            if (identity != null && d[0].Name.Equals(identity, StringComparison.OrdinalIgnoreCase))
                return name + " INTEGER PRIMARY KEY AUTOINCREMENT";
            var rest = new List<string>();
            // SQLite's NOCASE folds only ASCII letters, so non-ASCII letters still compare by case
            // here, unlike SQL Server's default case-insensitive collations.
            bool collate = CharTypes.Contains(type);
            for (; i < d.Count; i++)
            {
                var x = d[i];
                if (x.Is("CONSTRAINT")) { i++; continue; }
                if (x.Is("DEFAULT"))
                {
                    int n = i + 1;
                    string expr = d[n].Is("(") ? Text(d.GetRange(n, Close(d, n) - n + 1)) : "(" + d[n].Text + ")";
                    i = d[n].Is("(") ? Close(d, n) : n;
                    rest.Add("DEFAULT " + expr);
                    continue;
                }
                if (x.Is("(")) { int c = Close(d, i); rest.Add(Text(d.GetRange(i, c - i + 1))); i = c; continue; }
                rest.Add(x.Text);
            }
            // Sizes are kept as text, but SQLite does not enforce them, so a value longer than a
            // column's declared size is stored, where SQL Server rejects it.
            if (size.Equals("(max)", StringComparison.OrdinalIgnoreCase)) size = "";
            return name + " " + type + size + (collate ? " COLLATE NOCASE" : "") + (rest.Count > 0 ? " " + string.Join(" ", rest) : "");
        }
    }
}
