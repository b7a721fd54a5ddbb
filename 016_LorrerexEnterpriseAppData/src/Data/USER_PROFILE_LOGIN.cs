/*
 * Serves as both the login payload and the login result. UserService sends it as JSON, and
 * MarkUserAsAuthenticated reads USERID, PERIOD, Cycle and both tokens from it.
 */
namespace Lorrerex.Enterprise.AppData.Data
{
    public class USER_PROFILE_LOGIN
    {
        public string USERID{get;set;}
        public string Cycle { get; set; }
        public string USER_PW { get; set; }
        public string PERIOD { get; set; }
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public string TENANTID { get; set; }

        public string MFA { get; set; }

    }
}
