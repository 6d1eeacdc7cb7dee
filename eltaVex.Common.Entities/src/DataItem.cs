/*
 * A serializable string key and value pair; both default to null and nothing checks them.
 */
namespace eltaVex.Common.Entities
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;


    [Serializable, DataContract]
    public class DataItem
    {
        [DataMember]
        public string Key { get; set; }

        [DataMember]
        public string Value { get; set; }
    }
}
