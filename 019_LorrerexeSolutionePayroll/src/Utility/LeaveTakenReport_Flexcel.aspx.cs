/*
 * Builds a leave-taken report from a SQL query handed over in session. It shows the report in a
 * FlexCel web viewer on first load, and offers Excel, PDF and text/CSV downloads. LoadData runs
 * the query into the shared DbConn dataset. WriteToExcel then rewrites the template file on disk,
 * adding a header row, a row of FlexCel tags and a named band range, all taken from the
 * item-template table. CreateReport opens that rewritten template and fills it from the same
 * dataset. Both steps run under one static lock because every request uses the same template file,
 * while the text export works only from the DataTable kept in ViewState.
 */
using Lorrerex.eSolution.ePayroll.Adapters;
namespace Lorrerex.eSolution.ePayroll.Utility
{
    using System;
    using System.Data;
    using System.IO;
    using System.Text;
    using Lorrerex.eSolution.Class;
    using Lorrerex.eSolution.Adapter;
    using Lorrerex.eSolution.Controls;
    using Lorrerex.eSolution.ePayroll.Adapter;
    using Lorrerex.eSolution.ePayroll.Core;
    using Lorrerex.WebUtil;
    using FlexCel.Report;
    using FlexCel.Render;
    using FlexCel.Pdf;
    using FlexCel.Core;
    using CrystalDecisions.Shared;
    using FlexCel.XlsAdapter;
    using Lorrerex.eSolution.ePayroll.Class;
    using Aspose.Cells;


    /// <summary>
    /// Takes its query, layout tables and leave status from session entries and the query string
    /// rather than from controls on this page.
    /// </summary>
    public class LeaveTakenReport_Flexcel : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divContent;
        protected System.Web.UI.WebControls.Button btnExportExcel;
        protected System.Web.UI.WebControls.Button btnExportPDF;
        protected System.Web.UI.WebControls.Button btnExportText;
        protected FlexCel.AspNet.FlexCelAspViewer FlexCelAspViewer1;
        protected AjaxControlToolkit.AlwaysVisibleControlExtender AlwaysVisibleControlExtender1;

        protected string sUserId = string.Empty;
        protected string sPeriod = string.Empty;
        protected string sSortBy = string.Empty;
        protected string sorting = string.Empty;
        protected string sSQL = string.Empty;

        /// <summary>
        /// One row per output field, with FIELDNAME, SIZE and DATATYPE columns; it drives the Excel
        /// header and tag rows and the column widths of the text export.
        /// </summary>
        private DataTable dtItemTemplate = null;
        /// <summary>
        /// Read only when it has exactly one row, giving EXTENSION, DELIMITER and WITHHEADER; any
        /// other row count leaves the text export settings empty.
        /// </summary>
        private DataTable dtMasterTemplate = null;
        private string sExtension = string.Empty;
        private string sDelimiter = string.Empty;
        private string sWithHeader = string.Empty;
        private string sLeaveStatus = string.Empty;

        /// <summary>
        /// Static, so it serialises across every request in the process the rewrite of the template
        /// file and the FlexCel run that reads it; without it one request could fill another
        /// request's field layout.
        /// </summary>
        private static readonly object templateLock = new object();

        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // The EPayrollToken session entry must exist here; the upper-cased user id is later
            // printed on the report.
            sUserId = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();

            if (Session["LoginToken"] != null)
            {
                sPeriod = ((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).Period; 
            }

            if (Session["SQLQUERY_LEAVETAKENRPT"] != null)
            {
                sSQL = (string)(Session["SQLQUERY_LEAVETAKENRPT"]);
            }

            if (Session["ItemTemplateDataTable"] != null)
            {
                dtItemTemplate = (DataTable)Session["ItemTemplateDataTable"];
            }

            if (Session["MasterTemplateDataTable"] != null)
            {
                dtMasterTemplate = (DataTable)Session["MasterTemplateDataTable"];
            }

            if (Session["LeaveStatus"] != null)
            {
                sLeaveStatus = (string)Session["LeaveStatus"];
            }

            // The sorting value is read only when sortby is present.
            if (Request.QueryString["sortby"] != null)
            {
                sSortBy = Request.QueryString["sortby"].ToString();
                sorting = Request.QueryString["sorting"].ToString();
            }

            // Only the first load builds the viewer; the export buttons rebuild the report
            // themselves on postback.
            if (!IsPostBack)
            {
                // DbConn opened here is used in turn by LoadData, WriteToExcel and GetCompanyName.
                this.OpenDB();

                // Initialize new Dataset object
                DataSet dataSet = LoadData();

                ExcelFile excelFile;
                lock (templateLock)
                {
                    // The template must be rewritten before CreateReport opens it, since
                    // CreateReport reads the same file.
                    WriteToExcel(ref DbConn);

                    excelFile = CreateReport(dataSet);
                }

                if (excelFile != null)
                {
                    // FlexCel sheet indexes start at 1, so this selects the first sheet.
                    excelFile.ActiveSheet = 1;

                    // Initialize FlexCel Web viewer :
                    this.FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/images/Flexcel");
                    this.FlexCelAspViewer1.HtmlExport.Workbook = excelFile;
                }
                this.CloseDB();
            }
        }

