/*
 * Builds an employee data report from a FlexCel template over a chosen range of employees and
 * codes, grouped by two selected fields, and shows it in the page or sends it as an XLS or PDF
 * download. The first page load fills the employee and code range lists through the
 * csWebRptEmployeeDataRec adapter and sets each upper bound to the last entry. Preview and both
 * exports read the same list selections and the All checkbox and pass them to the adapter's
 * CreateReport, with the shared DbConn connection opened around the call. Visibility switches move
 * the page between the selection panels, the preview panel and a parameter panel.
 */
using System;
using System.IO;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Render;


namespace Lorrerex.eSolution.ePayroll.Report
{
    /// <summary>
    /// WebRptEmployeeDataRec
    /// </summary>
    public class WebRptEmployeeDataRec : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected HtmlGenericControl divMain;
        protected HtmlGenericControl divHeader;
        protected HtmlTable TableReportSelection;
        protected DropDownList DDLEMP_NO1;
        protected DropDownList DDLEMP_NO2;
        protected CheckBox chkAll;
        protected HtmlTable TableCodeRange;
        protected DropDownList DDLCode1;
        protected DropDownList DDLCode2;
        protected HtmlTable TableOrderBy;
        protected DropDownList DDLGROUPBy1;
        protected DropDownList DDLGROUPBy2;
        protected HtmlGenericControl DivPreviewButton;
        protected Button btnPreview;
        protected Button btnParam;
        protected HtmlGenericControl DivPreviewButtonRpt;
        protected Button btnExportExcel;
        protected Button btnExportPDF;
        protected Button btnBack;
        protected HtmlTable TableReportPreview;
        protected HtmlTableCell TableView;
        /// <summary>
        /// Hidden at the start of every request and shown only after a preview is built, so export
        /// and Back postbacks leave it hidden.
        /// </summary>
        protected FlexCel.AspNet.FlexCelAspViewer FlexCelAspViewerEmpDataRec;
        protected HtmlGenericControl DivParam;
        /// <summary>
        /// Parameter control that becomes usable when btnParam_Click shows DivParam.
        /// </summary>
        protected Lorrerex.eSolution.ePayroll.UserControls.TrxParameters TrxParameters1;
        protected Button btnParameterClose;

        /// <summary>
        /// Enum Report Format : type of return report (Excel or PDF);
        /// </summary>
        public enum ReportFormat
        {
            /// <summary>
            /// The switch in ExportReport handles Excel and PDF; any other value falls to its
            /// default branch and produces nothing.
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
            /// Only PivotTable is passed anywhere, and GetTPaperSize returns the same size for
            /// every value.
            /// </summary>
            GetStarted = 0,
            MultipleSheet = 1,
            PivotTable = 2,
            ColumnGenerate = 3
        }

        #region Page_Load

