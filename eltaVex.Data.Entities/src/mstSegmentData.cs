/*
 * One segment row identified by SegmentDataId and by Company, Sono and Sosno. It flattens codes
 * with their descriptions, dates, hours, warranty values, block flags, two address sets and audit
 * fields. MstSegmentDataArchive carries the same names plus WarrAbtToExp and ArchiveDate, and it
 * differs in how ServPlanning is typed. Nullable members stay null when unset, whereas
 * non-nullable ones default to 0, false or DateTime.MinValue.
 */
using System;

namespace eltaVex.Data.Entities
{
    public class MstSegmentData
    {
        public int SegmentDataId { get; set; }
        public string Company { get; set; }
        public string Sono { get; set; }
        public int Sosno { get; set; }
        /// <summary>
        /// StatusCode is required while SOHdrStatusCode is nullable, so a missing segment status
        /// reads as 0 but a missing header status reads as null.
        /// </summary>
        public int StatusCode { get; set; }
        public string Status { get; set; }
        public int? SOHdrStatusCode { get; set; }
        public string SOHdrStatus { get; set; }
        public string SegDesc { get; set; }
        public string EquipDesc { get; set; }
        /// <summary>
        /// Sdate, Edate and the other DateTime? members stay null when unset rather than taking
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? Sdate { get; set; }
        public DateTime? Edate { get; set; }
        public int? Priority { get; set; }
        public string CompClass { get; set; }
        public string CompDesc { get; set; }
        public string Mfg { get; set; }
        public string MfgDesc { get; set; }
        public string JobCode { get; set; }
        public string JobDesc { get; set; }
        public string Model { get; set; }
        public string ModelDesc { get; set; }
        public string SerialNo { get; set; }
        public string UnitNo { get; set; }
        public DateTime? PrmsDate { get; set; }
        public string CustCode { get; set; }
        public string CustName { get; set; }
        public string CustContact { get; set; }
        public string CustUnit { get; set; }
        public string InvToCustCode { get; set; }
        public string InvToCustName { get; set; }
        public string ServCntr { get; set; }
        public string ServCntrDesc { get; set; }
        public string TechCode { get; set; }
        public string TechName { get; set; }
        public string ForemanCode { get; set; }
        public string ForemanName { get; set; }
        /// <summary>
        /// These hour and percentage values are nullable doubles, and lifted arithmetic yields null
        /// when any operand is null. For example, ActHours 2.5 plus a null EstHours gives null, not
        /// 2.5.
        /// </summary>
        public double? ActHours { get; set; }
        public double? EstHours { get; set; }
        public double? SchHours { get; set; }
        public double? Boparts { get; set; }
        public int? ActWar { get; set; }
        public int? InActWar { get; set; }
        public double? Percentage { get; set; }
        /// <summary>
        /// ServPlanning is nullable here but a plain DateTime on the archive record, so casting a
        /// null value across throws InvalidOperationException unless a substitute is supplied.
        /// </summary>
        public DateTime? ServPlanning { get; set; }
        public bool IsBlockedCredit { get; set; }
        public bool IsBlockedEstHdr { get; set; }
        public bool IsBlockedEstSeg { get; set; }
        /// <summary>
        /// Site address parts; the Header-prefixed group below repeats the same parts as a second
        /// address set.
        /// </summary>
        public string AddressM { get; set; }
        public string ApartNo { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string State { get; set; }
        public string County { get; set; }
        public string CountyDesc { get; set; }
        public string ZipCode { get; set; }
        public string Area { get; set; }
        public string HeaderAddressM { get; set; }
        public string HeaderApartNo { get; set; }
        public string HeaderCity { get; set; }
        public string HeaderCountry { get; set; }
        public string HeaderState { get; set; }
        public string HeaderCounty { get; set; }
        public string HeaderCountyDesc { get; set; }
        public string HeaderZipCode { get; set; }
        public string HeaderArea { get; set; }
        /// <summary>
        /// AllocatedTechCount is a non-nullable int, so it reads 0 until assigned.
        /// </summary>
        public int AllocatedTechCount { get; set; }
        public string WCode { get; set; }
        public string Warranty { get; set; }
        public DateTime? CreationDate { get; set; }
        public DateTime? SegCreationDate { get; set; }
        public string CreatedBy { get; set; }
        /// <summary>
        /// CreatedOn is non-nullable and reads DateTime.MinValue when unset, while ModifiedOn stays
        /// null until assigned.
        /// </summary>
        public DateTime CreatedOn { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public bool IsMonthlyOrder { get; set; }
        public string ServiceTypeCode { get; set; }
        public string ServiceTypeDesc { get; set; }
        /// <summary>
        /// These trailing fields also exist on UpdatedSOSData under the same names and types.
        /// </summary>
        public string HistEquipUnitNo { get; set; }
        public string ProdCategoryCode { get; set; }
        public string ProdCategoryDesc { get; set; }
        public string ExeServCntr { get; set; }
        public string ExeServCntrDesc { get; set; }
    }
}
