/*
 * Holds one row of the GL_CST_DEP_CAT_MAPPING table linking a cost centre code and a department
 * code with a category code, each property exposed as a data-contract member.
 */
using System.Linq.Expressions;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract()]
    [Table("GL_CST_DEP_CAT_MAPPING")]
    public class GLCstDepCatMapping
    {
        /// <summary>
        /// ID is the only member flagged IsIdentity; the three code fields start as empty strings,
        /// so an unset code reads as empty rather than null.
        /// </summary>
        private int _id = 0;
        [DataMember]
        [Field("ID", "DEFAULT", IsIdentity = true)]
        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        private string _costCentreCode = string.Empty;
        [DataMember]
        [Field("COSTCENTRE_CODE", "DEFAULT")]
        public string CostCentreCode
        {
            get { return _costCentreCode; }
            set { _costCentreCode = value; }
        }

        private string _departmentCode = string.Empty;
        [DataMember]
        [Field("DEPARTMENT_CODE", "DEFAULT")]
        public string DepartmentCode
        {
            get { return _departmentCode; }
            set { _departmentCode = value; }
        }

        private string _categoryCode = string.Empty;
        [DataMember]
        [Field("CATEGORY_CODE", "DEFAULT")]
        public string CategoryCode
        {
            get { return _categoryCode; }
            set { _categoryCode = value; }
        }
    }
}
