/*
 * Fills the UOB report's header formula fields without binding any data table. GenerateReport
 * looks up the company name for engineParams.company, then writes that name, the long period, the
 * first date, and a control count and amount taken from BankExportEngine.
 */
using Lorrerex.eSolution.ePayroll.BankExport.Controllers;
using Lorrerex.eSolution.ePayroll.Adapters.Reports.Controllers.Config;
using Lorrerex.eSolution.ePayroll.Adapters.Reports.Views;
using CrystalDecisions.CrystalReports.Engine;
using Lorrerex.DbUtil;
using MethodsUtil;
using System.Web;
using System;
using Lorrerex.eSolution.ePayroll.Adapters.Bank;

namespace Lorrerex.eSolution.ePayroll.Adapters.Reports.Controllers.Class
{
    internal class AttachRptUOB : CReport
    {
        private StaticParams staticParams = null;
        private EngineParams engineParams = null;

        public override ReportDocument GenerateReport(StaticParams staticParams, EngineParams engineParams)
        {
            this.staticParams = staticParams;
            this.engineParams = engineParams;

            string sCompanyName = string.Empty;
            string sQry = string.Empty;
            DbConnect dbConnect = new DbConnect();
            dbConnect.OpenConnection((DbToken)(HttpContext.Current.Session["DbToken"]));
            // The company code is placed in an SQL literal with its apostrophes doubled. A null
            // code becomes an empty literal.
            sQry = "SELECT CompanyName FROM COMPANIES WHERE CompanyCode='" + (engineParams.company ?? string.Empty).Replace("'", "''") + "'";
            dbConnect.ExecuteScalar(sQry, false, ref sCompanyName);

            dbConnect.CloseConnection();


            ReportDocument rpt = new CRUOB();


            rpt.DataDefinition.FormulaFields["COMPANY"].Text = "'" + sCompanyName.ToString().Trim().Replace("'", "''") + "'";


            rpt.DataDefinition.FormulaFields["PERIOD"].Text = "'" + GlobalMethods.getLongPeriod(staticParams.CPeriod, true) + "'";
            rpt.DataDefinition.FormulaFields["DATEEDIT1"].Text = "'" + staticParams.DateEdit1.ToShortDateString() + "'";
            BankExportEngine bankExportEngine = new BankExportEngine(staticParams, engineParams);
            // The NRN2 value is printed with its own ToString.
            rpt.DataDefinition.FormulaFields["CONTROLCOUNT"].Text = "'" + bankExportEngine.getSpecialValue("NRN2", dbConnect).ToString() + "'";
            // The CRD value is divided by 100 and prefixed with a dollar sign: 123456 becomes
            // '$1,234.56'.
            rpt.DataDefinition.FormulaFields["CONTROLAMOUNT"].Text = "'$" + ((Convert.ToDouble(GlobalMethods.checkNullToZero(bankExportEngine.getSpecialValue("CRD", dbConnect)))) / 100).ToString("#,##0.00") + "'";

            return rpt;
        }
    }
}
