/*
 * Builds the bank or TT listing as a Crystal Reports document. GenerateReport turns the session's
 * company code into a name and picks one of two layouts by the page-break option. It fetches rows
 * from the bank service, then closes both clients. It then fills formula fields, suppresses
 * sections and signature objects from the GlobalParams flags, sets sort fields, binds the sorted
 * DefaultView and sets the Country and Decimal parameters. It uses HttpContext.Current, so it must
 * run inside a web request whose session holds an "EPayrollToken".
 */
using System.Data;
using CrystalDecisions.CrystalReports.Engine;
using Lorrerex.eSolution.ePayroll.BankCashCheq.Controllers;
using Lorrerex.eSolution.ePayroll.BankCashCheq.Reports.Controllers.Config;
using Lorrerex.eSolution.ePayroll.BankExport.Controllers;
using Lorrerex.eSolution.ePayroll.BankService;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.WebUtil;
using static MethodsUtil.GlobalMethods;

namespace Lorrerex.eSolution.ePayroll.BankCashCheq.Reports.Controllers
{
    class BankList : CReport
    {
        /// <summary>
        /// Set from the gParams argument at the start of GenerateReport, so it and gParams refer to
        /// the same object; later steps read through either name.
        /// </summary>
        private GlobalParams _globalParams;
        private BankBALClient _bankBALClient = null;
        private CompanyBALClient _companyBAL = null;

        /// <summary>
        /// Builds a fresh token from session values: SQL server name, company key, employee number
        /// as the user id, encryption flag and country. Both service calls in GenerateReport
        /// receive the same token.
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

