// Stand-in for the TOTP part of GoogleAuthenticatorService.Core (not served by NuGet): the members
// MFAService calls, on Otp.NET (RFC 6238, the codes an authenticator app shows).
using System.Text;
using OtpNet;

namespace GoogleAuthenticatorService.Core
{
    public class TwoFactorAuthenticator
    {
        /// <summary>
        /// The account secret is used as UTF-8 text; no QR image is made.
        /// </summary>
        public SetupCode GenerateSetupCode(string issuer, string accountTitleNoSpaces, string accountSecretKey, int qrCodeWidth, int qrCodeHeight)
        {
            return new SetupCode { AccountSecretKey = accountSecretKey };
        }

        /// <summary>
        /// Accepts the code of any 30-second step within five minutes of now.
        /// </summary>
        public bool ValidateTwoFactorPIN(string accountSecretKey, string twoFactorCodeFromClient)
        {
            var totp = new Totp(Encoding.UTF8.GetBytes(accountSecretKey));
            return totp.VerifyTotp(twoFactorCodeFromClient, out _, new VerificationWindow(10, 10));
        }
    }

    public class SetupCode
    {
        public string AccountSecretKey { get; set; }
    }
}
