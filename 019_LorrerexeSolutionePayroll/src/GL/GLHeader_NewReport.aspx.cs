/*
 * Builds a general-ledger header report by filling an Excel template through FlexCel with data
 * loaded via GLAdapter. The report is shown in an HTML viewer on first load, or sent as an XLS or
 * PDF download from the export buttons. Page_Load sets the user id and GL code on every request,
 * postbacks included, before CreateReport or ExportReport use them. CreateReport picks a template
 * from GL parameters and the GL code, then fills it with LoadData's dataset, the company name and
 * the current date and time. On failure it prompts the user and returns null. Data methods open
 * the base page's DbConn around adapter calls and read their results from it.
 */
using System;
using System.Data;
using FlexCel.Core;
using FlexCel.Report;
using System.Web.UI;
using FlexCel.AspNet;
using System.IO;
using FlexCel.Render;
using System.Web;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.GL
{
    public partial class GLHeader_NewReport : EPayrollBasePage
    {

        /// <summary>
        /// Assigned and used only in LoadData.
        /// </summary>
        private GLAdapter glAdapter;
        CompanynameAdapter adpCompanyname;
        /// <summary>
        /// Upper-cased user id from the session token, passed to the template as UserId.
        /// </summary>
        private string sUserId = "";
        /// <summary>
        /// GL code from GetGLID. It drives template choice and the report query.
        /// </summary>
        private string GLID = string.Empty;
        /// <summary>
        /// ExportReport treats any value other than PDF as Excel through its default branch.
        /// </summary>
        public enum ReportFormat { Excel = 1, PDF = 2 };


        /// <summary>
        /// Sort value from the OrderBy query string parameter, handed unchanged to
        /// GLHeaderNew_Report.
        /// </summary>
        private string OrderBy
        {
            get
            {
                if (Request.QueryString["OrderBy"] != string.Empty)
                    return Request.QueryString["OrderBy"];
                else
                    return string.Empty;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on postbacks too, so export clicks, handled after Page_Load, see the user id
            // and GL code.
            sUserId = (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId).ToUpper().ToString();
            GLID = GetGLID();

            // Only the first request fills the viewer. Export postbacks build their own workbook
            // in ExportReport.
            if (!IsPostBack)
            {
                // Assign report to viewer control
                ExcelFile xls = CreateReport();
                if (xls != null)
                {
                    // FlexCel sheet indexes start at 1, so this shows the first sheet.
                    xls.ActiveSheet = 1;
                    // Set the webpath of the images folder (to be used as images in the custom row headers).
                    FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + PathUtil.GetSolutionName() + "/images/Flexcel");
                    FlexCelAspViewer1.HtmlExport.Workbook = xls;
                }
            }
        }


        protected string GetGLID()
        {
            string sGLID = string.Empty;                                               //GLID
            GLAdapter adpGLAdapter = new GLAdapter();                                   //GL Adapter
            base.OpenDB();                                                              //Call base.OpenDB() to open the DB connection.
            adpGLAdapter.GetCODE(ref DbConn, ref sGLID);                                //Call adapter method to get GLID data.
            base.CloseDB();                                                             //Call base.CloseDB() to close the DB connection.
            return sGLID;                                                               //Return GLID
        }


        private ExcelFile CreateReport()
        {
            try
            {
                XlsFile xlsFile = new XlsFile(true);

                string sGLTemplateData = string.Empty;
                string sSubCodeTemplateData = string.Empty;
                GLAdapter adpGLAdapter = new GLAdapter();

                base.OpenDB();
                // Each parameter comes back by ref and is later compared, trimmed, to its own name
                // to switch template.
                adpGLAdapter.GLPara_GetParameter(ref DbConn, GLID, "GLLINE", ref sGLTemplateData);
                adpGLAdapter.GLPara_GetParameter(ref DbConn, GLID, "SUBCODE", ref sSubCodeTemplateData);
                base.CloseDB();

                // Later assignments override earlier ones. The base choice is the GLLine template
                // when GLID is CBM or the GLLINE parameter equals GLLINE. A SUBCODE parameter
                // equal to SUBCODE then overrides that, and GLID GARVOVAN overrides everything.
                // For example, CBM with SUBCODE set ends on the SubCode template.
                String sFilePath = ((GLID == "CBM") || (sGLTemplateData != null && sGLTemplateData.Trim() == "GLLINE")) ? "Template/GLHeader_GLLine_NewReport.xls" : "Template/GLHeader_NewReport.xls";

                if (sSubCodeTemplateData != null && sSubCodeTemplateData.Trim() == "SUBCODE")
                    sFilePath = "Template/GLHeader_GLSubCode_NewReport.xls";
                if (GLID == "GARVOVAN")
                    sFilePath = "Template/GLHeader_GLLine_NewReport_GARVOVAN.xls";

                if (!string.IsNullOrEmpty(sFilePath))
                {
                    xlsFile.Open(MapPath(sFilePath));
                    // Create the FlexCelReport
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet ds = new DataSet();
                        // The dataset is the one held by DbConn after the report query. AddTable
                        // exposes its tables to the template by name.
                        ds = LoadData();
                        if (ds != null)
                        {
                            fr.AddTable(ds);
                            // Values referenced by the template. Date parts are not zero-padded,
                            // so 5 March gives Days "5" and Months "3".
                            fr.SetValue("CompanyName", GetCompanyName());
                            fr.SetValue("Days", DateTime.Now.Day.ToString());
                            fr.SetValue("Months", DateTime.Now.Month.ToString());
                            fr.SetValue("Years", DateTime.Now.Year.ToString());
                            fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                            fr.SetValue("UserId", sUserId);

                            // Run the report. 
                            fr.Run(xlsFile);

                            return xlsFile;
                        }
                        else
                            return null;
                    }
                }
                else //null templatePath
                {
                    Lorrerex.WebUtil.MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Out-of-memory is detected by message text. Memory is collected and the user is
                // told to shorten the date range.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    Lorrerex.WebUtil.MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }

                // Any other error is shown as is. Returning null makes callers skip the viewer and
                // the download.
                Lorrerex.WebUtil.MsgBox.ErrPrompt(Page, ex.Message);
                return null;
            }
        }


        private DataSet LoadData()
        {
            glAdapter = new GLAdapter();
            base.OpenDB();
            // Runs the report query with table name "Result", the sort order and GL code. A false
            // result shows DbConn.ErrMsg, but the dataset is returned either way.
            bool b = glAdapter.GLHeaderNew_Report(ref DbConn, "Result", OrderBy,GLID);
            base.CloseDB();

            if (!b)
            {
                Lorrerex.WebUtil.MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
            }

            return DbConn.dbDataSet;

        }


        protected string GetCompanyName()
        {
            base.OpenDB();
            adpCompanyname = new CompanynameAdapter();
            String strCompanyName = String.Empty;

            // Reads the company profile into CompanyTable. The name is the trimmed COMPANY value
            // of its first row, and a failed read gives an empty name.
            bool b = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (b == false)
                return "";
            else
            {
                DataRow dr = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
                strCompanyName = dr["COMPANY"].ToString().Trim();
            }

            base.CloseDB();
            return strCompanyName;
        }


        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }

        public void ExportReport(ReportFormat reportFormat)
        {
            // Each click rebuilds the report from the database rather than reusing the viewer's
            // workbook. Null means an error was already prompted, so nothing is sent.
            ExcelFile xls = CreateReport();
            if (xls != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdfExport = new FlexCelPdfExport())
                            {
                                // Set export properties        
                                pdfExport.PageSize = new TPaperDimensions(TPaperSize.A4);
                                // A4 pages with standard fonts replaced. ExportSheet exports the
                                // active sheet, which is set to the first just below.
                                pdfExport.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;

                                // Assign workbook to be exported to the PDF file.
                                xls.ActiveSheet = 1;


                                pdfExport.Workbook = xls;
                                pdfExport.BeginExport(stream);
                                pdfExport.ExportSheet();
                                pdfExport.EndExport();

                                // Rewinds the stream after writing so its content can be read back
                                // for the response.
                                stream.Position = 0;

                                // Generate resulting PDF file
                                Response.Clear();
                                // The attachment header makes the browser download the file.
                                // Response.End stops page processing so no page HTML is appended
                                // to the PDF.
                                Response.AddHeader("Content-Disposition", "attachment; filename=GLHeader_NewReport.pdf");
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(stream.ToArray());
                                Response.Flush();
                                Response.End();
                            }
                            break;
                        default:
                            // Excel output is set to A4 transverse, and rows are autofitted across
                            // the workbook with an adjustment factor of 1 before saving.
                            xls.PrintPaperSize = TPaperSize.A4_Transverse;
                            xls.AutofitRowsOnWorkbook(true, true, Single.Parse("1"));
                            xls.Save(stream);
                            stream.Position = 0;

                            Response.Clear();
                            // Same response sequence as the PDF branch, with the XLS file name and
                            // Excel content type.
                            Response.AddHeader("Content-Disposition", "attachment; filename=GLHeader_NewReport.xls");
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(stream.ToArray());
                            Response.Flush();
                            Response.End();
                            break;
                    }
                }
            }
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            // Returns to the GL header page.
            Response.Redirect("GLHeader.aspx");
        }
    }
}
