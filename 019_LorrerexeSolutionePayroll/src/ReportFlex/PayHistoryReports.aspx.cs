/*
 * Builds a pay-history spreadsheet report and either streams it to the browser as an Excel or PDF
 * download or shows one page of it in an on-page FlexCel viewer. Report criteria arrive in session
 * values that Page_Load copies into fields, and the paging table and current page index live on
 * the EPayrollToken in session, so each button handler can resume where the last request stopped.
 * LoadData queries employee and two pay tables into the shared DbConn dataset and prunes them.
 * CreateReport then fills a fixed template, or, when the PAYHIST_DYN_COL setup value is "1",
 * CreateReport_Customize first has WriteToExcel rewrite a dynamic template's month columns. Both
 * template paths are edited and saved on disk with Aspose.Cells and then reopened with FlexCel, so
 * the write must finish before the FlexCel open.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;
using System.IO;

using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.DbUtil;

using Lorrerex.WebUtil;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Render;
using FlexCel.Report;
using Aspose.Cells;
using System.Windows.Forms;
using PayhisProfileItem = Lorrerex.eSolution.ePayroll.Adapters.PayhisProfileItem;
using PayhistoryAdapter = Lorrerex.eSolution.ePayroll.Adapters.PayhistoryAdapter;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    /// <summary>
    /// Each request gets a new instance, so every field below starts at its initializer on each
    /// postback; only the session and the EPayrollToken carry state between requests.
    /// </summary>
    public class PayHistoryReports : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.ScriptManager ScriptManager;
        protected System.Web.UI.WebControls.Panel pancelRpt;
        protected System.Web.UI.WebControls.Button btnFirst;
        protected System.Web.UI.WebControls.Button btnPrevious;
        protected System.Web.UI.WebControls.Button btnNext;
        protected System.Web.UI.WebControls.Button btnLast;
        protected System.Web.UI.WebControls.Button btnExportToExcel;
        protected System.Web.UI.WebControls.Button btnExportToPdf;
        protected System.Web.UI.WebControls.Button btnSaveAs;
        protected System.Web.UI.WebControls.Button btnBack;
        protected FlexCel.AspNet.FlexCelAspViewer FlexCelAspViewer1;
        protected System.Web.UI.WebControls.Label labMessage;
        protected System.Web.UI.WebControls.Button btnHidden;
        protected AjaxControlToolkit.ModalPopupExtender ModalPopupExtenderRptList;
        protected System.Web.UI.WebControls.Panel PanelReportList;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.TextBox txtName;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.TextBox txtDescr;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.TextBox txtRemark;
        protected System.Web.UI.WebControls.Label Label5;
        protected System.Web.UI.WebControls.DropDownList ddlFormat;
        protected System.Web.UI.WebControls.Label lblMsg;
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.Button btnRptCancel;

        /// <summary>
        /// Adapters are created per page instance and all work through the DbConn connection and
        /// dataset supplied by the base page, opened and closed around each use with OpenDB and
        /// CloseDB.
        /// </summary>
        private CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        private PayhistoryAdapter adpPayhis = new PayhistoryAdapter();
        private FlexReportAdapter adpFlexReport = new FlexReportAdapter();

        /// <summary>
        /// Range and filter values copied from session in Page_Load; LoadData and the FlexCel
        /// report values read them.
        /// </summary>
        protected string sEmpNoFrom = string.Empty;
        protected string sEmpNoTo = string.Empty;
        protected string sPeriodFrom = string.Empty;
        protected string sPeriodTo = string.Empty;
        /// <summary>
        /// Difference + 1 is the number of month columns WriteToExcel writes, so 0 means a single
        /// month.
        /// </summary>
        protected int Difference = 0;
        protected string sDepFrom = string.Empty;
        protected string sDepTo = string.Empty;
        protected string sCostcentreFrom = string.Empty;
        protected string sCostcentreTo = string.Empty;
        protected string sCycle = string.Empty;
        /// <summary>
        /// "0" makes the report's Paging value empty; any other value sets it to "P".
        /// </summary>
        protected string sPageFlag = string.Empty;
        protected string sPrintBy = string.Empty;
        /// <summary>
        /// Month number of the starting period, taken in Page_Load from characters 5 and 6 of
        /// PeriodFrom.
        /// </summary>
        public int iPeriod = 0;
        /// <summary>
        /// "1" makes LoadData use the session ranges for every print mode; the paging buttons set
        /// it back to "0" so the per-page range is used.
        /// </summary>
        protected string sExportFlag = "0";
        /// <summary>
        /// Set to "Export" only by ExportReport; in department and cost-centre modes it makes
        /// LoadData take the session range instead of the current paging row.
        /// </summary>
        private string Method = string.Empty;
        /// <summary>
        /// Static, so one lock object serves every request in the application and keeps two
        /// requests from rewriting and reading the same dynamic template file at once.
        /// </summary>
        internal static readonly object DynamicTemplateLock = new object();

        /// <summary>
        /// Every session key read here must be present: calling ToString on a missing entry throws
        /// before anything else runs.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            sPrintBy = Session["PrintBy"].ToString().Trim();
            sEmpNoFrom = Session["EmpNoFrom"].ToString().Trim();
            sEmpNoTo = Session["EmpNoTo"].ToString().Trim();
            sDepFrom = Session["DepFrom"].ToString().Trim();
            sDepTo = Session["DepTo"].ToString().Trim();
            sCostcentreFrom = Session["CostCentreFrom"].ToString().Trim();
            sCostcentreTo = Session["CostCentreTo"].ToString().Trim();
            sPeriodFrom = Session["PeriodFrom"].ToString().Trim();
            sPeriodTo = Session["PeriodTo"].ToString().Trim();
            Difference = Extensions.ToInt(Session["Difference"]);
            sCycle = Session["Cycle"].ToString().Trim();
            sPageFlag = Session["PageFlag"].ToString().Trim();
            // For a PeriodFrom such as "202403", Substring(4, 2) gives "03" and iPeriod becomes 3;
            // a value shorter than six characters makes Substring throw.
            iPeriod = int.Parse(sPeriodFrom.Substring(4, 2));

            if (!Page.IsPostBack)
            {
                // On first load the report is streamed straight out in the format picked on the
                // previous page. Response.End stops the request, so the page itself never renders.
                // It exports the chosen ranges as the export buttons do (a department, cost-centre or company load has no employee range).
                sExportFlag = "1";
                // Any value other than exactly "Excel" falls through to PDF.
                if (Session["ReportFormat"].ToString() == "Excel")
                    ExportReport(ReportFormat.Excel);
                else
                    ExportReport(ReportFormat.PDF);
            }
        }

        /// <summary>
        /// Returns the COMPANY column of the first row of the company profile table, trimmed, or an
        /// empty string when the adapter reports failure.
        /// </summary>
        protected string GetCompanyName()
        {
            OpenDB();
            string cmpnyname = string.Empty;
            bool ret;
            ret = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (!ret)
            {
                return "";
            }
            // Assumes the profile table has at least one row; Rows[0] throws on an empty table.
            DataRow dr = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
            cmpnyname = dr["COMPANY"].ToString().Trim();
            CloseDB();
            return cmpnyname;
        }


        /// <summary>
        /// Maps the print mode (E employee, D department, C cost centre, Y company) to a fixed
        /// template path, with a separate folder for MALAYSIA. The comparison is trimmed and
        /// case-insensitive; any other code returns an empty string.
        /// </summary>
        private string GetGenerateFilename(int iPeriod, string sPrintby)
        {
            string sFilename = string.Empty;

            if (sPrintby.Trim().ToUpper() == "E")
            {
                sFilename = EPayrollSession.Country == "MALAYSIA" ? "../Upload/ReportFlex/Malaysia/PayHistoryReport_EMP.xls" : "Template/PayHistoryReport_EMP.xls";
            }
            else if (sPrintby.Trim().ToUpper() == "D")
            {
                sFilename = EPayrollSession.Country == "MALAYSIA" ? "../Upload/ReportFlex/Malaysia/PayHistoryReport_DEP.xls" : "Template/PayHistoryReport_DEP.xls";
            }
            else if (sPrintby.Trim().ToUpper() == "C")
            {
                sFilename = EPayrollSession.Country == "MALAYSIA" ? "../Upload/ReportFlex/Malaysia/PayHistoryReport_CST.xls" : "Template/PayHistoryReport_CST.xls";
            }
            else if (sPrintby.Trim().ToUpper() == "Y")
            {
                sFilename = EPayrollSession.Country == "MALAYSIA" ? "../Upload/ReportFlex/Malaysia/PayHistoryReport_CMY.xls" : "Template/PayHistoryReport_CMY.xls";
            }
            
            return sFilename;
        }

        /// <summary>
        /// Produces the fixed-layout report. It loads the data, edits the template on disk with
        /// Aspose.Cells, saves it, then reopens the same file with FlexCel and runs the report into
        /// it. Returns null when LoadData returns null, which happens when the paging table has no
        /// rows.
        /// </summary>
        private ExcelFile CreateReport()
        {
            XlsFile xls = new XlsFile(true);

            // Non-empty QueryCode is used as is, an empty one becomes "ALL".
            string sEmpNo = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryCode;
            string sEmp = string.Empty;

            sEmp = ((sEmpNo == "") ? "ALL" : sEmpNo);

            string sTemplateFileName = GetGenerateFilename(iPeriod, sPrintBy);

            DataSet dsPaySumm = null;
            dsPaySumm = new DataSet();

            dsPaySumm = this.LoadData();

            Workbook wb = new Workbook();
            Cells cells;
            Row row = null;

            wb.Open(MapPath(sTemplateFileName));
            Worksheets sheets = wb.Worksheets;
            Worksheet sheet = sheets[0];
            cells = sheet.Cells;

            // Row 0 of the template holds sample cells whose formats are reused: B1 for whole
            // numbers and C1 for two decimals.
            Aspose.Cells.Style style3 = cells[0, 1].GetStyle(); // DECIMAL 0
            Aspose.Cells.Style style4 = cells[0, 2].GetStyle(); // DECIMAL 2
            StyleFlag styleFlag;
            styleFlag = new StyleFlag();
            // Only NumberFormat is set on the flag, so ApplyStyle copies just the number format to
            // the target rows and leaves fonts, borders and fills alone.
            styleFlag.NumberFormat = true;

            // MALAYSIA templates are used as they are; other countries get a contribution label
            // and number formats written here.
            if (EPayrollSession.Country != "MALAYSIA")
            {
                if (sPrintBy.Trim().ToUpper() == "E")
                {
                    if (EPayrollSession.Country == "INDONESIA")
                        cells["C9"].PutValue("JST");
                    else
                        cells["C9"].PutValue("CPF");

                    //Apply Style
                    row = wb.Worksheets[0].Cells.Rows[10];
                    // Rows[10] and Rows[13] are zero-based, so this formats sheet rows 11 and 14.
                    // NoDecimal "F" picks the whole-number style; any other value picks two
                    // decimals.
                    row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? style3 : style4, styleFlag);

                    row = wb.Worksheets[0].Cells.Rows[13];
                    row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? style3 : style4, styleFlag);
                    //Apply Style
                    
                }
                else
                {
                    // Department, cost-centre and company layouts share one arrangement: label in
                    // B5 and amounts in zero-based rows 6 and 9.
                    if (EPayrollSession.Country == "INDONESIA")
                        cells["B5"].PutValue("JST");
                    else
                        cells["B5"].PutValue("CPF");

                    //Apply Style
                    row = wb.Worksheets[0].Cells.Rows[6];
                    row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? style3 : style4, styleFlag);

                    row = wb.Worksheets[0].Cells.Rows[9];
                    row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? style3 : style4, styleFlag);
                    //Apply Style
                    

                }
            }


            // Saves the edited workbook over the template itself, so the changes persist on disk
            // for later requests; the FlexCel open below must come after this save to see them.
            wb.Save(MapPath(sTemplateFileName));


            if (!string.IsNullOrEmpty(sTemplateFileName))
            {
                xls.Open(MapPath(sTemplateFileName));
                using (FlexCelReport fr = new FlexCelReport())
                {
                    if (dsPaySumm != null)
                    {
                        // Adding the whole dataset exposes EMPTABLE, PAYTABLE and PAYTABLE2 by
                        // name to the template's table tags.
                        fr.AddTable(dsPaySumm);
                        fr.SetValue("CompanyName", GetCompanyName());
                        fr.SetValue("query", string.IsNullOrEmpty(EPayrollSession.QueryCode) ? "ALL" : EPayrollSession.QueryCode);
                        fr.SetValue("Days", DateTime.Now.Day.ToString());
                        fr.SetValue("Months", DateTime.Now.Month.ToString());
                        fr.SetValue("Years", DateTime.Now.Year.ToString());
                        fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                        fr.SetValue("UserId", Session["UserId"].ToString());
                        // For periods 202401 and 202403 this gives " From Period 202401 To Period
                        // 202403", with the leading space kept.
                        fr.SetValue("PeriodFromAndTo", " From Period " + sPeriodFrom + " To Period " + sPeriodTo);
                        fr.SetValue("EmpNoFrom", sEmpNoFrom);
                        fr.SetValue("EmpNoTo", sEmpNoTo);
                        fr.SetValue("DepFrom", sDepFrom);
                        fr.SetValue("DepTo", sDepTo);
                        fr.SetValue("CenterFrom", sCostcentreFrom);
                        fr.SetValue("CenterTo", sCostcentreTo);
                        if (sPageFlag == "0")
                        {
                            fr.SetValue("Paging", "");
                        }
                        else
                        {
                            fr.SetValue("Paging", "P");
                        }

                        // Run fills the template in place on xls, which is returned to the caller
                        // for export or display.
                        fr.Run(xls);
                        return xls;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            else
            {
                // Shows a message box on the page and returns null, so callers produce no output.
                MsgBox.MsgPrompt(this, "Invalid file path for template!");
                return null;
            }
        }

        /// <summary>
        /// Builds the query criteria from the print mode, current page and export flag, runs the
        /// adapter queries into DbConn.dbDataSet, and trims the results. Callers check PAYTABLE and
        /// PAYTABLE2 row counts afterwards to decide whether a page had data.
        /// </summary>
        public DataSet LoadData()
        {
            PayhisProfileItem empitem = new PayhisProfileItem();
            empitem.PeriodFrom = sPeriodFrom;
            empitem.PeriodTo = sPeriodTo;
            DataTable chkpaging = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).ReportPaging;
            // An empty paging table means nothing was matched; null makes both report builders
            // return null.
            if (chkpaging.Rows.Count == 0)
                return null;

            #region Print by Employee
            if (sPrintBy == "E")
            {
                DataTable PagingTb = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).ReportPaging;
                int cur = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).ReportPageIndex;

                empitem.Company = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode;
                // The page index read just above is replaced, so employee mode always spans from
                // the first page's EmpNoFrom to the last page's EmpNoTo. With three paging rows,
                // cur becomes 2 and the range runs from row 0's start to row 2's end.
                cur = PagingTb.Rows.Count - 1;
                empitem.EmpNoFrom = PagingTb.Rows[0]["EmpNoFrom"].ToString().Trim();
                empitem.EmpNoTo = PagingTb.Rows[cur]["EmpNoTo"].ToString().Trim();

            }
            #endregion

            #region Print by Department
            if (sPrintBy == "D")
            {
                DataTable PagingTb = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).ReportPaging;
                int cur = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).ReportPageIndex;
                // The current paging row is read even when an export uses the session range, so
                // ReportPageIndex must be within the table's bounds here.
                DataRow dr = PagingTb.Rows[cur];
                empitem.Company = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode;

                if (Method == "Export")
                {
                    empitem.DepFrom = sDepFrom;
                    empitem.DepTo = sDepTo;
                }
                else
                {
                    empitem.DepFrom = dr["DepFrom"].ToString().Trim();
                    empitem.DepTo = dr["DepTo"].ToString().Trim();
                }
               
            }
            #endregion

            #region Print by CostCentre
            if (sPrintBy == "C")
            {
                DataTable PagingTb = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).ReportPaging;
                int cur = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).ReportPageIndex;
                DataRow dr = PagingTb.Rows[cur];
                empitem.Company = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode;

                if (Method == "Export")
                {
                    empitem.CostcentreFrom = sCostcentreFrom;
                    empitem.CostcentreTo = sCostcentreTo;
                }
                else
                {
                    empitem.CostcentreFrom = dr["CstFrom"].ToString().Trim();
                    empitem.CostcentreTo = dr["CstTo"].ToString().Trim();
                }
            }
            #endregion

            #region Print by Company Only
            if (sPrintBy == "Y")
            {
                DataTable PagingTb = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).ReportPaging;
                int cur = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).ReportPageIndex;
                // Company mode filters only by the company code stored on the current paging row,
                // not the logged-in company.
                DataRow dr = PagingTb.Rows[cur];
                empitem.Company = dr["CmpCode"].ToString().Trim();
            }
            #endregion

            empitem.ExportFlag = "0";

            // The first load and the Export to Excel/PDF buttons set sExportFlag to "1". Then the
            // session ranges replace any per-page range chosen above for every print mode.
            if (sExportFlag == "1")
            {
                empitem.ExportFlag = "1";
                empitem.EmpNoFrom = sEmpNoFrom;
                empitem.EmpNoTo = sEmpNoTo;
                empitem.DepFrom = sDepFrom;
                empitem.DepTo = sDepTo;
                empitem.CostcentreFrom = sCostcentreFrom;
                empitem.CostcentreTo = sCostcentreTo;
            }

            empitem.Cycle = sCycle;
            empitem.Printby = sPrintBy;

            empitem.ExportFlag = "1";

            // Passed through to both adapter queries; Page_Load does not read this key, so it must
            // also be in session before LoadData runs.
            empitem.ExcludeIR21 = Session["ExcludeIR21"].ToString().Trim();

            bool ret;
            OpenDB();

            // Fills EMPTABLE, then PAYTABLE and PAYTABLE2 from the same criteria, all in
            // DbConn.dbDataSet.
            ret = adpPayhis.OpenEmpTable(ref DbConn, false, "EMPTABLE", empitem);

            ret = adpPayhis.OpenTempPaymentTable(ref DbConn, false, "PAYTABLE", "PAYTABLE2", empitem);
            // Drops any employee missing from either pay table, so each remaining employee has
            // rows in both. Delete only marks an unchanged row as deleted, so the rows collection
            // can still be walked while it runs.
            foreach (DataRow emprow in DbConn.dbDataSet.Tables["EMPTABLE"].Rows)
            {
                DataRow[] dr1 = DbConn.dbDataSet.Tables["PAYTABLE"].Select("EMP_NO='" + emprow["EMP_NO"].ToString().Trim() + "'");
                DataRow[] dr2 = DbConn.dbDataSet.Tables["PAYTABLE2"].Select("EMP_NO='" + emprow["EMP_NO"].ToString().Trim() + "'");
                if (dr1.Length == 0 || dr2.Length == 0)
                {
                    emprow.Delete();
                }
            }
            // AcceptChanges removes the marked rows for good, so the report and the row counts
            // below no longer see them.
            DbConn.dbDataSet.Tables["EMPTABLE"].AcceptChanges();
            DataRow[] afrow;
            //NVC Coding
            afrow = DbConn.dbDataSet.Tables["PAYTABLE"].Select("PAYCODE = 'NVC'");
            for (int i = 0; i < afrow.Length; i++)
            {
                afrow[i].Delete();
            }

            DbConn.dbDataSet.Tables["PAYTABLE"].AcceptChanges();

            afrow = DbConn.dbDataSet.Tables["PAYTABLE2"].Select("PAYCODE = 'NVC'");
            for (int i = 0; i < afrow.Length; i++)
            {
                afrow[i].Delete();
            }

            DbConn.dbDataSet.Tables["PAYTABLE2"].AcceptChanges();


            // With no employees left, both pay tables are emptied so the paging handlers'
            // row-count test sees this page as empty and moves on. The viewer is hidden and the
            // no-data label shown.
            if (DbConn.dbDataSet.Tables["EMPTABLE"].Rows.Count == 0)
            {
                DbConn.dbDataSet.Tables["PAYTABLE"].Clear();
                DbConn.dbDataSet.Tables["PAYTABLE2"].Clear();
                FlexCelAspViewer1.Visible = false;

                labMessage.Visible = true;
            }

            if (EPayrollSession.Country == "MALAYSIA")
            {
                // MALAYSIA also rewrites the PAYCODE column of both pay tables through
                // PAYCODE_REPLACE before the report is built.
                PAYCODE_REPLACE("PAYTABLE", "PAYCODE", false);
                PAYCODE_REPLACE("PAYTABLE2", "PAYCODE", false);
            }

            CloseDB();

            // Returns the connection's shared dataset itself, not a copy, so its tables stay on
            // DbConn after CloseDB.
            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Builds the report and writes it to the response as a download. Setting Method first
        /// changes how LoadData picks department and cost-centre ranges. When the builder returns
        /// null, nothing is written and the page renders normally.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            Method = "Export";

            Core.BaseAdapter bAdapter = new Core.BaseAdapter();

            ExcelFile xls = null;

            // Setup value PAYHIST_DYN_COL "1" picks the dynamic-column template; any other value
            // picks the fixed one.
            if (bAdapter.LoadSetupParam("PAYHIST_DYN_COL", "ePayroll") == "1")
                xls = CreateReport_Customize();
            else
                xls = CreateReport();

            if (xls != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.Excel:
                            {
                                // Autofits row heights across the workbook before saving, so
                                // wrapped text is not clipped in the download.
                                xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                                xls.Save(stream);
                                // The stream is rewound after Save so that Length and ToArray
                                // cover the whole file.
                                stream.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=Payhistory.xls");
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;
                                Response.ContentType = "application/ms-excel";
                                Response.BinaryWrite(stream.ToArray());
                                Response.Flush();
                                // Response.End stops the request here, so the page is never
                                // rendered after a download and the break is not reached.
                                Response.End();

                                break;
                            }
                        case ReportFormat.PDF:
                            {
                                // Pdf export
                                using (FlexCelPdfExport pdfExport = new FlexCelPdfExport())
                                {
                                    // Landscape A4, matching the A4Rotated paper size stored by
                                    // btnSave_Click.
                                    pdfExport.PageSize = new TPaperDimensions(TPaperSize.A4Rotated);
                                    pdfExport.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;
                                    // FlexCel sheet indexes start at 1, so this exports the first
                                    // sheet only.
                                    xls.ActiveSheet = 1;

                                    pdfExport.Workbook = xls;
                                    pdfExport.BeginExport(stream);
                                    pdfExport.ExportSheet();

                                    pdfExport.EndExport();

                                    stream.Position = 0;
                                    Response.Clear();
                                    Response.AddHeader("Content-Disposition", "attachment; filename=Payhistory.pdf");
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

        #region Helper Methods
        /// <summary>
        /// Asks each process with this name to close its main window and kills it when
        /// CloseMainWindow returns false; any exception while doing so is caught and ignored.
        /// </summary>
        public void KillProcess(string processName)
        {
            System.Diagnostics.Process proc = new System.Diagnostics.Process();

            try
            {
                foreach (System.Diagnostics.Process process in System.Diagnostics.Process.GetProcessesByName(processName))
                {
                    if (!process.CloseMainWindow())
                    {
                        process.Kill();
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }


        /// <summary>
        /// Excel is 1 and PDF follows as 2.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF
        }

        #endregion

        #region Event Methods
        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }

        /// <summary>
        /// Opens the save dialog with a default name, for example "Pay History From 202401 To
        /// 202403".
        /// </summary>
        protected void btnSaveReport_Click(object sender, EventArgs e)
        {
            ModalPopupExtenderRptList.Show();
            txtName.Text = "Pay History From " + sPeriodFrom + " To " + sPeriodTo;
        }

        /// <summary>
        /// Always builds the report with CreateReport, whatever PAYHIST_DYN_COL holds, and stores
        /// it through the report adapter with a new report ID.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            ExcelFile xls = CreateReport();
            FlexReportProfileItem item = new FlexReportProfileItem();

            OpenDB();
            item.ReportID = adpFlexReport.GetReportID(ref DbConn, false);
            CloseDB();

            // Single quotes are doubled in the free-text fields before they are stored.
            item.ReportName = txtName.Text.ToString().Trim().Replace("'", "''");
            item.ReportDescr = txtDescr.Text.ToString().Trim().Replace("'", "''"); ;
            item.ReportFormat = ddlFormat.SelectedValue.ToString().Trim();
            item.PaperSizes = "A4Rotated";
            item.Remarks = txtRemark.Text.ToString().Trim().Replace("'", "''");
            item.AddUser = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            item.AddDate = DateTime.Now.ToString();
            item.IsShare = "0";

            OpenDB();

            bool ret = adpFlexReport.SaveReportToFile(ref DbConn, false, xls, item);
        }
        #endregion

        /// <summary>
        /// Forces the session ranges for all print modes before exporting, unlike
        /// btnExcelExport_Click, which leaves sExportFlag at "0".
        /// </summary>
        protected void btnExportToExcel_Click(object sender, EventArgs e)
        {
            sExportFlag = "1";
            ExportReport(ReportFormat.Excel);
        }
        protected void btnExportToPdf_Click(object sender, EventArgs e)
        {
            sExportFlag = "1";
            ExportReport(ReportFormat.PDF);
        }
        protected void btnSaveAs_Click(object sender, EventArgs e)
        {
            ModalPopupExtenderRptList.Show();
            txtName.Text = "Pay History From " + sPeriodFrom + " To " + sPeriodTo;
        }
        /// <summary>
        /// Shows the first page that has pay data. The loop sets ReportPageIndex to i + 1 on each
        /// pass and rebuilds the report. With 3 paging rows it tries index 0, then 1, then 2, and
        /// on the last pass leaves the index at 2 and rebuilds it once more. It stops at the first
        /// page whose pay tables are not empty; if none has data the viewer is left as it was.
        /// </summary>
        protected void btnFirst_Click(object sender, EventArgs e)
        {
            DataTable chkpaging = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).ReportPaging;

            if (chkpaging.Rows.Count == 0)
            {
                MsgBox.MsgPrompt(Page, "No matched record!");
            }
            else
            {
                for (int i = -1; i < chkpaging.Rows.Count; i++)
                {
                    if (i != chkpaging.Rows.Count - 1)
                        ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).ReportPageIndex = i + 1;
                    sExportFlag = "0";
                    // Resetting the dataset clears tables from the previous attempt, so the
                    // row-count check below sees only this page's results.
                    DbConn.dbDataSet.Reset();
                    Core.BaseAdapter bAdapter = new Core.BaseAdapter();
                    ExcelFile ef = null;
                    if (bAdapter.LoadSetupParam("PAYHIST_DYN_COL", "ePayroll") == "1")
                        ef = CreateReport_Customize();
                    else
                        ef = CreateReport();

                    // Either pay table having rows counts as a page with data.
                    if (DbConn.dbDataSet.Tables["PAYTABLE"].Rows.Count != 0 || DbConn.dbDataSet.Tables["PAYTABLE2"].Rows.Count != 0)
                    {
                        if (ef != null)
                        {
                            ef.ActiveSheet = 1;
                            // The viewer's image path is built from the solution name, rooted at
                            // the site's virtual root.
                            FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/images/Flexcel");
                            FlexCelAspViewer1.HtmlExport.Workbook = ef;
                        }
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Steps backwards from the current page. With ReportPageIndex 3 it tries 2, then 1, then
        /// 0, stopping at the first with pay data. At index 0 the loop does not run and nothing
        /// changes.
        /// </summary>
        protected void btnPrevious_Click(object sender, EventArgs e)
        {
            DataTable chkpaging = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).ReportPaging;
            if (chkpaging.Rows.Count == 0)
            {
                MsgBox.MsgPrompt(Page, "No matched record!");
            }
            else
            {
                int p = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).ReportPageIndex;
                for (int i = p; i > 0; i--)
                {
                    if (i != 0)
                        ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).ReportPageIndex = i - 1;
                    sExportFlag = "0";
                    DbConn.dbDataSet.Reset();
                    
                    Core.BaseAdapter bAdapter = new Core.BaseAdapter();
                    ExcelFile ef = null;
                    if (bAdapter.LoadSetupParam("PAYHIST_DYN_COL", "ePayroll") == "1")
                        ef = CreateReport_Customize();
                    else
                        ef = CreateReport();

                    if (DbConn.dbDataSet.Tables["PAYTABLE"].Rows.Count != 0 || DbConn.dbDataSet.Tables["PAYTABLE2"].Rows.Count != 0)
                    {
                        if (ef != null)
                        {
                            ef.ActiveSheet = 1;
                            FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/images/Flexcel");
                            FlexCelAspViewer1.HtmlExport.Workbook = ef;
                        }
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Steps forwards from the current page. With 4 paging rows and index 1 it tries 2, then 3,
        /// then rebuilds 3 once more on the last pass. When already on the last page it just
        /// rebuilds that page.
        /// </summary>
        protected void btnNext_Click(object sender, EventArgs e)
        {
            DataTable chkpaging = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).ReportPaging;
            if (chkpaging.Rows.Count == 0)
            {
                MsgBox.MsgPrompt(Page, "No matched record!");
            }
            else
            {
                int p = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).ReportPageIndex;
                for (int i = p; i < chkpaging.Rows.Count; i++)
                {
                    if (i != chkpaging.Rows.Count - 1)
                        ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).ReportPageIndex = i + 1;
                    sExportFlag = "0";
                    DbConn.dbDataSet.Reset();
                    
                    Core.BaseAdapter bAdapter = new Core.BaseAdapter();
                    ExcelFile ef = null;
                    if (bAdapter.LoadSetupParam("PAYHIST_DYN_COL", "ePayroll") == "1")
                        ef = CreateReport_Customize();
                    else
                        ef = CreateReport();

                    if (DbConn.dbDataSet.Tables["PAYTABLE"].Rows.Count != 0 || DbConn.dbDataSet.Tables["PAYTABLE2"].Rows.Count != 0)
                    {
                        if (ef != null)
                        {
                            ef.ActiveSheet = 1;
                            FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/images/Flexcel");
                            FlexCelAspViewer1.HtmlExport.Workbook = ef;
                        }

                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Jumps straight to the last paging row and shows it without checking whether it has pay
        /// data and without resetting the dataset first.
        /// </summary>
        protected void btnLast_Click(object sender, EventArgs e)
        {
            DataTable chkpaging = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).ReportPaging;
            if (chkpaging.Rows.Count == 0)
            {
                MsgBox.MsgPrompt(Page, "No matched record!");
            }
            else
            {
                ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).ReportPageIndex = chkpaging.Rows.Count - 1;
                sExportFlag = "0";
                Core.BaseAdapter bAdapter = new Core.BaseAdapter();
                ExcelFile ef = null;
                if (bAdapter.LoadSetupParam("PAYHIST_DYN_COL", "ePayroll") == "1")
                    ef = CreateReport_Customize();
                else
                    ef = CreateReport();
                if (ef != null)
                {
                    ef.ActiveSheet = 1;
                    FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/images/Flexcel");
                    FlexCelAspViewer1.HtmlExport.Workbook = ef;
                }
            }
        }

        /// <summary>
        /// Dynamic-column variant of CreateReport. It loads data first, then rewrites the dynamic
        /// template's month layout to match the period range, and fills it with the same report
        /// values as the fixed path.
        /// </summary>
        private ExcelFile CreateReport_Customize()
        {
            DataSet dsPaySumm = LoadData();

            if (dsPaySumm == null)
                return null;

            XlsFile xls = new XlsFile(true);

            // Customize xls Format
            lock (DynamicTemplateLock)
            {
                WriteToExcel(dsPaySumm, sPrintBy, sPeriodFrom, sPeriodTo);

                xls.Open(MapPath(FilePath));
            }
            using (FlexCelReport fr = new FlexCelReport())
            {
                if (dsPaySumm != null)
                {
                    fr.AddTable(dsPaySumm);
                    fr.SetValue("CompanyName", GetCompanyName());
                    fr.SetValue("query", string.IsNullOrEmpty(EPayrollSession.QueryCode) ? "ALL" : EPayrollSession.QueryCode);
                    fr.SetValue("Days", DateTime.Now.Day.ToString());
                    fr.SetValue("Months", DateTime.Now.Month.ToString());
                    fr.SetValue("Years", DateTime.Now.Year.ToString());
                    fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                    fr.SetValue("UserId", Session["UserId"].ToString());
                    fr.SetValue("PeriodFromAndTo", " From Period " + sPeriodFrom + " To Period " + sPeriodTo);
                    fr.SetValue("EmpNoFrom", sEmpNoFrom);
                    fr.SetValue("EmpNoTo", sEmpNoTo);
                    fr.SetValue("DepFrom", sDepFrom);
                    fr.SetValue("DepTo", sDepTo);
                    fr.SetValue("CenterFrom", sCostcentreFrom);
                    fr.SetValue("CenterTo", sCostcentreTo);
                    if (sPageFlag == "0")
                    {
                        fr.SetValue("Paging", "");
                    }
                    else
                    {
                        fr.SetValue("Paging", "P");
                    }

                    fr.Run(xls);
                    return xls;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Rewrites the dynamic template on disk for the current period range. Aspose's Cells
        /// indexer is [row, column], so EmpCol, PayCol and PayCol2 are row indexes, and months run
        /// across columns starting at index 3 (column D).
        /// </summary>
        private void WriteToExcel(DataSet ds, string sPrintby, string PeriodFrom, string PeriodTo)
        {
            DataTable pay1 = ds.Tables["PAYTABLE"];
            string sTemplateFileName = Server.MapPath(FilePath);

            Workbook wb = new Workbook();
            Worksheets sheets;
            Worksheet sheet;
            Cells cells;

            wb.Open(sTemplateFileName);
            sheets = wb.Worksheets;
            sheet = sheets[0];
            cells = sheet.Cells;

            Aspose.Cells.Style style3 = cells[0, 1].GetStyle(); // DECIMAL 0
            Aspose.Cells.Style style4 = cells[0, 2].GetStyle(); // DECIMAL 2
            int EmpCol, PayCol, PayCol2 = 0;
            int i = 0, j = 0;

            Row row = null;

            StyleFlag styleFlag;
            styleFlag = new StyleFlag();
            styleFlag.NumberFormat = true;

            if (sPrintBy.Trim().ToUpper() == "E")
            {
                EmpCol = EPayrollSession.Country == "MALAYSIA" ? 15 : 8;
                PayCol = EPayrollSession.Country == "MALAYSIA" ? 17 : 10;
                PayCol2 = EPayrollSession.Country == "MALAYSIA" ? 20 : 13;

                // Blanks columns 3 to 19 in the three rows, clearing any month layout left from an
                // earlier, possibly longer range before the new one is written.
                for (int n = 3; n < 20; n++)
                {
                    cells[EmpCol, n].PutValue("");
                    cells[PayCol, n].PutValue("");
                    cells[PayCol2, n].PutValue("");
                }

                // Period No
                i = Extensions.ToInt(PeriodFrom.Substring(4, 2));
                j = Extensions.ToInt(PeriodTo.Substring(4, 2));
                int r = 3;

                // MALAYSIA leaves B9 as it is in the template.
                if (EPayrollSession.Country != "MALAYSIA")
                {
                    if (EPayrollSession.Country == "INDONESIA" && sPrintBy.Trim().ToUpper() == "E")
                        cells["B9"].PutValue("JST");
                    else
                        cells["B9"].PutValue("CPF");
                }

                //Apply Style
                row = wb.Worksheets[0].Cells.Rows[10];
                row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? style3 : style4, styleFlag);
                row = wb.Worksheets[0].Cells.Rows[13];
                row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? style3 : style4, styleFlag);
                //End Apply Style

                for (int p = 1; p <= (Difference + 1); p++)
                {
                    cells[EmpCol, r].PutValue(GetMonthName(i));
                    // These are FlexCel template tags written as cell text; FlexCelReport replaces
                    // them with PAYTABLE and PAYTABLE2 column values when the report runs.
                    cells[PayCol, r].PutValue("<#PAYTABLE.AMOUNT" + i.ToString() + ">");
                    cells[PayCol2, r].PutValue("<#PAYTABLE2.AMOUNT" + i.ToString() + ">");
                    r++;
                    i = (i == 12) ? 1 : i + 1;
                }

                // Write YTD Total
                cells[EmpCol, r].PutValue("YTD Total");
                cells[PayCol, r].PutValue("<#PAYTABLE.TAMOUNT>");
                cells[PayCol2, r].PutValue("<#PAYTABLE2.TAMOUNT>");
                // A FlexCel conditional tag three columns past the total: when PAYTABLE2's TAMOUNT
                // is 0 the report deletes the row that holds it.
                cells[PayCol2, r + 3].PutValue("<#if(<#PAYTABLE2.TAMOUNT>=0;<#delete row>;)>");
            }
            else
            {

                // Department, cost-centre and company layouts use rows 4, 6 and 9 in every
                // country.
                EmpCol = EPayrollSession.Country == "MALAYSIA" ? 4 : 4;
                PayCol = EPayrollSession.Country == "MALAYSIA" ? 6 : 6;
                PayCol2 = EPayrollSession.Country == "MALAYSIA" ? 9 : 9;

                for (int n = 3; n < 20; n++)
                {
                    cells[EmpCol, n].PutValue("");
                    cells[PayCol, n].PutValue("");
                    cells[PayCol2, n].PutValue("");
                }

                // Period No
                i = Extensions.ToInt(PeriodFrom.Substring(EmpCol, 2));
                j = Extensions.ToInt(PeriodTo.Substring(EmpCol, 2));
                int r = 3;

                if (EPayrollSession.Country != "MALAYSIA")
                {
                    if (EPayrollSession.Country == "INDONESIA")
                        cells["B5"].PutValue("JST");
                    else
                        cells["B5"].PutValue("CPF");
                }
                
                //Apply Style
                row = wb.Worksheets[0].Cells.Rows[PayCol];
                row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? style3 : style4, styleFlag);
                row = wb.Worksheets[0].Cells.Rows[PayCol2];
                row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? style3 : style4, styleFlag);
                //End Apply Style

                for (int p = 1; p <= (Difference + 1); p++)
                {
                    cells[EmpCol, r].PutValue(GetMonthName(i));
                    cells[PayCol, r].PutValue("<#PAYTABLE.AMOUNT" + i.ToString() + ">");
                    cells[PayCol2, r].PutValue("<#PAYTABLE2.AMOUNT" + i.ToString() + ">");
                    r++;
                    i = (i == 12) ? 1 : i + 1;
                }

                // Write YTD Total
                cells[EmpCol, r].PutValue("YTD Total");
                cells[PayCol, r].PutValue("<#PAYTABLE.TAMOUNT>");
                cells[PayCol2, r].PutValue("<#PAYTABLE2.TAMOUNT>");
                cells[PayCol2, r + 3].PutValue("<#if(<#PAYTABLE2.TAMOUNT>=0;<#delete row>;)>");
            }

            // Saves over the dynamic template so the FlexCel open in CreateReport_Customize reads
            // these edits.
            wb.Save(sTemplateFileName);

            // Ends any process named Excel on the server after the template is saved.
            KillProcess("Excel");
        }

        /// <summary>
        /// Maps 1 to 12 to three-letter English month names; any other number gives an empty
        /// string, leaving that header cell blank.
        /// </summary>
        private String GetMonthName(int Value)
        {
            switch (Value)
            {
                case 1:
                    return "Jan";

                case 2:
                    return "Feb";

                case 3:
                    return "Mar";

                case 4:
                    return "Apr";

                case 5:
                    return "May";

                case 6:
                    return "Jun";

                case 7:
                    return "Jul";

                case 8:
                    return "Aug";

                case 9:
                    return "Sep";

                case 10:
                    return "Oct";

                case 11:
                    return "Nov";

                case 12:
                    return "Dec";

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Path of the dynamic template that WriteToExcel rewrites and CreateReport_Customize
        /// opens, chosen by print mode and country like GetGenerateFilename but in the Upload
        /// folder for all countries. Any other print mode gives an empty string.
        /// </summary>
        private string FilePath
        {
            get
            {
                string sFilename = string.Empty;

                if (sPrintBy.Trim().ToUpper() == "E")
                {
                    sFilename = EPayrollSession.Country == "MALAYSIA" ? "../Upload/ReportFlex/Malaysia/PayHistoryReport_EMP_Dynamic.xls" : "../Upload/ReportFlex/PayHistoryReport_EMP_Dynamic.xls";
                }
                else if (sPrintBy.Trim().ToUpper() == "D")
                {
                    sFilename = EPayrollSession.Country == "MALAYSIA" ? "../Upload/ReportFlex/Malaysia/PayHistoryReport_DEP_Dynamic.xls" : "../Upload/ReportFlex/PayHistoryReport_DEP_Dynamic.xls";
                }
                else if (sPrintBy.Trim().ToUpper() == "C")
                {
                    sFilename = EPayrollSession.Country == "MALAYSIA" ? "../Upload/ReportFlex/Malaysia/PayHistoryReport_CST_Dynamic.xls" : "../Upload/ReportFlex/PayHistoryReport_CST_Dynamic.xls";
                }
                else if (sPrintBy.Trim().ToUpper() == "Y")
                {
                    sFilename = EPayrollSession.Country == "MALAYSIA" ? "../Upload/ReportFlex/Malaysia/PayHistoryReport_CMY_Dynamic.xls" : "../Upload/ReportFlex/PayHistoryReport_CMY_Dynamic.xls";
                }

                return sFilename;
            }
        }
    }
}
