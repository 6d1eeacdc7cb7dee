/*
 * Gathers an inspection application's settings in one serializable object. It covers mail server
 * and recipient lists, report and image paths, mandatory-field and feature switches, directory
 * login values, dealer values and job code maps. Nearly every setting is a string, including flags
 * and numbers such as ports and limits, so the reader must parse and check it; nothing here does.
 * The Dictionary<string,string> properties have no initializer, so each is null on a new instance
 * until assigned.
 */
namespace eltaVex.Common.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Serializable serves classic serializers, while DataContract limits data-contract
    /// serialization to DataMember properties; every property here is marked, so all are written
    /// under their declared names.
    /// </summary>
    [Serializable, DataContract]
    public class eInspectionApplicationConfig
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
        /// A flag held as text; bool.TryParse accepts only "true" or "false" in any letter case, so
        /// an empty or other value has to be handled by whoever reads it.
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
        /// Keys are unique because the dictionary enforces it; adding a duplicate with Add throws,
        /// while the indexer overwrites.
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
        /// Six separate path maps follow, for report and image paths of inspection, check-in and
        /// check-out; each may be null or hold different keys from the others.
        /// </summary>
        [DataMember]
        public Dictionary<string,string> InspectionReportPathinExtend { get; set; }
        [DataMember]
        public Dictionary<string,string> InspectionImagesPathinExtend { get; set; }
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
        /// A count kept as text; int.Parse throws on empty or non-numeric text, and no range is
        /// enforced here, which also holds for ImageQuality and PhotoUploadLimit.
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
        /// A port as text, e.g. "25", has to become an int before use; SMTPSSLEnabled below is
        /// likewise a string flag.
        /// </summary>
        [DataMember]
        public string SMTPPort { get; set; }
        [DataMember]
        public string SMTPSSLEnabled { get; set; }
        /// <summary>
        /// Chargeable and non-chargeable job codes are separate dictionaries; nothing prevents one
        /// key from appearing in both.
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
