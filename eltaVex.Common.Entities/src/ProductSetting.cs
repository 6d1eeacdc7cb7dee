/*
 * Connection string, database provider and owner, and two root service addresses for a product, as
 * plain strings.
 */
namespace eltaVex.Common.Entities
{
    public class ProductSetting
    {
        public string ProductConnectionString { get; set; }
        public string DBProvider { get; set; }
        public string DBOwner { get; set; }
        public string RootService { get; set; }
        public string ApiRootService { get; set; }
    }
}
