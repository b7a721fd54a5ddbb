/*
 * Sends user requests as JSON POSTs over the injected HttpClient, whose BaseAddress must already
 * be set because the request URIs are relative. SetPeriodAsync reads the access token from local
 * storage, sets it as the bearer header and copies it into the body. LoginAsync and
 * GetUserByAccessTokenAsync do not set a token themselves. On a failed status, SetPeriodAsync and
 * LoginAsync return a wrapper with isSuccess false and the raw response body as the error message,
 * while GetUserByAccessTokenAsync returns null.
 */
using Blazored.LocalStorage;
using Duende.IdentityModel.Client;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using Lorrerex.Enterprise.AppData.Data;
using System.Security.Claims;

namespace Lorrerex.Enterprise.AppData.Services
{
    public partial class UserService : IUserService
    {
        private USER_PROFILE_LOGIN _returnedUser;

        public HttpClient _httpClient { get; }
        public Appsettings _appSettings { get; }
        public  ILocalStorageService _localStorageService { get; }

        public UserService(HttpClient httpClient, IOptions<Appsettings> appSettings,ILocalStorageService localStorageService) 
        {
            _appSettings = appSettings.Value;
            _localStorageService = localStorageService;
            // Added to the client's default headers, so every request sent through this HttpClient
            // carries it.
            httpClient.DefaultRequestHeaders.Add("User-Agent", "BlazorServer");
            
            _httpClient  = httpClient;
        }

        public async Task<ApiResponseMsg<USER_PROFILE_LOGIN>> SetPeriodAsync(USER_PROFILE_LOGIN user)
        {
            string token = await _localStorageService.GetItemAsync<string>("accessToken");
            // SetBearerToken changes DefaultRequestHeaders, so the token stays on the shared
            // client for later calls, including LoginAsync.
            _httpClient.SetBearerToken(token);
            user.AccessToken = token;
            var jsonString = JsonConvert.SerializeObject(user);
            var req = new HttpRequestMessage(HttpMethod.Post, "User/SetPeriod");
            req.Content = new StringContent(jsonString) ;
            req.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var response = await _httpClient.SendAsync(req);
            var result = await response.Content.ReadAsStringAsync();
            ApiResponseMsg<USER_PROFILE_LOGIN> apiResult;
            var r = response.StatusCode;
            if (response.IsSuccessStatusCode)
            {
                // On success the body is read as a bare USER_PROFILE_LOGIN and wrapped here.
                // LoginAsync, by contrast, expects the body to be the wrapper itself.
                apiResult = new ApiResponseMsg<USER_PROFILE_LOGIN>(await Task.FromResult(JsonConvert.DeserializeObject<USER_PROFILE_LOGIN>(result)));
            }
            else
            {
                apiResult = new ApiResponseMsg<USER_PROFILE_LOGIN>(new USER_PROFILE_LOGIN());
                apiResult.isSuccess = false;
                // Example: a 401 with body "expired" yields isSuccess false, an empty profile, and
                // one error whose Code and Error_Code are "A0001" and whose Error_Message is
                // "expired".
                apiResult.Errors = new List<ErrorMessage>() { new ErrorMessage() { Code = "A0001", Error_Code = "A0001", Error_Message = result } };
            }

            return apiResult!;

        }
        public async Task<ApiResponseMsg<USER_PROFILE_LOGIN>> LoginAsync(USER_PROFILE_LOGIN user)
        {
            var jsonString = JsonConvert.SerializeObject(user);
            var req = new HttpRequestMessage(HttpMethod.Post, "User/Login");
            req.Content = new StringContent(jsonString) ;
            req.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var response = await _httpClient.SendAsync(req);
            var result = await response.Content.ReadAsStringAsync();
            ApiResponseMsg<USER_PROFILE_LOGIN> apiResult;
            var r = response.StatusCode;
            if (response.IsSuccessStatusCode)
            {
                // The body must already be an ApiResponseMsg. Newtonsoft fills Model through the
                // constructor parameter matched by name, and it sets isSuccess and Errors from the
                // JSON, keeping their initial values when they are absent.
                apiResult = await Task.FromResult(JsonConvert.DeserializeObject<ApiResponseMsg<USER_PROFILE_LOGIN>>(result) !);
            }
            else
            {
                apiResult = new ApiResponseMsg<USER_PROFILE_LOGIN>(new USER_PROFILE_LOGIN());
                apiResult.isSuccess = false;
                apiResult.Errors = new List<ErrorMessage>() { new ErrorMessage() { Code = "A0001", Error_Code = "A0001", Error_Message = result } };
            }

            return apiResult!;

        }



        public async Task<USER_PROFILE_LOGIN> GetUserByAccessTokenAsync(AuthResponse AuthResponse)
        {
            var jsonString = JsonConvert.SerializeObject(AuthResponse);
            var req = new HttpRequestMessage(HttpMethod.Post, "User/GetUserByAccessToken");
            req.Content = new StringContent(jsonString);
            req.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var response = await _httpClient.SendAsync(req);
            var result = await response.Content.ReadAsStringAsync();
            var r = response.StatusCode;
            // A non-success status returns null rather than an error wrapper, so callers must
            // check for null.
            if (!response.IsSuccessStatusCode)
            {
                return null!;
            }

            // A response body of JSON null also deserializes to null.
            return await Task.FromResult(JsonConvert.DeserializeObject<USER_PROFILE_LOGIN>(result)); 

        }
    }
}