        protected void Page_Load(object sender, EventArgs e)
        {
            // This also runs on postbacks, so the viewer stays hidden unless btnPreview_onclick
            // shows it again later in the same request.
            FlexCelAspViewerEmpDataRec.Visible = false;
            // The range lists are filled only on first load, since refilling them on postback
            // would reset the user's choices.
            if (!IsPostBack)
            {
                this.divMain.Disabled = false;
                this.divMain.Visible = true;
                this.DivParam.Visible = false;

                this.TableCodeRange.Visible = true;
                this.DivPreviewButton.Visible = true;
                this.DivPreviewButtonRpt.Visible = false;
                this.btnBack.Visible = false;
                this.TableOrderBy.Visible = true;
                this.TableReportPreview.Visible = false;
                this.FlexCelAspViewerEmpDataRec.Visible = false;

                OpenDB();
                csWebRptEmployeeDataRec cs = new csWebRptEmployeeDataRec();
                // The adapter fills all four lists from DbConn, so the connection must already be
                // open.
                cs.FillInDropDownList(ref DbConn, DDLEMP_NO1, DDLEMP_NO2, DDLCode1, DDLCode2);
                cs = null;
                // Setting the upper bound to the last item makes the initial range span the whole
                // list: with 5 employees, DDLEMP_NO1 stays at index 0 and DDLEMP_NO2 is set to
                // index 4. The count check avoids setting index -1 on an empty list.
                if (DDLEMP_NO2.Items.Count != 0)
                {
                    DDLEMP_NO2.SelectedIndex = DDLEMP_NO2.Items.Count - 1;
                }
                if (DDLCode2.Items.Count != 0)
                {
                    DDLCode2.SelectedIndex = DDLCode2.Items.Count - 1;
                }
         
                CloseDB();
            }
        }
        #endregion
        protected void btnPreview_onclick(object sender, EventArgs e)
        {
            // Hides the selection panels and shows the preview table; btnBack_onclick reverses
            // each of these settings.
            this.divMain.Visible = false;
            this.TableCodeRange.Visible = false;
            this.DivPreviewButton.Visible = false;
            this.DivPreviewButtonRpt.Visible = true;
            this.btnBack.Visible = true;
            this.btnPreview.Visible = true;
            this.TableOrderBy.Visible = false;
            this.TableReportSelection.Visible = false;
            this.TableReportPreview.Visible = true;
            // MapPath resolves the template under a Template folder relative to this page.
            string _templateFlex = MapPath("Template/EmployeeDataReport.template.xls");
            ReportType reportType = ReportType.PivotTable;
            // Copies the checkbox state into a local with the same name, which shadows the control
            // field for the rest of the method.
            bool chkAll = false;
            if (this.chkAll.Checked )
            {
                chkAll =true ;
            }
         
            OpenDB();
            csWebRptEmployeeDataRec cs = new csWebRptEmployeeDataRec();
            // The group-by arguments are the visible text of the selected items, while the range
            // bounds are item values, and all are trimmed at the end. SelectedItem is null for an
            // empty list, so each group-by list needs at least one item.
            ExcelFile  xls = cs.CreateReport(ref DbConn, _templateFlex, DDLGROUPBy1.SelectedItem.Text.ToString().TrimEnd(), DDLGROUPBy2.SelectedItem.Text.ToString().TrimEnd(),
                DDLEMP_NO1.SelectedValue.ToString().TrimEnd(), DDLEMP_NO2.SelectedValue.ToString().TrimEnd(), DDLCode1.SelectedValue.ToString().TrimEnd(), DDLCode2.SelectedValue.ToString().TrimEnd(), chkAll, false);
        
                   
            FlexCelAspViewerEmpDataRec.Visible = true;


            if (xls != null)
            {
                // FlexCel sheet indexes start at 1, so the viewer opens on the first sheet.
                int sheetSelect = 1;
                xls.ActiveSheet = sheetSelect;
          
                FlexCelAspViewerEmpDataRec.HtmlExport.Workbook = xls;
            }
            CloseDB();
            cs = null;
        }

