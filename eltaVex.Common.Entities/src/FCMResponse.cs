/*
 * Maps the reply to a batch send: success, failure and canonical_ids counts, and a results array
 * whose entries each hold a message_id or an error. Because DataMember sets no Name, renaming a
 * property changes its serialized key.
 */
using System;
using System.Runtime.Serialization;
namespace eltaVex.Common.Entities
{
   [Serializable]
   [DataContract]
    public class FCMResponse
    {
        [DataMember]
        public  int success { get; set; }
        [DataMember]
        public int failure { get; set; }
        [DataMember]
        public int canonical_ids { get; set; }
        [DataMember]
        public FCMResponseresult[] results { get; set; }
    }

     [Serializable]
    [DataContract]
    public class FCMResponseresult
    {
        [DataMember]
        public string message_id { get; set; }
        [DataMember]
        public string error { get; set; }
    }
}
