/*
 * Builds a downloadable recurring allowance and deduction report for a range of employees and pay
 * codes. On the first request Page_Load opens the database, fills the employee and pay-code range
 * lists, then closes it. The session tokens it reads supply the user, the year and the query
 * filters that the employee list fill uses. Either export button calls ExportReport. ExportReport
 * picks a portrait or landscape template and asks csWebRptEmployeeDataRec to fill it from the
 * chosen ranges and options. It then streams the result as PDF or XLSX, or shows a message when no
 * workbook comes back.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Core;
using FlexCel.Core;
using System.IO;

namespace Lorrerex.eSolution.ePayroll.Report
{
    public partial class RecurringAllowDeduct : EPayrollBasePage
    {
        /// <summary>
        /// Report layouts passed to ExportReport; both export handlers pass PivotTable, and
        /// ExportReport branches only on the format.
        /// </summary>
        public enum ReportType
        {
            GetStarted,
            MultipleSheet,
            PivotTable,
            ColumnGenerate
        }

        /// <summary>
        /// Output format; ExportReport writes a PDF for PDF and takes the XLSX branch for any other
        /// value.
        /// </summary>
        public enum ReportFormat
        {
            Excel=1,
            PDF=2           
        }

        protected string strCycle = string.Empty;
        protected string strPeriodFrom = string.Empty;
        protected string strMonth = string.Empty;
        protected string strPayCodeFrom = string.Empty;
        protected string strPayCodeTo = string.Empty;
        protected string strEmpNoFrom = string.Empty;
        protected string strEmpNoTo = string.Empty;
        protected string strOrderby = string.Empty;
        protected string strGroupBy1 = string.Empty;
        protected string strGroupBy2 = string.Empty;
        protected string includeFlag = "0";
        protected string groupFlag = "0";
        protected string sUserId = string.Empty;
        protected string sYear = string.Empty;

        private Adapter.PeriodAdapter adpPeriod = new Adapter.PeriodAdapter();
        private Adapter.EmployeeAdapter adpEmp = new Adapter.EmployeeAdapter();
        private Adapter.PaycodeAdapter adpPaycode = new Adapter.PaycodeAdapter();
        private Adapters.CompanyAdapter adpCompany = new Adapters.CompanyAdapter();

        private string userid = string.Empty, epayrollUserID = string.Empty;
        /// <summary>
        /// Supplies the query text that Page_Load stores in UQuery on every request.
        /// </summary>
        private Adapters.EMSGlobal adtEmsGlobal = new Adapters.EMSGlobal();
        /// <summary>
        /// XQuery comes from the session token and UQuery from EMSGlobal; both are refreshed on
        /// every load and passed together to the fill for both employee lists.
        /// </summary>
        private string XQuery;
        private string UQuery;

        //bugID-7822
        DateTime FromDate;
        /// <summary>
        /// Together with FromDate, the first and last day of the session year, set on every load
        /// and passed to the employee list fill.
        /// </summary>
        DateTime ToDate;

        /// <summary>
        /// Reads the user, the year and the query filter from the session on every request, so both
        /// session tokens must be present or the casts and property reads throw. The data-bound
        /// lists are filled only on the first request.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            sUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            sYear = ((Lorrerex.WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Year.ToString();
            // The start date is parsed with the server culture; the end date is built from the
            // year so it does not depend on day or month order.
            FromDate = Convert.ToDateTime("01/01/" + sYear);
            ToDate = new DateTime(Convert.ToInt32(sYear), 12, 31);
            UQuery = adtEmsGlobal.EmsGlobalQuery();
            XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery; 
            if (!Page.IsPostBack)
            {
                divMain.Disabled = false;
                divMain.Visible = true;

                string sPeriod = ((Lorrerex.WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Period;
                // The connection stays open only while both list fills run, and each fill reads
                // through DbConn.
                base.OpenDB();
                empddlDatabinding();             
                DDLPayCodeBind(); 
                base.CloseDB();
            }             
        }
      

         /// <summary>
         /// Fills both employee lists from the same query, so they hold the same items, then
         /// defaults the range to the whole list: first employee in From, last in To. For 50
         /// employees, From gets index 0 and To gets index 49. When the From list is empty, a blank
         /// item is added to each list, so the value passed to the report is an empty string.
         /// DbConn must already be open.
         /// </summary>
         private void empddlDatabinding()
        {
            //bugID-7822
            Lorrerex.WebUtil.WebControl.FillDropDownList("EMP_NO", "EMP_NO", XQuery, UQuery, DbConn, ddlFromEmployee, FromDate, ToDate, true,sYear);
            Lorrerex.WebUtil.WebControl.FillDropDownList("EMP_NO", "EMP_NO", XQuery, UQuery, DbConn, ddlToEmployee, FromDate, ToDate, true,sYear);

            if (ddlFromEmployee.Items.Count > 0)
            {
                ddlFromEmployee.SelectedIndex = 0;

                ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
            }
            else
            {
                ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                ddlToEmployee.Items.Insert(0, new ListItem("", ""));
            }
        }

        /// <summary>
        /// Loads allowance codes through OpenTableEmpAllow and binds ALLOW_CODE as the value and
        /// DESCRIPTION as the text of both pay-code lists. As with employees, the default range
        /// runs from the first code to the last, and an empty table leaves a single blank item in
        /// each list. If the read fails, the adapter's error message is shown and the connection is
        /// closed before returning, leaving the lists unfilled.
        /// </summary>
        protected void DDLPayCodeBind()
        {
            Adapter.csWebRptEmployeeDataRec oDataMgmt = new Adapter.csWebRptEmployeeDataRec();
            DataTable dt = new DataTable();

            bool blnOpen = oDataMgmt.OpenTableEmpAllow(ref DbConn, false, ref dt);

            if (!blnOpen)
            {
                Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                base.CloseDB();
                return;
            }

            Lorrerex.WebUtil.WebControl.FillDropDownList(dt, ddlPaycodeFrom, "ALLOW_CODE", "DESCRIPTION");
            Lorrerex.WebUtil.WebControl.FillDropDownList(dt, ddlPaycodeTo, "ALLOW_CODE", "DESCRIPTION");

            if (dt.Rows.Count > 0)
            {
                ddlPaycodeFrom.SelectedIndex = 0;
                ddlPaycodeTo.SelectedIndex = ddlPaycodeTo.Items.Count - 1;
            }
            else
            {
                ddlPaycodeFrom.Items.Insert(0, new ListItem("", ""));
                ddlPaycodeTo.Items.Insert(0, new ListItem("", ""));
            }            
        }

        #region "Report"
        /// <summary>
        /// Returns Letter whatever reportType is.
        /// </summary>
        private TPaperSize GetTPaperSize(ReportType reportType)
        {
            return TPaperSize.Letter;
        }

        /// <summary>
        /// Both buttons pass PivotTable; only the format differs.
        /// </summary>
        protected void btnExportExcel_onclick(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel, ReportType.PivotTable);
        }

        protected void btnExportPDF_onclick(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF, ReportType.PivotTable);
        }

        /// <summary>
        /// Runs the whole export in one request: it chooses the template, fills it through
        /// csWebRptEmployeeDataRec.CreateReport, then renders the file and writes it to the
        /// response. A successful export ends the request inside the switch, so the lines after the
        /// if/else run only when no file was produced.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat, ReportType reportType)
        {
            string sTemplateFile = "";
            // Any value other than PORTRAIT, including an empty selection, uses the landscape
            // template.
            if (ddlReportFormat.SelectedValue == "PORTRAIT")
                sTemplateFile = "../upload/reportflex/EmployeeRecurringAllownaceDeductionPortrait.template.xls";
            else
                sTemplateFile = "../upload/reportflex/EmployeeRecurringAllownaceDeductionLandscape.template.xls";

            // MapPath turns the relative path into the physical file path that the report adapter
            // opens.
            sTemplateFile = MapPath(sTemplateFile);

            bool Showall = false;
            bool Excludeall = false;            
            

            if (chkAll.Checked)
            {
                Showall = true;
            }

            if (chkexcludeRecord.Checked)
            {
                Excludeall = true;
            }

            base.OpenDB();
            Adapter.csWebRptEmployeeDataRec _empobj = new Adapter.csWebRptEmployeeDataRec();
            // Group-by and order-by are passed by their display text, while the employee and
            // pay-code bounds are passed by their values, all with trailing spaces trimmed. A null
            // result means no workbook was built.
            ExcelFile excelFile = _empobj.CreateReport(ref DbConn, sTemplateFile, this.ddlGroupby1.SelectedItem.Text.ToString().TrimEnd(), this.ddlOrderBy.SelectedItem.Text.ToString().TrimEnd(),
                                          this.ddlFromEmployee.SelectedValue.ToString().TrimEnd(), this.ddlToEmployee.SelectedValue.ToString().TrimEnd(),
                                          this.ddlPaycodeFrom.SelectedValue.ToString().TrimEnd(), this.ddlPaycodeTo.SelectedValue.ToString().TrimEnd(), Showall, Excludeall);

            if (excelFile != null)
            {
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    string strFilename = "Recurring Allowance Deduction";
                    // Row heights are autofitted before the format split, so both the PDF and the
                    // XLSX get the fitted rows.
                    excelFile.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCel.Render.FlexCelPdfExport pdf = new FlexCel.Render.FlexCelPdfExport())
                            {
                                // ReplaceAllFonts has the PDF renderer substitute standard fonts
                                // for the workbook's own fonts.
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;

                                //bugID-4313
                                int activeSheetIndex = 1;
                                // FlexCel sheet indexes start at 1, so this selects the first
                                // sheet, and ExportSheet renders only the active sheet.
                                excelFile.ActiveSheet = activeSheetIndex;
                                pdf.Workbook = excelFile;
                                pdf.BeginExport(ms);
                                pdf.ExportSheet();
                                pdf.EndExport();
                                //end

                                ms.Position = 0;

                                Response.Clear();
                                // Sends the hidden TokenValue field's value back in a
                                // fileDownloadToken cookie along with the file.
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.AddHeader("Content-Disposition", string.Format("attachment; filename = \"{0}\"",
                                       System.IO.Path.GetFileName(strFilename + ".pdf")));
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                // The connection is closed here because Response.End aborts the
                                // request thread, so the CloseDB at the end of the method does not
                                // run on this path.
                                base.CloseDB();
                                Response.End();
                            }
                            break;
                        default:

                            // Saved as XLSX even though the template is an .xls file; the download
                            // name below uses .xlsx to match.
                            excelFile.Save(ms, TFileFormats.Xlsx);
                            ms.Position = 0;

                            Response.Clear();
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.AddHeader("Content-Disposition", string.Format("attachment; filename = \"{0}\"",
                                   System.IO.Path.GetFileName(strFilename + ".xlsx")));
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(ms.ToArray());
                            base.CloseDB();
                            Response.End();
                            break;
                    }
                }
            }
            else
            {
                // ErrMsg tells a failure apart from an empty result: a non-empty message is shown
                // as an error, otherwise the user sees No Data.
                if (!string.IsNullOrEmpty(_empobj.ErrMsg))
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, _empobj.ErrMsg, false);
                else
                {
                    Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, "No Data.");
                }
                
            }
            _empobj = null;
            // Reached only when no file was sent.
            base.CloseDB();
        }
        #endregion
       
    }
}
