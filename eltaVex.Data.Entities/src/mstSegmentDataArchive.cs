/*
 * Archived copy of a MstSegmentData row using the same field names. It also has WarrAbtToExp and
 * ArchiveDate, which the live record lacks. ServPlanning is non-nullable here. Status follows
 * SOHdrStatus rather than preceding it, which matters only to code relying on declaration order.
 */
using System;

namespace eltaVex.Data.Entities
{
    public class MstSegmentDataArchive
    {
        public int SegmentDataId { get; set; }
        public string Company { get; set; }
        public string Sono { get; set; }
        public int Sosno { get; set; }
        /// <summary>
        /// StatusCode defaults to 0 while SOHdrStatusCode stays null when unset, matching the live
        /// record.
        /// </summary>
        public int StatusCode { get; set; }
        public int? SOHdrStatusCode { get; set; }
        public string SOHdrStatus { get; set; }
        public string Status { get; set; }
        public string SegDesc { get; set; }
        public string EquipDesc { get; set; }
        /// <summary>
        /// The DateTime? members keep null for absent dates, as on the live record.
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
        /// Nullable hour and percentage values carry over unchanged; a null source value stays null
        /// here.
        /// </summary>
        public double? ActHours { get; set; }
        public double? EstHours { get; set; }
        public double? SchHours { get; set; }
        public double? Boparts { get; set; }
        public int? ActWar { get; set; }
        public int? InActWar { get; set; }
        public double? Percentage { get; set; }
        /// <summary>
        /// WarrAbtToExp exists only on the archive, so a row filled from MstSegmentData leaves it
        /// null unless it is set separately.
        /// </summary>
        public int? WarrAbtToExp { get; set; }
        /// <summary>
        /// ServPlanning cannot hold null here. An unset value reads DateTime.MinValue, and a null
        /// from the live record must be replaced before assignment.
        /// </summary>
        public DateTime ServPlanning { get; set; }
        public bool IsBlockedCredit { get; set; }
        public bool IsBlockedEstHdr { get; set; }
        public bool IsBlockedEstSeg { get; set; }
        /// <summary>
        /// Site address parts; the Header-prefixed group below holds the second address set.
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
        public int AllocatedTechCount { get; set; }
        public string CreatedBy { get; set; }
        /// <summary>
        /// CreatedOn is non-nullable and reads DateTime.MinValue when unset.
        /// </summary>
        public DateTime CreatedOn { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        /// <summary>
        /// ArchiveDate exists only on the archive and is nullable, so an archived row can lack an
        /// archive timestamp.
        /// </summary>
        public DateTime? ArchiveDate { get; set; }
        /// <summary>
        /// These fields follow the audit block here, while on MstSegmentData WCode and the creation
        /// dates come before it. Name-based copying is unaffected by this order.
        /// </summary>
        public string WCode { get; set; }
        public string Warranty { get; set; }
        public DateTime? CreationDate { get; set; }
        public DateTime? SegCreationDate { get; set; }
        public bool IsMonthlyOrder { get; set; }
        public string ServiceTypeCode { get; set; }
        public string ServiceTypeDesc { get; set; }
        public string HistEquipUnitNo { get; set; }
        public string ProdCategoryCode { get; set; }
        public string ProdCategoryDesc { get; set; }
        public string ExeServCntr { get; set; }
        public string ExeServCntrDesc { get; set; }
    }
}
