/*
 * Stores, for one employee number, check-in, check-out and registration dates, the location, cost
 * centre, division, branch, department, section, accommodation address code, occupation and pay
 * group, plus a remark and who last modified the entry and when. It is a data contract whose
 * properties use upper-case names such as EMP_NO and COST_CENTRE that differ from the field names,
 * and those property names are the serialized names. No property validates or derives anything.
 */
using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract()]
    public class WorkerMovement
    {
        int m_ID = 0;
        string m_EmpNo = string.Empty;
        /// <summary>
        /// Although these three dates are nullable, they start as new DateTime(), so a new instance
        /// reports HasValue true with 1 January 0001. They hold null only when set to null, or when
        /// deserialized without a value, since DataContractSerializer skips field initializers.
        /// </summary>
        DateTime? m_CheckInDate = new DateTime();
        DateTime? m_CheckOutDate = new DateTime();
        DateTime? m_RegistrationDate = new DateTime();
        string m_Location = string.Empty;
        string m_CostCentre = string.Empty;
        string m_Division = string.Empty;
        string m_Branch = string.Empty;
        string m_Department = string.Empty;
        string m_Section = string.Empty;
        string m_AccAddress = string.Empty;
        string m_Remark = string.Empty;
        string m_Occupation = string.Empty;
        string m_PayGroup = string.Empty;
        string m_ModifiedBy = string.Empty;
        /// <summary>
        /// MODIFIED_DATE is not nullable, so an unset value is DateTime.MinValue and cannot be told
        /// apart from a stored minimum date.
        /// </summary>
        DateTime m_ModifiedDate = new DateTime();

        /// <summary>
        /// The constructor does no set-up; every field gets its starting value from its
        /// initializer.
        /// </summary>
        public WorkerMovement()
        {
        }

        [DataMember]
        public int ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }

        [DataMember]
        public string EMP_NO
        {
            get { return m_EmpNo; }
            set { m_EmpNo = value; }
        }

        [DataMember]
        public Nullable<DateTime> CHECK_IN_DATE
        {
            get { return m_CheckInDate; }
            set { m_CheckInDate = value; }
        }

        [DataMember]
        public Nullable<DateTime> CHECK_OUT_DATE
        {
            get { return m_CheckOutDate; }
            set { m_CheckOutDate = value; }
        }

        [DataMember]
        public Nullable<DateTime> REG_DATE
        {
            get { return m_RegistrationDate; }
            set { m_RegistrationDate = value; }
        }

        [DataMember]
        public string LOCATION
        {
            get { return m_Location; }
            set { m_Location = value; }
        }

        [DataMember]
        public string COST_CENTRE
        {
            get { return m_CostCentre; }
            set { m_CostCentre = value; }
        }

        [DataMember]
        public string DIVISION
        {
            get { return m_Division; }
            set { m_Division = value; }
        }

        [DataMember]
        public string BRANCH
        {
            get { return m_Branch; }
            set { m_Branch = value; }
        }
        
        [DataMember]
        public string DEPARTMENT
        {
            get { return m_Department; }
            set { m_Department = value; }
        }

        [DataMember]
        public string SECTION
        {
            get { return m_Section; }
            set { m_Section = value; }
        }

        [DataMember]
        public string ACCOM_ADDR_CODE
        {
            get { return m_AccAddress; }
            set { m_AccAddress = value; }
        }

        [DataMember]
        public string REMARK
        {
            get { return m_Remark; }
            set { m_Remark = value; }
        }

        [DataMember]
        public string OCCUPATION
        {
            get { return m_Occupation; }
            set { m_Occupation = value; }
        }

        [DataMember]
        public string PAY_GROUP
        {
            get { return m_PayGroup; }
            set { m_PayGroup = value; }
        }

        [DataMember]
        public string MODIFIED_BY
        {
            get { return m_ModifiedBy; }
            set { m_ModifiedBy = value; }
        }

        [DataMember]
        public DateTime MODIFIED_DATE
        {
            get { return m_ModifiedDate; }
            set { m_ModifiedDate = value; }
        }
    }
}
