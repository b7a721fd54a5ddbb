/*
 * Contract for report builders that take static and engine parameters and return a Crystal Reports
 * ReportDocument.
 */
using CrystalDecisions.CrystalReports.Engine;
using Lorrerex.eSolution.ePayroll.BankExport.Controllers;
using Lorrerex.eSolution.ePayroll.Adapters.Bank;

namespace Lorrerex.eSolution.ePayroll.Adapters.Reports.Controllers.Config
{
    interface IReport
    {
        ReportDocument GenerateReport(StaticParams staticParams, EngineParams engineParams);
    }
}
