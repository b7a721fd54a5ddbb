/*
 * Builds a yearly SOCSO-based report for one employer account and sends it to the browser as a PDF
 * or .xlsx download. On first load the page fills a dropdown of accounts from the statutory
 * service. Each export click runs ExportReport, which calls CreateReport, which calls LoadData to
 * fetch a DataSet from the report service for the twelve months ending at the session period.
 * LoadData also sets contributionYear, so it has to finish before CreateReport passes that value
 * to the FlexCel template. The dropdown's selected value is a '|'-separated string whose parts
 * feed both the data query and the template header.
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
    public partial class Pencen : EPayrollBasePage
    {
        string companyName;
        int page;
        /// <summary>
        /// Set by LoadData to "start year/end year" of the twelve-month window and read by
        /// CreateReport, so it only holds a value after LoadData has run in the same request.
        /// </summary>
        string contributionYear;

        /// <summary>
        /// ExportReport produces a PDF only for PDF; Excel and any other value take the default
        /// branch and produce an .xlsx.
        /// </summary>
        public enum ReportFormat { Excel = 1, PDF = 2 };

        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding only on the first request lets the button handlers read the user's selection
            // on postback instead of a freshly rebound list.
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
            // The same session filters used by the report query, plus ReportEngine.HideWage(),
            // limit which accounts appear in the list.
            parameter.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());

            IStatutoryBAL _StatutoryBAL = new StatutoryBALClient();
            DataTable dt = _StatutoryBAL.Statutory_Get_Various_Fields_By_Param(accessToken, parameter);

            // Binding happens only when rows came back; with zero rows the list ends up holding
            // just the placeholder added below.
            if (dt.Rows.Count != 0)
            {
                ddlCompany.DataTextField = "CSocsoNo_CompName";
                ddlCompany.DataValueField = "DataValueField";
                ddlCompany.DataSource = dt;
                ddlCompany.DataBind();
            }
            // With exactly one account the placeholder is skipped, so that account is already
            // selected; with zero or several rows the placeholder goes first with an empty value.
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
                DataSet dsReport = LoadData();

                file.Open(MapPath(reportTemplate));
                flexCelReport.AddTable(dsReport);
                // SelectedValue parts by position: [0] company code, [1] company name, [2]
                // TransValue, [4] SOCSO account number; the value needs at least five parts or the
                // indexing throws.
                flexCelReport.SetValue("CompanyName", ddlCompany.SelectedValue.Split('|')[1]);
                flexCelReport.SetValue("ContributionYear", contributionYear);
                flexCelReport.SetValue("PrintDate", DateTime.Now.ToString("dd/MM/yyyy hh:mm tt"));
                flexCelReport.SetValue("TransValue", ddlCompany.SelectedValue.Split('|')[2]);
                // Run merges the DataSet tables and the values set above into the opened template;
                // the using block disposes only the FlexCelReport, and the filled file is
                // returned.
                flexCelReport.Run(file);
                return file;
            }
        }

        private DataSet LoadData()
        {
            Dictionary<string, object> parameter = new Dictionary<string, object>();
            string period = LoginSession.Period;
            // LoginSession.Period is read as yyyyMM text: characters 0–3 are the year and 4–5 the
            // month, so a shorter or non-numeric value throws here.
            int month = int.Parse(period.ToString().Substring(4, 2));
            int year = int.Parse(period.ToString().Substring(0, 4));
            // The first day of the period's month stands for the last month of the window.
            DateTime dPeriodEnd = new DateTime(year, month, 1);

            //Get the period start(year+month) for the past 12 months
            int monthPeriodStart = dPeriodEnd.AddMonths(-11).Month;
            // Going back 11 months from the end month gives a 12-month window that includes both
            // ends, e.g. period "201803" gives start 2017-04, and "201812" gives start 2018-01
            // with contributionYear "2018/2018".
            int yearPeriodStart = dPeriodEnd.AddMonths(-11).Year;
            contributionYear = yearPeriodStart.ToString() + "/" + year.ToString(); //Example 2017/2018

            parameter.Add("PeriodEndMonth", month);
            parameter.Add("PeriodEndYear", year);
            // PadLeft keeps the month at two digits so PeriodStart has the same yyyyMM shape as
            // PeriodEnd, e.g. month 4 becomes "04".
            parameter.Add("PeriodStart", yearPeriodStart.ToString() + monthPeriodStart.ToString().PadLeft(2, '0'));
            parameter.Add("PeriodEnd", period);
            parameter.Add("iPeriodEnd", period);
            parameter.Add("dPeriodEnd", dPeriodEnd);
            parameter.Add("PayCode", "SOCSO_EMP");

            parameter.Add("COMPANYCODE", ddlCompany.SelectedValue.Split('|')[0]);
            parameter.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery());
            // Both values come from the EPayrollToken in session; if none is stored, the as-cast
            // yields null and the property access throws.
            parameter.Add("IsHideWage", (Session["EPayrollToken"] as EPayrollToken).SIsWageHIde);
            parameter.Add("WQuery", (Session["EPayrollToken"] as EPayrollToken).WQUERY);
            // The fifth '|' part of the selected value, trimmed of surrounding spaces.
            parameter.Add("CSOCSO_NO", ddlCompany.SelectedValue.Split('|')[4].ToString().Trim());

            AccessTokenDB accessToken = GetAccessTokenDB();
            IReportBAL _ReportBAL = new ReportBALClient();
            return _ReportBAL.GetPencen(parameter, accessToken);
        }

        public string GetByCompanyCode(string companyCode)
        {
            Dictionary<string, object> parameter = new Dictionary<string, object>();
            parameter.Add("CompanyCode", companyCode);

            AccessTokenDB accessToken = GetAccessTokenDB();
            Lorrerex.eSolution.ePayroll.CompanyService.ICompanyBAL _CompanyBAL = new Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient();
            List<CompaniesEntity> list = _CompanyBAL.GetByCompanyCode(accessToken, parameter);
            // Returns the name of the first match; an empty list makes list[0] throw.
            return list[0].CompanyName;
        }

        public void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile excelFile = CreateReport();
            if (excelFile != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                                // ExportSheet below renders the active sheet, so only the first
                                // worksheet goes into the PDF.
                                excelFile.ActiveSheet = 1; //1-base

                                pdf.Workbook = excelFile;
                                // BeginExport, ExportSheet and EndExport run in this order on the
                                // same stream, and the PDF bytes are complete only after
                                // EndExport.
                                pdf.BeginExport(stream);
                                pdf.ExportSheet();
                                pdf.EndExport();

                                stream.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=Pencen.pdf");
                                // The header carries the full byte count of the generated file.
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(stream.ToArray());

                                // Create a cookie to token value
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                                Response.Flush();
                                // Response.End stops the request after the flush, so no page
                                // markup is added after the file bytes.
                                Response.End();
                            }
                            break;
                        default:
                            // Row heights are autofitted on every sheet before saving, so rows
                            // grow to fit the text the report wrote into them.
                            excelFile.AutofitRowsOnWorkbook(true, true, Single.Parse("1"));
                            excelFile.Save(stream);

                            stream.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=Pencen.xlsx");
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
        }

        private string GetGenerateFilename
        {
            get
            {
                return "Templates/Pencen.xlsx";
            }
        }
    }
}
