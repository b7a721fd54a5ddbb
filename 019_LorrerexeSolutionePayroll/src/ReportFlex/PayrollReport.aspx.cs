/*
 * Builds a payroll report from an Excel template and either shows it in the page's FlexCel viewer
 * or sends it as a PDF download. Page_Load copies the run's filters and options from session into
 * fields that every later method reads, so it must run first. CreateReport picks a template with
 * GetGenerateFilename and loads data with LoadData for landscape ("L") layouts or
 * LoadData_Portrait otherwise. It then restyles the template with Aspose.Cells into a temporary
 * work file, lets PutPaging write a page-break marker into that file, opens and deletes the file
 * in FlexCel, and runs the report over the loaded DataSet. The finished workbook is cached in
 * Session["xls"] for the export buttons, while saving to the report list builds it again.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Text;
using System.Data.SqlClient;
using System.Collections.Generic;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.XlsAdapter;
using FlexCel.Pdf;
using FlexCel.Report;
using AjaxControlToolkit;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.BO;
using Aspose.Cells;
using PayrollAdapter = Lorrerex.eSolution.ePayroll.Adapters.PayrollAdapter;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class PayrollReport : EPayrollBasePage
    {
        #region Declaration
        /// <summary>
        /// Used only by GetCompanyName, to load the company profile into the shared DbConn dataset.
        /// </summary>
        private CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        /// <summary>
        /// Loads the landscape employee, transaction, bank and count tables; its ErrMsg is what
        /// CreateReport shows when LoadData returns null.
        /// </summary>
        private PayrollAdapter adpPayRoll = new PayrollAdapter();
        /// <summary>
        /// Used only by the save dialog, to draw a new report ID and to store the finished
        /// workbook.
        /// </summary>
        private FlexReportAdapter adpFlexReport = new FlexReportAdapter();
        
        /// <summary>
        /// Set from session in Page_Load on every request, postbacks included, so they always
        /// reflect the current session rather than view state.
        /// </summary>
        protected string strCycle = string.Empty;
        protected string strPeriod = string.Empty;
        protected string strMonth = string.Empty;

        /// <summary>
        /// Employee number range; an empty value means no bound in the zero-staff SQL and is passed
        /// as-is to the adapters and procedures.
        /// </summary>
        protected string strEmpNoFrom = string.Empty;
        protected string strEmpNoTo = string.Empty;
        protected string strDepFrom = string.Empty;
        protected string strDepTo = string.Empty;
        /// <summary>
        /// Whether these are empty drives every choice in the page: template file, data loading
        /// branch, cell styling and page-break marker. LoadData_Portrait rewrites COSTCENTER to
        /// COST_CENTRE, and CreateReport passes the rewritten value to the template as Groupby1.
        /// </summary>
        protected string strGroupby1 = string.Empty;
        protected string strGroupby2 = string.Empty;
        /// <summary>
        /// Used as a DataView sort expression on EMPTABLE in LoadData and passed to the portrait
        /// procedures, so it must name columns those results contain.
        /// </summary>
        protected string strOrderby = string.Empty;
        /// <summary>
        /// Any value other than "0" makes Page_Load go straight to PDF export.
        /// </summary>
        protected string strExportFlag = string.Empty; // 0 = Online 1 = Export to PDF
        /// <summary>
        /// Only read when EPayrollSession.FontSize is "1"; "S" gives 7 point, "M" gives 8 point and
        /// anything else gives 9 point in CreateReport.
        /// </summary>
        protected string fontSize = string.Empty;
        protected string strHeads = string.Empty;
        protected string strDepartments = string.Empty;

        /// <summary>
        /// Passed to PutPaging as the group page-break flag and turned into the Paging report value
        /// ("" for "0", "P" otherwise).
        /// </summary>
        protected string sPageFlag = string.Empty; // 0 = empty 1 = "P"
        /// <summary>
        /// Passed to PutPaging as the company page-break flag and turned into the CompanyBrake
        /// report value in the same way.
        /// </summary>
        protected string sCompanyBrake = string.Empty;
        /// <summary>
        /// Full path of the restyled template copy. CreateReport sets it before calling PutPaging,
        /// which reopens and rewrites the same file.
        /// </summary>
        private string sWorkFile = string.Empty;

        /// <summary>
        /// Chooses the ExportReport branch; it has no link to the "L" value of the ReportFormat
        /// session key.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        #endregion

        #region Page Load
        /// <summary>
        /// A missing session key below makes ToString throw a NullReferenceException, so the
        /// calling page must set every key before redirecting here.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // fontSize keeps its empty default unless the font-size option is on, and CreateReport
            // checks the same flag before reading it.
            if (EPayrollSession.FontSize == "1")
            {
                fontSize = Session["fontSize"].ToString().Trim();
            }
            strCycle = Session["strCycle"].ToString().Trim();
            strPeriod = Session["strPeriod"].ToString().Trim();
            // Unlike the other values, strMonth is not trimmed and reaches the template exactly as
            // stored.
            strMonth = Session["strMonth"].ToString();
            strEmpNoFrom = Session["strEmpNoFrom"].ToString().Trim();
            strEmpNoTo = Session["strEmpNoTo"].ToString().Trim();
            strDepFrom = Session["strDepFrom"].ToString().Trim();
            strDepTo = Session["strDepTo"].ToString().Trim();
            strGroupby1 = Session["strGroupby1"].ToString().Trim();
            strGroupby2 = Session["strGroupby2"].ToString().Trim();
            strOrderby = Session["strOrderby"].ToString().Trim();
            strExportFlag = Session["ExportFlag"].ToString().Trim();
            sPageFlag = Session["PageFlag"].ToString().Trim();
            sCompanyBrake = Session["CompanyNewPage"].ToString().Trim();


            // The report is built only on the first request. Postbacks from the export buttons
            // reuse the workbook cached in Session["xls"] instead of querying again.
            if (!Page.IsPostBack)
            {
                if (strExportFlag == "0")
                {
                    // Online view: a null result means CreateReport has already shown an error
                    // prompt, so the viewer is left empty.
                    ExcelFile xls = CreateReport();
                    if (xls != null)
                    {
                        Session["xls"] = null; 
                        Session["xls"] = xls;
                        // FlexCel numbers sheets from 1, so this selects the first sheet for the
                        // viewer.
                        xls.ActiveSheet = 1;

                        // The viewer writes the images it extracts under the solution's
                        // images/Flexcel folder, mapped to a physical path.
                        FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/images/Flexcel");
                        FlexCelAspViewer1.HtmlExport.Workbook = xls;
                    }
                }
                else
                {
                    // Export mode: the workbook is built and cached first, because ExportReport
                    // reads it back from session. A null result leaves ExportReport with nothing
                    // to send.
                    Session["xls"] = CreateReport();
                    ExportReport(PayrollReport.ReportFormat.PDF);
                }
            }
        }
    
        #endregion

        #region Public Method
        
        /// <summary>
        /// Returns the COMPANY column of the first company-profile row, trimmed, or "" when the
        /// adapter cannot open the table.
        /// </summary>
        protected string GetCompanyName()
        {
            base.OpenDB();

            string strCompanyName = string.Empty;
            bool bFlag = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (!bFlag) return "";
            // An empty profile table makes Rows[0] throw; inside CreateReport that exception
            // becomes an error prompt and a null workbook.
            DataRow drCompanyProfile = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
            strCompanyName = drCompanyProfile["COMPANY"].ToString().Trim();

            base.CloseDB();
            return strCompanyName;
        }

        /// <summary>
        /// Turns a period such as "202403" into "MARCH 2024": the first four characters give the
        /// year and the last two give the month number.
        /// </summary>
        protected string GetMonthAndYear()
        {
            string sYear = strPeriod.Substring(0, 4);
            string sMonth = strPeriod.Substring(strPeriod.Length - 2);
            // A non-numeric month part throws FormatException, and a period shorter than four
            // characters throws in Substring, before the switch is reached.
            int iMonth = int.Parse(sMonth);

            switch (iMonth)
            {
                case 1: sMonth = "JANUARY";
                    break;
                case 2: sMonth = "FEBRUARY ";
                    break;
                case 3: sMonth = "MARCH";
                    break;
                case 4: sMonth = "APRIL";
                    break;
                case 5: sMonth = "MAY";
                    break;
                case 6: sMonth = "JUNE";
                    break;
                case 7: sMonth = "JULY";
                    break;
                case 8: sMonth = "AUGUST";
                    break;
                case 9: sMonth = "SEPTEMBER";
                    break;
                case 10: sMonth = "OCTOBER";
                    break;
                case 11: sMonth = "NOVEMBER";
                    break;
                case 12: sMonth = "DECEMBER";
                    break;
                // A month number outside 1 to 12 gives an empty name, so "202413" yields " 2024".
                default: sMonth = "";
                    break;
            }

            return sMonth + " " + sYear;
        }

        #region GenerateFilename
        /// <summary>
        /// Maps session ReportFormat and ReportType, the two grouping fields and the country to a
        /// template path relative to the page. Every versioned name ends in "_5_5_0" or "_5_1_0",
        /// depending on the FlexCel.AspNet version.
        /// </summary>
        private string GetGenerateFilename()
        {
            string Version = "_5_5_0";
            string Version1 = "_5_1_0";
            // For example, a version string of "55" or higher picks "_5_5_0", while an empty
            // string counts as 0 and picks "_5_1_0". A non-numeric string makes Convert.ToInt32
            // throw.
            int flexVersion = !String.IsNullOrEmpty(UtilConfig.DLLVersion("FlexCel.AspNet")) ? Convert.ToInt32(UtilConfig.DLLVersion("FlexCel.AspNet")) : 0;
            // "L" is the landscape layout; any other value falls through to the portrait
            // templates.
            if (Session["ReportFormat"].ToString() == "L")
            {
                // Landscape detail: no grouping gives the base template, exactly one grouping
                // (either of the two) gives BY1, and both give BY2. Indonesia has its own BY1 and
                // BY2 files but shares the base one.
                if (Session["ReportType"].ToString() == "D")
                {
                    if (strGroupby1 == "" && strGroupby2 == "")
                        // Landscape Report
                        return "Template/PayrollReport" + (flexVersion >= 55 ? Version : Version1) + ".xls";
                    else if (strGroupby1 != "" && strGroupby2 == "")
                        // Landscape Report BY1
                        if (EPayrollSession.Country == "INDONESIA")
                            return "Template/PayrollReport_BY1_INDO" + (flexVersion >= 55 ? Version : Version1) + ".xls";
                        else
                            return "Template/PayrollReport_BY1" + (flexVersion >= 55 ? Version : Version1) + ".xls";
                    else if (strGroupby1 == "" && strGroupby2 != "")
                        // Landscape Report BY2 ComboBox1 = DEPARTMENT
                        if (EPayrollSession.Country == "INDONESIA")
                            return "Template/PayrollReport_BY1_INDO" + (flexVersion >= 55 ? Version : Version1) + ".xls";
                        else
                            return "Template/PayrollReport_BY1" + (flexVersion >= 55 ? Version : Version1) + ".xls";
                    else
                        // Landscape Report BY2
                        if (EPayrollSession.Country == "INDONESIA")
                            return "Template/PayrollReport_BY2_INDO" + (flexVersion >= 55 ? Version : Version1) + ".xls";
                        else
                            return "Template/PayrollReport_BY2" + (flexVersion >= 55 ? Version : Version1) + ".xls";
                }
                else
                {
                    // Landscape summaries use fixed names with no version suffix, chosen by the
                    // same no/one/both grouping rule.
                    if (strGroupby1 == "" && strGroupby2 == "")
                        // Landscape Summary Report
                        return "Template/PayrollReportSummary.xls";
                    else if (strGroupby1 != "" && strGroupby2 == "")
                        // Landscaome Summary Report BY1
                        return "Template/PayrollReportSummary_BY1.xls";
                    else if (strGroupby1 == "" && strGroupby2 != "")
                        // Landscape Summary Report BY2 ComboBox1 = DEPARTMENT
                        return "Template/PayrollReportSummary_BY1.xls";
                    else if (strGroupby1 != "" && strGroupby2 != "")
                        // Landscape Summary Report BY2
                        return "Template/PayrollReportSummary_BY2.xls";
                    else
                        // Landscape Report BY2
                        return "Template/PayrollReport_BY2" + (flexVersion >= 55 ? Version : Version1) + ".xls";
                }
            }
            else
            {
                // Portrait summary ("S"): both groupings give BY2 and one gives BY1. With none, an
                // empty path comes back, since there is no ungrouped portrait template.
                if (Session["ReportType"].ToString() == "S")
                {
                    if (strGroupby1 != string.Empty && strGroupby2 != string.Empty)
                        if (EPayrollSession.Country == "INDONESIA")
                            return "Template/PayrollReport_Portrait_BY2_INDO" + (flexVersion >= 55 ? Version : Version1) + ".xls";
                        else
                            return "Template/PayrollReport_Portrait_BY2" + (flexVersion >= 55 ? Version : Version1) + ".xls";
                    else if (strGroupby1 == string.Empty && strGroupby2 == string.Empty)
                    {
                        // CreateReport treats an empty path as having no template to fill.
                        return string.Empty;
                    }
                    else
                        if (EPayrollSession.Country == "INDONESIA")
                            return "Template/PayrollReport_Portrait_BY1_INDO" + (flexVersion >= 55 ? Version : Version1) + ".xls";
                        else
                            return "Template/PayrollReport_Portrait_BY1" + (flexVersion >= 55 ? Version : Version1) + ".xls";
                }
                else
                {
                    // Every portrait ReportType other than "S" is treated as a detail report, with
                    // the same BY1/BY2 choice and the same empty result when there is no grouping.
                    if (strGroupby1 != string.Empty && strGroupby2 != string.Empty)
                        if (EPayrollSession.Country == "INDONESIA")
                            return "Template/PayrollDetailReport_Portrait_BY2_INDO" + (flexVersion >= 55 ? Version : Version1) + ".xls";
                        else
                            return "Template/PayrollDetailReport_Portrait_BY2" + (flexVersion >= 55 ? Version : Version1) + ".xls";
                    else if (strGroupby1 == string.Empty && strGroupby2 == string.Empty)
                        return string.Empty;
                    else
                        if (EPayrollSession.Country == "INDONESIA")
                            return "Template/PayrollDetailReport_Portrait_BY1_INDO" + (flexVersion >= 55 ? Version : Version1) + ".xls";
                        else
                            return "Template/PayrollDetailReport_Portrait_BY1" + (flexVersion >= 55 ? Version : Version1) + ".xls";
                }
            }
        }
        #endregion


        /// <summary>
        /// Runs the full pipeline: choose the template, load data, restyle with Aspose.Cells into a
        /// work file, add paging markers, then fill the file with FlexCel. Any exception is caught
        /// and reported with a prompt, so callers only ever see a workbook or null.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                var xls = new XlsFile(true);
                
                // The template name is worked out before data loading, so it reflects the grouping
                // values as they were before LoadData_Portrait rewrites them.
                string strFilename = GetGenerateFilename();

                DataSet ds = new DataSet();

                // Data is loaded before any styling is done; a null DataSet is only checked after
                // the work file has been written.
                if (Session["ReportFormat"].ToString() == "L")
                    ds = LoadData();
                else
                    ds = LoadData_Portrait();

                #region Aspose
                // The template is first opened with Aspose.Cells only to adjust number formats,
                // fonts and borders. FlexCel later fills the saved copy.
                Workbook workBook = new Workbook();

                //Open the excel template file
                workBook.Open(MapPath(strFilename));

                //Get all the worksheets of the excel file
                Worksheets worksheets = workBook.Worksheets;

                //Access the first worksheet
                Worksheet workSheet = worksheets[0];

                //Create Cells instance
                Cells cell = workSheet.Cells;

                // Cells B1 and C1 of the template hold two reference styles. The NoDecimal setting
                // decides which one is copied onto the amount rows below.
                Aspose.Cells.Style defStyle1 = cell[0, 1].GetStyle();
                Aspose.Cells.Style defStyle2 = cell[0, 2].GetStyle();
                Aspose.Cells.Style style = workBook.Styles[workBook.Styles.Add()];

                // True only when both groupings are set; consolidated templates have their amount
                // rows one or more rows away from the single-grouping layout.
                var IsConsolidate = string.IsNullOrEmpty(strGroupby1) || string.IsNullOrEmpty(strGroupby2) ? false : true;
                
                int rIndex = 0;
                int cIndex = 0;
                // ApplyStyle copies only the attributes flagged here, number format and font size,
                // so borders and alignment already in the template are kept.
                StyleFlag flg = new StyleFlag();
                flg.NumberFormat = true;
                Row row = null;

                flg.FontSize = true;
                // The font change is applied to both reference styles before they are used
                // anywhere, so every later SetStyle and ApplyStyle call carries the chosen size.
                if (EPayrollSession.FontSize == "1")
                {
                    Range range;
                    if (fontSize=="S")
                    {
                        defStyle1.Font.Size = 7;
                        defStyle2.Font.Size = 7;                        
                        // Zero-based arguments: start at row 5 and column 0 and span 43 rows by 20
                        // columns, so the range covers A6:T48.
                        range = workSheet.Cells.CreateRange(5, 0, 43, 20);
                        // In this block a NoDecimal of "F" picks defStyle2, while the per-row
                        // styling below picks defStyle1 for "F".
                        range.ApplyStyle(EPayrollSession.NoDecimal == "F" ? defStyle2 : defStyle1, flg);
                       
                    }
                    else if (fontSize == "M")
                    {
                        defStyle1.Font.Size = 8;
                        defStyle2.Font.Size = 8;
                        range = workSheet.Cells.CreateRange(5, 0, 43, 20);
                        range.ApplyStyle(EPayrollSession.NoDecimal == "F" ? defStyle2 : defStyle1, flg);
                       
                    }
                    else
                    {
                        defStyle1.Font.Size = 9;
                        defStyle2.Font.Size = 9;
                        range = workSheet.Cells.CreateRange(5, 0, 43, 20);
                        range.ApplyStyle(EPayrollSession.NoDecimal == "F" ? defStyle2 : defStyle1, flg);
                    }
                }

                // Landscape layouts: each target sits one row lower when consolidated. The
                // addresses follow the template rows that hold amounts and totals.
                if (Session["ReportFormat"].ToString() == "L")
                {
                    string showocu = EPayrollSession.show_payroll_ocu.ToString();

                    // For example, a single grouping styles F8 while both groupings style F9.
                    cell[!IsConsolidate ? "F8" : "F9"].SetStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2);
                    // Rows is zero-based, so index 9 is sheet row 10 and the consolidated index 10
                    // is sheet row 11.
                    rIndex = !IsConsolidate ? 9 : 10; row = workBook.Worksheets[0].Cells.Rows[rIndex];
                    row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2, flg);

                    rIndex = !IsConsolidate ? 12 : 13; row = workBook.Worksheets[0].Cells.Rows[rIndex];
                    row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2, flg);

                    rIndex = !IsConsolidate ? 15 : 16; row = workBook.Worksheets[0].Cells.Rows[rIndex];
                    row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2, flg);

                    rIndex = !IsConsolidate ? 17 : 18; row = workBook.Worksheets[0].Cells.Rows[rIndex];
                    row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2, flg);

                    rIndex = !IsConsolidate ? 28 : 29; row = workBook.Worksheets[0].Cells.Rows[rIndex];
                    row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2, flg);

                    rIndex = !IsConsolidate ? 32 : 33; row = workBook.Worksheets[0].Cells.Rows[rIndex];
                    row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2, flg);

                    rIndex = !IsConsolidate ? 34 : 35; row = workBook.Worksheets[0].Cells.Rows[rIndex];
                    row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2, flg);

                    // Column O cells are styled one by one because only those cells, not whole
                    // rows, need the amount format.
                    cell[!IsConsolidate ? "O30" : "O31"].SetStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2);
                    cell[!IsConsolidate ? "O31" : "O32"].SetStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2);

                    // Column K cells that hold sub totals and grand totals for the landscape
                    // layout.
                    cell[!IsConsolidate ? "K23" : "K24"].SetStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2);
                    cell[!IsConsolidate ? "K25" : "K26"].SetStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2);
                    cell[!IsConsolidate ? "K40" : "K41"].SetStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2);
                    cell[!IsConsolidate ? "K42" : "K43"].SetStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2);

                    cell[!IsConsolidate ? "F8" : "F9"].SetStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2);
                    rIndex = !IsConsolidate ? 9 : 10; row = workBook.Worksheets[0].Cells.Rows[rIndex];
                    row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2, flg);

                    rIndex = !IsConsolidate ? 12 : 13; row = workBook.Worksheets[0].Cells.Rows[rIndex];
                    row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2, flg);

                    rIndex = !IsConsolidate ? 15 : 16; row = workBook.Worksheets[0].Cells.Rows[rIndex];
                    row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2, flg);

                    rIndex = !IsConsolidate ? 17 : 18; row = workBook.Worksheets[0].Cells.Rows[rIndex];
                    row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2, flg);

                    rIndex = !IsConsolidate ? 28 : 29; row = workBook.Worksheets[0].Cells.Rows[rIndex];
                    row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2, flg);

                    rIndex = !IsConsolidate ? 32 : 33; row = workBook.Worksheets[0].Cells.Rows[rIndex];
                    row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2, flg);

                    rIndex = !IsConsolidate ? 34 : 35; row = workBook.Worksheets[0].Cells.Rows[rIndex];
                    row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2, flg);

                    cell[!IsConsolidate ? "O30" : "O31"].SetStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2);
                    cell[!IsConsolidate ? "O31" : "O32"].SetStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2);

                    cell[!IsConsolidate ? "K23" : "K24"].SetStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2);
                    cell[!IsConsolidate ? "K25" : "K26"].SetStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2);
                    cell[!IsConsolidate ? "K40" : "K41"].SetStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2);
                    cell[!IsConsolidate ? "K42" : "K43"].SetStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2);

                    // Thin top and double bottom borders draw the total lines under the K and L
                    // total cells, shifted one row down when consolidated.
                    cell[!IsConsolidate ? "L25" : "L26"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                    cell[!IsConsolidate ? "L25" : "L26"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                    cell[!IsConsolidate ? "K25" : "K26"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                    cell[!IsConsolidate ? "K25" : "K26"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                    cell[!IsConsolidate ? "K42" : "K43"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                    cell[!IsConsolidate ? "K42" : "K43"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                    cell[!IsConsolidate ? "L42" : "L43"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                    cell[!IsConsolidate ? "L42" : "L43"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;


                    // This block only runs when IsConsolidate is true, so each conditional
                    // resolves to K26 or K43.
                    if (strGroupby1 != string.Empty && strGroupby2 != string.Empty)
                    {
                        cell[!IsConsolidate ? "L25" : "K26"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                        cell[!IsConsolidate ? "L25" : "K26"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                        cell[!IsConsolidate ? "L42" : "K43"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                        cell[!IsConsolidate ? "L42" : "K43"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                    }

                    // Fixed addresses for the ungrouped landscape template, whose layout differs
                    // from the grouped ones and so does not use the offsets above.
                    if (strGroupby1 == string.Empty && strGroupby2 == string.Empty)
                    {
                        cell["F7"].SetStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2);
                        cell["O8"].SetStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2);
                        cell["P8"].SetStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2);
                        cell["K8"].SetStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2);

                        rIndex = 25; row = workBook.Worksheets[0].Cells.Rows[rIndex];
                        row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2, flg);

                        rIndex = 29; row = workBook.Worksheets[0].Cells.Rows[rIndex];
                        row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2, flg);

                        rIndex = 31; row = workBook.Worksheets[0].Cells.Rows[rIndex];
                        row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2, flg);

                        rIndex = 33; row = workBook.Worksheets[0].Cells.Rows[rIndex];
                        row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2, flg);

                        rIndex = 34; row = workBook.Worksheets[0].Cells.Rows[rIndex];
                        row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2, flg);

                        cell["O27"].SetStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2);
                        cell["O28"].SetStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2);

                        cell["K20"].SetStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2);
                        cell["K22"].SetStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2);
                        cell["K37"].SetStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2);
                        cell["K39"].SetStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2);

                        cell["F15"].SetStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2);
                        cell["L15"].SetStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2);

                        // The ungrouped layout keeps only a thin bottom line at row 25, then
                        // clears both borders on L42 and K42 that the shared block set earlier.
                        cell["L25"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                        cell["K25"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                        cell["L42"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.None;
                        cell["L42"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.None;


                        // F15 and L15 are boxed top and bottom; K22 and K39 get the
                        // thin-over-double total lines used by this layout.
                        cell["F15"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                        cell["F15"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                        cell["L15"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                        cell["L15"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                        cell["K22"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                        cell["K22"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                        cell["K39"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                        cell["K39"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                        cell["K42"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.None;
                        cell["K42"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.None;
                    }
                }
                else
                {
                    // Portrait detail ("D"): consolidated templates place the early rows one row
                    // higher (14 becomes 13) and add an extra amount row at 15.
                    if (Session["ReportType"].ToString() == "D")
                    {
                        rIndex = 11; row = workBook.Worksheets[0].Cells.Rows[rIndex];
                        row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2, flg);
                        
                        rIndex = !IsConsolidate ? 14 : 13; row = workBook.Worksheets[0].Cells.Rows[rIndex];
                        row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2, flg);
                        
                        // Zero-based row 15, sheet row 16, exists as an amount row only in the
                        // consolidated portrait detail template.
                        if (IsConsolidate)
                        {
                            rIndex = 15; row = workBook.Worksheets[0].Cells.Rows[rIndex];
                            row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2, flg);
                        }
                        
                        rIndex = 19; row = workBook.Worksheets[0].Cells.Rows[rIndex];
                        row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2, flg);
                        
                        rIndex = 21; row = workBook.Worksheets[0].Cells.Rows[rIndex];
                        row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2, flg);

                        rIndex = !IsConsolidate ? 25 : 24; row = workBook.Worksheets[0].Cells.Rows[rIndex];
                        row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2, flg);

                        rIndex = !IsConsolidate ? 27 : 26; row = workBook.Worksheets[0].Cells.Rows[rIndex];
                        row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2, flg);

                        rIndex = !IsConsolidate ? 28 : 27; row = workBook.Worksheets[0].Cells.Rows[rIndex];
                        row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2, flg);

                        rIndex = !IsConsolidate ? 33 : 32; row = workBook.Worksheets[0].Cells.Rows[rIndex];
                        row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2, flg);

                        rIndex = !IsConsolidate ? 35 : 34; row = workBook.Worksheets[0].Cells.Rows[rIndex];
                        row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2, flg);

                        // The AQ column holds the right-hand totals of the portrait detail sheet;
                        // it is AQ38 and AQ40, or AQ37 and AQ39 when consolidated.
                        cell[!IsConsolidate ? "AQ38" : "AQ37"].SetStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2);

                        cell[!IsConsolidate ? "AQ40" : "AQ39"].SetStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2);
                    }
                    else
                    {
                        // Portrait summary: the first amount row moves down by one when
                        // consolidated, and later rows move down by four. For example, row index
                        // 13 becomes 17.
                        rIndex = !IsConsolidate ? 8 : 9; row = workBook.Worksheets[0].Cells.Rows[rIndex];
                        row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2, flg);

                        if (IsConsolidate)
                        {
                            // Zero-based row 12 is styled only in the consolidated portrait
                            // summary template.
                            rIndex = 12; row = workBook.Worksheets[0].Cells.Rows[rIndex];
                            row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2, flg);
                        }

                        rIndex = !IsConsolidate ? 13 : 17; row = workBook.Worksheets[0].Cells.Rows[rIndex];
                        row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2, flg);

                        rIndex = !IsConsolidate ? 15 : 19; row = workBook.Worksheets[0].Cells.Rows[rIndex];
                        row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2, flg);

                        rIndex = !IsConsolidate ? 19 : 23; row = workBook.Worksheets[0].Cells.Rows[rIndex];
                        row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2, flg);

                        rIndex = !IsConsolidate ? 21 : 25; row = workBook.Worksheets[0].Cells.Rows[rIndex];
                        row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2, flg);

                        rIndex = !IsConsolidate ? 22 : 26; row = workBook.Worksheets[0].Cells.Rows[rIndex];
                        row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2, flg);

                        rIndex = !IsConsolidate ? 27 : 31; row = workBook.Worksheets[0].Cells.Rows[rIndex];
                        row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2, flg);

                        rIndex = !IsConsolidate ? 29 : 33; row = workBook.Worksheets[0].Cells.Rows[rIndex];
                        row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2, flg);

                        // AQ32 (or AQ36 when consolidated) and AQ34 (or AQ38) carry the portrait
                        // summary totals.
                        cell[!IsConsolidate ? "AQ32" : "AQ36"].SetStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2);

                        cell[!IsConsolidate ? "AQ32" : "AQ36"].SetStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2);

                        cell[!IsConsolidate ? "AQ34" : "AQ38"].SetStyle(EPayrollSession.NoDecimal == "F" ? defStyle1 : defStyle2);
                    }

                }


                // The work file goes beside the template with a 32-hex-digit GUID name, so
                // concurrent requests never share a file. For example,
                // Template/PayrollReport_5_5_0.xls leads to Template/<guid>.xls.
                sWorkFile = Path.Combine(Path.GetDirectoryName(MapPath(strFilename)), Guid.NewGuid().ToString("N") + ".xls");
                workBook.Save(sWorkFile);

                #endregion

                // An empty template path leads only to the prompt below, without touching FlexCel.
                if (!string.IsNullOrEmpty(strFilename))
                {
                    // The FlexCelReport is disposed at the end of the block, after Run has filled
                    // xls, and the filled xls stays usable.
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        // LoadData returns null on any failed adapter call; the adapter's ErrMsg
                        // is then shown and the work file removed.
                        if (ds != null)
                        {
                            // The paging marker has to be written into the work file before
                            // FlexCel opens it, because FlexCel only sees what is saved on disk at
                            // that point.
                            PutPaging(Session["ReportFormat"].ToString(), strFilename, sPageFlag, sCompanyBrake);
                            //Open the Excel file
                            xls.Open(sWorkFile);
                            // Once xls has opened the work file it is deleted, so a successful run
                            // leaves no temporary file beside the templates.
                            File.Delete(sWorkFile);
                            // Each table in the DataSet becomes available to the template under
                            // its table name, such as EMPTABLE or Transaction.
                            fr.AddTable(ds);
                            //General Setting
                            fr.SetValue("CompanyName", GetCompanyName());
                            // Period heading text, for example "MARCH 2024" for period "202403".
                            fr.SetValue("MonthAndYear", GetMonthAndYear());
                            fr.SetValue("Month", strMonth);

                            // Day, month, year and time come from the web server's clock at the
                            // moment the report is built.
                            fr.SetValue("Days", DateTime.Now.Day.ToString());
                            fr.SetValue("Months", DateTime.Now.Month.ToString());
                            fr.SetValue("Years", DateTime.Now.Year.ToString());
                            fr.SetValue("Time", DateTime.Now.ToLongTimeString());

                            fr.SetValue("Groupby1", strGroupby1);
                            fr.SetValue("Groupby2", strGroupby2);

                            fr.SetValue("QueryString", Session["QueryString"].ToString().Trim());
                            // An empty query selection is shown as "ALL" in the report header.
                            fr.SetValue("QuerySelection", (!string.IsNullOrEmpty(Session["QuerySelection"].ToString().Trim()) ? Session["QuerySelection"].ToString().Trim() : "ALL"));
                            fr.SetValue("DepQueryString", Session["DepQueryString"].ToString().Trim());
                            fr.SetValue("UserId", Session["sUserId"].ToString());

                            // ComboGB1 is always defined, even as an empty string; ComboGB2 is
                            // only defined when a second grouping was chosen.
                            fr.SetValue("ComboGB1", strGroupby1);

                            if (!string.IsNullOrEmpty(strGroupby2))
                                fr.SetValue("ComboGB2", strGroupby2);

                            // Paging is "" when group page breaks are off ("0") and "P" for any
                            // other flag value. PutPaging's markers test trim(<#Paging>) against
                            // these values.
                            if (sPageFlag == "0")
                                fr.SetValue("Paging", "");
                            else
                                fr.SetValue("Paging", "P");

                            // CompanyBrake follows the same "0" gives "", anything else gives "P"
                            // rule as Paging.
                            if (sCompanyBrake == "0")
                                fr.SetValue("CompanyBrake", "");
                            else
                                fr.SetValue("CompanyBrake", "P");

                            // LastGroup holds the final group key, which the paging markers
                            // compare against the current group to treat the last group
                            // differently.
                            if (Session["ReportFormat"].ToString() == "L")
                            {
                                // For landscape, EMPTABLE has already been sorted by strOrderby in
                                // LoadData. With groups G1, G2, G3 as its last rows, LastGroup
                                // becomes "G3"; with no grouping or no rows it is "".
                                if (ds.Tables["EMPTABLE"].Rows.Count > 0 && (!string.IsNullOrEmpty(strGroupby1) || !string.IsNullOrEmpty(strGroupby2)))
                                {
                                    fr.SetValue("LastGroup", ds.Tables["EMPTABLE"].Rows[ds.Tables["EMPTABLE"].Rows.Count - 1]["GB1"].ToString());
                                }
                                else
                                    fr.SetValue("LastGroup", "");
                            }
                            else
                            {
                                if (ds.Tables["Transaction"].Rows.Count > 0)
                                {
                                    // Portrait rows are sorted by GB1 through the default view,
                                    // and the view's last row gives the highest GB1 value.
                                    ds.Tables["Transaction"].DefaultView.Sort = "GB1";
                                    fr.SetValue("LastGroup", ds.Tables["Transaction"].DefaultView[ds.Tables["Transaction"].Rows.Count - 1]["GB1"].ToString());
                                }
                                else
                                    fr.SetValue("LastGroup", "");
                            }

                            // Run expands the template's tags with the tables and values above,
                            // writing into xls in memory.
                            fr.Run(xls);
                            
                            return xls;
                        }
                        else
                        {
                            // The work file is removed here too, so a failed data load leaves no
                            // temporary file.
                            File.Delete(sWorkFile);
                            MsgBox.ErrPrompt(this, adpPayRoll.ErrMsg);
                            return null;
                        }
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Out-of-memory failures are recognised by their message text. GC.Collect is
                // called before the user is asked to narrow the date range.
                if (ex.Message.IndexOf("OutOfMemoryException")>=0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    // Any other failure, including database errors raised in GetCompanyName or the
                    // Rows[3] lookups, is shown as raw exception text.
                    MsgBox.ErrPrompt(this.Page, ex.Message);
                    return null;
                }
            }

        }

        /// <summary>
        /// Writes one FlexCel tag into column A of the work file, at a row set by the template
        /// name. The tag decides whether a page break follows each group or company block, and the
        /// file is saved back for CreateReport.
        /// </summary>
        private void PutPaging(string ReportFormat, string sExcelPath, string sGroupPageBreak, string sCompanyPageBreak)
        {
            int rowGB = 0;
            int colGB = 0;

            string Version = "_5_5_0";
            string Version1 = "_5_1_0";

            // Computed the same way as in GetGenerateFilename, so the versioned names compared
            // below match those it returns.
            int flexVersion = !String.IsNullOrEmpty(UtilConfig.DLLVersion("FlexCel.AspNet")) ? Convert.ToInt32(UtilConfig.DLLVersion("FlexCel.AspNet")) : 0;

            // rowGB is zero-based, so the base landscape template gets its marker at row 21, which
            // is cell A22.
            if (sExcelPath.ToString() == "Template/PayrollReport" + (flexVersion >= 55 ? Version : Version1) + ".xls")
            {
                rowGB = 21;
                colGB = 0;
            }

            else if (sExcelPath.ToString() == "Template/PayrollReport_BY1" + (flexVersion >= 55 ? Version : Version1) + ".xls" || sExcelPath.ToString() == "Template/PayrollReport_BY1_INDO" + (flexVersion >= 55 ? Version : Version1) + ".xls")
            {
                rowGB = 24;
                colGB = 0;
            }

            else if (sExcelPath.ToString() == "Template/PayrollReport_BY2" + (flexVersion >= 55 ? Version : Version1) + ".xls" || sExcelPath.ToString() == "Template/PayrollReport_BY2_INDO" + (flexVersion >= 55 ? Version : Version1) + ".xls")
            {
                rowGB = 25;
                colGB = 0;
            }

            else if (sExcelPath.ToString() == "Template/PayrollReportSummary" + (flexVersion >= 55 ? Version : Version1) + ".xls")
            {
                rowGB = 11;
                colGB = 0;
            }

            else if (sExcelPath.ToString() == "Template/PayrollReportSummary_BY1" + (flexVersion >= 55 ? Version : Version1) + ".xls")
            {
                rowGB = 19;
                colGB = 0;
            }

            else if (sExcelPath.ToString() == "Template/PayrollReportSummary_BY2" + (flexVersion >= 55 ? Version : Version1) + ".xls")
            {
                rowGB = 20;
                colGB = 0;
            }

            else if (sExcelPath.ToString() == "Template/PayrollReport_Portrait_BY1" + (flexVersion >= 55 ? Version : Version1) + ".xls" || sExcelPath.ToString() == "Template/PayrollReport_Portrait_BY1_INDO" + (flexVersion >= 55 ? Version : Version1) + ".xls")
            {
                rowGB = 16;
                colGB = 0;
            }

            else if (sExcelPath.ToString() == "Template/PayrollReport_Portrait_BY2" + (flexVersion >= 55 ? Version : Version1) + ".xls" || sExcelPath.ToString() == "Template/PayrollReport_Portrait_BY2_INDO" + (flexVersion >= 55 ? Version : Version1) + ".xls")
            {
                rowGB = 20;
                colGB = 0;
            }

            else if (sExcelPath.ToString() == "Template/PayrollDetailReport_Portrait_BY1" + (flexVersion >= 55 ? Version : Version1) + ".xls" || sExcelPath.ToString() == "Template/PayrollDetailReport_Portrait_BY2" + (flexVersion >= 55 ? Version : Version1) + ".xls" ||
                     sExcelPath.ToString() == "Template/PayrollDetailReport_Portrait_BY1_INDO" + (flexVersion >= 55 ? Version : Version1) + ".xls" || sExcelPath.ToString() == "Template/PayrollDetailReport_Portrait_BY2_INDO" + (flexVersion >= 55 ? Version : Version1) + ".xls")
            {
                rowGB = 21;
                colGB = 0;
            }

            // A template no branch names (the landscape summaries, named without a version) gets no marker.
            if (rowGB == 0)
                return;

            //Open an existing workbook with at least one worksheet
            Workbook workBook = new Workbook();
            // The work file, already restyled by CreateReport, is reopened here, so sWorkFile must
            // be set before this method runs.
            workBook.Open(sWorkFile);
            Worksheets worksheets = workBook.Worksheets;
            Worksheet workSheet = worksheets[0];
            Cells cell = workSheet.Cells;

            // Without grouping only the company flag matters: "0" writes a plain "." placeholder
            // and any other value writes an unconditional page break.
            if (strGroupby1 == "" && strGroupby2 == "")
            {
                if (sCompanyPageBreak.Trim().ToString() == "0")
                {
                    cell[rowGB, colGB].PutValue(".", true);
                }
                else
                {
                    cell[rowGB, colGB].PutValue("<#page break>", true);
                }
            }
            else
            {
                // With grouping the two flags combine; landscape templates compare against the
                // GB1TABLE band and portrait ones against the Main band.
                if (sGroupPageBreak.Trim().ToString() == "0" && sCompanyPageBreak.Trim().ToString() == "0")
                {
                    cell[rowGB, colGB].PutValue(".", true);
                }
                else if (sGroupPageBreak.Trim().ToString() == "0" && sCompanyPageBreak.Trim().ToString() == "1")
                {
                    // Group breaks off, company break on: a page break is emitted only when the
                    // current group equals LastGroup, after the final group.
                    if (ReportFormat == "L")
                        cell[rowGB, colGB].PutValue("<#if(<#LastGroup> = <#GB1TABLE.GB1>;<#page break>;)>", true);
                    else
                        cell[rowGB, colGB].PutValue("<#if(<#LastGroup> = <#Main.GB1>;<#page break>;)>", true);
                }
                else if (sGroupPageBreak.Trim().ToString() == "1" && sCompanyPageBreak.Trim().ToString() == "0")
                {
                    // Group breaks on, company break off: the last group with Paging "P" gets "."
                    // and every other group gets a page break, so the report does not end on a
                    // blank page.
                    if (ReportFormat == "L")
                        cell[rowGB, colGB].PutValue("<#if(AND(<#LastGroup> = <#GB1TABLE.GB1>,trim(<#Paging>)=\"P\");\".\";<#page break>;)>", true);
                    else
                        cell[rowGB, colGB].PutValue("<#if(AND(<#LastGroup> = <#Main.GB1>,trim(<#Paging>)=\"P\");\".\";<#page break>;)>", true);
                }
                else if (sGroupPageBreak.Trim().ToString() == "1" && sCompanyPageBreak.Trim().ToString() == "1")
                {
                    // Both flags on: a page break after every group whenever Paging is set, and
                    // "." when it is empty.
                    cell[rowGB, colGB].PutValue("<#if(trim(<#Paging>)=\"\";\".\";<#page break>)>", true);
                }
                else
                {
                    // Any flag value other than "0" or "1" falls back to a plain placeholder with
                    // no page break.
                    cell[rowGB, colGB].PutValue(".", true);
                }
            }

            // Saving over the work file is what hands the marker to FlexCel, which opens this same
            // path next.
            workBook.Save(sWorkFile);

            // Runs after the work file is saved, so the file is complete before any Excel process
            // is closed.
            KillProcess("Excel");

        }

        /// <summary>
        /// Asks each process with the given name to close its main window and kills it when
        /// CloseMainWindow returns false. Any exception ends the loop quietly, leaving the
        /// remaining processes as they were.
        /// </summary>
        public void KillProcess(string processName)
        {
            System.Diagnostics.Process myProc = new System.Diagnostics.Process();

            try
            {
                foreach (System.Diagnostics.Process thisProc in System.Diagnostics.Process.GetProcessesByName(processName))
                {
                    if (!thisProc.CloseMainWindow())
                    {
                        thisProc.Kill();
                    }
                }
            }
            catch (Exception)
            {
            }

        }

        #region Load Data

        /// <summary>
        /// Fills the shared DbConn dataset with EMPTABLE, TRXTABLE and the summary, bank and count
        /// tables for the landscape templates. It returns null on the first failed call, so the
        /// caller never gets a half-loaded set it could mistake for a complete one.
        /// </summary>
        private DataSet LoadData()
        {
            base.OpenDB();
            // The timeout is zeroed before the long payroll queries below run on this connection.
            DbConn.Timeout = 0;

            PayrollProfileItem pFilter = new PayrollProfileItem();
            pFilter.EmpNoFrom = strEmpNoFrom;
            pFilter.EmpNoTo = strEmpNoTo;
            pFilter.DepFromTo = Session["FROMTODEP"].ToString();
            pFilter.Period = strPeriod;
            pFilter.Cycle = strCycle;
            pFilter.GB1 = strGroupby1;
            pFilter.GB2 = strGroupby2;
            pFilter.Country = EPayrollSession.Country;

            // This parameter set is stored in session under Param3 and is not used further in this
            // method.
            Dictionary<string, object> d = new Dictionary<string, object>();
            d.Add("FromEmployee", strEmpNoFrom);
            d.Add("ToEmployee", strEmpNoTo);
            d.Add("FROMTODEP", Session["FROMTODEP"].ToString());
            d.Add("Period", strPeriod);
            // Unlike every other parameter set here, Cycle is taken from the strCompanyCycle
            // session key instead of strCycle.
            d.Add("Cycle", Session["strCompanyCycle"].ToString().Trim());
            d.Add("@HideWage", ReportEngine.HideWage());
            d.Add("@XQuery", ReportEngine.XQuery());
            d.Add("@UQuery", ReportEngine.UQuery());
            d.Add("@IsEncrypt", EPayrollSession.IsEncrypt);
            Session["Param3"] = d;

            
            // Parameters for PayrollReport_Portrait_GetPayTable. Quotes are stripped from the
            // cycle, so a cycle stored as 'A','B' is passed as A,B.
            Dictionary<string, object> param3 = new Dictionary<string, object>();
            param3.Add("FromEmployee", strEmpNoFrom);
            param3.Add("ToEmployee", strEmpNoTo);
            param3.Add("FROMTODEP", Session["FROMTODEP"].ToString());
            param3.Add("Period", strPeriod);
            param3.Add("Cycle", strCycle.Replace("'", ""));
            param3.Add("@HideWage", ReportEngine.HideWage());
            param3.Add("@XQuery", ReportEngine.XQuery());
            param3.Add("@UQuery", ReportEngine.UQuery());
            param3.Add("@IsEncrypt", EPayrollSession.IsEncrypt);

            // Stays empty unless zero-pay staff are to be excluded. When built, it is a WITH
            // clause naming ZEROEMP that the adapters receive to filter those employees out.
            string zeroStaffCTE = string.Empty;

            if (Session["ExcludeZeroStaff"].ToString() == "1")
            {
                string hideWage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
                string wquery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;

                // For each employee in the period and cycle, six totals are summed from P_HTRX:
                // gross wage, positive allowances (non-bonus), negative allowances, nett wage, SDF
                // (employer amount) and FWL. Amount columns are wrapped by Query.Decrypt when
                // encryption is on. Trial runs and the listed fixed and accrual pay codes are left
                // out.
                zeroStaffCTE = @"WITH ZEROEMP
 AS 
( 
    SELECT * FROM
    (
       SELECT EMPCODE,SUM(GROSS_WAGE)GROSS_WAGE,SUM(TOTAL_ALLOWANCE)TOTAL_ALLOWANCE,
       SUM(TOTAL_DEDUCTION)TOTAL_DEDUCTION,SUM(NETT_WAGE)NETT_WAGE,SUM(SDF)SDF,SUM(FWL)FWL 
       FROM
       (
           SELECT DISTINCT P.EMPCODE,
           (SELECT ISNULL(SUM(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @"),0) FROM P_HTRX WHERE EMPCODE = P.EMPCODE AND PAYCODE = 'GROSS_WAGE' AND PERIOD = P.PERIOD AND CYCLE=P.CYCLE AND TRIAL_RUN=P.TRIAL_RUN) GROSS_WAGE,
           (SELECT ISNULL(SUM(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @"),0) FROM P_HTRX WHERE EMPCODE = P.EMPCODE AND PAYCODE NOT LIKE '%BONU%' AND TRANSTYPE = 'ALLOW' AND AMT_EE>0 AND PERIOD = P.PERIOD AND CYCLE=P.CYCLE AND TRIAL_RUN=P.TRIAL_RUN) TOTAL_ALLOWANCE,
           (SELECT ISNULL(SUM(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @"),0) FROM P_HTRX WHERE EMPCODE = P.EMPCODE AND TRANSTYPE = 'ALLOW' AND AMT_EE< 0 AND PERIOD = P.PERIOD AND CYCLE=P.CYCLE AND TRIAL_RUN=P.TRIAL_RUN) TOTAL_DEDUCTION,
           (SELECT ISNULL(SUM(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @"),0) FROM P_HTRX WHERE EMPCODE = P.EMPCODE AND PAYCODE = 'NETT_WAGE' AND PERIOD = P.PERIOD AND CYCLE=P.CYCLE AND TRIAL_RUN=P.TRIAL_RUN) NETT_WAGE,
           (SELECT ISNULL(SUM(" + Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + @"),0) FROM P_HTRX WHERE EMPCODE = P.EMPCODE AND PAYCODE = 'SDF' AND PERIOD = P.PERIOD AND CYCLE=P.CYCLE AND TRIAL_RUN=P.TRIAL_RUN) SDF,
           (SELECT ISNULL(SUM(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @"),0) FROM P_HTRX WHERE EMPCODE = P.EMPCODE AND PAYCODE = 'FWL' AND PERIOD = P.PERIOD AND CYCLE=P.CYCLE AND TRIAL_RUN=P.TRIAL_RUN) FWL
           FROM EMPLOYEE,P_HTRX P left outer join ALLOWNCE on P.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR='" + pFilter.Period.Substring(0, 4) + @"'
           WHERE EMPLOYEE.EMP_NO=P.EMPCODE
           AND P.PERIOD='" + pFilter.Period + @"'
           AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
           AND (P.PAYCODE IS NOT NULL OR P.PAYCODE <> '')
           AND P.PAYCODE NOT IN ('FIXED_SDF', 'FIXED_CPF_EE', 'FIXED_CPF_ER', 'FIXED_FWL', 'ANLV_CUR', 'SICKLV_CUR', 'TOTAL_BONUS', 'RESTAMT','TOTAL_GROSS_WAGE') 
";
                // Hide-wage mode "Y" adds EMP_NO='' to the inner query, which matches no employee
                // with a non-empty number.
                if (hideWage == "Y")
                    zeroStaffCTE += "           AND EMPLOYEE.EMP_NO=''\r\n";

                // Mode "Q" removes employees matched by the token's WQUERY condition, which is
                // appended after EMP_NO<>'' as extra SQL.
                if (hideWage == "Q")
                    zeroStaffCTE += "           AND EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + wquery + ")\r\n";


                // Each employee bound is added only when set, with single quotes doubled inside
                // the literal.
                if (pFilter.EmpNoFrom != "")
                    zeroStaffCTE += "           AND P.EMPCODE >= '" + pFilter.EmpNoFrom.Replace("'", "''") + @"'";
                if (pFilter.EmpNoTo != "")
                    zeroStaffCTE += "           AND P.EMPCODE <= '" + pFilter.EmpNoTo.Replace("'", "''") + @"'";
                // DepFromTo is inserted as-is between the parentheses of the IN list, so it must
                // already be a ready list of SQL literals.
                if (pFilter.DepFromTo != "")
                    zeroStaffCTE += "           AND EMPLOYEE.DEPARTMENT_CODE IN (" + pFilter.DepFromTo + ")";
                // The cycle is placed inside ('...'), so a value such as A','B expands to two
                // cycles.
                zeroStaffCTE += "and P.CYCLE in ('" + pFilter.Cycle + @"') ";
                
                zeroStaffCTE += ReportEngine.UQuery();

                if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery!="")
                    zeroStaffCTE += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;

                // The closing part groups by employee and keeps only employees whose six totals
                // are all exactly zero.
                zeroStaffCTE += @"        )A
       GROUP BY EMPCODE
    )Result
WHERE (GROSS_WAGE = 0 AND TOTAL_ALLOWANCE = 0 AND TOTAL_DEDUCTION = 0 AND NETT_WAGE = 0 AND SDF=0 AND FWL=0)
)";
            }

            // Only the second grouping chosen: treat it as the first one
            if (strGroupby1 == "" && strGroupby2 != "")
            {
                // Only the second grouping chosen: the filter gets it as GB1 and the empty first
                // grouping as GB2. The fields themselves are unchanged, so the GB2-only branch
                // below runs with this swapped filter.
                pFilter.GB1 = strGroupby2;
                pFilter.GB2 = strGroupby1;
            }

            // EMPTABLE is loaded first because each branch below prunes it against the
            // transactions it loads.
            if (!adpPayRoll.OpenEmployeeTableByFilter(ref DbConn, false, pFilter, "EMPTABLE", zeroStaffCTE))
                return null;

            // Exactly one of the four grouping branches runs, since they test the four
            // empty/non-empty combinations of the two fields.
            if (strGroupby1 == "" && strGroupby2 == "")
            {
                if (!adpPayRoll.OpenTrxTableByFilter(ref DbConn, false, pFilter, "TRXTABLE", "SUMTABLE", "ADTABLE", "COMTOTAL", "ADTOTAL", zeroStaffCTE))
                    return null;

                // Employees with no TRXTABLE rows are deleted one by one, and AcceptChanges then
                // commits the removals. For example, an employee with no pay lines in the period
                // drops out of the report.
                foreach (DataRow dr in DbConn.dbDataSet.Tables["EMPTABLE"].Rows)
                {
                    DataRow[] employees = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMPCODE='" + dr["EMP_NO"].ToString().Trim().Replace("'", "''") + "'");
                    if (employees.Length == 0)
                    {
                        dr.Delete();
                    }
                }
                DbConn.dbDataSet.Tables["EMPTABLE"].AcceptChanges();

                // The same bank query loads two tables under different names, CASHTYPE and
                // CASHTYPE1, and the count query likewise loads EMPCOUNT1 and EMPCOUNT.
                if (!adpPayRoll.OpenBankTrxTable(ref DbConn, false, pFilter, "CASHTYPE"))
                    return null;
                if (!adpPayRoll.OpenBankTrxTable(ref DbConn, false, pFilter, "CASHTYPE1"))
                    return null;
                if (!adpPayRoll.OpenEmpCountbyPeriod(ref DbConn, false, pFilter, "EMPCOUNT1"))
                    return null;
                if (!adpPayRoll.OpenEmpCountbyPeriod(ref DbConn, false, pFilter, "EMPCOUNT"))
                    return null;
            }

            // Grouped branches use the grouped transaction query and replace the bank tables with
            // CASHTYPE from a stored procedure plus a grouped PAYTABLE.
            if (strGroupby1 != "" && strGroupby2 == "")
            {
                if (!adpPayRoll.OpenTrxTableByGB1(ref DbConn, false, pFilter, "TRXTABLE", "SUMTABLE", "ADTABLE", "COMTOTAL", "ADTOTAL", zeroStaffCTE))
                    return null;

                foreach (DataRow dr in DbConn.dbDataSet.Tables["EMPTABLE"].Rows)
                {
                    DataRow[] employees = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMPCODE='" + dr["EMP_NO"].ToString().Trim().Replace("'", "''") + "'");
                    if (employees.Length == 0)
                    {
                        dr.Delete();
                    }
                }
                DbConn.dbDataSet.Tables["EMPTABLE"].AcceptChanges();

                // CASHTYPE comes from the stored procedure run with param3, the quote-stripped
                // cycle set.
                if (!DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetPayTable", "CASHTYPE", param3))
                    return null;
                // The fourth CASHTYPE row's Amount is formatted with two decimals, for example
                // 1234.5 becomes "1234.50", and stored in COMTOTAL's NegativeWage. Fewer than four
                // rows makes the index throw, which CreateReport reports.
                DbConn.dbDataSet.Tables["COMTOTAL"].Rows[0]["NegativeWage"] = string.Format("{0:0.00}", DbConn.dbDataSet.Tables["CASHTYPE"].Rows[3]["Amount"]);

                if (!adpPayRoll.OpenBankTrxTablebyGB1JEFF(ref DbConn, false, pFilter, "PAYTABLE"))
                    return null;
                if (!adpPayRoll.OpenEmpCountbyPeriod(ref DbConn, false, pFilter, "EMPCOUNT"))
                    return null;
                if (!adpPayRoll.OpenEmpCountbyGB1(ref DbConn, false, pFilter, "EMPCOUNTGB1"))
                    return null;
            }

            // Only the second grouping chosen: the same steps as the GB1 branch, but run with the
            // swapped filter, so GB2's value acts as the first grouping.
            if (strGroupby1 == "" && strGroupby2 != "")
            {
                if (!adpPayRoll.OpenTrxTableByGB1(ref DbConn, false, pFilter, "TRXTABLE", "SUMTABLE", "ADTABLE", "COMTOTAL", "ADTOTAL", zeroStaffCTE))
                    return null;

                foreach (DataRow dr in DbConn.dbDataSet.Tables["EMPTABLE"].Rows)
                {
                    DataRow[] employees = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMPCODE='" + dr["EMP_NO"].ToString().Trim().Replace("'", "''") + "'");
                    if (employees.Length == 0)
                    {
                        dr.Delete();
                    }
                }
                DbConn.dbDataSet.Tables["EMPTABLE"].AcceptChanges();

                if (!DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetPayTable", "CASHTYPE", param3))
                    return null;
                DbConn.dbDataSet.Tables["COMTOTAL"].Rows[0]["NegativeWage"] = string.Format("{0:0.00}", DbConn.dbDataSet.Tables["CASHTYPE"].Rows[3]["Amount"]);

                if (!adpPayRoll.OpenBankTrxTablebyGB1JEFF(ref DbConn, false, pFilter, "PAYTABLE"))
                    return null;
                if (!adpPayRoll.OpenEmpCountbyPeriod(ref DbConn, false, pFilter, "EMPCOUNT"))
                    return null;
                if (!adpPayRoll.OpenEmpCountbyGB1(ref DbConn, false, pFilter, "EMPCOUNTGB1"))
                    return null;
            }

            // Both groupings: the two-level transaction query, followed by the same pruning, pay
            // table and counts as the single-grouping branches.
            if (strGroupby1 != "" && strGroupby2 != "")
            {
                if (!adpPayRoll.OpenTrxTableByGB2(ref DbConn, false, pFilter, "TRXTABLE", "SUMTABLE", "ADTABLE", "COMTOTAL", "ADTOTAL", zeroStaffCTE))
                    return null;

                foreach (DataRow dr in DbConn.dbDataSet.Tables["EMPTABLE"].Rows)
                {
                    DataRow[] employees = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMPCODE='" + dr["EMP_NO"].ToString().Trim().Replace("'", "''") + "'");
                    if (employees.Length == 0)
                    {
                        dr.Delete();
                    }
                }
                DbConn.dbDataSet.Tables["EMPTABLE"].AcceptChanges();

                if (!DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetPayTable", "CASHTYPE", param3))
                    return null;
                DbConn.dbDataSet.Tables["COMTOTAL"].Rows[0]["NegativeWage"] = string.Format("{0:0.00}", DbConn.dbDataSet.Tables["CASHTYPE"].Rows[3]["Amount"]);

                if (!adpPayRoll.OpenBankTrxTablebyGB1JEFF(ref DbConn, false, pFilter, "PAYTABLE"))
                    return null;
                if (!adpPayRoll.OpenEmpCountbyPeriod(ref DbConn, false, pFilter, "EMPCOUNT"))
                    return null;
                if (!adpPayRoll.OpenEmpCountbyGB1(ref DbConn, false, pFilter, "EMPCOUNTGB1"))
                    return null;
            }

            // Replace the employee table by a copy sorted on the chosen order
            DataView dvEmployee = new DataView(DbConn.dbDataSet.Tables["EMPTABLE"]);
            // An empty strOrderby leaves the rows in load order; an unknown column name makes the
            // Sort assignment throw.
            dvEmployee.Sort = strOrderby;
            // The original table is removed before the sorted copy is added, because ToTable keeps
            // the name EMPTABLE and a DataSet cannot hold two tables with one name.
            DbConn.dbDataSet.Tables.Remove("EMPTABLE");
            DbConn.dbDataSet.Tables.Add(dvEmployee.ToTable());

            // The shared connection's dataset is returned as-is, including COMTOTAL, SUMTABLE and
            // the other tables the adapters loaded, so the template can reference any of them.
            return DbConn.dbDataSet;
        }

        #endregion

        #region ExportReport

        /// <summary>
        /// Streams the workbook cached in Session["xls"] as a download. With no cached workbook
        /// nothing is written and the page renders normally.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = Session["xls"] as ExcelFile;

            if (xls != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    string path;
                    path = this.GetGenerateFilename();
                    TPaperSize size;

                    // Landscape reports print on rotated A4; every other format uses portrait A4.
                    // The size only applies to the PDF branch.
                    if (Session["ReportFormat"].ToString() == "L")
                        size = TPaperSize.A4Rotated;
                    else
                        size = TPaperSize.A4;

                    switch (reportFormat)
                    {
                        case ReportFormat.Excel:
                            {
                                // Row heights are autofitted across the workbook before saving so
                                // that wrapped text shows fully in the downloaded file.
                                xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));

                                // The stream is rewound after saving so that its full length is
                                // reported and its whole content written to the response.
                                xls.Save(stream);
                                stream.Position = 0;
                                // Output already buffered for the page is cleared so that the
                                // response carries only the file.
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=Payroll.xls");
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;
                                Response.ContentType = "application/ms-excel";
                                Response.BinaryWrite(stream.ToArray());
                                Response.Flush();
                                // Response.End stops the request after the file is flushed, so the
                                // rest of the page lifecycle does not run.
                                Response.End();
                                break;
                            }
                        case ReportFormat.PDF:
                            {
                                // The exporter is disposed after the stream is written to the
                                // response, inside the using block.
                                using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                {
                                    pdf.PageSize = new TPaperDimensions(size);
                                    // Fonts are replaced by the PDF's standard fonts, so the
                                    // server does not need the template's fonts installed.
                                    pdf.FontMapping = TFontMapping.ReplaceAllFonts;
                                    // Export the sheet
                                    xls.ActiveSheet = 1;
                                    pdf.Workbook = xls;
                                    // BeginExport, ExportSheet and EndExport must run in this
                                    // order; the PDF is complete in the stream only after
                                    // EndExport.
                                    pdf.BeginExport(stream);
                                    pdf.ExportSheet();
                                    pdf.EndExport();

                                    // Send PDF to the response
                                    stream.Position = 0;
                                    Response.Clear();
                                    Response.AddHeader("Content-Disposition", "attachment; filename=Payroll.pdf");
                                    Response.AddHeader("Content-Length", stream.Length.ToString());
                                    Response.ContentEncoding = Encoding.UTF8;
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
        }

        #endregion

        #endregion

        #region Event

        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            // Exports the workbook cached by Page_Load; these buttons are postbacks, so no new
            // report is built.
            ExportReport(ReportFormat.Excel);
        }

        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            // Leaves the report and returns to the payroll index page.
            Response.Redirect("PayRollIndex.aspx");
        }

        protected void btnSaveReport_Click(object sender, EventArgs e)
        {
            // Opens the save dialog with a default name built from the period, for example
            // "Payroll Report as At 202403".
            ModalPopupExtenderRptList.Show();
            txtName.Text = "Payroll Report as At " + strPeriod;
        }

        /// <summary>
        /// Builds the report again from the current session values rather than using the cached
        /// copy, then stores it under a new report ID with the dialog's fields.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            ExcelFile xls = CreateReport();

            FlexReportProfileItem drProfile = new FlexReportProfileItem();
            base.OpenDB();
            // A connection is opened just for the ID lookup and closed straight away; saving opens
            // another one below.
            drProfile.ReportID = adpFlexReport.GetReportID(ref DbConn, false);
            base.CloseDB();

            // Single quotes in the free-text fields are doubled before they reach the adapter, for
            // example O'Brien becomes O''Brien.
            drProfile.ReportName = txtName.Text.ToString().Trim().Replace("'", "''");
            drProfile.ReportDescr = txtDescr.Text.ToString().Trim().Replace("'", "''");
            drProfile.ReportFormat = ddlFormat.SelectedValue.ToString().Trim();
            // The paper size is always recorded as A4Rotated, whatever layout was built.
            drProfile.PaperSizes = "A4Rotated";
            drProfile.Remarks = txtRemark.Text.ToString().Trim().Replace("'", "''");
            // The saving user is taken from the session token and stored in upper case.
            drProfile.AddUser = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            drProfile.AddDate = DateTime.Now.ToString();
            drProfile.IsShare = "0";

            base.OpenDB();
            // If CreateReport returned null, the adapter receives a null workbook.
            bool bFlag = adpFlexReport.SaveReportToFile(ref DbConn, false, xls, drProfile);
        }
        #endregion


        #region Load Data

        /// <summary>
        /// Builds the portrait data set from stored procedures, then adds the new tables to the
        /// shared DbConn dataset under the names the templates use. With neither grouping set no
        /// queries run and only empty tables are added.
        /// </summary>
        private DataSet LoadData_Portrait()
        {
            // Reused as the row count for each side-by-side merge below, recalculated before every
            // loop.
            int iCountValue = 0;

            base.OpenDB();
            DbConn.Timeout = 0;

            // Unlike LoadData, this filter has no Country and no grouping swap; it is only used to
            // load EMPTABLE for detail reports.
            PayrollProfileItem pFilter = new PayrollProfileItem();
            pFilter.EmpNoFrom = strEmpNoFrom;
            pFilter.EmpNoTo = strEmpNoTo;
            pFilter.DepFromTo = Session["FROMTODEP"].ToString();
            pFilter.Period = strPeriod;
            pFilter.Cycle = strCycle;
            pFilter.GB1 = strGroupby1;
            pFilter.GB2 = strGroupby2;

            string zeroStaffCTE = string.Empty;

            // The same zero-pay WITH clause as in LoadData; here it only affects EMPTABLE, while
            // the procedures use the ZeroPayFilter text instead.
            if (Session["ExcludeZeroStaff"].ToString() == "1")
            {
                string hideWage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
                string wquery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
                
                zeroStaffCTE = @"WITH ZEROEMP
 AS 
( 
    SELECT * FROM
    (
       SELECT EMPCODE,SUM(GROSS_WAGE)GROSS_WAGE,SUM(TOTAL_ALLOWANCE)TOTAL_ALLOWANCE,
       SUM(TOTAL_DEDUCTION)TOTAL_DEDUCTION,SUM(NETT_WAGE)NETT_WAGE,SUM(SDF)SDF,SUM(FWL)FWL 
       FROM
       (
           SELECT DISTINCT P.EMPCODE,
           (SELECT ISNULL(SUM(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @"),0) FROM P_HTRX WHERE EMPCODE = P.EMPCODE AND PAYCODE = 'GROSS_WAGE' AND PERIOD = P.PERIOD AND CYCLE=P.CYCLE AND TRIAL_RUN=P.TRIAL_RUN) GROSS_WAGE,
           (SELECT ISNULL(SUM(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @"),0) FROM P_HTRX WHERE EMPCODE = P.EMPCODE AND PAYCODE NOT LIKE '%BONU%' AND TRANSTYPE = 'ALLOW' AND AMT_EE>0 AND PERIOD = P.PERIOD AND CYCLE=P.CYCLE AND TRIAL_RUN=P.TRIAL_RUN) TOTAL_ALLOWANCE,
           (SELECT ISNULL(SUM(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @"),0) FROM P_HTRX WHERE EMPCODE = P.EMPCODE AND TRANSTYPE = 'ALLOW' AND AMT_EE< 0 AND PERIOD = P.PERIOD AND CYCLE=P.CYCLE AND TRIAL_RUN=P.TRIAL_RUN) TOTAL_DEDUCTION,
           (SELECT ISNULL(SUM(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @"),0) FROM P_HTRX WHERE EMPCODE = P.EMPCODE AND PAYCODE = 'NETT_WAGE' AND PERIOD = P.PERIOD AND CYCLE=P.CYCLE AND TRIAL_RUN=P.TRIAL_RUN) NETT_WAGE,
           (SELECT ISNULL(SUM(" + Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + @"),0) FROM P_HTRX WHERE EMPCODE = P.EMPCODE AND PAYCODE = 'SDF' AND PERIOD = P.PERIOD AND CYCLE=P.CYCLE AND TRIAL_RUN=P.TRIAL_RUN) SDF,
           (SELECT ISNULL(SUM(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @"),0) FROM P_HTRX WHERE EMPCODE = P.EMPCODE AND PAYCODE = 'FWL' AND PERIOD = P.PERIOD AND CYCLE=P.CYCLE AND TRIAL_RUN=P.TRIAL_RUN) FWL
           FROM EMPLOYEE,P_HTRX P left outer join ALLOWNCE on P.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR='" + pFilter.Period.Substring(0,4) + @"'
           WHERE EMPLOYEE.EMP_NO=P.EMPCODE
           AND P.PERIOD='" + pFilter.Period + @"'
           AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
           AND (P.PAYCODE IS NOT NULL OR P.PAYCODE <> '')
           AND P.PAYCODE NOT IN ('FIXED_SDF', 'FIXED_CPF_EE', 'FIXED_CPF_ER', 'FIXED_FWL', 'ANLV_CUR', 'SICKLV_CUR', 'TOTAL_BONUS', 'RESTAMT','TOTAL_GROSS_WAGE') 
";
                if (hideWage == "Y")
                    zeroStaffCTE += "           AND EMPLOYEE.EMP_NO=''\r\n";

                if (hideWage == "Q")
                    zeroStaffCTE += "           AND EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + wquery + ")\r\n";


                if (pFilter.EmpNoFrom != "")
                    zeroStaffCTE += "           AND P.EMPCODE >= '" + pFilter.EmpNoFrom.Replace("'", "''") + "'";
                if (pFilter.EmpNoTo != "")
                    zeroStaffCTE += "           AND P.EMPCODE <= '" + pFilter.EmpNoTo.Replace("'", "''") + "'";
                if (pFilter.DepFromTo != "")
                    zeroStaffCTE += "           AND EMPLOYEE.DEPARTMENT_CODE IN (" + pFilter.DepFromTo + ")";
                
                zeroStaffCTE += "and P.CYCLE in ('" + pFilter.Cycle + "') ";
                zeroStaffCTE += ReportEngine.UQuery();

                if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery!="")
                    zeroStaffCTE += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;

                zeroStaffCTE += @"        )A
       GROUP BY EMPCODE
    )Result
WHERE (GROSS_WAGE = 0 AND TOTAL_ALLOWANCE = 0 AND TOTAL_DEDUCTION = 0 AND NETT_WAGE = 0 AND SDF=0 AND FWL=0)
)";
            }

            #region Coding
            string sCodeType1 = string.Empty;
            string sCodeType2 = string.Empty;

            // Maps each grouping to the code type the procedures expect; a value not in the list
            // leaves the code type empty.
            if (strGroupby1 != string.Empty)
            {
                switch (strGroupby1.Trim())
                {
                    case "DEPARTMENT":
                        {
                            sCodeType1 = "DEP";
                            break;
                        }
                    case "CATEGORY":
                        {
                            sCodeType1 = "CAT";
                            break;
                        }
                    case "COSTCENTER":
                        {
                            // The field itself is rewritten, so Code1 becomes EMPSERV.COST_CENTRE
                            // and CreateReport later passes COST_CENTRE to the template as
                            // Groupby1.
                            strGroupby1 = "COST_CENTRE";
                            sCodeType1 = "CST";
                            break;
                        }
                    case "COMPANY":
                        {
                            sCodeType1 = "COM";
                            break;
                        }
                }
            }
            if (strGroupby2 != string.Empty)
            {
                switch (strGroupby2.Trim())
                {
                    case "DEPARTMENT":
                        {
                            sCodeType2 = "DEP";
                            break;
                        }
                    case "CATEGORY":
                        {
                            sCodeType2 = "CAT";
                            break;
                        }
                    case "COSTCENTER":
                        {
                            strGroupby2 = "COST_CENTRE";
                            sCodeType2 = "CST";
                            break;
                        }
                    case "COMPANY":
                        {
                            sCodeType2 = "COM";
                            break;
                        }
                }

            }
            #endregion

            #region Create Tables
            // Allowances and deductions of one group are stored side by side, one pair per row, so
            // the template can print them in two columns.
            DataTable dtAndD = new DataTable("AllowanceAndDeduction");
            dtAndD.Columns.Add("AllowDescription");
            dtAndD.Columns.Add("AllowAmount", typeof(double));
            dtAndD.Columns.Add("AllowIsFund");
            dtAndD.Columns.Add("DeductDescription");
            dtAndD.Columns.Add("DeductAmount", typeof(double));
            dtAndD.Columns.Add("DeductIsFund");
            dtAndD.Columns.Add("GB1");

            // The same side-by-side layout, for company-wide totals with no group column.
            DataTable dtCompanyTotalAllowAndDeduct = new DataTable("CompanyTotalAllowAndDeduct");
            dtCompanyTotalAllowAndDeduct.Columns.Add("AllowDescription");
            dtCompanyTotalAllowAndDeduct.Columns.Add("AllowAmount", typeof(double));
            dtCompanyTotalAllowAndDeduct.Columns.Add("AllowIsFund");
            dtCompanyTotalAllowAndDeduct.Columns.Add("DeductDescription");
            dtCompanyTotalAllowAndDeduct.Columns.Add("DeductAmount", typeof(double));
            dtCompanyTotalAllowAndDeduct.Columns.Add("DeductIsFund");

            // These table names are what the templates refer to, so they must not change without
            // matching template changes.
            DataTable dtTrxData = new DataTable("Transaction");
            DataTable dtTrxData1 = new DataTable("MainCount");
            DataTable dtTrxData2 = new DataTable("SubCount");
            DataTable dtTrxData3 = new DataTable("Allowance");
            DataTable dtTrxData4 = new DataTable("Deduction");
            DataTable dtTrxData19 = new DataTable("PayTable");
            DataTable dtTrxData20 = new DataTable("CompanyTotal");
            DataTable dtTrxData21 = new DataTable("CompanyTotalAllowance");
            DataTable dtTrxData22 = new DataTable("CompanyTotalDeduction");
            DataTable dtTrxData25 = new DataTable("AllEmployeeCount");
            DataTable dtTrxData26 = new DataTable("AllDepartmentCount");
            DataTable dtTrxData27 = new DataTable("TheWholeEmployeeCount");
            #endregion

            // Both groupings: transactions and sub counts are grouped on two levels, while main
            // counts, allowances and deductions use only the first grouping.
            if (strGroupby1 != string.Empty && strGroupby2 != string.Empty)
            {
                #region Portrait Lagacy Report BY2 - Consolidate Type

                //Consolidate Report - Transaction
                Dictionary<string, object> param1 = new Dictionary<string, object>();
                param1.Add("FromEmployee", strEmpNoFrom);
                param1.Add("ToEmployee", strEmpNoTo);
                param1.Add("FROMTODEP", Session["FROMTODEP"].ToString());
                // When zero-pay staff are excluded, the procedures receive an SQL fragment that
                // keeps rows with any non-zero gross, net, allowance, deduction, SDF or FWL
                // amount.
                if (Session["ExcludeZeroStaff"].ToString() == "0")
                    param1.Add("ZeroPayFilter", "");
                else
                    param1.Add("ZeroPayFilter", "AND (A.GrossWage <> 0 OR A.NetPay <> 0 OR A.Allowances <> 0 OR A.Deductions <> 0 OR A.SDF <> 0 OR A.FWL <> 0 )");

                param1.Add("Period", strPeriod);
                param1.Add("@HideWage", ReportEngine.HideWage());
                param1.Add("@XQuery", ReportEngine.XQuery());
                param1.Add("@UQuery", ReportEngine.UQuery());
                param1.Add("Cycle", strCycle);
                // Codes are sent as EMPSERV.<column>, for example EMPSERV.DEPARTMENT or, after the
                // rewrite, EMPSERV.COST_CENTRE.
                param1.Add("Code1", "EMPSERV." + strGroupby1);
                param1.Add("Code2", "EMPSERV." + strGroupby2);
                param1.Add("CodeType1", sCodeType1);
                param1.Add("CodeType2", sCodeType2);
                param1.Add("strOrderby", strOrderby);
                param1.Add("IsEncrypt", EPayrollSession.IsEncrypt);

                //Separate Report - Employee
                Dictionary<string, object> param2 = new Dictionary<string, object>();
                param2.Add("FromEmployee", strEmpNoFrom);
                param2.Add("ToEmployee", strEmpNoTo);
                param2.Add("FROMTODEP", Session["FROMTODEP"].ToString());
                if (Session["ExcludeZeroStaff"].ToString() == "0")
                    param2.Add("ZeroPayFilter", "");
                else
                    param2.Add("ZeroPayFilter", "AND (A.GrossWage <> 0 OR A.NetPay <> 0 OR A.Allowances <> 0 OR A.Deductions <> 0 OR A.SDF <> 0 OR A.FWL <> 0)");

                param2.Add("Period", strPeriod);
                param2.Add("Cycle", strCycle);
                param2.Add("@HideWage", ReportEngine.HideWage());
                param2.Add("@XQuery", ReportEngine.XQuery());
                param2.Add("@UQuery", ReportEngine.UQuery());
                param2.Add("Code1", "EMPSERV." + strGroupby1);
                param2.Add("CodeType1", sCodeType1);
                param2.Add("IsEncrypt", EPayrollSession.IsEncrypt);

                // Company-wide parameters: no grouping codes and no zero-pay filter.
                Dictionary<string, object> param4 = new Dictionary<string, object>();
                param4.Add("FromEmployee", strEmpNoFrom);
                param4.Add("ToEmployee", strEmpNoTo);
                param4.Add("FROMTODEP", Session["FROMTODEP"].ToString());
                param4.Add("Period", strPeriod);
                param4.Add("Cycle", strCycle);
                param4.Add("@HideWage", ReportEngine.HideWage());
                param4.Add("@XQuery", ReportEngine.XQuery());
                param4.Add("@UQuery", ReportEngine.UQuery());
                param4.Add("@IsEncrypt", EPayrollSession.IsEncrypt);

                // Detail ("D") and summary reports call different transaction procedures with the
                // same parameters.
                if (Session["ReportType"].ToString() == "D")
                    DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_Detail_GetTransaction_GB2", ref dtTrxData, param1);
                else
                    DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetTransaction_GB2", ref dtTrxData, param1);

                // Start Detail Report By GB2 - Employee
                if (Session["ReportType"].ToString() == "D")
                {
                    // Only detail reports load EMPTABLE; in this two-level branch it is not pruned
                    // against the transactions.
                    if (!adpPayRoll.OpenEmployeeTableByFilter(ref DbConn, false, pFilter, "EMPTABLE", zeroStaffCTE))
                        return null;
                }
                // End 

                // Start Main Count
                DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetMainCount", ref dtTrxData1, param2);
                // End

                // Start Sub Count
                DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetSubCount_GB2", ref dtTrxData2, param1);
                // End

                // Start All Employees Count
                DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetAllEmployeeCountNew", ref dtTrxData25, param2);
                // End
                
                param2.Remove("ZeroPayFilter");

                // Start Allowance
                DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetAllowance", ref dtTrxData3, param2);
                // End

                // Start Deduction
                DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetDeduction", ref dtTrxData4, param2);
                // End

                // Start Company Total
                PayrollRunAdapter pAdt = new PayrollRunAdapter();
                // The company total is read through a separate PayrollRunAdapter connection, which
                // is opened and closed around this one call.
                pAdt.OpenDB();
                ((Lorrerex.DbUtil.DbConnect)pAdt.DB).ExecuteStoredProcedure("PayrollReport_Portrait_GetCompanyTotal", ref dtTrxData20, param4);
                pAdt.CloseDB();
                pAdt = null;

                DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetCompanyTotalAllowance", ref dtTrxData21, param4);
                DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetCompanyTotalDeduction", ref dtTrxData22, param4);
                DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetPayTable", ref dtTrxData19, param4);
                // As in LoadData, the fourth pay-table row's Amount is copied into the first
                // CompanyTotal row as NegativeWage with two decimals. Either table having too few
                // rows throws.
                dtTrxData20.Rows[0]["NegativeWage"] = string.Format("{0:0.00}", dtTrxData19.Rows[3]["Amount"]);
                // End 

                // Start All Departments Count
                DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetAllDepartmentCount", ref dtTrxData26, param4);
                // End 

                // Start Total Employees Count
                param4.Add("@StartDate", GetBeginDate(strPeriod));
                // The dates are added only now, so earlier calls using param4 do not receive them.
                // Period "202402" gives "2024-02-01 00:00:00" and "2024-02-29".
                param4.Add("@EndDate", GetEndDate(strPeriod));
                DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetTheWholeEmployeeCount", ref dtTrxData27, param4);
                // End

                #region Insert Allowance and Deduction Table
                DataTable dt1 = dtTrxData3.DefaultView.ToTable(true, "GB1");
                DataTable dt2 = dtTrxData4.DefaultView.ToTable(true, "GB1");
                // Merging the distinct groups of both lists and taking distinct values again gives
                // every group that has an allowance, a deduction or both.
                dt1.Merge(dt2);
                DataTable dt3 = dt1.DefaultView.ToTable(true, "GB1");

                foreach (DataRow dr1 in dt3.Rows)
                {
                    DataRow[] arrayDr1 = dtTrxData3.Select("GB1 = '" + dr1["GB1"].ToString().Replace("'", "''") + "'");
                    DataRow[] arrayDr2 = dtTrxData4.Select("GB1 = '" + dr1["GB1"].ToString().Replace("'", "''") + "'");


                    // Each group gets as many rows as its longer list. For example, 3 allowances
                    // and 1 deduction give 3 rows, with the deduction only in the first.
                    if (arrayDr1.Length > arrayDr2.Length) { iCountValue = arrayDr1.Length; }
                    else if (arrayDr1.Length < arrayDr2.Length) { iCountValue = arrayDr2.Length; }
                    else { iCountValue = arrayDr1.Length; }

                    for (int i = 0; i < iCountValue; i++)
                    {
                        DataRow dr2 = dtAndD.NewRow();
                        // When one list is shorter, its columns are left null in the extra rows,
                        // so the template prints blanks there.
                        if (arrayDr1.Length > i)
                        {
                            dr2["AllowDescription"] = arrayDr1[i]["Description"];
                            dr2["AllowIsFund"] = arrayDr1[i]["IS_FUND"];
                            // An empty amount becomes "0", which the double column converts to
                            // zero.
                            dr2["AllowAmount"] = string.IsNullOrEmpty(arrayDr1[i]["Amount"].ToString()) ? "0" : arrayDr1[i]["Amount"].ToString();
                        }
                        if (arrayDr2.Length > i)
                        {
                            dr2["DeductDescription"] = arrayDr2[i]["Description"];
                            dr2["DeductIsFund"] = arrayDr2[i]["IS_FUND"];
                            dr2["DeductAmount"] = string.IsNullOrEmpty(arrayDr2[i]["Amount"].ToString()) ? "0" : arrayDr2[i]["Amount"].ToString();
                        }
                        dr2["GB1"] = dr1["GB1"];
                        dtAndD.Rows.Add(dr2);
                    }
                }
                #endregion

                #region Insert Company Total Allowance and Deduction Table

                // The company totals are paired row by row in the same way, using the longer of
                // the two totals lists.
                if (dtTrxData21.Rows.Count > dtTrxData22.Rows.Count)
                {
                    iCountValue = dtTrxData21.Rows.Count;
                }
                else if (dtTrxData21.Rows.Count < dtTrxData22.Rows.Count)
                {
                    iCountValue = dtTrxData22.Rows.Count;
                }
                else
                {
                    iCountValue = dtTrxData21.Rows.Count;
                }

                 DataRow dr3 = null;

                for (int i = 0; i < iCountValue; i++)
                {
                    dr3 = dtCompanyTotalAllowAndDeduct.NewRow();
                    if (dtTrxData21.Rows.Count > i)
                    {
                        dr3["AllowDescription"] = dtTrxData21.Rows[i]["Description"];
                        dr3["AllowAmount"] = string.IsNullOrEmpty(dtTrxData21.Rows[i]["Amount"].ToString()) ? "0" : dtTrxData21.Rows[i]["Amount"].ToString();
                        dr3["AllowIsFund"] = dtTrxData21.Rows[i]["IS_FUND"];
                    }
                    if (dtTrxData22.Rows.Count > i)
                    {
                        dr3["DeductDescription"] = dtTrxData22.Rows[i]["Description"];
                        dr3["DeductAmount"] = string.IsNullOrEmpty(dtTrxData22.Rows[i]["Amount"].ToString()) ? "0" : dtTrxData22.Rows[i]["Amount"].ToString();
                        dr3["DeductIsFund"] = dtTrxData22.Rows[i]["IS_FUND"];
                    }
                    dtCompanyTotalAllowAndDeduct.Rows.Add(dr3);
                }

                // With no totals at all, one row of zeros is added so the template's totals
                // section still prints 0 instead of being empty.
                if (dtCompanyTotalAllowAndDeduct.Rows.Count == 0)
                {
                    dtCompanyTotalAllowAndDeduct.Rows.Add();
                    dtCompanyTotalAllowAndDeduct.Rows[0]["AllowAmount"] = "0";
                    dtCompanyTotalAllowAndDeduct.Rows[0]["DeductAmount"] = "0";
                }
                #endregion

                #endregion
            }
            else
            {
                // Exactly one grouping: whichever field is set becomes Code1, and the procedures
                // run at a single level.
                if (strGroupby1 != string.Empty || strGroupby2 != string.Empty)
                {
                    #region Portrait Lagacy Report BY1

                    //Consolidate Report - Transaction
                    Dictionary<string, object> param1 = new Dictionary<string, object>();
                    param1.Add("FromEmployee", strEmpNoFrom);
                    param1.Add("ToEmployee", strEmpNoTo);
                    param1.Add("FROMTODEP", Session["FROMTODEP"].ToString());
                    if (Session["ExcludeZeroStaff"].ToString() == "0")
                        param1.Add("ZeroPayFilter", "");
                    else
                        param1.Add("ZeroPayFilter", "AND (A.GrossWage <> 0 OR A.NetPay <> 0 OR A.Allowances <> 0 OR A.Deductions <> 0 OR A.SDF <> 0 OR A.FWL <> 0)");

                    param1.Add("Period", strPeriod);
                    param1.Add("@HideWage", ReportEngine.HideWage());
                    param1.Add("@XQuery", ReportEngine.XQuery());
                    param1.Add("@UQuery", ReportEngine.UQuery());
                    param1.Add("Cycle", strCycle);
                    param1.Add("CodeType1", sCodeType1);
                    // Code1 comes from whichever grouping is set, while CodeType1 is taken from
                    // the first grouping's mapping.
                    if (strGroupby1 != string.Empty)
                    {
                        param1.Add("Code1", "EMPSERV." + strGroupby1);
                    }
                    else
                    {
                        param1.Add("Code1", "EMPSERV." + strGroupby2);
                    }
                    param1.Add("strOrderby", strOrderby);
                    param1.Add("IsEncrypt", EPayrollSession.IsEncrypt);

                    //Separate Report - Employee
                    Dictionary<string, object> param2 = new Dictionary<string, object>();
                    param2.Add("FromEmployee", strEmpNoFrom);
                    param2.Add("ToEmployee", strEmpNoTo);
                    param2.Add("FROMTODEP", Session["FROMTODEP"].ToString());
                    if (Session["ExcludeZeroStaff"].ToString() == "0")
                        param2.Add("ZeroPayFilter", "");
                    else
                        param2.Add("ZeroPayFilter", "AND (A.GrossWage <> 0 OR A.NetPay <> 0 OR A.Allowances <> 0 OR A.Deductions <> 0 OR A.SDF <> 0 OR A.FWL <> 0)");

                    param2.Add("Period", strPeriod);
                    param2.Add("Cycle", strCycle);
                    param2.Add("@HideWage", ReportEngine.HideWage());
                    param2.Add("@XQuery", ReportEngine.XQuery());
                    param2.Add("@UQuery", ReportEngine.UQuery());
                    if (strGroupby1 != string.Empty)
                    {
                        param2.Add("Code1", "EMPSERV." + strGroupby1);
                    }
                    else
                    {
                        param2.Add("Code1", "EMPSERV." + strGroupby2);
                    }
                    param2.Add("CodeType1", sCodeType1);
                    param2.Add("IsEncrypt", EPayrollSession.IsEncrypt);

                    Dictionary<string, object> param3 = new Dictionary<string, object>();
                    param3.Add("FromEmployee", strEmpNoFrom);
                    param3.Add("ToEmployee", strEmpNoTo);
                    param3.Add("FROMTODEP", Session["FROMTODEP"].ToString());
                    param3.Add("Period", strPeriod);
                    param3.Add("Cycle", strCycle);
                    param3.Add("@HideWage", ReportEngine.HideWage());
                    param3.Add("@XQuery", ReportEngine.XQuery());
                    param3.Add("@UQuery", ReportEngine.UQuery());
                    param3.Add("@IsEncrypt", EPayrollSession.IsEncrypt);

                    // Same detail/summary choice as the two-level branch, using the GB1
                    // procedures.
                    if (Session["ReportType"].ToString() == "D")
                        DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_Detail_GetTransaction_GB1", ref dtTrxData, param1);
                    else
                        DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetTransaction_GB1", ref dtTrxData, param1);

                    // Start Detail Report By GB1 - Employee
                    if (Session["ReportType"].ToString() == "D")
                    {
                        if (!adpPayRoll.OpenEmployeeTableByFilter(ref DbConn, false, pFilter, "EMPTABLE", zeroStaffCTE))
                            return null;
                        
                        // Detail employees with no row in the loaded transactions are deleted and
                        // the removals committed, as in LoadData.
                        foreach (DataRow dr in DbConn.dbDataSet.Tables["EMPTABLE"].Rows)
                        {
                            DataRow[] employees = dtTrxData.Select("EMPCODE='" + dr["EMP_NO"].ToString().Trim().Replace("'", "''") + "'");
                            if (employees.Length == 0)
                            {
                                dr.Delete();
                            }
                        }
                        DbConn.dbDataSet.Tables["EMPTABLE"].AcceptChanges();
                    }
                    // End 

                    // Start Main Count
                    DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetMainCount", ref dtTrxData1, param2);
                    // End

                    // Start Sub Count
                    DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetSubCount_GB1", ref dtTrxData2, param1);
                    // End

                    // Start All Employees Count
                    DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetAllEmployeeCountNew", ref dtTrxData25, param2);
                    // End
                    
                    param2.Remove("ZeroPayFilter");
                    
                    // Start Allowance
                    DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetAllowance", ref dtTrxData3, param2);
                    // End

                    // Start Deduction
                    DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetDeduction", ref dtTrxData4, param2);
                    // End

                    // Start Company Total
                    DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetCompanyTotal", ref dtTrxData20, param3);
                    // Company totals run on DbConn itself here, with the same follow-up calls as
                    // the two-level branch.
                    DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetCompanyTotalAllowance", ref dtTrxData21, param3);
                    DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetCompanyTotalDeduction", ref dtTrxData22, param3);
                    DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetPayTable", ref dtTrxData19, param3);
                    // Same fourth-row NegativeWage copy as in the two-level branch, with the same
                    // throw when rows are missing.
                    dtTrxData20.Rows[0]["NegativeWage"] = string.Format("{0:0.00}", dtTrxData19.Rows[3]["Amount"]);
                    // End 

                    // Start All Departments Count
                    DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetAllDepartmentCount", ref dtTrxData26, param3);
                    // End 

                    // Start Total Employees Count
                    param3.Add("@StartDate", GetBeginDate(strPeriod));
                    // Date bounds from the period, added just before the call that needs them.
                    param3.Add("@EndDate", GetEndDate(strPeriod));
                    DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetTheWholeEmployeeCount", ref dtTrxData27, param3);
                    // End 

                    #region Insert Allowance and Deduction Table
                    DataTable dtAllowDeduct = dtTrxData3.DefaultView.ToTable(true, "GB1");
                    DataTable dtAllowDeduct1 = dtTrxData4.DefaultView.ToTable(true, "GB1");
                    dtAllowDeduct.Merge(dtAllowDeduct1);
                    // A distinct list of groups taken from both allowances and deductions, which
                    // drives the side-by-side rows below.
                    DataTable dtAllowDeduct3 = dtAllowDeduct.DefaultView.ToTable(true, "GB1");

                    foreach (DataRow dr3 in dtAllowDeduct3.Rows)
                    {
                        DataRow[] arrayDr1 = dtTrxData3.Select("GB1 = '" + dr3["GB1"].ToString().Replace("'", "''") + "'");
                        DataRow[] arrayDr2 = dtTrxData4.Select("GB1 = '" + dr3["GB1"].ToString().Replace("'", "''") + "'");


                        // Row count per group is the longer of its allowance and deduction lists,
                        // as in the two-level branch.
                        if (arrayDr1.Length > arrayDr2.Length) { iCountValue = arrayDr1.Length; }
                        else if (arrayDr1.Length < arrayDr2.Length) { iCountValue = arrayDr2.Length; }
                        else { iCountValue = arrayDr1.Length; }

                        for (int i = 0; i < iCountValue; i++)
                        {
                            DataRow dr2 = dtAndD.NewRow();
                            if (arrayDr1.Length > i)
                            {
                                dr2["AllowDescription"] = arrayDr1[i]["Description"];
                                dr2["AllowIsFund"] = arrayDr1[i]["IS_FUND"];
                                dr2["AllowAmount"] = string.IsNullOrEmpty(arrayDr1[i]["Amount"].ToString()) ? "0" : arrayDr1[i]["Amount"].ToString();
                            }
                            if (arrayDr2.Length > i)
                            {
                                dr2["DeductDescription"] = arrayDr2[i]["Description"];
                                dr2["DeductIsFund"] = arrayDr2[i]["IS_FUND"];
                                dr2["DeductAmount"] = string.IsNullOrEmpty(arrayDr2[i]["Amount"].ToString()) ? "0" : arrayDr2[i]["Amount"].ToString();
                            }
                            dr2["GB1"] = dr3["GB1"];
                            dtAndD.Rows.Add(dr2);
                        }
                    }
                    #endregion

                    #region Insert Company Total Allowance and Deduction Table

                    if (dtTrxData21.Rows.Count > dtTrxData22.Rows.Count)
                    {
                        iCountValue = dtTrxData21.Rows.Count;
                    }
                    else if (dtTrxData21.Rows.Count < dtTrxData22.Rows.Count)
                    {
                        iCountValue = dtTrxData22.Rows.Count;
                    }
                    else
                    {
                        iCountValue = dtTrxData21.Rows.Count;
                    }

                    DataRow dr4 = null;

                    for (int i = 0; i < iCountValue; i++)
                    {
                        dr4 = dtCompanyTotalAllowAndDeduct.NewRow();
                        if (dtTrxData21.Rows.Count > i)
                        {
                            dr4["AllowDescription"] = dtTrxData21.Rows[i]["Description"];
                            dr4["AllowAmount"] = string.IsNullOrEmpty(dtTrxData21.Rows[i]["Amount"].ToString()) ? "0" : dtTrxData21.Rows[i]["Amount"].ToString();
                            dr4["AllowIsFund"] = dtTrxData21.Rows[i]["IS_FUND"];
                        }
                        if (dtTrxData22.Rows.Count > i)
                        {
                            dr4["DeductDescription"] = dtTrxData22.Rows[i]["Description"];
                            dr4["DeductAmount"] = string.IsNullOrEmpty(dtTrxData22.Rows[i]["Amount"].ToString()) ? "0" : dtTrxData22.Rows[i]["Amount"].ToString();
                            dr4["DeductIsFund"] = dtTrxData22.Rows[i]["IS_FUND"];
                        }
                        dtCompanyTotalAllowAndDeduct.Rows.Add(dr4);
                    }

                    // Same zero-row fallback, so the totals section always has one row.
                    if (dtCompanyTotalAllowAndDeduct.Rows.Count == 0)
                    {
                        dtCompanyTotalAllowAndDeduct.Rows.Add();
                        dtCompanyTotalAllowAndDeduct.Rows[0]["AllowAmount"] = "0";
                        dtCompanyTotalAllowAndDeduct.Rows[0]["DeductAmount"] = "0";
                    }
                    #endregion
                    #endregion
                }

            }

            // Add Tables to DataSet
            DbConn.dbDataSet.Tables.Add(dtTrxData);
            // All portrait tables are added to the shared dataset, also when empty, so the
            // template finds every name. A table name already present in the dataset would make
            // Add throw.
            DbConn.dbDataSet.Tables.Add(dtAndD);
            DbConn.dbDataSet.Tables.Add(dtTrxData1);
            DbConn.dbDataSet.Tables.Add(dtTrxData2);
            DbConn.dbDataSet.Tables.Add(dtTrxData20);
            DbConn.dbDataSet.Tables.Add(dtCompanyTotalAllowAndDeduct);
            DbConn.dbDataSet.Tables.Add(dtTrxData19);
            DbConn.dbDataSet.Tables.Add(dtTrxData25);
            DbConn.dbDataSet.Tables.Add(dtTrxData26);
            DbConn.dbDataSet.Tables.Add(dtTrxData27);

            // The connection is closed, but the returned dataset stays usable because it holds the
            // loaded rows in memory.
            base.CloseDB();
            
            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Turns "YYYYMM" into a first-of-month timestamp string, for example "202403" into
        /// "2024-03-01 00:00:00". A month outside 1 to 12 keeps its digits, so "202413" gives
        /// "202413".
        /// </summary>
        private string GetBeginDate(string sPeriod)
        {
            string sYear = sPeriod.Substring(0, 4);
            string sMonth = sPeriod.Substring(4, 2);

            int iMonth = int.Parse(sMonth);
            switch (iMonth)
            {
                case 1: sMonth = "-01-01 00:00:00";
                    break;
                case 2: sMonth = "-02-01 00:00:00";
                    break;
                case 3: sMonth = "-03-01 00:00:00";
                    break;
                case 4: sMonth = "-04-01 00:00:00";
                    break;
                case 5: sMonth = "-05-01 00:00:00";
                    break;
                case 6: sMonth = "-06-01 00:00:00";
                    break;
                case 7: sMonth = "-07-01 00:00:00";
                    break;
                case 8: sMonth = "-08-01 00:00:00";
                    break;
                case 9: sMonth = "-09-01 00:00:00";
                    break;
                case 10: sMonth = "-10-01 00:00:00";
                    break;
                case 11: sMonth = "-11-01 00:00:00";
                    break;
                case 12: sMonth = "-12-01 00:00:00";
                    break;
            }

            return sYear + sMonth;
        }

        /// <summary>
        /// Turns "YYYYMM" into the month's last date, for example "202404" into "2024-04-30". An
        /// out-of-range month returns year and month digits unchanged.
        /// </summary>
        private string GetEndDate(string sPeriod)
        {
            string sYear = sPeriod.Substring(0, 4);
            string sMonth = sPeriod.Substring(4, 2);
            int iYear = int.Parse(sYear);
            int iMonth = int.Parse(sMonth);
            switch (iMonth)
            {
                case 1: sMonth = "-01-31"; 
                    break;
                case 2:
                    // February's last day depends on the year: 2024 gives "2024-02-29" and 2023
                    // gives "2023-02-28".
                    if (DateTime.IsLeapYear(iYear))
                        sMonth = "-02-29";
                    else
                        sMonth = "-02-28"; 
                    break;
                case 3: sMonth = "-03-31"; 
                    break;
                case 4: sMonth = "-04-30"; 
                    break;
                case 5: sMonth = "-05-31"; 
                    break;
                case 6: sMonth = "-06-30"; 
                    break;
                case 7: sMonth = "-07-31"; 
                    break;
                case 8: sMonth = "-08-31"; 
                    break;
                case 9: sMonth = "-09-30"; 
                    break;
                case 10: sMonth = "-10-31"; 
                    break;
                case 11: sMonth = "-11-30"; 
                    break;
                case 12: sMonth = "-12-31"; 
                    break;
            }

            return sYear + sMonth;
        }

        #endregion
    }
}
