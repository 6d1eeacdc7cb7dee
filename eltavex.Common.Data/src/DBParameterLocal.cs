/*
 * Holds SQL Server parameter names as static read-only properties, each returning one fixed
 * literal with the @ prefix SQL Server uses for parameter names. A caller can pass these strings
 * as the name argument to DBHelper.GetParameter or GetParameterOut, or use them as keys in
 * DataManager parameter dictionaries, so each name is spelled in one place. Nothing is stored or
 * computed; every getter returns the same literal on every call, and the regions only group the
 * names.
 */
namespace eltavex.Common.Data
{
    public class DBParameterLocal
    {
        #region Tenant Name
        /// <summary>
        /// Changing a literal here renames the parameter for every caller at once, so it must still
        /// match the name declared by every procedure that receives it.
        /// </summary>
        public static string TenantCode
        {
            get { return "@TenantCode"; }
        }
        #endregion Tenant Name
        #region Template Parameters

        /// <summary>
        /// In this region each literal is the property name with @ in front, except
        /// TblTemplateActivityMappings and SqlProfileName further down.
        /// </summary>
        public static string TemplateId
        {
            get { return "@TemplateId"; }
        }

        public static string TemplateCode
        {
            get { return "@TemplateCode"; }
        }
        public static string TemplateDesc
        {
            get { return "@TemplateDesc"; }
        }
        public static string TemplateName
        {
            get { return "@TemplateName"; }
        }
        public static string AnswerTypeId
        {
            get { return "@AnswerTypeId"; }
        }
        public static string QuestionId
        {
            get { return "@QuestionId"; }
        }
        public static string QuestionText
        {
            get { return "@QuestionText"; }
        }
        /// <summary>
        /// One of three related names, with QuestionCategoryName and QuestionCategory, each
        /// returning its own literal.
        /// </summary>
        public static string QuestionCategoryId
        {
            get { return "@QuestionCategoryId"; }
        }
        public static string AllowComment
        {
            get { return "@AllowComment"; }
        }
        public static string AllowPhoto
        {
            get { return "@AllowPhoto"; }
        }
        public static string MandateComment
        {
            get { return "@MandateComment"; }
        }
        public static string MandateSign
        {
            get { return "@MandateSign"; }
        }
        public static string MandateSignName
        {
            get { return "@MandateSignName"; }
        }
        public static string MandatePhoto
        {
            get { return "@MandatePhoto"; }
        }
        public static string MandateAnswer
        {
            get { return "@MandateAnswer"; }
        }
        public static string Sequence
        {
            get { return "@Sequence"; }
        }
        public static string IsPrint
        {
            get { return "@IsPrint"; }
        }
        public static string IsPublish
        {
            get { return "@IsPublish"; }
        }
        public static string PublishDate
        {
            get { return "@PublishDate"; }
        }
        public static string IsReadOnly
        {
            get { return "@IsReadOnly"; }
        }
        public static string ParentQuestion
        {
            get { return "@ParentQuestion"; }
        }
        public static string ParentAnswer
        {
            get { return "@ParentAnswer"; }
        }
        public static string CreatedOn
        {
            get { return "@CreatedOn"; }
        }
        public static string ModifiedOn
        {
            get { return "@ModifiedOn"; }
        }
        public static string CreatedBy
        {
            get { return "@CreatedBy"; }
        }
        public static string ModifiedBy
        {
            get { return "@ModifiedBy"; }
        }
        /// <summary>
        /// The property keeps the lowercase tbl prefix of its literal, unlike
        /// TblTemplateActivityMappings further down.
        /// </summary>
        public static string tblAnswer
        {
            get { return "@tblAnswer"; }
        }
        public static string QuestionCategoryName
        {
            get { return "@QuestionCategoryName"; }
        }
        public static string Parent
        {
            get { return "@Parent"; }
        }
        public static string AnsFormatting
        {
            get { return "@AnsFormatting"; }
        }
        public static string TransactionId
        {
            get { return "@TransactionId"; }
        }
        public static string Company
        {
            get { return "@Company"; }
        }
        public static string Product
        {
            get { return "@Product"; }
        }
        public static string ResponseLinesID
        {
            get { return "@ResponseLinesID"; }
        }
        /// <summary>
        /// ReportBasePath, VideoBasePath and ImageBasePath are three distinct names, and
        /// ReportHtmlPath further down is a fourth.
        /// </summary>
        public static string ReportBasePath
        {
            get { return "@ReportBasePath"; }
        }
        public static string VideoBasePath
        {
            get { return "@VideoBasePath"; }
        }
        public static string ImageBasePath
        {
            get { return "@ImageBasePath"; }
        }
        public static string FormMasterId
        {
            get { return "@FormMasterId"; }
        }
        public static string ActivityTypeId
        {
            get { return "@ActivityTypeId"; }
        }
        public static string UserId
        {
            get { return "@UserId"; }
        }
        public static string TemplateJson
        {
            get { return "@TemplateJson"; }
        }
        public static string IsSubmitted
        {
            get { return "@IsSubmitted"; }
        }
        public static string ModuleId
        {
            get { return "@ModuleId"; }
        }
        public static string TransactionChecksum
        {
            get { return "@TransactionChecksum"; }
        }
        public static string AdditionalInfo
        {
            get { return "@AdditionalInfo"; }
        }
        public static string SignatureType
        {
            get { return "@SignatureType"; }
        }
        public static string SignerName
        {
            get { return "@SignerName"; }
        }
        public static string SignatureUrl
        {
            get { return "@SignatureUrl"; }
        }
        public static string SignatureDate
        {
            get { return "@SignatureDate"; }
        }
        /// <summary>
        /// PageSize and PageIndex are separate names; how their values select rows is up to the
        /// procedure that receives them.
        /// </summary>
        public static string PageSize
        {
            get { return "@PageSize"; }
        }
        public static string PageIndex
        {
            get { return "@PageIndex"; }
        }
        public static string ServiceOrder
        {
            get { return "@ServiceOrder"; }
        }
        public static string ServiceSegment
        {
            get { return "@ServiceSegment"; }
        }
        public static string UnitNo
        {
            get { return "@UnitNo"; }
        }
        public static string SerialNo
        {
            get { return "@SerialNo"; }
        }
        public static string Model
        {
            get { return "@Model"; }
        }
        public static string ProductCategory
        {
            get { return "@ProductCategory"; }
        }
        public static string OEM
        {
            get { return "@OEM"; }
        }
        public static string EmployeeId
        {
            get { return "@EmployeeId"; }
        }
        public static string FormType
        {
            get { return "@FormType"; }
        }
        public static string IsActive
        {
            get { return "@IsActive"; }
        }
        public static string Comment
        {
            get { return "@Comment"; }
        }
        public static string FieldType
        {
            get { return "@FieldType"; }
        }
        public static string TrnCreatedOn
        {
            get { return "@TrnCreatedOn"; }
        }
        public static string TrnModifiedOn
        {
            get { return "@TrnModifiedOn"; }
        }
        public static string AnswerType
        {
            get { return "@AnswerType"; }
        }
        public static string QuestionCategory
        {
            get { return "@QuestionCategory"; }
        }
        public static string AnswerText
        {
            get { return "@AnswerText"; }
        }
        public static string QuestionComments
        {
            get { return "@QuestionComments"; }
        }
        public static string AnswerComments
        {
            get { return "@AnswerComments"; }
        }
        public static string ReportName
        {
            get { return "@ReportName"; }
        }
        public static string FilterName
        {
            get { return "@FilterName"; }
        }
        public static string FilterValue
        {
            get { return "@FilterValue"; }
        }
        public static string ServiceCenter
        {
            get { return "@ServiceCenter"; }
        }
        public static string ServiceCenterCode
        {
            get { return "@ServiceCenterCode"; }
        }
        public static string Language
        {
            get { return "@Language"; }
        }
        public static string TblTemplateActivityMappings
        {
            get { return "@tblTemplateActivityMappings"; }
        }
        public static string tblTemplateReport
        {
            get { return "@tblTemplateReport"; }
        }
        public static string Culture
        {
            get { return "@Culture"; }
        }
        public static string AnswerId
        {
            get { return "@AnswerId"; }
        }
        public static string Banner
        {
            get { return "@Banner"; }
        }
        public static string ReportLayoutId
        {
            get { return "@ReportLayoutId"; }
        }
        public static string TemplateReportId
        {
            get { return "@TemplateReportId"; }
        }
        public static string ReportHtmlPath
        {
            get { return "@ReportHtmlPath"; }
        }
        public static string Session
        {
            get { return "@Session"; }
        }
        public static string Module
        {
            get { return "@Module"; }
        }
        public static string SearchByFilter
        {
            get { return "@SearchByFilter"; }
        }
        public static string SourcePos
        {
            get { return "@SourcePos"; }
        }
        public static string TargetPos
        {
            get { return "@TargetPos"; }
        }
        public static string DynamicDataSourceId
        {
            get { return "@DynamicDataSourceId"; }
        }
        public static string FileId
        {
            get { return "@FileId"; }
        }
        public static string Points
        {
            get { return "@Points"; }
        }
        public static string Comments
        {
            get { return "@Comments"; }
        }

