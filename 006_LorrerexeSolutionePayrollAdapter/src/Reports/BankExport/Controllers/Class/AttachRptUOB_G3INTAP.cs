/*
 * Fills the header formula fields of the G3INTAP variant of the UOB report. GenerateReport first
 * replaces engineParams.company, a company code, with the company name read from COMPANIES. It
 * then defaults the TextBox6 value and writes the account, date, record count, amount and text
 * fields. DESC1 is fixed rather than chosen from the bank code, and no hash total is written.
 */
using System;
using System.Windows.Forms;
using Lorrerex.eSolution.ePayroll.Adapters.Reports.Views;
using Lorrerex.DbUtil;
using MethodsUtil;


using Lorrerex.eSolution.ePayroll.BankExport.Controllers;
using Lorrerex.eSolution.ePayroll.Adapters.Reports.Controllers.Config;
using System.Web;

using CrystalDecisions.CrystalReports.Engine;
using Lorrerex.eSolution.ePayroll.Adapters.Bank;

namespace Lorrerex.eSolution.ePayroll.Adapters.Reports.Controllers.Class
{
    internal class AttachRptUOB_G3INTAP : CReport
    {
        private StaticParams staticParams = null;
        private EngineParams engineParams = null;

        public override ReportDocument GenerateReport(StaticParams staticParams, EngineParams engineParams)
        {
            this.staticParams = staticParams;
            this.engineParams = engineParams;
            string sOriginator = string.Empty;
            // Create the report,setting the data source to the dataset

            DbConnect dbConnect = new DbConnect();
            dbConnect.OpenConnection((DbToken)(HttpContext.Current.Session["DbToken"]));
            dbConnect.OpenTable("SELECT CompanyName FROM COMPANIES WHERE CompanyCode='" + (engineParams.company ?? string.Empty).Replace("'", "''") + "'", "COMPANY");
            // Rows[0] assumes the code matched a company, and throws when no row comes back. The
            // shared engineParams.company now holds the name, so BankExportEngine below receives
            // the name.
            engineParams.company = dbConnect.dbDataSet.Tables["COMPANY"].Rows[0][0].ToString();

            // Only an empty string defaults to "1". A null TextBox6 is kept and becomes an empty
            // literal through the ?? in the TEXTBOX6 line.
            if (staticParams.TextBox6 == "")
                sOriginator = "1";
            else
                sOriginator = staticParams.TextBox6;


            ReportDocument rpt = new CRUOB_G3INTAP();

            // This variant always uses G3INTAP, whatever PBankCode holds.
            rpt.SetParameterValue("DESC1", "G3INTAP");

            rpt.DataDefinition.FormulaFields["COMPANY"].Text = "'" + engineParams.company.ToString().Trim().Replace("'", "''") + "'";
            rpt.DataDefinition.FormulaFields["COMPANYBANKACCOUNTNO"].Text = "'" + (engineParams.companyBankAccountNo ?? string.Empty).Replace("'", "''") + "'";
            rpt.DataDefinition.FormulaFields["DATEEDIT1"].Text = "'" + staticParams.DateEdit1.ToShortDateString() + "'";
            BankExportEngine bankExportEngine = new BankExportEngine(staticParams, engineParams);
            rpt.DataDefinition.FormulaFields["NOOFREC"].Text = "'" + bankExportEngine.getSpecialValue("NRN2", dbConnect).ToString() + "'";
            // The CRD value is divided by 100 and grouped: 123456 prints as '1,234.56'.
            rpt.DataDefinition.FormulaFields["TOTALAMOUNT"].Text = "'" + ((Convert.ToDouble(GlobalMethods.checkNullToZero(bankExportEngine.getSpecialValue("CRD", dbConnect)))) / 100).ToString("#,##0.00") + "'";
            rpt.DataDefinition.FormulaFields["TEXTBOX5"].Text = "'" + (staticParams.TextBox5 ?? string.Empty).Replace("'", "''") + "'";
            rpt.DataDefinition.FormulaFields["TEXTBOX6"].Text = "'" + (sOriginator ?? string.Empty).Replace("'", "''") + "'";
            rpt.DataDefinition.FormulaFields["TEXTBOX7"].Text = "'" + (staticParams.TextBox7 ?? string.Empty).Replace("'", "''") + "'";
            rpt.DataDefinition.FormulaFields["TEXTBOX8"].Text = "'" + (staticParams.TextBox8 ?? string.Empty).Replace("'", "''") + "'";
            rpt.DataDefinition.FormulaFields["CHECKBOX1"].Text = "'" + staticParams.CheckBox1.ToString() + "'";

            return rpt;
        }
    }
}
