/*
 * Holds endpoint and option values that UserService receives through IOptions<Appsettings>. Every
 * value, including the timeout, is kept as a string.
 */
namespace Lorrerex.Enterprise.AppData.Data
{
    public class Appsettings
    {
        public string BaseAddress{ get; set; }
        public string HubAddress { get; set; }
      
        
        public string BaseUrl { get; set; }

        public string MFA { get; set; }
        public string APITimeout { get; set; }

    }
}
