/*
 * Builds the Working Hours report page, which exports Excel through FlexCel from a detailed or
 * summary template. On the first load it fills the filter dropdowns from the code and company
 * services. When the export button is pressed, the steps run in a fixed order. CheckPage validates
 * the two dates, GetPageValue copies every filter into the shared reportUtil and query fields, and
 * ExportReport loads the datasets and fills the template. ExportReport then streams the workbook
 * back as a download and ends the response. ExportReport depends on reportUtil having been set by
 * GetPageValue in the same request.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;
using System.IO;
using CrystalDecisions.Shared;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.UserControls;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using FlexCel.Render;
using FlexCel.Pdf;
using Lorrerex.eSolution.ePayroll.Core;


namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class WorkingHoursReport : EPayrollBasePage
    {
        /// <summary>
        /// Page fields are rebuilt on every request, so each value here is valid only for the
        /// request that set it; code and codeBAL are overwritten by each Bind method in turn.
        /// </summary>
        private User user = new User();
        private Query query = new Query();
        private Cycle cycle = new Cycle();
        private Code code = new Code();
        private EmployeeService.EmployeeBALClient employeeBAL = new EmployeeService.EmployeeBALClient();
        private CompanyService.CompanyBALClient companyBAL = new CompanyService.CompanyBALClient();
        private PeriodService.PeriodBALClient periodBAL = new PeriodService.PeriodBALClient();
        private ReportService.ReportBALClient ReportBAL = new ReportService.ReportBALClient();
        private List<Period> periodlst = new List<Period>();
        private List<Employee> emplst = new List<Employee>();
        private List<Department> deplst = new List<Department>();
        /// <summary>
        /// Filled by GetPageValue and then read by GetMonthAndYear and ExportReport; it stays null
        /// until GetPageValue runs.
        /// </summary>
        private ReportUtility reportUtil;
        private AccessTokenDB accesstokenDB;
        private AccessToken accesstoken;
        private Period periodObj;
        private CodeService.CodeBALClient codeBAL;
        /// <summary>
        /// Excel is 1 and PDF follows as 2; ExportReport sends PDF to its own branch and handles
        /// every other value as Excel.
        /// </summary>
        public enum ReportFormat
        {
            Excel=1, 
            PDF,
           
        }
        /// <summary>
        /// The tokens and query strings are fetched on every request, postbacks included, because
        /// the service calls in GetPageValue and ExportReport need them and page fields do not
        /// survive between requests.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();
            accesstokenDB = GetAccessTokenDB();
            query.XQuery = EPayrollSession.XQuery;
            query.UQuery = ReportEngine.UQuery();

            // The dropdowns are bound only on the first GET, so a postback does not rebind them
            // before the button handler reads them.
            if (!IsPostBack)
            {
                periodObj = new Period();
                periodObj.Value = LoginSession.Period;
                BindDDL();

            }

        }
        #region DROPDOWNLIST
        /// <summary>
        /// Each Bind call fills one multi-select control; the six code-based lists share the same
        /// pattern and differ only in category code and target control.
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
        #region BINDDEPARTMENT
        protected void BindDepartment()
        {
            // A new Code replaces the shared field so that no category set by an earlier Bind call
            // carries over; IsActive = -1 is passed to the service as is.
            code = new Code();
            code.IsActive = -1;
            code.Category.Code = "DEP";
            codeBAL = new CodeService.CodeBALClient();

            // The returned table must contain columns named [DESC] and CODE, since these names are
            // bound as the display text and the value.
            mtsddlDepartment.TextFieldName = "[DESC]";
            mtsddlDepartment.ValueFieldName = "CODE";
            mtsddlDepartment.DataBind(codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
            
        }
        #endregion
        #region BindCostCenter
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
        #endregion
        #region BindDivision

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
        #endregion
        #region BindSection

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
        #endregion
        #region BindCategory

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
        #endregion
        #region BindOccupation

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
        #endregion
        #region BindCompany
        /// <summary>
        /// The company list gets an extra computed column so that each entry shows as "Name
        /// [Code]", built from the table's second and first columns.
        /// </summary>
        protected void BindCompany()
        {
            CompanyService.CompanyBALClient compBal = new CompanyService.CompanyBALClient();
          
            mtsddlCompany.TextFieldName = "Show";
            mtsddlCompany.ValueFieldName = "CompanyCode";
            DataTable dt = compBal.LoadCodeandName(accesstoken).Tables[0];
            DataColumn showname = dt.Columns.Add("Show");
            // The expression is built from whatever names the service gives to columns 1 and 0, so
            // the column order of LoadCodeandName decides which value appears outside and which
            // inside the brackets.
            showname.Expression = dt.Columns[1].ColumnName+"+' ['+"+dt.Columns[0].ColumnName+"+']'";
            mtsddlCompany.DataBind(dt);
        }
        #endregion

        #endregion

        #region "Retrieve Control Data Function"
        /// <summary>
        /// Get page control value for procedure parameter
        /// </summary>
        private void GetPageValue()
        {
            // A fresh ReportUtility is built on each call, so nothing from an earlier export leaks
            // into this one.
            reportUtil = new ReportUtility();
            reportUtil.UserID = EPayrollSession.sUserId;
            query.CompanyCode = LoginSession.Company;

            reportUtil.ReportType = ddlReportType.SelectedValue;
            reportUtil.ReportName = ddlReportType.SelectedValue == "DETAILED" ? "WorkingHour" : "WorkingHour_Summary";
            // The code assumes txtDateFrom holds text in dd/MM/yyyy form: characters 6–9 give the
            // year and 3–4 give the month, so the period becomes yyyyMM. With no From date it
            // falls back to the login period.
            reportUtil.PERIODFROMTO = !string.IsNullOrEmpty(txtDateFrom.Text.Trim()) ? txtDateFrom.Text.Substring(6, 4) +  txtDateFrom.Text.Substring(3, 2) : LoginSession.Period;
            reportUtil.PeriodFrom = !string.IsNullOrEmpty(txtDateFrom.Text.Trim()) ? txtDateFrom.Text.Substring(6, 4) + txtDateFrom.Text.Substring(3, 2) : LoginSession.Period;
             // PeriodTo keeps only the four-digit year of the From date, or the first four
             // characters of the login period.
             reportUtil.PeriodTo = !string.IsNullOrEmpty(txtDateFrom.Text.Trim()) ? txtDateFrom.Text.Substring(6, 4) : LoginSession.Period.Substring(0, 4);
            
            // An empty selection is turned into check-all here. This must happen before the
            // ToQuotedList reads further down, since those reads take whatever Value each control
            // holds after this step.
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


            // The cycle comes from the day part of the From date: days 1–15 give "M" and 16 onward
            // give "E". Without a date it uses the login cycle.
            reportUtil.Cycle = !string.IsNullOrEmpty(txtDateFrom.Text.Trim()) ? int.Parse(txtDateFrom.Text.Substring(0, 2)) <= 15 ? "M" : "E" : LoginSession.Cycle;
            
            reportUtil.DEPFROMTO = ToQuotedList(mtsddlDepartment.Value);
            reportUtil.CSTFROMTO = ToQuotedList(mtsddlCostCentre.Value);
            reportUtil.DIVFROMTO = ToQuotedList(mtsddlDivision.Value);
            reportUtil.SECFROMTO = ToQuotedList(mtsddlSection.Value);
            reportUtil.CATFROMTO = ToQuotedList(mtsddlCategory.Value);
            reportUtil.OCUFROMTO = ToQuotedList(mtsddlOccupation.Value);
            reportUtil.Company = ToQuotedList(mtsddlCompany.Value);
            reportUtil.profilecode = "DEFAULT";
            
            // The summary report always sorts by DEPARTMENT_CODE first, followed by the chosen
            // order column; the detailed report uses the chosen column alone.
            reportUtil.OrderBy = ddlReportType.SelectedValue == "DETAILED" ? ddlOrderBy.SelectedValue : " DEPARTMENT_CODE, " + ddlOrderBy. SelectedValue;
            // An empty box yields DateTime.MinValue (default). Otherwise Convert.ToDateTime parses
            // the text using the server's current culture.
            reportUtil.startDate = string.IsNullOrEmpty(txtDateFrom.Text)?default(DateTime): Convert.ToDateTime(txtDateFrom.Text);
            reportUtil.endDate = string.IsNullOrEmpty(txtDateTo.Text)?default(DateTime) : Convert.ToDateTime(txtDateTo.Text);
           
        }

        /// <summary>
        /// Doubles each single quote and then turns every comma into "','". For example, "A,B"
        /// becomes "A','B" and "O'N" becomes "O''N". A null value gives an empty string.
        /// </summary>
        private static string ToQuotedList(string value)
        {
            return (value ?? string.Empty).Replace("'", "''").Replace(",", "','");
        }


        #endregion
        /// <summary>
        /// Uses the company code held in the session's EPayrollToken, upper-cased, rather than the
        /// companies chosen in the filter.
        /// </summary>
        protected string GetCompanyName()
        {
            CompanyService.CompanyBALClient compBal = new CompanyService.CompanyBALClient();
            Company comp = new Company();
            comp.Code = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().ToUpper();

            return compBal.LoadNamebyCode(comp, accesstoken);
        }

        /// <summary>
        /// The relative template paths are resolved with MapPath in ExportReport, so they are
        /// relative to this page's folder.
        /// </summary>
        private string GetFileName()
        {
            string fileName;
            if (ddlReportType.SelectedValue == "DETAILED")
            {
                fileName = "../upload/reportflex/WorkingHoursReport.xls";
            }
            else
            {
                fileName = "../upload/reportflex/WorkingHoursReport_Summary.xls";
            }
            return fileName;
        }
        /// <summary>
        /// Splits PERIODFROMTO into its first four characters (year) and last two (month). For
        /// example, a period ending in 03 yields "MARCH" followed by the year. A month outside 1–12
        /// leaves only a space and the year. int.Parse throws if the last two characters are not
        /// digits.
        /// </summary>
        private string GetMonthAndYear()
        {
            string year = reportUtil.PERIODFROMTO.Substring(0, 4);
            string month = reportUtil.PERIODFROMTO.Substring(reportUtil.PERIODFROMTO.Length - 2);
            int monthNumber = int.Parse(month);
            switch (monthNumber)
            {
                case 1:
                    month = "JANUARY";
                    break;
                case 2:
                    month = "FEBRUARY ";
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

        #region "Report Generation"
        /// <summary>
        /// Uses a single FlexCelReport for both formats: the datasets and named values are fed in,
        /// Run fills the workbook, and the result is streamed either as Xlsx or through the PDF
        /// exporter.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            XlsFile xls = new XlsFile(true);
            string fileName = GetFileName();
            using (FlexCelReport fr = new FlexCelReport())
            {
                // The header dataset is fetched with the fixed type "S" and the database token,
                // independent of the report type.
                DataSet headerTemplateDS = ReportBAL.ETSTemplateHeader("S", accesstokenDB);

                DataSet reportDS = ReportBAL.LoadWorkingHour(reportUtil, query, accesstokenDB);

                // The template is opened and the data added only when both service calls returned
                // a dataset.
                if (reportDS != null && headerTemplateDS != null)
                {
                    // The Header table is copied because an ADO.NET DataTable can belong to only
                    // one DataSet; adding the original to reportDS would throw.
                    DataTable headerTable = headerTemplateDS.Tables["Header"].Copy(); headerTable.TableName = "Header"; reportDS.Tables.Add(headerTable);
                    xls.Open(MapPath(fileName));
                    fr.AddTable(reportDS);


                }
                // The detailed report adds no word between HOURS and REPORT, while the summary
                // adds SUMMARY; the period text comes from GetMonthAndYear and so needs
                // reportUtil.
                string headerName = "WORKING HOURS " + (ddlReportType.SelectedValue == "DETAILED"?string.Empty:"SUMMARY") + " REPORT AS AT " + GetMonthAndYear();
                // Only the summary template receives the raw date range text.
                if (ddlReportType.SelectedValue != "DETAILED")
                {
                    fr.SetValue("DateFrom", txtDateFrom.Text.Trim());
                    fr.SetValue("DateTo", txtDateTo.Text.Trim());
                }
   
                fr.SetValue("CompanyName", GetCompanyName());
                fr.SetValue("Title", headerName);
                fr.SetValue("UserId", EPayrollSession.sUserId);
                // The template's Month value is given the cycle letter M or E worked out in
                // GetPageValue, not a month.
                fr.SetValue("Month",  reportUtil.Cycle);
                // The print date and time come from the server clock at export time.
                fr.SetValue("Days", DateTime.Now.Day.ToString());
                fr.SetValue("Months", DateTime.Now.Month.ToString());
                fr.SetValue("Years", DateTime.Now.Year.ToString());
                fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                // With no query code in the session the template shows ALL.
                fr.SetValue("QuerySelection", !string.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode : "ALL");

                // Run must come after all AddTable and SetValue calls, because it resolves the
                // template tags against what has been registered so far.
                fr.Run(xls);

                using (MemoryStream stream = new MemoryStream())
                {

                    TPaperSize paperSize = TPaperSize.A4_Rotated;
                    // Excel is handled by the default branch, so any value other than PDF produces
                    // an Xlsx download.
                    ReportFormat rf = reportFormat; switch (rf) { 
                        default:
                            // Row heights are recalculated after Run, since rows expanded by the
                            // report keep the template's heights otherwise.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1")); // this methods does the autofit on the worksheet
                            xls.Save(stream, TFileFormats.Xlsx);
                            // The stream is rewound after saving, and the whole buffer is written
                            // with ToArray.
                            stream.Position = 0;
                            Response.Clear();
                            // The value of the hidden TokenValue field is returned as the
                            // fileDownloadToken cookie together with the file.
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.AddHeader("Content-Disposition", "attachment; filename=WorkingHoursReport.xlsx");
                            Response.AddHeader("Content-Length", stream.Length.ToString());

                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(stream.ToArray());
                            Response.Flush();
                            // Response.End stops the request here, so no page markup is added
                            // after the file bytes.
                            Response.End();

                            break;
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                // The PDF pages use rotated A4, and every font is substituted
                                // through ReplaceAllFonts.
                                pdf.PageSize = new TPaperDimensions(paperSize);

                                pdf.FontMapping = TFontMapping.ReplaceAllFonts;

                                // Only the first sheet is exported, because ExportSheet writes the
                                // active sheet alone.
                                xls.ActiveSheet = 1;
                                //The actual workbook to export comes in the Workbook property
                                pdf.Workbook = xls;

                                //Export to PDF

                                pdf.BeginExport(stream);
                                pdf.ExportSheet();
                                pdf.EndExport();

                                stream.Position = 0;
                                Response.Clear();
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.AddHeader("Content-Disposition", "attachment; filename=WorkingHoursReport.pdf");
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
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
        /// Both dates must be present and From must not be later than To; equal dates pass. Either
        /// failure shows a warning box and returns false. Both texts are parsed with
        /// Convert.ToDateTime, which throws on text it cannot parse.
        /// </summary>
        private bool CheckPage()
        {
            if (!string.IsNullOrEmpty(txtDateFrom.Text.ToString()) && !string.IsNullOrEmpty(txtDateTo.Text.ToString()))
            {
                 if (Convert.ToDateTime(txtDateFrom.Text) > Convert.ToDateTime(txtDateTo.Text))
                {
                    MsgBoxPayroll(this, MessageIcon.Warning, "[From Date] must be smaller than [To Date]! Retry!", false);
                    return false;
                }
                return true;
            }
            else
            {
                MsgBoxPayroll(this, MessageIcon.Warning, "Please select Date. Retry!", false);
                return false;
            }
        }
        #endregion
        #region "Events"
        /// <summary>
        /// Generate Excel Report
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnExcel_Click(object sender, EventArgs e)
        {
            // The order matters: GetPageValue fills reportUtil, which ExportReport reads. This
            // handler always asks for Excel, so the PDF branch is not reached from here.
            if (CheckPage() == true)
            {
                GetPageValue();
                ExportReport(ReportFormat.Excel);
            }
        }
        #endregion
    }
}
