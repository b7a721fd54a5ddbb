/*
 * Holds a tenant's identifier, name and connection string as plain strings.
 */
namespace Lorrerex.Enterprise.AppData.Data
{
    public class TenantConfig
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string ConnectionString { get; set; }
    }
}
