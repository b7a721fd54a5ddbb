/*
 * Wraps a single string in a settable property; it stays null until assigned.
 */
namespace Lorrerex.eSolution.ePayroll.Class
{
	public class CompanynameProfileItem
	{
		private string sCompanyName;
		public string CompanyName
		{
			get {return sCompanyName;}
			set {sCompanyName = value;}
        }
    }
}
