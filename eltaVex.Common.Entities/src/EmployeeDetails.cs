/*
 * Flat view of an employee's code, name, email, culture and two mobile numbers. It also carries
 * the matching foreman details, a service center, a total count, a start and end date range, and a
 * status string.
 */
namespace eltaVex.Common.Entities
{
    using System;
    public class EmployeeDetails
    {
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public string ServiceCenter { get; set; }
        public int TotalCount { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string ExtendStatus { get; set; }
        public string EmployeeEmail { get; set; }
        /// <summary>
        /// Nullable int rather than bool, so it may hold null or any integer; readers decide what
        /// each value means.
        /// </summary>
        public int? NonServiceEmployee { get; set; }
        public string EmpCulture { get; set; }
        public string ForemanCode { get; set; }
        public string ForemanName { get; set; }
        public string ForemanCulture { get; set; }
        public string ForemanEmailId { get; set; }
        public string EmpMobile1 { get; set; }
        public string EmpMobile2 { get; set; }
    }
}
