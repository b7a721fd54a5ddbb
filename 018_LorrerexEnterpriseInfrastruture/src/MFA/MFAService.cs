/*
 * Creates and checks authenticator codes through GoogleAuthenticatorService. Generate2FASecret
 * builds a shared secret from 20 cryptographically random bytes, and Validate2FACode checks a
 * submitted code against a stored secret.
 */
using System.Security.Cryptography;
using GoogleAuthenticatorService.Core;

namespace Lorrerex.Enterprise.Infrastruture.MFA;

public static class MFAService
{
    public static string Generate2FASecret()
    {
        // Create an authenticator object
        var authenticator = new TwoFactorAuthenticator();

        // The 20 random bytes are hex-encoded into 40 characters and passed to the library as the
        // account secret key.
        var setupInfo = authenticator.GenerateSetupCode("Lorrerex", "Lorrerex", Convert.ToHexString(RandomNumberGenerator.GetBytes(20)), 300, 300);

        // Callers store this value and later pass it to Validate2FACode as the secret.
        return setupInfo.AccountSecretKey;
    }

    public static bool Validate2FACode(string secret, string code)
    {
        // Create an authenticator object
        var authenticator = new TwoFactorAuthenticator();

        // Validate the OTP
        return authenticator.ValidateTwoFactorPIN(secret, code);
    }
}
