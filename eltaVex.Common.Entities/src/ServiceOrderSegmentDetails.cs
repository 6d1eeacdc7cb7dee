using System;
using System.Linq;

namespace eltaVex.Common.Entities
{
    /// <summary>
    /// ServiceOrder Result Entity
    /// </summary>
    public class ServiceOrderSegmentDetails
    {        
        /// <summary>
        /// Service Order Number
        /// </summary>
        public string SONo { get; set; }

        /// <summary>
        /// Service Order Segment Number
        /// </summary>
        public int SOSNo { get; set; }

        /// <summary>
        /// Service Center Id
        /// </summary>
        public string ServOfcId { get; set; }

        /// <summary>
        /// Service Center Name
        /// </summary>
        public string ServOfcDesc { get; set; }

        /// <summary>
        /// SegmentDescription
        /// </summary>
        public string SegStatusDesc { get; set; }

        /// <summary>
        /// Represents whether this service order is blocked from this notification.
        /// </summary>
        public string Blocked { get; set; }

        /// <summary>
        /// Unique Serial Number
        /// </summary>
        public string CustUnit { get; set; }

        /// <summary>
        /// Brand number.
        /// Normally same as ModelNo
        /// </summary>
        public string UnitNo { get; set; }

        /// <summary>
        /// Brand Name.
        /// Normally same as ModelDesc
        /// </summary>
        public string UnitDesc { get; set; }

        /// <summary>
        /// Model Number.
        /// Normally same as UnitNo
        /// </summary>
        public string ModelNo { get; set; }

        /// <summary>
        /// Model Name.
        /// Normally same as UnitDesc
        /// </summary>
        public string ModelDesc { get; set; }

        /// <summary>
        /// Model Serial Number
        /// </summary>
        public string SerialNo { get; set; }

        /// <summary>
        /// Component Class
        /// </summary>
        public string CompClass { get; set; }

        /// <summary>
        /// Component Name
        /// </summary>
        public string CompDesc { get; set; }

        /// <summary>
        /// Manufacturer
        /// </summary>
        public string ManufCode { get; set; }

        /// <summary>
        /// Manufacturer Description
        /// </summary>
        public string ManufDesc { get; set; }

        /// <summary>
        /// Job Code
        /// </summary>
        public string JobCode { get; set; }

        /// <summary>
        /// Job Code Description
        /// </summary>
        public string JobDesc { get; set; }

        /// <summary>
        /// Service Type
        /// </summary>
        public string ServiceType { get; set; }

        /// <summary>
        /// Service Type Description
        /// </summary>
        public string ServTypeDesc { get; set; }

        /// <summary>
        /// Job Start time
        /// </summary>
        public string StartTime { get; set; }

        /// <summary>
        /// Job End Time
        /// </summary>
        public string EndTime { get; set; }

        /// <summary>
        /// Work Address Code
        /// </summary>
        public string WorkAddrCode { get; set; }

        /// <summary>
        /// Work Site Address
        /// </summary>
        public string WorksiteAddress { get; set; }

        /// <summary>
        /// Work Site Address Line 2
        /// </summary>
        public string WorksiteAddress2 { get; set; }

        /// <summary>
        /// Work Site Apartment info
        /// </summary>
        public string WorksiteApartment { get; set; }

        /// <summary>
        /// Work Site City
        /// </summary>
        public string WorksiteCity { get; set; }

        /// <summary>
        /// Work Site Post
        /// </summary>
        public string WorksitePost { get; set; }

        /// <summary>
        /// Work Site State
        /// </summary>
        public string WorksiteState { get; set; }

        /// <summary>
        /// Work Site Zipcode
        /// </summary>
        public string WorksiteZipcode { get; set; }

        /// <summary>
        /// Work Site Country
        /// </summary>
        public string WorksiteCountry { get; set; }

        /// <summary>
        /// Work Site Location
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// Service Order Segment Description
        /// </summary>
        public string SegmentDesc { get; set; }

        /// <summary>
        /// Service Complaint
        /// </summary>
        public string Complaint { get; set; }

        /// <summary>
        /// Service Cause
        /// </summary>
        public string Cause { get; set; }

        /// <summary>
        /// Service Correction
        /// </summary>
        public string Correction { get; set; }

        /// <summary>
        /// Service Coverage
        /// </summary>
        public string Coverage { get; set; }

        /// <summary>
        /// Service Repersentative Code(who does the work)
        /// </summary>
        public string ServRepCode { get; set; }

        /// <summary>
        /// Service Repersentative Name(who does the work)
        /// </summary>
        public string ServRepName { get; set; }

        /// <summary>
        /// Customer Code
        /// </summary>
        public string CustCode { get; set; }

        /// <summary>
        /// Customer Name
        /// </summary>
        public string CustName { get; set; }

        /// <summary>
        /// Service Order Customer Contact Code
        /// </summary>
        public string CustContactCode { get; set; }

        /// <summary>
        /// Service Order Customer Contact Name
        /// </summary>
        public string CustContactName { get; set; }

        /// <summary>
        /// Service Order Customer Culture setting
        /// </summary>
        public string CustCulture { get; set; }

        /// <summary>
        /// Service Order Customer Email Id
        /// </summary>
        public string CustEmailId { get; set; }

        /// <summary>
        /// Service Order Customer Mobile
        /// </summary>
        public string CustMobile { get; set; }

        /// <summary>
        /// Service Order Priority
        /// </summary>
        public int Priority { get; set; }

        /// <summary>
        /// Service Order Promise date
        /// </summary>
        public string PromiseDate { get; set; }

        /// <summary>
        /// Estimated Hours to complete Service Order
        /// </summary>
        public double EstHours { get; set; }

        /// <summary>
        ///Serial Code
        /// </summary>
        public string SerialCode { get; set; }

        /// <summary>
        ///Serial Description
        /// </summary>
        public string SerialName { get; set; }

        /// <summary>
        ///Work Site County
        /// </summary>
        public string WorksiteCounty { get; set; }

        /// <summary>
        ///Work Site Area
        /// </summary>
        public string WorksiteArea { get; set; }

        /// <summary>
        ///Work Site Address
        /// </summary>
        public string WOSegAddr { get; set; }

        /// <summary>
        ///Work Duration
        /// </summary>
        public string Duration { get; set; }

        /// <summary>
        ///Order Foreman
        /// </summary>
        public string OrderForeman { get; set; }

        /// <summary>
        ///SOSCreatedDate
        /// </summary>
        public string SOSCreatedDate { get; set; }

    }
}
