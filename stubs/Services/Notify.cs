// Stand-in (for this project's tests and tries only) for the alarm-code extractor
// (extractalarmcodeapi, e.g. http://127.0.0.1:18080/alarm/ + "suggest/"), the URL shortener
// (TinyURLService, e.g. http://127.0.0.1:18080/short/), FCM legacy HTTP (fcmservice, e.g.
// http://127.0.0.1:18080/fcm/send) and Twilio's Messages API (reached through the HTTPS proxy).
// Data: alarm/codes.json, short/urls.json, fcm/invalid-tokens.json, fcm/sent.json,
// twilio/accounts.json (optional sid -> auth token), twilio/messages.json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.WebUtilities;
using Newtonsoft.Json.Linq;

namespace Stubs.Services
{
    /// <summary>
    /// Answers the jobs' alarm-code, short-URL, FCM and Twilio calls from JSON files in the store
    /// instead of the real services. Register seeds the default alarm codes and invalid FCM tokens,
    /// then routes each path to its handler. The short-URL, FCM and Twilio handlers write what they
    /// receive back to the store under Store.Gate.
    /// </summary>
    public static class Notify
    {
        public static void Register()
        {
            Store.Default("alarm/codes.json", @"[
  {""code"": ""E101"", ""description"": ""Overheat""},
  {""code"": ""E202"", ""description"": ""Low pressure""},
  {""code"": ""F-17"", ""manuf_code"": ""ACME"", ""description"": ""Sensor fault (ACME only)""}
]");
            Store.Default("fcm/invalid-tokens.json", "[\"invalid-token-1\"]");

            HttpFront.AddPrefix("short", "short", "GET", "/short/", Shorten);
            HttpFront.Add("alarm", "suggest", "POST", "suggest", Suggest);
            HttpFront.Add("fcm", "send", "POST", "fcm/send", Fcm);
            HttpFront.Add("twilio", "messages", "POST", "2010-04-01/accounts/([^/]+)/messages\\.json", Twilio);
        }

        // ---- alarm codes ----

        /// <summary>{segments:[{company,order,segment,text:{complaint},manuf_code}]}: each text is
        /// searched for the codes of alarm/codes.json (whole word, any case; a code with a
        /// manuf_code only for segments of that manufacturer). Answers the segments with
        /// alarm_codes:{complaint:[codes]}.</summary>
        private static Resp Suggest(Req req)
        {
            JArray segments = Json.Get(req.Json, "segments") as JArray;
            if (segments == null) return Resp.Error(400, "body must be {segments:[...]}");
            JArray codes = Store.LoadArray("alarm/codes.json");
            var answer = new JArray();
            int found = 0;
            foreach (JObject seg in segments.OfType<JObject>())
            {
                string manuf = Json.Str(seg, "manuf_code");
                var alarmCodes = new JObject();
                JObject text = Json.Get(seg, "text") as JObject ?? new JObject();
                foreach (JProperty t in text.Properties())
                {
                    string s = t.Value.Type == JTokenType.String ? (string)t.Value : "";
                    var hits = new List<(int at, string code)>();
                    foreach (JToken c in codes)
                    {
                        string code = c.Type == JTokenType.String ? (string)c : Json.Str(c, "code");
                        if (string.IsNullOrEmpty(code)) continue;
                        string only = c is JObject ? Json.Str(c, "manuf_code") : null;
                        if (!string.IsNullOrEmpty(only) && !string.Equals(only, manuf, StringComparison.OrdinalIgnoreCase)) continue;
                        Match m = Regex.Match(s, "(?<![A-Za-z0-9])" + Regex.Escape(code) + "(?![A-Za-z0-9])", RegexOptions.IgnoreCase);
                        if (m.Success) hits.Add((m.Index, code));
                    }
                    alarmCodes[t.Name] = new JArray(hits.OrderBy(h => h.at).Select(h => h.code).Distinct());
                    found += hits.Count;
                }
                if (alarmCodes["complaint"] == null) alarmCodes["complaint"] = new JArray();
                answer.Add(new JObject
                {
                    ["company"] = Json.Get(seg, "company"),
                    ["order"] = Json.Get(seg, "order"),
                    ["segment"] = Json.Get(seg, "segment"),
                    ["manuf_code"] = Json.Get(seg, "manuf_code"),
                    ["text"] = text.DeepClone(),
                    ["alarm_codes"] = alarmCodes,
                    ["alarm_reason_texts"] = new JObject(),
                    ["named_entities"] = new JObject(),
                });
            }
            Resp r = Resp.JsonOf(new JObject { ["segments"] = answer });
            r.Note = new JObject { ["codesFound"] = found };
            return r;
        }

