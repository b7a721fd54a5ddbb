/*
 * Holds one header record as a DataContract: an integer id, a name and a file name, run and
 * automation flags, three query strings, company codes, country, period and cycle text, encryption
 * and file options, plus one PLogic and a list of PDetail objects. Every property is a plain
 * get/set over a private field or an auto-property, with no validation or conversion. The
 * constructor creates the PLogic and an empty PDetail list, so a newly built instance has no null
 * child references. Field initializers supply the other defaults. Only members marked DataMember
 * travel when the object is serialized, so the five public fields are left out.
 */
namespace Lorrerex.eSolution.ePayroll.BO
{
    using System.Runtime.Serialization;
    using Lorrerex.eSolution.Class.Interface;
    using System.Collections.Generic;
    using System;

    /// <summary>
    /// DataContract makes serialization opt-in: once this attribute is present, only members tagged
    /// DataMember are written out, whatever their access level.
    /// </summary>
    [DataContract]
    public class PHeader
    {
        /// <summary>
        /// Because both children exist from the start, code that builds a header can add to PDetail
        /// and read PLogic.PLID at once. Under DataContractSerializer, though, constructors and
        /// field initializers do not run on deserialization. A received instance therefore gets
        /// these references, and the defaults below, only from the serialized data.
        /// </summary>
        public PHeader()
        {
            this.m_PLogic = new PLogic();
            this.m_PDetail = new List<PDetail>();
        }

        #region field
        private PLogic m_PLogic;
        private int m_PHID = 0;
        private string m_PHName = string.Empty;
        private string m_PHFileName = string.Empty;
        private bool m_PHRun = false;
        private bool m_PHAutomated = false;
        private List<PDetail> m_PDetail;
        /// <summary>
        /// The three query strings start empty rather than null, so reading them from a new
        /// instance yields "". Any later assignment, including null, is stored as given.
        /// </summary>
        private string _Xquery = string.Empty;
        private string _UQuery = string.Empty;
        private string _WageQuery = string.Empty;

        private string _DateInput = string.Empty;
        private bool _IsGnuPG = false;

        private string _CompanyCode = string.Empty;
        private string _InterfaceCompanies = string.Empty;

        private bool _isInterface = false;
        /// <summary>
        /// None of these public fields carries DataMember. Their values are therefore not
        /// serialized, and a deserialized header has them at false or null.
        /// </summary>
        public bool hasEmployeeTable = false;
        public bool SkipValidation = false;
        public bool SkipInvalidData = false;
        public bool IsNewEmployee = false;
        public string DefaultCareerCode = string.Empty;

        /// <summary>
        /// Held as text, not bool, with "F" as the default. No parsing happens here, so whatever
        /// string is assigned comes back unchanged.
        /// </summary>
        private string _IsGenerateChildTable = "F";
        private bool _IsA8BNoPaging = false;

        /// <summary>
        /// These are text defaults for profile, country and start year, while period and cycle
        /// start empty. Like every initializer here, they apply only when the constructor runs.
        /// </summary>
        private string _PROFILE_CODE = "DEFAULT";
        private string _COUNTRY = "SINGAPORE";
        private string _PERIOD = string.Empty;
        private string _CYCLE = string.Empty;
        private string _PROJECT_START_YEAR = "2010";

        private string _CUSTOMIZE_COMPANY = string.Empty;
        private string _IS_TORMENEX_CUSTOMIZE = string.Empty;

        private string _ERROR_MSG = string.Empty;
        private string _IRAS_YEAR = string.Empty;
        /// <summary>
        /// new DateTime() equals DateTime.MinValue, so an unset CustomDate holds that value rather
        /// than null. Absence can only be recognised by comparing against it.
        /// </summary>
        private DateTime _CustomDate = new DateTime();

        private bool _IsMultiCurrency = false;

        private bool _EncryptEPass = false;
        private string _PwdEncrypt = string.Empty;
        private string _Extenstion = string.Empty;
        private bool _ToUpper=false;
        private string _DecryptedFileLocation = string.Empty;
        private string _CompanyToken = string.Empty;

        private bool _IsMergeFile = false;
        #endregion
        #region Properties

        [DataMember()]
        public int PHID
        {
            get { return m_PHID; }
            set { m_PHID = value; }
        }

        [DataMember()]
        public string Xquery
        {
            set { this._Xquery = value; }
            get { return this._Xquery; }
        }

        [DataMember()]
        public string Uquery
        {
            set { this._UQuery = value; }
            get { return this._UQuery; }
        }

        [DataMember()]
        public string Wagequery
        {
            set { this._WageQuery = value; }
            get { return this._WageQuery; }
        }

        [DataMember()]
        public string CompanyCode
        {
            set { this._CompanyCode = value; }
            get { return this._CompanyCode; }
        }

        /// <summary>
        /// The company the user signed in to.
        /// </summary>
        [DataMember()]
        public string LoginCoCode { get; set; } = string.Empty;


