/*
 * Status row for one job execution. It holds job and product IDs, the execution time, a completion
 * flag, error and additional text, and customer and environment. Its eltaVexJobID ties the row to
 * its trneToolsJob header.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;

namespace eltaVex.Data.Entities
{
    public class JobStatus
    {
        public int JobStatusID { get; set; }
        public int JobID { get; set; }
        public int ProductID { get; set; }

        public DateTime ExcecutionDateTime { get; set; }
        public bool IsJobCompleted { get; set; }
        public int eltaVexJobID { get; set; }
        public string ErrorMessage { get; set; }
        public string AdditionalInfo { get; set; }
        public string Customer { get; set; }
        public string Environment { get; set; }
    }
}
