/*
 * Builds a code-list report from a FlexCel Excel template and lets the user preview it in the page
 * or download it as an XLSX or PDF file. The first page load fills the option tree through the
 * csWebRptCodeFlex adapter, and Select All and Clear All tick or untick its nodes. Preview and
 * both exports pass the same tree and the exclude-inactive checkbox to the adapter's CreateReport,
 * which returns the workbook. Each database use is bracketed by OpenDB and CloseDB around the
 * shared DbConn connection. The preview and Back handlers switch between the selection panel and
 * the preview panel by toggling control visibility.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using DataAccess;
using FlexCel;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Report;
using FlexCel.Render;

namespace Lorrerex.eSolution.ePayroll.Report
{
    public class WebRptCodeFlex : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// Renders the workbook from CreateReport as HTML inside the page; it stays hidden until a
        /// preview has been built.
        /// </summary>
        protected FlexCel.AspNet.FlexCelAspViewer FlexCelAspViewer_CodeRpt;
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        /// <summary>
        /// Hidden field whose posted value is sent back as the fileDownloadToken cookie with each
        /// exported file.
        /// </summary>
        protected HtmlInputHidden TokenValue;
        protected UpdatePanel upWebRptCode;
        protected HtmlGenericControl divmain;
        protected HtmlGenericControl div1;
        protected HtmlTable ReportTitleTable;
        protected Label Label3;
        protected HtmlTable TreeTable;
        protected TreeView TreeRptOption;
        protected CheckBox chkExInactive;
        protected Label Label1;
        protected HtmlGenericControl DivButtonPreview;
        protected Button btnSelectAll;
        protected Button btnClearAll;
        protected Button btnPreview;
        protected Button btnExportPDF;
        protected Button btnExportExcel;
        protected HtmlGenericControl DivButtonPreviewRpt;
        protected Button btnBack;
        protected HtmlTable TablePreview;
        protected AjaxControlToolkit.ModalPopupExtender mpeBlockUI;
        protected Panel pnlBlockUI;
        protected Label Label2;

        /// <summary>
        /// Enum Report Format : type of return report (Excel or PDF);
        /// </summary>
        public enum ReportFormat
        {
            /// <summary>
            /// The switch in ExportReport handles only Excel and PDF; any other value produces no
            /// download.
            /// </summary>
            Excel = 1,
            PDF = 2,
        }
        /// <summary>
        /// Enum Report Type : type of report
        /// </summary>
        public enum ReportType
        {
            /// <summary>
            /// Only PivotTable is ever passed in, by both export handlers, and GetTPaperSize
            /// returns the same size for every value.
            /// </summary>
            GetStarted   = 0,
            MultipleSheet = 1,
            PivotTable   = 2,
            ColumnGenerate = 3
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Setup runs only on the first visit; postbacks keep the tree nodes, their checked
            // state and the panel visibility from view state, so rebuilding here would lose the
            // user's ticks.
            if (!IsPostBack)
            {
                TreeTable.Visible = true;
                ReportTitleTable.Visible = true;
                DivButtonPreview.Visible = true;
                DivButtonPreviewRpt.Visible = false;
                btnBack.Visible = false;
                TablePreview.Visible = false;
                FlexCelAspViewer_CodeRpt.Visible = false;
               
                // The connection must be open before the adapter uses DbConn to load the tree
                // options, and it is closed straight after.
                OpenDB();
                csWebRptCodeFlex cs = new csWebRptCodeFlex();
                cs.FillInTreeView(ref DbConn, TreeRptOption);
                cs = null;
                CloseDB();
            }
        }

        protected void XmlDataSource1_Transforming(object sender, EventArgs e)
        {
        }

        protected void SqlDataSource2_Selecting(object sender, SqlDataSourceSelectingEventArgs e)
        {
        }

        protected void SqlDataSource1_Selecting(object sender, SqlDataSourceSelectingEventArgs e)
        {
        }
        /// <summary>
        /// Set all to be checked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnSelectAll_onclick(object sender, EventArgs e)
        {
            // Only two levels are covered: each root node and its direct children. A node three
            // levels deep keeps its state.
            for (int i = 0; i < this.TreeRptOption.Nodes.Count; i++)
            {

                this.TreeRptOption.Nodes[i].Checked = true;
                for (int j = 0; j < TreeRptOption.Nodes[i].ChildNodes.Count; j++)
                {
                    this.TreeRptOption.Nodes[i].ChildNodes[j].Checked = true;
                }
            }
        }
		/// <summary>
		/// set all to be not checked
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
        protected void btnClearAll_onclick(object sender, EventArgs e)
        {
            // Mirrors the select-all loop, so it also reaches only root nodes and their direct
            // children.
            for (int i = 0; i < this.TreeRptOption.Nodes.Count; i++)
            {
                this.TreeRptOption.Nodes[i].Checked = false;
                for (int j = 0; j < TreeRptOption.Nodes[i].ChildNodes.Count; j++)
                {
                    this.TreeRptOption.Nodes[i].ChildNodes[j].Checked = false;
                }
            }
        }

        protected void btnPreview_onclick(object sender, EventArgs e)
        {
            // Switches to the preview view by hiding the option tree, title and selection buttons
            // and showing the preview table and Back button; btnBack_onclick reverses these
            // settings.
            TreeTable.Visible = false;
            ReportTitleTable.Visible = false;
            TablePreview.Visible = true;
            divmain.Visible = false;
            DivButtonPreview.Visible = false;
            DivButtonPreviewRpt.Visible = true;
            btnBack.Visible = true;
            btnPreview.Visible = true;
            btnSelectAll.Visible = false;
            btnClearAll.Visible = false;
            divmain.Visible = false;

            // Preview always reads the standard template, while ExportReport may choose an
            // alternate one for a particular Customize_Company value, so a preview can differ in
            // layout from that export.
            string _template_Flex = "../upload/reportflex/ReportCodeNew.template.xls";

            // MapPath turns the path, relative to this page's folder, into a physical file path
            // that FlexCel can open.
            _template_Flex = MapPath(_template_Flex);

            OpenDB();
            csWebRptCodeFlex cs = new csWebRptCodeFlex();
            // If the result is null, the viewer is still made visible but has no workbook
            // assigned.
            ExcelFile xls = cs.CreateReport(ref DbConn, _template_Flex, TreeRptOption, chkExInactive.Checked);
            FlexCelAspViewer_CodeRpt.Visible = true;
            if (xls != null)
            {
                FlexCelAspViewer_CodeRpt.HtmlExport.Workbook = xls;
            }

           

            cs = null;
            CloseDB();

        }

        /// <summary>
        /// Rebuilds the workbook from the current selections and streams it as a download. Both
        /// format branches close the connection and call Response.End, which stops the request by
        /// throwing ThreadAbortException. As a result, the cs = null and CloseDB at the bottom run
        /// only when xls is null or the format matches neither case.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat, ReportType reportType )
        {

            string _template_Flex = "../upload/reportflex/ReportCodeNew.template.xls";

            // This Customize_Company value swaps in a company-specific template, which must exist
            // in the same upload folder under the suffixed name.
            if (EPayrollSession.Customize_Company == "NIPPON") _template_Flex = "../upload/reportflex/ReportCodeNew.template_NIPPON.xls";

            _template_Flex = MapPath(_template_Flex);

            OpenDB();
            csWebRptCodeFlex cs = new csWebRptCodeFlex();
            ExcelFile xls = cs.CreateReport(ref DbConn, _template_Flex, TreeRptOption, chkExInactive.Checked);
            if (xls != null)
            {
                switch (reportFormat)
                {
                    case ReportFormat.Excel:
                        {

                            using (MemoryStream ms = new MemoryStream())
                            {

                                //set file _name 
                                string strfile = "Code List Report";
                                // Row heights are refitted across the workbook before saving,
                                // using an adjustment factor of 1.0 parsed from the string.
                                xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                                // Saved explicitly as Xlsx, to match the .xlsx extension in the
                                // download name below.
                                xls.Save(ms, TFileFormats.Xlsx);
                                ms.Position = 0;
                                // Clearing discards any page markup already buffered, so only the
                                // file bytes are sent.
                                Response.Clear();
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", this.TokenValue.Value));
                                // GetFileName keeps only the name part, here Code List
                                // Report.xlsx; the name is quoted because it contains spaces.
                                Response.AddHeader("Content-Disposition", string.Format("attachment; filename = \"{0}\"", System.IO.Path.GetFileName(strfile + ".xlsx")));
                                // Content-Length is the full buffer length, since ToArray copies
                                // the whole stream whatever its Position.
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/ms-excel";
                                Response.BinaryWrite(ms.ToArray());
                                // Closed before Response.End, because that call ends the request
                                // and the trailing CloseDB would not be reached.
                                CloseDB();
                                Response.End();
                            }

                        }
                        break;
                    case ReportFormat.PDF:
                        {
                            using (MemoryStream ms = new MemoryStream())
                            {

                                //set file _name 
                                string strfile = "Code List Report";

                                using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                {
                                    // Always A4 here, whatever report type is passed.
                                    TPaperSize _pageSize = GetTPaperSize(reportType);

                                    pdf.PageSize = new TPaperDimensions(_pageSize);
                                    pdf.FontMapping = TFontMapping.ReplaceStandardFonts;

                                    // FlexCel sheet indexes start at 1, so this selects the first
                                    // sheet, and ExportSheet exports only the active sheet into
                                    // the PDF.
                                    int sheetSelect = 1;
                                    xls.ActiveSheet = sheetSelect;




                                    pdf.Workbook = xls;
                                    // BeginExport, ExportSheet and EndExport must run in this
                                    // order, and the PDF in the stream is complete only after
                                    // EndExport, before its length is read.
                                    pdf.BeginExport(ms);

                                    
                                    pdf.ExportSheet();
                                    pdf.EndExport();

                                    ms.Position = 0;
                                    Response.Clear();

                                    Response.AppendCookie(new HttpCookie("fileDownloadToken", this.TokenValue.Value));
                                    Response.AddHeader("Content-Disposition", string.Format("attachment; filename = \"{0}\"", System.IO.Path.GetFileName(strfile + ".pdf")));
                                    Response.AddHeader("Content-Length", ms.Length.ToString());
                                    Response.ContentType = "application/pdf";
                                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                                    Response.BinaryWrite(ms.ToArray());
                                    // As in the Excel branch, the connection is closed before
                                    // Response.End stops the request.
                                    CloseDB();
                                    Response.End();
                                }// End of Using Pdf;



                            }

                        }
                        break;
                        // End of PDF
                }
            }
            cs = null;
            CloseDB();
        }

        /// <summary>
        /// Get TPaper Size
        /// </summary>
        /// <param name="reportType">Type of Report</param>
        /// <returns>PaperSize</returns>
        private TPaperSize GetTPaperSize(ReportType reportType)
        {
            return TPaperSize.A4;
        }
        protected void btnExportExcel_onclick(object sender, EventArgs e)
        {
            // Both export buttons pass PivotTable, which reaches only GetTPaperSize, and that
            // method does not vary by type.
            ReportType  reportType = ReportType.PivotTable;
            ReportFormat reportFormat = ReportFormat.Excel;
            ExportReport(reportFormat,reportType);
        }
        protected void btnExportPDF_onclick(object sender, EventArgs e)
        {
            ReportType reportType = ReportType.PivotTable;
            ReportFormat reportFormat = ReportFormat.PDF;
            ExportReport(reportFormat, reportType);
        }

        /// <summary>
        /// Restores the selection view set up on first load; the tree keeps its checked nodes
        /// because Page_Load does not refill it on postback.
        /// </summary>
        protected void btnBack_onclick(object sender, EventArgs e)
        {
            TreeTable.Visible = true;
            ReportTitleTable.Visible = true;
            TablePreview.Visible = false;
            DivButtonPreviewRpt.Visible = false;
            DivButtonPreview.Visible = true;

            divmain.Visible = true;
            TablePreview.Visible = false;
            btnBack.Visible = false;
            btnPreview.Visible = true;
            btnSelectAll.Visible = true;
            btnClearAll.Visible = true;
            divmain.Visible = true;
     
        }
    }
}
