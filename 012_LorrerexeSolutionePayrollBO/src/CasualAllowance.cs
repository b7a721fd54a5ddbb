/*
 * Carries one casual-allowance setting as a data contract: five allowance code strings, a
 * character flag, the Cpf_deduct and LumEeAndEr strings, an ID, and Period and Cycle objects
 * created in the constructor. Every property is a plain get/set pair with no checks.
 */
using Lorrerex.eSolution.Class;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContractAttribute]
    public class CasualAllowance
    {
        Period m_period;
        Cycle m_cycle;
        private string m_allow1=string.Empty ;
        private string m_allow2=string.Empty ;
        private string m_allow3=string.Empty ;
        private string m_allow4=string.Empty ;
        private string m_allow5=string.Empty ;        
        /// <summary>
        /// Has no initializer, so Borned_By_Emp reads as the null character '\0' until it is set;
        /// the property exposes this field under that name.
        /// </summary>
        private char m_borned_by_er;
        private string m_cpf_deduct = string.Empty;
        private int m_ID;
        private string m_lumEeAndEr = string.Empty;

        /// <summary>
        /// Creates Period and Cycle so that their getters return objects on a new instance.
        /// Deserialization skips constructors, so after it these are null unless the payload holds
        /// them.
        /// </summary>
        public CasualAllowance()
        {
            m_period = new Period();
            m_cycle = new Cycle();
        }
        [DataMemberAttribute]
        public string Allow1 { get { return m_allow1; } set { m_allow1 = value; } }
        [DataMemberAttribute]
        public string Allow2 { get { return m_allow2; } set { m_allow2 = value; } }
        [DataMemberAttribute]
        public string Allow3 { get { return m_allow3; } set { m_allow3 = value; } }
        [DataMemberAttribute]
        public string Allow4 { get { return m_allow4; } set { m_allow4 = value; } }
        [DataMemberAttribute]
        public string Allow5 { get { return m_allow5; } set { m_allow5 = value; } }
        [DataMemberAttribute]
        public char Borned_By_Emp {get {return m_borned_by_er;}set {m_borned_by_er = value;}}
        [DataMemberAttribute]
        public int ID { get { return m_ID; } set { m_ID = value; } }
        [DataMemberAttribute]
        public Period Period { get { return m_period; } set { m_period = value; } }
        [DataMemberAttribute]
        public Cycle Cycle { get { return m_cycle; } set { m_cycle = value; } }
        [DataMemberAttribute]
        public string Cpf_deduct { get { return m_cpf_deduct; } set { m_cpf_deduct = value; } }
         [DataMemberAttribute]
        public string LumEeAndEr { get { return m_lumEeAndEr; } set { m_lumEeAndEr = value; } }
    }
}
