using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class CompanyCodeMapping
    {
        public CompanyCodeMapping()
        {
        }

        public CompanyCodeMapping(string code, string sapCompanyCode, string sapOfficeCode)
        {
            Code = code;
            SAPCompanyCode = sapCompanyCode;
            SAPOfficeCode = sapOfficeCode;
        }

        [DataMember]
        public string Code { get; set; } = string.Empty;

        [DataMember]
        public string SAPCompanyCode { get; set; } = string.Empty;

        [DataMember]
        public string SAPOfficeCode { get; set; } = string.Empty;
    }
}
