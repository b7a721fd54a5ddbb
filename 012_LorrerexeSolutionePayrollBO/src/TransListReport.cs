/*
 * Holds one row of a transaction listing as a data contract. It carries employee and batch
 * identifiers, department and section codes with descriptions, rate, hours and amount, and then
 * the CPF, SDF, CDAC, MOSQ, SINDA, EUCF, CASH, BANK, CHEQ, OTHER and allowance figures. Every
 * property is a plain get/set pair over a private field with no derived values, so totals such as
 * TOTAL_CPF and TOTAL_AMOUNT hold whatever the caller wrote. The empty constructor leaves the
 * field initializers as the only defaults.
 */
using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// Only the properties carry DataMemberAttribute. On deserialization the constructor and
    /// initializers do not run, so a missing string member comes back null rather than the empty
    /// string set for DEPARTMENT_CODE and SECTION_CODE.
    /// </summary>
    [DataContractAttribute]
    public class TransListReport
    {	
        /// <summary>
        /// These string fields start null, while _DEPARTMENT_CODE and _SECTION_CODE start empty and
        /// _PDATE starts at DateTime.MinValue.
        /// </summary>
        private string _EMPCODE;
        private string _EMPNAME;
        private DateTime _PDATE = new DateTime();
        private string _PERIOD;
        private string _BATCHNO;
        private int _ID;
        private string _VOUCHER;
        private string _DEPARTMENT_CODE_DESC;
        private string _SECTION_CODE_DESC;	
		private string _DEPARTMENT_CODE = "";
		private string _SECTION_CODE = "";
		private double _RATE = 0;
		private double _HOUR = 0;
		private double _AMOUNT = 0;
		

		private int _HEADCOUNT = 0;

		/// <summary>
		/// Stored separately: TOTAL_CPF is not computed from CPFEE and CPFER. With CPFEE 100 and
		/// CPFER 170, TOTAL_CPF stays 0 until 270 or another value is written.
		/// </summary>
		private double _CPFEE = 0;
		private double _CPFER = 0;
		private double _TOTAL_CPF = 0;
		/// <summary>
		/// SDF, CDAC, MOSQ, SINDA and EUCF are independent amounts, and no total of them is kept
		/// here.
		/// </summary>
		private double _SDF = 0;
		private double _CDAC = 0;
		private double _MOSQ = 0;
		private double _SINDA = 0;
		private double _EUCF = 0;
		
		/// <summary>
		/// CASH, BANK, CHEQ and OTHER are separate amounts; nothing checks that they add up to
		/// TOTAL_AMOUNT or to any other field.
		/// </summary>
		private double _CASH = 0;
		private double _BANK = 0;
		private double _CHEQ = 0;
		private double _OTHER = 0;

		/// <summary>
		/// TOTAL_ALLOW is not tied to ALLOW_SUBJ_AMT and ALLOW_NON_SUBJ_AMT. With 30 and 20 in
		/// those two, it stays 0 until a caller writes 50 or another figure.
		/// </summary>
		private double _TOTAL_ALLOW = 0;
		private double _TOTAL_AMOUNT = 0;

		private double _ALLOW_SUBJ_AMT = 0;
		private double _ALLOW_NON_SUBJ_AMT = 0;

        /// <summary>
        /// Does nothing, so every default comes from the field initializers; fields without one
        /// start at null or 0.
        /// </summary>
        public TransListReport()
        {
        }

        #region "Public Properties"
		

		[DataMemberAttribute]
		public int HEADCOUNT 
		{
			get{return this._HEADCOUNT;}
			set {this._HEADCOUNT = value;}
		}

		[DataMemberAttribute]
        public string DEPARTMENT_CODE_DESC
		{
			get{return this._DEPARTMENT_CODE_DESC;}
			set{this._DEPARTMENT_CODE_DESC=value;}
		}

		[DataMemberAttribute]
        public string SECTION_CODE_DESC
		{
			get{return this._SECTION_CODE_DESC;}
			set{this._SECTION_CODE_DESC=value;}
		}

		[DataMemberAttribute]
        public double CPFEE 
		{
			get{return this._CPFEE;}
			set{this._CPFEE=value;}
		}

		[DataMemberAttribute]
        public double CPFER 
		{
			get{return this._CPFER;}
			set{this._CPFER=value;}
		}

		[DataMemberAttribute]
        public double TOTAL_CPF 
		{
			get{return this._TOTAL_CPF;}
			set{this._TOTAL_CPF=value;}
		}

		[DataMemberAttribute]
        public double SDF 
		{
			get{return this._SDF;}
			set{this._SDF=value;}
		}
		[DataMemberAttribute]
        public double CDAC 
		{
			get{return this._CDAC;}
			set{this._CDAC=value;}
		}
		[DataMemberAttribute]
        public double MOSQ 
		{
			get{return this._MOSQ;}
			set{this._MOSQ=value;}
		}
		[DataMemberAttribute]
        public double SINDA 
		{
			get{return this._SINDA;}
			set{this._SINDA=value;}
		}
		[DataMemberAttribute]
        public double EUCF 
		{
			get{return this._EUCF;}
			set{this._EUCF=value;}
		}

		[DataMemberAttribute]
        public double CASH 
		{
			get{return this._CASH;}
			set{this._CASH=value;}
		}
		[DataMemberAttribute]
        public double BANK 
		{
			get{return this._BANK;}
			set{this._BANK=value;}
		}
		[DataMemberAttribute]
        public double CHEQ 
		{
			get{return this._CHEQ;}
			set{this._CHEQ=value;}
		}
		[DataMemberAttribute]
        public double OTHER 
		{
			get{return this._OTHER;}
			set{this._OTHER=value;}
		}
		
		[DataMemberAttribute]
        public string EMPCODE
        {
        	get{return this._EMPCODE;}
        	set{this._EMPCODE=value;}
        }

		[DataMemberAttribute]
        public string EMPNAME
        {
        	get{return this._EMPNAME;}
        	set{this._EMPNAME=value;}
        }

		[DataMemberAttribute]
        public DateTime PDATE
        {
        	get{return this._PDATE;}
        	set{this._PDATE=value;}
        }

		[DataMemberAttribute]
        public string PERIOD
        {
        	get{return this._PERIOD;}
        	set{this._PERIOD=value;}
        }

		[DataMemberAttribute]
        public string BATCHNO
        {
        	get{return this._BATCHNO;}
        	set{this._BATCHNO=value;}
        }
		
        [DataMemberAttribute]
        public int ID
        {
        	get{return this._ID;}
        	set{this._ID=value;}
        }

		[DataMemberAttribute]
        public string VOUCHER
        {
        	get{return this._VOUCHER;}
        	set{this._VOUCHER=value;}
        }

		[DataMemberAttribute]
        public string DEPARTMENT_CODE
        {
        	get{return this._DEPARTMENT_CODE;}
        	set{this._DEPARTMENT_CODE=value;}
        }

		[DataMemberAttribute]
        public string SECTION_CODE
        {
        	get{return this._SECTION_CODE;}
        	set{this._SECTION_CODE=value;}
        }

		[DataMemberAttribute]
        public double RATE
        {
        	get{return this._RATE;}
        	set{this._RATE=value;}
        }

		[DataMemberAttribute]
        public double HOUR
        {
        	get{return this._HOUR;}
        	set{this._HOUR=value;}
        }

		[DataMemberAttribute]
        public double AMOUNT
        {
        	get{return this._AMOUNT;}
        	set{this._AMOUNT=value;}
        }

		[DataMemberAttribute]
        public double TOTAL_ALLOW
        {
        	get{return this._TOTAL_ALLOW;}
        	set{this._TOTAL_ALLOW=value;}
        }

		[DataMemberAttribute]
        public double TOTAL_AMOUNT
        {
        	get{return this._TOTAL_AMOUNT;}
        	set{this._TOTAL_AMOUNT=value;}
        }

		[DataMemberAttribute]
        public double ALLOW_SUBJ_AMT
        {
            get { return this._ALLOW_SUBJ_AMT; }
            set { this._ALLOW_SUBJ_AMT = value; }
        }

		[DataMemberAttribute]
        public double ALLOW_NON_SUBJ_AMT
        {
            get { return this._ALLOW_NON_SUBJ_AMT; }
            set { this._ALLOW_NON_SUBJ_AMT = value; }
        }

		

        #endregion
    }
}
