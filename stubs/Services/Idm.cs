// Stand-in (for this project's tests and tries only) for the IDM document-management REST API
// (config IDMservice / IDMinforService, e.g. http://127.0.0.1:18080/idm/), its sendSMS route
// (eServicePlus IDMTokenService) and the application acknowledgement URLs (config
// AppAck_<app>, any path under /ack/).
// Data: idm/items.json (the items it holds, without file contents), idm/files/<pid>/<filename>
// (the uploaded bytes), idm/tokens.json (tokens it gave out), idm/sms.json, ack/received.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace Stubs.Services
{
    /// <summary>
    /// Register puts every route on HttpFront, so no IDM or ack path answers until it has run.
    /// getaccesstoken hands out a random token and appends it to the token list; search, create and
    /// update refuse any request whose Bearer token is not on that list. Create and update write
    /// the uploaded bytes to disk through Build and keep only the file's name, size and hash in the
    /// item list. Search filters that stored list, while sendsms and the ack routes only append
    /// what they receive. Every read-modify-write of these data files runs under Store.Gate.
    /// </summary>
    public static class Idm
    {
        private const string ItemsFile = "idm/items.json";
        private const string TokensFile = "idm/tokens.json";

        public static void Register()
        {
            HttpFront.Add("idm", "getaccesstoken", null, "getaccesstoken", Token);
            HttpFront.Add("idm", "items-search", "POST", "items/search", Search);
            HttpFront.Add("idm", "items-create", "POST", "items", Create);
            HttpFront.Add("idm", "items-update", "PUT", "items/([^/]+)", Update);
            HttpFront.Add("idm", "sendsms", "POST", "sendsms", SendSms);
            HttpFront.AddPrefix("ack", "ack", null, "/ack/", Ack);
        }

        /// <summary>Answers {"access_token":"..."} (the job takes the 4th '"'-separated piece) and
        /// remembers the token, which the other IDM routes then require as Bearer.</summary>
        private static Resp Token(Req req)
        {
            string token = "idm-" + Convert.ToHexString(RandomNumberGenerator.GetBytes(12)).ToLowerInvariant();
            lock (Store.Gate)
            {
                JArray tokens = Store.LoadArray(TokensFile);
                tokens.Add(new JObject { ["token"] = token, ["issued"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ") });
                Store.Save(TokensFile, tokens);
            }
            return Resp.JsonOf(new JObject { ["access_token"] = token, ["token_type"] = "Bearer", ["expires_in"] = 3600 });
        }

        /// <summary>null when the request carries a token this stand-in gave out, else a 401.</summary>
        private static Resp CheckToken(Req req)
        {
            string auth = req.Header("Authorization") ?? "";
            string token = auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? auth.Substring(7).Trim() : "";
            if (token.Length > 0)
                lock (Store.Gate)
                    if (Store.LoadArray(TokensFile).Any(t => Json.Str(t, "token") == token)) return null;
            return Resp.Error(401, token.Length == 0 ? "no Bearer token" : "unknown token " + token);
        }

        /// <summary>Body {queries:{query:[{arguments:{argument:[{key,operator,value}]}, entities}]}}:
        /// an item matches a query when its entity matches and every argument holds (key
        /// RESOURCENAME is the file name, any other key an attribute; the operator is taken as =).</summary>
        private static Resp Search(Req req)
        {
            Resp denied = CheckToken(req);
            if (denied != null) return denied;
            JArray queries = req.Json?.SelectToken("queries.query") as JArray;
            if (queries == null) return Resp.Error(400, "body must be {queries:{query:[...]}}");

            JArray items;
            lock (Store.Gate) items = Store.LoadArray(ItemsFile);
            var found = items.OfType<JObject>().Where(item => queries.OfType<JObject>().Any(q => Matches(item, q))).ToList();

            int offset = int.TryParse(req.Query["$offset"], out int o) ? o : 0;
            int limit = int.TryParse(req.Query["$limit"], out int l) ? l : 1000;
            var page = found.Skip(offset).Take(limit).Select(Public).ToList();
            var answer = new JObject
            {
                ["items"] = new JObject
                {
                    ["searchXQuery"] = Json.Text(queries),
                    ["searchCount"] = found.Count.ToString(),
                    ["item"] = new JArray(page),
                },
            };
            return Resp.JsonOf(answer);
        }

        private static bool Matches(JObject item, JObject query)
        {
            string entities = Json.Str(query, "entities");
            if (!string.IsNullOrEmpty(entities) &&
                !entities.Split(',').Any(e => string.Equals(e.Trim(), Json.Str(item, "entityName"), StringComparison.OrdinalIgnoreCase)))
                return false;
            JToken args = query.SelectToken("arguments.argument");
            IEnumerable<JToken> list = args is JArray a ? a : args is JObject one ? new[] { one } : Array.Empty<JToken>();
            foreach (JToken arg in list)
            {
                string key = Json.Str(arg, "key") ?? "";
                string want = Json.Str(arg, "value") ?? "";
                string have = key.Equals("RESOURCENAME", StringComparison.OrdinalIgnoreCase) ? Json.Str(item, "filename") : Attr(item, key);
                bool ok = string.Equals(have, want, StringComparison.OrdinalIgnoreCase);
                if (!ok) return false;   // the job's queries are all logicalType AND
            }
            return true;
        }

        private static string Attr(JObject item, string name)
        {
            JToken attrs = item.SelectToken("attrs.attr");
            if (!(attrs is JArray list)) return null;
            JToken a = list.FirstOrDefault(x => string.Equals(Json.Str(x, "name"), name, StringComparison.OrdinalIgnoreCase));
            return a == null ? null : Json.Str(a, "value");
        }

        /// <summary>POST items?$checkout=false with {item:{acl,entityName,attrs:{attr:[..]},resrs:{res:[{filename,base64}]}}}:
        /// stores the item and its file, answers a JSON array of the Item with filename and pid.</summary>
        private static Resp Create(Req req)
        {
            Resp denied = CheckToken(req);
            if (denied != null) return denied;
            JObject sent = Json.Get(req.Json, "item") as JObject;
            if (sent == null) return Resp.Error(400, "body must be {item:{entityName, attrs, resrs}}");
            string entity = Json.Str(sent, "entityName") ?? "MDS_GenericDocument";
            lock (Store.Gate)
            {
                string pid = entity + "-" + Store.Next("idm-pid") + "-1-LATEST";
                JObject item = Build(pid, 1, sent, null, out string error);
                if (item == null) return Resp.Error(400, error);
                JArray items = Store.LoadArray(ItemsFile);
                items.Add(item);
                Store.Save(ItemsFile, items);
                return Resp.JsonOf(new JArray(Public(item)));
            }
        }

        /// <summary>PUT items/{pid}?$checkout=true&amp;$checkin=true: a new version of a held item.</summary>
        private static Resp Update(Req req)
        {
            Resp denied = CheckToken(req);
            if (denied != null) return denied;
            string pid = Uri.UnescapeDataString(Regex.Match(req.RawTarget.Split('?')[0], "/items/([^/?]+)$", RegexOptions.IgnoreCase).Groups[1].Value);
            JObject sent = Json.Get(req.Json, "item") as JObject;
            if (sent == null) return Resp.Error(400, "body must be {item:{entityName, attrs, resrs}}");
            lock (Store.Gate)
            {
                JArray items = Store.LoadArray(ItemsFile);
                JObject old = items.OfType<JObject>().FirstOrDefault(i => string.Equals(Json.Str(i, "pid"), pid, StringComparison.OrdinalIgnoreCase));
                if (old == null) return Resp.Error(404, "no item with pid " + pid);
                int version = (int?)Json.Get(old, "version") ?? 1;
                JObject item = Build(Json.Str(old, "pid"), version + 1, sent, old, out string error);
                if (item == null) return Resp.Error(400, error);
                old.Replace(item);
                Store.Save(ItemsFile, items);
                return Resp.JsonOf(new JArray(Public(item)));
            }
        }

        /// <summary>The stored form of an item: files go to idm/files/&lt;pid&gt;/, the item keeps
        /// their name, size and sha256 only.</summary>
        private static JObject Build(string pid, int version, JObject sent, JObject old, out string error)
        {
            error = null;
            var res = new JArray();
            JToken sentRes = sent.SelectToken("resrs.res");
            IEnumerable<JToken> resList = sentRes is JArray arr ? arr : sentRes is JObject one ? new[] { one } : Array.Empty<JToken>();
            string safePid = Regex.Replace(pid, "[^A-Za-z0-9_.-]", "_");
            foreach (JToken r in resList)
            {
                string filename = Json.Str(r, "filename") ?? "";
                string b64 = Json.Str(r, "base64");
                byte[] bytes;
                try { bytes = Convert.FromBase64String(b64 ?? ""); }
                catch (FormatException) { error = "resrs.res[].base64 of " + filename + " is not base64"; return null; }
                string rel = "idm/files/" + safePid + "/" + Path.GetFileName(filename.Replace('\\', '/'));
                Directory.CreateDirectory(Path.GetDirectoryName(Store.PathOf(rel)));
                File.WriteAllBytes(Store.PathOf(rel), bytes);
                res.Add(new JObject
                {
                    ["name"] = Json.Str(r, "name") ?? "ICMBASE",
                    ["filename"] = filename,
                    ["size"] = bytes.Length.ToString(),
                    ["mimetype"] = Json.Str(r, "mimetype") ?? Mime(filename),
                    ["sha256"] = Convert.ToHexString(SHA256.HashData(bytes)).ToLowerInvariant(),
                    ["url"] = "files/" + safePid + "/" + Path.GetFileName(filename.Replace('\\', '/')),
                    ["stored"] = rel,
                });
            }
            if (res.Count == 0 && old != null) res = (JArray)(old.SelectToken("resrs.res")?.DeepClone() ?? new JArray());
            if (res.Count == 0) { error = "item has no resrs.res file"; return null; }

            string filenameOf = Json.Str(res[0], "filename");
            return new JObject
            {
                ["pid"] = pid,
                ["id"] = pid.Split('-').Length > 1 ? pid.Split('-')[1] : pid,
                ["version"] = version,
                ["entityName"] = Json.Str(sent, "entityName") ?? Json.Str(old, "entityName") ?? "MDS_GenericDocument",
                ["filename"] = filenameOf,
                ["acl"] = Json.Get(sent, "acl")?.DeepClone() ?? Json.Get(old, "acl")?.DeepClone(),
                ["attrs"] = Json.Get(sent, "attrs")?.DeepClone() ?? Json.Get(old, "attrs")?.DeepClone() ?? new JObject { ["attr"] = new JArray() },
                ["resrs"] = new JObject { ["res"] = res },
                ["createdTS"] = Json.Str(old, "createdTS") ?? DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ"),
                ["lastChangedTS"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ"),
            };
        }

        private static JObject Public(JObject item)
        {
            JObject copy = (JObject)item.DeepClone();
            foreach (JObject r in copy.SelectTokens("resrs.res[*]").OfType<JObject>()) r.Remove("stored");
            return copy;
        }

        private static string Mime(string filename)
        {
            switch (Path.GetExtension(filename ?? "").ToLowerInvariant())
            {
                case ".jpg": case ".jpeg": return "image/jpeg";
                case ".png": return "image/png";
                case ".pdf": return "application/pdf";
                case ".mp4": return "video/mp4";
                case ".txt": return "text/plain";
                default: return "application/octet-stream";
            }
        }

        /// <summary>Body {"smsbody","numbers","url"} (built by string formatting, so it may not be
        /// valid JSON: then the fields are read with a pattern). Recorded in idm/sms.json.</summary>
        private static Resp SendSms(Req req)
        {
            string body = Json.Str(req.Json, "smsbody") ?? Loose(req.Body, "smsbody");
            string numbers = Json.Str(req.Json, "numbers") ?? Loose(req.Body, "numbers");
            string url = Json.Str(req.Json, "url") ?? Loose(req.Body, "url");
            if (body == null || numbers == null) return Resp.Error(400, "body needs smsbody and numbers");
            var list = numbers.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            var record = new JObject
            {
                ["id"] = "sms-" + Store.Next("sms"),
                ["received"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ"),
                ["smsbody"] = body,
                ["numbers"] = new JArray(list),
                ["url"] = url,
                ["validJson"] = req.Json != null,
            };
            lock (Store.Gate)
            {
                JArray all = Store.LoadArray("idm/sms.json");
                all.Add(record);
                Store.Save("idm/sms.json", all);
            }
            return Resp.JsonOf(new JObject { ["status"] = "sent", ["id"] = record["id"], ["count"] = list.Length });
        }

        private static string Loose(string text, string key)
        {
            Match m = Regex.Match(text ?? "", "\"" + key + "\"\\s*:\\s*\"(.*?)\"\\s*(?:,\\s*\"[A-Za-z]+\"\\s*:|}\\s*$)", RegexOptions.Singleline);
            return m.Success ? m.Groups[1].Value : null;
        }

        /// <summary>App acknowledgement (camel-case DocumentDetails): recorded, answers ok.</summary>
        private static Resp Ack(Req req)
        {
            string app = req.Match.Groups[1].Value;
            var record = new JObject
            {
                ["received"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ"),
                ["path"] = req.Path,
                ["app"] = app,
                ["documentID"] = Json.Get(req.Json, "documentID"),
                ["fileName"] = Json.Get(req.Json, "fileName"),
                ["pId"] = Json.Get(req.Json, "pId"),
                ["status"] = Json.Get(req.Json, "status"),
                ["document"] = req.Json ?? new JValue(req.Body),
            };
            lock (Store.Gate)
            {
                JArray all = Store.LoadArray("ack/received.json");
                all.Add(record);
                Store.Save("ack/received.json", all);
            }
            return Resp.JsonOf(new JObject { ["ok"] = true, ["documentID"] = Json.Get(req.Json, "documentID") });
        }
    }
}
