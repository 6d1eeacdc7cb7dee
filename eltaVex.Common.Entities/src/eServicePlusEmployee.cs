/*
 * An employee record: an identity key, code, name, company and audit fields.
 */
namespace eltaVex.Common.Entities
{
    using System;
    using System.ComponentModel.DataAnnotations.Schema;

    #region eServicePlusEmployee
    public  class eServicePlusEmployee
    {
        #region Properties

        /// <summary>
        /// DatabaseGenerated Identity tells Entity Framework that the database generates this value
        /// on insert.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int EmployeeId { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public string Company { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        #endregion        
    }
    #endregion
}
