// Stand-in (for this project's tests and tries only) for the product APIs the jobs ask:
// eInspection (baseservice app einspection, e.g. http://127.0.0.1:18080/einspection/),
// eForms (app eforms, e.g. .../eforms/) and LMS (app lms, e.g. .../lms/).
// Data files (examples are written when missing):
//   einspection/applicationconfiguration[.<dealercode>].json   eInspectionApplicationConfig
//   einspection/uploaded-files[.<dealercode>].json   {"reports":[names],"images":[..],"videos":[..]}
//        (the job keeps, i.e. does NOT delete, the files listed here)
//   eforms/uploaded-files[.<tenantCode>].json   {"reports":[FileUploadDetails],"documents":[..]}
//        (the job deletes each FileStagingPath; acknowledged FileIds are left out afterwards)
//   eforms/acknowledged.json   what AcknowledgeFileDeletedStatus received
//   lms/licenses.json   {"licenses":[...], "allocations":[...]} (see the example)
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Stubs.Services
{
    public static class Apps
    {
        public static void Register()
        {
            Store.Default("einspection/applicationconfiguration.json",
                "{\"CompanyList\":\"C1\",\"EnableSaveReportOnLocal\":\"false\",\"IsIDMEnabled\":\"true\",\"EnableIDMUploadByJob\":\"true\"}");
            Store.Default("einspection/uploaded-files.json", "{\"reports\":[],\"images\":[],\"videos\":[]}");
            Store.Default("eforms/uploaded-files.json", "{\"reports\":[],\"documents\":[]}");
            Store.Default("lms/licenses.json", @"{
  ""licenses"": [
    {""customerName"":""Acme"",""environmentName"":""PROD"",""applicationName"":""eServiceTech"",""editionName"":""Standard"",
     ""serverLicenseCountContract"":1,""clientLicenseCountContract"":2,""testUserCountContract"":1,
     ""installationDate"":""2024-01-01"",""expiryDate"":""2030-12-31"",""isActive"":""true""}
  ],
  ""allocations"": [
    {""customerName"":""Acme"",""applicationName"":""eServiceTech"",""editionName"":""Standard"",""type"":""client"",""user"":""tech1""},
    {""customerName"":""Acme"",""applicationName"":""eServiceTech"",""editionName"":""Standard"",""type"":""client"",""count"":2},
    {""customerName"":""Acme"",""applicationName"":""eServiceTech"",""editionName"":""Standard"",""type"":""server"",""count"":1}
  ]
}");

            HttpFront.Add("einspection", "applicationconfiguration", "POST", "eapplicationservice\\.svc/applicationconfiguration", AppConfig);
            HttpFront.Add("einspection", "get-uploaded-files", "POST", "etransactionservice\\.svc/get/uploaded/files", InspectionFiles);
            HttpFront.Add("eforms", "getuploadedfiles", "POST", "api/formtransaction/getuploadedfiles", FormFiles);
            HttpFront.Add("eforms", "acknowledgefiledeletedstatus", "POST", "api/formtransaction/acknowledgefiledeletedstatus", FormAck);
            HttpFront.Add("lms", "getlicensedetails", "POST", "license/getlicensedetails", LicenseDetails);
            HttpFront.Add("lms", "getoverallocatedlicensepivot", "POST", "license/getoverallocatedlicensepivot", Pivot);
        }

        /// <summary>The per-key file (name.&lt;key&gt;.json) when there is one, else name.json.</summary>
        private static JToken ByKey(string baseName, string key, out string used)
        {
            if (!string.IsNullOrEmpty(key))
            {
                string safe = string.Concat(key.Where(c => char.IsLetterOrDigit(c) || c == '-' || c == '_'));
                used = baseName + "." + safe + ".json";
                JToken t = Store.Load(used);
                if (t != null) return t;
            }
            used = baseName + ".json";
            return Store.Load(used);
        }

        private static Resp AppConfig(Req req)
        {
            string dealer = Json.Str(req.Json, "dealercode");
            JToken config = ByKey("einspection/applicationconfiguration", dealer, out string used);
            if (config == null) return Resp.Error(404, "no " + used);
            Resp r = Resp.JsonOf(config);
            r.Note = new JObject { ["file"] = used };
            return r;
        }

        private static Resp InspectionFiles(Req req)
        {
            string dealer = Json.Str(req.Json, "dealercode");
            JObject files = ByKey("einspection/uploaded-files", dealer, out string used) as JObject;
            if (files == null) return Resp.Error(404, "no " + used);
            var answer = new JArray();
            foreach (JProperty p in files.Properties())
                answer.Add(new JObject { ["Key"] = p.Name, ["Value"] = p.Value is JArray a ? new JArray(a.Select(x => Json.Str(x is JObject ? x : new JObject { ["name"] = x }, "name"))) : new JArray() });
            Resp r = Resp.JsonOf(answer);
            r.Note = new JObject { ["file"] = used };
            return r;
        }

        private static Resp FormFiles(Req req)
        {
            string tenant = Json.Str(req.Json, "tenantCode");
            JObject files = ByKey("eforms/uploaded-files", tenant, out string used) as JObject;
            if (files == null) return Resp.Error(404, "no " + used);
            HashSet<string> acknowledged;
            lock (Store.Gate)
                acknowledged = new HashSet<string>(Store.LoadArray("eforms/acknowledged.json")
                    .Where(a => string.Equals(Json.Str(a, "tenantCode") ?? "", tenant ?? "", StringComparison.OrdinalIgnoreCase))
                    .SelectMany(a => (Json.Str(a, "fileId") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)));
            var answer = new JObject();
            int left = 0;
            foreach (JProperty p in files.Properties())
            {
                var list = new JArray();
                if (p.Value is JArray a)
                    foreach (JToken f in a)
                    {
                        if (acknowledged.Contains(Json.Str(f, "FileId") ?? "")) { left++; continue; }
                        list.Add(f.DeepClone());
                    }
                answer[p.Name] = list;
            }
            Resp r = Resp.JsonOf(answer);
            r.Note = new JObject { ["file"] = used, ["leftOutAcknowledged"] = left };
            return r;
        }

        private static Resp FormAck(Req req)
        {
            string ids = Json.Str(req.Json, "fileId");
            if (string.IsNullOrWhiteSpace(ids)) return Resp.JsonOf(new JValue(false));
            lock (Store.Gate)
            {
                JArray all = Store.LoadArray("eforms/acknowledged.json");
                all.Add(new JObject
                {
                    ["received"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ"),
                    ["tenantCode"] = Json.Str(req.Json, "tenantCode"),
                    ["fileId"] = ids,
                });
                Store.Save("eforms/acknowledged.json", all);
            }
            return Resp.JsonOf(new JValue(true));
        }

        // ---- LMS ----

        private static readonly string[] LmsFields =
        {
            "licenseDetailId", "customerId", "customerName", "environmentId", "environmentName", "applicationId",
            "applicationName", "editionId", "editionName", "serverLicenseCountContract", "serverLicenseCountActual",
            "erverLicenseDelta", "clientLicenseCountContract", "clientLicenseCountActual", "clientLicenseDelta",
            "testUserCountContract", "testUserCountActual", "testUserDelta", "installationDate", "expiryDate",
            "licenseValidationType", "notes", "isActive", "createdBy", "createdOn", "modifiedBy", "modifiedOn", "totalCount",
        };

        /// <summary>Each licence with the actual counts summed from the allocations and the deltas
        /// (contract - actual; negative = over-allocated); "overAllocatedOnly": true in the request
        /// keeps rows with a negative client delta.</summary>
        private static List<JObject> LicenseRows(Req req)
        {
            JObject data = Store.Load("lms/licenses.json") as JObject ?? new JObject();
            JArray licenses = Json.Get(data, "licenses") as JArray ?? new JArray();
            JArray allocations = Json.Get(data, "allocations") as JArray ?? new JArray();
            var rows = new List<JObject>();
            int n = 0;
            foreach (JObject lic in licenses.OfType<JObject>())
            {
                n++;
                string customer = Json.Str(lic, "customerName"), app = Json.Str(lic, "applicationName"), edition = Json.Str(lic, "editionName");
                int Actual(string type) => allocations.OfType<JObject>()
                    .Where(a => Same(Json.Str(a, "customerName"), customer) && Same(Json.Str(a, "applicationName"), app)
                                && (Json.Str(a, "editionName") == null || Same(Json.Str(a, "editionName"), edition))
                                && Same(Json.Str(a, "type") ?? "client", type))
                    .Sum(a => int.TryParse(Json.Str(a, "count"), out int c) ? c : 1);
                int Contract(string field) => int.TryParse(Json.Str(lic, field), out int c) ? c : 0;

                var row = new JObject();
                foreach (string f in LmsFields) row[f] = Json.Str(lic, f);
                row["licenseDetailId"] = Json.Str(lic, "licenseDetailId") ?? n.ToString();
                foreach (var (prefix, type, deltaName) in new[] { ("serverLicense", "server", "erverLicenseDelta"), ("clientLicense", "client", "clientLicenseDelta"), ("testUser", "testuser", "testUserDelta") })
                {
                    int contract = Contract(prefix + "CountContract"), actual = Actual(type);
                    row[prefix + "CountContract"] = contract.ToString();
                    row[prefix + "CountActual"] = actual.ToString();
                    row[deltaName] = (contract - actual).ToString();
                }
                rows.Add(row);
            }

            if (Json.Str(req.Json, "overAllocatedOnly") == "true")
                rows = rows.Where(r => int.Parse((string)r["clientLicenseDelta"]) < 0).ToList();
            foreach (JObject r in rows) r["totalCount"] = rows.Count.ToString();
            return rows;
        }

        private static bool Same(string a, string b) => string.Equals(a ?? "", b ?? "", StringComparison.OrdinalIgnoreCase);

        private static Resp LicenseDetails(Req req) => Resp.JsonOf(new JArray(LicenseRows(req)));

        /// <summary>2-D string array: header ["Customer", "application|edition", ...], then one row
        /// per customer with an over-allocated licence; a cell holds the (negative) client delta
        /// where over-allocated, else "".</summary>
        private static Resp Pivot(Req req)
        {
            List<JObject> over = LicenseRows(req).Where(r => int.Parse((string)r["clientLicenseDelta"]) < 0).ToList();
            List<string> columns = over.Select(r => (string)r["applicationName"] + "|" + (string)r["editionName"]).Distinct().OrderBy(c => c, StringComparer.Ordinal).ToList();
            List<string> customers = over.Select(r => (string)r["customerName"]).Distinct().OrderBy(c => c, StringComparer.Ordinal).ToList();
            var table = new JArray { new JArray(new[] { "Customer" }.Concat(columns)) };
            foreach (string customer in customers)
            {
                var line = new JArray(customer);
                foreach (string col in columns)
                {
                    JObject hit = over.FirstOrDefault(r => (string)r["customerName"] == customer && (string)r["applicationName"] + "|" + (string)r["editionName"] == col);
                    line.Add(hit == null ? "" : (string)hit["clientLicenseDelta"]);
                }
                table.Add(line);
            }
            return Resp.JsonOf(table);
        }
    }
}
