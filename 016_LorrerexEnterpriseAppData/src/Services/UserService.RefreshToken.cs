using Newtonsoft.Json;
using System.Net.Http.Headers;
using Lorrerex.Enterprise.AppData.Data;

namespace Lorrerex.Enterprise.AppData.Services
{
    public partial class UserService
    {
        /// <summary>
        /// Trades the stored access and refresh tokens for new ones and stores those; on a refused
        /// refresh the stored tokens stay and null is returned.
        /// </summary>
        public async Task<USER_PROFILE_LOGIN> RefreshTokenAsync()
        {
            var authResponse = new AuthResponse()
            {
                AccessToken = await _localStorageService.GetItemAsync<string>("accessToken"),
                RefreshToken = await _localStorageService.GetItemAsync<string>("refreshToken")
            };
            var jsonString = JsonConvert.SerializeObject(authResponse);
            var req = new HttpRequestMessage(HttpMethod.Post, "User/RefreshToken");
            req.Content = new StringContent(jsonString);
            req.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var response = await _httpClient.SendAsync(req);
            if (!response.IsSuccessStatusCode) return null;

            _returnedUser = JsonConvert.DeserializeObject<USER_PROFILE_LOGIN>(await response.Content.ReadAsStringAsync());
            await _localStorageService.SetItemAsync<string>("accessToken", _returnedUser.AccessToken);
            await _localStorageService.SetItemAsync<string>("refreshToken", _returnedUser.RefreshToken);
            return _returnedUser;
        }
    }
}
