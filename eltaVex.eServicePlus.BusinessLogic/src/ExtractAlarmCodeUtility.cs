/*
 * Suggests alarm codes for the complaint texts of service order segments and stores them for each
 * company. setutilityconfig must run first, because it loads the configuration rows that
 * proccessutility later reads for the API address and the batch size. proccessutility loads the
 * tenant's alarm code master once. For each company it records a job row, posts that company's
 * complaint texts as JSON to an external suggestion service and matches each returned code against
 * the master. It then saves one row per returned segment, holding the codes as JSON plus red,
 * yellow and green flags. A failure in one company is recorded on that company's job row, and the
 * loop moves on to the next company.
 */
using System;
using System.Collections.Generic;
using static eltaVex.Common.Entities.Variables;
using eltaVex.Common.Entities;
using eltaVex.Helper.BusinessLogic;
using eltaVex.Data.Entities;

namespace eltaVex.eServicePlus.BusinessLogic
{   
    public class ExtractAlarmCodeUtility : Utility
    {
        /// <summary>
        /// This will load the utility configuration
        /// </summary>
        public override void setutilityconfig()
        {
            try
            {
                utilityname = "Extract Alarm utility";
                job = new Job("extractalarmcode");
                List<WhereClause> whereclause = new List<WhereClause>();
                if (appconfig == null)
                    appconfig = new AppConfigurationMaster();
                List<Expression> expressions = new List<Expression>();                
                expressions.Add(new Expression("%eserviceplusextractalarmcode%", "string", "like"));
                expressions.Add(new Expression("%common%", "string", "like"));
                // Both LIKE patterns sit in one GroupType clause, so this utility's settings and
                // the shared common ones arrive in a single applicationconfig list, which
                // proccessutility reads again later.
                whereclause.Add(new WhereClause("GroupType", expressions));
                applicationconfig = appconfig.GetApplicationConfig(whereclause);
                LogHandler.LogPath = appconfig.getValuebyKey(LogHandler.LogPath, applicationconfig, "logfolder");
                // enablelogging comes back as text and must parse as a boolean; otherwise
                // Convert.ToBoolean throws and the configuration step fails.
                LogHandler.enablelogging = System.Convert.ToBoolean(appconfig.getValuebyKey(System.Convert.ToString(LogHandler.enablelogging), applicationconfig, "enablelogging"));
                LogHandler.EventLogger = appconfig.getValuebyKey(LogHandler.EventLogger, applicationconfig, "eventlogger");
            }
            catch (Exception ex)
            {
                // A bare throw keeps the original stack trace and leaves handling of a failed
                // configuration load to the caller.
                throw;
            }
        }

