/*
 * Builds the cheque listing report. After looking up the company name and the cheque count, it
 * loads CRCheqList.rpt and fetches cheque rows, with beneficiary info when the country is
 * MALAYSIA. It closes both service clients, then suppresses signature objects as HideSignature and
 * HideSignature2 ask and fills the cycle, company, title, user and count formulas. It sorts by
 * SortBy with BANK_AC_NO read as CHEQNO, and sets the NoDecimal and Country parameters.
 */
using System.Data;
using System.Globalization;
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
    class CheqList : CReport
    {
        private CompanyBALClient _companyBAL = null;
        private BankBALClient _bankBALClient = null;

        /// <summary>
        /// Builds a new token from session values on each call; the company lookup, the cheque
        /// count and the row fetch all use the one token GenerateReport creates.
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
            sCompany_Code = _companyBAL.LoadNamebyCode(new Company { Code = sCompany_Code }, accessToken);
            // The count is fetched while the bank client is still open and formatted with the
            // invariant culture, so its text does not depend on the server's culture settings.
            string empcount = _bankBALClient.ChequeCount(accessToken).ToString(CultureInfo.InvariantCulture);

            ReportDocument rpt = new ReportDocument();
            // MapPath resolves this relative path against the current request's location.
            rpt.Load(System.Web.HttpContext.Current.Server.MapPath("./Reports/Views/CRCheqList.rpt"));

            // The beneficiary-info variant is used only for country MALAYSIA. Both clients are
            // closed right after, so all service data must be fetched before this point.
            DataSet ds = EPayrollSession.Country == "MALAYSIA" ? _bankBALClient.LoadAllChequeWithBeneficiaryInfo(accessToken) : _bankBALClient.LoadAllCheque(accessToken);
            _bankBALClient.Close();
            _companyBAL.Close();

            // Only the exact lowercase "true" hides the first signature and company-stamp objects
            // in Section4; null or "True" leaves them visible.
            if (globalParams.HideSignature == "true")
            {
                rpt.ReportDefinition.Sections["Section4"].ReportObjects["Signature_Label1"].ObjectFormat.EnableSuppress = true;
                rpt.ReportDefinition.Sections["Section4"].ReportObjects["Signature_Line1"].ObjectFormat.EnableSuppress = true;
                rpt.ReportDefinition.Sections["Section4"].ReportObjects["CompStampLabel1"].ObjectFormat.EnableSuppress = true;
                rpt.ReportDefinition.Sections["Section4"].ReportObjects["CompStamp_Line1"].ObjectFormat.EnableSuppress = true;
            }

            // HideSignature2 does the same for the objects numbered 2.
            if (globalParams.HideSignature2 == "true")
            {
                rpt.ReportDefinition.Sections["Section4"].ReportObjects["Signature_Label2"].ObjectFormat.EnableSuppress = true;
                rpt.ReportDefinition.Sections["Section4"].ReportObjects["Signature_Line2"].ObjectFormat.EnableSuppress = true;
                rpt.ReportDefinition.Sections["Section4"].ReportObjects["CompStampLabel2"].ObjectFormat.EnableSuppress = true;
                rpt.ReportDefinition.Sections["Section4"].ReportObjects["CompStamp_Line2"].ObjectFormat.EnableSuppress = true;
            }

            // Cycle 0 to 10 picks a label and other values leave it empty; the suffixes are added
            // afterwards, so Cycle 2 with IncludeSpecial gives "Mid and End Month /Special
            // Period".
            string cycle = string.Empty;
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

            // The label is put in quotes without escaping; each label and suffix above is free of
            // single quotes.
            rpt.DataDefinition.FormulaFields["CYCLE"].Text = "'" + cycle + "'";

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

            // Company name, title and user id have single quotes doubled so each stays one Crystal
            // string literal: A'B becomes 'A''B'.
            rpt.DataDefinition.FormulaFields["COMPANY"].Text = "'" + sCompany_Code.Replace("'", "''") + "'";
            rpt.DataDefinition.FormulaFields["TITLE"].Text = "'CHEQ LISTING FOR THE MONTH OF " + getLongPeriod(staticParams.CPeriod.Trim(), true).ToUpper().Replace("'", "''") + "'";
            rpt.DataDefinition.FormulaFields["USERID"].Text = "'USERID : " + staticParams.CUserId.Trim().Replace("'", "''") + "'";
            // The count is passed as a quoted string, so the layout receives it as text, not as a
            // number.
            rpt.DataDefinition.FormulaFields["EMPCOUNT"].Text = "'" + empcount + "'";

            // A SortBy of "BANK_AC_NO" becomes "CHEQNO asc", and any other column name is used
            // unchanged with " asc" added. The resulting name must be a column of the cheque
            // table, or setting the sort throws.
            ds.Tables[0].DefaultView.Sort = globalParams.SortBy.Replace("BANK_AC_NO", "CHEQNO") + " asc";
            rpt.SetDataSource(ds.Tables[0].DefaultView);

            // A null or empty NoDecimal is sent as "F", so the parameter always receives a value.
            rpt.SetParameterValue("NoDecimal", string.IsNullOrEmpty(EPayrollSession.NoDecimal) ? "F" : EPayrollSession.NoDecimal);
            rpt.SetParameterValue("Country", EPayrollSession.Country);
            return rpt;
        }
    }
}
