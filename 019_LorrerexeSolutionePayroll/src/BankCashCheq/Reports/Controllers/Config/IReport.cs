/*
 * Contract for report builders that produce a Crystal Reports document from static and global
 * parameters.
 */
using CrystalDecisions.CrystalReports.Engine;
using System.Data;
using Lorrerex.eSolution.ePayroll.BankCashCheq.Controllers;

namespace Lorrerex.eSolution.ePayroll.BankCashCheq.Reports.Controllers.Config
{
    using Lorrerex.eSolution.ePayroll.BankExport.Controllers;

    interface IReport
    {
        ReportDocument GenerateReport(StaticParams staticParams, GlobalParams globalParams);
        /// <summary>
        /// Overload that also takes a DataSet supplied by the caller.
        /// </summary>
        ReportDocument GenerateReport(StaticParams staticParams, GlobalParams globalParams, DataSet ds);
    }
}
