namespace Lorrerex.WebUtil
{
    public partial class LoginToken
    {
        // The portal's system setup switches its left menu reads (LeftNew, SystemSetup); the sign-in sets none.
        public string ViewPwd { get; set; } = string.Empty;
        public string HidResetPwd { get; set; } = string.Empty;
        public string HidCrossCom { get; set; } = string.Empty;
        public string PwdLock { get; set; } = string.Empty;
        public string EmpGroup { get; set; } = string.Empty;
        public string SelectLanguage { get; set; } = string.Empty;
        public string SQLUtility { get; set; } = string.Empty;
        public string CmdPrompt { get; set; } = string.Empty;
        public string RoleSetup { get; set; } = string.Empty;
        public string QuerySetup { get; set; } = string.Empty;
        public string AuditTrail { get; set; } = string.Empty;
    }
}
