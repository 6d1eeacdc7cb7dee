/*
 * Describes the product and team a job ran for, the server and log locations, the event logger,
 * the job type and the error text. It also records whether the job completed and whether it
 * succeeded.
 */
using System;

namespace eltaVex.Data.Entities
{
    /// <summary>
    /// Header record for one job execution, referenced by eltaVexJobID from JobStatus and
    /// trnJobInformation.
    /// </summary>
    public class trneToolsJob
    {
        public int eltaVexJobID { get; set; }
        public string JobName { get; set; }
        public string ProductName { get; set; }
        public string ProductType { get; set; }
        public string ProductTeam { get; set; }
        public DateTime ExcecutionDateTime { get; set; }
        public string ServerName { get; set; }
        public string LogPath { get; set; }
        public string Eventlogger { get; set; }
        /// <summary>
        /// IsJobCompleted and IsSuccessful are independent flags, so a completed job can still be
        /// marked unsuccessful alongside its ErrorMessage.
        /// </summary>
        public bool IsJobCompleted { get; set; }
        public bool IsSuccessful { get; set; }
        public string ErrorMessage { get; set; }
        public string JobType { get; set; }
    }
}
