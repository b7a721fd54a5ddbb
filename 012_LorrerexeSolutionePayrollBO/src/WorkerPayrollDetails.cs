/*
 * Carries one worker's hours for one work date, tied to a master record through MasterID, together
 * with period and cycle objects, as a data contract. Normal hours and three overtime amounts are
 * decimals. The class only stores values and holds no logic.
 */
using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class WorkerPayrollDetails
    {
        /// <summary>
        /// Creates Period and Cycle so they are non-null for objects built in code. The
        /// data-contract serializer skips constructors and field initializers, so after
        /// deserialization Period, Cycle, Remarks and LastUpdateBy are null unless the data
        /// supplies them.
        /// </summary>
        public WorkerPayrollDetails()
        {
            m_period = new Period();
            m_cycle = new Cycle();
        }
        private Period m_period = null;
        private Cycle m_cycle = null;
        private int m_AutoID = 0;
        private int m_MasterID = 0;
        /// <summary>
        /// DateTime.MinValue marks a date that has not been set, and nothing here checks for it.
        /// </summary>
        private DateTime m_WorkDate = DateTime.MinValue;
        private decimal m_NormalHour = 0;
        private decimal m_OT1_0 = 0;
        private decimal m_OT1_5 = 0;
        private decimal m_OT2_0 = 0;
        private string m_Remarks = string.Empty;
        private DateTime m_LastUpdateDate = DateTime.MinValue;
        private string m_LastUpdateBy = string.Empty;

        [DataMember]
        public int AutoID { get => m_AutoID; set => m_AutoID = value; }

        [DataMember]
        public int MasterID { get => m_MasterID; set => m_MasterID = value; }

        [DataMember]
        public DateTime WorkDate { get => m_WorkDate; set => m_WorkDate = value; }

        [DataMember]
        public decimal NormalHour { get => m_NormalHour; set => m_NormalHour = value; }

        [DataMember]
        public decimal OT1_0 { get => m_OT1_0; set => m_OT1_0 = value; }

        [DataMember]
        public decimal OT1_5 { get => m_OT1_5; set => m_OT1_5 = value; }

        [DataMember]
        public decimal OT2_0 { get => m_OT2_0; set => m_OT2_0 = value; }

        [DataMember]
        public string Remarks { get => m_Remarks; set => m_Remarks = value; }

        [DataMember]
        public string LastUpdateBy { get => m_LastUpdateBy; set => m_LastUpdateBy = value; }

        [DataMember]
        public DateTime LastUpdateDate { get => m_LastUpdateDate; set => m_LastUpdateDate = value; }

        [DataMember]
        public Period Period
        {
            get
            {
                return m_period;
            }
            // The setter accepts null and replaces the object the constructor created.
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
    }
}
