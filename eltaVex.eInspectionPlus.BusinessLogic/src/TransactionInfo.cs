/*
 * Describes a filled-in inspection transaction as plain data. A transaction holds sections, each
 * section holds fields, and each field holds its answers, options and comment. Attached files are
 * listed on the transaction and are tied back to it through ResponseLinesID and FieldId. The
 * Option class is shared with the template classes and can point to dependent questions of the
 * template's QuestionInfo type. The remaining classes hold further unit and answer details, mostly
 * as strings.
 */
using System;
using System.Collections.Generic;

namespace eltaVex.eInspectionPlus.BusinessLogic
{
    /// <summary>
    /// Repeats identity fields also found on TemplateInfo (Company, ServiceCenter, UnitNo,
    /// SerialNo, Model, ProductCategory, EmployeeId), but their types do not all match.
    /// </summary>
    public class TransactionInfo
    {
        public int ResponseLinesID { get; set; }

        public List<SectionInfo> SectionInfo { get; set; }

        public string TemplateFormId { get; set; }

        public string TemplateFormName { get; set; }

        public int TemplateID { get; set; }

        public string TemplateName { get; set; }

        public string Company { get; set; }

        public string ServiceCenter { get; set; }

        public string UnitNo { get; set; }

        public string SerialNo { get; set; }

        public string Model { get; set; }

        public string ProductCategory { get; set; }

        public string OEM { get; set; }

        public string EmployeeId { get; set; }

        /// <summary>
        /// An int here, while TemplateInfo.UserId is a string.
        /// </summary>
        public int UserId { get; set; }

        public string ActivityId { get; set; }

        /// <summary>
        /// TrnCreatedOn, TrnModifiedOn and CreatedOn are non-nullable, so unset values read
        /// DateTime.MinValue rather than null.
        /// </summary>
        public DateTime TrnCreatedOn { get; set; }

        public DateTime TrnModifiedOn { get; set; }

        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// Each FileDetails entry carries its own ResponseLinesID and FieldId, which are not
        /// checked against this transaction or its fields.
        /// </summary>
        public List<FileDetails> lstFileDetails { get; set; }

        public bool IsActive { get; set; }
    }

    /// <summary>
    /// A SectionInfo is one section of the transaction, holding its fields with an int id and a
    /// name.
    /// </summary>
    public class SectionInfo
    {
        public List<FieldInfo> FieldInfo { get; set; }

        public int SectionId { get; set; }

        public string SectionName { get; set; }
    }

    public class FieldInfo
    {
        /// <summary>
        /// AdditionalAnswers and AnswerText share the same string Key/Value shape.
        /// </summary>
        public List<AdditionalAnswers> AdditionalAnswers { get; set; }

        public bool AllowComment { get; set; }

        public string AnswerCategory { get; set; }

        /// <summary>
        /// AnswerMasterID and QuestionMasterID are strings, unlike the int ids used on the template
        /// side.
        /// </summary>
        public string AnswerMasterID { get; set; }

        public List<AnswerText> AnswerText { get; set; }

        public string AnswerType { get; set; }

        public string ColumnMapper { get; set; }

        public string Comment { get; set; }

        public string DataSource { get; set; }

        public string FieldId { get; set; }

        public string FieldName { get; set; }

        public string FieldType { get; set; }

        public bool IsAlwaysExpanded { get; set; }

        public bool IsMandatory { get; set; }

        /// <summary>
        /// Uses the same Option class as QuestionInfo.options.
        /// </summary>
        public List<Option> Options { get; set; }

        public string QuestionCategory { get; set; }

        public string QuestionMasterID { get; set; }

        public string QuestionText { get; set; }

        /// <summary>
        /// Plain strings here, not the object-typed SelectedOption class used by QuestionInfo.
        /// </summary>
        public List<string> SelectedOption { get; set; }

        public string SelectedOptionType { get; set; }

        /// <summary>
        /// Typed as a string, not as the UDSelectedOption class declared below.
        /// </summary>
        public string UDSelectedOption { get; set; }

        public string UDSelectedOptionValue { get; set; }
    }

    /// <summary>
    /// An answer choice: answerId is an int, while key, value and comment are object-typed and
    /// accept any value.
    /// </summary>
    public class Option
    {
        public int answerId { get; set; }

        public object key { get; set; }

        public object value { get; set; }

        public object comment { get; set; }

        /// <summary>
        /// Points back to QuestionInfo, so the types form a cycle (QuestionInfo to Option to
        /// QuestionInfo), and deep trees need recursive handling.
        /// </summary>
        public List<QuestionInfo> dependantQuestion { get; set; }

        /// <summary>
        /// A string-to-string map that these classes store but never interpret.
        /// </summary>
        public Dictionary<string, string> validation { get; set; }
    }

    public class AnswerText
    {
        public string Key { get; set; }

        public string Value { get; set; }
    }

    public class AdditionalAnswers
    {
        public string Key { get; set; }

        public string Value { get; set; }
    }

    /// <summary>
    /// FileDetails links a stored photo URL to a response line, activity and field by id.
    /// </summary>
    public class FileDetails
    {
        public int PhotoId { get; set; }

        public int ResponseLinesID { get; set; }

        public string PhotoUrl { get; set; }

        public string ActivityId { get; set; }

        public string FieldId { get; set; }
    }

    /// <summary>
    /// IsMissing is a bool here, while LinkedId keeps the same flag as a string.
    /// </summary>
    public class UDSelectedOption
    {
        public string Comment { get; set; }

        public string Description { get; set; }

        public bool IsMissing { get; set; }

        public string RFIDTagNumber { get; set; }

        public string SerialNo { get; set; }

        public string UnitNo { get; set; }
    }

    /// <summary>
    /// Has the same fields as UDSelectedOption except RFIDTagNumber, with camel-cased names and all
    /// values held as strings.
    /// </summary>
    public class LinkedId
    {
        public string serialNo { get; set; }

        public string comment { get; set; }

        public string unitNo { get; set; }

        public string description { get; set; }

        public string isMissing { get; set; }
    }

    /// <summary>
    /// Every value is a string, including TimeZoneOffset and SequenceNo, so nothing here checks
    /// that they are numeric.
    /// </summary>
    public class AdditionalInfo
    {
        public string PositionNo { get; set; }

        public string rentalContractNo { get; set; }

        public string TimeZoneOffset { get; set; }

        public string SequenceNo { get; set; }

        public string SOSNumber { get; set; }

        public string unitNo { get; set; }

        public string SONumber { get; set; }

        public string UserName { get; set; }

        public string EquipmentType { get; set; }

        public string SerialNumber { get; set; }

        public string Model { get; set; }

        public string ModelDescription { get; set; }

        public string Customer { get; set; }
    }
}
