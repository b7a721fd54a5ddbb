/*
 * Declares an internal report contract, which builds a Crystal Reports ReportDocument from a
 * DbConnect, and a public enum of report kinds.
 */
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using System.Drawing.Imaging;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Reports
{
    internal interface IReport
    {
        ReportDocument GenerateReport(DbConnect dbconn);
    }

    public enum ReportType
    {
        Social,
        PND1,
        PND1Summ,
        PND1A,
        PND1ASumm,
        PaySlip,
        PND91
    }

}
