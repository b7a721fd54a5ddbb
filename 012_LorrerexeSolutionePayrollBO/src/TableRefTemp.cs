/*
 * Holds a user ID, cycle name, one string member named F, a document name, a Period and an
 * Employee as a serializable record. It has the same shape as TableRef without the table,
 * currency, rate and value members, and with F in place of Field.
 */
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class TableRefTemp
    {
        #region Variables Declaration
        private Period m_Period;
        private Employee m_Employee;
        private string m_userid = string.Empty;
        private string m_cycle = string.Empty;
        private string m_f = string.Empty;
        private string m_docname = string.Empty;
        #endregion
        #region Construstor
        /// <summary>
        /// Creates empty Period and Employee objects, so both are non-null on a new instance.
        /// </summary>
        public TableRefTemp()
        {
            m_Period = new Period();
            m_Employee = new Employee();
        }
        #endregion
        #region Properties
        [DataMember]
        public string UserID
        {
            get { return m_userid; }
            set { m_userid = value; }
        }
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
        /// <summary>
        /// Serialized under the one-letter name F, so a peer must use exactly that member name; the
        /// value is an unchecked string that starts empty.
        /// </summary>
        [DataMember]
        public string F
        {
            get { return m_f; }
            set { m_f = value; }
        }        
        [DataMember]
        public string DocName
        {
            get { return m_docname; }
            set { m_docname = value; }
        }
        #endregion
    }
}
