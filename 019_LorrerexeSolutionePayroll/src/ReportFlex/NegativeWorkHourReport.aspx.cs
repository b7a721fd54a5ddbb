/*
 * Produces the negative work hour report from a FlexCel template. On the first request it sets the
 * cycle and fills the period list, selecting the login period. On every request it fills the
 * shared query object from the session and the report engine. The Excel button saves the chosen
 * period and cycle in reportUtil. ExportReport then fetches a dataset from the report service,
 * runs the template with it plus header values, and writes the result to the response as xlsx or
 * PDF. GetPageValue must run before ExportReport, because the report call reads reportUtil.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web.Security;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.Controls;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using FlexCel.Core;
using System.IO;
using System.Web;
using FlexCel.Render;
using FlexCel.Pdf;
using System.Windows.Forms;




namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class NegativeWorkHourReport : EPayrollBasePage
    {
        #region "Class Variables"
        User user = new User();
        Lorrerex.eSolution.ePayroll.PeriodService.PeriodBALClient periodBAL = new Lorrerex.eSolution.ePayroll.PeriodService.PeriodBALClient();
        /// <summary>
        /// Filled in every Page_Load, so it is set before any click handler passes it to the report
        /// service.
        /// </summary>
        Lorrerex.eSolution.ePayroll.BO.Query query = new Query();
        Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken;
        /// <summary>
        /// Chooses which output branch ExportReport takes.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }
        #endregion
       

        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();

            query.XQuery = EPayrollSession.XQuery;
            query.UQuery = ReportEngine.UQuery();

            // The period list is bound only on the first request; postbacks keep the user's choice
            // through view state.
            if (!Page.IsPostBack)
            {
                // BindPeriod reads periodObj, and periodObj is set only here.
                periodObj = new Period();
                periodObj.Value = LoginSession.Period;
                ddlCycle.SelectedValue = LoginSession.Cycle.ToString().Trim();
                BindPeriod();
            }
        }




        protected void BindPeriod()
        {
            System.Data.DataSet dsOOP = new DataSet();
            periodBAL = new Lorrerex.eSolution.ePayroll.PeriodService.PeriodBALClient();
            dsOOP = periodBAL.BindDDLPeriod(periodObj, accesstoken);
            ddlPeriod.DataSource = dsOOP;
            ddlPeriod.DataTextField = "PERIOD";
            ddlPeriod.DataValueField = "PERIOD";
            ddlPeriod.DataBind();
            // Setting a value that is not among the bound periods makes the list throw
            // ArgumentOutOfRangeException.
            ddlPeriod.SelectedValue = LoginSession.Period;

        }


        protected void btnExcel_Click(object sender, EventArgs e)
        {
            GetPageValue();
            ExportReport(ReportFormat.Excel);
        }

        #region "Methods"
        /// <summary>
        /// Copies the period and cycle selections into a new ReportUtility for the report service
        /// call.
        /// </summary>
        private void GetPageValue()
        {
            reportUtil = new ReportUtility();

            reportUtil.PeriodFrom = ddlPeriod.SelectedValue;
            reportUtil.Cycle = ddlCycle.SelectedValue;

        }
        ReportUtility reportUtil;
        ePayroll.BO.Period periodObj;
        private void ExportReport(ReportFormat reportFormat)
        {
            XlsFile xls = new XlsFile(true);
            // The path is relative to the page; MapPath turns it into a server path before the
            // template is opened.
            string fileName = this.GetFileName();
            var payroll = new Lorrerex.eSolution.ePayroll.ReportService.ReportBALClient();
            using (FlexCelReport fr = new FlexCelReport())
            {
                var ds = payroll.NegativeWorkHourReport(reportUtil, query, accesstoken);
                if (ds != null)
                {
                    xls.Open(MapPath(fileName));
                    // AddTable with a DataSet registers each of its tables by name, so the
                    // template's bands can refer to them.
                    fr.AddTable(ds); //set the datasource with report file 
                }
                fr.SetValue("CompanyName", this.GetCompanyName());
                // For a selected period of 202403, GetMonthAndYear gives "MARCH 2024", so the
                // title ends "AS AT MARCH 2024".
                fr.SetValue("Title", "NEGATIVE WORK HOUR REPORT AS AT " + GetMonthAndYear());
                fr.SetValue("UserId", EPayrollSession.sUserId);
                fr.SetValue("Month", ddlCycle.SelectedItem.Text);
                // Day, month and year are each read from the server clock by a separate
                // DateTime.Now call.
                fr.SetValue("Days", System.DateTime.Now.Day.ToString());
                fr.SetValue("Months", System.DateTime.Now.Month.ToString());
                fr.SetValue("Years", System.DateTime.Now.Year.ToString());
                fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                // Shows "ALL" when the session has no query code.
                fr.SetValue("QuerySelection", !string.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode : "ALL");

                fr.Run(xls);
                using (MemoryStream ms = new MemoryStream())
                {
                    // Only the PDF branch uses this paper size.
                    TPaperSize paperSize = TPaperSize.A4Rotated;
                    switch (reportFormat)
                    {
                        case NegativeWorkHourReport.ReportFormat.Excel:
                            {
                                xls.AutofitRowsOnWorkbook(true, true, float.Parse(""+1));
                                // Saves as xlsx even though the template file ends in .xls, to
                                // match the download name below.
                                xls.Save(ms,TFileFormats.Xlsx);
                                ms.Position = 0;
                                Response.Clear();
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.AddHeader("Content-Disposition", "attachment; filename=NegativeWorkHourReport.xlsx");
                                // The length comes from the saved stream, so it matches the bytes
                                // written by BinaryWrite.
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/ms-excel";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                Response.End();
                                break;
                            }
                        case NegativeWorkHourReport.ReportFormat.PDF:
                            {
                                using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                {
                                    pdf.PageSize = new TPaperDimensions(paperSize);
                                    pdf.FontMapping = TFontMapping.ReplaceAllFonts;
                                    // Selects the first sheet (FlexCel counts sheets from 1);
                                    // ExportSheet writes only the active sheet.
                                    xls.ActiveSheet = 1;
                                    pdf.Workbook = xls;
                                    pdf.BeginExport(ms);
                                    pdf.ExportSheet();
                                    pdf.EndExport();
                                    ms.Position = 0;
                                    Response.Clear();
                                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                    Response.AddHeader("Content-Disposition", "attachment; filename=NegativeWorkHourReport.pdf");
                                    Response.AddHeader("Content-Length", ms.Length.ToString());
                                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                                    Response.ContentType = "application/pdf";
                                    Response.BinaryWrite(ms.ToArray());
                                    Response.Flush();
                                    Response.End();

                                }


                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Points to the template workbook that ExportReport opens.
        /// </summary>
        private string GetFileName()
        {

            return "../upload/reportflex/" + "NegativeWorkHourReport.xls";
        }


        /// <summary>
        /// Uses the first four characters of the period value as the year and the last two as the
        /// month. Int32.Parse throws on non-digits, and a month outside 1–12 leaves only the year
        /// after a space.
        /// </summary>
        private string GetMonthAndYear()
        {
            string sSubYear = ddlPeriod.SelectedItem.Value.ToString().Substring(0, 4);
            string sSubMonth = ddlPeriod.SelectedItem.Value.ToString().Substring(ddlPeriod.SelectedItem.Value.ToString().Length - 2);
            int iMonth = Int32.Parse(sSubMonth);
            switch (iMonth)
            {
                case 1:
                    sSubMonth = "JANUARY";
                    break;
                case 2:
                    sSubMonth = "FEBRUARY";
                    break;
                case 3:
                    sSubMonth = "MARCH";
                    break;
                case 4:
                    sSubMonth = "APRIL";
                    break;
                case 5:
                    sSubMonth = "MAY";
                    break;
                case 6:
                    sSubMonth = "JUNE";
                    break;
                case 7:
                    sSubMonth = "JULY";
                    break;
                case 8:
                    sSubMonth = "AUGUST";
                    break;
                case 9:
                    sSubMonth = "SEPTEMBER";
                    break;
                case 10:
                    sSubMonth = "OCTOBER";
                    break;
                case 11:
                    sSubMonth = "NOVEMBER";
                    break;
                case 12:
                    sSubMonth = "DECEMBER";
                    break;
                default:
                    sSubMonth = "";
                    break;
            }

            return sSubMonth + " " + sSubYear;

        }

        /// <summary>
        /// The company code is read from the session token and upper-cased before the name lookup.
        /// </summary>
        protected string GetCompanyName()
        {

            var companyBAL = new Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient();
            Company compObj = new Company();
            compObj.Code = ((ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().ToUpper();
            return companyBAL.LoadNamebyCode(compObj, accesstoken);
        }

        #endregion
}
}
