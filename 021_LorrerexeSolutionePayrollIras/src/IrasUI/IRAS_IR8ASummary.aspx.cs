/*
 * Shows an IR8A summary page and exports it as PDF or Excel. On the first request it asks the API
 * client for summary data, either for one company code or for every company under the session's
 * registration number when the code is "ALL". It caches the resulting DataSet in Session, adds up
 * the detail columns into labels and binds the detail rows to the grid. The export buttons later
 * feed the cached DataSet and those label texts into a FlexCel template. Earlier pages must have
 * set the Session keys for the batch indicator, the company code and the submitted flag.
 */
using System;
using System.Data;
using System.IO;
using FlexCel.Core;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Iras.IrasApiService;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{

    public partial class IRAS_IR8ASummary : EPayrollBasePage
    {

        #region PageLoad

        /// <summary>
        /// Clears the success flag on every request, postbacks included. Data is fetched only on
        /// the first request, so an export postback reuses the labels and the cached DataSet
        /// instead of calling the API again.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            Session["success_year_off_assessment"] = null;
            if (!this.IsPostBack)
            {
                GetData();
            }
        }
        #endregion PageLoad

        #region Method

        /// <summary>
        /// Each Session key read here must already be set, because calling ToString on a missing
        /// key throws. Returns null, after showing a message, when the company lookup fails or
        /// finds nothing.
        /// </summary>
        protected DataSet GetDatafromApiSummary() 
        {

            string year = LoginSession.Year;
            string documentId = "IR8A";
            string userId = PayrollSession.sUserId;
            string bathInd = Session["dt_summary_batchInd"].ToString();
            string companyCode = Session["dt_summary_companycode"].ToString();

            IrasApiBALClient _client = new IrasApiBALClient();

            ePayroll.BO.IrasApi irasApi = new ePayroll.BO.IrasApi();
            irasApi.YEAR = year;
            irasApi.DOCUMENTID = documentId;
            irasApi.DOCUMENT_IND = bathInd;
            irasApi.COMPANY_CODE = companyCode;
            irasApi.USERID = userId;
            irasApi.SUB_STATUS = Session["param_is_submitted"].ToString();

            // One access token is fetched up front and reused for every API call in the loop
            // below.
            AccessToken accessToken = GetAccessToken();
            DataSet data = new DataSet();
            _client.Open();
            // With "ALL", the companies registered under the session's registration number are
            // loaded from the database and each one is queried in turn.
            if (companyCode == "ALL")
            {
                OpenDB();
                DataTable compTable = new DataTable();
                // Get Company by UEN
                CommonAdapter adapter = new CommonAdapter();
                // On failure the connection's error text is shown, and the connection is closed
                // before returning.
                if (!adapter.LoadCompanyByUEN(ref DbConn, false, ref compTable, PayrollSession.CompanyRegistrationNumber))
                {
                    MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return null;
                }
                if (compTable == null || compTable.Rows.Count == 0)
                {
                    MsgBoxPayroll(this.Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, "Company code not found in UNE " + PayrollSession.CompanyRegistrationNumber);
                    CloseDB();
                    return null;
                }
                CloseDB();
                // The same request object is reused, with only COMPANY_CODE replaced on each pass.
                // DataSet.Merge joins tables by name, so two companies returning 3 and 5 detail
                // rows give 8 merged rows, unless primary keys match and rows are combined.
                for (int dr = 0; dr < compTable.Rows.Count; dr++) 
                {
                    irasApi.COMPANY_CODE = compTable.Rows[dr]["CODE"].ToString().Trim();
                    DataSet ds = _client.GetSummaryByUserIDAndYear(irasApi, accessToken);
                    data.Merge(ds);
                }
            }
            else 
            {
                data = _client.GetSummaryByUserIDAndYear(irasApi, accessToken);
            }
            _client.Close();

            // CreateReport reads this cache, so an export matches what the page showed without
            // calling the API again.
            Session["iras_summary_ds"] = data;

            return data;

        }

        /// <summary>
        /// Expects table 0 to hold the detail rows and table 1 to hold the header, with the company
        /// name and registration number in its first row.
        /// </summary>
        protected void GetData() 
        {
            DataSet dsSummary = GetDatafromApiSummary();
            string year = LoginSession.Year;
            string bathInd = Session["dt_summary_batchInd"].ToString();
            if (dsSummary != null && dsSummary.Tables.Count > 0) 
            {
                DataTable HeaderDT = dsSummary.Tables[1]; // Header
                DataTable detailDT = dsSummary.Tables[0]; // Detail

                this.lblOrgantionName.Text = HeaderDT.Rows[0]["COMPANYNAME"].ToString().Trim();
                this.lblOrganizationID.Text = HeaderDT.Rows[0]["REGISTRATIONNUMBER"].ToString().Trim();
                // A batch indicator of "J" is displayed as "A", and any other value is shown
                // unchanged.
                this.lblBathIndicator.Text = bathInd == "J" ? "A" : bathInd;
                this.lblBasicYear.Text = year;
                this.lblNumberofRecord.Text = detailDT.Rows.Count.ToString();

                // The totals use long accumulators, and a DBNull cell counts as 0. If a column
                // holds fractional values, Convert.ToInt64 rounds to the nearest even integer, so
                // 2.5 becomes 2 and 3.5 becomes 4.
                long salary = 0;
                long bonus = 0;
                long directorFees = 0;
                long others = 0;
                long cpf = 0;
                long donation = 0;
                long mbf = 0;
                long profilt = 0;

                for (int dr = 0; dr < detailDT.Rows.Count; dr++) 
                {
                    salary = salary + (detailDT.Rows[dr]["SALARY"] != DBNull.Value ? Convert.ToInt64(detailDT.Rows[dr]["SALARY"]) : 0);
                    bonus = bonus + (detailDT.Rows[dr]["BONUS"] != DBNull.Value ? Convert.ToInt64(detailDT.Rows[dr]["BONUS"]) : 0);
                    directorFees = directorFees + (detailDT.Rows[dr]["DIRECTORFEE"] != DBNull.Value ? Convert.ToInt64(detailDT.Rows[dr]["DIRECTORFEE"]) : 0);
                    others = others + (detailDT.Rows[dr]["OTHERS"] != DBNull.Value ? Convert.ToInt64(detailDT.Rows[dr]["OTHERS"]) : 0);
                    cpf = cpf + (detailDT.Rows[dr]["CPF"] != DBNull.Value ? Convert.ToInt64(detailDT.Rows[dr]["CPF"]) : 0);
                    donation = donation + (detailDT.Rows[dr]["DONATION"] != DBNull.Value ? Convert.ToInt64(detailDT.Rows[dr]["DONATION"]) : 0);
                    mbf = mbf + (detailDT.Rows[dr]["MBF"] != DBNull.Value ? Convert.ToInt64(detailDT.Rows[dr]["MBF"]) : 0);
                    profilt = profilt + (detailDT.Rows[dr]["PROFIT"] != DBNull.Value ? Convert.ToInt64(detailDT.Rows[dr]["PROFIT"]) : 0);
                }

                this.lblSalary.Text = "$ " + salary.ToString("#,#");
                // The "#,#" format turns 1234567 into "1,234,567" but turns 0 into an empty
                // string, which is why each zero total is written as "0" explicitly.
                this.lblBonus.Text = "$ " + (bonus == 0 ? "0" : bonus.ToString("#,#"));
                this.lblDirectorFees.Text = "$ " + (directorFees == 0 ? "0" : directorFees.ToString("#,#"));
                this.lblOther.Text = "$ " + (others == 0 ? "0" : others.ToString("#,#"));
                this.lblCpf.Text = "$ " + (cpf == 0 ? "0" : cpf.ToString("#,#"));
                this.lblDonation.Text = "$ " + (donation == 0 ? "0" : donation.ToString("#,#"));
                this.lblMBF.Text = "$ " + (mbf == 0 ? "0" : mbf.ToString("#,#"));
                this.lblProfilt.Text = "$ " + (profilt == 0 ? "0" : profilt.ToString("#,#"));
                // The grid shows the raw detail table, and its row count is the record count label
                // set above.
                this.gvSummary.DataSource = detailDT;
                this.gvSummary.DataBind();

            }
        }

        /// <summary>
        /// Returns an empty string for DBNull, blank text, DateTime's default value, or a date
        /// whose short form is "01/01/1900". That last test compares against the current culture's
        /// short-date text, so it matches only cultures that print that date this way.
        /// </summary>
        public string GetDateFormat(object value)
        {
            if (value == System.DBNull.Value || string.IsNullOrEmpty(value.ToString().Trim()) || Convert.ToDateTime(value) == new DateTime() || Convert.ToDateTime(value).ToShortDateString() == "01/01/1900")
            {
                return "";
            }
            return Convert.ToDateTime(value).ToShortDateString();
        }

        /// <summary>
        /// "P" streams a PDF and "E" streams the workbook. Any other value still builds the report
        /// but writes nothing to the response.
        /// </summary>
        public void ExportReport(string ReportType)
        {

            ExcelFile xls = CreateReport();
            if (xls != null)
            {
                using (MemoryStream fileStream = new MemoryStream())
                {
                    using (FlexCel.Render.FlexCelPdfExport pdf = new FlexCel.Render.FlexCelPdfExport())
                    {
                        if (ReportType == "P")
                        {
                            // Only sheet 1 of the filled template goes into the PDF, on A4 pages,
                            // with Asian font mapping for the glyphs.
                            FlexCel.Core.TPaperSize pageSize1 = FlexCel.Core.TPaperSize.A4;
                            pdf.PageSize = new FlexCel.Core.TPaperDimensions(pageSize1);
                            pdf.FontMapping = FlexCel.Pdf.TFontMapping.Asian;
                            xls.ActiveSheet = 1;
                            pdf.Workbook = xls;
                            pdf.BeginExport(fileStream);
                            pdf.ExportSheet();
                            pdf.EndExport();
                            fileStream.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=IR8A_Summary.pdf");
                            Response.AddHeader("Content-Length", fileStream.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/pdf";
                            Response.BinaryWrite(fileStream.ToArray());
                            Response.Flush();
                            // Response.End stops the request here, so nothing after it in this
                            // method runs.
                            Response.End();


                        }
                        if (ReportType == "E")
                        {
                            // Fits row heights across the workbook to the filled content before
                            // saving, so the Excel file does not keep the template's fixed
                            // heights.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(fileStream);
                            fileStream.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=IR8A_Summary.xls");
                            Response.AddHeader("Content-Length", fileStream.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(fileStream.ToArray());
                            Response.Flush();
                            Response.End();
                        }


                    }
                }
            }
        }

        /// <summary>
        /// Fills the template at a path relative to the page, resolved through MapPath. Data comes
        /// from the cached DataSet, or from a fresh API call if the cache is empty. Every header
        /// and total field is copied from the label texts, so the export matches the page. Any
        /// exception is shown to the user and gives null, which makes ExportReport write nothing.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);
                string templatePath = "../IrasTemplate/FormIR8A_Summary.xls";

                string year = LoginSession.Year;
                string bathInd = Session["dt_summary_batchInd"].ToString();
                if (!string.IsNullOrEmpty(templatePath))
                {
                    xls.Open(MapPath(templatePath));

                    using (FlexCel.Report.FlexCelReport report = new FlexCel.Report.FlexCelReport())
                    {
                        DataSet dsDetail = new DataSet();
                        if (Session["iras_summary_ds"] != null)
                        {
                            dsDetail = (DataSet)(Session["iras_summary_ds"]);
                        }
                        else
                        {
                            dsDetail = GetDatafromApiSummary();
                        }
                        if (dsDetail != null)
                        {
                            // Registers every table in the DataSet under its own name so the
                            // template's bands can bind to the detail and header tables.
                            report.AddTable(dsDetail);
                            report.SetValue("ReportTitle", "IR8A Summary");
                            report.SetValue("CompanyName", this.lblOrgantionName.Text);
                            // The print date and time come from the server clock at the moment of
                            // export.
                            report.SetValue("Days", DateTime.Now.Day.ToString());
                            report.SetValue("Months", DateTime.Now.Month.ToString());
                            report.SetValue("Years", DateTime.Now.Year.ToString());
                            report.SetValue("Time", DateTime.Now.ToLongTimeString());
                            report.SetValue("UserId", PayrollSession.sUserId);
                            report.SetValue("TotalCount", this.lblNumberofRecord.Text);
                            report.SetValue("OID", this.lblOrganizationID.Text);
                            report.SetValue("BYear", this.lblBasicYear.Text);
                            report.SetValue("BInc", this.lblBathIndicator.Text);
                            report.SetValue("TSalary", this.lblSalary.Text);
                            report.SetValue("TBonus", this.lblBonus.Text);
                            report.SetValue("TDicFee", this.lblDirectorFees.Text);
                            report.SetValue("TOthers", this.lblOther.Text);
                            report.SetValue("TDonation", this.lblDonation.Text);
                            report.SetValue("TMBF", this.lblMBF.Text);
                            report.SetValue("TProfit", this.lblProfilt.Text);
                            report.SetValue("TCpf", this.lblCpf.Text);
                            report.Run(xls);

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
            catch (Exception ex)
            {
                // Out-of-memory is recognised by searching the exception message text. In that
                // case a collection is forced before the shorter-range prompt is shown.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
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
        #endregion Method

        #region Control

        /// <summary>
        /// Exports the current summary as a PDF download.
        /// </summary>
        protected void btnPDF_Click(object sender, EventArgs e)
        {
            this.ExportReport("P");
        }

        /// <summary>
        /// Exports the current summary as an Excel download.
        /// </summary>
        protected void btnExcel_Click(object sender, EventArgs e)
        {
            this.ExportReport("E");
        }
        #endregion Control
    }
}
