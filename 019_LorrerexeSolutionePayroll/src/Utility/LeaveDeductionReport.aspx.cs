/*
 * Builds a leave deduction report for a range of employees and departments, filtered by payroll
 * period, by leave date range, or not at all, and sends it to the browser as PDF or Excel.
 * Page_Load reads the payroll and login tokens from session on every request, and on first load
 * fills the employee, department and period lists and restores the last chosen filter mode.
 * btnReport_Click stores the choices in session and redirects to another page. The PDF and Excel
 * handlers instead collect the choices with GetValue, open the connection and call ExportReport.
 * ExportReport takes a dataset from LoadData or view state, merges it into a FlexCel template
 * through CreateReport, and streams the file.
 */
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using WebControl = Lorrerex.WebUtil.WebControl;

namespace Lorrerex.eSolution.ePayroll.Utility
{
    /// <summary>
    /// A page built on EPayrollBasePage, whose DbConn, OpenDB and CloseDB carry the database work.
    /// Each request creates a new instance, so the fields below hold only what Page_Load and the
    /// running handler set.
    /// </summary>
    public class LeaveDeductionReport : EPayrollBasePage
    {
        string sPeriod = string.Empty;
        string sCpfReference = string.Empty;
        string sCountry = string.Empty;
        string sCompany = string.Empty;
        string sIsTORMENEXApplication = string.Empty;
        string empno = string.Empty;
        string period = string.Empty;
        string endperiod = string.Empty;
        string userid = string.Empty;
        string epayrollUserID = string.Empty;
        string sSQL = string.Empty;
        int month = 0;
        int year = 0;
        string validMsg = string.Empty;
        /// <summary>
        /// Holds the result of the last adapter call in LoadData, where each call overwrites it.
        /// </summary>
        protected bool bResult = false;
        protected string sUserId = "";
        protected string sCycle = "";
        /// <summary>
        /// Row counts of tblRecon and tblDeduLeav, set by CreateReport and written into the
        /// template as reconcount and empcount; each stays 0 when its table is missing or empty.
        /// </summary>
        protected int empconcount = 0;
        protected int empcount = 0;
        private CPFReturnReportAdapter adtCpfReturnRpt = new CPFReturnReportAdapter();
        private CompanyAdapter adtComp = new CompanyAdapter();
        private EMSGlobal adtEmsGlobal = new EMSGlobal();
        /// <summary>
        /// XQuery comes from the payroll token and UQuery from EMSGlobal; both only feed the
        /// employee list queries in empddlDatabinding.
        /// </summary>
        private string XQuery = string.Empty;
        private string UQuery = string.Empty;
        /// <summary>
        /// The whole payroll year from the login token, used as the date window for the employee
        /// lists.
        /// </summary>
        DateTime FromDate, ToDate;
        ReportFooterMsgAdapter FooterMsg = new ReportFooterMsgAdapter();

        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected HtmlInputHidden TokenValue;
        protected UpdatePanel upLeaveDeduct;
        protected Panel pnlForm;
        protected Label lblTitle;
        protected ValidationSummary vsLeaveTakenRpt;
        protected Panel Panel2;
        protected DropDownList ddlFromEmployee;
        protected DropDownList ddlFromDepartment;
        protected Panel Panel1;
        protected DropDownList ddlToEmployee;
        protected DropDownList ddlToDepartment;
        protected Panel pnlOption;
        protected RadioButtonList rdoList;
        protected MultiView mvFilter;
        protected View vPeriod;
        protected HtmlTable tblPeriod;
        protected DropDownList ddlFromPeriod;
        protected View vDate;
        protected HtmlTable tblDate;
        protected TextBox txtStartDate;
        protected Button btnStartDate;
        protected RegularExpressionValidator RegularExpressionValidator1;
        protected TextBox txtEndDate;
        protected Button btnEndDate;
        protected RegularExpressionValidator RegularExpressionValidator2;
        protected CompareValidator CompareValidator1;
        protected View vNone;
        protected HtmlTable tblNone;
        protected CheckBox CheckBox1;
        protected Panel pnlSortBy;
        protected DropDownList ddlSortBy;
        protected Button btnPreview;
        protected Button btnExportPDF;
        protected Button btnExportExcel;
        protected AjaxControlToolkit.ModalPopupExtender mpeEmpSearch;
        protected Panel pnlEmpSearch;
        protected Label lblEmpSearch;
        protected Button Button2;
        protected HiddenField hfGetEmpNo;
        protected Button btnFakeEmpSearch;
        protected AjaxControlToolkit.ModalPopupExtender mpeBlockUI;
        protected Panel pnlBlockUI;
        protected Label Label3;

