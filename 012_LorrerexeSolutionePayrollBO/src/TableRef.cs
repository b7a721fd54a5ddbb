/*
 * Bundles a user ID, cycle name, field, document name, table name, currency code, rate type and
 * temp type with a Period, an Employee, a rate, a frequency and separate EE and ER values, as one
 * serializable record. Each property passes straight through to its field. The constructor creates
 * empty Period and Employee objects, and the other fields start as empty strings or 0.
 */
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// DataContractSerializer skips constructors and field initializers on deserialization, so
    /// Period, Employee and any string missing from the data come back null here, not empty.
    /// </summary>
    [DataContract]
    public class TableRef
    {
        #region Variables Declaration
        private Period m_Period;
        private Employee m_Employee;
        private string m_userid = string.Empty;
        /// <summary>
        /// Cycle is a plain string in this class, not the Cycle object used by PayparaNpl and
        /// SystemSetting, so values cannot be assigned between the two.
        /// </summary>
        private string m_cycle = string.Empty;
        private string m_field = string.Empty;
        private string m_docname = string.Empty;
        /// <summary>
        /// ValueEE, ValueER, Frequency and Rate are doubles starting at 0; nothing here combines
        /// them or checks their range.
        /// </summary>
        private double m_ValueEE = 0;
        private double m_Frequency = 0;
        private double m_Rate = 0;
        private string m_TableName = string.Empty;
        private string m_CurrCode = string.Empty;
        private string m_RateType = string.Empty;
        private string m_TempType = string.Empty;
        private double m_ValueER = 0;
        #endregion
        #region Construstor
        /// <summary>
        /// Creating both objects here means Employee and Period are non-null on a new instance, so
        /// callers can set their members directly.
        /// </summary>
        public TableRef()
        {
            m_Period = new Period();
            m_Employee = new Employee();
        }
        #endregion
        #region Properties
        [DataMember]
        public string TableName
        {
            get
            {
                return m_TableName;
            }
            set
            {
                m_TableName = value;
            }
        }
        [DataMember]
        public string CurrCode
        {
            get
            {
                return m_CurrCode;
            }
            set
            {
                m_CurrCode = value;
            }
        }
        [DataMember]
        public string RateType
        {
            get
            {
                return m_RateType;
            }
            set
            {
                m_RateType = value;
            }
        }
        [DataMember]
        public string TempType
        {
            get
            {
                return m_TempType;
            }
            set
            {
                m_TempType = value;
            }
        }
        /// <summary>
        /// Stored as given, so 0, the default, and negative rates are both accepted.
        /// </summary>
        [DataMember]
        public double Rate
        {
            get
            {
                return m_Rate;
            }
            set
            {
                m_Rate = value;
            }
        }
        [DataMember]
        public string UserID
        {
            get { return m_userid; }
            set { m_userid = value; }
        }
        /// <summary>
        /// The setter body only stores the value; there is no trimming or validation.
        /// </summary>
        [DataMember]
        public string Cycle
        {
            get { return m_cycle; }
            set
            {
                m_cycle = value;
            }
        }
        [DataMember]
        public Employee Employee
        {
            get { return m_Employee; }
            set { m_Employee = value; }
        }
        [DataMember]
        public Period Period
        {
            get { return m_Period; }
            set { m_Period = value; }
        }
        [DataMember]
        public string Field
        {
            get { return m_field; }
            set { m_field = value; }
        }        
        [DataMember]
        public string DocName
        {
            get { return m_docname; }
            set { m_docname = value; }
        }
        [DataMember]
        public double ValueEE
        {
            get { return m_ValueEE; }
            set { m_ValueEE = value; }
        }
        [DataMember]
        public double Frequency
        {
            get { return m_Frequency; }
            set { m_Frequency = value; }
        }
        [DataMember]
        public double ValueER
        {
            get { return m_ValueER; }
            set { m_ValueER = value; }
        }
        #endregion
    }
}
