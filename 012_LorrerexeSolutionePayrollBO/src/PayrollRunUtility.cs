/*
 * Carries payroll-run context as strings. These are: employee number, user id, country, company
 * code and a query value under an EPayrollToken prefix; three query strings; country, company,
 * period, cycle and batch group; a default cycle; and period and cycle values under Session and
 * LoginToken prefixes. Every property is a DataMember that stores and returns its field unchanged.
 * The empty constructor sets nothing, so all values come from whoever fills the object.
 */
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class PayrollRunUtility
    {
        #region Fields
        /// <summary>
        /// None of these fields has an initializer, so every property returns null until assigned,
        /// unlike the empty-string defaults in ExRateData and ModifyRecord. Calling a string method
        /// on an unset value throws NullReferenceException.
        /// </summary>
        private string mEPayrollTokenEmpNo;
        private string mEPayrollTokenUserId;
        /// <summary>
        /// XQuery, UQuery, BQuery and SessionXQuery are held as opaque text; nothing here builds,
        /// parses or checks them.
        /// </summary>
        private string mXQuery;
        private string mUQuery;
        private string mBQuery;
        private string mCountry;
        private string mCompanyCode;
        private string mCompanyName;
        /// <summary>
        /// Period and Cycle exist alongside SessionPeriod, SessionCycle, LoginTokenPeriod,
        /// LoginTokenCycle and DefCycle. No member copies or compares them, so each caller decides
        /// which one it reads.
        /// </summary>
        private string mPeriod;
        private string mCycle;
        private string mBatchGroup;
        private string mDefCycle;
        private string mEPayrollTokenCountry;
        /// <summary>
        /// EPayrollTokenIsQuery is a string, not a bool, so any test of it is a text comparison,
        /// and a null value matches no literal.
        /// </summary>
        private string mEPayrollTokenIsQuery;
        /// <summary>
        /// Country and CompanyCode are separate from EPayrollTokenCountry and
        /// EPayrollTokenCompanyCode, and nothing here keeps them equal.
        /// </summary>
        private string mEPayrollTokenCompanyCode;
        private string mSessionXQuery;
        private string mSessionCycle;
        private string mSessionPeriod;
        private string mLoginTokenCycle;
        private string mLoginTokenPeriod;
        #endregion

        #region Properties
        [DataMember]
        public string EPayrollTokenEmpNo
        {
            get
            {
                return this.mEPayrollTokenEmpNo;
            }
            set
            {
                this.mEPayrollTokenEmpNo = value;
            }
        }

        [DataMember]
        public string EPayrollTokenUserId
        {
            get { return this.mEPayrollTokenUserId; }
            set { this.mEPayrollTokenUserId = value; }
        }

        [DataMember]
        public string XQuery
        {
            get { return this.mXQuery; }
            set { this.mXQuery = value; }
        }

        [DataMember]
        public string UQuery
        {
            get { return this.mUQuery; }
            set { this.mUQuery = value; }
        }

        [DataMember]
        public string BQuery
        {
            get { return this.mBQuery; }
            set { this.mBQuery = value; }
        }

        [DataMember]
        public string Country
        {
            get { return this.mCountry; }
            set { this.mCountry = value; }
        }

        [DataMember]
        public string CompanyCode
        {
            get { return this.mCompanyCode; }
            set { this.mCompanyCode = value; }
        }

        [DataMember]
        public string CompanyName
        {
            get { return this.mCompanyName; }
            set { this.mCompanyName = value; }
        }

        [DataMember]
        public string Period
        {
            get { return this.mPeriod; }
            set { this.mPeriod = value; }
        }

        [DataMember]
        public string Cycle
        {
            get { return this.mCycle; }
            set { this.mCycle = value; }
        }

        [DataMember]
        public string BatchGroup
        {
            get { return this.mBatchGroup; }
            set { this.mBatchGroup = value; }
        }

        [DataMember]
        public string DefCycle
        {
            get { return this.mDefCycle; }
            set { this.mDefCycle = value; }
        }

        [DataMember]
        public string EPayrollTokenCountry
        {
            get { return this.mEPayrollTokenCountry; }
            set { this.mEPayrollTokenCountry = value; }
        }

        [DataMember]
        public string EPayrollTokenIsQuery
        {
            get { return this.mEPayrollTokenIsQuery; }
            set { this.mEPayrollTokenIsQuery = value; }
        }

        [DataMember]
        public string EPayrollTokenCompanyCode
        {
            get { return this.mEPayrollTokenCompanyCode; }
            set { this.mEPayrollTokenCompanyCode = value; }
        }

        [DataMember]
        public string SessionXQuery
        {
            get { return this.mSessionXQuery; }
            set { this.mSessionXQuery = value; }
        }

        [DataMember]
        public string SessionCycle
        {
            get { return this.mSessionCycle; }
            set { this.mSessionCycle = value; }
        }

        [DataMember]
        public string SessionPeriod
        {
            get { return this.mSessionPeriod; }
            set { this.mSessionPeriod = value; }
        }

        [DataMember]
        public string LoginTokenCycle
        {
            get { return this.mLoginTokenCycle; }
            set { this.mLoginTokenCycle = value; }
        }

        [DataMember]
        public string LoginTokenPeriod
        {
            get { return this.mLoginTokenPeriod; }
            set { this.mLoginTokenPeriod = value; }
        }
        #endregion

        /// <summary>
        /// Sets nothing, so a new instance has every member null. DataContractSerializer bypasses
        /// this constructor and fills only the members present in the payload.
        /// </summary>
        public PayrollRunUtility()
        {
        }
    }
}
