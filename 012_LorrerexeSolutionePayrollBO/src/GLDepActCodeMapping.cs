/*
 * Holds one row of the GL_DEP_ACT_MAPPING table linking company, department, activity, cost
 * centre, order and profit centre codes; all seven properties are data-contract members over plain
 * backing fields.
 */
using System.Linq.Expressions;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Lorrerex.eSolution.Class;


namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract()]
    [Table("GL_DEP_ACT_MAPPING")]
    public class GLDepActCodeMapping
    {
        /// <summary>
        /// ID alone is flagged IsIdentity; the other six properties take only the DEFAULT flag.
        /// </summary>
        private int _id = 0;
        [DataMember]
        [Field("ID", "DEFAULT", IsIdentity = true)]
        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Every code field starts as an empty string, so a row built without setting a code reads
        /// that code as empty rather than null; nothing here checks that the codes agree with each
        /// other.
        /// </summary>
        private string _companyCode = string.Empty;
        [DataMember]
        [Field("COMPANY_CODE", "DEFAULT")]
        public string CompanyCode
        {
            get { return _companyCode; }
            set { _companyCode = value; }
        }

        private string _departmentCode = string.Empty;
        [DataMember]
        [Field("DEPARTMENT_CODE", "DEFAULT")]
        public string DepartmentCode
        {
            get { return _departmentCode; }
            set { _departmentCode = value; }
        }

        private string _activityCode = string.Empty;
        [DataMember]
        [Field("ACTIVITY_CODE", "DEFAULT")]
        public string ActivityCode
        {
            get { return _activityCode; }
            set { _activityCode = value; }
        }

        private string _costCentreCode = string.Empty;
        [DataMember]
        [Field("COSTCENTRE_CODE", "DEFAULT")]
        public string CostCentreCode
        {
            get { return _costCentreCode; }
            set { _costCentreCode = value; }
        }

        private string _orderId = string.Empty;
        [DataMember]
        [Field("ORDER_ID", "DEFAULT")]
        public string OrderId
        {
            get { return _orderId; }
            set { _orderId = value; }
        }

        private string _profitCentreCode = string.Empty;
        [DataMember]
        [Field("PROFITCENTRE_CODE", "DEFAULT")]
        public string ProfitCentreCode
        {
            get { return _profitCentreCode; }
            set { _profitCentreCode = value; }
        }
    }
}
