/*
 * Describes one key/value configuration entry with a description, a group, an application name and
 * creation and modification audit fields. It is marked for both classic and data-contract
 * serialization, and every property is a DataMember, so each one is written.
 */
namespace eltaVex.Common.Entities
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;


    [Serializable, DataContract]
    public class ApplicationConfiguration 
    {
        #region Properties
        [DataMember]
        public int ApplicationConfigurationId { get; set; }
        [DataMember]
        public string ConfigKey { get; set; }
        [DataMember]
        public string ConfigValue { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string GroupType { get; set; }

        [DataMember]
        public string ApplicationName { get; set; }
        /// <summary>
        /// Nullable, so an entry with no recorded time carries null rather than DateTime.MinValue;
        /// the same holds for ModifiedOn.
        /// </summary>
        [DataMember]
        public DateTime? CreatedOn { get; set; }
        [DataMember]
        public string CreatedBy { get; set; }

        [DataMember]
        public DateTime? ModifiedOn { get; set; }
        [DataMember]
        public string ModifiedBy { get; set; }
        #endregion
    }
}
