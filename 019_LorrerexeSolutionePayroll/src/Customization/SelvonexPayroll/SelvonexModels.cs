using System;

// The query, row and view models of Selvonex's pre-payroll pages (Customization/SelvonexPayroll), with the members
// ModifyList and ModifyEdit read and set.
namespace SelvonexPayroll.QueryModel
{
    public class PreProcessQuery
    {
        public int Id { get; set; }
        public string Period { get; set; }
        public string UserQueries { get; set; }
    }

    public class ModifyQuery
    {
        public int Id { get; set; }
        public string EmpNo { get; set; }
        public string Period { get; set; }
        public string UserQueries { get; set; }
    }

    public class CodeQuery
    {
        public string Category { get; set; }
    }
}

namespace SelvonexPayroll.Model
{
    public class EMP_NO_NAME
    {
        public string EMP_NO { get; set; }
        public string EMP_NAME { get; set; }
    }

    public class ALLOWANCE
    {
        public string ALLOW_CODE { get; set; }
        public string ALLOW_DESC { get; set; }
    }

    public class CODETABLE
    {
        public string CODE { get; set; }
        public string CODE_DESC { get; set; }
    }

    public class EMPLOYEE
    {
        public string DEPARTMENT { get; set; }
        public string COST_CENTRE { get; set; }
        public string CURR_CODE { get; set; }
    }
}

namespace SelvonexPayroll.ViewModel
{
    /// <summary>One pay line of P_HTRX_PRE.</summary>
    public class PhtrxPreVM
    {
        public int Id { get; set; }
        public string EmpNo { get; set; }
        public string PayCode { get; set; }
        public string Period { get; set; }
        public string Department { get; set; }
        public string CostCentre { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int Qty { get; set; }
        public double Rate { get; set; }
        public double Amt { get; set; }
        public string Currency { get; set; }
    }
}