        /// <summary>
        /// Builds the workbook from the same inputs as the preview and streams it as a download.
        /// Both format branches end the request with Response.End, which throws
        /// ThreadAbortException, so the closing lines at the bottom run only when xls is null or
        /// the format is not handled.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat, ReportType reportType)
        {
            string _templateFlex = MapPath("Template/EmployeeDataReport.template.xls");

            bool chkAll = false;
            if (this.chkAll.Checked)
            {
                chkAll = true;
            }
            OpenDB();
            csWebRptEmployeeDataRec cs = new csWebRptEmployeeDataRec();
            
            ExcelFile xls = cs.CreateReport(ref DbConn,
                _templateFlex, DDLGROUPBy1.SelectedItem.Text.ToString().TrimEnd(), DDLGROUPBy2.SelectedItem.Text.ToString().TrimEnd(),
                DDLEMP_NO1.SelectedValue.ToString().TrimEnd(), DDLEMP_NO2.SelectedValue.ToString().TrimEnd(), DDLCode1.SelectedValue.ToString().TrimEnd(), DDLCode2.SelectedValue.ToString().TrimEnd(),chkAll, false);      


            if ( xls != null) {
                switch (reportFormat)
                {
                    case ReportFormat.Excel:
                        {
                            using (MemoryStream ms = new MemoryStream())
                            {

                                //set file _name 
                                string strfile = "Main Employee Information";
                                
                                // No file format is passed to Save here, while the download is
                                // named with an .xls extension.
                                xls.Save(ms);
                                ms.Position = 0;
                                Response.Clear();
                                // Gives the browser the download name Main Employee
                                // Information.xls.
                                Response.AddHeader("Content-Disposition", "attachment; filename=" + strfile + ".xls");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/excel";
                                Response.BinaryWrite(ms.ToArray());
                                // Response.End stops the page, so the connection is closed
                                // before it.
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
                                string strfile = "Main Employee Information";

                              

                                // Letter size is used for every report type here.
                                TPaperSize _pageSize = GetTPaperSize(reportType);
                                using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                {
                                    pdf.PageSize = new TPaperDimensions(_pageSize);
                                    pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                                    int sheetSelect = 1;
                                    // Selecting sheet 1 before ExportSheet limits the PDF to the
                                    // first sheet.
                                    xls.ActiveSheet = sheetSelect;
                                    pdf.Workbook = xls;
                                    // BeginExport, ExportSheet and EndExport must run in order,
                                    // and the stream holds the finished PDF only after EndExport,
                                    // so its length is read afterwards.
                                    pdf.BeginExport(ms);
                                    pdf.ExportSheet();
                                    pdf.EndExport();
                                    ms.Position = 0;
                                    Response.Clear();
                                    Response.AddHeader("Content-Disposition", "attachment; filename=" + strfile + ".pdf");
                                    Response.AddHeader("Content-Length", ms.Length.ToString());
                                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                                    Response.ContentType = "application/pdf";
                                    Response.BinaryWrite(ms.ToArray());
                                    // Closed before Response.End, as in the Excel branch.
                                    CloseDB();
                                    Response.End();
                                }// End of PDF;

                            }
                        }
                        break;
                    default:
                        {
                            break;
                        }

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
            return TPaperSize.Letter;
        }
        /// <summary>
        /// Both export buttons pass PivotTable, which affects only the call to GetTPaperSize.
        /// </summary>
        protected void btnExportExcel_onclick(object sender, EventArgs e)
        {
            ReportType reportType = ReportType.PivotTable;
            ReportFormat reportFormat = ReportFormat.Excel;
            ExportReport(reportFormat, reportType);
        }
        protected void btnExportPDF_onclick(object sender, EventArgs e)
        {
            ReportType reportType = ReportType.PivotTable;
            ReportFormat reportFormat = ReportFormat.PDF;
            ExportReport(reportFormat, reportType);
        }
        /// <summary>
        /// Returns to the selection view. The lists keep their selections because Page_Load does
        /// not refill them on postback, and Page_Load has already hidden the viewer.
        /// </summary>
        protected void btnBack_onclick(object sender, EventArgs e)
        {
            this.divMain.Visible = true;
            this.TableReportSelection.Visible = true;
            this.TableOrderBy.Visible = true;
            this.TableCodeRange.Visible = true;
            this.DivPreviewButton.Visible = true;
            this.DivPreviewButtonRpt.Visible = false;
            this.btnBack.Visible = false;
            this.btnPreview.Visible = true;
            this.TableReportPreview.Visible = false;
        }

        /// <summary>
        /// Shows the parameter panel and marks divMain disabled while that panel is open.
        /// </summary>
        protected void btnParam_Click(object sender, EventArgs e)
        {
            DivParam.Visible = true;
          
            this.divMain.Disabled = true;

        }
        protected void btnParameterClose_Click(object sender, EventArgs e)
        {
            // Redirecting to the same page starts a fresh GET request, so Page_Load runs its
            // first-load branch: it hides DivParam, re-enables divMain and refills the lists with
            // the full default ranges.
            Response.Redirect("WebRptEmployeeDataRec.aspx");
            this.divMain.Disabled = true;
            DivParam.Visible = false;

        }
    }
}
