/*
 * Holds one record of profile code, NPL code, fund flag and numeric ID, together with a Period and
 * a Cycle. Each property reads and writes its backing field directly, with no checks or
 * conversions. The constructor creates empty Period and Cycle objects, so both are non-null on a
 * new instance, while the strings start empty and ID starts at 0.
 */
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    public class PayparaNpl
    {
        #region Variables Declaration
        private Period m_period;
        private Cycle m_cycle;
        private string _ProfileCode = string.Empty;
        private string _NplCode = string.Empty;
        /// <summary>
        /// IsFund is held as text rather than a bool, so any string can be stored; nothing in this
        /// class limits it to particular values.
        /// </summary>
        private string _IsFund = string.Empty;
        private int _ID = 0;
        #endregion
        #region Construstor
        public PayparaNpl()
        {
            // Both objects are built here, not by field initializers, so code that reads Period or
            // Cycle right after construction never gets null.
            m_period = new Period();
            m_cycle = new Cycle();
        }
        #endregion
        #region Properties
        [DataMember]
        public string ProfileCode
        {
            get
            {
                return _ProfileCode;
            }
            set
            {
                _ProfileCode = value;
            }
        }
        [DataMember]
        public string NplCode
        {
            get
            {
                return _NplCode;
            }
            set
            {
                _NplCode = value;
            }
        }
        [DataMember]
        public string IsFund
        {
            get
            {
                return _IsFund;
            }
            set
            {
                _IsFund = value;
            }
        }
        [DataMember]
        public int ID
        {
            get
            {
                return _ID;
            }
            set
            {
                _ID = value;
            }
        }

        /// <summary>
        /// The setter replaces the object created in the constructor and accepts null, after which
        /// Period returns null.
        /// </summary>
        [DataMember]
        public Period Period
        {
            get
            {
                return m_period;
            }
            set
            {
                m_period = value;
            }
        }

        [DataMember]
        public Cycle Cycle
        {
            get
            {
                return m_cycle;
            }
            set
            {
                m_cycle = value;
            }
        }
        #endregion
    }
}
