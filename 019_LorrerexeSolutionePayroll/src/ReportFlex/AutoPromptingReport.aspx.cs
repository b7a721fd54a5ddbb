/*
 * Builds a per-user auto-prompt payroll report from an Excel template. It shows the report in a
 * FlexCel viewer and can send it as an xls or PDF download. Every request first loads the user's
 * data tables into the shared DbConn.dbDataSet. WriteToExcel_Thet then rewrites the template file
 * on disk: for each field row it writes a block of FlexCel tags and a named band range, using
 * Aspose.Cells. CreateReport then opens that same file and fills the tags from the same dataset.
 * The order matters because the template only has bands for tables that already hold rows when it
 * is rewritten.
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
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.XlsAdapter;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class AutoPromptingReport : eSolution.ePayroll.Core.EPayrollBasePage
    {
        #region "Constructor"
        /// <summary>
        /// The export switch treats PDF as a special case, and every other value, Excel included,
        /// falls to the xls branch.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }
        #endregion

        #region "Services Classes"
        /// <summary>
        /// Both adapters fill tables into the page's DbConn.dbDataSet rather than returning data.
        /// </summary>
        private AutoPromptAdapter adpAutoPrompt = new AutoPromptAdapter();
        private CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        /// <summary>
        /// Both strings are filled from session state at the start of Page_Load, before any other
        /// method reads them.
        /// </summary>
        protected string sUserId = string.Empty;
        protected string sPeriod = string.Empty;
        /// <summary>
        /// EmsGlobalQuery supplies the UQUERY filter passed with the data search.
        /// </summary>
        private EMSGlobal EMS = new EMSGlobal();
        #endregion

        #region "Page_Event"
        /// <summary>
        /// Runs on every request, postbacks included, so the data load and the template rewrite
        /// also happen before the export button handlers run. ExportReport depends on this, because
        /// CreateReport binds whatever DbConn.dbDataSet holds.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            sUserId = Session["UserId"].ToString();
            // The period comes from the LoginToken, and the XQuery further down comes from the
            // EPayrollToken. Both are cast straight from session.
            sPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
            OpenDB();
            AutoPromptProfileItem iSearchItem = new AutoPromptProfileItem();
            iSearchItem.UserId = sUserId;
            iSearchItem.Period = sPeriod;
            iSearchItem.UQUERY = EMS.EmsGlobalQuery();
            iSearchItem.XQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            int nCnt = 0;
            // Loads this user's data for the period into DbConn.dbDataSet. WriteToExcel_Thet later
            // looks these tables up by derived name, and CreateReport binds them.
            adpAutoPrompt.OpenDataTablebyDateField_Thet(ref DbConn, false, iSearchItem, ref nCnt, null);
            CloseDB();
            // Must follow the data load. Each template block is written only when the table of the
            // same name already has rows.
            WriteToExcel_Thet();

            // The viewer is loaded only on the first request; on a postback the export buttons
            // build a fresh workbook instead.
            if (!Page.IsPostBack)
            {
                FlexCel.Core.ExcelFile excel = CreateReport();
                if (excel != null)
                {
                    // FlexCel numbers sheets from 1, so this selects the first sheet.
                    excel.ActiveSheet = 1;
                    // Points the viewer's HTML output at the solution's images/Flexcel folder for
                    // any images it produces.
                    FlexCelAspViewer1.RelativeImagePath = Server.MapPath(string.Concat("/", PathUtil.GetSolutionName(), "/images/Flexcel"));
                    FlexCelAspViewer1.HtmlExport.Workbook = excel;
                }
            }

        }

        #endregion

        #region "Command_Event"
        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }
        #endregion

        #region "Report Methods"
        /// <summary>
        /// Opens CompanyTable into the shared dataset and returns the trimmed COMPANY value of its
        /// first row. It returns an empty string when the table cannot be opened.
        /// </summary>
        protected string GetCompanyName()
        {
            OpenDB();
            String sCompanyName = String.Empty;
            bool bOpen = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (bOpen == false) { return ""; }

            DataRow dr = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
            sCompanyName = dr["COMPANY"].ToString().Trim();
            CloseDB(); // Close DB Connection.
            return sCompanyName;
        }

        /// <summary>
        /// The same relative path is hard-coded again in both template writers. CreateReport
        /// therefore reads exactly the file they saved.
        /// </summary>
        private string GetGenerateFilename()
        {
          return "../Upload/ReportFlex/AutoPromptReport_New.xls";
        }

        /// <summary>
        /// Opens the rewritten template and registers every table in the shared dataset with
        /// FlexCel. It sets the header values and runs the report in memory. It returns null when
        /// there is no dataset, the path is empty or an error occurs, and it shows a message box in
        /// the last two cases.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                // The true argument lets this XlsFile overwrite existing files; the template is
                // only opened here, not saved.
                XlsFile xls = new XlsFile(true);
                string template = GetGenerateFilename();
                if (!string.IsNullOrEmpty(template))
                {
                    xls.Open(MapPath(template));
                    using (FlexCelReport fr = new FlexCelReport())
                    {

                        DataSet dsWeldingJoint = new DataSet();
                        dsWeldingJoint = LoadData();
                        if (dsWeldingJoint != null)
                        {
                            // Each DataTable becomes a FlexCel source under its own name. This is
                            // how a tag such as <#NAME.EMP_NO> and a band named __NAME__ find
                            // their rows.
                            fr.AddTable(dsWeldingJoint);
                            
                            fr.SetValue("CompanyName", GetCompanyName());
                            // Day, month and year are sent as separate unpadded numbers. For
                            // example, on 5 March the values are "5", "3" and the four-digit year.
                            fr.SetValue("Days", DateTime.Now.Day.ToString());
                            fr.SetValue("Months", DateTime.Now.Month.ToString());
                            fr.SetValue("Years", DateTime.Now.Year.ToString());
                            fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                            fr.SetValue("UserId", sUserId);
                            fr.Run(xls);
                            return xls;
                        }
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
                // Matched by message text, so only failures whose message contains that type name
                // get the shorter date-range hint; any other error shows its own message.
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

        /// <summary>
        /// Returns the page's shared dataset itself, with every table loaded so far, not a copy
        /// made for the report.
        /// </summary>
        public DataSet LoadData()
        {
            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Rebuilds the report and writes it to the response as a download. Nothing happens when
        /// CreateReport returns null.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = CreateReport();
            if (xls != null)
            {
                using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            {
                                using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                {
                                    // The PDF uses landscape A4 and replaces all fonts. Only the
                                    // first sheet is exported.
                                    pdf.PageSize = new TPaperDimensions(TPaperSize.A4_Rotated);
                                    pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                                    xls.ActiveSheet = 1;
                                    pdf.Workbook = xls;
                                    pdf.BeginExport(stream);
                                    pdf.ExportSheet();
                                    pdf.EndExport();
                                    // Rewinds the stream before its length and bytes are sent.
                                    stream.Position = 0;
                                    Response.Clear();
                                    Response.AddHeader("Content-Disposition", "attachment; filename=AutoPromptReport.pdf");
                                    Response.AddHeader("Content-Length", stream.Length.ToString());
                                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                                    Response.ContentType = "application/pdf";
                                    Response.BinaryWrite(stream.ToArray());
                                    Response.Flush();
                                    // Response.End ends the request here, so nothing on the page
                                    // renders after the download.
                                    Response.End();
                                }

                                break;
                            }
                        default:
                            {
                                string sDest = GetGenerateFilename();
                                // Autofits row heights across the whole workbook before saving,
                                // with an adjustment factor of 1 parsed from text.
                                xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                                xls.Save(stream);
                                stream.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=AutoPromptReport.xls");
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
        }
        
        /// <summary>
        /// Rewrites the template the same way as WriteToExcel_Thet. The difference is that it
        /// removes workbook names one at a time instead of deleting the old rows.
        /// </summary>
        protected void WriteToExcel()
        {
            AutoPromptProfileItem iSearchItem = new AutoPromptProfileItem();
            iSearchItem.UserId = sUserId;

            OpenDB();
            adpAutoPrompt.OpenFieldTable(ref DbConn, false, iSearchItem, "FieldTable");

            if (DbConn.dbDataSet.Tables["FieldTable"].Rows.Count > 0)
            {
                // Zero-based layout: block k (from 0) has its caption on row 3+4k and its tag row
                // on 4+4k. The count line sits one row below the tag row, and a blank row follows.
                int nExcelStartCopy = 3;
                int n = 4;
                string sPath = Server.MapPath("../Upload/ReportFlex/AutoPromptReport_New.xls");

                Aspose.Cells.Workbook wkbk = new Aspose.Cells.Workbook();
                try
                {
                    wkbk.Open(sPath);
                }
                catch (Exception)
                {
                    return;
                }
                Aspose.Cells.Worksheets wksheets = wkbk.Worksheets;
                Aspose.Cells.Worksheet wksht = wksheets[0];

                Aspose.Cells.Cells range = wksht.Cells;
                Aspose.Cells.Names names = wkbk.Worksheets.Names;

                //Style Lines
                for (int ns = 3; ns <= 200; ns = ns + 4)
                {
                    range[ns, 0].Style.Borders[Aspose.Cells.BorderType.LeftBorder].LineStyle = Aspose.Cells.CellBorderType.None; //None, Thin, Medium, DashDot, Dotted, Thick, Double, Hair, MediumDashDot, DashDotDot, SlantedDashDot
                    range[ns, 1].Style.Borders[Aspose.Cells.BorderType.LeftBorder].LineStyle = Aspose.Cells.CellBorderType.None;

                    range[ns + 2, 0].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.None;
                }

                //COUNT NAMES
                for (int iua = 4; iua < 200; iua = iua + 4)
                {
                    if (range[iua, 0].Type != Aspose.Cells.CellValueType.IsNull)
                    {
                        names.RemoveAt(0);
                    }
                }

                // Clears the old captions, tags and counts in rows 3 to 200 and columns A to E
                // before the new blocks are written.
                range.ClearContents(3, 0, 200, 4);

                for (int i = 0; i < DbConn.dbDataSet.Tables["FieldTable"].Rows.Count; i++)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["FieldTable"].Rows[i];
                    string strTblname = dr["TABLENAME"].ToString().Trim();
                    string strfldname = dr["FIELDNAME"].ToString().Trim();
                    string strRepDesc = dr["REPDESC"].ToString().Trim();
                    string strRepCode = dr["REPCODE"].ToString().Trim();
                    string strRepType = dr["RPTTYPE"].ToString().Trim();
                    string newName = "";
                    // newName must match a table loaded by the data query. OTH and FREE drop the
                    // underscores, so OT_HOURS becomes OTHOURS. SVS also appends the report code,
                    // so BASIC_PAY with code A1 becomes BASICPAYA1.
                    if (strRepType == "OTH" || strRepType == "FREE")
                    {
                        newName = strfldname.Replace("_", "");
                    }
                    if (strRepType == "SVS")
                    {
                        newName = strfldname.Replace("_", "") + strRepCode;
                    }
                    // Fields whose table has no rows get no block, and the counters do not move,
                    // so the next block takes their place.
                    if (DbConn.dbDataSet.Tables[newName].Rows.Count > 0)
                    {
                        //column name
                        range[nExcelStartCopy, 0].PutValue(strRepDesc, true);
                        //value column A
                        range[n, 0].PutValue("<#" + newName + ".EMP_NO>");
                        //value column B
                        range[n, 1].PutValue("<#" + newName + ".EMP_NAME>");
                        //value column C
                        range[n, 2].PutValue("<#" + newName + ".DEPARTMENT_CODE>");
                        //value column D
                        range[n, 3].PutValue("<#" + newName + ".OCCUPATION_CODE>");
                        //value column E
                       
                        if (strRepType == "OTH" || strRepType == "FREE")
                            range[n, 4].PutValue("<#" + newName + "." + strfldname + ">");
                        if(strRepType == "SVS")
                            range[n, 4].PutValue("<#" + newName + "." + strfldname + strRepCode + ">");

                        // Names the five-cell tag row __newName__. FlexCel repeats a range named
                        // this way once per row of the table with that name.
                        Aspose.Cells.Range range1 = wksht.Cells.CreateRange(n, 0, 1, 5);
                        range1.Name = "__" + newName + "__";
                            
                        range[nExcelStartCopy, 0].Style.Borders[Aspose.Cells.BorderType.LeftBorder].LineStyle = Aspose.Cells.CellBorderType.Thin; //None, Thin, Medium, DashDot, Dotted, Thick, Double, Hair, MediumDashDot, DashDotDot, SlantedDashDot
                        range[nExcelStartCopy, 1].Style.Borders[Aspose.Cells.BorderType.LeftBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;

                        range[n + 1, 0].PutValue("", true);
                        range[n + 1, 0].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        // The count is fixed into the template now, from the rows loaded this
                        // request; it is not a FlexCel tag.
                        range[n + 1, 0].PutValue("Total Employee Count : " + DbConn.dbDataSet.Tables[newName].Rows.Count.ToString(), true);
                        range[n + 1, 0].Style.Font.IsBold = true;
                        // Moves both counters on by four rows. For the second block shown, the
                        // caption goes on row 7, the tags on row 8 and the count on row 9.
                        nExcelStartCopy = nExcelStartCopy + 4;
                        n = n + 4;
                    }
                }

                // Saves over the template that CreateReport opens next. Every request therefore
                // shares one file on disk.
                wkbk.Save(sPath);
                KillProcess("Excel");
            }
        }


        /// <summary>
        /// Called from Page_Load on every request. It reads the user's field list into FieldTable,
        /// then rebuilds the first sheet of the template: one caption, tag row, named band and
        /// employee count per field whose data table has rows. It returns without saving when there
        /// are no field rows or the file cannot be opened.
        /// </summary>
        protected void WriteToExcel_Thet()
        {
            AutoPromptProfileItem iSearchItem = new AutoPromptProfileItem();
            iSearchItem.UserId = sUserId;

            OpenDB();
            adpAutoPrompt.OpenFieldTable(ref DbConn, false, iSearchItem, "FieldTable");

            if (DbConn.dbDataSet.Tables["FieldTable"].Rows.Count > 0)
            {
                int nExcelStartCopy = 3;
                int n = 4;
                string sPath = Server.MapPath("../Upload/ReportFlex/AutoPromptReport_New.xls");

                Aspose.Cells.Workbook wkbk = new Aspose.Cells.Workbook();
                try
                {
                    wkbk.Open(sPath);
                }
                catch (Exception)
                {
                    return;
                }
                Aspose.Cells.Worksheets wksheets = wkbk.Worksheets;
                Aspose.Cells.Worksheet wksht = wksheets[0];

                Aspose.Cells.Cells range = wksht.Cells;
                Aspose.Cells.Names names = wkbk.Worksheets.Names;

                //Style Lines
                for (int ns = 3; ns <= 200; ns = ns + 4)
                {
                    range[ns, 0].Style.Borders[Aspose.Cells.BorderType.LeftBorder].LineStyle = Aspose.Cells.CellBorderType.None; //None, Thin, Medium, DashDot, Dotted, Thick, Double, Hair, MediumDashDot, DashDotDot, SlantedDashDot
                    range[ns, 1].Style.Borders[Aspose.Cells.BorderType.LeftBorder].LineStyle = Aspose.Cells.CellBorderType.None;

                    range[ns + 2, 0].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.None;
                }

            // Deletes every row from index 4 downward before the new blocks are written, instead
            // of removing old names one by one. This removes the previous run's tag rows and count
            // lines.
            range.DeleteRows(4, 10000, true);
                range.ClearContents(3, 0, 200, 4);

                for (int i = 0; i < DbConn.dbDataSet.Tables["FieldTable"].Rows.Count; i++)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["FieldTable"].Rows[i];
                    string strTblname = dr["TABLENAME"].ToString().Trim();
                    string strfldname = dr["FIELDNAME"].ToString().Trim();
                    string strRepDesc = dr["REPDESC"].ToString().Trim();
                    string strRepCode = dr["REPCODE"].ToString().Trim();
                    string strRepType = dr["RPTTYPE"].ToString().Trim();
                    string newName = "";
                    if (strRepType == "OTH" || strRepType == "FREE")
                    {
                        newName = strfldname.Replace("_", "");
                    }
                    if (strRepType == "SVS")
                    {
                        newName = strfldname.Replace("_", "") + strRepCode;
                    }
                    // The same skip rule as above applies: a block is written only when newName's
                    // table has at least one row.
                    if (DbConn.dbDataSet.Tables[newName].Rows.Count > 0)
                    {
                        //column name
                        range[nExcelStartCopy, 0].PutValue(strRepDesc, true);
                        //value column A
                        range[n, 0].PutValue("<#" + newName + ".EMP_NO>");
                        //value column B
                        range[n, 1].PutValue("<#" + newName + ".EMP_NAME>");
                        //value column C
                        range[n, 2].PutValue("<#" + newName + ".DEPARTMENT_CODE>");
                        //value column D
                        range[n, 3].PutValue("<#" + newName + ".OCCUPATION_CODE>");
                        //value column E

                        if (strRepType == "OTH" || strRepType == "FREE")
                            range[n, 4].PutValue("<#" + newName + "." + strfldname + ">");
                        if (strRepType == "SVS")
                            range[n, 4].PutValue("<#" + newName + "." + strfldname + strRepCode + ">");

                        Aspose.Cells.Range range1 = wksht.Cells.CreateRange(n, 0, 1, 5);
                        // The band name has to agree with the table name used in the tags, or
                        // FlexCel would not expand this row.
                        range1.Name = "__" + newName + "__";

                        range[nExcelStartCopy, 0].Style.Borders[Aspose.Cells.BorderType.LeftBorder].LineStyle = Aspose.Cells.CellBorderType.Thin; //None, Thin, Medium, DashDot, Dotted, Thick, Double, Hair, MediumDashDot, DashDotDot, SlantedDashDot
                        range[nExcelStartCopy, 1].Style.Borders[Aspose.Cells.BorderType.LeftBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;

                        range[n + 1, 0].PutValue("", true);
                        range[n + 1, 0].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        // The count is written after the blank PutValue, so the cell ends up
                        // holding the count text in bold, with a right border.
                        range[n + 1, 0].PutValue("Total Employee Count : " + DbConn.dbDataSet.Tables[newName].Rows.Count.ToString(), true);
                        range[n + 1, 0].Style.Font.IsBold = true;
                        nExcelStartCopy = nExcelStartCopy + 4;
                        n = n + 4;
                    }
                }
                // Saves the rebuilt template and then ends processes named Excel.
                wkbk.Save(sPath);
                KillProcess("Excel");
            }
        }
        #endregion



        /// <summary>
        /// Asks each process with the given name to close its main window, and kills it when
        /// CloseMainWindow returns false. Any exception stops the loop silently.
        /// </summary>
        public void KillProcess(string processName)
        {
            System.Diagnostics.Process p = new System.Diagnostics.Process();
            try
            {
                foreach (System.Diagnostics.Process clsProcess in System.Diagnostics.Process.GetProcessesByName(processName))
                {
                    if (!clsProcess.CloseMainWindow())
                    {
                        clsProcess.Kill();
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Returns to the report's index page.
        /// </summary>
        protected void btnBack_Click(object sender, EventArgs e)
        {
            Response.Redirect("AutoPromptingIndex.aspx");
        }
    }
}
