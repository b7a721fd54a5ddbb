/*
 * Renders an error-log table, handed over through session state, as a FlexCel report that is
 * previewed in the page and can be downloaded as Excel or PDF. Page_Load reads the login period
 * and user from session tokens. On the first request it opens the database, builds the workbook
 * with CreateEmptyReport and hands it to the viewer. CreateEmptyReport fills the template with the
 * data set from LoadData, which adds a copy of Session["dtErrorLog"] to the shared DbConn data
 * set, and with the company name read through the same connection. Each button handler rebuilds
 * the workbook inside an OpenDB/CloseDB pair and streams it through ExportReport.
 */
using System;
using System.Data;
using System.Linq;
using S = System.Web.SessionState;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Text;

using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Adapter;
using Lorrerex.Solution.Shared;

using AjaxControlToolkit;

using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using FlexCel.Render;
using FlexCel.Pdf;
using FlexCel.AspNet;
using ObjectLayer;

namespace Lorrerex.eSolution.ePayroll.AddOn
{
    public partial class CPFReturn_ErrorLog : EPayrollBasePage
    {
        private string sCompanyName = string.Empty;
        /// <summary>
        /// These are assigned on every request, postbacks included, so the export handlers print
        /// the same user and period as the preview.
        /// </summary>
        protected string sUserId = string.Empty;
        protected string sCpfReference = string.Empty;
        protected string sPeriod = string.Empty;
        protected string sMonthLong = string.Empty;
        private string sYear = string.Empty;

        private CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        protected void Page_Load(object sender, EventArgs e)
        {
            // GetMonthName accepts only 1 to 13 and throws ArgumentOutOfRangeException otherwise;
            // under an English culture month 3 gives "March", later upper-cased to "MARCH" for the
            // MonthName field.
            int monNum = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Month.ToInt();
            sMonthLong = System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.GetMonthName(monNum);
            sYear = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year;
            sUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();

            // The preview is built only on the first request; on postbacks the button handlers
            // build their own workbook.
            if (!Page.IsPostBack)
            {
                OpenDB();
                ExcelFile xls = CreateEmptyReport();
                if (xls != null)
                {
                    // FlexCel numbers sheets from 1, so the viewer shows the first sheet.
                    xls.ActiveSheet = 1;
                    FlexCelAspViewer1.HtmlExport.Workbook = xls;
                }
      
                // CreateEmptyReport catches its own exceptions and returns null, so this CloseDB
                // is still reached when the build fails.
                CloseDB();
            }
        }

