/*
 * Reads and writes document upload records in the database reached through the "JobLocalDB"
 * connection, one stored procedure per operation. GetDocuments and the list-based UpdateDocuments
 * turn lists of where and update clauses into query strings through HelperClass and send them as
 * the two parameters of their procedure. The single-record UpdateDocuments sends every
 * DocumentDetails field instead. GetDocuments hands the returned DataSet to SetDocument, which
 * turns the rows of the first table into DocumentDetails objects. Each method rethrows any
 * exception unchanged, so callers must handle all database errors themselves.
 */
using System;
using System.Collections.Generic;
using System.Data;
using eltaVex.Common.Entities;
using eltaVex.Common.Utilities;
using eltavex.Common.Data;
namespace eltaVex.Common.BusinessLogic
{
    /// <summary>
    /// DocumentToUpload Class
    /// </summary>
    public class DocumentToUploadMaster
    {
        /// <summary>
        /// GetDocuments
        /// </summary> 
        /// <param name="Whereclauselist"></param>
        /// <param name="Updateclauselist"></param>
        /// <returns>List of DocumentDetails</returns>
        public List<DocumentDetails> GetDocuments(List<WhereClause> Whereclauselist = null, List<UpdateClause> Updateclauselist = null)
        {
            // Stays null when SetDocument finds no rows, so a query with no match gives callers
            // null rather than an empty list.
            List<DocumentDetails> doc = null;
            try
            {

                // Both clause strings are built before any DataManager exists, so a failure in
                // HelperClass stops the call before the database is touched; both parameters are
                // added whatever the lists hold.
                string whercls = HelperClass.GetWhereClauseQueryString(Whereclauselist);
                string updcls = HelperClass.GetUpdateQueryString(Updateclauselist);
                string spname = "eJobs_GetFiles";
                Dictionary<string, object> parameter = new Dictionary<string, object>();
                parameter.Add("@WhereClause", whercls);
                parameter.Add("@UpdateClause", updcls);
                // A new DataManager is created on every call, and nothing is kept between calls.
                DataManager objDB = new DataManager("JobLocalDB");
                DataSet docdata = objDB.GetData(spname, parameter);
                doc = SetDocument(docdata);                
            }
            catch (Exception exp)
            { throw; }
            return doc;
        }
        /// <summary>
        /// UpdateDocuments
        /// </summary>
        /// <param name="Whereclauselist"></param>
        /// <param name="Updateclauselist"></param>
        /// <returns>bool</returns>
        public bool UpdateDocuments(List<WhereClause> Whereclauselist = null, List<UpdateClause> Updateclauselist = null)
        {
            // Set to true only after SetData returns without an exception; a failure leaves
            // through throw, so callers see an exception and never a false return.
            bool result = false;
            try
            {

                string whercls = HelperClass.GetWhereClauseQueryString(Whereclauselist);
                string updcls = HelperClass.GetUpdateQueryString(Updateclauselist);
                // Sends the same two-parameter shape as GetDocuments, but calls the group update
                // procedure through SetData instead of GetData.
                string spname = "eJobs_UpdateGroupOfFiles";
                Dictionary<string, object> parameter = new Dictionary<string, object>();
                parameter.Add("@WhereClause", whercls);
                parameter.Add("@UpdateClause", updcls);
                DataManager objDB = new DataManager("JobLocalDB");
                objDB.SetData(spname, parameter);
                result = true;
            }
            catch (Exception exp)
            {
                result = false;
                throw;
            }
            return result;
        }
        /// <summary>
        /// UpdateDocumentsInLocalDB
        /// </summary>
        /// <param name="document"></param>
        /// <returns>bool</returns>
        public bool UpdateDocuments(DocumentDetails document)
        {
            bool result = false;
            try
            {
                // Saves one record through eJob_SaveFile with 23 parameters, one per
                // DocumentDetails property; a null document fails at the first property read with
                // a NullReferenceException, which is rethrown.
                DataManager objDB = new DataManager("JobLocalDB");
                string spname = "eJob_SaveFile";
                Dictionary<string, object> parameter = new Dictionary<string, object>();
                parameter.Add("@FileName", document.FileName);
                parameter.Add("@FilePath", document.FilePath);
                parameter.Add("@FileAttributeObj", document.FileAttributeObj);
                parameter.Add("@ApplicationName", document.ApplicationName);
                parameter.Add("@DocumentID", document.DocumentID);
                parameter.Add("@TransactionNo", document.TransactionNo);
                parameter.Add("@CreatedDate", document.CreatedDate);
                parameter.Add("@OtherId", document.OtherId);
                parameter.Add("@TenantCode", document.TenantCode);
                parameter.Add("@UserName", document.UserName);
                parameter.Add("@UserId", document.UserId);
                // Parameter names follow the procedure's spelling, not the property casing: @PID
                // comes from PId and @AckDateTime from AckDatetime, so keep them in step with the
                // procedure when editing either side.
                parameter.Add("@PID", document.PId);
                parameter.Add("@JobId", document.JobId);
                parameter.Add("@IsUploaded", document.IsUploaded);
                parameter.Add("@Status", document.Status);
                parameter.Add("@Message", document.Message);
                parameter.Add("@SentAck", document.SentAck);
                parameter.Add("@AckDateTime", document.AckDatetime);
                parameter.Add("@Attempt", document.Attempt);
                parameter.Add("@StartDatetime", document.StartDatetime);
                parameter.Add("@UploadDatetime", document.UploadDatetime);
                parameter.Add("@Company", document.Company);
                parameter.Add("@DocSource", document.DocSource);
                // The value returned by SaveData is not read; reaching the next line is what
                // counts as success.
                objDB.SaveData(spname, parameter);
                result = true;
            }
            catch (Exception exp)
            { throw; }
            return result;
        }

