namespace eltaVex.Common.Entities
{
    /// <summary>TenantCode Information</summary>
    public class TenantCodeInfo
    {
        #region Properties
        /// <summary>
        /// Property for Tenant Code
        /// </summary>
        public string TenantCode { get; set; }

        /// <summary>
        /// Property for Tenant Customer
        /// </summary>
        public string Customer { get; set; }

        /// <summary>
        /// Property for Tenant Environment
        /// </summary>
        public string Environment { get; set; }

        /// <summary>
        /// Property for Tenant Domain
        /// </summary>
        public string Domain { get; set; }

        /// <summary>
        /// Property for database user id.
        /// </summary>
        public string uid { get; set; }

        /// <summary>
        /// Property for database password.
        /// </summary>
        public string pwd { get; set; }
        #endregion Properties
    }
}
