/*
 * A notification template keyed by module, functional point, culture, company, service center,
 * type and SendToId. It carries subject and body text, default, summary, active and delete flags,
 * an optional device id, and audit fields.
 */
namespace eltaVex.Common.Entities
{
    using System;

    #region eServicePlusNotifTemplateSetup
    public  class eServicePlusNotifTemplateSetup
    {
        #region Properties

        public int TemplateSetupId { get; set; }
        public short ModuleId { get; set; }
        public int FunctionalPointId { get; set; }
        public bool IsDefault { get; set; }
        public string Culture { get; set; }
        public string Company { get; set; }
        public string ServiceCenter { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// A short, the same type as SendToId in eServicePlusNotifAdvSetup.
        /// </summary>
        public short SendToId { get; set; }
        public bool IsSummarized { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
        public bool IsDelete { get; set; }
        public DateTime? DeletedDate { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// Nullable, so a template need not name a device.
        /// </summary>
        public int? DeviceId { get; set; }
        #endregion
    }
    #endregion
}
