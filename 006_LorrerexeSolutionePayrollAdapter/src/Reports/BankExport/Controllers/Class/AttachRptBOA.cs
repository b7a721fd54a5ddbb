/*
 * Fills only the header formula fields of a CRBOA report and sets no data source here. It looks up
 * the company name, takes the company bank account from engineParams, and asks BankExportEngine
 * for the control count ("NRN2") and control amount ("CRD"). It then stamps the payment date and
 * the current print date, weekday and time.
 */
using CrystalDecisions.CrystalReports.Engine;
using System;
using Lorrerex.DbUtil;
using MethodsUtil;
using Lorrerex.eSolution.ePayroll.BankExport.Controllers;
using Lorrerex.eSolution.ePayroll.Adapters.Reports.Controllers.Config;
using Lorrerex.eSolution.ePayroll.Adapters.Reports.Views;
using Lorrerex.eSolution.ePayroll.Adapters.Bank;

namespace Lorrerex.eSolution.ePayroll.Adapters.Reports.Controllers.Class
{
    class AttachRptBOA : CReport
    {
        private StaticParams staticParams = null;
        private EngineParams engineParams = null;

        public override ReportDocument GenerateReport(StaticParams staticParams, EngineParams engineParams)
        {
            this.staticParams = staticParams;
            this.engineParams = engineParams;
            ReportDocument rpt = new CRBOA();
            string owner = string.Empty;
            DbConnect DbCon = new DbConnect();
            DbCon.OpenConnection(System.Web.HttpContext.Current.Session["DbToken"] as DbToken);
            // ExecuteScalar writes the company name into owner through the ref argument. A null
            // company code is treated as empty, and quotes are doubled for the SQL literal.
            DbCon.ExecuteScalar("SELECT CompanyName FROM COMPANIES WHERE CompanyCode='" + (engineParams.company ?? string.Empty).Replace("'", "''") + "'", false, ref owner);
            DbCon.CloseConnection();
            rpt.DataDefinition.FormulaFields["COMPANY"].Text = "'" + owner.Replace("'", "''") + "'";
            rpt.DataDefinition.FormulaFields["BANKACCNO"].Text = "'" + engineParams.companyBankAccountNo + "'";
            // A null NRN2 value becomes zero before conversion, so the count shows as "0" rather
            // than failing.
            rpt.DataDefinition.FormulaFields["CONTROLCOUNT"].Text = "'" +
                (Convert.ToDouble(GlobalMethods.checkNullToZero(new BankExportEngine(staticParams, engineParams).getSpecialValue("NRN2", DbCon))))
                .ToString() + "'";
            // The CRD value is divided by 100 and formatted with grouping and two decimals. For
            // example, 123456 becomes "1,234.56".
            rpt.DataDefinition.FormulaFields["CONTROLAMOUNT"].Text = "'" +
                ((Convert.ToDouble(GlobalMethods.checkNullToZero(new BankExportEngine(staticParams, engineParams).getSpecialValue("CRD", DbCon)))) / 100).ToString("#,##0.00")
                + "'";
            // The leading space inside the format string puts a space before an unpadded day, a
            // short month and a four-digit year.
            rpt.DataDefinition.FormulaFields["PAYMENT_DATE"].Text = "'" + string.Format("{0: d-MMM-yyyy}", staticParams.DateEdit1) + "'";
            rpt.DataDefinition.FormulaFields["SHORT_DATE"].Text = "'" + staticParams.DateEdit1.ToString("MMM-yyyy") + "'";
            // The month part is the first three letters of the full month name, between a
            // two-digit day and the year.
            rpt.DataDefinition.FormulaFields["PRINTDATE"].Text = "'" + string.Format("{0}-{1}-{2}", DateTime.Now.ToString("dd"), DateTime.Now.ToString("MMMM").Substring(0, 3), DateTime.Now.ToString("yyyy")) + "'";
            // The weekday abbreviation is upper-cased and cut to three letters, then wrapped in
            // parentheses.
            rpt.DataDefinition.FormulaFields["PRINTWEEK"].Text = "'" + string.Format("({0})", DateTime.Now.ToString("ddd").ToUpper().Substring(0, 3)) + "'";
            // Prints the time on a 12-hour clock with the AM/PM designator.
            rpt.DataDefinition.FormulaFields["PRINTTIME"].Text = "'" + DateTime.Now.ToString("hh:mm tt") + "'";
            return rpt;
        }
    }
}
