// Stand-in (for this project's tests and tries only) for the eServiceAnalytics API, the
// `baseservice` URL of app eserviceanalytics (e.g. http://127.0.0.1:18080/analytics/).
// What it saves lives in <data>/analytics/<collection>.json; answers are the rows as saved.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Stubs.Services
{
    public static class Analytics
    {
        private const string JobStatusFile = "analytics/jobstatus.json";

        public static void Register()
        {
            Collective("transactioncount/collectiveadd", "transactioncount", "TransactionCountID");
            Collective("documentcount/collectiveadd", "documentcount", "DocumentCountID");
            Collective("filedeletion/collectiveadd", "filedeletion", "FileDeletionID");
            Collective("serviceavailability/collectiveadd", "serviceavailability", "APIAvailibilityID");
            Collective("technician/collectiveadd", "technician", "TechnicianStateID");
            HttpFront.Add("analytics", "jobstatus-add", "POST", "jobstatus/add", JobStatusSave);
            HttpFront.Add("analytics", "jobstatus-bulksave", "POST", "jobstatus/bulksave", JobStatusSave);
            HttpFront.Add("analytics", "serviceavailability-archive", "POST", "serviceavailability/archive", Archive);
        }

        private static void Collective(string suffix, string collection, string idName)
        {
            HttpFront.Add("analytics", suffix.Replace('/', '-'), "POST", suffix, req => CollectiveAdd(req, collection, idName));
        }

        /// <summary>Body {FirstObj:[rows], SecondObj:[JobStatus]}: the statuses are saved first (as
        /// the real service does JobStatus/Add first), then each row gets its own ID, the first
        /// status's JobStatusID when it has none, and CreatedDate when empty. Answers the rows.</summary>
        private static Resp CollectiveAdd(Req req, string collection, string idName)
        {
            JObject body = req.Json as JObject;
            if (body == null) return Resp.Error(400, "body must be a JSON object {FirstObj:[...], SecondObj:[...]}");
            JArray first = Json.Get(body, "FirstObj") as JArray;
            JArray second = Json.Get(body, "SecondObj") as JArray;
            if (first == null) return Resp.Error(400, "FirstObj must be a list");

            lock (Store.Gate)
            {
                JArray statuses = second != null ? SaveStatuses(second) : new JArray();
                long statusId = statuses.OfType<JObject>().Select(s => (long?)Json.Get(s, "JobStatusID")).FirstOrDefault() ?? 0;

                string file = "analytics/" + collection + ".json";
                JArray saved = Store.LoadArray(file);
                var answer = new JArray();
                foreach (JToken row in first)
                {
                    if (!(row is JObject o)) { answer.Add(row.DeepClone()); continue; }
                    JObject copy = (JObject)o.DeepClone();
                    Json.Set(copy, idName, Store.Next(collection));
                    JToken js = Json.Get(copy, "JobStatusID");
                    if (statusId != 0 && (js == null || js.Type == JTokenType.Null || (js.Type == JTokenType.Integer && (long)js == 0)))
                        Json.Set(copy, "JobStatusID", statusId);
                    JToken created = Json.Get(copy, "CreatedDate");
                    if (created == null || created.Type == JTokenType.Null)
                        Json.Set(copy, "CreatedDate", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss"));
                    saved.Add(copy);
                    answer.Add(copy.DeepClone());
                }
                Store.Save(file, saved);
                Resp resp = Resp.JsonOf(answer);
                resp.Note = new JObject { ["savedTo"] = file, ["rows"] = answer.Count, ["jobStatusIds"] = new JArray(statuses.Select(s => Json.Get(s, "JobStatusID"))) };
                return resp;
            }
        }

        /// <summary>Saves job statuses in analytics/jobstatus.json, each with a new JobStatusID.</summary>
        private static JArray SaveStatuses(JArray list)
        {
            JArray saved = Store.LoadArray(JobStatusFile);
            var answer = new JArray();
            foreach (JToken item in list)
            {
                if (!(item is JObject o)) { answer.Add(item.DeepClone()); continue; }   // a null entry stays null
                JObject copy = (JObject)o.DeepClone();
                Json.Set(copy, "JobStatusID", Store.Next("jobstatus"));
                saved.Add(copy);
                answer.Add(copy.DeepClone());
            }
            Store.Save(JobStatusFile, saved);
            return answer;
        }

        private static Resp JobStatusSave(Req req)
        {
            JArray list = req.Json as JArray;
            if (list == null) return Resp.Error(400, "body must be a JSON list of JobStatus");
            lock (Store.Gate)
            {
                JArray answer = SaveStatuses(list);
                Resp resp = Resp.JsonOf(answer);
                resp.Note = new JObject { ["savedTo"] = JobStatusFile };
                return resp;
            }
        }

        /// <summary>Body [JobStatus]: the statuses are saved, the rows of serviceavailability.json
        /// move to serviceavailability-archive.json; answers true.</summary>
        private static Resp Archive(Req req)
        {
            JArray list = req.Json as JArray;
            if (list == null) return Resp.Error(400, "body must be a JSON list of JobStatus");
            lock (Store.Gate)
            {
                SaveStatuses(list);
                JArray current = Store.LoadArray("analytics/serviceavailability.json");
                JArray archive = Store.LoadArray("analytics/serviceavailability-archive.json");
                string stamp = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss");
                foreach (JToken row in current)
                {
                    if (row is JObject o) o["ArchivedDate"] = stamp;
                    archive.Add(row);
                }
                Store.Save("analytics/serviceavailability-archive.json", archive);
                Store.Save("analytics/serviceavailability.json", new JArray());
                Resp resp = Resp.JsonOf(new JValue(true));
                resp.Note = new JObject { ["archivedRows"] = current.Count };
                return resp;
            }
        }
    }
}
