/*
 * Holds one allowance mapping record as a data contract: an ID, employee type, pay type, allowance
 * code and allowance type, an amount, and an effective date and end date, tied to a Period, Cycle
 * and Query. Every field sits behind a plain get/set property marked [DataMember], so the property
 * names are the serialized names. The class has no logic of its own; callers fill and read it.
 */
using System;
using System.Runtime.Serialization;


namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract()]
    public class AllowMapping
    {
        private Cycle m_cycle;
        private Period m_period;
        private Query m_query;
        private int m_ID = 0;
        private string m_EMPTYPE = string.Empty;
        private string m_PAYTYPE = string.Empty;
        private string m_ALLOW_CODE = string.Empty;
        /// <summary>
        /// new DateTime() is DateTime.MinValue, so an unset EFFDATE or ENDDATE reads as 1 January
        /// 0001 rather than null.
        /// </summary>
        private DateTime m_EFFDATE = new DateTime();
        private DateTime m_ENDDATE = new DateTime();
        private string m_ALLOWTYPE = string.Empty;
        private double m_AMOUNT = 0;

        /// <summary>
        /// Creating the nested Period, Cycle and Query up front lets callers set their members on a
        /// new instance without a null check. DataContractSerializer does not run constructors, so
        /// after deserialization they are null if the payload lacks them.
        /// </summary>
        public AllowMapping()
        {
            m_period = new Period();
            m_cycle = new Cycle();
            m_query = new Query();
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
        public Query Query
        {
            get { return m_query; }
            set { m_query = value; }
        }
        [DataMember]
        public int ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }
        [DataMember]
        public string EMPTYPE
        {
            get { return m_EMPTYPE; }
            set { m_EMPTYPE = value; }
        }
        [DataMember]
        public string PAYTYPE
        {
            get { return m_PAYTYPE; }
            set { m_PAYTYPE = value; }
        }
        [DataMember]
        public string ALLOW_CODE
        {
            get { return m_ALLOW_CODE; }
            set { m_ALLOW_CODE = value; }
        }
        [DataMember]
        public DateTime EFFDATE
        {
            get { return m_EFFDATE; }
            set { m_EFFDATE = value; }
        }
        [DataMember]
        public DateTime ENDDATE
        {
            get { return m_ENDDATE; }
            set { m_ENDDATE = value; }
        }
        [DataMember]
        public string ALLOWTYPE
        {
            get { return m_ALLOWTYPE; }
            set { m_ALLOWTYPE = value; }
        }
        [DataMember]
        public double AMOUNT
        {
            get { return m_AMOUNT; }
            set { m_AMOUNT = value; }
        }
    }
}
