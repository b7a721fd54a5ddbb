/*
 * Holds one bank master record as a DataContract for serialization: bank and branch identifiers,
 * name, country, company name, settlement account, currency, SWIFT and bank codes, address and
 * AutoGenerateBranchCode text. It has no behavior: each property reads and writes its own backing
 * field, text fields start empty and ID starts at 0. The empty constructor leaves all defaults in
 * place, but DataContractSerializer skips constructors and initializers, so members missing from
 * the input stay null rather than empty.
 */
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContractAttribute()]
    public class BankMasterSetup
    {
        /// <summary>
        /// Starts at 0 and is not generated here; callers must assign it.
        /// </summary>
        private int _ID = 0;
        private string _BANK_ID = string.Empty;
        private string _BANK_BRANCH = string.Empty;
        private string _BANKNAME = string.Empty;
        private string _COUNTRY = string.Empty;
        private string _COMPANYNAME = string.Empty;
        private string _SETTLEMENT_AC_NO = string.Empty;
        private string _CURRENCYCODE = string.Empty;
        private string _SWIFTCODE = string.Empty;
        private string _BANKCODE = string.Empty;
        private string _BANKADDRESS = string.Empty;
        private string _IBG_BANKCODE = string.Empty;
        private string m_AutoGenerateBranchCode = string.Empty;

        public BankMasterSetup()
        {
        }

        [DataMemberAttribute()]
        public int ID
        {
            get { return this._ID; }
            set { this._ID = value; }
        }

        [DataMemberAttribute()]
        public string BANK_ID
        {
            get { return this._BANK_ID; }
            set { this._BANK_ID = value; }
        }

        [DataMemberAttribute()]
        public string BANK_BRANCH
        {
            get { return this._BANK_BRANCH; }
            set { this._BANK_BRANCH = value; }
        }

        [DataMemberAttribute()]
        public string BANKNAME
        {
            get { return this._BANKNAME; }
            set { this._BANKNAME = value; }
        }

        [DataMemberAttribute()]
        public string COUNTRY
        {
            get { return this._COUNTRY; }
            set { this._COUNTRY = value; }
        }

        [DataMemberAttribute()]
        public string COMPANYNAME
        {
            get { return this._COMPANYNAME; }
            set { this._COMPANYNAME = value; }
        }

        [DataMemberAttribute()]
        public string SETTLEMENT_AC_NO
        {
            get { return this._SETTLEMENT_AC_NO; }
            set { this._SETTLEMENT_AC_NO = value; }
        }

        [DataMemberAttribute()]
        public string CURRENCYCODE
        {
            get { return this._CURRENCYCODE; }
            set { this._CURRENCYCODE = value; }
        }

        [DataMemberAttribute()]
        public string SWIFTCODE
        {
            get { return this._SWIFTCODE; }
            set { this._SWIFTCODE = value; }
        }

        /// <summary>
        /// The property name BANK_CODE differs from its field _BANKCODE; the serialized member
        /// takes the property name.
        /// </summary>
        [DataMemberAttribute()]
        public string BANK_CODE
        {
            get { return this._BANKCODE; }
            set { this._BANKCODE = value; }
        }

        [DataMemberAttribute()]
        public string BANK_ADDRESS
        {
            get { return this._BANKADDRESS; }
            set { this._BANKADDRESS = value; }
        }

        /// <summary>
        /// Has the same name as Bank.IBG_BANKCODE, but neither class copies a value from one to the
        /// other.
        /// </summary>
        [DataMemberAttribute()]
        public string IBG_BANKCODE
        {
            get { return this._IBG_BANKCODE; }
            set { this._IBG_BANKCODE = value; }
        }

        [DataMemberAttribute()]
        public string AutoGenerateBranchCode
        {
            get { return this.m_AutoGenerateBranchCode; }
            set { this.m_AutoGenerateBranchCode = value; }
        }
    }
}
