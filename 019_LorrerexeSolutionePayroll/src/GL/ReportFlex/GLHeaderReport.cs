/*
 * Web page that fills an Excel template with general-ledger header data and either shows it in an
 * in-page viewer or sends it as an Excel or PDF download. The Debit_Credit and Category
 * query-string values select the rows that LoadData asks the GL adapter for. CreateReport merges
 * those rows with the company name, the server's current date and time and the user id into the
 * template. Page_Load renders it on the first request, and each export button rebuilds the report
 * from scratch before streaming it. Every database call opens a connection from the session's
 * DbToken and closes it afterwards.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using System.Data.SqlClient;
using System.Data;
using System.IO;
using Lorrerex.eSolution.ePayroll.Adapter;
using CompanynameAdapter = Lorrerex.eSolution.ePayroll.Adapters.CompanynameAdapter;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using FlexCel.Pdf;
using FlexCel.Render;

namespace Lorrerex.eSolution.ePayroll.GL.ReportFlex
{
    public class GLHeaderReport : Lorrerex.eSolution.Class.BasePage
    {
        #region EnumReportFormat
        public enum ReportFormat
        {
            Excel = 1,
            /// <summary>
            /// PDF implicitly takes the value 2.
            /// </summary>
            PDF
        }
        #endregion
        #region Adapters
        GLAdapter glAdapter = new GLAdapter();
        CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        #endregion
        #region Agrs
        protected string sUserId = string.Empty;
        protected string sPeriod = string.Empty;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Button btnExportExcel;
        protected global::System.Web.UI.WebControls.Button btnExportPDF;
        protected global::System.Web.UI.WebControls.Button btnBack;
        protected FlexCel.AspNet.FlexCelAspViewer FlexCelAspViewer1;
        #endregion
        #region Properties
        /// <summary>
        /// Returns an empty string rather than null when the parameter is absent, so the adapter
        /// always receives a string.
        /// </summary>
        string Debit_Credit
        {
            get
            {
                if (Request.QueryString["Debit_Credit"] != null)
                    return Request.QueryString["Debit_Credit"];
                return string.Empty;
            }
        }
        string Category
        {
            get
            {
                if (Request.QueryString["Category"] != null)
                    return Request.QueryString["Category"];
                return string.Empty;
            }
        }
        #endregion
        protected void Page_Load(object sender, EventArgs e)
        {
            // sUserId is only ever set here, so the report's UserId field is always empty.
            sUserId = "";
            // Button postbacks skip this; the export handlers build their own copy of the report.
            if (!IsPostBack)
            {
                FlexCel.Core.ExcelFile xls = CreateReport();
                if (xls != null)
                {
                    xls.ActiveSheet = 1;

                    // Images the viewer produces for its HTML render are placed under
                    // images/Flexcel in the solution's virtual folder.
                    FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/images/Flexcel");
                    FlexCelAspViewer1.HtmlExport.Workbook = xls;
                }
            }
        }

        private ExcelFile CreateReport()
        {
            try
            {
                XlsFile Result = new XlsFile(true);

                string sTemplateFile = "Template/GLHeaderReport.xls";
                if (!String.IsNullOrEmpty(sTemplateFile))
                {
                    // MapPath resolves the template relative to this page's folder.
                    Result.Open(MapPath(sTemplateFile));

                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet ds = new DataSet();

                        // A null DataSet makes the method return null, which both callers treat as
                        // nothing to show.
                        ds = LoadData();

                        if (ds != null)
                        {
                            fr.AddTable(ds);
                            fr.SetValue("CompanyName", GetCompanyName());
                            // Day and month are not zero-padded: on 5 March they are "5" and "3".
                            fr.SetValue("Days", System.DateTime.Now.Day.ToString());
                            fr.SetValue("Months", System.DateTime.Now.Month.ToString());
                            fr.SetValue("Years", System.DateTime.Now.Year.ToString());
                            fr.SetValue("Time", System.DateTime.Now.ToLongTimeString());
                            fr.SetValue("UserId", sUserId);
                            fr.Run(Result);

                            return Result;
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
                // Out-of-memory is detected by searching the message text; then it forces a
                // garbage collection and asks for a shorter date range. Every failure shows a
                // message and returns null.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(((System.Web.UI.Control)this).Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(((System.Web.UI.Control)this).Page, ex.Message);
                    return null;
                }
            }
        }

        private DataSet LoadData()
        {
            OpenDB();
            // The connection is closed before the result is checked, because the rows stay in the
            // DataSet held by DbConn.
            bool blnStatus = glAdapter.GLHeader_OpenTable(ref DbConn, "GLHeader", Debit_Credit, Category);
            CloseDB();

            // On failure the error message is shown, but the DataSet held by DbConn is returned
            // either way.
            if (!blnStatus)
            {
                MsgBox.ErrPrompt(((System.Web.UI.Control)this).Page, DbConn.ErrMsg);
            }
            return DbConn.dbDataSet;
        }

        #region SQLTransaction

        private void OpenDB()
        {
            DbConn.OpenConnection((DbToken)((Page)this).Session["DbToken"]);
        }

        private void CloseDB()
        {
            DbConn.CloseConnection();
        }

        #endregion

        #region ButtonEvents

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
            // Going back always opens the list with Debit_Credit=D, whatever filter this report
            // used.
            Response.Redirect("GLHeader.aspx?Debit_Credit=D");
        }

        #endregion

        public void ExportReport(ReportFormat reportFormat)
        {
            FlexCel.Core.ExcelFile xls = CreateReport();
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    if (reportFormat == ReportFormat.PDF)
                    {
                        using (FlexCelPdfExport x = new FlexCelPdfExport())
                        {
                            // The PDF is laid out on landscape A4, and only the first sheet is
                            // exported.
                            TPaperSize p = TPaperSize.A4_Rotated;
                            x.PageSize = new TPaperDimensions(p);
                            x.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;
                            xls.ActiveSheet = 1;
                            x.Workbook = xls;
                            x.BeginExport(ms);
                            x.ExportSheet();
                            x.EndExport();

                            ms.Position = 0L;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=GLHeaderReport.pdf");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/pdf";
                            Response.BinaryWrite(ms.ToArray());
                            Response.Flush();
                            // Response.End stops the request here, so no page markup follows the
                            // file bytes.
                            Response.End();
                        }
                    }
                    else
                    {
                        // Row heights are recalculated for the filled-in content before the
                        // workbook is saved.
                        xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                        xls.Save(ms);

                        ms.Position = 0L;
                        Response.Clear();
                        Response.AddHeader("Content-Disposition", "attachment; filename=GLHeaderReport.xls");
                        Response.AddHeader("Content-Length", ms.Length.ToString());
                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                        Response.ContentType = "application/ms-excel";
                        Response.BinaryWrite(ms.ToArray());
                        Response.Flush();
                        Response.End();
                    }
                }
            }
        }

        protected string GetCompanyName()
        {
            OpenDB();

            string sCompanyName = string.Empty;

            // On failure the header gets an empty company name.
            bool blnStatus = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (!blnStatus)
            {
                return "";
            }
            else
            {
                // The name comes from the first row only; Rows[0] throws if the adapter succeeds
                // but returns no rows.
                DataRow oRow = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
                sCompanyName = oRow["COMPANY"].ToString().Trim();
            }
            CloseDB();

            return sCompanyName;
        }
    }
}
