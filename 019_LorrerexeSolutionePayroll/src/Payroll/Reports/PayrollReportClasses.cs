using CrystalDecisions.CrystalReports.Engine;

namespace Lorrerex.eSolution.ePayroll.Payroll.Reports
{
    /// <summary>
    /// Typed report class of the AllowanceReport.rpt layout, created by this name; the layout itself
    /// does not ship, so the report holds what the code hands it (data, formula fields) as any ReportDocument.
    /// </summary>
    public class AllowanceReport : ReportClass
    {
    }

    /// <summary>
    /// Typed report class of the AuditReport.rpt layout, created by this name; the layout itself
    /// does not ship, so the report holds what the code hands it (data, formula fields) as any ReportDocument.
    /// </summary>
    public class AuditReport : ReportClass
    {
    }

    /// <summary>
    /// Typed report class of the AuditReport_BBC.rpt layout, created by this name; the layout itself
    /// does not ship, so the report holds what the code hands it (data, formula fields) as any ReportDocument.
    /// </summary>
    public class AuditReport_BBC : ReportClass
    {
    }

    /// <summary>
    /// Typed report class of the AuditReport_UP.rpt layout, created by this name; the layout itself
    /// does not ship, so the report holds what the code hands it (data, formula fields) as any ReportDocument.
    /// </summary>
    public class AuditReport_UP : ReportClass
    {
    }

    /// <summary>
    /// Typed report class of the BlankReport.rpt layout, created by this name; the layout itself
    /// does not ship, so the report holds what the code hands it (data, formula fields) as any ReportDocument.
    /// </summary>
    public class BlankReport : ReportClass
    {
    }

    /// <summary>
    /// Typed report class of the SocsoFrm3.rpt layout, created by this name; the layout itself
    /// does not ship, so the report holds what the code hands it (data, formula fields) as any ReportDocument.
    /// </summary>
    public class SocsoFrm3 : ReportClass
    {
    }
}
