/*
 * Lets a user pick an employee field (DDLBy) and a From/To range of its values, then previews or
 * downloads a workbook that csWebQuickEmpListAdapter builds from an Excel template. On the first
 * load and whenever DDLBy changes, both range lists are refilled from the database and default to
 * their first and last entries. Preview and export each rebuild the same header and BETWEEN filter
 * from the dropdowns and ask the adapter for the workbook. Preview hands the workbook to the
 * on-page FlexCel viewer, while export streams it as .xls or .pdf and ends the response. Panel
 * visibility switches between the selection view, the preview view and the parameter panel.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.Adapter;
using System.Data.SqlClient;
using System.Web.Services;
using FlexCel.AspNet;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.Pdf;
using System.IO.Compression;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.AddOn
{
    public class WebQuickEmpList : Lorrerex.eSolution.Class.BasePage
    {
        /// <summary>
        /// Server controls declared as fields; ASP.NET binds each to the markup control with the
        /// same ID.
        /// </summary>
        protected HtmlForm form1;
        protected HtmlGenericControl divmain;
        protected ScriptManager ScriptManager1;
        protected HtmlGenericControl divMain2;
        protected HtmlGenericControl DivReportSelection;
        protected DropDownList DDLFrom;
        protected DropDownList DDLTo;
        protected DropDownList DDLBy;
        protected Label Label1;
        protected HtmlGenericControl divButtonPreview;
        protected Button btnPreview;
        protected Button btnParam;
        protected HtmlGenericControl divButtonPreviewRpt;
        protected Button btnExportExcel;
        protected Button btnExportPDF;
        protected Button btnBack;
        protected HtmlGenericControl DivPreview;
        protected HtmlTable TableReportPreview;
        protected HtmlTableCell TableView;
        protected FlexCelAspViewer FlexCelAspViewerEmpList;
        protected HtmlGenericControl DivParam;
        protected Lorrerex.eSolution.ePayroll.UserControls.TrxParameters TrxParameters1;
        protected Button btnParameterClose;

        protected string StrSqlRpt = "";

        /// <summary>
        /// ExportReport uses this to choose between the .xls download and the .pdf download.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        /// <summary>
        /// Only ever reaches GetTPaperSize, which returns the same size for every value.
        /// </summary>
        public enum ReportType
        {
            GetStarted = 0,
            MultipleSheet = 1,
            PivotTable = 2,
            ColumnGenerate = 3
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on the first request only, so postbacks keep the user's dropdown choices and
            // the current panel state.
            if (!this.IsPostBack)
            {
                DivReportSelection.Visible = true;
                divButtonPreview.Visible = true;
                divButtonPreviewRpt.Visible = false;
                DivPreview.Visible = false;
                btnBack.Visible = false;
                this.divmain.Disabled = false;
                this.DivParam.Visible = false;

                DivReportSelection.Visible = true;
                divButtonPreview.Visible = true;
                DivPreview.Visible = false;
                btnBack.Visible = false;

                FlexCelAspViewerEmpList.Visible = false;

                // Without a LoginToken the user is sent to Login.aspx. Response.Redirect ends the
                // request, so the code below runs only when a token exists.
                if (Session["LoginToken"] == null)
                {
                    Response.Redirect("Login.aspx");
                }

                // Records the page name on the session token, and copies the token's GroupID into
                // its Module.
                if (Session["LoginToken"] != null)
                {
                    ((LoginToken)Session["LoginToken"]).Module = ((LoginToken)Session["LoginToken"]).GroupID;
                    ((LoginToken)Session["LoginToken"]).Page = "Quick Employee List";
                }

                this.OpenDB();

                csWebQuickEmpListAdapter objDept = new csWebQuickEmpListAdapter();

                // Both lists are filled with the values of the field selected in DDLBy, which is
                // its default item on first load.
                objDept.FillDDLSelection(ref this.DbConn, this.DDLFrom, this.DDLBy.SelectedItem.Value.ToString().TrimEnd());
                objDept.FillDDLSelection(ref this.DbConn, this.DDLTo, this.DDLBy.SelectedItem.Value.ToString().TrimEnd());

                this.CloseDB();

                // Defaults the range to all values: the first From item and the last To item.
                // DDLTo is filled the same way, so it is taken to have items too; with 12 items,
                // ii is 12 and index 11 is selected. When DDLFrom is empty, nothing is selected.
                int ii = 0;
                if (DDLFrom.Items.Count > 0)
                {
                    DDLFrom.Items[0].Selected = true;

                    ii = DDLTo.Items.Count;
                    DDLTo.Items[ii - 1].Selected = true;
                }

                objDept = null;
            }

        }

        protected void btnPreview_onclick(object sender, EventArgs e)
        {
            ReportType reportType = ReportType.PivotTable;
            string template = "Template/QuickEmployeeList.template.xls";


            template = MapPath(template);

            string header = "";
            // Heading for the report. If DDLBy shows X and the range values are A and B, it reads
            // 'X : A to B'.
            header = DDLBy.SelectedItem.Text + " : " + DDLFrom.SelectedValue.ToString().TrimEnd() + " to " + DDLTo.SelectedValue.ToString().TrimEnd();

            // Builds " between 'A' and 'B' " with single quotes doubled. After the prefix below it
            // starts with ' and', so it extends an existing condition rather than starting one.
            string strwhere = " between '" + DDLFrom.SelectedValue.ToString().TrimEnd().Replace("'", "''") + "' and '" + DDLTo.SelectedValue.ToString().TrimEnd().Replace("'", "''") + "' ";

            // Only EMP_NO, EMP_NAME and NRIC add a column here; any other DDLBy value leaves strwhere
            // starting with " between" and no column.
            if (DDLBy.SelectedItem.Value.ToString().TrimEnd() == "EMP_NO")
            { strwhere = " and Emp_No " + strwhere; }
            else if (DDLBy.SelectedItem.Value.ToString().TrimEnd() == "EMP_NAME")
            { strwhere = " and EMP_NAME " + strwhere; }
            else if (DDLBy.SelectedItem.Value.ToString().TrimEnd() == "NRIC")
            { strwhere = " and NEW_IC " + strwhere; }


            this.OpenDB();
            csWebQuickEmpListAdapter objEmpArchive = new csWebQuickEmpListAdapter();
            // Besides the filter and header, the adapter also gets the raw DDLBy value.
            ExcelFile xlsReport = objEmpArchive.CreateReport(ref this.DbConn, template, DDLBy.SelectedItem.Value.ToString().TrimEnd(), header.ToString().TrimEnd(), strwhere);
            objEmpArchive = null;

            FlexCelAspViewerEmpList.Visible = true;
            if (xlsReport != null)
            {
                DivReportSelection.Visible = false;
                divButtonPreview.Visible = false;
                divButtonPreviewRpt.Visible = true;

                divmain.Visible = false;
                DivPreview.Visible = true;
                btnBack.Visible = true;
                btnPreview.Visible = true;
                FlexCelAspViewerEmpList.Visible = true;

                // FlexCel sheet indexes start at 1, so the viewer shows the first sheet.
                int i = 1;
                xlsReport.ActiveSheet = i;
                FlexCelAspViewerEmpList.HtmlExport.Workbook = xlsReport;
            }

            // These run whether or not a workbook came back. A null report still switches to the
            // preview panel, but only a non-null one hides divmain and loads the viewer.
            DivReportSelection.Visible = false;
           
            divButtonPreviewRpt.Visible = true;
            DivPreview.Visible = true;
            btnBack.Visible = true;
            btnPreview.Visible = true;
            FlexCelAspViewerEmpList.Visible = true;
            DivPreview.Visible = true;
            btnBack.Visible = true;
            FlexCelAspViewerEmpList.Visible = true;

            CloseDB();
        }

        /// <summary>
        /// Letter size for every report type; it is used only for the PDF page size.
        /// </summary>
        private TPaperSize GetTPaperSize(ReportType reportType)
        {
            return TPaperSize.Letter;
        }

        /// <summary>
        /// Rebuilds the workbook from scratch instead of reusing the previewed one, so it reads the
        /// dropdowns as they are when the button is clicked.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat, ReportType reportType)
        {
            string template = "Template/QuickEmployeeList.template.xls";

            template = MapPath(template);

            string header = "";
            header = DDLBy.SelectedItem.Text + " : " + DDLFrom.SelectedValue.ToString().TrimEnd() + " to " + DDLTo.SelectedValue.ToString().TrimEnd();

            string strwhere = " between '" + DDLFrom.SelectedValue.ToString().TrimEnd().Replace("'", "''") + "' and '" + DDLTo.SelectedValue.ToString().TrimEnd().Replace("'", "''") + "' ";

            if (DDLBy.SelectedItem.Value.ToString().TrimEnd() == "EMP_NO")
            { strwhere = " and Emp_No " + strwhere; }
            else if (DDLBy.SelectedItem.Value.ToString().TrimEnd() == "EMP_NAME")
            { strwhere = " and EMP_NAME " + strwhere; }
            else if (DDLBy.SelectedItem.Value.ToString().TrimEnd() == "NRIC")
            { strwhere = " and NEW_IC " + strwhere; }

            this.OpenDB();
            csWebQuickEmpListAdapter objEmpArchive = new csWebQuickEmpListAdapter();
            ExcelFile xlsReport = objEmpArchive.CreateReport(ref this.DbConn, template, DDLBy.SelectedItem.Value.ToString().TrimEnd(), header.ToString().TrimEnd(), strwhere);
            this.CloseDB();


            // If the adapter returns null, nothing is written and the page renders normally.
            if (xlsReport != null)
            {
                // The file is built in memory first so that Content-Length is known before the
                // bytes are sent.
                using (MemoryStream stream = new MemoryStream())
                {
                    string filename = "Quick Employee Listing";

                    switch (reportFormat)
                    {
                        // For Excel this only leaves the switch; the save and the .xls response
                        // after it produce the file.
                        case ReportFormat.Excel:
                            break;
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdfExport = new FlexCelPdfExport())
                            {

                                TPaperSize orientation = GetTPaperSize(reportType);
                                pdfExport.PageSize = new TPaperDimensions(orientation);

                                // Uses FlexCel's standard-font replacement mapping for the PDF.
                                pdfExport.FontMapping = TFontMapping.ReplaceStandardFonts;

                                int i = 1;
                                xlsReport.ActiveSheet = i;
                                pdfExport.Workbook = xlsReport;
                                pdfExport.BeginExport(stream);
                                pdfExport.ExportSheet();
                                pdfExport.EndExport();
                                stream.Position = 0;
                                Response.Clear();

                                Response.AddHeader("Content-Disposition", "attachment; filename=" + filename + ".pdf");
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(stream.ToArray());
                                // Response.End ends the request, so nothing after it runs on the
                                // PDF path.
                                Response.End();
                            }
                            return;
                    }


                    // Saves the workbook into the stream, which is sent as an attachment named
                    // with .xls and content type application/excel.
                    xlsReport.Save(stream);
                    stream.Position = 0;
                    Response.Clear();

                    Response.AddHeader("Content-Disposition", "attachment; filename=" + filename + ".xls");
                    Response.AddHeader("Content-Length", stream.Length.ToString());
                    Response.ContentType = "application/excel";
                    Response.ContentEncoding = Encoding.UTF8;
                    Response.BinaryWrite(stream.ToArray());
                    Response.End();
                }

            }
        }

        /// <summary>
        /// Exports as PDF. The PivotTable type only feeds the paper-size lookup, which gives Letter
        /// for any type.
        /// </summary>
        protected void btnExportPDF_onclick(object sender, EventArgs e)
        {
            ReportType rpttype = ReportType.PivotTable;
            ReportFormat rptFormat = ReportFormat.PDF;

            ExportReport(rptFormat, rpttype);
        }

        /// <summary>
        /// Exports as Excel. The type is passed for symmetry with PDF and has no effect on the .xls
        /// path.
        /// </summary>
        protected void btnExportExcel_onclick(object sender, EventArgs e)
        {
            ReportType rpttype = ReportType.PivotTable;
            ReportFormat rptFormat = ReportFormat.Excel;

            ExportReport(rptFormat, rpttype);
        }

        protected void btnBack_onclick(object sender, EventArgs e)
        {
            // Restores the selection view that Page_Load shows on the first request. The next
            // preview or export rebuilds the report from the dropdowns.
            DivReportSelection.Visible = true;
            divButtonPreview.Visible = true;
            divButtonPreviewRpt.Visible = false;

            divmain.Visible = true;
            DivPreview.Visible = false;
            btnBack.Visible = false;
            btnPreview.Visible = true;
            FlexCelAspViewerEmpList.Visible = false;
        }

        /// <summary>
        /// Refills both lists for the newly chosen field and resets the range to first..last, the
        /// same way Page_Load does.
        /// </summary>
        protected void DDLBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.OpenDB();

            csWebQuickEmpListAdapter objDept = new csWebQuickEmpListAdapter();

            objDept.FillDDLSelection(ref this.DbConn, this.DDLFrom, this.DDLBy.SelectedItem.Value.ToString().TrimEnd());
            objDept.FillDDLSelection(ref this.DbConn, this.DDLTo, this.DDLBy.SelectedItem.Value.ToString().TrimEnd());

            this.CloseDB();

            int ii = 0;
            // The same first/last default as on load, so a new field always starts with its whole
            // range selected.
            if (DDLFrom.Items.Count > 0)
            {
                DDLFrom.Items[0].Selected = true;

                ii = DDLTo.Items.Count;
                DDLTo.Items[ii - 1].Selected = true;
            }

            objDept = null;

        }

        /// <summary>
        /// Shows the TrxParameters panel while the main area is disabled; the panel is closed
        /// through btnParameterClose_Click.
        /// </summary>
        protected void btnParam_Click(object sender, EventArgs e)
        {
            this.divmain.Disabled = true;
            this.DivParam.Visible = true;
        }

        protected void btnParameterClose_Click(object sender, EventArgs e)
        {
            // Redirecting reloads the page as a first request, so Page_Load hides DivParam,
            // re-enables divmain and refills the range lists.
            Response.Redirect("WebQuickEmpList.aspx");

            this.divmain.Disabled = false;
            this.DivParam.Visible = false;

        }



    }
}
