/*
 * Links a numeric user id to a company and service center pair, with an IsDelete flag that is
 * false until set.
 */
namespace eltaVex.Common.Entities
{
    #region eServicePlusCompanyAndServiceCenterDetail
    public  class eServicePlusCompanyAndServiceCenterDetail
    {
        #region Properties

        public int CompanyAndServiceCenterDetailId { get; set; }
        public int UserId { get; set; }
        public string Company { get; set; }
        public string ServiceCenter { get; set; }
        public bool IsDelete { get; set; }
        #endregion        
    }
    #endregion
}
