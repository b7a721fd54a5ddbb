using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class EmployeeData
    {
        [DataMember]
        public double AGE { get; set; }

        [DataMember]
        public double BASIC_SALARY { get; set; }

        [DataMember]
        public string CATEGORY_CODE { get; set; } = string.Empty;

        [DataMember]
        public string CODE5 { get; set; } = string.Empty;

        [DataMember]
        public string CODE6 { get; set; } = string.Empty;

        [DataMember]
        public string COMPANYCODE { get; set; } = string.Empty;

        [DataMember]
        public string COST_CENTRE_CODE { get; set; } = string.Empty;

        [DataMember]
        public string DEPARTMENT_CODE { get; set; } = string.Empty;

        [DataMember]
        public string DEPENDENT_CHILD { get; set; } = string.Empty;

        [DataMember]
        public DateTime DOB { get; set; }

        [DataMember]
        public string EIS_CLASS { get; set; } = string.Empty;

        [DataMember]
        public string EMP_NAME { get; set; } = string.Empty;

        [DataMember]
        public string EMP_NO { get; set; } = string.Empty;

        [DataMember]
        public string EMPLOYER_CPF_REF { get; set; } = string.Empty;

        [DataMember]
        public ExRateData ExRateData { get; set; } = new ExRateData();

        [DataMember]
        public string FUND_CODE1 { get; set; } = string.Empty;

        [DataMember]
        public string FUND_CODE2 { get; set; } = string.Empty;

        [DataMember]
        public string FUND_LEVY { get; set; } = string.Empty;

        [DataMember]
        public string GRP_ROUND { get; set; } = string.Empty;

        [DataMember]
        public string HIRE_TERMINATE_PRORATE { get; set; } = string.Empty;

        [DataMember]
        public DateTime HIRED_DATE { get; set; }

        [DataMember]
        public string IS_CHG_FUND { get; set; } = string.Empty;

        [DataMember]
        public bool IS_HIDE_WAGE { get; set; }

        [DataMember]
        public string IS_HIRE_TRMT_PRORATE { get; set; } = string.Empty;

        [DataMember]
        public string IS_SEMI_MTH { get; set; } = string.Empty;

        [DataMember]
        public string IsAdjustTax { get; set; } = string.Empty;

        [DataMember]
        public bool ISLOCK { get; set; }

        [DataMember]
        public DateTime LAST_PAYMENT_DATE { get; set; }

        [DataMember]
        public string Oea_Ira { get; set; } = string.Empty;

        [DataMember]
        public string ON_ABSENT { get; set; } = string.Empty;

        [DataMember]
        public string ON_NPL { get; set; } = string.Empty;

        [DataMember]
        public string ON_NPLHOUR { get; set; } = string.Empty;

        [DataMember]
        public string ON_OT { get; set; } = string.Empty;

        [DataMember]
        public string ON_RESTDAY { get; set; } = string.Empty;

        [DataMember]
        public string ON_SHF { get; set; } = string.Empty;

        [DataMember]
        public string OTHER_CYCLE { get; set; } = string.Empty;

        [DataMember]
        public string PAID_TYPE { get; set; } = string.Empty;

        [DataMember]
        public string PAY_GROUP { get; set; } = string.Empty;

        [DataMember]
        public string PAY_TYPE { get; set; } = string.Empty;

        [DataMember]
        public string PERIOD { get; set; } = string.Empty;

        [DataMember]
        public DateTime PR_APPROVE_DATE { get; set; }

        [DataMember]
        public string RD_ROUND { get; set; } = string.Empty;

        [DataMember]
        public string SOCSO_CLASS { get; set; } = string.Empty;

        [DataMember]
        public string TAX_CATEGORY { get; set; } = string.Empty;

        [DataMember]
        public DateTime TERMINATION_DATE { get; set; }

        [DataMember]
        public string WORK_TYPE { get; set; } = string.Empty;

        [DataMember]
        public string WQUERY { get; set; } = string.Empty;
    }
}
