/*
 * Exposes product settings (connection string, database provider and service roots) as static
 * members read from an options object that the constructor stores in a shared static field, so
 * reading any of them before an instance exists dereferences a null field.
 */
using eltaVex.Common.Entities;

namespace eltavex.Common.Data
{

    using Microsoft.Extensions.Options;

    public class ProductConfig
    {
        protected static IOptions<ProductSetting> productSetting;
        public ProductConfig(Microsoft.Extensions.Options.IOptions<ProductSetting> setting)
        {
            productSetting = setting;
        }

        public static string ProductConnection
        {
            get
            {
                return productSetting.Value.ProductConnectionString;
            }
        }

        public static string RootService
        {
            get
            {
                return productSetting.Value.RootService;
            }
        }

        public static string ApiRootService
        {
            get
            {
                return productSetting.Value.ApiRootService;
            }
        }

        /// <summary>
        /// Returns the same value as ProductConnection, offered in method form.
        /// </summary>
        public static string GetConnectionString()
        {
            return productSetting.Value.ProductConnectionString;
        }

        public static string GetProviderName()
        {
            return productSetting.Value.DBProvider;
        }

    }



}
