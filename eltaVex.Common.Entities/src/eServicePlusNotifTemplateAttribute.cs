/*
 * An attribute value for notification templates of one functional point and type, with summary and
 * active flags.
 */
namespace eltaVex.Common.Entities
{
    using System;

    #region eServicePlusNotifTemplateAttribute
    public class eServicePlusNotifTemplateAttribute
    {
        #region Properties

        public int TemplateAttributeId { get; set; }
        public int FunctionalPointId { get; set; }
        public string Type { get; set; }
        public bool IsSummarized { get; set; }
        public string AttributeValue { get; set; }
        public bool IsActive { get; set; }

        #endregion
    }
    #endregion
}
