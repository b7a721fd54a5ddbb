/*
 * Web page that produces Form3 for a chosen SOCSO account as an Excel or PDF download, built from
 * a FlexCel template. The company list is filled once on first load. An export runs ExportReport,
 * which calls CreateReport, which calls LoadData. LoadData fetches the login period's data and
 * sets companyName and page through out parameters. CreateReport then adds those values, the print
 * date and the period's month name and year to the template before running it.
 */
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.ReportService;
using Lorrerex.WebUtil;


namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public class Form3 : EPayrollBasePage
    {
        #region Enum

        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2,
        }

        #endregion

        #region Variables

        /// <summary>
        /// Set by GetForm3 as out values in LoadData and read in CreateReport after that call has
        /// returned.
        /// </summary>
        string companyName;
        int page;

        #endregion

        #region Controls

        protected HtmlForm form1;
        protected Label lblErrUserProfileSetup;
        protected Label lblMsgUserProfileSetup;
        protected Label labCompanyAndEPF;
        protected DropDownList ddlCompany;
        protected RequiredFieldValidator rfvCompany;
        protected Button btnPDF;
        protected Button btnExcel;
        protected HtmlInputHidden TokenValue;

        #endregion

        #region Page

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Labels and the company list are set up only on the first request, so export
                // postbacks keep the chosen company.
                labCompanyAndEPF.Text = "SOCSO Account No.";
                rfvCompany.Text = "Choose SOCSO Account No.";
                ddlCompany_DataBind();
            }
        }

        #endregion

        #region Button

        protected void btnPDF_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }

        protected void btnExcel_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        #endregion

        #region Control

        private void ddlCompany_DataBind()
        {
            AccessTokenDB token = GetAccessTokenDB();

            Dictionary<string, object> param_dict = new Dictionary<string, object>();
            param_dict.Add("Country", EPayrollSession.Country);
            param_dict.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());

            Lorrerex.eSolution.ePayroll.StatutoryService.IStatutoryBAL bal = new StatutoryService.StatutoryBALClient();
            DataTable dt = bal.Statutory_Get_Various_Fields_By_Param(token, param_dict);

            // Items show the SOCSO number and company name. The value is a '|'-separated string
            // whose first field becomes COMPANYCODE.
            if (dt.Rows.Count > 0)
            {
                ddlCompany.DataTextField = "CSocsoNo_CompName";
                ddlCompany.DataValueField = "DataValueField";
                ddlCompany.DataSource = dt;
                ddlCompany.DataBind();
            }

            // A placeholder is added unless exactly one company came back, in which case that
            // company is preselected.
            if (dt.Rows.Count != 1)
            {
                ddlCompany.Items.Insert(0, new ListItem("-PLEASE SELECT-", string.Empty));
            }
        }
        #endregion

        #region FlexCel Report

        private ExcelFile CreateReport()
        {
            XlsFile xls = new XlsFile(true);
            
            String sFilename = GetGenerateFilename;
            using (FlexCelReport fr = new FlexCelReport())
            {
                // LoadData runs before the SetValue calls because it assigns companyName and page.
                DataSet ds = LoadData();

                xls.Open(MapPath(sFilename));

                // Year and month are parsed from Period (yyyyMM) to build Bulan. The month name
                // follows the current culture, so '202403' under an English culture gives 'March
                // 2024'.
                int Year = Int32.Parse(LoginSession.Period.Substring(0, 4));
                int Month = Int32.Parse(LoginSession.Period.Substring(4, 2));
                string strBulan = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(Month) + " " + Year.ToString();

                fr.AddTable(ds);
                fr.SetValue("PrintDate", DateTime.Now.Date.ToString("dd/MM/yyyy"));
                fr.SetValue("CompanyName", companyName);
                fr.SetValue("Page", page);
                fr.SetValue("Bulan", strBulan);

                fr.Run(xls);
            }
            return xls;
        }

        private DataSet LoadData()
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();

            int Year = Int32.Parse(LoginSession.Period.Substring(0, 4));
            int Month = Int32.Parse(LoginSession.Period.Substring(4, 2));
            int lastDay = System.DateTime.DaysInMonth(Year, Month);

            dict.Add("Period", LoginSession.Period);
            // PadLeft(1, '0') leaves one- and two-digit month strings unchanged, so '202403' gives
            // Start '2024-3-01' and End '2024-3-31'.
            dict.Add("Start", Year.ToString() + "-" + Month.ToString().PadLeft(1, '0') + "-01");
            dict.Add("End", Year.ToString() + "-" + Month.ToString().PadLeft(1, '0') + "-" + lastDay.ToString());
            dict.Add("COMPANYCODE", ddlCompany.SelectedValue.Split('|')[0]);
            dict.Add("TransType", "CSOCSO_NO");
            // The filter strings are rewritten so that 'EMPLOYEE' becomes 'E'. In the wage clause
            // only 'EMPLOYEE.' is replaced.
            dict.Add("Query", EPayrollSession.XQuery.Replace("EMPLOYEE", "E") + EMSGlobal.UserQuery().Replace("EMPLOYEE", "E") + ReportEngine.HideWage().Replace("EMPLOYEE.", "E."));

            AccessTokenDB token = GetAccessTokenDB();

            IReportBAL bal = new ReportBALClient();

            // Returns the data set and fills companyName and page through the out parameters.
            return bal.GetForm3(out companyName, out page, dict, token);
        }

        /// <summary>
        /// Builds the report and sends it as a Form3 attachment in the chosen format. Response.End
        /// stops the page once the file bytes and the token cookie are written.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = CreateReport();
            using (MemoryStream outStream = new MemoryStream())
            {
                switch (reportFormat)
                {
                    case ReportFormat.Excel:
                        // Row heights are autofitted only for the Excel output, before saving.
                        xls.AutofitRowsOnWorkbook(true, true, 1.0f);
                        xls.Save(outStream);
                        outStream.Position = 0;
                        
                        Response.Clear();
                        Response.AddHeader("Content-Disposition", "attachment; filename=Form3.xlsx");
                        Response.AddHeader("Content-Length", outStream.Length.ToString());
                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                        Response.ContentType = "application/ms-excel";
                        Response.BinaryWrite(outStream.ToArray());

                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                        
                        Response.Flush();
                        Response.End();

                        break;

                    case ReportFormat.PDF:

                        using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                        {
                            // Font mapping is set before the workbook is attached and the export
                            // begins.
                            pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;                                

                            // ExportSheet renders only the active sheet, so sheet 1 is selected
                            // first.
                            xls.ActiveSheet = 1;

                            pdf.Workbook = xls;

                            pdf.BeginExport(outStream);
                            pdf.ExportSheet();
                            pdf.EndExport();
                            
                            outStream.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=Form3.pdf");
                            Response.AddHeader("Content-Length", outStream.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/pdf";
                            Response.BinaryWrite(outStream.ToArray());
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.Flush();
                            Response.End();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Template path relative to the page, resolved through MapPath in CreateReport.
        /// </summary>
        private string GetGenerateFilename
        {
            get
            {
                return "Templates/Form3.xlsx";
            }
        }
        #endregion
    }
}
