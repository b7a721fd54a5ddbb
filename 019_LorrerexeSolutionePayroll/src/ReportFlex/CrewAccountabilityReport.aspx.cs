/*
 * Lets a user pick a payroll period, a cycle, several multi-select code filters and a sort order,
 * then fills an Excel template with FlexCel and streams the result back as a download. On the
 * first request Page_Load fills every list through BindDDL, using the period and cycle held in the
 * login session. On a postback btnExcel_Click first runs GetPageValue, which turns the control
 * state into the reportUtil criteria. It then runs ExportReport, which fetches the data from
 * ReportBAL, fills the template and writes the file to the response. The access token and query
 * are set again on every request, because the bind and export service calls both use them.
 */
#region Namespace
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.NetworkInformation;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.PeriodService;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.ReportService;
// FlexCel Section
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using FlexCel.Pdf;
using FlexCel.Render;
using System.IO;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.UserControls;
#endregion

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class CrewAccountabilityReport : EPayrollBasePage
    {
        #region Declarations
        User user = new User();
        Query query = new Query();
        Cycle cycle = new Cycle();
        Code code = new Code();
        EmployeeBALClient employeeBAL = new EmployeeBALClient();
        CompanyBALClient companyBAL = new CompanyBALClient();
        PeriodBALClient periodBAL = new PeriodBALClient();
        ReportBALClient ReportBAL = new ReportBALClient();
        List<Period> periodlst = new List<Period>();
        List<Employee> emplst = new List<Employee>();
        List<Department> deplst = new List<Department>();
        /// <summary>
        /// Fetched again in every Page_Load and passed to each service call on this page.
        /// </summary>
        AccessToken accesstoken;
        /// <summary>
        /// Assigned only on the first request, before BindDDL, and read only by BindPeriod.
        /// </summary>
        Period periodObj;
        /// <summary>
        /// Stays null until GetPageValue runs, so ExportReport must be called after it.
        /// </summary>
        ReportUtility reportUtil;
        CodeBALClient codeBAL;

        /// <summary>
        /// ExportReport handles PDF in its own branch and treats every other value as xlsx.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }
        #endregion Declarations

        #region Events
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();
            // Set on postbacks too, because ExportReport passes this query on the export postback.
            query.XQuery = EPayrollSession.XQuery;
            query.UQuery = ReportEngine.UQuery();
            // Binding only on the first request keeps the user's selections, which ASP.NET
            // restores from view state on later postbacks; binding again would reset them.
            if (!Page.IsPostBack)
            {
                periodObj = new Period();
                periodObj.Value = Lorrerex.WebUtil.LoginSession.Period;
                // The session cycle is trimmed so it matches an item value of the cycle list
                // exactly.
                ddlCycle.SelectedValue = Lorrerex.WebUtil.LoginSession.Cycle.ToString().Trim();
                BindDDL();
            }
        }
        #endregion Events

        #region Methods
        /// <summary>
        /// BindPeriod must stay first because it reads periodObj, which Page_Load sets just before
        /// this call.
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
        /// <summary>
        /// The PERIOD column serves as both text and value, so the session period can be selected
        /// by value after binding.
        /// </summary>
        protected void BindPeriod()
        {

            DataSet ds = new DataSet();
            periodBAL = new PeriodBALClient();
            ds = periodBAL.BindDDLPeriod(periodObj, accesstoken);
            ddlPeriod.DataSource = ds;
            ddlPeriod.DataTextField = "PERIOD";
            ddlPeriod.DataValueField = "PERIOD";
            ddlPeriod.DataBind();
            ddlPeriod.SelectedValue = Lorrerex.WebUtil.LoginSession.Period;
        }
        /// <summary>
        /// The six code-list binds differ only in category code and target control. Each one
        /// replaces the shared code and codeBAL fields, so none of them relies on the state a
        /// previous bind left.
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
        /// Adds a computed Show column so each company appears as its name followed by its code in
        /// brackets. This depends on the column order returned by LoadCodeandName: column 1 is used
        /// as the name and column 0 as the code.
        /// </summary>
        protected void BindCompany()
        {
            CompanyBALClient oCompanyBAL = new CompanyBALClient();
            mtsddlCompany.TextFieldName = "Show";
            mtsddlCompany.ValueFieldName = "CompanyCode";

            DataTable dt = oCompanyBAL.LoadCodeandName(accesstoken).Tables[0];
            DataColumn col = dt.Columns.Add("Show");
            // DataColumn.Expression concatenation: for a row with column 0 = "C01" and column 1 =
            // "MAIN", Show becomes "MAIN [C01]".
            col.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";

            mtsddlCompany.DataBind(dt);
        }

        /// <summary>
        /// The Value column of this list becomes the report's OrderBy in GetPageValue, with an "A."
        /// prefix added there.
        /// </summary>
        private void BindOrderBy()
        {
            ReportBAL = new ReportBALClient();
            ddlOrderBy.DataTextField = "Desc";
            ddlOrderBy.DataValueField = "Value";
            ddlOrderBy.DataSource = ReportBAL.GroupType(accesstoken).Tables[0];
            ddlOrderBy.DataBind();
        }
        /// <summary>
        /// Copies the control state into a new reportUtil. An empty multi-select is first switched
        /// to all items checked, so leaving a filter blank means every code and not none.
        /// </summary>
        private void GetPageValue()
        {

            reportUtil = new ReportUtility();
            reportUtil.PeriodFrom = ddlPeriod.SelectedValue;



            //default select all if no selected
            if (string.IsNullOrEmpty(mtsddlDepartment.Value)) mtsddlDepartment.ClickOnCheckAll(true);
            if (string.IsNullOrEmpty(mtsddlCostCentre.Value)) mtsddlCostCentre.ClickOnCheckAll(true);
            if (string.IsNullOrEmpty(mtsddlDivision.Value)) mtsddlDivision.ClickOnCheckAll(true);
            if (string.IsNullOrEmpty(mtsddlSection.Value)) mtsddlSection.ClickOnCheckAll(true);
            if (string.IsNullOrEmpty(mtsddlCategory.Value)) mtsddlCategory.ClickOnCheckAll(true);
            if (string.IsNullOrEmpty(mtsddlOccupation.Value)) mtsddlOccupation.ClickOnCheckAll(true);
            if (string.IsNullOrEmpty(mtsddlCompany.Value)) mtsddlCompany.ClickOnCheckAll(true);

            // Throws a NullReferenceException if the session holds no LoginToken.
            Lorrerex.WebUtil.LoginToken lt = Session["LoginToken"] as Lorrerex.WebUtil.LoginToken;
            reportUtil.PeriodTo = lt.Year;
            reportUtil.DEPFROMTO = ToQuotedList(mtsddlDepartment.Value);
            reportUtil.CSTFROMTO = ToQuotedList(mtsddlCostCentre.Value);
            reportUtil.DIVFROMTO = ToQuotedList(mtsddlDivision.Value);
            reportUtil.SECFROMTO = ToQuotedList(mtsddlSection.Value);
            reportUtil.CATFROMTO = ToQuotedList(mtsddlCategory.Value);
            reportUtil.OCUFROMTO = ToQuotedList(mtsddlOccupation.Value);
            reportUtil.Company = ToQuotedList(mtsddlCompany.Value);
            // Cycle "F" is expanded into the two codes E and M, in the same quote-separated form
            // that ToQuotedList produces and without outer quotes; any other cycle is passed
            // through unchanged.
            reportUtil.Cycle = ddlCycle.SelectedValue == "F" ? "E','M" : ddlCycle.SelectedValue;
            reportUtil.OrderBy = "A." + ddlOrderBy.SelectedValue;
        }

        /// <summary>
        /// Turns a comma-separated list into the inner part of a quoted SQL list; the caller
        /// supplies the outer quotes. Quotes are doubled before commas are replaced, otherwise the
        /// quotes inserted for the commas would be doubled too. Example: "D1,O'N" becomes
        /// "D1','O''N". A null input throws.
        /// </summary>
        private static string ToQuotedList(string values)
        {
            return values.Replace("'", "''").Replace(",", "','");
        }

        /// <summary>
        /// Uses the company code of the logged-in session token, upper-cased, and not the company
        /// filter selection.
        /// </summary>
        protected string GetCompanyName()
        {
            CompanyBALClient companyBAL = new CompanyBALClient();
            Company company = new Company();
            company.Code = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().ToUpper();
            return companyBAL.LoadNamebyCode(company, accesstoken);
        }

        /// <summary>
        /// A path relative to the page; ExportReport resolves it with MapPath.
        /// </summary>
        private string GetFileName()
        {
            string fileName = "../upload/reportflex/CrewAccountability.xls";
            return fileName;
        }
        /// <summary>
        /// Expects the period value to start with a four-digit year and end with a two-digit month.
        /// For example, "202403" gives "MARCH 2024". A month outside 1 to 12 gives an empty name,
        /// so the result is " 2024". A non-numeric month makes int.Parse throw.
        /// </summary>
        private string GetMonthAndYear()
        {
            string actTo = ddlPeriod.SelectedItem.Value.ToString().Substring(0, 4);
            string actMonth = ddlPeriod.SelectedItem.Value.ToString().Substring(ddlPeriod.SelectedItem.Value.ToString().Length - 2);
            int sm = int.Parse(actMonth);
            switch (sm)
            {
                case 1:
                    actMonth = "JANUARY";
                    break;
                case 2:
                    actMonth = "FEBRUARY ";
                    break;
                case 3:
                    actMonth = "MARCH";
                    break;
                case 4:
                    actMonth = "APRIL";
                    break;
                case 5:
                    actMonth = "MAY";
                    break;
                case 6:
                    actMonth = "JUNE";
                    break;
                case 7:
                    actMonth = "JULY";
                    break;
                case 8:
                    actMonth = "AUGUST";
                    break;
                case 9:
                    actMonth = "SEPTEMBER";
                    break;
                case 10:
                    actMonth = "OCTOBER";
                    break;
                case 11:
                    actMonth = "NOVEMBER";
                    break;
                case 12:
                    actMonth = "DECEMBER";
                    break;
                default:
                    actMonth = "";
                    break;
            }
            return actMonth + " " + actTo;
        }
        /// <summary>
        /// Fills the template and writes it straight to the response, which ends the request, so
        /// nothing after this call runs.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            XlsFile xls = new XlsFile(true);
            string ExcelFilename = GetFileName();
            using (FlexCelReport fr = new FlexCelReport())
            {
                DataSet ds = ReportBAL.CrewAccountabilityReport(reportUtil, query, accesstoken);
                // The template is opened and the tables are added only when the service returns a
                // dataset. FlexCel binds each table by name to the matching named range in the
                // template.
                if (ds != null)
                {
                    xls.Open(MapPath(ExcelFilename));
                    fr.AddTable(ds);
                }
                // Each SetValue name must match a tag in the template; a tag with no value causes
                // an error when the report runs.
                fr.SetValue("CompanyName", GetCompanyName());
                fr.SetValue("Title", "CREW ACCOUNTABILITY REPORT AS AT " + GetMonthAndYear());
                fr.SetValue("UserId", EPayrollSession.sUserId);
                fr.SetValue("Month", ddlCycle.SelectedItem.Text);
                // The print date is split into day, month and year from the server clock at export
                // time.
                fr.SetValue("Days", DateTime.Now.Day.ToString());
                fr.SetValue("Months", DateTime.Now.Month.ToString());
                fr.SetValue("Years", DateTime.Now.Year.ToString());
                fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                // Shows ALL when no query code is stored in the session.
                fr.SetValue("QuerySelection", (!string.IsNullOrEmpty(EPayrollSession.QueryCode)) ? EPayrollSession.QueryCode : "ALL");
                // Run fills the template in place, so xls holds the finished workbook for both
                // export branches.
                fr.Run(xls);

                using (MemoryStream stream = new MemoryStream())
                {
                    // Applies only to the PDF branch.
                    TPaperSize paperType = TPaperSize.A4_Rotated;
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                pdf.PageSize = new TPaperDimensions(paperType);
                                // Replaces every font with PDF standard fonts, so the PDF does not
                                // depend on fonts installed on the server.
                                pdf.FontMapping = TFontMapping.ReplaceAllFonts;
                                // Only the first sheet is exported to PDF.
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.BeginExport(stream);
                                pdf.ExportSheet();
                                pdf.EndExport();
                                stream.Position = 0;
                                Response.Clear();
                                // Echoes the hidden TokenValue field back as the fileDownloadToken
                                // cookie, sent along with the file.
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.AddHeader("Content-Disposition", "attachment; filename=CrewAccountability.pdf");
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(stream.ToArray());
                                Response.Flush();
                                // In ASP.NET on .NET Framework, Response.End stops the request by
                                // throwing ThreadAbortException, so the page itself is never
                                // rendered after the file.
                                Response.End();

                            };
                            break;
                        default:
                            // Row heights are fitted to the filled content before saving.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(stream, TFileFormats.Xlsx);
                            stream.Position = 0;
                            Response.Clear();
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.AddHeader("Content-Disposition", "attachment; filename=CrewAccountability.xlsx");
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(stream.ToArray());
                            Response.Flush();
                            // Ends the request here as well, so the file is the whole response
                            // body.
                            Response.End();
                            break;
                    };


                };

            }
        }
        #endregion Methods

        #region Controls Events
        /// <summary>
        /// GetPageValue must run first because ExportReport reads the reportUtil it builds.
        /// </summary>
        protected void btnExcel_Click(object sender, EventArgs e)
        {
            GetPageValue();
            ExportReport(ReportFormat.Excel);
        }
        #endregion Controls Events
    }
}
