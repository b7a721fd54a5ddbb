using System.IdentityModel.Tokens.Jwt;
using System.Reflection;
using Blazored.LocalStorage;
using Lorrerex.Enterprise.AppData.Data;
using Xunit;

namespace Lorrerex.Enterprise.Tests;

/// <summary>
/// Who the enterprise app takes as signed in, from the access token it keeps.
/// </summary>
public class AuthenticationStateTests
{
    // Local storage that holds one access token.
    public class TokenStorage : DispatchProxy
    {
        public string Token;
        protected override object Invoke(MethodInfo targetMethod, object[] args) => new ValueTask<string>(Token);
    }

    private static string AccessToken(DateTime expires) =>
        new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken("api", "app", null, expires.AddHours(-1), expires));

    private static bool SignedIn(string token)
    {
        var storage = DispatchProxy.Create<ILocalStorageService, TokenStorage>();
        ((TokenStorage)(object)storage).Token = token;
        var client = new CustomClientAuthenticationStateProvider(storage, null).GetAuthenticationStateAsync().Result;
        var server = new CustomAuthenticationStateProvider(null, null, null, null, new AppData.Data.AppData { Token = token }).GetAuthenticationStateAsync().Result;
        Assert.Equal(client.User.Identity.IsAuthenticated, server.User.Identity.IsAuthenticated);
        return client.User.Identity.IsAuthenticated;
    }

    [Fact]
    public void AnExpiredAccessTokenIsSignedOut()
    {
        Assert.True(SignedIn(AccessToken(DateTime.UtcNow.AddHours(1))));
        Assert.False(SignedIn(AccessToken(DateTime.UtcNow.AddMinutes(-5))));
    }
}
