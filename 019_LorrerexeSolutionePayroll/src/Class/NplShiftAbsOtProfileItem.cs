/*
 * Collects selection inputs and one result row in a single mutable object. It holds employee
 * number bounds and name, cycle and period, five check strings, two grouping keys, a type and code
 * with a float value, and department, cost centre, category and company. Every property passes
 * straight to its private field with no checks or conversion.
 */
using System;

namespace Lorrerex.eSolution.ePayroll.Class
{
	public class NplShiftAbsOtProfileItem
	{
		private string sEmpNoFrom;
		private string sEmpNoTo;
        private string sEmpName;
		private string sCycle;
		private string sPeriod;
		/// <summary>
		/// The check fields are strings, not bool, so the accepted flag values are set by callers,
		/// and null is the unset value.
		/// </summary>
		private string sCheckOT;
		private string sCheckNPL;
		private string sCheckSHIFT;
		private string sCheckABS;
        private string sGroupby1;
        private string sGroupby2;
		private string sType;
		private string sCode;
		/// <summary>
		/// float keeps only about seven significant digits, so large or finely divided values are
		/// rounded; it starts at 0, which cannot be told apart from an explicit zero.
		/// </summary>
		private float fValues;
        private string sDepartment;
        private string sCostcenter;
        private string sCategory;
        private string sCompany;
        /// <summary>
        /// This fifth check field works like the four above, although it is declared last.
        /// </summary>
        private string sCheckRestDay;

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

        public string EmpName
        {
            get { return sEmpName; }
            set { sEmpName = value; }
        }

		public string Cycle
		{
			get {return sCycle;}
			set {sCycle = value;}
		}
		public string Period
		{
			get {return sPeriod;}
			set {sPeriod = value;}
		}
		public string CheckOT
		{
			get {return sCheckOT;}
			set {sCheckOT = value;}
		}
		public string CheckNPL
		{
			get {return sCheckNPL;}
			set {sCheckNPL = value;}
        }
		public string CheckSHIFT
		{
			get {return sCheckSHIFT;}
			set {sCheckSHIFT = value;}
        }

        public string CheckRestDay
        {
            get { return sCheckRestDay; }
            set { sCheckRestDay = value; }
        }

        public string Groupby1
        {
            get { return sGroupby1; }
            set { sGroupby1 = value; }
        }
        public string Groupby2
        {
            get { return sGroupby2; }
            set { sGroupby2 = value; }
        }
		/// <summary>
		/// Type and Code are plain strings, paired with Values only by sitting on the same object.
		/// </summary>
		public string Type
		{
			get {return sType;}
			set {sType = value;}
        }
		public string Code
		{
			get {return sCode;}
			set {sCode = value;}
        }
		public float Values
		{
			get {return fValues;}
			set {fValues = value;}
        }
        public string Department
        {
            get
            {
                return sDepartment;
            }
            set
            {
                sDepartment = value;
            }
        }

        public string Costcenter
        {
            get
            {
                return sCostcenter;
            }
            set
            {
                sCostcenter = value;
            }
        }

        public string Category
        {
            get
            {
                return sCategory;
            }
            set
            {
                sCategory = value;
            }
        }

        public string Company
        {
            get
            {
                return sCompany;
            }
            set
            {
                sCompany = value;
            }
        }
    }
}
