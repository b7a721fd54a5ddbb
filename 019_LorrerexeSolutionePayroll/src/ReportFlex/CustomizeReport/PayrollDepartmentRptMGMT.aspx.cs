/*
 * Builds a downloadable Excel payroll breakdown for one pay period, grouped by department or by
 * cost centre, either per employee or as one summary line per group. On first load, Page_Load
 * fills the period list and the from/to employee lists, and ticks every pay cycle. When the export
 * button is clicked, the code first checks the employee range through EMPSERVValidation.
 * GetPageValue then writes the quoted cycle list into sCycle and the quoted employee list into
 * sEmp, and ExportReport calls CreateReport, which opens an xlsx template and calls LoadData.
 * LoadData reads those two fields, fills DbConn.dbDataSet with HeaderTable, PayrollTable,
 * TotalTable and GTotal, and sets iTTRowCount, which CreateReport reads afterwards. FlexCel merges
 * the tables into the template, and the workbook is streamed to the browser as an attachment, so
 * GetPageValue must run before LoadData, and LoadData before the header styling.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BO;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using System.Linq;
using System.IO;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;
using PayrollAdapter = Lorrerex.eSolution.ePayroll.Adapters.PayrollAdapter;


namespace Lorrerex.eSolution.ePayroll.ReportFlex.CustomizeReport
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class PayrollDepartmentRptMGMT : EPayrollBasePage
    {
        /// <summary>
        /// Period adapter used by BindDDLPeriod to load the period list into DbConn's dataset under
        /// the table name Period.
        /// </summary>
        PeriodAdapter adpPeriod = new PeriodAdapter();
        EmployeeAdapter adpEmp = new EmployeeAdapter();

        /// <summary>
        /// Output kind handed to ExportReport; the only shown caller, the export button, passes
        /// Excel, and the workbook is saved as Xlsx.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        /// <summary>
        /// Cycle codes joined as a quoted list without its outer quotes, for example E','M after
        /// GetPageValue; each query wraps it as CYCLE IN ('...'), so two codes become IN ('E','M').
        /// Empty until GetPageValue runs, and the export only proceeds when it is non-empty.
        /// </summary>
        protected string sCycle = string.Empty;
        /// <summary>
        /// Employee codes in the selected range, each single-quoted with inner quotes doubled and
        /// separated by ", ", for example 'A01', 'A02'. It stays empty when the range holds only
        /// the blank placeholder, and in that case LoadData skips the first transaction query and
        /// falls back to the fixed column set.
        /// </summary>
        protected string sEmp = string.Empty;
        /// <summary>
        /// Upper-cased user id from the EPayrollToken in session, printed on the report through the
        /// UserId template value.
        /// </summary>
        protected string sUserId = string.Empty;

        /// <summary>
        /// Login year from the LoginToken; Page_Load uses it to build FromDate and ToDate on every
        /// request.
        /// </summary>
        private int year;
        /// <summary>
        /// Set to the first and last day of the login year by parsing "01/01/yyyy" and
        /// "31/12/yyyy"; the second string parses only under a culture that reads the day first.
        /// </summary>
        private DateTime FromDate;
        private DateTime ToDate;

        private HttpCookie mycookie = new HttpCookie("PayRollCookiesNew");
        /// <summary>
        /// Holds the EMPSERVValidation result for the current click; 1 means some employees were
        /// reported missing and the export is stopped.
        /// </summary>
        int intVal = 0;
        /// <summary>
        /// Both filters are rebuilt in Page_Load on every request; LoadData builds its own local
        /// copies of the same kinds of fragments rather than reading these fields.
        /// </summary>
        private string XQuery;
        private string UQuery;

        /// <summary>
        /// Count of real Alw columns produced by LoadData before it pads the tables to 150;
        /// CreateReport reads it after LoadData returns to decide how many header cells in row 7
        /// get the highlight format.
        /// </summary>
        private int iTTRowCount = 0;
        private string userid = string.Empty;
        private string epayrollUserID = string.Empty;

        EMSGlobal adtEmsGlobal = new EMSGlobal();
        private CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        /// <summary>
        /// Payroll adapter whose IsNewMethod flag is set in Page_Load from configuration;
        /// EMPSERVValidation calls its GetEMPSERV check.
        /// </summary>
        private PayrollAdapter adpPayRoll = new PayrollAdapter();
        protected string sCompanyBrake = string.Empty;
        protected string sPageFlag = string.Empty;
        private string New_Function = string.Empty;

        /// <summary>
        /// Runs on every request, including postbacks, so the session values and filters are always
        /// refreshed before any button handler reads them. It assumes both the EPayrollToken and
        /// the LoginToken exist in session; if either is missing, the property access after the
        /// cast throws.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The flag is switched on only when the IsPayrollReportNewMethod app setting exists
            // and equals "1" after trimming; any other value leaves the adapter's default in
            // place.
            if(ConfigurationManager.AppSettings["IsPayrollReportNewMethod"] != null && ConfigurationManager.AppSettings["IsPayrollReportNewMethod"].ToString().Trim() == "1")
                adpPayRoll.IsNewMethod = true;
            sUserId = ((EPayrollToken)Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            year = ((LoginToken)Session["LoginToken"]).Year.ToInt();
            // With a login year of 2024, FromDate becomes 1 January 2024 and ToDate 31 December
            // 2024.
            FromDate = Convert.ToDateTime("01/01/" + year.ToString());
            ToDate = Convert.ToDateTime("31/12/" + year.ToString());

            UQuery = adtEmsGlobal.EmsGlobalQuery();
            XQuery = EPayrollSession.XQuery + ReportEngine.HideWage();
            // Controls are bound only on the first request, so on postbacks the user's chosen
            // period, employees and cycles survive through view state and are not reset.
            if (!Page.IsPostBack)
            {
                // BindDDLPeriod reads through DbConn, so the connection is opened first and closed
                // once the period list is filled; the employee list itself comes from a service
                // call and does not use it.
                this.OpenDB();
                string strPeriod = ((LoginToken)Session["LoginToken"]).Period;

                BindDDLPeriod(ddlPeriod);
                // Preselects the period stored in the login token; assigning a value that is not
                // in the list makes the DropDownList throw ArgumentOutOfRangeException.
                ddlPeriod.SelectedValue = strPeriod;
                // Must follow the period assignment, because empddlDatabinding passes
                // ddlPeriod.SelectedValue to the service as the query period.
                empddlDatabinding();
                CheckBoxList_AutoSelect();

                this.CloseDB();
            }
        }

        /// <summary>
        /// Puts the form in its Full Month state on first load: every cycle item is ticked and both
        /// lists are locked, which is the same state ckbFullMonth_CheckedChanged produces when the
        /// box is checked.
        /// </summary>
        private void CheckBoxList_AutoSelect()
        {
            ckbFullMonth.Checked = true;
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                ckbCycle1.Items[i].Selected = true;
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                ckbCycle2.Items[i].Selected = true;
            }
            // Locking the lists stops single cycles from being changed while Full Month is on;
            // GetPageValue replaces the cycle list with a fixed set in that case anyway.
            ckbCycle1.Enabled = false;
            ckbCycle2.Enabled = false;
        }

        /// <summary>
        /// Keeps the cycle lists in step with the Full Month box. Checking it ticks and locks every
        /// item; unchecking clears every item and unlocks both lists, so the user must tick at
        /// least one cycle or the export is refused with a warning.
        /// </summary>
        protected void ckbFullMonth_CheckedChanged(object sender, EventArgs e)
        {
            if (ckbFullMonth.Checked)
            {
                for (int i = 0; i < ckbCycle1.Items.Count; i++)
                {
                    ckbCycle1.Items[i].Selected = true;
                }
                for (int i = 0; i < ckbCycle2.Items.Count; i++)
                {
                    ckbCycle2.Items[i].Selected = true;
                }

                ckbCycle1.Enabled = false;
                ckbCycle2.Enabled = false;
            }
            else
            {
                for (int i = 0; i < ckbCycle1.Items.Count; i++)
                {
                    ckbCycle1.Items[i].Selected = false;
                }
                for (int i = 0; i < ckbCycle2.Items.Count; i++)
                {
                    ckbCycle2.Items[i].Selected = false;
                }
                ckbCycle1.Enabled = true;
                ckbCycle2.Enabled = true;
            }
        }

        /// <summary>
        /// Fills the period dropdown from the Period table loaded by the adapter. If the load
        /// fails, it returns without adding items, and the SelectedValue assignment in Page_Load
        /// then meets an empty list.
        /// </summary>
        protected void BindDDLPeriod(DropDownList ddlPeriod)
        {
            bool isSuccess = adpPeriod.OpenTablePeriodProfile(ref DbConn, false, "Period", 0);
            if (isSuccess == false)
            {

                return;
            }

            foreach (DataRow dr in DbConn.dbDataSet.Tables["Period"].Rows)
            {
                // Only Value is set; an ASP.NET ListItem with no Text shows its Value, so the
                // period code is both what the user sees and what is posted back.
                ListItem newListItem = new ListItem();
                newListItem.Value = dr["PERIOD"].ToString().Trim();

                ddlPeriod.Items.Add(newListItem);
            }
            DbConn.dbDataSet.Tables["Period"].Dispose();
        }

        /// <summary>
        /// Loads the employees visible to the current user for the selected period from the EmpServ
        /// service and fills both range dropdowns with the same codes, so that an index in one list
        /// refers to the same employee in the other. GetPageValue relies on that alignment.
        /// </summary>
        private void empddlDatabinding()
        {
            EMSGlobal adtEmsGlobal = new EMSGlobal();
            var query = new Query();

            // Column-name pairs handed to ReportEngine.UQuery to build the user filter sent with
            // the service query.
            query.UQuery = ReportEngine.UQuery(new Dictionary<string, string>()
            {
                { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" },
                { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" }
            });

            query.XQuery = EPayrollSession.XQuery + ReportEngine.HideWage();
            // Wage-hiding flag from the EPayrollToken, passed along so that the service applies
            // the same restriction as the report queries.
            query.WageQuery = ((EPayrollToken)Session["EPayrollToken"]).SIsWageHIde;
            query.Period = ddlPeriod.SelectedValue;

            var empserv = new EmployeeService.EmployeeBALClient();
            var empserv2 = new EmpServService.EmpServBALClient();

            AccessToken token = GetAccessToken();

            var dt = new DataTable();
            // The service result is converted to a DataTable; only its first two columns are used,
            // as employee number and name.
            dt = empserv2.LoadEmployeeForDropdownList(query, token).ToTable();

            if (dt.Rows.Count > 0)
            {
                // Renaming by position lets the rows below be read by name whatever the service
                // called these columns.
                dt.Columns[0].ColumnName = "EMP_NO";
                dt.Columns[1].ColumnName = "EMP_NAME";

                dt.DefaultView.Sort = dt.Columns[0].ColumnName + " ASC";

                // Two separate lists keep separate ListItem instances in each dropdown, so that
                // selecting an item in one control does not mark the same object as selected in
                // the other.
                var employeeList1 = new List<ListItem>();
                var employeeList2 = new List<ListItem>();

                foreach (DataRow dr in dt.Rows)
                {
                    employeeList1.Add(new ListItem(dr["EMP_NO"].ToString().Trim()));
                    employeeList2.Add(new ListItem(dr["EMP_NO"].ToString().Trim()));
                }

                ddlFromEmployee.Items.Clear();
                ddlToEmployee.Items.Clear();
                ddlFromEmployee.Items.AddRange(employeeList1.ToArray());
                ddlToEmployee.Items.AddRange(employeeList2.ToArray());

                // The from-list items are also stored in session under PayrollEmployeeList, but
                // only when at least one employee was returned.
                if (employeeList1.Count > 0)
                    Session["PayrollEmployeeList"] = employeeList1;
            }

            // The default range covers the whole list: with employees A, B and C, From shows A and
            // To shows C.
            if (ddlFromEmployee.Items.Count > 0)
            {
                ddlFromEmployee.SelectedIndex = 0;
                ddlToEmployee.SelectedIndex = (ddlToEmployee.Items.Count - 1);
            }
            else
            {
                // With no employees, each list gets one blank item; its empty value is skipped in
                // GetPageValue, so sEmp stays empty.
                ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                ddlToEmployee.Items.Insert(0, new ListItem("", ""));
            }
        }

        /// <summary>
        /// Builds the two SQL list fragments in sCycle and sEmp by appending to those fields. A new
        /// page object is created for each request, so both start empty and one call per click
        /// yields one clean list.
        /// </summary>
        protected void GetPageValue()
        {
            string sCycleStr = "";
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    // Each ticked cycle value is followed by the separator ',' (quote, comma,
                    // quote), ready to be wrapped later in an outer pair of quotes.
                    sCycleStr = ckbCycle1.Items[i].Value.ToString() + "','";
                    sCycle = sCycle + sCycleStr;
                }
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected)
                {
                    sCycleStr = ckbCycle2.Items[i].Value.ToString() + "','";
                    sCycle = sCycle + sCycleStr;
                }
            }
            // Drops the trailing three-character separator. Ticking E and M gives "E','M','",
            // which is cut to "E','M"; a single tick of E gives "E','", cut to "E".
            if (sCycle.Length > 3)
            {
                sCycle = sCycle.Substring(0, (sCycle.Length) - 3);
            }

            // Full Month overrides whatever was built above with a fixed set of nine cycle codes.
            if (ckbFullMonth.Checked)
                sCycle = @"E','M','S','B','1','2','3','4','5";

            // Takes the inclusive range between the two selected indexes in either direction. With
            // From at index 2 and To at index 0, the else branch walks indexes 0, 1 and 2 using
            // ddlToEmployee's items, which match ddlFromEmployee's items one for one.
            if (ddlFromEmployee.SelectedIndex <= ddlToEmployee.SelectedIndex)
            {
                for (int i = ddlFromEmployee.SelectedIndex; i <= ddlToEmployee.SelectedIndex; i++)
                {
                    // Each non-empty code is quoted with inner quotes doubled, and ", " is added
                    // after every item except the last index, giving for example 'A01', 'A02',
                    // 'A03'.
                    sEmp = sEmp + (!string.IsNullOrEmpty(ddlFromEmployee.Items[i].Value) ? "'" + ddlFromEmployee.Items[i].Value.Replace("'", "''") + "'" : "");
                    sEmp = sEmp + (i != ddlToEmployee.SelectedIndex ? ", " : "");
                }
            }
            else
            {
                for (int i = ddlToEmployee.SelectedIndex; i <= ddlFromEmployee.SelectedIndex; i++)
                {
                    sEmp = sEmp + (!string.IsNullOrEmpty(ddlToEmployee.Items[i].Value) ? "'" + ddlToEmployee.Items[i].Value.Replace("'", "''") + "'" : "");
                    sEmp = sEmp + (i != ddlFromEmployee.SelectedIndex ? ", " : "");
                }
            }
        }

        /// <summary>
        /// Returns the COMPANY field of the first row of the company profile table, trimmed, or ""
        /// when the adapter reports failure. The caller must open DbConn first; CreateReport does
        /// this around its call.
        /// </summary>
        protected string GetCompanyName()
        {
            CompanynameAdapter adpComapnyname = new CompanynameAdapter();
            string GetCompany = string.Empty;

            bool isSuccess = adpComapnyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (isSuccess == false)
            {

                return "";
            }

            // Reads row 0 directly, so an empty company table throws here; inside CreateReport
            // that exception is caught and shown as a message.
            DataRow dr = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];

            GetCompany = dr["COMPANY"].ToString().Trim();

            adpComapnyname = null;

            return GetCompany;
        }

        /// <summary>
        /// Writes the finished workbook to the HTTP response as an xlsx attachment. When
        /// CreateReport returns null, it has already shown its own message, and nothing is written.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = CreateReport();
            if (xls != null)
            {
                using (var fileStream = new MemoryStream())
                {
                    var fileName = GetGenerateFilename();
                    ReportFormat eReportFormat = reportFormat;

                    xls.SheetName = "Payroll_Report";
                    // Fits row heights across the whole workbook, then column widths from column 2
                    // to column 165 for the detail template or to 154 for the summary template,
                    // with a 1.1 width factor.
                    xls.AutofitRowsOnWorkbook(true, false, 1.1f);
                    if (!this.chkSummary.Checked)
                    {
                        xls.AutofitCol(2,165,false, 1.1f); 
                    }
                    else
                    {
                        xls.AutofitCol(2,154,false, 1.1f); 
                    }
                    // The workbook is serialised into memory first, so that the exact byte count
                    // can be sent as Content-Length.
                    xls.Save(fileStream, TFileFormats.Xlsx);

                    fileStream.Position = 0;
                    Response.Clear();
                    // Sends the value of the hidden TokenValue field back with the file as a
                    // cookie named fileDownloadToken.
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    if (chkSummary.Checked)
                    {
                        // The file name follows the mode and the period, for example
                        // PAYROLL_REPORT_SUMMARY_202403.xlsx or PAYROLL_REPORT_202403.xlsx.
                        Response.AddHeader("Content-Disposition", "attachment; filename=" + "PAYROLL_REPORT_SUMMARY_" + this.ddlPeriod.SelectedValue + ".xlsx");
                    }
                    else
                    {
                        Response.AddHeader("Content-Disposition", "attachment; filename=" + "PAYROLL_REPORT_" + this.ddlPeriod.SelectedValue + ".xlsx");
                    }

                    Response.AddHeader("Content-Length", fileStream.Length.ToString());
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(fileStream.ToArray());


                    Response.Flush();
                    // Response.End stops all further page processing (classic ASP.NET raises
                    // ThreadAbortException to do this), so no page markup is appended after the
                    // file bytes.
                    Response.End();
                }
            }
        }

        /// <summary>
        /// Opens the template matching the mode, loads the data and sets the scalar template
        /// values: company, title, print date and time, cycle label, user and the four grouping
        /// headings. It then optionally styles the header row and runs the FlexCel report. Every
        /// failure path shows a message and returns null, and any exception, including those from
        /// LoadData, is turned into a message here.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                var xls = new XlsFile(true);
                var fileName = GetGenerateFilename();
                if (!string.IsNullOrEmpty(fileName))
                {
                    // The template path is relative, so MapPath resolves it against this page's
                    // folder.
                    xls.Open(Page.MapPath(fileName));

                    using (FlexCelReport fr = new FlexCelReport())
                    {   
                        DataSet ds = new DataSet();
                        
                        // LoadData opens and closes the connection itself and returns DbConn's
                        // dataset with HeaderTable, PayrollTable and GTotal, plus TotalTable in
                        // detail mode. It depends on sCycle and sEmp already being filled by
                        // GetPageValue.
                        ds = LoadData();

                        // LoadData adds PayrollTable on both of its paths, so the lookup finds it;
                        // zero rows, for example when no transactions matched the range, leads to
                        // the "No data generated." message.
                        if (ds != null && ds.Tables["PayrollTable"].Rows.Count > 0)
                        {
                            // Registers every table in the dataset under its TableName, so the
                            // template can use HeaderTable, PayrollTable, TotalTable and GTotal as
                            // named ranges.
                            fr.AddTable(ds);

                            // The connection is reopened because LoadData closed it before
                            // returning.
                            this.OpenDB();
                            fr.SetValue("CompanyName", GetCompanyName());
                            this.CloseDB();

                            if (chkSummary.Checked)
                            {
                                fr.SetValue("Title", "Payroll Summary Breakdown Report " + this.ddlPeriod.SelectedValue);
                            }
                            else
                            {
                                fr.SetValue("Title", "Payroll Details Breakdown Report " + this.ddlPeriod.SelectedValue);
                            }

                            // Day, month and year are passed as separate strings without zero
                            // padding, so day 5 appears as 5 rather than 05.
                            fr.SetValue("Days", DateTime.Now.Day.ToString());
                            fr.SetValue("Months", DateTime.Now.Month.ToString());
                            fr.SetValue("Years", DateTime.Now.Year.ToString());

                            // Builds a readable cycle label from the checkbox positions: four
                            // items in ckbCycle1 and five in ckbCycle2. Each ticked item adds its
                            // label followed by "/", and the last slash is removed, so End Month
                            // plus Week 2 gives "End Month/Week 2".
                            string sSaveCycle = string.Empty;
                            if (this.ckbFullMonth.Checked)
                            {
                                sSaveCycle = "Full Month";
                            }
                            else
                            {
                                if (this.ckbCycle1.Items[0].Selected)
                                {
                                    sSaveCycle += "End Month/";
                                }
                                if (this.ckbCycle1.Items[1].Selected)
                                {
                                    sSaveCycle += "Mid Month/";
                                }
                                if (this.ckbCycle1.Items[2].Selected)
                                {
                                    sSaveCycle += "Special Period/";
                                }
                                if (this.ckbCycle1.Items[3].Selected)
                                {
                                    sSaveCycle += "Bonus Period/";
                                }
                                if (this.ckbCycle2.Items[0].Selected)
                                {
                                    sSaveCycle += "Week 1/";
                                }
                                if (this.ckbCycle2.Items[1].Selected)
                                {
                                    sSaveCycle += "Week 2/";
                                }
                                if (this.ckbCycle2.Items[2].Selected)
                                {
                                    sSaveCycle += "Week 3/";
                                }
                                if (this.ckbCycle2.Items[3].Selected)
                                {
                                    sSaveCycle += "Week 4/";
                                }
                                if (this.ckbCycle2.Items[4].Selected)
                                {
                                    sSaveCycle += "Week 5/";
                                }

                                sSaveCycle = sSaveCycle.Remove(sSaveCycle.Length - 1);
                            }

                            fr.SetValue("Cycle", "Month: " + sSaveCycle);
                            fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                            fr.SetValue("UserId", sUserId);

                            // The heading order follows the print-by choice and matches where
                            // LoadData stores the codes: under C, the cost centre goes into the
                            // DEPTNO/DEPTNAME columns and the department into COSTNO/COSTNAME.
                            if (radioBLPrintBy.SelectedValue == "D")
                            {
                                fr.SetValue("FIELD1", "DEPARTMENT");
                                fr.SetValue("FIELD2", "DEPARTMENT DESC");
                                fr.SetValue("FIELD3", "COSTCENTRE");
                                fr.SetValue("FIELD4", "COSTCENTRE DESC");
                            }
                            else if (radioBLPrintBy.SelectedValue == "C")
                            {
                                fr.SetValue("FIELD1", "COSTCENTRE");
                                fr.SetValue("FIELD2", "COSTCENTRE DESC");
                                fr.SetValue("FIELD3", "DEPARTMENT");
                                fr.SetValue("FIELD4", "DEPARTMENT DESC");
                            }
                            // In detail mode, gives the real value columns in header row 7 a solid
                            // fill and a #,###,##0.00 number format. The columns start at 16
                            // (FlexCel counts from 1) and one is styled per real column, so an
                            // iTTRowCount of 20 styles columns 16 to 35 and leaves the padded ones
                            // as the template has them.
                            if (!this.chkSummary.Checked)
                            {
                                TFlxFormat xlsCellFormat = xls.GetDefaultFormat;
                                TFlxPatternStyle pattern = FlexCel.Core.TFlxPatternStyle.Solid;
                                // Fill colour given as RGB components 217, 225, 242.
                                Color bg = Color.FromArgb(217, 225, 242);
                                xlsCellFormat.Format = "#,###,##0.00";
                                xlsCellFormat.FillPattern = new TFlxFillPattern { Pattern = pattern, FgColor = bg };
                                if (iTTRowCount < 151)
                                {
                                    for (int c = 0; c < iTTRowCount; c++)
                                    {
                                        xls.SetCellFormat(7, c + 16, xls.AddFormat(xlsCellFormat));
                                    }
                                }
                            }
                            // Run fills the opened template in place from the registered tables
                            // and values, and the same XlsFile object is returned for ExportReport
                            // to save.
                            fr.Run(xls);
                            return xls;
                        }
                        else
                        {
                            MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Info, "No data generated.");
                            return null;
                        }
                    }
                }
                else
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Info, "Invalid file path for template!");
                    return null;
                }
            }
            catch(Exception ex)
            {
                // Out-of-memory is detected by searching the exception message for the type name;
                // a collection is forced and the user is asked for a shorter range. Any other
                // error shows its message as it is, and both paths return null.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBoxPayroll(Page, MessageIcon.Error, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Builds the report tables. HeaderTable holds one heading per value column. PayrollTable
        /// holds one row per employee, or per department or cost centre in summary mode, with
        /// columns Alw1 to Alw150. TotalTable, detail only, holds one row of sums per group. GTotal
        /// holds grand totals. Row k of dtHeader, row k of dtEmpList and column Alw(k+1) describe
        /// the same value: dtHeader keeps the printed heading and dtEmpList the pay code or key
        /// used to fetch the amount.
        /// </summary>
        private DataSet LoadData()
        {
            this.OpenDB();

            string xQuery = string.Empty;
            string uQuery = string.Empty;
            string wQuery = string.Empty;

            // Optional SQL fragments appended after the WHERE clauses further down: the session
            // filter only when the token carries one, the user query only when sIsQuery is Y, and
            // the wage-hide exclusion only when sIsWageHIde is Q.
            if (!string.IsNullOrEmpty(((EPayrollToken)Session["EPayrollToken"]).XQuery))
            {
                xQuery = EPayrollSession.XQuery + ReportEngine.HideWage();
            }

            if (EPayrollSession.sIsQuery == "Y")
            {
                uQuery = EMSGlobal.UserQuery();
            }

            if (EPayrollSession.sIsWageHIde == "Q")
            {
                // Excludes the employees that match the session WQuery condition by wrapping it in
                // NOT (EMPLOYEE.EMP_NO <> '' ...).
                wQuery = " AND NOT (EMPLOYEE.EMP_NO <> '' " + EPayrollSession.WQuery + ") ";
            }

            DataTable dtHeader = new DataTable();
            DataTable dtPayroll = new DataTable();
            DataTable dtTotal = new DataTable();
            DataTable dtGTotal = new DataTable();
            DataTable dtTable = new DataTable();
            DataTable dtEmpList = new DataTable();

            dtHeader.Clear();
            DataRow dr = null;
            string strSQL = string.Empty;

            // Splits a yyyyMM period code: for 202403, sYear is "2024", sMonth is "03" and
            // lastDays is 31, giving the cutoff '2024-03-31' used in the EMP_PROS queries. A
            // period code that is not six digits breaks this parsing.
            string sYear = this.ddlPeriod.SelectedValue.Substring(0, this.ddlPeriod.SelectedValue.Length - 2);
            string sMonth = this.ddlPeriod.SelectedValue.Remove(0, 4);
            int lastDays = DateTime.DaysInMonth(Int32.Parse(sYear), Int32.Parse(sMonth));

            dtHeader.Columns.Add("HEADER", typeof(string));
            // Cloned so that dtEmpList has the same single HEADER column; it is filled in step
            // with dtHeader but stores pay codes and keys instead of display text.
            dtEmpList = dtHeader.Clone();

            dtPayroll.Columns.Add("DEPTNO", typeof(string));
            dtPayroll.Columns.Add("DEPTNAME", typeof(string));
            dtPayroll.Columns.Add("COSTNO", typeof(string));
            dtPayroll.Columns.Add("COSTNAME", typeof(string));
            dtPayroll.Columns.Add("EMPNO", typeof(string));
            dtPayroll.Columns.Add("EMPNAME", typeof(string));
            dtPayroll.Columns.Add("HDATE", typeof(string));
            dtPayroll.Columns.Add("TDATE", typeof(string));
            dtPayroll.Columns.Add("SECTIONNO", typeof(string));
            dtPayroll.Columns.Add("SECTIONNAME", typeof(string));
            dtPayroll.Columns.Add("NRIC", typeof(string));
            dtPayroll.Columns.Add("OCCU", typeof(string));
            dtPayroll.Columns.Add("OCCUNAME", typeof(string));
            // BSALARY receives the salary from EMP_PROS; PSALARY receives the BASIC amounts
            // actually paid in the period.
            dtPayroll.Columns.Add("BSALARY", typeof(double));
            dtPayroll.Columns.Add("PSALARY", typeof(double));
            dtPayroll.Columns.Add("EIDNO", typeof(string));

            // Group-total layout: the group code, the two salary sums and the same Alw columns as
            // PayrollTable.
            dtTotal.Columns.Add("DEPTNO", typeof(string));
            dtTotal.Columns.Add("BSALARY", typeof(double));
            dtTotal.Columns.Add("PSALARY", typeof(double));

            bool isSuccess;
            // Lists every distinct pay code and transaction type with a non-zero amount for the
            // period, the cycles and the employees, leaving out trial runs and WAGES. With sEmp
            // empty the query is skipped, dtTable stays empty and the fixed fallback columns are
            // used instead.
            if (!string.IsNullOrEmpty(sEmp))
            {
                strSQL = "SELECT DISTINCT PAYCODE, TRANSTYPE FROM P_HTRX WHERE PERIOD = " + this.ddlPeriod.SelectedValue + " AND (AMT_EE <> 0 OR AMT_ER <> 0) AND CYCLE IN ('" + sCycle + "') AND EMPCODE IN (" + sEmp + ") AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL) AND TRANSTYPE != 'WAGES'";

                isSuccess = DbConn.FillTable(strSQL, false, ref dtTable);
                if (isSuccess == false)
                {
                    // A failed fill throws with the connection's error text, and CreateReport
                    // shows it as a message.
                    throw new Exception(DbConn.ErrMsg);
                }
            }

            // Column counter: each heading added increments i and creates Alw{i} in both
            // PayrollTable and TotalTable. The order of the groups below becomes the column order:
            // absence codes, overtime, shift, rest day, positive allowances, gross wages, negative
            // allowances, then the fixed CPF and levy columns.
            int i = 0;
            if (dtTable.Rows.Count > 0)
            {
                // DataTable.Select picks the absence-type codes from the rows already fetched; for
                // these groups the pay code itself is used both as heading and as key.
                DataRow[] findArrRow = dtTable.Select("TRANSTYPE IN ('NPL_DAY','NPL_HOUR','ABSENT')");
                if (findArrRow.Length > 0)
                {
                    for (int j = 0; j < findArrRow.Length; j++)
                    {
                        dr = dtHeader.NewRow();
                        dr["HEADER"] = findArrRow[j][0].ToString().Trim();
                        dtHeader.Rows.Add(dr);

                        dr = dtEmpList.NewRow();
                        dr["HEADER"] = findArrRow[j][0].ToString().Trim();
                        dtEmpList.Rows.Add(dr);

                        i++;
                        dtPayroll.Columns.Add("Alw" + i.ToString(), typeof(double));
                        dtTotal.Columns.Add("Alw" + i.ToString(), typeof(double));
                    }
                }

                findArrRow = dtTable.Select("TRANSTYPE IN ('OVERTIME')");
                if (findArrRow.Length > 0)
                {
                    for (int j = 0; j < findArrRow.Length; j++)
                    {
                        dr = dtHeader.NewRow();
                        dr["HEADER"] = findArrRow[j][0].ToString().Trim();
                        dtHeader.Rows.Add(dr);

                        dr = dtEmpList.NewRow();
                        dr["HEADER"] = findArrRow[j][0].ToString().Trim();
                        dtEmpList.Rows.Add(dr);

                        i++;
                        dtPayroll.Columns.Add("Alw" + i.ToString(), typeof(double));
                        dtTotal.Columns.Add("Alw" + i.ToString(), typeof(double));
                    }
                }

                findArrRow = dtTable.Select("TRANSTYPE IN ('SHIFT')");
                if (findArrRow.Length > 0)
                {
                    for (int j = 0; j < findArrRow.Length; j++)
                    {
                        dr = dtHeader.NewRow();
                        dr["HEADER"] = findArrRow[j][0].ToString().Trim();
                        dtHeader.Rows.Add(dr);

                        dr = dtEmpList.NewRow();
                        dr["HEADER"] = findArrRow[j][0].ToString().Trim();
                        dtEmpList.Rows.Add(dr);

                        i++;
                        dtPayroll.Columns.Add("Alw" + i.ToString(), typeof(double));
                        dtTotal.Columns.Add("Alw" + i.ToString(), typeof(double));
                    }
                }

                findArrRow = dtTable.Select("TRANSTYPE IN ('RESTDAY')");
                if (findArrRow.Length > 0)
                {
                    for (int j = 0; j < findArrRow.Length; j++)
                    {
                        dr = dtHeader.NewRow();
                        dr["HEADER"] = findArrRow[j][0].ToString().Trim();
                        dtHeader.Rows.Add(dr);

                        dr = dtEmpList.NewRow();
                        dr["HEADER"] = findArrRow[j][0].ToString().Trim();
                        dtEmpList.Rows.Add(dr);

                        i++;
                        dtPayroll.Columns.Add("Alw" + i.ToString(), typeof(double));
                        dtTotal.Columns.Add("Alw" + i.ToString(), typeof(double));
                    }
                }

                // Positive allowance codes, joined to ALLOWNCE for the period's year (the first
                // four characters of the period) and ordered by description, with PCB left out.
                strSQL = "SELECT DISTINCT P_HTRX.PAYCODE, TRANSTYPE, ALLOWNCE.[DESC] FROM P_HTRX"
                    + @"
 INNER JOIN dbo.ALLOWNCE ON ALLOWNCE.ALLOW_CODE = P_HTRX.PAYCODE AND YEAR = " + this.ddlPeriod.SelectedValue.Substring(0, 4)
                    + @"
 WHERE PERIOD = " + this.ddlPeriod.SelectedValue + " AND(AMT_EE <> 0 OR AMT_ER <> 0)"
 + @"
 AND CYCLE IN('" + sCycle + @"') AND EMPCODE IN (" + sEmp + @") 
 AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL) AND TRANSTYPE != 'WAGES'"
 + @"
 AND TRANSTYPE IN ('ALLOW') AND (AMT_EE >= 0) AND P_HTRX.PAYCODE <> 'PCB'"
 + @"
 ORDER BY ALLOWNCE.[DESC]";

                // The result is placed in DbConn.dbDataSet under FindAlwCode and removed after the
                // loop, so the later queries reuse names in a dataset that no longer holds them.
                isSuccess = DbConn.OpenTable(strSQL, false, "FindAlwCode");
                if (isSuccess == false)
                {
                    this.ErrMsg = DbConn.ErrMsg;
                }

                if (DbConn.dbDataSet.Tables["FindAlwCode"].Rows.Count > 0)
                {
                    for (int j = 0; j < DbConn.dbDataSet.Tables["FindAlwCode"].Rows.Count; j++)
                    {
                        DataRow aDr = DbConn.dbDataSet.Tables["FindAlwCode"].Rows[j];

                        string headerColumn = string.Empty;

                        // Looks up the description for each code. If a description is found and
                        // non-empty it becomes the heading; otherwise the pay code is shown.
                        // dtEmpList always gets the code, because the value queries match on
                        // PAYCODE.
                        strSQL = "SELECT [DESC] FROM ALLOWNCE WHERE ALLOW_CODE = '" + aDr["PAYCODE"].ToString().Trim().Replace("'", "''") + "' AND YEAR = " + this.ddlPeriod.SelectedValue.Substring(0, 4) + "";
                        isSuccess = DbConn.OpenTable(strSQL, false, "FindAlwDesc");
                        if (isSuccess == false)
                        {
                            this.ErrMsg = DbConn.ErrMsg;
                        }
                        if (DbConn.dbDataSet.Tables["FindAlwDesc"].Rows.Count > 0)
                        {
                            if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["FindAlwDesc"].Rows[0]["DESC"].ToString().Trim()))
                            {
                                headerColumn = DbConn.dbDataSet.Tables["FindAlwDesc"].Rows[0]["DESC"].ToString().Trim();
                            }
                            else
                            {
                                headerColumn = aDr["PAYCODE"].ToString().Trim();
                            }
                        }
                        else
                        {
                            headerColumn = aDr["PAYCODE"].ToString().Trim();
                        }

                        dr = dtHeader.NewRow();
                        dr["HEADER"] = headerColumn;
                        dtHeader.Rows.Add(dr);

                        dr = dtEmpList.NewRow();
                        dr["HEADER"] = aDr["PAYCODE"].ToString().Trim();
                        dtEmpList.Rows.Add(dr);

                        i++;
                        dtPayroll.Columns.Add("Alw" + i.ToString(), typeof(double));
                        dtTotal.Columns.Add("Alw" + i.ToString(), typeof(double));
                        // FindAlwDesc is removed on each pass so that the next code's lookup can
                        // be opened under the same name.
                        DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["FindAlwDesc"]);
                    }
                }

                DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["FindAlwCode"]);

                // GROSS WAGES sits between the earnings and the deductions; its key GROSS_WAGE is
                // later used directly as a PAYCODE.
                dr = dtHeader.NewRow();
                dr["HEADER"] = "GROSS WAGES";
                dtHeader.Rows.Add(dr);

                dr = dtEmpList.NewRow();
                dr["HEADER"] = "GROSS_WAGE";
                dtEmpList.Rows.Add(dr);

                i++;
                dtPayroll.Columns.Add("Alw" + i.ToString(), typeof(double));
                dtTotal.Columns.Add("Alw" + i.ToString(), typeof(double));

                // Allowance codes with negative employee amounts, that is the deductions, are
                // found the same way but without ordering by description.
                strSQL = "SELECT DISTINCT PAYCODE, TRANSTYPE FROM P_HTRX WHERE PERIOD = " + this.ddlPeriod.SelectedValue + " AND(AMT_EE <> 0 OR AMT_ER <> 0) AND CYCLE IN('" + sCycle + "') AND EMPCODE IN (" + sEmp + ") AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL) AND TRANSTYPE != 'WAGES' AND TRANSTYPE IN ('ALLOW') AND (AMT_EE < 0) AND PAYCODE <> 'PCB'";

                isSuccess = DbConn.OpenTable(strSQL, false, "FindDedCode");
                if (isSuccess == false)
                {
                    this.ErrMsg = DbConn.ErrMsg;
                }

                if (DbConn.dbDataSet.Tables["FindDedCode"].Rows.Count > 0)
                {
                    for (int j = 0; j < DbConn.dbDataSet.Tables["FindDedCode"].Rows.Count; j++)
                    {
                        DataRow aDr = DbConn.dbDataSet.Tables["FindDedCode"].Rows[j];

                        string headerColumn = string.Empty;

                        strSQL = "SELECT [DESC] FROM ALLOWNCE WHERE ALLOW_CODE = '" + aDr["PAYCODE"].ToString().Trim().Replace("'", "''") + "' AND YEAR = " + this.ddlPeriod.SelectedValue.Substring(0, 4) + "";
                        isSuccess = DbConn.OpenTable(strSQL, false, "FindAlwDesc");
                        if (isSuccess == false)
                        {
                            this.ErrMsg = DbConn.ErrMsg;
                        }
                        if (DbConn.dbDataSet.Tables["FindAlwDesc"].Rows.Count > 0)
                        {
                            if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["FindAlwDesc"].Rows[0]["DESC"].ToString().Trim()))
                            {
                                headerColumn = DbConn.dbDataSet.Tables["FindAlwDesc"].Rows[0]["DESC"].ToString().Trim();
                            }
                            else
                            {
                                headerColumn = aDr["PAYCODE"].ToString().Trim();
                            }
                        }
                        else
                        {
                            headerColumn = aDr["PAYCODE"].ToString().Trim();
                        }

                        dr = dtHeader.NewRow();
                        dr["HEADER"] = headerColumn;
                        dtHeader.Rows.Add(dr);

                        dr = dtEmpList.NewRow();
                        dr["HEADER"] = aDr["PAYCODE"].ToString().Trim();
                        dtEmpList.Rows.Add(dr);

                        i++;
                        dtPayroll.Columns.Add("Alw" + i.ToString(), typeof(double));
                        dtTotal.Columns.Add("Alw" + i.ToString(), typeof(double));
                        DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["FindAlwDesc"]);
                    }
                }

                DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["FindDedCode"]);

                // Fixed trailing columns in order: employee CPF, nett wages, FWL, SDF, employer
                // CPF, total CPF, CPF ordinary wages, CPF additional wages and CPF wages. Their
                // keys are translated in the value loop (for example CPF_EMP_1 to pay code
                // CPFEMP), and the ordinary and additional wage columns are read from YTDEMPL.
                dr = dtHeader.NewRow();
                dr["HEADER"] = "EMPLOYEE CPF";
                dtHeader.Rows.Add(dr);

                dr = dtEmpList.NewRow();
                dr["HEADER"] = "CPF_EMP_1";
                dtEmpList.Rows.Add(dr);

                i++;
                dtPayroll.Columns.Add("Alw" + i.ToString(), typeof(double));
                dtTotal.Columns.Add("Alw" + i.ToString(), typeof(double));

                dr = dtHeader.NewRow();
                dr["HEADER"] = "NETT WAGES";
                dtHeader.Rows.Add(dr);

                dr = dtEmpList.NewRow();
                dr["HEADER"] = "NETT_WAGE";
                dtEmpList.Rows.Add(dr);

                i++;
                dtPayroll.Columns.Add("Alw" + i.ToString(), typeof(double));
                dtTotal.Columns.Add("Alw" + i.ToString(), typeof(double));

                dr = dtHeader.NewRow();
                dr["HEADER"] = "FWL";
                dtHeader.Rows.Add(dr);

                dr = dtEmpList.NewRow();
                dr["HEADER"] = "FWL";
                dtEmpList.Rows.Add(dr);

                i++;
                dtPayroll.Columns.Add("Alw" + i.ToString(), typeof(double));
                dtTotal.Columns.Add("Alw" + i.ToString(), typeof(double));

                dr = dtHeader.NewRow();
                dr["HEADER"] = "SDF";
                dtHeader.Rows.Add(dr);

                dr = dtEmpList.NewRow();
                dr["HEADER"] = "SDF";
                dtEmpList.Rows.Add(dr);

                i++;
                dtPayroll.Columns.Add("Alw" + i.ToString(), typeof(double));
                dtTotal.Columns.Add("Alw" + i.ToString(), typeof(double));

                dr = dtHeader.NewRow();
                dr["HEADER"] = "EMPLOYER CPF";
                dtHeader.Rows.Add(dr);

                dr = dtEmpList.NewRow();
                dr["HEADER"] = "CPF_EMP_2";
                dtEmpList.Rows.Add(dr);

                i++;
                dtPayroll.Columns.Add("Alw" + i.ToString(), typeof(double));
                dtTotal.Columns.Add("Alw" + i.ToString(), typeof(double));

                dr = dtHeader.NewRow();
                dr["HEADER"] = "TOTAL CPF";
                dtHeader.Rows.Add(dr);

                dr = dtEmpList.NewRow();
                dr["HEADER"] = "TOTAL_CPF";
                dtEmpList.Rows.Add(dr);

                i++;
                dtPayroll.Columns.Add("Alw" + i.ToString(), typeof(double));
                dtTotal.Columns.Add("Alw" + i.ToString(), typeof(double));

                dr = dtHeader.NewRow();
                dr["HEADER"] = "CPF ORDINARY WAGES";
                dtHeader.Rows.Add(dr);

                dr = dtEmpList.NewRow();
                dr["HEADER"] = "CPFOWWAGE";
                dtEmpList.Rows.Add(dr);

                i++;
                dtPayroll.Columns.Add("Alw" + i.ToString(), typeof(double));
                dtTotal.Columns.Add("Alw" + i.ToString(), typeof(double));

                dr = dtHeader.NewRow();
                dr["HEADER"] = "CPF ADDITIONAL WAGES";
                dtHeader.Rows.Add(dr);

                dr = dtEmpList.NewRow();
                dr["HEADER"] = "CPFAWWAGE";
                dtEmpList.Rows.Add(dr);

                i++;
                dtPayroll.Columns.Add("Alw" + i.ToString(), typeof(double));
                dtTotal.Columns.Add("Alw" + i.ToString(), typeof(double));

                dr = dtHeader.NewRow();
                dr["HEADER"] = "CPF WAGES";
                dtHeader.Rows.Add(dr);

                dr = dtEmpList.NewRow();
                dr["HEADER"] = "CPF_WAGES";
                dtEmpList.Rows.Add(dr);

                i++;
                dtPayroll.Columns.Add("Alw" + i.ToString(), typeof(double));
                dtTotal.Columns.Add("Alw" + i.ToString(), typeof(double));
            }
            else
            {
                dr = dtHeader.NewRow();
                dr["HEADER"] = "GROSS WAGE";
                dtHeader.Rows.Add(dr);

                dr = dtEmpList.NewRow();
                dr["HEADER"] = "GROSS_WAGE";
                dtEmpList.Rows.Add(dr);

                i++;
                dtPayroll.Columns.Add("Alw" + i.ToString(), typeof(double));
                dtTotal.Columns.Add("Alw" + i.ToString(), typeof(double));

                dr = dtHeader.NewRow();
                dr["HEADER"] = "EMPLOYEE CPF";
                dtHeader.Rows.Add(dr);

                dr = dtEmpList.NewRow();
                dr["HEADER"] = "CPF_EMP_1";
                dtEmpList.Rows.Add(dr);

                i++;
                dtPayroll.Columns.Add("Alw" + i.ToString(), typeof(double));
                dtTotal.Columns.Add("Alw" + i.ToString(), typeof(double));

                dr = dtHeader.NewRow();
                dr["HEADER"] = "NETT WAGES";
                dtHeader.Rows.Add(dr);

                dr = dtEmpList.NewRow();
                dr["HEADER"] = "NETT_WAGE";
                dtEmpList.Rows.Add(dr);

                i++;
                dtPayroll.Columns.Add("Alw" + i.ToString(), typeof(double));
                dtTotal.Columns.Add("Alw" + i.ToString(), typeof(double));

                dr = dtHeader.NewRow();
                dr["HEADER"] = "EMPLOYER CPF";
                dtHeader.Rows.Add(dr);

                dr = dtEmpList.NewRow();
                dr["HEADER"] = "CPF_EMP_2";
                dtEmpList.Rows.Add(dr);

                i++;
                dtPayroll.Columns.Add("Alw" + i.ToString(), typeof(double));
                dtTotal.Columns.Add("Alw" + i.ToString(), typeof(double));

                dr = dtHeader.NewRow();
                dr["HEADER"] = "SDF";
                dtHeader.Rows.Add(dr);

                dr = dtEmpList.NewRow();
                dr["HEADER"] = "SDF";
                dtEmpList.Rows.Add(dr);

                i++;
                dtPayroll.Columns.Add("Alw" + i.ToString(), typeof(double));
                dtTotal.Columns.Add("Alw" + i.ToString(), typeof(double));

                dr = dtHeader.NewRow();
                dr["HEADER"] = "FWL";
                dtHeader.Rows.Add(dr);

                dr = dtEmpList.NewRow();
                dr["HEADER"] = "FWL";
                dtEmpList.Rows.Add(dr);

                i++;
                dtPayroll.Columns.Add("Alw" + i.ToString(), typeof(double));
                dtTotal.Columns.Add("Alw" + i.ToString(), typeof(double));

                dr = dtHeader.NewRow();
                dr["HEADER"] = "PMBS";
                dtHeader.Rows.Add(dr);

                dr = dtEmpList.NewRow();
                dr["HEADER"] = "PMBS";
                dtEmpList.Rows.Add(dr);

                i++;
                dtPayroll.Columns.Add("Alw" + i.ToString(), typeof(double));
                dtTotal.Columns.Add("Alw" + i.ToString(), typeof(double));
            }

            // Records the real column count before padding; for example 4 absence and overtime
            // codes, 10 allowances, gross, 3 deductions and the 9 fixed columns give 27.
            iTTRowCount = i;

            // Pads both tables up to Alw150 so that the template can refer to a fixed column set.
            // With i at 27, the loop runs j from 27 to 149 and adds Alw28 to Alw150; at 150 or
            // more nothing is added.
            if (i < 151)
            {
                for (int j = i; j < 150; j++)
                {
                    i++;
                    dtPayroll.Columns.Add("Alw" + i.ToString(), typeof(double));
                    dtTotal.Columns.Add("Alw" + i.ToString(), typeof(double));
                }
            }

            // HeaderTable goes into the shared dataset now, with one row per real column, in the
            // same order as the Alw columns.
            dtHeader.TableName = "HeaderTable";
            DbConn.dbDataSet.Tables.Add(dtHeader);
                     

            // Real data path: the next step builds one source row per employee (detail) or per
            // group (summary), then fills every real column for it.
            if (dtTable.Rows.Count > 0)
            {
                // dtTable is reused for the employee or group rows, replacing the pay code list,
                // which is no longer needed because dtEmpList holds the codes.
                dtTable = new DataTable();

                double totalBSalary = 0;
                double totalPSalary = 0;
                string empList = string.Empty;

                if (!this.chkSummary.Checked)
                {
                    string groupBy = string.Empty;

                    // Despite its name, this is the ORDER BY clause: rows are sorted by department
                    // or cost centre and then by employee, so that each group's employees come out
                    // together.
                    if (radioBLPrintBy.SelectedValue == "D")
                    {
                        groupBy = "ORDER BY EMP_PROS.DEPARTMENT,EMPLOYEE.EMP_NO";
                    }
                    else if (radioBLPrintBy.SelectedValue == "C")
                    {
                        groupBy = "ORDER BY EMP_PROS.COST_CENTRE,EMPLOYEE.EMP_NO";
                    }

                    // Detail source: for each employee, the EMP_PROS row with the latest effective
                    // date up to the period's last day and the latest update date. It brings
                    // descriptions from CODE (categories DEP, CST, SEC, OCU), and NRIC is NEW_IC
                    // when non-empty, otherwise PASSPORT_NO. The join to P_HTRX keeps employees
                    // with rows in the chosen cycles, and DISTINCT folds repeated join rows.
                    strSQL = "SELECT DISTINCT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, CASE WHEN EMPLOYEE.NEW_IC<> NULL THEN EMPLOYEE.NEW_IC WHEN EMPLOYEE.NEW_IC <> '' THEN EMPLOYEE.NEW_IC ELSE EMPLOYEE.PASSPORT_NO END AS NRIC," +
                        "EMPLOYEE.DEPARTMENT_CODE, EMPLOYEE.COST_CENTRE_CODE, EMPLOYEE.HIRED_DATE, EMPLOYEE.TERMINATION_STATUS, EMPLOYEE.TERMINATION_DATE, EMPLOYEE.IS_SEMI_MTH, PAY_EFFECTIVE_DATE," +
                        "EMP_PROS.DEPARTMENT, EMP_PROS.COST_CENTRE, EMP_PROS.SECTION, EMP_PROS.OCCUPATION," +
                        "(SELECT[DESC] FROM CODE WHERE CATEGORY = 'DEP' AND CODE = EMP_PROS.DEPARTMENT) AS DEPARTMENT_DESC, (SELECT[DESC] FROM CODE WHERE CATEGORY = 'CST' AND CODE = EMP_PROS.COST_CENTRE) AS COST_CENTRE_DESC," +
                        "(SELECT[DESC] FROM CODE WHERE CATEGORY = 'SEC' AND CODE = EMP_PROS.SECTION) AS SECTION_DESC,(SELECT[DESC] FROM CODE WHERE CATEGORY = 'OCU' AND CODE = EMP_PROS.OCCUPATION) AS OCCUPATION_DESC," +
                        "EMP_PROS.NEW_SALARY FROM EMPLOYEE INNER JOIN EMP_PROS ON EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO" +
                        " INNER JOIN P_HTRX ON P_HTRX.EMPCODE = EMPLOYEE.EMP_NO" +
                        " WHERE PAY_EFFECTIVE_DATE IN" +
                        " (SELECT MAX(PAY_EFFECTIVE_DATE) FROM EMP_PROS WHERE EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO AND PAY_EFFECTIVE_DATE <= '" + sYear + "-" + sMonth + "-" + lastDays.ToString() + @"')
 AND EMP_PROS.LASTUPDATEDATE IN(SELECT MAX(LASTUPDATEDATE) FROM EMP_PROS WHERE EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO AND PAY_EFFECTIVE_DATE <= '" + sYear + "-" + sMonth + "-" + lastDays.ToString() + @"')
 AND CYCLE IN('" + sCycle + "') AND EMPLOYEE.EMP_NO IN (" + sEmp + ") " + xQuery + uQuery + wQuery + groupBy + "";
                }
                else
                {
                    // Summary first collects the employees that have transactions in the period
                    // and cycles, and joins them into empList, for example 'A01' ,'A02'.
                    strSQL = "SELECT DISTINCT EMPCODE FROM P_HTRX WHERE CYCLE IN('" + sCycle + "') AND EMPCODE IN (" + sEmp + ")  AND PERIOD = '" + this.ddlPeriod.SelectedValue + "' ORDER BY EMPCODE";

                    isSuccess = DbConn.OpenTable(strSQL, false, "NewSummaryEmp");
                    if (isSuccess == false)
                    {
                        this.ErrMsg = DbConn.ErrMsg;
                    }

                    if (DbConn.dbDataSet.Tables["NewSummaryEmp"].Rows.Count > 0)
                    {
                        for (int x = 0; x < DbConn.dbDataSet.Tables["NewSummaryEmp"].Rows.Count; x++)
                        {
                            empList = empList + "'" + DbConn.dbDataSet.Tables["NewSummaryEmp"].Rows[x]["EMPCODE"].ToString().Trim().Replace("'", "''");
                            if (x != (DbConn.dbDataSet.Tables["NewSummaryEmp"].Rows.Count - 1))
                            {
                                empList = empList + "' ,";
                            }
                            else
                            {
                                empList = empList + "'";
                            }
                        }

                        DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["NewSummaryEmp"]);
                    }

                    if (radioBLPrintBy.SelectedValue == "D")
                    {
                        // Summary source by department: one row per department with
                        // SUM(NEW_SALARY) taken over each employee's latest EMP_PROS row, selected
                        // by effective date, highest ID and latest update date. The cost-centre
                        // query below does the same, keyed on COST_CENTRE.
                        strSQL = "SELECT DISTINCT EMP_PROS.DEPARTMENT AS DEPARTMENT_CODE, (SELECT[DESC] FROM CODE WHERE CATEGORY = 'DEP' AND CODE = EMP_PROS.DEPARTMENT) AS DEPARTMENT_NAME, SUM(NEW_SALARY) AS NEW_SALARY" +
                            " FROM EMPLOYEE INNER JOIN EMP_PROS ON EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO" +
                            " WHERE PAY_EFFECTIVE_DATE IN" +
                            " (SELECT MAX(PAY_EFFECTIVE_DATE) FROM EMP_PROS WHERE EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO AND PAY_EFFECTIVE_DATE <= '" + sYear + "-" + sMonth + "-" + lastDays.ToString() + @"')
 AND EMP_PROS.ID IN (SELECT MAX(EMP_PROS.ID) FROM EMP_PROS WHERE EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO AND PAY_EFFECTIVE_DATE <= '" + sYear + "-" + sMonth + "-" + lastDays.ToString() + @"')
 AND EMP_PROS.LASTUPDATEDATE IN(SELECT MAX(LASTUPDATEDATE) FROM EMP_PROS WHERE EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO AND PAY_EFFECTIVE_DATE <= '" + sYear + "-" + sMonth + "-" + lastDays.ToString() + @"')
 AND EMPLOYEE.EMP_NO IN (" + empList + ") " + xQuery + uQuery + wQuery + " GROUP BY EMP_PROS.DEPARTMENT ORDER BY EMP_PROS.DEPARTMENT";
                    }
                    else if (radioBLPrintBy.SelectedValue == "C")
                    {
                        strSQL = "SELECT DISTINCT EMP_PROS.COST_CENTRE AS COST_CENTRE_CODE, (SELECT[DESC] FROM CODE WHERE CATEGORY = 'CST' AND CODE = EMP_PROS.COST_CENTRE) AS COST_CENTRE_NAME, SUM(NEW_SALARY) AS NEW_SALARY" +
 " FROM EMPLOYEE INNER JOIN EMP_PROS ON EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO" +
 " WHERE PAY_EFFECTIVE_DATE IN" +
 " (SELECT MAX(PAY_EFFECTIVE_DATE) FROM EMP_PROS WHERE EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO AND PAY_EFFECTIVE_DATE <= '" + sYear + "-" + sMonth + "-" + lastDays.ToString() + @"')
 AND EMP_PROS.LASTUPDATEDATE IN(SELECT MAX(LASTUPDATEDATE) FROM EMP_PROS WHERE EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO AND PAY_EFFECTIVE_DATE <= '" + sYear + "-" + sMonth + "-" + lastDays.ToString() + @"') AND" +
 " EMP_PROS.ID IN (SELECT MAX(EMP_PROS.ID) FROM EMP_PROS WHERE EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO AND PAY_EFFECTIVE_DATE <= '" + sYear + "-" + sMonth + "-" + lastDays.ToString() + @"')" +
 " AND EMPLOYEE.EMP_NO IN (" + empList + ") " + xQuery + uQuery + wQuery + " GROUP BY EMP_PROS.COST_CENTRE ORDER BY EMP_PROS.COST_CENTRE";
                    }
                }
                

                isSuccess = DbConn.FillTable(strSQL, false, ref dtTable);
                if (isSuccess == false)
                {
                    throw new Exception(DbConn.ErrMsg);
                }

                // One pass per source row: an employee in detail mode, a department or cost centre
                // in summary mode.
                for (int j = 0; j < dtTable.Rows.Count; j++)
                {
                    bool toRun = false;

                    // In detail mode, employees with no P_HTRX row for the period and cycles are
                    // skipped (toRun true means skip); summary rows are never skipped here.
                    if(!this.chkSummary.Checked)
                    { 
                        strSQL = "SELECT * FROM P_HTRX WHERE CYCLE IN('" + sCycle + "') AND EMPCODE = '" + dtTable.Rows[j]["EMP_NO"].ToString().Trim().Replace("'", "''") + "' AND PERIOD = '" + this.ddlPeriod.SelectedValue + "'";
                        isSuccess = DbConn.OpenTable(strSQL, false, "FindEmptyRecord");
                        if (isSuccess == false)
                        {
                            this.ErrMsg = DbConn.ErrMsg;
                        }
                        if (DbConn.dbDataSet.Tables["FindEmptyRecord"].Rows.Count == 0)
                        {
                            toRun = true;
                        }

                        DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["FindEmptyRecord"]);
                    }

                    DateTime header = new DateTime();
                    DateTime foooter = new DateTime();

                    if (!toRun)
                    {
                        dr = dtPayroll.NewRow();

                        if (!this.chkSummary.Checked)
                        {

                            dr["EMPNO"] = dtTable.Rows[j]["EMP_NO"].ToString().Trim();
                            dr["EMPNAME"] = dtTable.Rows[j]["EMP_NAME"].ToString().Trim();
                            dr["NRIC"] = dtTable.Rows[j]["NRIC"].ToString().Trim();
                            // Under C, the cost centre is stored in DEPTNO/DEPTNAME and the
                            // department in COSTNO/COSTNAME, so DEPTNO holds the print-by key in
                            // both modes; the TotalTable lookup at the group-total step depends on
                            // this.
                            if (radioBLPrintBy.SelectedValue == "D")
                            {
                                dr["DEPTNO"] = dtTable.Rows[j]["DEPARTMENT"].ToString().Trim();
                                dr["DEPTNAME"] = dtTable.Rows[j]["DEPARTMENT_DESC"].ToString().Trim();
                                dr["COSTNO"] = dtTable.Rows[j]["COST_CENTRE"].ToString().Trim();
                                dr["COSTNAME"] = dtTable.Rows[j]["COST_CENTRE_DESC"].ToString().Trim();
                            }
                            else if (radioBLPrintBy.SelectedValue == "C")
                            {
                                dr["DEPTNO"] = dtTable.Rows[j]["COST_CENTRE"].ToString().Trim();
                                dr["DEPTNAME"] = dtTable.Rows[j]["COST_CENTRE_DESC"].ToString().Trim();
                                dr["COSTNO"] = dtTable.Rows[j]["DEPARTMENT"].ToString().Trim();
                                dr["COSTNAME"] = dtTable.Rows[j]["DEPARTMENT_DESC"].ToString().Trim();
                            }

                            dr["SECTIONNO"] = dtTable.Rows[j]["SECTION"].ToString().Trim();
                            dr["SECTIONNAME"] = dtTable.Rows[j]["SECTION_DESC"].ToString().Trim();
                            dr["OCCU"] = dtTable.Rows[j]["OCCUPATION"].ToString().Trim();
                            dr["OCCUNAME"] = dtTable.Rows[j]["OCCUPATION_DESC"].ToString().Trim();

                            if(!string.IsNullOrEmpty(dtTable.Rows[j]["HIRED_DATE"].ToString().Trim()))
                            {
                                // Hire and termination dates are reparsed from their string form
                                // and written as dd/MM/yyyy text; empty values leave the cells
                                // blank.
                                header = Convert.ToDateTime(dtTable.Rows[j]["HIRED_DATE"].ToString().Trim());
                                dr["HDATE"] = header.ToString("dd/MM/yyyy");
                            }

                            if (!string.IsNullOrEmpty(dtTable.Rows[j]["TERMINATION_DATE"].ToString().Trim()))
                            {
                                foooter = Convert.ToDateTime(dtTable.Rows[j]["TERMINATION_DATE"].ToString().Trim());
                                dr["TDATE"] = foooter.ToString("dd/MM/yyyy");
                            }

                            // The EIDNO column takes CHAR2 from the first EMPMISC row for the
                            // employee, if that value is non-empty.
                            strSQL = "SELECT CHAR2 FROM EMPMISC WHERE EMP_NO='" + dtTable.Rows[j]["EMP_NO"].ToString().Trim().Replace("'", "''") + "'";
                            isSuccess = DbConn.OpenTable(strSQL, false, "FindEIDNo");
                            if (isSuccess == false)
                            {
                                this.ErrMsg = DbConn.ErrMsg;
                            }
                            if (DbConn.dbDataSet.Tables["FindEIDNo"].Rows.Count > 0)
                            {
                                if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["FindEIDNo"].Rows[0]["CHAR2"].ToString().Trim()))
                                {
                                    dr["EIDNO"] = DbConn.dbDataSet.Tables["FindEIDNo"].Rows[0]["CHAR2"].ToString().Trim();
                                }
                            }
                            DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["FindEIDNo"]);
                        }
                        else
                        {
                            if (radioBLPrintBy.SelectedValue == "D")
                            {
                                dr["DEPTNO"] = dtTable.Rows[j]["DEPARTMENT_CODE"].ToString().Trim();
                                dr["DEPTNAME"] = dtTable.Rows[j]["DEPARTMENT_NAME"].ToString().Trim();
                            }
                            else if (radioBLPrintBy.SelectedValue == "C")
                            {
                                dr["DEPTNO"] = dtTable.Rows[j]["COST_CENTRE_CODE"].ToString().Trim();
                                dr["DEPTNAME"] = dtTable.Rows[j]["COST_CENTRE_NAME"].ToString().Trim();
                            }
                        }

                        // The salary is rounded to 2 decimals; when NEW_SALARY is empty, BSALARY
                        // stays DBNull, and the total loops treat DBNull as 0.
                        if (!string.IsNullOrEmpty(dtTable.Rows[j]["NEW_SALARY"].ToString().Trim()))
                        {
                            dr["BSALARY"] = Math.Round(Convert.ToDouble(dtTable.Rows[j]["NEW_SALARY"].ToString().Trim()), 2);
                        }

                        if (!this.chkSummary.Checked)
                        {
                            // Detail paid salary: BASIC rows grouped by PAYCODE and AMT_EE, so
                            // there is one row per distinct amount, and the row-0 amount is used
                            // below.
                            strSQL = "SELECT PAYCODE, AMT_EE FROM P_HTRX WHERE PERIOD = " + this.ddlPeriod.SelectedValue + " AND EMPCODE = '" + dtTable.Rows[j]["EMP_NO"].ToString().Trim().Replace("'", "''") + "' AND (AMT_EE <> 0 OR AMT_ER <> 0) AND CYCLE IN ('" + sCycle + "') AND (TRIAL_RUN<> 'T' OR TRIAL_RUN IS NULL) AND PAYCODE = 'BASIC' GROUP BY PAYCODE, AMT_EE";
                        }
                        else
                        {
                            if (radioBLPrintBy.SelectedValue == "D")
                            {

                                // Finds the employees in empList whose latest effective EMP_PROS
                                // row belongs to this department or cost centre, and joins them
                                // into psEmpList. With none found, psEmpList is '' so that the IN
                                // clause matches nothing and PSALARY becomes 0.
                                strSQL = "SELECT EMP_PROS.EMP_NO FROM EMPLOYEE INNER JOIN EMP_PROS ON EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO" +
" WHERE EMP_PROS.EMP_NO IN (" + empList + ") AND DEPARTMENT = '" + dtTable.Rows[j]["DEPARTMENT_CODE"].ToString().Trim().Replace("'", "''") + "' AND PAY_EFFECTIVE_DATE IN (SELECT MAX(PAY_EFFECTIVE_DATE)" +
" FROM EMP_PROS WHERE EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO AND PAY_EFFECTIVE_DATE <= '" + sYear + "-" + sMonth + "-" + lastDays.ToString() + "')";
                            }
                            else if (radioBLPrintBy.SelectedValue == "C")
                            {
                                strSQL = "SELECT EMP_PROS.EMP_NO FROM EMPLOYEE INNER JOIN EMP_PROS ON EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO" +
" WHERE EMP_PROS.EMP_NO IN (" + empList + ") AND COST_CENTRE = '" + dtTable.Rows[j]["COST_CENTRE_CODE"].ToString().Trim().Replace("'", "''") + "' AND PAY_EFFECTIVE_DATE IN (SELECT MAX(PAY_EFFECTIVE_DATE)" +
" FROM EMP_PROS WHERE EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO AND PAY_EFFECTIVE_DATE <= '" + sYear + "-" + sMonth + "-" + lastDays.ToString() + "')";
                            }

                            isSuccess = DbConn.OpenTable(strSQL, false, "PSE");
                            if (isSuccess == false)
                            {
                                this.ErrMsg = DbConn.ErrMsg;
                            }

                            string psEmpList = string.Empty;
                            if (DbConn.dbDataSet.Tables["PSE"].Rows.Count > 0)
                            {
                                for (int x = 0; x < DbConn.dbDataSet.Tables["PSE"].Rows.Count; x++)
                                {
                                    psEmpList = psEmpList + "'" + DbConn.dbDataSet.Tables["PSE"].Rows[x]["EMP_NO"].ToString().Trim().Replace("'", "''");
                                    if (x != (DbConn.dbDataSet.Tables["PSE"].Rows.Count - 1))
                                    {
                                        psEmpList = psEmpList + "' ,";
                                    }
                                    else
                                    {
                                        psEmpList = psEmpList + "'";
                                    }
                                }

                                DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["PSE"]);
                            }
                            else
                            { 
                                psEmpList = "''";
                            }

                            if (radioBLPrintBy.SelectedValue == "D")
                            {
                                // Summary paid salary: distinct employee and amount pairs of BASIC
                                // rows for that group's employees, summed in the loop below.
                                strSQL = "SELECT DISTINCT EMPCODE, AMT_EE FROM P_HTRX WHERE PERIOD = " + this.ddlPeriod.SelectedValue + " AND EMPCODE IN (SELECT EMP_PROS.EMP_NO FROM EMPLOYEE INNER JOIN EMP_PROS ON EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO" +
                                " WHERE EMP_PROS.EMP_NO IN (" + psEmpList + ") AND DEPARTMENT = '" + dtTable.Rows[j]["DEPARTMENT_CODE"].ToString().Trim().Replace("'", "''") + "' AND PAY_EFFECTIVE_DATE IN" +
                                "(SELECT MAX(PAY_EFFECTIVE_DATE) FROM EMP_PROS WHERE EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO AND PAY_EFFECTIVE_DATE <= '" + sYear + "-" + sMonth + "-" + lastDays.ToString() + "'))" +
                                " AND (AMT_EE <> 0 OR AMT_ER <> 0) AND CYCLE IN ('" + sCycle + "') AND (TRIAL_RUN<> 'T' OR TRIAL_RUN IS NULL) AND PAYCODE = 'BASIC'";
                            }
                            else if (radioBLPrintBy.SelectedValue == "C")
                            {
                                strSQL = "SELECT DISTINCT EMPCODE, AMT_EE FROM P_HTRX WHERE PERIOD = " + this.ddlPeriod.SelectedValue + " AND EMPCODE IN (SELECT EMP_PROS.EMP_NO FROM EMPLOYEE INNER JOIN EMP_PROS ON EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO" +
                            " WHERE EMP_PROS.EMP_NO IN (" + psEmpList + ") AND COST_CENTRE = '" + dtTable.Rows[j]["COST_CENTRE_CODE"].ToString().Trim().Replace("'", "''") + "' AND PAY_EFFECTIVE_DATE IN" +
                                "(SELECT MAX(PAY_EFFECTIVE_DATE) FROM EMP_PROS WHERE EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO AND PAY_EFFECTIVE_DATE <= '" + sYear + "-" + sMonth + "-" + lastDays.ToString() + "'))" +
                                " AND (AMT_EE <> 0 OR AMT_ER <> 0) AND CYCLE IN ('" + sCycle + "') AND (TRIAL_RUN<> 'T' OR TRIAL_RUN IS NULL) AND PAYCODE = 'BASIC'";
                            }
                        }

                        isSuccess = DbConn.OpenTable(strSQL, false, "PaidSalary");
                        if (isSuccess == false)
                        {
                            this.ErrMsg = DbConn.ErrMsg;
                        }
                        if (DbConn.dbDataSet.Tables["PaidSalary"].Rows.Count > 0)
                        {
                            if (!this.chkSummary.Checked)
                            {
                                if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["PaidSalary"].Rows[0]["AMT_EE"].ToString().Trim()))
                                {
                                    dr["PSALARY"] = Math.Round(Convert.ToDouble(DbConn.dbDataSet.Tables["PaidSalary"].Rows[0]["AMT_EE"].ToString().Trim()),2);
                                }
                                else
                                {
                                    dr["PSALARY"] = 0;
                                }
                            }
                            else
                            { 
                                double psVal = 0;
                                // Adds up the rounded BASIC amounts of the group; for example
                                // 1000.00 and 850.50 give a PSALARY of 1850.50.
                                for (int x = 0; x < DbConn.dbDataSet.Tables["PaidSalary"].Rows.Count; x++)
                                {
                                    if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["PaidSalary"].Rows[x]["AMT_EE"].ToString().Trim()))
                                    {
                                        psVal = psVal+ Math.Round(Convert.ToDouble(DbConn.dbDataSet.Tables["PaidSalary"].Rows[x]["AMT_EE"].ToString().Trim()),2);
                                    }
                                }

                                dr["PSALARY"] = Math.Round(Convert.ToDouble(psVal), 2);
                                totalPSalary = Math.Round(Convert.ToDouble(psVal), 2);
                            }
                        }
                        else
                        {
                            // PSALARY is set on every path (the found amount, 0 or 0.0), so the
                            // total loops can convert it without a DBNull check.
                            dr["PSALARY"] = 0.0;
                        }

                        // PaidSalary is removed so that the next row can open the same name again.
                        DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["PaidSalary"]);

                        // Fills each real column: row x of dtEmpList goes to column ALW(x+1). The
                        // DataRow column indexer falls back to a case-insensitive match, so ALW3
                        // finds the column named Alw3.
                        if (dtEmpList.Rows.Count > 0)
                        {
                            for (int x = 0; x < dtEmpList.Rows.Count; x++)
                            {
                                string colName = string.Empty;

                                // Translates keys into pay codes. CPF_EMP_1, CPF_EMP_2 and
                                // TOTAL_CPF all read pay code CPFEMP, PMBS reads ANLV_BAL and
                                // CPF_WAGES reads CPF_WAGE; every other key, such as GROSS_WAGE,
                                // NETT_WAGE, FWL, SDF or an allowance code, is used as it is.
                                if (dtEmpList.Rows[x]["HEADER"].ToString().Trim() == "CPF_EMP_1" || dtEmpList.Rows[x]["HEADER"].ToString().Trim() == "CPF_EMP_2" || dtEmpList.Rows[x]["HEADER"].ToString().Trim() == "TOTAL_CPF")
                                {
                                    colName = "CPFEMP";
                                }
                                else if (dtEmpList.Rows[x]["HEADER"].ToString().Trim() == "PMBS")
                                {
                                    colName = "ANLV_BAL";
                                }
                                else if (dtEmpList.Rows[x]["HEADER"].ToString().Trim() == "CPF_WAGES")
                                {
                                    colName = "CPF_WAGE";
                                }
                                else
                                {
                                    colName = dtEmpList.Rows[x]["HEADER"].ToString().Trim();
                                }


                                if (!this.chkSummary.Checked)
                                {
                                    // The ordinary and additional CPF wages come from YTDEMPL
                                    // rather than P_HTRX: the ordinary sum is aliased AMT_EE and
                                    // the additional sum AMT_ER, with ISNULL turning no match into
                                    // 0.
                                    if(dtEmpList.Rows[x]["HEADER"].ToString().Trim() == "CPFOWWAGE" || dtEmpList.Rows[x]["HEADER"].ToString().Trim() == "CPFAWWAGE")
                                    {
                                        strSQL = "SELECT ISNULL(SUM(CPFOWWAGE),0) AS AMT_EE, ISNULL(SUM(CPFAWWAGE),0) AS AMT_ER FROM dbo.YTDEMPL WHERE PERIOD = " + this.ddlPeriod.SelectedValue + "AND EMP_CODE = '" + dtTable.Rows[j]["EMP_NO"].ToString().Trim().Replace("'", "''") + "' AND (CPFOWWAGE<>0 OR CPFAWWAGE<>0) AND CYCLE IN ('" + sCycle + "')";
                                    }
                                    else
                                    { 
                                        // Any other key sums the employee's AMT_EE, AMT_ER and
                                        // FAMOUNT_EE for that single pay code in the period and
                                        // cycles, leaving out trial runs.
                                        strSQL = "SELECT PAYCODE,  SUM(AMT_EE) AS AMT_EE, SUM(AMT_ER) AS AMT_ER, SUM(FAMOUNT_EE) AS FAMOUNT_EE FROM P_HTRX WHERE PERIOD = " + this.ddlPeriod.SelectedValue + " AND EMPCODE = '" + dtTable.Rows[j]["EMP_NO"].ToString().Trim().Replace("'", "''") + "' AND (AMT_EE <> 0 OR AMT_ER <> 0) AND CYCLE IN ('" + sCycle + "') AND (TRIAL_RUN<> 'T' OR TRIAL_RUN IS NULL) AND PAYCODE = '" + colName.Replace("'", "''") + "' GROUP BY PAYCODE";
                                    }
                                }
                                else
                                {
                                    if (radioBLPrintBy.SelectedValue == "D")
                                    {
                                        if (dtEmpList.Rows[x]["HEADER"].ToString().Trim() == "CPFOWWAGE" || dtEmpList.Rows[x]["HEADER"].ToString().Trim() == "CPFAWWAGE")
                                        {
                                            strSQL = "SELECT ISNULL(SUM(CPFOWWAGE),0) AS AMT_EE, ISNULL(SUM(CPFAWWAGE),0) AS AMT_ER FROM dbo.YTDEMPL"+
" INNER JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = YTDEMPL.EMP_CODE"+
" WHERE YTDEMPL.PERIOD = " + this.ddlPeriod.SelectedValue + " AND EMPLOYEE.DEPARTMENT_CODE = '"+ dtTable.Rows[j]["DEPARTMENT_CODE"].ToString().Trim().Replace("'", "''")+"'"+
" AND EMP_CODE IN (" + empList + ") AND (CPFOWWAGE<>0 OR CPFAWWAGE<>0) AND YTDEMPL.CYCLE IN ('" + sCycle + "')";
                                        }
                                        else
                                        {
                                            // Summary versions filter P_HTRX on its own DEPARTMENT
                                            // or COSTCENTER column for the group, within the
                                            // summary employee list, and YTDEMPL through a join to
                                            // EMPLOYEE on the department or cost-centre code.
                                            strSQL = "SELECT PAYCODE, SUM(AMT_EE) AS AMT_EE, SUM(AMT_ER) AS AMT_ER, SUM(FAMOUNT_EE) AS FAMOUNT_EE FROM P_HTRX WHERE PERIOD = " + this.ddlPeriod.SelectedValue + " AND DEPARTMENT = '" + dtTable.Rows[j]["DEPARTMENT_CODE"].ToString().Trim().Replace("'", "''") + "' AND (AMT_EE <> 0 OR AMT_ER <> 0)" +
                                " AND CYCLE IN ('" + sCycle + "') AND (TRIAL_RUN<> 'T' OR TRIAL_RUN IS NULL) AND PAYCODE = '" + colName.Replace("'", "''") + "' AND EMPCODE IN (" + empList + ") GROUP BY PAYCODE";
                                        }
                                    }
                                    else if (radioBLPrintBy.SelectedValue == "C")
                                    {
                                        if (dtEmpList.Rows[x]["HEADER"].ToString().Trim() == "CPFOWWAGE" || dtEmpList.Rows[x]["HEADER"].ToString().Trim() == "CPFAWWAGE")
                                        {
                                            strSQL = "SELECT ISNULL(SUM(CPFOWWAGE),0) AS AMT_EE, ISNULL(SUM(CPFAWWAGE),0) AS AMT_ER FROM dbo.YTDEMPL" +
" INNER JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = YTDEMPL.EMP_CODE" +
" WHERE YTDEMPL.PERIOD = " + this.ddlPeriod.SelectedValue + " AND EMPLOYEE.COST_CENTRE_CODE = '" + dtTable.Rows[j]["COST_CENTRE_CODE"].ToString().Trim().Replace("'", "''") + "'" +
" AND EMP_CODE IN (" + empList + ") AND (CPFOWWAGE<>0 OR CPFAWWAGE<>0) AND YTDEMPL.CYCLE IN ('" + sCycle + "')";
                                        }
                                        else
                                        {
                                            strSQL = "SELECT PAYCODE, SUM(AMT_EE) AS AMT_EE, SUM(AMT_ER) AS AMT_ER, SUM(FAMOUNT_EE) AS FAMOUNT_EE FROM P_HTRX WHERE PERIOD = " + this.ddlPeriod.SelectedValue + " AND COSTCENTER = '" + dtTable.Rows[j]["COST_CENTRE_CODE"].ToString().Trim().Replace("'", "''") + "' AND (AMT_EE <> 0 OR AMT_ER <> 0)" +
                                " AND CYCLE IN ('" + sCycle + "') AND (TRIAL_RUN<> 'T' OR TRIAL_RUN IS NULL) AND PAYCODE = '" + colName.Replace("'", "''") + "' AND EMPCODE IN (" + empList + ") GROUP BY PAYCODE";
                                        }
                                    }
                                }
                                

                                isSuccess = DbConn.OpenTable(strSQL, false, "FindPayCode");
                                if (isSuccess == false)
                                {
                                    this.ErrMsg = DbConn.ErrMsg;
                                }

                                if (DbConn.dbDataSet.Tables["FindPayCode"].Rows.Count > 0)
                                {
                                    // Chooses which sum fills the column: employer CPF, SDF and
                                    // the additional wage use AMT_ER; PMBS uses FAMOUNT_EE;
                                    // everything else uses AMT_EE.
                                    if (dtEmpList.Rows[x]["HEADER"].ToString().Trim() == "CPF_EMP_2" || dtEmpList.Rows[x]["HEADER"].ToString().Trim() == "SDF")
                                    {
                                        if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_ER"].ToString().Trim()))
                                        {
                                            dr["ALW" + (x + 1).ToString()] = Convert.ToDouble(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_ER"].ToString().Trim());
                                        }
                                    }
                                    else if (dtEmpList.Rows[x]["HEADER"].ToString().Trim() == "CPFAWWAGE")
                                    {
                                        if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_ER"].ToString().Trim()))
                                        {
                                            dr["ALW" + (x + 1).ToString()] = Convert.ToDouble(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_ER"].ToString().Trim());
                                        }
                                    }
                                    else if (dtEmpList.Rows[x]["HEADER"].ToString().Trim() == "TOTAL_CPF")
                                    {
                                        // Total CPF adds the employer amount to the absolute
                                        // employee amount; for example AMT_ER 170 and AMT_EE -200
                                        // give 370.
                                        if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_ER"].ToString().Trim())
                                            || !string.IsNullOrEmpty(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim()))
                                        {
                                            dr["ALW" + (x + 1).ToString()] = Convert.ToDouble(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_ER"].ToString().Trim())
                                                + Math.Abs(Convert.ToDouble(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim()));
                                        }
                                    }
                                    else if (dtEmpList.Rows[x]["HEADER"].ToString().Trim() == "PMBS")
                                    {
                                        if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["FAMOUNT_EE"].ToString().Trim()))
                                        {
                                            dr["ALW" + (x + 1).ToString()] = Convert.ToDouble(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["FAMOUNT_EE"].ToString().Trim());
                                        }
                                    }
                                    else if (dtEmpList.Rows[x]["HEADER"].ToString().Trim() == "CPFOWWAGE")
                                    {
                                        if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim()))
                                        {
                                            dr["ALW" + (x + 1).ToString()] = Convert.ToDouble(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim());
                                        }
                                    }
                                    else
                                    {
                                        if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim()))
                                        {
                                            dr["ALW" + (x + 1).ToString()] = Convert.ToDouble(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim());
                                        }
                                    }
                                }
                                else
                                {
                                    // When no row was found, the column is set to 0; the padding
                                    // columns beyond dtEmpList's count are never touched and stay
                                    // DBNull.
                                    dr["ALW" + (x + 1).ToString()] = 0;
                                }

                                // FindPayCode is removed so that the next column's query can open
                                // it again.
                                DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["FindPayCode"]);
                            }
                        }

                       

                        dtPayroll.Rows.Add(dr);
                    }
                }

                // PayrollTable is added to the shared dataset before the group totals are built,
                // because the Select below reads it back through DbConn.dbDataSet.
                dtPayroll.TableName = "PayrollTable";
                DbConn.dbDataSet.Tables.Add(dtPayroll);

                // Group totals exist only in detail mode; in summary mode each PayrollTable row is
                // already a group.
                if(!this.chkSummary.Checked)
                { 

                    string groupBy = string.Empty;
                    string orderBy = string.Empty;

                    if (radioBLPrintBy.SelectedValue == "D")
                    {
                        // Lists every department or cost centre that appears on any EMP_PROS row
                        // of the selected employees, not only the latest row. A group whose
                        // employees produced no payroll rows therefore gets a TotalTable row with
                        // zero sums.
                        strSQL = "SELECT DISTINCT DEPARTMENT FROM EMPLOYEE INNER JOIN EMP_PROS ON EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO WHERE EMP_PROS.EMP_NO IN (" + sEmp + ") " + xQuery + uQuery + wQuery + "ORDER BY DEPARTMENT";
                    }
                    else if (radioBLPrintBy.SelectedValue == "C")
                    {
                        strSQL = "SELECT DISTINCT COST_CENTRE FROM EMPLOYEE INNER JOIN EMP_PROS ON EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO WHERE EMP_PROS.EMP_NO IN (" + sEmp + ") " + xQuery + uQuery + wQuery + "ORDER BY COST_CENTRE";
                    }

                    isSuccess = DbConn.FillTable(strSQL, false, ref dtTable);
                    if (isSuccess == false)
                    {
                        throw new Exception(DbConn.ErrMsg);
                    }

                    if (dtTable.Rows.Count > 0)
                    {
                        for (int j = 0; j < dtTable.Rows.Count; j++)
                        {
                            dr = dtTotal.NewRow();

                            string deptCode = string.Empty;

                            if (radioBLPrintBy.SelectedValue == "D")
                            {
                                deptCode = dtTable.Rows[j]["DEPARTMENT"].ToString().Trim();
                            }
                            else if (radioBLPrintBy.SelectedValue == "C")
                            {
                                deptCode = dtTable.Rows[j]["COST_CENTRE"].ToString().Trim();
                            }

                            dr["DEPTNO"] = deptCode;

                            // Matches payroll rows on DEPTNO, which holds the print-by key in both
                            // modes (see the row-filling step).
                            DataRow[] findRow = DbConn.dbDataSet.Tables["PayrollTable"].Select("DEPTNO = '" + deptCode.Replace("'", "''") + "'");

                            if (dtEmpList.Rows.Count > 0)
                            {
                                // For each real column, the salary sums are recomputed over the
                                // same rows (the result is identical on every pass), and that
                                // column is summed; for example Alw3 values of 120 and 80 give
                                // 200.
                                for (int x = 0; x < dtEmpList.Rows.Count; x++)
                                {
                                    Double sumBSalary = 0;
                                    Double sumPSalary = 0;
                                    Double sumALW = 0;

                                    for (int q = 0; q < findRow.Length; q++)
                                    {
                                        // A salary left DBNull, because NEW_SALARY was empty,
                                        // counts as 0.
                                        sumBSalary = sumBSalary + (findRow[q]["BSALARY"] == DBNull.Value ? 0.00 : Convert.ToDouble(findRow[q]["BSALARY"]));
                                        sumPSalary = sumPSalary + Convert.ToDouble(findRow[q]["PSALARY"]);
                                    }

                                    dr["BSALARY"] = Math.Round(sumBSalary, 2);
                                    dr["PSALARY"] = Math.Round(sumPSalary, 2);

                                    totalBSalary = totalBSalary + Math.Round(sumBSalary, 2);
                                    totalPSalary = totalPSalary + Math.Round(sumBSalary, 2);

                                    if (findRow.Length > 0)
                                    {
                                        for (int q = 0; q < findRow.Length; q++)
                                        {
                                            sumALW = sumALW + Convert.ToDouble(findRow[q]["ALW" + (x + 1).ToString()]);
                                        }
                                    }

                                    dr["ALW" + (x + 1).ToString()] = sumALW;
                                }
                            }

                            dtTotal.Rows.Add(dr);
                        }
                    }

                    dtTotal.TableName = "TotalTable";
                    DbConn.dbDataSet.Tables.Add(dtTotal);
                }

                // GTotal is read by position: row 0 is total salary, row 1 total paid, and then
                // one row per real column in dtEmpList order, so 27 columns give 29 rows.
                dtGTotal.Columns.Add("TOTAL", typeof(double));

                double allBasicTot = 0;
                if (!this.chkSummary.Checked)
                {
                    if (dtTotal.Rows.Count > 0)
                    {
                        for (int q = 0; q < dtTotal.Rows.Count; q++)
                        {
                            // In detail mode the grand salary total adds the group sums; in
                            // summary mode it adds the PayrollTable rows directly, with DBNull
                            // counted as 0.
                            allBasicTot = allBasicTot + Math.Round(Convert.ToDouble(dtTotal.Rows[q]["BSALARY"].ToString().Trim()), 2);
                        }
                    }

                    dr = dtGTotal.NewRow();
                    dr["TOTAL"] = allBasicTot;
                    dtGTotal.Rows.Add(dr);
                }
                else
                {
                    if (dtPayroll.Rows.Count > 0)
                    {
                        for (int q = 0; q < dtPayroll.Rows.Count; q++)
                        {
                            allBasicTot = allBasicTot + Math.Round(dtPayroll.Rows[q]["BSALARY"] == DBNull.Value ? 0.00 : Convert.ToDouble(dtPayroll.Rows[q]["BSALARY"].ToString().Trim()), 2);
                        }
                    }

                    dr = dtGTotal.NewRow();
                    dr["TOTAL"] = allBasicTot;
                    dtGTotal.Rows.Add(dr);
                }


                // Paid-salary grand total, built the same way as the salary total: from TotalTable
                // in detail mode and from PayrollTable in summary mode.
                double allPaySalaryTot = 0;
                if (!this.chkSummary.Checked)
                {
                    if (dtTotal.Rows.Count > 0)
                    {
                        for (int q = 0; q < dtTotal.Rows.Count; q++)
                        {
                            allPaySalaryTot = allPaySalaryTot + Math.Round(Convert.ToDouble(dtTotal.Rows[q]["PSALARY"].ToString().Trim()), 2);
                        }
                    }

                    dr = dtGTotal.NewRow();
                    dr["TOTAL"] = allPaySalaryTot;
                    dtGTotal.Rows.Add(dr);
                }
                else
                {
                    if (dtPayroll.Rows.Count > 0)
                    {
                        for (int q = 0; q < dtPayroll.Rows.Count; q++)
                        {
                            allPaySalaryTot = allPaySalaryTot + Math.Round(Convert.ToDouble(dtPayroll.Rows[q]["PSALARY"].ToString().Trim()), 2);
                        }
                    }

                    dr = dtGTotal.NewRow();
                    dr["TOTAL"] = allPaySalaryTot;
                    dtGTotal.Rows.Add(dr);
                }

                if (dtEmpList.Rows.Count > 0)
                {
                    for (int x = 0; x < dtEmpList.Rows.Count; x++)
                    {
                        dr = dtGTotal.NewRow();
                        string colName = string.Empty;
                        string sSUM = string.Empty;

                        // Applies the same key-to-pay-code translation as the row-filling loop, so
                        // that grand totals match the per-row columns.
                        if (dtEmpList.Rows[x]["HEADER"].ToString().Trim() == "CPF_EMP_1" || dtEmpList.Rows[x]["HEADER"].ToString().Trim() == "CPF_EMP_2" || dtEmpList.Rows[x]["HEADER"].ToString().Trim() == "TOTAL_CPF")
                        {
                            colName = "CPFEMP";
                        }
                        else if (dtEmpList.Rows[x]["HEADER"].ToString().Trim() == "PMBS")
                        {
                            colName = "ANLV_BAL";
                        }
                        else if (dtEmpList.Rows[x]["HEADER"].ToString().Trim() == "CPF_WAGES")
                        {
                            colName = "CPF_WAGE";
                        }
                        else
                        {
                            colName = dtEmpList.Rows[x]["HEADER"].ToString().Trim();
                        }


                        // Picks the aggregate and its alias so that the reading code below finds
                        // the expected field: AMT_ER for employer CPF and SDF, FAMOUNT_EE for
                        // PMBS, and AMT_EE otherwise. Total CPF is summed row by row as AMT_ER +
                        // ABS(AMT_EE).
                        if (dtEmpList.Rows[x]["HEADER"].ToString().Trim() == "CPF_EMP_2" || dtEmpList.Rows[x]["HEADER"].ToString().Trim() == "SDF" )
                        {
                            sSUM = "SUM (AMT_ER) AS AMT_ER";
                        }
                        else if (dtEmpList.Rows[x]["HEADER"].ToString().Trim() == "TOTAL_CPF")
                        {
                            sSUM = "SUM (AMT_ER + ABS(AMT_EE)) AS AMT_EE";
                        }
                        else if (dtEmpList.Rows[x]["HEADER"].ToString().Trim() == "PMBS")
                        {
                            sSUM = "SUM (FAMOUNT_EE) AS FAMOUNT_EE";
                        }
                        else if (dtEmpList.Rows[x]["HEADER"].ToString().Trim() == "CPFOWWAGE")
                        {
                            sSUM = "SUM (CPFOWWAGE) AS AMT_EE";
                        }
                        else if (dtEmpList.Rows[x]["HEADER"].ToString().Trim() == "CPFAWWAGE")
                        {
                            sSUM = "SUM (CPFAWWAGE) AS AMT_EE";
                        }
                        else
                        {
                            sSUM = "SUM (AMT_EE) AS AMT_EE";
                        }

                        if(dtEmpList.Rows[x]["HEADER"].ToString().Trim() == "CPFOWWAGE")
                        {
                            // Grand totals use sEmp, the whole selected range, in both modes,
                            // together with the employee filters applied through a subquery on
                            // EMPLOYEE; the CPF wage columns again read YTDEMPL.
                            strSQL = "SELECT " + sSUM + " FROM YTDEMPL WHERE PERIOD = " + this.ddlPeriod.SelectedValue + " AND (CPFOWWAGE <> 0) AND CYCLE IN ('" + sCycle + "') AND EMP_CODE IN (" + sEmp + ") AND EMP_CODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO IS NOT NULL " + xQuery + uQuery + wQuery + ")";
                        }
                        else if (dtEmpList.Rows[x]["HEADER"].ToString().Trim() == "CPFAWWAGE")
                        {
                            strSQL = "SELECT " + sSUM + " FROM YTDEMPL WHERE PERIOD = " + this.ddlPeriod.SelectedValue + " AND (CPFAWWAGE <> 0) AND CYCLE IN ('" + sCycle + "') AND EMP_CODE IN (" + sEmp + ") AND EMP_CODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO IS NOT NULL " + xQuery + uQuery + wQuery + ")";
                        }
                        else
                        { 
                            strSQL = "SELECT " + sSUM + " FROM P_HTRX WHERE PERIOD = " + this.ddlPeriod.SelectedValue + " AND (AMT_EE <> 0 OR AMT_ER <> 0) AND CYCLE IN ('" + sCycle + "') AND (TRIAL_RUN<> 'T' OR TRIAL_RUN IS NULL) AND PAYCODE = '" + colName.Replace("'", "''") + "' AND EMPCODE IN (" + sEmp + ") AND EMPCODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO IS NOT NULL " + xQuery + uQuery + wQuery + ")";
                        }

                        isSuccess = DbConn.OpenTable(strSQL, false, "FindPayCode");
                        if (isSuccess == false)
                        {
                            this.ErrMsg = DbConn.ErrMsg;
                        }

                        // An aggregate with no GROUP BY returns one row even when nothing matches,
                        // with a NULL sum; that NULL reads as an empty string and is stored as 0.
                        if (DbConn.dbDataSet.Tables["FindPayCode"].Rows.Count > 0)
                        {
                            if (dtEmpList.Rows[x]["HEADER"].ToString().Trim() == "CPF_EMP_2" || dtEmpList.Rows[x]["HEADER"].ToString().Trim() == "SDF")
                            {
                                if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_ER"].ToString().Trim()))
                                {
                                    dr["TOTAL"] = Convert.ToDouble(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_ER"].ToString().Trim());
                                }
                                else
                                {
                                    dr["TOTAL"] = 0;
                                }
                            }
                            else if (dtEmpList.Rows[x]["HEADER"].ToString().Trim() == "PMBS")
                            {
                                if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["FAMOUNT_EE"].ToString().Trim()))
                                {
                                    dr["TOTAL"] = Convert.ToDouble(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["FAMOUNT_EE"].ToString().Trim());
                                }
                                else
                                {
                                    dr["TOTAL"] = 0;
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim()))
                                {
                                    dr["TOTAL"] = Convert.ToDouble(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim());
                                }
                                else
                                {
                                    dr["TOTAL"] = 0;
                                }
                            }
                        }
                        else
                        {
                            dr["TOTAL"] = 0;
                        }

                        DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["FindPayCode"]);

                        // Rows are appended in dtEmpList order, so GTotal row k+2 belongs to
                        // column Alw(k+1).
                        dtGTotal.Rows.Add(dr);
                    }
                }

                dtGTotal.TableName = "GTotal";
                DbConn.dbDataSet.Tables.Add(dtGTotal);
            }
            else
            {
                dtPayroll.TableName = "PayrollTable";
                DbConn.dbDataSet.Tables.Add(dtPayroll);

                dtTotal.TableName = "TotalTable";
                DbConn.dbDataSet.Tables.Add(dtTotal);

                dtGTotal.Columns.Add("TOTAL", typeof(string));
                for (int x = 0; x < 12; x++)
                {
                    dr = dtGTotal.NewRow();
                    dr["TOTAL"] = null;

                    dtGTotal.Rows.Add(dr);
                }

                dtGTotal.TableName = "GTotal";
                DbConn.dbDataSet.Tables.Add(dtGTotal);
            }

            // The connection is closed, but the returned tables stay in memory inside
            // DbConn.dbDataSet, and CreateReport reads them from there.
            this.CloseDB();

            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Returns the template for the current mode; CreateReport resolves the path through
        /// MapPath, and an empty path there shows an invalid-template message.
        /// </summary>
        private string GetGenerateFilename()
        {
            if (this.chkSummary.Checked)
            {
                return "Template/PayrollDeptSummaryRpt.xlsx";
            }
            else
            {
                return "Template/PayrollDeptRpt.xlsx";
            }
        }

        /// <summary>
        /// Export flow: the EMPSERV check runs first and shows its own warning on failure; after
        /// that, the cycle and employee lists are built, and the export runs only when at least one
        /// cycle is selected.
        /// </summary>
        protected void btnExportExcel_Click(object sender, EventArgs e)
        {
            intVal = EMPSERVValidation();
            if (intVal != 1)
            { 
                GetPageValue();

                if (!string.IsNullOrEmpty(sCycle))
                {
                    this.ExportReport(ReportFormat.Excel);
                }
                else
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Please Select a Pay Cycle!");
                }
            }
        }

        /// <summary>
        /// Asks the payroll adapter which employees between the raw From and To selections are
        /// missing from EMPSERV for the period. A non-empty answer is shown in a warning, with the
        /// codes after "Emp no:", and 1 is returned; otherwise 0.
        /// </summary>
        private int EMPSERVValidation()
        {
            this.OpenDB();

            string failEMP = adpPayRoll.GetEMPSERV(ref DbConn, this.ddlPeriod.SelectedValue, ddlFromEmployee.SelectedValue.Trim(), ddlToEmployee.SelectedValue.Trim());

            if (failEMP != string.Empty)
            {
                // The message uses </br> tags to break lines, and MsgBoxPayroll displays it as a
                // warning.
                string strErrMsg = "Employee[s] is missing in EMPSERV.</br> Please contact support for assistance.</br>Emp no:" + failEMP;
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, strErrMsg);
                return 1;
            }
            this.CloseDB();
            return 0;

        }
    }
}
