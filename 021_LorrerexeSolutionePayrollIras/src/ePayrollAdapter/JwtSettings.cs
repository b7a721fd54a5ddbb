namespace Lorrerex.eSolution.ePayroll.Iras.ePayrollAdapter
{
    /// <summary>
    /// Settings of the HS256 token that WebAPIAdapter signs for the JWT-authenticated API clients.
    /// </summary>
    public class JwtSettings
    {
        public string SecretKey { get; set; }
        public string Issuer { get; set; }
        public string Audience { get; set; }
        public int ExpiryMinutes { get; set; }
    }
}
