/*
 * Keeps authentication in local storage. GetAuthenticationStateAsync reads "accessToken" on every
 * call and returns an anonymous state when the token is missing or expired. Otherwise it returns
 * an identity built from the literal values "User", "Period" and "Cycle". MarkUserAsAuthenticated
 * writes both tokens to local storage and publishes an identity from the user's own claims.
 * MarkUserAsLoggedOut removes both tokens and publishes an anonymous state. The "accessToken" key
 * is also the one UserService.SetPeriodAsync reads its bearer token from.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.IdentityModel.Tokens;
using System.Security.Claims;
using System.IdentityModel.Tokens.Jwt;
using Lorrerex.Enterprise.AppData.Services;

namespace Lorrerex.Enterprise.AppData.Data
{
    public class CustomClientAuthenticationStateProvider : AuthenticationStateProvider
    {
        /// <summary>
        /// Set by MarkUserAsAuthenticated. GetAuthenticationStateAsync declares a local variable
        /// with the same name, so it never consults this property.
        /// </summary>
        public string Token { get; set; }

        public ILocalStorageService _localStorageService { get; }
        public IUserService _userService { get; set; }
        private Task<AuthenticationState> authenticationStateTask { get; set; }

        protected Data.USER_PROFILE_LOGIN uSER_PROFILE_LOGIN { get; set; }

        public CustomClientAuthenticationStateProvider(ILocalStorageService localStorageService, IUserService userService)
        {
            _localStorageService = localStorageService;
            _userService = userService;
        }


        private ClaimsIdentity GetClaimsIdentity(USER_PROFILE_LOGIN user)
        {
            var claimsIdentity = new ClaimsIdentity();
            if (user == null) return claimsIdentity;

            if (user != null || user?.USERID != null)
            {
                claimsIdentity = new ClaimsIdentity(new[]
                {
                new Claim(ClaimTypes.Name, user.USERID),
                new Claim("Period", user.PERIOD ?? string.Empty),
                new Claim("Cycle", user.Cycle ?? string.Empty)
                }, "apiauth_type");
            }
            return claimsIdentity;
        }


        public IEnumerable<Claim> ParseClaimsFromJwt(string jwt)
        {
            var handler = new JwtSecurityTokenHandler();
            var token = handler.ReadJwtToken(jwt);
            var claims = token.Claims;
            return claims;
        }

         /// <summary>
         /// Each call awaits a local storage read, so the result follows whatever
         /// MarkUserAsAuthenticated or MarkUserAsLoggedOut last wrote. A stored string that is not
         /// a JWT makes ReadJwtToken throw instead of producing an anonymous state.
         /// </summary>
         public override async Task<AuthenticationState> GetAuthenticationStateAsync()
        {
            ClaimsPrincipal claimsPrincipal = new(new ClaimsIdentity());
            ClaimsIdentity claimsIdentity;

            var Token = string.Empty;
            var tstoken = await _localStorageService.GetItemAsync<string>("accessToken");
            if (string.IsNullOrEmpty(tstoken) || IsTokenExpired(tstoken)) return await Task.FromResult(new AuthenticationState(claimsPrincipal));

            
            // The Period and Cycle claims here hold the literal strings "Period" and "Cycle". Only
            // the state published by MarkUserAsAuthenticated carries the user's real values.
            return  await Task.FromResult(new AuthenticationState(new ClaimsPrincipal(GetClaimsIdentity(new USER_PROFILE_LOGIN() { USERID = "User", PERIOD = "Period", Cycle = "Cycle" } ))));
        }




        /// <summary>
        /// Compares the UTC expiry with the current UTC time; a token without an exp claim yields
        /// DateTime.MinValue and is treated as expired.
        /// </summary>
        private bool IsTokenExpired(string token)
        {
            var handler = new JwtSecurityTokenHandler();
            var jwtSecurityToken = handler.ReadJwtToken(token);
            return jwtSecurityToken.ValidTo < DateTime.UtcNow;
        }

        /// <summary>
        /// The first line dereferences user, so a null user throws before the null-conditional
        /// storage calls are reached. Both tokens are written before the single notification is
        /// published.
        /// </summary>
        public async Task MarkUserAsAuthenticated(USER_PROFILE_LOGIN user)
        {
            Token = user.AccessToken;
            uSER_PROFILE_LOGIN = user;
            var identity = GetClaimsIdentity(user );
            ClaimsPrincipal claimsPrincipal = new ClaimsPrincipal(identity);

            await _localStorageService.SetItemAsync<string>("accessToken", user?.AccessToken);
            await _localStorageService.SetItemAsync<string>("refreshToken", user?.RefreshToken);

            this.NotifyAuthenticationStateChanged(Task.FromResult(new AuthenticationState(claimsPrincipal)));
            await Task.CompletedTask;
        }

        /// <summary>
        /// Removes the refresh token, then the access token, and then publishes an anonymous state.
        /// The Token property keeps its last value.
        /// </summary>
        public async Task MarkUserAsLoggedOut()
        {
            await _localStorageService.RemoveItemAsync("refreshToken");
            await _localStorageService.RemoveItemAsync("accessToken");
            var identity = new ClaimsPrincipal(new ClaimsIdentity());
            var authState = Task.FromResult(new AuthenticationState(identity));
            NotifyAuthenticationStateChanged(authState);
            await Task.CompletedTask;
        }
    }
}
