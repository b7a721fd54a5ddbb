/*
 * Builds the overtime comparison report download: on first load it fills the filter lists from the
 * code, company and report services, and on the Excel button postback it turns the date range and
 * filter choices into a ReportUtility. That object, with the session query, goes to the report
 * service, and the returned DataSet fills a FlexCel template workbook. The workbook is then
 * streamed back as an attachment. The access tokens and query are set in Page_Load on every
 * request because both the binding and the export use them, and GetPageValue must fill reportUtil
 * before ExportReport reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.IO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.PeriodService;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.ReportService;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.Render;
using FlexCel.XlsAdapter;
using System.Web.UI.HtmlControls;
using System.Drawing.Printing;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class OTComparison : EPayrollBasePage
    {
        private User user = new User();
        private Query query = new Query();

        private Cycle cycle = new Cycle();
        private Code code = new Code();

        private EmployeeBALClient employeeBAL = new EmployeeBALClient();
        private CompanyBALClient companyBAL = new CompanyBALClient();
        private PeriodBALClient periodBAL = new PeriodBALClient();
        private ReportBALClient ReportBAL = new ReportBALClient();

        List<Period> periodlst = new List<Period>();
        List<Employee> emplst = new List<Employee>();
        List<Department> deplst = new List<Department>();

        private BO.AccessTokenDB accesstokenDB;
        private BO.AccessToken accesstoken;
        private Period periodObj;
        private ReportUtility reportUtil;
        private CodeService.CodeBALClient codeBAL;

        /// <summary>
        /// Tokens and query strings are rebuilt on every request, postbacks included, because the
        /// export runs on a postback and needs them; the lists are bound only on the first load so
        /// a postback does not rebind them over the user's choices.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();
            accesstokenDB = GetAccessTokenDB();
            query.XQuery = EPayrollSession.XQuery;
            query.UQuery = Adapters.ReportEngine.UQuery();
            if (this.IsPostBack == false)
            {
                periodObj = new Period();
                periodObj.Value = LoginSession.Period;

                BindDDL();
            }
        }

        protected void BindDDL()
        {
            BindDepartment();
            BindCostCenter();
            BindDivision();
            BindSection();
            BindCategory();
            BindOccupation();
            BindCompany();
            BindOrderby();
        }

        /// <summary>
        /// Each Bind method builds a fresh Code filter with the same IsActive value and a different
        /// category code, then binds the first table returned by the code service to one
        /// multi-select list, showing [DESC] and submitting CODE.
        /// </summary>
        protected void BindDepartment()
        {
            code = new Code();
            code.IsActive = -1;
            code.Category.Code = "DEP";

            codeBAL = new CodeService.CodeBALClient();

            mtsddlDepartment.TextFieldName = "[DESC]";
            mtsddlDepartment.ValueFieldName = "CODE";
            mtsddlDepartment.DataBind(codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
        }

        protected void BindCostCenter()
        {
            code = new Code();
            code.IsActive = -1;
            code.Category.Code = "CST";

            codeBAL = new CodeService.CodeBALClient();
            mtsddlCostCentre.TextFieldName = "[DESC]";
            mtsddlCostCentre.ValueFieldName = "CODE";
            mtsddlCostCentre.DataBind(codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
        }

        protected void BindDivision()
        {
            code = new Code();
            code.IsActive = -1;
            code.Category.Code = "DIV";

            codeBAL = new CodeService.CodeBALClient();
            mtsddlDivision.TextFieldName = "[DESC]";
            mtsddlDivision.ValueFieldName = "CODE";
            mtsddlDivision.DataBind(codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
        }

        protected void BindSection()
        {
            code = new Code();
            code.IsActive = -1;
            code.Category.Code = "SEC";

            codeBAL = new CodeService.CodeBALClient();
            mtsddlSection.TextFieldName = "[DESC]";
            mtsddlSection.ValueFieldName = "CODE";
            mtsddlSection.DataBind(codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
        }

        protected void BindCategory()
        {
            code = new Code();
            code.IsActive = -1;
            code.Category.Code = "CAT";

            codeBAL = new CodeService.CodeBALClient();
            mtsddlCategory.TextFieldName = "[DESC]";
            mtsddlCategory.ValueFieldName = "CODE";
            mtsddlCategory.DataBind(codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
        }

        protected void BindOccupation()
        {
            code = new Code();
            code.IsActive = -1;
            code.Category.Code = "OCU";

            codeBAL = new CodeService.CodeBALClient();
            mtsddlOccupation.TextFieldName = "[DESC]";
            mtsddlOccupation.ValueFieldName = "CODE";
            mtsddlOccupation.DataBind(codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
        }

        /// <summary>
        /// Company entries are shown as name followed by code in brackets, built by a DataColumn
        /// expression rather than by looping over rows.
        /// </summary>
        protected void BindCompany()
        {
            CompanyBALClient companyBAL = new CompanyBALClient();

            mtsddlCompany.TextFieldName = "Show";
            mtsddlCompany.ValueFieldName = "CompanyCode";

            DataTable dt = companyBAL.LoadCodeandName(accesstoken).Tables[0];
            DataColumn dcconcat = dt.Columns.Add("Show");
            // Uses column 1 as the name and column 0 as the code, so it depends on that column
            // order; a row with name X and code 01 shows as "X [01]".
            dcconcat.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";

            mtsddlCompany.DataBind(dt);

        }

        private void BindOrderby()
        {
            ReportBAL = new ReportBALClient();
            ddlOrderBy.DataTextField = "Desc";
            ddlOrderBy.DataValueField = "Value";
            ddlOrderBy.DataSource = ReportBAL.GroupType(accesstoken).Tables[0];
            ddlOrderBy.DataBind();
        }

        /// <summary>
        /// Fills the reportUtil field that ExportReport reads. It returns false, after showing a
        /// warning, only when a date box is empty. Otherwise it returns true.
        /// </summary>
        private bool GetPageValue()
        {
            bool isValid = true;

            reportUtil = new BO.ReportUtility();

            reportUtil.ReportName = "OT COMPARISON";
            reportUtil.PERIODFROMTO = LoginSession.Period;

            if (txtDateFrom.Text == "" || txtDateTo.Text == "")
            {
                MsgBoxPayroll(this, MessageIcon.Warning, "Date is not allow to empty.", false, null);
                return false;
            }

            // Both dates are normalised to yyyy-MM-dd whatever format was typed; text that
            // Convert.ToDateTime cannot parse throws here instead of returning false.
            reportUtil.PeriodFrom = Convert.ToDateTime(txtDateFrom.Text).ToString("yyyy-MM-dd");
            reportUtil.PeriodTo = Convert.ToDateTime(txtDateTo.Text).ToString("yyyy-MM-dd"); ;

            // An empty selection in any filter list is replaced by calling ClickOnCheckAll(true)
            // before Value is read again below, so no filter reaches the report service blank from
            // an unchecked list.
            if (string.IsNullOrEmpty(mtsddlDepartment.Value))
                mtsddlDepartment.ClickOnCheckAll(true);

            if (string.IsNullOrEmpty(mtsddlCostCentre.Value))
                mtsddlCostCentre.ClickOnCheckAll(true);

            if (string.IsNullOrEmpty(mtsddlDivision.Value))
                mtsddlDivision.ClickOnCheckAll(true);

            if (string.IsNullOrEmpty(mtsddlSection.Value))
                mtsddlSection.ClickOnCheckAll(true);

            if (string.IsNullOrEmpty(mtsddlCategory.Value))
                mtsddlCategory.ClickOnCheckAll(true);

            if (string.IsNullOrEmpty(mtsddlOccupation.Value))
                mtsddlOccupation.ClickOnCheckAll(true);

            if (string.IsNullOrEmpty(mtsddlCompany.Value))
                mtsddlCompany.ClickOnCheckAll(true);

            reportUtil.DEPFROMTO = ToQuotedList(mtsddlDepartment.Value);
            reportUtil.CSTFROMTO = ToQuotedList(mtsddlCostCentre.Value);
            reportUtil.DIVFROMTO = ToQuotedList(mtsddlDivision.Value);
            reportUtil.SECFROMTO = ToQuotedList(mtsddlSection.Value);
            reportUtil.CATFROMTO = ToQuotedList(mtsddlCategory.Value);
            reportUtil.OCUFROMTO = ToQuotedList(mtsddlOccupation.Value);
            reportUtil.Company = ToQuotedList(mtsddlCompany.Value);
            reportUtil.profilecode = "DEFAULT";

            reportUtil.OrderBy = ddlOrderBy.SelectedValue;


            return isValid;
        }

        /// <summary>
        /// Turns a comma-separated value into the inside of a quoted SQL-style list without the
        /// outer quotes. It doubles single quotes first and then turns each comma into ','. For
        /// example, D1,D2 becomes D1','D2, and O'B becomes O''B.
        /// </summary>
        private static string ToQuotedList(string value)
        {
            return value.Replace("'", "''").Replace(",", "','");
        }

        /// <summary>
        /// Reads the company code from the EPayrollToken in session, upper-cases it and asks the
        /// company service for that company's name. That name fills the report header.
        /// </summary>
        protected string GetCompanyName()
        {
            CompanyBALClient companyBAL = new CompanyBALClient();
            Company company = new Company();

            company.Code = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().ToUpper();

            return companyBAL.LoadNamebyCode(company, accesstoken);
        }

        /// <summary>
        /// Relative path to the template workbook; ExportReport resolves it with MapPath.
        /// </summary>
        private string GetFileName()
        {
            string sFileName;
            sFileName = "../upload/reportflex/OTComparison.xls";

            return sFileName;
        }

        /// <summary>
        /// Splits the login period into year and month for the title. For a six-character yyyyMM
        /// period, the first Substring keeps the first four characters as the year and the second
        /// keeps the last two as the month. A month of 3 yields "MARCH" followed by the year, and a
        /// month number outside 1 to 12 leaves only a leading space before the year.
        /// </summary>
        private string GetMonthAndYear()
        {
            string strPeriod = LoginSession.Period.ToStringTrim();
            string stryear = strPeriod.Substring(0, strPeriod.Length - 2);
            string strMonth = strPeriod.Substring(4, strPeriod.Length - 4);
            int intMonth = int.Parse(strMonth);
            switch (intMonth)
            {
                case 1:
                    strMonth = "JANUARY";
                    break;
                case 2:
                    strMonth = "FEBRUARY ";
                    break;
                case 3:
                    strMonth = "MARCH";
                    break;
                case 4:
                    strMonth = "APRIL";
                    break;
                case 5:
                    strMonth = "MAY";
                    break;
                case 6:
                    strMonth = "JUNE";
                    break;
                case 7:
                    strMonth = "JULY";
                    break;
                case 8:
                    strMonth = "AUGUST";
                    break;
                case 9:
                    strMonth = "SEPTEMBER";
                    break;
                case 10:
                    strMonth = "OCTOBER";
                    break;
                case 11:
                    strMonth = "NOVEMBER";
                    break;
                case 12:
                    strMonth = "DECEMBER";
                    break;
                default:
                    strMonth = "";
                    break;
            }
            return strMonth + " " + stryear;
        }

        public enum ReportFormat { Excel = 1, PDF = 2 };

        /// <summary>
        /// Loads the report data, opens the template and adds the data tables. It sets the header
        /// values that the template refers to by name and runs FlexCelReport to fill the workbook.
        /// It then renders the result into memory as PDF or XLSX and writes it as the whole HTTP
        /// response.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            XlsFile xls = new XlsFile(true);
            string sFileName = GetFileName();

            using (FlexCelReport fr = new FlexCelReport())
            {
                // Reads the reportUtil filled by GetPageValue and the query set in Page_Load, so
                // it must run after both.
                DataSet value = ReportBAL.LoadOTComparison(reportUtil, query, accesstokenDB);

                if (value != null)
                {
                    xls.Open(MapPath(sFileName));
                    fr.AddTable(value);

                }

                // These names (CompanyName, Title, UserId, QuerySelection) must match the tags
                // used in the template workbook.
                fr.SetValue("CompanyName", GetCompanyName());
                fr.SetValue("Title", "OT Comparison REPORT AS AT " + GetMonthAndYear());
                fr.SetValue("UserId", EPayrollSession.sUserId);
                // An empty or null query code is shown as ALL in the report header.
                fr.SetValue("QuerySelection", !string.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode : "ALL");

                // Run writes the added tables and values into the opened template in memory; the
                // file on disk is not saved over.
                fr.Run(xls);
                using (MemoryStream stream = new MemoryStream())
                {
                    TPaperSize xPageSize = TPaperSize.A4_rotated;

                    if (reportFormat == ReportFormat.PDF)
                    {

                        using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                        {
                            pdf.PageSize = new TPaperDimensions(xPageSize);
                            pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;

                            // Exports only the first sheet, laid out on rotated A4 paper.
                            xls.ActiveSheet = 1;
                            pdf.Workbook = xls;
                            pdf.BeginExport(stream);
                            pdf.ExportSheet();
                            pdf.EndExport();

                            stream.Position = 0;
                            Response.Clear();

                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.AddHeader("Content-Disposition", "attachment; filename=OTComparison.pdf");
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/pdf";
                            Response.BinaryWrite(stream.ToArray());
                            Response.Flush();
                            Response.End();
                        }
                    }
                    else
                    {
                        // Resizes row heights across the workbook to fit the filled content before
                        // saving, with an adjustment factor of 1.
                        xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                        xls.Save(stream, TFileFormats.Xlsx);
                        stream.Position = 0;
                        Response.Clear();

                        // Sends the value of the hidden TokenValue field back as the
                        // fileDownloadToken cookie along with the file.
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                        Response.AddHeader("Content-Disposition", "attachment; filename=OTComparison.xlsx");
                        // Content-Length comes from the in-memory stream, so the length sent
                        // matches the bytes written by BinaryWrite.
                        Response.AddHeader("Content-Length", stream.Length.ToString());
                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                        Response.ContentType = "application/ms-excel";
                        Response.BinaryWrite(stream.ToArray());
                        Response.Flush();
                        // Response.End stops the page here, so nothing after the export writes to
                        // the response.
                        Response.End();
                    }
                }
            }
        }

        #region Event

        /// <summary>
        /// Validation fills reportUtil first; the export runs only when GetPageValue returns true,
        /// so an empty date leaves the page with just the warning.
        /// </summary>
        protected void btnExcel_Click(object sender, EventArgs e)
        {
            if (GetPageValue() == true)
            {
                ExportReport(ReportFormat.Excel);
            }
        }

        #endregion
    }
}
