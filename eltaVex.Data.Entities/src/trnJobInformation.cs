/*
 * Run log for one job against a tenant, customer, environment, application and company. It has a
 * UTC start time and an end time that stays null until set. The processed row count is kept as a
 * string alongside error text and the eltaVexJobID.
 */
using System;

namespace eltaVex.Data.Entities
{
    public class trnJobInformation
    {
        public int JobInfoID { get; set; }
        public DateTime StartUTCTime { get; set; }
        public DateTime? EndUTCTime { get; set; }
        public string TenantCode { get; set; }
        public string Customer { get; set; }
        public string Enviroment { get; set; }
        public string ApplicationName { get; set; }
        public string Company { get; set; }
        public string ProccessedRowCount { get; set; }
        public string ErrorMessage { get; set; }
        public int eltaVexJobID { get; set; }
        public string JobName { get; set; }
    }
}
