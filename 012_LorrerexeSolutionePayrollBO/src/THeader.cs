/*
 * Identifies a header record by THID, with a name, a table name, an IsDisabledFileExport flag kept
 * as a string, and a TCID. TDetail and TCondition each hold a THeader, and TCondition also has its
 * own TCID; this class stores these values and nothing more.
 */
using System.Runtime.Serialization;


namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract()]
    public class THeader
    {
        private int m_THID = 0;
        private string m_THName = string.Empty;
        private string m_THTable = string.Empty;

        /// <summary>
        /// Stored as a string and starting empty, so its meaning depends on the values callers
        /// write into it.
        /// </summary>
        private string m_IsDisabledFileExport = string.Empty;
        private int m_TCID = 0;
        public THeader()
        {
        }
        [DataMember]
        public int THID
        {
            get { return m_THID; }
            set { m_THID = value; }
        }
        [DataMember]
        public string THName
        {
            get { return m_THName; }
            set { m_THName = value; }
        }
        [DataMember]
        public string THTable
        {
            get { return m_THTable; }
            set { m_THTable = value; }
        }
        [DataMember]
        public string IsDisabledFileExport
        {
            get { return m_IsDisabledFileExport; }
            set { m_IsDisabledFileExport = value; }
        }
        [DataMember]
        public int TCID
        {
            get { return m_TCID; }
            set { m_TCID = value; }
        }
    }
}