        /// <summary>
        /// This will process utility for all companies
        /// </summary>
        public override void proccessutility()
        {
            LogHandler.WriteLogs("-------Extract Alaram Code utility process start.---------------");

            List<MstSegmentTextAlarms> sosdetails = null;
            List<MstSegmentTextAlarms> lstMstSegmentTextAlarms = null;

            Dictionary<string, MstAlarmCode> dicMstAlarmCode = new Dictionary<string, MstAlarmCode>();
            // The alarm master is fetched once for the tenant and shared by every company below;
            // lookups use the returned code as is, before any brackets are added.
            dicMstAlarmCode = eserviceplus.GetAllAlarmCode(this.tenantCode);

            foreach (string comp in companyList)
            {
                trnJobInformation jobinfo = jobmaster.GetJobinfoObject(eltavexJob);
                jobinfo.TenantCode = tenantCode;
                jobinfo.Customer = customer;
                jobinfo.Enviroment = environment;
                jobinfo.Company = comp;
                string ErrorAlarm = "";
                // Captured before any work is done for the company; the finally block stores this
                // same moment as the job's end time.
                DateTime utcRunTime = DateTime.UtcNow;
                try
                {
                    proocessingcompany = comp;
                    LogHandler.WriteLogs("-------Company : " + comp + "---------------");
                    LogHandler.WriteLogs("Fetching last sync data for company  " + comp);
                      
                    trnJobInformation lastsyncobj = jobmaster.GetLatestJobinfo(comp, job.Name, customer, environment);
                    LogHandler.WriteLogs("Insert new job sync for company " + comp);
                    // The row is stored before any fetch, so a later failure can still be written
                    // onto it in the finally block.
                    jobinfo = jobmaster.Add(jobinfo);
                    
                    sosdetails = eserviceplus.GetAllComplaintText(comp, this.tenantCode);
                    // With no complaint texts the company makes no service call, saves nothing and
                    // leaves ProccessedRowCount as built.
                    if (sosdetails.Count > 0)
                    {
                        LogHandler.WriteLogs("Save service order segment in stagging. " + tenantCode);
                        SegmentComplaintTextListResponse objSegmentComplaintTextListResponse = new SegmentComplaintTextListResponse();
                        SegmentComplaintTextList objSegmentComplaintTextList = new SegmentComplaintTextList();
                        objSegmentComplaintTextList.segments = new List<SegmentComplaintText>();
                        // Each request segment carries its text in a dictionary under the single
                        // key "complaint"; the reply is expected to echo that key, which is read
                        // back further down.
                        for (int intCount = 0; intCount <= sosdetails.Count - 1; intCount++)
                        {
                            SegmentComplaintText segmentText = new SegmentComplaintText();
                            segmentText.order = sosdetails[intCount].SONo;
                            segmentText.segment = sosdetails[intCount].SOSNo;
                            segmentText.company = sosdetails[intCount].Company;
                            segmentText.manuf_code = sosdetails[intCount].ManufCode;
                            Dictionary<string, string> complaintTexts = new Dictionary<string, string>();                            
                            complaintTexts.Add("complaint", sosdetails[intCount].ComplaintText);
                            segmentText.text = complaintTexts;
                            objSegmentComplaintTextList.segments.Add(segmentText);
                        }

                        // "suggest/" is appended to the configured base address, so a base ending
                        // in "/api/" posts to "/api/suggest/".
                        string strExtractAlarmCodeAPI = appconfig.getValuebyKey("", this.applicationconfig, "extractalarmcodeapi");

                        System.Net.WebClient client = new System.Net.WebClient();
                        client.Headers[System.Net.HttpRequestHeader.ContentType] = "application/json";
                        // UploadString sends a POST by default; a non-success reply throws a
                        // WebException, which the catch below records as this company's failure.
                        var result = client.UploadString(strExtractAlarmCodeAPI + "suggest/", Newtonsoft.Json.JsonConvert.SerializeObject(objSegmentComplaintTextList));
                        objSegmentComplaintTextListResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<SegmentComplaintTextListResponse>(result);

                        lstMstSegmentTextAlarms = new List<MstSegmentTextAlarms>();

                        // Stored rows follow the response, not sosdetails: company, order, segment
                        // and manufacturer come from each returned segment, so a segment missing
                        // from the reply is not saved.
                        foreach (var listItem in objSegmentComplaintTextListResponse.segments)
                        {
                            bool hasGreen = false;
                            bool hasYellow = false;
                            bool hasRed = false;
                            Dictionary<string, AlarmCodeDetails> Alarms = new Dictionary<string, AlarmCodeDetails>();
                            List<AlarmCode> alarmCodes = new List<AlarmCode>();
                            List<string> complaintCodes = listItem.alarm_codes.complaint;

                            MstSegmentTextAlarms objMstSegmentTextAlarms = new MstSegmentTextAlarms();                            
                            foreach (string complaintCode in complaintCodes)
                            {
                                AlarmCode alarmCode = new AlarmCode();
                                // A code counts as known only if it is in the master and its
                                // manufacturer matches the segment's, compared case-insensitively
                                // through ToLower; a known code listed under another manufacturer
                                // is handled as unknown.
                                if (dicMstAlarmCode.ContainsKey(complaintCode) && dicMstAlarmCode[complaintCode].ManufCode.ToLower() == listItem.manuf_code.ToLower())
                                {
                                    var locMstAlarmCode = dicMstAlarmCode[complaintCode];
                                    // IsBracket wraps the stored code, so E12 becomes (E12). The
                                    // checks that follow map AlarmColor 1 to red, 2 to yellow and
                                    // 3 to green; any other color sets no flag, but the code is
                                    // still kept.
                                    alarmCode.code = locMstAlarmCode.IsBracket ? "(" + complaintCode + ")" : complaintCode;
                                    alarmCode.description = locMstAlarmCode.AlarmDescription;
                                    alarmCode.color = locMstAlarmCode.AlarmColor;
                                    alarmCode.operatorAction = locMstAlarmCode.OperatorAction;
                                    if (locMstAlarmCode.AlarmColor == 3)
                                    {
                                        if (!hasGreen) hasGreen = true;
                                    }
                                    else if (locMstAlarmCode.AlarmColor == 2)
                                    {
                                        if (!hasYellow) hasYellow = true;
                                    }
                                    else if (locMstAlarmCode.AlarmColor == 1)
                                    {
                                        if (!hasRed) hasRed = true;
                                    }
                                    alarmCodes.Add(alarmCode);
                                }
                                else
                                {
                                    // ErrorAlarm is overwritten on each miss, so it holds only the
                                    // latest unmatched code, order and segment for this company.
                                    ErrorAlarm = complaintCode + "--" + listItem.order + "--" + listItem.segment.ToString();

                                    alarmCode.code = complaintCode;
                                    alarmCode.description = "Not available";
                                    // Unknown codes are kept with color 4 and placeholder texts,
                                    // so they appear in the stored JSON but never raise a color
                                    // flag.
                                    alarmCode.color = 4;
                                    alarmCode.operatorAction = "Not available";
                                    alarmCodes.Add(alarmCode);
                                }
                            }

                            AlarmCodeDetails colAlarmCodeDetails = new AlarmCodeDetails();
                            colAlarmCodeDetails.alarmCodes = alarmCodes;
                            colAlarmCodeDetails.alarmReasonTexts = new System.Collections.Generic.List<string>();
                            colAlarmCodeDetails.namedEntities = new System.Collections.Generic.Dictionary<string, string>();
                            // The stored JSON is an object with a single "complaint" entry, whose
                            // reason texts and named entities are empty here.
                            Alarms.Add("complaint", colAlarmCodeDetails);

                            objMstSegmentTextAlarms.Company = listItem.company;
                            objMstSegmentTextAlarms.SONo = listItem.order;
                            objMstSegmentTextAlarms.SOSNo = listItem.segment;
                            objMstSegmentTextAlarms.ManufCode = listItem.manuf_code;
                            // Throws KeyNotFoundException when the reply lacks the "complaint"
                            // text, which fails the company before anything is saved.
                            objMstSegmentTextAlarms.ComplaintText = listItem.text["complaint"];
                            objMstSegmentTextAlarms.AlarmJson = Newtonsoft.Json.JsonConvert.SerializeObject(Alarms);
                            objMstSegmentTextAlarms.IsRedAlarm = hasRed;
                            objMstSegmentTextAlarms.IsYellowAlarm = hasYellow;
                            objMstSegmentTextAlarms.IsGreenAlarm = hasGreen;
                            objMstSegmentTextAlarms.RecordStatus = true;
                            lstMstSegmentTextAlarms.Add(objMstSegmentTextAlarms);


                        }

                        // All rows are saved in one call after every segment is built; batchSize
                        // must parse as an integer, or Convert.ToInt32 throws and nothing is saved
                        // for the company.
                        eserviceplus.SaveAlarmCodeDetails(lstMstSegmentTextAlarms, this.tenantCode, System.Convert.ToInt32(appconfig.getValuebyKey("", this.applicationconfig, "batchSize")));

                        // The count is the number of texts sent, not the number of rows saved from
                        // the reply.
                        jobinfo.ProccessedRowCount = sosdetails.Count.ToString();
                    }       
                                            
                }
                catch (Exception ex)
                {
                    // The unsuccessful mark applies to the whole run, while the message goes only
                    // onto this company's row.
                    eltavexJob.IsSuccessful = false;
                    jobinfo.ErrorMessage = ex.Message + (ex.InnerException != null ? " Inner exception : " + ex.InnerException.ToString() : "");
                    this.logException(ex);
                    proocessingcompany = string.Empty;
                }
                finally
                {
                    LogHandler.WriteLogs("update new job sync for company " + comp);
                    // EndUTCTime receives utcRunTime, the moment taken at the start of this
                    // company's iteration.
                    jobinfo.EndUTCTime = utcRunTime;

                    // Only a record carrying a nonzero JobInfoID is updated; otherwise the outcome
                    // is just logged.
                    if (jobinfo != null && jobinfo.JobInfoID != 0)
                    {
                        jobinfo = jobmaster.Update(jobinfo);
                    }
                    else
                    {
                        LogHandler.WriteLogs("Job info Id not yet created.");
                    }
                    // Set after every company, whether it succeeded or failed.
                    sendinstanceinfo = true;                    
                }
            }
            
        }
    }
}
