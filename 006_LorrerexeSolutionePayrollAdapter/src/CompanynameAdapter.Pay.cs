// The name of the company profile table that CompanynameAdapter.OpenTableCompanyProfile fills (the one
// table it drops before adding), as the payroll audit report page names it.
namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class CompanynameAdapter
    {
        public const string CompanyTableName = "CompanyTable";
    }
}
