/*
 * Calls to the user API. Login and period changes return wrapped results with an error list, while
 * token lookup and refresh return the bare profile.
 */
using Lorrerex.Enterprise.AppData.Data;

namespace Lorrerex.Enterprise.AppData.Services
{
    public interface IUserService
    {
        Task<ApiResponseMsg<USER_PROFILE_LOGIN>> SetPeriodAsync(USER_PROFILE_LOGIN user);
        Task<ApiResponseMsg<USER_PROFILE_LOGIN>> LoginAsync(USER_PROFILE_LOGIN user);
        Task<USER_PROFILE_LOGIN> GetUserByAccessTokenAsync(AuthResponse AuthResponse);
    
        Task<USER_PROFILE_LOGIN> RefreshTokenAsync();

    }
}