        private ExcelFile CreateEmptyReport()
        {
            try
            {
                //Sets the XlsxAdapter object.
                XlsFile Template = new XlsFile(true);

                // The path is relative to this page's folder, and MapPath turns it into the
                // physical file that Template.Open reads.
                string fileNameFullPath = "../AddOn/Template/CPFReturnReport_ErrorLog.xls";

                if (!string.IsNullOrEmpty(fileNameFullPath))
                {
                    //Open the Excel file used as a template
                    Template.Open(this.MapPath(fileNameFullPath));

                    // Run writes the merged result into Template itself, so the returned workbook
                    // remains usable after the report object is disposed.
                    using (FlexCelReport Report = new FlexCelReport())
                    {

                        System.Data.DataSet ds = new System.Data.DataSet();
                        // LoadData returns the DbConn data set itself, so every table already
                        // loaded on the connection, plus the error-log copy, is visible to the
                        // template.
                        ds = LoadData();

                        //bind data to FlexCel Report
                        Report.AddTable(ds);

                        //set data
                        Report.SetValue("CompanyName", GetCompanyName());
                        // The date is formatted with the server's current culture.
                        Report.SetValue("Date", System.DateTime.Now.ToShortDateString());
                        Report.SetValue("UserId", sUserId);
                        Report.SetValue("Years", sYear);
                        Report.SetValue("MonthName", sMonthLong.ToUpper());

                        Report.Run(Template);

                        return Template;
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
                // The failure is classified by the text of its message, not by its type, and both
                // branches return null so the callers skip the viewer and the download.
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

        protected string GetCompanyName()
        {
            string sCompanyName = string.Empty;

            // Company Name            
            bool ret = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (!ret)
            {
                return "";
            }
            else
            {
                // Rows[0] assumes the company table has at least one row; an empty table raises an
                // exception that the caller's catch turns into an error prompt.
                DataRow drCompanyRow = (DbConn.dbDataSet.Tables["CompanyTable"]).Rows[0];
                sCompanyName = drCompanyRow["COMPANY"].ToString().Trim();
                return sCompanyName;
            }
        }

        private DataSet LoadData()
        {
            // With no log in session, only the tables already on the connection are returned.
            if((DataTable)Session["dtErrorLog"] != null)
            {
                DataTable dt = new DataTable();
                dt = (DataTable)Session["dtErrorLog"];
                // A DataTable can belong to only one DataSet, and the session table still belongs
                // to the set it was loaded into, so a copy is added; the copy keeps the name
                // "dtErrorLog".
                DbConn.dbDataSet.Tables.Add(dt.Copy());
            }

            return DbConn.dbDataSet;
        }

        public void ExportReport(ReportFormat reportFormat)
        {
            
            // The workbook is rebuilt from session because the preview workbook is not kept
            // between requests.
            ExcelFile xls = CreateEmptyReport();
           
            if (xls != null)
            {
                
                using (MemoryStream stream = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        //Exporting to Excel
                        case ReportFormat.Excel:
                            {                               
                                // An adjustment of 1 leaves the fitted row heights unscaled, and
                                // "1" has no decimal separator, so parsing it does not depend on
                                // culture.
                                xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                                xls.Save(stream);
                                stream.Position = 0;

                                Response.Clear();
                                Response.ContentType = "application/ms-excel";
                                Response.AddHeader("Content-Disposition", "attachment; filename=CPFReturnErrorLog.xls");
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;
                                Response.BinaryWrite(stream.ToArray());
                                Response.Flush();
                                // Response.End ends the request by aborting the thread, so the
                                // break below is not reached and the caller's finally block runs
                                // CloseDB.
                                Response.End();
                                break;
                            }

                        //Exporting to PDF
                        case ReportFormat.PDF:
                            {
                                using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                {                                    
                                    TPaperSize A4 = TPaperSize.A4;
                                    pdf.PageSize = new TPaperDimensions(A4);

                                    pdf.FontMapping =
                                        TFontMapping.ReplaceStandardFonts; //You can increase performance by disabling this feature. 

                                    // The PDF is rendered from the first sheet.
                                    xls.ActiveSheet = 1;
                                    pdf.Workbook = xls;
                                    pdf.BeginExport(stream);

                                    //// PDF Settings Page Setup
                                    pdf.PageSize = new TPaperDimensions(TPaperSize.A4);
                                    // The invariant culture makes ".9" read as 0.9 even on servers
                                    // that use comma decimals, and it shrinks each autofitted row
                                    // to 90% of its measured height, for example 20 pt to 18 pt.
                                    // ExportSheet then renders the rows at those heights.
                                    pdf.Workbook.AutofitRowsOnWorkbook(true, true, float.Parse(".9", System.Globalization.CultureInfo.InvariantCulture));

                                    pdf.ExportSheet();

                                    pdf.EndExport();

                                    stream.Position = 0;

                                    Response.Clear();
                                    Response.ContentType = "application/pdf";
                                    Response.AddHeader("Content-Disposition", "attachment; filename=CPFReturnErrorLog.pdf");
                                    Response.AddHeader("Content-Length", stream.Length.ToString());
                                    Response.ContentEncoding = Encoding.UTF8;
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

        protected void btnGeneratePDF_Click(object sender, EventArgs e)
        {
            // The connection must be open because CreateEmptyReport reads the company name through
            // DbConn, and the finally block closes it even when Response.End aborts the request.
            OpenDB();
            try
            {
                ExportReport(ReportFormat.PDF);
            }
            finally
            {
                CloseDB();
            }
        }

        protected void btnGenerateExcel_Click(object sender, EventArgs e)
        {
            OpenDB();
            try
            {
                ExportReport(ReportFormat.Excel);
            }
            finally
            {
                CloseDB();
            }
        }
    }
}
