/*
 * Fills the header formula fields of the UOB report. GenerateReport first replaces
 * engineParams.company, a company code, with the company name read from COMPANIES. It then chooses
 * the DESC1 parameter from the bank code and writes the account, date, counts, amounts, hash total
 * and free-text fields. BankExportEngine is built after that replacement, so it receives the name
 * rather than the code.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.BankExport.Controllers;
using Lorrerex.eSolution.ePayroll.Adapters.Reports.Controllers.Config;
using Lorrerex.eSolution.ePayroll.Adapters.Reports.Views;
using Lorrerex.DbUtil;
using MethodsUtil;


using CrystalDecisions.CrystalReports.Engine;
using Lorrerex.eSolution.ePayroll.Adapters.Bank;

namespace Lorrerex.eSolution.ePayroll.Adapters.Reports.Controllers.Class
{
    internal class AttachRptUOBY2K : CReport
    {
        private StaticParams staticParams = null;
        private EngineParams engineParams = null;

        public override ReportDocument GenerateReport(StaticParams staticParams, EngineParams engineParams)
        {
            this.staticParams = staticParams;
            this.engineParams = engineParams;
            // Create the report,setting the data source to the dataset

            DbConnect dbConnect = new DbConnect();
            dbConnect.OpenConnection((DbToken)(HttpContext.Current.Session["DbToken"]));
            dbConnect.OpenTable("SELECT CompanyName FROM COMPANIES WHERE CompanyCode='" + (engineParams.company ?? string.Empty).Replace("'", "''") + "'", "COMPANY");
            // Rows[0] assumes the code matched a company; when no row comes back, this throws. The
            // shared engineParams.company now holds the name for every later reader.
            engineParams.company = dbConnect.dbDataSet.Tables["COMPANY"].Rows[0][0].ToString();

            ReportDocument rpt = new CRUOBY2K();
            // Matching is exact: UOBM gives DESC1 G3INTAP, and every other bank code, including
            // uobm, gives IBGINTAP.
            rpt.SetParameterValue("DESC1", staticParams.PBankCode == "UOBM" ? "G3INTAP" : "IBGINTAP");

            rpt.DataDefinition.FormulaFields["COMPANY"].Text = "'" + engineParams.company.ToString().Trim().Replace("'", "''") + "'";
            rpt.DataDefinition.FormulaFields["COMPANYBANKACCOUNTNO"].Text = "'" + (engineParams.companyBankAccountNo ?? string.Empty).Replace("'", "''") + "'";
            rpt.DataDefinition.FormulaFields["DATEEDIT1"].Text = "'" + staticParams.DateEdit1.ToShortDateString() + "'";
            BankExportEngine bankExportEngine = new BankExportEngine(staticParams, engineParams);
            rpt.DataDefinition.FormulaFields["NOOFREC"].Text = "'" + bankExportEngine.getSpecialValue("NRN2", dbConnect).ToString() + "'";
            // The CRD value is divided by 100 and grouped: 123456 prints as '1,234.56'.
            rpt.DataDefinition.FormulaFields["TOTALAMOUNT"].Text = "'" + ((Convert.ToDouble(GlobalMethods.checkNullToZero(bankExportEngine.getSpecialValue("CRD", dbConnect)))) / 100).ToString("#,##0.00") + "'";
            rpt.DataDefinition.FormulaFields["TEXTBOX5"].Text = "'" + (staticParams.TextBox5 ?? string.Empty).Replace("'", "''") + "'";
            rpt.DataDefinition.FormulaFields["TEXTBOX6"].Text = "'" + (staticParams.TextBox6 ?? string.Empty).Replace("'", "''") + "'";
            rpt.DataDefinition.FormulaFields["TEXTBOX7"].Text = "'" + (staticParams.TextBox7 ?? string.Empty).Replace("'", "''") + "'";
            rpt.DataDefinition.FormulaFields["TEXTBOX8"].Text = "'" + (staticParams.TextBox8 ?? string.Empty).Replace("'", "''") + "'";
            rpt.DataDefinition.FormulaFields["CHECKBOX1"].Text = "'" + staticParams.CheckBox1.ToString() + "'";
            // Printed directly from engineParams.hashTotal, not computed through BankExportEngine.
            rpt.DataDefinition.FormulaFields["HASHTOTAL"].Text = "'" + engineParams.hashTotal.ToString() + "'";
            return rpt;
        }
    }
}