        /// <summary>
        /// The output format passed to ExportReport; its switch has a case for each value.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        /// <summary>
        /// Runs on postbacks too, so the handlers always see token values refilled here, while
        /// binding and view selection happen only on the first request.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            EPayrollToken appToken = Session["EPayrollToken"] as EPayrollToken;
            LoginToken logToken = Session["LoginToken"] as LoginToken;

            if (appToken != null)
            {
                sCountry = appToken.Country;
                sCompany = appToken.SCompanyCode;
                sIsTORMENEXApplication = appToken.Payroll_Custom_TORMENEX;
                XQuery = appToken.XQuery;
                epayrollUserID = appToken.SUserId;
                sUserId = appToken.SUserId;
            }
            UQuery = adtEmsGlobal.EmsGlobalQuery();
            if (logToken != null)
            {
                sPeriod = logToken.Period;
                period = logToken.Period;
                year = Extensions.ToInt(logToken.Year);
                userid = logToken.EmpNo;
                month = Extensions.ToInt(logToken.Month);
                sCycle = logToken.Cycle;
            }
            if (userid != "admin")
            {
                empno = userid;
            }
            // Falls back to the login employee number when the payroll token is missing or has no
            // user id.
            if (string.IsNullOrEmpty(epayrollUserID)) { epayrollUserID = userid; }

            FromDate = Convert.ToDateTime(year.ToString() + "-01-01");
            ToDate = Convert.ToDateTime(year.ToString() + "-12-31");

            if (!Page.IsPostBack)
            {

                // The default start date is the first day of the token month, built as
                // day/month/year with the month padded to two digits, so month 3 gives "03".
                txtStartDate.Text = "01/" + month.ToString().PadLeft(2, '0') + "/" + year.ToString();
                DateTime dtLastDay;
                // Finds the last day of the month by moving to the first of the next month and
                // stepping back one day; AddMonths rolls December into the next year, and February
                // gets 28 or 29 days.
                DateTime dtFirstDay = new DateTime(Convert.ToInt32(year), month, 1);
                dtFirstDay = dtFirstDay.AddMonths(1);
                dtLastDay  = dtFirstDay.AddDays(-1);
                txtEndDate.Text = dtLastDay.ToShortDateString();
                // The bindings below read through DbConn, so the connection must be open before
                // them and is closed after.
                OpenDB();
                empddlDatabinding();
                BindDropdown();
                BindDDLPeriod(ddlFromPeriod, sPeriod);
                CloseDB();                

                // Restores the filter mode saved by rdoList_SelectedIndexChanged: "P" shows the
                // period view (0), "D" the date view (1), and any other value the no-filter view
                // (2).
                if (Session["rdolistselect"] != null)
                {
                    string item = (string)Session["rdolistselect"];
                    if (item == "P")
                    {
                        mvFilter.ActiveViewIndex = 0;
                    }
                    else if (item == "D")
                    {
                        mvFilter.ActiveViewIndex = 1;
                    }
                    else
                    {
                        mvFilter.ActiveViewIndex = 2;
                    }
                    rdoList.SelectedValue = item;
                }
                else
                    mvFilter.ActiveViewIndex = 0;
            }

        }
        /// <summary>
        /// Fills both employee lists with the same year-bounded query. It then selects the first
        /// entry in From and the last in To, so the default range spans every listed employee.
        /// </summary>
        private void empddlDatabinding()
        {
            WebControl.FillDropDownList("EMP_NO", "EMP_NO", XQuery, UQuery, DbConn, ddlFromEmployee, FromDate, ToDate, true, year.ToString());
            WebControl.FillDropDownList("EMP_NO", "EMP_NO", XQuery, UQuery, DbConn, ddlToEmployee, FromDate, ToDate, true, year.ToString());

            if (ddlFromEmployee.Items.Count > 0)
            {
                ddlFromEmployee.SelectedIndex = 0;
                ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
            }
        }
        /// <summary>
        /// Fills both department lists from codes of category DEP. Only To is moved to its last
        /// entry; From keeps its first, so the default range spans every department.
        /// </summary>
        protected void BindDropdown()
        {
            WebControl.FillDropDownList(DbConn, ddlFromDepartment, "CODE", "Code", "DESC", "CATEGORY", "DEP", true);
            WebControl.FillDropDownList(DbConn, ddlToDepartment, "CODE", "Code", "DESC", "CATEGORY", "DEP", true);
            if (ddlFromDepartment.Items.Count > 0)
            {
                ddlToDepartment.SelectedIndex = ddlToDepartment.Items.Count - 1;
            }
        }
        /// <summary>
        /// Adds one item per row of the period profile table. Only Value is set, and a ListItem
        /// with no text displays its value. It then selects the session period.
        /// </summary>
        protected void BindDDLPeriod(DropDownList ddl, string sPeriod)
        {
            PeriodAdapter adt = new PeriodAdapter();
            OpenDB();
            bool tblstatus = adt.OpenTablePeriodProfile(ref DbConn, false, "Period", 0);
            if (!tblstatus)
            {
                // The method leaves here without selecting anything or closing the connection.
                return;
            }

            foreach (DataRow row in DbConn.dbDataSet.Tables["Period"].Rows)
            {
                ListItem li = new ListItem();
                li.Value = row["PERIOD"].ToString().Trim();
                ddl.Items.Add(li);
            }
            // Disposes the Period table as soon as its rows are copied into the list.
            DbConn.dbDataSet.Tables["Period"].Dispose();
            ddl.SelectedValue = sPeriod;
            CloseDB();
        }

