/*
 * Maps a license detail record: customer, environment, application and edition ids and names;
 * contracted and actual counts with deltas for server licenses, client licenses and test users;
 * installation and expiry dates, validation type, notes, active flag, audit fields and a total
 * count. Every property is a string, including the counts, dates and active flag, so callers must
 * parse them before doing arithmetic or comparisons.
 */
using System;
using System.Runtime.Serialization;

namespace eltaVex.Common.Entities
{

    [Serializable]
    [DataContract]
    public class LMSDetailsResponse
    {
        [DataMember]
        public string licenseDetailId { get; set; }
        [DataMember]
        public string customerId { get; set; }
        [DataMember]
        public string customerName { get; set; }
        [DataMember]
        public string environmentId { get; set; }
        [DataMember]
        public string environmentName { get; set; }
        [DataMember]
        public string applicationId { get; set; }
        [DataMember]
        public string applicationName { get; set; }
        [DataMember]
        public string editionId { get; set; }
        [DataMember]
        public string editionName { get; set; }
        [DataMember]
        public string serverLicenseCountContract { get; set; }
        [DataMember]
        public string serverLicenseCountActual { get; set; }
        /// <summary>
        /// The name erverLicenseDelta is the serialized key, since DataMember sets no Name, so
        /// changing its spelling changes which payload key is read and written.
        /// </summary>
        [DataMember]
        public string erverLicenseDelta { get; set; }
        [DataMember]
        public string clientLicenseCountContract { get; set; }
        [DataMember]
        public string clientLicenseCountActual { get; set; }
        [DataMember]
        public string clientLicenseDelta { get; set; }
        [DataMember]
        public string testUserCountContract { get; set; }
        [DataMember]
        public string testUserCountActual { get; set; }
        [DataMember]
        public string testUserDelta { get; set; }
        [DataMember]
        public string installationDate { get; set; }
        [DataMember]
        public string expiryDate { get; set; }
        [DataMember]
        public string licenseValidationType { get; set; }
        [DataMember]
        public string notes { get; set; }
        [DataMember]
        public string isActive { get; set; }
        [DataMember]
        public string createdBy { get; set; }
        [DataMember]
        public string createdOn { get; set; }
        [DataMember]
        public string modifiedBy { get; set; }
        [DataMember]
        public string modifiedOn { get; set; }
        [DataMember]
        public string totalCount { get; set; }
    }
}
