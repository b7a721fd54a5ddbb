/*
 * Builds a zakat payment submission form as Excel or PDF. On first load the page sets its labels,
 * fills the zakat account list from the statutory service and the zakat code list from the bank
 * submission service, adds a fixed branch list, and defaults the print date to today. Either
 * export button calls CreateReport, which packs the selections and the previous pay period into
 * one parameter dictionary. CreateReport then picks a template by branch code, loads the data set
 * through the report service and fills the template. ExportReport streams the workbook or its PDF
 * rendering and ends the response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FlexCel.Render;
using FlexCel.Report;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BankSubmissionService;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.ReportService;
using Lorrerex.eSolution.ePayroll.StatutoryService;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class ZAKATFormSubmission : EPayrollBasePage
    {
        /// <summary>
        /// Chosen by the PDF and Excel buttons; ExportReport switches on it.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Setup runs only on the first request, so postbacks keep the chosen account, code,
            // branch and typed fields.
            if (!IsPostBack)
            {

                labZakatAccount.Text = "Zakat Account No";
                labZakatBranch.Text = "Zakat Branch";
                labChequeNo.Text = "Cheque No";
                labBankName.Text = "Bank Name";
                labPrintDate.Text = "Print Date";
                labBranchName.Text = "Branch Name";
                labBranchAddrs1.Text = "Branch Address 1";
                labBranchAddrs2.Text = "Branch Address 2";
                labZakatCode.Text = "Zakat Code";
                labSortBy.Text = "Sort By";
                rfvZakatAccount.Text = "Choose ZAKAT Account No.";
                rfvZakatBranch.Text = "Choose ZAKAT Branch";


                ddlZakatAccount_DataBind();
                ddlZakatCode_DataBind();
                ddlZakatBranch_DataBind();

                // Today's date in dd/MM/yyyy; it only reaches the form for the SGR branch.
                txtPrintDate.Text = DateTime.Now.ToString("dd/MM/yyyy");

            }
        }

        protected void btnPDF_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }

        protected void btnExcel_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        /// <summary>
        /// CreateReport here always returns a workbook, so both branches use it without a null
        /// check, even when the Report table is empty.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            FlexCel.Core.ExcelFile xls = CreateReport();

            using (System.IO.MemoryStream xlsMemoryStream = new System.IO.MemoryStream())
            {
                switch (reportFormat)
                {
                    case (ReportFormat.Excel):
                        // Rows are autofitted across the workbook with adjustment factor 1 before
                        // saving.
                        xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));

                        xls.Save(xlsMemoryStream);
                        xlsMemoryStream.Position = 0;
                        Response.Clear();
                        Response.AddHeader("Content-Disposition", "attachment; filename=BORANG_BAYARAN_SKIM_BERKAT.xlsx");
                        Response.AddHeader("Content-Length", xlsMemoryStream.Length.ToString());
                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                        Response.ContentType = "application/ms-excel";
                        Response.BinaryWrite(xlsMemoryStream.ToArray());
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                        Response.Flush();
                        Response.End();

                        break;
                    case (ReportFormat.PDF):

                        using (FlexCelPdfExport pdfReport = new FlexCelPdfExport())
                        {

                            // The PDF is laid out on A4 with all fonts replaced by the exporter's
                            // substitutes; only the first sheet is exported, because ExportSheet
                            // writes the active sheet.
                            FlexCel.Core.TPaperSize pageSize = FlexCel.Core.TPaperSize.A4;
                            pdfReport.PageSize = new FlexCel.Core.TPaperDimensions(pageSize);
                            pdfReport.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                            xls.ActiveSheet = 1;
                            pdfReport.Workbook = xls;
                            pdfReport.BeginExport(xlsMemoryStream);
                            pdfReport.ExportSheet();
                            pdfReport.EndExport();
                            xlsMemoryStream.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=BORANG_BAYARAN_SKIM_BERKAT.pdf");
                            Response.AddHeader("Content-Length", xlsMemoryStream.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/pdf";
                            Response.BinaryWrite(xlsMemoryStream.ToArray());
                            // Echoes the TokenValue field as a fileDownloadToken cookie, then ends
                            // the response so nothing else is written.
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.Flush();
                            Response.End();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Builds the parameters, chooses the template from BRANCH_CODE, loads data and fills the
        /// template. The account value is split on '|' and must have at least ten parts: part 0 is
        /// the company code, part 1 the company name and part 9 the zakat number.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport()
        {
            FlexCel.XlsAdapter.XlsFile xlsReport = new FlexCel.XlsAdapter.XlsFile(true);

            Dictionary<string, object> param = new Dictionary<string, object>();

            // Derives the previous pay period by stepping back one month from the first day of the
            // login year and month. Month 1 of year Y gives month 12 of Y-1, and month 3 gives 02
            // of Y, since the '0#' format pads months to two digits. PREV_PERIOD is then the year
            // followed by that month.
            DateTime dtTodaydate = new DateTime(Convert.ToInt32(LoginSession.Year), Convert.ToInt32(LoginSession.Month), 1);
            DateTime dtPrevDate = dtTodaydate.AddMonths(-1);
            string strPrevMonths = dtPrevDate.Month.ToString("0#");
            int iPrevYear = dtPrevDate.Year;
            string strPrevPeriod = iPrevYear.ToString() + strPrevMonths.ToString();


            param.Add("LoginMonth", LoginSession.Month);
            param.Add("LoginPeriod", LoginSession.Period);
            param.Add("LoginYear", LoginSession.Year);
            param.Add("LoginUserId", EPayrollSession.sUserId);
            param.Add("ProfileCode", EPayrollSession.sProfileID);
            param.Add("CompanyCode", ddlZakatAccount.SelectedValue.Split('|')[0]);
            param.Add("CompanyName", ddlZakatAccount.SelectedValue.Split('|')[1]);
            param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());
            param.Add("GenerateType", "ZAKAT");
            param.Add("BRANCH_CODE", ddlZakatBranch.SelectedValue);
            param.Add("PREV_PERIOD", strPrevPeriod);
            param.Add("IsHideWage", (Session["EPayrollToken"] as EPayrollToken).SIsWageHIde);
            // The cycle filter is fixed to all nine cycle codes; this page offers no cycle choice.
            param.Add("CYCLE", "E,M,B,S,1,2,3,4,5");
            param.Add("CZAKAT_NO", ddlZakatAccount.SelectedValue.Split('|')[9].ToString());
            param.Add("ZAKAT_CODE", ddlZakatCode.SelectedValue);

            string gereratefilename = GetGenerateFilename(param);

            using (FlexCelReport flexReport = new FlexCelReport())
            {

                // The data set must contain Addresses, Report, GrandTotal and ZAKAT_ACC tables;
                // Addresses and ZAKAT_ACC are read at row 0 whether or not the report has rows.
                DataSet dsMasterData = LoadData(param);

                string strCompanyAddress1 = dsMasterData.Tables["Addresses"].Rows[0]["Address1"].ToString().Trim();
                string strCompanyAddress2 = dsMasterData.Tables["Addresses"].Rows[0]["Address2"].ToString().Trim();
                string strCompanyAddress3 = dsMasterData.Tables["Addresses"].Rows[0]["Address3"].ToString().Trim();
                string dataCount = "";
                string grandTotal = "0.00";
                // With report rows, the grand total is the Total of the last GrandTotal row; with
                // none it stays 0.00.
                if (dsMasterData.Tables["Report"].Rows.Count > 0)
                {
                    int num = dsMasterData.Tables["GrandTotal"].Rows.Count;
                    grandTotal = dsMasterData.Tables["GrandTotal"].Rows[num - 1]["Total"].ToString().Trim();

                }

                // dataCount is the number of report rows as text, or 0 when there are none.
                if (dsMasterData.Tables["Report"].Rows.Count > 0)
                {
                    dataCount = dsMasterData.Tables["Report"].Rows.Count.ToString().Trim();
                }
                else
                {
                    dataCount = "0";
                }


                xlsReport.Open(MapPath(gereratefilename));
                flexReport.AddTable(dsMasterData);
                flexReport.SetValue("ChequeNo", txtChequeNo.Value.Trim());
                flexReport.SetValue("BankName", txtBankName.Value.Trim());
                flexReport.SetValue("CompanyName", ddlZakatAccount.SelectedValue.Split('|')[1].Trim());
                // The CompanyCode header shows the zakat account from ZAKAT_ACC, not the company
                // code sent to the service.
                flexReport.SetValue("CompanyCode", dsMasterData.Tables["ZAKAT_ACC"].Rows[0]["ZakatAcc"].ToString().Trim());
                flexReport.SetValue("CompanyAddress1", strCompanyAddress1);
                flexReport.SetValue("CompanyAddress2", strCompanyAddress2);
                flexReport.SetValue("CompanyAddress3", strCompanyAddress3);
                flexReport.SetValue("MonthYear", LoginSession.Month.Trim() + "/" + LoginSession.Year.Trim());
                flexReport.SetValue("dataCount", (dataCount));
                // Convert.ToDecimal parses the grand total text, so a Total of 1234.50 becomes the
                // decimal 1234.50; the Total must therefore be numeric text.
                flexReport.SetValue("GTOTAL", Convert.ToDecimal(string.Format("{0:F2}", grandTotal)));


                // Branch-specific header fields: SGR gets the print date, USRDFN gets the typed
                // branch name and two address lines, and WP gets neither.
                if (param["BRANCH_CODE"].ToString() == "SGR")
                {
                    flexReport.SetValue("PrintDate", txtPrintDate.Text.Trim());
                }
                else if (param["BRANCH_CODE"].ToString() == "USRDFN")
                {
                    flexReport.SetValue("BranchName", txtBranchName.Value.Trim());
                    flexReport.SetValue("BranchAddress1", txtBranchAddrs1.Value.Trim());
                    flexReport.SetValue("BranchAddress2", txtBranchAddrs2.Value.Trim());
                }

                flexReport.Run(xlsReport);

                return xlsReport;
            }
        }

        /// <summary>
        /// With exactly one row no placeholder is added, so the only account is preselected;
        /// otherwise an empty placeholder comes first.
        /// </summary>
        private void ddlZakatAccount_DataBind()
        {
            AccessTokenDB param1 = GetAccessTokenDB();

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("Country", EPayrollSession.Country);
            param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());

            StatutoryService.IStatutoryBAL tcl1 = new StatutoryService.StatutoryBALClient();
            DataTable dt = tcl1.Statutory_Get_Various_Fields_By_Param(param1, param);
            if (dt.Rows.Count != 0)
            {
                ddlZakatAccount.DataTextField = "CZakatNo_CompName";
                ddlZakatAccount.DataValueField = "DataValueField";
                ddlZakatAccount.DataSource = dt;
                ddlZakatAccount.DataBind();
            }
            if (dt.Rows.Count != 1)
            {
                ddlZakatAccount.Items.Insert(0, new ListItem("-PLEASE SELECT-", string.Empty));
            }
        }

        /// <summary>
        /// Loads zakat allowances for the login year, requested with IS_BANKSUB set to Z. No
        /// placeholder is added, so the first code is selected by default, and the table is
        /// disposed after DataBind has filled the list items.
        /// </summary>
        private void ddlZakatCode_DataBind()
        {
            AccessTokenDB param1 = GetAccessTokenDB();

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("IS_BANKSUB", "Z");
            param.Add("LoginYear", LoginSession.Year);

            BankSubmissionService.IBankSubmissionBAL tcl1 = new BankSubmissionService.BankSubmissionBALClient();
            DataTable dt = tcl1.GetZakatAllowance(param, param1);
            using (DataTable ZakatType = dt)
            {
                ddlZakatCode.DataSource = ZakatType;
                ddlZakatCode.DataBind();
            }
        }

        /// <summary>
        /// Fixed branch list with Selangor first and so selected by default; the codes SGR, WP and
        /// USRDFN drive the template and header choices.
        /// </summary>
        private void ddlZakatBranch_DataBind()
        {
            ddlZakatBranch.Items.Insert(0, new ListItem("Selangor", "SGR"));
            ddlZakatBranch.Items.Insert(1, new ListItem("W.Persekutuan", "WP"));
            ddlZakatBranch.Items.Insert(2, new ListItem("User Define", "USRDFN"));
        }

        /// <summary>
        /// Maps the branch code to a template: SGR and WP each have their own, while USRDFN or any
        /// other code falls back to the user-defined template.
        /// </summary>
        string GetGenerateFilename(Dictionary<string, object> param)
        {
            if (param["BRANCH_CODE"].ToString() == "SGR")
            {
                return "Templates/BORANG_BAYARAN_SKIM_BERKAT.xlsx";
            }
            else if (param["BRANCH_CODE"].ToString() == "WP")
            {
                return "Templates/BORANG_POTONG_GAJI_MAJIKAN.xlsx";
            }
            else if (param["BRANCH_CODE"].ToString() == "USRDFN")
            {
                return "Templates/ZAKAT_USER_DEFINE.xlsx"; 
            }
            else
            {
                return "Templates/ZAKAT_USER_DEFINE.xlsx";
            }


        }

        /// <summary>
        /// Fetches the form data set from the report service using the parameter dictionary built
        /// by CreateReport.
        /// </summary>
        private DataSet LoadData(Dictionary<string, object> param)
        {
            IReportBAL tcl = new ReportBALClient();
            AccessTokenDB param1 = GetAccessTokenDB();
            DataSet ds = tcl.GetZakatFormSubmission(param, param1);

            return ds;
        }
    }
}
