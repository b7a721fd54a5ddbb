/*
 * Builds a working-hours audit spreadsheet from the user's filter choices and sends it to the
 * browser as a download. On first load the page fills seven multi-select filter lists from lookup
 * services. When the export button is clicked, the date range is checked first. The filters are
 * then gathered into a ReportUtility object. That object drives the data query and the title, and
 * a FlexCel template is filled and streamed back. The reportUtil field is only set by
 * GetPageValue, so it must run before ExportReport.
 */
using System;
using System.Web;
using System.Data;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.PeriodService;
using Lorrerex.eSolution.ePayroll.ReportService;
using Lorrerex.eSolution.ePayroll.CodeService;
using CrystalDecisions.Shared;
using Lorrerex.eSolution.ePayroll.Core;
using System.Data.SqlClient;
using FlexCel.XlsAdapter;
using FlexCel.Core;
using System.IO;
using Lorrerex.eSolution.ePayroll.Utility;
using FlexCel.Report;
using FlexCel.Render;
using FlexCel.Pdf;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class WorkingHoursAuditReport : EPayrollBasePage
    {
        /// <summary>
        /// Request-scoped state: each postback creates a new page instance, so none of these fields
        /// survive between requests.
        /// </summary>
        private User user = new User();
        private Query query = new Query();
        private Cycle cycle = new Cycle();
        private Code code = new Code();
        private EmployeeBALClient employeeBAL = new EmployeeBALClient();
        private CompanyBALClient companyBAL = new CompanyBALClient();
        private PeriodBALClient periodBAL = new PeriodBALClient();
        private ReportBALClient ReportBAL = new ReportBALClient();
        /// <summary>
        /// Set at the start of every Page_Load, so every service call later in the request can rely
        /// on it being present.
        /// </summary>
        private AccessToken accesstoken;
        private AccessTokenDB accesstokenDB;
        private Period periodObj;
        private List<Period> periodlst = new List<Period>();
        private List<Employee> emplst = new List<Employee>();
        private List<Department> deplst = new List<Department>();
        private ReportUtility reportUtil;
        private CodeBALClient codeBAL;

        #region Utility

        #region Global
        protected void Page_Load(object sender, EventArgs e)
        {
            // Tokens and query settings are refreshed on every request, postbacks included,
            // because the export handler runs in a fresh page instance.
            accesstoken = GetAccessToken();
            query.XQuery = EPayrollSession.XQuery;
            query.UQuery = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.UQuery();
            accesstokenDB = GetAccessTokenDB();

            // Filter lists are bound only on the first load and are expected to keep their items
            // and selections across postbacks.
            if (!IsPostBack)
            {
                periodObj = new Period();
                periodObj.Value = LoginSession.Period;
                BindDDL();
            }
        }

        /// <summary>
        /// Populates the department, cost centre, division, section, category, occupation and
        /// company filters. Each Bind method replaces the shared code and codeBAL fields, so the
        /// order of these calls does not matter.
        /// </summary>
        protected void BindDDL()
        {
            BindDepartment();
            BindCostCenter();
            BindDivision();
            BindSection();
            BindCategory();
            BindOccupation();
            BindCompany();
        }

        protected void BindDepartment()
        {
            // A fresh Code is built for each list so the category set here is not carried over
            // from a previous Bind call.
            code = new Code();
            code.IsActive = -1;
            code.Category.Code = "DEP";
            codeBAL = new CodeBALClient();
            mtsddlDepartment.TextFieldName = "[DESC]";
            mtsddlDepartment.ValueFieldName = "CODE";
            // The lookup returns a DataSet, and only its first table feeds the list. The list
            // shows the DESC column and posts back the CODE column.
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
        /// Unlike the other lists, the company list is bound to a computed display column rather
        /// than a raw one.
        /// </summary>
        protected void BindCompany()
        {
            CompanyBALClient compBAL = new CompanyBALClient();
            mtsddlCompany.TextFieldName = "Show";
            mtsddlCompany.ValueFieldName = "CompanyCode";
            DataTable dt = compBAL.LoadCodeandName(accesstoken).Tables[0];
            DataColumn dc = dt.Columns.Add("Show");
            // The expression joins the second column, a space and the first column in brackets.
            // For example, if column 1 holds "Alpha" and column 0 holds "A01", Show becomes "Alpha
            // [A01]". The expression relies on column position, not column name.
            dc.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
            mtsddlCompany.DataBind(dt);
        }

        #endregion

        #region Report
        /// <summary>
        /// Turns the form into report parameters. It runs only after CheckPage has confirmed that
        /// both dates are present and in order.
        /// </summary>
        private void GetPageValue()
        {
            reportUtil = new ReportUtility();
            reportUtil.ReportName = "WorkingHourAudit";
            // Reads the from date by character position, assuming a dd/MM/yyyy layout: characters
            // 7–10 give the year and characters 4–5 give the month, which yields yyyyMM. The
            // session period is only a fallback when the box is blank, and CheckPage already
            // prevents a blank box on the export path.
            reportUtil.PERIODFROMTO = (!string.IsNullOrEmpty(txtDateFrom.Text.Trim()) ? txtDateFrom.Text.Substring(6, 4) + txtDateFrom.Text.Substring(3, 2) : LoginSession.Period);

            // Any list left with no value gets ClickOnCheckAll(true) before its Value is read
            // below.
            if (string.IsNullOrEmpty(mtsddlDepartment.Value)) mtsddlDepartment.ClickOnCheckAll(true);
            if (string.IsNullOrEmpty(mtsddlCostCentre.Value)) mtsddlCostCentre.ClickOnCheckAll(true);
            if (string.IsNullOrEmpty(mtsddlDivision.Value)) mtsddlDivision.ClickOnCheckAll(true);
            if (string.IsNullOrEmpty(mtsddlSection.Value)) mtsddlSection.ClickOnCheckAll(true);
            if (string.IsNullOrEmpty(mtsddlCategory.Value)) mtsddlCategory.ClickOnCheckAll(true);
            if (string.IsNullOrEmpty(mtsddlOccupation.Value)) mtsddlOccupation.ClickOnCheckAll(true);
            if (string.IsNullOrEmpty(mtsddlCompany.Value)) mtsddlCompany.ClickOnCheckAll(true);

            // The first two characters are taken as the day of the month. Day 1–15 maps to cycle
            // "M" and day 16 onward maps to "E", so 15 gives "M" and 16 gives "E".
            reportUtil.Cycle = (!string.IsNullOrEmpty(txtDateFrom.Text.Trim()) ? int.Parse(txtDateFrom.Text.Substring(0, 2)) <= 15 ? "M" : "E" : LoginSession.Cycle);
            reportUtil.DEPFROMTO = ToQuotedList(mtsddlDepartment.Value);
            reportUtil.CSTFROMTO = ToQuotedList(mtsddlCostCentre.Value);
            reportUtil.DIVFROMTO = ToQuotedList(mtsddlDivision.Value);
            reportUtil.SECFROMTO = ToQuotedList(mtsddlSection.Value);
            reportUtil.CATFROMTO = ToQuotedList(mtsddlCategory.Value);
            reportUtil.OCUFROMTO = ToQuotedList(mtsddlOccupation.Value);
            reportUtil.Company = ToQuotedList(mtsddlCompany.Value);
            reportUtil.profilecode = "DEFAULT";
            // EMP_NO is qualified with the "T." alias and every other ordering choice with "V.".
            reportUtil.OrderBy = (ddlOrderBy.SelectedValue == "EMP_NO" ? "T." : "V.") + ddlOrderBy.SelectedValue;
            // default(DateTime) is only a placeholder for an empty box. On the export path,
            // CheckPage has already required both dates.
            reportUtil.startDate = (string.IsNullOrEmpty(txtDateFrom.Text) ? default(DateTime) : Convert.ToDateTime(txtDateFrom.Text));
            reportUtil.endDate = (string.IsNullOrEmpty(txtDateTo.Text) ? default(DateTime) : Convert.ToDateTime(txtDateTo.Text));
        }

        /// <summary>
        /// Doubles each single quote, then turns every comma into a quote-comma-quote separator, so
        /// "A,B" becomes "A','B" and "O'K" becomes "O''K". The result has no outer quotes. Null or
        /// empty input gives an empty string.
        /// </summary>
        private static string ToQuotedList(string value)
        {
            return (value ?? string.Empty).Replace("'", "''").Replace(",", "','");
        }

        protected string GetCompanyName()
        {
            CompanyBALClient compbal = new CompanyBALClient();
            Company comp = new Company();
            // The company shown in the header comes from the session token, upper-cased, and not
            // from the company filter.
            comp.Code = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().ToUpper();
            return compbal.LoadNamebyCode(comp, accesstoken);
        }



        /// <summary>
        /// A relative template path, resolved against the application with MapPath in ExportReport.
        /// </summary>
        private string GetFileName()
        {

            string filename = "../upload/reportflex/WorkingHoursAuditReport.xls";

            return filename;

        }

        /// <summary>
        /// Splits PERIODFROMTO (yyyyMM) into its first four and last two characters. For example,
        /// "yyyy03" becomes "MARCH yyyy". A month outside 1–12 leaves only a leading space before
        /// the year, and non-numeric text makes int.Parse throw.
        /// </summary>
        private string GetMonthAndYear()
        {
            string year = reportUtil.PERIODFROMTO.Substring(0, 4);
            string month = reportUtil.PERIODFROMTO.Substring(reportUtil.PERIODFROMTO.Length - 2);
            int result = int.Parse(month);
            switch (result)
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
            return month + " " + year;
        }

        /// <summary>
        /// Loads the data, fills the template and writes the file straight into the response.
        /// Response.End stops the request, so nothing after the export runs.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            XlsFile xls = new XlsFile(true);

            string filePath = GetFileName();
            using (FlexCelReport fr = new FlexCelReport())
            {
                #region Data
                // Two result sets are fetched: template header rows and the working-hour rows
                // chosen by reportUtil and query.
                DataSet ds = ReportBAL.ETSTemplateHeader("S", accesstokenDB);
                DataSet dsCompany = ReportBAL.LoadWorkingHour(reportUtil, query, accesstokenDB);

                if (dsCompany != null && ds != null)
                {
                    // A DataTable can belong to only one DataSet, so the header table is copied
                    // before it is added to the report DataSet under the name "Header".
                    DataTable dtSelect = ds.Tables["Header"].Copy();
                    dtSelect.TableName = "Header";
                    dsCompany.Tables.Add(dtSelect);
                    xls.Open(MapPath(filePath));
                    fr.AddTable(dsCompany);
                }
                #endregion

                #region SetValue
                // These names must match the tags placed in the template sheet.
                fr.SetValue("CompanyName", GetCompanyName());
                fr.SetValue("Title", "WORKING HOURS AUDIT REPORT AS AT " + GetMonthAndYear());
                fr.SetValue("UserId", EPayrollSession.sUserId);
                fr.SetValue("Month", reportUtil.Cycle);
                // The print date and time come from the web server's clock at export time.
                fr.SetValue("Days", DateTime.Now.Day.ToString());
                fr.SetValue("Months", DateTime.Now.Month.ToString());
                fr.SetValue("Years", DateTime.Now.Year.ToString());
                fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                fr.SetValue("QuerySelection", (!String.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode : "ALL"));

                #endregion

                // Run expands the template in place inside xls, which the export branches below
                // then write out.
                fr.Run(xls);

                using (MemoryStream stream = new MemoryStream())
                {
                    
                    // The landscape A4 size is used only by the PDF branch.
                    TPaperSize paperSize = TPaperSize.A4_Rotated;
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                pdf.PageSize = new TPaperDimensions(paperSize);
                                pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                                // Only the first sheet is rendered into the PDF.
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.BeginExport(stream);
                                pdf.ExportSheet();
                                pdf.EndExport();

                                stream.Position = 0;
                                Response.Clear();

                                // The hidden TokenValue field is echoed back as a cookie named
                                // fileDownloadToken, alongside the file.
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.AddHeader("Content-Disposition", "attachment; filename=WorkingHoursAuditReport.pdf");
                                // Content-Length is taken from the stream after the whole file has
                                // been written into it.
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(stream.ToArray());
                                Response.Flush();
                                Response.End();
                            }
                            break;
                        default:
                            // Row heights are recalculated before saving, so wrapped cell text
                            // fits in the output.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            // The workbook is written in Xlsx format, which matches the .xlsx file
                            // name in the header below.
                            xls.Save(stream, FlexCel.Core.TFileFormats.Xlsx);

                            stream.Position = 0;
                            Response.Clear();

                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.AddHeader("Content-Disposition", "attachment; filename=WorkingHoursAuditReport.xlsx");
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(stream.ToArray());
                            Response.Flush();
                            Response.End();
                            break;
                    }

                }
            }
        }
        /// <summary>
        /// Chooses between the two export branches. In the code shown, only Excel is passed.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }
        #endregion

        #endregion

        #region Validations

        /// <summary>
        /// Checking date from and date to 
        /// </summary>
        private bool CheckPage()
        {
            //Date checking
            if (!string.IsNullOrEmpty(txtDateFrom.Text.ToString()) && !string.IsNullOrEmpty(txtDateTo.Text.ToString()))
            {
                // Both boxes are parsed with Convert.ToDateTime under the current culture, so text
                // it cannot parse throws instead of showing a message. Equal dates pass.
                if (Convert.ToDateTime(txtDateFrom.Text) > Convert.ToDateTime(txtDateTo.Text))
                {
                    MsgBoxPayroll(this, EPayrollBasePage.MessageIcon.Warning, "[From Date] must be smaller [To Date]! Retry!", false);
                    return false;
                }
                return true;
            }
            else
            {
                // Reached when either date is blank; both are required.
                MsgBoxPayroll(this, EPayrollBasePage.MessageIcon.Warning, "Please select Date. Retry!", false);
                return false;
            }
        }
        #endregion

        #region UI
        /// <summary>
        /// Validation, then parameter gathering, then export: this order is required because
        /// ExportReport and GetMonthAndYear read reportUtil, which GetPageValue sets.
        /// </summary>
        protected void btnExcel_Click(object sender, EventArgs e)
        {
            if (CheckPage())
            {
                GetPageValue();
                ExportReport(ReportFormat.Excel);
            }
        }
        #endregion
    }
}
