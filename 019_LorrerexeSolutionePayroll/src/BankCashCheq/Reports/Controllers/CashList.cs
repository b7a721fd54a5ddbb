/*
 * Builds the cash listing report. It turns the session's company code into a company name, loads
 * CRCashList.rpt and fetches cash rows from the bank service, with beneficiary info when the
 * country is MALAYSIA. It closes both clients before filling formula fields, the cycle label and
 * the Country parameter. Of the GlobalParams options only SortBy is used.
 */
using System.Data;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BankCashCheq.Controllers;
using Lorrerex.eSolution.ePayroll.BankCashCheq.Reports.Controllers.Config;
using Lorrerex.eSolution.ePayroll.BankExport.Controllers;
using Lorrerex.eSolution.ePayroll.CompanyService;
using CrystalDecisions.CrystalReports.Engine;
using Lorrerex.eSolution.ePayroll.BankService;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;
using static MethodsUtil.GlobalMethods;

namespace Lorrerex.eSolution.ePayroll.BankCashCheq.Reports.Controllers
{
    class CashList : CReport
    {
        private CompanyBALClient _companyBAL = null;
        private BankBALClient _bankBALClient = null;

        /// <summary>
        /// Each call builds a new token from the current session values; GenerateReport makes one
        /// and passes it to both service calls.
        /// </summary>
        protected AccessToken GetAccessToken()
        {
            AccessToken accessToken = new AccessToken();
            accessToken.SqlServer = EPayrollSession.SqlServerName;
            accessToken.CompanyKey = LoginSession.Company;
            accessToken.User.UserID = EPayrollSession.Empno;
            accessToken.IsEncrypt = EPayrollSession.IsEncrypt;
            accessToken.Country = EPayrollSession.Country;
            return accessToken;
        }

        public override ReportDocument GenerateReport(StaticParams staticParams, GlobalParams globalParams)
        {
            string sCompany_Code = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.Trim();
            _companyBAL = new CompanyBALClient();
            _bankBALClient = new BankBALClient();
            AccessToken accessToken = GetAccessToken();
            // The trimmed company code from the session token is replaced by the name the company
            // service returns, and COMPANY shows that name.
            sCompany_Code = _companyBAL.LoadNamebyCode(new Company { Code = sCompany_Code }, accessToken);

            ReportDocument rpt = new ReportDocument();
            // MapPath resolves this path against the current request's location, so the calling
            // page's folder must contain Reports/Views.
            rpt.Load(System.Web.HttpContext.Current.Server.MapPath("./Reports/Views/CRCashList.rpt"));

            DataSet ds = EPayrollSession.Country == "MALAYSIA" ? _bankBALClient.LoadAllCashWithBeneficiaryInfo(accessToken) : _bankBALClient.LoadAllCash(accessToken);
            _bankBALClient.Close();
            _companyBAL.Close();
            // SortBy must name a column of the returned table, or setting the sort throws.
            ds.Tables[0].DefaultView.Sort = globalParams.SortBy + " asc";
            rpt.DataDefinition.FormulaFields["COMPANY"].Text = "'" + sCompany_Code.Replace("'", "''") + "'";
            rpt.DataDefinition.FormulaFields["TITLE"].Text = "'CASH LISTING FOR THE MONTH OF " + getLongPeriod(staticParams.CPeriod.Trim(), true).ToUpper().Replace("'", "''") + "'";
            // QUERY is always the fixed text 'QUERY : ALL' here.
            rpt.DataDefinition.FormulaFields["QUERY"].Text = "'QUERY : ALL'";
            // The user id is quote-escaped and shown without the 'USERID : ' prefix the bank
            // listing uses.
            rpt.DataDefinition.FormulaFields["USERID"].Text = "'" + staticParams.CUserId.Trim().Replace("'", "''") + "'";

            string cycle = string.Empty;
            // Cycle 0 to 10 maps to a label and anything else to empty; the bonus and special
            // suffixes follow, so Cycle 5 with IncludeBonus gives "Full Month /Bonus Period".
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
            if (staticParams.IncludeBonus)
            {
                cycle += " /Bonus Period";
            }
            if (staticParams.IncludeSpecial)
            {
                cycle += " /Special Period";
            }

            rpt.DataDefinition.FormulaFields["CYCLE"].Text = "'" + cycle + "'";

            // Binding the DefaultView passes the rows in the SortBy order set above.
            rpt.SetDataSource(ds.Tables[0].DefaultView);

            // Unlike the bank listing, no decimal parameter is set for this layout.
            rpt.SetParameterValue("Country", EPayrollSession.Country);
            return rpt;
        }
    }
}
