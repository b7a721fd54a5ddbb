/*
 * Configuration settings bound as nullable strings. Even numeric-looking entries such as
 * ApiTimeout need parsing by their consumer. TenantConfig alone starts as an empty list, so it is
 * never null unless it is set to null explicitly.
 */
using Lorrerex.Enterprise.AppData.Data;

namespace Enterprise.PayrollApp.Common.Settings;

public class ApiSettings
{
   public List<TenantConfig>?  TenantConfig { get; set; } = new();
   public string? ClientIPAddress { get; set; }
   public string? Dbname { get; set; }
   public string?  UserId { get; set; }
   public string? SecretKey { get; set; }
   public string? Dbinstance { get; set; }
   public string? Reportfolder { get; set; }
   public string? MFA { get; set; }
   public string? MODULE { get; set; }
   public string? KEY1 { get; set; }
   public string? KEY2{ get; set; }
   public string? Filters { get; set; }
   public string? ApiTimeout { get; set; }
   public string? AllowCORSOrigin { get; set; }
   public string? SqlCredientialMode { get; set; }
   public string? EncryptedField { get; set; }
}
