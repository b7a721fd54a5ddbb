using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class UserDepartment
    {
        [DataMember]
        public int DEP_SEQ { get; set; }

        [DataMember]
        public string DepartmentCode { get; set; } = string.Empty;

        [DataMember]
        public string UserID { get; set; } = string.Empty;
    }
}
