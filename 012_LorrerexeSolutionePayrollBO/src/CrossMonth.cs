/*
 * Pairs a Profile, which the constructor creates empty, with an integer IsXMonth that starts at 0;
 * the class gives no meaning to other values.
 */
using System.Runtime.Serialization;


namespace Lorrerex.eSolution.ePayroll.BO {
    [DataContract()]
    public class CrossMonth {
        private int m_IsXMonth;
        private Profile m_Profile;

        public CrossMonth() {
            m_Profile = new Profile();
        }

        [DataMember()]
        public Profile Profile {
            get { return m_Profile; }
            set { m_Profile = value; }
        }

        [DataMember()]
        public int IsXMonth {
            get { return m_IsXMonth; }
            set { m_IsXMonth = value; }
        }
    }
}
