/*
 * Holds the header for one worker's payroll import: employee number, pay period and cycle strings,
 * period and cycle objects, import status, a payroll id and a query string, all as data members.
 * The class only stores values.
 */
using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class WorkerPayrollMaster
    {
        /// <summary>
        /// As in the details record, Period and Cycle are not created when an instance is
        /// deserialized, because the serializer skips constructors.
        /// </summary>
        public WorkerPayrollMaster()
        {
            m_period = new Period();
            m_cycle = new Cycle();
        }

        private Period m_period = null;
        private Cycle m_cycle = null;
        /// <summary>
        /// m_query has no initializer, so query starts null, unlike the string fields that are set
        /// to string.Empty.
        /// </summary>
        private string m_query;
        private string m_EmpNo = string.Empty;
        private int m_AutoID = 0;
        /// <summary>
        /// The PayPeriod and PayCycle strings are stored separately from the Period and Cycle
        /// objects, and nothing here keeps them in step.
        /// </summary>
        private string m_PayPeriod = string.Empty;
        private string m_PayCycle = string.Empty;
        private DateTime m_LastUpdateDate = DateTime.MinValue;
        private string m_ImportStatus = string.Empty;
        private int m_Worker_Payroll_ID = 0;

        [DataMember]
        public int AutoID { get => m_AutoID; set => m_AutoID = value; }

        [DataMember]
        public string EmpNo { get => m_EmpNo; set => m_EmpNo = value; }

        [DataMember]
        public string PayPeriod { get => m_PayPeriod; set => m_PayPeriod = value; }

        [DataMember]
        public string PayCycle { get => m_PayCycle; set => m_PayCycle = value; }

        [DataMember]
        public DateTime LastUpdateDate { get => m_LastUpdateDate; set => m_LastUpdateDate = value; }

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

        [DataMember]
        public string ImportStatus { get => m_ImportStatus; set => m_ImportStatus = value; }

        /// <summary>
        /// The data member name defaults to the property name, so this member is written as
        /// lowercase query.
        /// </summary>
        [DataMember]
        public string query { get => m_query; set => m_query = value; }

        [DataMember]
        public int Worker_Payroll_ID { get => m_Worker_Payroll_ID; set => m_Worker_Payroll_ID = value; }
    }
}
