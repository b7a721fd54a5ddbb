/*
 * Each alias shares the underlying value of its method, so ToString on an aliased value may return
 * any of its names. TokenClient alone takes a new value, 8.
 */
namespace Lorrerex.eSolution.ePayroll.BO
{
    public enum WebApiAuthMethod
    {
        BasicAuth = 1,
        APIKey = 2,
        OAUTH20 = 3,
        AWSSignature = 4,
        APIKeyWithName = 5,
        AzureManagedIdentity = 6,
        JWT = 7,
        // The same methods under the names the adapters use.
        BASIC = BasicAuth,
        Basic = BasicAuth,
        APIKEY = APIKey,
        Oauth2 = OAUTH20,
        CUSTOM = APIKeyWithName,
        CustomHeader = APIKeyWithName,
        JwtBearer = JWT,
        TokenClient = 8
    }
}
