/*
 * Builds the IR21 Appendix 1 workbook from a spreadsheet template, then shows it in a FlexCel
 * viewer or sends it as an Excel or PDF download. Page_Load reads the parameter object from
 * session. On the first request it opens the connection, checks that authorised-contact rows exist
 * and gives the workbook from CreateReport to the viewer. CreateReport opens the template and
 * merges in the dataset from LoadData plus single values from the first authorised-contact row; it
 * returns null once a message has been shown. The export buttons rebuild the workbook through
 * ExportReport. LoadData and GetAuthoriseData share DbConn's dataset, so each path calls OpenDB
 * before them and CloseDB after.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using System.IO;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.DataUtil;

using ObjectLayer;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using FlexCel.Core;
using FlexCel.Render;

using CustomDropDown;
namespace Lorrerex.eSolution.ePayroll.Iras.Ir21UI {
    public class ReportForm_Appendix1 : EPayrollBasePage {
        /// <summary>
        /// Passed by reference to GetAppendixParameter; CreateReport treats any non-empty value as
        /// a message to show and then returns no workbook.
        /// </summary>
        private string smsg = "";
        private string sUserID = "";
        /// <summary>
        /// Parameter object read from session on every request; LoadData hands it to the data layer
        /// and CreateReport reads the days-in-year value from it.
        /// </summary>
        CommonClass item = null;
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.ScriptManager ScriptManager;
        protected System.Web.UI.WebControls.Panel pancelRpt;
        protected AjaxControlToolkit.AlwaysVisibleControlExtender AlwaysVisibleControlExtender1;
        protected System.Web.UI.WebControls.Panel Panel1;
        protected System.Web.UI.WebControls.Button btnExportExcel;
        protected System.Web.UI.WebControls.Button btnExportPDF;
        protected System.Web.UI.WebControls.Button btnBack;
        protected FlexCel.AspNet.FlexCelAspViewer FlexCelAspViewer1;
        /// <summary>
        /// Chooses the branch in ExportReport; Excel is 1 and PDF follows as 2.
        /// </summary>
        public enum ReportFormat {
            Excel = 1,
            PDF
        }


        /// <summary>
        /// Runs on every request, postbacks included, so item is read before any button handler
        /// runs.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e) {
            sUserID = PayrollSession.sUserId;
            // Without the session entry the page only shows a prompt and returns, and item stays
            // null.
            if (Session["ir21_Appendixparam"] != null) {
                item = (CommonClass)Session["ir21_Appendixparam"];
            } else {
                MsgBox.ErrPrompt(this.Page, "Parameter Missing");
                return;
            }

            // The viewer is filled only on the first request; export postbacks build their own
            // workbook in ExportReport.
            if (!Page.IsPostBack) {
                OpenDB();
                DataTable dt_IR21_Authorized = GetAuthoriseData();
                // Null covers both a failed query, which has already shown its error, and an empty
                // result; either way the setup prompt appears and no report is built.
                if (dt_IR21_Authorized == null) {
                    MsgBox.MsgPrompt(this.Page, "Please setup the parameter before Generate IR21.");
                } else {
                    FlexCel.Core.ExcelFile xls = CreateReport();
                    if (xls != null) {
                        // FlexCel numbers sheets from 1, so the viewer starts on the first sheet.
                        xls.ActiveSheet = 1;
                        // The image folder is built from the solution name at the site root, under
                        // images/Flexcel.
                        FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + PathUtil.GetSolutionName() + "/images/Flexcel");
                        FlexCelAspViewer1.HtmlExport.Workbook = xls;
                    }
                }
                // The connection opened above is closed on both branches.
                CloseDB();
            }


        }


        /// <summary>
        /// Clears the shared dataset so tables from an earlier query do not reach the template,
        /// then lets the data layer fill it from item. On failure it shows DbConn.ErrMsg, closes
        /// the connection and returns null. On success it returns DbConn.dbDataSet itself, so later
        /// queries on DbConn add to the same object.
        /// </summary>
        private DataSet LoadData() {
            DbConn.dbDataSet.Clear();
            IR21_REPORT rep = new IR21_REPORT();
            bool blnRtn = rep.GetAppendixParameter(ref DbConn, true, item, ref smsg);
            if (blnRtn == false) {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return null;
            }
            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Loads the authorised-contact table for the current user into the shared dataset as
        /// dt_IR21_Athorized. It returns the table only when it has at least one row, so callers
        /// may read Rows[0] without checking the count.
        /// </summary>
        private DataTable GetAuthoriseData() {
            IR21_REPORT rep = new IR21_REPORT();
            bool blnRtn = rep.GetAuthorizedData(ref DbConn, true, "dt_IR21_Athorized", sUserID);
            if (blnRtn == false) {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return null;
            }

            if (DbConn.dbDataSet.Tables["dt_IR21_Athorized"] != null && DbConn.dbDataSet.Tables["dt_IR21_Athorized"].Rows.Count > 0)
                return DbConn.dbDataSet.Tables["dt_IR21_Athorized"];
            else {
                return null;
            }
        }

        private string GetGenerateFilename() {
            // Relative to this page; CreateReport resolves it with MapPath before opening it.
            return "../Ir21Template/APPENDIX1_IR21.xls";
        }

        /// <summary>
        /// Returns the filled workbook, or null after a message. Order of steps: open the template,
        /// run LoadData, check smsg before the null check so a data-layer message wins, add the
        /// dataset and named values, then Run merges everything into the open template.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport() {
            try {
                XlsFile xls = new XlsFile(true);
                string sfilename = GetGenerateFilename();
                if (!string.IsNullOrEmpty(sfilename)) {
                    xls.Open(this.MapPath(sfilename));
                    using (FlexCelReport fr = new FlexCelReport()) {
                        DataSet reportData = new DataSet();
                        reportData = LoadData();
                        if (smsg != string.Empty) {
                            MsgBox.MsgPrompt(this.Page, smsg);
                            return null;
                        }
                        if (reportData == null) {
                            return null;
                        }
                        if (reportData != null) {
                            fr.AddTable(reportData);
                            DataTable dt_autho = GetAuthoriseData();
                            if (dt_autho != null) {
                                // Only the first row is read, and each value is trimmed. When no
                                // row exists, none of these names is set, dt_Date and
                                // dt_NoOfDaysInYear included.
                                fr.SetValue("dt_AUTHORISED_NAME", dt_autho.Rows[0]["AUTHORISED_PERSON"].ToString().Trim());
                                fr.SetValue("dt_DESIGNATION", dt_autho.Rows[0]["DESIGNATION"].ToString().Trim());
                                fr.SetValue("dt_CONTACTNAME", dt_autho.Rows[0]["CONTACTNAME"].ToString().Trim());
                                fr.SetValue("dt_CONTACTNUMBER", dt_autho.Rows[0]["TELEPHONE"].ToString().Trim());
                                fr.SetValue("dt_FAX", dt_autho.Rows[0]["FAX"].ToString().Trim());
                                fr.SetValue("dt_EMAIL", dt_autho.Rows[0]["EMAIL"].ToString().Trim());
                                // The server's current date, in the short date format of the
                                // current culture.
                                fr.SetValue("dt_Date", DateTime.Now.ToShortDateString().Trim());
                                fr.SetValue("dt_NoOfDaysInYear", item.iDaysInYear);
                            }

                        }

                        // Run executes only after the data has loaded.
                        fr.Run(xls);
                        return xls;
                    }
                }
                else {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }
            } catch (Exception ex) {
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0) {
                    GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                } else {
                    MsgBox.ErrPrompt(this.Page, ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Rebuilds the workbook on every call, so the download reflects the data at the time of
        /// the click. Nothing is written when CreateReport returns null.
        /// </summary>
        void ExportReport(ReportFormat reportFormat) {
            FlexCel.Core.ExcelFile xls;
            xls = CreateReport();

            if (xls != null) {
                using (MemoryStream stream = new MemoryStream()) {
                    string sfilename = GetGenerateFilename();
                    switch (reportFormat) {
                        case ReportFormat.Excel: {
                                // Row heights on every sheet are recalculated before saving, with
                                // an adjustment of 1.
                                xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                                xls.Save(stream);
                                stream.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=Report.xls");
                                // The length is taken after the whole file is in the stream, so it
                                // matches the bytes BinaryWrite sends.
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/ms-excel";
                                Response.BinaryWrite(stream.ToArray());
                                Response.Flush();
                                // Response.End ends the request by aborting the thread, so the
                                // break below is not reached; the caller's finally block still
                                // runs.
                                Response.End();
                                break;
                            }
                        case ReportFormat.PDF: {
                                xls.ActiveSheet = 1;
                                using (FlexCel.Render.FlexCelPdfExport pdf = new FlexCel.Render.FlexCelPdfExport()) {
                                    pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;
                                    pdf.Workbook = xls;
                                    // With print-to-fit on, 0 vertical pages puts no limit on the
                                    // number of pages down.
                                    pdf.Workbook.PrintToFit = true;
                                    pdf.Workbook.PrintNumberOfVerticalPages = 0;
                                    // These three calls must run in this order; ExportSheet
                                    // renders the active sheet, which is set to 1 above.
                                    pdf.BeginExport(stream);
                                    pdf.ExportSheet();
                                    pdf.EndExport();
                                    stream.Position = 0;
                                    Response.Clear();
                                    Response.AddHeader("Content-Disposition", "attachment; filename=Appendix_Report.pdf");
                                    Response.AddHeader("Content-Length", stream.Length.ToString());
                                    Response.ContentEncoding = System.Text.Encoding.UTF8;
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
        /// <summary>
        /// The try/finally lets CloseDB run even though Response.End inside ExportReport aborts the
        /// request.
        /// </summary>
        protected void btnExcelExport_Click(object sender, EventArgs e) {
            OpenDB();
            try {
                ExportReport(ReportFormat.Excel);
            } finally {
                CloseDB();
            }
        }
        protected void btnPDFExport_Click(object sender, EventArgs e) {
            OpenDB();
            try {
                ExportReport(ReportFormat.PDF);
            } finally {
                CloseDB();
            }
        }
        /// <summary>
        /// Goes back to the IR21 index page and leaves the session parameter in place.
        /// </summary>
        protected void btnBack_Click(object sender, EventArgs e) {
            Response.Redirect("IndexForm_IR21.aspx");
        }
    }
}
