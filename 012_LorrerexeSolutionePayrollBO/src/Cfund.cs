/*
 * Holds one rate row as a data contract: a CAT and CODE, a salary band given by FROM_SALARY and
 * TO_SALARY, the RATE for that band, a status, a company code, an ID, and Period and Cycle
 * objects. All values are stored as set, and the constructor only creates the Period and Cycle
 * instances.
 */
using Lorrerex.eSolution.Class;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContractAttribute]
    public class Cfund
    {
        Period m_period;        
        Cycle m_cycle;
      
        private string m_CAT = string.Empty;
        private string m_CODE = string.Empty;
        /// <summary>
        /// The band bounds and the rate start at 0 and are not checked against each other. A row
        /// with FROM_SALARY 3000 and TO_SALARY 1000 is kept as given, and any band lookup is left
        /// to the code that reads these values.
        /// </summary>
        private double m_FROM_SALARY = 0;
        private double m_TO_SALARY = 0;
        private double m_RATE = 0;
        private int m_ID = 0;
        private string m_Status = string.Empty;
        private string m_companycode = string.Empty;

        /// <summary>
        /// New instances get non-null Period and Cycle objects; string fields start empty rather
        /// than null.
        /// </summary>
        public Cfund()
        {
            m_period = new Period();
            m_cycle = new Cycle();
        }

        [DataMemberAttribute]
        public string Companycode { get { return m_companycode; } set { m_companycode = value; } }


        [DataMemberAttribute]
        public string Status { get { return m_Status; } set { m_Status = value; } }

        [DataMemberAttribute]
        public Period Period
        {
            get { return m_period; }
            set { m_period = value; }
        }

        [DataMemberAttribute]
        public Cycle Cycle
        {
            get { return m_cycle; }
            set { m_cycle = value; }
        }

        [DataMemberAttribute]
        public int ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }

        [DataMemberAttribute]
        public string CAT
        {
            get { return m_CAT; }
            set { m_CAT = value; }
        }

        [DataMemberAttribute]
        public string CODE
        {
            get { return m_CODE; }
            set { m_CODE = value; }
        }

        [DataMemberAttribute]
        public double FROM_SALARY
        {
            get { return m_FROM_SALARY; }
            set { m_FROM_SALARY = value; }
        }

        [DataMemberAttribute]
        public double TO_SALARY
        {
            get { return m_TO_SALARY; }
            set { m_TO_SALARY = value; }
        }

        [DataMemberAttribute]
        public double RATE
        {
            get { return m_RATE; }
            set { m_RATE = value; }
        }

        
    }
}
