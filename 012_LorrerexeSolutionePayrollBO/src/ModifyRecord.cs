/*
 * Holds a flat set of values for one payroll entry, keyed by employee number, period and cycle. It
 * covers pay code and transaction fields, employee and employer amounts in three pairs, currency
 * codes and rates, day and hour quantities, organisational codes and a set of flags. Every private
 * field backs exactly one public property whose getter and setter pass the value straight through,
 * so the class computes, converts and validates nothing. Values move in and out either through
 * DataContractSerializer, which sees the DataMember properties, or through runtime formatters
 * enabled by Serializable, which copy the private fields.
 */
using System;
using Lorrerex.eSolution.ePayroll.BO;
using System.Runtime.Serialization;
namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// With both attributes the type supports two serialization paths. DataContractSerializer uses
    /// the DataMember properties, while Serializable lets formatters such as BinaryFormatter copy
    /// the private fields by name. Renaming a field therefore changes that format even though the
    /// data contract stays the same.
    /// </summary>
    [DataContract]
    [Serializable]
    public class ModifyRecord
    {
        #region Private Variable
        /// <summary>
        /// Flags are not typed consistently. CHANGE_FUND, HIDE_WAGE, IS_RECALCULATE and
        /// IS_MULTI_CURRENCY are bool, while IS_TAX, IS_FUND and the m_IS_ fields are strings
        /// compared as text, so each must be tested in its own form.
        /// </summary>
        private bool _CHANGE_FUND = false;
        private string _PAGE_NAME = string.Empty;
        private bool _HIDE_WAGE = false;
        private int _ID = 0;
        private string _EMP_NO = string.Empty;
        private string _PERIOD = string.Empty;
        private string _CYCLE = string.Empty;
        private double _RATE = 0.0;
        /// <summary>
        /// Amounts come in EE/ER pairs for AMT, FAMOUNT and CV_AMT. No setter copies, converts or
        /// totals across a pair or between the three forms, so a caller that changes one must
        /// update the related values itself.
        /// </summary>
        private double _AMT_EE = 0.0;
        private double _AMT_ER = 0.0;
        private double _FAMOUNT_EE = 0.0;
        private double _FAMOUNT_ER = 0.0;
        private double _CV_AMT_EE = 0.0;
        private double _CV_AMT_ER = 0.0;
        private double _FREQUENCY = 0.0;
        private string _CPFREFERENCE = string.Empty;
        private double _HOURLYRATE = 0.0;
        private double _DAILYRATE = 0.0;
        private string _PAYCODE = string.Empty;
        private string _TRANSTYPE = string.Empty;
        private string _ALLOW_DESC = string.Empty;
        private string _TAX_DESC = string.Empty;
        /// <summary>
        /// IS_TAX is the only flag string with a non-empty default, "0". A check such as IS_TAX ==
        /// "0" is true on a new record, while the same check on IS_FUND is false because that field
        /// starts empty.
        /// </summary>
        private string _IS_TAX = "0";
        private string _PAYROLL_VERSION = string.Empty;
        private string _TRIAL_RUN = string.Empty;
        private string _IS_FUND = string.Empty;
        private string _SPLIT_AMT = string.Empty;
        private string _DEPARTMENT = string.Empty;
        private string _COSTCENTER = string.Empty;
        private string _CATEGORY = string.Empty;
        private string _COMPANY = string.Empty;
        private string _BATCH_GROUP = string.Empty;
        private int _NO = 0;
        /// <summary>
        /// ROW_SATE starts as "Normal" only when the object is built with new.
        /// DataContractSerializer does not run field initializers, so if a payload omits ROW_SATE
        /// the deserialized record holds null, not "Normal". The same applies to IS_TAX and to the
        /// empty-string defaults.
        /// </summary>
        private string _ROW_SATE = "Normal";
        /// <summary>
        /// FCURR_CODE, SCURR_CODE and CURR_CODE are stored independently of EXCHANGE_RATE and
        /// BASE_EXCHANGE_RATE. IS_MULTI_CURRENCY is never derived from them here, so setting a code
        /// leaves the rates and the flag unchanged.
        /// </summary>
        private string _FCURR_CODE = string.Empty;
        private string _SCURR_CODE = string.Empty;
        /// <summary>
        /// Rates default to 0.0. Dividing a double by an unset rate does not throw: 100 / 0.0 gives
        /// positive infinity and 0 / 0.0 gives NaN. Either value then passes silently into any
        /// amount computed from it.
        /// </summary>
        private double _EXCHANGE_RATE = 0.0;
        private string _CURR_CODE = string.Empty;
        private bool _IS_RECALCULATE = false;
        private string _OT_TYPE = string.Empty;
        private string _DESCR = string.Empty;
        /// <summary>
        /// DAY, HOUR, FACTOR, DAILYAMT, DAILYRATE and HOURLYRATE are separate doubles, and nothing
        /// here multiplies one by another. FACTOR_UNIT is a free string that is neither checked nor
        /// applied to FACTOR.
        /// </summary>
        private double _DAY = 0.0;
        private double _HOUR = 0.0;
        private double _BASE_EXCHANGE_RATE = 0.0;
        private double _FACTOR = 0.0;
        /// <summary>
        /// CPFTYPE starts as the null character '\0', which matches no printable code, so a
        /// comparison against a real code is false until a value is assigned.
        /// </summary>
        private char _CPFTYPE = '\0';
        private double _DAILYAMT = 0.0;
        /// <summary>
        /// Organisational codes such as SECTION, DIVISION, DEPARTMENT, COSTCENTER, CATEGORY,
        /// COMPANY and CLASSIFICATION_CODE are free text with no lookup or format check.
        /// </summary>
        private string _SECTION = string.Empty;
        private string _DIVISION = string.Empty;
        private string _CLASSIFICATION_CODE = string.Empty;
        private string _ADJ_BASIC = string.Empty;
        private bool _IS_MULTI_CURRENCY = false;
        /// <summary>
        /// The m_ prefixed fields follow the same pattern as the underscore ones. The prefix has no
        /// effect on the contract, whose names come from the properties.
        /// </summary>
        private string m_IS_NPITEM = string.Empty;
        private string m_FACTOR_UNIT = string.Empty;
        private string m_IS_EIS = string.Empty;
        private string m_IS_SOCSO = string.Empty;
        private string m_IS_DEDUCTION = string.Empty;
        private string m_IS_FORMULA = string.Empty;
        private string m_IS_PRORATE = string.Empty;
        private double _CpfOwWage = 0;
        private double _CpfAwWage = 0;
        #endregion

        #region Public Property

        /// <summary>
        /// The DataMember attributes here set no Name, Order or IsRequired. Each element is
        /// therefore named after its property, DataContractSerializer writes them in alphabetical
        /// order, and any member may be missing from an incoming payload without error.
        /// </summary>
        [DataMember]
        public bool CHANGE_FUND
        {
            get { return _CHANGE_FUND; }
            set { _CHANGE_FUND = value; }
        }

        [DataMember]
        public string PAGE_NAME
        {
            get { return _PAGE_NAME; }
            set { _PAGE_NAME = value; }
        }
        [DataMember]
        public bool HIDE_WAGE
        {
            get { return _HIDE_WAGE; }
            set { _HIDE_WAGE = value; }
        }
        [DataMember]
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        [DataMember]
        public string EMP_NO
        {
            get { return _EMP_NO; }
            set { _EMP_NO = value; }
        }
        [DataMember]
        public string PERIOD
        {
            get { return _PERIOD; }
            set { _PERIOD = value; }
        }
        [DataMember]
        public string CYCLE
        {
            get { return _CYCLE; }
            set { _CYCLE = value; }
        }
        [DataMember]
        public double RATE
        {
            get { return _RATE; }
            set { _RATE = value; }
        }
        [DataMember]
        public double AMT_EE
        {
            get { return _AMT_EE; }
            set { _AMT_EE = value; }
        }
        [DataMember]
        public double AMT_ER
        {
            get { return _AMT_ER; }
            set { _AMT_ER = value; }
        }
        [DataMember]
        public double FAMOUNT_EE
        {
            get { return _FAMOUNT_EE; }
            set { _FAMOUNT_EE = value; }
        }
        [DataMember]
        public double FAMOUNT_ER
        {
            get { return _FAMOUNT_ER; }
            set { _FAMOUNT_ER = value; }
        }
        [DataMember]
        public double CV_AMT_EE
        {
            get { return _CV_AMT_EE; }
            set { _CV_AMT_EE = value; }
        }
        [DataMember]
        public double CV_AMT_ER
        {
            get { return _CV_AMT_ER; }
            set { _CV_AMT_ER = value; }
        }
        [DataMember]
        public double FREQUENCY
        {
            get { return _FREQUENCY; }
            set { _FREQUENCY = value; }
        }
        [DataMember]
        public string CPFREFERENCE
        {
            get { return _CPFREFERENCE; }
            set { _CPFREFERENCE = value; }
        }
        [DataMember]
        public double HOURLYRATE
        {
            get { return _HOURLYRATE; }
            set { _HOURLYRATE = value; }
        }
        [DataMember]
        public double DAILYRATE
        {
            get { return _DAILYRATE; }
            set { _DAILYRATE = value; }
        }
        [DataMember]
        public string PAYCODE
        {
            get { return _PAYCODE; }
            set { _PAYCODE = value; }
        }
        [DataMember]
        public string TRANSTYPE
        {
            get { return _TRANSTYPE; }
            set { _TRANSTYPE = value; }
        }
        [DataMember]
        public string ALLOW_DESC
        {
            get { return _ALLOW_DESC; }
            set { _ALLOW_DESC = value; }
        }
        [DataMember]
        public string TAX_DESC
        {
            get { return _TAX_DESC; }
            set { _TAX_DESC = value; }
        }
        [DataMember]
        public string IS_TAX
        {
            get { return _IS_TAX; }
            set { _IS_TAX = value; }
        }
        [DataMember]
        public string PAYROLL_VERSION
        {
            get { return _PAYROLL_VERSION; }
            set { _PAYROLL_VERSION = value; }
        }
        [DataMember]
        public string TRIAL_RUN
        {
            get { return _TRIAL_RUN; }
            set { _TRIAL_RUN = value; }
        }
        [DataMember]
        public string IS_FUND
        {
            get { return _IS_FUND; }
            set { _IS_FUND = value; }
        }
        [DataMember]
        public string SPLIT_AMT
        {
            get { return _SPLIT_AMT; }
            set { _SPLIT_AMT = value; }
        }
        [DataMember]
        public string DEPARTMENT
        {
            get { return _DEPARTMENT; }
            set { _DEPARTMENT = value; }
        }
        [DataMember]
        public string COSTCENTER
        {
            get { return _COSTCENTER; }
            set { _COSTCENTER = value; }
        }
        [DataMember]
        public string CATEGORY
        {
            get { return _CATEGORY; }
            set { _CATEGORY = value; }
        }
        [DataMember]
        public string COMPANY
        {
            get { return _COMPANY; }
            set { _COMPANY = value; }
        }
        [DataMember]
        public string BATCH_GROUP
        {
            get { return _BATCH_GROUP; }
            set { _BATCH_GROUP = value; }
        }
        [DataMember]
        public int NO
        {
            get { return _NO; }
            set { _NO = value; }
        }
        /// <summary>
        /// The contract name keeps the spelling ROW_SATE, so any caller or payload must use that
        /// exact name.
        /// </summary>
        [DataMember]
        public string ROW_SATE
        {
            get { return _ROW_SATE; }
            set { _ROW_SATE = value; }
        }
        [DataMember]
        public string FCURR_CODE
        {
            get { return _FCURR_CODE; }
            set { _FCURR_CODE = value; }
        }
        [DataMember]
        public string SCURR_CODE
        {
            get { return _SCURR_CODE; }
            set { _SCURR_CODE = value; }
        }
        [DataMember]
        public double EXCHANGE_RATE
        {
            get { return _EXCHANGE_RATE; }
            set { _EXCHANGE_RATE = value; }
        }
        [DataMember]
        public string CURR_CODE
        {
            get { return _CURR_CODE; }
            set { _CURR_CODE = value; }
        }
        [DataMember]
        public bool IS_RECALCULATE
        {
            get { return _IS_RECALCULATE; }
            set { _IS_RECALCULATE = value; }
        }
        [DataMember]
        public string OT_TYPE
        {
            get { return _OT_TYPE; }
            set { _OT_TYPE = value; }
        }
        [DataMember]
        public string DESCR
        {
            get { return _DESCR; }
            set { _DESCR = value; }
        }
        [DataMember]
        public double DAY
        {
            get { return _DAY; }
            set { _DAY = value; }
        }
        [DataMember]
        public double HOUR
        {
            get { return _HOUR; }
            set { _HOUR = value; }
        }
        [DataMember]
        public double BASE_EXCHANGE_RATE
        {
            get { return _BASE_EXCHANGE_RATE; }
            set { _BASE_EXCHANGE_RATE = value; }
        }
        [DataMember]
        public double FACTOR
        {
            get { return _FACTOR; }
            set { _FACTOR = value; }
        }
        [DataMember]
        public char CPFTYPE
        {
            get { return _CPFTYPE; }
            set { _CPFTYPE = value; }
        }
        [DataMember]
        public double DAILYAMT
        {
            get { return _DAILYAMT; }
            set { _DAILYAMT = value; }
        }
        [DataMember]
        public string SECTION
        {
            get { return _SECTION; }
            set { _SECTION = value; }
        }
        [DataMember]
        public string DIVISION
        {
            get { return _DIVISION; }
            set { _DIVISION = value; }
        }
        [DataMember]
        public string CLASSIFICATION_CODE
        {
            get { return _CLASSIFICATION_CODE; }
            set { _CLASSIFICATION_CODE = value; }
        }
        [DataMember]
        public string ADJ_BASIC
        {
            get { return _ADJ_BASIC; }
            set { _ADJ_BASIC = value; }
        }
        [DataMember]
        public bool IS_MULTI_CURRENCY
        {
            get { return _IS_MULTI_CURRENCY; }
            set { _IS_MULTI_CURRENCY = value; }
        }
        [DataMember]
        public string IS_NPITEM
        {
            get { return m_IS_NPITEM; }
            set { m_IS_NPITEM = value; }
        }
        [DataMember]
        public string FACTOR_UNIT
        {
            get { return m_FACTOR_UNIT; }
            set { m_FACTOR_UNIT = value; }
        }
        [DataMember]
        public string IS_EIS
        {
            get { return m_IS_EIS; }
            set { m_IS_EIS = value; }
        }
        [DataMember]
        public string IS_SOCSO
        {
            get { return m_IS_SOCSO; }
            set { m_IS_SOCSO = value; }
        }
        [DataMember]
        public string IS_DEDUCTION
        {
            get { return m_IS_DEDUCTION; }
            set { m_IS_DEDUCTION = value; }
        }
        [DataMember]
        public string IS_FORMULA
        {
            get { return m_IS_FORMULA; }
            set { m_IS_FORMULA = value; }
        }
        [DataMember]
        public string IS_PRORATE
        {
            get { return m_IS_PRORATE; }
            set { m_IS_PRORATE = value; }
        }
        /// <summary>
        /// The expanded accessor layout behaves like the one-line accessors above: the value is
        /// stored unchanged. Nothing here splits or totals CpfOwWage and CpfAwWage.
        /// </summary>
        [DataMember]
        public double CpfOwWage
        {
            get
            {
                return _CpfOwWage;
            }
            set
            {
                _CpfOwWage = value;
            }
        }
        [DataMember]
        public double CpfAwWage
        {
            get
            {
                return _CpfAwWage;
            }
            set
            {
                _CpfAwWage = value;
            }
        }

        #endregion
    }
}
