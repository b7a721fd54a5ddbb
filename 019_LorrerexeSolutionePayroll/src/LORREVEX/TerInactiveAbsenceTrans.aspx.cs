/*
 * Builds a payroll page that finds staff who have gone inactive, lists them in a grid, and then
 * either terminates them or exports them as a PDF or Excel report. Clicking generate runs
 * pbProcessStatus_RunTask on the progress bar, which calls GetAllInActiveStaff. That method loads
 * pay records from the setup service, builds the window of recent pay cycles with
 * GetPayPeriodAndCyle and GetPayPeriodCyleIn, and keeps qualifying employees through
 * RenderInactiveEmployee. The result goes into Session["lorrevex_inactive_staff"], and
 * Session["session_loa"] is set to "1". A separate postback, btnLoadAfterProcessed_Click, reads
 * those session values back to bind the grid and enable the action buttons. The report export and
 * btnTerminate_Click both depend on that generated list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using EO.Web;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Render;
using AjaxControlToolkit;

using Lorrerex.WebUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.SetupService;
using Lorrerex.eSolution.ePayroll.SingaporePayEngineService;
using System.Globalization;

using System.Data.SqlClient;

using System.Collections;


using FlexCel.Report;
using FlexCel.XlsAdapter;

namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class N_TerInactiveAbsenceTrans : EPayrollBasePage
    {
        /// <summary>
        /// URL-decoded first comma-separated part of the "Page" query value. It is re-read on every
        /// request, and the value "TER_RPT" switches the page into report mode.
        /// </summary>
        string _page = string.Empty;
        /// <summary>
        /// Token fetched fresh in each Page_Load. Every service client call on the page passes it
        /// in.
        /// </summary>
        AccessToken accesstoken;

        #region Page load
        /// <summary>
        /// Mode visibility is applied on every request, postbacks included. Report mode hides the
        /// terminate button, and any other mode hides both export buttons.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();
            lblProgressBar.Text = "Loading Inactive Staff Data...";
            if (Request.QueryString["Page"] != null)
            {
                // Only the part before the first comma is used. For example, "TER_RPT,x" gives
                // "TER_RPT".
                string[] StrPage = Request.QueryString["Page"].ToString().Trim().Split(new char[] { ',' });
                _page = Server.UrlDecode(StrPage[0]);
            }
            if (!IsPostBack)
            {
                // On first load the session keys shared with the generate/load handshake are
                // cleared. This stops results left over from an earlier visit from being bound by
                // btnLoadAfterProcessed_Click.
                Session["session_loa"] = null;
                Session["ProcessError"] = null;
                gvInActiveStaff.DataSource = null;
                gvInActiveStaff.DataBind();
                LoadCodeAndBindDropDown();
                // Process and export stay disabled until btnLoadAfterProcessed_Click binds a
                // non-empty result.
                btnProcess.Enabled = false;
                btnReport.Enabled = false;
                btnExcel.Enabled = false;
                // The progression date is filled by code after generation, so the browser is told
                // not to let it be typed into.
                txtProgressionDate.Attributes.Add("readonly", "readonly");
                Session["lorrevex_inactive_staff"] = null;
                btnGenerate.Disabled = false;
            }
            if (_page == "TER_RPT")
            {
                btnProcess.Visible = false;
            }
            else
            {
                btnExcel.Visible = false;
                btnReport.Visible = false; 
            }
        }
        #endregion

        #region Method 
        /// <summary>
        /// Fills the department list from active "DEP" codes and the termination-type list from the
        /// setup service. It then preselects the "ALL" department.
        /// </summary>
        private void LoadCodeAndBindDropDown()
        {
            Code objCode = new Code();
            objCode.Category.Code = "DEP";
            objCode.IsActive = 1;// Active
            CodeBALClient objCodeClient = new CodeBALClient();
            DataTable dt = objCodeClient.LoadCodeandDescriptionbyCategoryandIsActive(objCode, accesstoken).Tables[0];
            if (dt.Rows.Count > 0)
            {
                // The computed column shows each department as "description [code]", using column
                // 1 as the description and column 0 as the code. It sorts on the description
                // through DefaultView, which is the view a bound DataTable is read through.
                DataColumn col = dt.Columns.Add("DESC_CODE");
                col.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                ddlDepartment.DataSource = dt;
                ddlDepartment.DataBind();
            }
            // Both items go in at index 0, so the blank item ends up first and "--ALL--" second.
            ddlDepartment.Items.Insert(0, new ListItem("--ALL--", "ALL"));
            ddlDepartment.Items.Insert(0, new ListItem("", ""));

            //get drop down type of termination
            SetupBALClient objSetupClient = new SetupBALClient();
            List<Inactive> lstInactive = objSetupClient.LoadInactive(accesstoken);
            ddlTypeOfTermination.DataSource = lstInactive;
            ddlTypeOfTermination.DataBind();

            //preset department as all
            ddlDepartment.SelectedValue = "ALL";
        }

        /// <summary>
        /// Older per-employee variant. It calls LoadEmployee, then makes one LoadTerminateInactive
        /// call per returned employee. It keeps only the first row each call returns and stores the
        /// collected rows in the same session keys as GetAllInActiveStaff.
        /// </summary>
        protected void GetAllInActiveStaff_Old(bool promptMsg, ProgressTaskEventArgs e)
        {
            DataSet dsEmployee = LoadEmployee();
            // LoadEmployee must return employees in table 0 and pay settings in table 1. With
            // fewer tables the method returns without setting the session keys, so nothing is
            // bound later.
            if (dsEmployee.Tables.Count < 2)
                return;

            DataTable dt = dsEmployee.Tables[0];
            DataTable dtPayEffective = dsEmployee.Tables[1];
            DataTable dtPurgeEmployee = new DataTable();

            StringBuilder process_stamp = new StringBuilder();
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    int intprogress = 0;
                    foreach (DataRow dr in dt.Rows)
                    {
                        int i = dt.Rows.IndexOf(dr);

                        // Progress is scaled to the bar's maximum. For example, the 3rd of 10 rows
                        // with a maximum of 100 reports 30.
                        double progress = Convert.ToDouble(i + 1) / Convert.ToDouble(dt.Rows.Count) * pbProcessStatus.Maximum;
                        intprogress = Convert.ToInt32(progress);

                        DataSet dsTerminateEmp = new DataSet();
                        string EmpNo = dr["EMP_NO"].ToString().Trim();

                        SetupBALClient objSetup = new SetupBALClient();

                        Query qry = new Query();
                        qry.XQuery = EPayrollSession.XQuery;
                        qry.UQuery = EMSGlobal.UserQuery();

                        Inactive objEmployeeNN = new Inactive();
                        objEmployeeNN.CODE = ddlTypeOfTermination.SelectedValue;
                        objEmployeeNN.Period.Value = LoginSession.Period;
                        objEmployeeNN.Period.sCycle = LoginSession.Cycle;
                        objEmployeeNN.DEPARTMENT_CODE = ddlDepartment.SelectedValue;
                        objEmployeeNN.EMP_NO = EmpNo;
                        // An empty PAY_PERIOD in the pay-settings table falls back to 4 cycles.
                        objEmployeeNN.PAY_PERIOD = dtPayEffective.Rows[0]["PAY_PERIOD"].ToString() == string.Empty ? 4 : Convert.ToInt32(dtPayEffective.Rows[0]["PAY_PERIOD"]);

                        if (_page == "TER_RPT")
                        {
                            objEmployeeNN.IsReport = true;
                        }

                        dsTerminateEmp = objSetup.LoadTerminateInactive(qry, objEmployeeNN, accesstoken);
                        if (dsTerminateEmp != null)
                        {
                            if (dsTerminateEmp.Tables.Count > 0)
                            {
                                if (dsTerminateEmp.Tables[0] != null)
                                {
                                    if (dsTerminateEmp.Tables[0].Rows.Count > 0)
                                    {
                                        // The result table takes its schema from the first
                                        // non-empty service reply. After that, rows are imported
                                        // into that schema.
                                        if (dtPurgeEmployee == null || dtPurgeEmployee.Rows.Count == 0)
                                            dtPurgeEmployee = dsTerminateEmp.Tables[0].Clone();
                                        dtPurgeEmployee.ImportRow(dsTerminateEmp.Tables[0].Rows[0]);
                                    }
                                }
                            }
                        }
                        e.UpdateProgress(intprogress, "@" + i.ToString() + 1.ToString() + " : Employee Code[" + EmpNo + "] - OK!\r\n");
                        process_stamp.Append("@" + i.ToString() + 1.ToString() + " : Employee Code[" + EmpNo + "] - OK!\r\n\r\n");
                    }
                }
            }
            dt = null;
            Session["lorrevex_inactive_staff"] = dtPurgeEmployee;
            Session["session_loa"] = "1";
        }

        /// <summary>
        /// Builds the inactive-staff list in one service call instead of one call per employee. The
        /// selection runs from 1 January of the login year to the last day of the login month, and
        /// the results are narrowed to the configured number of recent pay cycles.
        /// </summary>
        protected void GetAllInActiveStaff(bool promptMsg, ProgressTaskEventArgs e)
        {
            DataSet ds = new DataSet();
            DataTable dtPurgeEmployee = new DataTable();
            DataTable dtTerminateContext = new DataTable();
            StringBuilder process_stamp = new StringBuilder();
            Query qry = new Query();
            qry.XQuery = EPayrollSession.XQuery;
            qry.UQuery = EMSGlobal.UserQuery();
            // Start of the window is 1 January of the login year.
            DateTime payperiod_fromdate = Convert.ToDateTime(LoginSession.Year + "-01-01");

            // The login period is "yyyyMM". Moving to the 1st of the next month and stepping back
            // a day gives the month end. For example, "202405" becomes 2024-06-01 and then
            // 2024-05-31.
            DateTime current_cycle = DateTime.ParseExact(LoginSession.Period + "01", "yyyyMMdd", CultureInfo.InvariantCulture);
            current_cycle = current_cycle.AddMonths(1);
            DateTime payperiod_todate = (current_cycle).AddDays(-1);

            string payperiod_fromdate_str = payperiod_fromdate.ToString("yyyy-MM-dd");
            // Keeps staff hired by the month end and paid since 1 January, or never paid (null or
            // the 1900 default). It excludes anyone whose termination date is today or earlier.
            string queryFilter = " AND EMPLOYEE.HIRED_DATE <= '" + payperiod_todate.ToString("yyyy-MM-dd") + "' AND (EMPLOYEE.LAST_PAYMENT_DATE >= '" + payperiod_fromdate_str + "' OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900')   AND (TERMINATION_DATE IS NULL OR TERMINATION_DATE > '" + DateTime.Now.ToString("yyyy-MM-dd") + "' ) "; // start employment


            qry.WQuery = queryFilter;
            Inactive objEmployeeNN = new Inactive();
            objEmployeeNN.CODE = ddlTypeOfTermination.SelectedValue;  // Type of termination 
            objEmployeeNN.Period.Value = LoginSession.Period;
            objEmployeeNN.Period.sCycle = LoginSession.Cycle;
            objEmployeeNN.DEPARTMENT_CODE = ddlDepartment.SelectedValue;

            if (_page == "TER_RPT")
            {
                objEmployeeNN.IsReport = true;
            }

            SetupBALClient objSetup = new SetupBALClient();

            // The reply must carry the tables named "InactiveEmployeeRecords" and
            // "NoInactivePayCycle". With fewer than two tables the method returns early and leaves
            // the session keys unset.
            ds = objSetup.LoadTerminateInactive(qry, objEmployeeNN, accesstoken);

            if (ds.Tables.Count < 2)
                return;

            DataTable dtInactiveEmpRecords = ds.Tables["InactiveEmployeeRecords"];
            DataTable dtNoOfPayCycle = ds.Tables["NoInactivePayCycle"];

            // The configured number of inactive pay cycles is read from the first row of the
            // pay-cycle table. An empty value defaults to 4, and this number drives both the cycle
            // window and the purge rules.
            objEmployeeNN.PAY_PERIOD = dtNoOfPayCycle.Rows[0]["PAY_PERIOD"].ToString() == string.Empty ? 4 : Convert.ToInt32(dtNoOfPayCycle.Rows[0]["PAY_PERIOD"]);

            DataTable dtPayPeriodCycle = GetPayPeriodAndCyle(LoginSession.Period, LoginSession.Cycle, objEmployeeNN.PAY_PERIOD);

            string payPeriodCycleIn = string.Empty;
            if (dtPayPeriodCycle != null)
            {
                if (dtPayPeriodCycle.Rows.Count > 0)
                    payPeriodCycleIn = GetPayPeriodCyleIn(dtPayPeriodCycle);
            }

            dtPurgeEmployee = RenderInactiveEmployee(dtInactiveEmpRecords, objEmployeeNN, payPeriodCycleIn, e);

            Session["lorrevex_inactive_staff"] = dtPurgeEmployee;
            Session["session_loa"] = "1";
        }

        /// <summary>
        /// Lists the last noOfPayCycle pay cycles up to the login period, treating each month as an
        /// "M" cycle followed by an "E" cycle. It goes back noOfPayCycle/2 months, lists cycles
        /// forward up to the login cycle, and keeps only the last noOfPayCycle rows. Example for
        /// "202405", cycle "E", 4 cycles: it lists 202403M/E, 202404M/E and 202405M/E, then keeps
        /// 202404M, 202404E, 202405M and 202405E.
        /// </summary>
        private DataTable GetPayPeriodAndCyle(string LoginPeriod, string LoginCycle, int noOfPayCycle)
        {
            DataTable dt_retVal = new DataTable();
            dt_retVal.Columns.Add("PERIOD");
            dt_retVal.Columns.Add("CYCLE");

            // Integer division, so 4 cycles goes back 2 months and 3 cycles goes back 1 month.
            int noPayCycle = (noOfPayCycle / 2);
            DateTime dtStart = DateTime.ParseExact(LoginPeriod + "01", "yyyyMMdd", CultureInfo.InvariantCulture);
            dtStart = dtStart.AddMonths(-noPayCycle);

            DateTime dtEnd = DateTime.ParseExact(LoginPeriod + "01", "yyyyMMdd", CultureInfo.InvariantCulture);

            for (int i = 0; i <= noPayCycle; i++)
            {
                DataRow dr = null;

                dr = dt_retVal.NewRow();
                dr["PERIOD"] = dtStart.ToString("yyyyMM");
                dr["CYCLE"] = "M";
                dt_retVal.Rows.Add(dr);

                // When the login cycle is "M", listing stops at the login month's M row, so that
                // month's E cycle is never included. With 4 cycles and period 202405 the kept rows
                // are 202403E, 202404M, 202404E and 202405M.
                if (LoginPeriod == dtStart.Year.ToString() + dtStart.Month.ToString().PadLeft(2, '0') && LoginCycle == "M")
                {
                    break;
                }
                else
                {
                    dr = dt_retVal.NewRow();
                    dr["PERIOD"] = dtStart.ToString("yyyyMM");
                    dr["CYCLE"] = "E";
                    dt_retVal.Rows.Add(dr);

                    dtStart = dtStart.AddMonths(1);
                    // Once a row has been added for the login month's E cycle, the next month is
                    // past dtEnd and the loop stops.
                    if (dtStart > dtEnd)
                    {
                        break;
                    }
                }
            }

            DataTable dt_retVal2 = dt_retVal.Clone();
            // select no of pay cycle from obtained list
            for (int j = (dt_retVal.Rows.Count - noOfPayCycle); j < dt_retVal.Rows.Count; j++)
            {
                dt_retVal2.ImportRow(dt_retVal.Rows[j]);
            }
            return dt_retVal2;
        }

        /// <summary>
        /// Joins each row as period plus cycle, separated by ", ". For example, two rows give
        /// "202404E, 202405M". The trailing ", " is cut off.
        /// </summary>
        private string GetPayPeriodCyleIn(DataTable dtPayPeriodCycle)
        {
            string strPPin = string.Empty;
            if (dtPayPeriodCycle != null)
            {
                if (dtPayPeriodCycle.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtPayPeriodCycle.Rows)
                    {
                        strPPin += dr["PERIOD"].ToString().Trim() + dr["CYCLE"].ToString().Trim() + ", ";
                    }
                    if (!string.IsNullOrEmpty(strPPin))
                        strPPin = strPPin.Substring(0, strPPin.Length - 2);
                }
            }
            return strPPin;
        }

        /// <summary>
        /// Returns one summary row for each employee whose records show activity only in the recent
        /// cycle window, in the pattern the pay-period setting requires. The output schema is the
        /// input schema plus NO_OF_CYCLE. Records deleted through the view are marked deleted in
        /// the input table itself.
        /// </summary>
        private DataTable RenderInactiveEmployee(DataTable dtInactiveEmpRecords, Inactive inactiveObj, string payPeriodCycleIn, ProgressTaskEventArgs taskEvent)
        {
            DataTable dt_retVal = dtInactiveEmpRecords.Clone();

            DataColumn noOfCycleCol = new DataColumn("NO_OF_CYCLE", typeof(int));
            noOfCycleCol.DefaultValue = 0;
            dt_retVal.Columns.Add(noOfCycleCol);

            if (dtInactiveEmpRecords != null)
            {
                if (dtInactiveEmpRecords.Rows.Count > 0)
                {
                    DataView dataView = new DataView(dtInactiveEmpRecords);
                    // Distinct employee codes. Each code is then handled once, using a row filter
                    // on the shared view.
                    DataTable dtEmpCode = dataView.ToTable(true, new string[] { "EMPCODE" });
                    int intprogress = 0;
                    int EmpCodeTotalRecord = dtEmpCode.Rows.Count;
                    StringBuilder process_stamp = new StringBuilder();
                    int EmpRecordCount = 0;

                    foreach (DataRow dr in dtEmpCode.Rows)
                    {
                        double progress = Convert.ToDouble(EmpRecordCount + 1) / Convert.ToDouble(EmpCodeTotalRecord) * pbProcessStatus.Maximum;
                        intprogress = Convert.ToInt32(progress);

                        string EmpNo = dr["EMPCODE"].ToString().Trim();
                        // Single quotes are doubled so that codes containing an apostrophe still
                        // form a valid filter expression.
                        dataView.RowFilter = "EMPCODE = '" + EmpNo.Replace("'", "''") + "'";
                        dataView.Sort = "PERIOD ASC";
                        dataView.AllowDelete = true;
                        int retTotal = dataView.Count;

                        bool isPurge = false;
                        // Employees with fewer pay records than the configured cycle count are
                        // skipped entirely. The comparison uses the count before any rows are
                        // deleted.
                        if (retTotal >= inactiveObj.PAY_PERIOD)
                        {
                            // remove those EmpCode without noOfPayCycle in config
                            for (int i = retTotal - 1; i >= 0; i--)
                            {
                                DataRowView objDataRowView = dataView[i];
                                string Period = objDataRowView["PERIOD"].ToString().Trim();
                                string Cycle = objDataRowView["CYCLE"].ToString().Trim();
                                string PeriodCycle = Period + Cycle;
                                if (!payPeriodCycleIn.Contains(PeriodCycle))
                                    objDataRowView.Delete();
                            }

                            // paycycle checking logic
                            bool isInactive = false;
                            int counter = 0;
                            string fromPeriod = "";
                            string toPeriod = "";
                            // Only pay-period values 2 and 4 can set isPurge. Other values never
                            // add the employee to the result, and at least 2 or 4 remaining rows
                            // are needed to reach the deciding check.
                            foreach (DataRowView dataRowView in dataView)
                            {
                                if (counter == 0)
                                {
                                    fromPeriod = dataRowView["PERIOD"].ToString();
                                    toPeriod = dataRowView["PERIOD"].ToString();
                                    isInactive = true;
                                }

                                else if (counter == 1 && inactiveObj.PAY_PERIOD == 2 && isInactive)
                                {
                                    toPeriod = dataRowView["PERIOD"].ToString();

                                    DateTime fromPay = DateTime.ParseExact(fromPeriod + "01", "yyyyMMdd", CultureInfo.InvariantCulture);
                                    DateTime toPay = DateTime.ParseExact(toPeriod + "01", "yyyyMMdd", CultureInfo.InvariantCulture);

                                    // Month difference computed from the year and month parts. For
                                    // example, from 202312 to 202401 is 12 + 1 - 12 = 1.
                                    int dateDiff = ((toPay.Year - fromPay.Year) * 12) + toPay.Month - fromPay.Month;
                                    if (dateDiff == 1 || dateDiff == 0)
                                    {
                                        isInactive = true;
                                        isPurge = true;
                                        break;
                                    }
                                }
                                else if (counter == 2)
                                {
                                    toPeriod = dataRowView["PERIOD"].ToString();

                                    DateTime fromPay = DateTime.ParseExact(fromPeriod + "01", "yyyyMMdd", CultureInfo.InvariantCulture);
                                    DateTime toPay = DateTime.ParseExact(toPeriod + "01", "yyyyMMdd", CultureInfo.InvariantCulture);


                                    int dateDiff = ((toPay.Year - fromPay.Year) * 12) + toPay.Month - fromPay.Month;
                                    if (dateDiff == 1)
                                    {
                                        isInactive = true;
                                    }
                                }
                                else if (counter == 3 && isInactive && inactiveObj.PAY_PERIOD == 4)
                                {
                                    toPeriod = dataRowView["PERIOD"].ToString();

                                    DateTime fromPay = DateTime.ParseExact(fromPeriod + "01", "yyyyMMdd", CultureInfo.InvariantCulture);
                                    DateTime toPay = DateTime.ParseExact(toPeriod + "01", "yyyyMMdd", CultureInfo.InvariantCulture);


                                    int dateDiff = ((toPay.Year - fromPay.Year) * 12) + toPay.Month - fromPay.Month;
                                    if (dateDiff == 1 || dateDiff == 2)
                                    {
                                        isInactive = true;
                                        isPurge = true;
                                        break;
                                    }
                                }
                                counter += 1;
                            }

                            // The summary row copies its details from the latest remaining record.
                            // NO_OF_CYCLE holds how many records are left in the window after the
                            // deletions.
                            if (isPurge == true)
                            {
                                DataRow drInactiveEmpLastCycle = dt_retVal.NewRow();
                                drInactiveEmpLastCycle["EMPCODE"] = dataView[dataView.Count - 1]["EMPCODE"];
                                drInactiveEmpLastCycle["EMP_NAME"] = dataView[dataView.Count - 1]["EMP_NAME"];
                                drInactiveEmpLastCycle["DEPARTMENT"] = dataView[dataView.Count - 1]["DEPARTMENT"];
                                drInactiveEmpLastCycle["HIRED_DATE"] = dataView[dataView.Count - 1]["HIRED_DATE"];
                                drInactiveEmpLastCycle["NO_OF_CYCLE"] = dataView.Count;
                                drInactiveEmpLastCycle["GENDER"] = dataView[dataView.Count - 1]["GENDER"];
                                drInactiveEmpLastCycle["NATIONALITY"] = dataView[dataView.Count - 1]["NATIONALITY"];
                                drInactiveEmpLastCycle["RACE"] = dataView[dataView.Count - 1]["RACE"];
                                dt_retVal.Rows.Add(drInactiveEmpLastCycle);
                                isPurge = false;
                            }
                        }
                        taskEvent.UpdateProgress(intprogress, "Generating Data for Employee [" + EmpNo + "] @ " + EmpRecordCount.ToString() + 1.ToString());
                        process_stamp.Append("@" + EmpRecordCount.ToString() + 1.ToString() + " : Employee Code[" + EmpNo + "] - OK!\r\n\r\n");
                        EmpRecordCount++;
                    }
                }
            }
            return dt_retVal;
        }

        /// <summary>
        /// Terminates every employee in the grid using the chosen type and the progression date, in
        /// one service call. For type "TOIS" it then recalculates leave entitlement for each
        /// employee.
        /// </summary>
        protected void btnTerminate_Click(object sender, EventArgs e)
        {
            Label lblEmpCode = new Label();
            try
            {
                List<EmployeeNN> lstEmployeeNN = new List<EmployeeNN>();
                Inactive objEmployee = new Inactive();

                objEmployee.CODE = ddlTypeOfTermination.SelectedValue;
                // Convert.ToDateTime follows the server culture, and the page fills this box in
                // dd/MM/yyyy form.
                objEmployee.PayEfffectiveDate = Convert.ToDateTime(txtProgressionDate.Text);
                objEmployee.Period.Value = LoginSession.Period;
                for (int i = 0; i < gvInActiveStaff.Rows.Count; i++)
                {
                    // Employee codes are read from the grid's "lblEmpCode" template label. The
                    // service receives only EMP_NO for each employee.
                    lblEmpCode = (Label)gvInActiveStaff.Rows[i].FindControl("lblEmpCode");
                    EmployeeNN obj = new EmployeeNN();
                    obj.EMP_NO = lblEmpCode.Text;
                    lstEmployeeNN.Add(obj);
                }
                SetupBALClient objSetup = new SetupBALClient();
                objSetup.TerminateInactiveStaff(objEmployee, lstEmployeeNN, accesstoken);

                // The grid is cleared here, so the "TOIS" loop below runs over the employees
                // collected above.
                if (this.Page.IsValid)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Success, "Process completed.", false, null);

                    gvInActiveStaff.DataSource = null;
                    gvInActiveStaff.DataBind();
                    btnProcess.Enabled = false;
                }

                if (ddlTypeOfTermination.SelectedValue == "TOIS")
                {
                    for (int i = 0; i < lstEmployeeNN.Count; i++)
                    {
                        lblEmpCode = new Label();
                        lblEmpCode.Text = lstEmployeeNN[i].EMP_NO;

                        // Leave is recalculated through a reflection call when the Times solution
                        // and its leave module are on. Otherwise it uses the leave engine, but
                        // only if a RuneLeave setting is present. A failure shows a message for
                        // that employee and does not stop the loop.
                        if (EPayrollSession.IsTimesSolution == true && EPayrollSession.LeaveModule == true)
                        {
                            object value = Lorrerex.WebUtil.ReflectionUtilSingleton.Instance.InvokeMethod("Lorrerex.Solution.Leave", "Lorrerex.Solution.Leave.Reflection.Calculate",
                                            "Compute", new object[] { LoginSession.Company, lblEmpCode.Text, LoginSession.Year });
                            if (value != null)
                            {
                                if (!(bool)value)
                                {
                                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Exit record save successful.<br> Leave entitlement calculation NOT success.", false, null);
                                }
                            }
                        }
                        else
                        {
                            if (LoginSession.RuneLeave.ToUpper().Trim() != "")
                            {
                                var engine = new Lorrerex.Engine.Leave.Leave_Handler();
                                bool success = engine.EnterpriseCalculateEntitlement(lblEmpCode.Text, LoginSession.Period, LoginSession.Company, LoginSession.Year, LoginSession.DeptMapField);
                                if (!success)
                                {
                                    MsgBoxPayroll(this.Page, MessageIcon.Info, "Leave entitlement calculation NOT success.<br>" + engine.ErrMsg, false, null);
                                }
                            }
                        }
                    } 
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        protected void btnConfirmTerminate_Click(object sender, EventArgs e)
        {
        }

        protected bool UpdateEmployee(string sempNo, string sdob, int iretiredage, string shireddate, string sTerminateDate)
        {
            bool isComplete = false;
            return isComplete;
        }

        /// <summary>
        /// Loads candidate employees through the pay-engine service, using the department, the
        /// termination type and the same date window as GetAllInActiveStaff but without the
        /// termination-date condition. GetAllInActiveStaff_Old expects the reply to carry employees
        /// in table 0 and pay settings in table 1.
        /// </summary>
        protected DataSet LoadEmployee()
        {
            DateTime dStartDate = Convert.ToDateTime(LoginSession.Year + "-01-01");

            DateTime current_cycle = DateTime.ParseExact(LoginSession.Period + "01", "yyyyMMdd", CultureInfo.InvariantCulture);
            current_cycle = current_cycle.AddMonths(1);
            DateTime dUntilDate = (current_cycle).AddDays(-1);

            string sStartDate = dStartDate.ToString("yyyy-MM-dd");
            string sWhere = " AND EMPLOYEE.HIRED_DATE <= '" + dUntilDate.ToString("yyyy-MM-dd") + "' AND (EMPLOYEE.LAST_PAYMENT_DATE >= '" + sStartDate + "' OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900') "; // start employment
            SingaporePayEngineBALClient objSingapore = new SingaporePayEngineBALClient();
            // To get Payroll Token 
            AccessTokenDB storein = GetAccessTokenDB();
            Lorrerex.eSolution.ePayroll.BO.FilterBy filterby = new BO.FilterBy();
            filterby.BatchGroup = "DEFAULT";
            filterby.Department = ddlDepartment.SelectedValue;
            filterby.Query.XQuery = EPayrollSession.XQuery;
            filterby.Query.UQuery = EMSGlobal.UserQuery();
            filterby.Period.Value = LoginSession.Period;
            filterby.Period.sCycle = LoginSession.Cycle;
            filterby.Query.WQuery = sWhere;
            filterby.Code = ddlTypeOfTermination.SelectedValue;      // Type of termination
            filterby.CustomMessage = "LOA";
            DataSet dt = objSingapore.GetProcessEmployee(filterby, storein);
            return dt;
        }

        protected void btnPrint_Click(object sender, EventArgs e)
        {
            // The report popup reads its sort column and direction from the query string built
            // here.
            string filePath = "TerminationReport.aspx?sortby=" + ddlSortBy.SelectedValue + "&sorting=" + rdoOrdering.SelectedValue;
            ShowDialogPopup(this.Page, filePath, true, true, true, true, true, 800, 600);
        }
        #endregion

        #region ddlTypeOfTermination_SelectedIndexChanged
        /// <summary>
        /// Changing the filter drops the bound grid and the session result. This keeps rows
        /// generated under the old filter from being processed or exported.
        /// </summary>
        protected void ddlTypeOfTermination_SelectedIndexChanged(object sender, EventArgs e)
        {
            gvInActiveStaff.DataSource = null;
            gvInActiveStaff.DataBind();
            btnProcess.Enabled = false;
            btnExcel.Enabled = false;
            btnReport.Enabled = false;
            Session["lorrevex_inactive_staff"] = null;
        }
        #endregion

        #region ddlDepartment_SelectedIndexChanged
        /// <summary>
        /// Same reset as for the termination type, so results for another department are discarded.
        /// </summary>
        protected void ddlDepartment_SelectedIndexChanged(object sender, EventArgs e)
        {
            gvInActiveStaff.DataSource = null;
            gvInActiveStaff.DataBind();
            btnProcess.Enabled = false;
            btnExcel.Enabled = false;
            btnReport.Enabled = false;
            Session["lorrevex_inactive_staff"] = null;
        }
        #endregion

        #region createReport 

        /// <summary>
        /// "P" renders the first sheet to an A4 PDF, and "E" returns the workbook as .xls. Both
        /// write the file straight to the response and end it, so no page markup follows. The file
        /// name depends on whether the type is "LOA".
        /// </summary>
        public void ExportReport(string ReportType)
        {
            string filename = (ddlTypeOfTermination.SelectedValue == "LOA" ? "LeaveOfAbsence" : "TerminationInactiveStaff");
            
            ExcelFile xls = CreateReport();
            if (xls != null)
            {
                using (var ms = new MemoryStream())
                {
                    using (var pdf = new FlexCelPdfExport())
                    {
                        if (ReportType == "P")
                        {
                            TPaperSize TPS = TPaperSize.A4;
                            pdf.PageSize = new TPaperDimensions(TPS);
                            pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                            xls.ActiveSheet = 1;
                            pdf.Workbook = xls;

                            pdf.BeginExport(ms);
                            pdf.ExportSheet();
                            pdf.EndExport();

                            ms.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + filename+ ".pdf");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/pdf";
                            Response.BinaryWrite(ms.ToArray());

                            // The cookie carries the value of the hidden TokenValue field back
                            // with the file.
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.Flush();
                            Response.End();
                        }

                        if (ReportType == "E")
                        {
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(ms);
                            ms.Position = 0;

                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + filename + ".xls");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(ms.ToArray());

                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.Flush();
                            Response.End();
                        }
                    }
                }
            }
            else
            {
                // CreateReport returns null on every failure, including a template that cannot be
                // opened, so each failure surfaces as this exception.
                throw new Exception("Invalid file path for template!");
            }
        }

        /// <summary>
        /// The company code is taken from the EPayrollToken held in session and uppercased. The
        /// name is then looked up by that code.
        /// </summary>
        protected string GetCompanyName()
        {
            CompanyBALClient objClient = new CompanyBALClient();
            BO.Company objcompany = new BO.Company();
            objcompany.Code = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().ToUpper();        
            string strCompanyName = objClient.LoadNamebyCode(objcompany, GetAccessToken());
            return strCompanyName;
        }

        /// <summary>
        /// Fallback data for the report when no generated list is in session. It uses the same
        /// type, period and department as generation, but with no date filter, no pay-period value
        /// and no report flag.
        /// </summary>
        protected DataSet LoadData()
        {
            SetupBALClient objSetup = new SetupBALClient();
            BO.Query objquery = new BO.Query();
            objquery.XQuery = EPayrollSession.XQuery;
            objquery.UQuery = EMSGlobal.UserQuery();

            Inactive objEmployeeNN = new Inactive();
            objEmployeeNN.CODE = ddlTypeOfTermination.SelectedValue;
            objEmployeeNN.Period.Value = LoginSession.Period;
            objEmployeeNN.Period.sCycle = LoginSession.Cycle;
            objEmployeeNN.DEPARTMENT_CODE = ddlDepartment.SelectedValue;

            DataSet ds = objSetup.LoadTerminateInactive(objquery, objEmployeeNN, accesstoken);
            return ds;
        }

        /// <summary>
        /// Fills the fixed LORREVEX template with the inactive-staff table and header values. It
        /// returns the filled workbook, or null on any exception.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {

                XlsFile Result = new XlsFile(true);

                string filePath = "../Upload/Template/TerminationReportLORREVEX.xls";

                if (!String.IsNullOrEmpty(filePath))
                {
                    Result.Open(MapPath(filePath));

                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet ds = new DataSet();

                        if (Session["lorrevex_inactive_staff"] != null)
                        {
                            DataTable dt = (DataTable) Session["lorrevex_inactive_staff"];
                            // Copy keeps the session table's own name unchanged when the copy is
                            // renamed below.
                            ds.Tables.Add(dt.Copy());
                        }
                        else
                        {
                            ds = LoadData();
                        }
                        // The template reads its rows from a table named "dtTerminatePurge", so
                        // the first table is renamed to match.
                        ds.Tables[0].TableName = "dtTerminatePurge";

                        if (ds != null)
                        {
                            fr.AddTable(ds);

                            if (ddlTypeOfTermination.SelectedValue == "LOA")
                            {
                                fr.SetValue("ReportTitle", "LEAVE OF ABSENCE REPORT");
                            }
                            else
                            {
                                fr.SetValue("ReportTitle", "TERMINATION OF INACTIVE STAFF REPORT");
                            }

                            //Set the Value 
                            fr.SetValue("CompanyName", GetCompanyName());
                            fr.SetValue("Days", DateTime.Now.Day.ToString());
                            fr.SetValue("Months", DateTime.Now.Month.ToString());
                            fr.SetValue("Years", DateTime.Now.Year.ToString());
                            fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                            fr.SetValue("UserId", EPayrollSession.sUserId);
                            fr.SetValue("TotalCount", ds.Tables[0].Rows.Count);

                            fr.Run(Result);
                            return Result;
                        }
                        else
                        {
                            return null;
                        }

                    }
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                // Both branches return null. An out-of-memory message additionally forces a
                // garbage collection first.
                if (e.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    return null;
                }
                else
                {
                    return null;
                }
            }
        }
        #endregion

        #region btnReport_Click
        protected void btnReport_Click(object sender, EventArgs e)
        {
            ExportReport("P");
        }
        #endregion

        #region btnExcel_Click
        protected void btnExcel_Click(object sender, EventArgs e)
        {
            ExportReport("E");
        }
        #endregion

        /// <summary>
        /// Runs on the progress bar task. Errors are not rethrown: the message and stack trace are
        /// saved in session for btnLoadAfterProcessed_Click to show.
        /// </summary>
        protected void pbProcessStatus_RunTask(object sender, ProgressTaskEventArgs e)
        {
            try
            {
                GetAllInActiveStaff(true, e);
            }
            catch (Exception ex)
            {
                Session["ProcessError"] = "Error while generating [" + ddlTypeOfTermination.SelectedItem.Text + "] report. Detailed Error: " + ex.Message + "; Stack Trace: " + ex.StackTrace;
            }
        }

        /// <summary>
        /// Second half of generation. It shows any saved error once, then binds the session result
        /// if GetAllInActiveStaff set "session_loa" to "1". It clears the flag so a repeat click
        /// will not show the success message or rebind.
        /// </summary>
        protected void btnLoadAfterProcessed_Click(object sender, EventArgs e)
        {
            if (Session["ProcessError"] != null)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, Session["ProcessError"].ToString(), false, null);
                Session["ProcessError"] = null;
            }

            if (Session["session_loa"] != null)
            {
                if (Session["session_loa"].ToString() == "1")
                {
                    if (Session["lorrevex_inactive_staff"] != null)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Info, "Generated Successfully.", false, null);
                        Session["session_loa"] = null;
                        DataTable dt = (DataTable)Session["lorrevex_inactive_staff"];
                        gvInActiveStaff.DataSource = dt;
                        gvInActiveStaff.DataBind();
                        // An empty result keeps every action disabled and clears the progression
                        // date.
                        if (gvInActiveStaff.Rows.Count == 0)
                        {
                            btnProcess.Enabled = false;
                            btnReport.Enabled = false;
                            btnExcel.Enabled = false;
                            txtProgressionDate.Attributes.Add("readonly", "readonly");
                            txtProgressionDate.Text = "";
                        }
                        else
                        {
                            lblTotalEmpCount.Text = gvInActiveStaff.Rows.Count.ToString();
                            btnProcess.Enabled = true;
                            btnReport.Enabled = true;
                            btnExcel.Enabled = true;
                            // Generate is disabled after a non-empty result. Changing the filter
                            // clears the grid but does not enable it again.
                            btnGenerate.Disabled = true;

                            // Cycle "M" gives the 1st of the login month and "E" gives the 16th,
                            // both as dd/MM/yyyy. For 202405 in 2024 these are 01/05/2024 and
                            // 16/05/2024. Any other cycle gives the month's last day in the
                            // server's short date format.
                            txtProgressionDate.Text = LoginSession.Cycle == "M" ? "01/" + LoginSession.Period.Substring(4, 2).PadLeft(2, '0') + "/" + LoginSession.Year.ToString() :
                                LoginSession.Cycle == "E" ? "16/" + LoginSession.Period.Substring(4, 2).PadLeft(2, '0') + "/" + LoginSession.Year.ToString() : new DateTime(Convert.ToInt32(LoginSession.Year), Convert.ToInt32(LoginSession.Period.Substring(4, 2)), 1).AddMonths(1).AddDays(-1).ToShortDateString();
                            
                        }
                    }
                }
            }
        }
    }
}
