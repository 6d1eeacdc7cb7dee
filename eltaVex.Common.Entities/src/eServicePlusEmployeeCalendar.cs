/*
 * A typed calendar entry for an employee at a company and service center. It spans FromDate to
 * ToDate with half-day flags on each end, plus audit fields and a delete flag.
 */
namespace eltaVex.Common.Entities
{
    using System;

    #region eServicePlusEmployeeCalendar
    public  class eServicePlusEmployeeCalendar
    {
        #region Properties

        public int EmployeeCalendarId { get; set; }
        public string Company { get; set; }
        public string ServiceCenter { get; set; }
        public string EmployeeCode { get; set; }
        public string Type { get; set; }
        public DateTime FromDate { get; set; }
        /// <summary>
        /// FD flags belong to FromDate and TD flags to ToDate, one per half of that day; nothing
        /// here checks that ToDate is not before FromDate.
        /// </summary>
        public bool FDFirstHalf { get; set; }
        public bool FDSecHalf { get; set; }
        public DateTime ToDate { get; set; }
        public bool TDFirstHalf { get; set; }
        public bool TDSecHalf { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
        public bool IsDelete { get; set; }
        #endregion
    }
    #endregion
}
