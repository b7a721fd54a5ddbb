/*
 * Holds from/to bounds for employee number, leave code, department and day, plus two grouping
 * keys, as ten string properties with direct get/set.
 */
namespace Lorrerex.eSolution.ePayroll.Class
{
	public class LeaveProfileItem
	{
		
		/// <summary>
		/// Each From/To pair is independent; setting one end never fills the other.
		/// </summary>
		private string sEmpNoFrom;
		private string sEmpNoTo;
		private string sLeaveCodeFrom;
		private string sLeaveCodeTo;
		private string sDepFrom;
		private string sDepTo;
		/// <summary>
		/// Day bounds are strings, so a From later than its To, or a value that is not a date, is
		/// accepted here unchecked.
		/// </summary>
		private string sDayFrom;
		private string sDayTo;
		/// <summary>
		/// Grouping keys are free text, and null means unset.
		/// </summary>
		private string sGroupby1;
		private string sGroupby2;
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
		public string LeaveCodeFrom
		{
			get {return sLeaveCodeFrom;}
			set {sLeaveCodeFrom = value;}
        }
		public string LeaveCodeTo
		{
			get {return sLeaveCodeTo;}
			set {sLeaveCodeTo = value;}
        }
		public string DepFrom
		{
			get {return sDepFrom;}
			set {sDepFrom = value;}
        }
		public string DepTo
		{
			get {return sDepTo;}
			set {sDepTo = value;}
        }
		public string DayFrom
		{
			get {return sDayFrom;}
			set {sDayFrom = value;}
        }
		public string DayTo
		{
			get {return sDayTo;}
			set {sDayTo = value;}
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
    }
}