        /// <summary>
        /// SetDocument
        /// </summary>
        /// <param name="docdata"></param>
        /// <returns>List of DocumentDetails</returns>     
        public List<DocumentDetails> SetDocument(DataSet docdata)
        {
            // Returns null, not an empty list, when the DataSet is null or its first table has no
            // rows; only Tables[0] is read and any further tables are ignored.
            List<DocumentDetails> result = null;
            try
            {
                // The && checks run left to right and stop at the first false one, so Tables is
                // never read on a null DataSet.
                if (docdata != null && docdata.Tables[0] != null && docdata.Tables[0].Rows != null && docdata.Tables[0].Rows.Count > 0)
                {
                    result = new List<DocumentDetails>();
                    for (int i = 0; i < docdata.Tables[0].Rows.Count; i++)
                    {
                        // Every column is read by name, so a result set missing any of these
                        // columns makes the DataRow indexer throw an ArgumentException and the
                        // whole list is lost.
                        DocumentDetails data = new DocumentDetails();
                        // Convert.ToInt32 and Convert.ToBoolean throw InvalidCastException on
                        // DBNull, so DocumentID, IsUploaded, Attempt and SentAck must be non-null
                        // in every row; Convert.ToString turns DBNull into an empty string
                        // instead.
                        data.DocumentID = Convert.ToInt32(docdata.Tables[0].Rows[i]["DocumentID"]);
                        data.FileName = Convert.ToString(docdata.Tables[0].Rows[i]["FileName"]);
                        data.FilePath = Convert.ToString(docdata.Tables[0].Rows[i]["FilePath"]);
                        data.FileAttributeObj = Convert.ToString(docdata.Tables[0].Rows[i]["FileAttributeObj"]);
                        data.IsUploaded = Convert.ToBoolean(docdata.Tables[0].Rows[i]["IsUploaded"]);
                        data.TransactionNo = Convert.ToString(docdata.Tables[0].Rows[i]["TransactionNo"]);
                        // CreatedDate is never null; a NULL start, ack or upload date stays
                        // null, so it is saved back as NULL.
                        data.CreatedDate = HelperClass.CheckForDBNullDatetime(docdata.Tables[0].Rows[i]["CreatedDate"]);
                        data.ApplicationName = Convert.ToString(docdata.Tables[0].Rows[i]["ApplicationName"]);
                        data.Status = Convert.ToString(docdata.Tables[0].Rows[i]["Status"]);
                        data.Message = Convert.ToString(docdata.Tables[0].Rows[i]["Message"]);
                        data.TenantCode = Convert.ToString(docdata.Tables[0].Rows[i]["TenantCode"]);
                        data.OtherId = Convert.ToString(docdata.Tables[0].Rows[i]["OtherId"]);
                        data.UserName = Convert.ToString(docdata.Tables[0].Rows[i]["UserName"]);
                        data.UserId = Convert.ToString(docdata.Tables[0].Rows[i]["UserId"]);
                        // The as DateTime? cast gives null both for DBNull and for any value that
                        // is not a DateTime, so these three fields never throw during conversion.
                        data.StartDatetime = docdata.Tables[0].Rows[i]["StartDatetime"] as DateTime?;
                        data.Attempt = Convert.ToInt32(docdata.Tables[0].Rows[i]["Attempt"]);
                        data.SentAck = Convert.ToBoolean(docdata.Tables[0].Rows[i]["SentAck"]);
                        data.JobId = Convert.ToString(docdata.Tables[0].Rows[i]["JobId"]);
                        data.PId = Convert.ToString(docdata.Tables[0].Rows[i]["PId"]);
                        data.AckDatetime = docdata.Tables[0].Rows[i]["AckDatetime"] as DateTime?;
                        data.UploadDatetime = docdata.Tables[0].Rows[i]["UploadDatetime"] as DateTime?;
                        data.Company = Convert.ToString(docdata.Tables[0].Rows[i]["Company"]);
                        data.DocSource = Convert.ToString(docdata.Tables[0].Rows[i]["DocSource"]);
                        result.Add(data);
                    }
                }

            }
            catch (Exception exp)
            {
                throw;
            }
            return result;
        }
    }
}