        /// <summary>
        /// Opens the template, binds every table of the dataset by name and sets the single-value
        /// tags, then runs the report in place on the XlsFile. Returns null when the dataset is
        /// null or when any exception is caught, after showing a message.
        /// </summary>
        private ExcelFile CreateReport(DataSet dataSet)
        {
            try
            {


                XlsFile Excel = new XlsFile(true);
                string template = "../Upload/LeaveTakenReport/LeaveTakenReport.xls";

                if (!String.IsNullOrEmpty(template))
                {
                    Excel.Open(MapPath(template));

                    using (FlexCelReport flexCelReport = new FlexCelReport())
                    {
                        if (dataSet != null)
                        {
                            flexCelReport.AddTable(dataSet);
                            flexCelReport.SetValue("CompanyName", GetCompanyName());
                            // Date parts are unpadded strings: 5 March gives Days "5" and Months
                            // "3".
                            flexCelReport.SetValue("Days", DateTime.Now.Day.ToString());
                            flexCelReport.SetValue("Months", DateTime.Now.Month.ToString());
                            flexCelReport.SetValue("Years", DateTime.Now.Year.ToString());
                            flexCelReport.SetValue("Time", DateTime.Now.ToLongTimeString());
                            flexCelReport.SetValue("UserId", sUserId);
                            flexCelReport.SetValue("status", sLeaveStatus);
                            flexCelReport.Run(Excel);
                            return Excel;
                        }
                        else
                        {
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
                // Out-of-memory failures are recognised from the exception's message text and get
                // a hint to narrow the date range.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(this.Page, ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Takes the SQL from session, or from ViewState on postbacks where session has none, and
        /// stores it back in ViewState. The fetched DataTable is kept in ViewState for the text
        /// export. It returns the connection's whole dataset rather than that table, and still
        /// returns it after a failed query.
        /// </summary>
        private DataSet LoadData()
        {
            DataTable dtLeaveTrans = new DataTable();
            if (string.IsNullOrEmpty(sSQL))
            {
                sSQL = (string)(ViewState["SQLQUERY_LEAVETAKENRPT_VIEW"]);
            }

            LeaveTakenReportAdapter leaveTakenReportAdapter = new LeaveTakenReportAdapter();
            var bStatus = leaveTakenReportAdapter.GetLeaveTrans(ref DbConn, false, sSQL, ref dtLeaveTrans);
            if (!bStatus)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                this.CloseDB();
            }

            ViewState["SQLQUERY_LEAVETAKENRPT_VIEW"] = sSQL;
            ViewState["dt"] = dtLeaveTrans;

            return DbConn.dbDataSet;
        }

        /// <summary>
        /// The connection is closed in finally because Response.End inside ExportReport ends the
        /// request by throwing.
        /// </summary>
        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            this.OpenDB();
            try
            {
                ExportReport(ReportFormat.Excel);
            }
            finally
            {
                this.CloseDB();
            }
        }

        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            this.OpenDB();
            try
            {
                ExportReport(ReportFormat.PDF);
            }
            finally
            {
                this.CloseDB();
            }
        }

        /// <summary>
        /// Needs no database: it uses only the rows LoadData saved in ViewState.
        /// </summary>
        protected void btnExportText_Click(object sender, System.EventArgs e)
        {
            ExportToText();
        }

        /// <summary>
        /// Repeats the load, template rewrite and report run of the first page load, then streams
        /// the result as a download.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            DataSet dataSet = LoadData();
            ExcelFile excelFile;
            lock (templateLock)
            {
                WriteToExcel(ref DbConn);
                excelFile = CreateReport(dataSet);
            }

            if (excelFile != null)
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdfExport = new FlexCelPdfExport())
                            {
                                // All fonts are replaced with standard PDF fonts rather than
                                // embedded.
                                pdfExport.FontMapping = TFontMapping.ReplaceAllFonts;
                                excelFile.ActiveSheet = 1;
                                pdfExport.Workbook = excelFile;
                                pdfExport.BeginExport(memoryStream);
                                pdfExport.ExportSheet();
                                pdfExport.EndExport();

                                memoryStream.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=LeaveTakenReport.pdf");
                                Response.AddHeader("Content-Length", memoryStream.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(memoryStream.ToArray());
                                Response.Flush();
                                // Ends the response so no page markup follows the file bytes.
                                Response.End();
                            }
                            break;
                        case ReportFormat.Excel:
                        default:
                            // Row heights are autofitted across the workbook before it is saved to
                            // the stream.
                            excelFile.AutofitRowsOnWorkbook(true, true, float.Parse("1"));

                            excelFile.Save(memoryStream);


                            memoryStream.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=LeaveTakenReport.xls");
                            Response.AddHeader("Content-Length", memoryStream.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(memoryStream.ToArray());
                            Response.Flush();
                            Response.End();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the trimmed COMPANY value from the first row of CompanyTable, or an empty string
        /// when the adapter call fails.
        /// </summary>
        protected string GetCompanyName()
        {
            CompanynameAdapter adapter = new CompanynameAdapter();
            string sCompany = string.Empty;

            bool bStatus = adapter.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (!bStatus)
            {
                return "";
            }
            else
            {
                DataRow row = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
                sCompany = row["COMPANY"].ToString().Trim();


                adapter = null;
                return sCompany;
            }
        }

        /// <summary>
        /// Writes the ViewState rows as text. A DELIMITER of "F" pads each value with spaces up to
        /// its SIZE; any other value separates fields with commas. For example, SIZE 10 and value
        /// "ABC" give "ABC" plus 7 spaces. A value longer than SIZE gives a negative count, so it
        /// is written in full with no padding.
        /// </summary>
        private void ExportToText()
        {
            DataTable dt = new DataTable();
            if (ViewState["dt"] != null)
            {
                dt = (DataTable)ViewState["dt"];
            }
            else
            {
                MsgBox.ErrPrompt(this.Page, "Empty Data");
                return;
            }
            if (dtMasterTemplate != null)
            {
                if (dtMasterTemplate.Rows.Count == 1)
                {
                    sExtension = dtMasterTemplate.Rows[0]["EXTENSION"].ToString();
                    sDelimiter = dtMasterTemplate.Rows[0]["DELIMITER"].ToString();
                    sWithHeader = dtMasterTemplate.Rows[0]["WITHHEADER"].ToString();
                }
            }

            StringBuilder sb = new StringBuilder();

            // A header line is written only when WITHHEADER is "T".
            if (sWithHeader == "T")
            {
                for (int i = 0; i < dtItemTemplate.Rows.Count; i++)
                {
                    int Size = dtItemTemplate.Rows[i]["SIZE"].ToInt();
                    int FieldNameLength = dtItemTemplate.Rows[i]["FIELDNAME"].ToString().Length;
                    int InsertSpaceCount = Size - FieldNameLength;

                    sb.Append(dtItemTemplate.Rows[i]["FIELDNAME"].ToString());
                    // In comma mode a comma follows every header name, the last one included,
                    // before the line break.
                    if (sDelimiter == "F")
                    {
                        sb.Append(InsertSpace(InsertSpaceCount));
                    }
                    else
                    {
                        sb.Append(",");
                    }

                    if (i == dtItemTemplate.Rows.Count - 1)
                    {
                        sb.Append("\r\n");
                    }
                }
            }

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                for (int t = 0; t < dt.Columns.Count; t++)
                {
                    sb.Append(dt.Rows[i][t].ToString().Trim());

                    if (sDelimiter == "F")
                    {
                        int ActualStringLength = dt.Rows[i][t].ToString().Trim().Length;
                        // Each column's width is found by matching its column name to a FIELDNAME
                        // in the item template.
                        DataRow[] drArr = dtItemTemplate.Select("FIELDNAME='" + dt.Columns[t].ToString() + "'");
                        int Size = drArr[0]["SIZE"].ToInt();
                        int InsertSpaceCount = Size - ActualStringLength;

                        // Both branches pad the value; the last column also ends the line.
                        if (t != dt.Columns.Count - 1)
                        {
                            sb.Append(InsertSpace(InsertSpaceCount));
                        }
                        else
                        {
                            sb.Append(InsertSpace(InsertSpaceCount));
                            sb.Append("\r\n");
                        }
                    }
                    else
                    {
                        if (t != dt.Columns.Count - 1)
                            sb.Append(",");
                        else
                            sb.Append("\r\n");
                    }
                }
            }

            Response.ClearContent();
            // Only "TXT" and "CSV" set a file name and content type; any other extension sends the
            // text without them.
            if (sExtension == "TXT")
            {
                Response.AddHeader("Content-Disposition", "attachment;filename=LeaveRecord");
                Response.ContentType = "text/plain";
            }

            if (sExtension == "CSV")
            {
                Response.AddHeader("Content-Disposition", "attachment;filename=LeaveRecord.csv");
                Response.ContentType = "text/csv";
            }
            Response.Write(sb.ToString());
            Response.End();
        }

        /// <summary>
        /// Rewrites the first sheet of the template with Aspose. For each item-template field i it
        /// writes the name into row index 5 and a FlexCel tag into row index 6, both at column i+1.
        /// It then names that tag row "__table__" so FlexCel repeats it once per data row. If the
        /// file cannot be opened it returns without saving, and CreateReport uses the file as it
        /// stands.
        /// </summary>
        private void WriteToExcel(ref DbUtil.DbConnect DbConn)
        {
            string templateFilePath = Server.MapPath("../Upload/LeaveTakenReport/LeaveTakenReport.xls");
            Aspose.Cells.Workbook AsposeWorkbook = new Workbook();
            try
            {
                AsposeWorkbook.Open(templateFilePath);
            }
            catch (Exception ex)
            {
                MsgBox.MsgPrompt(this, ex.Message);
                return;
            }

            Aspose.Cells.Worksheets AsposeSheets = AsposeWorkbook.Worksheets;
            Aspose.Cells.Worksheet AsposeSheet = AsposeSheets[0];
            Aspose.Cells.Cells AsposeCells = AsposeSheet.Cells;

            // Aspose indexes are zero-based, so these are the sixth and seventh rows of the sheet.
            int j = 5;
            int k = 6;
            string sTableName=string.Empty;

            // Removes 300 rows from index 5 so the header and tag rows left by an earlier run are
            // cleared before the new ones are written.
            AsposeCells.DeleteRows(5, 300, true);

            // Tables["dtTempLeaveTrans"] returns null when the table is missing, which reaches the
            // else branch.
            if (DbConn.dbDataSet.Tables["dtTempLeaveTrans"] != null)
            {
                sTableName = DbConn.dbDataSet.Tables["dtTempLeaveTrans"].TableName;
                for (int i = 0; i < dtItemTemplate.Rows.Count; i++)
                {
                    DataRow dr = dtItemTemplate.Rows[i];
                    AsposeCells[j, i + 1].PutValue(dr["FIELDNAME"].ToString());
                    // For a field EMPNO this writes "<#dtTempLeaveTrans.EMPNO>", which FlexCel
                    // replaces with that column's value.
                    AsposeCells[k, i + 1].PutValue("<#" + sTableName + "." + dr["FIELDNAME"].ToString() + ">");
                    // A DATATYPE of "D" gives the tag cell a day/month/year display format.
                    if (dr["DATATYPE"].ToString() == "D")
                    {
                        AsposeCells[k, i + 1].Style.Custom = "dd/MM/yyyy";
                    }
                }
                // The range width comes from the item template's row count and starts at column B,
                // where the fields start.
                Range AsposeRange = AsposeSheet.Cells.CreateRange(k, 1, 1, dtItemTemplate.Rows.Count);
                AsposeRange.Name = "__" + sTableName + "__";

                // Saves over the shared template file; callers hold the template lock while
                // writing and reading it.
                AsposeWorkbook.Save(templateFilePath);
            }
            else
            {
                MsgBox.ErrPrompt(this.Page, "Leave record not found.");
            }
        }

        /// <summary>
        /// Returns a string of SpaceCount spaces; zero or a negative count gives an empty string.
        /// </summary>
        private string InsertSpace(int SpaceCount)
        {
            string strSpace = "";
            for (int i = 0; i < SpaceCount; i++)
            {
                strSpace += " ";
            }
            return strSpace;
        }
    }
}