        /// <summary>
        /// The setter replaces the reference outright and accepts null, which discards the instance
        /// the constructor created.
        /// </summary>
        [DataMember()]
        public PLogic PLogic
        {
            get { return m_PLogic; }
            set { m_PLogic = value; }
        }

        [DataMember()]
        public string PHName
        {
            get { return m_PHName; }
            set { m_PHName = value; }
        }

        [DataMember()]
        public string PHFileName
        {
            get { return m_PHFileName; }
            set { m_PHFileName = value; }
        }

        [DataMember()]
        public bool PHRun
        {
            get { return m_PHRun; }
            set { m_PHRun = value; }
        }

        [DataMember()]
        public bool PHAutomated
        {
            get { return m_PHAutomated; }
            set { m_PHAutomated = value; }
        }

        /// <summary>
        /// The getter returns the stored list itself, so adding or removing through it changes this
        /// header's details directly. The setter likewise keeps the caller's list instead of
        /// copying it.
        /// </summary>
        [DataMember()]
        public List<PDetail> PDetail
        {
            get { return m_PDetail; }
            set { m_PDetail = value; }
        }

        [DataMember()]
        public bool IsGnuPG
        {
            get { return this._IsGnuPG; }
            set { this._IsGnuPG = value; }
        }

        [DataMember()]
        public bool IsInterface
        {
            set { _isInterface = value; }
            get { return _isInterface; }
        }

        [DataMember()]
        public string InterfaceCompanies
        {
            set { this._InterfaceCompanies = value; }
            get { return this._InterfaceCompanies; }
        }
        [DataMember]
        public string DateInput
        {
            set { this._DateInput = value; }
            get { return this._DateInput; }
        }
        [DataMember]
        public string IsGenerateChildTable
        {
            set { _IsGenerateChildTable = value; }
            get { return _IsGenerateChildTable; }
        }
        [DataMember]
        public bool IsA8BNoPaging
        {
            set { _IsA8BNoPaging = value; }
            get { return _IsA8BNoPaging; }
        }
        [DataMember]
        public string PROFILE_CODE
        {
            set { _PROFILE_CODE = value; }
            get { return _PROFILE_CODE; }
        }
        [DataMember]
        public string COUNTRY
        {
            set { _COUNTRY = value; }
            get { return _COUNTRY; }
        }
        [DataMember]
        public string PERIOD
        {
            set { _PERIOD = value; }
            get { return _PERIOD; }
        }
        [DataMember]
        public string CYCLE
        {
            set { _CYCLE = value; }
            get { return _CYCLE; }
        }
        [DataMember]
        public string PROJECT_START_YEAR
        {
            set { this._PROJECT_START_YEAR = value; }
            get { return this._PROJECT_START_YEAR; }
        }
        [DataMember]
        public string CUSTOMIZE_COMPANY
        {
            set { this._CUSTOMIZE_COMPANY = value; }
            get { return this._CUSTOMIZE_COMPANY; }
        }
        [DataMember]
        public string IS_TORMENEX_CUSTOMIZE
        {
            set { this._IS_TORMENEX_CUSTOMIZE = value; }
            get { return this._IS_TORMENEX_CUSTOMIZE; }
        }
        [DataMember]
        public string ERROR_MSG
        {
            get { return _ERROR_MSG; }
            set { _ERROR_MSG = value; }
        }
        [DataMember]
        public string IRAS_YEAR
        {
            get { return _IRAS_YEAR; }
            set { _IRAS_YEAR = value; }
        }
        [DataMember]
        public DateTime CustomDate
        {
            get { return _CustomDate; }
            set { _CustomDate = value; }
        }

        [DataMember]
        public bool IsMultiCurrency
        {
            get { return _IsMultiCurrency; }
            set { _IsMultiCurrency = value; }
        }
        [DataMember]
        public bool EncryptEPass
        {
            get { return this._EncryptEPass; }
            set { this._EncryptEPass = value; }
        }
        [DataMember]
        public string PwdEncrypt
        {
            get { return this._PwdEncrypt; }
            set { this._PwdEncrypt = value; }
        }
        /// <summary>
        /// Reads and writes the _Extenstion field, whose name differs from this property's.
        /// </summary>
        [DataMember]
        public string Extension
        {
            get { return _Extenstion; }
            set { _Extenstion = value; }
        }
        [DataMember]
        public bool ToUpper
        {
            get { return _ToUpper; }
            set { _ToUpper = value; }
        }
        [DataMember]
        public string DecryptedFileLocation
        {
            get { return _DecryptedFileLocation; }
            set { this._DecryptedFileLocation = value; }
        }

        [DataMember]
        public string CompanyToken
        {
            get { return _CompanyToken; }
            set { _CompanyToken = value; }
        }
        [DataMember]
        public bool IsMergeFile
        {
            get { return _IsMergeFile; }
            set { _IsMergeFile = value; }
        }
        #endregion

    }
}
