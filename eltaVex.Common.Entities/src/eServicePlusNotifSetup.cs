/*
 * Notification setup for a module and functional point. It is scoped by company, service center
 * and country code and holds general email and SMS To and Cc strings, a default flag, a delete
 * flag and date, and audit fields.
 */
namespace eltaVex.Common.Entities
{
    using System;

    #region eServicePlusNotifSetup
    public  class eServicePlusNotifSetup
    {
        #region Properties

        public int NotifSetupId { get; set; }
        public short ModuleId { get; set; }
        public int FunctionalPointId { get; set; }
        public bool IsDefault { get; set; }
        public string Company { get; set; }
        public string ServiceCenter { get; set; }
        public string CountryCode { get; set; }
        /// <summary>
        /// Each To and Cc list is one string; how several addresses are separated is left to the
        /// code that fills it.
        /// </summary>
        public string EmailGenTo { get; set; }
        public string EmailGenCc { get; set; }
        public string SmsgenTo { get; set; }
        public string SmsgenCc { get; set; }
        public bool IsDelete { get; set; }
        public DateTime? DeletedDate { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
        #endregion
    }
    #endregion
}
