/*
 * Builds a per-employee payroll breakdown for one period and sends it to the browser as an Excel
 * workbook filled from a template. On first load the page fills the From and To employee dropdowns
 * from the employee service and ticks every pay cycle. On the export click it checks the employee
 * range against EMPSERV, then turns the selected cycles and employees into quoted SQL lists in the
 * fields sCycle and sEmp, and only then starts the report chain. ExportReport calls CreateReport,
 * which opens the template, fills it with the DataSet from LoadData, and returns it to be saved
 * and written to the response. LoadData queries employee, progression, transaction, allowance and
 * pay-group tables through the shared DbConn and emits one output row per pay component per
 * employee, so GetPageValue must run before it.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Dynamic;
using AjaxControlToolkit;
using System.Web.UI.WebControls.Expressions;
using ICSharpCode.SharpZipLib.Zip;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using CrystalDecisions.CrystalReports.Engine;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Aspose.Cells;
using DataTable = System.Data.DataTable;
using PayrollAdapter = Lorrerex.eSolution.ePayroll.Adapters.PayrollAdapter;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia.CustomizeReport
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class TransposeReport : EPayrollBasePage
    {
        /// <summary>
        /// Pay cycle codes joined by ',' but without the outer quotes (for example E','M), so
        /// LoadData can wrap it as CYCLE IN ('...'). GetPageValue fills it, and an empty value
        /// stops the export.
        /// </summary>
        protected string sCycle = string.Empty;
        /// <summary>
        /// Comma-and-space list of quoted employee numbers built by GetPageValue, such as '001',
        /// '002'. LoadData strips the quotes again and splits it into single numbers.
        /// </summary>
        protected string sEmp = string.Empty;
        /// <summary>
        /// Upper-cased user id from the EPayrollToken session object, passed to the template as the
        /// UserId value.
        /// </summary>
        protected string sUserId = string.Empty;
        /// <summary>
        /// Login year, read on every request and used only to build FromDate and ToDate.
        /// </summary>
        int year;
        string XQuery;
        string UQuery;
        /// <summary>
        /// First and last day of the login year, set on every request in Page_Load.
        /// </summary>
        DateTime FromDate;
        DateTime ToDate;

        int intVal = 0;
        /// <summary>
        /// Result of EMPSERVValidation. A value of 1 means some employees in the range are missing
        /// from EMPSERV, and the export is skipped.
        /// </summary>
        int intVal1 = 0;
        string userid = string.Empty;
        string epayrollUserID = string.Empty;
        PeriodAdapter adpPeriod = new PeriodAdapter();
        EmployeeAdapter adpEmp = new EmployeeAdapter();
        EMSGlobal adtEmsGlobal = new EMSGlobal();
        CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        /// <summary>
        /// Payroll adapter whose IsNewMethod flag Page_Load sets from configuration before
        /// EMPSERVValidation calls GetEMPSERV on it.
        /// </summary>
        private PayrollAdapter adpPayRoll = new PayrollAdapter();
        ReportUtility reportUtil;
        Query query;
        protected string sCompanyBrake = string.Empty;
        protected string sPageFlag = string.Empty;
        private string New_Function = string.Empty;
        /// <summary>
        /// Runs on every request and refreshes the session-derived fields each time. The period
        /// box, dropdowns and cycle ticks are filled only on the first GET, so a postback keeps the
        /// user's choices.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The flag is turned on only when the app setting exists and, once trimmed, equals
            // "1". Any other value leaves the adapter's default.
            if (ConfigurationManager.AppSettings["IsPayrollReportNewMethod"] != null && ConfigurationManager.AppSettings["IsPayrollReportNewMethod"].ToString().Trim() == "1")
                adpPayRoll.IsNewMethod = true;

            // Both session tokens are cast directly, so the page needs an EPayrollToken and a
            // LoginToken in session before it can load.
            sUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            year = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year.ToInt();
            // The date strings are parsed with the current culture, so they assume a day-first
            // format. A login year Y gives the 1st of January and the 31st of December of Y.
            FromDate = Convert.ToDateTime("01/01/" + year.ToString());
            ToDate = Convert.ToDateTime("31/12/" + year.ToString());
            UQuery = adtEmsGlobal.EmsGlobalQuery();
            XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;

            if (!Page.IsPostBack)
            {
                // OpenDB and CloseDB bracket the first-load binding, although the dropdown data
                // comes from a web service rather than from DbConn.
                OpenDB();
                // The login year and month are combined into the period text. empddlDatabinding
                // then reads it back as Query.Period, so this assignment has to come first.
                string period = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year + ((LoginToken)HttpContext.Current.Session["LoginToken"]).Month;
                txtCurrentPeriod.Text = period;
                empddlDatabinding();
                // Ticks Full Month and every cycle so the page opens with all cycles selected.
                CheckBoxList_AutoSelect();
                CloseDB();
            }
        }
        #region btnExportToExcel
        /// <summary>
        /// Loads the employees visible to this user for the current period and fills both range
        /// dropdowns with their numbers, sorted ascending. It then selects the first item in From
        /// and the last in To, so the default range covers everyone.
        /// </summary>
        private void empddlDatabinding()
        {
            EMSGlobal adtGlobal = new Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal();
            // Builds the user query part with both spellings of the EMPLOYEE company-code column
            // mapped to EMPSERV.COMPANY.
            string part = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.UQuery(new Dictionary<string, string>()
            {
                { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" },
                { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" }
            });
            // The service filters by the mapped user query, the session XQuery, the wage-hide flag
            // and the period typed in txtCurrentPeriod.
            Query query = new Query()
            {
                UQuery = part,
                XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery,
                WageQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde,
                Period = txtCurrentPeriod.Text.Trim()
            };

            Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient ws = new Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient();
            Lorrerex.eSolution.ePayroll.EmpServService.EmpServBALClient wsEmpserv = new EmpServService.EmpServBALClient();
            var _accessToken = GetAccessToken();

            System.Data.DataTable lstEmp = new System.Data.DataTable();
            // The service result is converted to a DataTable. Only its first two columns are used,
            // whatever they were originally named.
            lstEmp = wsEmpserv.LoadEmployeeForDropdownList(query, _accessToken).ToTable();

            if (lstEmp.Rows.Count > 0)
            {
                // Renames the first two columns so the sort and the loop below can refer to EMP_NO
                // and EMP_NAME.
                lstEmp.Columns[0].ColumnName = "EMP_NO";
                lstEmp.Columns[1].ColumnName = "EMP_NAME";
                // The rows are sorted by employee number before the loop below reads them.
                lstEmp.DefaultView.Sort = lstEmp.Columns[0].ColumnName + " ASC";
                // ToTable materialises the sorted view, so later reads of Rows follow that order.
                // GetPageValue depends on this order because it picks employees by a range of
                // dropdown indexes.
                lstEmp = lstEmp.DefaultView.ToTable();

                // Two separate item lists are built so the dropdowns don't share ListItem objects.
                // ListItem(text) sets no value, so Value falls back to the employee number text,
                // which is what GetPageValue reads.
                List<ListItem> myItem1 = new List<ListItem>();
                List<ListItem> myItem2 = new List<ListItem>();
                foreach (DataRow row in lstEmp.Rows)
                {
                    myItem1.Add(new ListItem(row["EMP_NO"].ToString().Trim()));
                    myItem2.Add(new ListItem(row["EMP_NO"].ToString().Trim()));
                }
                ddlFromEmployee.Items.Clear();
                ddlToEmployee.Items.Clear();
                ddlFromEmployee.Items.AddRange(myItem1.ToArray());
                ddlToEmployee.Items.AddRange(myItem2.ToArray());

                // Only the From list is stored in session under PayrollEmployeeList, and only when
                // it has items.
                if (myItem1.Count > 0)
                    Session["PayrollEmployeeList"] = myItem1;
            }

            // Example: with employees 001, 002 and 003, From selects 001 (index 0) and To selects
            // 003 (index 2).
            if (ddlFromEmployee.Items.Count > 0)
            {
                ddlFromEmployee.SelectedIndex = 0;
                ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
            }
            else
            {
                // With no employees, each list gets a single blank item, and GetPageValue adds
                // nothing to sEmp for an empty value.
                ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                ddlToEmployee.Items.Insert(0, new ListItem("", ""));
            }
        }
        /// <summary>
        /// Puts the cycle controls in the Full Month state: every cycle ticked and both lists
        /// disabled. This matches what ckbFullMonth_CheckedChanged does when the box is checked.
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
            ckbCycle1.Enabled = false;
            ckbCycle2.Enabled = false;
        }

        /// <summary>
        /// Handles the export button in a fixed order: the EMPSERV check, then GetPageValue to
        /// build sCycle and sEmp, then the Excel export only if a cycle is set.
        /// </summary>
        protected void btnExportExcel_Click(object sender, EventArgs e)
        {
            // A return of 1 means EMPSERVValidation has already shown a warning, so nothing else
            // runs.
            intVal1 = EMPSERVValidation();

            if (intVal1 != 1)
            {
                GetPageValue();
                // sCycle stays empty only when Full Month is off and no cycle is ticked. Otherwise
                // the ticked values or the fixed full-month list fill it.
                if (!string.IsNullOrEmpty(sCycle))
                {
                    ExportReport(ReportFormat.Excel);
                }
                else
                {
                    MsgBox.MsgPrompt(this, "Please Select a Pay Cycle!");
                }
            }
        }

        /// <summary>
        /// Builds the workbook through CreateReport and, when one comes back, saves it as xlsx into
        /// memory and sends it as a download. A null result means CreateReport has already shown a
        /// message, and the response is left untouched.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            FlexCel.Core.ExcelFile templateFile = CreateReport();
            if (templateFile != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    var path = GetGenerateFilename();
                    ReportFormat _template = reportFormat;
                    // Names the sheet after the period text, so period P gives PAYROLL_RPT_P.
                    templateFile.SheetName = "PAYROLL_RPT_" + txtCurrentPeriod.Text.Trim();
                    templateFile.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                    // The workbook is written to memory first, so its full length is known for the
                    // Content-Length header.
                    templateFile.Save(ms, FlexCel.Core.TFileFormats.Xlsx);
                    // Rewinds the stream after saving. ToArray below copies the whole buffer
                    // regardless of position.
                    ms.Position = 0;

                    // Clear drops any page output already buffered, so the body holds only the
                    // workbook bytes.
                    Response.Clear();
                    // The download name repeats the period, as in Transpose_Excel_Rpt_P.xlsx.
                    Response.AddHeader("Content-Disposition", "attachment; filename=Transpose_Excel_Rpt_" + txtCurrentPeriod.Text.Trim() + ".xlsx");
                    Response.AddHeader("Content-Length", ms.Length.ToString());
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(ms.ToArray());
                    // Sends a fileDownloadToken cookie holding the value of the hidden TokenValue
                    // field along with the file.
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.Flush();
                    // Response.End stops the request after the file, so no page markup follows the
                    // workbook bytes.
                    Response.End();
                }
            }
        }

        /// <summary>
        /// Opens the xlsx template, loads the report data and lets FlexCel fill the template with
        /// it. It returns the filled file, or null after showing a message when the template path
        /// is empty, there is no data, or an exception occurs.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport()
        {
            try
            {
                FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);
                var temp = GetGenerateFilename();

                if (!string.IsNullOrEmpty(temp))
                {
                    // The template path is relative to the page, so MapPath resolves it against
                    // this page's folder.
                    xls.Open(Page.MapPath(temp));

                    using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
                    {
                        DataSet ds = new DataSet();
                        // LoadData opens and closes DbConn itself and returns DbConn's DataSet
                        // with TPSTable added, so every table in that set is handed to the report.
                        ds = LoadData();

                        // An empty TPSTable ends with the No Data message. That happens when no
                        // employee had data or when every employee was dropped as all-zero.
                        if (ds.Tables["TPSTable"].Rows.Count != 0)
                        {
                            // Passing the whole DataSet makes each of its tables available to the
                            // template by its table name.
                            fr.AddTable(ds);
                            // Day, month, year and time of the export are passed to the template
                            // as separate string values.
                            fr.SetValue("Days", System.DateTime.Now.Day.ToString());
                            fr.SetValue("Months", System.DateTime.Now.Month.ToString());
                            fr.SetValue("Years", System.DateTime.Now.Year.ToString());
                            fr.SetValue("Time", System.DateTime.Now.ToLongTimeString());
                            fr.SetValue("UserId", sUserId);

                            // Run fills the opened template in place, which is why xls itself is
                            // returned.
                            fr.Run(xls);

                            return xls;
                        }
                        else
                        {
                            MsgBox.MsgPrompt(this.Page, "No Data.");
                            return null;
                        }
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
                // Matches on the message text rather than the exception type. Any exception whose
                // message mentions OutOfMemoryException triggers a forced collection and the
                // shorten-the-range prompt. Every other failure shows its own message.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(this.Page, ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Builds TPSTable, a long-form table with one row per pay component per selected employee.
        /// Components are basic pay, NPL_DAY, NPL_HOUR, ABSENT, OVERTIME, SHIFT, RESTDAY,
        /// allowances, deductions, the employee and employer contributions, and HRD. Each row
        /// repeats the employee's identity, dates and wage totals. It reads sEmp and sCycle, so
        /// GetPageValue must have run first.
        /// </summary>
        private DataSet LoadData()
        {

            OpenDB();
            string sXFilter = string.Empty;
            string sXUserFilter = string.Empty;
            string sXWFilter = string.Empty;
            if (!string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery))
            {
                sXFilter = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            }
            if (EPayrollSession.sIsQuery == "Y")
            {
                sXUserFilter = EMSGlobal.UserQuery();
            }
            if (EPayrollSession.sIsWageHIde == "Q") //for wage hide
            {
                sXWFilter = " AND NOT (EMPLOYEE.EMP_NO <> '' " + EPayrollSession.WQuery + ") ";
            }

            // dtTPSTable is the output; dtTPS is reloaded per employee with that employee's
            // transactions and filtered in memory.
            DataTable dtTPSTable = new DataTable();
            DataTable dtEmp = new DataTable();
            DataTable dtTPS = new DataTable();
            DataTable dtCompanyDetails = new DataTable();
            DataTable dtrpt = new DataTable();

            dtTPSTable.Clear();
            DataRow dr = null;
            bool blnSuccess;
            string sSql = string.Empty;

            #region Get Selected Employees
            string sEmp1 = string.Empty;
            // Example: "'001', '002', '003'" becomes "'001,002,003'" here, then loses its first
            // and last quote in the next two steps to give 001,002,003, which splits into three
            // numbers. sEmp must hold at least one quoted number for the substrings to work.
            sEmp1 = this.sEmp.Replace("', '", ",");
            sEmp1 = sEmp1.Substring(1);
            sEmp1 = sEmp1.Substring(0, sEmp1.Length - 1);
            string[] sList = sEmp1.Split(',');
            #endregion

            DataTable dt = new DataTable();
            DataTable dt3 = new DataTable();
            // dtEmp holds one row per selected employee who has an EMP_PROS record, carrying the
            // latest progression figures. It drives the main loop and the final all-zero check.
            dtEmp.Columns.Add("EMP_NO", typeof(System.String));
            dtEmp.Columns.Add("EMP_NAME", typeof(System.String));
            dtEmp.Columns.Add("NRICPASSP", typeof(System.String));
            dtEmp.Columns.Add("DEPARTMENT_CODE", typeof(System.String));
            dtEmp.Columns.Add("COST_CENTRE_CODE", typeof(System.String));
            dtEmp.Columns.Add("HIRED_DATE", typeof(System.DateTime));
            dtEmp.Columns.Add("TERMINATION_STATUS", typeof(System.String));
            dtEmp.Columns.Add("TERMINATION_DATE", typeof(System.DateTime));
            dtEmp.Columns.Add("PROGRESSION_DATE", typeof(System.DateTime));
            dtEmp.Columns.Add("CAREERID", typeof(System.Int32));
            dtEmp.Columns.Add("OLD_SALARY", typeof(System.Double));
            dtEmp.Columns.Add("INCREMENT_AMT", typeof(System.Double));
            dtEmp.Columns.Add("NEW_SALARY", typeof(System.Double));

            // Runs one query per employee number. Because of the INNER JOIN, an employee without
            // an EMP_PROS row gets no dtEmp row and does not appear in the report.
            for (int u = 0; u < sList.Length; u++)
            {
                // Picks the EMP_PROS rows at the employee's latest PROGRESSION_DATE. NRICPASSP
                // takes NEW_IC when it is non-empty, and PASSPORT_NO otherwise.
                sSql = "SELECT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, CASE WHEN EMPLOYEE.NEW_IC <> NULL THEN EMPLOYEE.NEW_IC WHEN EMPLOYEE.NEW_IC <> '' THEN EMPLOYEE.NEW_IC ELSE EMPLOYEE.PASSPORT_NO END AS NRICPASSP,EMPLOYEE.DEPARTMENT_CODE, EMPLOYEE.COST_CENTRE_CODE, EMPLOYEE.HIRED_DATE, EMPLOYEE.TERMINATION_STATUS, EMPLOYEE.TERMINATION_DATE, PROGRESSION_DATE,CAREERID, OLD_SALARY,EMP_PROS.INCREMENT_AMT,NEW_SALARY FROM EMPLOYEE INNER JOIN EMP_PROS ON EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO WHERE PROGRESSION_DATE IN (SELECT MAX(PROGRESSION_DATE) FROM EMP_PROS WHERE EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO )  AND EMPLOYEE.EMP_NO IN ('" + sList[u].ToString() + "') ORDER BY EMPLOYEE.EMP_NO";
                blnSuccess = DbConn.FillTable(sSql, false, ref dt);
                if (!blnSuccess)
                {
                    throw new Exception(DbConn.ErrMsg);
                }

                // Several rows mean more than one progression record shares the latest date. The
                // second query then keeps only the row whose EMP_PROS.ID is the employee's highest
                // ID, provided that row is also on the latest date.
                if (dt.Rows.Count > 1)
                {
                    sSql = "SELECT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, CASE WHEN EMPLOYEE.NEW_IC <> NULL THEN EMPLOYEE.NEW_IC WHEN EMPLOYEE.NEW_IC <> '' THEN EMPLOYEE.NEW_IC ELSE EMPLOYEE.PASSPORT_NO END AS NRICPASSP,EMPLOYEE.DEPARTMENT_CODE, EMPLOYEE.COST_CENTRE_CODE, EMPLOYEE.HIRED_DATE, EMPLOYEE.TERMINATION_STATUS, EMPLOYEE.TERMINATION_DATE, PROGRESSION_DATE,CAREERID, OLD_SALARY,EMP_PROS.INCREMENT_AMT,NEW_SALARY FROM EMPLOYEE INNER JOIN EMP_PROS ON EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO WHERE PROGRESSION_DATE IN (SELECT MAX(PROGRESSION_DATE) FROM EMP_PROS WHERE EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO )  AND EMPLOYEE.EMP_NO IN ('" + sList[u].ToString() + "') AND EMP_PROS.ID = (SELECT TOP 1 EMP_PROS.ID FROM EMP_PROS WHERE EMP_NO IN ('" + sList[u].ToString() + "') ORDER BY ID DESC) ORDER BY EMPLOYEE.EMP_NO";
                    blnSuccess = DbConn.FillTable(sSql, false, ref dt3);
                    if (!blnSuccess)
                    {
                        throw new Exception(DbConn.ErrMsg);
                    }
                }
                else
                {
                    // With one row or none, dt is copied as is, so dt3 is empty when the employee
                    // has no EMP_PROS data.
                    dt3 = dt.Copy();
                }

                // Only the first row of dt3 is used for the employee.
                if (dt3.Rows.Count > 0)
                {
                    dr = dtEmp.NewRow();
                    DateTime HireDate = default(DateTime);
                    DateTime ResignDate = default(DateTime);
                    DateTime IncDate = default(DateTime);
                    // Text fields are trimmed. The EMP_NO stored here is the value the final
                    // all-zero check matches against TPSTable.
                    dr["EMP_NO"] = dt3.Rows[0]["EMP_NO"].ToString().Trim();
                    dr["EMP_NAME"] = dt3.Rows[0]["EMP_NAME"].ToString().Trim();
                    dr["NRICPASSP"] = dt3.Rows[0]["NRICPASSP"].ToString().Trim();
                    dr["DEPARTMENT_CODE"] = dt3.Rows[0]["DEPARTMENT_CODE"].ToString().Trim();
                    dr["COST_CENTRE_CODE"] = dt3.Rows[0]["COST_CENTRE_CODE"].ToString().Trim();
                    dr["TERMINATION_STATUS"] = dt3.Rows[0]["TERMINATION_STATUS"].ToString().Trim();
                    dr["CAREERID"] = dt3.Rows[0]["CAREERID"].ToInt();

                    // Empty dates are left unset (DBNull) rather than defaulted. Dates that are
                    // present are stored as dd/MM/yyyy strings into DateTime-typed columns.
                    if (!string.IsNullOrEmpty(dt3.Rows[0]["HIRED_DATE"].ToString().Trim()))
                    {
                        HireDate = Convert.ToDateTime(dt3.Rows[0]["HIRED_DATE"].ToString().Trim());
                        dr["HIRED_DATE"] = HireDate.ToString("dd/MM/yyyy");
                    }

                    if (!string.IsNullOrEmpty(dt3.Rows[0]["TERMINATION_DATE"].ToString().Trim()))
                    {
                        ResignDate = Convert.ToDateTime(dt3.Rows[0]["TERMINATION_DATE"].ToString().Trim());
                        dr["TERMINATION_DATE"] = ResignDate.ToString("dd/MM/yyyy");
                    }

                    if (!string.IsNullOrEmpty(dt3.Rows[0]["PROGRESSION_DATE"].ToString().Trim()))
                    {
                        IncDate = Convert.ToDateTime(dt3.Rows[0]["PROGRESSION_DATE"].ToString().Trim());
                        dr["PROGRESSION_DATE"] = IncDate.ToString("dd/MM/yyyy");
                    }

                    // Missing salary figures become 0 instead of DBNull.
                    double OldSalary = 0;
                    double IncAmt = 0;
                    double NewSalary = 0;

                    if (!string.IsNullOrEmpty(dt3.Rows[0]["OLD_SALARY"].ToString().Trim()))
                    {
                        OldSalary = Convert.ToDouble(dt3.Rows[0]["OLD_SALARY"].ToString().Trim());
                    }
                    dr["OLD_SALARY"] = OldSalary;

                    if (!string.IsNullOrEmpty(dt3.Rows[0]["INCREMENT_AMT"].ToString().Trim()))
                    {
                        IncAmt = Convert.ToDouble(dt3.Rows[0]["INCREMENT_AMT"].ToString().Trim());
                    }
                    dr["INCREMENT_AMT"] = IncAmt;


                    if (!string.IsNullOrEmpty(dt3.Rows[0]["NEW_SALARY"].ToString().Trim()))
                    {
                        NewSalary = Convert.ToDouble(dt3.Rows[0]["NEW_SALARY"].ToString().Trim());
                    }
                    dr["NEW_SALARY"] = NewSalary;

                    dtEmp.Rows.Add(dr);
                }

            }

            // The column order matters: AMOUNT is index 14 (EMP_NO is 0 and FREQ is 15), and the
            // all-zero check reads AMOUNT by that position.
            dtTPSTable.Columns.Add("EMP_NO", typeof(System.String));
            dtTPSTable.Columns.Add("EMP_NAME", typeof(System.String));
            dtTPSTable.Columns.Add("NRICPASSP", typeof(System.String));
            dtTPSTable.Columns.Add("DEPT", typeof(System.String));
            dtTPSTable.Columns.Add("COST", typeof(System.String));
            dtTPSTable.Columns.Add("HIRED_DATE", typeof(System.DateTime));
            dtTPSTable.Columns.Add("RESIGN_DATE", typeof(System.DateTime));
            dtTPSTable.Columns.Add("INC_DATE", typeof(System.String));
            dtTPSTable.Columns.Add("TOT_WAGES", typeof(System.Double));
            dtTPSTable.Columns.Add("NEW_WAGES", typeof(System.Double));
            dtTPSTable.Columns.Add("NETT_WAGES", typeof(System.Double));
            dtTPSTable.Columns.Add("FIXED_ALW_AMT", typeof(System.Double));
            dtTPSTable.Columns.Add("INSURANCE", typeof(System.String));
            dtTPSTable.Columns.Add("COMPONENTS", typeof(System.String));
            dtTPSTable.Columns.Add("AMOUNT", typeof(System.Double));
            dtTPSTable.Columns.Add("FREQ", typeof(System.Double));

            // Each employee gets at least eight fixed rows: Basic Salary, three EMPLOYEE and three
            // EMPLOYER contribution rows, and HRD. The other sections add rows only when matching
            // transactions exist.
            if (dtEmp.Rows.Count > 0)
            {
                for (int i = 0; i < dtEmp.Rows.Count; i++)
                {
                    string EmpNo = dtEmp.Rows[i]["EMP_NO"].ToString().Trim();
                    // sqlEmpNo doubles single quotes for the string literals in the queries below.
                    // EmpNo itself is kept unchanged for the output rows.
                    string sqlEmpNo = EmpNo.Replace("'", "''");
                    string Name = dtEmp.Rows[i]["EMP_NAME"].ToString().Trim();
                    string NRICPASSP = dtEmp.Rows[i]["NRICPASSP"].ToString().Trim();
                    string Dept = dtEmp.Rows[i]["DEPARTMENT_CODE"].ToString().Trim();
                    string Cost = dtEmp.Rows[i]["COST_CENTRE_CODE"].ToString().Trim();
                    double TotWages = 0;
                    double NewWages = 0;
                    double NetWages = 0;
                    string Insurance = string.Empty;
                    double NoOfDays = 0;
                    DateTime HireDate = default(DateTime);
                    DateTime ResignDate = default(DateTime);
                    DateTime IncDate = default(DateTime);

                    // Loads this employee's posted transactions for the session period. It keeps
                    // rows with a non-zero employee or employer amount, in the chosen cycles, not
                    // marked trial run (T), ordered by PAYCODE. Every section below filters this
                    // one table in memory with Select.
                    sSql = "SELECT * FROM P_HTRX WHERE PERIOD = " + LoginSession.Period + " AND EMPCODE = '" + sqlEmpNo + "'  AND(AMT_EE <> 0 OR AMT_ER <> 0) AND CYCLE IN ('" + sCycle + "') AND (TRIAL_RUN<> 'T' OR  TRIAL_RUN IS NULL) ORDER BY PAYCODE";
                    blnSuccess = DbConn.FillTable(sSql, false, ref dtTPS);
                    if (!blnSuccess)
                    {
                        throw new Exception(DbConn.ErrMsg);
                    }

                    // The first row for the employee becomes the Basic Salary row. It is built
                    // while the wage and insurance values are looked up, so only this row gets
                    // INSURANCE.
                    dr = dtTPSTable.NewRow();

                    dr["EMP_NO"] = EmpNo;
                    dr["EMP_NAME"] = Name;
                    dr["NRICPASSP"] = NRICPASSP;
                    dr["DEPT"] = Dept;
                    dr["COST"] = Cost;

                    // The dates are parsed from dtEmp into locals, which the later rows reuse. An
                    // unset date keeps default(DateTime).
                    if (!string.IsNullOrEmpty(dtEmp.Rows[i]["HIRED_DATE"].ToString().Trim()))
                    {
                        HireDate = Convert.ToDateTime(dtEmp.Rows[i]["HIRED_DATE"].ToString().Trim());
                        dr["HIRED_DATE"] = HireDate.ToString("dd/MM/yyyy");
                    }

                    if (!string.IsNullOrEmpty(dtEmp.Rows[i]["TERMINATION_DATE"].ToString().Trim()))
                    {
                        ResignDate = Convert.ToDateTime(dtEmp.Rows[i]["TERMINATION_DATE"].ToString().Trim());
                        dr["RESIGN_DATE"] = ResignDate.ToString("dd/MM/yyyy");
                    }

                    //Second SQL to get Increment Date
                    sSql = "SELECT EMP_NO,PROGRESSION_DATE,CAREERID, OLD_SALARY,INCREMENT_AMT,NEW_SALARY FROM EMP_PROS WHERE EMP_NO = '" + sqlEmpNo + "' ORDER BY CAREERID DESC";
                    // Reads EMP_PROS again, ordered by CAREERID descending, so row 0 is the record
                    // with the highest CAREERID. That record can differ from the latest-date
                    // record used for dtEmp. At least one row exists, because dtEmp only holds
                    // employees found by the INNER JOIN with EMP_PROS.
                    blnSuccess = DbConn.OpenTable(sSql, false, "IncDate");
                    if (!blnSuccess)
                        ErrMsg = DbConn.ErrMsg;

                    if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["IncDate"].Rows[0]["PROGRESSION_DATE"].ToString().Trim()))
                    {
                        IncDate = Convert.ToDateTime(DbConn.dbDataSet.Tables["IncDate"].Rows[0]["PROGRESSION_DATE"].ToString().Trim());
                        dr["INC_DATE"] = IncDate.ToString("dd/MM/yyyy");
                    }

                    // OLD_SALARY of that record becomes TOT_WAGES, and NEW_SALARY below becomes
                    // NEW_WAGES, both rounded to two places.
                    if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["IncDate"].Rows[0]["OLD_SALARY"].ToString().Trim()))
                    {
                        TotWages = Convert.ToDouble(DbConn.dbDataSet.Tables["IncDate"].Rows[0]["OLD_SALARY"].ToString().Trim());
                    }
                    dr["TOT_WAGES"] = Math.Round(TotWages, 2);

                    //Get New Salary
                    if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["IncDate"].Rows[0]["NEW_SALARY"].ToString().Trim()))
                    {
                        NewWages = Convert.ToDouble(DbConn.dbDataSet.Tables["IncDate"].Rows[0]["NEW_SALARY"].ToString().Trim());
                    }
                    dr["NEW_WAGES"] = Math.Round(NewWages, 2);
                    // The IncDate table is taken out of DbConn's DataSet before the next employee
                    // opens it again. That DataSet is also the one returned to the report.
                    DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["IncDate"]);

                    // NETT_WAGES comes from column 6 of the first NETT_WAGE transaction. It stays
                    // 0 when there is no such transaction or the cell is empty.
                    DataRow[] dtRow = dtTPS.Select("PAYCODE = 'NETT_WAGE'");
                    if (dtRow.Length != 0)
                    {
                        if (!string.IsNullOrEmpty(dtRow[0][6].ToString().Trim()))
                        {
                            NetWages = Convert.ToDouble(dtRow[0][6].ToString().Trim());
                        }
                    }
                    dr["NETT_WAGES"] = Math.Round(NetWages, 2);

                    //GET INSURANCE
                    sSql = "SELECT * FROM EMP_ALW WHERE EMP_NO = '" + sqlEmpNo + "' AND ALLOW_CODE = 'INS' ORDER BY ALLOWANCEID DESC";
                    // Takes the latest INS allowance by ALLOWANCEID and writes its AMT as text to
                    // INSURANCE, on this first row only.
                    blnSuccess = DbConn.OpenTable(sSql, false, "Insurance");
                    if (!blnSuccess)
                        ErrMsg = DbConn.ErrMsg;

                    if (DbConn.dbDataSet.Tables["Insurance"].Rows.Count > 0)
                    {
                        dr["INSURANCE"] = DbConn.dbDataSet.Tables["Insurance"].Rows[0]["AMT"].ToString().Trim();
                        Insurance = DbConn.dbDataSet.Tables["Insurance"].Rows[0]["AMT"].ToString().Trim();
                    }

                    // Basic Salary always gets a row. AMOUNT is column 6 of the first BASIC
                    // transaction, or 0 when that is missing, and FREQ is 0.
                    dtRow = dtTPS.Select("PAYCODE = 'BASIC'");
                    if (dtRow.Length != 0)
                    {
                        dr["COMPONENTS"] = "Basic Salary";
                        dr["FREQ"] = 0;
                        if (!string.IsNullOrEmpty(dtRow[0][6].ToString().Trim()))
                        {
                            dr["AMOUNT"] = Convert.ToDouble(dtRow[0][6].ToString().Trim());
                        }
                        else
                        {
                            dr["AMOUNT"] = 0;
                        }
                    }
                    else
                    {
                        dr["COMPONENTS"] = "Basic Salary";
                        dr["AMOUNT"] = 0;
                        dr["FREQ"] = 0;
                    }
                    dtTPSTable.Rows.Add(dr);

                    //Start Get All NPL
                    dtRow = dtTPS.Select("TRANSTYPE IN ('NPL_DAY')");
                    // NPl_Freq holds the frequency (column 18) of the last NPL DAY-C row met in
                    // the NPL_DAY, NPL_HOUR and ABSENT sections. The allowance and deduction
                    // sections subtract it from the period's day count, and it is 0 when no such
                    // row exists.
                    double NPl_Freq = 0;
                    if (dtRow.Length != 0)
                    {
                        for (int j = 0; j < dtRow.Length; j++)
                        {
                            // Rows after the first repeat the identity and wage columns. Dates are
                            // copied only when they differ from default(DateTime), so a missing
                            // date stays empty.
                            dr = dtTPSTable.NewRow();
                            dr["EMP_NO"] = EmpNo;
                            dr["EMP_NAME"] = Name;
                            dr["NRICPASSP"] = NRICPASSP;
                            dr["DEPT"] = Dept;
                            dr["COST"] = Cost;
                            // default(DateTime) formatted with this pattern gives 01/01/0001,
                            // which is how an unset date is recognised here.
                            if (HireDate.ToString("dd/MM/yyyy") != "01/01/0001")
                                dr["HIRED_DATE"] = HireDate.ToString("dd/MM/yyyy");
                            if (ResignDate.ToString("dd/MM/yyyy") != "01/01/0001")
                                dr["RESIGN_DATE"] = ResignDate.ToString("dd/MM/yyyy");
                            if (IncDate.ToString("dd/MM/yyyy") != "01/01/0001")
                                dr["INC_DATE"] = IncDate.ToString("dd/MM/yyyy");
                            dr["TOT_WAGES"] = Math.Round(TotWages, 2);
                            dr["NEW_WAGES"] = Math.Round(NewWages, 2);
                            dr["NETT_WAGES"] = Math.Round(NetWages, 2);

                            // A column 5 value equal to NPL DAY-C, in any case, is relabelled NPL,
                            // and its column 18 value is stored in NPl_Freq. Any other value is
                            // used as the component name as it is.
                            if (dtRow[j][5].ToString().Trim().ToUpper() == "NPL DAY-C")
                            {
                                dr["COMPONENTS"] = "NPL";
                                NPl_Freq = Convert.ToDouble(dtRow[j][18].ToString().Trim());
                            }
                            else
                            {
                                dr["COMPONENTS"] = dtRow[j][5].ToString().Trim();
                            }

                            if (!string.IsNullOrEmpty(dtRow[j][6].ToString().Trim()))
                            {
                                dr["AMOUNT"] = Convert.ToDouble(dtRow[j][6].ToString().Trim());
                            }
                            else
                            {
                                dr["AMOUNT"] = 0;
                            }

                            // FREQ takes column 18 of the transaction, or 0 when it is empty.
                            // AMOUNT above works the same way with column 6.
                            if (!string.IsNullOrEmpty(dtRow[j][18].ToString().Trim()))
                            {
                                dr["FREQ"] = Convert.ToDouble(dtRow[j][18].ToString().Trim());
                            }
                            else
                            {
                                dr["FREQ"] = 0;
                            }
                            dtTPSTable.Rows.Add(dr);
                        }
                    }

                    // NPL_HOUR rows are built exactly like NPL_DAY rows, including the NPL DAY-C
                    // relabelling and the NPl_Freq update.
                    dtRow = dtTPS.Select("TRANSTYPE IN ('NPL_HOUR')");
                    if (dtRow.Length != 0)
                    {
                        for (int j = 0; j < dtRow.Length; j++)
                        {
                            dr = dtTPSTable.NewRow();
                            dr["EMP_NO"] = EmpNo;
                            dr["EMP_NAME"] = Name;
                            dr["NRICPASSP"] = NRICPASSP;
                            dr["DEPT"] = Dept;
                            dr["COST"] = Cost;
                            if (HireDate.ToString("dd/MM/yyyy") != "01/01/0001")
                                dr["HIRED_DATE"] = HireDate.ToString("dd/MM/yyyy");
                            if (ResignDate.ToString("dd/MM/yyyy") != "01/01/0001")
                                dr["RESIGN_DATE"] = ResignDate.ToString("dd/MM/yyyy");
                            if (IncDate.ToString("dd/MM/yyyy") != "01/01/0001")
                                dr["INC_DATE"] = IncDate.ToString("dd/MM/yyyy");
                            dr["TOT_WAGES"] = Math.Round(TotWages, 2);
                            dr["NEW_WAGES"] = Math.Round(NewWages, 2);
                            dr["NETT_WAGES"] = Math.Round(NetWages, 2);

                            if (dtRow[j][5].ToString().Trim().ToUpper() == "NPL DAY-C")
                            {
                                dr["COMPONENTS"] = "NPL";
                                NPl_Freq = Convert.ToDouble(dtRow[j][18].ToString().Trim());
                            }
                            else
                            {
                                dr["COMPONENTS"] = dtRow[j][5].ToString().Trim();
                            }

                            if (!string.IsNullOrEmpty(dtRow[j][6].ToString().Trim()))
                            {
                                dr["AMOUNT"] = Convert.ToDouble(dtRow[j][6].ToString().Trim());
                            }
                            else
                            {
                                dr["AMOUNT"] = 0;
                            }

                            if (!string.IsNullOrEmpty(dtRow[j][18].ToString().Trim()))
                            {
                                dr["FREQ"] = Convert.ToDouble(dtRow[j][18].ToString().Trim());
                            }
                            else
                            {
                                dr["FREQ"] = 0;
                            }
                            dtTPSTable.Rows.Add(dr);
                        }
                    }

                    //Get ABSENT
                    dtRow = dtTPS.Select("TRANSTYPE IN ('ABSENT')");
                    // ABSENT rows follow the same pattern, so an NPL DAY-C row here also
                    // overwrites NPl_Freq.
                    if (dtRow.Length != 0)
                    {
                        for (int j = 0; j < dtRow.Length; j++)
                        {
                            dr = dtTPSTable.NewRow();
                            dr["EMP_NO"] = EmpNo;
                            dr["EMP_NAME"] = Name;
                            dr["NRICPASSP"] = NRICPASSP;
                            dr["DEPT"] = Dept;
                            dr["COST"] = Cost;
                            if (HireDate.ToString("dd/MM/yyyy") != "01/01/0001")
                                dr["HIRED_DATE"] = HireDate.ToString("dd/MM/yyyy");
                            if (ResignDate.ToString("dd/MM/yyyy") != "01/01/0001")
                                dr["RESIGN_DATE"] = ResignDate.ToString("dd/MM/yyyy");
                            if (IncDate.ToString("dd/MM/yyyy") != "01/01/0001")
                                dr["INC_DATE"] = IncDate.ToString("dd/MM/yyyy");
                            dr["TOT_WAGES"] = Math.Round(TotWages, 2);
                            dr["NEW_WAGES"] = Math.Round(NewWages, 2);
                            dr["NETT_WAGES"] = Math.Round(NetWages, 2);

                            if (dtRow[j][5].ToString().Trim().ToUpper() == "NPL DAY-C")
                            {
                                dr["COMPONENTS"] = "NPL";
                                NPl_Freq = Convert.ToDouble(dtRow[j][18].ToString().Trim());
                            }
                            else
                            {
                                dr["COMPONENTS"] = dtRow[j][5].ToString().Trim();
                            }

                            if (!string.IsNullOrEmpty(dtRow[j][6].ToString().Trim()))
                            {
                                dr["AMOUNT"] = Convert.ToDouble(dtRow[j][6].ToString().Trim());
                            }
                            else
                            {
                                dr["AMOUNT"] = 0;
                            }

                            if (!string.IsNullOrEmpty(dtRow[j][18].ToString().Trim()))
                            {
                                dr["FREQ"] = Convert.ToDouble(dtRow[j][18].ToString().Trim());
                            }
                            else
                            {
                                dr["FREQ"] = 0;
                            }
                            dtTPSTable.Rows.Add(dr);
                        }
                    }

                    //Overtime
                    dtRow = dtTPS.Select("TRANSTYPE IN ('OVERTIME')");
                    // OVERTIME rows use column 5 as the component name, with no relabelling.
                    if (dtRow.Length != 0)
                    {
                        for (int j = 0; j < dtRow.Length; j++)
                        {
                            dr = dtTPSTable.NewRow();
                            dr["EMP_NO"] = EmpNo;
                            dr["EMP_NAME"] = Name;
                            dr["NRICPASSP"] = NRICPASSP;
                            dr["DEPT"] = Dept;
                            dr["COST"] = Cost;
                            if (HireDate.ToString("dd/MM/yyyy") != "01/01/0001")
                                dr["HIRED_DATE"] = HireDate.ToString("dd/MM/yyyy");
                            if (ResignDate.ToString("dd/MM/yyyy") != "01/01/0001")
                                dr["RESIGN_DATE"] = ResignDate.ToString("dd/MM/yyyy");
                            if (IncDate.ToString("dd/MM/yyyy") != "01/01/0001")
                                dr["INC_DATE"] = IncDate.ToString("dd/MM/yyyy");
                            dr["TOT_WAGES"] = Math.Round(TotWages, 2);
                            dr["NEW_WAGES"] = Math.Round(NewWages, 2);
                            dr["NETT_WAGES"] = Math.Round(NetWages, 2);

                            dr["COMPONENTS"] = dtRow[j][5].ToString().Trim();

                            if (!string.IsNullOrEmpty(dtRow[j][6].ToString().Trim()))
                            {
                                dr["AMOUNT"] = Convert.ToDouble(dtRow[j][6].ToString().Trim());
                            }
                            else
                            {
                                dr["AMOUNT"] = 0;
                            }

                            if (!string.IsNullOrEmpty(dtRow[j][18].ToString().Trim()))
                            {
                                dr["FREQ"] = Convert.ToDouble(dtRow[j][18].ToString().Trim());
                            }
                            else
                            {
                                dr["FREQ"] = 0;
                            }
                            dtTPSTable.Rows.Add(dr);
                        }
                    }

                    //Shift / Transportation Allowance
                    dtRow = dtTPS.Select("TRANSTYPE IN ('SHIFT')");
                    if (dtRow.Length != 0)
                    {
                        for (int j = 0; j < dtRow.Length; j++)
                        {
                            dr = dtTPSTable.NewRow();
                            dr["EMP_NO"] = EmpNo;
                            dr["EMP_NAME"] = Name;
                            dr["NRICPASSP"] = NRICPASSP;
                            dr["DEPT"] = Dept;
                            dr["COST"] = Cost;
                            if (HireDate.ToString("dd/MM/yyyy") != "01/01/0001")
                                dr["HIRED_DATE"] = HireDate.ToString("dd/MM/yyyy");
                            if (ResignDate.ToString("dd/MM/yyyy") != "01/01/0001")
                                dr["RESIGN_DATE"] = ResignDate.ToString("dd/MM/yyyy");
                            if (IncDate.ToString("dd/MM/yyyy") != "01/01/0001")
                                dr["INC_DATE"] = IncDate.ToString("dd/MM/yyyy");
                            dr["TOT_WAGES"] = Math.Round(TotWages, 2);
                            dr["NEW_WAGES"] = Math.Round(NewWages, 2);
                            dr["NETT_WAGES"] = Math.Round(NetWages, 2);

                            // Only the SHIFT row at position four (j == 3) whose column 5 is
                            // TRANSPORT is labelled Transport Allowance and gets FIXED_ALW_AMT.
                            // Every other SHIFT row keeps its column 5 name. AMOUNT in this
                            // section is rounded to two places.
                            if (dtRow[j][5].ToString().Trim() == "TRANSPORT" && j == 3)
                            {
                                dr["COMPONENTS"] = "Transport Allowance";
                                dr["FIXED_ALW_AMT"] = Math.Round(Convert.ToDouble(dtRow[j][6].ToString().Trim()), 2);
                            }
                            else
                            {
                                dr["COMPONENTS"] = dtRow[j][5].ToString().Trim();
                            }

                            if (!string.IsNullOrEmpty(dtRow[j][6].ToString().Trim()))
                            {
                                dr["AMOUNT"] = Math.Round(Convert.ToDouble(dtRow[j][6].ToString().Trim()), 2);
                            }
                            else
                            {
                                dr["AMOUNT"] = 0;
                            }

                            if (!string.IsNullOrEmpty(dtRow[j][18].ToString().Trim()))
                            {
                                dr["FREQ"] = Convert.ToDouble(dtRow[j][18].ToString().Trim());
                            }
                            else
                            {
                                dr["FREQ"] = 0;
                            }
                            dtTPSTable.Rows.Add(dr);
                        }
                    }

                    //Get Restday
                    dtRow = dtTPS.Select("TRANSTYPE IN ('RESTDAY')");
                    // RESTDAY rows take column 5 as the component name, AMOUNT from column 6 and
                    // FREQ from column 18.
                    if (dtRow.Length != 0)
                    {
                        for (int j = 0; j < dtRow.Length; j++)
                        {
                            dr = dtTPSTable.NewRow();
                            dr["EMP_NO"] = EmpNo;
                            dr["EMP_NAME"] = Name;
                            dr["NRICPASSP"] = NRICPASSP;
                            dr["DEPT"] = Dept;
                            dr["COST"] = Cost;
                            if (HireDate.ToString("dd/MM/yyyy") != "01/01/0001")
                                dr["HIRED_DATE"] = HireDate.ToString("dd/MM/yyyy");
                            if (ResignDate.ToString("dd/MM/yyyy") != "01/01/0001")
                                dr["RESIGN_DATE"] = ResignDate.ToString("dd/MM/yyyy");
                            if (IncDate.ToString("dd/MM/yyyy") != "01/01/0001")
                                dr["INC_DATE"] = IncDate.ToString("dd/MM/yyyy");
                            dr["TOT_WAGES"] = Math.Round(TotWages, 2);
                            dr["NEW_WAGES"] = Math.Round(NewWages, 2);
                            dr["NETT_WAGES"] = Math.Round(NetWages, 2);
                            dr["COMPONENTS"] = dtRow[j][5].ToString().Trim();

                            if (!string.IsNullOrEmpty(dtRow[j][6].ToString().Trim()))
                            {
                                dr["AMOUNT"] = Convert.ToDouble(dtRow[j][6].ToString().Trim());
                            }
                            else
                            {
                                dr["AMOUNT"] = 0;
                            }

                            if (!string.IsNullOrEmpty(dtRow[j][18].ToString().Trim()))
                            {
                                dr["FREQ"] = Convert.ToDouble(dtRow[j][18].ToString().Trim());
                            }
                            else
                            {
                                dr["FREQ"] = 0;
                            }
                            dtTPSTable.Rows.Add(dr);
                        }
                    }

                    //GET ALLOW CODE
                    dtRow = dtTPS.Select("TRANSTYPE IN ('ALLOW') AND (AMT_EE >= 0)");
                    // SLRow collects the column 5 codes of the non-negative ALLOW transactions as
                    // a quoted SQL list.
                    string SLRow = string.Empty;
                    if (dtRow.Length != 0)
                    {
                        for (int j = 0; j < dtRow.Length; j++)
                        {
                            // Example: codes A and B give 'A','B', with any quote inside a code
                            // doubled first.
                            SLRow = SLRow + "'" + dtRow[j][5].ToString().Trim().Replace("'", "''") + "'";

                            if (j != dtRow.Length - 1)
                            {
                                SLRow += ",";
                            }
                        }

                        #region Get Remark
                        // Looks up descriptions for those codes in ALLOWNCE, using the first four
                        // characters of LoginSession.Period as the year. Rows come back ordered by
                        // [DESC], which sets the order of the output rows. A code missing from
                        // ALLOWNCE for that year produces no row.
                        sSql = "SELECT ISNULL(RTRIM(ALLOW_CODE), '') ALLOW_CODE, [DESC] FROM ALLOWNCE WHERE [YEAR] = " + LoginSession.Period.ToString().Substring(0, 4) + " AND ALLOW_CODE IN (" + SLRow + ") ORDER BY [DESC]";
                        blnSuccess = DbConn.OpenTable(sSql, false, "AlwCode");
                        if (!blnSuccess)
                            ErrMsg = DbConn.ErrMsg;

                        // One output row is added per ALLOWNCE row, not per transaction.
                        if (DbConn.dbDataSet.Tables["AlwCode"].Rows.Count > 0)
                        {
                            for (int d = 0; d < DbConn.dbDataSet.Tables["AlwCode"].Rows.Count; d++)
                            {
                                DataRow dr1 = DbConn.dbDataSet.Tables["AlwCode"].Rows[d];

                                // Re-filters the transactions to the current code. Only the first
                                // match, dtRow[0], feeds the row, so several transactions with one
                                // code yield one row.
                                dtRow = dtTPS.Select("TRANSTYPE IN ('ALLOW') AND (AMT_EE >= 0) AND PAYCODE IN ('" + dr1["ALLOW_CODE"].ToString().Trim().Replace("'", "''") + "')");
                                dr = dtTPSTable.NewRow();
                                dr["EMP_NO"] = EmpNo;
                                dr["EMP_NAME"] = Name;
                                dr["NRICPASSP"] = NRICPASSP;
                                dr["DEPT"] = Dept;
                                dr["COST"] = Cost;
                                if (HireDate.ToString("dd/MM/yyyy") != "01/01/0001")
                                    dr["HIRED_DATE"] = HireDate.ToString("dd/MM/yyyy");
                                if (ResignDate.ToString("dd/MM/yyyy") != "01/01/0001")
                                    dr["RESIGN_DATE"] = ResignDate.ToString("dd/MM/yyyy");
                                if (IncDate.ToString("dd/MM/yyyy") != "01/01/0001")
                                    dr["INC_DATE"] = IncDate.ToString("dd/MM/yyyy");
                                dr["TOT_WAGES"] = Math.Round(TotWages, 2);
                                dr["NEW_WAGES"] = Math.Round(NewWages, 2);
                                dr["NETT_WAGES"] = Math.Round(NetWages, 2);

                                //Normal shift, Split Shift, Night Shift
                                if (dtRow[0][5].ToString().Trim() == "NSHIFT")
                                {
                                    dr["COMPONENTS"] = "Normal Shift";
                                }
                                else if (dtRow[0][5].ToString().Trim() == "SS")
                                {
                                    dr["COMPONENTS"] = "Split Shift";
                                }
                                else if (dtRow[0][5].ToString().Trim() == "NTS")
                                {
                                    dr["COMPONENTS"] = "Night Shift";
                                }
                                else if (!string.IsNullOrEmpty(dr1["DESC"].ToString().Trim()))
                                {
                                    // Codes other than the three shift codes take the ALLOWNCE
                                    // description. A blank description leaves COMPONENTS unset.
                                    dr["COMPONENTS"] = dr1["DESC"].ToString().Trim();
                                }

                                // For NSHIFT, SS and NTS, the posted amount fills both
                                // FIXED_ALW_AMT and AMOUNT, and no EMP_ALW lookup is done.
                                if (dtRow[0][5].ToString().Trim() == "NSHIFT" || dtRow[0][5].ToString().Trim() == "SS" || dtRow[0][5].ToString().Trim() == "NTS")
                                {
                                    if (!string.IsNullOrEmpty(dtRow[0][6].ToString().Trim()))
                                    {
                                        dr["FIXED_ALW_AMT"] = Math.Round(Convert.ToDouble(dtRow[0][6].ToString().Trim()), 2);
                                        dr["AMOUNT"] = Math.Round(Convert.ToDouble(dtRow[0][6].ToString().Trim()), 2);
                                    }
                                    else
                                    {
                                        dr["FIXED_ALW_AMT"] = Math.Round(Convert.ToDouble(dtRow[0][6].ToString().Trim()), 2);
                                        dr["AMOUNT"] = 0;
                                    }
                                }
                                else
                                {
                                    // For other allowances, AMOUNT is the posted amount.
                                    // FIXED_ALW_AMT comes from the employee's EMP_ALW setup below,
                                    // and only if an assignment matches the selected cycles.
                                    if (!string.IsNullOrEmpty(dtRow[0][6].ToString().Trim()))
                                    {
                                        dr["AMOUNT"] = Math.Round(Convert.ToDouble(dtRow[0][6].ToString().Trim()), 2);
                                    }
                                    else
                                    {
                                        dr["AMOUNT"] = 0;
                                    }

                                    DataTable dtAllow = new DataTable();
                                    // Looks for open EMP_ALW assignments (ENDDATE NULL) of this
                                    // code. IS_PAY_MONTHLY is mapped to a cycle letter: T to E, F
                                    // to M, S and W unchanged, and anything else to empty. The
                                    // joins also require the employee's CATEGORY_CODE to exist in
                                    // CODE under category CAT.
                                    sSql = "SELECT EMP_ALW.ALLOWANCEID, EMP_ALW.ALLOW_CODE, IS_PAY_MONTHLY, CASE IS_PAY_MONTHLY WHEN 'T' THEN 'E' WHEN 'F' THEN 'M' WHEN 'S' THEN 'S' WHEN 'W' THEN 'W' ELSE '' END AS CYCLE, AMT AMT FROM EMPLOYEE E, EMP_ALW, CODE C WHERE EMP_ALW.EMP_NO = '" + sqlEmpNo + "' AND C.CATEGORY = 'CAT' AND C.CODE = E.CATEGORY_CODE AND E.EMP_NO = EMP_ALW.EMP_NO AND EMP_ALW.ALLOW_CODE = '" + dtRow[0][5].ToString().Trim().Replace("'", "''") + "' AND EMP_ALW.ENDDATE IS NULL";
                                    blnSuccess = DbConn.FillTable(sSql, false, ref dtAllow);
                                    if (!blnSuccess)
                                    {
                                        throw new Exception(DbConn.ErrMsg);
                                    }

                                    //If Not Found, Get Fixed Amount
                                    if (dtAllow.Rows.Count == 0)
                                    {
                                        // The fallback ignores ENDDATE and lists every assignment
                                        // of the code with the newest STARTDATE first, so the most
                                        // recent one is tried first.
                                        sSql = "SELECT EMP_ALW.ALLOWANCEID, EMP_ALW.ALLOW_CODE, IS_PAY_MONTHLY, CASE IS_PAY_MONTHLY WHEN 'T' THEN 'E' WHEN 'F' THEN 'M' WHEN 'S' THEN 'S' WHEN 'W' THEN 'W' ELSE '' END AS CYCLE, AMT AMT FROM EMPLOYEE E, EMP_ALW, CODE C WHERE EMP_ALW.EMP_NO = '" + sqlEmpNo + "' AND C.CATEGORY = 'CAT' AND C.CODE = E.CATEGORY_CODE AND E.EMP_NO = EMP_ALW.EMP_NO AND EMP_ALW.ALLOW_CODE = '" + dtRow[0][5].ToString().Trim().Replace("'", "''") + "' ORDER BY EMP_ALW.STARTDATE DESC";
                                        blnSuccess = DbConn.FillTable(sSql, false, ref dtAllow);
                                        if (!blnSuccess)
                                        {
                                            throw new Exception(DbConn.ErrMsg);
                                        }
                                    }

                                    if (dtAllow.Rows.Count > 0)
                                    {
                                        for (int ye = 0; ye < dtAllow.Rows.Count; ye++)
                                        {
                                            DataRow dr2 = dtAllow.Rows[ye];
                                            // The first assignment whose cycle letter occurs in
                                            // sCycle wins. An empty CYCLE matches any sCycle,
                                            // because every string contains the empty string.
                                            // Example: with sCycle E','M, an assignment flagged F
                                            // (cycle M) sets FIXED_ALW_AMT to its AMT.
                                            if (sCycle.Contains(dr2["CYCLE"].ToString().Trim()))
                                            {
                                                dr["FIXED_ALW_AMT"] = Convert.ToDouble(dr2["AMT"].ToString().Trim());
                                                break;
                                            }
                                        }
                                    }
                                    dtAllow.Dispose();
                                }
                                //Get How Many Days
                                sSql = "SELECT YEAR,PERIOD, CASE WHEN [START_DATE] = '1900-01-01' THEN NULL ELSE [START_DATE] END [START_DATE], CASE WHEN [MID_DATE] = '1900-01-01' THEN NULL ELSE [MID_DATE] END [MID_DATE], CASE WHEN [END_DATE] = '1900-01-01' THEN NULL ELSE [END_DATE] END [END_DATE], CASE WHEN [WORK_DAY1] = 0 THEN NULL ELSE [WORK_DAY1] END [WORK_DAY1], CASE WHEN [WORK_DAY2] = 0 THEN NULL ELSE [WORK_DAY2] END [WORK_DAY2], TOTAL  FROM PGRP_TRX WHERE YEAR= " + LoginSession.Period.ToString().Substring(0, 4) + " AND PERIOD = " + LoginSession.Period + " AND PAY_GROUP = (Select PAY_GROUP FROM EMPLOYEE WHERE EMP_NO = '" + sqlEmpNo + "')";
                                // Loads the pay-group period row for the employee's PAY_GROUP in
                                // the session year and period. The SQL turns the default date
                                // literal and zero work days into NULL.
                                blnSuccess = DbConn.OpenTable(sSql, false, "FreqAmt");
                                if (!blnSuccess)
                                    ErrMsg = DbConn.ErrMsg;

                                // With no pay-group row for the period, FREQ is 0.
                                if (DbConn.dbDataSet.Tables["FreqAmt"].Rows.Count > 0)
                                {
                                    DataRow dr3 = DbConn.dbDataSet.Tables["FreqAmt"].Rows[0];
                                    DateTime sDate = Convert.ToDateTime(dr3["START_DATE"].ToString().Trim());
                                    DateTime eDate = Convert.ToDateTime(dr3["END_DATE"].ToString().Trim());
                                    // Subtracting from the day before START_DATE counts both end
                                    // days, so a period from the 1st to the 30th of a month gives
                                    // 30.
                                    TimeSpan ts = eDate.Subtract(sDate.AddDays(-1));
                                    // Shift codes get the full day count. Other codes get the
                                    // count minus NPl_Freq, so 30 days with NPl_Freq 2 gives FREQ
                                    // 28.
                                    if (dtRow[0][5].ToString().Trim() == "NSHIFT" || dtRow[0][5].ToString().Trim() == "SS" || dtRow[0][5].ToString().Trim() == "NTS")
                                    {
                                        dr["FREQ"] = ts.TotalDays;
                                    }
                                    else
                                    {
                                        dr["FREQ"] = ts.TotalDays - NPl_Freq;
                                    }
                                }
                                else
                                {
                                    dr["FREQ"] = 0;
                                }
                                // FreqAmt is removed after each code because the next code opens
                                // it again under the same name.
                                DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["FreqAmt"]);
                                dtTPSTable.Rows.Add(dr);
                            }
                        }
                        #endregion
                        // AlwCode is removed only after the loop ends, because every pass reads it
                        // by name.
                        DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["AlwCode"]);
                    }

                    //GET DEDUCT CODE
                    dtRow = dtTPS.Select("TRANSTYPE IN ('ALLOW') AND (AMT_EE < 0)");
                    // The deduction section repeats the allowance logic for ALLOW transactions
                    // with a negative AMT_EE. It builds a quoted code list, reads ALLOWNCE
                    // descriptions, and adds one row per code under the same naming, fixed-amount
                    // and day-count rules.
                    string SLRow1 = string.Empty;
                    if (dtRow.Length != 0)
                    {
                        for (int j = 0; j < dtRow.Length; j++)
                        {
                            SLRow1 = SLRow1 + "'" + dtRow[j][5].ToString().Trim().Replace("'", "''") + "'";

                            if (j != dtRow.Length - 1)
                            {
                                SLRow1 += ",";
                            }
                        }

                        #region Get Remark
                        sSql = "SELECT ISNULL(RTRIM(ALLOW_CODE), '') ALLOW_CODE, [DESC] FROM ALLOWNCE WHERE [YEAR] = " + LoginSession.Period.ToString().Substring(0, 4) + " AND ALLOW_CODE IN (" + SLRow1 + ") ORDER BY [DESC]";
                        blnSuccess = DbConn.OpenTable(sSql, false, "DeductCode");
                        if (!blnSuccess)
                            ErrMsg = DbConn.ErrMsg;

                        if (DbConn.dbDataSet.Tables["DeductCode"].Rows.Count > 0)
                        {
                            for (int d = 0; d < DbConn.dbDataSet.Tables["DeductCode"].Rows.Count; d++)
                            {
                                DataRow dr1 = DbConn.dbDataSet.Tables["DeductCode"].Rows[d];

                                // The filter is the same as above but with AMT_EE < 0, so a code
                                // posted with both signs can appear in both sections.
                                dtRow = dtTPS.Select("TRANSTYPE IN ('ALLOW') AND (AMT_EE < 0) AND PAYCODE IN ('" + dr1["ALLOW_CODE"].ToString().Trim().Replace("'", "''") + "')");
                                dr = dtTPSTable.NewRow();
                                dr["EMP_NO"] = EmpNo;
                                dr["EMP_NAME"] = Name;
                                dr["NRICPASSP"] = NRICPASSP;
                                dr["DEPT"] = Dept;
                                dr["COST"] = Cost;
                                if (HireDate.ToString("dd/MM/yyyy") != "01/01/0001")
                                    dr["HIRED_DATE"] = HireDate.ToString("dd/MM/yyyy");
                                if (ResignDate.ToString("dd/MM/yyyy") != "01/01/0001")
                                    dr["RESIGN_DATE"] = ResignDate.ToString("dd/MM/yyyy");
                                if (IncDate.ToString("dd/MM/yyyy") != "01/01/0001")
                                    dr["INC_DATE"] = IncDate.ToString("dd/MM/yyyy");
                                dr["TOT_WAGES"] = Math.Round(TotWages, 2);
                                dr["NEW_WAGES"] = Math.Round(NewWages, 2);
                                dr["NETT_WAGES"] = Math.Round(NetWages, 2);

                                //Normal shift, Split Shift, Night Shift
                                if (dtRow[0][5].ToString().Trim() == "NSHIFT")
                                {
                                    dr["COMPONENTS"] = "Normal Shift";
                                }
                                else if (dtRow[0][5].ToString().Trim() == "SS")
                                {
                                    dr["COMPONENTS"] = "Split Shift";
                                }
                                else if (dtRow[0][5].ToString().Trim() == "NTS")
                                {
                                    dr["COMPONENTS"] = "Night Shift";
                                }
                                else if (!string.IsNullOrEmpty(dr1["DESC"].ToString().Trim()))
                                {
                                    dr["COMPONENTS"] = dr1["DESC"].ToString().Trim();
                                }

                                // Shift codes again copy the posted, here negative, amount into
                                // both FIXED_ALW_AMT and AMOUNT.
                                if (dtRow[0][5].ToString().Trim() == "NSHIFT" || dtRow[0][5].ToString().Trim() == "SS" || dtRow[0][5].ToString().Trim() == "NTS")
                                {
                                    if (!string.IsNullOrEmpty(dtRow[0][6].ToString().Trim()))
                                    {
                                        dr["FIXED_ALW_AMT"] = Math.Round(Convert.ToDouble(dtRow[0][6].ToString().Trim()), 2);
                                        dr["AMOUNT"] = Math.Round(Convert.ToDouble(dtRow[0][6].ToString().Trim()), 2);
                                    }
                                    else
                                    {
                                        dr["FIXED_ALW_AMT"] = Math.Round(Convert.ToDouble(dtRow[0][6].ToString().Trim()), 2);
                                        dr["AMOUNT"] = 0;
                                    }
                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(dtRow[0][6].ToString().Trim()))
                                    {
                                        dr["AMOUNT"] = Math.Round(Convert.ToDouble(dtRow[0][6].ToString().Trim()), 2);
                                    }
                                    else
                                    {
                                        dr["AMOUNT"] = 0;
                                    }

                                    DataTable dtAllow = new DataTable();
                                    // The EMP_ALW lookup and its fallback match the allowance
                                    // section, so FIXED_ALW_AMT comes from the employee's setup
                                    // even though the posted amount is negative.
                                    sSql = "SELECT EMP_ALW.ALLOWANCEID, EMP_ALW.ALLOW_CODE, IS_PAY_MONTHLY, CASE IS_PAY_MONTHLY WHEN 'T' THEN 'E' WHEN 'F' THEN 'M' WHEN 'S' THEN 'S' WHEN 'W' THEN 'W' ELSE '' END AS CYCLE, AMT AMT FROM EMPLOYEE E, EMP_ALW, CODE C WHERE EMP_ALW.EMP_NO = '" + sqlEmpNo + "' AND C.CATEGORY = 'CAT' AND C.CODE = E.CATEGORY_CODE AND E.EMP_NO = EMP_ALW.EMP_NO AND EMP_ALW.ALLOW_CODE = '" + dtRow[0][5].ToString().Trim().Replace("'", "''") + "' AND EMP_ALW.ENDDATE IS NULL";
                                    blnSuccess = DbConn.FillTable(sSql, false, ref dtAllow);
                                    if (!blnSuccess)
                                    {
                                        throw new Exception(DbConn.ErrMsg);
                                    }

                                    //If Not Found, Get Fixed Amount
                                    if (dtAllow.Rows.Count == 0)
                                    {
                                        sSql = "SELECT EMP_ALW.ALLOWANCEID, EMP_ALW.ALLOW_CODE, IS_PAY_MONTHLY, CASE IS_PAY_MONTHLY WHEN 'T' THEN 'E' WHEN 'F' THEN 'M' WHEN 'S' THEN 'S' WHEN 'W' THEN 'W' ELSE '' END AS CYCLE, AMT AMT FROM EMPLOYEE E, EMP_ALW, CODE C WHERE EMP_ALW.EMP_NO = '" + sqlEmpNo + "' AND C.CATEGORY = 'CAT' AND C.CODE = E.CATEGORY_CODE AND E.EMP_NO = EMP_ALW.EMP_NO AND EMP_ALW.ALLOW_CODE = '" + dtRow[0][5].ToString().Trim().Replace("'", "''") + "' ORDER BY EMP_ALW.STARTDATE DESC";
                                        blnSuccess = DbConn.FillTable(sSql, false, ref dtAllow);
                                        if (!blnSuccess)
                                        {
                                            throw new Exception(DbConn.ErrMsg);
                                        }
                                    }

                                    if (dtAllow.Rows.Count > 0)
                                    {
                                        for (int ye = 0; ye < dtAllow.Rows.Count; ye++)
                                        {
                                            DataRow dr2 = dtAllow.Rows[ye];
                                            // As above, the first assignment whose cycle letter is
                                            // in sCycle sets FIXED_ALW_AMT.
                                            if (sCycle.Contains(dr2["CYCLE"].ToString().Trim()))
                                            {
                                                dr["FIXED_ALW_AMT"] = Convert.ToDouble(dr2["AMT"].ToString().Trim());
                                                break;
                                            }
                                        }
                                    }
                                    dtAllow.Dispose();
                                }
                                //Get How Many Days
                                sSql = "SELECT YEAR,PERIOD, CASE WHEN [START_DATE] = '1900-01-01' THEN NULL ELSE [START_DATE] END [START_DATE], CASE WHEN [MID_DATE] = '1900-01-01' THEN NULL ELSE [MID_DATE] END [MID_DATE], CASE WHEN [END_DATE] = '1900-01-01' THEN NULL ELSE [END_DATE] END [END_DATE], CASE WHEN [WORK_DAY1] = 0 THEN NULL ELSE [WORK_DAY1] END [WORK_DAY1], CASE WHEN [WORK_DAY2] = 0 THEN NULL ELSE [WORK_DAY2] END [WORK_DAY2], TOTAL  FROM PGRP_TRX WHERE YEAR= " + LoginSession.Period.ToString().Substring(0, 4) + " AND PERIOD = " + LoginSession.Period + " AND PAY_GROUP = (Select PAY_GROUP FROM EMPLOYEE WHERE EMP_NO = '" + sqlEmpNo + "')";
                                // Each deduction code reloads FreqAmt, and NPl_Freq from the NPL
                                // sections is subtracted in the same way.
                                blnSuccess = DbConn.OpenTable(sSql, false, "FreqAmt");
                                if (!blnSuccess)
                                    ErrMsg = DbConn.ErrMsg;

                                if (DbConn.dbDataSet.Tables["FreqAmt"].Rows.Count > 0)
                                {
                                    DataRow dr3 = DbConn.dbDataSet.Tables["FreqAmt"].Rows[0];
                                    DateTime sDate = Convert.ToDateTime(dr3["START_DATE"].ToString().Trim());
                                    DateTime eDate = Convert.ToDateTime(dr3["END_DATE"].ToString().Trim());
                                    TimeSpan ts = eDate.Subtract(sDate.AddDays(-1));
                                    if (dtRow[0][5].ToString().Trim() == "NSHIFT" || dtRow[0][5].ToString().Trim() == "SS" || dtRow[0][5].ToString().Trim() == "NTS")
                                    {
                                        dr["FREQ"] = ts.TotalDays;
                                    }
                                    else
                                    {
                                        dr["FREQ"] = ts.TotalDays - NPl_Freq;
                                    }
                                }
                                else
                                {
                                    dr["FREQ"] = 0;
                                }
                                DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["FreqAmt"]);
                                dtTPSTable.Rows.Add(dr);
                            }
                        }
                        #endregion
                        // DeductCode is removed after its loop, like AlwCode.
                        DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["DeductCode"]);
                    }

                    //Get EPF
                    dtRow = dtTPS.Select("PAYCODE = 'EPF_EMP'");
                    // The statutory block always adds seven rows in this order: EMPLOYEE EPF,
                    // SOCSO and EIS, then EMPLOYER EPF, SOCSO and EIS, then HRD. Each has FREQ 0,
                    // and AMOUNT is 0 when the pay code or cell is missing.
                    dr = dtTPSTable.NewRow();
                    dr["EMP_NO"] = EmpNo;
                    dr["EMP_NAME"] = Name;
                    dr["NRICPASSP"] = NRICPASSP;
                    dr["DEPT"] = Dept;
                    dr["COST"] = Cost;
                    if (HireDate.ToString("dd/MM/yyyy") != "01/01/0001")
                        dr["HIRED_DATE"] = HireDate.ToString("dd/MM/yyyy");
                    if (ResignDate.ToString("dd/MM/yyyy") != "01/01/0001")
                        dr["RESIGN_DATE"] = ResignDate.ToString("dd/MM/yyyy");
                    if (IncDate.ToString("dd/MM/yyyy") != "01/01/0001")
                        dr["INC_DATE"] = IncDate.ToString("dd/MM/yyyy");
                    dr["TOT_WAGES"] = Math.Round(TotWages, 2);
                    dr["NEW_WAGES"] = Math.Round(NewWages, 2);
                    dr["NETT_WAGES"] = Math.Round(NetWages, 2);
                    dr["COMPONENTS"] = "EMPLOYEE EPF";
                    dr["FREQ"] = 0;
                    // Employee-side rows take column 6 of the first transaction with the pay code.
                    if (dtRow.Length != 0)
                    {
                        if (!string.IsNullOrEmpty(dtRow[0][6].ToString().Trim()))
                        {
                            dr["AMOUNT"] = Convert.ToDouble(dtRow[0][6].ToString().Trim());
                        }
                        else
                        {
                            dr["AMOUNT"] = 0;
                        }
                    }
                    else
                    {
                        dr["AMOUNT"] = 0;
                    }

                    dtTPSTable.Rows.Add(dr);

                    //Get SOCSO
                    dtRow = dtTPS.Select("PAYCODE = 'SOCSO_EMP'");
                    // SOCSO_EMP supplies the second employee-side row, also from column 6.
                    dr = dtTPSTable.NewRow();
                    dr["EMP_NO"] = EmpNo;
                    dr["EMP_NAME"] = Name;
                    dr["NRICPASSP"] = NRICPASSP;
                    dr["DEPT"] = Dept;
                    dr["COST"] = Cost;
                    if (HireDate.ToString("dd/MM/yyyy") != "01/01/0001")
                        dr["HIRED_DATE"] = HireDate.ToString("dd/MM/yyyy");
                    if (ResignDate.ToString("dd/MM/yyyy") != "01/01/0001")
                        dr["RESIGN_DATE"] = ResignDate.ToString("dd/MM/yyyy");
                    if (IncDate.ToString("dd/MM/yyyy") != "01/01/0001")
                        dr["INC_DATE"] = IncDate.ToString("dd/MM/yyyy");
                    dr["TOT_WAGES"] = Math.Round(TotWages, 2);
                    dr["NEW_WAGES"] = Math.Round(NewWages, 2);
                    dr["NETT_WAGES"] = Math.Round(NetWages, 2);
                    dr["COMPONENTS"] = "EMPLOYEE SOCSO";
                    dr["FREQ"] = 0;
                    if (dtRow.Length != 0)
                    {
                        if (!string.IsNullOrEmpty(dtRow[0][6].ToString().Trim()))
                        {
                            dr["AMOUNT"] = Convert.ToDouble(dtRow[0][6].ToString().Trim());
                        }
                        else
                        {
                            dr["AMOUNT"] = 0;
                        }
                    }
                    else
                    {
                        dr["AMOUNT"] = 0;
                    }
                    dtTPSTable.Rows.Add(dr);

                    //Get EIS
                    dtRow = dtTPS.Select("PAYCODE = 'EIS_EMP'");
                    // EIS_EMP supplies the third employee-side row, also from column 6.
                    dr = dtTPSTable.NewRow();
                    dr["EMP_NO"] = EmpNo;
                    dr["EMP_NAME"] = Name;
                    dr["NRICPASSP"] = NRICPASSP;
                    dr["DEPT"] = Dept;
                    dr["COST"] = Cost;
                    if (HireDate.ToString("dd/MM/yyyy") != "01/01/0001")
                        dr["HIRED_DATE"] = HireDate.ToString("dd/MM/yyyy");
                    if (ResignDate.ToString("dd/MM/yyyy") != "01/01/0001")
                        dr["RESIGN_DATE"] = ResignDate.ToString("dd/MM/yyyy");
                    if (IncDate.ToString("dd/MM/yyyy") != "01/01/0001")
                        dr["INC_DATE"] = IncDate.ToString("dd/MM/yyyy");
                    dr["TOT_WAGES"] = Math.Round(TotWages, 2);
                    dr["NEW_WAGES"] = Math.Round(NewWages, 2);
                    dr["NETT_WAGES"] = Math.Round(NetWages, 2);
                    dr["COMPONENTS"] = "EMPLOYEE EIS";
                    dr["FREQ"] = 0;
                    if (dtRow.Length != 0)
                    {
                        if (!string.IsNullOrEmpty(dtRow[0][6].ToString().Trim()))
                        {
                            dr["AMOUNT"] = Convert.ToDouble(dtRow[0][6].ToString().Trim());
                        }
                        else
                        {
                            dr["AMOUNT"] = 0;
                        }
                    }
                    else
                    {
                        dr["AMOUNT"] = 0;
                    }
                    dtTPSTable.Rows.Add(dr);


                    //Get EPF
                    dtRow = dtTPS.Select("PAYCODE = 'EPF_EMP'");
                    // The employer rows select the same *_EMP transactions again.
                    dr = dtTPSTable.NewRow();
                    dr["EMP_NO"] = EmpNo;
                    dr["EMP_NAME"] = Name;
                    dr["NRICPASSP"] = NRICPASSP;
                    dr["DEPT"] = Dept;
                    dr["COST"] = Cost;
                    if (HireDate.ToString("dd/MM/yyyy") != "01/01/0001")
                        dr["HIRED_DATE"] = HireDate.ToString("dd/MM/yyyy");
                    if (ResignDate.ToString("dd/MM/yyyy") != "01/01/0001")
                        dr["RESIGN_DATE"] = ResignDate.ToString("dd/MM/yyyy");
                    if (IncDate.ToString("dd/MM/yyyy") != "01/01/0001")
                        dr["INC_DATE"] = IncDate.ToString("dd/MM/yyyy");
                    dr["TOT_WAGES"] = Math.Round(TotWages, 2);
                    dr["NEW_WAGES"] = Math.Round(NewWages, 2);
                    dr["NETT_WAGES"] = Math.Round(NetWages, 2);
                    dr["COMPONENTS"] = "EMPLOYER EPF";
                    dr["FREQ"] = 0;
                    if (dtRow.Length != 0)
                    {
                        // Employer amounts come from column 7 of the same row instead of column 6,
                        // so one transaction supplies both sides.
                        if (!string.IsNullOrEmpty(dtRow[0][7].ToString().Trim()))
                        {
                            dr["AMOUNT"] = Convert.ToDouble(dtRow[0][7].ToString().Trim());
                        }
                        else
                        {
                            dr["AMOUNT"] = 0;
                        }
                    }
                    else
                    {
                        dr["AMOUNT"] = 0;
                    }

                    dtTPSTable.Rows.Add(dr);

                    //Get SOCSO
                    dtRow = dtTPS.Select("PAYCODE = 'SOCSO_EMP'");
                    // SOCSO_EMP is read again, at column 7, for EMPLOYER SOCSO.
                    dr = dtTPSTable.NewRow();
                    dr["EMP_NO"] = EmpNo;
                    dr["EMP_NAME"] = Name;
                    dr["NRICPASSP"] = NRICPASSP;
                    dr["DEPT"] = Dept;
                    dr["COST"] = Cost;
                    if (HireDate.ToString("dd/MM/yyyy") != "01/01/0001")
                        dr["HIRED_DATE"] = HireDate.ToString("dd/MM/yyyy");
                    if (ResignDate.ToString("dd/MM/yyyy") != "01/01/0001")
                        dr["RESIGN_DATE"] = ResignDate.ToString("dd/MM/yyyy");
                    if (IncDate.ToString("dd/MM/yyyy") != "01/01/0001")
                        dr["INC_DATE"] = IncDate.ToString("dd/MM/yyyy");
                    dr["TOT_WAGES"] = Math.Round(TotWages, 2);
                    dr["NEW_WAGES"] = Math.Round(NewWages, 2);
                    dr["NETT_WAGES"] = Math.Round(NetWages, 2);
                    dr["COMPONENTS"] = "EMPLOYER SOCSO";
                    dr["FREQ"] = 0;
                    if (dtRow.Length != 0)
                    {
                        if (!string.IsNullOrEmpty(dtRow[0][7].ToString().Trim()))
                        {
                            dr["AMOUNT"] = Convert.ToDouble(dtRow[0][7].ToString().Trim());
                        }
                        else
                        {
                            dr["AMOUNT"] = 0;
                        }
                    }
                    else
                    {
                        dr["AMOUNT"] = 0;
                    }
                    dtTPSTable.Rows.Add(dr);

                    //Get EIS
                    dtRow = dtTPS.Select("PAYCODE = 'EIS_EMP'");
                    // EIS_EMP is read again, at column 7, for EMPLOYER EIS.
                    dr = dtTPSTable.NewRow();
                    dr["EMP_NO"] = EmpNo;
                    dr["EMP_NAME"] = Name;
                    dr["NRICPASSP"] = NRICPASSP;
                    dr["DEPT"] = Dept;
                    dr["COST"] = Cost;
                    if (HireDate.ToString("dd/MM/yyyy") != "01/01/0001")
                        dr["HIRED_DATE"] = HireDate.ToString("dd/MM/yyyy");
                    if (ResignDate.ToString("dd/MM/yyyy") != "01/01/0001")
                        dr["RESIGN_DATE"] = ResignDate.ToString("dd/MM/yyyy");
                    if (IncDate.ToString("dd/MM/yyyy") != "01/01/0001")
                        dr["INC_DATE"] = IncDate.ToString("dd/MM/yyyy");
                    dr["TOT_WAGES"] = Math.Round(TotWages, 2);
                    dr["NEW_WAGES"] = Math.Round(NewWages, 2);
                    dr["NETT_WAGES"] = Math.Round(NetWages, 2);
                    dr["COMPONENTS"] = "EMPLOYER EIS";
                    dr["FREQ"] = 0;
                    if (dtRow.Length != 0)
                    {
                        if (!string.IsNullOrEmpty(dtRow[0][7].ToString().Trim()))
                        {
                            dr["AMOUNT"] = Convert.ToDouble(dtRow[0][7].ToString().Trim());
                        }
                        else
                        {
                            dr["AMOUNT"] = 0;
                        }
                    }
                    else
                    {
                        dr["AMOUNT"] = 0;
                    }
                    dtTPSTable.Rows.Add(dr);

                    //Get HRD
                    dtRow = dtTPS.Select("PAYCODE = 'HRD'");
                    // HRD is read at column 7, like the employer rows.
                    dr = dtTPSTable.NewRow();
                    dr["EMP_NO"] = EmpNo;
                    dr["EMP_NAME"] = Name;
                    dr["NRICPASSP"] = NRICPASSP;
                    dr["DEPT"] = Dept;
                    dr["COST"] = Cost;
                    if (HireDate.ToString("dd/MM/yyyy") != "01/01/0001")
                        dr["HIRED_DATE"] = HireDate.ToString("dd/MM/yyyy");
                    if (ResignDate.ToString("dd/MM/yyyy") != "01/01/0001")
                        dr["RESIGN_DATE"] = ResignDate.ToString("dd/MM/yyyy");
                    if (IncDate.ToString("dd/MM/yyyy") != "01/01/0001")
                        dr["INC_DATE"] = IncDate.ToString("dd/MM/yyyy");
                    dr["TOT_WAGES"] = Math.Round(TotWages, 2);
                    dr["NEW_WAGES"] = Math.Round(NewWages, 2);
                    dr["NETT_WAGES"] = Math.Round(NetWages, 2);
                    dr["COMPONENTS"] = "HRD";
                    dr["FREQ"] = 0;

                    if (dtRow.Length != 0)
                    {
                        if (!string.IsNullOrEmpty(dtRow[0][7].ToString().Trim()))
                        {
                            dr["AMOUNT"] = Convert.ToDouble(dtRow[0][7].ToString().Trim());
                        }
                        else
                        {
                            dr["AMOUNT"] = 0;
                        }
                    }
                    else
                    {
                        dr["AMOUNT"] = 0;
                    }
                    // HRD completes the employee's rows, and the loop moves to the next dtEmp row.
                    dtTPSTable.Rows.Add(dr);
                }
            }

            sSql = string.Empty;
            // DbConn is closed before post-processing. The remaining work only touches in-memory
            // tables and DbConn's DataSet.
            CloseDB();
            // CreateReport finds the table by this name, so the name is set before the table is
            // added to the DataSet.
            dtTPSTable.TableName = "TPSTable";

            //Drop employees whose amounts are all zero
            if (dtTPSTable.Rows.Count > 0)
            {
                // Walks dtEmp backwards and fetches each employee's TPSTable rows with a quoted
                // EMP_NO filter in which quotes are doubled.
                for (int j = dtEmp.Rows.Count - 1; j >= 0; j--)
                {
                    string EmpNo = dtEmp.Rows[j]["EMP_NO"].ToString().Trim();
                    DataRow[] drResult = dtTPSTable.Select("EMP_NO = '" + EmpNo.Replace("'", "''") + "'");
                    // Exactly eight rows means the employee has only the always-added rows (basic,
                    // six contribution rows and HRD) and no other component rows.
                    if (drResult.Length == 8)
                    {
                        bool ShowEmp = true;
                        for (int k = 0; k < drResult.Length; k++)
                        {
                            // Column 14 is AMOUNT, and the comparison is on text, so only amounts
                            // whose string is exactly 0 count as zero. Example: eight rows all
                            // showing 0 remove the employee, while one row with 12.5 keeps all
                            // eight.
                            string Amt = drResult[k][14].ToString().Trim();
                            if (Amt != "0")
                            {
                                ShowEmp = false;
                            }
                        }

                        if (ShowEmp == true)
                        {
                            // Delete only marks the rows, and walking backwards keeps the indexes
                            // valid while rows are marked.
                            for (int r = dtTPSTable.Rows.Count - 1; r >= 0; r--)
                            {
                                DataRow row = dtTPSTable.Rows[r];
                                if (row["EMP_NO"].ToString() == EmpNo) row.Delete();
                            }
                        }
                    }
                }
            }
            // AcceptChanges removes the rows marked by Delete, so they are neither counted nor
            // passed to the report.
            dtTPSTable.AcceptChanges();
            // TPSTable joins any other tables still in DbConn's DataSet, and that whole set is
            // returned.
            DbConn.dbDataSet.Tables.Add(dtTPSTable);

            dtEmp.Dispose();
            return DbConn.dbDataSet;
        }

        #endregion

        #region method
        /// <summary>
        /// Returns the fixed template path, relative to this page. CreateReport maps it to disk,
        /// and ExportReport also calls it.
        /// </summary>
        private string GetGenerateFilename()
        {
            string type = "../CustomizeReport/Template/TransposeRpt.xlsx";
            return type;
        }

       

        /// <summary>
        /// Asks the payroll adapter, through the open DbConn, which employees in the chosen period
        /// and From to To range are missing from EMPSERV. A non-empty answer shows a warning and
        /// returns 1. An empty answer closes DbConn and returns 0.
        /// </summary>
        private int EMPSERVValidation()
        {
            OpenDB();

            string strEmpCode = adpPayRoll.GetEMPSERV(ref DbConn, txtCurrentPeriod.Text.ToString(), ddlFromEmployee.SelectedValue.Trim(), ddlToEmployee.SelectedValue.Trim());

            if (strEmpCode != string.Empty)
            {
                // The warning ends with the employee numbers returned by GetEMPSERV.
                string strMsg = "Employee[s] is missing in EMPSERV." + "</br>" + " Please contact support for assistance." + "</br>" + "Emp no:" + strEmpCode;
                MsgBoxPayroll(this.Page, MessageIcon.Warning, strMsg, false, null);
                return 1;
            }
            else
            {
                CloseDB();
                return 0;
            }

        }
        /// <summary>
        /// Fills sCycle and sEmp from the form. Both fields are appended to with +=, so they must
        /// start empty; each request gets a new page object and this method runs once per click.
        /// </summary>
        protected void GetPageValue()
        {
            string SelectedCycle = "";
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    // Each ticked value gets ',' appended, so ticked E and M give E','M',' before
                    // trimming.
                    SelectedCycle = ckbCycle1.Items[i].Value.ToString() + "','";
                    sCycle += SelectedCycle;
                }
            }

            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected)
                {
                    SelectedCycle = ckbCycle2.Items[i].Value.ToString() + "','";
                    sCycle += SelectedCycle;
                }
            }

            // Drops the trailing three characters, so E','M',' becomes E','M. With nothing ticked,
            // sCycle stays empty.
            if (sCycle.Length > 3)
            {
                sCycle = sCycle.Substring(0, sCycle.Length - 3);
            }

            // Full Month overrides any ticks with a fixed list of nine cycle codes in the same
            // form, without outer quotes.
            if (ckbFullMonth.Checked) sCycle = "E','M','S','B','1','2','3','4','5";

            //GetEmp -------- START --------
            if (ddlFromEmployee.SelectedIndex <= ddlToEmployee.SelectedIndex)
            {
                // Takes every dropdown item between the two selections, inclusive. Example: From
                // index 0 (001) and To index 2 (003) give '001', '002', '003'.
                for (int i = ddlFromEmployee.SelectedIndex; i <= ddlToEmployee.SelectedIndex; i++)
                {
                    // Quotes inside a number are doubled. An empty value adds no number, and the
                    // separator is added after every item except the last in the range.
                    sEmp += !string.IsNullOrEmpty(ddlFromEmployee.Items[i].Value) ? "'" + ddlFromEmployee.Items[i].Value.Replace("'", "''") + "'" : "";
                    sEmp += i != ddlToEmployee.SelectedIndex ? ", " : "";
                }
            }
            else
            {
                // When From is below To in the list, the walk runs from the To index up to the
                // From index. Both lists hold the same items, so the result matches the forward
                // case.
                for (int i = ddlToEmployee.SelectedIndex; i <= ddlFromEmployee.SelectedIndex; i++)
                {
                    sEmp += !string.IsNullOrEmpty(ddlToEmployee.Items[i].Value) ? "'" + ddlToEmployee.Items[i].Value.Replace("'", "''") + "'" : "";
                    sEmp += i != ddlFromEmployee.SelectedIndex ? ", " : "";
                }
            }

        }
        #endregion
        #region CheckBoxList Select All Checkbox
        /// <summary>
        /// Checking Full Month ticks and locks every cycle. Unchecking clears and unlocks them, so
        /// the user picks cycles starting from none.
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
                // Clearing every tick here means GetPageValue finds no cycle until the user ticks
                // one.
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
        #endregion

        #region ReportFolder
        /// <summary>
        /// Export format passed to ExportReport. The export button passes Excel, the only value
        /// used on this page.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2,

        }
        #endregion
    }
}
