// Stand-in support code (for this project's tests and tries only): the request journal and the
// JSON data files that every stand-in service in this program reads and writes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Stubs.Services
{
    /// <summary>Lenient JSON helpers (Newtonsoft, like the jobs): single quotes are accepted and
    /// date strings are kept as text, so what is stored and echoed is what was sent.</summary>
    public static class Json
    {
        public static JToken Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return null;
            try
            {
                using (var reader = new JsonTextReader(new StringReader(text)))
                {
                    reader.DateParseHandling = DateParseHandling.None;
                    reader.FloatParseHandling = FloatParseHandling.Decimal;
                    JToken token = JToken.ReadFrom(reader);
                    while (reader.Read()) { if (reader.TokenType != JsonToken.Comment) return null; }
                    return token;
                }
            }
            catch (JsonException) { return null; }
        }

        public static string Text(JToken token) => token == null ? "null" : token.ToString(Formatting.None);

        /// <summary>Property of an object by name, ignoring case.</summary>
        public static JToken Get(JToken obj, string name)
        {
            if (obj is JObject o)
            {
                JProperty p = o.Properties().FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
                return p?.Value;
            }
            return null;
        }

        public static string Str(JToken obj, string name)
        {
            JToken v = Get(obj, name);
            if (v == null || v.Type == JTokenType.Null) return null;
            if (v.Type == JTokenType.Boolean) return (bool)v ? "true" : "false";
            return v.Type == JTokenType.String ? (string)v : v.ToString(Formatting.None);
        }

        /// <summary>Sets a property, keeping the spelling of an existing one that differs only in case.</summary>
        public static void Set(JObject obj, string name, JToken value)
        {
            JProperty p = obj.Properties().FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
            if (p != null) p.Value = value; else obj[name] = value;
        }
    }

    /// <summary>The stand-in's data folder: JSON files read and written under one lock.</summary>
    public static class Store
    {
        public static string Root;
        public static readonly object Gate = new object();

        public static string PathOf(string relative) => System.IO.Path.Combine(Root, relative.Replace('/', System.IO.Path.DirectorySeparatorChar));

        public static JToken Load(string relative)
        {
            string path = PathOf(relative);
            if (!File.Exists(path)) return null;
            return Json.Parse(File.ReadAllText(path, Encoding.UTF8));
        }

        public static JArray LoadArray(string relative) => Load(relative) as JArray ?? new JArray();

        public static void Save(string relative, JToken value)
        {
            string path = PathOf(relative);
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            string tmp = path + ".tmp";
            File.WriteAllText(tmp, value.ToString(Formatting.Indented), new UTF8Encoding(false));
            File.Move(tmp, path, true);
        }

        /// <summary>Writes an example file when the data folder has none, so the format is visible.</summary>
        public static void Default(string relative, string json)
        {
            if (!File.Exists(PathOf(relative))) Save(relative, Json.Parse(json));
        }

        /// <summary>Next number of a counter kept in counters.json (IDs, pids, message ids).</summary>
        public static long Next(string counter)
        {
            lock (Gate)
            {
                JObject counters = Load("counters.json") as JObject ?? new JObject();
                long n = (counters[counter]?.Value<long>() ?? 0) + 1;
                counters[counter] = n;
                Save("counters.json", counters);
                return n;
            }
        }
    }

    /// <summary>One file per request received, in &lt;data&gt;/journal/&lt;seq&gt;-&lt;service&gt;-&lt;route&gt;.json.</summary>
    public static class Journal
    {
        private static long seq;
        private static string dir;

        public static void Init(string dataRoot)
        {
            dir = System.IO.Path.Combine(dataRoot, "journal");
            Directory.CreateDirectory(dir);
            long max = 0;
            foreach (string f in Directory.GetFiles(dir, "*.json"))
            {
                string name = System.IO.Path.GetFileName(f);
                int dash = name.IndexOf('-');
                if (dash > 0 && long.TryParse(name.Substring(0, dash), out long n) && n > max) max = n;
            }
            seq = max;
        }

        public static long Write(string service, string route, JObject entry)
        {
            long n = Interlocked.Increment(ref seq);
            var full = new JObject
            {
                ["seq"] = n,
                ["time"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ"),
                ["service"] = service,
                ["route"] = route,
            };
            foreach (JProperty p in entry.Properties()) full[p.Name] = p.Value;
            string safe = Regex.Replace((route ?? "").Trim('/').ToLowerInvariant(), "[^a-z0-9._]+", "-").Trim('-');
            if (safe.Length > 60) safe = safe.Substring(0, 60);
            if (safe.Length == 0) safe = "root";
            string file = System.IO.Path.Combine(dir, n.ToString("D6") + "-" + service + "-" + safe + ".json");
            File.WriteAllText(file, Shorten(full).ToString(Formatting.Indented), new UTF8Encoding(false));
            Console.WriteLine("[" + service + "] " + n + " " + route);
            return n;
        }

        /// <summary>Very long strings (file contents in base64) are cut in the journal copy only.</summary>
        private static JToken Shorten(JToken token)
        {
            JToken copy = token.DeepClone();
            foreach (JValue v in copy.SelectTokens("$..*").OfType<JValue>().ToList())
            {
                if (v.Type == JTokenType.String && ((string)v).Length > 2000)
                {
                    string s = (string)v;
                    v.Value = s.Substring(0, 100) + "...(" + s.Length + " characters in all)";
                }
            }
            if (copy is JValue top && top.Type == JTokenType.String && ((string)top).Length > 2000)
                return new JValue(((string)top).Substring(0, 100) + "...(" + ((string)top).Length + " characters in all)");
            return copy;
        }
    }
}
