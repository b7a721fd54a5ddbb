/*
 * Holds one work code entry, with a year code, code, description and numeric value under ID and
 * ROWID keys, tied to a Period and Cycle, as a data contract. Its properties only store values.
 * The constructor creates empty Period and Cycle objects so callers can set their members on a new
 * instance.
 */
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract()]
    public class WorkCode
    {
        /// <summary>
        /// Having neither an initializer nor an access modifier, this is still a private int that
        /// starts at 0, the same as the explicitly initialised fields.
        /// </summary>
        int m_ID;
        private Cycle m_cycle;
        private Period m_period;
        private string m_yrcode = string.Empty;
        private string m_code = string.Empty;
        private string m_desc = string.Empty;
        private double m_value = 0;
        
        private long m_ROWID = 0;
        
        public WorkCode()
        {
            m_period = new Period();
            m_cycle = new Cycle();
        }
        [DataMember]
        public Period Period
        {
            get { return m_period; }
            set { m_period = value; }
        }
        [DataMember]
        public Cycle Cycle
        {
            get { return m_cycle; }
            set { m_cycle = value; }
        }
        [DataMember]
        public long ROWID
        {
            get { return m_ROWID; }
            set { m_ROWID = value; }
        }
        [DataMember]
        public int ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }
        [DataMember]
        public string YRCODE
        {
            get { return m_yrcode; }
            set { m_yrcode = value; }
        }
        [DataMember]
        public string CODE
        {
            get { return m_code; }
            set { m_code = value; }
        }
        [DataMember]
        public string DESCR
        {
            get { return m_desc; }
            set { m_desc = value; }
        }
        [DataMember]
        public double VALUE
        {
            get { return m_value; }
            set { m_value = value; }
        }
    }
}
