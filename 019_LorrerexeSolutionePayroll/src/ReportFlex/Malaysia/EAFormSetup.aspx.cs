/*
 * Produces the EA Form, EA Check List and optional pre-printed EA Form for the login year. It
 * either streams them to the browser as one zip, or stores each employee's EA Form as PDF bytes in
 * TEASLIP. LoadData sends the page's filter and option controls to the income tax report service
 * and gets back one data set. CreateReport fills an Excel template, chosen by GetReportTemplate,
 * from that data plus header values taken from the selected company entry. ExportReport renders
 * each requested report to PDF or Excel into the zip, while the generate and clear handlers,
 * allowed only when the login month is 12, write or delete TEASLIP rows. InitializeControls runs
 * only on the first request and fills the defaults and both drop-down lists that later handlers
 * read.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Data;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using BO = Lorrerex.eSolution.ePayroll.BO;
using DAL = Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.IncomeTaxReportService;
using Lorrerex.eSolution.ePayroll.StatutoryService;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using FlexCel.Pdf;
using FlexCel.Render;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class EAFormSetup : EPayrollBasePage
    {
        #region Enum

        /// <summary>
        /// Chooses how ExportReport renders each filled workbook: exported to PDF through FlexCel,
        /// or saved as a workbook.
        /// </summary>
        private enum ReportFormat
        {
            Excel,
            PDF
        }

        /// <summary>
        /// Selects the template in GetReportTemplate, the header values set in CreateReport and the
        /// zip entry name in GetGenerateFilename.
        /// </summary>
        private enum ReportType
        {
            EAForm,
            EACheckList,
            EAFormPrePrinted,
        }
        #endregion

        #region Event Handler

        /// <summary>
        /// Runs on every request, postbacks included, before any button's click handler.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            BaseAdapter objBase = new BaseAdapter();
            string setupValue = objBase.LoadSetupParam("e_ea", "ePayroll");

            // The generate and clear buttons are made visible only here, when the "e_ea" setting
            // equals "1"; otherwise they keep the visibility the markup gives them.
            if (setupValue == "1")
            {
                btnGenerateEA.Visible = true;
                btnClearEA.Visible = true;
            }

            // Defaults and list items are filled only on the first request, so a postback does not
            // overwrite what the user entered or selected.
            if (!IsPostBack)
            {
                InitializeControls();
            }

            //Display ConfirmDialog
            JqueryConfirmDialog(85);
        }

        /// <summary>
        /// Both export buttons share ExportReport and differ only in the output format.
        /// </summary>
        protected void btnPDF_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }

        protected void btnExcel_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        protected void btnGenerateEA_Click(object sender, EventArgs e)
        {
            // Generation is allowed only when the login month is 12; in any other month it shows
            // an info message and writes nothing.
            if (Convert.ToInt16(LoginSession.Month) == 12)
            {

                if (!CheckValidation()) return;

                // Starts true, so a Report table with no rows skips the loop and still shows the
                // success message.
                bool result = true;

                // Rows are keyed by the December period of the login year, whatever the login
                // period is; for example, login year "2024" gives "202412".
                string period = LoginSession.Year + "12";
                string newCompanyCode = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode;

                // Only the EA Form is stored per employee; the check list and pre-printed form
                // come only from ExportReport.
                List<ReportType> reportTypes = new List<ReportType>();
                reportTypes.Add(ReportType.EAForm);

                // One data set is loaded for the whole selection and then split per employee.
                using (DataSet ds = LoadData())
                {
                    foreach (DataRow dr in ds.Tables["Report"].Rows)
                    {
                        DataSet doc = new DataSet();
                        // Keeps only the Report rows with this row's EMP_NO, so CopyToDataTable
                        // always has at least the current row. An employee with several rows is
                        // rendered and written once per row, and each later write replaces the
                        // stored PDF.
                        DataTable reportDt = ds.Tables["Report"].Select("EMP_NO = '" + dr["EMP_NO"]?.ToString() + "'").CopyToDataTable();
                        reportDt.TableName = "Report";

                        // The Address table is copied for each employee because a DataTable can
                        // belong to only one DataSet, and the original must stay in ds for later
                        // iterations.
                        DataTable addressDt = ds.Tables["Address"].Copy();
                        addressDt.TableName = "Address";

                        doc.Tables.Add(reportDt);
                        doc.Tables.Add(addressDt);

                        //1 Report - EA Form
                        ExcelFile xls = CreateReport(doc, reportTypes[0]);


                        // Each employee's PDF is rendered into its own memory stream from the
                        // first sheet, on A4 with all fonts replaced.
                        using (MemoryStream excelStream = new MemoryStream())
                        {
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                pdf.PageSize = new TPaperDimensions(TPaperSize.A4);
                                pdf.FontMapping = TFontMapping.ReplaceAllFonts;
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.BeginExport(excelStream);
                                pdf.ExportSheet();
                                pdf.EndExport();

                                excelStream.Position = 0;
                                excelStream.ToArray();

                                // The exported bytes are copied into a separate array, which is
                                // then hex-encoded for the SQL text.
                                System.IO.Stream streamPDF1 = new MemoryStream(excelStream.ToArray());
                                BinaryReader myReader1 = new BinaryReader(streamPDF1);
                                Byte[] filecontent1 = myReader1.ReadBytes((Int32)streamPDF1.Length);

                                // The PDF goes into the SQL text as a hex binary literal: for
                                // bytes 0x0A and 0xFF, BitConverter gives "0A-FF", and dropping
                                // the dashes and adding the prefix gives 0x0AFF.
                                string filenameHexString = "0x" + BitConverter.ToString(filecontent1).Replace("-", string.Empty);

                                // The connection is opened and closed around each employee's
                                // single statement.
                                OpenDB();

                                var sqlParameters = new Dictionary<string, object>();
                                sqlParameters.Add("EmpNo", dr["EMP_NO"].ToString().Trim());
                                sqlParameters.Add("Period", period);
                                sqlParameters.Add("UserId", EPayrollSession.sUserId);

                                // Upserts one row per employee, period and cycle 'E'. An existing
                                // row gets only its TPAYSLIP bytes replaced; otherwise a new row
                                // is inserted, in table column order, with the user id and blank
                                // values in the other columns.
                                string sSQL = "IF EXISTS (SELECT * FROM TEASLIP where EMPNO=@EmpNo and PERIOD=@Period and CYCLE='E' ) \r\n " +
                                              "BEGIN \r\n " +
                                              "UPDATE TEASLIP SET \r\n " +
                                              "TPAYSLIP = " + filenameHexString + "\r\n " +
                                              "WHERE EMPNO = @EmpNo and PERIOD = @Period and CYCLE = 'E' \r\n " +
                                              "END \r\n " +
                                              "ELSE \r\n " +
                                              "BEGIN \r\n " +
                                              "INSERT INTO TEASLIP VALUES(@EmpNo,@Period, 'E', '','','', @UserId, " + filenameHexString + " ,'','','','','','') \r\n " +
                                              "END ";

                                // The result of each employee's write is combined, so the success
                                // message appears only when every write succeeds.
                                result = DbConn.ExecuteNonQuery(sSQL, false, sqlParameters) && result;

                                CloseDB();
                            }
                        }
                    }

                    // Success is reported only if every employee's write returned true.
                    if (result)
                    {
                        MsgBoxPayroll(Page, MessageIcon.Success, "Generate Successfully.", false);
                    }
                    else
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, "Generate Unsuccessfully.", false);
                    }
                }
            }
            else
            {
                MsgBoxPayroll(Page, MessageIcon.Info, "You can only generate E-EA in December.", false);
            }


        }

        protected void btnClearEA_Click(object sender, EventArgs e)
        {
            // Clearing follows the same December-only rule as generation.
            if (Convert.ToInt16(LoginSession.Month) == 12)
            {
                // Holds only the value returned by the single delete below.
                bool result = false;

                var parameters = new Dictionary<string, object>();

                parameters.Add("Query", EPayrollSession.XQuery + Adapters.EMSGlobal.UserQuery());
                parameters.Add("IsHideWage", (Session["EPayrollToken"] as EPayrollToken).SIsWageHIde);
                parameters.Add("WQuery", (Session["EPayrollToken"] as EPayrollToken).WQUERY);
                parameters.Add("CompanyCode", ddlCompanyAndEPF.SelectedValue.Split('|')[0].ToString());
                parameters.Add("LoginUserId", EPayrollSession.sUserId);
                parameters.Add("LoginYear", LoginSession.Year);
                parameters.Add("LoginPeriod", LoginSession.Period);

                OpenDB();
                // Deletes stored rows for the login period, limited to employees matched through
                // the EMPLOYEE join. The session filter string is appended as SQL text, so it must
                // read as a continuation of the WHERE clause; the other parameters are passed
                // along with the query.
                var query = "DELETE TS\n" +
                            "FROM dbo.TEASLIP TS\n" +
                            "INNER JOIN dbo.EMPLOYEE EMPLOYEE ON EMPLOYEE.EMP_NO = TS.EMPNO\n" +
                            "WHERE 1=1\n" +
                            "AND TS.PERIOD = @LoginPeriod\n" + parameters["Query"].ToString() + ";\n\n";

                result = DbConn.ExecuteNonQuery(query, false, parameters);
                CloseDB();

                if (result)
                {
                    MsgBoxPayroll(Page, MessageIcon.Success, "Clear Successfully.", false);
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, "Clear Unsuccessfully.", false);
                }
            }
            else
            {
                MsgBoxPayroll(Page, MessageIcon.Info, "You can only clear E-EA in December.", false);
            }
        }

        #endregion

        #region Subroutines

        /// <summary>
        /// Opens the template for reportType and exposes every table of ds to the FlexCel report.
        /// It sets the header values that template uses, runs the report and returns the filled
        /// workbook for the caller to export or save.
        /// </summary>
        private ExcelFile CreateReport(DataSet ds, ReportType reportType)
        {
            XlsFile xls = new XlsFile(true);
            string reportTemplate = GetReportTemplate(reportType);


            using (FlexCelReport fr = new FlexCelReport())
            {
                // Template paths are relative to the page and are resolved with MapPath.
                xls.Open(MapPath(reportTemplate));
                fr.AddTable(ds);


                switch (reportType)
                {
                    case ReportType.EAForm:
                        fr.SetValue("Year", LoginSession.Year);
                        // Non-blank printing-date text is parsed and rewritten as dd/MM/yyyy, and
                        // blank text falls back to today; text that DateTime.Parse cannot read
                        // raises a FormatException.
                        fr.SetValue("PrintDate", !string.IsNullOrEmpty(txtPrintingDate.Text.Trim()) ? DateTime.Parse(txtPrintingDate.Text).ToString("dd/MM/yyyy") : DateTime.Now.ToString("dd/MM/yyyy"));
                        // The selected company value is a pipe-delimited string: element 1 is the
                        // company name and element 3 fills NoMajikan. The placeholder item's empty
                        // value splits into one element, so these indexes exist only after a real
                        // entry is chosen.
                        fr.SetValue("CompanyName", ddlCompanyAndEPF.SelectedValue.Split('|')[1]);
                        fr.SetValue("NoMajikan", ddlCompanyAndEPF.SelectedValue.Split('|')[3]);
                        break;
                    case ReportType.EACheckList:
                        fr.SetValue("PrintDate", !string.IsNullOrEmpty(txtPrintingDate.Text.Trim()) ? DateTime.Parse(txtPrintingDate.Text).ToString("dd/MM/yyyy") : DateTime.Now.ToString("dd/MM/yyyy"));
                        fr.SetValue("LoginYear", LoginSession.Year);
                        fr.SetValue("LoginUserId", EPayrollSession.sUserId);
                        // The check list receives element 3 under the name FORM_E, plus the login
                        // year and user id.
                        fr.SetValue("FORM_E", ddlCompanyAndEPF.SelectedValue.Split('|')[3]);
                        fr.SetValue("CompanyName", ddlCompanyAndEPF.SelectedValue.Split('|')[1]);
                        break;
                    case ReportType.EAFormPrePrinted:
                        fr.SetValue("Year", LoginSession.Year);
                        fr.SetValue("PrintDate", !string.IsNullOrEmpty(txtPrintingDate.Text.Trim()) ? DateTime.Parse(txtPrintingDate.Text).ToString("dd/MM/yyyy") : DateTime.Now.ToString("dd/MM/yyyy"));
                        fr.SetValue("CompanyName", ddlCompanyAndEPF.SelectedValue.Split('|')[1]);
                        fr.SetValue("NoMajikan", ddlCompanyAndEPF.SelectedValue.Split('|')[3]);
                        break;
                    default:
                        break;
                }
                // Run fills the opened workbook in place, so xls is still usable after the report
                // object is disposed.
                fr.Run(xls);

                return xls;
            }
        }

        /// <summary>
        /// Validates the input, loads the data once, then writes two or three reports into a zip
        /// sent as the whole response body, and ends the request so no page markup follows.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            if (!CheckValidation()) return;
            using (DataSet ds = LoadData())
            {
                // The EA Form and the check list are always included; the pre-printed form is
                // added only when its box is ticked.
                List<ReportType> reportTypes = new List<ReportType>();
                reportTypes.Add(ReportType.EAForm);

                reportTypes.Add(ReportType.EACheckList);

                if (chkPreprint.Checked)
                    reportTypes.Add(ReportType.EAFormPrePrinted);


                // Clearing the response drops anything already buffered, so the response carries
                // only the zip.
                Response.Clear();
                Response.ClearContent();
                Response.ClearHeaders();
                Response.ContentType = "application/zip";
                // The company name (element 1) has its spaces removed and is quoted; for example,
                // "A B C" gives filename=EAReportsFor"ABC".zip.
                Response.AddHeader("Content-Disposition", "attachment; filename=" + "EAReportsFor" + "\"" + ddlCompanyAndEPF.SelectedValue.Split('|')[1].Replace(" ", "") + "\"" + ".zip");

                Response.Buffer = true;
                // The cookie echoes the value of the page's hidden TokenValue field.
                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                // The zip is written straight into the response output stream, one entry per
                // report.
                using (ZipOutputStream zipOuput = new ZipOutputStream(Response.OutputStream))
                {
                    for (int i = 0; i < reportTypes.Count; i++)
                    {
                        // Every report is filled from the same data set, each from a freshly
                        // opened template.
                        ExcelFile xls = CreateReport(ds, reportTypes[i]);

                        using (MemoryStream excelStream = new MemoryStream())
                        {
                            ZipEntry entry;

                            switch (reportFormat)
                            {
                                case ReportFormat.PDF:
                                    // Unlike the stored copy in btnGenerateEA_Click, page size and
                                    // font mapping are left at the exporter's defaults; only the
                                    // first sheet is exported.
                                    using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                    {
                                        xls.ActiveSheet = 1;
                                        pdf.Workbook = xls;
                                        pdf.BeginExport(excelStream);
                                        pdf.ExportSheet();
                                        pdf.EndExport();

                                        // Entry names from GetGenerateFilename differ for each
                                        // report type, so the entries in one zip never collide.
                                        entry = new ZipEntry(GetGenerateFilename(reportTypes[i]) + ".pdf");
                                        zipOuput.PutNextEntry(entry);

                                        zipOuput.Write(excelStream.ToArray(), 0, excelStream.ToArray().Length);
                                    }
                                    break;
                                case ReportFormat.Excel:
                                    // The workbook is saved in its automatically chosen format,
                                    // and the entry is named with the .xlsx extension.
                                    xls.Save(excelStream, TFileFormats.Automatic);
                                    entry = new ZipEntry(GetGenerateFilename(reportTypes[i]) + ".xlsx");
                                    zipOuput.PutNextEntry(entry);
                                    zipOuput.Write(excelStream.ToArray(), 0, excelStream.ToArray().Length);
                                    break;
                            }
                        }
                    }

                    // Closing the zip writes its trailing directory, which the archive needs
                    // before it can be read.
                    zipOuput.Flush();
                    zipOuput.Close();
                }

                Response.Flush();
                // SuppressContent and CompleteRequest stop the page from rendering markup after
                // the zip bytes.
                Response.SuppressContent = true;
                HttpContext.Current.ApplicationInstance.CompleteRequest();
            }
        }

        /// <summary>
        /// Gathers the page's filters and options into one parameter dictionary and returns the
        /// data set built by the income tax report service. btnGenerateEA_Click reads its Report
        /// and Address tables by name.
        /// </summary>
        private DataSet LoadData()
        {
            var parameters = new Dictionary<string, object>();

            // The row filter joins the session query, the user query and the wage-hiding fragment;
            // WQuery carries the wage fragment again on its own.
            parameters.Add("Query", EPayrollSession.XQuery + Adapters.EMSGlobal.UserQuery() + Adapters.ReportEngine.HideWage());
            parameters.Add("IsHideWage", (Session["EPayrollToken"] as EPayrollToken).SIsWageHIde);
            parameters.Add("WQuery", Adapters.ReportEngine.HideWage());
            parameters.Add("CompanyCode", ddlCompanyAndEPF.SelectedValue.Split('|')[0].ToString());
            parameters.Add("LoginUserId", EPayrollSession.sUserId);
            parameters.Add("LoginYear", LoginSession.Year);
            parameters.Add("LoginPeriod", LoginSession.Period);
            parameters.Add("FormVersionEA", ddlVersion.SelectedValue);


            // Periods bound to the login year: for login year "2024", Period1 is "202401" and
            // Period3 is "202412". Period2 is the login period as stored.
            parameters.Add("Period1", LoginSession.Year + "01");
            parameters.Add("Period2", LoginSession.Period);
            parameters.Add("Period3", LoginSession.Year + "12");

            parameters.Add("chkIncludeVoluntary", chkIncludeVoluntary.Checked);
            parameters.Add("chkCP39Line22", chkCP39Line22.Checked);
            parameters.Add("chkCP39Line23", chkCP39Line23.Checked);
            parameters.Add("chkSectionFEA22", chkSectionFEA22.Checked);
            parameters.Add("chkSectionFEA23", chkSectionFEA23.Checked);
            parameters.Add("chkPrintSerial", chkPrintSerial.Checked);
            parameters.Add("txtSerial", txtPrintSerial.Text);
            parameters.Add("ddlSerialGroup", ddlPrintSerialGroup.SelectedValue);

            parameters.Add("txtSectionFDescEA22", txtSectionFDescEA22.Text.Trim());
            // Section F periods are reformatted as MM/yyyy, and blank text is sent as an empty
            // string.
            parameters.Add("txtSectionFPeriodFrom", !string.IsNullOrEmpty(txtSectionFPeriodFrom.Text) ? DateTime.Parse(txtSectionFPeriodFrom.Text).ToString("MM/yyyy") : string.Empty);
            parameters.Add("txtSectionFPeriodTo", !string.IsNullOrEmpty(txtSectionFPeriodTo.Text) ? DateTime.Parse(txtSectionFPeriodTo.Text).ToString("MM/yyyy") : string.Empty);

            // Element 3 of the company value is sent again, here as ER_INCO_NO.
            parameters.Add("ER_INCO_NO", ddlCompanyAndEPF.SelectedValue.Split('|')[3].ToString());

            // txt2 and txt3 are parsed and rewritten as dd/MM/yyyy, or sent empty when blank; txt1
            // is sent trimmed.
            string txtTarikhDari = !string.IsNullOrEmpty(txt2.Text.Trim()) ? DateTime.Parse(txt2.Text).ToString("dd/MM/yyyy") : string.Empty;
            string txtTarikhHingga = !string.IsNullOrEmpty(txt3.Text.Trim()) ? DateTime.Parse(txt3.Text).ToString("dd/MM/yyyy") : string.Empty;
            parameters.Add("txtGanjaranDari", txtTarikhDari);
            parameters.Add("txtGanjaranHingga", txtTarikhHingga);
            parameters.Add("txtPerihalPembayaran", txt1.Text.Trim());

            IIncomeTaxReportBAL _bal = new IncomeTaxReportBALClient();
            var dbInfo = GetAccessTokenDB();
            var result = _bal.PrepareReport(parameters, dbInfo);

            return result;
        }

        /// <summary>
        /// Returns a template path relative to the page for the given report type, which
        /// CreateReport resolves with MapPath.
        /// </summary>
        private string GetReportTemplate(ReportType reportType)
        {
            switch (reportType)
            {
                case ReportType.EAForm:
                    // Login years up to 2015 always use the original template, whatever version is
                    // selected.
                    if (int.Parse(LoginSession.Year) <= 2015) 
                    { 
                        return "Templates/EAForm.xlsx";
                    }
                    else if (int.Parse(LoginSession.Year) > 2015 && ddlVersion.SelectedValue == "2016")
                    {
                        // The 2016 version has one template, so the English box has no effect on
                        // it.
                        return "Templates/EAForm_2016_Onwards.xlsx";
                    }
                    else if (int.Parse(LoginSession.Year) > 2016 && ddlVersion.SelectedValue == "2021")
                    {
                        return "Templates/EAForm_2021_Onwards.xlsx";
                    }
                    else
                    {
                        // Any other version reaches this branch, and the name is built from the
                        // selected value, with EAFormEN_ when English is ticked. Year 2024 with
                        // version "2024" gives Templates/EAForm_2024_Onwards.xlsx. Year 2016 with
                        // "2021" misses the branch above, because 2016 is not greater than 2016,
                        // and gives Templates/EAForm_2021_Onwards.xlsx.
                        if (int.Parse(LoginSession.Year) > 2021 && ddlVersion.SelectedValue == "2023")
                        {
                            if(chkEnglishVersion.Checked)
                                return "Templates/EAFormEN_" + ddlVersion.SelectedValue + "_Onwards.xlsx";
                            else
                                return "Templates/EAForm_" + ddlVersion.SelectedValue + "_Onwards.xlsx";
                        }
                        else
                        {
                            if (chkEnglishVersion.Checked)
                                return "Templates/EAFormEN_" + ddlVersion.SelectedValue + "_Onwards.xlsx";
                            else
                                return "Templates/EAForm_" + ddlVersion.SelectedValue + "_Onwards.xlsx";
                        }
                    }
                case ReportType.EACheckList:
                    return "Templates/EACheckList.xlsx";
                case ReportType.EAFormPrePrinted:
                    return "Templates/EAFormPrePrinted.xlsx";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Supplies the zip entry name for each report; ExportReport appends the extension.
        /// </summary>
        private string GetGenerateFilename(ReportType reportType)
        {
            switch (reportType)
            {
                case ReportType.EAForm:
                    return "EA Form";
                case ReportType.EACheckList:
                    return "EA Check List";
                case ReportType.EAFormPrePrinted:
                    return "EA Form Pre-Printed";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Sets first-request defaults, with all period fields derived from the login year, and
        /// then binds both drop-down lists.
        /// </summary>
        private void InitializeControls()
        {

            txtPrintingDate.Text = DateTime.Now.ToString("dd/MM/yyyy");
            // The bonus period defaults to January through December of the login year.
            txtBonusPeriodFrom.Text = "01/" + LoginSession.Year;
            txtBonusPeriodTo.Text = "12/" + LoginSession.Year;
            // Section F defaults to the year before the login year; for login year 2024, it runs
            // from 01/2023 to 12/2023.
            txtSectionFPeriodFrom.Text = "01/" + Convert.ToString((int.Parse(LoginSession.Year) - 1));
            txtSectionFPeriodTo.Text = "12/" + Convert.ToString((int.Parse(LoginSession.Year) - 1));
            labCompanyAndEPF.Text = "Income Tax Account No.";
            rfvCompanyAndEPF.Text = "Choose Income Tax Account No.";


            ddlCompanyAndEPF_DataBind();
            ddlVersion_DataBind();
        }

        /// <summary>
        /// Returns false with a warning when the login year is 2004 or earlier and the selected
        /// version is not 2005; export and generation both stop on false.
        /// </summary>
        private bool CheckValidation()
        {
            if (int.Parse(LoginSession.Year) <= 2004 && int.Parse(ddlVersion.SelectedValue) != 2005)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Cannnot use this Login Year: " + LoginSession.Year + "to view the latest EA Form format.", false);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fills the company list from the statutory service, filtered by the country and the same
        /// combined query that LoadData uses.
        /// </summary>
        private void ddlCompanyAndEPF_DataBind()
        {
            BO.AccessTokenDB dbTo = GetAccessTokenDB();

            var parameters = new Dictionary<string, object>();
            parameters.Add("Country", EPayrollSession.Country);
            parameters.Add("Query", EPayrollSession.XQuery + Adapters.EMSGlobal.UserQuery() + Adapters.ReportEngine.HideWage());

            IStatutoryBAL _bal = new StatutoryBALClient();
            DataTable dt = _bal.Statutory_Get_Various_Fields_By_Param(dbTo, parameters);

            // With no rows, no data source is bound, and the list holds only the placeholder
            // inserted below.
            if (dt.Rows.Count != 0)
            {
                ddlCompanyAndEPF.DataTextField = "FormE_CompName";
                ddlCompanyAndEPF.DataValueField = "DataValueField";
                ddlCompanyAndEPF.DataSource = dt;
                ddlCompanyAndEPF.DataBind();
            }

            // A placeholder is inserted unless exactly one row came back. A single entry is
            // therefore preselected, while several entries make the user choose one.
            if (dt.Rows.Count != 1)
            {
                ddlCompanyAndEPF.Items.Insert(0, new ListItem("-PLEASE SELECT-", ""));
            }
        }

        /// <summary>
        /// The version list depends on the login year; its value drives GetReportTemplate and is
        /// passed to the service as FormVersionEA.
        /// </summary>
        private void ddlVersion_DataBind()
        {
            if (int.Parse(LoginSession.Year) <= 2015)
            {
                // Login years up to 2015 get only version "2010", which is selected because it is
                // the only item.
                ddlVersion.Items.Add(new ListItem("EA Form Format (Pin.2013)", "2010"));
            }
            else if(int.Parse(LoginSession.Year) > 2015)
            {
                // Later login years get five versions, and "2024" is selected by default.
                ddlVersion.Items.Add(new ListItem("EA Form Format (Pin.2017)", "2016"));
                ddlVersion.Items.Add(new ListItem("EA Form Format (Pin.2021)", "2021"));
                ddlVersion.Items.Add(new ListItem("EA Form Format (Pin.2022)", "2022"));
                ddlVersion.Items.Add(new ListItem("EA Form Format (Pin.2023)", "2023"));
                ddlVersion.Items.Add(new ListItem("EA Form Format (Pin.2024)", "2024"));
                ddlVersion.SelectedValue = "2024"; // default
            }
        }

        #endregion
    }
}
