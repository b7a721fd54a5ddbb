/*
 * Carries the user's report options into GenerateReport, all as strings. The report classes
 * compare them with exact literals such as "true", "True", "false" and "TT", so the casing of each
 * value decides which branch runs.
 */
namespace Lorrerex.eSolution.ePayroll.BankCashCheq.Controllers
{
    public class GlobalParams
    {
        public string Company { get; set; }
        public string PrintBankSubTotal { get; set; }
        public string bankCharges { get; set; }
        public string PrintBranchSubTotal { get; set; }
        public string HideSignature { get; set; }
        public string HideSignature2 { get; set; }
        public string PageBrakeGranTotal { get; set; }
        public string SortBy { get; set; }
        public string PrnType { get; set; }

        public string FTP_Address { get; set; }
        public string FTP_UserName { get; set; }
        public string FTP_Password { get; set; }
        public string FTP_Location { get; set; }
    }
}
