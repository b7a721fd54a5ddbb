/*
 * Builds the Crystal Reports net pay summary listing for the bank, cash and cheque export.
 * GenerateReport reads the company code from the session token and turns it into a company name
 * through the company service. It loads the CRAllList.rpt layout and pulls the export listing
 * DataSet from the bank service, closing both clients before any layout work. It then points the
 * two report groups at user-chosen columns, writes the header, cycle and layout flags into formula
 * fields as quoted string literals, sorts the first table and binds it.
 */
using System;
using System.Web;
using Lorrerex.WebUtil;
using System.Data;
using Lorrerex.eSolution.ePayroll.Reports.Payslip;
using System.Data.Common;
using System.Data.Sql;
using Lorrerex.eSolution.ePayroll.BankCashCheq.Controllers;
using Lorrerex.DbUtil;
using System.Web.Configuration;
using Aspose.Cells;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BankCashCheq.Reports.FlexcelReports;

namespace Lorrerex.eSolution.ePayroll.BankCashCheq.Reports.Controllers
{
    /// <summary>
    /// Each GenerateReport call opens fresh service clients and keeps them in the two fields below.
    /// </summary>
    class AllList : Config.CReport
    {
        #region .VAR
        private CompanyService.CompanyBALClient _companyBAL;
        private BankService.BankBALClient _bankBALClient;
        #region .PropertyGet
        /// <summary>
        /// Gathers the session's SQL server, company key, employee number, encryption flag and
        /// country into the token that both service calls take, read fresh on each call.
        /// </summary>
        protected BO.AccessToken GetAccessToken()
        {
            BO.AccessToken at = new BO.AccessToken();

            at.SqlServer = EPayrollSession.SqlServerName;
            at.CompanyKey = LoginSession.Company;
            at.User.UserID = EPayrollSession.Empno;
            at.IsEncrypt = EPayrollSession.IsEncrypt;
            at.Country = EPayrollSession.Country;
            return at;
        }
        #endregion
        #endregion
        /// <summary>
        /// Close can throw when the channel is faulted; Abort then tears it down without the
        /// graceful close, so that failure does not escape the report build.
        /// </summary>
        private static void CloseClient(ICommunicationObject client)
        {
            try
            {
                client.Close();
            }
            catch (Exception)
            {
                client.Abort();
            }
        }
        public override CrystalDecisions.CrystalReports.Engine.ReportDocument GenerateReport(BankExport.Controllers.StaticParams staticParams, GlobalParams gParams)
        {
            // The session must hold an EPayrollToken; this code is replaced below by the company
            // name shown in COMPANY.
            string Code = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.Trim();
            _bankBALClient = new BankService.BankBALClient();
            _companyBAL = new CompanyService.CompanyBALClient();

            BO.AccessToken accessToken = GetAccessToken();

            Code = _companyBAL.LoadNamebyCode(new BO.Company { Code = Code }, accessToken);

            // Load Crystal Report
            CrystalDecisions.CrystalReports.Engine.ReportDocument cReport = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
            cReport.Load(HttpContext.Current.Server.MapPath("./Reports/Views/CRAllList.rpt"));

            DataSet ds = _bankBALClient.LoadAllExportListing(accessToken);
            // Both clients are closed right after the last service call, so no channel stays open
            // while the layout is filled.
            CloseClient(_bankBALClient);
            CloseClient(_companyBAL);
            
            // set group condition field
            cReport.DataDefinition.Groups[0].ConditionField = (CrystalDecisions.CrystalReports.Engine.FieldDefinition)cReport.Database.Tables["dtBankCashCheqTT"].Fields[staticParams.ComboBox1];
            // ComboBox1 and ComboBox2 hold field names of dtBankCashCheqTT, driving group 0 and
            // group 1; a name missing from that table fails here.
            cReport.DataDefinition.Groups[1].ConditionField = (CrystalDecisions.CrystalReports.Engine.FieldDefinition)cReport.Database.Tables["dtBankCashCheqTT"].Fields[staticParams.ComboBox2];

            // Set Crytal Reoprt Parameter
            cReport.DataDefinition.FormulaFields["GROUP1FIELD"].Text = "'" + staticParams.ComboBox1.Trim().Replace("'", "''") + "'";
            cReport.DataDefinition.FormulaFields["GROUP2FIELD"].Text = "'" + staticParams.ComboBox2.Trim().Replace("'", "''") + "'";

            // Formula text is a Crystal string literal, so values are wrapped in single quotes
            // with embedded quotes doubled; A'B becomes 'A''B'.
            cReport.DataDefinition.FormulaFields["COMPANY"].Text = "'" + Code.Replace("'", "''") + "'";
            cReport.DataDefinition.FormulaFields["TITLE"].Text = "'Net Pay Summary for " +  MethodsUtil.GlobalMethods.getLongPeriod(staticParams.CPeriod.Trim(), true).Replace("'", "''") + "'";
            cReport.DataDefinition.FormulaFields["USERID"].Text = "'USERID : " + staticParams.CUserId.Trim().Replace("'", "''") + "'";
            
            // convert cycle to human readable form
            string cycle = string.Empty;
            // Cycle numbers 0 to 10 follow the Cycle enum order, 0 mid month through 10 week 5;
            // any other number leaves the label empty before the suffixes.
            switch (staticParams.Cycle)
            {
                case 0:
                    cycle = "Mid Month";
                    break;
                case 1:
                    cycle = "End Month";
                    break;
                case 2:
                    cycle = "Mid and End Month";
                    break;
                case 3:
                    cycle = "Special Period";
                    break;
                case 4:
                    cycle = "Bonus Period";
                    break;
                case 5:
                    cycle = "Full Month";
                    break;
                case 6:
                    cycle = "Week 1";
                    break;
                case 7:
                    cycle = "Week 2";
                    break;
                case 8:
                    cycle = "Week 3";
                    break;
                case 9:
                    cycle = "Week 4";
                    break;
                case 10:
                    cycle = "Week 5";
                    break;
            }
            // Suffixes stack: cycle 1 with both flags gives End Month /Bonus Period /Special
            // Period.
            if (staticParams.IncludeBonus)
            {
                cycle = cycle + " /Bonus Period";
            }
            if (staticParams.IncludeSpecial)
            {
                cycle = cycle + " /Special Period";
            }
            cReport.DataDefinition.FormulaFields["CYCLE"].Text = "'" + cycle + "'";

            // Booleans become 'True' or 'False'; CheckBox2 and CheckBox4 are negated, so a checked
            // box sends 'False' to the HIDE subtotal formulas.
            cReport.DataDefinition.FormulaFields["NEWPAGEGROUP1"].Text = "'" + staticParams.CheckBox1.ToString() + "'";
            cReport.DataDefinition.FormulaFields["HIDEGROUP1SUBTOTAL"].Text = "'" + (!staticParams.CheckBox2).ToString() + "'";
            cReport.DataDefinition.FormulaFields["NEWPAGEGROUP2"].Text = "'" + staticParams.CheckBox3.ToString() + "'";
            cReport.DataDefinition.FormulaFields["HIDEGROUP2SUBTOTAL"].Text = "'" + (!staticParams.CheckBox4).ToString() + "'";


            // The sort key names EMPCODE while the column is EMP_CODE, so EMPCODE becomes EMP_CODE
            // asc; the sort counts because the DefaultView, not the table, is bound next.
            ds.Tables[0].DefaultView.Sort = gParams.SortBy.Replace("EMPCODE", "EMP_CODE") + " asc";
            
            cReport.SetDataSource(ds.Tables[0].DefaultView);

            // Falls back to F when the session value is null or empty.
            cReport.SetParameterValue("NoDecimal", string.IsNullOrEmpty(EPayrollSession.NoDecimal) ? "F" : EPayrollSession.NoDecimal);

            return cReport;
        }
    }
}
