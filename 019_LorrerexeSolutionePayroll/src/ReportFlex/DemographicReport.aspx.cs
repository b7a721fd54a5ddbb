/*
 * An ASP.NET page that turns filter choices into a demographic payroll report and streams it back
 * as a file download. On first load, Page_Load fills the period, cycle, order-by and seven
 * multi-select filters from the code, company, period and report services. On every request it
 * also sets the access tokens and query text that later service calls use. The Excel button first
 * calls GetPageValue, which copies the selections into a ReportUtility. It then calls
 * ExportReport, which loads the data, merges it into an Excel template with FlexCel and writes the
 * result to the response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.PeriodService;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.ReportService;
using System.IO;
using System.Data;
using System.Text;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.XlsAdapter;
using FlexCel.Render;
using FlexCel.Report;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class DemographicReport : EPayrollBasePage
    {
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
        /// Set on every request in Page_Load, so they are ready for the export that runs on a
        /// button postback.
        /// </summary>
        AccessTokenDB accesstokenDB;
        AccessToken accesstoken;
        /// <summary>
        /// Assigned only on the first load and read only by BindPeriod, so it holds nothing on
        /// postbacks.
        /// </summary>
        Period periodObj;
        /// <summary>
        /// Built by GetPageValue and passed to LoadDemographicReport, so GetPageValue must run
        /// before ExportReport.
        /// </summary>
        ReportUtility reportUtil;
        CodeBALClient codeBAL;
        public enum ReportFormat { Excel = 1, PDF = 2 }

        /// <summary>
        /// Tokens and query text are set outside the IsPostBack check because the export runs on a
        /// postback and needs them. The dropdowns are bound only once.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();
            accesstokenDB = GetAccessTokenDB();
            query.XQuery = EPayrollSession.XQuery;
            query.UQuery = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.UQuery();
            if (!IsPostBack)
            {
                periodObj = new Period();
                periodObj.Value = Lorrerex.WebUtil.LoginSession.Period;
                // The cycle is selected from the session before BindDDL runs, and no binding step
                // resets it.
                ddlCycle.SelectedValue = Lorrerex.WebUtil.LoginSession.Cycle.ToString().Trim();
                BindDDL();
            }
        }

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

        protected void BindPeriod()
        {
            DataSet ds = new DataSet();
            periodBAL = new PeriodBALClient();
            // The period list comes from the service, using the session period set on periodObj in
            // Page_Load.
            ds = periodBAL.BindDDLPeriod(periodObj, accesstoken);
            ddlPeriod.DataSource = ds;
            ddlPeriod.DataTextField = "PERIOD";
            ddlPeriod.DataValueField = "PERIOD";
            ddlPeriod.DataBind();
            // Once the list is bound, DropDownList throws ArgumentOutOfRangeException if the
            // session period is not one of its values.
            ddlPeriod.SelectedValue = Lorrerex.WebUtil.LoginSession.Period;
        }

        /// <summary>
        /// Loads the codes of category "DEP" into the department filter, with the code as the value
        /// and the description as the text. The five methods that follow do the same with their own
        /// category codes.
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

        protected void BindCompany()
        {
            CompanyBALClient companyBAL = new CompanyBALClient();
            mtsddlCompany.TextFieldName = "Show";
            mtsddlCompany.ValueFieldName = "CompanyCode";
            DataTable dtCompany = companyBAL.LoadCodeandName(accesstoken).Tables[0];
            // Adds a computed column that joins the second column to the first in brackets, so a
            // name "North" with code "N01" shows as "North [N01]" while the value stays the code.
            DataColumn col = dtCompany.Columns.Add("Show");
            col.Expression = dtCompany.Columns[1].ColumnName + "+' ['+" + dtCompany.Columns[0].ColumnName + "+']'"; // Display Company Name
            mtsddlCompany.DataBind(dtCompany);
        }

        private void BindOrderBy()
        {
            ReportBAL = new ReportBALClient();
            ddlOrderBy.DataTextField = "Desc";
            ddlOrderBy.DataValueField = "Value";
            // The order-by choices come from the service's GroupType table, showing Desc and
            // posting Value.
            ddlOrderBy.DataSource = ReportBAL.GroupType(accesstoken).Tables[0];
            ddlOrderBy.DataBind();
        }

        private void GetPageValue()
        {
            reportUtil = new ReportUtility();
            reportUtil.PeriodFrom = ddlPeriod.SelectedValue;

            // Any filter left blank is set to its check-all state before its Value is read below.
            if (String.IsNullOrEmpty(mtsddlDepartment.Value)) mtsddlDepartment.ClickOnCheckAll(true);
            if (String.IsNullOrEmpty(mtsddlCostCentre.Value)) mtsddlCostCentre.ClickOnCheckAll(true);
            if (String.IsNullOrEmpty(mtsddlDivision.Value)) mtsddlDivision.ClickOnCheckAll(true);
            if (String.IsNullOrEmpty(mtsddlSection.Value)) mtsddlSection.ClickOnCheckAll(true);
            if (String.IsNullOrEmpty(mtsddlCategory.Value)) mtsddlCategory.ClickOnCheckAll(true);
            if (String.IsNullOrEmpty(mtsddlOccupation.Value)) mtsddlOccupation.ClickOnCheckAll(true);
            if (String.IsNullOrEmpty(mtsddlCompany.Value)) mtsddlCompany.ClickOnCheckAll(true);

            // Cycle "F" becomes E','M, which yields the two values 'E','M' when placed between
            // single quotes. Any other cycle only has its single quotes doubled.
            reportUtil.Cycle = (ddlCycle.SelectedValue == "F" ? "E','M" : ddlCycle.SelectedValue.Replace("'", "''"));
            reportUtil.DEPFROMTO = ToInList(mtsddlDepartment.Value);
            reportUtil.CSTFROMTO = ToInList(mtsddlCostCentre.Value);
            reportUtil.DIVFROMTO = ToInList(mtsddlDivision.Value);
            reportUtil.SECFROMTO = ToInList(mtsddlSection.Value);
            reportUtil.CATFROMTO = ToInList(mtsddlCategory.Value);
            reportUtil.OCUFROMTO = ToInList(mtsddlOccupation.Value);
            reportUtil.Company = ToInList(mtsddlCompany.Value);
            
            reportUtil.OrderBy = ddlOrderBy.SelectedValue;
        }

        /// <summary>
        /// Doubles single quotes, then turns each comma into ',' so a comma list can sit inside one
        /// pair of quotes. For example, D1,D'2 becomes D1','D''2.
        /// </summary>
        private static string ToInList(string value)
        {
            return value.Replace("'", "''").Replace(",", "','");
        }

        protected String GetCompanyName()
        {
            CompanyBALClient companyBAL = new CompanyBALClient();
            Company company = new Company();
            // The company code comes from the session token and is upper-cased before the name
            // lookup.
            company.Code = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().ToUpper();
            return companyBAL.LoadNamebyCode(company, accesstoken);
        }

        private string GetFileName()
        {
            // The template path is relative to the page and is resolved with MapPath in
            // ExportReport.
            return "../upload/reportflex/DemographicReport.xls";
        }

        /// <summary>
        /// Takes the first four characters of the period as the year and the last two as the month.
        /// A value ending in 11 gives "NOVEMBER" followed by a space and the year. A month outside
        /// 1 to 12 leaves only the space and the year, and non-digits make int.Parse throw.
        /// </summary>
        private string GetMonthAndYear()
        {
            string period = ddlPeriod.SelectedItem.Value.ToString().Substring(0, 4);
            string month = ddlPeriod.SelectedItem.Value.ToString().Substring(ddlPeriod.SelectedItem.Value.ToString().Length - 2);
            int iMonth = int.Parse(month);
            switch (iMonth)
            {
                case 1: month = "JANUARY"; break;
                case 2: month = "FEBRUARY"; break;
                case 3: month = "MARCH"; break;
                case 4: month = "APRIL"; break;
                case 5: month = "MAY"; break;
                case 6: month = "JUNE"; break;
                case 7: month = "JULY"; break;
                case 8: month = "AUGUST"; break;
                case 9: month = "SEPTEMBER"; break;
                case 10: month = "OCTOBER"; break;
                case 11: month = "NOVEMBER"; break;
                case 12: month = "DECEMBER"; break;
                default: month = ""; break;

            }
            return month + " " + period;
        }

        private void ExportReport(ReportFormat reportFormat)
        {
            XlsFile xls = new XlsFile(true);
            string fileName = GetFileName();

            using (FlexCelReport fr = new FlexCelReport())
            {
                // Header rows are read with the DB token, while the report rows use the plain
                // token and the page's query.
                DataSet ds = ReportBAL.ETSTemplateHeader("S", accesstokenDB);
                DataSet dsDemographic = ReportBAL.LoadDemographicReport(reportUtil, query, accesstoken);

                if (dsDemographic != null)
                {
                    // A DataTable can belong to only one DataSet, so the header table is copied
                    // before it is added to the report data.
                    DataTable dtHeader = ds.Tables["Header"].Copy();
                    dtHeader.TableName = "Header";
                    dsDemographic.Tables.Add(dtHeader);

                    xls.Open(MapPath(fileName));
                    fr.AddTable(dsDemographic);
                }

                // These named values fill the template's placeholders alongside the tables added
                // above.
                fr.SetValue("CompanyName", GetCompanyName());
                fr.SetValue("Title", "DEMOGRAPHIC REPORT AS AT " + GetMonthAndYear());
                fr.SetValue("UserId", EPayrollSession.sUserId);
                fr.SetValue("Month", ddlCycle.SelectedItem.Text);
                // The print date and time come from the server's local clock, split into separate
                // parts.
                fr.SetValue("Days", DateTime.Now.Day.ToString());
                fr.SetValue("Months", DateTime.Now.Month.ToString());
                fr.SetValue("Years", DateTime.Now.Year.ToString());
                fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                // Shows "ALL" when the session has no query code.
                fr.SetValue("QuerySelection", (!String.IsNullOrEmpty(EPayrollSession.QueryCode)) ? EPayrollSession.QueryCode : "ALL");
                // Fills the template in memory. Both output branches below read from this same
                // workbook.
                fr.Run(xls);

                using (MemoryStream stream = new MemoryStream())
                {
                    // A4 landscape is applied only to the PDF output.
                    TPaperSize ps = TPaperSize.A4Rotated;
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            {
                                using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                {
                                    pdf.PageSize = new TPaperDimensions(ps);
                                    pdf.FontMapping = TFontMapping.ReplaceAllFonts;

                                    xls.ActiveSheet = 1; //sheet of printing sheet lai extract
                                    pdf.Workbook = xls;
                                    pdf.BeginExport(stream);
                                    pdf.ExportSheet();
                                    pdf.EndExport();
                                    stream.Position = 0;
                                    Response.Clear();
                                    // Sends the hidden TokenValue back as a cookie named
                                    // fileDownloadToken on the download response.
                                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                    Response.AddHeader("Content-Disposition", "attachment; filename=" + "DemographicReport.pdf");
                                    Response.AddHeader("Content-Length", stream.Length.ToString());
                                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                                    Response.ContentType = "application/pdf";
                                    Response.BinaryWrite(stream.ToArray());
                                    Response.Flush();
                                    // Response.End stops the request by throwing
                                    // ThreadAbortException, so nothing after this line runs.
                                    Response.End();
                                }
                            }
                            break;
                        case ReportFormat.Excel:
                        default:
                            {
                                // Row heights are autofitted before saving, since the filled cells
                                // can need more height than the template gave them.
                                xls.AutofitRowsOnWorkbook(true, true, 1);
                                // Saves as xlsx even though the template file is .xls, which
                                // matches the .xlsx download name.
                                xls.Save(stream, TFileFormats.Xlsx);
                                stream.Position = 0;
                                Response.Clear();
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.AddHeader("Content-Disposition", "attachment; filename=" + "DemographicReport.xlsx");
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/ms-excel";
                                Response.BinaryWrite(stream.ToArray());
                                Response.Flush();
                                Response.End();
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// GetPageValue has to run first because ExportReport reads the reportUtil it builds.
        /// </summary>
        protected void btnExcel_Click(object sender, EventArgs e)
        {
            GetPageValue();
            ExportReport(ReportFormat.Excel);
        }
    }
}
