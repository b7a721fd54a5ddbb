/*
 * Holds employee selection values as plain string properties with no checks: a single number and
 * name, from/to bounds for numbers, dates and periods, two grouping keys and a quick type.
 */
namespace Lorrerex.eSolution.ePayroll.Class
{
	public class EmployeeProfileItem
	{
		private string sEmpNo;
		private string sEmpName;
		private string sDateName;
		private string sDateFrom;
		private string sDateTo;
		private string sEmpNoFrom;
		private string sEmpNoTo;
		private string sPeriod;
		/// <summary>
		/// Both grouping fields are free text, and null is the unset value.
		/// </summary>
		private string sGroupby1;
		private string sGroupby2;
		private string sQuickType;
		private string sPeriodFrom;
		private string sPeriodTo;
		/// <summary>
		/// PeriodFrom and PeriodTo are declared first but behave like the rest; nothing checks that
		/// a From value sorts before its To value.
		/// </summary>
		public string PeriodFrom
		{
			get {return sPeriodFrom;}
			set {sPeriodFrom = value;}
		}
		public string PeriodTo
		{
			get {return sPeriodTo;}
			set {sPeriodTo = value;}
		}
		public string EmpNo
		{
			get {return sEmpNo;}
			set {sEmpNo = value;}
		}
		public string EmpName
		{
			get {return sEmpName;}
			set {sEmpName = value;}
        }
		public string DateName
		{
			get {return sDateName;}
			set {sDateName = value;}
		}
		public string DateFrom
		{
			get {return sDateFrom;}
			set {sDateFrom = value;}
        }
		public string DateTo
		{
			get {return sDateTo;}
			set {sDateTo = value;}
        }
		public string EmpNoFrom
		{
			get {return sEmpNoFrom;}
			set {sEmpNoFrom = value;}
		}
		public string EmpNoTo
		{
			get {return sEmpNoTo;}
			set {sEmpNoTo = value;}
		}
		public string Period
		{
			get {return sPeriod;}
			set {sPeriod = value;}
		}
		public string Groupby1
		{
			get {return sGroupby1;}
			set {sGroupby1 = value;}
        }
		public string Groupby2
		{
			get {return sGroupby2;}
			set {sGroupby2 = value;}
        }
		public string QuickType
		{
			get {return sQuickType;}
			set {sQuickType = value;}
		}
	}
}
