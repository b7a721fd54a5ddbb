/*
 * Base class for the report builders. The default GenerateReport returns the rpt field, which is
 * never assigned here, so it returns null unless a subclass overrides it. ExecuteSQL runs a list
 * of statements through a new DbConnect.
 */
using CrystalDecisions.CrystalReports.Engine;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BankExport.Controllers;
using Lorrerex.eSolution.ePayroll.Adapters.Reports.Controllers;
using Lorrerex.eSolution.ePayroll.Adapters.Bank;

namespace Lorrerex.eSolution.ePayroll.Adapters.Reports.Controllers.Config
{
    class CReport : IReport
    {
        private ReportDocument rpt = null;

        /// <summary>
        /// Runs each statement in list order, without using any result; an empty list does nothing.
        /// </summary>
        public void ExecuteSQL(List<string> SQLList)
        {
            DbConnect DbCon = new DbConnect();
            foreach (string SQLString in SQLList)
                DbCon.ExecuteNonQuery(SQLString, false);
                
        }

        public virtual ReportDocument GenerateReport(StaticParams staticParams, EngineParams engineParams)
        {
            return rpt;
        }
    }
}
