/*
 * Holds, in one mutable object, values for a bank step: the company's bank details, one employee's
 * code, name and bank details, SQL text, a string and boolean result slot, and numeric amounts and
 * counters. Every property is a plain get/set over its own private field with no validation, so
 * any caller can fill, read and overwrite fields one at a time in any order. The constructor sets
 * most strings to empty and numbers to zero, but some fields keep their language defaults.
 */
namespace Lorrerex.eSolution.ePayroll.Adapters.Bank
{
    /// <summary>
    /// Stores values only; nothing links one property to another, so keeping related values
    /// consistent, such as a company and its bank account, is left to whoever sets them.
    /// </summary>
    public class EngineParams
    {
        #region variable

        /// <summary>
        /// The constructor never sets this field, so it starts as null rather than empty; the same
        /// holds for _companyBICCode, _BICCode, _empNewIC, _oribankAC, _empBIC, _empbankname,
        /// _CompanyName, _AddressLine and _PostalCode.
        /// </summary>
        private string _statutoryComCurrencyCode;
        private string _sMainQuery;
        private string _sSQL;
        private string _company;
        private string _companyBankCode;
        private string _companyBICCode;
        private string _BICCode;
        private string _companyBankAccountNo;
        private string _companyBankBranch;
        private string _outStrValue;
        /// <summary>
        /// Starts false both by default and through the constructor, so a reader sees false until
        /// some caller sets it.
        /// </summary>
        private bool _retVal;
        private string _empCode;
        private string _empName;
        private string _empBankCode;
        private string _empNewIC;
        private string _bankId;
        private string _bankAC;
        private string _oribankAC;
        private string _bankBranch;
        private string _payGroup;
        private string _lastPayDate;
        /// <summary>
        /// These amounts are doubles, so any total built from them carries binary floating-point
        /// rounding; for example, adding 0.1 three times gives 0.30000000000000004, not 0.3.
        /// </summary>
        private double _nFixAmount;
        private double _nAccuBal;
        private double _nettWage;
        private double _hashTotal;
        private double _hashTotal2;
        private string _empBIC;
        private string _empbankname;
        private int _nRec;
        private string _CompanyName;
        private int _rowNO;
        private bool _rowNoSave;
        private string _bankCurrCode;
        private string _AddressLine;
        private string _PostalCode;

        #endregion

        #region getter and setter

