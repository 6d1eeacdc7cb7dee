// Stand-in (for this project's tests and tries only) for the eServiceTech OrganisationManager
// WCF services the autoclockout job calls over HTTPS (BasicHttpBinding, Transport security,
// SOAP 1.1, XmlSerializer format), e.g. https://127.0.0.1:18443/eServiceTech/Service/ +
//   OrganisationManager/EmployeeService.svc        GetAutoClockOutEmpList, GetEmployee
//   OrganisationManager/AuthenticationService.svc  ClockOut
// Answers from soap/technicians.json (written as an example when missing); a ClockOut is kept
// in soap/clockouts.json and marks the technician clocked out (IsClockedIn false), so the next
// GetAutoClockOutEmpList leaves them out. The XML is read and written by hand (System.Xml.Linq).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace Stubs.Services
{
    public static class Soap
    {
        private const string TechFile = "soap/technicians.json";
        private static readonly XNamespace S = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace T = "http://tempuri.org/";
        private static readonly XNamespace DC = "http://schemas.datacontract.org/2004/07/eServiceTech.OrganisationManager.DataContracts";
        private static readonly XNamespace XSI = "http://www.w3.org/2001/XMLSchema-instance";

        /// <summary>Scalar members of the Employee data contract (EmployeeService.cs), the only
        /// ones written back; the client reads them in this (ordinal) order.</summary>
        private static readonly string[] EmployeeMembers =
        {
            "ADCheck", "ADUser", "AccessMode", "AccessToken", "AutoMealBreakEnabled", "AutoMealBreakEndTime",
            "AutoMealBreakStartTime", "AzureADUser", "ClockInCompany", "ClockInServiceCenter", "ClockInTime", "Company",
            "CreatedBy", "CreatedDate", "CultureID", "ERPDataLang", "EmployeeForeman", "EmployeeForemanName",
            "EmployeeID", "EmployeeName", "EmployeeNameWithNo", "EmployeeNo", "EmployeeShift", "EmployeeShiftID",
            "EmployeeTimeZone", "EnableIDM", "ErrorMessage", "ExtendServiceCenter", "ExtendServiceCenterName",
            "ExtendStatus", "ForemanEmail", "ForemanStatus", "IsActive", "IsAdministrator", "IsClockedIn", "IsForeMan",
            "IsImported", "IsNonService", "IxberiaDistributerid", "IxberiaUserId", "LicenseActiveStatus", "LicenseType",
            "MappedCompaniesServiceCenters", "MobileView", "PremiumCode1", "PremiumCode2", "PremiumCode3", "PremiumCode4",
            "PremiumCode5", "Role", "RoleName", "SelectedTheme", "ServiceCenter", "ServiceCenterName", "TimeZoneOffset",
            "TotalRecords", "TraceModule", "eXtendServiceCenterNotMapped",
        };

        public static void Register()
        {
            Store.Default(TechFile, @"[
  {""EmployeeID"": 101, ""EmployeeNo"": ""T101"", ""EmployeeName"": ""Tech One"", ""Company"": ""C1"", ""ServiceCenter"": ""SC1"",
   ""SCEndTime"": ""17:30"", ""MealIdleSC"": ""0"", ""StartTime"": ""2024-05-01T08:05:00"", ""ClockInTime"": ""2024-05-01T08:05:00"",
   ""EmployeeTimeZone"": ""UTC"", ""IsActive"": true, ""IsClockedIn"": true,
   ""MappedCompaniesServiceCenters"": [{""Company"": ""C1"", ""ServiceCenter"": ""SC1"", ""ExtendServiceCenter"": ""SC1""}]}
]");
            HttpFront.Add("soap", "employeeservice", "POST", "organisationmanager/employeeservice\\.svc", req => Handle(req, "IEmployee"));
            HttpFront.Add("soap", "authenticationservice", "POST", "organisationmanager/authenticationservice\\.svc", req => Handle(req, "IAuthentication"));
        }

        private static Resp Handle(Req req, string contract)
        {
            XElement op;
            try
            {
                op = XDocument.Parse(req.Body).Root?.Element(S + "Body")?.Elements().FirstOrDefault();
            }
            catch (Exception ex) { return Fault("s:Client", "request is not XML: " + ex.Message, null); }
            if (op == null) return Fault("s:Client", "no SOAP 1.1 Body element", null);
            string action = (req.Header("SOAPAction") ?? "").Trim('"');
            string name = op.Name.LocalName;
            var note = new JObject { ["operation"] = name, ["soapAction"] = action, ["parameters"] = Params(op) };
            if (action.Length > 0 && action != "http://tempuri.org/" + contract + "/" + name)
                return Fault("s:Client", "SOAPAction " + action + " does not match operation " + name, note);

            Resp r;
            lock (Store.Gate)
            {
                if (contract == "IEmployee" && name == "GetAutoClockOutEmpList") r = AutoClockOutList(note);
                else if (contract == "IEmployee" && name == "GetEmployee") r = GetEmployee(op, note);
                else if (contract == "IAuthentication" && name == "ClockOut") r = ClockOut(op, note);
                else r = Fault("s:Client", "operation " + name + " is not stood in for " + contract, note);
            }
            r.Note = note;
            return r;
        }

        private static JObject Params(XElement op)
        {
            var p = new JObject();
            foreach (XElement e in op.Elements())
                p[e.Name.LocalName] = e.HasElements ? (JToken)new JValue("<" + e.Elements().Count() + " elements>") : new JValue(e.Value);
            return p;
        }

        private static JArray Technicians() => Store.LoadArray(TechFile);

        private static bool ClockedIn(JToken t) => Json.Str(t, "IsClockedIn") != "false";

        private static Resp AutoClockOutList(JObject note)
        {
            var result = new XElement(T + "GetAutoClockOutEmpListResult", new XAttribute(XNamespace.Xmlns + "a", DC.NamespaceName), new XAttribute(XNamespace.Xmlns + "i", XSI.NamespaceName));
            var listed = new JArray();
            foreach (JObject t in Technicians().OfType<JObject>().Where(ClockedIn))
            {
                var fields = new SortedDictionary<string, string>(StringComparer.Ordinal)
                {
                    ["Company"] = Json.Str(t, "Company"),
                    ["EmployeeId"] = Json.Str(t, "EmployeeID") ?? Json.Str(t, "EmployeeId") ?? "0",
                    ["EmployeeNo"] = Json.Str(t, "EmployeeNo"),
                    ["MealIdleSC"] = Json.Str(t, "MealIdleSC"),
                    ["SCEndTime"] = Json.Str(t, "SCEndTime"),
                    ["ServiceCenter"] = Json.Str(t, "ServiceCenter"),
                    ["StartTime"] = Json.Str(t, "StartTime") ?? Json.Str(t, "ClockInTime") ?? "0001-01-01T00:00:00",
                };
                result.Add(new XElement(DC + "AutoClockOutEmployee", fields.Select(f => Value(DC + f.Key, f.Value))));
                listed.Add(fields["EmployeeId"]);
            }
            note["listed"] = listed;
            return Envelope(new XElement(T + "GetAutoClockOutEmpListResponse", result));
        }

        /// <summary>GetEmployee(accesstoken, employeeid, company, apServicecenter, EmployeeNo): the
        /// technician with that EmployeeID; an unknown or inactive one comes back without
        /// MappedCompaniesServiceCenters (the job then skips them).</summary>
        private static Resp GetEmployee(XElement op, JObject note)
        {
            string id = Child(op, "employeeid");
            JObject t = Technicians().OfType<JObject>().FirstOrDefault(x => (Json.Str(x, "EmployeeID") ?? Json.Str(x, "EmployeeId")) == id);
            var result = new XElement(T + "GetEmployeeResult", new XAttribute(XNamespace.Xmlns + "a", DC.NamespaceName), new XAttribute(XNamespace.Xmlns + "i", XSI.NamespaceName));
            if (t == null)
            {
                result.Add(Value(DC + "EmployeeID", "0"), Value(DC + "ErrorMessage", "Employee " + id + " not found"),
                           new XElement(DC + "MappedCompaniesServiceCenters", new XAttribute(XSI + "nil", "true")));
                note["found"] = false;
            }
            else
            {
                bool active = Json.Str(t, "IsActive") != "false";
                foreach (string member in EmployeeMembers)
                {
                    if (member == "MappedCompaniesServiceCenters")
                    {
                        JArray pairs = Json.Get(t, member) as JArray;
                        if (!active || pairs == null)
                            result.Add(new XElement(DC + member, new XAttribute(XSI + "nil", "true")));
                        else
                            result.Add(new XElement(DC + member, pairs.OfType<JObject>().Select(p =>
                                new XElement(DC + "CompanyServiceCenterPair",
                                    Value(DC + "Company", Json.Str(p, "Company")),
                                    Value(DC + "ExtendServiceCenter", Json.Str(p, "ExtendServiceCenter")),
                                    Value(DC + "ServiceCenter", Json.Str(p, "ServiceCenter"))))));
                        continue;
                    }
                    string v = Json.Str(t, member);
                    if (member == "EmployeeID" && v == null) v = Json.Str(t, "EmployeeId");
                    if (v != null) result.Add(Value(DC + member, v));
                }
                note["found"] = true;
                note["active"] = active;
            }
            return Envelope(new XElement(T + "GetEmployeeResponse", result));
        }

        /// <summary>ClockOut(accesstoken, userName, employee, company, serviceCenter, remarks,
        /// mealIdleSC, source, clockOutTime): recorded; the technician is marked clocked out.
        /// An unknown or already clocked-out employee gets a SOAP fault.</summary>
        private static Resp ClockOut(XElement op, JObject note)
        {
            XElement employee = op.Elements().FirstOrDefault(e => e.Name.LocalName == "employee") ?? op.Elements().FirstOrDefault(e => e.HasElements);
            string id = employee?.Elements().FirstOrDefault(e => e.Name.LocalName == "EmployeeID")?.Value;
            JArray techs = Technicians();
            JObject t = techs.OfType<JObject>().FirstOrDefault(x => (Json.Str(x, "EmployeeID") ?? Json.Str(x, "EmployeeId")) == id);
            if (t == null) return Fault("s:Client", "Employee " + id + " not found", note);
            if (!ClockedIn(t)) return Fault("s:Client", "Employee " + id + " is not clocked in", note);

            string clockOutTime = Child(op, "clockOutTime");
            var record = new JObject
            {
                ["received"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ"),
                ["EmployeeID"] = id,
                ["EmployeeNo"] = Json.Str(t, "EmployeeNo"),
                ["company"] = Child(op, "company"),
                ["serviceCenter"] = Child(op, "serviceCenter"),
                ["clockOutTime"] = clockOutTime,
                ["mealIdleSC"] = Child(op, "mealIdleSC"),
                ["source"] = Child(op, "source"),
                ["userName"] = Child(op, "userName"),
                ["accesstoken"] = Child(op, "accesstoken"),
                ["remarks"] = Child(op, "remarks"),
                ["mappedCompaniesServiceCenters"] = new JArray((employee?.Elements().FirstOrDefault(e => e.Name.LocalName == "MappedCompaniesServiceCenters")?.Elements() ?? Enumerable.Empty<XElement>())
                    .Select(p => string.Join("/", p.Elements().Select(x => x.Value)))),
            };
            JArray all = Store.LoadArray("soap/clockouts.json");
            all.Add(record);
            Store.Save("soap/clockouts.json", all);
            t["IsClockedIn"] = false;
            t["LastClockOutTime"] = clockOutTime;
            Store.Save(TechFile, techs);
            note["recorded"] = true;
            return Envelope(new XElement(T + "ClockOutResponse"));
        }

        private static string Child(XElement op, string name)
        {
            XElement e = op.Elements().FirstOrDefault(x => x.Name.LocalName == name);
            if (e == null || (string)e.Attribute(XSI + "nil") == "true") return null;
            return e.Value;
        }

        private static XElement Value(XName name, string value)
        {
            return value == null ? new XElement(name, new XAttribute(XSI + "nil", "true")) : new XElement(name, value);
        }

        private static Resp Envelope(XElement body)
        {
            var doc = new XElement(S + "Envelope", new XAttribute(XNamespace.Xmlns + "s", S.NamespaceName), new XElement(S + "Body", body));
            return new Resp { ContentType = "text/xml; charset=utf-8", Body = doc.ToString(SaveOptions.DisableFormatting) };
        }

        private static Resp Fault(string code, string message, JObject note)
        {
            var fault = new XElement(S + "Fault",
                new XElement("faultcode", code),
                new XElement("faultstring", new XAttribute(XNamespace.Xml + "lang", "en-US"), message));
            Resp r = Envelope(fault);
            r.Status = 500;
            if (note != null) note["fault"] = message;
            return r;
        }
    }
}