        /// <summary>
        /// Compares list positions, not employee numbers. Equal positions pass. A To position below
        /// From sets validMsg and returns false.
        /// </summary>
        protected bool CheckValidation()
        {
            bool isValid = false;
            int st = 0;
            int et = 0;
            st = ddlFromEmployee.SelectedIndex;
            et = ddlToEmployee.SelectedIndex;
                       
            if (et < st)
            {
                validMsg = "Please check From/To Employee.";
                return isValid;
            }

            return isValid = true;
        }

        /// <summary>
        /// Switches the filter view with the same mapping as Page_Load and saves the choice in
        /// session, so a later fresh load of the page shows the same mode.
        /// </summary>
        protected void rdoList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (rdoList.SelectedValue == "P")
            {
                mvFilter.ActiveViewIndex = 0;
            }
            else if (rdoList.SelectedValue == "D")
            {
                mvFilter.ActiveViewIndex = 1;
            }
            else
            {
                mvFilter.ActiveViewIndex = 2;
            }

            Session["rdolistselect"] = rdoList.SelectedValue;
        }

        /// <summary>
        /// Builds the same criteria as GetValue, but saves them in session under itemLDR and
        /// redirects to the separate report page. It does not return them.
        /// </summary>
        protected void btnReport_Click(object sender, EventArgs e)
        {
            
            LeaveDeductionReportItem item = new LeaveDeductionReportItem();
            item.EMPRECONLIST = string.Empty;

            if (rdoList.SelectedValue == "D")
            {
                item.FILTERTYPE = "DATE";
                // An empty date stops the handler after the prompt, before anything is saved or
                // redirected.
                if (txtStartDate.Text == string.Empty || txtEndDate.Text == string.Empty)
                {
                    MsgBox.ErrPrompt(this.Page, "Date must not be empty.");
                    return;
                }
                // Convert.ToDateTime parses with the server culture and throws FormatException on
                // text it cannot read.
                item.FROMDATE = Convert.ToDateTime(txtStartDate.Text);
                item.TODATE = Convert.ToDateTime(txtEndDate.Text);
            }
            else if (rdoList.SelectedValue == "P")
            {
                item.FILTERTYPE = "PERIOD";
                item.PERIOD = ddlFromPeriod.SelectedValue;
            }
            else
            {
                item.FILTERTYPE = "NONE";
            }

            // The From/To selections of each list pair are turned into the employee and department
            // criteria handed to the adapter.
            item.EMPLIST = EMSGlobal.SetFromToQuery(ddlFromEmployee, ddlToEmployee);
            item.DEPARTMENTLIST = EMSGlobal.SetFromToQuery(ddlFromDepartment, ddlToDepartment);
            item.SORTBY = ddlSortBy.SelectedValue;
            // The visible text of the chosen radio item, later upper-cased into the report as
            // filtername.
            item.FILTERNAME = rdoList.SelectedItem.Text;

            Session["itemLDR"] = item;

            string reportURL = "";
            reportURL = "LeaveDeductionReport_ReportFlex.aspx";
            Response.Redirect(reportURL);
        }

        /// <summary>
        /// Turns the form into a LeaveDeductionReportItem for the export handlers, returning null
        /// after an error prompt when a date filter has an empty date.
        /// </summary>
        protected LeaveDeductionReportItem GetValue()
        {
            LeaveDeductionReportItem item = new LeaveDeductionReportItem();
            item.EMPRECONLIST = string.Empty;

            if (rdoList.SelectedValue == "D")
            {
                item.FILTERTYPE = "DATE";
                if (txtStartDate.Text == string.Empty || txtEndDate.Text == string.Empty)
                {
                    MsgBox.ErrPrompt(this.Page, "Date must not be empty.");
                    return null;
                }
                item.FROMDATE = Convert.ToDateTime(txtStartDate.Text);
                item.TODATE = Convert.ToDateTime(txtEndDate.Text);
            }
            else if (rdoList.SelectedValue == "P")
            {
                item.FILTERTYPE = "PERIOD";
                item.PERIOD = ddlFromPeriod.SelectedValue;
            }
            else
            {
                item.FILTERTYPE = "NONE";
            }

            item.EMPLIST = EMSGlobal.SetFromToQuery(ddlFromEmployee, ddlToEmployee);
            item.DEPARTMENTLIST = EMSGlobal.SetFromToQuery(ddlFromDepartment, ddlToDepartment);
            item.SORTBY = ddlSortBy.SelectedValue;
            item.FILTERNAME = rdoList.SelectedItem.Text;

            return item;
        }

        /// <summary>
        /// Picks the reconciliation template for PERIOD and the plain one otherwise, loads it from
        /// the server path, and fills it with the dataset and header values. It returns the filled
        /// workbook, or null on a null dataset or any exception.
        /// </summary>
        private ExcelFile CreateReport(DataSet dataSet, LeaveDeductionReportItem item)
        {
            try
            {
                XlsFile xls = new XlsFile(true);
                string filePath = "";
                if (item.FILTERTYPE == "PERIOD")
                {
                    filePath = "../upload/reportflex/LeaveDeductionReport_RECONCILIATION.xls";
                }
                else
                {
                    filePath = "../upload/reportflex/LeaveDeductionReport.xls";
                }
                if (!string.IsNullOrEmpty(filePath))
                {
                    xls.Open(MapPath(filePath));
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        if (dataSet != null)
                        {
                            // Counts are taken only from tables that exist and have rows;
                            // otherwise the fields keep their earlier value.
                            if (dataSet.Tables["tblRecon"] != null && dataSet.Tables["tblRecon"].Rows.Count > 0)
                                empconcount = dataSet.Tables["tblRecon"].Rows.Count;
                            if (dataSet.Tables["tblDeduLeav"] != null && dataSet.Tables["tblDeduLeav"].Rows.Count > 0)
                                empcount = dataSet.Tables["tblDeduLeav"].Rows.Count;
                            // AddTable registers every table of the dataset under its own name,
                            // which is how the template reaches tblRecon and tblDeduLeav.
                            fr.AddTable(dataSet);
                            fr.SetValue("CompanyName", GetCompanyName());
                            if (item.FILTERTYPE == "PERIOD")
                            {
                                // Exactly one of these three branches matches each filter type
                                // that GetValue or btnReport_Click sets, so report_type is set
                                // once.
                                fr.SetValue("report_type", "Period: " + item.PERIOD);
                            }
                            if (item.FILTERTYPE == "DATE")
                            {
                                fr.SetValue("report_type", "Leave Date: " + item.FROMDATE.ToShortDateString() + " - " + item.TODATE.ToShortDateString());
                            }
                            if (item.FILTERTYPE == "NONE")
                            {
                                fr.SetValue("report_type", "");
                            }
                            // The print stamp uses the server clock, split into day, month and
                            // year plus a long time string.
                            fr.SetValue("Days", DateTime.Now.Day.ToString());
                            fr.SetValue("Months", DateTime.Now.Month.ToString());
                            fr.SetValue("Years", DateTime.Now.Year.ToString());
                            fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                            fr.SetValue("UserId", sUserId);

                            // Only the period template gets reconcount; both templates get
                            // empcount.
                            if (item.FILTERTYPE == "PERIOD")
                            {
                                fr.SetValue("reconcount", empconcount.ToString());
                                fr.SetValue("empcount", empcount.ToString());
                            }
                            else
                            {
                                fr.SetValue("empcount", empcount.ToString());
                            }
                            fr.SetValue("filtername", item.FILTERNAME.ToUpper());
                            fr.SetValue("MESSAGES", FooterMsg.ADDFooterMessage());

                            fr.Run(xls);
                            return xls;
                        }
                        // A null dataset returns null without any prompt, so ExportReport writes
                        // no file.
                        return null;
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Out-of-memory is recognised by the exception message text. It gets a
                // shorter-range hint after a collection; every other failure shows its own
                // message.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                MsgBox.ErrPrompt(this.Page, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Sets the pay cycle on the item and loads the report tables into DbConn's dataset. On
        /// success it returns that dataset and also keeps it in view state; on an adapter failure
        /// it shows DbConn.ErrMsg and returns null.
        /// </summary>
        private DataSet LoadData(LeaveDeductionReportItem item)
        {
            DataTable tbl = new DataTable();
            LeaveDeductionReportAdapter adt = new LeaveDeductionReportAdapter();
            item.CYCLE = sCycle;

            if (item.FILTERTYPE == "PERIOD")
            {
                // Only PERIOD runs the reconciliation check. A false result stops the load with
                // the adapter's error message.
                bResult = adt.CheckLDReconciliation(ref DbConn, item);
                if (!bResult)
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    return null;
                }

                // The item starts with an empty EMPRECONLIST, so the reconciliation rows are read
                // only when the check has filled it.
                if (item.EMPRECONLIST != string.Empty)
                {
                    bResult = adt.GetReconciliationReport(ref DbConn, "tblRecon", item);                    
                }
            }

            // When no reconciliation rows were loaded, an empty tblRecon with the expected columns
            // is added, so the template and the counts in CreateReport find the table in every
            // filter mode.
            if (DbConn.dbDataSet.Tables["tblRecon"] == null)
            {
                DataTable tblRecon = new DataTable("tblRecon");
                tblRecon.Columns.Add("EMP_NO", typeof(string));
                tblRecon.Columns.Add("EMP_NAME", typeof(string));
                tblRecon.Columns.Add("LEAVETYPE", typeof(string));
                tblRecon.Columns.Add("LDAYS", typeof(float));
                tblRecon.Columns.Add("PDAYS", typeof(float));
                tblRecon.Columns.Add("LHOURS", typeof(float));
                tblRecon.Columns.Add("PHOURS", typeof(float));
                DbConn.dbDataSet.Tables.Add(tblRecon);
            }
            
            // The deduction rows are loaded for every filter type, and a failure here ends the
            // load with the adapter's message.
            bResult = adt.GetDeductionLeave(ref DbConn, "tblDeduLeav", item);

            if (!bResult)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                return null;
            }
            // Keeps the dataset in view state; ExportReport reuses it instead of querying again
            // when it is present.
            ViewState["dataset"] = DbConn.dbDataSet;
            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Reloads the page as a first request, so Page_Load rebinds the lists and restores the
        /// saved filter mode.
        /// </summary>
        protected void btnBack_Click(object sender, EventArgs e)
        {
            Response.Redirect("LeaveDeductionReport.aspx");
        }

        /// <summary>
        /// This procedure is create the Report File and Output.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat, LeaveDeductionReportItem item)
        {

            // Uses the dataset cached in view state if there is one, otherwise loads it with the
            // given criteria, then builds the workbook. Nothing is written when CreateReport
            // returns null.
            DataSet dataSet = null;
            if (ViewState["dataset"] != null)
            {
                dataSet = (DataSet)ViewState["dataset"];
            }
            else
            {
                dataSet = LoadData(item);
            }

            ExcelFile xls = CreateReport(dataSet, item);
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.Excel:
                            // Row heights are autofitted over the whole workbook before it is
                            // saved as xlsx into memory.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(ms, TFileFormats.Xlsx);
                            ms.Position = 0;
                            Response.Clear();
                            // The hidden TokenValue field is echoed back in a fileDownloadToken
                            // cookie with the file.
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.AddHeader("Content-Disposition", "attachment; filename=LeaveDeductionReport.xlsx");
                            // Content-Length is taken from the finished stream, so it must be set
                            // after saving and rewinding.
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(ms.ToArray());
                            Response.Flush();
                            // Response.End stops the request here, so the click handlers close
                            // the connection in a finally block.
                            Response.End();
                            break;
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdfExport = new FlexCelPdfExport())
                            {

                                xls.AutofitRowsOnWorkbook(true, false, float.Parse("1"));


                                // Every font is replaced during PDF export.
                                pdfExport.FontMapping = TFontMapping.ReplaceAllFonts;
                                // ExportSheet writes only the active sheet, so the first sheet is
                                // made active and the PDF holds that one sheet.
                                xls.ActiveSheet = 1;
                                pdfExport.Workbook = xls;
                                // BeginExport, ExportSheet and EndExport must run in this order
                                // against the same stream before it is rewound and sent.
                                pdfExport.BeginExport(ms);
                                pdfExport.ExportSheet();
                                pdfExport.EndExport();
                                ms.Position = 0;
                                Response.Clear();
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.AddHeader("Content-Disposition", "attachment; filename=LeaveDeductionReport.pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                Response.End();
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the trimmed COMPANY value from the first row of the company profile, or an empty
        /// string when the table cannot be opened. An empty table throws at Rows[0], and
        /// CreateReport's catch turns that into an error prompt.
        /// </summary>
        protected string GetCompanyName()
        {
            CompanynameAdapter adt = new CompanynameAdapter();
            string CompanyName = string.Empty;

            bool tblstatus = adt.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (!tblstatus)
            {
                return string.Empty;
            }

            System.Data.DataRow row = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];

            CompanyName = row["COMPANY"].ToString().Trim();
            adt = null;
            return CompanyName;
        }


        /// <summary>
        /// Exports the report as PDF; the connection stays open across the whole export.
        /// </summary>
        protected void btnPDF_Click(object sender, EventArgs e)
        {
            LeaveDeductionReportItem item = new LeaveDeductionReportItem();
            // GetValue returns null when the date filter has an empty date. The export then
            // stops, since GetValue has already shown the error.
            item = GetValue();
            if (item == null) return;
            OpenDB();
            try
            {
                ExportReport(ReportFormat.PDF, item);
            }
            finally
            {
                CloseDB();
            }
        }

        /// <summary>
        /// Same flow as btnPDF_Click, producing an xlsx workbook instead of a PDF.
        /// </summary>
        protected void btnExcel_Click(object sender, EventArgs e)
        {
            LeaveDeductionReportItem item = new LeaveDeductionReportItem();
            item = GetValue();
            if (item == null) return;
            OpenDB();
            try
            {
                ExportReport(ReportFormat.Excel, item);
            }
            finally
            {
                CloseDB();
            }
        }
    }
}
