/*
 * Describes an inspection form template as a tree of plain data classes. A template holds question
 * categories, each category holds questions, and each question holds its answer options and
 * selected answers. Questions can nest, because a question lists further questions as additional
 * answers, and an option (declared with the transaction classes) lists dependent questions.
 * Signatures, report layouts and per-form field values hang off the template through lists and
 * string-keyed dictionaries. The classes carry no logic, and every collection stays null until a
 * caller assigns it.
 */
using System;
using System.Collections.Generic;

namespace eltaVex.eInspectionPlus.BusinessLogic
{
    /// <summary>
    /// Besides template metadata, it carries transaction and unit values such as TransactionId,
    /// ResponseLinesID, UnitNo, SerialNo and Model, all plainly settable like the rest.
    /// </summary>
    public class TemplateInfo
    {
        /// <summary>
        /// List order is not enforced here; each category carries its own questionCategorySequence.
        /// </summary>
        public List<QuestionCategoryInfo> questionCategoryInfo { get; set; }

        public int templateId { get; set; }

        public string templateCode { get; set; }

        public string templateName { get; set; }

        public List<SignatureDetails> signatureInfo { get; set; }

        /// <summary>
        /// Each key maps to a list of DynamicDataForForm pairs whose value is typed object, so any
        /// value can be stored and readers must cast it.
        /// </summary>
        public Dictionary<string, List<DynamicDataForForm>> dynamicFieldData { get; set; }//over dynamic fields

        public string createdBy { get; set; }

        public string modifiedBy { get; set; }

        /// <summary>
        /// Nullable, so an unmodified template can leave it null, unlike CreatedOn, which reads
        /// DateTime.MinValue when never set.
        /// </summary>
        public DateTime? modifiedOn { get; set; }

        public DateTime CreatedOn { get; set; }

        public string TempDesc { get; set; }

        public string TenantCode { get; set; }

        public bool isActive { get; set; }

        /// <summary>
        /// This is the only property in this file given an explicit initial value.
        /// </summary>
        public int ActiveTransactionCount { get; set; } = 0;

        public int version { get; set; }

        public bool isPublish { get; set; }

        /// <summary>
        /// Non-nullable, so an unpublished template still reports DateTime.MinValue here unless a
        /// caller sets it.
        /// </summary>
        public DateTime publishDate { get; set; }

        public int total { get; set; }

        public int reportCount { get; set; }

        public int TransactionId { get; set; }

        public string ProductCategory { get; set; }

        public int TotalCount { get; set; }

        /// <summary>
        /// Same shape as dynamicFieldData, but built from StaticDataForForm pairs.
        /// </summary>
        public Dictionary<string, List<StaticDataForForm>> staticFieldData { get; set; }//over static fields

        public int activityTypeId { get; set; }

        public List<TemplateReport> lstReportLayoutData { get; set; }

        public string trnDateFormat { get; set; }

        public string trnTimeZone { get; set; }

        public string trnTimeFormat { get; set; }

        /// <summary>
        /// Reuses QuestionInfo for controls held at form level, so walking questionCategoryInfo
        /// alone does not reach them.
        /// </summary>
        public List<QuestionInfo> formLevelMediaControls { get; set; }

        public int ResponseLinesID { get; set; }

        public string Company { get; set; }

        public string ServiceCenter { get; set; }

        public string UnitNo { get; set; }

        public string SerialNo { get; set; }

        public string Model { get; set; }

        /// <summary>
        /// A string here but an int on TransactionInfo, so copying between the two needs a
        /// conversion.
        /// </summary>
        public string UserId { get; set; }

        public string EmployeeId { get; set; }
    }

    public class QuestionCategoryInfo
    {
        public List<QuestionInfo> questionInfo { get; set; }

        public int questionCategoryId { get; set; }

        public string questionCategoryName { get; set; }

        public int questionCategorySequence { get; set; }

        /// <summary>
        /// Typed object, so it accepts any value, including null.
        /// </summary>
        public object questionCategoryParent { get; set; }
    }

    /// <summary>
    /// Every field is a string, including signatureDate, so no date parsing or checking happens in
    /// this class.
    /// </summary>
    public class SignatureDetails
    {
        public int templateSignatureId { get; set; }

        public string signerName { get; set; }

        public string signatureData { get; set; }

        public string signatureType { get; set; }

        public string signatureDate { get; set; }

        public string signatureURL { get; set; }

        public string displayName { get; set; }
    }

    /// <summary>
    /// DynamicDataForForm, MeterReading and StaticDataForForm have identical key/value shapes.
    /// </summary>
    public class DynamicDataForForm
    {
        public string key { get; set; }

        public object value { get; set; }
    }

    public class MeterReading
    {
        public string key { get; set; }

        public object value { get; set; }
    }

    public class StaticDataForForm
    {
        public string key { get; set; }

        public object value { get; set; }
    }

    public class TemplateReport
    {
        public int TemplateReportId { get; set; }

        public int TemplateId { get; set; }

        public string TemplateName { get; set; }

        public int ReportLayoutId { get; set; }

        public string ReportLayoutName { get; set; }

        /// <summary>
        /// Raw image bytes; BannerPath and BannerUrl are separate strings and are not derived from
        /// this array.
        /// </summary>
        public Byte[] Banner { get; set; }

        public string CreatedBy { get; set; }

        public string ModifiedBy { get; set; }

        public DateTime CreatedOn { get; set; }

        public DateTime? ModifiedOn { get; set; }

        public string TenantCode { get; set; }

        public string TemplateReportName { get; set; }

        public string ReportPath { get; set; }

        public string BannerPath { get; set; }

        public string ReportUrl { get; set; }

        public string BannerUrl { get; set; }

        public string Orientation { get; set; }
    }

    public class QuestionInfo
    {
        public int questionId { get; set; }

        public string questionNumber { get; set; }

        public string questionText { get; set; }

        /// <summary>
        /// Self-referencing list, so questions can nest to any depth, and code walking it must
        /// recurse and handle null lists.
        /// </summary>
        public List<QuestionInfo> additionalAnswers { get; set; }

        /// <summary>
        /// Held as a string, not an int.
        /// </summary>
        public string answerTypeId { get; set; }

        public string answerType { get; set; }

        public object comment { get; set; }

        public int questionSequence { get; set; }

        public List<Option> options { get; set; }

        /// <summary>
        /// Entries are object-typed key, value and comment, unlike FieldInfo.SelectedOption, which
        /// is a list of strings.
        /// </summary>
        public List<SelectedOption> selectedOption { get; set; }

        public Dictionary<string, string> properties { get; set; }

        /// <summary>
        /// Plain ints that read zero when unset.
        /// </summary>
        public int parentQuestion { get; set; }

        public int parentAnswer { get; set; }
    }

    public class SelectedOption
    {
        public object key { get; set; }

        public object value { get; set; }

        public object comment { get; set; }
    }
}
