/*
 * A serializable name and value pair with an integer PGID. Both strings start empty, and the value
 * is held as text whatever it represents.
 */
using System.Runtime.Serialization;
namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract()]
    public class PGlobal
    {
        int m_PGID = 0;
        string m_PGName = string.Empty;
        string m_PGValue = string.Empty;

        [DataMember()]
        public int PGID
        {

            get { return m_PGID; }
            set { m_PGID = value; }

        }

        [DataMember()]
        public string PGName
        {

            get { return m_PGName; }
            set { m_PGName = value; }

        }

        /// <summary>
        /// PGValue is stored without parsing, so any conversion is left to the code that reads it.
        /// </summary>
        [DataMember()]
        public string PGValue
        {
            get { return m_PGValue; }
            set { m_PGValue = value; }

        }
    }
}
