/*
 * Carries report selection inputs: an employee list packed into one string, the year, the current
 * and last period ranges, a company code and an add-new flag.
 */
namespace IEpayroll.Interface.IrasIr21.Models
{
    public interface IParamModel
    {
        string sEmployeeList { get; set; }
        string sYear { get; set; }
        int iLastYear { get; set; }
        string sFromPeriod { get; set; }
        string sToPeriod { get; set; }
        string sFromLastPeriod { get; set; }
        string sToLastPeriod { get; set; }
        bool IsAddNew { get; set; }
        string sCompanyCode { get; set; }
    }
}
