/*
 * Holds one availability record for a product: flags named for a valid token and a running
 * service, plus customer, environment, status and job identifiers. All are plain settable
 * properties that nothing validates.
 */
namespace eltaVex.Common.Entities
{
    using System.Runtime.Serialization;
    using System.ComponentModel.DataAnnotations;

    public class APIAvailibilityDetails 
    {
        [DataMember]
        public int APIAvailibilityID { get; set; }

        [DataMember]
        public int ProductID { get; set; }

        [DataMember]
        public bool IsValidToken { get; set; }

        [DataMember]
        public bool IsServiceRunning { get; set; }

        [DataMember]
        public string environment { get; set; }

        [DataMember]
        public string Customer { get; set; }

        [DataMember]
        public int eltaVexJobID { get; set; }

        [DataMember]
        public int JobStatusID{ get; set; }
    }
}
