/*
 * Renders a GL code listing for the code held in Session["GLCODE"], sorted by
 * Session["GLCODE_ORDERBY"]. It is shown in a FlexCel viewer on first load and sent as an Excel or
 * PDF download from the export buttons. CreateReport picks the template for the code and gets the
 * data, from the GL web service for GARVOVAN or the GLAdapter query otherwise. It then fills the
 * template with that data plus the company name, the current date and time, and the user id. The
 * template is only read here, never rewritten.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;

using System.Data;
using Aspose.Cells;
using System.IO;
using FlexCel.XlsAdapter;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Report;
using System.Drawing;
using FlexCel.Render;
using System.Text;
using System.Web.Configuration;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.GL
{
    public partial class GLCodeReport : EPayrollBasePage
    {
        /// <summary>
        /// Its Custom_GLID is set from the session on every request before any query runs through
        /// it.
        /// </summary>
        GLAdapter glAdapter = new GLAdapter();
        CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        public enum ReportFormat { Excel = 1, PDF = 2 };

        /// <summary>
        /// Printed into the report; taken from the ePayroll token when present, otherwise from the
        /// login token's employee number.
        /// </summary>
        private string epayrollUserID = String.Empty;
        private string userID = String.Empty;
        protected string sPeriod = string.Empty;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["EPayrollToken"] as EPayrollToken != null)
                epayrollUserID = ((EPayrollToken)Session["EPayrollToken"]).SUserId;

            if (Session["LoginToken"] as Lorrerex.WebUtil.LoginToken != null)
                userID = ((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).EmpNo;

            // An absent ePayroll token or an empty SUserId both fall back to the employee number,
            // which may itself be empty.
            if (String.IsNullOrEmpty(epayrollUserID))
                epayrollUserID = userID;

            // Set on postbacks too, since the export handlers rebuild the report through the same
            // adapter; Session["GLCODE"] must be present or this line throws.
            glAdapter.Custom_GLID = Session["GLCODE"].ToString().Trim();

            if (!Page.IsPostBack)
            {
                // Only the first load builds the report for the viewer; later postbacks rebuild it
                // inside ExportReport.
                ExcelFile xls = CreateReport();

                if (xls != null)
                {
                    xls.ActiveSheet = 1;
                    FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/images/Flexcel");
                    FlexCelAspViewer1.HtmlExport.Workbook = xls;
                }
            }
        }

        /// <summary>
        /// Returns the filled workbook, or null when the data is null or any step throws; the
        /// caller checks for null before showing or exporting.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                XlsFile xls = new XlsFile(true);
                String filepath = "Template/GLCodeReport.xls";
                // GARVOVAN and SYNERO each have their own template. Any other code uses the
                // shared template.
                if (Session["GLCODE"].ToString().Trim() == "GARVOVAN") filepath = "Template/GLCodeReport_GARVOVAN.xls";
                if (Session["GLCODE"].ToString().Trim() == "SYNERO") filepath = "Template/GLCodeReport_SYNERO.xls";

                if (!String.IsNullOrEmpty(filepath))
                {
                    xls.Open(MapPath(filepath));

                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet dts = new DataSet();
                        // Only GARVOVAN data comes from the GL web service. SYNERO uses its own
                        // template but the standard database query.
                        if (Session["GLCODE"].ToString().Trim() == "GARVOVAN")
                            dts = LoadDataGARVOVAN(Session["GLCODE"].ToString().Trim());
                        else
                            dts = LoadData();

                        // Both loaders return DbConn.dbDataSet, so null here means the
                        // connection's dataset was never created.
                        if (dts != null)
                        {
                            fr.AddTable(dts);
                            fr.SetValue("CompanyName", GetCompanyName());
                            fr.SetValue("Days", System.DateTime.Now.Day.ToString());
                            fr.SetValue("Months", System.DateTime.Now.Month.ToString());
                            fr.SetValue("Years", System.DateTime.Now.Year.ToString());
                            fr.SetValue("Time", System.DateTime.Now.ToLongTimeString());
                            // User id from the token fallback worked out in Page_Load.
                            fr.SetValue("UserId", epayrollUserID);
                            fr.Run(xls);
                            return xls;
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception r)
            {
                // The out-of-memory case is found only by message text; any exception ends in a
                // prompt and a null result.
                if (r.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(this.Page, r.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Runs the GL code query into table "GLCode" with an empty search and the session's sort
        /// order. On failure it shows the connection's error but still returns the dataset, so the
        /// report is filled with whatever tables it holds.
        /// </summary>
        private DataSet LoadData()
        {
            OpenDB();
            bool status = glAdapter.GLCode_OpenTable(ref DbConn, "GLCode", "", Session["GLCODE_ORDERBY"].ToString());
            CloseDB();
            if (status == false)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
            }
            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Loads the code list from the GL web service with the base page's access token, using the
        /// session's sort order and an empty search. Only the first table of the reply is used.
        /// </summary>
        private DataSet LoadDataGARVOVAN(string GLID)
        {
            ePayroll.GLService.GLBALClient client = new ePayroll.GLService.GLBALClient();
            DataTable dt = client.Load_GL_CODE(new BO.ReportUtility() { GLID = GLID, SearchBy = "", OrderBy = Session["GLCODE_ORDERBY"].ToString() }, GetAccessToken()).Tables[0];
            // The table name must match the table the GARVOVAN template refers to. It is added as
            // a copy into DbConn.dbDataSet so it sits with the other tables passed to the report.
            dt.TableName = "GLCODE";
            DbConn.dbDataSet.Tables.Add(dt.Copy());

            return DbConn.dbDataSet;
        }

        private void OpenDB()
        {
            // The base page's connection stands only once its own OpenDB has run, which this page never calls.
            if (DbConn == null) DbConn = new DbConnect();
            DbConn.OpenConnection((DbToken)Session["DbToken"]);
        }

        private void CloseDB()
        {
            DbConn.CloseConnection();
        }

        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }

        /// <summary>
        /// Rebuilds the report from the session values, because a postback does not rebuild it in
        /// Page_Load, then writes it out as a download.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = CreateReport();

            if (xls != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:

                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                TPaperSize size = TPaperSize.A4;
                                pdf.PageSize = new TPaperDimensions(size);
                                pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                                // FlexCel numbers sheets from 1, so the PDF is made from the first
                                // sheet only.
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.BeginExport(stream);
                                pdf.ExportSheet();
                                pdf.EndExport();

                                stream.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=GLCodeReport.pdf");
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(stream.ToArray());
                                Response.Flush();
                                // Response.End stops the request after the file, so no page markup
                                // is added to the download.
                                Response.End();
                            }

                            break;

                        case ReportFormat.Excel:

                            // Row heights are fitted to their content before saving so wrapped
                            // cells show in full.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(stream);
                            stream.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=GLCodeReport.xls");
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentEncoding = Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(stream.ToArray());
                            Response.Flush();
                            Response.End();
                            break;
                    }

                }
            }
        }

        /// <summary>
        /// Opens the connection, creating it if needed, and loads the company profile into
        /// "CompanyTable". It returns the trimmed COMPANY value of the first row, or an empty
        /// string if the profile cannot be loaded.
        /// </summary>
        protected string GetCompanyName()
        {
            OpenDB();
            string strCompanyName = String.Empty;
            bool status = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (status == false)
            {
                CloseDB();
                return "";
            }


            DataRow objDataRow = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
            strCompanyName = objDataRow["COMPANY"].ToString().Trim();
            CloseDB();

            return strCompanyName;
        }
    }
}
