/*
 * Builds two year-end benefit checking workbooks from one dataset and sends them as a single zip
 * download. The Generate button calls ExportReport with the Excel format. ExportReport fetches a
 * DataSet once through the income tax service for both report types, then sets zip headers and a
 * download-token cookie on the response. For each type, CreateReport fills a FlexCel template, the
 * workbook is saved into a MemoryStream, and AddIntoZipStream writes it as a zip entry.
 * GetReportTemplate and GetGenerateFilename map each report-type string to its template path and
 * entry name.
 */
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.Render;
using FlexCel.XlsAdapter;
using System;
using System.Data;
using System.IO;
using System.Web;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.IncomeTaxReportService;
using Lorrerex.WebUtil;
using ICSharpCode.SharpZipLib.Zip;
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class BenefitInKindCheckingReport : EPayrollBasePage
    {
        /// <summary>
        /// Chooses how each workbook is written into the zip: Excel gives .xlsx entries, PDF gives
        /// .pdf entries rendered from sheet 1.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The button always requests the Excel format.
        /// </summary>
        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        /// <summary>
        /// For the detail type, TotalAmt is the sum of AMOUNT over ds.Tables[1], and the company
        /// name comes from its last row; rows of 100.50 and 200 give 300.50. Any other type takes
        /// the company name from the first row of ds.Tables[0], or leaves it empty when that table
        /// has no rows, and TotalAmt stays 0.
        /// </summary>
        private ExcelFile CreateReport(DataSet ds, string reportType)
        {
            XlsFile xls = new XlsFile(true);

            var templateName = GetReportTemplate(reportType);
            var generateFileName = GetGenerateFilename(reportType);

            decimal totalAmt = 0;
            string companyName = string.Empty;
            if (reportType == "EABenefitDetailChecking")
            {
                foreach (DataRow row in ds.Tables[1].Rows)
                {
                    // The amount goes through its string form, so Convert.ToDecimal parses it with
                    // the current culture, and an empty value throws a FormatException.
                    totalAmt += Convert.ToDecimal(row["AMOUNT"].ToString());
                    companyName = row["COMPANY_NAME"].ToString();
                }
            }
            else
            {
                if (ds.Tables[0].Rows.Count > 0)
                    companyName = ds.Tables[0].Rows[0]["COMPANY_NAME"].ToString();
            }

            // The XlsFile is created outside this using block, so returning from inside it
            // disposes only the FlexCelReport and hands back the filled workbook.
            using (FlexCelReport report = new FlexCelReport())
            {
                xls.Open(MapPath(templateName));
                // Every table in the DataSet is exposed to the template, which is how one dataset
                // serves both templates.
                report.AddTable(ds);
                report.SetValue("COMPANY_NAME", companyName);
                report.SetValue("Year", LoginSession.Year);
                report.SetValue("TotalAmt", totalAmt);
                report.Run(xls);
                return xls;
            }
        }

        /// <summary>
        /// Query joins the session X query, the user query and the HideWage filter. The list of
        /// report types goes to the service, and CreateReport later reads Tables[0] and Tables[1]
        /// from the result by position.
        /// </summary>
        private DataSet LoadData(List<string> lst)
        {
            var tokenDb = GetAccessTokenDB();

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());
            param.Add("YEAR", LoginSession.Year);
            IIncomeTaxReportBAL _IncomeTaxReportBAL = new IncomeTaxReportBALClient();
            return _IncomeTaxReportBAL.GetForBenefitInKindChecking(param, lst, tokenDb);
        }

        public void ExportReport(ReportFormat reportFormat)
        {
            List<string> _reportType = new List<string>();
            _reportType.Add("EABenefitChecking");
            _reportType.Add("EABenefitDetailChecking");

            var data = LoadData(_reportType);

            // Clearing any buffered output and headers before setting the zip headers keeps page
            // markup out of the download. The attachment name is fixed.
            Response.Clear();
            Response.ClearContent();
            Response.ClearHeaders();
            Response.ContentType = "application/zip";
            Response.AddHeader("Content-Disposition", "attachment; filename=EABenefitChecking.zip");
            Response.Buffer = true;

            // The cookie is added while output is still buffered, so it is sent with the headers
            // on the first flush.
            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
            // The zip stream wraps the response output directly, so each entry is written into the
            // response as it is added.
            using (ZipOutputStream zipStream = new ZipOutputStream(Response.OutputStream))
            {
                for (int i = 0; i < _reportType.Count; i++)
                {
                    // A fresh MemoryStream per report type means each entry holds only its own
                    // workbook.
                    using (MemoryStream ms = new MemoryStream())
                    {
                        if (_reportType[i] == "EABenefitChecking")
                        {
                            var xls = CreateReport(data, _reportType[i]);
                            switch (reportFormat)
                            {
                                case ReportFormat.PDF:
                                    using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                    {
                                        // PDF output renders only the first sheet of the workbook.
                                        xls.ActiveSheet = 1;
                                        pdf.Workbook = xls;
                                        pdf.BeginExport(ms);
                                        pdf.ExportSheet();
                                        pdf.EndExport();

                                        AddIntoZipStream(zipStream, ms, this.GetGenerateFilename(_reportType[i]) + ".pdf");
                                    }
                                    break;
                                case ReportFormat.Excel:
                                    xls.Save(ms, TFileFormats.Xlsx);

                                    AddIntoZipStream(zipStream, ms, this.GetGenerateFilename(_reportType[i]) + ".xlsx");
                                    break;
                            }
                        }
                        else
                        {
                            var xls = CreateReport(data, _reportType[i]);
                            switch (reportFormat)
                            {
                                case ReportFormat.PDF:
                                    using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                    {
                                        xls.ActiveSheet = 1;
                                        pdf.Workbook = xls;
                                        pdf.BeginExport(ms);
                                        pdf.ExportSheet();
                                        pdf.EndExport();

                                        AddIntoZipStream(zipStream, ms, this.GetGenerateFilename(_reportType[i]) + ".pdf");
                                    }
                                    break;
                                case ReportFormat.Excel:
                                    xls.Save(ms, TFileFormats.Xlsx);

                                    AddIntoZipStream(zipStream, ms, this.GetGenerateFilename(_reportType[i]) + ".xlsx");
                                    break;
                            }
                        }
                    }
                }

                // Close finishes the zip archive, which must happen before the response is flushed
                // for the download to be a complete archive.
                data.Dispose();
                zipStream.Flush();
                zipStream.Close();
            }

            // SuppressContent stops the page's normal rendering from being appended after the zip.
            // CompleteRequest skips the rest of the pipeline without the thread abort that
            // Response.End causes.
            Response.Flush();
            Response.SuppressContent = true;
            HttpContext.Current.ApplicationInstance.CompleteRequest();
        }

        /// <summary>
        /// ToArray copies the whole buffer regardless of the stream's position, so the MemoryStream
        /// needs no rewind after Save or EndExport.
        /// </summary>
        private void AddIntoZipStream(ZipOutputStream zipStream, MemoryStream ms, string fileName)
        {
            ZipEntry entry = new ZipEntry(fileName);
            zipStream.PutNextEntry(entry);
            zipStream.Write(ms.ToArray(), 0, ms.ToArray().Length);
        }

        /// <summary>
        /// Template paths are relative and are resolved by MapPath in CreateReport; an unknown type
        /// maps to an empty string.
        /// </summary>
        private string GetReportTemplate(string reportType)
        {
            switch (reportType)
            {
                case "EABenefitChecking":
                    return "Templates/BenefitInKindChecking.xlsx";
                case "EABenefitDetailChecking":
                    return "Templates/SectionTaxExemptAllowancesCheckingReport.xlsx";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gives the entry's base name; the caller appends ".xlsx" or ".pdf".
        /// </summary>
        private string GetGenerateFilename(string reportType)
        {
            switch (reportType)
            {
                case "EABenefitChecking":
                    return "BenefitInKindChecking";
                case "EABenefitDetailChecking":
                    return "Section[TaxExemptAllowances]CheckingReport";
                default:
                    return string.Empty;
            }
        }
    }
}
