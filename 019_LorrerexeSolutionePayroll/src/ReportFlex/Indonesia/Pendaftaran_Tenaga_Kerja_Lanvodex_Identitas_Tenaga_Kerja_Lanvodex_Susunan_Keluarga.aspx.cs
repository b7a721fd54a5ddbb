/*
 * Builds a registration form workbook for one employee from a FlexCel Excel template and streams
 * it to the browser as an .xls file or as a PDF. Page_Load reads the EPayrollToken from session
 * and opens the data-selection dialog. On first load it also fills the employee dropdown. Each
 * export button calls ExportReport, which calls CreateReport and writes the returned workbook to
 * the response. CreateReport fetches one DataSet for the selected employee, query and period, then
 * fills named template cells from its first row, mostly one character per numbered cell, using "@"
 * as the tick mark and empty strings to clear unused cells. Session must hold both EPayrollToken
 * and LoginToken before an export, because getquery, getperiod and CreateReport cast them
 * directly.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;
using System.Globalization;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.XlsAdapter;

using Lorrerex.eSolution.ePayroll.BO;

using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;

using Lorrerex.eSolution.ePayroll.Core;


using Lorrerex.eSolution.ePayroll.DAL;

using Lorrerex.Solution.Shared;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.EmployeeService;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Indonesia
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class Pendaftaran_Tenaga_Kerja_Lanvodex_Identitas_Tenaga_Kerja_Lanvodex_Susunan_Keluarga : EPayrollBasePage
    {
        /// <summary>
        /// Employee service client; both CreateReport and LoadDepartment assign it a new instance
        /// before calling it.
        /// </summary>
        private EmployeeBALClient _employeeBAL;
        /// <summary>
        /// Company service client, created in CreateReport and used there only to fetch the company
        /// name that fills the CompanyName cells.
        /// </summary>
        private CompanyBALClient _companyBAL;
        /// <summary>
        /// Trimmed company code from the session token; it stays empty when no token is in session,
        /// and lblCompanySelect then shows NONE.
        /// </summary>
        private string _company = "";
        /// <summary>
        /// Session token read at the start of every Page_Load; it may be null, in which case the
        /// query label is left unchanged.
        /// </summary>
        private EPayrollToken _ePayrollToken;
        /// <summary>
        /// Output choice passed to ExportReport; Excel shares the switch's default branch, so any
        /// value other than PDF produces an .xls download.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }
        public enum ReportType
        {
            GetStarted = 0,
            MultipleSheet = 1,
            PivotTable = 2,
            ColumnGenerate = 3
        }

        /// <summary>
        /// Runs on every request, postbacks included: it shows the selection area, reads the token
        /// and opens the data-selection dialog before any label is set.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            DivReportSelection.Visible = true;
            _ePayrollToken = Session["EPayrollToken"] as EPayrollToken;
            // With no token in session this block is skipped, _company stays empty and the method
            // falls through to set the labels.
            if (Session["EPayrollToken"] != null)
            {
                _company = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.Trim();
                // Case-insensitive test for the ALL company code. In that case the dialog is
                // opened without arguments and the method returns early, so neither label is
                // updated and the dropdown is not filled.
                if (_company.ToUpper() == "ALL")
                {
                    JQueryDialogDataSelection();
                    return;
                }
                else
                {
                    // A single company opens the dialog with the opener argument and then
                    // continues to the labels and the first-load step.
                    JQueryDialogDataSelection("opener");
                }
            }

            if (_ePayrollToken != null)
                lblXQuery.Text = _ePayrollToken.QueryCode == string.Empty ? "All" : _ePayrollToken.QueryCode;
            lblCompanySelect.Text = (string.IsNullOrEmpty(_company)) ? "NONE" : _company;
            // The dropdown is bound only on the first load, so a postback keeps the user's
            // selection, which CreateReport reads from ddlEmployee.SelectedValue.
            if (!IsPostBack)
            {
                PageLoad();
            }
        }

        /// <summary>
        /// Shared first-load step that refills the employee dropdown; btnEmploeeLoadData_Click also
        /// calls it after its own company check.
        /// </summary>
        protected void PageLoad()
        {
            LoadDepartment();
            DivReportSelection.Visible = true;
        }

        /// <summary>
        /// Paper size used for the PDF page dimensions; always A4.
        /// </summary>
        private TPaperSize GetTPaperSize()
        {
            return TPaperSize.A4;
        }

        /// <summary>
        /// Builds the workbook and, when CreateReport returns one, serializes it into a memory
        /// stream and writes it to the response as a download. A null result writes nothing,
        /// leaving whatever message CreateReport raised as the only output.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            // CreateReport catches its own exceptions and reports them, so a failure arrives here
            // as null rather than as an exception.
            ExcelFile xls = CreateReport();
            if (xls != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    // The Excel case is placed with default, so the PDF case is the only path that
                    // renders through FlexCelPdfExport.
                    switch (reportFormat)
                    {
                        case ReportFormat.Excel:
                        default:
                            #region Excel
                            // Saves the workbook in its file format. Rewinding the stream
                            // afterwards makes Content-Length and the copied bytes cover the whole
                            // file.
                            xls.Save(stream);
                            stream.Position = 0L;
                            Response.Clear();
                            // The file name is quoted in the header because it contains spaces;
                            // Path.GetFileName returns it unchanged because it has no directory
                            // part.
                            Response.AddHeader("Content-Disposition", string.Format("attachment; filename = \"{0}\"", Path.GetFileName("Pendaftaran Tenaga Kerja Lanvodex Identitas Tenaga Kerja Lanvodex Susunan Keluarga.xls")));
                            // Invariant culture keeps the byte count free of culture-specific
                            // formatting in the header value.
                            Response.AddHeader("Content-Length", stream.Length.ToString(CultureInfo.InvariantCulture));
                            Response.ContentType = "application/ms-excel";
                            // ToArray copies the whole stream content regardless of Position, so
                            // the bytes sent equal stream.Length.
                            Response.BinaryWrite(stream.ToArray());
                            // Response.End stops the request after the bytes are sent, so no page
                            // markup is appended to the file.
                            Response.End();
                            break;
                            #endregion
                        case ReportFormat.PDF:
                            #region PDF
                            // The exporter is disposed when this block ends, while the memory
                            // stream outlives it, so the finished PDF bytes are still readable
                            // after EndExport.
                            using (FlexCelPdfExport pdfExport = new FlexCelPdfExport())
                            {
                                // The paper type from GetTPaperSize becomes the PDF page
                                // dimensions, so every exported page is A4.
                                TPaperSize paperType = GetTPaperSize();
                                pdfExport.PageSize = new TPaperDimensions(paperType);
                                pdfExport.FontMapping = TFontMapping.ReplaceStandardFonts;
                                // FlexCel numbers sheets from 1, so this makes the first sheet
                                // active, and ExportSheet renders the active sheet.
                                xls.ActiveSheet = 1;
                                pdfExport.Workbook = xls;

                                // Print-to-fit with a vertical page count of 0 scales the sheet to
                                // the page width and lets it run onto as many pages as it needs.
                                pdfExport.Workbook.PrintToFit = true;
                                pdfExport.Workbook.PrintNumberOfVerticalPages = 0;
                                // BeginExport, ExportSheet and EndExport must run in this order;
                                // the PDF in the stream is complete only after EndExport.
                                pdfExport.BeginExport(stream);
                                pdfExport.ExportSheet();
                                pdfExport.EndExport();
                                // Rewound so Content-Length and ToArray reflect the finished PDF.
                                stream.Position = 0L;
                                Response.Clear();

                                Response.AddHeader("Content-Disposition", string.Format("attachment; filename = \"{0}\"", Path.GetFileName("Pendaftaran Tenaga Kerja Lanvodex Identitas Tenaga Kerja Lanvodex Susunan Keluarga.pdf")));
                                Response.AddHeader("Content-Length", stream.Length.ToString(CultureInfo.InvariantCulture));
                                // Same header sequence as the Excel branch, with a PDF content
                                // type and file name.
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(stream.ToArray());
                                Response.End();
                            }
                            break;

                            #endregion
                    }
                }
            }
        }

        /// <summary>
        /// Builds the filter object passed to every employee service call on this page: a user
        /// query from EMSGlobal plus the XQuery and wage-hide values from the session token. A
        /// missing EPayrollToken makes the property access throw a NullReferenceException.
        /// </summary>
        private Query getquery()
        {
            Query vQuery = new Query();
            EMSGlobal global = new EMSGlobal();
            vQuery.UQuery = global.EmsGlobalQuery();
            // The token is cast straight from the session on each access, so a token replaced
            // during the request is read fresh each time.
            vQuery.XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            vQuery.WageQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            return vQuery;
        }
        /// <summary>
        /// Wraps the period stored on the LoginToken session entry in a Period object for the
        /// service calls; the token must be in session.
        /// </summary>
        private Period getperiod()
        {
            Period vPeriod = new Period()
            {
                Value = ((Lorrerex.WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Period,
            };
            return vPeriod;
        }   


        /// <summary>
        /// Opens the FLA.xls template, loads one DataSet for the selected employee, sets every
        /// template value from that DataSet's first row, runs the report into the workbook and
        /// returns it. Any exception is caught, shown in a message box and turned into a null
        /// result, which ExportReport treats as nothing to send.
        /// </summary>
        public ExcelFile CreateReport()
        {

            try
            {
                XlsFile xls = new XlsFile(true);//always use this one in a server
                // MapPath turns the site-relative template path into a physical file path on the
                // server.
                string templatePath = Server.MapPath("~/epayroll/upload/reportflex/indonesia/FLA.xls");
                // New service clients are created for each report, so no client from an earlier
                // request is reused.
                _employeeBAL = new Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient();
                _companyBAL = new Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient();
                // One access token is fetched and reused for both the employee and company service
                // calls below.
                AccessToken ACCESS_TOKEN = GetAccessToken();
                // The company code is trimmed only at the end, whereas Page_Load trims both ends
                // of the same token value.
                Company vCompany = new Company
                {
                    Code = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.TrimEnd()
                };
                // The employee number comes from the dropdown, so the report covers whichever
                // employee was selected at postback; an empty selection is passed through
                // unchanged.
                Employee _Employee = new Employee
                {
                    No = ddlEmployee.SelectedValue
                };

                // When this test fails, the else branch prompts about an invalid template path and
                // returns null.
                if (!string.IsNullOrEmpty(templatePath))
                {
                    //Open the template file

                    xls.Open(templatePath);
                    // The FlexCelReport holds every value set below until Run merges them into
                    // xls. The report object is disposed when the block ends, after Run and the
                    // return value are in place.
                    using (FlexCelReport fr = new FlexCelReport())
                    {

                        //transfer data to the report

                        DataSet vDataSet = _employeeBAL.LoadEmployeeInfowithFamilybyEmployeeNoandQueryandPeriod(_Employee, getquery(), getperiod(), ACCESS_TOKEN);

                        // Values are set only when the first table has at least one row. Otherwise
                        // the template is still run and returned with none of these values set.
                        if (vDataSet != null && vDataSet.Tables.Count > 0 && vDataSet.Tables[0].Rows.Count > 0)
                        {
                            // Only row 0 is read; any further rows in the table are ignored.
                            DataTable vWorkerTable = vDataSet.Tables[0];

                            // Family sex and blood values go to their cells as raw text, without
                            // the tick mapping used for the employee's own fields.
                            fr.SetValue("Spouse_Sex", vWorkerTable.Rows[0]["Spouse_Sex"].ToString());
                            fr.SetValue("Child_Sex1", vWorkerTable.Rows[0]["Child_Sex1"].ToString());
                            fr.SetValue("Child_Sex2", vWorkerTable.Rows[0]["Child_Sex2"].ToString());
                            fr.SetValue("Child_Sex3", vWorkerTable.Rows[0]["Child_Sex3"].ToString());
                            fr.SetValue("Spouse_Blood", vWorkerTable.Rows[0]["Spouse_Blood"].ToString());
                            fr.SetValue("Child_Blood1", vWorkerTable.Rows[0]["Child_Blood1"].ToString());
                            fr.SetValue("Child_Blood2", vWorkerTable.Rows[0]["Child_Blood2"].ToString());
                            fr.SetValue("Child_Blood3", vWorkerTable.Rows[0]["Child_Blood3"].ToString());

                            // Education becomes a set of tick cells: the matching cell gets @ and
                            // the rest get empty strings, so one cell or none is ticked. Example:
                            // EDUCATION_CODE "SMU " trims to SMU and ticks only the SMU cell. Any
                            // code not listed, including SMK, leaves all six cells blank here.
                            switch (vWorkerTable.Rows[0]["EDUCATION_CODE"].ToString().Trim())
                            {
                                case "SD":
                                    fr.SetValue("SD", "@");
                                    fr.SetValue("D3", "");
                                    fr.SetValue("SMP", "");
                                    fr.SetValue("SMU", "");
                                    fr.SetValue("S1", "");
                                    fr.SetValue("S2", "");

                                    break;
                                case "D3":
                                    fr.SetValue("SD", "");
                                    fr.SetValue("D3", "@");
                                    fr.SetValue("SMP", "");
                                    fr.SetValue("SMU", "");
                                    fr.SetValue("S1", "");
                                    fr.SetValue("S2", "");
                                    break;
                                case "SMP":
                                    fr.SetValue("SD", "");
                                    fr.SetValue("D3", "");
                                    fr.SetValue("SMP", "@");
                                    fr.SetValue("SMU", "");
                                    fr.SetValue("S1", "");
                                    fr.SetValue("S2", "");
                                    break;
                                case "SMU":
                                    fr.SetValue("SD", "");
                                    fr.SetValue("D3", "");
                                    fr.SetValue("SMP", "");
                                    fr.SetValue("SMU", "@");
                                    fr.SetValue("S1", "");
                                    fr.SetValue("S2", "");
                                    break;
                                case "S1":
                                    fr.SetValue("SD", "");
                                    fr.SetValue("D3", "");
                                    fr.SetValue("SMP", "");
                                    fr.SetValue("SMU", "");
                                    fr.SetValue("S1", "@");
                                    fr.SetValue("S2", "");
                                    break;
                                case "S2":
                                    fr.SetValue("SD", "");
                                    fr.SetValue("D3", "");
                                    fr.SetValue("SMP", "");
                                    fr.SetValue("SMU", "");
                                    fr.SetValue("S1", "");
                                    fr.SetValue("S2", "@");
                                    break;
                                // S3 has no cell of its own among these six, so it is shown in the
                                // S2 cell.
                                case "S3":
                                    fr.SetValue("SD", "");
                                    fr.SetValue("D3", "");
                                    fr.SetValue("SMP", "");
                                    fr.SetValue("SMU", "");
                                    fr.SetValue("S1", "");
                                    fr.SetValue("S2", "@");
                                    break;
                                default:
                                    fr.SetValue("SD", "");
                                    fr.SetValue("D3", "");
                                    fr.SetValue("SMP", "");
                                    fr.SetValue("SMU", "");
                                    fr.SetValue("S1", "");
                                    fr.SetValue("S2", "");
                                    break;
                            }

                            // Any SEX value other than F after trimming, including an empty one,
                            // ticks Male.
                            if (vWorkerTable.Rows[0]["SEX"].ToString().Trim() == "F")
                            {
                                fr.SetValue("Female", "@");
                                fr.SetValue("Male", "");
                            }
                            else
                            {
                                fr.SetValue("Female", "");
                                fr.SetValue("Male", "@");
                            }

                            // A MARITAL_STATUS of F ticks Single; every other value, including an
                            // empty one, ticks Married.
                            if (vWorkerTable.Rows[0]["MARITAL_STATUS"].ToString().Trim() == "F")
                            {
                                fr.SetValue("Single", "@");
                                fr.SetValue("Married", "");
                            }
                            else
                            {
                                fr.SetValue("Single", "");
                                fr.SetValue("Married", "@");
                            }

                            // Blood type ticks work like education: one of four cells gets @, and
                            // an unknown or empty value clears all four. Matching is exact after
                            // Trim, so a lower-case value such as a matches no case.
                            switch (vWorkerTable.Rows[0]["BLOOD_TYPE"].ToString().Trim())
                            {
                                case "O":
                                    fr.SetValue("BloodO", "@");
                                    fr.SetValue("BloodA", "");
                                    fr.SetValue("BloodB", "");
                                    fr.SetValue("BloodAB", "");

                                    break;
                                case "A":
                                    fr.SetValue("BloodO", "");
                                    fr.SetValue("BloodA", "@");
                                    fr.SetValue("BloodB", "");
                                    fr.SetValue("BloodAB", "");
                                    break;
                                case "B":
                                    fr.SetValue("BloodO", "");
                                    fr.SetValue("BloodA", "");
                                    fr.SetValue("BloodB", "@");
                                    fr.SetValue("BloodAB", "");
                                    break;
                                case "AB":
                                    fr.SetValue("BloodO", "");
                                    fr.SetValue("BloodA", "");
                                    fr.SetValue("BloodB", "");
                                    fr.SetValue("BloodAB", "@");
                                    break;
                                default:
                                    fr.SetValue("BloodO", "");
                                    fr.SetValue("BloodA", "");
                                    fr.SetValue("BloodB", "");
                                    fr.SetValue("BloodAB", "");
                                    break;
                            }

                            //tanggal lahir
                            DateTime Dob;
                            string sDay, sMonth, sYear;
                            // DBNull is not null, so a missing date reaches TryParse as an empty
                            // string. The parse fails and the blank branch runs. TryParse uses the
                            // server's current culture, so the stored text must parse under that
                            // culture.
                            if (vWorkerTable.Rows[0]["DOB"] != null && DateTime.TryParse(vWorkerTable.Rows[0]["DOB"].ToString(), out Dob))
                            {
                                // Day and month are padded to two characters so each digit can go
                                // into its own box. Example: 5 March 1987 gives sDay 05, sMonth 03
                                // and sYear 1987, which fill DOBD1=0, DOBD2=5, DOBM1=0, DOBM2=3
                                // and DOBY1..DOBY4=1,9,8,7.
                                if (Dob.Day > 9)
                                {
                                    sDay = Dob.Day.ToString(CultureInfo.InvariantCulture);
                                }
                                else
                                {
                                    sDay = "0" + Dob.Day.ToString(CultureInfo.InvariantCulture);
                                }
                                if (Dob.Month > 9)
                                {
                                    sMonth = Dob.Month.ToString(CultureInfo.InvariantCulture);
                                }
                                else
                                {
                                    sMonth = "0" + Dob.Month.ToString(CultureInfo.InvariantCulture);
                                }
                                // The year must have four digits. A year below 1000 makes
                                // Substring(3,1) throw, and the catch block then shows the error
                                // and returns no report.
                                sYear = Dob.Year.ToString(CultureInfo.InvariantCulture);
                                fr.SetValue("DOBD1", sDay.Substring(0, 1));
                                fr.SetValue("DOBD2", sDay.Substring(1, 1));
                                fr.SetValue("DOBM1", sMonth.Substring(0, 1));
                                fr.SetValue("DOBM2", sMonth.Substring(1, 1));
                                fr.SetValue("DOBY1", sYear.Substring(0, 1));
                                fr.SetValue("DOBY2", sYear.Substring(1, 1));
                                fr.SetValue("DOBY3", sYear.Substring(2, 1));
                                fr.SetValue("DOBY4", sYear.Substring(3, 1));
                            }
                            else
                            {
                                // All eight date boxes are cleared when the date is absent or does
                                // not parse.
                                fr.SetValue("DOBD1", "");
                                fr.SetValue("DOBD2", "");
                                fr.SetValue("DOBM1", "");
                                fr.SetValue("DOBM2", "");
                                fr.SetValue("DOBY1", "");
                                fr.SetValue("DOBY2", "");
                                fr.SetValue("DOBY3", "");
                                fr.SetValue("DOBY4", "");
                            }
                            //tanggal lahir pasangan
                            if (vWorkerTable.Rows[0]["Spouse_Birth"] != null && DateTime.TryParse(vWorkerTable.Rows[0]["Spouse_Birth"].ToString(), out Dob))
                            {
                                // Same split and padding as the employee's birth date, written to
                                // the Spouse_DOB cells; Dob is reused as the parse target.
                                if (Dob.Day > 9)
                                {
                                    sDay = Dob.Day.ToString(CultureInfo.InvariantCulture);
                                }
                                else
                                {
                                    sDay = "0" + Dob.Day.ToString(CultureInfo.InvariantCulture);
                                }
                                if (Dob.Month > 9)
                                {
                                    sMonth = Dob.Month.ToString(CultureInfo.InvariantCulture);
                                }
                                else
                                {
                                    sMonth = "0" + Dob.Month.ToString(CultureInfo.InvariantCulture);
                                }
                                sYear = Dob.Year.ToString(CultureInfo.InvariantCulture);
                                fr.SetValue("Spouse_DOBD1", sDay.Substring(0, 1));
                                fr.SetValue("Spouse_DOBD2", sDay.Substring(1, 1));
                                fr.SetValue("Spouse_DOBM1", sMonth.Substring(0, 1));
                                fr.SetValue("Spouse_DOBM2", sMonth.Substring(1, 1));
                                fr.SetValue("Spouse_DOBY1", sYear.Substring(0, 1));
                                fr.SetValue("Spouse_DOBY2", sYear.Substring(1, 1));
                                fr.SetValue("Spouse_DOBY3", sYear.Substring(2, 1));
                                fr.SetValue("Spouse_DOBY4", sYear.Substring(3, 1));
                            }
                            else
                            {
                                // Clears the spouse date boxes when Spouse_Birth is missing or
                                // does not parse.
                                fr.SetValue("Spouse_DOBD1", "");
                                fr.SetValue("Spouse_DOBD2", "");
                                fr.SetValue("Spouse_DOBM1", "");
                                fr.SetValue("Spouse_DOBM2", "");
                                fr.SetValue("Spouse_DOBY1", "");
                                fr.SetValue("Spouse_DOBY2", "");
                                fr.SetValue("Spouse_DOBY3", "");
                                fr.SetValue("Spouse_DOBY4", "");
                            }
                            //tanggal lahir anak ke 1
                            if (vWorkerTable.Rows[0]["Child_Birth1"] != null && DateTime.TryParse(vWorkerTable.Rows[0]["Child_Birth1"].ToString(), out Dob))
                            {
                                // First child's birth date, split the same way into the Child_DOB1
                                // day, month and year cells.
                                if (Dob.Day > 9)
                                {
                                    sDay = Dob.Day.ToString(CultureInfo.InvariantCulture);
                                }
                                else
                                {
                                    sDay = "0" + Dob.Day.ToString(CultureInfo.InvariantCulture);
                                }
                                if (Dob.Month > 9)
                                {
                                    sMonth = Dob.Month.ToString(CultureInfo.InvariantCulture);
                                }
                                else
                                {
                                    sMonth = "0" + Dob.Month.ToString(CultureInfo.InvariantCulture);
                                }
                                sYear = Dob.Year.ToString(CultureInfo.InvariantCulture);
                                fr.SetValue("Child_DOB1D1", sDay.Substring(0, 1));
                                fr.SetValue("Child_DOB1D2", sDay.Substring(1, 1));
                                fr.SetValue("Child_DOB1M1", sMonth.Substring(0, 1));
                                fr.SetValue("Child_DOB1M2", sMonth.Substring(1, 1));
                                fr.SetValue("Child_DOB1Y1", sYear.Substring(0, 1));
                                fr.SetValue("Child_DOB1Y2", sYear.Substring(1, 1));
                                fr.SetValue("Child_DOB1Y3", sYear.Substring(2, 1));
                                fr.SetValue("Child_DOB1Y4", sYear.Substring(3, 1));
                            }
                            else
                            {
                                fr.SetValue("Child_DOB1D1", "");
                                fr.SetValue("Child_DOB1D2", "");
                                fr.SetValue("Child_DOB1M1", "");
                                fr.SetValue("Child_DOB1M2", "");
                                fr.SetValue("Child_DOB1Y1", "");
                                fr.SetValue("Child_DOB1Y2", "");
                                fr.SetValue("Child_DOB1Y3", "");
                                fr.SetValue("Child_DOB1Y4", "");

                            }
                            //tanggal lahir anak ke 2
                            if (vWorkerTable.Rows[0]["Child_Birth2"] != null && DateTime.TryParse(vWorkerTable.Rows[0]["Child_Birth2"].ToString(), out Dob))
                            {
                                // Second child's birth date, written to the Child_DOB2 cells with
                                // the same padding.
                                if (Dob.Day > 9)
                                {
                                    sDay = Dob.Day.ToString(CultureInfo.InvariantCulture);
                                }
                                else
                                {
                                    sDay = "0" + Dob.Day.ToString(CultureInfo.InvariantCulture);
                                }
                                if (Dob.Month > 9)
                                {
                                    sMonth = Dob.Month.ToString(CultureInfo.InvariantCulture);
                                }
                                else
                                {
                                    sMonth = "0" + Dob.Month.ToString(CultureInfo.InvariantCulture);
                                }
                                sYear = Dob.Year.ToString(CultureInfo.InvariantCulture);
                                fr.SetValue("Child_DOB2D1", sDay.Substring(0, 1));
                                fr.SetValue("Child_DOB2D2", sDay.Substring(1, 1));
                                fr.SetValue("Child_DOB2M1", sMonth.Substring(0, 1));
                                fr.SetValue("Child_DOB2M2", sMonth.Substring(1, 1));
                                fr.SetValue("Child_DOB2Y1", sYear.Substring(0, 1));
                                fr.SetValue("Child_DOB2Y2", sYear.Substring(1, 1));
                                fr.SetValue("Child_DOB2Y3", sYear.Substring(2, 1));
                                fr.SetValue("Child_DOB2Y4", sYear.Substring(3, 1));
                            }
                            else
                            {
                                fr.SetValue("Child_DOB2D1", "");
                                fr.SetValue("Child_DOB2D2", "");
                                fr.SetValue("Child_DOB2M1", "");
                                fr.SetValue("Child_DOB2M2", "");
                                fr.SetValue("Child_DOB2Y1", "");
                                fr.SetValue("Child_DOB2Y2", "");
                                fr.SetValue("Child_DOB2Y3", "");
                                fr.SetValue("Child_DOB2Y4", "");
                            }
                            //tanggal lahir anak ke 3
                            if (vWorkerTable.Rows[0]["Child_Birth3"] != null && DateTime.TryParse(vWorkerTable.Rows[0]["Child_Birth3"].ToString(), out Dob))
                            {
                                // Third child's birth date, written to the Child_DOB3 cells; there
                                // are cells for three children only.
                                if (Dob.Day > 9)
                                {
                                    sDay = Dob.Day.ToString(CultureInfo.InvariantCulture);
                                }
                                else
                                {
                                    sDay = "0" + Dob.Day.ToString(CultureInfo.InvariantCulture);
                                }
                                if (Dob.Month > 9)
                                {
                                    sMonth = Dob.Month.ToString(CultureInfo.InvariantCulture);
                                }
                                else
                                {
                                    sMonth = "0" + Dob.Month.ToString(CultureInfo.InvariantCulture);
                                }
                                sYear = Dob.Year.ToString(CultureInfo.InvariantCulture);
                                fr.SetValue("Child_DOB3D1", sDay.Substring(0, 1));
                                fr.SetValue("Child_DOB3D2", sDay.Substring(1, 1));
                                fr.SetValue("Child_DOB3M1", sMonth.Substring(0, 1));
                                fr.SetValue("Child_DOB3M2", sMonth.Substring(1, 1));
                                fr.SetValue("Child_DOB3Y1", sYear.Substring(0, 1));
                                fr.SetValue("Child_DOB3Y2", sYear.Substring(1, 1));
                                fr.SetValue("Child_DOB3Y3", sYear.Substring(2, 1));
                                fr.SetValue("Child_DOB3Y4", sYear.Substring(3, 1));
                            }
                            else
                            {
                                fr.SetValue("Child_DOB3D1", "");
                                fr.SetValue("Child_DOB3D2", "");
                                fr.SetValue("Child_DOB3M1", "");
                                fr.SetValue("Child_DOB3M2", "");
                                fr.SetValue("Child_DOB3Y1", "");
                                fr.SetValue("Child_DOB3Y2", "");
                                fr.SetValue("Child_DOB3Y3", "");
                                fr.SetValue("Child_DOB3Y4", "");
                            }

                            // The company name is written one character per numbered cell, from
                            // CompanyName1 upward. Example: a name of ABC sets CompanyName1=A, 2=B
                            // and 3=C, and the while loop then clears 4 through 42.
                            int i = 1;
                            string tInt = _companyBAL.LoadNamebyCode(vCompany, ACCESS_TOKEN);
                            foreach (Char charInt in tInt)
                            {
                                // The char itself is passed as the cell value; the counter i
                                // decides which numbered cell receives it.
                                fr.SetValue("CompanyName" + i, charInt);
                                i++;
                            }
                            // Clears every remaining cell up to the cap. A value longer than the
                            // cap has already written past it: a 45-character name sets
                            // CompanyName43 to 45, and this loop then does nothing.
                            while (!(i > 42)) { fr.SetValue("CompanyName" + i, ""); i++; }
                            //semua baris diisi spasi supaya tidak ada data sisa jika ada
                            //no anggota
                            i = 1;
                            // The fund account number is trimmed, so leading or trailing spaces
                            // take no boxes; most other fields below are not trimmed.
                            tInt = vWorkerTable.Rows[0]["FUND_AC_NO"].ToString().Trim();

                            foreach (Char charInt in tInt)
                            {
                                fr.SetValue("FANO" + i, charInt);
                                i++;
                            }
                            // The fund account number has 11 boxes; a longer value continues into
                            // FANO12 and beyond.
                            while (!(i > 11)) { fr.SetValue("FANO" + i, ""); i++; }
                            //nama pasangan
                            i = 1;
                            // Spouse and child names are not trimmed, so any padding spaces take a
                            // box each and count toward the 18-box cap.
                            tInt = vWorkerTable.Rows[0]["Spouse_Name"].ToString();
                            foreach (Char charInt in tInt)
                            {
                                fr.SetValue("Spouse_Name" + i, charInt);
                                i++;
                            }
                            while (!(i > 18)) { fr.SetValue("Spouse_Name" + i, ""); i++; }
                            //nama anak ke 1
                            i = 1;
                            // The same 18-box layout repeats for each child, under the prefixes
                            // Child_Name1_, Child_Name2_ and Child_Name3_; the underscore keeps
                            // the child number apart from the box number.
                            tInt = vWorkerTable.Rows[0]["Child_Name1"].ToString();
                            foreach (Char charInt in tInt)
                            {
                                fr.SetValue("Child_Name1_" + i, charInt);
                                i++;
                            }
                            while (!(i > 18)) { fr.SetValue("Child_Name1_" + i, ""); i++; }
                            //nama anak ke 2
                            i = 1;
                            tInt = vWorkerTable.Rows[0]["Child_Name2"].ToString();
                            foreach (Char charInt in tInt)
                            {
                                fr.SetValue("Child_Name2_" + i, charInt);
                                i++;
                            }
                            while (!(i > 18)) { fr.SetValue("Child_Name2_" + i, ""); i++; }
                            //nama anak ke 3
                            i = 1;
                            tInt = vWorkerTable.Rows[0]["Child_Name3"].ToString();
                            foreach (Char charInt in tInt)
                            {
                                fr.SetValue("Child_Name3_" + i, charInt);
                                i++;
                            }
                            while (!(i > 18)) { fr.SetValue("Child_Name3_" + i, ""); i++; }
                            //clinic 
                            i = 1;
                            // Clinic, dental and birth clinic each get 36 boxes under their own
                            // cell prefix.
                            tInt = vWorkerTable.Rows[0]["clinic"].ToString();
                            foreach (Char charInt in tInt)
                            {
                                fr.SetValue("Clinic" + i, charInt);
                                i++;
                            }
                            while (!(i > 36)) { fr.SetValue("Clinic" + i, ""); i++; }
                            //dental 
                            i = 1;
                            tInt = vWorkerTable.Rows[0]["dental"].ToString();
                            foreach (Char charInt in tInt)
                            {
                                fr.SetValue("dental" + i, charInt);
                                i++;
                            }
                            while (!(i > 36)) { fr.SetValue("dental" + i, ""); i++; }
                            //birth_clinic 
                            i = 1;
                            tInt = vWorkerTable.Rows[0]["birth_clinic"].ToString();
                            foreach (Char charInt in tInt)
                            {
                                fr.SetValue("birth_clinic" + i, charInt);
                                i++;
                            }
                            while (!(i > 36)) { fr.SetValue("birth_clinic" + i, ""); i++; }
                            //Mother_Name 
                            i = 1;
                            // Mother name, email account and employee name each get 42 boxes, the
                            // same width as the company name.
                            tInt = vWorkerTable.Rows[0]["Mother_Name"].ToString();
                            foreach (Char charInt in tInt)
                            {
                                fr.SetValue("Mother_Name" + i, charInt);
                                i++;
                            }
                            while (!(i > 42)) { fr.SetValue("Mother_Name" + i, ""); i++; }
                            //Email_Ac_No 
                            i = 1;
                            tInt = vWorkerTable.Rows[0]["Email_Ac_No"].ToString();
                            foreach (Char charInt in tInt)
                            {
                                fr.SetValue("Email_Ac_No" + i, charInt);
                                i++;
                            }
                            while (!(i > 42)) { fr.SetValue("Email_Ac_No" + i, ""); i++; }
                            //Emp_Name 
                            i = 1;
                            tInt = vWorkerTable.Rows[0]["Emp_Name"].ToString();
                            foreach (Char charInt in tInt)
                            {
                                fr.SetValue("Emp_Name" + i, charInt);
                                i++;
                            }
                            while (!(i > 42)) { fr.SetValue("Emp_Name" + i, ""); i++; }
                            //Addr 
                            i = 1;
                            // The address gets 84 boxes, the largest cap in this report; the
                            // column is read as addr and written to Addr cells.
                            tInt = vWorkerTable.Rows[0]["addr"].ToString();
                            foreach (Char charInt in tInt)
                            {
                                fr.SetValue("Addr" + i, charInt);
                                i++;
                            }
                            while (!(i > 84)) { fr.SetValue("Addr" + i, ""); i++; }
                            //BankName 
                            i = 1;
                            // Bank name, bank account number and branch code each get 27 boxes.
                            tInt = vWorkerTable.Rows[0]["BankName"].ToString();
                            foreach (Char charInt in tInt)
                            {
                                fr.SetValue("BankName" + i, charInt);
                                i++;
                            }
                            while (!(i > 27)) { fr.SetValue("BankName" + i, ""); i++; }
                            //Bank_Ac_No 
                            i = 1;
                            tInt = vWorkerTable.Rows[0]["BANK_AC_NO"].ToString();
                            foreach (Char charInt in tInt)
                            {
                                fr.SetValue("Bank_Ac_No" + i, charInt);
                                i++;
                            }
                            while (!(i > 27)) { fr.SetValue("Bank_Ac_No" + i, ""); i++; }
                            //BANK_BRANCH_CODE  
                            i = 1;
                            tInt = vWorkerTable.Rows[0]["BANK_BRANCH_CODE"].ToString();

                            foreach (Char charInt in tInt)
                            {
                                fr.SetValue("BANK_BRANCH_CODE" + i, charInt);
                                i++;
                            }
                            while (!(i > 27)) { fr.SetValue("BANK_BRANCH_CODE" + i, ""); i++; }
                            //City 
                            i = 1;
                            // The city gets 26 boxes.
                            tInt = vWorkerTable.Rows[0]["City"].ToString();
                            foreach (Char charInt in tInt)
                            {
                                fr.SetValue("City" + i, charInt);
                                i++;
                            }
                            while (!(i > 26)) { fr.SetValue("City" + i, ""); i++; }
                            //Postal_Code 
                            i = 1;
                            // Postal code and telephone extension get five boxes each; a longer
                            // value continues past the fifth cell.
                            tInt = vWorkerTable.Rows[0]["POSTAL_CODE"].ToString();
                            foreach (Char charInt in tInt)
                            {
                                fr.SetValue("Postal_Code" + i, charInt);
                                i++;
                            }
                            while (!(i > 5)) { fr.SetValue("Postal_Code" + i, ""); i++; }
                            //TEL_NO_HOME 
                            i = 1;
                            // Home telephone, office telephone and mobile each get 17 boxes.
                            tInt = vWorkerTable.Rows[0]["TEL_NO_HOME"].ToString();
                            foreach (Char charInt in tInt)
                            {
                                fr.SetValue("TEL_NO_HOME" + i, charInt);
                                i++;
                            }
                            while (!(i > 17)) { fr.SetValue("TEL_NO_HOME" + i, ""); i++; }
                            //TEL_NO 
                            i = 1;
                            tInt = vWorkerTable.Rows[0]["TEL_NO"].ToString();
                            foreach (Char charInt in tInt)
                            {
                                fr.SetValue("TEL_NO" + i, charInt);
                                i++;
                            }
                            while (!(i > 17)) { fr.SetValue("TEL_NO" + i, ""); i++; }
                            //MOBILE_PHONE 
                            i = 1;
                            // MOBILE_PHONE is written to cells with the prefix HP.
                            tInt = vWorkerTable.Rows[0]["MOBILE_PHONE"].ToString();
                            foreach (Char charInt in tInt)
                            {
                                fr.SetValue("HP" + i, charInt);
                                i++;
                            }
                            while (!(i > 17)) { fr.SetValue("HP" + i, ""); i++; }
                            //TEL_EXT 
                            i = 1;
                            tInt = vWorkerTable.Rows[0]["TEL_EXT"].ToString();
                            foreach (Char charInt in tInt)
                            {
                                fr.SetValue("TEL_EXT" + i, charInt);
                                i++;
                            }
                            while (!(i > 5)) { fr.SetValue("TEL_EXT" + i, ""); i++; }
                            //EMP_NO 
                            i = 1;
                            // Employee number and the name parts each get 15 boxes.
                            tInt = vWorkerTable.Rows[0]["EMP_NO"].ToString();
                            foreach (Char charInt in tInt)
                            {
                                fr.SetValue("EMP_NO" + i, charInt);
                                i++;
                            }
                            while (!(i > 15)) { fr.SetValue("EMP_NO" + i, ""); i++; }
                            //FIRSTNAME 
                            i = 1;
                            tInt = vWorkerTable.Rows[0]["FIRSTNAME"].ToString();
                            foreach (Char charInt in tInt)
                            {
                                fr.SetValue("FIRSTNAME" + i, charInt);
                                i++;
                            }
                            while (!(i > 15)) { fr.SetValue("FIRSTNAME" + i, ""); i++; }
                            //MIDDLENAME 
                            i = 1;
                            tInt = vWorkerTable.Rows[0]["MIDDLENAME"].ToString();
                            foreach (Char charInt in tInt)
                            {
                                fr.SetValue("MIDDLENAME" + i, charInt);
                                i++;
                            }
                            while (!(i > 15)) { fr.SetValue("MIDDLENAME" + i, ""); i++; }
                            //SURNAME 
                            i = 1;
                            // SURNAME is written to the LastName cells.
                            tInt = vWorkerTable.Rows[0]["SURNAME"].ToString();
                            foreach (Char charInt in tInt)
                            {
                                fr.SetValue("LastName" + i, charInt);
                                i++;
                            }
                            while (!(i > 15)) { fr.SetValue("LastName" + i, ""); i++; }
                            //SEX_TITLE 
                            i = 1;
                            tInt = vWorkerTable.Rows[0]["SEX_TITLE"].ToString();
                            foreach (Char charInt in tInt)
                            {
                                fr.SetValue("Sex_Title" + i, charInt);
                                i++;
                            }
                            while (!(i > 15)) { fr.SetValue("Sex_Title" + i, ""); i++; }
                            //Department_desc 
                            i = 1;
                            // Department description and code share the 15-box width.
                            tInt = vWorkerTable.Rows[0]["Department_desc"].ToString();
                            foreach (Char charInt in tInt)
                            {
                                fr.SetValue("Department_desc" + i, charInt);
                                i++;
                            }
                            while (!(i > 15)) { fr.SetValue("Department_desc" + i, ""); i++; }
                            //DEPARTMENT_CODE 
                            i = 1;
                            tInt = vWorkerTable.Rows[0]["DEPARTMENT_CODE"].ToString();
                            foreach (Char charInt in tInt)
                            {
                                fr.SetValue("DEPARTMENT_CODE" + i, charInt);
                                i++;
                            }
                            while (!(i > 15)) { fr.SetValue("DEPARTMENT_CODE" + i, ""); i++; }
                            //DOBCTRY 
                            i = 1;
                            // DOBCTRY is written to the DOBCountry cells.
                            tInt = vWorkerTable.Rows[0]["DOBCTRY"].ToString();
                            foreach (Char charInt in tInt)
                            {
                                fr.SetValue("DOBCountry" + i, charInt);
                                i++;
                            }
                            while (!(i > 15)) { fr.SetValue("DOBCountry" + i, ""); i++; }
                            //Citizenship
                            i = 1;
                            // Citizenship gets 23 boxes; the same text then decides the ID type
                            // below.
                            tInt = vWorkerTable.Rows[0]["Citizenship"].ToString();
                            foreach (Char charInt in tInt)
                            {
                                fr.SetValue("Citizenship" + i, charInt);
                                i++;
                            }
                            while (!(i > 23)) { fr.SetValue("Citizenship" + i, ""); i++; }

                            // i is the position counter for the ID boxes. It carries across the
                            // character loop below and is reset only before the second pass.
                            i = 1;
                            string tString;//STRING
                            int iNum;//NUMBER
                            char chrChar;//Char
                            // First pass on the identity number. An exact, case-sensitive and
                            // untrimmed match on INDONESIA ticks KTP and writes New_Ic. Any other
                            // citizenship ticks Passport and writes PASSPORT_NO together with its
                            // expiry date.
                            if ("INDONESIA" == vWorkerTable.Rows[0]["Citizenship"].ToString())
                            {
                                fr.SetValue("KTP", "@");
                                fr.SetValue("Passport", "");
                                // Each character of New_Ic goes into ID1, ID2 and so on, with no
                                // trimming, so padding spaces take boxes.
                                tString = vWorkerTable.Rows[0]["New_Ic"].ToString();
                                for (iNum = 0; iNum < tString.Length; iNum++)
                                {
                                    chrChar = tString[iNum];
                                    fr.SetValue("ID" + i, chrChar);
                                    i++;
                                }
                                // A KTP holder in this branch has no passport expiry, so the eight
                                // expiry boxes are cleared.
                                fr.SetValue("PASSPORT_EXPIRE_DATE_D1", "");
                                fr.SetValue("PASSPORT_EXPIRE_DATE_D2", "");
                                fr.SetValue("PASSPORT_EXPIRE_DATE_M1", "");
                                fr.SetValue("PASSPORT_EXPIRE_DATE_M2", "");
                                fr.SetValue("PASSPORT_EXPIRE_DATE_Y1", "");
                                fr.SetValue("PASSPORT_EXPIRE_DATE_Y2", "");
                                fr.SetValue("PASSPORT_EXPIRE_DATE_Y3", "");
                                fr.SetValue("PASSPORT_EXPIRE_DATE_Y4", "");
                            }
                            else
                            {
                                fr.SetValue("KTP", "");
                                fr.SetValue("Passport", "@");
                                // The passport number fills the same ID boxes that New_Ic would
                                // have used.
                                tString = vWorkerTable.Rows[0]["PASSPORT_NO"].ToString();
                                for (iNum = 0; iNum < tString.Length; iNum++)
                                {
                                    chrChar = tString[iNum];
                                    fr.SetValue("ID" + i, chrChar);
                                    i++;
                                }
                                //PASSPORT_EXPIRE_DATE 
                                if (vWorkerTable.Rows[0]["PASSPORT_EXPIRE_DATE"] != null && DateTime.TryParse(vWorkerTable.Rows[0]["PASSPORT_EXPIRE_DATE"].ToString(), out Dob))
                                {
                                    // Passport expiry is split into two-digit day, two-digit month
                                    // and four-digit year boxes, like the birth dates.
                                    if (Dob.Day > 9)
                                    {
                                        sDay = Dob.Day.ToString(CultureInfo.InvariantCulture);
                                    }
                                    else
                                    {
                                        sDay = "0" + Dob.Day.ToString(CultureInfo.InvariantCulture);
                                    }
                                    if (Dob.Month > 9)
                                    {
                                        sMonth = Dob.Month.ToString(CultureInfo.InvariantCulture);
                                    }
                                    else
                                    {
                                        sMonth = "0" + Dob.Month.ToString(CultureInfo.InvariantCulture);
                                    }
                                    sYear = Dob.Year.ToString(CultureInfo.InvariantCulture);
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_D1", sDay.Substring(0, 1));
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_D2", sDay.Substring(1, 1));
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_M1", sMonth.Substring(0, 1));
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_M2", sMonth.Substring(1, 1));
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_Y1", sYear.Substring(0, 1));
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_Y2", sYear.Substring(1, 1));
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_Y3", sYear.Substring(2, 1));
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_Y4", sYear.Substring(3, 1));
                                }
                                else
                                {
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_D1", "");
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_D2", "");
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_M1", "");
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_M2", "");
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_Y1", "");
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_Y2", "");
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_Y3", "");
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_Y4", "");
                                }
                            }
                            // The second pass sets KTP, Passport, the ID boxes and the expiry
                            // boxes again, so whichever of its branches runs decides what the
                            // report shows. Its condition holds exactly when New_Ic is non-blank
                            // after trimming, whatever PASSPORT_NO holds. If New_Ic is blank but
                            // PASSPORT_NO is not, the passport branch runs. If both are blank,
                            // neither branch runs and the ticks and expiry boxes from the first
                            // pass remain.
                            i = 1;
                            if (!string.IsNullOrEmpty(vWorkerTable.Rows[0]["New_Ic"].ToString().Trim()) || (!string.IsNullOrEmpty(vWorkerTable.Rows[0]["New_Ic"].ToString().Trim())
                                && !string.IsNullOrEmpty(vWorkerTable.Rows[0]["PASSPORT_NO"].ToString().Trim())))
                            {
                                // A non-blank New_Ic ticks KTP whatever the citizenship, and its
                                // characters are written from ID1 again.
                                fr.SetValue("KTP", "@");
                                fr.SetValue("Passport", "");
                                tString = vWorkerTable.Rows[0]["New_Ic"].ToString();
                                for (iNum = 0; iNum < tString.Length; iNum++)
                                {
                                    chrChar = tString[iNum];
                                    fr.SetValue("ID" + i, chrChar);
                                    i++;
                                }
                                // The national ID's expiry date is written into the
                                // PASSPORT_EXPIRE_DATE boxes, the only expiry cells this report
                                // sets.
                                if (vWorkerTable.Rows[0]["NEW_IC_EXPIRE_DATE"] != null && DateTime.TryParse(vWorkerTable.Rows[0]["NEW_IC_EXPIRE_DATE"].ToString(), out Dob))
                                {
                                    if (Dob.Day > 9)
                                    {
                                        sDay = Dob.Day.ToString(CultureInfo.InvariantCulture);
                                    }
                                    else
                                    {
                                        sDay = "0" + Dob.Day.ToString(CultureInfo.InvariantCulture);
                                    }
                                    if (Dob.Month > 9)
                                    {
                                        sMonth = Dob.Month.ToString(CultureInfo.InvariantCulture);
                                    }
                                    else
                                    {
                                        sMonth = "0" + Dob.Month.ToString(CultureInfo.InvariantCulture);
                                    }
                                    sYear = Dob.Year.ToString(CultureInfo.InvariantCulture);
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_D1", sDay.Substring(0, 1));
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_D2", sDay.Substring(1, 1));
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_M1", sMonth.Substring(0, 1));
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_M2", sMonth.Substring(1, 1));
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_Y1", sYear.Substring(0, 1));
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_Y2", sYear.Substring(1, 1));
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_Y3", sYear.Substring(2, 1));
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_Y4", sYear.Substring(3, 1));
                                }
                                else
                                {
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_D1", "");
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_D2", "");
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_M1", "");
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_M2", "");
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_Y1", "");
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_Y2", "");
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_Y3", "");
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_Y4", "");
                                }
                            }
                            else if (!string.IsNullOrEmpty(vWorkerTable.Rows[0]["PASSPORT_NO"].ToString().Trim()))
                            {
                                // Passport branch, reached only when New_Ic is blank after
                                // trimming and PASSPORT_NO is not.
                                fr.SetValue("KTP", "");
                                fr.SetValue("Passport", "@");
                                tString = vWorkerTable.Rows[0]["PASSPORT_NO"].ToString();
                                for (iNum = 0; iNum < tString.Length; iNum++)
                                {
                                    chrChar = tString[iNum];
                                    fr.SetValue("ID" + i, chrChar);
                                    i++;
                                }
                                //PASSPORT_EXPIRE_DATE 
                                if (vWorkerTable.Rows[0]["PASSPORT_EXPIRE_DATE"] != null && DateTime.TryParse(vWorkerTable.Rows[0]["PASSPORT_EXPIRE_DATE"].ToString(), out Dob))
                                {
                                    // The passport expiry is split into the same eight boxes, with
                                    // the same padding and four-digit year rule.
                                    if (Dob.Day > 9)
                                    {
                                        sDay = Dob.Day.ToString(CultureInfo.InvariantCulture);
                                    }
                                    else
                                    {
                                        sDay = "0" + Dob.Day.ToString(CultureInfo.InvariantCulture);
                                    }
                                    if (Dob.Month > 9)
                                    {
                                        sMonth = Dob.Month.ToString(CultureInfo.InvariantCulture);
                                    }
                                    else
                                    {
                                        sMonth = "0" + Dob.Month.ToString(CultureInfo.InvariantCulture);
                                    }
                                    sYear = Dob.Year.ToString(CultureInfo.InvariantCulture);
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_D1", sDay.Substring(0, 1));
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_D2", sDay.Substring(1, 1));
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_M1", sMonth.Substring(0, 1));
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_M2", sMonth.Substring(1, 1));
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_Y1", sYear.Substring(0, 1));
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_Y2", sYear.Substring(1, 1));
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_Y3", sYear.Substring(2, 1));
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_Y4", sYear.Substring(3, 1));
                                }
                                else
                                {
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_D1", "");
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_D2", "");
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_M1", "");
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_M2", "");
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_Y1", "");
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_Y2", "");
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_Y3", "");
                                    fr.SetValue("PASSPORT_EXPIRE_DATE_Y4", "");
                                }
                            }
                            // Clears ID boxes from the current position through ID20. After a
                            // second-pass branch, i is one past the last character written, so a
                            // shorter number leaves no characters from the first pass behind. When
                            // neither branch ran, i is 1 and all 20 ID boxes are cleared.
                            while (!(i > 20)) { fr.SetValue("ID" + i, ""); i++; }
                            i = 1;
                            // The income tax account number gets 15 boxes under the tax_acc_no
                            // prefix.
                            tInt = vWorkerTable.Rows[0]["income_tax_ac_no"].ToString();
                            foreach (Char charInt in tInt)
                            {
                                fr.SetValue("tax_acc_no" + i, charInt);
                                i++;
                            }
                            while (!(i > 15)) { fr.SetValue("tax_acc_no" + i, ""); i++; }
                            // SMK is ticked only when the worker's education code is SMK.
                            fr.SetValue("SMK", vWorkerTable.Rows[0]["EDUCATION_CODE"].ToString().Trim() == "SMK" ? "@" : "");
                        }
                        // Run merges every value set above into the opened template. It also runs
                        // when no employee row was found, using whatever the template holds.
                        fr.Run(xls);
                        return xls;
                    }
                }
                else
                {
                    // Reports the invalid template path in a message box; the null return makes
                    // ExportReport send nothing.
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception exception)
            {
                // An out-of-memory failure is recognised by its message text. The code then runs a
                // garbage collection and asks for a shorter date range instead of showing the raw
                // error.
                if (exception.Message.IndexOf("OutOfMemoryException", StringComparison.Ordinal) >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                // Every other exception shows its own message, and the null return makes
                // ExportReport skip the download.
                MsgBox.ErrPrompt(Page, exception.Message);
                return null;
            }
        }
        /// <summary>
        /// Binds ddlEmployee to the employee numbers and names visible through the current query
        /// and period. The selected value becomes the employee number that CreateReport passes to
        /// the service.
        /// </summary>
        private void LoadDepartment()
        {
            Code vCode = new Code()
            {
                Category = new Category() { Code = "DEP" },
                IsActive = 1
            };

            // A new employee client is created here as well, because this runs on first load
            // before any report is built.
            _employeeBAL = new EmployeeBALClient();
            AccessToken ACCESS_TOKEN = GetAccessToken();
            // The same query and period builders as CreateReport are used, so the dropdown and the
            // report rely on the same session filters.
            List<EmpNoAndEmpName> list = _employeeBAL.LoadEmployeeForDropdownList(getquery(),getperiod(),ACCESS_TOKEN);
            ddlEmployee.DataSource = list;
            ddlEmployee.DataBind();
        }
        /// <summary>
        /// Both export buttons share ExportReport and differ only in the format passed.
        /// </summary>
        protected void btnExportExcel_onclick(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        protected void btnExportPDF_onclick(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }

        /// <summary>
        /// Re-checks the session company code on demand. ALL reopens the dialog without arguments
        /// and does nothing else. A single company opens the opener dialog and refills the employee
        /// dropdown. A missing EPayrollToken makes the first line throw.
        /// </summary>
        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
            _company = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.Trim();
            if (_company.ToUpper() == "ALL")
            {
                JQueryDialogDataSelection();
            }
            else
            {
                JQueryDialogDataSelection("opener");
                // Refilling the dropdown rebinds its items, so the selection from before the click
                // is not kept.
                PageLoad();
            }
        }
    }
}
