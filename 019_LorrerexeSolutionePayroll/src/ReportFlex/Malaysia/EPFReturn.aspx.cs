/*
 * Lets the user pick an employer EPF account and download the filled EPFReturn template (Form A)
 * as PDF or Excel. The account list is bound from the statutory service with pipe-separated
 * values: field 0 is the company code and field 2 the account number. Page_Load and the selection
 * handler fill the Borang A number from the account and the following month. Each export calls
 * CreateReport, which first calls LoadData. GetEPFReturnReport returns the data set and, through
 * out parameters, the company name, employee total and page count that CreateReport then places on
 * the template.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using EPayrollServiceLib = Lorrerex.eSolution.ePayroll.ReportService;
using EPayrollBO = Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;
using System.IO;
using FlexCel.XlsAdapter;
using FlexCel.Core;
using FlexCel.Report;
using System.Linq;
using FlexCel.Render;
using FlexCel.Pdf;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.ReportService;
using Lorrerex.eSolution.ePayroll.StatutoryService;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public class EPFReturn : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        public enum ReportFormat { Excel = 1, PDF = 2 };
        private DataSet ds;
        private string companyName;
        /// <summary>
        /// page, totalEmp and companyName are set only by LoadData's out parameters, so they hold
        /// values only after LoadData has run in the same request.
        /// </summary>
        private int page;
        private int totalEmp;

        protected HtmlForm form1;
        protected Label lblErrUserProfileSetup;
        protected Label lblMsgUserProfileSetup;
        protected Label labCompanyAndEPF;
        protected DropDownList ddlCompanyAndEPF;
        protected RequiredFieldValidator rfvCompanyAndEPF;
        protected DropDownList ddlSortBy;
        protected TextBox txtNoBorangA;
        protected TextBox txtChequeNo;
        protected TextBox txtBankBranch;
        protected CheckBox chkIncludeEPF;
        protected CheckBox chkPrintEPF;
        protected Button btnPDF;
        protected Button btnExcel;
        protected HtmlInputHidden TokenValue;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                labCompanyAndEPF.Text = "EPF Account No.";
                rfvCompanyAndEPF.Text = "Choose EPF Account No.";
                ddlCompanyAndEPF_DataBind();

                // The list has one item only when exactly one account exists, and that item is
                // then already selected.
                if (ddlCompanyAndEPF.Items.Count == 1 && !string.IsNullOrEmpty(ddlCompanyAndEPF.SelectedValue))
                {
                    string epfAccNo = ddlCompanyAndEPF.SelectedValue.Split('|')[2].ToString().Trim();

                    // Takes the year within the century and the next month from the yyyyMM period,
                    // padding 2 to 9 to two digits. 202403 gives 24 and 04, and 202412 rolls over
                    // below to 25 and 01.
                    int year = int.Parse(LoginSession.Period.Substring(2, 2));
                    string month = (int.Parse(LoginSession.Period.Substring(4, 2)) + 1).ToString();
                    if (month == "2")
                        month = "02";
                    else if (month == "3")
                        month = "03";
                    else if (month == "4")
                        month = "04";
                    else if (month == "5")
                        month = "05";
                    else if (month == "6")
                        month = "06";
                    else if (month == "7")
                        month = "07";
                    else if (month == "8")
                        month = "08";
                    else if (month == "9")
                        month = "09";

                    if (month == "13")
                    {
                        year++;
                        month = "01";
                    }

                    if (epfAccNo.Length > 16)
                    {
                        // Keeps at most 16 characters of the account number before the year and
                        // month are appended.
                        epfAccNo = epfAccNo.Substring(0, 16);
                        txtNoBorangA.Text = epfAccNo + year.ToString() + month;
                    }
                    else
                    {
                        txtNoBorangA.Text = epfAccNo + year.ToString() + month;
                    }
                }
            }
        }

        #region Function

        /// <summary>
        /// Neither button checks the selection here. ExportReport expects a selected value with at
        /// least three pipe-separated fields, which the placeholder's empty value does not have.
        /// </summary>
        protected void btnPDF_Click(object sender, EventArgs e)
        {
            ExportReport(EPFReturn.ReportFormat.PDF);
        }
        protected void btnExcel_Click(object sender, EventArgs e)
        {
            ExportReport(EPFReturn.ReportFormat.Excel);
        }

        /// <summary>
        /// Loads the data, opens the template, sets the single values and then runs the report in
        /// place on xls. LoadData must come before the SetValue calls because it fills page,
        /// totalEmp and companyName.
        /// </summary>
        private ExcelFile CreateReport()
        {
            var xls = new XlsFile(true);
            var templateFilePath = GetGenerateFilename;

            // A using declaration: the report object is disposed when the method returns, after
            // Run has filled xls.
            using var flexCelReport = new FlexCelReport();
            DataSet ds = new DataSet();
            ds = LoadData();

            xls.Open(MapPath(templateFilePath));
            flexCelReport.AddTable(ds);

            int yy = int.Parse(LoginSession.Period.Substring(0, 4));
            int mm = int.Parse(LoginSession.Period.Substring(4, 2));

            // AddMonths handles the change of year. 202412 gives January 2025, so AdvPeriod is
            // 01/2025 and AdvDate is 15/01/25, while 202403 gives 04/2024 and 15/04/24.
            DateTime nextMonth = (new DateTime(yy, mm, 1)).AddMonths(1);
            string estimatedDate = "15/" + nextMonth.Month.ToString().PadLeft(2, '0') + "/" + nextMonth.Year.ToString().Substring(2, 2);

            flexCelReport.SetValue("PrintDate", DateTime.Now.Date.ToString("dd/MM/yyyy"));
            flexCelReport.SetValue("AdvPeriod", nextMonth.Month.ToString().PadLeft(2, '0') + "/" + nextMonth.Year.ToString());
            flexCelReport.SetValue("AdvDate", estimatedDate);
            flexCelReport.SetValue("Page", page);
            flexCelReport.SetValue("NoBorangA", txtNoBorangA.Text.Trim());
            flexCelReport.SetValue("ChequeNo", txtChequeNo.Text.Trim());
            flexCelReport.SetValue("TotalEmp", totalEmp);
            flexCelReport.SetValue("CompanyName", companyName);
            flexCelReport.SetValue("EPFAccNo", ddlCompanyAndEPF.SelectedValue.Split('|')[2].ToString());
            flexCelReport.Run(xls);
            return xls;
        }

        /// <summary>
        /// Binds the account list the same way as on the diskette page but keeps no copy of the
        /// pairs. A placeholder is added unless exactly one account came back.
        /// </summary>
        private void ddlCompanyAndEPF_DataBind()
        {

            EPayrollBO.AccessTokenDB accessToken = GetAccessTokenDB();

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("Country", EPayrollSession.Country);
            param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());

            IStatutoryBAL svc = new StatutoryBALClient();

            DataTable dt = svc.Statutory_Get_Various_Fields_By_Param(accessToken, param);

            if (dt.Rows.Count != 0)
            {
                ddlCompanyAndEPF.DataTextField = "CFundNo_CompName";
                ddlCompanyAndEPF.DataValueField = "DataValueField";
                ddlCompanyAndEPF.DataSource = dt;
                ddlCompanyAndEPF.DataBind();
            }

            if (dt.Rows.Count != 1) //So that the Auto select company scenario can be reflected
            {
                ddlCompanyAndEPF.Items.Insert(0, new ListItem("-PLEASE SELECT-", string.Empty));
            }
        }

        private string GetGenerateFilename
        {
            get
            {
                return "Templates/EPFReturn.xlsx";
            }
        }

        /// <summary>
        /// Streams the workbook as a PDF of the first sheet or, for any other format, as the
        /// autofitted xlsx. Response.End ends the request after the file and the fileDownloadToken
        /// cookie are written.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = CreateReport();

            using (MemoryStream ms = new MemoryStream())
            {
                switch (reportFormat)
                {
                    case EPFReturn.ReportFormat.PDF:
                        using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                        {
                            // ReplaceAllFonts makes the PDF use its standard fonts instead of the
                            // workbook's. ActiveSheet 1 is the first sheet, the one ExportSheet
                            // writes.
                            pdf.FontMapping = TFontMapping.ReplaceAllFonts;
                            xls.ActiveSheet = 1;

                            pdf.Workbook = xls;
                            pdf.BeginExport(ms);
                            pdf.ExportSheet();
                            pdf.EndExport();

                            ms.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=EPFReturn_Form_A.pdf");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = Encoding.UTF8;
                            Response.ContentType = "application/pdf";

                            Response.BinaryWrite(ms.ToArray());

                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                            Response.Flush();
                            Response.End();
                        }
                        break;
                    default:
                        xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                        xls.Save(ms);

                        ms.Position = 0;
                        Response.Clear();
                        Response.AddHeader("Content-Disposition", "attachment; filename=EPFReturn_Form_A.xlsx");
                        Response.AddHeader("Content-Length", ms.Length.ToString());
                        Response.ContentEncoding = Encoding.UTF8;
                        Response.ContentType = "application/ms-excel";

                        Response.BinaryWrite(ms.ToArray());

                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                        Response.Flush();
                        Response.End();
                        break;
                }
            }
        }

        private DataSet LoadData()
        {
            ds = new DataSet();
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("Period", LoginSession.Period);
            // Query leaves out the wage-hiding clause while QueryForTotalEPF includes it, so the
            // service receives both forms of the filter.
            param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery());
            param.Add("QueryForTotalEPF", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());
            param.Add("IsHideWage", (Session["EPayrollToken"] as EPayrollToken).SIsWageHIde);
            param.Add("WQuery", (Session["EPayrollToken"] as EPayrollToken).WQUERY);
            // SortBy comes from ddlSortBy. The two flags below carry the checkboxes, with
            // chkVoluntaryOnly taken from chkPrintEPF.
            param.Add("SortBy", ddlSortBy.SelectedValue);
            param.Add("PayCode", "EPF_EMP");
            param.Add("COMPANYCODE", ddlCompanyAndEPF.SelectedValue.Split('|')[0]);
            param.Add("EmployerEPFAccountNo", ddlCompanyAndEPF.SelectedValue.Split('|')[2]);
            param.Add("chkIncludeVoluntary", chkIncludeEPF.Checked);
            param.Add("chkVoluntaryOnly", chkPrintEPF.Checked);

            IReportBAL svc = new ReportBALClient();

            EPayrollBO.AccessTokenDB accessToken = GetAccessTokenDB();

            // Besides returning the data set, this call sets companyName, totalEmp and page
            // through out parameters.
            return svc.GetEPFReturnReport(out companyName, out totalEmp, out page, param, accessToken);
        }

        #endregion

        /// <summary>
        /// Rebuilds the Borang A number after each account change, the same way as Page_Load.
        /// Selecting the placeholder clears it.
        /// </summary>
        protected void ddlCompanyAndEPF_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(ddlCompanyAndEPF.SelectedValue))
            {
                string epfAccNo = ddlCompanyAndEPF.SelectedValue.Split('|')[2].ToString().Trim();

                int year = int.Parse(LoginSession.Period.Substring(2, 2));
                string month = (int.Parse(LoginSession.Period.Substring(4, 2)) + 1).ToString();
                if (month == "2")
                    month = "02";
                else if (month == "3")
                    month = "03";
                else if (month == "4")
                    month = "04";
                else if (month == "5")
                    month = "05";
                else if (month == "6")
                    month = "06";
                else if (month == "7")
                    month = "07";
                else if (month == "8")
                    month = "08";
                else if (month == "9")
                    month = "09";

                if (month == "13")
                {
                    year++;
                    month = "01";
                }

                if (epfAccNo.Length > 16)
                {
                    epfAccNo = epfAccNo.Substring(0, 16);
                    txtNoBorangA.Text = epfAccNo + year.ToString() + month;
                }
                else
                {
                    txtNoBorangA.Text = epfAccNo + year.ToString() + month;
                }
            }
            else
            {
                txtNoBorangA.Text = "";
            }
        }
    }
}
