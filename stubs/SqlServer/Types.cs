// Stand-in for SQL Server for this project only (not a product): the SQL Server types on the wire
// (result columns, parameter values) and their SQLite storage, and the T-SQL functions SQLite lacks.
// Only the types and functions this project's SQL and drivers use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Numerics;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    enum Wire { Int1, Int2, Int4, Int8, Bit, Flt8, Dec, DateTime2, Date, NVarChar }

    sealed class Column
    {
        public string Name;
        public Wire Type;
        public byte Scale;
    }

    static class Types
    {
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss.fffffff";
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>The wire type of a result column: its declared SQL Server type (kept in the SQLite
        /// schema), or, for an expression, the type of its values. sqliteType is what Microsoft.Data.Sqlite
        /// reports: the declared type without "(..)", or INTEGER/REAL/TEXT/BLOB from the value.</summary>
        public static Column Decide(string name, string declared, string cast, List<object[]> rows, int i)
        {
            var c = new Column { Name = name };
            string d = declared ?? "";
            if (cast != null && (d == "INTEGER" || d == "REAL" || d == "TEXT" || d == "BLOB" || d == "")) d = cast;
            if (d == "INTEGER" || d == "REAL" || d == "TEXT" || d == "BLOB" || d == "")
            {
                var vals = rows.Select(r => r[i]).Where(v => v != null && !(v is DBNull)).ToList();
                if (vals.Any(v => v is string)) c.Type = Wire.NVarChar;
                else if (vals.Any(v => v is double)) c.Type = Wire.Flt8;
                else if (vals.Count > 0) c.Type = vals.All(v => (long)v >= int.MinValue && (long)v <= int.MaxValue) ? Wire.Int4 : Wire.Int8;
                else c.Type = d == "INTEGER" ? Wire.Int4 : Wire.NVarChar;
                return c;
            }
            d = d.ToLowerInvariant();
            switch (d)
            {
                case "bigint": c.Type = Wire.Int8; break;
                case "int": case "integer": c.Type = Wire.Int4; break;
                case "smallint": c.Type = Wire.Int2; break;
                case "tinyint": c.Type = Wire.Int1; break;
                case "bit": c.Type = Wire.Bit; break;
                case "float": c.Type = Wire.Flt8; break;
                case "decimal": case "numeric":
                    c.Type = Wire.Dec;
                    // Unlike SQL Server, which reports a decimal column's declared precision and
                    // scale, this stub takes the largest scale among the column's values, capped
                    // at 10, and WriteTypeInfo always sends precision 38.
                    c.Scale = (byte)Math.Min(10, rows.Select(r => r[i]).Where(v => v != null && !(v is DBNull)).Select(v => (int)((decimal.GetBits(ToDecimal(v))[3] >> 16) & 0xFF)).DefaultIfEmpty(0).Max());
                    break;
                case "datetime": case "datetime2": c.Type = Wire.DateTime2; break;
                case "date": c.Type = Wire.Date; break;
                default: c.Type = Wire.NVarChar; break;
            }
            return c;
        }

        public static void WriteTypeInfo(TokenWriter w, Column c)
        {
            switch (c.Type)
            {
                case Wire.Int1: w.Byte(0x26); w.Byte(1); break;
                case Wire.Int2: w.Byte(0x26); w.Byte(2); break;
                case Wire.Int4: w.Byte(0x26); w.Byte(4); break;
                case Wire.Int8: w.Byte(0x26); w.Byte(8); break;
                case Wire.Bit: w.Byte(0x68); w.Byte(1); break;
                case Wire.Flt8: w.Byte(0x6D); w.Byte(8); break;
                case Wire.Dec: w.Byte(0x6A); w.Byte(17); w.Byte(38); w.Byte(c.Scale); break;
                case Wire.DateTime2: w.Byte(0x2A); w.Byte(7); break;
                case Wire.Date: w.Byte(0x28); break;
                case Wire.NVarChar: w.Byte(0xE7); w.UShort(0xFFFF); w.Bytes(TokenWriter.Collation); break;
            }
        }

        public static void WriteValue(TokenWriter w, Column c, object v)
        {
            bool nul = v == null || v is DBNull;
            if (nul)
            {
                if (c.Type == Wire.NVarChar) w.ULong(0xFFFFFFFFFFFFFFFF);
                else w.Byte(0);
                return;
            }
            switch (c.Type)
            {
                case Wire.Int1: w.Byte(1); w.Byte((byte)ToLong(v)); break;
                case Wire.Int2: w.Byte(2); w.UShort((ushort)(short)ToLong(v)); break;
                case Wire.Int4: w.Byte(4); w.Int((int)ToLong(v)); break;
                case Wire.Int8: w.Byte(8); w.Long(ToLong(v)); break;
                case Wire.Bit: w.Byte(1); w.Byte((byte)(ToLong(v) != 0 ? 1 : 0)); break;
                case Wire.Flt8: w.Byte(8); w.Bytes(BitConverter.GetBytes(ToDouble(v))); break;
                case Wire.Dec:
                    {
                        decimal d = Math.Round(ToDecimal(v), c.Scale);
                        var unscaled = BigInteger.Parse(Math.Abs(d).ToString("F" + c.Scale, Inv).Replace(".", ""), Inv);
                        var bytes = unscaled.ToByteArray();
                        w.Byte(17); w.Byte((byte)(d < 0 ? 0 : 1));
                        for (int k = 0; k < 16; k++) w.Byte(k < bytes.Length ? bytes[k] : (byte)0);
                        break;
                    }
                case Wire.DateTime2:
                    {
                        var dt = ToDateTime(v);
                        w.Byte(8);
                        long ticks = dt.TimeOfDay.Ticks;
                        for (int k = 0; k < 5; k++) w.Byte((byte)(ticks >> (8 * k)));
                        int days = (int)(dt.Date.Ticks / TimeSpan.TicksPerDay);
                        w.Byte((byte)days); w.Byte((byte)(days >> 8)); w.Byte((byte)(days >> 16));
                        break;
                    }
                case Wire.Date:
                    {
                        int days = (int)(ToDateTime(v).Date.Ticks / TimeSpan.TicksPerDay);
                        w.Byte(3); w.Byte((byte)days); w.Byte((byte)(days >> 8)); w.Byte((byte)(days >> 16));
                        break;
                    }
                case Wire.NVarChar: w.Plp(Encoding.Unicode.GetBytes(v is double dd ? dd.ToString("R", Inv) : Convert.ToString(v, Inv))); break;
            }
        }

        static long ToLong(object v) => v is string s ? (s.Equals("true", StringComparison.OrdinalIgnoreCase) ? 1 : s.Equals("false", StringComparison.OrdinalIgnoreCase) ? 0 : (long)decimal.Parse(s, Inv)) : Convert.ToInt64(v, Inv);
        static double ToDouble(object v) => Convert.ToDouble(v, Inv);
        static decimal ToDecimal(object v) => v is double d ? (decimal)d : Convert.ToDecimal(v, Inv);

        static readonly string[] DateFormats = { DateFormat, "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-ddTHH:mm:ss.FFFFFFF", "yyyy-MM-dd", "yyyyMMdd", "yyyy-MM-dd HH:mm", "yyyy-MM-ddTHH:mm" };

        public static DateTime ToDateTime(object v)
        {
            if (v is DateTime dt) return dt;
            string s = Convert.ToString(v, Inv).Trim();
            if (DateTime.TryParseExact(s, DateFormats, Inv, DateTimeStyles.None, out dt)) return dt;
            if (DateTime.TryParse(s, Inv, DateTimeStyles.None, out dt)) return dt;
            return DateTime.Parse(s, CultureInfo.CurrentCulture);
        }

        public static string Format(DateTime d) => d.ToString(DateFormat, Inv);

        /// <summary>A value bound to a datetime parameter of a procedure, as stored text.</summary>
        public static object NormalizeFor(string declaredType, object v)
        {
            string t = (declaredType ?? "").ToLowerInvariant();
            if (v is string && t.StartsWith("date"))
            {
                try { return t == "date" ? ToDateTime(v).ToString("yyyy-MM-dd", Inv) : Format(ToDateTime(v)); } catch (FormatException) { return v; }
            }
            return v;
        }

        // ---------------------------------------------------------------- functions SQLite lacks
        public static void Register(SqliteConnection cn)
        {
            // GETUTCDATE in SQL Server returns a datetime, while this stub returns text in
            // DateFormat.
            cn.CreateFunction("getutcdate", () => Format(DateTime.UtcNow));
            cn.CreateFunction("charindex", (object f, object s) => CharIndex(f, s));
            cn.CreateFunction("todate", (object a) => IsNull(a) ? null : (object)Format(ToDateTime(a).Date));
            cn.CreateFunction("dateadd", (string part, object n, object d) => IsNull(d) || IsNull(n) ? null : (object)Format(DateAdd(part, Convert.ToInt64(n), ToDateTime(d))));
        }

        static bool IsNull(object a) => a == null || a is DBNull;

        static object CharIndex(object f, object s)
        {
            if (IsNull(f) || IsNull(s)) return null;
            string hay = Convert.ToString(s, Inv), needle = Convert.ToString(f, Inv);
            // Matching here is always ordinal and ignores case, whereas SQL Server's CHARINDEX
            // compares by the collation of its inputs.
            return (long)(hay.IndexOf(needle, StringComparison.OrdinalIgnoreCase) + 1);
        }

        static string Part(string p)
        {
            switch (p.ToLowerInvariant())
            {
                case "hour": return "hour";
                case "minute": return "minute";
                // Any part other than hour or minute adds days in this stub. So month or year adds
                // n days, unlike SQL Server's DATEADD, which adds months or years and rejects
                // unknown parts.
                default: return "day";
            }
        }

        static DateTime DateAdd(string part, long n, DateTime d)
        {
            switch (Part(part))
            {
                case "hour": return d.AddHours(n);
                case "minute": return d.AddMinutes(n);
                default: return d.AddDays(n);
            }
        }
    }
}
