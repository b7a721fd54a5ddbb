/*
 * Builds the CHS bank-export attachment report. It creates a CRCHS report document and fills its
 * formula fields with header text, the run date, company bank details and three totals fetched
 * through BankExportEngine.getSpecialValue. Each value is wrapped in single quotes so the report
 * formula reads it as a string literal. The caller receives the populated ReportDocument.
 */
using System;

using CrystalDecisions.CrystalReports.Engine;

using Lorrerex.DbUtil;
using MethodsUtil;
using Lorrerex.eSolution.ePayroll.BankExport.Controllers;
using Lorrerex.eSolution.ePayroll.Adapters.Reports.Controllers.Config;
using Lorrerex.eSolution.ePayroll.Adapters.Reports.Views;
using Lorrerex.eSolution.ePayroll.Adapters.Bank;

namespace Lorrerex.eSolution.ePayroll.Adapters.Reports.Controllers.Class
{
    class AttachRptCHS : CReport
    {
        /// <summary>
        /// Generates the report.
        /// </summary>
        /// <param name="staticParams">The static parameters.</param>
        /// <param name="engineParams">The engine parameters.</param>
        public override ReportDocument GenerateReport(StaticParams staticParams, EngineParams engineParams)
        {
            this.staticParams = staticParams;
            this.engineParams = engineParams;

            ReportDocument oRpt = new CRCHS();
            // One DbConnect is shared by all three getSpecialValue calls below.
            DbConnect dbConnect = new DbConnect();

            oRpt.DataDefinition.FormulaFields["TEXTBOX2"].Text = "'" + staticParams.TextBox2 + "'";
            // The date is rendered as two-digit month, day and year with no separators.
            oRpt.DataDefinition.FormulaFields["DATEEDIT1"].Text = "'" + staticParams.DateEdit1.ToString("MMddyy") + "'";
            // The record count is zero-padded to seven digits, e.g. 42 becomes "0000042".
            oRpt.DataDefinition.FormulaFields["NOOFCRDREC"].Text = "'" + Convert.ToDouble(GlobalMethods.checkNullToZero(new BankExportEngine(staticParams, engineParams).getSpecialValue("NRN2", dbConnect))).ToString("0000000") + "'";
            // The stored amount is divided by 100 before formatting, e.g. 123456 becomes
            // "1,234.56".
            oRpt.DataDefinition.FormulaFields["CREDITAMOUNT"].Text = "'" + (Convert.ToDouble(GlobalMethods.checkNullToZero(new BankExportEngine(staticParams, engineParams).getSpecialValue("CRD", dbConnect))) / 100).ToString("#,##0.00") + "'";
            // The hash total uses default double formatting, with no padding or grouping.
            oRpt.DataDefinition.FormulaFields["HASHTOTAL"].Text = "'" + Convert.ToDouble(GlobalMethods.checkNullToZero(new BankExportEngine(staticParams, engineParams).getSpecialValue("ACL", dbConnect))).ToString() + "'";
            oRpt.DataDefinition.FormulaFields["COMPANYBANKCODE"].Text = "'" + engineParams.companyBankCode + "'";
            oRpt.DataDefinition.FormulaFields["COMPANYBANKBRANCH"].Text = "'" + engineParams.companyBankBranch + "'";
            oRpt.DataDefinition.FormulaFields["COMPANYBANKACCOUNTNO"].Text = "'" + engineParams.companyBankAccountNo + "'";

            return oRpt;
        }

        StaticParams staticParams = null;
        EngineParams engineParams = null;
    }
}