        public static string AnnotationsDetailId
        {
            get { return "@AnnotationsDetailId"; }
        }

        public static string FilePath
        {
            get { return "@FilePath"; }
        }

        public static string Caption
        {
            get { return "@Caption"; }
        }

        public static string AnnotationText
        {
            get { return "@AnnotationText"; }
        }

        public static string SqlProfileName
        {
            get { return "@SqlProfile"; }
        }
        #endregion Template Parameters

        #region Notification

        /// <summary>
        /// Region for notification names; like every other getter, these only return their literals
        /// and fill in no values.
        /// </summary>
        public static string NotificationId
        {
            get { return "@NotificationId"; }
        }

        public static string NotificationType
        {
            get { return "@NotificationType"; }
        }

        public static string Source
        {
            get { return "@Source"; }
        }

        public static string InnerException
        {
            get { return "@InnerException"; }
        }

        public static string Message
        {
            get { return "@Message"; }
        }

        public static string StackTrace
        {
            get { return "@StackTrace"; }
        }

        public static string ExceptionType
        {
            get { return "@ExceptionType"; }
        }

        /// <summary>
        /// This is only a parameter name; it does not choose which procedure DBHelper runs, which
        /// is set by the procedureName argument of its methods.
        /// </summary>
        public static string ProcedureName
        {
            get { return "@ProcedureName"; }
        }

        public static string RequestData
        {
            get { return "@RequestData"; }
        }
        #endregion Notification
        /// <summary>
        /// TrnDtlId, IsMissing, RFIDTagNumber and Description sit between regions, outside any
        /// group, but are used the same way.
        /// </summary>
        public static string TrnDtlId
        {
            get { return "@TrnDtlId"; }
        }
        public static string IsMissing
        {
            get { return "@IsMissing"; }
        }
        public static string RFIDTagNumber
        {
            get { return "@RFIDTagNumber"; }
        }
        public static string Description
        {
            get { return "@Description"; }
        }
        #region eWareHouse
        public static string WhereClause
        {
            get { return "@WhereClause"; }
        }
        public static string EntityType
        {
            get { return "@EntityType"; }
        }
        public static string MDS_id1
        {
            get { return "@MDS_id1"; }
        }
        public static string MDS_id2
        {
            get { return "@MDS_id2"; }
        }
        public static string MDS_id11
        {
            get { return "@MDS_id11"; }
        }
        public static string MDS_id17
        {
            get { return "@MDS_id17"; }
        }
        #endregion eWareHouse
    }
}
