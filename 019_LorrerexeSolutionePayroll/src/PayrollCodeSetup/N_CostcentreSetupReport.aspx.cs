/*
 * Builds a cost-centre allocation report from an Excel template. It either shows the report in an
 * in-page viewer or sends it as an Excel or PDF download. CreateReport reads the filter and range
 * values from session, fetches rows through the cost-centre service in LoadData, and fills the
 * template with FlexCel. It returns the workbook, or null after showing a message. Page_Load shows
 * the result only on the first request, while the two button handlers call ExportReport on
 * postback, which rebuilds the report and writes it to the response.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.EmployeeCostCentreService;
using System.IO;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using System.Timers;
using FlexCel.Report;

namespace Lorrerex.eSolution.ePayroll.PayrollCodeSetup
{
    public partial class N_CostcentreSetupReport : EPayrollBasePage
    {
        /// <summary>
        /// Set in Page_Load on every request, including postbacks, so it is ready before any report
        /// build; LoadData passes it to the service call.
        /// </summary>
        AccessToken accesstoken;

        CompanynameAdapter adpCompanyname = new CompanynameAdapter();

        /// <summary>
        /// PDF takes the value 2 implicitly; ExportReport treats any value other than PDF as Excel
        /// through its default case.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();
            // On postback the viewer is not refilled here; the export handlers build their own
            // copy of the workbook.
            if (!Page.IsPostBack)
            {
                ExcelFile xls = this.CreateReport();
                if (xls != null)
                {

                    // Selects the first sheet of the filled template for display in the viewer.
                    xls.ActiveSheet = 1;

                    // The viewer writes the images it generates for the HTML view into this folder
                    // under the solution's root path.
                    this.FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + PathUtil.GetSolutionName() + "/Images/Flexcel");
                    this.FlexCelAspViewer1.HtmlExport.Workbook = xls;

                }
            }
        }

        protected string GetCompanyName()
        {
            base.OpenDB();
            string strCompanyName = string.Empty;
            // The profile is loaded into the connection's dataset under this table name, and only
            // its first row is read below.
            bool blnOpened = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (!blnOpened)
            {
                return "";
            }

            DataRow dr = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
            strCompanyName = dr["COMPANY"].ToString().Trim();
            base.CloseDB();
            return strCompanyName;
        }

        /// <summary>
        /// get Path for report
        /// </summary>
        /// <returns></returns>
        private string GetGenerateFilename()
        {
            // The relative path is resolved with MapPath in CreateReport.
            return "../Upload/PayrollCodeSetup/CostcentreAllocationReport.xls";
        }

        private ExcelFile CreateReport()
        {
            string Empfrom = string.Empty;
            string Empto = string.Empty;
            string strPeriodFrom = "";
            string strPeriodTo = "";
            EmployeeCostCentre empcost = new EmployeeCostCentre();
            // Without the session object, an empty filter is sent to the service and the range
            // strings stay empty, so EmpNo reads "From  to ".
            if (Session["sessionEmployeeCostCentre"] != null)
            {
                empcost = (EmployeeCostCentre)Session["sessionEmployeeCostCentre"];
                Empfrom = (string)Session["session_empfrom"];
                Empto = (string)Session["session_empto"];
                strPeriodFrom = (string)Session["session_periodfrom"];
                strPeriodTo = (string)Session["session_periodto"]; ;
            }

            try
            {

                ExcelFile xls = new XlsFile(true);

                string filename = GetGenerateFilename();
                if (filename != string.Empty)
                {

                    // The template is opened from disk on each build, so every run starts from the
                    // unfilled layout.
                    xls.Open(MapPath(filename));

                    using (FlexCelReport frpt = new FlexCelReport())
                    {
                        DataSet ds = new DataSet();

                        // LoadData renames the first result table to CSTCENTER, the name under
                        // which the template's data ranges find the rows.
                        ds = LoadData(empcost);
                        if (ds != null)
                        {
                            frpt.AddTable(ds);
                        }
                        // Named values referenced by tags in the template. The date parts are
                        // separate and unpadded, so 5 March gives Days "5" and Months "3".
                        frpt.SetValue("CompanyName", GetCompanyName());
                        frpt.SetValue("PeriodFrom", strPeriodFrom);
                        frpt.SetValue("PeriodTo", strPeriodTo);
                        frpt.SetValue("EmpNo", "From " + Empfrom + " to " + Empto);
                        frpt.SetValue("Days", DateTime.Now.Day.ToString());
                        frpt.SetValue("Months", DateTime.Now.Month.ToString());
                        frpt.SetValue("Years", DateTime.Now.Year.ToString());
                        frpt.SetValue("Time", DateTime.Now.ToLongTimeString());
                        frpt.SetValue("UserId", empcost.ESetup0.LoginUserID);

                        frpt.Run(xls);
                        return xls;
                    }

                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception c)
            {

                // The match is on message text, not exception type. Both branches return null, so
                // callers skip rendering or download.
                if (c.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(Page, c.Message);
                    return null;
                }
            }
        }

        private DataSet LoadData(EmployeeCostCentre empcost)
        {
            DataSet ds = new DataSet();
            EmployeeCostCentreBALClient Bal = new EmployeeCostCentreBALClient();
            try
            {
                ds = Bal.LoadCostCentreByFilter(empcost, accesstoken);
            }
            finally
            {
                // A faulted WCF client cannot be closed cleanly and is aborted instead. The
                // finally block runs even when the call throws, and that exception then reaches
                // CreateReport's catch.
                if (Bal.State == System.ServiceModel.CommunicationState.Faulted)
                {
                    Bal.Abort();
                }
                else
                {
                    Bal.Close();
                }
            }
            // Renamed so the template can bind to the table by a fixed name, whatever name the
            // service returned.
            ds.Tables[0].TableName = "CSTCENTER";
            return ds;
        }

        public void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = this.CreateReport();


            if (xls != null)
            {
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    string reportname = GetGenerateFilename();
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:

                            using (FlexCel.Render.FlexCelPdfExport pdf = new FlexCel.Render.FlexCelPdfExport())
                            {

                                // A4 page size, with ReplaceAllFonts mapping the workbook's fonts
                                // to the PDF standard fonts.
                                pdf.PageSize = new TPaperDimensions(TPaperSize.A4);
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                                xls.ActiveSheet = 1;

                                pdf.Workbook = xls;
                                // The three calls must run in this order; ExportSheet renders the
                                // active sheet, which is why sheet 1 is selected just before.
                                pdf.BeginExport(ms);
                                pdf.ExportSheet();
                                pdf.EndExport();

                                ms.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=CostcenterAllocation.pdf");
                                // The length is taken from the finished stream, so it matches the
                                // bytes written next.
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                // Response.End stops page processing, so no page HTML is appended
                                // after the file bytes.
                                Response.End();
                            }
                            break;

                        default:

                            // Autofits row heights across the whole workbook so filled cells are
                            // not clipped in the saved file.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(ms);

                            ms.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=CostcenterAllocation.xls");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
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
        /// Builds a fresh report and sends it as an .xls download.
        /// </summary>
        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            this.ExportReport(ReportFormat.Excel);
        }

        /// <summary>
        /// Builds a fresh report and sends it as an A4 PDF download.
        /// </summary>
        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            this.ExportReport(ReportFormat.PDF);
        }

    }
}
