/*
 * Builds the IR21 Appendix 3 workbook from its template and shows it in a FlexCel viewer or sends
 * it as an Excel or PDF download. On the first request, Page_Load either exports a PDF at once
 * (query string export=pdf) or builds the workbook, caches it in session and gives it to the
 * viewer. ExportReport reads that cached workbook when present and calls CreateReport otherwise.
 * The session key xls_appdx2 is the same one ReportForm_Appendix2 uses. CreateReport fills the
 * template from LoadData's dataset, the first authorised-contact row and the year from the session
 * parameter.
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
    public class ReportForm_Appendix3 : EPayrollBasePage {
        /// <summary>
        /// CreateReport shows any non-empty value as a message and then returns no workbook.
        /// </summary>
        private string smsg = "";
        private string sUserID = "";
        /// <summary>
        /// Session parameter object; LoadData hands it to GetAppendix3 and CreateReport reads the
        /// year from it.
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
        /// Runs on every request, so item is read from session before the button handlers use it.
        /// Without the entry the page shows a prompt and returns.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e) {
            sUserID = PayrollSession.sUserId;
            if (Session["ir21_Appendixparam"] != null) {
                item = (CommonClass)Session["ir21_Appendixparam"];
            } else {
                MsgBox.ErrPrompt(this.Page, "Parameter Missing");
                return;
            }

            // Builds or exports only on the first request; postbacks use the cached workbook
            // through ExportReport.
            if (!Page.IsPostBack) {
                OpenDB();
                // Check whether export PDF
                if (Request.QueryString["export"] != null) {
                    // The cache is cleared so the PDF comes from a newly built workbook. Any other
                    // export value does nothing beyond opening and closing the connection.
                    if (Request.QueryString["export"] == "pdf") {
                        Session["xls_appdx2"] = null;
                        ExportReport(ReportFormat.PDF);
                    }
                } else {
                    FlexCel.Core.ExcelFile xls = CreateReport();
                    if (xls != null) {
                        // The session and the viewer hold the same workbook object, so later
                        // button exports send exactly what was shown.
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
        /// Clears the shared dataset, then fills it through GetAppendix3 with item. It returns
        /// DbConn.dbDataSet itself, or null after showing DbConn.ErrMsg and closing the connection.
        /// </summary>
        private DataSet LoadData() {
            DbConn.dbDataSet.Clear();
            IR21_REPORT rep = new IR21_REPORT();
            bool blnRtn = rep.GetAppendix3(ref DbConn, false, item);
            if (blnRtn == false) {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return null;
            }
            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Adds the current user's authorised-contact table to the shared dataset as
        /// dt_IR21_Athorized. It returns it only when it holds at least one row, so callers can
        /// read Rows[0].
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
            // Relative path; CreateReport maps it to a physical file before opening.
            return "../Ir21Template/APPENDIX3_IR21.xls";
        }



        /// <summary>
        /// Opens the template and loads the data, then adds the dataset and named values before Run
        /// merges them. On any failure it returns null after a message.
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
                                // Only the first contact row is used; each value is trimmed. When
                                // the lookup returns null, these names stay unset.
                                fr.SetValue("dt_AUTHORISED_NAME", dt_autho.Rows[0]["AUTHORISED_PERSON"].ToString().Trim());
                                fr.SetValue("dt_DESIGNATION", dt_autho.Rows[0]["DESIGNATION"].ToString().Trim());
                                fr.SetValue("dt_CONTACTNAME", dt_autho.Rows[0]["CONTACTNAME"].ToString().Trim());
                                fr.SetValue("dt_CONTACTNUMBER", dt_autho.Rows[0]["TELEPHONE"].ToString().Trim());
                                fr.SetValue("dt_FAX", dt_autho.Rows[0]["FAX"].ToString().Trim());
                                fr.SetValue("dt_EMAIL", dt_autho.Rows[0]["EMAIL"].ToString().Trim());
                                // The server's current date, in the current culture's short
                                // format.
                                fr.SetValue("dt_Date", DateTime.Now.ToShortDateString().Trim());
                            }
                        }
                        // The year is set even when the contact lookup returned nothing.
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
                // An out-of-memory case is recognised by its text in the exception message and
                // gets a size prompt after a forced collection. Any other exception shows its own
                // message; both return null.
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
        /// Takes the cached workbook when present, otherwise builds one. When the result is null,
        /// nothing is sent.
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
                                // Row heights are recalculated on every sheet with an adjustment
                                // of 1 before saving.
                                xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                                xls.Save(stream);
                                stream.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=IR21_Appendix3.xls");
                                // Taken from the finished stream, so it equals the byte count
                                // BinaryWrite sends.
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/ms-excel";
                                Response.BinaryWrite(stream.ToArray());
                                Response.Flush();
                                // Response.End aborts the request, so nothing after this point in
                                // the request runs.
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
                                    // pages down.
                                    pdf.Workbook.PrintNumberOfVerticalPages = 0;
                                    // Refits the rows of the workbook object itself with a factor
                                    // of 1 before rendering; that object may be the one cached in
                                    // session.
                                    pdf.Workbook.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                                    // Begin, export and end must run in this order; the active
                                    // sheet, 1, is rendered.
                                    pdf.BeginExport(stream);
                                    pdf.ExportSheet();
                                    pdf.EndExport();

                                    stream.Position = 0;
                                    Response.Clear();
                                    Response.AddHeader("Content-Disposition", "attachment; filename=IR21_Appendix3.pdf");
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
        /// The connection is opened first because CreateReport may query when the session holds no
        /// workbook.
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
            // Returns to the Appendix 3 selection page; the session entries are left as they are.
            Response.Redirect("indexForm_Appendix3.aspx");
        }
    }
}
