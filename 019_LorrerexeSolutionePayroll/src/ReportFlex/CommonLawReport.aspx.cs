/*
 * Serves the common-law report page. On first load it lists the companies for the session's
 * country and profile. Either export button loads report data for the session period and the
 * chosen companies, fills a FlexCel template with it and some header values, and streams the
 * result as Excel or PDF. Page_Load sets the period and access token on every request, before the
 * button handlers use them. CreateReport shows a message and returns null on any failure, and
 * ExportReport then writes nothing.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.ReportService;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public class CommonLawReport : EPayrollBasePage
    {
        /// <summary>
        /// Rebuilt from the session period on every request. The header uses its MonthName and
        /// Year.
        /// </summary>
        private Period periodObj;
        private Profile profileObj;
        private Company companyObj;
        private Query queryObj;
        private CompanyBALClient companyBAL;

        #region Controls
        protected HtmlForm form1;
        protected ScriptManager ScriptManager;
        protected Panel pnlForm;
        protected Label lblTitle;
        protected Label lblCompanyFrom;
        protected UserControls.MultiSelectDropDownList mtsddlCompany;
        protected Label Label3;
        protected DropDownList ddlHeaderName;
        protected Button btnPDF;
        protected Button btnExcel;
        #endregion

        #region Properties

        /// <summary>
        /// Set in Page_Load on each request and passed to every service call here.
        /// </summary>
        private AccessToken accesstoken
        {
            get;
            set;
        }
        #endregion

        #region Enum

        public enum ReportFormat
        {
            Excel = 1, PDF = 2
        }

        #endregion

        /// <summary>
        /// The period and token are set on every request, including the export postbacks. The
        /// company list is bound only once and kept by view state afterwards.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            //setup BO from sess0n
            periodObj = new Period();
            periodObj.Value = LoginSession.Period;
            accesstoken = this.GetAccessToken();
            if (!IsPostBack)
            {
                BindCompany();
            }
        }

        #region "Bindding"


        private void BindCompany()
        {
            profileObj = new Profile();
            profileObj.Country.Name = EPayrollSession.Country;
            profileObj.Code = EPayrollSession.sProfileID;
            companyBAL = new CompanyBALClient();
            // Starts with nothing checked. LoadData treats an empty selection as all companies.
            mtsddlCompany.ClickOnCheckAll(false);
            mtsddlCompany.TextFieldName = "COMPANYNAME";
            mtsddlCompany.ValueFieldName = "COMPANYCODE";
            mtsddlCompany.DataBind(companyBAL.LoadCompanyCodeAndNameByCountryAndProfileCode(profileObj, accesstoken).Tables[0]);
        }

        #endregion

        #region "Function"
        /// <summary>
        /// Get Coy name from the company profile
        /// </summary>
        /// <returns></returns>
        protected string GetCompanyName()
        {

            string strCompanyName = string.Empty;
            // Opens the base page's connection and reads the company profile table through the
            // adapter. An adapter failure returns an empty name.
            base.OpenDB();
            Lorrerex.eSolution.ePayroll.Adapters.CompanynameAdapter adapter = new Adapters.CompanynameAdapter();

            bool blnRes = adapter.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (!blnRes)
            {
                return "";
            }
            else
            {
                // Row 0 is taken as the company profile. An empty table throws here, and
                // CreateReport's catch shows the error.
                System.Data.DataRow Dr = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
                strCompanyName = Dr["COMPANY"].ToString().Trim();
                base.CloseDB();
                return strCompanyName;

            }
        }

        /// <summary>
        /// return filename that will be generate
        /// </summary>
        /// <returns></returns>
        private string GetGenerateFilename()
        {
            // Relative to this page. CreateReport resolves it with MapPath.
            return "Template/CommonLawReport.xls";
        }

        private DataSet LoadData()
        {
            ReportBALClient reportBAL = new ReportBALClient();
            DataSet ds = new DataSet();
            companyObj = new Company();
            // An empty selection is switched to all companies. Any "ALL," entry is removed before
            // quoting, so ALL,C1,C2 becomes C1','C2.
            if (mtsddlCompany.Value.Trim() == "") mtsddlCompany.ClickOnCheckAll(true);
            companyObj.Code = ToQuotedList(mtsddlCompany.Value.Replace("ALL,", ""));
            // Passes the session's query filters and the wage-hide setting to the report service.
            queryObj = new Query() { XQuery = EPayrollSession.XQuery, UQuery = Adapters.EMSGlobal.UserQuery(), WageQuery = EPayrollSession.sIsWageHIde, WQuery = EPayrollSession.WQuery };
            ds = reportBAL.LoadCommonLawReport(periodObj, companyObj, queryObj, accesstoken);
            return ds;
        }

        /// <summary>
        /// Turn a comma separated selection into a quoted SQL list body
        /// </summary>
        private static string ToQuotedList(string value)
        {
            // Quotes are doubled before commas are replaced, so the added quotes stay single. Null
            // gives an empty string.
            return (value ?? string.Empty).Replace("'", "''").Replace(",", "','");
        }

        /// <summary>
        /// Fill the template with the report data
        /// </summary>
        /// <returns></returns>
        private FlexCel.Core.ExcelFile CreateReport()
        {
            try
            {
                XlsFile xls = new XlsFile(true);

                string filename = GetGenerateFilename();
                if (!string.IsNullOrEmpty(filename))
                {
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        // get data from db
                        DataSet ds = new DataSet();
                        ds = LoadData();
                        // A null data set shows DbConn's error message and yields no report.
                        if (ds != null)
                        {
                            // open execl
                            xls.Open(MapPath(filename));
                            companyBAL = new CompanyBALClient();
                            // Add data to data source
                            fr.AddTable(ds);
                            fr.SetValue("CompanyName", GetCompanyName());
                            // The header text is both the upper-cased title in the template and,
                            // in ExportReport, the download file name.
                            fr.SetValue("Header", ddlHeaderName.Text.ToUpper());
                            fr.SetValue("MonthAndYear", periodObj.MonthName + " " + periodObj.Year);
                            fr.SetValue("Days", System.DateTime.Now.Day.ToString());
                            fr.SetValue("Months", System.DateTime.Now.Month.ToString());
                            fr.SetValue("Years", System.DateTime.Now.Year.ToString());
                            fr.SetValue("Time", System.DateTime.Now.ToLongTimeString());
                            fr.SetValue("QuerySelection", !string.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode : "ALL");
                            //current user id
                            fr.SetValue("UserId", EPayrollSession.sUserId);
                            fr.Run(xls);
                            return xls;
                        }
                        else
                        {
                            MsgBox.ErrPrompt(this, DbConn.ErrMsg);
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
            catch (Exception err)
            {
                // Out-of-memory is recognised by the exception's message text. The GC is forced
                // and the user is asked for a shorter range. Any other error is shown with its
                // message. Both paths return null.
                if (err.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(this.Page, err.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Export as Excel or PDF
        /// </summary>
        /// <param name="reportFormat"></param>
        private void ExportReport(ReportFormat reportFormat)
        {
            // Null means CreateReport has already shown a message, so nothing is sent.
            FlexCel.Core.ExcelFile xls = CreateReport();

            if (xls != null)
            {
                using (MemoryStream mem = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.Excel:
                            // Rows are auto-fitted before saving. The download is named after the
                            // header text with .xls.
                            xls.AutofitRowsOnWorkbook(true, true, Int32.Parse("1"));
                            xls.Save(mem);
                            mem.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + ddlHeaderName.Text + ".xls");
                            Response.AddHeader("Content-Length", mem.Length.ToString());
                            Response.ContentEncoding = Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(mem.ToArray());
                            Response.Flush();
                            Response.End();
                            break;
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                pdf.FontMapping = TFontMapping.ReplaceAllFonts;
                                // Only sheet 1 goes into the PDF. No page size is set here.
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.BeginExport(mem);
                                pdf.ExportSheet();
                                pdf.EndExport();
                                mem.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=" + ddlHeaderName.Text + ".pdf");
                                Response.AddHeader("Content-Length", mem.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(mem.ToArray());
                                Response.Flush();
                                // Response.End stops the request after the file, so no page markup
                                // follows it.
                                Response.End();
                            }
                            break;

                    }
                }
            }

        }
        #endregion


        #region "Button"

        /// <summary>
        /// No validation step. Each button goes straight to the export.
        /// </summary>
        protected void btnPDF_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);

        }
        protected void btnExcel_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);

        }
        #endregion



    }
}
