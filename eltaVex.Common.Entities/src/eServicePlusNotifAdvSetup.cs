/*
 * Notification settings under a NotifSetupId for one SendToId. It holds email, SMS and push
 * targets, each with a time string and a summary flag, plus a delete flag with date and audit
 * fields.
 */
namespace eltaVex.Common.Entities
{
    using System;

    #region eServicePlusNotifAdvSetup
    public  class eServicePlusNotifAdvSetup
    {
        #region Properties

        public int NotifSetupAdvId { get; set; }
        public int NotifSetupId { get; set; }
        /// <summary>
        /// A short, so it holds -32768 to 32767.
        /// </summary>
        public short SendToId { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Times are strings, so their format rests with whoever writes and reads them.
        /// </summary>
        public string EmailTime { get; set; }
        public bool EmailIsSum { get; set; }
        public string Sms { get; set; }
        public string Smstime { get; set; }
        public bool SmsisSum { get; set; }
        public string Push { get; set; }
        public string PushTime { get; set; }
        public bool PushIsSum { get; set; }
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
