/*
 * Builds a matrix report from report settings kept in session state, fills it with data from a
 * matrix service, and shows it in a FlexCel viewer or sends it as an Excel or PDF download. On
 * every request Page_Load picks an Excel template by how many grouping rows (RowA, RowB) are set
 * and by the option character. A WriteToExcelBy method then rewrites the template's header rows
 * with Aspose.Cells and saves the result to a GUID-named layout file whose path is kept in
 * sLayoutFile. CreateReport opens that layout, or the plain template if no layout was saved, and
 * runs FlexCel over the DataSet from LoadData. The layout file is deleted again when a new one is
 * saved and when the page unloads, so the write step must come before CreateReport in the same
 * request.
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
using Lorrerex.eSolution.ePayroll.MatrixService;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll;
using System.IO;
using FlexCel.Report;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Render;
using FlexCel.Pdf;
using System.Text;
using FlexCel.AspNet;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class MatrixReport : EPayrollBasePage
    {
        /// <summary>
        /// Chooses the branch in ExportReport; any value other than PDF takes the Excel branch.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        /// <summary>
        /// Service clients are created again on each call to LoadData and GetCompanyName rather
        /// than shared across requests.
        /// </summary>
        MatrixBALClient matrixBAL;
        Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient companyBAL;
        /// <summary>
        /// Period read from the login token; later code takes the first four characters as the year
        /// and characters four and five as the month, so it must be at least six characters long.
        /// </summary>
        protected string sPeriod = string.Empty;
        /// <summary>
        /// Option character from session: 'A' picks the head-count templates, 'B' or 'D' picks the
        /// percentage templates, and anything else picks the base template; LoadData also copies it
        /// into the matrix.
        /// </summary>
        protected char sOption;
        private Matrix matrix;
        protected string sLevel = string.Empty;
        protected string sFileName = string.Empty;
        protected string sUserId = string.Empty;
        /// <summary>
        /// Full path of the layout file saved by SaveLayout for this request; null or empty means
        /// CreateReport opens the template itself.
        /// </summary>
        private string sLayoutFile;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Every request reads these session values before anything else, including postbacks
            // from the export buttons, so the layout is rebuilt for each export.
            sPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString();
            sUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            // char.Parse needs exactly one character after trimming, so an empty or longer option
            // value throws here.
            sOption = char.Parse(Session["Option"].ToString().Trim());
            sLevel = Session["Level"].ToString().Trim();
            matrix = (Matrix)Session["Matrix"];

            // The three branches test which grouping rows have search parameters; when RowA is
            // empty but RowB is not, no branch matches, sFileName stays empty and CreateReport
            // shows the invalid-path message.
            if (matrix.RowA.SearchParam.Trim() == "" && matrix.RowB.SearchParam.Trim()=="")
            {
                sFileName = "Template/MaxtricReport.xls";
                if (sOption == 'A')
                    sFileName = "Template/MaxtricReport_HeadCount.xls";
                else if (sOption == 'B' || sOption == 'D')
                    sFileName = "Template/MaxtricReport_Percentage.xls";
                WriteToExcelBy0();
            }

            // One grouping row: the BY1 templates, with RowA's values shown above the axis rows.
            if (matrix.RowA.SearchParam.Trim() != "" && matrix.RowB.SearchParam.Trim() == "")
            {
                sFileName = "Template/MaxtricReport_BY1.xls";
                if (sOption == 'A')
                    sFileName = "Template/MaxtricReport_BY1_HeadCount.xls";
                else if (sOption == 'B' || sOption == 'D')
                    sFileName = "Template/MaxtricReport_BY1_Percentage.xls";
                WriteToExcelBy1();
            }
            // Two grouping rows: the BY2 templates, which add a line for RowB.
            if (matrix.RowA.SearchParam.Trim() != "" && matrix.RowB.SearchParam.Trim() != "")
          
            {
                sFileName = "Template/MaxtricReport_BY2.xls";
                if (sOption == 'A')
                    sFileName = "Template/MaxtricReport_BY2_HeadCount.xls";
                else if (sOption == 'B' || sOption == 'D')
                    sFileName = "Template/MaxtricReport_BY2_Percentage.xls";
                WriteToExcelBy2();
            }
            // The viewer is filled only on the first load; button postbacks go through
            // ExportReport, which builds its own workbook.
            if (!Page.IsPostBack)
            {

                ExcelFile xls = CreateReport();
                if (xls != null)
                {
                    // FlexCel sheet indexes start at 1, so this selects the first sheet.
                    xls.ActiveSheet = 1;
                    FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + PathUtil.GetSolutionName() + "/images/Flexcel");
                    FlexCelAspViewer1.HtmlExport.Workbook = xls;
                }
            }
        }

        /// <summary>
        /// Looks up the display name for the session's company code through the company service; it
        /// is called from inside CreateReport's try block, so a service failure ends in that
        /// method's error prompt.
        /// </summary>
        protected string GetCompanyName()
        {
            companyBAL = new Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient();
            string strName = string.Empty;
            Company company = new Company();
            company.Code = EPayrollSession.sCompanyCode;
            AccessToken accessToken = GetAccessToken();
            strName = companyBAL.LoadNamebyCode(company, accessToken);
            return strName;
        }

        protected string GetMonthAndYear()
        {
            // For a period whose last two characters are 03 the result is "MARCH" followed by a
            // space and the first four characters; a month outside 1 to 12 leaves only a space and
            // the year.
            string year = sPeriod.Substring(0, 4);
            string month = sPeriod.Substring(sPeriod.Length - 2);
            // int.Parse throws if the last two characters are not digits.
            int selectedMonth = int.Parse(month);
            switch (selectedMonth)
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

        /// <summary>
        /// Produces the filled workbook, or null after showing a message box when the template path
        /// is empty, the data is null or any step throws.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                // The true argument lets the FlexCel file overwrite existing files when saved.
                XlsFile xls = new
                FlexCel.XlsAdapter.XlsFile(true);
                string sFilename = sFileName;
                if (!string.IsNullOrEmpty(sFilename))
                {
                    // Opening the saved layout is how the header rows written by WriteToExcelBy
                    // reach FlexCel; if that method returned early on an open failure, the
                    // unmodified template is used.
                    xls.Open(string.IsNullOrEmpty(sLayoutFile) ? MapPath(sFilename) : sLayoutFile);

                    using (FlexCelReport fr = new
                   FlexCel.Report.FlexCelReport())
                    {
                        DataSet ds = new DataSet();
                        // A null DataSet from the service ends the method with null and no
                        // message.
                        ds = LoadData();
                        if (ds != null)
                        {
                            // The template's <#Table.Field> tags are resolved against the tables
                            // of this DataSet, so the table and column names written into the
                            // header rows must exist in it.
                            fr.AddTable(ds);
                            fr.SetValue("CompanyName",
                           GetCompanyName());
                            fr.SetValue("MonthAndYear",
                           GetMonthAndYear());
                            fr.SetValue("Days",
                           DateTime.Now.Day.ToString());
                            fr.SetValue("Months",
                           DateTime.Now.Month.ToString());
                            fr.SetValue("Years",
                           DateTime.Now.Year.ToString());
                            fr.SetValue("Time",
                           DateTime.Now.ToLongTimeString());
                            // Uses the mixed-case month from GetMonth, while MonthAndYear uses the
                            // upper-case names from GetMonthAndYear.
                            fr.SetValue("Period", GetMonth(sPeriod.Substring(4, 2)) + " " + sPeriod.Substring(0, 4));
                            fr.SetValue("UserId", sUserId);
                            fr.Run(xls);
                            // Autofits every column from 3 up to 16384 (FlexCel columns start at
                            // 1), widening each by a factor of 1.1, then recalculates so the SUM
                            // formulas written into the layout show values.
                            xls.AutofitCol(3, 16384, false, 1.1f);
                            xls.Recalc(true);
                            return xls;
                        }
                        else
                            return null;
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
                // Out-of-memory is detected by searching the exception message text, not by the
                // exception type; such a failure gets a message about data size, and any other
                // error shows its own message.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;

                }
                MsgBox.ErrPrompt(this.Page, ex.Message);
                return null;
            }
        }

        private DataSet LoadData()
        {
            // Gathers the period, the user's query strings from the session token and the company
            // code, then asks the matrix service for the report DataSet.
            matrixBAL = new Lorrerex.eSolution.ePayroll.MatrixService.MatrixBALClient();
            AccessToken accessToken = GetAccessToken();

            Period period = new Period();
            period.Value = sPeriod;

            Query query = new Query();
            // UQuery is copied only when the token's value is not empty, otherwise the new Query
            // keeps its own default.
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).UQUERY != "")
                query.UQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).UQUERY;
            // XQuery is appended with += to whatever the new Query already holds.
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                query.XQuery += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;

            Company company = new Company();
            company.Code = EPayrollSession.sCompanyCode;
            // This writes the option into the Matrix object held in session, so the change
            // persists for later requests.
            matrix.Option = sOption;
            return matrixBAL.LoadMatrixReport(matrix, query, period,company, accessToken);
        }

        public void WriteToExcelBy0()
        {
            // The template file is laid out on every request and the result is saved to a file of
            // this request's own, so concurrent users with different matrix settings do not share
            // one file; FlexCel later reads that file.
            string file_excelFile = Server.MapPath("../ReportFlex/" + sFileName);
            // Opens the template; if opening throws, the method returns without saving a layout
            // and CreateReport falls back to the template path.
            Aspose.Cells.Workbook workbook_Excel = new Aspose.Cells.Workbook();
            try
            {
                workbook_Excel.Open(file_excelFile);
            }
            catch (Exception ex1) { return; }

            Aspose.Cells.Worksheets workSheets = workbook_Excel.Worksheets;
            Aspose.Cells.Worksheet workSheet = workSheets[0];
            Aspose.Cells.Cells cells = workSheet.Cells;
            Aspose.Cells.Names names = workbook_Excel.Worksheets.Names;
            // Aspose rows and columns start at 0: this clears rows 2 to 10 across all 16384
            // columns before the header rows are written again.
            cells.ClearContents(2, 0, 10, 16383);
            Aspose.Cells.StyleFlag styleFlag = new Aspose.Cells.StyleFlag();
            styleFlag.Borders = true;
            // The StyleFlag limits ApplyStyle to borders, so each row keeps its other formatting
            // and only loses its top and bottom borders, which are then drawn again only where the
            // new headers need them.
            for (int i = 0; i < cells.Rows.Count; i++)
            {
                Aspose.Cells.Style rowStyle = cells.Rows[i].Style;

                rowStyle.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.None;
                rowStyle.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.None;
                cells.Rows[i].ApplyStyle(rowStyle, styleFlag);

            }
            #region 更改Header信息
            Matrix matrix = (Matrix)Session["Matrix"];
            cells[3, 0].PutValue(matrix.AxisX.SearchType);
            cells[4, 0].PutValue(matrix.AxisY.SearchType + " : " + "<#MaxtricTable.GB1>");
            // Axis columns start at column 2; column 0 holds the row labels and column 1 the
            // "Total :" label.
            int rc = 2;
            // Each comma-separated axis item has its first and last character stripped, so a
            // search parameter of 'HR','IT' gives headers HR in column 2 and IT in column 3; an
            // item shorter than two characters makes Substring throw.
            string[] x_Items = matrix.AxisX.SearchParam.Split(',');
            foreach (string sx_Item in x_Items)
            {
                cells[3, rc].PutValue(sx_Item.Substring(1, sx_Item.Length - 2));
                cells[3, rc].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                // Row 4 is the data row whose tag names the axis item as a column of MaxtricTable,
                // so the header text and the data column share one name.
                cells[4, rc].PutValue("<#MaxtricTable." + sx_Item.Substring(1, sx_Item.Length - 2) + ">");


                // These labels are written once per item to the same cells; the loop only varies
                // the column.
                cells[5, 0].PutValue("Actual Total :");
                cells[5, rc].PutValue("<#MaxtricSum." + sx_Item.Substring(1, sx_Item.Length - 2) + ">");
                cells[5, rc].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                cells[7, 1].PutValue("Total :");
                cells[7, rc].PutValue("<#TotalSum." + sx_Item.Substring(1, sx_Item.Length - 2) + ">");
                cells[7, rc].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                cells[7, rc].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                rc += 1;
            }
            cells[3, rc].PutValue("Total");
            // R1C1 columns start at 1: with the two items above rc ends at 4, so the formula in
            // column 4 is =SUM(RC3:RC4), the sum of columns 2 and 3 on the same row.
            cells[4, rc].R1C1Formula = "=SUM(RC3:RC" + rc.ToString() + ")";
            cells[5, rc].R1C1Formula = "=SUM(RC3:RC" + rc.ToString() + ")";
            cells[7, rc].R1C1Formula = "=SUM(RC3:RC" + rc.ToString() + ")";
            cells[3, rc].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
            cells[5, rc].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
            cells[7, rc].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
            cells[7, rc].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;

            #endregion

            // Saving the layout to this request's own file is what makes the layout built above
            // visible to CreateReport, which opens that file.
            SaveLayout(workbook_Excel, file_excelFile);
        }
        public void WriteToExcelBy1()
        {
            // Same steps as WriteToExcelBy0, with one extra label row for RowA, so the data, sum
            // and total rows move down by one.
            string file_excelFile = Server.MapPath("../ReportFlex/" + sFileName);
            Aspose.Cells.Workbook workbook_Excel = new Aspose.Cells.Workbook();
            try
            {
                workbook_Excel.Open(file_excelFile);
            }
            catch (Exception ex1) { return; }

            Aspose.Cells.Worksheets workSheets = workbook_Excel.Worksheets;
            Aspose.Cells.Worksheet workSheet = workSheets[0];
            Aspose.Cells.Cells cells = workSheet.Cells;
            Aspose.Cells.Names names = workbook_Excel.Worksheets.Names;
            cells.ClearContents(2, 0, 10, 16383);
            Aspose.Cells.StyleFlag styleFlag = new Aspose.Cells.StyleFlag();
            styleFlag.Borders = true;
            for (int i = 0; i < cells.Rows.Count; i++)
            {
                Aspose.Cells.Style rowStyle = cells.Rows[i].Style;

                rowStyle.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.None;
                rowStyle.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.None;
                cells.Rows[i].ApplyStyle(rowStyle, styleFlag);
            }
            #region 更改Header信息
            Matrix matrix = (Matrix)Session["Matrix"];
            // Here the column-0 header shows AxisY's search type, where WriteToExcelBy0 and
            // WriteToExcelBy2 show AxisX's.
            cells[3, 0].PutValue(matrix.AxisY.SearchType);
            // GB1TABLE.GB1 carries the RowA group value, shown next to RowA's search type.
            cells[4, 0].PutValue(matrix.RowA.SearchType + " : " + "<#GB1TABLE.GB1>");
            // The AxisY label's tag names a MaxtricTable column after AxisY's search type, where
            // WriteToExcelBy0 uses the column GB1.
            cells[5, 0].PutValue(matrix.AxisY.SearchType + " : " + "<#MaxtricTable." + matrix.AxisY.SearchType + ">");
            int rc = 2;
            string[] x_Items = matrix.AxisX.SearchParam.Split(',');
            foreach (string sx_Item in x_Items)
            {
                cells[3, rc].PutValue(sx_Item.Substring(1, sx_Item.Length - 2));
                cells[3, rc].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                // Data now sits in row 5, with "Actual Total :" sums in row 6 and totals in row 8.
                cells[5, rc].PutValue("<#MaxtricTable." + sx_Item.Substring(1, sx_Item.Length - 2) + ">");


                cells[6, 0].PutValue("Actual Total :");
                cells[6, rc].PutValue("<#MaxtricSum." + sx_Item.Substring(1, sx_Item.Length - 2) + ">");
                cells[6, rc].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                cells[8, 1].PutValue("Total :");
                cells[8, rc].PutValue("<#TotalSum." + sx_Item.Substring(1, sx_Item.Length - 2) + ">");
                cells[8, rc].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                cells[8, rc].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                rc += 1;
            }
            cells[3, rc].PutValue("Total");
            // Same R1C1 sum as in WriteToExcelBy0, now placed on rows 5, 6 and 8.
            cells[5, rc].R1C1Formula = "=SUM(RC3:RC" + rc.ToString() + ")";
            cells[6, rc].R1C1Formula = "=SUM(RC3:RC" + rc.ToString() + ")";
            cells[8, rc].R1C1Formula = "=SUM(RC3:RC" + rc.ToString() + ")";
            cells[3, rc].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
            cells[6, rc].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
            cells[8, rc].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
            cells[8, rc].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;

            #endregion

            SaveLayout(workbook_Excel, file_excelFile);

        }

        public void WriteToExcelBy2()
        {
            // Two grouping rows: RowA and RowB labels take rows 4 and 5, data row 6, sums row 7
            // and totals row 9.
            string file_excelFile = Server.MapPath("../ReportFlex/" + sFileName);
            Aspose.Cells.Workbook workbook_Excel = new Aspose.Cells.Workbook();
            try
            {
                workbook_Excel.Open(file_excelFile);
            }
            catch (Exception ex1) { return; }

            Aspose.Cells.Worksheets workSheets = workbook_Excel.Worksheets;
            Aspose.Cells.Worksheet workSheet = workSheets[0];
            Aspose.Cells.Cells cells = workSheet.Cells;
            Aspose.Cells.Names names = workbook_Excel.Worksheets.Names;
            cells.ClearContents(2, 0, 10, 16383);
            Aspose.Cells.StyleFlag styleFlag = new Aspose.Cells.StyleFlag();
            styleFlag.Borders = true;
            for (int i = 0; i < cells.Rows.Count; i++)
            {
                Aspose.Cells.Style rowStyle = cells.Rows[i].Style;
                rowStyle.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.None;
                rowStyle.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.None;
                cells.Rows[i].ApplyStyle(rowStyle, styleFlag);
            }
            #region 更改Header信息
            Matrix matrix = (Matrix)Session["Matrix"];
            cells[3, 0].PutValue(matrix.AxisX.SearchType);
            cells[4, 0].PutValue(matrix.RowA.SearchType + " : " + "<#GB1TABLE.GB1>");
            // GB2 of GB1TABLE carries the RowB group value, next to RowB's search type.
            cells[5, 0].PutValue(matrix.RowB.SearchType + " : " + "<#GB1TABLE.GB2>");
            // The AxisY label sits on the data row itself, with its tag named after AxisY's search
            // type.
            cells[6, 0].PutValue(matrix.AxisY.SearchType + " : " + "<#MaxtricTable." + matrix.AxisY.SearchType + ">");
            int rc = 2;
            string[] x_Items = matrix.AxisX.SearchParam.Split(',');
            foreach (string sx_Item in x_Items)
            {
                cells[3, rc].PutValue(sx_Item.Substring(1, sx_Item.Length - 2));
                cells[3, rc].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                cells[6, rc].PutValue("<#MaxtricTable." + sx_Item.Substring(1, sx_Item.Length - 2) + ">");
                cells[6, rc].PutValue("<#MaxtricTable." + sx_Item.Substring(1, sx_Item.Length - 2) + ">");


                // Row 7 holds the per-column sums and row 9 the totals, leaving row 8 blank.
                cells[7, 0].PutValue("Actual Total :");
                cells[7, rc].PutValue("<#MaxtricSum." + sx_Item.Substring(1, sx_Item.Length - 2) + ">");
                cells[7, rc].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                cells[9, 1].PutValue("Total :");
                cells[9, rc].PutValue("<#TotalSum." + sx_Item.Substring(1, sx_Item.Length - 2) + ">");
                cells[9, rc].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                cells[9, rc].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                rc += 1;
            }
            cells[3, rc].PutValue("Total");
            cells[3, rc].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
            // Row totals for the data, sum and total rows, using the same R1C1 range as the other
            // two layouts.
            cells[6, rc].R1C1Formula = "=SUM(RC3:RC" + rc.ToString() + ")";
            cells[6, rc].R1C1Formula = "=SUM(RC3:RC" + rc.ToString() + ")";
            cells[7, rc].R1C1Formula = "=SUM(RC3:RC" + rc.ToString() + ")";
            cells[9, rc].R1C1Formula = "=SUM(RC3:RC" + rc.ToString() + ")";
            cells[7, rc].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
            cells[9, rc].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
            cells[9, rc].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;

            #endregion

            SaveLayout(workbook_Excel, file_excelFile);

        }

        /// <summary>
        /// Saves the built workbook beside the template under a new name of 32 hexadecimal digits
        /// with the template's extension, after deleting any layout saved earlier in this request,
        /// and records the path for CreateReport.
        /// </summary>
        private void SaveLayout(Aspose.Cells.Workbook workbook_Excel, string file_excelFile)
        {
            DeleteLayout();
            sLayoutFile = Path.Combine(Path.GetDirectoryName(file_excelFile), Guid.NewGuid().ToString("N") + Path.GetExtension(file_excelFile));
            workbook_Excel.Save(sLayoutFile);
        }

        /// <summary>
        /// Removes the current layout file if it exists and clears the path, so CreateReport falls
        /// back to the template until SaveLayout runs again.
        /// </summary>
        private void DeleteLayout()
        {
            if (!string.IsNullOrEmpty(sLayoutFile) && File.Exists(sLayoutFile))
                File.Delete(sLayoutFile);
            sLayoutFile = null;
        }

        /// <summary>
        /// Deleting on unload removes the layout once the page has finished, whichever path
        /// produced it.
        /// </summary>
        protected override void OnUnload(EventArgs e)
        {
            DeleteLayout();
            base.OnUnload(e);
        }

        private void ExportReport(ReportFormat reportFormat)
        {
            // PDF export uses separate templates, so the layout is rebuilt from the PDF copy;
            // Excel export reuses the layout Page_Load already saved.
            if (reportFormat == ReportFormat.PDF)
            {
                // For example Template/MaxtricReport_BY1.xls becomes
                // Template/PDF/MaxtricReport_BY1.xls; the rebuild calls SaveLayout, which deletes
                // the layout saved by Page_Load.
                sFileName = sFileName.Replace("Template/M", "Template/PDF/M");
                if (matrix.RowA.SearchParam.Trim() == "" && matrix.RowB.SearchParam.Trim() == "")
                    WriteToExcelBy0();
                else if (matrix.RowA.SearchParam.Trim() != "" && matrix.RowB.SearchParam.Trim() == "")
                    WriteToExcelBy1();
                else if (matrix.RowA.SearchParam.Trim() != "" && matrix.RowB.SearchParam.Trim() != "")
                    WriteToExcelBy2();
            }
            else sFileName = sFileName.Replace("Template/PDF/M", "Template/M");

            // The workbook is written fully to a memory stream first so that its length can be
            // sent as Content-Length.
            ExcelFile xls = CreateReport();
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    string fileName = sFileName;
                    
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                // Pages are A4 in landscape, and ReplaceAllFonts has FlexCel
                                // substitute fonts in the PDF rather than embed the workbook's
                                // own.
                                TPaperSize e = TPaperSize.A4_Rotated;
                                pdf.PageSize = new TPaperDimensions(e);
                                pdf.FontMapping = TFontMapping.ReplaceAllFonts;
                                // Only the first sheet is exported, since ExportSheet writes the
                                // active sheet alone.
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.BeginExport(ms);
                                pdf.ExportSheet();
                                pdf.EndExport();
                                // The stream is rewound before ToArray and the headers; ToArray
                                // copies the whole buffer regardless of position.
                                ms.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition",
                                    "attachment; filename=Payroll.pdf");
                                Response.AddHeader("Content-Length",
                                    ms.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                Response.End();
                            }
                            break;
                        default:
                            // Row heights are autofitted across the whole workbook before saving,
                            // since Excel output has no separate page setup here.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(ms);
                            ms.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition",
                                "attachment; filename=Payroll.xls");
                            Response.AddHeader("Content-Length",
                                ms.Length.ToString());
                            Response.ContentEncoding = Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(ms.ToArray());
                            Response.Flush();
                            Response.End();
                            break;
                    }
                }
            }
        }

        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            Response.Redirect("MatrixIndex.aspx");
        }

        /// <summary>
        /// Turns a two-digit month string into its mixed-case English name, so 03 gives March; a
        /// number outside 1 to 12 gives an empty string.
        /// </summary>
        protected string GetMonth(string sMonth)
        {
            // int.Parse throws for non-numeric input; in CreateReport that ends in the error
            // prompt and a null workbook.
            int month = int.Parse(sMonth);
            switch (month)
            {
                case 1:
                    sMonth = "January";
                    break;
                case 2:
                    sMonth = "February";
                    break;
                case 3:
                    sMonth = "March";
                    break;
                case 4:
                    sMonth = "April";
                    break;
                case 5:
                    sMonth = "May";
                    break;
                case 6:
                    sMonth = "June";
                    break;
                case 7:
                    sMonth = "July";
                    break;
                case 8:
                    sMonth = "August";
                    break;
                case 9:
                    sMonth = "September";
                    break;
                case 10:
                    sMonth = "October";
                    break;
                case 11:
                    sMonth = "November";
                    break;
                case 12:
                    sMonth = "December";
                    break;
                default:
                    sMonth = "";
                    break;
            }
            return sMonth;
        }
    }
}
