/*
 * Base class for the report builders: both GenerateReport overloads return the readonly _rpt,
 * which is never assigned and so is null unless a subclass overrides them.
 */
using System.Collections.Generic;
using CrystalDecisions.CrystalReports.Engine;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BankCashCheq.Controllers;

namespace Lorrerex.eSolution.ePayroll.BankCashCheq.Reports.Controllers.Config
{
    class CReport : IReport
    {
        readonly ReportDocument _rpt = null;

        /// <summary>
        /// Runs each statement in list order on one DbConnect; an empty list does nothing.
        /// </summary>
        public void ExecuteSql(List<string> sqlList)
        {
            DbConnect dbConnect = new DbConnect();
            foreach (string sql in sqlList)
                dbConnect.ExecuteNonQuery(sql, false);
        }

        public virtual ReportDocument GenerateReport(BankExport.Controllers.StaticParams staticParams, GlobalParams globalParams)
        {
            return _rpt;
        }

        public virtual ReportDocument GenerateReport(BankExport.Controllers.StaticParams staticParams, GlobalParams globalParams, System.Data.DataSet ds)
        {
            return _rpt;
        }
    }
}
