/*
 * Descriptive text fields for one Company, Sono and Sosno, covering equipment, component, job,
 * customer, service center, technician, foreman, county, model and product category, plus header
 * status and ExeServCntr values. Every property name here also appears on MstSegmentData.
 * SOHdrStatusCode, however, is an int here and an int? there, so a null value on that side needs
 * handling when values are moved between the two.
 */
namespace eltaVex.Data.Entities
{
    public class UpdatedSOSData
    {
        public string Company { get; set; }
        public string Sono { get; set; }
        public int Sosno { get; set; }
        public string EquipDesc { get; set; }
        public string CompDesc { get; set; }
        public string MfgDesc { get; set; }
        public string JobDesc { get; set; }
        public string CustName { get; set; }
        public string InvToCustName { get; set; }
        public string ServCntrDesc { get; set; }
        public string TechName { get; set; }
        public string ForemanName { get; set; }
        public string CountyDesc { get; set; }
        public string SegDesc { get; set; }
        public string ModelDesc { get; set; }
        public string HeaderCountyDesc { get; set; }
        public string HistEquipUnitNo { get; set; }
        public string ProdCategoryCode { get; set; }
        public string ProdCategoryDesc { get; set; }
        public int SOHdrStatusCode { get; set; }
        public string SOHdrStatus { get; set; }
        public string ExeServCntr { get; set; }
        public string ExeServCntrDesc { get; set; }
    }
}