        // ---- URL shortener ----

        /// <summary>GET /short/&lt;long url&gt;: plain-text short URL, the same one again for the
        /// same long URL.</summary>
        private static Resp Shorten(Req req)
        {
            string raw = req.RawTarget;
            int at = raw.IndexOf("/short/", StringComparison.OrdinalIgnoreCase);
            string url = at >= 0 ? raw.Substring(at + 7) : "";
            if (string.IsNullOrWhiteSpace(url)) return Resp.Text("Error: no URL given", 400);
            string host = req.Header("Host") ?? "127.0.0.1";
            lock (Store.Gate)
            {
                JArray urls = Store.LoadArray("short/urls.json");
                JToken known = urls.FirstOrDefault(u => Json.Str(u, "url") == url);
                string code;
                if (known != null) code = Json.Str(known, "code");
                else
                {
                    code = ToBase36(Store.Next("short") + 1295);   // 4 characters and up
                    urls.Add(new JObject { ["code"] = code, ["url"] = url, ["created"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ") });
                    Store.Save("short/urls.json", urls);
                }
                Resp r = Resp.Text("http://" + host + "/s/" + code);
                r.Note = new JObject { ["url"] = url, ["code"] = code, ["new"] = known == null };
                return r;
            }
        }

        private static string ToBase36(long n)
        {
            const string digits = "0123456789abcdefghijklmnopqrstuvwxyz";
            var sb = new StringBuilder();
            do { sb.Insert(0, digits[(int)(n % 36)]); n /= 36; } while (n > 0);
            return sb.ToString();
        }

        // ---- FCM legacy HTTP ----

        /// <summary>Authorization: key=... and a JSON body with "to": one result for the token,
        /// error NotRegistered for the tokens of fcm/invalid-tokens.json,
        /// MissingRegistration for an empty one, else a new message_id.</summary>
        private static Resp Fcm(Req req)
        {
            string auth = req.Header("Authorization") ?? "";
            // Any text after key= is accepted as the server key, whereas the real FCM legacy
            // endpoint answers 401 for a key it does not know.
            if (!auth.StartsWith("key=", StringComparison.OrdinalIgnoreCase) || auth.Length <= 4)
                return new Resp { Status = 401, ContentType = "text/html; charset=utf-8", Body = "<HTML><BODY><H1>Unauthorized</H1><H2>Error 401</H2></BODY></HTML>" };
            if (!(req.Json is JObject body))
                return Resp.Text("JSON_PARSING_ERROR: Unexpected token in the request body", 400);

            var tokens = new List<string>();
            // Only the single target in "to" is read. The real legacy API also takes a
            // registration_ids array and answers one result per token, so here success plus
            // failure is always 1.
            tokens.Add(Json.Str(body, "to") ?? "");

            var invalid = new HashSet<string>(Store.LoadArray("fcm/invalid-tokens.json").Select(t => t.Type == JTokenType.String ? (string)t : Json.Str(t, "token")).Where(t => t != null));
            var results = new JArray();
            int success = 0, failure = 0;
            var sent = new JArray();
            foreach (string token in tokens)
            {
                JObject result;
                if (string.IsNullOrWhiteSpace(token)) result = new JObject { ["error"] = "MissingRegistration" };
                else if (invalid.Contains(token)) result = new JObject { ["error"] = "NotRegistered" };
                else result = new JObject { ["message_id"] = "0:" + DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + "%" + Convert.ToHexString(RandomNumberGenerator.GetBytes(8)).ToLowerInvariant() };
                if (result["error"] == null) success++; else failure++;
                results.Add(result);
                sent.Add(new JObject
                {
                    ["received"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ"),
                    ["token"] = token,
                    ["result"] = result.DeepClone(),
                    ["sender"] = req.Header("Sender"),
                    ["notification"] = Json.Get(body, "notification")?.DeepClone(),
                    ["data"] = Json.Get(body, "data")?.DeepClone(),
                });
            }
            lock (Store.Gate)
            {
                JArray all = Store.LoadArray("fcm/sent.json");
                foreach (JToken s in sent) all.Add(s);
                Store.Save("fcm/sent.json", all);
            }
            return Resp.JsonOf(new JObject
            {
                ["multicast_id"] = Store.Next("fcm-multicast") + 5000000000000000000L,
                ["success"] = success,
                ["failure"] = failure,
                ["canonical_ids"] = 0,
                ["results"] = results,
            });
        }

        // ---- Twilio ----

        /// <summary>POST /2010-04-01/Accounts/{sid}/Messages.json, form To, From, Body, Basic auth
        /// sid:token. Answers 201 with a Message resource (status queued) and keeps it in
        /// twilio/messages.json; Twilio-style errors for a bad login or missing fields.</summary>
        private static Resp Twilio(Req req)
        {
            string sid = Regex.Match(req.RawTarget, "/Accounts/([^/]+)/Messages\\.json", RegexOptions.IgnoreCase).Groups[1].Value;
            string auth = req.Header("Authorization") ?? "";
            string user = null, password = null;
            if (auth.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    string pair = Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(6).Trim()));
                    int colon = pair.IndexOf(':');
                    if (colon > 0) { user = pair.Substring(0, colon); password = pair.Substring(colon + 1); }
                }
                catch (FormatException) { }
            }
            JObject accounts = Store.Load("twilio/accounts.json") as JObject;
            string knownToken = accounts == null ? null : Json.Str(accounts, sid);
            // When twilio/accounts.json is missing, any password passes as long as the user name
            // equals the SID in the path. Real Twilio always checks the auth token.
            if (user == null || user != sid || (accounts != null && knownToken != password))
                return TwilioError(401, 20003, "Authenticate");

            var form = QueryHelpers.ParseQuery(req.Body ?? "");
            string to = form.TryGetValue("To", out var t) ? t.ToString() : null;
            string from = form.TryGetValue("From", out var f) ? f.ToString() : null;
            string body = form.TryGetValue("Body", out var b) ? b.ToString() : null;
            if (string.IsNullOrWhiteSpace(to)) return TwilioError(400, 21604, "A 'To' phone number is required.");
            if (!Regex.IsMatch(to, "^\\+?[0-9][0-9 ()-]{5,}$")) return TwilioError(400, 21211, "The 'To' number " + to + " is not a valid phone number.");
            // Real Twilio accepts MessagingServiceSid in place of From, but this stub rejects
            // every request that has no From.
            if (string.IsNullOrWhiteSpace(from)) return TwilioError(400, 21603, "A 'From' phone number is required.");
            // Real Twilio lets Body be left out when MediaUrl is given. Here Body is always
            // required and MediaUrl is never read, so num_media stays "0".
            if (string.IsNullOrEmpty(body)) return TwilioError(400, 21602, "Message body is required.");

            string msid = "SM" + Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
            string now = DateTime.UtcNow.ToString("ddd, dd MMM yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + " +0000";
            string uri = "/2010-04-01/Accounts/" + sid + "/Messages/" + msid;
            // num_segments divides the character count by 153 whatever the text holds. A
            // 160-character GSM message gives ceil(160/153) = 2 here, where Twilio counts 1, and
            // Unicode text is not split into the smaller segments Twilio uses.
            var message = new JObject
            {
                ["account_sid"] = sid,
                ["api_version"] = "2010-04-01",
                ["body"] = body,
                ["date_created"] = now,
                ["date_sent"] = null,
                ["date_updated"] = now,
                ["direction"] = "outbound-api",
                ["error_code"] = null,
                ["error_message"] = null,
                ["from"] = from,
                ["messaging_service_sid"] = null,
                ["num_media"] = "0",
                ["num_segments"] = Math.Max(1, (int)Math.Ceiling((body ?? "").Length / 153.0)).ToString(),
                ["price"] = null,
                ["price_unit"] = "USD",
                ["sid"] = msid,
                ["status"] = "queued",
                ["subresource_uris"] = new JObject { ["media"] = uri + "/Media.json" },
                ["to"] = to,
                ["uri"] = uri + ".json",
            };
            lock (Store.Gate)
            {
                JArray all = Store.LoadArray("twilio/messages.json");
                all.Add(message.DeepClone());
                Store.Save("twilio/messages.json", all);
            }
            return Resp.JsonOf(message, 201);
        }

        private static Resp TwilioError(int status, int code, string message)
        {
            return Resp.JsonOf(new JObject
            {
                ["code"] = code,
                ["message"] = message,
                ["more_info"] = "https://www.twilio.com/docs/errors/" + code,
                ["status"] = status,
            }, status);
        }
    }
}
