/*
 * Links a forms transaction id to its module, company, and service order and segment numbers; the
 * two order numbers are strings rather than numbers.
 */
using System.Runtime.Serialization;
namespace eltaVex.Common.Entities
{
    public class FormsTransactionDetails
    {
        
        [DataMember]
        public int TransactionID { get; set; }

        
        [DataMember]
        public string Module { get; set; }

        
        [DataMember]
        public string Company { get; set; }

        
        [DataMember]
        public string SONumber { get; set; }

        
        [DataMember]
        public string SOSNumber { get; set; }
    }
}
