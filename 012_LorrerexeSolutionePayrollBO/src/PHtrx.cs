/*
 * Bundles four nested objects (a pay type, period, company and cycle) with a processed flag, a
 * reference string, an integer id, an amount and two strings into one DataContract record. The
 * constructor fills the four nested members with fresh default instances, so code building a
 * record in memory can set their members straight away. Each property then only returns or
 * replaces what is stored.
 */
using System.Runtime.Serialization;


namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class PHtrx
    {
        #region Properties
        private PayType m_PayType;
        private Period m_Period;
        private Company m_Company;
        private Cycle m_Cycle;
        private bool _Is_process = false;
        private string m_CpfReference = string.Empty;
        private int _AutoID = 0;
        private double _AMTEE = 0;
        private string _ADJ_BASIC = "";
        private string _EMPCODE = "";

        #endregion

        #region Constructor
        /// <summary>
        /// DataContractSerializer does not call this constructor. On a deserialized record the
        /// nested members hold only what the payload supplies, or their default when it omits them,
        /// rather than the instances created here.
        /// </summary>
        public PHtrx()
        {
            m_Period = new Period();
            m_PayType = new PayType();
            m_Company = new Company();
            m_Cycle = new Cycle();
        }
        #endregion



        [DataMember]
        public bool Is_process
        {
            get { return _Is_process; }
            set { _Is_process = value; }
        }

        [DataMember]
        public Cycle Cycle
        {
            get { return m_Cycle; }
            set { m_Cycle = value; }
        }

        [DataMember]
        public string CpfReference
        {
            get { return m_CpfReference; }
            set { m_CpfReference = value; }
        }

        [DataMember]
        public PayType PayType
        {
            get { return m_PayType; }
            set { m_PayType = value; }
        }

        [DataMember]
        public Period Period
        {
            get { return m_Period; }
            set { m_Period = value; }
        }

        [DataMember]
        public Company Company
        {
            get { return m_Company; }
            set { m_Company = value; }
        }

        [DataMember]
        public int AutoID
        {
            get { return _AutoID; }
            set { _AutoID = value; }
        }

        [DataMember]
        public double AMTEE
        {
            get { return _AMTEE; }
            set { _AMTEE = value; }
        }

        [DataMember]
        public string ADJ_BASIC
        {
            get { return _ADJ_BASIC; }
            set { _ADJ_BASIC = value; }
        }

        [DataMember]
        public string EMPCODE
        {
            get { return _EMPCODE; }
            set { _EMPCODE = value; }
        }
    }
}
