using Newtonsoft.Json;

namespace Lorrerex.Misc.Utils
{
    /// <summary>
    /// The signed-in user's token that LicenseHeadCount sends (header "AT") to the online-user API of
    /// the ApiUrl setting: its fields as JSON. Written from its caller.
    /// </summary>
    public class AuthTokenUtil
    {
        public string Company { get; set; }
        public string LoginId { get; set; }
        public string EmpNo { get; set; }
        public string EmpName { get; set; }
        public string Password { get; set; }
        public string Period { get; set; }
        public string Cycle { get; set; }
        public string LoginMethod { get; set; }
        public string LogDateTime { get; set; }
        public string Ip { get; set; }
        public string DbType { get; set; }
        public string SolutioName { get; set; }
        public string Module { get; set; }
        public string Role { get; set; }
        public string Languge { get; set; }
        public string Mobile { get; set; }
        public string ApiKey { get; set; }
        public string ExpireDateTime { get; set; }

        public string Get()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
