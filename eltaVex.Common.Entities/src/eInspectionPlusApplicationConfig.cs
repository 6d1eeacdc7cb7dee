/*
 * Holds exactly the same set of settings, with the same names and types, as
 * eInspectionApplicationConfig. It is a separate type, so the two can change independently, and
 * one cannot be assigned to the other without copying each member. The same rules apply: most
 * values are strings that the reader must parse, and the dictionaries are null until assigned.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace eltaVex.Common.Entities
{
    /// <summary>
    /// DataContractSerializer writes only DataMember properties and, since none sets Order, writes
    /// them alphabetically; every property here is marked.
    /// </summary>
    [Serializable, DataContract]
    public class eInspectionPlusApplicationConfig
    {
        [DataMember]
        public string CompanyList { get; set; }

        [DataMember]
        public string SMTPServer { get; set; }

        [DataMember]
        public string AdminEmail { get; set; }

        [DataMember]
        public string ReportEmailTO { get; set; }

        [DataMember]
        public string ReportEmailCC { get; set; }

        [DataMember]
        public string ReportPictures { get; set; }

        /// <summary>
        /// A string flag, so "True", "true" and "yes" are different values here; readers must
        /// compare or parse them in one consistent way.
        /// </summary>
        [DataMember]
        public string IsImageMandatory { get; set; }

        [DataMember]
        public string IsSignatureMandatory { get; set; }

        [DataMember]
        public string IsReportSend { get; set; }

        [DataMember]
        public string IsReportView { get; set; }

        [DataMember]
        public string SMTPUsername { get; set; }

        [DataMember]
        public string SMTPPassword { get; set; }

        [DataMember]
        public string FromEmailAddress { get; set; }

        [DataMember]
        public string InspectionReportTo { get; set; }

        [DataMember]
        public string InspectionReportCC { get; set; }

        [DataMember]
        public string EMMReportTo { get; set; }

        [DataMember]
        public string EMMReportCC { get; set; }

        /// <summary>
        /// Like every dictionary in this type, Activity has no initializer, so it is null on a new
        /// instance.
        /// </summary>
        [DataMember]
        public Dictionary<string, string> Activity { get; set; }

        [DataMember]
        public string GenerateServiceOrder { get; set; }

        [DataMember]
        public string BHLBasePath { get; set; }

        [DataMember]
        public string SubmitInspectionInExtend { get; set; }

        [DataMember]
        public string ReportSendingOption { get; set; }

        [DataMember]
        public string ReportFilePath { get; set; }

        [DataMember]
        public string InspectionLogo { get; set; }

        /// <summary>
        /// These are path maps for inspection, check-in and check-out. The indexer throws
        /// KeyNotFoundException on a missing key, so TryGetValue suits optional entries.
        /// </summary>
        [DataMember]
        public Dictionary<string, string> InspectionReportPathinExtend { get; set; }
        [DataMember]
        public Dictionary<string, string> InspectionImagesPathinExtend { get; set; }
        [DataMember]
        public Dictionary<string, string> CheckinReportPathinExtend { get; set; }
        [DataMember]
        public Dictionary<string, string> CheckinImagesPathinExtend { get; set; }
        [DataMember]
        public Dictionary<string, string> CheckoutReportPathinExtend { get; set; }
        [DataMember]
        public Dictionary<string, string> CheckoutImagesPathinExtend { get; set; }

        [DataMember]
        public string CheckoutRestrictOnMissingAttachments { get; set; }

        [DataMember]
        public string CheckinRestrictOnMissingAttachments { get; set; }

        [DataMember]
        public string ShowExpiredUnit { get; set; }

        [DataMember]
        public string ShowConfigurationLookup { get; set; }

        [DataMember]
        public string ADAuthentication { get; set; }

        [DataMember]
        public string LDAPPath { get; set; }

        [DataMember]
        public string ADUserId { get; set; }

        [DataMember]
        public string ADPassword { get; set; }

        [DataMember]
        public string DealerCode { get; set; }

        /// <summary>
        /// Numeric-looking settings such as this count, ImageQuality and PhotoUploadLimit are
        /// strings with no range check; any limit is up to the reader.
        /// </summary>
        [DataMember]
        public string DownloadableEquipmentCount { get; set; }

        [DataMember]
        public string ImageQuality { get; set; }

        [DataMember]
        public string IsOfflineFeatureEnabled { get; set; }

        [DataMember]
        public string SetImageCanvasQuality { get; set; }

        [DataMember]
        public string PhotoUploadLimit { get; set; }

        [DataMember]
        public string IsRFIDAvailable { get; set; }

        [DataMember]
        public string FCMProjectID { get; set; }
        /// <summary>
        /// Text such as "25" must be converted to an int before a mail client can take it as a
        /// port.
        /// </summary>
        [DataMember]
        public string SMTPPort { get; set; }
        [DataMember]
        public string SMTPSSLEnabled { get; set; }
        /// <summary>
        /// Separate maps keyed by string; one key may appear in both.
        /// </summary>
        [DataMember]
        public Dictionary<string, string> ChargeableJobCodeID { get; set; }
        [DataMember]
        public Dictionary<string, string> NonChargeableJobCodeID { get; set; }
        [DataMember]
        public string ConfirmServiceOrderGeneration { get; set; }
        [DataMember]
        public string IsPrintEnabled { get; set; }

        [DataMember]
        public string DealerName { get; set; }

        [DataMember]
        public string BranchRestriction { get; set; }
        [DataMember]
        public string IsOpenMailBox { get; set; }
        [DataMember]
        public string ImageFilePath { get; set; }

        [DataMember]
        public string ShowRentReady { get; set; }

        [DataMember]
        public string RentalContract { get; set; }
        [DataMember]
        public string IsIDMEnabled { get; set; }
        [DataMember]
        public string IsSMSSend { get; set; }
        [DataMember]
        public string EnableIDMUploadByJob { get; set; }
        [DataMember]
        public string EnableSaveReportOnLocal { get; set; }
    }
}