        /// <summary>
        /// Each accessor below only reads or writes its own backing field, with no checks, so null
        /// or any other string can be stored and is returned unchanged.
        /// </summary>
        public string statutoryComCurrencyCode
        {
            get { return _statutoryComCurrencyCode; }
            set { _statutoryComCurrencyCode = value; }
        }
        public string sMainQuery
        {
            get { return _sMainQuery; }
            set { _sMainQuery = value; }
        }
        public string sSQL
        {
            get { return _sSQL; }
            set { _sSQL = value; }
        }
        public string company
        {
            get { return _company; }
            set { _company = value; }
        }
        public string companyBankCode
        {
            get { return _companyBankCode; }
            set { _companyBankCode = value; }
        }
        public string companyBICCode
        {
            get { return _companyBICCode; }
            set { _companyBICCode = value; }
        }
        public string BICCode
        {
            get { return _BICCode; }
            set { _BICCode = value; }
        }
        public string companyBankAccountNo
        {
            get { return _companyBankAccountNo; }
            set { _companyBankAccountNo = value; }
        }
        public string companyBankBranch
        {
            get { return _companyBankBranch; }
            set { _companyBankBranch = value; }
        }
        public string outStrValue
        {
            get { return _outStrValue; }
            set { _outStrValue = value; }
        }
        public bool retVal
        {
            get { return _retVal; }
            set { _retVal = value; }
        }
        public string empCode
        {
            get { return _empCode; }
            set { _empCode = value; }
        }
        public string empName
        {
            get { return _empName; }
            set { _empName = value; }
        }
        public string empBankCode
        {
            get { return _empBankCode; }
            set { _empBankCode = value; }
        }
        public string empNewIC
        {
            get { return _empNewIC; }
            set { _empNewIC = value; }
        }
        public string bankId
        {
            get { return _bankId; }
            set { _bankId = value; }
        }
        public string bankAC
        {
            get { return _bankAC; }
            set { _bankAC = value; }
        }
        public string oribankAC
        {
            get { return _oribankAC; }
            set { _oribankAC = value; }
        }
        public string bankBranch
        {
            get { return _bankBranch; }
            set { _bankBranch = value; }
        }
        public string payGroup
        {
            get { return _payGroup; }
            set { _payGroup = value; }
        }
        public string lastPayDate
        {
            get { return _lastPayDate; }
            set { _lastPayDate = value; }
        }
        public double nFixAmount
        {
            get { return _nFixAmount; }
            set { _nFixAmount = value; }
        }
        public double nAccuBal
        {
            get { return _nAccuBal; }
            set { _nAccuBal = value; }
        }
        public double nettWage
        {
            get { return _nettWage; }
            set { _nettWage = value; }
        }
        public double hashTotal
        {
            get { return _hashTotal; }
            set { _hashTotal = value; }
        }
        public double hashTotal2
        {
            get { return _hashTotal2; }
            set { _hashTotal2 = value; }
        }
        public string empBIC
        {
            get { return _empBIC; }
            set { _empBIC = value; }
        }
        public string empbankname
        {
            get { return _empbankname; }
            set { _empbankname = value; }
        }
        /// <summary>
        /// An int that starts at 0; in the default unchecked context, arithmetic that goes past
        /// int.MaxValue wraps to a negative number instead of throwing.
        /// </summary>
        public int nRec
        {
            get { return _nRec; }
            set { _nRec = value; }
        }

        public string CompanyName
        {
            get { return _CompanyName; }
            set { _CompanyName = value; }
        }

        /// <summary>
        /// Backed by _rowNO despite the different capitals; neither this field nor _rowNoSave is
        /// set by the constructor, so they start at 0 and false.
        /// </summary>
        public int rowNo
        {
            get { return _rowNO; }
            set { _rowNO = value; }
        }

        public bool rowNoSave
        {
            get { return _rowNoSave; }
            set { _rowNoSave = value; }
        }

        public string bankCurrCode
        {
            get { return _bankCurrCode; }
            set { _bankCurrCode = value; }
        }

        public string AddressLine
        {
            get { return _AddressLine; }
            set { _AddressLine = value; }
        }

        public string PostalCode
        {
            get { return _PostalCode; }
            set { _PostalCode = value; }
        }
        #endregion

        /// <summary>
        /// Initializes a new instance so that concatenation or comparison on the listed fields sees
        /// empty text instead of null; fields not listed here keep null, 0 or false.
        /// </summary>
        public EngineParams()
        {
            sMainQuery = string.Empty;
            sSQL = string.Empty;
            company = string.Empty;
            companyBankCode = string.Empty;
            companyBankAccountNo = string.Empty;
            companyBankBranch = string.Empty;
            outStrValue = string.Empty;
            // The assignments of retVal, the doubles and nRec restate their defaults of false and
            // 0, so removing them would not change the starting state.
            retVal = false;
            empCode = string.Empty;
            empName = string.Empty;
            empBankCode = string.Empty;
            bankId = string.Empty;
            bankAC = string.Empty;
            bankBranch = string.Empty;
            payGroup = string.Empty;
            lastPayDate = string.Empty;
            nFixAmount = 0;
            nAccuBal = 0;
            nettWage = 0;
            hashTotal = 0;
            hashTotal2 = 0;
            nRec = 0;
            // bankCurrCode is cleared to empty, unlike statutoryComCurrencyCode, which stays null;
            // code that compares the two must allow for that difference.
            bankCurrCode = string.Empty;
        }
    }
}
