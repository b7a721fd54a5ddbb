/*
 * Shows an IR8A summary for the company and batch indicator held in session and the login year,
 * and exports it as PDF or Excel. On first load GetData asks the IRAS API service for a DataSet,
 * which is also cached in session. It fills the header labels from table 1, sums eight amount
 * columns of table 0 into total labels, and binds table 0 to the grid. The export buttons call
 * ExportReport, which builds a workbook from a template through CreateReport. CreateReport reuses
 * the cached DataSet and reads the header and totals back from the labels, so it depends on label
 * text kept from an earlier load.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using FlexCel.Render;
using System.Data.OleDb;
using Lorrerex.WebUtil;
using System.IO;
using System.Data;
using Lorrerex.eSolution.ePayroll.Core;
using System.Web.SessionState;
using Lorrerex.eSolution.ePayroll.BO;
using System.Runtime.Serialization.Json;
using Newtonsoft.Json;


namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    /// <summary>
    /// Page code-behind; the protected fields below are the controls the page markup declares, and
    /// GetData and CreateReport read and write them by these names.
    /// </summary>
    public class IRAS_IR8ASummary : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected Label lblOrgantionName;
        protected Label lblOrganizationID;
        protected Label lblBathIndicator;
        protected Label lblBasicYear;
        protected Label lblNumberofRecord;
        protected Label lblSalary;
        protected Label lblCpf;
        protected Label lblBonus;
        protected Label lblDirectorFees;
        protected Label lblOther;
        protected Label lblDonation;
        protected Label lblProfilt;
        protected Label lblMBF;
        protected Button btnPDF;
        protected Button btnExcel;
        protected HtmlGenericControl divGrid;
        protected GridView gvSummary;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included, before the first-load check.
            Session["success_year_off_assessment"] = null;
            if (!IsPostBack)
            {
                // Data is fetched only on first load; on an export postback the labels keep their
                // earlier text and the grid is not re-queried here.
                GetData();
            }
        }
        #region API
        /// <summary>
        /// Builds the request from the login year, the fixed document id "IR8A", the user id and
        /// two session values; ToString throws if either session key is missing.
        /// </summary>
        protected DataSet GetDatafromApiSummary()
        {
            string year = LoginSession.Year;
            string documentId = "IR8A";
            string userId = EPayrollSession.sUserId;
            string documentInd = Session["dt_summary_batchInd"].ToString();
            string compCode = Session["dt_summary_companycode"].ToString();

            IrasApiService.IrasApiBALClient serv = new IrasApiService.IrasApiBALClient();
            IrasApi datasting = new IrasApi();
            datasting.YEAR = year;
            datasting.DOCUMENTID = documentId;
            datasting.DOCUMENT_IND = documentInd;
            datasting.COMPANY_CODE = compCode;
            datasting.USERID = userId;
            // The token is fetched before the client is opened and is passed with the request.
            AccessToken accessToken = GetAccessToken();
            serv.Open();
            DataSet ds = serv.GetSummaryByUserIDAndYear(datasting, accessToken);
            serv.Close();
            // Overwrites the cache on every call; CreateReport prefers this copy over a new API
            // call.
            Session["iras_summary_ds"] = ds;
            return ds;
        }
        #endregion
        #region Display Function

        protected void GetData()
        {
            DataSet ds = GetDatafromApiSummary();
            string year = LoginSession.Year;
            string indicator = Session["dt_summary_batchInd"].ToString();
            // Table 0 holds one row per record and table 1 the company details, of which only the
            // first row is read.
            if (ds != null && ds.Tables.Count > 0)
            {
                DataTable dt3 = ds.Tables[1];
                DataTable dt = ds.Tables[0];
                lblOrgantionName.Text = dt3.Rows[0]["COMPANYNAME"].ToString().Trim();
                lblOrganizationID.Text = dt3.Rows[0]["REGISTRATIONNUMBER"].ToString().Trim();
                lblBathIndicator.Text = indicator;
                lblBasicYear.Text = year;
                lblNumberofRecord.Text = dt.Rows.Count.ToString();
                Int64 SumSalary = 0;
                Int64 SumBonus = 0;
                Int64 SumDicFees = 0;
                Int64 SumOthers = 0;
                Int64 SumCpf = 0;
                Int64 SumDonation = 0;
                Int64 SumMBF = 0;
                Int64 SumProfit = 0;
                // Convert.ToInt64 rounds each value before it is added, so 10.5 and 11.5 both
                // become 12 and sum to 24; a DBNull cell throws InvalidCastException.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    SumSalary += Convert.ToInt64(dt.Rows[i]["SALARY"]);
                    SumBonus += Convert.ToInt64(dt.Rows[i]["BONUS"]);
                    SumDicFees += Convert.ToInt64(dt.Rows[i]["DIRECTORFEE"]);
                    SumOthers += Convert.ToInt64(dt.Rows[i]["OTHERS"]);
                    SumCpf += Convert.ToInt64(dt.Rows[i]["CPF"]);
                    SumDonation += Convert.ToInt64(dt.Rows[i]["DONATION"]);
                    SumMBF += Convert.ToInt64(dt.Rows[i]["MBF"]);
                    SumProfit += Convert.ToInt64(dt.Rows[i]["PROFIT"]);
                }
                // The "#,#" format renders zero as an empty string, hence the explicit "0";
                // 1234567 becomes "$ 1,234,567" with the current culture's group separator.
                lblSalary.Text = "$ " + (SumSalary == 0 ? "0" : SumSalary.ToString("#,#"));
                lblBonus.Text = "$ " + (SumBonus == 0 ? "0" : SumBonus.ToString("#,#"));
                lblDirectorFees.Text = "$ " + (SumDicFees == 0 ? "0" : SumDicFees.ToString("#,#"));
                lblOther.Text = "$ " + (SumOthers == 0 ? "0" : SumOthers.ToString("#,#"));
                lblCpf.Text = "$ " + (SumCpf == 0 ? "0" : SumCpf.ToString("#,#"));
                lblDonation.Text = "$ " + (SumDonation == 0 ? "0" : SumDonation.ToString("#,#"));
                lblMBF.Text = "$ " + (SumMBF == 0 ? "0" : SumMBF.ToString("#,#"));
                lblProfilt.Text = "$ " + (SumProfit == 0 ? "0" : SumProfit.ToString("#,#"));
                // The grid shows the raw rows of table 0, not the rounded totals.
                gvSummary.DataSource = dt;
                gvSummary.DataBind();
            }
        }
        /// <summary>
        /// Returns an empty string for null, DBNull, DateTime.MinValue, or a date whose short-date
        /// text is exactly "01/01/1900", which depends on the current culture's short-date pattern;
        /// a value that cannot convert to a date throws.
        /// </summary>
        public string GetDateFormat(object value)
        {
            if (value == DBNull.Value || value == null)
                return "";
            if (Convert.ToDateTime(value) == DateTime.MinValue || Convert.ToDateTime(value).ToShortDateString() == "01/01/1900")
                return "";
            return Convert.ToDateTime(value).ToShortDateString();
        }
        #endregion
        #region Export
        /// <summary>
        /// "P" sends a PDF and "E" an .xls file; any other code, or a null workbook after
        /// CreateReport has shown its error, writes nothing to the response.
        /// </summary>
        public void ExportReport(string ReportType)
        {
            ExcelFile xls = CreateReport();
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                    {

                        if (ReportType == "P")
                        {
                            // Exports only the first sheet of the filled workbook (FlexCel numbers
                            // sheets from 1) on A4 with all fonts replaced.
                            TPaperSize size = TPaperSize.A4;
                            pdf.PageSize = new TPaperDimensions(size);
                            pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                            xls.ActiveSheet = 1;
                            pdf.Workbook = xls;
                            pdf.BeginExport(ms);
                            pdf.ExportSheet();
                            pdf.EndExport();

                            // The whole buffer is sent through ToArray and its full length goes
                            // into Content-Length.
                            ms.Position = 0;

                            Response.Clear();

                            Response.AddHeader("Content-Disposition", "attachment; filename=IR8A_Summary.pdf");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/pdf";
                            Response.BinaryWrite(ms.ToArray());
                            Response.Flush();
                            // Response.End ends the request, so nothing after this block runs for
                            // a PDF.
                            Response.End();
                        }
                        if (ReportType == "E")
                        {
                            // Row heights are refitted so the filled template cells show their
                            // full text before saving.
                            xls.AutofitRowsOnWorkbook(true, true, 1f);
                            xls.Save(ms);
                            ms.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=IR8A_Summary.xls");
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
        }
        /// <summary>
        /// Opens the template relative to this page, fills it, and returns the workbook, or shows a
        /// message and returns null when anything fails.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                string year = LoginSession.Year;
                string filename = "";
                string indicator = Session["dt_summary_batchInd"].ToString();
                XlsFile xls = new XlsFile(true);
                filename = "../../IrasIr21/IRAS_Template/FormIR8A_Summary.xls";
                if (filename != "")
                {
                    xls.Open(MapPath(filename));
                    using (FlexCelReport report = new FlexCelReport())
                    {
                        DataSet dt = new DataSet();
                        // The cached DataSet is missing if the session lost it; then the API is
                        // called again, which also refills the cache.
                        if (Session["iras_summary_ds"] != null)
                        {
                            dt = (DataSet)Session["iras_summary_ds"];
                        }
                        else
                        { dt = GetDatafromApiSummary(); }

                        if (dt != null)
                        {
                            // Makes the DataSet's tables available to the template's data ranges,
                            // while the scalar values below fill its single cells.
                            report.AddTable(dt);
                            report.SetValue("ReportTitle", "IR8A Summary");
                            // Header values and totals come from the label text set by GetData,
                            // already formatted with "$ " and grouping, not from the DataSet.
                            report.SetValue("CompanyName", lblOrgantionName.Text);
                            // Day, month and year are passed as separate unpadded numbers taken
                            // from the server clock, so the template controls their layout.
                            report.SetValue("Days", DateTime.Now.Day.ToString());
                            report.SetValue("Months", DateTime.Now.Month.ToString());
                            report.SetValue("Years", DateTime.Now.Year.ToString());
                            report.SetValue("Time", DateTime.Now.ToLongTimeString());
                            report.SetValue("UserId", EPayrollSession.sUserId);
                            report.SetValue("TotalCount", lblNumberofRecord.Text);
                            report.SetValue("OID", lblOrganizationID.Text);
                            report.SetValue("BYear", lblBasicYear.Text);
                            report.SetValue("BInc", lblBathIndicator.Text);
                            report.SetValue("TSalary", lblSalary.Text);
                            report.SetValue("TBonus", lblBonus.Text);
                            report.SetValue("TDicFee", lblDirectorFees.Text);
                            report.SetValue("TOthers", lblOther.Text);
                            report.SetValue("TDonation", lblDonation.Text);
                            report.SetValue("TMBF", lblMBF.Text);
                            report.SetValue("TProfit", lblProfilt.Text);
                            report.SetValue("TCpf", lblCpf.Text);

                            // Run fills the opened template in place; the same XlsFile is returned
                            // to be exported.
                            report.Run(xls);
                            return xls;
                        }
                        else
                        { return null; }
                    }
                }
                MsgBox.MsgPrompt(this, "Invalid file path for template!");
                return null;
            }
            catch (Exception ex)
            {
                // Only the exception message is checked for the out-of-memory text; any other
                // exception shows its own message, and both paths return null so nothing is
                // exported.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                MsgBox.ErrPrompt(this.Page, ex.Message);
                return null;
            }
        }
        #endregion
        #region PageEvent
        /// <summary>
        /// Requests the PDF branch of ExportReport.
        /// </summary>
        protected void btnPDF_Click(object sender, EventArgs e)
        {
            ExportReport("P");
        }
        /// <summary>
        /// Requests the Excel branch of ExportReport.
        /// </summary>
        protected void btnExcel_Click(object sender, EventArgs e)
        {
            ExportReport("E");
        }
        #endregion
    }
}
