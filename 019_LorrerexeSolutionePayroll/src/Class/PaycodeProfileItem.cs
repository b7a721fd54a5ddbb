/*
 * Holds pay code data, formula text, sort settings, add/edit audit fields and selection context as
 * fifteen string properties, each a direct pass-through to its own field.
 */
namespace Lorrerex.eSolution.ePayroll.Class
{
	public class PaycodeProfileItem
	{
		private string sPaycode;
		private string sDescr;
		/// <summary>
		/// Formula is stored as text only; nothing here parses or evaluates it.
		/// </summary>
		private string sFormula;
		private string sVAID;
		private string sYear;
		private string sSortField;
		/// <summary>
		/// SortField and SortDirect are free text; nothing restricts them to known column names or
		/// directions.
		/// </summary>
		private string sSortDirect;
		private string sAddUser;
		private string sEditUser;
		/// <summary>
		/// Audit dates are strings and are not set automatically, so callers must fill AddDate and
		/// EditDate themselves.
		/// </summary>
		private string sAddDate;
		private string sEditDate;
		private string sTableName;	
		private string sEmpCode;
		private string sPeriod;
		private string sCycle;
		public string Paycode
		{
			get {return sPaycode;}
			set {sPaycode = value;}
		}
		public string Descr
		{
			get {return sDescr;}
			set {sDescr = value;}
		}
		public string Formula
		{
			get {return sFormula;}
			set {sFormula = value;}
		}
		public string VAID
		{
			get {return sVAID;}
			set {sVAID = value;}
		}
		public string Year
		{
			get {return sYear;}
			set {sYear = value;}
		}
		public string SortField
		{
			get {return sSortField;}
			set {sSortField = value;}
		}
		public string SortDirect
		{
			get {return sSortDirect;}
			set {sSortDirect = value;}
		}
		public string AddUser
		{
			get {return sAddUser;}
			set {sAddUser = value;}
		}
		public string EditUser
		{
			get {return sEditUser;}
			set {sEditUser = value;}
		}
		public string AddDate
		{
			get {return sAddDate;}
			set {sAddDate = value;}
		}
		public string EditDate
		{
			get {return sEditDate;}
			set {sEditDate = value;}
		}
		public string TableName
		{
			get {return sTableName;}
			set {sTableName = value;}
		}
		public string EmpCode
		{
			get {return sEmpCode;}
			set {sEmpCode = value;}
		}
		public string Period
		{
			get {return sPeriod;}
			set {sPeriod = value;}
		}
		public string Cycle
		{
			get {return sCycle;}
			set {sCycle = value;}
		}
	}
}
