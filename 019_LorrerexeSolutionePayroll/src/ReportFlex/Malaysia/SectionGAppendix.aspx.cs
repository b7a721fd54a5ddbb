/*
 * Builds Section G appendix and checking reports for a chosen company entry and sends them to the
 * browser. The data comes from the income tax report service, fills an Excel template through
 * FlexCel, and is streamed as PDF, or as Excel for any other format. Each drop-down value holds
 * pipe-separated fields that feed both the data load and the report values. A separate
 * December-only action renders one PDF per employee row and stores its bytes in TEASLIP. The field
 * rptType is shared state: each path sets it before LoadData passes it to the service.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using FlexCel.Render;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.IncomeTaxReportService;
using Lorrerex.eSolution.ePayroll.StatutoryService;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class SectionGAppendix : EPayrollBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The setup parameter e_ea decides whether the E-EA button is shown; it is checked on
            // every load, postbacks included, not only the first.
            Core.BaseAdapter BaseAdapterRef = new Core.BaseAdapter();

            if (BaseAdapterRef.LoadSetupParam("e_ea", "ePayroll") == "1")
            { btnGenerateEA.Visible = true; }

            // Labels, company binding and the default print date are set only on first load, so a
            // postback keeps the user's selection and any edited date.
            if (!IsPostBack)
            {
                labCompanyAndEPF.Text = "Income Tax Account No.";
                rfvCompanyAndEPF.Text = "Choose Income Tax Account No.";

                ddlCompanyAndEPF_DataBind();

                // Day and month are padded to two digits, giving a dd/MM/yyyy string; for example
                // day 5 of month 3 becomes "05/03/" followed by the year.
                txtPrintDate.Text = DateTime.Now.Day.ToString().PadLeft(2, '0') + "/" +
                                    DateTime.Now.Month.ToString().PadLeft(2, '0') + "/" +
                                    DateTime.Now.Year.ToString();
            }
            JqueryConfirmDialog(85);
        }

        protected void btnAppendix_Click(object sender, EventArgs e)
        {
            // Renders the Appendix template as PDF and writes it to the response as a download.
            ExportReport(ReportFormat.PDF, ReportType.Appendix);
            MsgBoxPayroll(this.Page, MessageIcon.Success, "Generate Successfully.");
        }

        protected void btnChecking_Click(object sender, EventArgs e)
        {
            // Same PDF download path as the appendix, using the checking template and file name.
            ExportReport(ReportFormat.PDF, ReportType.Checking);
        }

        protected void btnGenerateEA_Click(object sender, EventArgs e)
        {
            // E-EA slips are only built when the login month is 12; any other month shows an
            // information message instead.
            if (Convert.ToInt16(WebUtil.LoginSession.Month) == 12)
            {
                // Success is combined with &= across all employees, so one failed write makes the
                // final message an error, while later rows are still processed.
                bool Msg = true;
                // Period key is the login year followed by "12", matching the December rows in
                // TEASLIP.
                string period = WebUtil.LoginSession.Year + "12";
                ExcelFile xls;
                var token = (EPayrollToken)HttpContext.Current.Session["EPayrollToken"];
                string companyCode = token.SCompanyCode;


                // rptType must be set before LoadData, because it is sent to the service as the
                // ReportType parameter.
                rptType = "Appendix";
                DataSet DSAll = LoadData();

                foreach (DataRow row in DSAll.Tables["Report"].Rows)
                {
                    DataSet ds = new DataSet();
                    // Keeps only the rows of the current employee; single quotes in EMP_NO are
                    // doubled so the filter expression stays valid.
                    DataTable dt = DSAll.Tables["Report"].Select("EMP_NO = '" + row["EMP_NO"].ToString().Replace("'", "''") + "'").CopyToDataTable();
                    dt.TableName = "Report";

                    // Clone copies only the Address schema, so each employee's report gets an
                    // Address table with no rows.
                    DataTable dt2 = DSAll.Tables["Address"].Clone();
                    dt2.TableName = "Address";

                    ds.Tables.Add(dt);
                    ds.Tables.Add(dt2);
                    // Uses the overload that takes a prepared DataSet, so the service is not
                    // called again for each employee.
                    xls = CreateReport(ReportType.Appendix, ds);

                    using (MemoryStream ms = new MemoryStream())
                    {
                        using (FlexCelPdfExport PdfExport = new FlexCelPdfExport())
                        {
                            xls.ActiveSheet = 1;
                            PdfExport.Workbook = xls;
                            PdfExport.BeginExport(ms);
                            PdfExport.ExportSheet();
                            PdfExport.EndExport();
                            // Rewinds the stream after export; the bytes are then copied into a
                            // new stream and read back in full.
                            ms.Position = 0;

                            ms.ToArray();

                            Stream strm = new MemoryStream(ms.ToArray());
                            BinaryReader br = new BinaryReader(strm);
                            Byte[] IMG = br.ReadBytes((int)strm.Length);
                            // Turns the PDF into a hex binary literal for SQL: BitConverter yields
                            // "25-50" for bytes 0x25 and 0x50, and removing dashes gives "0x2550".
                            string BIN = "0x" + BitConverter.ToString(IMG).Replace("-", string.Empty);

                            string empNo = row["EMP_NO"].ToString().Trim().Replace("'", "''");
                            string userId = Convert.ToString(EPayrollSession.sUserId).Replace("'", "''");

                            // A connection is opened and closed around each employee's statement
                            // rather than once for the loop.
                            OpenDB();
                            // Replaces TSECT_G if a row for this employee, period and cycle E
                            // exists; otherwise it inserts a positional row with the user id as
                            // the seventh value and the PDF as the twelfth of fourteen.
                            string cmdSQL = "" +
                               "IF EXISTS (SELECT * FROM TEASLIP where EMPNO='" + empNo + "' and PERIOD='" + period + "' and CYCLE='E' ) \r\n " +
                               "BEGIN \r\n " +
                               "UPDATE TEASLIP SET \r\n " +
                               "TSECT_G = " + BIN + "\r\n " +
                               "WHERE EMPNO = '" + empNo + "' and PERIOD = '" + period + "' and CYCLE = 'E' \r\n " +
                               "END \r\n " +
                               "ELSE \r\n " +
                               "BEGIN \r\n " +
                               "INSERT INTO TEASLIP VALUES('" + empNo + "','" + period + "', 'E', '','','', '" + userId + "','', '' ,'',''," + BIN + ",'','') \r\n " +
                               "END ";

                            Msg &= DbConn.ExecuteNonQuery(cmdSQL, false);
                            CloseDB();
                        }
                    }
                }
                if (Msg)
                    MsgBoxPayroll(this.Page, MessageIcon.Success, "Generate Successfully.");
                else
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Generate Failed.");
            }
            else
            {
                MsgBoxPayroll(this.Page, MessageIcon.Info, "You can only generate E-EA in December.");
            }
        }
        #region "Category"

        /// <summary>
        /// The enum name also decides rptType and, through GetTemplate and GetGenerateFilename, the
        /// template and download name.
        /// </summary>
        public enum ReportType
        {
            Appendix = 1,
            Checking = 2
        }

        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }
        #endregion

        /// <summary>
        /// Loads data through the service, opens the template, registers every table, sets report
        /// values and runs. Any type other than Appendix sets rptType to "Checking". CompanyName is
        /// field 1 with field 5 in brackets; for "C1|ABC|x|E9|y|Z" it gives "ABC(Z)" and EmployerNo
        /// "E9". The value needs at least six fields.
        /// </summary>
        private ExcelFile CreateReport(ReportType reportType)
        {
            XlsFile xls = new XlsFile(true); // #opening xls file#
            rptType = reportType.ToString() == ReportType.Appendix.ToString() ? "Appendix" : "Checking";

            string template = GetTemplate(reportType);

            using (FlexCelReport fr = new FlexCelReport())
            {
                using (DataSet dsReport = LoadData())
                {
                    xls.Open(MapPath(template));   // open template file #

                    fr.AddTable(dsReport);        // populate data into template file #
                }

                fr.SetValue("Year", WebUtil.LoginSession.Year);
                fr.SetValue("LoginUserId", EPayrollSession.sUserId);
                fr.SetValue("PrintDate", txtPrintDate.Text);
                fr.SetValue("CompanyName", ddlCompanyAndEPF.SelectedValue.Split('|')[1].ToString() + "(" + ddlCompanyAndEPF.SelectedValue.Split('|')[5].ToString() + ")");
                fr.SetValue("EmployerNo", ddlCompanyAndEPF.SelectedValue.Split('|')[3].ToString());

                fr.Run(xls);

                return xls;
            }
        }

        /// <summary>
        /// Unlike the other overload it leaves rptType alone, uses the DataSet it is given, prints
        /// today's date instead of the text box, and shows field 1 alone as the company name.
        /// </summary>
        private ExcelFile CreateReport(ReportType reportType, DataSet ds)
        {
            XlsFile xls = new XlsFile(true);
            string template = GetTemplate(reportType);

            using (FlexCelReport fr = new FlexCelReport())
            {
                xls.Open(MapPath(template));
                fr.AddTable(ds);

                fr.SetValue("Year", WebUtil.LoginSession.Year);
                fr.SetValue("LoginUserId", EPayrollSession.sUserId);
                fr.SetValue("PrintDate", DateTime.Now.ToString("dd/MM/yyyy"));
                fr.SetValue("CompanyName", ddlCompanyAndEPF.SelectedValue.Split('|')[1].ToString());
                fr.SetValue("EmployerNo", ddlCompanyAndEPF.SelectedValue.Split('|')[3].ToString());

                fr.Run(xls);

                return xls;
            }
        }

        private DataSet LoadData()
        {
            Dictionary<string, object> param = new Dictionary<string, object>();

            // The query filter joins the session query, the user query and the wage-hiding clause
            // in that order.
            param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());
            param.Add("YEAR", WebUtil.LoginSession.Year);
            param.Add("LoginUserId", EPayrollSession.sUserId);
            param.Add("LoginYear", WebUtil.LoginSession.Year);
            param.Add("LoginPeriod", WebUtil.LoginSession.Period);
            // Period1 is the first period of the login year and Period2 the login period, so the
            // range runs from the year's start to the current period.
            param.Add("Period1", WebUtil.LoginSession.Year + "01");
            param.Add("Period2", WebUtil.LoginSession.Period);
            // Company code comes from field 0 and the employer income tax number from field 3 of
            // the selected value.
            param.Add("COMPANYCODE", ddlCompanyAndEPF.SelectedValue.Split('|')[0].ToString());
            param.Add("ER_INCO_NO", ddlCompanyAndEPF.SelectedValue.Split('|')[3].ToString());
            param.Add("ReportType", rptType);
            param.Add("Cycle", WebUtil.LoginSession.Cycle);
            IIncomeTaxReportBAL client = new IncomeTaxReportBALClient();
            AccessTokenDB accToken = GetAccessTokenDB();
            DataSet dsResult = client.PrepareReportForSectionGAppendix(param, accToken);
            return dsResult;
        }
        /// <summary>
        /// PDF exports sheet 1 only; every other format saves the whole workbook as xlsx.
        /// Response.Clear drops page output so only the file bytes are sent, with Content-Length
        /// taken from the stream. The hidden TokenValue is returned in a fileDownloadToken cookie
        /// with the file.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat, ReportType reportType)
        {
            ExcelFile xls;
            xls = CreateReport(reportType);

            using (MemoryStream ms = new MemoryStream())
            {
                switch (reportFormat)
                {
                    case ReportFormat.PDF:
                        using (FlexCelPdfExport PdfExport = new FlexCelPdfExport())
                        {
                            xls.ActiveSheet = 1;
                            PdfExport.Workbook = xls;
                            PdfExport.BeginExport(ms);
                            PdfExport.ExportSheet();
                            PdfExport.EndExport();
                            ms.Position = 0;

                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + GetGenerateFilename(reportType) + ".pdf");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/pdf";
                            Response.BinaryWrite(ms.ToArray());
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.Flush();
                            Response.End();
                        }
                        break;

                    default:
                        xls.Save(ms);
                        ms.Position = 0;

                        Response.Clear();
                        Response.AddHeader("Content-Disposition", "attachment; filename=" + GetGenerateFilename(reportType) + ".xlsx");
                        Response.AddHeader("Content-Length", ms.Length.ToString());
                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                        Response.ContentType = "application/ms-excel";
                        Response.BinaryWrite(ms.ToArray());
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                        Response.Flush();
                        Response.End();
                        break;
                }
            }
        }

        /// <summary>
        /// Paths are relative to the page and are resolved with MapPath by the caller; an unknown
        /// type yields an empty string.
        /// </summary>
        private string GetTemplate(ReportType reportType)
        {
            switch (reportType)
            {
                case ReportType.Appendix:
                    return "Templates/SectionGAppendix.xlsx";

                case ReportType.Checking:
                    return "Templates/SectionGCheckingReport.xlsx";
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the name without an extension; ExportReport adds ".pdf" or ".xlsx".
        /// </summary>
        private string GetGenerateFilename(ReportType reportType)
        {
            switch (reportType)
            {
                case ReportType.Appendix:
                    return "Section[G]Appendix";

                case ReportType.Checking:
                    return "SectionCheckingReport";
            }
            return string.Empty;
        }

        /// <summary>
        /// Page instances are created per request, so this holds only what was set earlier in the
        /// same request.
        /// </summary>
        private string rptType = string.Empty;

        /// <summary>
        /// Fills the company drop-down from the statutory service by country and user query. Each
        /// entry shows FormE_CompName and carries the pipe-separated DataValueField that later code
        /// splits.
        /// </summary>
        private void ddlCompanyAndEPF_DataBind()
        {
            IStatutoryBAL client = new StatutoryBALClient();
            AccessTokenDB accToken = GetAccessTokenDB();
            Dictionary<string, object> parameter = new Dictionary<string, object>();
            DataTable dtCompany;
            parameter.Add("Country", EPayrollSession.Country);
            parameter.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());
            dtCompany = client.Statutory_Get_Various_Fields_By_Param(accToken, parameter);

            if (dtCompany.Rows.Count > 0)
            {
                ddlCompanyAndEPF.DataTextField = "FormE_CompName";
                ddlCompanyAndEPF.DataValueField = "DataValueField";
                ddlCompanyAndEPF.DataSource = dtCompany;
                ddlCompanyAndEPF.DataBind();
            }
            // The placeholder is added unless exactly one row came back: with no rows the list
            // holds only the placeholder, and with one row that company is selected directly.
            if (dtCompany.Rows.Count != 1)
                ddlCompanyAndEPF.Items.Insert(0, new ListItem("-PLEASE SELECT-", string.Empty));
        }
    }
}
