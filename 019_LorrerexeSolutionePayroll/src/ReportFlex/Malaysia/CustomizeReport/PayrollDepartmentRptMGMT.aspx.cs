/*
 * Exports a payroll breakdown for one pay period as an Excel workbook. It gives either one row per
 * employee, grouped by department or cost centre, or one summary row per group. Page_Load fills
 * the period and employee-range dropdowns and ticks every pay cycle. The export click checks the
 * range against EMPSERV, turns the selections into the quoted SQL fragments sCycle and sEmp, and
 * calls ExportReport, which calls CreateReport, which calls LoadData. LoadData queries P_HTRX and
 * related tables through the shared DbConn and leaves header, detail, total and grand-total tables
 * in DbConn.dbDataSet. CreateReport runs FlexCel over an xlsx template, and ExportReport streams
 * the workbook, so LoadData must set iTTRowCount before CreateReport shades cells.
 */
#region

using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Drawing;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.EmpServService;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.WebUtil;
using PayrollAdapter = Lorrerex.eSolution.ePayroll.Adapters.PayrollAdapter;

#endregion

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia.CustomizeReport
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class PayrollDepartmentRptMGMT : EPayrollBasePage
    {
        #region Enums

        /// <summary>
        /// Output format handed to ExportReport; the Excel export button passes Excel, and the
        /// workbook is saved as xlsx.
        /// </summary>
        public enum ReportFormat : int
        {
            Excel = 1,
            PDF = 2,
        }
        #endregion

        #region protected

        /// <summary>
        /// Selected cycle codes without their outer quotes, built by GetPageValue and placed inside
        /// CYCLE IN ('...') in every P_HTRX query. With values E and 1 ticked it reads E','1. It
        /// starts empty on each request and GetPageValue appends to it, so it only holds this
        /// request's choice.
        /// </summary>
        protected string sCycle = string.Empty;
        /// <summary>
        /// Comma-separated, quoted employee numbers for the chosen From–To range, built by
        /// GetPageValue and placed inside EMPCODE IN (...) and EMP_NO IN (...) clauses. It stays
        /// empty when the range holds only the blank placeholder item. In that case LoadData runs
        /// no transaction query and falls to its fixed-columns branch.
        /// </summary>
        protected string sEmp = string.Empty;

        /// <summary>
        /// Upper-cased user id from the EPayrollToken session object, printed in the report's
        /// UserId field by CreateReport.
        /// </summary>
        protected string sUserId = string.Empty;
        #endregion

        #region private

        /// <summary>
        /// Fills DbConn.dbDataSet.Tables["Period"] for BindDDLPeriod.
        /// </summary>
        private PeriodAdapter adpPeriod = new PeriodAdapter();

        private EmployeeAdapter adpEmp = new EmployeeAdapter();
        private HttpCookie mycookie = new HttpCookie("PayRollCookiesNew");

        /// <summary>
        /// Holds the EMPSERVValidation result: 1 when some employees in the range lack an EMPSERV
        /// entry, 0 otherwise.
        /// </summary>
        private int intVal = 0;
        /// <summary>
        /// Year read from the login token on every request; FromDate and ToDate are built from it.
        /// </summary>
        private int year;
        /// <summary>
        /// Count of pay-code columns LoadData really filled, before padding to Alw150. CreateReport
        /// reads it to shade cells, and it only holds a meaningful value after LoadData has run in
        /// the same request, because each request builds a new page instance.
        /// </summary>
        private int iTTRowCount = 0;

        private string userid = string.Empty;
        private string epayrollUserID = string.Empty;
        private string XQuery;
        private string UQuery;

        private EMSGlobal adtEmsGlobal = new EMSGlobal();

        private CompanynameAdapter adpCompanyname = new CompanynameAdapter();

        /// <summary>
        /// Payroll adapter whose IsNewMethod flag Page_Load sets from configuration before
        /// EMPSERVValidation calls GetEMPSERV on it.
        /// </summary>
        private PayrollAdapter adpPayRoll = new PayrollAdapter();
        private DateTime FromDate;
        private DateTime ToDate;
        #endregion

        protected string sCompanyBrake = string.Empty;
        protected string sPageFlag = string.Empty;

        private string New_Function = string.Empty;
        #region Page Events

        /// <summary>
        /// The config flag, session values and year range are reloaded on every request. The
        /// dropdowns and cycle boxes are filled only on the first load, so a postback keeps the
        /// user's period, range and cycle choices instead of resetting them.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the exact value 1, after trimming, switches the adapter to its new method. A
            // missing key or any other value leaves the default.
            if (ConfigurationManager.AppSettings["IsPayrollReportNewMethod"] != null && ConfigurationManager.AppSettings["IsPayrollReportNewMethod"].ToString().Trim() == "1")
                adpPayRoll.IsNewMethod = true;

            // Both session tokens must exist. A missing EPayrollToken or LoginToken makes the cast
            // or member read throw before anything else runs.
            sUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            year = ((HttpContext.Current.Session["LoginToken"] as WebUtil.LoginToken).Year).ToInt();
            // Convert.ToDateTime parses with the current culture, so 31/12/year is read as 31
            // December only where that culture puts the day first. For 2024 the pair is 1 January
            // 2024 and 31 December 2024.
            FromDate = Convert.ToDateTime("01/01/" + year.ToString() + "");
            ToDate = Convert.ToDateTime("31/12/" + year.ToString() + "");


            // UQuery and XQuery are refreshed each request. LoadData reads XQuery again straight
            // from the session token instead of using this field.
            UQuery = adtEmsGlobal.EmsGlobalQuery();
            XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;

            if (!Page.IsPostBack)
            {
                // OpenDB and CloseDB bracket the first-load work because BindDDLPeriod reads
                // through the shared DbConn.
                OpenDB();

                // The login token's period is preselected. It must be one of the values
                // BindDDLPeriod just added, because assigning SelectedValue a value the list lacks
                // throws.
                string month = (HttpContext.Current.Session["LoginToken"] as WebUtil.LoginToken).Period;
                // Items are appended, not replaced, so this runs only on the first load; running
                // it on a postback would list every period twice.
                BindDDLPeriod(ddlPeriod);
                ddlPeriod.SelectedValue = month;

                // The employee list is requested with ddlPeriod.SelectedValue, so it must be built
                // after the period has been selected above.
                empddlDatabinding();
                // Starts with Full Month ticked, every cycle selected and both cycle lists locked,
                // matching the checked branch of ckbFullMonth_CheckedChanged.
                CheckBoxList_AutoSelect();



                CloseDB();
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Bind the DDL with available Payroll Periods,
        /// </summary>
        protected void BindDDLPeriod(DropDownList ddlPeriod)
        {
            // OpenTablePeriodProfile loads the periods into DbConn.dbDataSet under the name
            // Period. When it reports no record, the dropdown is left as it was and Page_Load's
            // SelectedValue assignment then meets an empty list.
            bool recordexist = adpPeriod.OpenTablePeriodProfile(ref DbConn, false, "Period");
            if (!recordexist)
            {
                //do nothing
            }
            else
            {
                foreach (DataRow dr in DbConn.dbDataSet.Tables["Period"].Rows)
                {
                    ListItem newitem = new ListItem();
                    // Only Value is set; a ListItem with no Text displays its Value, so the period
                    // code is also the visible text.
                    newitem.Value = dr["PERIOD"].ToString().Trim();

                    ddlPeriod.Items.Add(newitem);
                }
                DbConn.dbDataSet.Tables["Period"].Dispose();
            }
        }

        /// <summary>
        /// Initialize DDL with Employee List
        /// </summary>
        private void empddlDatabinding()
        {
            EMSGlobal adtEMsGlobal = new EMSGlobal();
            Query query = new Query();
            // The employee filter maps the EMPLOYEE company columns onto EMPSERV.COMPANY, and the
            // session XQuery, the wage-hide setting and the selected period travel with it. The
            // list therefore depends on the period chosen in ddlPeriod.
            query.UQuery = ReportEngine.UQuery(new Dictionary<string, string>
            {
              {"EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY"},
              {"EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY"}
            });
            query.XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            query.WageQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            query.Period = ddlPeriod.SelectedValue;

            EmployeeBALClient employeeBAL = new EmployeeBALClient();
            EmpServBALClient empservBAL = new EmpServBALClient();

            AccessToken accessToken = GetAccessToken();
            DataTable dtEmployeeNo = new DataTable();
            // The EmpServ service returns the rows, and ToTable turns them into a DataTable. The
            // code relies on column 0 holding the employee number and column 1 the name.
            dtEmployeeNo = empservBAL.LoadEmployeeForDropdownList(query, accessToken).ToTable();

            if (dtEmployeeNo.Rows.Count > 0)
            {
                // The first two columns are renamed so the rows can be read by name below,
                // whatever names the service used.
                dtEmployeeNo.Columns[0].ColumnName = "EMP_NO";
                dtEmployeeNo.Columns[1].ColumnName = "EMP_NAME";

                //Sort table based on EmpNo so that > < will work properly
                dtEmployeeNo.DefaultView.Sort = dtEmployeeNo.Columns[0].ColumnName + " ASC";

                // Two separate item lists are built from the same rows because a ListItem carries
                // its own Selected flag and the two dropdowns select different entries. Sharing
                // one instance between both lists would tie their selections together.
                List<ListItem> empList = new List<ListItem>();
                List<ListItem> empList1 = new List<ListItem>();
                foreach (DataRow dr in dtEmployeeNo.Rows)
                {
                    empList.Add(new ListItem(dr["EMP_NO"].ToString().Trim()));
                    empList1.Add(new ListItem(dr["EMP_NO"].ToString().Trim()));
                }
                // Both lists are cleared before the new items are added, so re-binding replaces
                // the employees instead of appending them.
                ddlFromEmployee.Items.Clear();
                ddlToEmployee.Items.Clear();
                ddlFromEmployee.Items.AddRange(empList.ToArray());
                ddlToEmployee.Items.AddRange(empList1.ToArray());


                // The From list's items are also kept in session under PayrollEmployeeList.
                if (empList.Count > 0)
                    Session["PayrollEmployeeList"] = empList;
            }

            // The default range covers the whole list, From on the first employee and To on the
            // last, so an untouched export includes everyone returned. With no employees each list
            // gets one blank item; GetPageValue skips blank values, leaving sEmp empty.
            if (ddlFromEmployee.Items.Count > 0)
            {
                ddlFromEmployee.SelectedIndex = 0;
                ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
            }
            else
            {
                ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                ddlToEmployee.Items.Insert(0, new ListItem("", ""));
            }
        }

        /// <summary>
        /// Pre-Select the CheckBoxList
        /// </summary>
        private void CheckBoxList_AutoSelect()
        {
            // Every item in both cycle lists is ticked and both lists are disabled, so the user
            // cannot change single cycles until Full Month is unticked.
            ckbFullMonth.Checked = true;
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
                ckbCycle1.Items[i].Selected = true;

            for (int i = 0; i < ckbCycle2.Items.Count; i++)
                ckbCycle2.Items[i].Selected = true;

            ckbCycle1.Enabled = false;
            ckbCycle2.Enabled = false;
        }


        #region BtnEvents
        protected void btnExportExcel_Click(object sender, EventArgs e)
        {
            // EMPSERVValidation shows its own warning when it returns 1, so only a 0 result goes
            // on to export.
            intVal = EMPSERVValidation();
            if (intVal != 1)
            {
                // GetPageValue appends to sCycle and sEmp, so it must run once per request before
                // any query uses them.
                GetPageValue();
                // An empty sCycle means nothing was ticked and Full Month is off. The prompt stops
                // the request before CreateReport would try to trim an empty cycle label.
                if (!string.IsNullOrEmpty(sCycle))
                {
                    ExportReport(ReportFormat.Excel);
                }
                else
                {
                    WebUtil.MsgBox.MsgPrompt(this, "Please Select a Pay Cycle!");
                }
            }
        }
        #endregion

        #region Report_Area
        /// <summary>
        /// Check the output format user selected from the Report Type Dropbox
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
                //Create the excel file from the file in template.
                ExcelFile excel = CreateReport();

                // CreateReport returns null after showing its own message (no data, bad template
                // path or an exception), so nothing is written and the page renders normally.
                if (excel != null)
                {
                    // The workbook is saved to memory first so its byte length is known for the
                    // Content-Length header.
                    using (MemoryStream stream = new MemoryStream())
                    {
                        string Template_filename = GetGenerateFilename();

                        excel.SheetName = "Payroll_Report";
                        // Every row is auto-fitted with a 1.1 height factor. Columns are
                        // auto-fitted from 2 to 165 in detail mode and from 2 to 154 in summary
                        // mode, each capped by the fixed width the call is given.
                        excel.AutofitRowsOnWorkbook(true, false, float.Parse("1.1")); //optionally fit each row of the workbook.
                        if (!chkSummary.Checked)
                        {
                            excel.AutofitCol(2, 165, false, float.Parse("1.1")); //optionally format the column width until a fixed width
                        }
                        else
                        {
                            excel.AutofitCol(2, 154, false, float.Parse("1.1")); //optionally format the column width until a fixed width
                        }
                        // Saved as xlsx whatever format was requested.
                        excel.Save(stream, TFileFormats.Xlsx);

                        //Return the file to user. 

                        stream.Position = 0;
                        // Response.Clear drops anything already buffered, so the body holds only
                        // the workbook bytes. A fileDownloadToken cookie carrying the hidden
                        // TokenValue field's value goes out with the file.
                        Response.Clear();
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                        if (chkSummary.Checked)
                        {
                            // The file name carries the period, so period 202403 in summary mode
                            // downloads as PAYROLL_REPORT_SUMMARY_202403.xlsx, and in detail mode
                            // as PAYROLL_REPORT_202403.xlsx.
                            Response.AddHeader("Content-Disposition", "attachment; filename=PAYROLL_REPORT_SUMMARY_" + ddlPeriod.SelectedValue + ".xlsx");
                        }
                        else
                        {
                            Response.AddHeader("Content-Disposition", "attachment; filename=PAYROLL_REPORT_" + ddlPeriod.SelectedValue + ".xlsx");
                        }

                        Response.AddHeader("Content-Length", stream.Length.ToString());
                        Response.ContentType = "application/ms-excel";
                        // The whole buffer is copied out with ToArray, which reads from the start
                        // of the stream regardless of its position.
                        Response.BinaryWrite(stream.ToArray());
                        Response.Flush();
                        // Response.End stops the request here by throwing ThreadAbortException, so
                        // no page markup is appended after the file.
                        Response.End();
                    }
                }
        }

        /// <summary>
        /// Main method to create the Report.
        /// </summary>
        /// <returns>Return ExcelFile object to the caller</returns>
        private ExcelFile CreateReport()
        {
            try
            {
                // XlsFile(true) allows FlexCel to overwrite files. The template is only opened
                // here, and the filled workbook is handed back in memory, not saved over it.
                XlsFile xls = new XlsFile(true);
                string generatefilename = GetGenerateFilename();

                if (!string.IsNullOrEmpty(generatefilename))
                {
                    // The relative template path from GetGenerateFilename is resolved to a disk
                    // path with MapPath; the Summary checkbox decides which template is loaded.
                    xls.Open(MapPath(generatefilename));

                    //start the interactive report
                    using (FlexCelReport fr = new FlexCelReport())
                    {

                        DataSet myData = new DataSet();
                        // LoadData opens and closes the connection itself and sets iTTRowCount,
                        // which the shading step below relies on.
                        myData = LoadData();

                        if (myData != null)
                        {
                            // Adding the DataSet registers each table under its TableName
                            // (HeaderTable, PayrollTable, GTotal, and TotalTable when present).
                            // That name is how the template reaches the data, so renaming a table
                            // in LoadData changes what the template sees.
                            fr.AddTable(myData);

                            // GetCompanyName reads through DbConn, which LoadData has already
                            // closed, so the connection is reopened just for this lookup.
                            OpenDB();

                            //Set Footer value (don't use "{" or "}")
                            fr.SetValue("CompanyName", GetCompanyName());
                            CloseDB();
                            if (chkSummary.Checked)
                            {
                                fr.SetValue("Title", "Payroll Summary Breakdown Report " + ddlPeriod.SelectedValue);
                            }
                            else
                            {
                                fr.SetValue("Title", "Payroll Details Breakdown Report " + ddlPeriod.SelectedValue);
                            }
                            // The print date comes from the server clock as separate unpadded
                            // strings; 5 March 2024 gives Days 5, Months 3, Years 2024.
                            fr.SetValue("Days", System.DateTime.Now.Day.ToString());
                            fr.SetValue("Months", System.DateTime.Now.Month.ToString());
                            fr.SetValue("Years", System.DateTime.Now.Year.ToString());

                            // The label is built from fixed item positions, so ckbCycle1 must have
                            // at least 4 items and ckbCycle2 at least 5, or the indexing throws
                            // into the catch below. Each ticked item adds its name and a slash,
                            // then the last slash is cut: End Month plus Week 1 gives End
                            // Month/Week 1.
                            string CycleSetup = string.Empty;
                            if (ckbFullMonth.Checked)
                            {
                                CycleSetup = "Full Month";
                            }
                            else
                            {
                                if (ckbCycle1.Items[0].Selected)
                                {
                                    CycleSetup = CycleSetup + "End Month/";
                                }
                                if (ckbCycle1.Items[1].Selected)
                                {
                                    CycleSetup = CycleSetup + "Mid Month/";
                                }
                                if (ckbCycle1.Items[2].Selected)
                                {
                                    CycleSetup = CycleSetup + "Special Period/";
                                }
                                if (ckbCycle1.Items[3].Selected)
                                {
                                    CycleSetup = CycleSetup + "Bonus Period/";
                                }
                                if (ckbCycle2.Items[0].Selected)
                                {
                                    CycleSetup = CycleSetup + "Week 1/";
                                }
                                if (ckbCycle2.Items[1].Selected)
                                {
                                    CycleSetup = CycleSetup + "Week 2/";
                                }
                                if (ckbCycle2.Items[2].Selected)
                                {
                                    CycleSetup = CycleSetup + "Week 3/";
                                }
                                if (ckbCycle2.Items[3].Selected)
                                {
                                    CycleSetup = CycleSetup + "Week 4/";
                                }
                                if (ckbCycle2.Items[4].Selected)
                                {
                                    CycleSetup = CycleSetup + "Week 5/";
                                }
                                CycleSetup = CycleSetup.Remove(CycleSetup.Length - 1);
                            }
                            // The label is prefixed with Month:, giving for example Month: Full
                            // Month.
                            fr.SetValue("Cycle", "Month: " + CycleSetup);
                            fr.SetValue("Time", System.DateTime.Now.ToLongTimeString());
                            fr.SetValue("UserId", sUserId);

                            // Column captions follow the grouping. With D the primary columns are
                            // Department and the secondary Cost Centre; with C they swap. This
                            // matches how LoadData fills DEPTNO/DEPTNAME and COSTNO/COSTNAME. Any
                            // other value sets no captions.
                            if (radioBLPrintBy.SelectedValue == "D")
                            {
                                fr.SetValue("FIELD1", "Department");
                                fr.SetValue("FIELD2", "Department Name");

                                fr.SetValue("FIELD3", "Cost Centre");
                                fr.SetValue("FIELD4", "Cost Centre Name");
                            }
                            else if (radioBLPrintBy.SelectedValue == "C")
                            {
                                fr.SetValue("FIELD1", "Cost Centre");
                                fr.SetValue("FIELD2", "Cost Centre Name");

                                fr.SetValue("FIELD3", "Department");
                                fr.SetValue("FIELD4", "Department Name");
                            }

                            // In detail mode a format based on the workbook default is given a
                            // #,###,##0.00 number format and a solid fill of RGB 217, 225, 242. It
                            // is then applied to row 7 from column 16, one cell per real pay-code
                            // column.
                            if (!chkSummary.Checked)
                            {
                                TFlxFormat fmt = xls.GetDefaultFormat;
                                TFlxPatternStyle PatternStyle = TFlxPatternStyle.Solid;
                                Color CellColor = Color.FromArgb(217, 225, 242);
                                fmt.Format = "#,###,##0.00";
                                fmt.FillPattern = new TFlxFillPattern() { Pattern = PatternStyle, FgColor = CellColor };


                                // The shading needs LoadData's count. With 16 real columns, cells
                                // 16 to 31 of row 7 are shaded; at 151 or more, none are.
                                if (iTTRowCount < 151)
                                {
                                    for (int cc = 0; cc < iTTRowCount; cc++)
                                    {
                                        xls.SetCellFormat(7, cc + 16, xls.AddFormat(fmt));
                                    }
                                }
                            }

                            //run the Interactive Report.
                            fr.Run(xls);
                            return xls;
                        }
                        else
                        {
                            // Shown when LoadData hands back no DataSet.
                            WebUtil.MsgBox.MsgPrompt(this, "No data!");
                            return null;
                        }
                    }
                }
                else
                {
                    WebUtil.MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception err)
            {
                // Out-of-memory failures are recognised only by the exception text containing
                // OutOfMemoryException. They force a collection and show a shorter-range hint; any
                // other failure shows its own message. Both paths return null, so ExportReport
                // writes nothing.
                if (err.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    WebUtil.MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    WebUtil.MsgBox.ErrPrompt(Page, err.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// For prepare the Data set.
        /// </summary>
        private System.Data.DataSet LoadData()
        {
            // One connection serves every query in this method. The DataSet returned at the end is
            // DbConn.dbDataSet itself, so the tables added to it here are what CreateReport
            // reports on.
            OpenDB();

            string m_Query = string.Empty;
            string z_Query = string.Empty;
            string w_Query = string.Empty;

            // Three optional filters are appended verbatim after other WHERE conditions: the
            // session XQuery, the user query when sIsQuery is Y, and, when sIsWageHIde is Q,
            // WQuery wrapped in AND NOT (...). Each must be empty or begin with a connective such
            // as AND, or the SQL breaks.
            if (!string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery))
            {
                m_Query = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            }

            if (EPayrollSession.sIsQuery == "Y")
            {
                z_Query = EMSGlobal.UserQuery();
            }

            if (EPayrollSession.sIsWageHIde == "Q")
            {
                w_Query = " AND NOT (EMPLOYEE.EMP_NO <> '' " + EPayrollSession.WQuery + ") ";
            }

            // dtquery holds the display heading of each pay-code column and QueryTable the pay
            // code behind it; row j of both describes column Alw(j+1). MainTable gets one row per
            // employee or group, TotalTable one per group in detail mode, GTotalTable the grand
            // totals.
            DataTable dtquery = new DataTable();
            DataTable MainTable = new DataTable();
            DataTable QueryTable = new DataTable();
            DataTable TotalTable = new DataTable();
            DataTable GTotalTable = new DataTable();
            DataTable dtEmployee = new DataTable();
            dtquery.Clear();
            DataRow dr = null;

            string sQue = string.Empty;
            // For a six-character period such as 202403, PayMonth keeps all but the last two
            // characters (2024) and PayYear drops the first four (03). DaysInMonth takes them as
            // year and month and gives 31, and the later queries write the cutoff as 2024-03-31.
            string PayMonth = ddlPeriod.SelectedValue.Substring(0, (ddlPeriod.SelectedValue.Length - 2));
            string PayYear = ddlPeriod.SelectedValue.Remove(0, 4);
            int DaysInCurrentMonth = DateTime.DaysInMonth(Convert.ToInt32(PayMonth), Convert.ToInt32(PayYear));

            dtquery.Columns.Add("HEADER", typeof(string));
            // Clone copies only the HEADER column, not rows, so QueryTable starts empty with the
            // same shape.
            QueryTable = dtquery.Clone();

            MainTable.Columns.Add("DEPTNO", typeof(string));
            MainTable.Columns.Add("DEPTNAME", typeof(string));
            MainTable.Columns.Add("COSTNO", typeof(string));
            MainTable.Columns.Add("COSTNAME", typeof(string));
            MainTable.Columns.Add("EMPNO", typeof(string));
            MainTable.Columns.Add("EIDNO", typeof(string));
            MainTable.Columns.Add("EMPNAME", typeof(string));
            MainTable.Columns.Add("SECTIONNO", typeof(string));
            MainTable.Columns.Add("SECTIONNAME", typeof(string));
            MainTable.Columns.Add("NRIC", typeof(string));
            MainTable.Columns.Add("PAYFREQ", typeof(string));
            MainTable.Columns.Add("HDATE", typeof(string));
            MainTable.Columns.Add("TDATE", typeof(string));
            MainTable.Columns.Add("BSALARY", typeof(double));
            MainTable.Columns.Add("PSALARY", typeof(double));


            // TotalTable carries the grouping key and the two salary columns, and it receives the
            // same Alw columns as MainTable so a group row can hold each column's sum.
            TotalTable.Columns.Add("DEPTNO", typeof(string));
            TotalTable.Columns.Add("BSALARY", typeof(double));
            TotalTable.Columns.Add("PSALARY", typeof(double));


            // Finds the distinct pay codes and types used in this period by the chosen cycles and
            // employees, leaving out trial runs and WAGES. The first part needs a non-zero
            // employee or employer amount; the UNION adds PCB whenever it appears at all. With
            // sEmp empty no query runs and dtEmployee stays empty.
            if (!string.IsNullOrEmpty(sEmp))
            {
                sQue = "SELECT DISTINCT PAYCODE, TRANSTYPE FROM P_HTRX WHERE PERIOD = " + ddlPeriod.SelectedValue + " AND (AMT_EE <> 0 OR AMT_ER <> 0) AND CYCLE IN ('" + sCycle + "') AND EMPCODE IN (" + sEmp + ") AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL) AND TRANSTYPE != 'WAGES'AND PAYCODE NOT IN ('PCB')" +
                    @" UNION
                    SELECT DISTINCT PAYCODE, TRANSTYPE FROM P_HTRX WHERE PERIOD = " + ddlPeriod.SelectedValue + " AND CYCLE IN ('" + sCycle + "') AND EMPCODE IN (" + sEmp + ") AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL) AND TRANSTYPE != 'WAGES' AND PAYCODE ='PCB'";
                bool b = DbConn.FillTable(sQue, false, ref dtEmployee);
                if (!b)
                {
                    // A failed query throws with the connection's message, which CreateReport's
                    // catch then shows.
                    throw new Exception(DbConn.ErrMsg);
                }
            }

            // l counts pay-code columns. Each heading added increments it and adds Alw{l} to
            // MainTable and TotalTable, keeping column Alw(j+1) aligned with QueryTable row j.
            int l = 0;
            if (dtEmployee.Rows.Count > 0)
            {
                DataRow[] foundRows;
                // Column order follows the order of these blocks: NPL_DAY/NPL_HOUR/ABSENT,
                // OVERTIME, SHIFT, RESTDAY, non-negative ALLOW, the fixed employee columns,
                // negative ALLOW, then net wage and the employer columns. For these first four
                // groups the pay code, column 0 of the row, is both the heading and the lookup
                // code.
                foundRows = dtEmployee.Select("TRANSTYPE IN ('NPL_DAY','NPL_HOUR','ABSENT')");
                if (foundRows.Length != 0)
                {
                    for (int i = 0; i < foundRows.Length; i++)
                    {
                        dr = dtquery.NewRow();
                        dr["HEADER"] = foundRows[i][0].ToString().Trim();
                        dtquery.Rows.Add(dr);
                        dr = QueryTable.NewRow();
                        dr["HEADER"] = foundRows[i][0].ToString().Trim();
                        QueryTable.Rows.Add(dr);
                        l = l + 1;

                        MainTable.Columns.Add("Alw" + l.ToString(), typeof(double));
                        TotalTable.Columns.Add("Alw" + l.ToString(), typeof(double));
                    }
                }

                foundRows = dtEmployee.Select("TRANSTYPE IN ('OVERTIME')");
                if (foundRows.Length != 0)
                {
                    for (int i = 0; i < foundRows.Length; i++)
                    {
                        dr = dtquery.NewRow();
                        dr["HEADER"] = foundRows[i][0].ToString().Trim();
                        dtquery.Rows.Add(dr);
                        dr = QueryTable.NewRow();
                        dr["HEADER"] = foundRows[i][0].ToString().Trim();
                        QueryTable.Rows.Add(dr);
                        l = l + 1;

                        MainTable.Columns.Add("Alw" + l.ToString(), typeof(double));
                        TotalTable.Columns.Add("Alw" + l.ToString(), typeof(double));
                    }
                }

                foundRows = dtEmployee.Select("TRANSTYPE IN ('SHIFT')");
                if (foundRows.Length != 0)
                {
                    for (int i = 0; i < foundRows.Length; i++)
                    {
                        dr = dtquery.NewRow();
                        dr["HEADER"] = foundRows[i][0].ToString().Trim();
                        dtquery.Rows.Add(dr);
                        dr = QueryTable.NewRow();
                        dr["HEADER"] = foundRows[i][0].ToString().Trim();
                        QueryTable.Rows.Add(dr);
                        l = l + 1;

                        MainTable.Columns.Add("Alw" + l.ToString(), typeof(double));
                        TotalTable.Columns.Add("Alw" + l.ToString(), typeof(double));
                    }
                }

                foundRows = dtEmployee.Select("TRANSTYPE IN ('RESTDAY')");
                if (foundRows.Length != 0)
                {
                    for (int i = 0; i < foundRows.Length; i++)
                    {
                        dr = dtquery.NewRow();
                        dr["HEADER"] = foundRows[i][0].ToString().Trim();
                        dtquery.Rows.Add(dr);
                        dr = QueryTable.NewRow();
                        dr["HEADER"] = foundRows[i][0].ToString().Trim();
                        QueryTable.Rows.Add(dr);
                        l = l + 1;

                        MainTable.Columns.Add("Alw" + l.ToString(), typeof(double));
                        TotalTable.Columns.Add("Alw" + l.ToString(), typeof(double));
                    }
                }

                // ALLOW codes with a non-negative employee amount become earning columns. Because
                // DISTINCT works on code and type over individual rows, a code with both positive
                // and negative amounts appears here and again among the deductions.
                sQue = "SELECT DISTINCT PAYCODE, TRANSTYPE FROM P_HTRX WHERE PERIOD = " + ddlPeriod.SelectedValue + " AND(AMT_EE <> 0 OR AMT_ER <> 0) AND CYCLE IN('" + sCycle + "') AND EMPCODE IN (" + sEmp + ") AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL) AND TRANSTYPE != 'WAGES' AND TRANSTYPE IN ('ALLOW') AND (AMT_EE >= 0) AND PAYCODE <> 'PCB'";
                bool CodeExists = DbConn.OpenTable(sQue, false, "FindAlwCode");
                if (!CodeExists)
                {
                    ErrMsg = DbConn.ErrMsg;
                }
                if (DbConn.dbDataSet.Tables["FindAlwCode"].Rows.Count > 0)
                {
                    for (int i = 0; i < DbConn.dbDataSet.Tables["FindAlwCode"].Rows.Count; i++)
                    {
                        DataRow dr_PayCode = DbConn.dbDataSet.Tables["FindAlwCode"].Rows[i];
                        string HeaderAlwTitle = string.Empty;
                        // The heading is the code's DESC in ALLOWNCE for the period's year, which
                        // is the first four characters of the period. It falls back to the code
                        // itself when there is no row or the text is blank.
                        sQue = "SELECT [DESC] FROM ALLOWNCE WHERE ALLOW_CODE = '" + dr_PayCode["PAYCODE"].ToString().Trim() + "' AND YEAR = " + ddlPeriod.SelectedValue.Substring(0, 4);
                        CodeExists = DbConn.OpenTable(sQue, false, "FindAlwDesc");
                        if (!CodeExists)
                        {
                            ErrMsg = DbConn.ErrMsg;
                        }
                        if (DbConn.dbDataSet.Tables["FindAlwDesc"].Rows.Count > 0)
                        {
                            if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["FindAlwDesc"].Rows[0]["DESC"].ToString().Trim()))
                            {
                                HeaderAlwTitle = DbConn.dbDataSet.Tables["FindAlwDesc"].Rows[0]["DESC"].ToString().Trim();
                            }
                            else
                            {
                                HeaderAlwTitle = dr_PayCode["PAYCODE"].ToString().Trim();
                            }
                        }
                        else
                        {
                            HeaderAlwTitle = dr_PayCode["PAYCODE"].ToString().Trim();
                        }

                        // The heading shown uses the description, while QueryTable keeps the raw
                        // pay code for the amount lookups below.
                        dr = dtquery.NewRow();
                        dr["HEADER"] = HeaderAlwTitle;
                        dtquery.Rows.Add(dr);
                        dr = QueryTable.NewRow();
                        dr["HEADER"] = dr_PayCode["PAYCODE"].ToString().Trim();
                        QueryTable.Rows.Add(dr);
                        l = l + 1;

                        MainTable.Columns.Add("Alw" + l.ToString(), typeof(double));
                        TotalTable.Columns.Add("Alw" + l.ToString(), typeof(double));

                        // Scratch tables are removed from dbDataSet after use, so they are not
                        // part of the DataSet handed to the report.
                        DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["FindAlwDesc"]);
                    }
                }
                DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["FindAlwCode"]);

                // The fixed columns after the earnings are GROSS_WAGE, then the employee EPF,
                // SOCSO and EIS, then PCB. The _1 suffix marks an employee-share column; the
                // lookups later map _1 and _2 to the same pay codes and pick AMT_EE or AMT_ER by
                // suffix.
                dr = dtquery.NewRow();
                dr["HEADER"] = "GROSS WAGE";
                dtquery.Rows.Add(dr);
                dr = QueryTable.NewRow();
                dr["HEADER"] = "GROSS_WAGE";
                QueryTable.Rows.Add(dr);
                l = l + 1;

                MainTable.Columns.Add("Alw" + l.ToString(), typeof(double));
                TotalTable.Columns.Add("Alw" + l.ToString(), typeof(double));

                dr = dtquery.NewRow();
                dr["HEADER"] = "EE EPF";
                dtquery.Rows.Add(dr);
                dr = QueryTable.NewRow();
                dr["HEADER"] = "EPF_EMP_1";
                QueryTable.Rows.Add(dr);
                l = l + 1;

                MainTable.Columns.Add("Alw" + l.ToString(), typeof(double));
                TotalTable.Columns.Add("Alw" + l.ToString(), typeof(double));

                dr = dtquery.NewRow();
                dr["HEADER"] = "EE SOCSO";
                dtquery.Rows.Add(dr);
                dr = QueryTable.NewRow();
                dr["HEADER"] = "SOCSO_EMP_1";
                QueryTable.Rows.Add(dr);
                l = l + 1;

                MainTable.Columns.Add("Alw" + l.ToString(), typeof(double));
                TotalTable.Columns.Add("Alw" + l.ToString(), typeof(double));

                dr = dtquery.NewRow();
                dr["HEADER"] = "EE EIS";
                dtquery.Rows.Add(dr);
                dr = QueryTable.NewRow();
                dr["HEADER"] = "EIS_EMP_1";
                QueryTable.Rows.Add(dr);
                l = l + 1;

                MainTable.Columns.Add("Alw" + l.ToString(), typeof(double));
                TotalTable.Columns.Add("Alw" + l.ToString(), typeof(double));

                dr = dtquery.NewRow();
                dr["HEADER"] = "EE PCB";
                dtquery.Rows.Add(dr);
                dr = QueryTable.NewRow();
                dr["HEADER"] = "PCB";
                QueryTable.Rows.Add(dr);
                l = l + 1;

                MainTable.Columns.Add("Alw" + l.ToString(), typeof(double));
                TotalTable.Columns.Add("Alw" + l.ToString(), typeof(double));

                // ALLOW codes with a negative employee amount become deduction columns, titled the
                // same way as the earnings.
                sQue = "SELECT DISTINCT PAYCODE, TRANSTYPE FROM P_HTRX WHERE PERIOD = " + ddlPeriod.SelectedValue + " AND(AMT_EE <> 0 OR AMT_ER <> 0) AND CYCLE IN('" + sCycle + "') AND EMPCODE IN (" + sEmp + ") AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL) AND TRANSTYPE != 'WAGES' AND TRANSTYPE IN ('ALLOW') AND (AMT_EE < 0) AND PAYCODE <> 'PCB'";
                CodeExists = DbConn.OpenTable(sQue, false, "FindDedCode");
                if (!CodeExists)
                {
                    ErrMsg = DbConn.ErrMsg;
                }
                if (DbConn.dbDataSet.Tables["FindDedCode"].Rows.Count > 0)
                {
                    for (int i = 0; i < DbConn.dbDataSet.Tables["FindDedCode"].Rows.Count; i++)
                    {
                        DataRow dr_PayCode = DbConn.dbDataSet.Tables["FindDedCode"].Rows[i];
                        string HeaderAlwTitle = string.Empty;
                        sQue = "SELECT [DESC] FROM ALLOWNCE WHERE ALLOW_CODE = '" + dr_PayCode["PAYCODE"].ToString().Trim() + "' AND YEAR = " + ddlPeriod.SelectedValue.Substring(0, 4);
                        CodeExists = DbConn.OpenTable(sQue, false, "FindAlwDesc");
                        if (!CodeExists)
                        {
                            ErrMsg = DbConn.ErrMsg;
                        }
                        if (DbConn.dbDataSet.Tables["FindAlwDesc"].Rows.Count > 0)
                        {
                            if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["FindAlwDesc"].Rows[0]["DESC"].ToString().Trim()))
                            {
                                HeaderAlwTitle = DbConn.dbDataSet.Tables["FindAlwDesc"].Rows[0]["DESC"].ToString().Trim();
                            }
                            else
                            {
                                HeaderAlwTitle = dr_PayCode["PAYCODE"].ToString().Trim();
                            }
                        }
                        else
                        {
                            HeaderAlwTitle = dr_PayCode["PAYCODE"].ToString().Trim();
                        }

                        dr = dtquery.NewRow();
                        dr["HEADER"] = HeaderAlwTitle;
                        dtquery.Rows.Add(dr);
                        dr = QueryTable.NewRow();
                        dr["HEADER"] = dr_PayCode["PAYCODE"].ToString().Trim();
                        QueryTable.Rows.Add(dr);
                        l = l + 1;

                        MainTable.Columns.Add("Alw" + l.ToString(), typeof(double));
                        TotalTable.Columns.Add("Alw" + l.ToString(), typeof(double));

                        DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["FindAlwDesc"]);
                    }
                }
                DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["FindDedCode"]);

                // After NETT_WAGE come EPF_EMP_2, SOCSO_EMP_2, EIS_EMP_2 and HRD, each read from
                // AMT_ER instead of AMT_EE.
                dr = dtquery.NewRow();
                dr["HEADER"] = "Net Wage";
                dtquery.Rows.Add(dr);
                dr = QueryTable.NewRow();
                dr["HEADER"] = "NETT_WAGE";
                QueryTable.Rows.Add(dr);
                l = l + 1;

                MainTable.Columns.Add("Alw" + l.ToString(), typeof(double));
                TotalTable.Columns.Add("Alw" + l.ToString(), typeof(double));

                dr = dtquery.NewRow();
                dr["HEADER"] = "ER EPF";
                dtquery.Rows.Add(dr);
                dr = QueryTable.NewRow();
                dr["HEADER"] = "EPF_EMP_2";
                QueryTable.Rows.Add(dr);
                l = l + 1;

                MainTable.Columns.Add("Alw" + l.ToString(), typeof(double));
                TotalTable.Columns.Add("Alw" + l.ToString(), typeof(double));

                dr = dtquery.NewRow();
                dr["HEADER"] = "ER SOCSO";
                dtquery.Rows.Add(dr);
                dr = QueryTable.NewRow();
                dr["HEADER"] = "SOCSO_EMP_2";
                QueryTable.Rows.Add(dr);
                l = l + 1;

                MainTable.Columns.Add("Alw" + l.ToString(), typeof(double));
                TotalTable.Columns.Add("Alw" + l.ToString(), typeof(double));

                dr = dtquery.NewRow();
                dr["HEADER"] = "ER EIS";
                dtquery.Rows.Add(dr);
                dr = QueryTable.NewRow();
                dr["HEADER"] = "EIS_EMP_2";
                QueryTable.Rows.Add(dr);
                l = l + 1;

                MainTable.Columns.Add("Alw" + l.ToString(), typeof(double));
                TotalTable.Columns.Add("Alw" + l.ToString(), typeof(double));

                dr = dtquery.NewRow();
                dr["HEADER"] = "HRD";
                dtquery.Rows.Add(dr);
                dr = QueryTable.NewRow();
                dr["HEADER"] = "HRD";
                QueryTable.Rows.Add(dr);
                l = l + 1;

                MainTable.Columns.Add("Alw" + l.ToString(), typeof(double));
                TotalTable.Columns.Add("Alw" + l.ToString(), typeof(double));
            }
            else
            {
                // With no transaction codes found, only the ten fixed columns are created, in the
                // same order as the populated branch: Alw1 is GROSS_WAGE and Alw10 is HRD.
                dr = dtquery.NewRow();
                dr["HEADER"] = "GROSS WAGE";
                dtquery.Rows.Add(dr);
                dr = QueryTable.NewRow();
                dr["HEADER"] = "GROSS_WAGE";
                QueryTable.Rows.Add(dr);
                l = l + 1;

                MainTable.Columns.Add("Alw" + l.ToString(), typeof(double));
                TotalTable.Columns.Add("Alw" + l.ToString(), typeof(double));

                dr = dtquery.NewRow();
                dr["HEADER"] = "EE EPF";
                dtquery.Rows.Add(dr);
                dr = QueryTable.NewRow();
                dr["HEADER"] = "EPF_EMP_1";
                QueryTable.Rows.Add(dr);
                l = l + 1;

                MainTable.Columns.Add("Alw" + l.ToString(), typeof(double));
                TotalTable.Columns.Add("Alw" + l.ToString(), typeof(double));

                dr = dtquery.NewRow();
                dr["HEADER"] = "EE SOCSO";
                dtquery.Rows.Add(dr);
                dr = QueryTable.NewRow();
                dr["HEADER"] = "SOCSO_EMP_1";
                QueryTable.Rows.Add(dr);
                l = l + 1;

                MainTable.Columns.Add("Alw" + l.ToString(), typeof(double));
                TotalTable.Columns.Add("Alw" + l.ToString(), typeof(double));

                dr = dtquery.NewRow();
                dr["HEADER"] = "EE EIS";
                dtquery.Rows.Add(dr);
                dr = QueryTable.NewRow();
                dr["HEADER"] = "EIS_EMP_1";
                QueryTable.Rows.Add(dr);
                l = l + 1;

                MainTable.Columns.Add("Alw" + l.ToString(), typeof(double));
                TotalTable.Columns.Add("Alw" + l.ToString(), typeof(double));

                dr = dtquery.NewRow();
                dr["HEADER"] = "EE PCB";
                dtquery.Rows.Add(dr);
                dr = QueryTable.NewRow();
                dr["HEADER"] = "PCB";
                QueryTable.Rows.Add(dr);
                l = l + 1;

                MainTable.Columns.Add("Alw" + l.ToString(), typeof(double));
                TotalTable.Columns.Add("Alw" + l.ToString(), typeof(double));

                dr = dtquery.NewRow();
                dr["HEADER"] = "Net Wage";
                dtquery.Rows.Add(dr);
                dr = QueryTable.NewRow();
                dr["HEADER"] = "NETT_WAGE";
                QueryTable.Rows.Add(dr);
                l = l + 1;

                MainTable.Columns.Add("Alw" + l.ToString(), typeof(double));
                TotalTable.Columns.Add("Alw" + l.ToString(), typeof(double));

                dr = dtquery.NewRow();
                dr["HEADER"] = "ER EPF";
                dtquery.Rows.Add(dr);
                dr = QueryTable.NewRow();
                dr["HEADER"] = "EPF_EMP_2";
                QueryTable.Rows.Add(dr);
                l = l + 1;

                MainTable.Columns.Add("Alw" + l.ToString(), typeof(double));
                TotalTable.Columns.Add("Alw" + l.ToString(), typeof(double));

                dr = dtquery.NewRow();
                dr["HEADER"] = "ER SOCSO";
                dtquery.Rows.Add(dr);
                dr = QueryTable.NewRow();
                dr["HEADER"] = "SOCSO_EMP_2";
                QueryTable.Rows.Add(dr);
                l = l + 1;

                MainTable.Columns.Add("Alw" + l.ToString(), typeof(double));
                TotalTable.Columns.Add("Alw" + l.ToString(), typeof(double));

                dr = dtquery.NewRow();
                dr["HEADER"] = "ER EIS";
                dtquery.Rows.Add(dr);
                dr = QueryTable.NewRow();
                dr["HEADER"] = "EIS_EMP_2";
                QueryTable.Rows.Add(dr);
                l = l + 1;

                MainTable.Columns.Add("Alw" + l.ToString(), typeof(double));
                TotalTable.Columns.Add("Alw" + l.ToString(), typeof(double));

                dr = dtquery.NewRow();
                dr["HEADER"] = "HRD";
                dtquery.Rows.Add(dr);
                dr = QueryTable.NewRow();
                dr["HEADER"] = "HRD";
                QueryTable.Rows.Add(dr);
                l = l + 1;

                MainTable.Columns.Add("Alw" + l.ToString(), typeof(double));
                TotalTable.Columns.Add("Alw" + l.ToString(), typeof(double));
            }

            // Keeps the real column count before padding. Example: two overtime codes, three
            // earning allowances and one deduction give 2 + 3 + 5 + 1 + 5 = 16 real columns, Alw1
            // to Alw16, so iTTRowCount is 16.
            iTTRowCount = l;

            // Pads both tables up to Alw150. With l at 16 the loop adds Alw17 to Alw150; at
            // exactly 150 it adds nothing; above 150 the condition fails and the extra real
            // columns stay as they are.
            if (l < 151)
            {
                for (int t = l; t < 150; t++)
                {
                    l = l + 1;

                    MainTable.Columns.Add("Alw" + l.ToString(), typeof(double));
                    TotalTable.Columns.Add("Alw" + l.ToString(), typeof(double));
                }
            }

            // Only the display headings reach the report, as HeaderTable; QueryTable stays local
            // as the lookup list.
            dtquery.TableName = "HeaderTable";
            DbConn.dbDataSet.Tables.Add(dtquery);


            if (dtEmployee.Rows.Count > 0)
            {
                // dtEmployee is replaced by a fresh table because from here on it holds employee
                // or group rows, which have a different shape from the pay-code list.
                dtEmployee = new DataTable();
                double BSALARY = 0;
                double PSALARY = 0;
                string sEmpNo = string.Empty;
                bool CodeExists = false;
                // Detail mode takes each employee in sEmp with the EMP_PROS row whose
                // PAY_EFFECTIVE_DATE is the latest on or before the period's last day. It adds
                // DEP, CST and SEC descriptions from CODE and sorts by the chosen grouping, then
                // by employee number. An employee with no such EMP_PROS row is left out.
                if (!chkSummary.Checked)
                {
                    string SortBy = string.Empty;
                    if (radioBLPrintBy.SelectedValue == "D")
                    {
                        SortBy = " ORDER BY EMP_PROS.DEPARTMENT,EMPLOYEE.EMP_NO";
                    }
                    else if (radioBLPrintBy.SelectedValue == "C")
                    {
                        SortBy = " ORDER BY EMP_PROS.COST_CENTRE,EMPLOYEE.EMP_NO";
                    }
                    // The NRIC column prefers EMPLOYEE.NEW_IC and falls back to PASSPORT_NO.
                    sQue = "SELECT DISTINCT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, " +
                        "CASE WHEN EMPLOYEE.NEW_IC<> NULL THEN EMPLOYEE.NEW_IC WHEN EMPLOYEE.NEW_IC <> '' THEN EMPLOYEE.NEW_IC ELSE EMPLOYEE.PASSPORT_NO END AS NRIC," +
                        "EMPLOYEE.DEPARTMENT_CODE, EMPLOYEE.COST_CENTRE_CODE, EMPLOYEE.HIRED_DATE, EMPLOYEE.TERMINATION_STATUS, " +
                        "EMPLOYEE.TERMINATION_DATE, EMPLOYEE.IS_SEMI_MTH, PAY_EFFECTIVE_DATE," +
                        "EMP_PROS.DEPARTMENT, EMP_PROS.COST_CENTRE, EMP_PROS.SECTION," +
                        "(SELECT[DESC] FROM CODE WHERE CATEGORY = 'DEP' AND CODE = EMP_PROS.DEPARTMENT) AS DEPARTMENT_DESC, " +
                        "(SELECT[DESC] FROM CODE WHERE CATEGORY = 'CST' AND CODE = EMP_PROS.COST_CENTRE) AS COST_CENTRE_DESC," +
                        "(SELECT[DESC] FROM CODE WHERE CATEGORY = 'SEC' AND CODE = EMP_PROS.SECTION) AS SECTION_DESC," +
                        "EMP_PROS.NEW_SALARY FROM EMPLOYEE " +
                        "INNER JOIN EMP_PROS ON EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO " +
                        "WHERE PAY_EFFECTIVE_DATE IN(SELECT MAX(PAY_EFFECTIVE_DATE) FROM EMP_PROS WHERE EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO AND PAY_EFFECTIVE_DATE <= '" + PayMonth + "-" + PayYear + "-" + DaysInCurrentMonth.ToString() + "') " +
                        "AND EMPLOYEE.EMP_NO IN (" + sEmp + ") " + m_Query + z_Query + w_Query + SortBy;
                }
                else
                {
                    // Summary mode first narrows sEmp to employees with any P_HTRX row in the
                    // period, as a quoted list. This branch runs only after the first query found
                    // rows for these employees in this period, so the list is not empty here.
                    sQue = "SELECT DISTINCT EMPCODE FROM P_HTRX WHERE EMPCODE IN (" + sEmp + ")  AND PERIOD = '" + ddlPeriod.SelectedValue + "' ORDER BY EMPCODE";
                    CodeExists = DbConn.OpenTable(sQue, false, "NewSummaryEmp");
                    if (!CodeExists)
                    {
                        ErrMsg = DbConn.ErrMsg;
                    }
                    if (DbConn.dbDataSet.Tables["NewSummaryEmp"].Rows.Count>0)
                    {
                        for (int r = 0; r < DbConn.dbDataSet.Tables["NewSummaryEmp"].Rows.Count; r++)
                        {
                            // Each code is opened with a quote and closed with a quote plus comma,
                            // except the last; rows A01 and A02 give 'A01' ,'A02'.
                            sEmpNo = sEmpNo + "'"+DbConn.dbDataSet.Tables["NewSummaryEmp"].Rows[r]["EMPCODE"].ToString().Trim();
                            if (r != DbConn.dbDataSet.Tables["NewSummaryEmp"].Rows.Count-1)
                            {
                                sEmpNo = sEmpNo + "' ,";
                            }
                            else
                            {
                                sEmpNo = sEmpNo + "'";
                            }
                        }
                        DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["NewSummaryEmp"]);
                    }

                    // Gives one row per department or cost centre, with NEW_SALARY summed over its
                    // employees' current EMP_PROS rows. Requiring both the latest effective date
                    // and the highest ID narrows each employee to a single record before summing.
                    if (radioBLPrintBy.SelectedValue == "D")
                    {
                        sQue = "SELECT DISTINCT EMP_PROS.DEPARTMENT AS DEPARTMENT_CODE, " +
                            "(SELECT[DESC] FROM CODE WHERE CATEGORY = 'DEP' AND CODE = EMP_PROS.DEPARTMENT) AS DEPARTMENT_NAME,"+
                            "SUM (NEW_SALARY) AS NEW_SALARY FROM EMPLOYEE " +
                            "INNER JOIN EMP_PROS ON EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO " +
                            "WHERE PAY_EFFECTIVE_DATE IN(SELECT MAX(PAY_EFFECTIVE_DATE) FROM EMP_PROS WHERE EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO AND PAY_EFFECTIVE_DATE <= '" + PayMonth + "-" + PayYear + "-" + DaysInCurrentMonth.ToString() + "') AND EMP_PROS.ID IN(SELECT MAX(EMP_PROS.ID) FROM EMP_PROS WHERE EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO AND PAY_EFFECTIVE_DATE <= '" + PayMonth + "-" + PayYear + "-" + DaysInCurrentMonth.ToString() + "') " +
                           "AND EMPLOYEE.EMP_NO IN (" + sEmpNo + ") " + m_Query + z_Query + w_Query + " GROUP BY EMP_PROS.DEPARTMENT ORDER BY EMP_PROS.DEPARTMENT";
                    }
                    else if (radioBLPrintBy.SelectedValue == "C")
                    {
                        sQue = "SELECT DISTINCT EMP_PROS.COST_CENTRE AS COST_CENTRE_CODE, " +
                        "(SELECT[DESC] FROM CODE WHERE CATEGORY = 'CST' AND CODE = EMP_PROS.COST_CENTRE) AS COST_CENTRE_NAME," +
                        "SUM (NEW_SALARY) AS NEW_SALARY FROM EMPLOYEE " +
                        "INNER JOIN EMP_PROS ON EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO " +
                        "WHERE PAY_EFFECTIVE_DATE IN(SELECT MAX(PAY_EFFECTIVE_DATE) FROM EMP_PROS WHERE EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO AND PAY_EFFECTIVE_DATE <= '" + PayMonth + "-" + PayYear + "-" + DaysInCurrentMonth.ToString() + "') AND EMP_PROS.ID IN(SELECT MAX(EMP_PROS.ID) FROM EMP_PROS WHERE EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO AND PAY_EFFECTIVE_DATE <= '" + PayMonth + "-" + PayYear + "-" + DaysInCurrentMonth.ToString() + "') " +
                        "AND EMPLOYEE.EMP_NO IN (" + sEmpNo + ") " + m_Query + z_Query + w_Query + " GROUP BY EMP_PROS.COST_CENTRE ORDER BY EMP_PROS.COST_CENTRE";
                    }
                }

                // Runs whichever employee or group query the branches above built; a failure
                // throws to CreateReport.
                bool b = DbConn.FillTable(sQue, false, ref dtEmployee);
                if (!b)
                {
                    throw new Exception(DbConn.ErrMsg);
                }
                for (int i = 0; i < dtEmployee.Rows.Count; i++)
                {
                    Boolean EmptyRecord = false;
                    // In detail mode an employee with no P_HTRX row for the period at all, in any
                    // cycle and including trial runs, gets no MainTable row.
                    if (!chkSummary.Checked)
                    {
                        sQue = "SELECT * FROM P_HTRX WHERE EMPCODE = '" + dtEmployee.Rows[i]["EMP_NO"].ToString().Trim() + "' AND PERIOD = '" + ddlPeriod.SelectedValue + "'";

                        CodeExists = DbConn.OpenTable(sQue, false, "FindEmptyRecord");
                        if (!CodeExists)
                        {
                            ErrMsg = DbConn.ErrMsg;
                        }
                        if (DbConn.dbDataSet.Tables["FindEmptyRecord"].Rows.Count == 0)
                        {
                            EmptyRecord = true;
                        }
                        DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["FindEmptyRecord"]);
                    }

                    DateTime dtHiredDate = new DateTime();
                    DateTime dtTermDate = new DateTime();
                    if (!EmptyRecord)
                    {
                        dr = MainTable.NewRow();
                        if (!chkSummary.Checked)
                        {

                            dr["EMPNO"] = dtEmployee.Rows[i]["EMP_NO"].ToString().Trim();
                            dr["EMPNAME"] = dtEmployee.Rows[i]["EMP_NAME"].ToString().Trim();
                            dr["NRIC"] = dtEmployee.Rows[i]["NRIC"].ToString().Trim();


                            // DEPTNO/DEPTNAME hold the primary grouping and COSTNO/COSTNAME the
                            // secondary for both print-by choices. TotalTable can therefore match
                            // on DEPTNO alone.
                            if (radioBLPrintBy.SelectedValue == "D")
                            {
                                dr["DEPTNO"] = dtEmployee.Rows[i]["DEPARTMENT"].ToString().Trim();
                                dr["DEPTNAME"] = dtEmployee.Rows[i]["DEPARTMENT_DESC"].ToString().Trim();

                                dr["COSTNO"] = dtEmployee.Rows[i]["COST_CENTRE"].ToString().Trim();
                                dr["COSTNAME"] = dtEmployee.Rows[i]["COST_CENTRE_DESC"].ToString().Trim();
                            }
                            else if (radioBLPrintBy.SelectedValue == "C")
                            {
                                dr["DEPTNO"] = dtEmployee.Rows[i]["COST_CENTRE"].ToString().Trim();
                                dr["DEPTNAME"] = dtEmployee.Rows[i]["COST_CENTRE_DESC"].ToString().Trim();

                                dr["COSTNO"] = dtEmployee.Rows[i]["DEPARTMENT"].ToString().Trim();
                                dr["COSTNAME"] = dtEmployee.Rows[i]["DEPARTMENT_DESC"].ToString().Trim();
                            }
                            
                            dr["SECTIONNO"] = dtEmployee.Rows[i]["SECTION"].ToString().Trim();
                            dr["SECTIONNAME"] = dtEmployee.Rows[i]["SECTION_DESC"].ToString().Trim();
                           
                            // Dates pass through their string form and Convert.ToDateTime, then
                            // are written as dd/MM/yyyy; an empty value leaves the cell DBNull.
                            if (!string.IsNullOrEmpty(dtEmployee.Rows[i]["HIRED_DATE"].ToString().Trim()))
                            {
                                dtHiredDate = Convert.ToDateTime(dtEmployee.Rows[i]["HIRED_DATE"].ToString().Trim());
                                dr["HDATE"] = dtHiredDate.ToString("dd/MM/yyyy");
                            }
                            if (!string.IsNullOrEmpty(dtEmployee.Rows[i]["TERMINATION_DATE"].ToString().Trim()))
                            {
                                dtTermDate = Convert.ToDateTime(dtEmployee.Rows[i]["TERMINATION_DATE"].ToString().Trim());
                                dr["TDATE"] = dtTermDate.ToString("dd/MM/yyyy");
                            }
                            // Only IS_SEMI_MTH equal to T gives Semi Monthly; any other value,
                            // blank or null, gives Monthly.
                            if (!string.IsNullOrEmpty(dtEmployee.Rows[i]["IS_SEMI_MTH"].ToString().Trim()))
                            {
                                if (dtEmployee.Rows[i]["IS_SEMI_MTH"].ToString().Trim() == "T")
                                {
                                    dr["PAYFREQ"] = "Semi Monthly";
                                }
                                else
                                {
                                    dr["PAYFREQ"] = "Monthly";
                                }
                            }
                            else
                            {
                                dr["PAYFREQ"] = "Monthly";
                            }
                            // EIDNO is the first EMPMISC row's CHAR2 for this employee when it is
                            // non-blank; otherwise the cell stays DBNull.
                            sQue = "SELECT CHAR2 FROM EMPMISC WHERE EMP_NO='" + dtEmployee.Rows[i]["EMP_NO"].ToString().Trim() + "'";
                            CodeExists = DbConn.OpenTable(sQue, false, "FindEIDNo");
                            if (!CodeExists)
                            {
                                ErrMsg = DbConn.ErrMsg;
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
                            // A summary row carries only the group code and name in
                            // DEPTNO/DEPTNAME; the employee and secondary-group columns stay
                            // DBNull.
                            if (radioBLPrintBy.SelectedValue == "D")
                            {
                                dr["DEPTNO"] = dtEmployee.Rows[i]["DEPARTMENT_CODE"].ToString().Trim();
                                dr["DEPTNAME"] = dtEmployee.Rows[i]["DEPARTMENT_NAME"].ToString().Trim();
                            }
                            else if (radioBLPrintBy.SelectedValue == "C")
                            {
                                dr["DEPTNO"] = dtEmployee.Rows[i]["COST_CENTRE_CODE"].ToString().Trim();
                                dr["DEPTNAME"] = dtEmployee.Rows[i]["COST_CENTRE_NAME"].ToString().Trim();
                            }
                        }
                        // BSALARY is NEW_SALARY rounded to two places: one employee's current
                        // salary in detail mode, the group's summed salary in summary mode. A null
                        // leaves the cell DBNull.
                        if (!string.IsNullOrEmpty(dtEmployee.Rows[i]["NEW_SALARY"].ToString().Trim()))
                        {
                            dr["BSALARY"] = Math.Round(Convert.ToDouble(dtEmployee.Rows[i]["NEW_SALARY"].ToString().Trim()), 2);
                        }

                        if (!chkSummary.Checked)
                        {
                            // Detail paid salary is the employee's BASIC amount for the chosen
                            // cycles. Rows are grouped by PAYCODE and AMT_EE, and only the first
                            // resulting row is read below.
                            sQue = "SELECT PAYCODE, AMT_EE FROM P_HTRX WHERE PERIOD = " + ddlPeriod.SelectedValue + " AND EMPCODE = '" + dtEmployee.Rows[i]["EMP_NO"].ToString().Trim() + "' AND (AMT_EE <> 0 OR AMT_ER <> 0) AND CYCLE IN ('" + sCycle + "') AND (TRIAL_RUN<> 'T' OR TRIAL_RUN IS NULL) AND PAYCODE = 'BASIC' GROUP BY PAYCODE, AMT_EE";
                        }
                        else
                        {
                            // Summary paid salary takes two steps. First it lists the employees
                            // from sEmpNo whose current EMP_PROS row is in this group, then it
                            // sums the distinct EMPCODE/AMT_EE BASIC rows for them.
                            if (radioBLPrintBy.SelectedValue == "D")
                            {
                                sQue = "SELECT EMP_PROS.EMP_NO FROM EMPLOYEE "+
                                    "INNER JOIN EMP_PROS ON EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO WHERE EMP_PROS.EMP_NO IN ("+sEmpNo+") AND DEPARTMENT = '" + dtEmployee.Rows[i]["DEPARTMENT_CODE"].ToString().Trim() + "' AND PAY_EFFECTIVE_DATE IN(SELECT MAX(PAY_EFFECTIVE_DATE) " +
                                    "FROM EMP_PROS WHERE EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO AND PAY_EFFECTIVE_DATE <= '" + PayMonth + "-" + PayYear + "-" + DaysInCurrentMonth.ToString() + "')";
                            }
                            else if (radioBLPrintBy.SelectedValue == "C")
                            {
                                sQue = "SELECT EMP_PROS.EMP_NO FROM EMPLOYEE " +
                                   "INNER JOIN EMP_PROS ON EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO WHERE EMP_PROS.EMP_NO IN (" + sEmpNo+") AND COST_CENTRE = '" + dtEmployee.Rows[i]["COST_CENTRE_CODE"].ToString().Trim() + "' AND PAY_EFFECTIVE_DATE IN(SELECT MAX(PAY_EFFECTIVE_DATE) " +
                                   "FROM EMP_PROS WHERE EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO AND PAY_EFFECTIVE_DATE <= '" + PayMonth + "-" + PayYear + "-" + DaysInCurrentMonth.ToString() + "')";
                            }

                            CodeExists = DbConn.OpenTable(sQue, false, "PSE");
                            if (!CodeExists)
                            {
                                ErrMsg = DbConn.ErrMsg;
                            }
                            string sPSE = string.Empty;
                            if (DbConn.dbDataSet.Tables["PSE"].Rows.Count > 0)
                            {
                                for (int s = 0; s < DbConn.dbDataSet.Tables["PSE"].Rows.Count; s++)
                                {
                                    sPSE = sPSE + "'" + DbConn.dbDataSet.Tables["PSE"].Rows[s]["EMP_NO"].ToString().Trim();
                                    if(s!= DbConn.dbDataSet.Tables["PSE"].Rows.Count-1)
                                    {
                                        sPSE= sPSE + "'" + " ,";
                                    }
                                    else
                                    {
                                        sPSE = sPSE + "'";
                                    }
                                }
                                DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["PSE"]);
                            }
                            else
                            {
                                // With no employee in the group the list becomes a single empty
                                // quoted value, so the IN clause still parses and matches no
                                // non-empty employee number.
                                sPSE = "''";
                            }

                            if (radioBLPrintBy.SelectedValue == "D")
                            {
                                sQue = "SELECT DISTINCT EMPCODE, AMT_EE FROM P_HTRX WHERE PERIOD = " + ddlPeriod.SelectedValue + " AND EMPCODE IN (SELECT EMP_PROS.EMP_NO FROM EMPLOYEE " +
                                 "INNER JOIN EMP_PROS ON EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO WHERE EMP_PROS.EMP_NO IN (" + sPSE+ ") AND DEPARTMENT = '" + dtEmployee.Rows[i]["DEPARTMENT_CODE"].ToString().Trim() + "' AND PAY_EFFECTIVE_DATE IN" +
                                 "(SELECT MAX(PAY_EFFECTIVE_DATE) FROM EMP_PROS WHERE EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO AND PAY_EFFECTIVE_DATE <= '" + PayMonth + "-" + PayYear + "-" + DaysInCurrentMonth.ToString() + "')) AND (AMT_EE <> 0 OR AMT_ER <> 0) AND CYCLE IN ('" + sCycle + "') AND (TRIAL_RUN<> 'T' OR TRIAL_RUN IS NULL) AND PAYCODE = 'BASIC'";
                            }
                            else if (radioBLPrintBy.SelectedValue == "C")
                            {
                                sQue = "SELECT DISTINCT EMPCODE, AMT_EE FROM P_HTRX WHERE PERIOD = " + ddlPeriod.SelectedValue + " AND EMPCODE IN (SELECT EMP_PROS.EMP_NO FROM EMPLOYEE " +
                                 "INNER JOIN EMP_PROS ON EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO WHERE EMP_PROS.EMP_NO IN (" + sPSE+ ") AND COST_CENTRE = '" + dtEmployee.Rows[i]["COST_CENTRE_CODE"].ToString().Trim() + "' AND PAY_EFFECTIVE_DATE IN" +
                                 "(SELECT MAX(PAY_EFFECTIVE_DATE) FROM EMP_PROS WHERE EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO AND PAY_EFFECTIVE_DATE <= '" + PayMonth + "-" + PayYear + "-" + DaysInCurrentMonth.ToString() + "')) AND (AMT_EE <> 0 OR AMT_ER <> 0) AND CYCLE IN ('" + sCycle + "') AND (TRIAL_RUN<> 'T' OR TRIAL_RUN IS NULL) AND PAYCODE = 'BASIC'";
                            }

                        }

                        CodeExists = DbConn.OpenTable(sQue, false, "PaidSalary");
                        if (!CodeExists)
                        {
                            ErrMsg = DbConn.ErrMsg;
                        }

                        if (DbConn.dbDataSet.Tables["PaidSalary"].Rows.Count > 0)
                        {
                           

                            // Detail mode takes the first row's AMT_EE and stores 0 when it is
                            // blank; summary mode adds every row.
                            if (!chkSummary.Checked)
                            {
                                if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["PaidSalary"].Rows[0]["AMT_EE"].ToString().Trim()))
                                {
                                    dr["PSALARY"] = Math.Round(Convert.ToDouble(DbConn.dbDataSet.Tables["PaidSalary"].Rows[0]["AMT_EE"].ToString().Trim()), 2);
                                }
                                else
                                {
                                    dr["PSALARY"] = 0;
                                }
                            }
                            else
                            {
                                // Each amount is rounded before adding and the sum is rounded
                                // again; BASIC rows of 3000.00 and 2500.50 give 5500.50.
                                double dTotal = 0;
                                for (int y = 0; y < DbConn.dbDataSet.Tables["PaidSalary"].Rows.Count; y++)
                                {
                                    if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["PaidSalary"].Rows[y]["AMT_EE"].ToString().Trim()))
                                    {
                                        dTotal = dTotal + Math.Round(Convert.ToDouble(DbConn.dbDataSet.Tables["PaidSalary"].Rows[y]["AMT_EE"].ToString().Trim()), 2);
                                    }
                                }
                                dr["PSALARY"] = Math.Round(Convert.ToDouble(dTotal), 2);
                                PSALARY = Math.Round(Convert.ToDouble(dTotal), 2);
                            }
                        }
                        else
                        {
                            // No BASIC row in the chosen cycles stores 0, so PSALARY is never
                            // DBNull once a row is built.
                            dr["PSALARY"] = 0;
                        }
                        DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["PaidSalary"]);

                        // For each pay-code column the lookup code is mapped first. EPF_EMP_1/2
                        // become EPF_EMP','EPFVOL_EMP, which inside IN ('...') expands to two
                        // literals. The SOCSO and EIS suffixes reduce to SOCSO_EMP and EIS_EMP,
                        // and any other value is used as the pay code itself.
                        if (QueryTable.Rows.Count > 0)
                        {
                            for (int j = 0; j < QueryTable.Rows.Count; j++)
                            {
                                string WHERE_PAYCODE = string.Empty;
                                if (QueryTable.Rows[j]["HEADER"].ToString().Trim() == "EPF_EMP_1" || QueryTable.Rows[j]["HEADER"].ToString().Trim() == "EPF_EMP_2")
                                {
                                    WHERE_PAYCODE = "EPF_EMP','EPFVOL_EMP";
                                }
                                else if (QueryTable.Rows[j]["HEADER"].ToString().Trim() == "SOCSO_EMP_1" || QueryTable.Rows[j]["HEADER"].ToString().Trim() == "SOCSO_EMP_2")
                                {
                                    WHERE_PAYCODE = "SOCSO_EMP";
                                }
                                else if (QueryTable.Rows[j]["HEADER"].ToString().Trim() == "EIS_EMP_1" || QueryTable.Rows[j]["HEADER"].ToString().Trim() == "EIS_EMP_2")
                                {
                                    WHERE_PAYCODE = "EIS_EMP";
                                }
                                else
                                {
                                    WHERE_PAYCODE = QueryTable.Rows[j]["HEADER"].ToString().Trim();
                                }

                                if (!chkSummary.Checked)
                                {
                                    // For EPF the inner query renames EPFVOL_EMP to EPF_EMP, so
                                    // the outer grouping returns one row that adds both; EPF_EMP
                                    // 440 and EPFVOL_EMP 110 give 550.
                                    if (WHERE_PAYCODE.Contains("EPF_EMP"))
                                    {
                                        sQue = "SELECT A.PAYCODE, " +
                                        "SUM(A.AMT_EE) [AMT_EE], SUM(A.AMT_ER) [AMT_ER] " +
                                        "FROM (SELECT CASE WHEN PAYCODE = 'EPFVOL_EMP' THEN 'EPF_EMP' ELSE LTRIM(RTRIM(PAYCODE)) END PAYCODE, " +
                                        "SUM(AMT_EE) AS AMT_EE, SUM(AMT_ER) AS AMT_ER FROM P_HTRX " +
                                        "WHERE PERIOD = " + ddlPeriod.SelectedValue + "AND EMPCODE = '" + dtEmployee.Rows[i]["EMP_NO"].ToString().Trim() + "' " +
                                        "AND (AMT_EE <> 0 OR AMT_ER <> 0) AND CYCLE IN ('" + sCycle + "') AND (TRIAL_RUN<> 'T' OR TRIAL_RUN IS NULL) AND PAYCODE IN ('" + WHERE_PAYCODE + "') " +
                                        "GROUP BY PAYCODE) A GROUP BY A.PAYCODE";
                                    }
                                    else
                                    {
                                        sQue = "SELECT PAYCODE,  SUM(AMT_EE) AS AMT_EE, SUM(AMT_ER) AS AMT_ER FROM P_HTRX WHERE PERIOD = " + ddlPeriod.SelectedValue + " AND EMPCODE = '" + dtEmployee.Rows[i]["EMP_NO"].ToString().Trim() + "' AND (AMT_EE <> 0 OR AMT_ER <> 0) AND CYCLE IN ('" + sCycle + "') AND (TRIAL_RUN<> 'T' OR TRIAL_RUN IS NULL) AND PAYCODE = '" + WHERE_PAYCODE + "' GROUP BY PAYCODE";
                                    }
                                }
                                else
                                {
                                    // Summary lookups filter transaction rows by their own
                                    // DEPARTMENT or COSTCENTER column and by the employees in
                                    // sEmpNo, not by the EMP_PROS assignment used for the salary
                                    // columns.
                                    if (radioBLPrintBy.SelectedValue == "D")
                                    {
                                        if (WHERE_PAYCODE.Contains("EPF_EMP"))
                                        {
                                            sQue = "SELECT A.PAYCODE, " +
                                            "SUM(A.AMT_EE) [AMT_EE], SUM(A.AMT_ER) [AMT_ER] "+
                                            "FROM (SELECT PAYCODE, SUM(AMT_EE) AS AMT_EE, SUM(AMT_ER) AS AMT_ER " +
                                            "FROM P_HTRX WHERE PERIOD = " + ddlPeriod.SelectedValue + " AND DEPARTMENT = '" + dtEmployee.Rows[i]["DEPARTMENT_CODE"].ToString().Trim() + "' AND (AMT_EE <> 0 OR AMT_ER <> 0) AND CYCLE IN ('" + sCycle + "') AND (TRIAL_RUN<> 'T' OR TRIAL_RUN IS NULL) " +
                                            "AND PAYCODE IN ('" + WHERE_PAYCODE + "') AND EMPCODE IN (" + sEmpNo + ") GROUP BY PAYCODE) A GROUP BY A.PAYCODE";
                                        }
                                        else
                                        {
                                            sQue = "SELECT PAYCODE, SUM(AMT_EE) AS AMT_EE, SUM(AMT_ER) AS AMT_ER FROM P_HTRX WHERE PERIOD = " + ddlPeriod.SelectedValue + " AND DEPARTMENT = '" + dtEmployee.Rows[i]["DEPARTMENT_CODE"].ToString().Trim() + "' AND (AMT_EE <> 0 OR AMT_ER <> 0) AND CYCLE IN ('" + sCycle + "') AND (TRIAL_RUN<> 'T' OR TRIAL_RUN IS NULL) AND PAYCODE = '" + WHERE_PAYCODE + "' AND EMPCODE IN (" + sEmpNo + ") GROUP BY PAYCODE";
                                        }
                                    }
                                    else if (radioBLPrintBy.SelectedValue == "C")
                                    {
                                        if (WHERE_PAYCODE.Contains("EPF_EMP"))
                                        {
                                            sQue = "SELECT A.PAYCODE, " +
                                            "SUM(A.AMT_EE) [AMT_EE], SUM(A.AMT_ER) [AMT_ER] " +
                                            "FROM (SELECT PAYCODE, SUM(AMT_EE) AS AMT_EE, SUM(AMT_ER) AS AMT_ER " +
                                            "FROM P_HTRX WHERE PERIOD = " + ddlPeriod.SelectedValue + " AND COSTCENTER = '" + dtEmployee.Rows[i]["COST_CENTRE_CODE"].ToString().Trim() + "' AND (AMT_EE <> 0 OR AMT_ER <> 0) AND CYCLE IN ('" + sCycle + "') AND (TRIAL_RUN<> 'T' OR TRIAL_RUN IS NULL) " +
                                            "AND PAYCODE IN ('" + WHERE_PAYCODE + "') AND EMPCODE IN (" + sEmpNo + ") GROUP BY PAYCODE) A GROUP BY A.PAYCODE";
                                        }
                                        else
                                        {
                                            sQue = "SELECT PAYCODE, SUM(AMT_EE) AS AMT_EE, SUM(AMT_ER) AS AMT_ER FROM P_HTRX WHERE PERIOD = " + ddlPeriod.SelectedValue + " AND COSTCENTER = '" + dtEmployee.Rows[i]["COST_CENTRE_CODE"].ToString().Trim() + "' AND (AMT_EE <> 0 OR AMT_ER <> 0) AND CYCLE IN ('" + sCycle + "') AND (TRIAL_RUN<> 'T' OR TRIAL_RUN IS NULL) AND PAYCODE = '" + WHERE_PAYCODE + "' AND EMPCODE IN (" + sEmpNo + ") GROUP BY PAYCODE";
                                       }
                                    }
                                }

                                CodeExists = DbConn.OpenTable(sQue, false, "FindPayCode");
                                if (!CodeExists)
                                {
                                    ErrMsg = DbConn.ErrMsg;
                                }
                                if (DbConn.dbDataSet.Tables["FindPayCode"].Rows.Count > 0)
                                {
                                    // The employer columns EPF_EMP_2, SOCSO_EMP_2, EIS_EMP_2 and
                                    // HRD take AMT_ER; all others take AMT_EE. ALW{n} reaches the
                                    // Alw{n} column because DataTable name lookup ignores case
                                    // when only one column matches. A returned row with a null
                                    // amount leaves the cell DBNull.
                                    if (QueryTable.Rows[j]["HEADER"].ToString().Trim() == "EPF_EMP_2" || QueryTable.Rows[j]["HEADER"].ToString().Trim() == "SOCSO_EMP_2" ||
                                        QueryTable.Rows[j]["HEADER"].ToString().Trim() == "EIS_EMP_2" || QueryTable.Rows[j]["HEADER"].ToString().Trim() == "HRD")
                                    {
                                        if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_ER"].ToString().Trim()))
                                        {
                                            dr["ALW" + (j + 1).ToString()] = Convert.ToDouble(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_ER"].ToString().Trim());
                                        }
                                    }
                                    else
                                    {
                                        if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim()))
                                        {
                                            dr["ALW" + (j + 1).ToString()] = Convert.ToDouble(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim());
                                        }
                                    }
                                }
                                else
                                {
                                    // No matching transactions stores 0 for the column.
                                    dr["ALW" + (j + 1).ToString()] = 0;
                                }
                                DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["FindPayCode"]);
                            }
                        }
                        // The row is added only after every pay-code column is filled, so skipped
                        // employees leave no partial rows.
                        MainTable.Rows.Add(dr);
                    }
                }

                // PayrollTable is registered in dbDataSet here so the group totals below can
                // select from the same rows.
                MainTable.TableName = "PayrollTable";
                DbConn.dbDataSet.Tables.Add(MainTable);

                if (!chkSummary.Checked)
                {
                    // Group totals, detail mode only: the distinct departments or cost centres of
                    // all employees in sEmp, with no date cutoff, each get a TotalTable row. Each
                    // row sums the PayrollTable rows whose DEPTNO matches, and a group with no
                    // matching rows gets zero totals.
                    String EmployeeCondition = string.Empty;
                    if (radioBLPrintBy.SelectedValue == "D")
                    {
                        sQue = "SELECT DISTINCT DEPARTMENT FROM EMPLOYEE " +
                            "INNER JOIN EMP_PROS ON EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO WHERE EMP_PROS.EMP_NO IN (" + sEmp + ") " + m_Query + z_Query + w_Query + "ORDER BY DEPARTMENT";
                    }
                    else if (radioBLPrintBy.SelectedValue == "C")
                    {
                        sQue = "SELECT DISTINCT COST_CENTRE FROM EMPLOYEE " +
                           "INNER JOIN EMP_PROS ON EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO WHERE EMP_PROS.EMP_NO IN (" + sEmp + ") " + m_Query + z_Query + w_Query + "ORDER BY COST_CENTRE";
                    }

                    bool f = DbConn.FillTable(sQue, false, ref dtEmployee);
                    if (!f)
                    {
                        throw new Exception(DbConn.ErrMsg);
                    }
                    if (dtEmployee.Rows.Count > 0)
                    {
                        for (int i = 0; i < dtEmployee.Rows.Count; i++)
                        {
                            dr = TotalTable.NewRow();
                            string dept = string.Empty;
                            if (radioBLPrintBy.SelectedValue == "D")
                            {
                                dept = dtEmployee.Rows[i]["DEPARTMENT"].ToString().Trim();
                            }
                            else if (radioBLPrintBy.SelectedValue == "C")
                            {
                                dept = dtEmployee.Rows[i]["COST_CENTRE"].ToString().Trim();
                            }
                            dr["DEPTNO"] = dept;
                            DataRow[] foundRows;
                            // The group code is placed in a quoted filter expression, and the rows
                            // found feed every column sum for this group.
                            foundRows = DbConn.dbDataSet.Tables["PayrollTable"].Select("DEPTNO = '" + dept + "'");
                            if (QueryTable.Rows.Count > 0)
                            {
                                for (int j = 0; j < QueryTable.Rows.Count; j++)
                                {
                                    double BSalary = 0;
                                    double PSalary = 0;
                                    double Amt = 0;
                                    // The group's basic and paid salary sums are written on each
                                    // pay-code pass, each time from the same rows; the Alw{j+1}
                                    // sum is the part that changes per pass.
                                    for (int k = 0; k < foundRows.Length; k++)
                                    {
                                        BSalary = BSalary + Convert.ToDouble(foundRows[k]["BSALARY"]);
                                        PSalary = PSalary + Convert.ToDouble(foundRows[k]["PSALARY"]);
                                    }
                                    dr["BSALARY"] = Math.Round(BSalary, 2);
                                    dr["PSALARY"] = Math.Round(PSalary, 2);
                                    BSALARY = BSALARY + Math.Round(BSalary, 2);
                                    PSALARY = PSALARY + Math.Round(BSalary, 2);
                                    if (foundRows.Length > 0)
                                    {
                                        for (int k = 0; k < foundRows.Length; k++)
                                        {
                                            Amt = Amt + Convert.ToDouble(foundRows[k]["ALW" + (j + 1).ToString()]);
                                        }
                                    }
                                    dr["ALW" + (j + 1).ToString()] = Amt;
                                }
                            }
                            TotalTable.Rows.Add(dr);
                        }
                    }

                    // TotalTable is handed to the report only in detail mode; summary mode has no
                    // TotalTable in the DataSet.
                    TotalTable.TableName = "TotalTable";
                    DbConn.dbDataSet.Tables.Add(TotalTable);
                }

                // GTotal is one column whose row order carries meaning. Row 0 is the basic salary
                // total, row 1 the paid salary total, and row i+2 the total for column Alw(i+1).
                // Detail mode sums TotalTable rows and summary mode sums MainTable rows.
                GTotalTable.Columns.Add("TOTAL", typeof(double));
                double GTotal = 0;
                if (!chkSummary.Checked)
                {
                    if (TotalTable.Rows.Count > 0)
                    {
                        for (int i = 0; i < TotalTable.Rows.Count; i++)
                        {
                            GTotal = GTotal + Math.Round(Convert.ToDouble(TotalTable.Rows[i]["BSALARY"].ToString().Trim()), 2);
                        }
                    }

                    dr = GTotalTable.NewRow();
                    dr["TOTAL"] = GTotal;
                    GTotalTable.Rows.Add(dr);
                }
                else
                {
                    if (MainTable.Rows.Count > 0)
                    {
                        for (int i = 0; i < MainTable.Rows.Count; i++)
                        {
                            GTotal = GTotal + Math.Round(Convert.ToDouble(MainTable.Rows[i]["BSALARY"].ToString().Trim()), 2);
                        }
                    }

                    dr = GTotalTable.NewRow();
                    dr["TOTAL"] = GTotal;
                    GTotalTable.Rows.Add(dr);
                }

                double GTotalSalary = 0;
                if (!chkSummary.Checked)
                {
                    if (TotalTable.Rows.Count > 0)
                    {
                        for (int i = 0; i < TotalTable.Rows.Count; i++)
                        {
                            GTotalSalary = GTotalSalary + Math.Round(Convert.ToDouble(TotalTable.Rows[i]["PSALARY"].ToString().Trim()), 2);
                        }
                    }
                    dr = GTotalTable.NewRow();
                    dr["TOTAL"] = GTotalSalary;
                    GTotalTable.Rows.Add(dr);
                }
                else
                {
                    if (MainTable.Rows.Count > 0)
                    {
                        for (int i = 0; i < MainTable.Rows.Count; i++)
                        {
                            GTotalSalary = GTotalSalary + Math.Round(Convert.ToDouble(MainTable.Rows[i]["PSALARY"].ToString().Trim()), 2);
                        }
                    }
                    dr = GTotalTable.NewRow();
                    dr["TOTAL"] = GTotalSalary;
                    GTotalTable.Rows.Add(dr);
                }

                // Per-code grand totals are queried straight from P_HTRX over every employee in
                // sEmp that passes the filters, instead of being summed from MainTable. EPF uses
                // IN on both codes, the same AMT_ER/AMT_EE rule applies, and a null or missing sum
                // stores 0.
                if (QueryTable.Rows.Count > 0)
                {
                    for (int i = 0; i < QueryTable.Rows.Count; i++)
                    {
                        dr = GTotalTable.NewRow();
                        string WHERE_PAYCODE = string.Empty;
                        string Select_PAYCODE = string.Empty;
                        if (QueryTable.Rows[i]["HEADER"].ToString().Trim() == "EPF_EMP_1" || QueryTable.Rows[i]["HEADER"].ToString().Trim() == "EPF_EMP_2")
                        {
                            WHERE_PAYCODE = "EPF_EMP','EPFVOL_EMP";
                        }
                        else if (QueryTable.Rows[i]["HEADER"].ToString().Trim() == "SOCSO_EMP_1" || QueryTable.Rows[i]["HEADER"].ToString().Trim() == "SOCSO_EMP_2")
                        {
                            WHERE_PAYCODE = "SOCSO_EMP";
                        }
                        else if (QueryTable.Rows[i]["HEADER"].ToString().Trim() == "EIS_EMP_1" || QueryTable.Rows[i]["HEADER"].ToString().Trim() == "EIS_EMP_2")
                        {
                            WHERE_PAYCODE = "EIS_EMP";
                        }
                        else
                        {
                            WHERE_PAYCODE = QueryTable.Rows[i]["HEADER"].ToString().Trim();
                        }
                        if (QueryTable.Rows[i]["HEADER"].ToString().Trim() == "EPF_EMP_2" || QueryTable.Rows[i]["HEADER"].ToString().Trim() == "SOCSO_EMP_2" ||
                            QueryTable.Rows[i]["HEADER"].ToString().Trim() == "EIS_EMP_2" || QueryTable.Rows[i]["HEADER"].ToString().Trim() == "HRD")
                        {
                            Select_PAYCODE = "SUM (AMT_ER) AS AMT_ER";
                        }
                        else
                        {
                            Select_PAYCODE = "SUM (AMT_EE) AS AMT_EE";
                        }

                        if (WHERE_PAYCODE.Contains("EPF_EMP"))
                        {
                            sQue = "SELECT " + Select_PAYCODE + " FROM P_HTRX WHERE PERIOD = " + ddlPeriod.SelectedValue + " AND (AMT_EE <> 0 OR AMT_ER <> 0) AND CYCLE IN ('" + sCycle + "') AND (TRIAL_RUN<> 'T' OR TRIAL_RUN IS NULL) AND PAYCODE IN ('" + WHERE_PAYCODE + "') AND EMPCODE IN (" + sEmp + ") AND EMPCODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO IS NOT NULL " + m_Query + z_Query + w_Query + ")";
                        }
                        else
                        {
                            sQue = "SELECT " + Select_PAYCODE + " FROM P_HTRX WHERE PERIOD = " + ddlPeriod.SelectedValue + " AND (AMT_EE <> 0 OR AMT_ER <> 0) AND CYCLE IN ('" + sCycle + "') AND (TRIAL_RUN<> 'T' OR TRIAL_RUN IS NULL) AND PAYCODE = '" + WHERE_PAYCODE + "' AND EMPCODE IN (" + sEmp + ") AND EMPCODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO IS NOT NULL " + m_Query + z_Query + w_Query + ")";
                        }
                        CodeExists = DbConn.OpenTable(sQue, false, "FindPayCode");
                        if (!CodeExists)
                        {
                            ErrMsg = DbConn.ErrMsg;
                        }
                        if (DbConn.dbDataSet.Tables["FindPayCode"].Rows.Count > 0)
                        {
                            
                            if (QueryTable.Rows[i]["HEADER"].ToString().Trim() == "EPF_EMP_2" || QueryTable.Rows[i]["HEADER"].ToString().Trim() == "SOCSO_EMP_2" ||
                                QueryTable.Rows[i]["HEADER"].ToString().Trim() == "EIS_EMP_2" || QueryTable.Rows[i]["HEADER"].ToString().Trim() == "HRD")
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
                        // One row is added per QueryTable row, in the same order, which keeps the
                        // row i+2 to Alw(i+1) pairing intact.
                        GTotalTable.Rows.Add(dr);
                    }
                }
                GTotalTable.TableName = "GTotal";
                DbConn.dbDataSet.Tables.Add(GTotalTable);
            }
            else
            {
                // With no transaction codes the report still gets PayrollTable and TotalTable with
                // all their columns but no rows.
                MainTable.TableName = "PayrollTable";
                DbConn.dbDataSet.Tables.Add(MainTable);

                TotalTable.TableName = "TotalTable";
                DbConn.dbDataSet.Tables.Add(TotalTable);

                GTotalTable.Columns.Add("TOTAL", typeof(string));
                // GTotal here is a string column filled with twelve null rows, not the numeric
                // totals built in the branch above.
                for (int i = 0; i < 12; i++)
                {
                    dr = GTotalTable.NewRow();
                    dr["TOTAL"] = null;
                    GTotalTable.Rows.Add(dr);
                }

                GTotalTable.TableName = "GTotal";
                DbConn.dbDataSet.Tables.Add(GTotalTable);
            }
            CloseDB();
            return DbConn.dbDataSet;
        }
        #endregion
        /// <summary>
        /// Picks the summary or detail template by the Summary checkbox. The path is relative to
        /// this page and becomes a disk path through MapPath in CreateReport.
        /// </summary>
        private string GetGenerateFilename()
        {
            if (chkSummary.Checked)
            {
                return @"../CustomizeReport/Template/PayrollDeptSummaryRpt.xlsx";
            }
            else
            {
                return @"../CustomizeReport/Template/PayrollDeptRpt.xlsx";
            }
        }

        /// <summary>
        /// For get the Company Name
        /// </summary>
        protected string GetCompanyName()
        {
            CompanynameAdapter admCompany = new CompanynameAdapter();
            string sCompanyname = string.Empty;

            // Needs an open DbConn. A failed profile read gives an empty name; on success the
            // first row's COMPANY is used, so success is taken to mean at least one row exists.
            bool recordexist = admCompany.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (!recordexist)
                return "";

            //Read profile record
            DataRow dr = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];

            sCompanyname = dr["COMPANY"].ToString().Trim();

            admCompany = null;
            return sCompanyname;
        }

        /*
         EMPSERV validation:
         In EMPSERV, to check the employee has been add in the EMPSERV table.
         Any of employee number not found, function will return value 1 (Yes, Have record)
         */
        private int EMPSERVValidation()
        {
            OpenDB();

            // GetEMPSERV checks the From–To range for the selected period against EMPSERV; a
            // non-empty result is shown to the user as the missing employee numbers.
            string m_EmployeeNo = adpPayRoll.GetEMPSERV(ref DbConn, ddlPeriod.SelectedValue, ddlFromEmployee.SelectedValue.Trim(), ddlToEmployee.SelectedValue.Trim());

            if (m_EmployeeNo != string.Empty)
            {
                string strMessage = "Employee[s] is missing in EMPSERV." + "</br>" + " Please contact support for assistance." + "</br>" + "Emp no:" + m_EmployeeNo;
                // The message uses </br> breaks, so MsgBoxPayroll receives markup, not plain text.
                MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, strMessage, false);
                return 1;
            }
            else
            {
                CloseDB();
                return 0;
            }
        }

        protected void ckbFullMonth_CheckedChanged(object sender, EventArgs e)
        {
            // Ticking Full Month selects and locks every cycle. Unticking clears and unlocks them,
            // so the user must then tick at least one, or the export click asks for a pay cycle.
            if (ckbFullMonth.Checked)
            {
                for (int i = 0; i < ckbCycle1.Items.Count; i++)
                    ckbCycle1.Items[i].Selected = true;

                for (int j = 0; j < ckbCycle2.Items.Count; j++)
                    ckbCycle2.Items[j].Selected = true;

                ckbCycle1.Enabled = false;
                ckbCycle2.Enabled = false;
            }
            else
            {
                for (int i = 0; i < ckbCycle1.Items.Count; i++)
                    ckbCycle1.Items[i].Selected = false;

                for (int j = 0; j < ckbCycle2.Items.Count; j++)
                    ckbCycle2.Items[j].Selected = false;

                ckbCycle1.Enabled = true;
                ckbCycle2.Enabled = true;
            }
        }

        /// <summary>
        /// Get Page Off Item Value
        /// </summary>
        protected void GetPageValue()
        {
            // Each ticked cycle value is followed by ',' and the final three characters are then
            // cut, leaving text that fits inside IN ('...'). E and 1 give E','1',' and then E','1;
            // a single E gives E',' (length 4) and then E.
            string AString = "";
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    AString = ckbCycle1.Items[i].Value.ToString() + "','";
                    sCycle = sCycle + AString;
                }
            }

            for (int j = 0; j < ckbCycle2.Items.Count; j++)
            {
                if (ckbCycle2.Items[j].Selected)
                {
                    AString = ckbCycle2.Items[j].Value.ToString() + "','";
                    sCycle = sCycle + AString;
                }
            }

            if (sCycle.Length > 3)
            {
                sCycle = sCycle.Substring(0, sCycle.Length - 3);
            }

            // Full Month replaces whatever the lists produced with nine fixed codes, regardless of
            // the values the list items hold.
            if (ckbFullMonth.Checked)
                sCycle = "E','M','S','B','1','2','3','4','5";

            // The range includes both ends whichever way round the user picked them, because the
            // loop runs from the lower index to the higher. Each non-blank value is quoted with
            // embedded quotes doubled; indexes 2 to 4 holding A03, A04 and A05 give 'A03', 'A04',
            // 'A05'.
            if (ddlFromEmployee.SelectedIndex <= ddlToEmployee.SelectedIndex)
            {
                for (int i = ddlFromEmployee.SelectedIndex; i <= ddlToEmployee.SelectedIndex; i++)
                {
                    sEmp += !string.IsNullOrEmpty(ddlFromEmployee.Items[i].Value) ? "'" + ddlFromEmployee.Items[i].Value.Replace("'", "''") + "'" : "";
                    sEmp += i != ddlToEmployee.SelectedIndex ? ", " : "";
                }
            }
            else
            {
                // When From sits after To, the same walk runs from the To index up to the From
                // index. Both dropdowns are filled with the same numbers in the same order, so
                // ddlToEmployee's items give the same values.
                for (int i = ddlToEmployee.SelectedIndex; i <= ddlFromEmployee.SelectedIndex; i++)
                {
                    sEmp += !string.IsNullOrEmpty(ddlToEmployee.Items[i].Value) ? "'" + ddlToEmployee.Items[i].Value.Replace("'", "''") + "'" : "";
                    sEmp += i != ddlFromEmployee.SelectedIndex ? ", " : "";
                }
            }
        }
        #endregion
    }
}
