/*
 * Builds the TT listing report. It looks up the company name, loads CRTTList.rpt, fetches TT rows
 * (with beneficiary info when the country is MALAYSIA) and closes both service clients. It then
 * suppresses signature objects, renames and sorts the table, and fills the formula fields and
 * cycle label. Finally it binds a table copied from the sorted view and sets Country.
 */
using System.Data;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BankCashCheq.Controllers;
using Lorrerex.eSolution.ePayroll.BankCashCheq.Reports.Controllers.Config;
using Lorrerex.eSolution.ePayroll.BankExport.Controllers;
using Lorrerex.eSolution.ePayroll.CompanyService;
using static MethodsUtil.GlobalMethods;
using CrystalDecisions.CrystalReports.Engine;
using Lorrerex.eSolution.ePayroll.BankService;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.BankCashCheq.Reports.Controllers
{
    class TTList : CReport
    {
        private CompanyBALClient _companyBAL = null;
        private BankBALClient _bankBALClient = null;

        /// <summary>
        /// Each call builds a new token from session values; one token serves both service calls in
        /// GenerateReport.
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
            // The session's trimmed company code is swapped for the company name, which the
            // COMPANY formula shows after quote escaping.
            sCompany_Code = _companyBAL.LoadNamebyCode(new Company { Code = sCompany_Code }, accessToken);

            ReportDocument rpt = new ReportDocument();
            // MapPath resolves this relative path against the current request's location.
            rpt.Load(System.Web.HttpContext.Current.Server.MapPath("./Reports/Views/CRTTList.rpt"));
            // Unlike the bank listing, which picks TT or bank data by PrnType, this always loads
            // TT rows; country MALAYSIA selects the variant with beneficiary info.
            DataSet ds = EPayrollSession.Country == "MALAYSIA" ? _bankBALClient.LoadAllTtWithBeneficiaryInfo(accessToken) : _bankBALClient.LoadAllTt(accessToken);
            _bankBALClient.Close();
            _companyBAL.Close();

            // Only lowercase "true" suppresses a signature block; HideSignature covers the objects
            // numbered 1 and HideSignature2 those numbered 2.
            if (globalParams.HideSignature == "true")
            {
                rpt.ReportDefinition.Sections["Section4"].ReportObjects["Signature_Label1"].ObjectFormat.EnableSuppress = true;
                rpt.ReportDefinition.Sections["Section4"].ReportObjects["Signature_Line1"].ObjectFormat.EnableSuppress = true;
                rpt.ReportDefinition.Sections["Section4"].ReportObjects["CompStampLabel1"].ObjectFormat.EnableSuppress = true;
                rpt.ReportDefinition.Sections["Section4"].ReportObjects["CompStamp_Line1"].ObjectFormat.EnableSuppress = true;
            }

            if (globalParams.HideSignature2 == "true")
            {
                rpt.ReportDefinition.Sections["Section4"].ReportObjects["Signature_Label2"].ObjectFormat.EnableSuppress = true;
                rpt.ReportDefinition.Sections["Section4"].ReportObjects["Signature_Line2"].ObjectFormat.EnableSuppress = true;
                rpt.ReportDefinition.Sections["Section4"].ReportObjects["CompStampLabel2"].ObjectFormat.EnableSuppress = true;
                rpt.ReportDefinition.Sections["Section4"].ReportObjects["CompStamp_Line2"].ObjectFormat.EnableSuppress = true;
            }

            // The table is renamed so the later lookup by "dtTTList" finds it; without the rename
            // that lookup would not find the table.
            ds.Tables[0].TableName = "dtTTList";
            // This sort affects only DefaultView. The report is bound to a copy of the sorted view,
            // so this ordering applies to the rows the report receives.
            ds.Tables[0].DefaultView.Sort = globalParams.SortBy + " asc";

            // Single quotes in company, title and user are doubled so each formula stays one
            // string literal. QUERY is fixed at ALL and USERID has no prefix.
            rpt.DataDefinition.FormulaFields["COMPANY"].Text = "'" + sCompany_Code.Replace("'", "''") + "'";
            rpt.DataDefinition.FormulaFields["TITLE"].Text = "'TT LISTING FOR THE MONTH OF " + getLongPeriod(staticParams.CPeriod.Trim(), true).ToUpper().Replace("'", "''") + "'";
            rpt.DataDefinition.FormulaFields["QUERY"].Text = "'QUERY : ALL'";
            rpt.DataDefinition.FormulaFields["USERID"].Text = "'" + staticParams.CUserId.Trim().Replace("'", "''") + "'";

            string cycle = string.Empty;
            // Cycle 0 to 10 maps to a label and other values to empty; Cycle 9 with both flags set
            // gives "Week 4 /Bonus Period /Special Period".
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

            // The cycle text is quoted without escaping; none of the labels or suffixes contains a
            // single quote.
            rpt.DataDefinition.FormulaFields["CYCLE"].Text = "'" + cycle + "'";

            // Binding a table built from the DefaultView means the report gets the rows in
            // SortBy order, not in table order.
            rpt.SetDataSource(ds.Tables["dtTTList"].DefaultView.ToTable());

            // Country is the only parameter set here.
            rpt.SetParameterValue("Country", EPayrollSession.Country);
            return rpt;
        }
    }
}
