/*
 * Carries a leave and benefit scheme assignment as a serializable data contract. It holds the
 * current and old scheme codes, separate effective dates for leave and benefit, an Employee
 * reference, and several flags and codes that travel with the record. Every member is a plain
 * field behind a get/set property marked DataMember, with no checks or derived values. The two
 * constructors differ only in where the Employee comes from: a new one, or the caller's instance.
 */
using System;

namespace Lorrerex.eSolution.ePayroll.BO
{
   [System.Runtime.Serialization.DataContract()]
    public class LeaveBenefitScheme
    {
        private Employee m_employee = null;
        private int _ID = 0;
        private string _TYPE = null;
        private string _LEAVE_SCHEME = null;
        private string _BENEFIT_SCHEME = null;
        /// <summary>
        /// Both effective dates start at DateTime.MinValue, which is how an unset date is told
        /// apart from a real one, since DateTime cannot be null.
        /// </summary>
        private DateTime _LV_EFF_DATE = System.DateTime.MinValue;
        private DateTime _BF_EFF_DATE = System.DateTime.MinValue;
        /// <summary>
        /// OLD_LV_SCHEME and OLD_BF_SCHEME are separate strings beside LEAVE_SCHEME and
        /// BENEFIT_SCHEME. Nothing here copies the current scheme into them when it changes.
        /// </summary>
        private string _OLD_LV_SCHEME = null;
        private string _OLD_BF_SCHEME = null;
        /// <summary>
        /// IS_DELETE is a string rather than a bool, so its meaning rests on the text callers put
        /// in, and it starts as null.
        /// </summary>
        private string _IS_DELETE = null;

        private string _STATE = null;
        private string _SHIFTWORKER = null;
        private bool _ISUPDATEEMPLOYEE = false;
        private bool _IsFirstRecord = false;
        private string _PR_GEN = null;
        /// <summary>
        /// ActionCode is the only string initialized to an empty string rather than null.
        /// DataContractSerializer skips field initializers, though, so a deserialized object holds
        /// null here if the payload omits it.
        /// </summary>
        private string _ActionCode = "";
        private int _FK_LV = 0;
        private bool _IsInsertAndDelete = false;

        /// <summary>
        /// Always creates a new Employee, so Employee is non-null after this overload runs.
        /// </summary>
        public LeaveBenefitScheme()
        {
            this.m_employee = new Employee();
        }

        /// <summary>
        /// Stores the caller's reference without copying or checking it. Changes made through this
        /// object show up in the caller's Employee, and passing null leaves Employee null.
        /// </summary>
        public LeaveBenefitScheme(Employee employee)
        {
            this.m_employee = employee;
        }
        [System.Runtime.Serialization.DataMember()]
        public string ActionCode {
            get { return _ActionCode; }
            set { _ActionCode = value; }
        }
        [System.Runtime.Serialization.DataMember()]
        public bool IsFirstRecord {
            get { return _IsFirstRecord; }
            set { _IsFirstRecord = value; }
        }
        [System.Runtime.Serialization.DataMember()]
        public int FK_LV {
            get { return _FK_LV; }
            set { _FK_LV = value; }
        }
        [System.Runtime.Serialization.DataMember()]
        public bool IsInsertAndDelete
        {
            get { return _IsInsertAndDelete; }
            set { _IsInsertAndDelete = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public bool ISUPDATEEMPLOYEE
        {
            get { return _ISUPDATEEMPLOYEE; }
            set { _ISUPDATEEMPLOYEE = value; }
        }


        [System.Runtime.Serialization.DataMember()]
        public string SHIFTWORKER
        {
            get { return _SHIFTWORKER; }
            set { _SHIFTWORKER = value; }
        }


        [System.Runtime.Serialization.DataMember()]
        public string STATE
        {
            get { return _STATE; }
            set { _STATE = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public string PR_GEN
        {
            get { return _PR_GEN; }
            set { _PR_GEN = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public Employee Employee
        {
            get { return m_employee; }
            set { m_employee = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public string TYPE
        {
            get { return _TYPE; }
            set { _TYPE = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public string LEAVE_SCHEME
        {
            get { return _LEAVE_SCHEME; }
            set { _LEAVE_SCHEME = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public string BENEFIT_SCHEME
        {
            get { return _BENEFIT_SCHEME; }
            set { _BENEFIT_SCHEME = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public DateTime LV_EFF_DATE
        {
            get { return _LV_EFF_DATE; }
            set { _LV_EFF_DATE = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public DateTime BF_EFF_DATE
        {
            get { return _BF_EFF_DATE; }
            set { _BF_EFF_DATE = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public string OLD_LV_SCHEME
        {
            get { return _OLD_LV_SCHEME; }
            set { _OLD_LV_SCHEME = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public string OLD_BF_SCHEME
        {
            get { return _OLD_BF_SCHEME; }
            set { _OLD_BF_SCHEME = value; }
        }

        [System.Runtime.Serialization.DataMember()]
        public string IS_DELETE
        {
            get { return _IS_DELETE; }
            set { _IS_DELETE = value; }
        }



    }
}
