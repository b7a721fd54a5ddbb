using CrystalDecisions.CrystalReports.Engine;

namespace Lorrerex.eSolution.ePayroll.BankCashCheq.Reports.Views
{
    /// <summary>
    /// Typed report class of the CRAllList.rpt layout, created by this name; the layout itself
    /// does not ship, so the report holds what the code hands it (data, formula fields) as any ReportDocument.
    /// </summary>
    public class CRAllList : ReportClass
    {
    }

    /// <summary>
    /// Typed report class of the CRBankList.rpt layout, created by this name; the layout itself
    /// does not ship, so the report holds what the code hands it (data, formula fields) as any ReportDocument.
    /// </summary>
    public class CRBankList : ReportClass
    {
    }

    /// <summary>
    /// Typed report class of the CRCashList.rpt layout, created by this name; the layout itself
    /// does not ship, so the report holds what the code hands it (data, formula fields) as any ReportDocument.
    /// </summary>
    public class CRCashList : ReportClass
    {
    }

    /// <summary>
    /// Typed report class of the CRCheqList.rpt layout, created by this name; the layout itself
    /// does not ship, so the report holds what the code hands it (data, formula fields) as any ReportDocument.
    /// </summary>
    public class CRCheqList : ReportClass
    {
    }
}
