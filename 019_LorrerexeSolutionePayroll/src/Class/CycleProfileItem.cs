/*
 * Pairs a period and a year as strings; the Years property reads and writes sYear.
 */
namespace Lorrerex.eSolution.ePayroll.Class
{
	public class CycleProfileItem
	{
		private string sPeriod;
		private string sYear;
		public string Period
		{
			get {return sPeriod;}
			set {sPeriod = value;}
		}
		public string Years
		{
			get {return sYear;}
			set {sYear = value;}
		}
	}
}
