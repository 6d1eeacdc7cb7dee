/*
 * Plain holder for default database connection details, token settings and a tenant code, all as
 * strings.
 */
namespace eltaVex.Common.Entities
{
    public class DefaultSetting
    {
        public string DefaultConnectionString{ get; set; }
        public string DBProvider { get; set; }
        public string DBOwner { get; set; }

        public string JwtKey { get; set; }
        public string JwtIssuer { get; set; }
        /// <summary>
        /// Kept as a string, so the reader must convert it into a number of hours.
        /// </summary>
        public string JwtExpireHours { get; set; }
        public string TenantCode { get; set; }


    }
   
}
