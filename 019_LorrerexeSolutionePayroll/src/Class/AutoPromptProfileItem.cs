/*
 * Holds a set of report-prompt settings as mutable properties, each backed by one private field
 * and passed through without checks or conversion. Nothing is computed here. Callers fill the
 * object and read it back, and they may set the properties in any order.
 */
namespace Lorrerex.eSolution.ePayroll.Class
{
	public class AutoPromptProfileItem
	{
		private string sRptType;
		private string sRptCode;
		private string sRptDescr;
		private string sEnabled;
		/// <summary>
		/// The three int fields start at 0 when unset, so a reader cannot tell an unset value from
		/// an explicit 0.
		/// </summary>
		private int iOptions;
		private int iPrdMonth;
		private int iMonthValue;
		private string sFieldName;
		private string sTableName;
		/// <summary>
		/// Date bounds and the period are kept as raw strings with no enforced format, and null is
		/// the unset value.
		/// </summary>
		private string sDateFrom;
		private string sDateTo;
		private string sPeriod;
		private string sUserId;
		/// <summary>
		/// The two query strings are stored verbatim; nothing here trims, escapes or checks them.
		/// </summary>
		private string sUQUERY;
		private string sXQUERY;
		private string sSelectParam;
		private int iID;
		public string RptType
		{
			get{ return sRptType; }
			set{ sRptType = value; }
		}
		public string RptCode
		{
			get{ return sRptCode; }
			set{ sRptCode = value; }
		}
		public string RptDescr
		{
			get{ return sRptDescr; }
			set{ sRptDescr = value; }
        }
		public string Enabled
		{
			get{ return sEnabled; }
			set{ sEnabled = value; }
        }
		public int Options
		{
			get{ return iOptions; }
			set{ iOptions = value; }
        }
		public int PrdMonth
		{
			get{ return iPrdMonth; }
			set{ iPrdMonth = value; }
        }
		public int MonthValue
		{
			get{ return iMonthValue; }
			set{ iMonthValue = value; }
        }
		public string FieldName
		{
			get{ return sFieldName; }
			set{ sFieldName = value; }
        }
		public string TableName
		{
			get{ return sTableName; }
			set{ sTableName = value; }
        }
		public string DateFrom
		{
			get{ return sDateFrom; }
			set{ sDateFrom = value; }
        }
		public string DateTo
		{
			get {return sDateTo;}
			set {sDateTo = value;}
		}
		public string Period
		{
			get {return sPeriod;}
			set {sPeriod = value;}
		}
		public string UserId
		{
			get {return sUserId;}
			set {sUserId = value; }
		}
		public string UQUERY
		{
			get {return sUQUERY;}
			set {sUQUERY = value;}
		}
		public string XQUERY
		{
			get {return sXQUERY;}
			set {sXQUERY = value;}
		}
		public int ID
		{
			get {return iID;}
			set {iID = value;}
		}
		public string SelectParam
		{
			get {return sSelectParam;}
			set {sSelectParam = value;}
		}
	}
}
