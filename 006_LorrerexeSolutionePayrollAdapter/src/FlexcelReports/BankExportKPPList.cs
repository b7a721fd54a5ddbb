/*
 * Row type for the KPP export. It adds company bank details, particulars and reference to the
 * shared employee payment fields. Each new field is set to an empty string in the constructor, so
 * a default row carries no nulls.
 */
namespace Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports
{
    public class BankExportKPPList:BankExportAllList
    {
        public BankExportKPPList() {
            COMPANYBANKCODE = string.Empty;
            COMPANYBANKBRANCH = string.Empty;
            COMPANYBANKACCOUNTNO = string.Empty;
            COMPANY = string.Empty;
            PARTICULARS = string.Empty;
            REFERENCE = string.Empty;
        }
        public string COMPANYBANKCODE { get; set; }
        public string COMPANYBANKBRANCH { get; set; }
        public string COMPANYBANKACCOUNTNO { get; set; }
        public string COMPANY { get; set; }
        public string PARTICULARS { get; set; }
        public string REFERENCE { get; set; }
    }
}
