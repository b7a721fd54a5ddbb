/*
 * Builds a time card report from criteria kept in the session and sends it to the browser as an
 * Excel or PDF download. On the first load the page fills DS with report data. WriteToExcel then
 * rewrites the template workbook with Aspose.Cells, laying out headers, FlexCel tags, named bands
 * and total rows from the columns of TBLRPTTIMECARD. CreateReport next opens that same template
 * path with FlexCel and fills its tags from DS and scalar values, and ExportReport streams the
 * result. The order is required: DS must exist before the layout step, and the template must be
 * rewritten before FlexCel reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Diagnostics;

using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;

using Lorrerex.DbUtil;

using Aspose.Cells;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using FlexCel.Core;
using FlexCel.AspNet;
using FlexCel.Pdf;
using System.IO;
using FlexCel.Render;

namespace Lorrerex.eSolution.ePayroll.AddOn
{
    public partial class TimeCardReportFlexCel : EPayrollBasePage
    {
        /// <summary>
        /// Filled only on the first, non-postback load; WriteToExcel and CreateReport both read it.
        /// </summary>
        private DataSet DS;
        /// <summary>
        /// IDs of Excel processes already running before the template is edited, so KillProcess
        /// leaves them alone.
        /// </summary>
        private HashSet<int> excelIdsBefore = new HashSet<int>();
        private csWebRptTimeCard TimeCardAdapter = new csWebRptTimeCard();
        private CompanynameAdapter adpCompanyname = new CompanynameAdapter();

        #region Events.
        protected void Page_Load(object sender, EventArgs e)
        {
            TimeCardItem TCI = Session["TimeCardItem"] as TimeCardItem;
            if (!Page.IsPostBack)
            {
                try
                {
                    OpenDB();
                    DS = LoadData();
                    // LoadData returns null when the adapter reports failure; the adapter's
                    // message is shown and nothing is exported.
                    if (DS == null)
                    {
                        MsgBox.ErrPrompt(this, TimeCardAdapter.ErrMsg);
                        return;
                    }

                    // Must run before ExportReport, because CreateReport opens the file this step
                    // saves. After it, an ExportTo of exactly "EXCEL" (case-sensitive) gives
                    // Excel, and any other value gives PDF.
                    WriteToExcel();

                    // Export to Excel or PDF
                    if (TCI.ExportTo == "EXCEL")
                        ExportReport(ReportFormat.Excel);
                    else
                        ExportReport(ReportFormat.PDF);
                    CloseDB();
                }
                catch (Exception ex)
                {
                    // Any exception thrown while loading, laying out or exporting ends up here and
                    // is shown as a prompt.
                    MsgBox.ErrPrompt(this, ex.Message);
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

        protected void btnSaveReport_Click(object sender, EventArgs e)
        {

        }

        protected void btnBack_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Runs at the end of every request, postbacks included, so the criteria are dropped from
        /// the session each time.
        /// </summary>
        protected override void OnUnload(EventArgs e)
        {
            Session.Remove("TimeCardItem");
        }
        #endregion

        #region Private function.
        private DataSet LoadData()
        {
            TimeCardItem TCI = Session["TimeCardItem"] as TimeCardItem;
            
            // The adapter fills the shared connection's dataset, and that same DataSet object
            // becomes DS on success.
            if (!TimeCardAdapter.LoadTimeCard_Thet(ref DbConn, TCI))
                return null;
            return DbConn.dbDataSet;
        }

        #region Create Report to Excel
        private ExcelFile CreateReport()
        {
            XlsFile xlsFile = new XlsFile(true);

            string fileName = GenerateFileName;

            if (!string.IsNullOrEmpty(fileName))
            {
                xlsFile.Open(MapPath(fileName));

                using (FlexCelReport fr = new FlexCelReport())
                {
                    // The GroupTable and TBLRPTTIMECARD tags written by WriteToExcel are resolved
                    // against the tables of DS registered here, by table name.
                    fr.AddTable(DS);

                    //Get Company Name
                    fr.SetValue("CompanyName", GetCompanyName());

                    //Get Print Date.
                    fr.SetValue("Days", System.DateTime.Now.Day.ToString());
                    // Each date part reads DateTime.Now separately, as plain unpadded numbers.
                    fr.SetValue("Months", System.DateTime.Now.Month.ToString());
                    fr.SetValue("Years", System.DateTime.Now.Year.ToString());
                    fr.SetValue("Time", System.DateTime.Now.ToLongTimeString());

                    //Get User login
                    string user = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
                    fr.SetValue("UserId", user);


                    TimeCardItem TCI = Session["TimeCardItem"] as TimeCardItem;
                    // Produces "From : dd/MM/yyyy To dd/MM/yyyy" from the two criteria dates.
                    fr.SetValue("PeriodFromAndTo", "From : " + TCI.FromDate.ToString("dd/MM/yyyy") + " To " + TCI.ToDate.ToString("dd/MM/yyyy"));

                    // Run Report
                    fr.Run(xlsFile);

                    // Returning inside the using disposes only the FlexCelReport; the filled
                    // workbook goes back to the caller.
                    return xlsFile;
                }
            }
            else
            {
                return null;
            }

        }
        #endregion

        #region ExportReport
        /// <summary>
        /// Sends nothing when CreateReport returns null. Otherwise it renders the workbook into
        /// memory and writes it as an attachment.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xlsFile;

            // Create report
            xlsFile = CreateReport();

            if (xlsFile != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // Select formats
                    switch (reportFormat)
                    {
                        case ReportFormat.Excel:
                        // Any format other than PDF falls through to the Excel branch.
                        default:
                            xlsFile.AutofitRowsOnWorkbook(true, true, (float)1);
                            xlsFile.Save(ms);
                            ms.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=TimeCardReport.xls");
                            // The header length matches the ToArray bytes written below, because
                            // the whole stream is sent.
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(ms.ToArray());
                            Response.Flush();
                            Response.End();

                            break;

                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdfExport = new FlexCelPdfExport())
                            {
                                // A4 rotated gives a landscape page. Setting ActiveSheet to 1
                                // picks the first sheet, since FlexCel numbers sheets from 1, and
                                // ExportSheet exports only that active sheet.
                                pdfExport.PageSize = new TPaperDimensions(TPaperSize.A4_Rotated);
                                pdfExport.FontMapping = TFontMapping.ReplaceStandardFonts;
                                xlsFile.ActiveSheet = 1;
                                pdfExport.Workbook = xlsFile;
                                pdfExport.BeginExport(ms);
                                pdfExport.ExportSheet();
                                pdfExport.EndExport();
                                ms.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=TimeCardReport.pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                Response.End();
                            }
                            break;
                    }
                }
            }
        }
        #endregion
        #endregion

        #region Filename
        /// <summary>
        /// Resolves to the same template file that WriteToExcel rewrites, relative to this page.
        /// </summary>
        private string GenerateFileName
        {
            get
            {
                return @"../Upload/AddOn/TimeCardReport.xls";

            }
        }
        #endregion

        #region GetCompanyName
        private string GetCompanyName()
        {
            string COMPANY = string.Empty;

            // Gives an empty name if the company profile cannot be opened. If the table has no
            // rows, the Rows[0] access throws, and the exception reaches Page_Load's catch.
            if (!adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable")) return string.Empty;
            DataRow dr = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
            COMPANY = dr["COMPANY"].ToString().Trim();
            return COMPANY;
        }
        #endregion

        /// <summary>
        /// Turns the template into a FlexCel layout. Row 4 holds headers, row 5 the group name, and
        /// row 6 the detail tags. Row 8 holds subtotals, row 9 a page break and row 10 grand
        /// totals. All indexes are zero-based.
        /// </summary>
        private void WriteToExcel()
        {
            string strTemplate;
            TimeCardItem TCI = Session["TimeCardItem"] as TimeCardItem;

            DataTable tblReport = DS.Tables["TBLRPTTIMECARD"];

            try
            {
                // Failures while listing processes are ignored, which leaves the snapshot empty or
                // partial.
                foreach (Process instance in Process.GetProcessesByName("Excel"))
                    excelIdsBefore.Add(instance.Id);
            }
            catch (Exception)
            {
            }

            strTemplate = Server.MapPath("../Upload/AddOn/TimeCardReport.xls");

            Workbook workbook = new Workbook();  //读取模板
            workbook.Open(strTemplate);
            Worksheets worksheets = workbook.Worksheets;

            Worksheet sheet = worksheets[0];
            Cells cells = sheet.Cells;

            //删除模板工作表中多余的样本行
            cells.DeleteRows(4, 7, true);

            //创建group标记，设置字体加粗
            cells[5, 0].PutValue("<#GroupTable.GroupName>");
            cells[5, 0].Style.Font.IsBold = true;

            Range range;  //标记命名范围
            // The style of row 0, column 5 is reused for numeric detail cells and for both total
            // rows.
            Aspose.Cells.Style cellStyle = cells[0, 5].GetStyle();  //获取样式用于标记小计和总计

            //复制出表头和数据列表模板
            int j = 0;
            // j counts only the columns written. For the columns A_B, GROUPCODE and C, the header
            // "A B" goes to column 0 and "C" to column 1, each with its matching tag below.
            for (int i = 0; i < tblReport.Columns.Count; i++)
            {
                if (tblReport.Columns[i].ColumnName.Trim().ToUpper() != "GROUPCODE")
                {
                    cells[4, j].PutValue(tblReport.Columns[i].ColumnName.Replace('_', ' '));
                    cells[4, j].Style.Font.IsBold = true;
                    cells[4, j].Style.HorizontalAlignment = TextAlignmentType.Center;
                    cells[6, j].PutValue("<#TBLRPTTIMECARD." + tblReport.Columns[i].ColumnName + ">");

                    // set the number style of the float
                    if (tblReport.Columns[i].DataType == typeof(decimal) || tblReport.Columns[i].DataType == typeof(double))
                    {
                        cells[6, j].SetStyle(cellStyle);
                    }
                    else if (tblReport.Columns[i].DataType == typeof(DateTime))
                    {
                        // Replaces the inherited style first, then applies the dd/MM/yyyy format
                        // and widens the column for dates.
                        cells[6, j].Style = null;
                        cells[6, j].Style.Custom = "dd/MM/yyyy";
                        cells.SetColumnWidth(j, (double)12.13);
                    }
                    j++;
                }

            }
            // FlexCel repeats ranges named __Table__ once per record. The group band covers rows 5
            // to 9, so each group gets its detail rows, subtotal and page break. The detail band
            // is row 6 only. Row 10 lies outside both, so the grand total appears once.
            range = sheet.Cells.CreateRange(5, 0, 5, j);
            range.Name = "__GroupTable__";   //增加数据标记
            range = sheet.Cells.CreateRange(6, 0, 1, j);
            range.Name = "__TBLRPTTIMECARD__";

            //创建合计和小计
            //for summary report
            if (TCI.ReportType.ToUpper() == "SUMMARY")
            {
                // The label sits one column left of where the sums begin, column 4 for summary and
                // column 5 for detail.
                cells[8, 4].PutValue("Sub Total");
                cells[8, 4].Style.Font.IsBold = true;
                cells[8, 4].Style.HorizontalAlignment = TextAlignmentType.Right;
                cells[10, 4].PutValue("Grand Total");
                cells[10, 4].Style.Font.IsBold = true;
                cells[10, 4].Style.HorizontalAlignment = TextAlignmentType.Right;
            }
            else
            {
                cells[8, 5].PutValue("Sub Total");
                cells[8, 5].Style.Font.IsBold = true;
                cells[8, 5].Style.HorizontalAlignment = TextAlignmentType.Right;
                cells[10, 5].PutValue("Grand Total");
                cells[10, 5].Style.Font.IsBold = true;
                cells[10, 5].Style.HorizontalAlignment = TextAlignmentType.Right;
            }

            //创建换页
            cells[9, 0].PutValue("<#page break>");

            //计算首列位置
            int firstPos;
            // The same value is both the first table column summed and the first sheet column that
            // receives a sum.
            if (TCI.ReportType.ToUpper() == "SUMMARY")
                firstPos = 5;//for summary report
            else
                firstPos = 6;//for detail report

            //contruct the summary for group footer
            for (int i = firstPos; i <= tblReport.Columns.Count - 1; i++)
            {
                // An exact, case-sensitive name match here, unlike the trimmed upper-case match in
                // the header loop.
                if (tblReport.Columns[i].ColumnName != "GROUPCODE")
                {
                    // The target column advances only for summed columns. In a summary report with
                    // nine columns and no GROUPCODE among columns 5 to 8, sums land in sheet
                    // columns 5 to 8.
                    cells[8, firstPos].PutValue("<#aggregate(sum;TBLRPTTIMECARD." + tblReport.Columns[i].ColumnName + ")>");//对这些类进行统计
                    cells[8, firstPos].SetStyle(cellStyle);
                    cells[8, firstPos].Style.Font.IsBold = true;
                    cells[8, firstPos].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Medium;
                    cells[8, firstPos].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Medium;
                    //设置报表页脚每项的合计值
                    cells[10, firstPos].PutValue("<#aggregate(sum;TBLRPTTIMECARD." + tblReport.Columns[i].ColumnName + ")>");//创建每一列报表页脚
                    // The grand total copies the subtotal's bold, bordered number style.
                    cells[10, firstPos].Style = cells[8, firstPos].Style;
                    firstPos++;
                }

            }
            // Overwrites the template path itself, so later runs start from this rewritten layout.
            workbook.Save(strTemplate);
            // Closes, or forcibly kills, processes named Excel that were not running before the
            // template was opened. Failures are swallowed.
            KillProcess("Excel");
        }

        /// <summary>
        /// Skips any process whose ID is in the snapshot taken in WriteToExcel. Every exception is
        /// swallowed.
        /// </summary>
        private void KillProcess(string processName)
        {
            try
            {
                foreach (Process instance in Process.GetProcessesByName(processName))
                {
                    if (excelIdsBefore.Contains(instance.Id))
                        continue;
                    // CloseMainWindow returns false when there is no main window or the close
                    // message cannot be sent; the process is then killed outright.
                    if (!instance.CloseMainWindow())
                    {
                        instance.Kill();
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
