/*
 * Builds a payroll report from filter choices on a web page and sends it to the browser as a file.
 * On the first load, Page_Load fills the period, order-by and multi-select code and company lists
 * from the services. The export button copies the selections into a ReportUtility, then
 * ExportReport fetches a DataSet, fills an .xls template with FlexCel and streams the result. The
 * reportUtil field carries the selections between these steps, so GetPageValue must run before
 * ExportReport. Every service call also needs the access token that Page_Load reads on each
 * request.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.ReportService;
using Lorrerex.eSolution.ePayroll.PeriodService;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.WebUtil;
using Query = Lorrerex.eSolution.ePayroll.BO.Query;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Web;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class WPRReport : EPayrollBasePage
    {
        private User user = new User();
        private Query query = new Query();
        private Cycle cycle = new Cycle();
        private Code code = new Code();
        /// <summary>
        /// Set at the start of every request in Page_Load and passed to every service call on the
        /// page.
        /// </summary>
        private AccessToken accesstoken;
        /// <summary>
        /// Created only on the first load, just before BindDDL, because BindPeriod sends it to the
        /// period service.
        /// </summary>
        private Period periodObj;
        /// <summary>
        /// Null until GetPageValue runs; GetFileName, ExportReport and the report name all read its
        /// Type.
        /// </summary>
        private ReportUtility reportUtil;

        private EmployeeBALClient employeeBAL = new EmployeeBALClient();
        private CompanyBALClient companyBAL = new CompanyBALClient();
        private PeriodBALClient periodBAL = new PeriodBALClient();
        /// <summary>
        /// BindOrderBy replaces this instance; ExportReport calls WPRReport on whichever instance
        /// is current.
        /// </summary>
        private ReportBALClient ReportBAL = new ReportBALClient();
        /// <summary>
        /// Has no initializer; each code-list Bind method creates a fresh client before using it.
        /// </summary>
        private CodeBALClient codeBAL;

        List<Period> periodlst = new List<Period>();
        List<Employee> emplst = new List<Employee>();
        List<Department> deplst = new List<Department>();


        /// <summary>
        /// ExportReport checks only for PDF; any other value, including Excel, takes the xlsx
        /// branch.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        #region Events
        /// <summary>
        /// The token and query strings are set on every request because a new page object is built
        /// each time. The lists are bound only on the first load, so postbacks keep the lists as
        /// they were.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();
            
            query.XQuery = EPayrollSession.XQuery;
            query.UQuery = ReportEngine.UQuery();

            if (!IsPostBack)
            {
                periodObj = new Period();
                periodObj.Value = LoginSession.Period;
                // Trimmed so the session cycle matches the list values; ddlCycle is not rebound in
                // BindDDL.
                ddlCycle.SelectedValue = LoginSession.Cycle.ToString().Trim();
                BindDDL();
            }

        }
        /// <summary>
        /// BindPeriod reads periodObj and every method reads accesstoken, so Page_Load must set
        /// both before calling this.
        /// </summary>
        protected void BindDDL()
        {

            BindPeriod();
            BindDepartment();
            BindCostCenter();
            BindDivision();
            BindSection();
            BindCategory();
            BindOccupation();
            BindCompany();
            BindOrderBy();
        }
        #endregion

        #region BindDDL

        protected void BindPeriod()
        {
            DataSet ds = new DataSet();
            periodBAL = new  PeriodBALClient();

            // The PERIOD column is both text and value, so the selected value is the raw period
            // string that GetMonthAndYear later splits.
            ds = periodBAL.BindDDLPeriod(periodObj, accesstoken);
            ddlPeriod.DataSource = ds;
                ddlPeriod.DataTextField = "PERIOD";
                ddlPeriod.DataValueField = "PERIOD";
                ddlPeriod.DataBind();
            // Setting SelectedValue to a value that is not in the bound list makes DropDownList
            // throw.
            ddlPeriod.SelectedValue = LoginSession.Period;

        }

        /// <summary>
        /// The six code lists follow the same pattern: a Code with IsActive -1 and a category code
        /// goes to the code service, and the first returned table is bound with "[DESC]" as text
        /// and CODE as value.
        /// </summary>
        protected void BindDepartment()
        {
            code = new Code();
            code.IsActive = -1;
            code.Category.Code = "DEP";
            codeBAL = new CodeBALClient();

            mtsddlDepartment.TextFieldName = "[DESC]";
            mtsddlDepartment.ValueFieldName = "CODE";
            mtsddlDepartment.DataBind(codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
        }

        protected void BindCostCenter()
        {
            code = new Code();
            code.IsActive = -1;
            code.Category.Code = "CST";
            codeBAL = new CodeBALClient();

            mtsddlCostCentre.TextFieldName = "[DESC]";
            mtsddlCostCentre.ValueFieldName = "CODE";
            mtsddlCostCentre.DataBind(codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
        }
        protected void BindDivision()
        {
            code = new Code();
            code.IsActive = -1;
            code.Category.Code = "DIV";
            codeBAL = new CodeBALClient();

            mtsddlDivision.TextFieldName = "[DESC]";
            mtsddlDivision.ValueFieldName = "CODE";
            mtsddlDivision.DataBind(codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
        }
        protected void BindSection()
        {
            code = new Code();
            code.IsActive = -1;
            code.Category.Code = "SEC";
            codeBAL = new CodeBALClient();

                mtsddlSection.TextFieldName = "[DESC]";
                mtsddlSection.ValueFieldName = "CODE";
                mtsddlSection.DataBind(codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);

        }
        protected void BindCategory()
        {
            code = new Code();
            code.IsActive = -1;
            code.Category.Code = "CAT";
            codeBAL = new CodeBALClient();


            mtsddlCategory.TextFieldName = "[DESC]";
            mtsddlCategory.ValueFieldName = "CODE";
            mtsddlCategory.DataBind(codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
        }
        protected void BindOccupation()
        {
            code = new Code();
            code.IsActive = -1;
            code.Category.Code = "OCU";
            codeBAL = new CodeBALClient();

            mtsddlOccupation.TextFieldName = "[DESC]";
            mtsddlOccupation.ValueFieldName = "CODE";
            mtsddlOccupation.DataBind(codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
        }
        /// <summary>
        /// Uses a local client that hides the field. The Show column is computed from the second
        /// and first returned columns, taken by position. For example, name "North Branch" and code
        /// "NB1" show as "North Branch [NB1]".
        /// </summary>
        protected void BindCompany()
        {
            CompanyBALClient companyBAL = new CompanyBALClient();

            mtsddlCompany.TextFieldName = "Show";
            mtsddlCompany.ValueFieldName = "CompanyCode";
            DataTable dt = companyBAL.LoadCodeandName(accesstoken).Tables[0];
            DataColumn dc = dt.Columns.Add("Show");
            dc.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";

            mtsddlCompany.DataBind(dt);
        }

        private void BindOrderBy()
        {
            ReportBAL = new ReportBALClient();
            ddlOrderBy.DataTextField = "Desc";
            ddlOrderBy.DataValueField = "Value";
            ddlOrderBy.DataSource = ReportBAL.GroupType(accesstoken).Tables[0];

            ddlOrderBy.DataBind();
        }

        #endregion



        /// <summary>
        /// Copies every filter into a new reportUtil, so each export starts from fresh values.
        /// </summary>
        private void GetPageValue()
        {
            reportUtil = new ReportUtility();

            reportUtil.PeriodFrom = ddlPeriod.SelectedValue;

            #region Select All
            // An empty multi-select counts as "all": the check-all is clicked before Value is read
            // below, so an empty filter is never sent.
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
            #endregion

            // The as cast gives null if the session has no LoginToken, and the next line then
            // throws.
            LoginToken loginToken = this.Session["LoginToken"] as LoginToken;
            reportUtil.PeriodTo = loginToken.Year;
            // Each multi-select value is a comma-separated code list, turned into a quoted-list
            // body by ToQuotedList.
            reportUtil.DEPFROMTO = ToQuotedList(mtsddlDepartment.Value);
            reportUtil.CSTFROMTO = ToQuotedList(mtsddlCostCentre.Value);
            reportUtil.DIVFROMTO = ToQuotedList(mtsddlDivision.Value);
            reportUtil.SECFROMTO = ToQuotedList(mtsddlSection.Value);
            reportUtil.CATFROMTO = ToQuotedList(mtsddlCategory.Value);
            reportUtil.OCUFROMTO = ToQuotedList(mtsddlOccupation.Value);
            reportUtil.Company = ToQuotedList(mtsddlCompany.Value);
            reportUtil.Cycle = ddlCycle.SelectedValue;
            reportUtil.OrderBy = "V.EMP_NO";
            reportUtil.YEAR = LoginSession.Year.ToString().Trim();
            int reporttype;
            // A non-numeric report type leaves 0, and GetFileName and ExportReport then choose the
            // second template and the PR names.
            int.TryParse(ddlReportType.SelectedValue, out reporttype);
            reportUtil.Type = reporttype;
        }
        /// <summary>
        /// Doubles single quotes, then turns each comma into ','. For example, D01,O'K becomes
        /// D01','O''K. No outer quotes are added, and a null value throws.
        /// </summary>
        private static string ToQuotedList(string value)
        {
            return value.Replace("'", "''").Replace(",", "','");
        }
        protected string GetCompanyName()
        {
            CompanyBALClient companyBAL = new CompanyBALClient();
            Company company = new Company();
            // The company code comes from the EPayrollToken in session, upper-cased, and the name
            // from the company service.
            company.Code = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().ToUpper();
            return companyBAL.LoadNamebyCode(company, accesstoken);
        }
        /// <summary>
        /// Relative paths resolved by MapPath in ExportReport; Type 1 picks WPRReport.xls, and any
        /// other type picks WPRReport2.xls.
        /// </summary>
        private string GetFileName()
        {
            if (reportUtil.Type == 1)
                return "../upload/reportflex/WPRReport.xls";
            else
                return "../upload/reportflex/WPRReport2.xls";
        }
        /// <summary>
        /// Takes the year from the first four characters of the period and the month from the last
        /// two. For example, 202403 gives MARCH 2024. A month outside 1 to 12 gives an empty name,
        /// and non-digit month characters make int.Parse throw.
        /// </summary>
        private string GetMonthAndYear()
        {
            string year = ddlPeriod.SelectedItem.Value.ToString().Substring(0, 4);
            string month = ddlPeriod.SelectedItem.Value.ToString().Substring(ddlPeriod.SelectedItem.Value.ToString().Length - 2);
            int val = int.Parse(month);
            switch (val)
            {
                case 1:
                    month = "JANUARY";
                    break;
                case 2:
                    month = "FEBRUARY";
                    break;
                case 3:
                    month = "MARCH";
                    break;
                case 4:
                    month = "APRIL";
                    break;
                case 5:
                    month = "MAY";
                    break;
                case 6:
                    month = "JUNE";
                    break;
                case 7:
                    month = "JULY";
                    break;
                case 8:
                    month = "AUGUST";
                    break;
                case 9:
                    month = "SEPTEMBER";
                    break;
                case 10:
                    month = "OCTOBER";
                    break;
                case 11:
                    month = "NOVEMBER";
                    break;
                case 12:
                    month = "DECEMBER";
                    break;
                default:
                    month = "";
                    break;
            }

            return month + " " + year ;
        }

        /// <summary>
        /// Depends on GetPageValue having filled reportUtil. Runs the FlexCel report on the
        /// template, then writes it to the response as PDF or xlsx and ends the request.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            XlsFile Result = new XlsFile(true);
            string filePath = GetFileName();

            using (FlexCelReport fr = new FlexCelReport())
            {
                // The template is opened and the table added only when the service returns a
                // DataSet.
                DataSet result = this.ReportBAL.WPRReport(reportUtil, this.query, accesstoken);

                if (result != null)
                {
                    Result.Open(MapPath(filePath));
                    fr.AddTable(result);
                }

                fr.SetValue("CompanyName", GetCompanyName());
                // The Title prefix checks the raw report-type value, so "1" gives "WPR REPORT AS
                // AT MARCH 2024" and anything else gives "PR REPORT AS AT ...".
                fr.SetValue("Title", (ddlReportType.SelectedValue == "1" ? "WPR" : "PR") + " REPORT AS AT " + GetMonthAndYear());
                fr.SetValue("UserId", EPayrollSession.sUserId);
                fr.SetValue("Month", ddlCycle.SelectedItem.Text);
                // Day, month, year and time are separate template values, taken from the server
                // clock at export time.
                fr.SetValue("Days", DateTime.Now.Day.ToString());
                fr.SetValue("Months", DateTime.Now.Month.ToString());
                fr.SetValue("Years", DateTime.Now.Year.ToString());
                fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                #region Query Selection
                // Shows the session query code, or ALL when none is set.
                fr.SetValue("QuerySelection", !string.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode : "ALL");
                #endregion
                // Fills the template's tags with the added table and the values set above; this
                // must happen before either export.
                fr.Run(Result);

                string reportName = reportUtil.Type == 1 ? "WPRReport" : "PRReport";
                using (MemoryStream ms = new MemoryStream())
                {
                    // Used only by the PDF branch.
                    TPaperSize paper = TPaperSize.A4Rotated; //Change this accordingly
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                pdf.PageSize = new TPaperDimensions(paper);
                                pdf.FontMapping = TFontMapping.ReplaceAllFonts;
                                // FlexCel sheet indexes start at 1, so only the first sheet is
                                // exported to PDF.
                                Result.ActiveSheet = 1;
                                pdf.Workbook = Result;
                                pdf.BeginExport(ms);
                                pdf.ExportSheet();
                                pdf.EndExport();
                                // The stream is rewound after writing; the full buffer is then
                                // sent with a matching Content-Length.
                                ms.Position = 0;
                                Response.Clear();
                                // Echoes the page's hidden TokenValue back as a fileDownloadToken
                                // cookie with the download.
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.AddHeader("Content-Disposition", "attachment; filename=" + reportName + ".pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                // Response.End stops the request here, so nothing after the export
                                // runs.
                                Response.End();
                            }
                            break;
                        default:
                            // Row heights are autofitted across the workbook before saving, since
                            // filled rows can hold longer text than the template rows.
                            Result.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            // The template is .xls, but the output is saved as xlsx and named
                            // .xlsx.
                            Result.Save(ms, TFileFormats.Xlsx);
                            ms.Position = 0;
                            Response.Clear();
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + reportName + ".xlsx");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(ms.ToArray());
                            Response.Flush();
                            Response.End();
                            break;
                    }
                }
            }
        }
        #region Event

        /// <summary>
        /// GetPageValue must come first, because ExportReport and the methods it calls read
        /// reportUtil.
        /// </summary>
        protected void btnExcel_Click(object sender, EventArgs e)
        {
            GetPageValue();
            ExportReport(ReportFormat.Excel);
        }
        #endregion
    }
}
