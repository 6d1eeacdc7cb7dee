/*
 * One configuration row scoped by module, company and service center. It holds a key and string
 * value with a value type name, a default value, a description, a group, visibility and edit
 * flags, and audit fields.
 */
namespace eltaVex.Common.Entities
{
    using System;

    #region eServicePlusApplicationConfig
    public  class eServicePlusApplicationConfig
    {
        #region Properties

        public int ConfigurationId { get; set; }
        /// <summary>
        /// Module and ConfigurationType are bytes, so each holds 0 to 255.
        /// </summary>
        public byte Module { get; set; }
        public string Company { get; set; }
        public string ServiceCenter { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
        public string ValueType { get; set; }
        public byte ConfigurationType { get; set; }
        public string Description { get; set; }
        public string GroupName { get; set; }
        public bool IsVisible { get; set; }
        public bool IsEditable { get; set; }
        public string DefaultValue { get; set; }
        /// <summary>
        /// CreatedOn is non-nullable and reads DateTime.MinValue if unset, while ModifiedOn may be
        /// null.
        /// </summary>
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }

        #endregion
    }
    #endregion
}
