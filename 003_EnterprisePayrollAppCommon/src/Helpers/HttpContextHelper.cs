/*
 * Reads the caller's bearer token and claims from the current HTTP request, judging expiry from
 * the token's own expiry time and copying claims by type onto a new T.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;



namespace Enterprise.PayrollApp.Common.Helpers
{
    public static class HttpContextHelper
    {
        /// <summary>
        /// Only parses the token. A token without an exp claim has a ValidTo of DateTime.MinValue,
        /// so it counts as expired.
        /// </summary>
        public static bool IsTokenExpire(string token)
        {
            var jwtHandler = new JwtSecurityTokenHandler();
            var token2 = jwtHandler.ReadJwtToken(token);
            return token2.ValidTo < DateTime.UtcNow;
        }

        public static bool IsTokenExpired(this IHttpContextAccessor httpContextAccessor)
        {
            // Blocks on the task with Result to get the token saved under "access_token".
            var token = httpContextAccessor?.HttpContext?.GetTokenAsync("access_token")?.Result;
            return IsTokenExpire(token);
        }

        public static T GetClaims<T>(this HttpContext httpContext) where T : class, new()
        {
            T entity = new();
            // Claims are copied only for an authenticated user; ClientIpAddress is set either way.
            if (httpContext.User.Identity.IsAuthenticated)
            {

                foreach (var claim in httpContext.User.Claims.ToList())
                {
                    var Key = claim.Type;
                    var Value = claim.Value;
                    if (Key == ClaimTypes.Name) { Key = "Userid"; }
                    entity = DataSet<T>.SetValue(entity, Key, Value);
                }
            }

            entity = DataSet<T>.SetValue(entity, "ClientIpAddress", httpContext.Connection.RemoteIpAddress.ToString());
            return entity;
        }
    }
}
