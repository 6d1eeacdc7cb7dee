/*
 * One search condition, all as strings: a key, a value, a comparison operator, and a logical type
 * that joins it to other conditions.
 */
namespace eltaVex.Common.Entities
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;


    [Serializable, DataContract]
    public class SearchDataItem
    {
        [DataMember]
        public string key { get; set; }

        [DataMember]
        public string value { get; set; }

        /// <summary>
        /// The @ prefix lets the C# keyword operator serve as a property name; the member itself is
        /// named operator.
        /// </summary>
        [DataMember]
        public string @operator { get; set; }

        [DataMember]
        public string LogicalType { get; set; }
    }
}
