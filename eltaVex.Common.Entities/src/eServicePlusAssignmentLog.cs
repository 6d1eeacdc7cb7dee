/*
 * Logs one assignment of an employee to a service order segment and line. It records start and end
 * dates, activity hours, an action, a user time zone, a notify date and audit fields.
 */
namespace eltaVex.Common.Entities
{
    using System;

    #region eServicePlusAssignmentLog
    public  class eServicePlusAssignmentLog
    {
        #region Properties

        public int AssignmentLogId { get; set; }
        /// <summary>
        /// Nullable int, so an entry can carry no ParentId at all.
        /// </summary>
        public int? ParentId { get; set; }
        public string Company { get; set; }
        public string ServiceCenter { get; set; }
        public string ServiceOrder { get; set; }
        public int SegmentNo { get; set; }
        public int LineNo { get; set; }
        public string EmployeeCode { get; set; }
        public DateTime AssignmentStartDate { get; set; }
        public DateTime AssignmentEndDate { get; set; }
        /// <summary>
        /// decimal keeps fractional hours such as 1.5 exact, which double does not always do.
        /// </summary>
        public decimal ActivityHours { get; set; }
        public string Action { get; set; }
        public string UserTimeZone { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime? NotifyDate { get; set; }
        #endregion
    }
    #endregion
}
