/*
 * Builds a zip download of Malaysian E Form material: tax reports filled from spreadsheet
 * templates, and fixed-format text submission files. ExportReport first turns the ticked
 * checkboxes and dropdowns into an ordered list of report keys. LoadData then sends those keys and
 * a parameter dictionary to the income tax report service in one call. ExportReport streams one
 * zip entry per key straight into the HTTP response: text keys write a StringBuilder from the
 * service result, and every other key goes through CreateReport and FlexCel PDF export. The
 * company dropdown's value is a pipe-separated string, and several methods index into it (field 0
 * code, 1 name, 3 employer tax number).
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Services;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.Render;
using FlexCel.XlsAdapter;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
using System.Text.RegularExpressions;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class EForm : EPayrollBasePage
    {
        /// <summary>
        /// Chooses the output of template-based reports in ExportReport; the generate button only
        /// ever passes PDF.
        /// </summary>
        private enum ReportFormat
        {
            Excel,
            PDF
        }

        #region Page Events

        /// <summary>
        /// Items are inserted into the dropdowns only on the first request, since on postback view
        /// state restores them and inserting again would duplicate the entries.
        /// </summary>
        protected void Page_Load(Object sender, EventArgs e)
        {
            if (!IsPostBack)
            {                
                InitializeControls();
            }
        }

        protected void btnGenerate_Click(object sender, EventArgs e)
        {            
            // Everything, including the prefill text files, ends up inside a single zip; the
            // report format only affects template reports.
            ExportReport(ReportFormat.PDF);
        }
        #endregion Page Events

        #region Private Function
        
        /// <summary>
        /// Opens the template for the report type, registers every table in the dataset and sets
        /// the scalar values the template expects, then runs the report into the workbook. The
        /// FlexCelReport is disposed on return, but the filled workbook is returned for the caller
        /// to export.
        /// </summary>
        private ExcelFile CreateReport(DataSet ds, string reportType)
        {
            XlsFile xls = new XlsFile(true);
            // Relative path under the page's folder; MapPath turns it into a server file path
            // before opening.
            string Path = GetReportTemplate(reportType);
            // Relies on the dropdown value having at least four pipe-separated fields; field 3 is
            // the employer tax number, which only the Pin report cases use.
            string NoMajikan = ddlCompanyAndEPF.SelectedValue.Split('|')[3];
            //LHDN system does not read the code if it has a letter prefix
            bool hasPrefix = !string.IsNullOrEmpty(NoMajikan) && char.IsLetter(NoMajikan[0]);
            
            // Example: "E1234567" becomes "1234567"; a value starting with a digit, or an empty
            // value, is left as is.
            if (hasPrefix) { NoMajikan = NoMajikan.Remove(0, 1); } //remove first char  

            using (FlexCelReport fr = new FlexCelReport())
            {
                xls.Open(MapPath(Path));
                // AddTable registers each DataTable under its own name, so any template can refer
                // to any table the service returned.
                fr.AddTable(ds);

                switch (reportType)
                {
                    case "EFormReference":
                        // Counts terminated employees whose trimmed reason code is exactly
                        // LEFT-MY; other codes, and codes in other letter case, are not counted.
                        int TotalLeftMyEmp = 0;
                        DataTable dtTerminate = ds.Tables["TerminatedEmp"];
                        foreach (DataRow dr in dtTerminate.Rows)
                        {
                            if (dr["REASON_TERMINATE_CODE"].ToString().Trim() == "LEFT-MY") //LEFT MALAYSIA
                            {
                                TotalLeftMyEmp++;
                            }
                        }

                        fr.SetValue("Year", LoginSession.Year);
                        fr.SetValue("CompanyName", ddlCompanyAndEPF.SelectedValue.Split('|')[1]);
                        // The totals are plain row counts of the returned tables, so this case
                        // needs the EmpEForm, NewHiredEmp, Tax and TerminatedEmp tables; a missing
                        // table makes the lookup return null.
                        fr.SetValue("TotalEmp", ds.Tables["EmpEForm"].Rows.Count);
                        fr.SetValue("TotalNewHiredEmp", ds.Tables["NewHiredEmp"].Rows.Count);
                        fr.SetValue("TotalCountOfTax", ds.Tables["Tax"].Rows.Count);
                        fr.SetValue("TotalTerminatedEmp", ds.Tables["TerminatedEmp"].Rows.Count);
                        fr.SetValue("TotalLeftMyEmp", TotalLeftMyEmp);
                        // Traced: reference box ticked and LHDNM dropdown "Y" gives 1, ticked with
                        // any other value gives 2, and unticked always gives 2. The box is always
                        // ticked when this case runs, because the key is only listed when it is.
                        fr.SetValue("ReportToLHDNM", chkEFormReference.Checked ? ddlReportLHDNM.SelectedValue == "Y" ? 1 : 2 : 2);
                        break;
                    case "A1":
                        fr.SetValue("CompanyName", ddlCompanyAndEPF.SelectedValue.Split('|')[1]);
                        // Twelve-hour clock with an AM/PM marker, taken from the server's current
                        // time.
                        fr.SetValue("PrintDate", DateTime.Now.ToString("dd/MM/yyyy hh:mm tt"));
                        fr.SetValue("LoginUserId", EPayrollSession.sUserId);
                        fr.SetValue("Year", LoginSession.Year);
                        break;
                    case "A2":
                        fr.SetValue("CompanyName", ddlCompanyAndEPF.SelectedValue.Split('|')[1]);
                        fr.SetValue("PrintDate", DateTime.Now.ToString("dd/MM/yyyy hh:mm tt"));
                        fr.SetValue("LoginUserId", EPayrollSession.sUserId);
                        fr.SetValue("Year", LoginSession.Year);
                        break;
                    case "A3":
                        fr.SetValue("CompanyName", ddlCompanyAndEPF.SelectedValue.Split('|')[1]);
                        fr.SetValue("PrintDate", DateTime.Now.ToString("dd/MM/yyyy hh:mm tt"));
                        fr.SetValue("LoginUserId", EPayrollSession.sUserId);
                        fr.SetValue("Year", LoginSession.Year);
                        break;
                    case "A4":
                        fr.SetValue("CompanyName", ddlCompanyAndEPF.SelectedValue.Split('|')[1]);
                        fr.SetValue("PrintDate", DateTime.Now.ToString("dd/MM/yyyy hh:mm tt"));
                        fr.SetValue("LoginUserId", EPayrollSession.sUserId);
                        fr.SetValue("Year", LoginSession.Year);
                        break;
                    case "A5":
                        fr.SetValue("CompanyName", ddlCompanyAndEPF.SelectedValue.Split('|')[1]);
                        fr.SetValue("PrintDate", DateTime.Now.ToString("dd/MM/yyyy hh:mm tt"));
                        fr.SetValue("LoginUserId", EPayrollSession.sUserId);
                        fr.SetValue("Year", LoginSession.Year);
                        break;
                    // All Pin variants share the same values and differ only in the template
                    // chosen by GetReportTemplate; the employer number passed here is the
                    // prefix-stripped one.
                    case "Pin2008":
                    case "Pin2013":
                    case "Pin2016":
                    case "Pin2022":
                    case "Pin2023":
                    case "Pin2024":
                        fr.SetValue("Year", LoginSession.Year);
                        fr.SetValue("CompanyName", ddlCompanyAndEPF.SelectedValue.Split('|')[1]); //income tax account is separate from company name                            
                        fr.SetValue("NoMajikan", NoMajikan);
                        break;
                    case "BahagianB":
                    case "BahagianBExcluded":
                        fr.SetValue("CompanyName", ddlCompanyAndEPF.SelectedValue.Split('|')[1]);
                        // Appending "01" and "12" to the login year gives yyyyMM codes for the
                        // first and last month of that year.
                        fr.SetValue("Period1", LoginSession.Year + "01");
                        fr.SetValue("Period2", LoginSession.Year + "12");
                        fr.SetValue("PrintDate", DateTime.Now.ToString("dd/MM/yyyy"));
                        fr.SetValue("LoginUserId", EPayrollSession.sUserId);
                        break;
                    // These text-file keys set nothing, and ExportReport writes them from
                    // StringBuilders without calling this method.
                    case "MaklumatDisketteMajikan":
                        break;
                    case "MaklumatDiskettePekerja":
                        break;
                    case "MaklumatFillingPekerja":
                        break;
                }

                // Run merges the tables and values into xls in place; the workbook is then
                // returned while the report object is disposed.
                fr.Run(xls);
                return xls;
            }                    
        }

        /// <summary>
        /// Works in three steps: builds the key list, loads all the data once, then writes each key
        /// as a zip entry into the response. After this method the response holds only zip bytes;
        /// page markup is suppressed.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            if (!CheckValidation())
            {
                return;
            }

            // The list order sets the order of the zip entries, and the same list is passed to
            // LoadData, which gets it before anything is written.
            List<string> lst = new List<string>();
            if (chkEFormReference.Checked) { lst.Add("EFormReference"); }
            if (chkA1.Checked) { lst.Add("A1"); }
            if (chkA2.Checked) { lst.Add("A2"); }
            if (chkA3.Checked) { lst.Add("A3"); }
            if (chkA4.Checked) { lst.Add("A4"); }
            if (chkA5.Checked) { lst.Add("A5"); }
            // Any non-empty value other than the five named ones falls through to Pin2013; an
            // empty selection adds no Pin report.
            if (!string.IsNullOrEmpty(ddlFormEReferenceReport.SelectedValue))
            {
                if (ddlFormEReferenceReport.SelectedValue == "Pin2016") { lst.Add("Pin2016"); }
                else if (ddlFormEReferenceReport.SelectedValue == "Pin2022") { lst.Add("Pin2022"); }
                else if (ddlFormEReferenceReport.SelectedValue == "Pin2023") { lst.Add("Pin2023"); }
                else if (ddlFormEReferenceReport.SelectedValue == "Pin2024") { lst.Add("Pin2024"); }
                else if (ddlFormEReferenceReport.SelectedValue == "Pin2008") { lst.Add("Pin2008"); }
                else { lst.Add("Pin2013"); }
            }
            if (chkBahagianB.Checked) { lst.Add("BahagianB"); }
            if (chkBahagianBExcluded.Checked) { lst.Add("BahagianBExcluded"); }
            // A text file is requested only when the prepare box is ticked, its own checkbox is
            // ticked and its file name box is not blank. A blank name drops the file without a
            // message.
            if (chkPrepare.Checked)
            {
                if (!string.IsNullOrEmpty(ddlSubmissionFormat.SelectedValue))
                {
                    if (ddlSubmissionFormat.SelectedValue == "MaklumatDiskette")
                    {
                        if (chkTxtMajikan.Checked && chkTxtPekerja.Checked)
                        {
                            if (!string.IsNullOrEmpty(txtMajikanFileName.Text.Trim())) { lst.Add("MaklumatDisketteMajikan"); }
                            if (!string.IsNullOrEmpty(txtPekerjaFileName.Text.Trim())) { lst.Add("MaklumatDiskettePekerja"); }
                        }
                        else if (chkTxtMajikan.Checked && !chkTxtPekerja.Checked)//only the selected file needs a filename
                        {
                            if (!string.IsNullOrEmpty(txtMajikanFileName.Text.Trim())) { lst.Add("MaklumatDisketteMajikan"); }
                        }
                        else if (!chkTxtMajikan.Checked && chkTxtPekerja.Checked)
                        {
                            if (!string.IsNullOrEmpty(txtPekerjaFileName.Text.Trim())) { lst.Add("MaklumatDiskettePekerja"); }
                        }
                    }

                    // The filling format reuses the Pekerja file name box and ignores the two file
                    // checkboxes.
                    if (ddlSubmissionFormat.SelectedValue == "MaklumatFilling")
                    {
                        if (!string.IsNullOrEmpty(txtPekerjaFileName.Text.Trim()))
                        {
                            lst.Add("MaklumatFillingPekerja");
                        }
                    }
                }
            }

            // The data is fetched before the response is cleared, so a failing service call
            // happens before any zip header is sent.
            EFormReturnTypes r = LoadData(lst);

            // Clears any output and headers already buffered so that only the zip stream reaches
            // the client.
            Response.Clear();
            Response.ClearContent();
            Response.ClearHeaders();
            Response.ContentType = "application/zip";
            Response.AddHeader("Content-Disposition", "attachment; filename=E Forms.zip");
            Response.Buffer = true;
            // Sends the hidden TokenValue field's value back as a cookie named fileDownloadToken
            // together with the file.
            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
            // The zip writes straight into the response output stream; closing it at the end
            // writes the zip's central directory, and without that the archive cannot be read.
            using (ZipOutputStream zipStream = new ZipOutputStream(Response.OutputStream))
            {
                for (int i = 0; i < lst.Count; i++)
                {
                    // A fresh buffer for each entry keeps one file's bytes from leaking into the
                    // next entry.
                    using (MemoryStream ms = new MemoryStream())
                    {
                        if (lst[i] == "MaklumatDisketteMajikan")
                        {
                            if (lst[i].ToString().Substring(0, 5) == "error")
                            {                                                                            
                                if (lst[i].ToString().Substring(0, 6) == "error2")
                                {
                                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Company Code cannot be found in \"Statutory\" table.", false);
                                    return;
                                }
                            }
                            
                            using (StreamWriter sw = new StreamWriter(ms))
                            {
                                sw.Write(r.sbDisketteMajikan.ToString());
                                // Flush moves the writer's buffered characters into ms; without it
                                // ToArray in AddIntoZipStream would miss data. The entry is added
                                // inside the using because disposing the writer also closes ms.
                                sw.Flush();

                                AddIntoZipStream(zipStream, ms, GetGenerateFilename(lst[i]));
                            }
                        }
                        else if (lst[i] == "MaklumatDiskettePekerja")
                        {
                            if (lst[i].ToString().Substring(0, 5) == "error")
                            {                                
                                if (lst[i].ToString().Substring(0, 6) == "error2")
                                {
                                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Company Code cannot be found in \"Statutory\" table.", false);
                                    return;
                                }
                            }

                            using (StreamWriter sw = new StreamWriter(ms))
                            {
                                // Same pattern as the employer file, with the employee text the
                                // service built.
                                sw.Write(r.sbDiskettePekerja.ToString());
                                sw.Flush();

                                AddIntoZipStream(zipStream, ms, GetGenerateFilename(lst[i]));
                            }
                        }
                        else if (lst[i] == "MaklumatFillingPekerja")
                        {
                            if (lst[i].ToString().Substring(0, 5) == "error")
                            {                                
                                if (lst[i].ToString().Substring(0, 6) == "error2")
                                {
                                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Company Code cannot be found in \"Statutory\" table.", false);
                                    return;
                                }
                            }

                            using (StreamWriter sw = new StreamWriter(ms))
                            {
                                // The filling file is written from its own builder but named
                                // through the Pekerja name box.
                                sw.Write(r.sbFillingPekerja.ToString());
                                sw.Flush();

                                AddIntoZipStream(zipStream, ms, GetGenerateFilename(lst[i]));
                            }
                        }
                        else
                        {
                            // Every key not handled above is a template report; the service
                            // result's dataset is shared by all of them.
                            ExcelFile xls = CreateReport(r.ds, lst[i]);

                            switch (reportFormat)
                            {
                                case ReportFormat.PDF:
                                    using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                    {
                                        // Only the first sheet of the workbook is exported to PDF.
                                        xls.ActiveSheet = 1;
                                        pdf.Workbook = xls;
                                        pdf.BeginExport(ms);
                                        pdf.ExportSheet();
                                        pdf.EndExport();
                                        // GetGenerateFilename returns template report names
                                        // without an extension, so the extension is added here.
                                        AddIntoZipStream(zipStream, ms, GetGenerateFilename(lst[i]) + ".pdf");
                                    }
                                    break;

                                case ReportFormat.Excel:
                                    xls.Save(ms, TFileFormats.Automatic);
                                    AddIntoZipStream(zipStream, ms, GetGenerateFilename(lst[i]) + ".xls");
                                    break;
                            }
                        }
                    }
                }
                // The dataset is disposed only after every entry has used it.
                r.ds.Dispose();
                zipStream.Flush();
                zipStream.Close();                
            }
            // Flushing, suppressing further content and completing the request ends the page
            // without rendering its HTML after the zip, and without the thread abort that
            // Response.End raises.
            Response.Flush();
            Response.SuppressContent = true;
            HttpContext.Current.ApplicationInstance.CompleteRequest();
        }

        /// <summary>
        /// Collects the login period, company and checkbox options into named parameters for the
        /// service, together with the list of requested keys and the access token.
        /// </summary>
        private EFormReturnTypes LoadData(List<string> lst)

        {
            AccessTokenDB accessTokenDB = GetAccessTokenDB();
            Dictionary<string, object> param = new Dictionary<string, object>();
            // The query filter joins the session query, the user query and the wage-hiding clause
            // as they are returned.
            param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());
            param.Add("LoginUserId", EPayrollSession.sUserId);
            param.Add("LoginYear", LoginSession.Year);
            param.Add("LoginPeriod", LoginSession.Period);
            param.Add("Period1", LoginSession.Year + "01");
            param.Add("Period2", LoginSession.Year + "12");
            // Field 0 of the dropdown value is the company code, while field 3 is sent further
            // below as ER_INCO_NO.
            param.Add("CompanyCode", ddlCompanyAndEPF.SelectedValue.Split('|')[0]);
            param.Add("IsLinkedEmployee", chkLinkEmp.Checked);
            //CP39 filter on the previous period
            if (LoginSession.Month == "01")
            {
                // In January the previous-period filter uses the current login period rather than
                // a month of the prior year.
                param.Add("Period3", LoginSession.Period);
            }
            else
            {
                // Example: Month "05" parses to 5, minus 1 gives 4, padding gives "04", so Period3
                // is the login year followed by "04".
                param.Add("Period3", LoginSession.Year + Convert.ToString(int.Parse(LoginSession.Month) - 1).PadLeft(2, '0'));
            }

            #region Linked Employee Params

            param.Add("YEAR", LoginSession.Year);
            // The yyyy-MM-dd strings span the first to the last day of the login year; NextYear is
            // the first day of the following year.
            param.Add("HiredDate", LoginSession.Year + "-12-31");
            param.Add("HiredDate1", LoginSession.Year + "-01-01");
            param.Add("HiredDate2", LoginSession.Year + "-12-31");
            param.Add("TerminationDate1", LoginSession.Year + "-01-01");
            param.Add("TerminationDate2", LoginSession.Year + "-12-31");
            param.Add("NextYear", Convert.ToString(int.Parse(LoginSession.Year) + 1) + "-01-01");
            // Sent without the letter-prefix stripping that CreateReport applies for the Pin
            // reports.
            param.Add("ER_INCO_NO", ddlCompanyAndEPF.SelectedValue.Split('|')[3].ToString());
            param.Add("chkVolu", chkIncludeVoluntary.Checked);

            #endregion Linked Employee Params

            IncomeTaxReportService.IIncomeTaxReportBAL bal = new IncomeTaxReportService.IncomeTaxReportBALClient();
            // The service returns the dataset for template reports and the StringBuilders for the
            // text files in one result.
            return bal.PrepareReportForEForm(param, lst, accessTokenDB);
        }

        /// <summary>
        /// Maps each template report key to its workbook under Templates; the text-file keys get an
        /// empty string, but ExportReport never passes them here.
        /// </summary>
        private string GetReportTemplate(string reportType)
        {
            switch (reportType)
            {
                case "EFormReference":
                    return "Templates/EFormReference.xlsx";
                case "A1":
                    return "Templates/EFormA1.xlsx";
                case "A2":
                    return "Templates/EFormA2.xlsx";
                case "A3":
                    return "Templates/EFormA3.xlsx";
                case "A4":
                    return "Templates/EFormA4.xlsx";
                case "A5":
                    return "Templates/EFormA5.xlsx";
                case "Pin2022":
                    return "Templates/FormEReferenceReportPin2022.xlsx";
                case "Pin2023":
                    return "Templates/FormEReferenceReportPin2023.xlsx";
                case "Pin2024":
                    return "Templates/FormEReferenceReportPin2024.xlsx";
                case "Pin2016":
                    return "Templates/FormEReferenceReportPin2016.xlsx";
                case "Pin2008":
                    return "Templates/FormEReferenceReportPin2008.xlsx";
                case "Pin2013":
                    return "Templates/FormEReferenceReportPin2013.xlsx";
                case "BahagianB":
                    return "Templates/BahagianBCheckingReport.xlsx";
                case "BahagianBExcluded":
                    return "Templates/BahagianBCheckingReportExcluded.xlsx";
                default:
                    return string.Empty;
            }
        }

        private string GetGenerateFilename(string reportType)
        {
            //file extension - ignore user change extension
            txtMajikanFileName.Text = Path.GetExtension(txtMajikanFileName.Text).ToLower() != ".txt" ? Path.ChangeExtension(txtMajikanFileName.Text, "txt") : txtMajikanFileName.Text;
            // Example: "MABC" or "MABC.csv" becomes "MABC.txt", while "MABC.TXT" is kept as typed.
            // This runs on every call and rewrites both boxes, whichever report type is asked for.
            txtPekerjaFileName.Text = Path.GetExtension(txtPekerjaFileName.Text).ToLower() != ".txt" ? Path.ChangeExtension(txtPekerjaFileName.Text, "txt") : txtPekerjaFileName.Text;

            switch (reportType)
            {
                // Template report names carry no extension because ExportReport appends one;
                // text-file names come back with .txt already.
                case "EFormReference":
                    return "E Form Reference";
                case "A1":
                    return "Details For A1";
                case "A2":
                    return "Details For A2";
                case "A3":
                    return "Details For A3";
                case "A4":
                    return "Details For A4";
                case "A5":
                    return "Details For A5";
                case "Pin2024":
                    return "Form E Reference Report Pin 2024";
                case "Pin2023":
                    return "Form E Reference Report Pin 2023";
                case "Pin2022":
                    return "Form E Reference Report Pin 2022";
                case "Pin2016":
                    return "Form E Reference Report Pin 2016";
                case "Pin2008":
                    return "Form E Reference Report Pin 2008";
                case "Pin2013":
                    return "Form E Reference Report Pin 2013";
                case "BahagianB":
                    return "Bahagian B Checking Report";
                case "BahagianBExcluded":
                    return "Bahagian B Checking Report (Excluded)";
                case "MaklumatDisketteMajikan":
                    // A name box left empty falls back to the fixed default file name.
                    return string.IsNullOrEmpty(txtMajikanFileName.Text) ? "Maklumat Majikan C.P.8.D (Diskette).txt" : txtMajikanFileName.Text;
                case "MaklumatDiskettePekerja":
                    return string.IsNullOrEmpty(txtPekerjaFileName.Text) ? "Maklumat Pekerja C.P.8.D (Diskette).txt" : txtPekerjaFileName.Text;
                case "MaklumatFillingPekerja":
                    // An empty Pekerja box gives the default filling name; otherwise the name has
                    // already been normalised to .txt above.
                    return string.IsNullOrEmpty(txtPekerjaFileName.Text) ? "Maklumat Praisi (eFilling).txt" : Path.GetExtension(txtPekerjaFileName.Text).ToLower() != ".txt" ? Path.ChangeExtension(txtPekerjaFileName.Text, "txt") : txtPekerjaFileName.Text;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Starts a new zip entry with the given name and copies the whole buffer into it, so ms
        /// must already hold the complete file. The entry's data is finished when the next entry
        /// starts or when the zip is closed.
        /// </summary>
        private void AddIntoZipStream(ZipOutputStream zipStream, MemoryStream ms, string fileName)
        {
            ZipEntry zipEntry = new ZipEntry(fileName);
            zipStream.PutNextEntry(zipEntry);
            zipStream.Write(ms.ToArray(), 0, ms.ToArray().Length);
        }

        #endregion Private Function

        #region Initalization

        /// <summary>
        /// Fills the Pin dropdown with six fixed items at positions 0 to 5 and selects Pin2024,
        /// then loads the tax accounts and suggests text file names from the selected account.
        /// </summary>
        private void InitializeControls()
        {
            //https://www.hasil.gov.my/media/shj3ldv0/11042022-format-borang-e-cp8d-pin-2022-lampiran-1a.pdf
            //https://www.hasil.gov.my/media/bvsjax4b/03042023-format-borang-e-cp8d-pin-2023-lampiran-1a.pdf
            //https://www.hasil.gov.my/media/nrrpuz1o/27032024-format-borang-e-cp8d-pin-2024-lampiran-1a.pdf
            ddlFormEReferenceReport.Items.Insert(0, new ListItem("C.P. 8D - Pin. 2024", "Pin2024"));
            ddlFormEReferenceReport.Items.Insert(1, new ListItem("C.P. 8D - Pin. 2023", "Pin2023"));
            ddlFormEReferenceReport.Items.Insert(2, new ListItem("C.P. 8D - Pin. 2022", "Pin2022"));
            ddlFormEReferenceReport.Items.Insert(3, new ListItem("C.P. 8D - Pin. 2016", "Pin2016"));
            ddlFormEReferenceReport.Items.Insert(4, new ListItem("C.P. 8D - Pin. 2013", "Pin2013"));
            ddlFormEReferenceReport.Items.Insert(5, new ListItem("C.P. 8D - Pin. 2008 (Before 2013)", "Pin2008"));
            ddlFormEReferenceReport.SelectedValue = "Pin2024";

            // Only the diskette prefill format is inserted here, at the top of the list.
            ddlSubmissionFormat.Items.Insert(0, new ListItem("Data Praisi/e-CP8D (Prefill Data/e-CP8D)", "MaklumatDiskette"));

            labCompanyAndEPF.Text = "Income Tax Account No.";
            rfvCompanyAndEPF.Text = "Choose Income Tax Account No.";
            // The accounts are bound before the file names are suggested, because the suggestion
            // reads the selected account value.
            ddlCompanyAndEPF_DataBind();

            //Load suggested file name            
            if (ddlCompanyAndEPF.SelectedValue != string.Empty)
            {
                // Example: field 3 "E 12345678901" loses its spaces and every capital E, becoming
                // "12345678901"; the regex keeps letters and digits and the length cap gives
                // "1234567890", so the name is "M1234567890_" plus the login year plus ".txt".
                txtMajikanFileName.Text = "M" + textRegenWithValidation(ddlCompanyAndEPF.SelectedValue.Split('|')[3].Replace(" ", "").Replace("E", "")) + "_" + LoginSession.Year + ".txt";
                // Same derivation as the employer name, with a "P" prefix.
                txtPekerjaFileName.Text = "P" + textRegenWithValidation(ddlCompanyAndEPF.SelectedValue.Split('|')[3].Replace(" ", "").Replace("E", "")) + "_" + LoginSession.Year + ".txt";
            }            
        }

        #endregion Initalization

        #region Common Function

        private bool CheckValidation()
        {
            return true;
        }

        private void ddlCompanyAndEPF_DataBind()
        {
            // Loads the statutory account rows for the session country through the statutory
            // service.
            AccessTokenDB accessTokenDB = GetAccessTokenDB();
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("Country", EPayrollSession.Country);
            param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());
            StatutoryService.IStatutoryBAL bal = new StatutoryService.StatutoryBALClient();
            DataTable dt = bal.Statutory_Get_Various_Fields_By_Param(accessTokenDB, param);

            if (dt.Rows.Count != 0)
            {
                // The text shows the account name; DataValueField holds the pipe-separated value
                // that other methods split.
                ddlCompanyAndEPF.DataTextField = "FormE_CompName";
                ddlCompanyAndEPF.DataValueField = "DataValueField";
                ddlCompanyAndEPF.DataSource = dt;
                ddlCompanyAndEPF.DataBind();
            }

            // The placeholder is added unless there is exactly one row, so a single account stays
            // preselected. With no rows the list holds only the placeholder, and the empty value
            // skips the file-name suggestion.
            if (dt.Rows.Count != 1)
            {
                ddlCompanyAndEPF.Items.Insert(0, new ListItem("-PLEASE SELECT-", ""));
            }
        }

        //Regen file name
        [WebMethod]
        public static string ddlCEPF_SelectedIndexChanged(Dictionary<string, object> param)
        {
            // Static page method callable from client script. It reads the "fileName" key, throws
            // if that key is missing, and returns the name cleaned by the same rules as the
            // instance helper.
            string fileName = param["fileName"].ToString();
            fileName = textRegenWithValidationStatic(fileName);
            return fileName;
        }

        //Regen file name
        private string textRegenWithValidation(string fileName)
        {
            //Special chars in txt
            Regex pattern = new Regex("[^a-zA-Z0-9]");
            // Removes every character that is not an ASCII letter or digit, then keeps at most the
            // first ten. Example: "AB-12 34/5678901" becomes "AB12345678901", then "AB12345678".
            fileName = pattern.Replace(fileName, string.Empty);

            //Limit 10 Chars in Filename
            if (fileName.Length > 10) { fileName = fileName.Substring(0, 10); }

            return fileName;
        }

        //Static version of textRegenWithValidation
        private static string textRegenWithValidationStatic(string fileName)
        {
            //Special chars in txt
            Regex pattern = new Regex("[^a-zA-Z0-9]");
            // Same rules as textRegenWithValidation, in a static copy because the static web
            // method cannot call instance members.
            fileName = pattern.Replace(fileName, string.Empty);

            //Limit 10 Chars in Filename
            if (fileName.Length > 10) { fileName = fileName.Substring(0, 10); }

            return fileName;
        }

        #endregion Common Function
    }
}
