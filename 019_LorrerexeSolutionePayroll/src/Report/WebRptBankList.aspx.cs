/*
 * Lets a user pick banks from a multi-select list and download a bank listing as an Excel or PDF
 * file. Page_Load fills the list once from the bank service. Each export button calls
 * ExportReport, which calls CreateReport to open the BANKLIST template and run a FlexCel report
 * over the DataSet built by LoadData, then streams the result back as an attachment. LoadData
 * turns the list's comma-separated value into bank IDs and adds a company-name table and a user-ID
 * table next to the bank rows. Exceptions from any of these steps land in ExportReport's catch,
 * which turns two known message patterns into specific prompts.
 */
using System;
using System.Data;
using System.Linq;
using System.IO;
using System.Drawing;
using System.Drawing.Printing;
using System.Collections.Generic;
using System.Web;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Report;
using FlexCel.Render;
using FlexCel.XlsAdapter;

namespace Lorrerex.eSolution.ePayroll.Report
{
    public partial class WebRptBankList : EPayrollBasePage
    {
        /// <summary>
        /// Download formats; ExportReport handles PDF explicitly and sends every other value
        /// through its default branch, which produces an .xls file.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        /// <summary>
        /// Both export buttons pass PivotTable; the value only reaches GetTPaperSize, which returns
        /// Letter for every member.
        /// </summary>
        public enum ReportType
        {
            GetStarted = 0,
            MultipleSheet = 1,
            PivotTable = 2,
            ColumnGenerate = 3
        }

        /// <summary>
        /// Each service client is created again inside the method that uses it, since a new page
        /// instance serves each request and a client set in Page_Load is not there on a later
        /// postback.
        /// </summary>
        private Lorrerex.eSolution.ePayroll.BankService.BankBALClient bankBAL;
        private Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient companyBAL;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The bank list is bound only on the first GET, so postbacks keep whatever the user
            // selected.
            if (!IsPostBack)
            {
                BO.AccessToken token = base.GetAccessToken();
                bankBAL = new BankService.BankBALClient();

                DataTable dtBank = bankBAL.LoadUniqueBankIDandName(token).Tables[0];
                // A computed column joins ID and name through DataColumn.Expression, e.g. Bank_ID
                // "001" and BankName "City Bank" give "001 - City Bank".
                DataColumn col = dtBank.Columns.Add("Show");
                col.Expression = "Bank_ID + ' - ' + BankName";

                mtsddlBank.DataBind(dtBank);
            }
        }

        protected ExcelFile CreateReport()
        {
            // The relative path is resolved by Server.MapPath against the folder of the current
            // request.
            string fileName = "Template/BANKLIST.template.xls";
            fileName = Server.MapPath(fileName);
            XlsFile xls = new XlsFile(true);
            if (!string.IsNullOrEmpty(fileName))
            {
                xls.Open(fileName);
                using (FlexCelReport fcr = new FlexCelReport())
                {
                    DataSet Dset = new DataSet();

                    // An empty selection is treated as every bank: the control is asked to check
                    // all entries before its Value is read again for LoadData.
                    if (mtsddlBank.Value.Trim() == "")
                    {
                        mtsddlBank.ClickOnCheckAll(true);
                    }

                    Dset = LoadData(mtsddlBank.Value);
                    // AddTable with a DataSet registers each table under its TableName, which is
                    // why LoadData names every table it returns.
                    if (Dset != null)
                        fcr.AddTable(Dset);

                    fcr.Run(xls);
                }
                return xls;
            }
            else MsgBox.MsgPrompt(this, "Invalid file path for template!");
            // Reached only when the mapped path is empty; ExportReport treats a null workbook as
            // nothing to send.
            return null;
        }

