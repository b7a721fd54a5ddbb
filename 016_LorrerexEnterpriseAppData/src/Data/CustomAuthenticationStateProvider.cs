/*
 * Supplies Blazor authentication state from the token held in the shared IAppData. A non-empty,
 * unexpired JWT yields an authenticated identity named "User", and anything else yields an
 * anonymous one. MarkUserAsAuthenticated puts the login's tokens into IAppData and local storage,
 * then raises change notifications. MarkUserAsLoggedOut removes the tokens from local storage and
 * broadcasts an anonymous state. GetAuthenticationStateAsync reads only IAppData, never local
 * storage.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.HttpResults;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using Microsoft.JSInterop;
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Threading.Tasks;
using Lorrerex.Enterprise.AppData.Services;

namespace Lorrerex.Enterprise.AppData.Data
{
    public class CustomAuthenticationStateProvider : AuthenticationStateProvider
    {
        private readonly IAppData _appData;
        public ILocalStorageService _localStorageService { get; }
        public  IUserService _userService { get; set; }
        public IHttpContextAccessor _httpContextAccessor { get; set; }
        public IJSRuntime _jsRuntime { get; set; }
        private Task<AuthenticationState> authenticationStateTask { get; set; }
        /// <summary>
        /// Reads the token from IAppData on each call and mirrors it into Token. ReadJwtToken only
        /// decodes the token, so the expiry check relies on its exp claim alone, and a non-empty
        /// string that is not a JWT throws. The authenticated identity carries only a fixed Name
        /// claim, not the claims inside the token.
        /// </summary>
        public override Task<AuthenticationState> GetAuthenticationStateAsync()
        {

            ClaimsPrincipal claimsPrincipal = new(new ClaimsIdentity());
            ClaimsIdentity claimsIdentity;

            Token = _appData.Token;


            if (string.IsNullOrEmpty(Token) || IsTokenExpired(Token)) claimsIdentity = new ClaimsIdentity();
            else
            {

                // Supplying an authentication type ("jwt") is what makes IsAuthenticated true; the
                // parameterless ClaimsIdentity used in the other branch leaves it false.
                claimsIdentity = new(new[]
                {
                    new Claim(ClaimTypes.Name, "User") }
                , "jwt");
            }

            claimsPrincipal = new ClaimsPrincipal(claimsIdentity);


            return Task.FromResult(new AuthenticationState(claimsPrincipal));
        }

        /// <summary>
        /// This overload stores the token in IAppData, which also fires IAppData.OnChange. It then
        /// recomputes the state from that token and hands it to the base notifier.
        /// </summary>
        public void NotifyAuthenticationStateChanged(string token)
        {
            _appData.Token = token;
            this.NotifyAuthenticationStateChanged(GetAuthenticationStateAsync());

        }
        public string Token { get; set; } = "";




        protected Data.USER_PROFILE_LOGIN uSER_PROFILE_LOGIN { get; set; }

        public CustomAuthenticationStateProvider(ILocalStorageService localStorageService, IUserService userService, IHttpContextAccessor httpContextAccessor, IJSRuntime jsRuntime,
         IAppData appData)
        {
            _jsRuntime = jsRuntime;
            _appData = appData;
            _localStorageService = localStorageService;
            _userService = userService;
            _httpContextAccessor = httpContextAccessor;
        }

        /// <summary>
        /// Returns an anonymous identity for a null user. Otherwise it builds Name, Period and
        /// Cycle claims, turning a null Period or Cycle into an empty string. A null USERID reaches
        /// the Claim constructor, which throws ArgumentNullException.
        /// </summary>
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


        /// <summary>
        /// Returns the token's claims without checking its signature or lifetime; a malformed
        /// string makes ReadJwtToken throw.
        /// </summary>
        public IEnumerable<Claim> ParseClaimsFromJwt(string jwt)
        {
            var handler = new JwtSecurityTokenHandler();
            var token = handler.ReadJwtToken(jwt);
            var claims = token.Claims;
            return claims;
        }

        /// <summary>
        /// ValidTo is in UTC. For example, a token with exp 10:00 UTC checked at 10:01 UTC counts
        /// as expired. A token with no exp claim gives DateTime.MinValue and so also counts as
        /// expired.
        /// </summary>
        private bool IsTokenExpired(string token)
        {
            var handler = new JwtSecurityTokenHandler();
            var jwtSecurityToken = handler.ReadJwtToken(token);
            return jwtSecurityToken.ValidTo < DateTime.UtcNow;
        }


        /// <summary>
        /// The user must be non-null, since the first line dereferences it. Two notifications
        /// follow the storage writes. The token overload first publishes the generic "User"
        /// identity, then a second notification publishes an identity built from the user's own
        /// claims. The last published state therefore carries USERID, Period and Cycle.
        /// </summary>
        public async Task MarkUserAsAuthenticated(USER_PROFILE_LOGIN user)
        {
            _appData.Token = user.AccessToken;
            _appData.Period = user.PERIOD;
            uSER_PROFILE_LOGIN = user;
            var identity = GetClaimsIdentity(user);
            ClaimsPrincipal claimsPrincipal = new ClaimsPrincipal(identity);

            await _localStorageService.SetItemAsync<string>("accessToken", user?.AccessToken);
            await _localStorageService.SetItemAsync<string>("refreshToken", user?.RefreshToken);

            this.NotifyAuthenticationStateChanged(user.AccessToken) ;
            this.NotifyAuthenticationStateChanged(Task.FromResult(new AuthenticationState(claimsPrincipal)));
            await Task.CompletedTask;
        }

        /// <summary>
        /// Removes both stored tokens before publishing an anonymous state. IAppData.Token is not
        /// touched here, and it is what GetAuthenticationStateAsync reads.
        /// </summary>
        public async Task MarkUserAsLoggedOut()
        {
            await _localStorageService.RemoveItemAsync("refreshToken");
            await _localStorageService.RemoveItemAsync("accessToken");
            var identity = new ClaimsPrincipal(new ClaimsIdentity());
            this.NotifyAuthenticationStateChanged(Task.FromResult(new AuthenticationState(identity)));
            await Task.CompletedTask;
        }


 
    }
}
