/*
 * Web page that produces Form2 for a chosen SOCSO account as an Excel or PDF download, built from
 * a FlexCel template. The company list is filled once on first load. An export button runs
 * ExportReport, which calls CreateReport, which calls LoadData. LoadData queries the report
 * service for the login period and sets the companyName and page fields through out parameters,
 * and CreateReport reads them only after LoadData returns. A radio list chooses between two
 * service calls.
 */
using FlexCel.Core;
using FlexCel.Pdf;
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
using Lorrerex.eSolution.ePayroll.StatutoryService;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public class Form2 : EPayrollBasePage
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
        /// Filled by the report service as out values in LoadData and read in CreateReport, so they
        /// hold data only after LoadData has run in the same request.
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
        protected Label labQuery;
        protected Panel pnlOption;
        /// <summary>
        /// A value of 'N' selects GetForm2; any other value, or no selection, selects
        /// GetForm2AllEmp.
        /// </summary>
        protected RadioButtonList rdoList;
        protected Button btnPDF;
        protected Button btnExcel;
        protected HtmlInputHidden TokenValue;

        #endregion

        #region Page

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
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

            IStatutoryBAL bal = new StatutoryBALClient();
            DataTable dt = bal.Statutory_Get_Various_Fields_By_Param(token, param_dict);

            // Items show the SOCSO number and company name column. The value is a '|'-separated
            // string, and LoadData uses its first field as the company code.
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
                // LoadData must run before the SetValue calls below, because it assigns
                // companyName and page.
                DataSet ds = LoadData();

                xls.Open(MapPath(sFilename));
                fr.AddTable(ds);

                // Each PrintDate value is one character of today's date formatted as dd/MM/yyyy,
                // numbered from the last year digit (0) up to the first day digit (7) and skipping
                // positions 2 and 5. For 05/03/2024, PrintDate7 to PrintDate0 are
                // '0','5','0','3','2','0','2','4'.
                fr.SetValue("PrintDate7", DateTime.Now.Date.ToString("dd/MM/yyyy").Substring(0, 1));
                fr.SetValue("PrintDate6", DateTime.Now.Date.ToString("dd/MM/yyyy").Substring(1, 1));
                fr.SetValue("PrintDate5", DateTime.Now.Date.ToString("dd/MM/yyyy").Substring(3, 1));
                fr.SetValue("PrintDate4", DateTime.Now.Date.ToString("dd/MM/yyyy").Substring(4, 1));
                fr.SetValue("PrintDate3", DateTime.Now.Date.ToString("dd/MM/yyyy").Substring(6, 1));
                fr.SetValue("PrintDate2", DateTime.Now.Date.ToString("dd/MM/yyyy").Substring(7, 1));
                fr.SetValue("PrintDate1", DateTime.Now.Date.ToString("dd/MM/yyyy").Substring(8, 1));
                fr.SetValue("PrintDate0", DateTime.Now.Date.ToString("dd/MM/yyyy").Substring(9, 1));

                fr.SetValue("CompanyName", companyName);
                fr.SetValue("Page", page);

                fr.Run(xls);
            }
            return xls;
        }

        private DataSet LoadData()
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();

            // Period is read as yyyyMM. For example, '202402' gives Year 2024, Month 2 and lastDay
            // 29.
            int Year = Int32.Parse(LoginSession.Period.Substring(0, 4));
            int Month = Int32.Parse(LoginSession.Period.Substring(4, 2));
            int lastDay = System.DateTime.DaysInMonth(Year, Month);

            dict.Add("Period", LoginSession.Period);
            // Start and End are built as text, and the month is not zero-padded. For that period
            // they are '2024-2-01' and '2024-2-29'.
            dict.Add("Start", Year.ToString() + "-" + Month.ToString() + "-01");
            dict.Add("End", Year.ToString() + "-" + Month.ToString() + "-" + lastDay.ToString());
            dict.Add("COMPANYCODE", ddlCompany.SelectedValue.Split('|')[0]);
            dict.Add("TransType", "CSOCSO_NO");
            dict.Add("Year", Year);
            dict.Add("Month", Month);
            // The filter strings are rewritten so that every 'EMPLOYEE' becomes 'E'. In the wage
            // clause only 'EMPLOYEE.' is replaced.
            dict.Add("Query", EPayrollSession.XQuery.Replace("EMPLOYEE", "E") + EMSGlobal.UserQuery().Replace("EMPLOYEE", "E") + ReportEngine.HideWage().Replace("EMPLOYEE.", "E."));

            IReportBAL bal = new ReportBALClient();
            AccessTokenDB token = GetAccessTokenDB();

            // Both calls return the data set and set companyName and page through their out
            // parameters.
            if (rdoList.SelectedValue == "N")

                return bal.GetForm2(out companyName, out page, dict, token);

            else

                return bal.GetForm2AllEmp(out companyName, out page, dict, token);

        }

        /// <summary>
        /// Builds the report and sends it as a Form2 attachment in the chosen format. Response.End
        /// stops the page after the file bytes and the token cookie are written.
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
                        Response.AddHeader("Content-Disposition", "attachment; filename=Form2.xlsx");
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
                            pdf.FontMapping = TFontMapping.ReplaceStandardFonts;                                

                            // ExportSheet renders only the active sheet, so sheet 1 is chosen
                            // first.
                            xls.ActiveSheet = 1;

                            pdf.Workbook = xls;

                            pdf.BeginExport(outStream);
                            pdf.ExportSheet();
                            pdf.EndExport();

                            outStream.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=Form2.pdf");
                            Response.AddHeader("Content-Length", outStream.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/pdf";
                            Response.BinaryWrite(outStream.ToArray());
                            // The cookie carries the hidden TokenValue back to the browser along
                            // with the PDF.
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
                return "Templates/Form2.xlsx";
            }
        }
        #endregion
    }
}
