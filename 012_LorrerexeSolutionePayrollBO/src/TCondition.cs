/*
 * Carries a named condition value, TCName and Value, under the ID TCID and linked to its THeader,
 * as a data contract. The constructor creates an empty THeader so its members can be set directly
 * on a new instance, though a caller may replace it or set it to null through the setter.
 */
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract()]
    public class TCondition
    {
        private THeader m_THeader;
        private int m_TCID = 0;
        private string m_TCName = string.Empty;
        private string m_Value = string.Empty;

        public TCondition()
        {
            m_THeader = new THeader();
        }
        [DataMember]
        public int TCID
        {
            get { return m_TCID; }
            set { m_TCID = value; }
        }

        [DataMember]
        public THeader THeader
        {
            get { return m_THeader; }
            set { m_THeader = value; }
        }
        [DataMember]
        public string TCName
        {
            get { return m_TCName; }
            set { m_TCName = value; }
        }
        [DataMember]
        public string Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }
    }

}
