using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public partial class ImportModule
    {
        [DataMember]
        public BANK_OBJ BK_OBJ { get; set; } = new BANK_OBJ();

        [DataMember]
        public string COUNTRY_NAME { get; set; } = string.Empty;

        [DataMember]
        public EMPLOYEE_OBJ EE_OBJ { get; set; } = new EMPLOYEE_OBJ();

        [DataMember]
        public EMPMISC_OBJ EM_OBJ { get; set; } = new EMPMISC_OBJ();

        [DataMember]
        public EMPPROS_OBJ EP_OBJ { get; set; } = new EMPPROS_OBJ();

        [DataMember]
        public EMPLOYMENT_OBJ ET_OBJ { get; set; } = new EMPLOYMENT_OBJ();

        [DataMember]
        public LEV_BEF_SCHEME LBS_OBJ { get; set; } = new LEV_BEF_SCHEME();

        [DataMember]
        public Period PERIOD { get; set; } = new Period();
    }
}
