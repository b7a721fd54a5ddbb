/*
 * Fills a spreadsheet template for one employee picked from a drop-down list, then sends the
 * result to the browser as an Excel or PDF download. Page_Load reads the payroll token from
 * session, opens the selection dialog and, on the first request, binds the employee list. The
 * export buttons call ExportReport, which asks CreateReport for a filled workbook and streams it.
 * CreateReport builds its data request from the selected employee number, the query filters from
 * getquery and the period from getperiod, all taken from session state. When the company code is
 * ALL, the page stops after opening the dialog, so the labels and the list are left unfilled.
 */
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.XlsAdapter;
using System;
using System.Web;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.WebUtil;
using EmployeeBAL = Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Indonesia
{

    public  partial class Bukti_Pemotongan_PPh_Pasal_21_Final : EPayrollBasePage
    {

        /// <summary>
        /// Employee service client; a new instance is created in each CreateReport and
        /// LoadDepartment call rather than kept between requests.
        /// </summary>
        private EmployeeBAL _employeeBAL;
        /// <summary>
        /// Company service client used for the company name and registration number; it is created
        /// anew in CreateReport.
        /// </summary>
        private Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient _companyBAL;

        /// <summary>
        /// Token read from session on each load; when it is null, the query label keeps its markup
        /// text.
        /// </summary>
        private EPayrollToken _ePayrollToken;
        /// <summary>
        /// Trimmed company code from the session token. It stays empty when no token exists, which
        /// shows NONE in the company label, and the value ALL limits the page to the selection
        /// dialog.
        /// </summary>
        private string _company = "";

        /// <summary>
        /// The two export buttons pass this value to pick the Excel or PDF branch in ExportReport.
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
            ColumnGenerate = 3,

        }


        protected void Page_Load(object sender, EventArgs e)
        {
            DivReportSelection.Visible = true;
            _ePayrollToken = Session["EPayrollToken"] as EPayrollToken;

            // When a token exists, the company code sets the dialog mode. ALL opens the dialog
            // with no argument and returns early, so nothing below runs on that request. Any other
            // code passes "opener" and carries on.
            if (Session["EPayrollToken"] != null)
            {
                _company = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.Trim();
                if (_company.ToUpper() == "ALL")
                {

                    JQueryDialogDataSelection();
                    return;
                }
                else
                {
                    JQueryDialogDataSelection("opener");
                }
            }


            // An empty query code is shown as All.
            if (_ePayrollToken != null) lblXQuery.Text = _ePayrollToken.QueryCode == string.Empty ? "All" : _ePayrollToken.QueryCode;
            lblCompanySelect.Text = string.IsNullOrEmpty(_company) ? "NONE" : _company;


            // The list is bound only on the first request, so a postback from an export button
            // keeps the employee the user picked.
            if (!IsPostBack)
            {
                PageLoad();
            }
        }


        /// <summary>
        /// Binds the employee list and shows the selection area; the load-data button also calls it
        /// for a specific company.
        /// </summary>
        protected void PageLoad()
        {
            LoadDepartment();
            DivReportSelection.Visible = true;
        }


        //Better for reuse
        private TPaperSize GetTPaperSize()
        {
            // Paper size used only by the PDF branch; it is always A4.
            return TPaperSize.A4;
        }

        //Better for reuse
        private void ExportReport(ReportFormat reportFormat)
        {

            // CreateReport has already shown an error prompt when it returns null, so nothing is
            // written to the response in that case.
            ExcelFile xls = CreateReport();

            if (xls == null) return;

            using (var stream = new System.IO.MemoryStream())
            {
                switch (reportFormat)
                {
                    case ReportFormat.Excel:
                        {
                            // The workbook is saved to memory and rewound, then replaces the page
                            // output as an attachment whose Content-Length is the stream length.
                            xls.Save(stream);
                            stream.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", string.Format("attachment; filename = \"{0}\"", System.IO.Path.GetFileName("Bukti Pemotongan PPh Pasal 21 Final.xls")));
                            Response.AddHeader("Content-Length", stream.Length.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(stream.ToArray());
                            // Response.End ends the request, so the page's own HTML is not
                            // appended to the downloaded file.
                            Response.End();
                            break;
                        }
                    case ReportFormat.PDF:
                        {
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                TPaperSize paperSize = GetTPaperSize();

                                // Renders the first sheet on A4, with fonts fully embedded in the
                                // PDF.
                                pdf.PageSize = new TPaperDimensions(paperSize);
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.FullEmbed;
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                // Fit-to-page is on with the vertical page count set to 0. As in
                                // Excel's page setup, this leaves the number of pages downward
                                // unconstrained, so only the width is scaled to fit.
                                pdf.Workbook.PrintToFit = true;
                                pdf.Workbook.PrintNumberOfVerticalPages = 0;
                                pdf.BeginExport(stream);
                                pdf.ExportSheet();
                                pdf.EndExport();
                                stream.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", string.Format("attachment; filename = \"{0}\"", System.IO.Path.GetFileName("Bukti Pemotongan PPh Pasal 21 Final.pdf")));
                                Response.AddHeader("Content-Length", stream.Length.ToString(System.Globalization.CultureInfo.InvariantCulture));
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(stream.ToArray());
                                Response.End();
                            }
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Builds the filter sent to the employee service from the global query plus XQuery and the
        /// wage-hiding flag of the session token; it expects that token to be in session.
        /// </summary>
        private Lorrerex.eSolution.ePayroll.BO.Query getquery()
        {
            var query = new Lorrerex.eSolution.ePayroll.BO.Query();
            var uQueryCodeSetting = new Adapters.EMSGlobal();
            query.UQuery = uQueryCodeSetting.EmsGlobalQuery();
            query.XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            query.WageQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            return query;
        }
        /// <summary>
        /// Wraps the period stored in the session login token.
        /// </summary>
        private Lorrerex.eSolution.ePayroll.BO.Period getperiod()
        {
            var period = new Lorrerex.eSolution.ePayroll.BO.Period { Value = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period };
            return period;
        }
        /// <summary>
        /// Opens the template, reads the selected employee's data row, sets named report values and
        /// runs the report into the workbook. It returns null after showing a prompt on any error.
        /// </summary>
        public ExcelFile CreateReport()
        {
            try
            {
                var xlsFile = new XlsFile(true);

                string templatepath = Server.MapPath("~/epayroll/upload/reportflex/indonesia/Form PPh-21-Final.xls");
                _employeeBAL = new EmployeeBAL();
                _companyBAL = new Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient();
                var access = GetAccessToken();
                var company = new Lorrerex.eSolution.ePayroll.BO.Company { Code = ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).SCompanyCode.TrimEnd() };

                // The employee number comes from the drop-down selection posted back with the
                // export click.
                var employee = new Lorrerex.eSolution.ePayroll.BO.Employee { No = ddlEmployee.SelectedValue };
                if (!string.IsNullOrEmpty(templatepath))
                {
                    xlsFile.Open(templatepath);

                    using (var fr = new FlexCel.Report.FlexCelReport())
                    {
                        var ds = _employeeBAL.LoadCutEvidencebyEmployeeandQueryandPeriod(employee, getquery(), getperiod(), access);
                        // Values are set only when the first table has at least one row, and only
                        // that first row is read. With no rows, the template is still run and
                        // returned without these values.
                        if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count>0)
                        {
                            var dr = ds.Tables[0].Rows[0];
                            fr.SetValue("Company", _companyBAL.LoadNamebyCode(company, access));
                            fr.SetValue("Inco", dr["Inco"]);
                            fr.SetValue("Gross_wage", dr["Gross_wage"]);
                            fr.SetValue("address1", dr["addr1"]);
                            fr.SetValue("address2", dr["addr2"]);
                            fr.SetValue("emp_name", dr["emp_name"]);
                            fr.SetValue("AmountText", dr["amounttext"]);
                            fr.SetValue("Char1", dr["char1"]);
                            // The print date uses the server clock and the current culture's month
                            // abbreviation.
                            fr.SetValue("Date", DateTime.Now.ToString("dd MMM yyyy"));
                            // i is the 1-based cell index shared by the two loops that follow.
                            int i = 1;
                            // Spreads the tax account number one character per template cell,
                            // starting at tax_acc_no1, then blanks the rest up to 15. A
                            // 9-character number fills cells 1 to 9 and clears 10 to 15. A number
                            // longer than 15 characters sets cells past 15, and the padding loop
                            // does not run.
                            var  tax_acc_no = dr["income_tax_ac_no"].ToString();        
                            for (int j = 0; j < tax_acc_no.Length; j++)
                            {
                                char c = tax_acc_no[j];
                                fr.SetValue("tax_acc_no" + i.ToString(), c);
                                i++;
                            }
                            while (i <= 15)
                            {
                                fr.SetValue("tax_acc_no" + i.ToString(), "");
                                i++;
                            }
                            // The company registration number fills cincome_tax_no cells the same
                            // way, with i reset so numbering restarts at 1.
                            var incometaxno = _companyBAL.LoadRegistrationNumberbyCode(company, access);
                            i = 1;    
                            foreach (char c in incometaxno)
                            {
                                fr.SetValue("cincome_tax_no" + i.ToString(), c);
                                i++;
                            }
                            while (i <= 15)
                            {
                                fr.SetValue("cincome_tax_no" + i.ToString(), "");
                                i++;
                            }
                        }
                       
                        // Run fills the template even when no values were set above. The
                        // FlexCelReport is disposed after the return, but the filled workbook is
                        // still returned.
                        fr.Run(xlsFile);
                       
                        return xlsFile;
                    }
                }

                // Reached only when the mapped template path is null or empty.
                MsgBox.MsgPrompt(this, "Invalid file path for template!");
                return null;
            }
            catch (Exception ex)
            {
                // An out-of-memory error is detected by its message text; a collection is forced
                // and the user is asked for a shorter range. Any other error shows its own
                // message. Both paths return null, so ExportReport writes nothing.
                if (ex.Message.IndexOf("OutOfMemoryException", StringComparison.Ordinal) >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }

                MsgBox.ErrPrompt(Page, ex.Message);
                return null;


            }
        }



        /// <summary>
        /// Fills the employee drop-down list from the employee service using the session query and
        /// period; binding replaces any earlier items and selection.
        /// </summary>
        private void LoadDepartment()
        {
            var item2 = new Lorrerex.eSolution.ePayroll.BO.Code { Category = new Lorrerex.eSolution.ePayroll.BO.Category { Code = "DEP" }, IsActive = 1 };
            _employeeBAL = new EmployeeBAL();
            var access = GetAccessToken();
            var list = _employeeBAL.LoadEmployeeForDropdownList(getquery(), getperiod(), access);
            ddlEmployee.DataSource = list;
            ddlEmployee.DataBind();
        }

        protected void btnExportExcel_onclick(Object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        protected void btnExportPDF_onclick(Object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }

        /// <summary>
        /// Re-reads the company code from session. For ALL, only the dialog opens; otherwise the
        /// dialog opens in opener mode and the employee list is rebound.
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
                PageLoad();
            }
        }
    }
}