        protected DataSet LoadData(string bankstring)
        {
            var loadBanks = new List<BO.Bank>();
            BO.Company company = new BO.Company();
            bankBAL = new BankService.BankBALClient();
            companyBAL = new CompanyService.CompanyBALClient();
            BO.AccessToken token = base.GetAccessToken();
            // Distinct drops repeated IDs, e.g. "B1,B2,B1" becomes B1 and B2; entries are not
            // trimmed, so "B1, B2" keeps " B2" with its leading space.
            var splits = bankstring.Split(',').Distinct().ToArray();

            for (int i = 0; i < splits.Length; i++)
            {
                BO.Bank _bank = new BO.Bank();
                _bank.ID = splits[i];
                loadBanks.Add(_bank);
            }

            // The company code comes from the session's EPayrollToken, not from the access token;
            // TrimEnd strips trailing whitespace before the name lookup.
            company.Code = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().TrimEnd();

            // UserID, CompanyTable and BankTable are the names under which FlexCelReport exposes
            // these tables to the template.
            DataTable user = new DataTable();
            user.TableName = "UserID";
            user.Columns.Add("UserID");
            user.Rows.Add(token.User.UserID);

            DataTable comp = new DataTable();
            comp.TableName = "CompanyTable";
            comp.Columns.Add("CompanyName");
            // One row holding whatever LoadNamebyCode returns for the session's company code.
            comp.Rows.Add(companyBAL.LoadNamebyCode(company, token));

            var dsBank = bankBAL.LoadBankIDandBranchandNameabdPhoneNumberandFaxNumberandByBankIDs(loadBanks, token);
            dsBank.Tables[0].TableName = "BankTable";
            // The sort is set on the table's DefaultView; the row order of the table itself is
            // left as the service returned it.
            dsBank.Tables[0].DefaultView.Sort = ("BANK_ID asc");
            dsBank.Tables.Add(comp);
            dsBank.Tables.Add(user);

            return dsBank;
        }

        protected void btnExportExcel_onclick(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel, ReportType.PivotTable);
        }
        protected void btnExportPDF_onclick(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF, ReportType.PivotTable);
        }

        /// <summary>
        /// Builds the workbook, renders it into memory in the requested format and writes it to the
        /// response as "Bank Listing Information" with a .pdf or .xls extension.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat, ReportType reportType)
        {
            string file = string.Empty;
            try
            {
                ExcelFile xls = CreateReport();
                if (xls != null)
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        file = "Bank Listing Information";

                        switch (reportFormat)
                        {
                            case ReportFormat.PDF:
                                using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                {
                                    TPaperSize paperSize = GetTPaperSize(reportType);
                                    pdf.PageSize = new TPaperDimensions(paperSize);//change paper size according to report type
                                    pdf.FontMapping = TFontMapping.ReplaceAllFonts;  // added this setting to solve the PDF character mapping problem (case :14005565)
                                    // FlexCel numbers sheets from 1, so this exports the first
                                    // sheet.
                                    xls.ActiveSheet = 1;
                                    pdf.Workbook = xls;
                                    pdf.BeginExport(ms);
                                    pdf.ExportSheet();
                                    pdf.EndExport();

                                    ms.Position = 0;
                                    Response.Clear();
                                    // The cookie carries the value of the hidden TokenValue field
                                    // back together with the file.
                                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                    Response.AddHeader("Content-Disposition", String.Format("attachment; filename = \"{0}\"", Path.GetFileName(file + ".pdf")));
                                    Response.AddHeader("Content-Length", ms.Length.ToString());
                                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                                    Response.ContentType = "application/pdf";
                                    Response.BinaryWrite(ms.ToArray());
                                    // Response.End stops the request here so no page markup is
                                    // appended after the file bytes.
                                    Response.End();
                                }
                                break;
                            default:
                                // Excel path: the workbook is saved in the template's own format
                                // and sent with an .xls name.
                                xls.Save(ms);
                                ms.Position = 0;
                                Response.Clear();
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.AddHeader("Content-Disposition", String.Format("attachment; filename = \"{0}\"", Path.GetFileName(file + ".xls")));
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/ms-excel";
                                Response.BinaryWrite(ms.ToArray());
                                
                                Response.End();
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A service call with a long list of bank IDs can fail with HTTP status 413
                // (request too large); that status shows up in the message text, and the user is
                // asked to select fewer banks.
                if (ex.Message.Contains("(413)")) 
                {
                    MsgBox.ErrPrompt(this.Page, "Too many distinct BANK_ID is selected, Please try to select less BANK and try again. If problems persist after several try, Please try to contact support.");
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Too many distinct BANK_ID is selected, Please try to select less BANK and try again. If problems persist after several try, Please try to contact support.", true, ex);
                    return;
                }

                // Out-of-memory is detected by message text rather than by exception type;
                // GC.Collect runs before the prompt is shown.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0) //id 13923283 
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return;
                }
                MsgBox.ErrPrompt(this.Page, ex.Message);
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, true, ex);
            }
        }

        /// <summary>
        /// Both cases return Letter, so the PDF page size is the same for every report type.
        /// </summary>
        private TPaperSize GetTPaperSize(ReportType reportType)
        {
            switch (reportType)
            {
                case ReportType.PivotTable:
                    return TPaperSize.Letter;
                default:
                    return TPaperSize.Letter;
            }
        }

        /// <summary>
        /// Shows the selection table again.
        /// </summary>
        protected void btnBack_onclick(object sender, EventArgs e)
        {
            TableReportSelection.Visible = true;
        }
    }
}
