/*
 * Carries a user name with an access token and an optional refresh token.
 * GetUserByAccessTokenAsync serializes it as its request body.
 */
using System.Security.Principal;

namespace Lorrerex.Enterprise.AppData.Data
{
    public class AuthResponse
    {
        public string USerName {get;set;} 
        public string AccessToken { get; set; }
        public  string? RefreshToken { get; set; }

    }
}
