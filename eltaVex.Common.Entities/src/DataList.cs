/*
 * A serializable pair of strings naming an attribute type and its value; neither is validated.
 */
namespace eltaVex.Common.Entities
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;


    [Serializable, DataContract]
    public class DataList
    {

        [DataMember]
        public string AttributeType { get; set; }

        [DataMember]
        public string AttributeValue { get; set; }


    }
}
