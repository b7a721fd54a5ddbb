/*
 * Builds a filter page for a timesheet report and streams the result back as a file download. On
 * the first load it fills seven multi-select lists from the code and company services. When the
 * user clicks the button, it turns the date range and the selections into a ReportUtility, fetches
 * data through ReportBALClient and renders it into an xls template with FlexCel. Page_Load
 * refreshes the tokens and the query on every request, but binds the lists only on the first load.
 * btnExcel_Click must run CheckPage, then GetPageValue, then ExportReport, because ExportReport
 * and GetMonthAndYear read the reportUtil field that GetPageValue creates.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.ReportService;
using CodeServices = Lorrerex.eSolution.ePayroll.CodeService;
using CompanyServices = Lorrerex.eSolution.ePayroll.CompanyService;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using EpayrollServices = EpayrollServiceLibrary;
using System.IO;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.Pdf;
using Lorrerex.eSolution.ePayroll.Core;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class TimeSheetTransferReport : EPayrollBasePage
    {
        #region Variable
        /// <summary>
        /// Token for the code and company service calls; Page_Load sets it on every request before
        /// any handler can use it.
        /// </summary>
        AccessToken accesstoken;
        User user = new User();
        /// <summary>
        /// Page_Load fills its XQuery and UQuery on every request, and it is then passed unchanged
        /// to the TimeSheetTransfer call.
        /// </summary>
        Query query = new Query();
        Cycle cycle = new Cycle();
        Code code = new Code();
        /// <summary>
        /// Token for the report service calls, which is a separate value from accesstoken.
        /// </summary>
        AccessTokenDB accesstokenDB;
        ReportBALClient ReportBAL = new ReportBALClient();
        Period periodObj;
        /// <summary>
        /// Null until GetPageValue runs; ExportReport and GetMonthAndYear dereference it and depend
        /// on that call having happened first.
        /// </summary>
        ReportUtility reportUtil;
        /// <summary>
        /// Each Bind method replaces this with a new client before using it.
        /// </summary>
        CodeServices.CodeBALClient codeBAL;
        #endregion

        /// <summary>
        /// Tokens and query are set before the IsPostBack check so that the button handler on a
        /// postback finds them already filled.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();
            query.XQuery = EPayrollSession.XQuery;
            query.UQuery = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.UQuery();
            accesstokenDB = GetAccessTokenDB();
            // Binding is skipped on postbacks, so no rebind runs between the user's selection and
            // the export.
            if (!IsPostBack)
            {
                periodObj = new Period();
                periodObj.Value = Lorrerex.WebUtil.LoginSession.Period;

                BindDDL();
            }
        }

        /// <summary>
        /// Each bind method first replaces the shared code and codeBAL fields, so no state carries
        /// from one list to the next.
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

        /// <summary>
        /// Requests codes whose category is "DEP" with IsActive set to -1, then binds text to the
        /// "[DESC]" column (brackets included) and the value to "CODE". The next five methods
        /// repeat this pattern with another category and list.
        /// </summary>
        protected void BindDepartment()
        {
            code = new Code();
            code.IsActive = -1;
            code.Category.Code = "DEP";
            codeBAL = new CodeServices.CodeBALClient();
            mtsddlDepartment.TextFieldName = "[DESC]";
            mtsddlDepartment.ValueFieldName = "CODE";
            mtsddlDepartment.DataBind(codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
        }

        protected void BindCostCenter()
        {
            code = new Code();
            code.IsActive = -1;
            code.Category.Code = "CST";
            codeBAL = new CodeServices.CodeBALClient();
            mtsddlCostCentre.TextFieldName = "[DESC]";
            mtsddlCostCentre.ValueFieldName = "CODE";
            mtsddlCostCentre.DataBind(codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
        }

        protected void BindDivision()
        {
            code = new Code();
            code.IsActive = -1;
            code.Category.Code = "DIV";
            codeBAL = new CodeServices.CodeBALClient();
            mtsddlDivision.TextFieldName = "[DESC]";
            mtsddlDivision.ValueFieldName = "CODE";
            mtsddlDivision.DataBind(codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
        }

        protected void BindSection()
        {
            code = new Code();
            code.IsActive = -1;
            code.Category.Code = "SEC";
            codeBAL = new CodeServices.CodeBALClient();
            mtsddlSection.TextFieldName = "[DESC]";
            mtsddlSection.ValueFieldName = "CODE";
            mtsddlSection.DataBind(codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
        }

        protected void BindCategory()
        {
            code = new Code();
            code.IsActive = -1;
            code.Category.Code = "CAT";
            codeBAL = new CodeServices.CodeBALClient();
            mtsddlCategory.TextFieldName = "[DESC]";
            mtsddlCategory.ValueFieldName = "CODE";
            mtsddlCategory.DataBind(codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
        }

        protected void BindOccupation()
        {
            code = new Code();
            code.IsActive = -1;
            code.Category.Code = "OCU";
            codeBAL = new CodeServices.CodeBALClient();
            mtsddlOccupation.TextFieldName = "[DESC]";
            mtsddlOccupation.ValueFieldName = "CODE";
            mtsddlOccupation.DataBind(codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0]);
        }

        /// <summary>
        /// Company list text comes from a computed "Show" column instead of a raw service column.
        /// </summary>
        protected void BindCompany()
        {
            CompanyServices.CompanyBALClient CompanyBAL = new CompanyServices.CompanyBALClient();
            mtsddlCompany.TextFieldName = "Show";
            mtsddlCompany.ValueFieldName = "CompanyCode";

            DataTable dt = CompanyBAL.LoadCodeandName(accesstoken).Tables[0];
            DataColumn C = dt.Columns.Add("Show");
            // The expression joins column 1, " [", column 0 and "]". For example, a row holding
            // "A01" in column 0 and "Alpha" in column 1 shows "Alpha [A01]".
            C.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";

            mtsddlCompany.DataBind(dt);
        }

        #region "TimeSheetTransfer Report Function"

        /// <summary>
        /// Copies the form state into a new reportUtil. When no dates are given, the period and
        /// cycle fall back to the login session values.
        /// </summary>
        private void GetPageValue()
        {
            reportUtil = new ReportUtility();
            reportUtil.ReportName = "TimeSheetTransfer";
            // Reads characters 7–10 as the year and 4–5 as the month, so text shaped dd/MM/yyyy
            // gives yyyyMM. GetMonthAndYear later splits this value back apart.
            reportUtil.PERIODFROMTO = !String.IsNullOrEmpty(txtDateFrom.Text.Trim()) ? (txtDateFrom.Text.Substring(6, 4) + txtDateFrom.Text.Substring(3, 2)) : Lorrerex.WebUtil.LoginSession.Period;
            // An empty list is switched to check-all before its Value is read below, so an empty
            // filter means every code. These calls must stay ahead of the ToQuotedList lines.
            if (String.IsNullOrEmpty(mtsddlDepartment.Value)) mtsddlDepartment.ClickOnCheckAll(true);
            if (String.IsNullOrEmpty(mtsddlCostCentre.Value)) mtsddlCostCentre.ClickOnCheckAll(true);
            if (String.IsNullOrEmpty(mtsddlDivision.Value)) mtsddlDivision.ClickOnCheckAll(true);
            if (String.IsNullOrEmpty(mtsddlSection.Value)) mtsddlSection.ClickOnCheckAll(true);
            if (String.IsNullOrEmpty(mtsddlCategory.Value)) mtsddlCategory.ClickOnCheckAll(true);
            if (String.IsNullOrEmpty(mtsddlOccupation.Value)) mtsddlOccupation.ClickOnCheckAll(true);
            if (String.IsNullOrEmpty(mtsddlCompany.Value)) mtsddlCompany.ClickOnCheckAll(true);
            // Day part 1–15 gives cycle "M" and 16 or later gives "E". For example, day 15 gives
            // "M" and day 16 gives "E".
            reportUtil.Cycle = !String.IsNullOrEmpty(txtDateFrom.Text.Trim()) ? (Convert.ToInt32(txtDateFrom.Text.Substring(0, 2)) <= 15 ? "M" : "E") : Lorrerex.WebUtil.LoginSession.Cycle;
            reportUtil.DEPFROMTO = ToQuotedList(mtsddlDepartment.Value);
            reportUtil.CSTFROMTO = ToQuotedList(mtsddlCostCentre.Value);
            reportUtil.DIVFROMTO = ToQuotedList(mtsddlDivision.Value);
            reportUtil.SECFROMTO = ToQuotedList(mtsddlSection.Value);
            reportUtil.CATFROMTO = ToQuotedList(mtsddlCategory.Value);
            reportUtil.OCUFROMTO = ToQuotedList(mtsddlOccupation.Value);
            reportUtil.Company = ToQuotedList(mtsddlCompany.Value);
            reportUtil.profilecode = "DEFAULT";
            // EMP_NO sorts on the "T." alias; any other choice is prefixed with "V.".
            reportUtil.OrderBy = (ddlOrderBy.SelectedValue == "EMP_NO" ? "T." : "V.") + ddlOrderBy.SelectedValue;
            // An empty box yields default(DateTime). Otherwise the text is parsed with the current
            // culture, and the outer conversion returns the DateTime unchanged.
            reportUtil.startDate = Convert.ToDateTime(string.IsNullOrEmpty(txtDateFrom.Text) ? default(DateTime) : Convert.ToDateTime(txtDateFrom.Text));
            reportUtil.endDate = Convert.ToDateTime(string.IsNullOrEmpty(txtDateTo.Text) ? default(DateTime) : Convert.ToDateTime(txtDateTo.Text));
        }

        /// <summary>
        /// Doubles each single quote, then turns each comma into quote-comma-quote, with no quotes
        /// added at either end. For example, "O'K,B" becomes "O''K','B", and null gives an empty
        /// string.
        /// </summary>
        private static string ToQuotedList(string value)
        {
            return (value ?? String.Empty).Replace("'", "''").Replace(",", "','");
        }

        /// <summary>
        /// Uppercases the company code held in the session's EPayrollToken and asks the company
        /// service for its name.
        /// </summary>
        protected string GetCompanyName()
        {
            CompanyServices.CompanyBALClient CompanyBAL = new CompanyServices.CompanyBALClient();
            Company ObjCompany = new Company();
            ObjCompany.Code = ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).SCompanyCode.ToString().ToUpper();
            return CompanyBAL.LoadNamebyCode(ObjCompany, accesstoken);
        }

        /// <summary>
        /// Relative template path; ExportReport resolves it with MapPath before opening.
        /// </summary>
        private string GetFileName()
        {
            string strFileName;
            strFileName = "../upload/reportflex/TimeSheetTransferReport.xls";
            return strFileName;
        }

        /// <summary>
        /// Takes the first four characters as the year and the last two as the month number. For
        /// example, a period ending in "03" yields "MARCH" and a space followed by its first four
        /// characters.
        /// </summary>
        private string GetMonthAndYear()
        { 
            string Year = reportUtil.PERIODFROMTO.Substring(0, 4);
            string Month = reportUtil.PERIODFROMTO.Substring(reportUtil.PERIODFROMTO.Length - 2);

            // int.Parse throws on a non-numeric month. A number outside 1–12 hits the default case
            // and leaves only a space and the year.
            int monthNumber = int.Parse(Month);
            switch (monthNumber)
            {
                case 1:
                    Month = "JANUARY";
                    break;
                case 2:
                    Month = "FEBRUARY";
                    break;
                case 3:
                    Month = "MARCH";
                    break;
                case 4:
                    Month = "APRIL";
                    break;
                case 5:
                    Month = "MAY";
                    break;
                case 6:
                    Month = "JUNE";
                    break;
                case 7:
                    Month = "JULY";
                    break;
                case 8:
                    Month = "AUGUST";
                    break;
                case 9:
                    Month = "SEPTEMBER";
                    break;
                case 10:
                    Month = "OCTOBER";
                    break;
                case 11:
                    Month = "NOVEMBER";
                    break;
                case 12:
                    Month = "DECEMBER";
                    break;
                default:
                    Month = "";
                    break;
            }

            return Month + " " + Year;
        }

        /// <summary>
        /// Both dates are required. A From date later than To is rejected, while equal dates pass.
        /// </summary>
        private bool CheckPage()
        {
            if (!String.IsNullOrEmpty(txtDateFrom.Text.ToString()) && !String.IsNullOrEmpty(txtDateTo.Text.ToString()))
            {
                if (Convert.ToDateTime(txtDateFrom.Text) > Convert.ToDateTime(txtDateTo.Text))
                {
                    MsgBoxPayroll(MessageIcon.Warning, "[From Date] must be smaller [To Date]! Retry!");
                    return false;
                }
                else
                    return true;
            }
            else
            {
                MsgBoxPayroll(MessageIcon.Warning, "Please select Date. Retry!");
                return false;
            }
        }
        #endregion

        #region "Export Report"

        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2,
        }

        /// <summary>
        /// Gathers header and report data into one DataSet, runs the template, then writes the
        /// workbook to the response as PDF or xlsx.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            using (FlexCelReport FlexCelReport = new FlexCelReport())
            {
                XlsFile FlexCel = new XlsFile(true);
                string strFilePath = GetFileName();

                // Header data is requested with the fixed argument "D".
                DataSet DS = ReportBAL.ETSTemplateHeader("D", accesstokenDB);
                DataSet ds = ReportBAL.TimeSheetTransfer(reportUtil, query, accesstokenDB);
                // If either set is null, the template is not opened and no tables are added, but
                // Run and the export below still execute against the workbook created at the
                // start.
                if (ds != null && DS != null)
                {
                    // A DataTable can belong to only one DataSet, so the header table is copied
                    // before it is added to the report set. The name is then set to the Header
                    // value so the template can refer to it.
                    DataTable dt = DS.Tables[ReportTable.Header.ToString()].Copy();
                    dt.TableName = ReportTable.Header.ToString();
                    ds.Tables.Add(dt);

                    FlexCel.Open(MapPath(strFilePath));
                    FlexCelReport.AddTable(ds);
                }


                // Named values the template can reference; the day, month, year and time come from
                // the server clock at export time.
                FlexCelReport.SetValue("CompanyName", GetCompanyName());
                FlexCelReport.SetValue("Title", "TIMESHEET TRANSFER REPORT AS AT " + GetMonthAndYear());
                FlexCelReport.SetValue("UserId", EPayrollSession.sUserId);
                FlexCelReport.SetValue("Month", reportUtil.Cycle);
                FlexCelReport.SetValue("Days", System.DateTime.Now.Day.ToString());
                FlexCelReport.SetValue("Months", System.DateTime.Now.Month.ToString());
                FlexCelReport.SetValue("Years", System.DateTime.Now.Year.ToString());
                FlexCelReport.SetValue("Time", System.DateTime.Now.ToLongTimeString());
                FlexCelReport.SetValue("QuerySelection", !String.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode : "ALL");
                FlexCelReport.Run(FlexCel);


                // One memory stream holds the output for both formats.
                using (MemoryStream FlexCelPdf = new MemoryStream())
                {
                    TPaperSize PaperFormat = TPaperSize.A4_Rotated;
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:

                            using (FlexCelPdfExport PDFExport = new FlexCelPdfExport())
                            {
                                PDFExport.PageSize = new TPaperDimensions(PaperFormat);
                                PDFExport.FontMapping = TFontMapping.ReplaceAllFonts;
                                // Only sheet 1 goes into the PDF, because ExportSheet exports the
                                // active sheet.
                                FlexCel.ActiveSheet = 1;
                                PDFExport.Workbook = FlexCel;
                            
                                PDFExport.BeginExport(FlexCelPdf);

                                PDFExport.ExportSheet();
                                PDFExport.EndExport();
                                // The stream is rewound before its length and bytes are written to
                                // the response.
                                FlexCelPdf.Position = 0;
                                //Download PDF File.
                                Response.Clear();
                                // Echoes the hidden TokenValue field back as a "fileDownloadToken"
                                // cookie on the download response.
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.AddHeader("Content-Disposition", "attachment; filename=" + "TimeSheetTransferReport" + ".pdf");
                                Response.AddHeader("Content-Length", FlexCelPdf.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(FlexCelPdf.ToArray());
                                Response.Flush();
                                // Response.End stops the request by throwing ThreadAbortException
                                // in ASP.NET, so nothing after it runs normally.
                                Response.End();
                            }
                            break;


                        // Excel falls through to default, so any format other than PDF is saved as
                        // xlsx.
                        case ReportFormat.Excel:

                        default:
                            //Download Excel File.
                            FlexCel.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            FlexCel.Save(FlexCelPdf, TFileFormats.Xlsx);

                            FlexCelPdf.Position = 0;
                            Response.Clear();
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + "TimeSheetTransferReport" + ".xlsx");
                            Response.AddHeader("Content-Length", FlexCelPdf.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(FlexCelPdf.ToArray());
                            Response.Flush();
                            Response.End();
                            break;
                    }
                }
            }
        }

        #endregion

        #region "Buttons Events"

        /// <summary>
        /// Export runs only when CheckPage passes. GetPageValue must come before ExportReport,
        /// which reads the reportUtil it builds.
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
