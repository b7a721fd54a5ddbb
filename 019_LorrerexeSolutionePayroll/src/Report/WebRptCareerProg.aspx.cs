/*
 * Builds a career progression report in Excel or PDF from employee, code, department, grouping and
 * date filters. Page_Load sets the query parts and a login-year date window on every request, and
 * fills the filter lists on the first GET. ExportReport normalises the two group choices, picks
 * one of three templates and calls CreateReport. CreateReport copies the template, has PutPaging
 * write page-break tags and number styles into the copy with Aspose.Cells, then runs a FlexCel
 * report over the DataSet from LoadCareer. The PagingGB values it sets are what those tags test,
 * and the DB connection is opened and closed by the caller and passed in by ref.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Text;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using Infragistics.WebUI.UltraWebChart;
using Infragistics.WebUI.UltraWebGrid;
using Infragistics.WebUI.UltraWebTab;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Report;
using FlexCel.Render;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.Class;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.PayrollScript;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.Report
{
    public partial class WebRptCareerProg : EPayrollBasePage
    {
        /// <summary>
        /// Download formats; ExportReport handles PDF explicitly and sends every other value to its
        /// .xlsx branch.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        public enum ReportType
        {
            GetStarted = 0,
            MultipleSheet = 1,
            PivotTable = 2,
            ColumnGenerate = 3
        }

        /// <summary>
        /// query, FromDate, ToDate and year are rebuilt in Page_Load on every request, postbacks
        /// included, so every handler can read them.
        /// </summary>
        private BO.Query query;
        private DateTime FromDate, ToDate;
        private int year;

        protected void Page_Load(object sender, EventArgs e)
        {
            query = new BO.Query();
            query.WQuery = ReportEngine.HideWage();
            query.XQuery = EPayrollSession.XQuery;
            query.UQuery = EMSGlobal.UserQuery();

            year = ((Lorrerex.WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Year.ToInt();
            // The strings are day-first, so a login year Y gives 01/01/Y and 31/12/Y;
            // Convert.ToDateTime parses them with the current culture.
            FromDate = Convert.ToDateTime("01/01/" + year.ToString());
            ToDate = Convert.ToDateTime("31/12/" + year.ToString());
            // Code, department and employee lists are filled only on the first load, so postbacks
            // keep the user's choices.
            if (!IsPostBack)
            {
                DbToken dbToken = new Lorrerex.DbUtil.DbToken();
                dbToken = csReportFlex.GetDataConnToken();

                csWebRptCareerProg adpWebRptCareerSP = new csWebRptCareerProg();

                csWebRptCareerProg.fillindropdowncode(DDLCodeFrom, DDLCodeTo);
                csWebRptCareerProg.FillinDropDownDept(DDLDeptFrom, DDLDeptTo);

                adpWebRptCareerSP = null;
                // empddlDatabinding reads DbConn, so the connection is opened just around it.
                OpenDB();
                empddlDatabinding();
                CloseDB();
                ControlUI();
            }
        }

        protected void Button1_Click(object sender, EventArgs e)
        {

        }

        protected void DDLPrintBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            ControlUI();
        }

        /// <summary>
        /// Date inputs are enabled and shown only when print-by is "RANGE"; both boxes are cleared
        /// on every call, so changing print-by wipes dates already typed.
        /// </summary>
        private void ControlUI()
        {
            WebDateTo.Enabled = (DDLPrintBy.SelectedItem.Value == "RANGE") ? true : false;
            WebDateFrom.Enabled = (DDLPrintBy.SelectedItem.Value == "RANGE") ? true : false;
            WebDateFrom.Text = string.Empty;
            WebDateTo.Text = string.Empty;
            dateTable.Visible = (DDLPrintBy.SelectedItem.Value == "RANGE") ? true : false;
        }

        protected void GridViewProgCode_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        protected void GridViewEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        protected void GridViewEmployee_PageIndexChanging(object source, GridViewPageEventArgs e)
        {
        }

        protected void GridViewProgCode_PageIndexChanging(object source, GridViewPageEventArgs e)
        {
        }

        private void empddlDatabinding()
        {
            // Both lists get the same EMP_NO values, limited by the query and the login year's
            // date window.
            WebUtil.WebControl.FillDropDownList("EMP_NO", "EMP_NO", query.XQuery, query.UQuery, DbConn, ddlFromEmployee, FromDate, ToDate, true, year.ToString());
            WebUtil.WebControl.FillDropDownList("EMP_NO", "EMP_NO", query.XQuery, query.UQuery, DbConn, ddlToEmployee, FromDate, ToDate, true, year.ToString());
            // The default range covers everyone: From takes the first employee and To takes the
            // last.
            if (ddlFromEmployee.Items.Count > 0)
            {
                ddlFromEmployee.SelectedIndex = 0;
                ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
            }
            else
            {
                // With no employees a blank item is added to each list, so SelectedItem is not
                // null when ExportReport reads Value.
                ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                ddlToEmployee.Items.Insert(0, new ListItem("", ""));
            }
        }

        /// <summary>
        /// Builds the workbook from the base template, with blank employee range and code-from
        /// values and the dates as MM/dd/yyyy text; no response is written here.
        /// </summary>
        protected void btnPreview_onclick(object sender, EventArgs e)
        {
            string fileName = "";
            fileName = "../upload/reportflex/CareerProgression.template.xls";
            fileName = Server.MapPath(fileName);
            DateTime dateTimeFrom = DataUtil.ConvertUtil.ConvertObjToDateTime(WebDateFrom.Text);
            DateTime dateTimeTo = DataUtil.ConvertUtil.ConvertObjToDateTime(WebDateTo.Text);
            // Month-first text for the adapter, e.g. day 5 of month 3 becomes 03/05/yyyy.
            string webDateFrom = Convert.ToString(dateTimeFrom.ToString("MM/dd/yyyy"));
            string webDateTo = Convert.ToString(dateTimeTo.ToString("MM/dd/yyyy"));
            OpenDB();
            string EmployeeFrom = ddlFromEmployee.SelectedItem.Value.Trim();
            string blankString = "";
            // WebDateTo comes before WebDateFrom to match CreateReport's parameter order.
            ExcelFile xls = CreateReport(ref DbConn, fileName, blankString, blankString, blankString, DataUtil.Extensions.ToStringTrim(DDLCodeTo), DataUtil.Extensions.ToStringTrim(DDLDeptFrom), DataUtil.Extensions.ToStringTrim(DDLDeptTo), DataUtil.Extensions.ToStringTrim(DDLGroup1), DataUtil.Extensions.ToStringTrim(DDLGroup2), DataUtil.Extensions.ToStringTrim(DDLGroup3), DataUtil.Extensions.ToStringTrim(DDLPrintBy), DataUtil.Extensions.ToStringTrim(webDateTo), DataUtil.Extensions.ToStringTrim(webDateFrom));
            CloseDB();
        }

        /// <summary>
        /// Returns the filled workbook, or null after a message has already been shown to the user.
        /// </summary>
        public ExcelFile CreateReport(ref DbConnect dbConn, string fileName, string DDLEmpFrom, string DDLEmpTo, string DDLCodeFrom, string DDLCodeTo, string DDLDeptFrom, string DDLDeptTo, string DDLGroup1, string DDLGroup2, string DDLGroup3, string DDLPrintBy, string WebDateTo, string WebDateFrom)
        {
            try
            {
                XlsFile xls = new XlsFile(true);
                if (!string.IsNullOrEmpty(fileName))
                {
                    // PutPaging saves changes into a per-request copy of the template before it
                    // is opened, so the page-break tags must be written first.
                    string workFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + Path.GetExtension(fileName));
                    // Each request writes into its own GUID-named copy in the temp folder, so
                    // concurrent exports do not edit the shared template; finally deletes the copy
                    // once FlexCel has read it, even if PutPaging or Open throws.
                    File.Copy(fileName, workFile);
                    try
                    {
                        PutPaging(workFile);
                        xls.Open(workFile);
                    }
                    finally
                    {
                        File.Delete(workFile);
                    }
                    xls.PrintOptions = xls.PrintOptions;
                    using (FlexCelReport fcr = new FlexCelReport())
                    {
                        DataSet Dset = new DataSet();
                        csWebRptCareerProg adpWebRptCareerSP = new csWebRptCareerProg();
                        // Inside this method DDLDeptFrom and DDLCodeFrom name string parameters,
                        // so this. is needed to pass the drop-down controls themselves to
                        // GetSqlIn.
                        string sDept = adpWebRptCareerSP.GetSqlIn(this.DDLDeptFrom, this.DDLDeptTo);
                        string sCode = adpWebRptCareerSP.GetSqlIn(this.DDLCodeFrom, this.DDLCodeTo);
                        Dset = adpWebRptCareerSP.LoadCareer(ref dbConn, DDLEmpFrom, DDLEmpTo, DDLCodeFrom, DDLCodeTo, sCode, sDept, DDLGroup1, DDLGroup2, DDLGroup3, DDLPrintBy, WebDateTo, WebDateFrom);
                        if (Dset != null)
                        {
                            fcr.AddTable(Dset);
                        }
                        else
                        {
                            // A null DataSet means the adapter failed; its ErrMsg is shown and
                            // null returned.
                            MsgBox.ErrPrompt(this, adpWebRptCareerSP.ErrMsg);
                            return null;
                        }
                        // "P" or "" feeds the PagingGB tags written by PutPaging: a blank value
                        // trims to empty and the tag prints a space, while "P" makes it a page
                        // break for that group.
                        fcr.SetValue("PagingGB1", chkGroup1.Checked ? "P" : "");
                        fcr.SetValue("PagingGB2", chkGroup2.Checked ? "P" : "");
                        fcr.SetValue("PagingGB3", chkGroup3.Checked ? "P" : "");
                        // Day, month, year and time of the run and the session user ID, exposed to
                        // the template as named values.
                        fcr.SetValue("Days", DateTime.Now.Day.ToString());
                        fcr.SetValue("Months", DateTime.Now.Month.ToString());
                        fcr.SetValue("Years", DateTime.Now.Year.ToString());
                        fcr.SetValue("Time", DateTime.Now.ToLongTimeString());
                        fcr.SetValue("UserID", EPayrollSession.sUserId.Trim());
                        fcr.Run(xls);
                        return xls;
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                // Out-of-memory is detected by message text; GC.Collect runs before the prompt,
                // and null is returned as on every other failure.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0) //id 13923283 
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                MsgBox.ErrPrompt(this.Page, ex.Message);
                return null;
            }
        }


        protected void btnExportExcel_onclick(object sender, EventArgs e)
        {
            // A session with wage hiding set to "Y" gets a message instead of the export.
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde == "Y")
            {
                MsgBox.MsgPrompt(this.Page, @"You do not have Access to view.\nDue to Hide Wage=YES");
            }
            else
            ExportReport(ReportFormat.Excel, ReportType.PivotTable);
        }
        protected void btnExportPDF_onclick(object sender, EventArgs e)
        {
            // Same wage-hiding check as the Excel button.
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde == "Y")
            {
                MsgBox.MsgPrompt(this.Page, @"You do not have Access to view.\nDue to Hide Wage=YES");
            }
            else
            ExportReport(ReportFormat.PDF, ReportType.PivotTable);
        }

        private void ExportReport(ReportFormat reportFormat, ReportType reportType)
        {
            string fileName = "";
            string GB1 = string.Empty;
            string GB2 = string.Empty;
            GB1 = DDLGroup1.SelectedItem.Value.Trim();
            GB2 = DDLGroup2.SelectedItem.Value.Trim();
            // When Group1 is "NA" or blank, Group2 moves into the first slot and the second
            // becomes "NA", e.g. Group1 "NA" and Group2 "DEPT" give GB1 "DEPT" and GB2 "NA";
            // Group2's value is not trimmed in this branch.
            if (DDLGroup1.SelectedItem.Value.Trim() == "NA" || DDLGroup1.SelectedItem.Value.Trim()=="")
            {
                GB1 = DDLGroup2.SelectedItem.Value;
                GB2 = "NA";
            }

                // Template choice tests the raw selections, not GB1 and GB2: both groups NA or
                // blank gives template_NoGB, exactly one gives template_GB1, both set gives the
                // full template. PutPaging picks its tag cells by the same group count.
                fileName = ((DDLGroup1.SelectedItem.Value == "NA" || DDLGroup1.SelectedItem.Value.ToString().Trim() == "") && (DDLGroup2.SelectedItem.Value == "NA" || DDLGroup2.SelectedItem.Value.ToString().Trim() == "")) ? "../upload/reportflex/CareerProgression.template_NoGB.xls" : ((DDLGroup1.SelectedItem.Value == "NA" || DDLGroup1.SelectedItem.Value.ToString().Trim() == "") || (DDLGroup2.SelectedItem.Value == "NA" || DDLGroup2.SelectedItem.Value.ToString().Trim() == "")) ? "../upload/reportflex/CareerProgression.template_GB1.xls" : "../upload/reportflex/CareerProgression.template.xls";

            fileName = Server.MapPath(fileName);
            DateTime dateTimeFrom = DataUtil.ConvertUtil.ConvertObjToDateTime(WebDateFrom.Text);
            DateTime dateTimeTo = DataUtil.ConvertUtil.ConvertObjToDateTime(WebDateTo.Text);
            string webDateFrom = Convert.ToString(dateTimeFrom.ToString("MM/dd/yyyy"));
            string webDateTo = Convert.ToString(dateTimeTo.ToString("MM/dd/yyyy"));
            OpenDB();
            csWebRptCareerProg adpWebRptCareerSP = new csWebRptCareerProg();
            // Print-by is passed as the selected item's display Text, not its Value.
            ExcelFile xls = CreateReport(ref DbConn, fileName, ddlFromEmployee.SelectedItem.Value.Trim(), ddlToEmployee.SelectedItem.Value.Trim(), DDLCodeFrom.SelectedItem.Value.Trim(), DDLCodeTo.SelectedItem.Value.Trim(), DDLDeptFrom.SelectedItem.Value.Trim(), DDLDeptTo.SelectedItem.Value.Trim(), GB1, GB2, DDLGroup3.SelectedItem.Value.Trim(), DDLPrintBy.SelectedItem.Text.Trim(), webDateTo, webDateFrom);
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    fileName = "Career Progression Report";
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                pdf.Properties.Title = "Career Progression Report";
                                pdf.FontMapping = TFontMapping.ReplaceAllFonts;  // added this setting to solve the PDF character mapping problem (case : 14005565)

                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.BeginExport(ms);
                                pdf.ExportSheet();
                                pdf.EndExport();
                                PrintDocument pd = new PrintDocument();
                                string name = pd.PrinterSettings.PrinterName;
                                pd.DefaultPageSettings.Landscape = true;

                                ms.Position = 0;
                                Response.Clear();
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.AddHeader("Content-Disposition", String.Format("attachment; filename = \"{0}\"", Path.GetFileName(fileName + ".pdf")));
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentType = "application/pdf";
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.BinaryWrite(ms.ToArray());
                                // CloseDB runs before Response.End because Response.End stops the
                                // request, so the CloseDB after the switch is not reached on a
                                // successful download.
                                CloseDB();
                                Response.End();
                            }
                            break;
                        default:
                            // Excel output is always saved as .xlsx and named to match, whatever
                            // the template's format.
                            xls.Save(ms, TFileFormats.Xlsx);

                            ms.Position = 0;
                            Response.Clear();
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.AddHeader("Content-Disposition", String.Format("attachment; filename = \"{0}\"", Path.GetFileName(fileName + ".xlsx")));
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";                            
                            Response.BinaryWrite(ms.ToArray());

                            CloseDB();
                            Response.End();
                            break;
                    }
                }
            }
            // Reached when CreateReport returned null, closing the connection opened above.
            CloseDB();
            adpWebRptCareerSP = null;
        }

        /// <summary>
        /// Edits the first sheet of the given file in place with Aspose.Cells and saves it back;
        /// CreateReport calls it on the temp copy before FlexCel opens that copy, so the tags
        /// written here are part of the report run.
        /// </summary>
        public void PutPaging(string FileName)
        {
            string GB1 = string.Empty;
            string GB2 = string.Empty;
            GB1 = DDLGroup1.SelectedItem.Value.Trim();
            GB2 = DDLGroup2.SelectedItem.Value.Trim();
            // Same shift as ExportReport, except the vacated slot becomes "" and any "NA" is
            // cleared too, so GB2 == "" means at most one group, e.g. Group1 "DEPT" and Group2
            // "NA" give GB1 "DEPT" and GB2 "".
            if (DDLGroup1.SelectedItem.Value.Trim() == "NA" || DDLGroup1.SelectedItem.Value.Trim()=="")
            {
                GB1 = DDLGroup2.SelectedItem.Value.Trim();
                GB2 = "";
            }
            if (GB1 == "NA") GB1 = "";
            if (GB2 == "NA") GB2 = "";

            //-----------Aspose.Cells solution----------------//
            Aspose.Cells.Workbook wkbook = new Aspose.Cells.Workbook();
            wkbook.Open(FileName);
            Aspose.Cells.Worksheets sheets = wkbook.Worksheets;
            Aspose.Cells.Worksheet shet = sheets[0];
            Aspose.Cells.Cells cells = shet.Cells;
            Aspose.Cells.Row row = null;
            Aspose.Cells.StyleFlag sf = new Aspose.Cells.StyleFlag();
            sf.NumberFormat = true;

            // Tag cells depend on the layout: with no group the Group3 tag goes to B11; with one
            // group Group3 goes to B12 and Group1 to B13; with two groups Group3 goes to B13,
            // Group2 to B14 and Group1 to B15.
            if (GB1 == "" && GB2 == "")
            {
                if (chkGroup3.Checked)
                    cells["B11"].PutValue("<#if(trim(<#PagingGB3>)=\"\";\" \";<#page break>)>", true);
            }
            else
            {
                // In the one-group case chkGroup1 decides this tag even when the group came from
                // DDLGroup2, matching PagingGB1 in CreateReport.
                if (chkGroup1.Checked)
                    cells[GB2 == "" ? "B13" : "B15"].PutValue("<#if(trim(<#PagingGB1>)=\"\";\" \";<#page break>)>", true);
                if (chkGroup2.Checked && GB2 != "")
                    cells["B14"].PutValue("<#if(trim(<#PagingGB2>)=\"\";\" \";<#page break>)>", true);
                if (chkGroup3.Checked)
                    cells[GB2 == "" ? "B12" : "B13"].PutValue("<#if(trim(<#PagingGB3>)=\"\";\" \";<#page break>)>", true);
            }

            // Styles are read from the first row's C, D and E cells (zero-based columns 2 to 4).
            Aspose.Cells.Style formatNF2 = cells[0, 2].GetStyle();
            Aspose.Cells.Style formatNF3 = cells[0, 3].GetStyle();
            Aspose.Cells.Style formatNF4 = cells[0, 4].GetStyle();
            // Row index 11 is sheet row 12; since the StyleFlag enables only NumberFormat, just
            // the number format is copied: C1's when NoDecimal is "F", D1's otherwise.
            row = wkbook.Worksheets[0].Cells.Rows[11];
            row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? formatNF2 : formatNF3, sf);

            // B12 and D12 take E1's full style, after the row-wide number format above.
            cells["B12"].SetStyle(formatNF4);
            cells["D12"].SetStyle(formatNF4);

            // Overwrites the file it was given, which is the temp copy when called from
            // CreateReport.
            wkbook.Save(FileName);
            
            // After saving, any running process named Excel is ended.
            KillProcess("Excel");
        }

        /// <summary>
        /// Each process with that name is first asked to close through CloseMainWindow; when that
        /// returns false, for example with no main window, the process is killed. Any exception
        /// thrown while listing or ending processes is ignored.
        /// </summary>
        public void KillProcess(string processName)
        {
            Process p = new Process();

            // Get a list of all running processes with the given name.
            try
            {
                Process[] procList = Process.GetProcessesByName(processName);
                foreach (Process proc in procList)
                {
                    // See if we can close it nicely, if not, kill it
                    if (!proc.CloseMainWindow())
                    {
                        proc.Kill();
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Both cases return LetterRotated, so every report type gets the same landscape Letter
        /// size.
        /// </summary>
        private TPaperSize GetTPaperSize(ReportType reportType)
        {
            switch (reportType)
            {
                case ReportType.PivotTable:
                    return TPaperSize.LetterRotated;
                default:
                    return TPaperSize.LetterRotated;
            }
        }

        protected void chkSelectedEmp_CheckedChanged(object sender, EventArgs e)
        {
        }

        protected void UltraWebTab1_TabClick(object sender, WebTabEvent e)
        {
        }
    }
}
