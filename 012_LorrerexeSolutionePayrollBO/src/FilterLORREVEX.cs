/*
 * Holds eight string filter values as a WCF data contract, with plain get and set properties and
 * no logic or validation. Seven of them start empty. Department has no initializer and so starts
 * as null, which means a reader that calls string methods on Department of a new instance without
 * a null check will throw.
 */
using System.Runtime.Serialization;
namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class FilterLORREVEX
    {
        private string m_EmploymentType = string.Empty;
        private string m_Scheme = string.Empty;
        private string m_OccupationCode = string.Empty;
        private string m_WageType = string.Empty;
        private string m_Category = string.Empty;
        private string m_Code = string.Empty;
        private string m_EmpNo = string.Empty;
        /// <summary>
        /// This field has no initializer, so Department is null until set, unlike the other fields.
        /// </summary>
        private string m_Department;
        /// <summary>
        /// The constructor adds nothing beyond the field initializers above. DataContractSerializer
        /// skips those initializers when it rebuilds an instance, so members absent from a message
        /// come back null.
        /// </summary>
        public FilterLORREVEX()
        {
        }
        [DataMember]
        public string EmploymentType
        {
            get
            {
                return m_EmploymentType;
            }
            set
            {
                m_EmploymentType = value;
            }
        }
        [DataMember]
        public string Scheme
        {
            get
            {
                return m_Scheme;
            }
            set
            {
                m_Scheme = value;
            }
        }
        [DataMember]
        public string OccupationCode
        {
            get
            {
                return m_OccupationCode;
            }
            set
            {
                m_OccupationCode = value;
            }
        }
        [DataMember]
        public string WageType
        {
            get
            {
                return m_WageType;
            }
            set
            {
                m_WageType = value;
            }
        }
        [DataMember]
        public string Category
        {
            get
            {
                return m_Category;
            }
            set
            {
                m_Category = value;
            }
        }
        [DataMember]
        public string Code
        {
            get
            {
                return m_Code;
            }
            set
            {
                m_Code = value;
            }
        }
        [DataMember]
        public string EmpNo
        {
            get
            {
                return m_EmpNo;
            }
            set
            {
                m_EmpNo = value;
            }
        }
        [DataMember]
        public string Department
        {
            get
            {
                return m_Department;
            }
            set
            {
                m_Department = value;
            }
        }
    }
}
