/*
 * Builds a yearly SOCSO checking report for one employer account and sends it to the browser as a
 * PDF or .xlsx download. Page_Load fills the account dropdown on first load, and each export click
 * runs ExportReport, then CreateReport, then LoadData. LoadData asks the report service for the
 * twelve months ending at the session period. The same call writes the company name and a page
 * value into the page's fields through out parameters, so CreateReport sets those template values
 * only after LoadData returns. The template header shows only the period's year, not a two-year
 * span.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using Lorrerex.eSolution.ePayroll.StatutoryService;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.ReportService;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;
using FlexCel.Render;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class PencenChecking : EPayrollBasePage
    {
        /// <summary>
        /// Filled through out parameters of GetPencenChecking in LoadData and then passed to the
        /// template as CompanyName and Page.
        /// </summary>
        string companyName;
        int page;
        string contributionYear;

        /// <summary>
        /// ExportReport treats only PDF specially; every other value falls to the default branch
        /// and yields an .xlsx.
        /// </summary>
        public enum ReportFormat { Excel = 1, PDF = 2 };

        protected void Page_Load(object sender, EventArgs e)
        {
            // Filling the list only on the first request keeps the user's selection intact for the
            // export postbacks.
            if (!IsPostBack)
            {
                labCompanyAndEPF.Text = "SOCSO Account No.";
                rfvCompany.Text = "Choose SOCSO Account No.";
                ddlCompany_DataBind();
                
            }
        }

        protected void btnPDF_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }

        protected void btnExcel_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        private void ddlCompany_DataBind()
        {
            AccessTokenDB  accessToken = GetAccessTokenDB();
            Dictionary<string, object> parameter = new Dictionary<string, object>();
            parameter.Add("Country", EPayrollSession.Country);
            parameter.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());
            
            IStatutoryBAL _StatutoryBAL = new StatutoryBALClient();
            DataTable dt = _StatutoryBAL.Statutory_Get_Various_Fields_By_Param(accessToken, parameter);

            // With zero rows nothing is bound and the list holds only the placeholder inserted
            // below.
            if (dt.Rows.Count != 0)
            {
                ddlCompany.DataTextField = "CSocsoNo_CompName";
                ddlCompany.DataValueField = "DataValueField";
                ddlCompany.DataSource = dt;
                ddlCompany.DataBind();
            }
            // A single account stays selected with no placeholder; otherwise an empty-valued
            // placeholder is put at the top.
            if (dt.Rows.Count != 1)
            {
                ddlCompany.Items.Insert(0, new System.Web.UI.WebControls.ListItem("-PLEASE SELECT-", string.Empty));
            }
                      
        }

        private ExcelFile CreateReport()
        {
            XlsFile file = new XlsFile(true);
            string reportTemplate = this.GetGenerateFilename;
            using (FlexCelReport flexCelReport = new FlexCelReport())
            {
                // As a side effect this fills companyName and page, which are read a few lines
                // down.
                DataSet dsReport = LoadData();
                                
                file.Open(MapPath(reportTemplate));
                flexCelReport.AddTable(dsReport);
                // Page and CompanyName come from the report service's out values, not from the
                // dropdown text.
                flexCelReport.SetValue("Page", page);
                flexCelReport.SetValue("CompanyName", companyName);
                // Only the first four characters of the period are shown, e.g. "201812" prints
                // "Year 2018".
                flexCelReport.SetValue("Period", "Year " + LoginSession.Period.Substring(0, 4));
                flexCelReport.SetValue("PrintDate", DateTime.Now.ToString("dd/MM/yyyy hh:mm tt"));
                flexCelReport.SetValue("UserID", EPayrollSession.sUserId);
                flexCelReport.Run(file);
                return file;
            }
        }

        private DataSet LoadData()
        {
            Dictionary<string, object> parameter = new Dictionary<string, object>();
            // The period is parsed as a whole number first, so a non-numeric value throws here;
            // PeriodEnd and iPeriodEnd below are sent as this int rather than as text.
            int period = int.Parse(LoginSession.Period);
            int month = int.Parse(period.ToString().Substring(4, 2));
            int year = int.Parse(period.ToString().Substring(0, 4));
            // Month is characters 4–5 and year 0–3 of the yyyyMM period, and the date is the first
            // of that month.
            DateTime dPeriodEnd = new DateTime(year, month, 1);

            //Get the period start(year+month) for the past 12 months
            int monthPeriodStart = dPeriodEnd.AddMonths(-11).Month;
            // Eleven months back from the end month makes a 12-month window that includes both
            // ends, e.g. "201803" gives 2017-04, sent as PeriodStart "201704".
            int yearPeriodStart = dPeriodEnd.AddMonths(-11).Year;
            contributionYear = yearPeriodStart.ToString() + "/" + year.ToString(); //Example 2017/2018

            parameter.Add("PeriodEndMonth", month);
            parameter.Add("PeriodEndYear", year);
            parameter.Add("PeriodStart", yearPeriodStart.ToString() + monthPeriodStart.ToString().PadLeft(2, '0'));
            parameter.Add("PeriodEnd", period);
            parameter.Add("iPeriodEnd", period);
            parameter.Add("dPeriodEnd", dPeriodEnd);
            // Both the SOCSO_EMP and SOCSO_WAGE pay codes are passed, under separate keys.
            parameter.Add("PayCodeEMP", "SOCSO_EMP");
            parameter.Add("PayCodeWAGE", "SOCSO_WAGE");

            parameter.Add("COMPANYCODE", ddlCompany.SelectedValue.Split('|')[0]);
            parameter.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery());
            parameter.Add("IsHideWage", (Session["EPayrollToken"] as EPayrollToken).SIsWageHIde);
            parameter.Add("WQuery", (Session["EPayrollToken"] as EPayrollToken).WQUERY);
            // The fifth '|' part of the selected value, so the selection needs at least five
            // parts.
            parameter.Add("CSOCSO_NO", ddlCompany.SelectedValue.Split('|')[4]);

            AccessTokenDB accessToken = GetAccessTokenDB();
            IReportBAL _ReportBAL = new ReportBALClient();
            // Returns the DataSet and fills companyName and page in the same call.
            return _ReportBAL.GetPencenChecking(out companyName, out page, parameter, accessToken);
        }     
        
        public void ExportReport(ReportFormat reportFormat)
        {
            // CreateReport runs before any stream or response work, so an exception from the
            // service or template ends the request before anything is written.
            ExcelFile excelFile = CreateReport();
            using (MemoryStream stream = new MemoryStream())
            {
                switch (reportFormat)
                {
                    case ReportFormat.PDF:
                        using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                        {
                            pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                            // ExportSheet renders the active sheet, so the PDF holds only the
                            // first worksheet.
                            excelFile.ActiveSheet = 1; //1-base

                            pdf.Workbook = excelFile;
                            // The PDF is complete in the stream only after EndExport.
                            pdf.BeginExport(stream);
                            pdf.ExportSheet();
                            pdf.EndExport();

                            stream.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=PencenIlat.pdf");
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentEncoding = Encoding.UTF8;
                            Response.ContentType = "application/pdf";
                            Response.BinaryWrite(stream.ToArray());

                            // Create a cookie to token value
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                            Response.Flush();
                            // Ending the response after the flush keeps page markup out of the
                            // downloaded bytes.
                            Response.End();
                        }
                        break;
                    default:
                        // Row heights are autofitted across the whole workbook before saving, so
                        // rows fit the text the report filled in.
                        excelFile.AutofitRowsOnWorkbook(true, true, Single.Parse("1"));
                        excelFile.Save(stream);

                        stream.Position = 0;
                        Response.Clear();
                        Response.AddHeader("Content-Disposition", "attachment; filename=PencenIlat.xlsx");
                        Response.AddHeader("Content-Length", stream.Length.ToString());
                        Response.ContentEncoding = Encoding.UTF8;
                        Response.ContentType = "application/ms-excel";
                        Response.BinaryWrite(stream.ToArray());

                        // Create a cookie to token value
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                        Response.Flush();
                        Response.End();
                        break;
                }
            }
        }

        private string GetGenerateFilename
        {
            get
            {
                return "Templates/PencenIlat.xlsx";
            }
        }
       
    }
}
