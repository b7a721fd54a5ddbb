/*
 * Builds the IR21 Appendix 2 workbook from its template and shows it in a FlexCel viewer or sends
 * it as an Excel or PDF download. On the first request, Page_Load exports a PDF at once when the
 * query string has export=pdf. Otherwise it builds the workbook with CreateReport, caches it in
 * session under xls_appdx2 and gives it to the viewer. ExportReport reuses that cached workbook
 * when one is present and builds a new one otherwise, so the buttons normally send what the viewer
 * showed. ReportForm_Appendix3 uses the same session key.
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
    public class ReportForm_Appendix2 : EPayrollBasePage {
        /// <summary>
        /// CreateReport shows any non-empty value as a message and returns no workbook.
        /// </summary>
        private string smsg = "";
        private string sUserID = "";
        /// <summary>
        /// Parameter object read from session on each request; LoadData passes it to the data layer
        /// and CreateReport reads the year from it.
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
        public enum ReportFormat {
            Excel = 1,
            PDF
        }

        /// <summary>
        /// Executes when page is loaded, load report content and display data on client
        /// </summary>
        /// <param name="sender">Source renders this event</param>
        /// <param name="e">Binding data</param>
        protected void Page_Load(object sender, EventArgs e) {
            sUserID = PayrollSession.sUserId;
            // Checked on every request, postbacks included, so item is set before the export
            // handlers run; without it only a prompt is shown.
            if (Session["ir21_Appendixparam"] != null) {
                item = (CommonClass)Session["ir21_Appendixparam"];
            } else {
                MsgBox.ErrPrompt(this.Page, "Parameter Missing");
                return;
            }

            // Only the first request builds or exports here; button postbacks go through
            // ExportReport and the cached workbook.
            if (!Page.IsPostBack) {
                OpenDB();
                // Check whether export PDF
                if (Request.QueryString["export"] != null) {
                    // Clearing the cache makes ExportReport build a fresh workbook for this PDF.
                    // Any other value of export only opens and closes the connection.
                    if (Request.QueryString["export"] == "pdf") {
                        Session["xls_appdx2"] = null;
                        ExportReport(ReportFormat.PDF);
                    }
                } else {
                    FlexCel.Core.ExcelFile xls = CreateReport();
                    if (xls != null) {
                        // Cached so a later button click reuses this workbook instead of querying
                        // again. The viewer holds the same object, so setting ActiveSheet after
                        // caching affects both.
                        Session["xls_appdx2"] = xls;
                        xls.ActiveSheet = 1;
                        FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + PathUtil.GetSolutionName() + "/images/Flexcel");
                        FlexCelAspViewer1.HtmlExport.Workbook = xls;
                    }
                }
                CloseDB();
            }


        }

        /// <summary>
        /// Clears the shared dataset, then fills it through GetAppendix2 with item. It returns
        /// DbConn.dbDataSet itself, or null after showing DbConn.ErrMsg and closing the connection.
        /// </summary>
        private DataSet LoadData() {
            DbConn.dbDataSet.Clear();
            IR21_REPORT rep = new IR21_REPORT();
            bool blnRtn = rep.GetAppendix2(ref DbConn, false, item);
            if (blnRtn == false) {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return null;
            }
            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Adds the current user's authorised-contact table to the shared dataset as
        /// dt_IR21_Athorized. It returns the table only when it has rows, so Rows[0] is always
        /// present for the caller.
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
            // Relative path, resolved with MapPath in CreateReport.
            return "../Ir21Template/APPENDIX2_IR21.xls";
        }

        /// <summary>
        /// Opens the template and loads the data, then binds the dataset and named values; Run
        /// merges them last. It returns null after a message on any failure, so callers only test
        /// for null.
        /// </summary>
        private ExcelFile CreateReport() {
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
                                // Only the first contact row is read, and each value is trimmed
                                // before binding.
                                fr.SetValue("dt_AUTHORISED_NAME", dt_autho.Rows[0]["AUTHORISED_PERSON"].ToString().Trim());
                                fr.SetValue("dt_DESIGNATION", dt_autho.Rows[0]["DESIGNATION"].ToString().Trim());
                                fr.SetValue("dt_CONTACTNAME", dt_autho.Rows[0]["CONTACTNAME"].ToString().Trim());
                                fr.SetValue("dt_CONTACTNUMBER", dt_autho.Rows[0]["TELEPHONE"].ToString().Trim());
                                fr.SetValue("dt_FAX", dt_autho.Rows[0]["FAX"].ToString().Trim());
                                fr.SetValue("dt_EMAIL", dt_autho.Rows[0]["EMAIL"].ToString().Trim());
                                fr.SetValue("dt_Date", DateTime.Now.ToShortDateString().Trim());
                                // A database null gives an empty string from ToString, so a
                                // missing date prints as empty text. Any other value is converted
                                // and shown in the short date format of the current culture.
                                fr.SetValue("dt_ERIS_DATE", string.IsNullOrEmpty(dt_autho.Rows[0]["ERIS_DATE"].ToString()) ? "" : Convert.ToDateTime(dt_autho.Rows[0]["ERIS_DATE"]).ToShortDateString());
                            }

                        }
                        // Set outside the contact check, so the year appears even when no
                        // contact data was found.
                        fr.SetValue("year", item.sYear);

                        fr.Run(xls);
                        return xls;
                    }
                }
                else {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }
            } catch (Exception ex) {
                // Every exception becomes a prompt and a null result. The out-of-memory case is
                // found by its text in the message, and a collection is forced before the size
                // prompt.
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
        /// Prefers the workbook cached in session by Page_Load and calls CreateReport only when
        /// none is stored. Nothing is written when the result is null.
        /// </summary>
        void ExportReport(ReportFormat reportFormat) {
            FlexCel.Core.ExcelFile xls;
            if (Session["xls_appdx2"] != null) {
                xls = (FlexCel.Core.ExcelFile)Session["xls_appdx2"];
            } else {
                xls = CreateReport();
            }

            if (xls != null) {
                using (MemoryStream stream = new MemoryStream()) {
                    string sfilename = GetGenerateFilename();
                    switch (reportFormat) {
                        case ReportFormat.Excel: {
                                // Heights of all rows are recalculated with an adjustment of 1
                                // before saving.
                                xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                                xls.Save(stream);
                                stream.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=IR21_Appendix2.xls");
                                // The length comes from the finished stream, so it matches what
                                // BinaryWrite sends.
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/ms-excel";
                                Response.BinaryWrite(stream.ToArray());
                                Response.Flush();
                                // Response.End aborts the request here, so nothing after it in
                                // this request runs.
                                Response.End();
                                break;
                            }
                        case ReportFormat.PDF: {
                                xls.ActiveSheet = 1;
                                using (FlexCel.Render.FlexCelPdfExport pdf = new FlexCel.Render.FlexCelPdfExport()) {
                                    pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;
                                    pdf.Workbook = xls;
                                    pdf.Workbook.PrintToFit = true;
                                    // With print-to-fit on, 0 vertical pages sets no limit on the
                                    // number of pages down.
                                    pdf.Workbook.PrintNumberOfVerticalPages = 0;
                                    // Rows are refitted with a factor of 0.9 before rendering.
                                    // This changes the workbook object itself, which may be the
                                    // one cached in session.
                                    pdf.Workbook.AutofitRowsOnWorkbook(true, true, float.Parse(".9"));
                                    // Begin, export and end must run in this order; the active
                                    // sheet, 1, is the one rendered.
                                    pdf.BeginExport(stream);
                                    pdf.ExportSheet();
                                    pdf.EndExport();

                                    stream.Position = 0;
                                    Response.Clear();
                                    Response.AddHeader("Content-Disposition", "attachment; filename=IR21_Appendix2.pdf");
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
        /// The connection is opened before the export because CreateReport may need to query when
        /// no cached workbook exists.
        /// </summary>
        protected void btnExcelExport_Click(object sender, EventArgs e) {
            OpenDB();
            ExportReport(ReportFormat.Excel);
            CloseDB();
        }
        protected void btnPDFExport_Click(object sender, EventArgs e) {
            OpenDB();
            ExportReport(ReportFormat.PDF);
            CloseDB();
        }
        protected void btnBack_Click(object sender, EventArgs e) {
            // Returns to the Appendix 2 selection page; the cached workbook and parameter stay in
            // session.
            Response.Redirect("indexForm_Appendix2.aspx");
        }
    }
}
