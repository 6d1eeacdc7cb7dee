/*
 * Holds a user account: name, employee code and company, password, technician type, email, culture
 * and time zone, distributor and user ids, mobile device token and type, shift, activity and audit
 * dates, and flags for active, deleted, IsADUser and super admin status.
 */
using System;

namespace eltaVex.Common.Entities
{
    public class eServicePlusUser
    {
        public int UserId { get; set; }        
        public string UserName { get; set; }
        public string EmployeeCode { get; set; }
        public string EmpCompany { get; set; }
        public string Password { get; set; }
        public string TechnicianType { get; set; }
        public string Email { get; set; }
        public string Culture { get; set; }
        public string TimeZone { get; set; }
        public bool IsActive { get; set; }
        public string IxberiaDistributerId { get; set; }
        public string IxberiaUserId { get; set; }
        /// <summary>
        /// Nullable flags and dates stay null when no value is set, so check HasValue rather than
        /// assume false; IsActive and CreatedOn are non-nullable and default to false and
        /// DateTime.MinValue.
        /// </summary>
        public Nullable<bool> MobileView { get; set; }
        public string MobileDeviceToken { get; set; }
        public string MobileDeviceType { get; set; }
        public string Shift { get; set; }
        public Nullable<System.DateTime> LastActivityDate { get; set; }
        public System.DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public Nullable<System.DateTime> ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
        public Nullable<bool> IsDelete { get; set; }
        public Nullable<System.DateTime> DeletedDate { get; set; }
        public Nullable<System.DateTime> InActiveDate { get; set; }
        public Nullable<bool> IsADUser { get; set; }
        public Nullable<System.DateTime> ForgotPwrdLinkDate { get; set; }
        public Nullable<bool> IsSuperAdmin { get; set; }
     
    }
}
