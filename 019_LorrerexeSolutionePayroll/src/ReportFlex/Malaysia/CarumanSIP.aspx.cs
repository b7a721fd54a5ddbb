/*
 * Builds the Caruman SIP report for one company from a spreadsheet template and sends it to the
 * browser as a download. On the first request, ddlCompany_DataBind fills the company list from the
 * statutory service. On the Excel click, ExportReport calls CreateReport, which calls LoadData,
 * merges the data into the Lampiran_1 template through FlexCel and returns the workbook for
 * ExportReport to stream. LoadData is the only place that sets companyName and page, so the report
 * values and the download file name depend on CreateReport running first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using FlexCel.Render;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.Class;
using System.Web;

using TS;
using Lorrerex.Solution.Shared.Utils;
using System.IO;
namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class CarumanSIP : EPayrollBasePage
    {
        /// <summary>
        /// Picks which branch ExportReport takes; the shown button handler passes only Excel.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }
        #region Event Handler
        protected void Page_Load(Object sender, EventArgs e)
        {
            // The list is bound only on the first request, so a postback keeps the items and
            // selection restored from view state instead of resetting them.
            if (!IsPostBack)
            {
                labCompanyAndEPF.Text = "Company Name";
                rfvCompany.Text = "Choose Company Name.";

                ddlCompany_DataBind();

            }
        }
        protected void btnExcel_Click(Object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }
        #endregion

        #region Data Entry Operation
        /// <summary>
        /// Each item's value is a pipe-separated string: field 0 is used as the company code and
        /// field 4 as the SOCSO number throughout this page.
        /// </summary>
        private void ddlCompany_DataBind()
        {
            var trans = GetAccessTokenDB();
            Dictionary<string, object> dic = new Dictionary<string, object>();

            dic.Add("Country", EPayrollSession.Country);
            dic.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());

            Lorrerex.eSolution.ePayroll.StatutoryService.IStatutoryBAL bal = new Lorrerex.eSolution.ePayroll.StatutoryService.StatutoryBALClient();
            DataTable dt = bal.Statutory_Get_Various_Fields_By_Param(trans, dic);
            if (dt.Rows.Count > 0)
            {
                ddlCompany.DataTextField = "CSocsoNo_CompName";
                ddlCompany.DataValueField = "DataValueField";
                ddlCompany.DataSource = dt;
                ddlCompany.DataBind();
            }
            // With exactly one company no placeholder is added, so that company is selected by
            // default; with zero or several, the first entry is "-PLEASE SELECT-" with an empty
            // value.
            if (dt.Rows.Count != 1)
            {
                ddlCompany.Items.Insert(0, new System.Web.UI.WebControls.ListItem("-PLEASE SELECT-", string.Empty));
            }
        }
        /// <summary>
        /// Returns the filled workbook without saving it. The using block disposes only the report
        /// engine, so the returned XlsFile stays usable.
        /// </summary>
        private ExcelFile CreateReport()
        {
            XlsFile xls = new XlsFile(true);
            string generatefilename = GetGenerateFilename;
            using (FlexCelReport fr = new FlexCelReport())
            {
                // This call has to come before the SetValue calls below because it fills
                // companyName and page through out parameters.
                DataSet dsCBIKEA = LoadData();
                xls.Open(MapPath(generatefilename));

                fr.AddTable(dsCBIKEA);

                #region Date Start
                // Each PrintDate value is one digit of today's "dd/MM/yyyy" text: positions 0–1
                // are the day, 3–4 the month and 6–9 the year, and the separators at 2 and 5 are
                // skipped. PrintDate7 is the first day digit and PrintDate0 the last year digit.
                fr.SetValue("PrintDate7", DateTime.Now.Date.ToString("dd/MM/yyyy").Substring(0, 1));
                fr.SetValue("PrintDate6", DateTime.Now.Date.ToString("dd/MM/yyyy").Substring(1, 1));
                fr.SetValue("PrintDate5", DateTime.Now.Date.ToString("dd/MM/yyyy").Substring(3, 1));
                fr.SetValue("PrintDate4", DateTime.Now.Date.ToString("dd/MM/yyyy").Substring(4, 1));
                fr.SetValue("PrintDate3", DateTime.Now.Date.ToString("dd/MM/yyyy").Substring(6, 1));
                fr.SetValue("PrintDate2", DateTime.Now.Date.ToString("dd/MM/yyyy").Substring(7, 1));
                fr.SetValue("PrintDate1", DateTime.Now.Date.ToString("dd/MM/yyyy").Substring(8, 1));
                fr.SetValue("PrintDate0", DateTime.Now.Date.ToString("dd/MM/yyyy").Substring(9, 1));
                #endregion

                fr.SetValue("CompanyName", companyName);
                // Throws if the selected value has fewer than five pipe-separated fields, for
                // example the empty placeholder.
                fr.SetValue("Socso_No", ddlCompany.SelectedValue.Split(new char[] { '|' })[4]);
                fr.SetValue("Page", page);
                fr.Run(xls);


                return xls;
            }
        }

        private DataSet LoadData()
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("Period", Lorrerex.WebUtil.LoginSession.Period);
            dic.Add("COMPANYCODE", ddlCompany.SelectedValue.Split(new char[] { '|' })[0]);
            dic.Add("CSOCSO_NO", ddlCompany.SelectedValue.Split(new char[] { '|' })[4]);
            dic.Add("TransType", "CSOCSO_NO");
            dic.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());

            var bal = new Lorrerex.eSolution.ePayroll.ReportService.ReportBALClient();
            var trans = GetAccessTokenDB();
            // The service returns the report rows and also supplies the company name and page
            // value used by CreateReport and ExportReport.
            return bal.GetForCarumanSIP(out companyName, out page, dic, trans);
        }        

        #endregion

        #region General Method

        /// <summary>
        /// Filled by LoadData and read later in the same request; they start as null and 0 until
        /// CreateReport has run.
        /// </summary>
        string companyName;
        int page;
        string filename;
        /// <summary>
        /// Builds the workbook, renders it into memory in the requested format, and replaces the
        /// response with that file. Response.End stops the rest of the page from being processed.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile excel = CreateReport();
            using (MemoryStream stream = new MemoryStream())
            {
                switch (reportFormat)
                {
                    case ReportFormat.PDF:
                        using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                        {
                            // With a six-character Period, the name ends with Period's last two
                            // characters followed by its first four.
                            filename = "Caruman SIP " + companyName + "-" + ddlCompany.SelectedValue.Split(new char[] { '|' })[4] + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4);
                            filename = "attachment; filename=\"" + filename + ".pdf\"";
                            pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;
                            // FlexCel numbers sheets from 1, and ExportSheet writes only the
                            // active sheet, so the PDF holds just the first sheet.
                            excel.ActiveSheet = 1;
                            pdf.Workbook = excel;
                            pdf.BeginExport(stream);
                            pdf.ExportSheet();
                            pdf.EndExport();

                            // Rewinds the stream before its length is read for Content-Length and
                            // its bytes are copied with ToArray.
                            stream.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", filename);
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/pdf";
                            Response.BinaryWrite(stream.ToArray());
                            // Sends the hidden TokenValue field's content back as the
                            // fileDownloadToken cookie along with the file.
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.Flush();
                            Response.End();
                        }
                        break;
                    case ReportFormat.Excel:
                        filename = "Caruman SIP " + companyName + "-" + ddlCompany.SelectedValue.Split(new char[] { '|' })[4] + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4);
                        filename = "attachment; filename=\"" + filename + ".xlsx\"";
                        // Recomputes row heights across the whole workbook before saving, so text
                        // merged in by the report fits its rows.
                        excel.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                        excel.Save(stream);
                        stream.Position = 0;
                        Response.Clear();
                        Response.AddHeader("Content-Disposition", filename);
                        Response.AddHeader("Content-Length", stream.Length.ToString());
                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                        Response.ContentType = "application/ms-excel";
                        Response.BinaryWrite(stream.ToArray());
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                        Response.Flush();
                        Response.End();

                        break;
                }

            }
        }

        /// <summary>
        /// A relative path that CreateReport resolves with MapPath against this page's folder.
        /// </summary>
        private string GetGenerateFilename
        {
            get
            {
                return ("../Malaysia/Templates/Lampiran_1.xlsx");
            }
        }
        #endregion

         
    }
}
