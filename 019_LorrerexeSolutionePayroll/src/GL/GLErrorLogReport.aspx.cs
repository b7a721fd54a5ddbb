/*
 * Builds a GL error log report from an Excel template and either shows it in a FlexCel viewer or
 * sends it as an Excel or PDF download. CreateReport opens the template and fills it with the
 * dataset from LoadData, the company name, the current date and time and the user id. On any
 * failure it shows a message and returns null, so every caller checks for null. Page_Load renders
 * the workbook into the viewer on the first request, and the export buttons rebuild it through
 * ExportReport. A workbook held in Session["GLResult"], with its format in
 * Session["GLReportFormat"], is sent by btnDownloadGLReport_Click, which then clears both entries.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.Render;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using System.Text;
using System.IO;
using FlexCel.Pdf;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Data.SqlClient;

namespace Lorrerex.eSolution.ePayroll.GL
{
    public partial class GLErrorLogReport : EPayrollBasePage
    {
        /// <summary>
        /// Upper-cased user id from the session's EPayrollToken, set on every request in Page_Load
        /// and printed on the report as UserId.
        /// </summary>
        protected string sUserId = string.Empty;
        /// <summary>
        /// Output kind chosen by the export buttons; both export switches handle PDF on its own and
        /// send every other value as an Excel file.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }
        
        protected void Page_Load(object sender, EventArgs e)
        {
            // Read on every request, postbacks included, because the export handlers build the
            // report again and need the id.
            sUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            if (!IsPostBack)
            {
                // The calling page arrives once through the session and is moved into a hidden
                // field, so it survives postbacks until Back uses it. The session entry is cleared
                // so a later visit does not inherit it.
                if (Session["RedirectFromPage"] != null)
                {
                    RedirectFromPage.Value = Session["RedirectFromPage"].ToString().Trim();
                    Session["RedirectFromPage"] = null;
                }
                else
                    RedirectFromPage.Value = string.Empty;

                ExcelFile xls = CreateReport();
                if (xls != null)
                {
                    // FlexCel sheet indexes start at 1, so the viewer shows the first sheet.
                    xls.ActiveSheet = 1;
                    // Folder under the solution's images/Flexcel path where the viewer writes
                    // pictures for its HTML output.
                    FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + PathUtil.GetSolutionName() + "/images/Flexcel");
                    FlexCelAspViewer1.HtmlExport.Workbook = xls;
                }

                //This is to handle the result file
                if (Session["GLResult"] != null)
                    ScriptManager.RegisterStartupScript(this, GetType(), "com", "DownloadGLReport();", true);
            }
        }

        /// <summary>
        /// Opens Template/GLErrorLogReport.xls and registers every table of the loaded dataset with
        /// FlexCelReport, so template tags can read them by table name. It then sets the single
        /// values and runs the report into the open workbook, returning the filled workbook, or
        /// null when there is no dataset or an exception is thrown.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                ExcelFile xls = new FlexCel.XlsAdapter.XlsFile(true);

                string path = "Template/GLErrorLogReport.xls";
                if (!String.IsNullOrEmpty(path))
                {
                    xls.Open(MapPath(path));
                    using (FlexCelReport report = new FlexCelReport())
                    {
                        DataSet ds = new DataSet();
                        ds = LoadData();
                        if (ds != null)
                        {
                            report.AddTable(ds);

                            // GetCompanyName opens the database again itself and yields an empty
                            // string when the company profile cannot be read.
                            report.SetValue("CompanyName", this.GetCompanyName());
                            // Day, month and year go in as separate strings with no leading zeros;
                            // day 5 of month 3 gives "5" and "3".
                            report.SetValue("Days", DateTime.Now.Day.ToString());
                            report.SetValue("Months", DateTime.Now.Month.ToString());
                            report.SetValue("Years", DateTime.Now.Year.ToString());
                            report.SetValue("Time", DateTime.Now.ToLongTimeString());
                            report.SetValue("UserId", sUserId);

                            report.Run(xls);
                            return xls;
                        }
                        else
                            return null;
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
                // The out-of-memory case is recognised by text in the exception message; it forces
                // a garbage collection and asks for a shorter date range. Any other error shows
                // its own message, and both cases return null.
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
        /// Opens the connection, has GLAdapter fill the table "Result" in the connection's dataset,
        /// and returns that dataset whether or not the load succeeded, after showing the adapter's
        /// error on failure.
        /// </summary>
        private DataSet LoadData()
        {
            OpenDB();

            GLAdapter objGLAdp = new GLAdapter();
            if (!objGLAdp.GLErrorLogReport_GetAll(ref DbConn, "Result"))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
            }
            CloseDB();
            return DbConn.dbDataSet;
        }

        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            //clear session
            Session["GLResult"] = null;
            Session["GLReportFormat"] = null;

            // A target is followed only if it is non-empty, names an .aspx page and passes
            // IsLocalUrl; anything else reloads this report page.
            if (!string.IsNullOrEmpty(RedirectFromPage.Value) && RedirectFromPage.Value.Contains(".aspx") && IsLocalUrl(RedirectFromPage.Value))
                Response.Redirect(RedirectFromPage.Value);
            else
                Response.Redirect("GLErrorLogReport.aspx");
        }

        /// <summary>
        /// Accepts a redirect target only if it stays on this site. Any control or whitespace
        /// character rejects it, an absolute URL must use http or https with the current request's
        /// host, and a relative one must not start with "//", "/\" or "\", which browsers can read
        /// as another host. "Main.aspx" passes and "//other/x.aspx" fails.
        /// </summary>
        private bool IsLocalUrl(string url)
        {
            foreach (char c in url)
            {
                if (char.IsControl(c) || char.IsWhiteSpace(c))
                    return false;
            }
            Uri absolute;
            if (Uri.TryCreate(url, UriKind.Absolute, out absolute))
                return (absolute.Scheme == Uri.UriSchemeHttp || absolute.Scheme == Uri.UriSchemeHttps)
                    && string.Equals(absolute.Host, Request.Url.Host, StringComparison.OrdinalIgnoreCase);
            return !url.StartsWith("//") && !url.StartsWith("/\\") && !url.StartsWith("\\");
        }

        /// <summary>
        /// Rebuilds the workbook from the database instead of reusing the viewer's copy, renders it
        /// into a memory stream and writes it as an attachment. Response.End ends the request after
        /// the flush, so nothing after it runs.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = CreateReport();
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                // Landscape A4 pages, with standard PDF fonts standing in for the
                                // workbook's fonts.
                                pdf.PageSize = new TPaperDimensions(TPaperSize.A4_Rotated);                              
                                
                                pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.BeginExport(ms);
                                pdf.ExportSheet();
                                pdf.EndExport();
                                ms.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=GLErrorLogReport.pdf");
                                // The length comes from the same stream whose bytes go to
                                // BinaryWrite, so header and body agree.
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                Response.End();
                            }
                            break;
                        default:
                            // Row heights are autofitted across the whole workbook, with a factor
                            // of 1, before saving, so the rows fit the text the report filled in.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(ms);
                            ms.Position = 0;

                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=GLErrorLogReport" + ".xls");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";

                            Response.BinaryWrite(ms.ToArray());
                            Response.Flush();
                            Response.End();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the trimmed COMPANY value from the first row of the company profile table, or
        /// returns an empty string when the adapter reports failure.
        /// </summary>
        protected string GetCompanyName()
        {
            OpenDB();
            string Comp = string.Empty;
            CompanynameAdapter ca = new CompanynameAdapter();
            bool bResult = ca.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (!bResult)
            {
                return "";
            }
            else
            {
                DataRow drCom = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
                Comp = drCom["COMPANY"].ToString().Trim();

                CloseDB();

                return Comp;
            }
        }

        /// <summary>
        /// Sends the workbook stored in Session["GLResult"] in the format stored in
        /// Session["GLReportFormat"], naming the file after LoginSession.Period; for example,
        /// period "P1" gives GLReport_P1.pdf or GLReport_P1.xls.
        /// </summary>
        protected void btnDownloadGLReport_Click(object sender, EventArgs e)
        {
            ExcelFile xls = (FlexCel.XlsAdapter.XlsFile)Session["GLResult"];
            ReportFormat reportFormat = (ReportFormat)Session["GLReportFormat"];
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                pdf.PageSize = new TPaperDimensions(TPaperSize.A4_Rotated);
                              
                                pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.BeginExport(ms);
                                pdf.ExportSheet();
                                pdf.EndExport();
                                ms.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=GLReport_" + LoginSession.Period + ".pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                
                                Response.BinaryWrite(ms.ToArray());
                                // The hidden TokenValue goes back as the fileDownloadToken cookie
                                // on the file response, so page script can tell that the download
                                // has arrived.
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.Flush();

                                // The session is cleared before Response.End, because End stops
                                // the method and the clearing after the switch would not run.
                                Session["GLResult"] = null;
                                Session["GLReportFormat"] = null;

                                Response.End();
                            }
                            break;
                        default:
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(ms);
                            ms.Position = 0;

                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=GLReport_" + LoginSession.Period + ".xls");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            
                            Response.BinaryWrite(ms.ToArray());
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.Flush();
                            
                            Session["GLResult"] = null;
                            Session["GLReportFormat"] = null;

                            Response.End();
                            break;
                    }
                }

                Session["GLResult"] = null;
                Session["GLReportFormat"] = null;
            }
            else
            {
                // With no workbook stored, only the result entry is cleared and nothing is sent.
                Session["GLResult"] = null;
            }

        }       
    }
}
