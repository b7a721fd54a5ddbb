/*
 * Holds one employee's year-to-date payroll figures for a period and cycle as a data contract: an
 * id, an employee code, period and cycle strings, and a long set of double amounts and day counts.
 * It stores values only; no member computes, checks or derives another.
 */
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// No member sets Order, so the data-contract serializer writes the members in alphabetical
    /// order rather than in the order declared here.
    /// </summary>
    [DataContract]
    public class YearToDate
    {
        /// <summary>
        /// Creates Cycle and Period only for objects built in code. A deserialized instance gets
        /// them only if the data carries them.
        /// </summary>
        public YearToDate()
        {
            m_cycle = new Cycle();
            m_period = new Period();
        }
        private Cycle m_cycle = null;
        private Period m_period = null;

        
        /// <summary>
        /// _ID and the string fields have no initializer, so ID is 0 and EMP_CODE, PERIOD and CYCLE
        /// are null until set.
        /// </summary>
        private int _ID;
        private string _EMP_CODE;
        private string _PERIOD;
        private string _CYCLE;
        /// <summary>
        /// All amounts are double, unlike the decimal hours in WorkerPayrollDetails, so sums may
        /// carry binary rounding error. For example, 0.1 + 0.2 gives 0.30000000000000004.
        /// </summary>
        private double _CPFOWWAGE;
        private double _CPFAWWAGE;
        private double _EMPLOYEECPF;
        private double _EMPLOYERCPF;
        private double _OTWAGE;
        private double _NPLWAGE;
        /// <summary>
        /// Day counts such as NPLDAY, ABSENTDAY and WORKDAY are doubles as well, so fractional days
        /// fit. No range is enforced, and negative values are accepted.
        /// </summary>
        private double _NPLDAY;
        private double _ABSENTDAY;
        private double _WORKDAY;
        private double _GROSSWAGE;
        private double _GRP_BASIC;
        private double _GRP_ALLOWANCE;
        /// <summary>
        /// GRP_TOTAL is stored as given. Nothing here keeps it equal to GRP_BASIC plus
        /// GRP_ALLOWANCE or to any other combination of fields.
        /// </summary>
        private double _GRP_TOTAL;
        private double _GRP_C_SHIFT;
        private double _GRP_1_SHIFT;
        private double _GRP_2_SHIFT;
        private double _GRP_3_SHIFT;
        private double _GRP_4_SHIFT;
        private double _GRP_5_SHIFT;
        private double _GRP_6_SHIFT;
        /// <summary>
        /// GRP_AVG_SHIFT is not computed from the C and numbered shift fields, so callers must set
        /// it themselves.
        /// </summary>
        private double _GRP_AVG_SHIFT;
        private double _GRP_D_RATE;
        private double _GRP_H_RATE;
        private double _ACTUAL_AW_PAID;
        /// <summary>
        /// The EMPEE and EMPER fields come in pairs for each stem, OWCPF, AWCPF and BONUSP. Each is
        /// stored on its own, and no total is derived from a pair.
        /// </summary>
        private double _OWCPFEMPEE;
        private double _OWCPFEMPER;
        private double _AWCPFEMPEE;
        private double _AWCPFEMPER;
        private double _NSPOT;
        private double _NSPSHIFT;
        private double _NSPALLW;
        private double _NSPDAILY;
        private double _NSPRATE;
        private double _MSOWAGE;
        private double _MSO;
        private double _BONUSP;
        private double _BONUSPEE;
        private double _BONUSPER;
        private double _ADJCPFWAGE;
        private double _CPFMAXBAL;
        private double _MSOADDWAGE;
        private double _MSOADD;
        private double _UNIONWAGE;
        private double _ORI_OWWAGE;
        private double _ORI_AWWAGE;


        /// <summary>
        /// Cycle and CYCLE are separate members whose names differ only in case. The object and the
        /// string are not linked, so setting one leaves the other unchanged.
        /// </summary>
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
        public int ID { get => _ID; set => _ID = value; }
       
        [DataMember]
        public string EMP_CODE { get => _EMP_CODE; set => _EMP_CODE = value; }
    
        /// <summary>
        /// PERIOD is a string stored apart from the Period object, just as CYCLE is apart from
        /// Cycle.
        /// </summary>
        [DataMember]
        public string PERIOD { get => _PERIOD; set => _PERIOD = value; }
      
        [DataMember]
        public string CYCLE { get => _CYCLE; set => _CYCLE = value; }
     
        [DataMember]
        public double CPFOWWAGE { get => _CPFOWWAGE; set => _CPFOWWAGE = value; }
      
        [DataMember]
        public double CPFAWWAGE { get => _CPFAWWAGE; set => _CPFAWWAGE = value; }
     
        [DataMember]
        public double EMPLOYEECPF { get => _EMPLOYEECPF; set => _EMPLOYEECPF = value; }
      
        [DataMember]
        public double EMPLOYERCPF { get => _EMPLOYERCPF; set => _EMPLOYERCPF = value; }
      
        [DataMember]
        public double OTWAGE { get => _OTWAGE; set => _OTWAGE = value; }
      
        [DataMember]
        public double NPLWAGE { get => _NPLWAGE; set => _NPLWAGE = value; }
    
        [DataMember]
        public double NPLDAY { get => _NPLDAY; set => _NPLDAY = value; }
     
        [DataMember]
        public double ABSENTDAY { get => _ABSENTDAY; set => _ABSENTDAY = value; }
       
        [DataMember]
        public double WORKDAY { get => _WORKDAY; set => _WORKDAY = value; }
      
        [DataMember]
        public double GROSSWAGE { get => _GROSSWAGE; set => _GROSSWAGE = value; }
     
        [DataMember]
        public double GRP_BASIC { get => _GRP_BASIC; set => _GRP_BASIC = value; }
     
        [DataMember]
        public double GRP_ALLOWANCE { get => _GRP_ALLOWANCE; set => _GRP_ALLOWANCE = value; }
     
        [DataMember]
        public double GRP_TOTAL { get => _GRP_TOTAL; set => _GRP_TOTAL = value; }
      
        [DataMember]
        public double GRP_C_SHIFT { get => _GRP_C_SHIFT; set => _GRP_C_SHIFT = value; }
      
        [DataMember]
        public double GRP_1_SHIFT { get => _GRP_1_SHIFT; set => _GRP_1_SHIFT = value; }
      
        [DataMember]
        public double GRP_2_SHIFT { get => _GRP_2_SHIFT; set => _GRP_2_SHIFT = value; }
    
        [DataMember]
        public double GRP_3_SHIFT { get => _GRP_3_SHIFT; set => _GRP_3_SHIFT = value; }
      
        [DataMember]
        public double GRP_4_SHIFT { get => _GRP_4_SHIFT; set => _GRP_4_SHIFT = value; }
       
        [DataMember]
        public double GRP_5_SHIFT { get => _GRP_5_SHIFT; set => _GRP_5_SHIFT = value; }
     
        [DataMember]
        public double GRP_6_SHIFT { get => _GRP_6_SHIFT; set => _GRP_6_SHIFT = value; }
    
        [DataMember]
        public double GRP_AVG_SHIFT { get => _GRP_AVG_SHIFT; set => _GRP_AVG_SHIFT = value; }

        [DataMember]
        public double GRP_D_RATE { get => _GRP_D_RATE; set => _GRP_D_RATE = value; }

        [DataMember]
        public double GRP_H_RATE { get => _GRP_H_RATE; set => _GRP_H_RATE = value; }

        [DataMember]
        public double ACTUAL_AW_PAID { get => _ACTUAL_AW_PAID; set => _ACTUAL_AW_PAID = value; }

        [DataMember]
        public double OWCPFEMPEE { get => _OWCPFEMPEE; set => _OWCPFEMPEE = value; }

        [DataMember]
        public double OWCPFEMPER { get => _OWCPFEMPER; set => _OWCPFEMPER = value; }

        [DataMember]
        public double AWCPFEMPEE { get => _AWCPFEMPEE; set => _AWCPFEMPEE = value; }

        [DataMember]
        public double AWCPFEMPER { get => _AWCPFEMPER; set => _AWCPFEMPER = value; }

        [DataMember]
        public double NSPOT { get => _NSPOT; set => _NSPOT = value; }

        [DataMember]
        public double NSPSHIFT { get => _NSPSHIFT; set => _NSPSHIFT = value; }

        [DataMember]
        public double NSPALLW { get => _NSPALLW; set => _NSPALLW = value; }

        [DataMember]
        public double NSPDAILY { get => _NSPDAILY; set => _NSPDAILY = value; }

        [DataMember]
        public double NSPRATE { get => _NSPRATE; set => _NSPRATE = value; }

        [DataMember]
        public double MSOWAGE { get => _MSOWAGE; set => _MSOWAGE = value; }

        [DataMember]
        public double MSO { get => _MSO; set => _MSO = value; }

        [DataMember]
        public double BONUSP { get => _BONUSP; set => _BONUSP = value; }

        [DataMember]
        public double BONUSPEE { get => _BONUSPEE; set => _BONUSPEE = value; }

        [DataMember]
        public double BONUSPER { get => _BONUSPER; set => _BONUSPER = value; }

        [DataMember]
        public double ADJCPFWAGE { get => _ADJCPFWAGE; set => _ADJCPFWAGE = value; }

        /// <summary>
        /// CPFMAXBAL is stored like the other amounts. No member compares any amount against it or
        /// caps a value by it.
        /// </summary>
        [DataMember]
        public double CPFMAXBAL { get => _CPFMAXBAL; set => _CPFMAXBAL = value; }

        /// <summary>
        /// MSOADDWAGE and MSOADD pair like MSOWAGE and MSO, and each is stored on its own.
        /// </summary>
        [DataMember]
        public double MSOADDWAGE { get => _MSOADDWAGE; set => _MSOADDWAGE = value; }

        [DataMember]
        public double MSOADD { get => _MSOADD; set => _MSOADD = value; }

        [DataMember]
        public double UNIONWAGE { get => _UNIONWAGE; set => _UNIONWAGE = value; }

        /// <summary>
        /// ORI_OWWAGE and ORI_AWWAGE sit beside CPFOWWAGE and CPFAWWAGE as separate values, and no
        /// member copies or compares them.
        /// </summary>
        [DataMember]
        public double ORI_OWWAGE { get => _ORI_OWWAGE; set => _ORI_OWWAGE = value; }

        [DataMember]
        public double ORI_AWWAGE { get => _ORI_AWWAGE; set => _ORI_AWWAGE = value; }
    }
}