        public override ReportDocument GenerateReport(StaticParams staticParams, GlobalParams gParams)
        {
            // The session entry is cast to EPayrollToken and its code trimmed, so the entry and
            // its SCompanyCode must be present for the report to run.
            string sCompany_Code = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.Trim();
            _companyBAL = new CompanyBALClient();
            _bankBALClient = new BankBALClient();
            AccessToken accessToken = GetAccessToken();
            // From here sCompany_Code holds the company name returned by the service, which is
            // what the COMPANY formula shows.
            sCompany_Code = _companyBAL.LoadNamebyCode(new Company { Code = sCompany_Code }, accessToken);

            string query = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryCode.Trim();
            // An empty query code is shown as ALL, so the QUERY field reads 'QUERY : ALL'; a code
            // such as " A1 " is trimmed to "A1" first.
            query = query == "" ? "ALL" : query;

            _globalParams = gParams;
            ReportDocument rpt = new ReportDocument();

            // Only the exact string "True" selects CRBankList2.rpt; "true", null or anything else
            // loads CRBankList.rpt. MapPath resolves the relative path against the current
            // request's location.
            if (_globalParams.PageBrakeGranTotal == "True")
            {
                rpt.Load(System.Web.HttpContext.Current.Server.MapPath("../BankCashCheq/Reports/Views/CRBankList2.rpt"));
            }
            else
            {
                rpt.Load(System.Web.HttpContext.Current.Server.MapPath("../BankCashCheq/Reports/Views/CRBankList.rpt"));
            }

            FieldDefinition myFieldDef;

            // PrnType "TT" selects TT rows and any other value selects bank-export rows; within
            // each, country MALAYSIA selects the variant with beneficiary info. For example,
            // PrnType "TT" with another country calls LoadAllTt.
            DataSet objdtBank = _globalParams.PrnType == "TT" ?
                EPayrollSession.Country == "MALAYSIA" ? _bankBALClient.LoadAllTtWithBeneficiaryInfo(accessToken) : _bankBALClient.LoadAllTt(accessToken) :
                EPayrollSession.Country == "MALAYSIA" ? _bankBALClient.LoadAllBankExportWithBeneficiaryInfo(accessToken) : _bankBALClient.LoadAllBankExport(accessToken);
            _bankBALClient.Close();
            _companyBAL.Close();

            // Formula text must be a Crystal string literal, so values are wrapped in single
            // quotes with embedded quotes doubled: A'B becomes 'A''B'. bankCharges must not be
            // null here, unlike the subtotal flags below.
            rpt.DataDefinition.FormulaFields["BANKCHARGES"].Text = "'" + _globalParams.bankCharges.ToString().Trim().Replace("'", "''") + "'";
            rpt.DataDefinition.FormulaFields["COMPANY"].Text = "'" + sCompany_Code.Replace("'", "''") + "'";
            rpt.DataDefinition.FormulaFields["COMPANY"].Text = "'" + sCompany_Code.Replace("'", "''") + "'";

            if (_globalParams.PrnType == "TT")
            {
                rpt.DataDefinition.FormulaFields["TITLE"].Text = "'TT LISTING FOR THE MONTH OF " + getLongPeriod(staticParams.CPeriod.Trim(), true).ToUpper().Replace("'", "''") + "'";
                rpt.DataDefinition.FormulaFields["isTT"].Text = "'TRUE'";
            }
            else
            {
                rpt.DataDefinition.FormulaFields["TITLE"].Text = "'BANK REPORT FOR THE MONTH OF " + getLongPeriod(staticParams.CPeriod.Trim(), true).ToUpper().Replace("'", "''") + "'";
                rpt.DataDefinition.FormulaFields["isTT"].Text = "''";
            }

            rpt.DataDefinition.FormulaFields["QUERY"].Text = "'QUERY : " + query.Replace("'", "''") + "'";
            rpt.DataDefinition.FormulaFields["USERID"].Text = "'USERID : " + staticParams.CUserId.Trim().Replace("'", "''") + "'";
            // A null subtotal flag becomes an empty string so Replace does not throw; the layout
            // then receives ''.
            rpt.DataDefinition.FormulaFields["PRINTBANKIDGROUP"].Text = "'" + (_globalParams.PrintBankSubTotal ?? string.Empty).Replace("'", "''") + "'";
            rpt.DataDefinition.FormulaFields["PRINTBRANCHGROUP"].Text = "'" + (_globalParams.PrintBranchSubTotal ?? string.Empty).Replace("'", "''") + "'";

            // Maps the cycle number to a label, leaving it empty outside 0 to 10; the suffixes are
            // added either way, so Cycle 1 with both flags gives "End Month /Bonus Period /Special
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
            rpt.DataDefinition.FormulaFields["CYCLE"].Text = "'" + cycle + "'";

            // Only the exact string "false" suppresses the bank group header and shows the page
            // header; null, "False" or "true" show the group header and suppress the page header
            // instead.
            if (_globalParams.PrintBankSubTotal == "false")
            {
                rpt.ReportDefinition.Sections["GroupHeaderSection1"].SectionFormat.EnableSuppress = true;
                rpt.ReportDefinition.Sections["PageHeaderSection1"].SectionFormat.EnableSuppress = false;
            }
            else
            {
                rpt.ReportDefinition.Sections["GroupHeaderSection1"].SectionFormat.EnableSuppress = false;
                rpt.ReportDefinition.Sections["PageHeaderSection1"].SectionFormat.EnableSuppress = true;
            }

            // Only lowercase "true" hides the first signature and company-stamp block in Section4
            // and blanks its two text labels.
            if (_globalParams.HideSignature == "true")
            {
                rpt.ReportDefinition.Sections["Section4"].ReportObjects["Signature_Label1"].ObjectFormat.EnableSuppress = true;
                rpt.ReportDefinition.Sections["Section4"].ReportObjects["Signature_Line1"].ObjectFormat.EnableSuppress = true;
                rpt.ReportDefinition.Sections["Section4"].ReportObjects["CompStampLabel1"].ObjectFormat.EnableSuppress = true;
                rpt.ReportDefinition.Sections["Section4"].ReportObjects["CompStamp_Line1"].ObjectFormat.EnableSuppress = true;
                ((TextObject)rpt.ReportDefinition.ReportObjects["lblCRSignature1"]).Text = "";
                ((TextObject)rpt.ReportDefinition.ReportObjects["lblCRCompStamp1"]).Text = "";
            }

            if (_globalParams.HideSignature2 == "true")
            {
                rpt.ReportDefinition.Sections["Section4"].ReportObjects["Signature_Label2"].ObjectFormat.EnableSuppress = true;
                rpt.ReportDefinition.Sections["Section4"].ReportObjects["Signature_Line2"].ObjectFormat.EnableSuppress = true;
                rpt.ReportDefinition.Sections["Section4"].ReportObjects["CompStampLabel2"].ObjectFormat.EnableSuppress = true;
                rpt.ReportDefinition.Sections["Section4"].ReportObjects["CompStamp_Line2"].ObjectFormat.EnableSuppress = true;
            }

            // The labels numbered 2 and 3 are only touched when CRBankList2.rpt was loaded, and
            // are blanked together with label 1 when HideSignature is "true".
            if (_globalParams.PageBrakeGranTotal == "True")
            {
                if (_globalParams.HideSignature == "true")
                {
                    ((TextObject)rpt.ReportDefinition.ReportObjects["lblCRSignature1"]).Text = "";
                    ((TextObject)rpt.ReportDefinition.ReportObjects["lblCRCompStamp1"]).Text = "";

                    ((TextObject)rpt.ReportDefinition.ReportObjects["lblCRSignature2"]).Text = "";
                    ((TextObject)rpt.ReportDefinition.ReportObjects["lblCRCompStamp2"]).Text = "";

                    ((TextObject)rpt.ReportDefinition.ReportObjects["lblCRSignature3"]).Text = "";
                    ((TextObject)rpt.ReportDefinition.ReportObjects["lblCRCompStamp3"]).Text = "";
                }

            }

            // With both subtotals off, the first sort field becomes the SortBy column, ascending.
            // When PageBrakeGranTotal is "True" or "False", the bank group header stops starting a
            // new page; other values keep the layout's setting.
            if (gParams.PrintBankSubTotal == "false" && gParams.PrintBranchSubTotal == "false")
            {
                myFieldDef = rpt.Database.Tables[0].Fields[gParams.SortBy];
                rpt.DataDefinition.SortFields[0].Field = myFieldDef;
                rpt.DataDefinition.SortFields[0].SortDirection = CrystalDecisions.Shared.SortDirection.AscendingOrder;
                if (gParams.PageBrakeGranTotal == "True")
                    rpt.ReportDefinition.Sections["GroupHeaderSection1"].SectionFormat.EnableNewPageBefore = false;
                if (gParams.PageBrakeGranTotal == "False")
                    rpt.ReportDefinition.Sections["GroupHeaderSection1"].SectionFormat.EnableNewPageBefore = false;
            }
            if (gParams.PrintBankSubTotal == "true" && gParams.PrintBranchSubTotal == "true")
            {
            }
            // With only the bank subtotal on, SortBy goes into the second sort field, leaving the
            // first as the layout defines it. Other flag combinations keep the layout's sort
            // fields.
            if (gParams.PrintBankSubTotal == "true" && gParams.PrintBranchSubTotal == "false")
            {
                myFieldDef = rpt.Database.Tables[0].Fields[gParams.SortBy];
                rpt.DataDefinition.SortFields[1].Field = myFieldDef;
                rpt.DataDefinition.SortFields[1].SortDirection = CrystalDecisions.Shared.SortDirection.AscendingOrder;
            }

            // SortBy must name a column of the returned table, or setting the sort throws; the
            // same name is used to look up the Crystal field above.
            objdtBank.Tables[0].DefaultView.Sort = gParams.SortBy + " asc";

            rpt.SetDataSource(objdtBank.Tables[0].DefaultView);

            rpt.SetParameterValue("Country", EPayrollSession.Country);
            rpt.SetParameterValue("Decimal", EPayrollSession.NoDecimal);

            return rpt;
        }
    }
}
