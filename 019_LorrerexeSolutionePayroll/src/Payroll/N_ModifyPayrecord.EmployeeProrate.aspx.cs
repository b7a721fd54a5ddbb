/*
 * Loads, prorates, converts and reloads one processed employee's pay record for a period and
 * cycle. Each step branches on EPayrollSession.Country: Malaysia reads and writes the controls
 * ending in "My", and every other country uses the plain ones. The handlers build a query or
 * record from PERIOD, CYCLE and the selected employee and send it with accesstoken to
 * SingaporePayEngineBALClient. They report the outcome through MsgBoxPayroll, and any exception
 * becomes an error box. GetAllProcessedEmployee fills the employee list, and
 * GetEmployeeInformation copies that employee's data into text boxes, hidden fields and page
 * properties that later steps read.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.SingaporePayEngineService;
using Lorrerex.WebUtil;
using AjaxControlToolkit;
using Lorrerex.PayrollCore;
using System.Collections.Generic;
using System.Web.Services.Description;
using System.Globalization;
using Lorrerex.PayrollScript;
using Lorrerex.Misc;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class N_ModifyPayrecord : EPayrollBasePage
    {
        /// <summary>
        /// Reads the rows currently in the grid, flags the one whose ID matches hidden_input_autoId
        /// as deleted, and rebinds the allowance grid.
        /// </summary>
        protected void btnDeleteRow_Click(object sender, EventArgs e)
        {
            // These resets sit before the try block, so they happen even when a later step throws
            // and the error box is shown.
            hfIsRecalculate.Value = "";
            btnAddNewRow.CommandArgument = "";

            List<ModifyRecord> result = new List<ModifyRecord>();
            result = ReadGridViewControl();

            try
            {

                // The empty check must come first because && short-circuits; Convert.ToInt32 on an
                // empty string would throw. An empty or non-positive id leaves the grid untouched.
                if (hidden_input_autoId.Value != string.Empty && Convert.ToInt32(hidden_input_autoId.Value) > 0)
                {
                    ModifyRecord objModRec = new ModifyRecord();
                    objModRec.ID = Convert.ToInt32(hidden_input_autoId.Value);
                    // The flagged record is not removed, so the rebound grid still receives it
                    // with ROW_SATE "delete" whenever its TRANSTYPE passes the filter below.
                    result.Find(x => x.ID == objModRec.ID).ROW_SATE = "delete";
                    // Keeps only allowance rows and rows with an empty TRANSTYPE; for example,
                    // rows typed ALLOW, DEDUCT and "" become two rows.
                    result = result.FindAll(x => x.TRANSTYPE == "ALLOW" || x.TRANSTYPE == "");
                    gvAdhocAllowance.DataSource = result;
                    gvAdhocAllowance.DataBind();
                    DisableEnableAllowance();

                    // Clearing the id makes the next click skip the delete step until a new id is
                    // posted.
                    hidden_input_autoId.Value = "";
                }

            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message);
            }
        }

        /// <summary>
        /// Checks the hire date against the end of the selected period, deletes fixed pay codes
        /// through the service, runs the country's prorate, appends any PROCESS messages logged
        /// meanwhile, audits the action, and reports the result.
        /// </summary>
        protected void btnProRate_Click(object sender, EventArgs e)
        {
            try
            {
                string hireDate = EPayrollSession.Country == "MALAYSIA" ? txtHireDateMy.Text : txtHireDate.Text;

                if (hireDate != string.Empty)
                {
                    DateTime selectedPeriod = new DateTime(2000, 1, 1);
                    DateTime oHireDate = Convert.ToDateTime(hireDate);
                    if (EPayrollSession.Country == "MALAYSIA")
                    {
                        // The period value is a yyyyMM string, and appending "01" gives its first
                        // day. Adding a month and subtracting a day gives the last day: "202402"
                        // becomes 2024-02-01, then 2024-03-01, then 2024-02-29.
                        DateTime periodDate = DateTime.ParseExact(ddlPeriod1My.SelectedValue + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                        periodDate = periodDate.AddMonths(1);
                        selectedPeriod = periodDate.AddDays(-1);
                    }
                    else
                    {
                        DateTime periodDate = DateTime.ParseExact(ddlPeriod1.SelectedValue + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                        periodDate = periodDate.AddMonths(1);
                        selectedPeriod = periodDate.AddDays(-1);
                    }

                    // The comparison is strict, so a hire date on the period's last day passes. A
                    // rejection returns before any database or service call is made.
                    if (oHireDate > selectedPeriod)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, "Invalid Hired Date. Please check." + "<br>" + "Payroll NOT successfully saved.");
                        return;
                    }
                }

                hfIsRecalculate.Value = "";
                string msg = "Prorated Successfully." + "<br>";

                // The adapter is created only once and reused, and the connection is opened and
                // closed around each single call.
                RunObj = (RunObj == null) ? new PayrollRunAdapter() : RunObj;
                RunObj.OpenDB();
                // This id is the baseline taken before prorating. Only messages logged after it
                // are fetched below.
                int prevmsgid = RunObj.GetLastMessageLogID(false, "PROCESS", PERIOD, CYCLE);
                RunObj.CloseDB();

                EMP_CODE = EPayrollSession.Country == "MALAYSIA" ? ddlEmpNoMy.SelectedValue : ddlEmpNo.SelectedValue;

                SingaporePayEngineBALClient client = new SingaporePayEngineBALClient();
                BO.ModifyRecord row = new BO.ModifyRecord();
                row.EMP_NO = EMP_CODE;
                row.PERIOD = this.PERIOD;
                row.CYCLE = this.CYCLE;
                row.TRIAL_RUN = "F";
                row.CHANGE_FUND = true;
                // CHANGE_FUND is set to true just above, so the fixed pay codes are deleted on
                // every prorate before the country routine runs.
                if (row.CHANGE_FUND) client.DeleteFixedPayCode(row, accesstoken);


                // Only the Singapore routine fills result through ref. For the other countries it
                // stays empty, so the box can only turn into a warning for Singapore.
                String result = string.Empty;
                if (EPayrollSession.Country == "SINGAPORE")
                {
                    Run_Prorate(ref result);
                }

                if (EPayrollSession.Country == "INDONESIA")
                {
                    Run_ProrateIndo();
                }

                if (EPayrollSession.Country == "MALAYSIA")
                {
                    MalaysiaRun_Prorate();
                }

                RunObj = (RunObj == null) ? new PayrollRunAdapter() : RunObj;
                RunObj.OpenDB();
                int new_msgid = RunObj.GetLastMessageLogID(false, "PROCESS", PERIOD, CYCLE);
                RunObj.CloseDB();
                // A higher id means the prorate logged new PROCESS messages, and these are read
                // starting from the saved baseline.
                if (new_msgid > prevmsgid)
                {
                    RunObj = (RunObj == null) ? new PayrollRunAdapter() : RunObj;
                    RunObj.OpenDB();
                    DataTable msglog = RunObj.GetMessageLog(PERIOD, CYCLE, "PROCESS", prevmsgid, true);
                    RunObj.CloseDB();
                    String excmsg = string.Empty;
                    string calStatus = string.Empty;

                    for (int i = 0; ((msglog != null) && (i < msglog.Rows.Count)); i++)
                    {
                        // A DBNull MSG passes the null test, but its ToString is empty. Such a row
                        // still adds "... ", so messages "A" and empty give "A... ... ".
                        calStatus = (((msglog.Rows[i]["MSG"] != null) && (!string.IsNullOrEmpty(msglog.Rows[i]["MSG"].ToString()))) ? msglog.Rows[i]["MSG"].ToString() : "");
                        excmsg += calStatus + "... ";
                    }
                    if (!String.IsNullOrEmpty(excmsg)) { msg += excmsg + "<br>"; }
                }

                // The audit call comes after the prorate and message collection but before the
                // message box, so it is not reached if an earlier step throws.
                client.AuditModifyRecordProrate(row, accesstoken);

                // Any prorate text from Singapore turns the box into a warning, with that text
                // shown below a horizontal rule under the success message.
                if (result != string.Empty)
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, msg + "<hr>" + result);
                else
                    MsgBoxPayroll(this.Page, MessageIcon.Success, msg);

                client.Close();
                row = null;
            }
            catch (Exception excp)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, excp.Message);
            }
        }

        /// <summary>
        /// Switches the selected employee's record from trial to live. It returns without changes
        /// when RestrictedUser fails, and otherwise reloads the page data and reports success.
        /// </summary>
        protected void btnTrialConvert_Click(object sender, EventArgs e)
        {
            try
            {
                hfIsRecalculate.Value = "";
                if (!RestrictedUser())
                    return;
                string msg = "Convert Trial to Live Mode Successfully.";
                btnAddNewRow.CommandArgument = "";

                SingaporePayEngineBALClient client = new SingaporePayEngineBALClient();
                BO.EmployeeQueryItem Queryitem = new BO.EmployeeQueryItem();
                Queryitem.EmpNo = EPayrollSession.Country == "MALAYSIA" ? ddlEmpNoMy.SelectedValue : ddlEmpNo.SelectedValue;
                Queryitem.Period = this.PERIOD;
                Queryitem.Cycle = this.CYCLE;
                Queryitem.TrialRun = "F";
                // The service update runs for every country. The extra conversion routines below
                // run only for Singapore and Indonesia.
                client.UpdateConvertTriaMode(Queryitem, accesstoken);
                if (EPayrollSession.Country == "SINGAPORE")
                {
                    SingaporeTrialConvert();
                }

                if (EPayrollSession.Country == "INDONESIA")
                {
                    IndonesiaTrialConvert();
                }

                client.Close();
                Queryitem = null;
                // The trial dropdown must read "F" before GetAllProcessedEmployee runs, because
                // that method takes TrialRun from this dropdown when querying employees.
                if (EPayrollSession.Country == "MALAYSIA")
                    ddlTrialModeMy.SelectedValue = "F";
                else
                    ddlTrialMode.SelectedValue = "F";
                GetAllProcessedEmployee();
                LoadModifyPayRecordByEmpNo();
                hidden_input_autoId.Value = "";
                MsgBoxPayroll(this.Page, MessageIcon.Success, msg);
            }
            catch (Exception excp)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, excp.Message);
            }
        }

        /// <summary>
        /// The ViewState flag is "T" only while this handler runs. It is reset after the catch
        /// block, so it is cleared even when the reload fails.
        /// </summary>
        protected void ddlPeriod1_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.ViewState["change_period_from_modify"] = "T";
            try
            {
                hfIsRecalculate.Value = "";

                // PERIOD is updated first, so any code that reads PERIOD during the reload sees
                // the newly chosen value.
                this.PERIOD = EPayrollSession.Country == "MALAYSIA" ? ddlPeriod1My.SelectedValue : ddlPeriod1.SelectedValue;

                LoadModifyPayRecordByEmpNo();

                // In multi-currency mode the currency popup is bound and the single-currency
                // header is hidden; otherwise only the multi-currency header is hidden.
                if (EPayrollSession.sMultiCurrency == "MULTI")
                {
                    CurrencyCodeBindingPopup();
                    this.divSingleCurrencyAdHocHeader.Visible = false;
                }
                else
                {
                    this.divMultiCurrencyAdHocHeader.Visible = false;
                }
            }
            catch (Exception excp)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, excp.Message);
            }

            this.ViewState["change_period_from_modify"] = "";
        }

        /// <summary>
        /// Fills the period dropdown with the year before and the year of PERIOD. A missing or
        /// shorter-than-4 PERIOD falls back to last year and the current year; for example,
        /// "202405" gives the 2023 and 2024 periods.
        /// </summary>
        protected void BindDropDown()
        {
            List<string> sPeriod = new List<string>();
            if (this.PERIOD == null || (this.PERIOD.Trim().Length < 4))
            {
                sPeriod = PeriodInAYear(System.DateTime.Now.Year - 1);
                sPeriod.AddRange(PeriodInAYear(System.DateTime.Now.Year));
            }
            else
            {
                // The first four characters of PERIOD are taken as the year.
                int lastYear = Convert.ToInt32(this.PERIOD.Substring(0, 4)) - 1;
                sPeriod = PeriodInAYear(lastYear);
                sPeriod.AddRange(PeriodInAYear(Convert.ToInt32(this.PERIOD.Substring(0, 4))));
            }

            if (EPayrollSession.Country == "MALAYSIA")
            {
                ddlPeriod1My.DataSource = sPeriod;
                ddlPeriod1My.DataBind();
                // The login period is selected only when the list has items.
                if (ddlPeriod1My.Items.Count > 0)
                    ddlPeriod1My.SelectedValue = LoginSession.Period;
            }
            else
            {
                ddlPeriod1.DataSource = sPeriod;
                ddlPeriod1.DataBind();
                if (ddlPeriod1.Items.Count > 0)
                    ddlPeriod1.SelectedValue = LoginSession.Period;
            }
        }


        /// <summary>
        /// Rebuilds the employee dropdown from the processed employees for PERIOD, CYCLE and the
        /// selected trial mode. The list stays disabled when the service returns no rows.
        /// </summary>
        protected void GetAllProcessedEmployee()
        {
            SingaporePayEngineBALClient client = new SingaporePayEngineBALClient();
            BO.EmployeeQueryItem Queryitem = new BO.EmployeeQueryItem();
            Queryitem.Period = this.PERIOD;
            Queryitem.Cycle = this.CYCLE;
            // EmpNo and TrialRun are read from the dropdowns before the employee list is cleared
            // below; swapping this order would send an empty EmpNo.
            Queryitem.EmpNo = EPayrollSession.Country == "MALAYSIA" ? ddlEmpNoMy.SelectedValue : ddlEmpNo.SelectedValue;
            Queryitem.TrialRun = EPayrollSession.Country == "MALAYSIA" ? ddlTrialModeMy.SelectedValue : ddlTrialMode.SelectedValue;
            Queryitem.Xquery = EPayrollSession.XQuery;
            Queryitem.Uquery = EMSGlobal.UserQuery();
            // The wage filter is sent only when the hide-wage mode is "Q", and it is dropped
            // entirely when entry with hidden wages is enabled.
            Queryitem.Wquery = EPayrollSession.sIsWageHIde == "Q" ? EPayrollSession.WQuery : "";
            if (EPayrollSession.IsEnabledEntryInModifyPageWithHideWage) Queryitem.Wquery = string.Empty;
            DataSet ds = client.LoadProcessedEmpNoAndNameByPeriodAndCycle(Queryitem, accesstoken);
            string sDisplayEmp = string.Empty;
            if (EPayrollSession.Country == "MALAYSIA")
            {
                ddlEmpNoMy.Items.Clear();
                ddlEmpNoMy.Enabled = false;
            }
            else
            {
                ddlEmpNo.Items.Clear();
                ddlEmpNo.Enabled = false;
            }

            if (ds != null && ds.Tables.Count > 0)
            {
                DataTable dt = ds.Tables[0];
                if (dt != null && dt.Rows.Count > 0)
                {
                    if (EPayrollSession.Country == "MALAYSIA")
                        ddlEmpNoMy.Enabled = true;
                    else
                        ddlEmpNo.Enabled = true;

                    // Sequences "1" and "2" sort by name, and any other value keeps the service
                    // order. This sorting also decides which row counts as last further down.
                    if (EPayrollSession.EmployeeDisplaySequence == "1" || EPayrollSession.EmployeeDisplaySequence == "2")
                    {
                        dt.DefaultView.Sort = "EMP_NAME";
                        dt = dt.DefaultView.ToTable();
                    }

                    for (int Indx = 0; Indx < dt.Rows.Count; Indx++)
                    {
                        // Sequence "1" shows "NAME [NO]", "2" shows the name only, and any other
                        // value shows "NO [NAME]". For example, E01 with Staff One under "1"
                        // becomes "STAFF ONE [E01]" after uppercasing.
                        if (EPayrollSession.EmployeeDisplaySequence == "1")
                            sDisplayEmp = dt.Rows[Indx]["EMP_NAME"].ToString().Trim() + " [" + dt.Rows[Indx]["EMP_NO"].ToString().Trim() + "]";
                        else if (EPayrollSession.EmployeeDisplaySequence == "2")
                            sDisplayEmp = dt.Rows[Indx]["EMP_NAME"].ToString().Trim();
                        else
                            sDisplayEmp = dt.Rows[Indx]["EMP_NO"].ToString().Trim() + " [" + dt.Rows[Indx]["EMP_NAME"].ToString().Trim() + "]";
                        string sEmpNo = dt.Rows[Indx]["EMP_NO"].ToString().Trim();
                        // Only the display text is uppercased unless IsNotAutoUpperCase is "1".
                        // The item value stays the trimmed EMP_NO.
                        if (EPayrollSession.IsNotAutoUpperCase != "1")
                        {
                            sDisplayEmp = sDisplayEmp.ToUpper();
                        }
                        if (EPayrollSession.Country == "MALAYSIA")
                            ddlEmpNoMy.Items.Add(new ListItem(sDisplayEmp, sEmpNo));
                        else
                            ddlEmpNo.Items.Add(new ListItem(sDisplayEmp, sEmpNo));
                    }

                    // Runs on first load only. An EMP_CODE missing from the list is cleared, and
                    // duplicate EMP_NO matches make SingleOrDefault throw.
                    if (!IsPostBack)
                    {
                        var result = dt.AsEnumerable().SingleOrDefault(r => r.Field<String>("EMP_NO").Trim() == EMP_CODE.Trim());
                        if (result == null)
                            EMP_CODE = string.Empty;

                        // With more than one row and no code, the last row of the possibly sorted
                        // table becomes the selection. With a single row and no match, EMP_CODE
                        // stays empty.
                        if (dt.Rows.Count > 1 && EMP_CODE.Trim() == string.Empty)
                        {
                            EMP_CODE = dt.Rows[dt.Rows.Count - 1]["EMP_NO"].ToString();
                            EMP_NAME = dt.Rows[dt.Rows.Count - 1]["EMP_NAME"].ToString();
                            EPayrollSession.SelectedEmpNo = EMP_CODE;
                            txtName.Text = EMP_NAME;
                        }

                        if (EPayrollSession.Country == "MALAYSIA")
                            ddlEmpNoMy.SelectedValue = EMP_CODE;
                        else
                            ddlEmpNo.SelectedValue = EMP_CODE;
                    }
                }
            }

            // The count label and move-button state are set even when the list is empty.
            if (EPayrollSession.Country == "MALAYSIA")
            {
                lblTotalRecordCount.Text = "Total record count: " + ddlEmpNoMy.Items.Count.ToString();
                MoveButtonDisable(ddlEmpNoMy.SelectedIndex, ddlEmpNoMy.Items.Count);
            }
            else
            {
                lblTotalRecordCount.Text = "Total record count: " + ddlEmpNo.Items.Count.ToString();
                MoveButtonDisable(ddlEmpNo.SelectedIndex, ddlEmpNo.Items.Count);
            }
            txtsrno.Text = "0";
            client.Close();
            Queryitem = null;
            ds = null;
        }

        /// <summary>
        /// Loads one employee's details for the selected employee and trial mode. It fills the
        /// country's text boxes and stores the rounding, currency, lock, fund and ON_* values that
        /// other page code reads.
        /// </summary>
        protected void GetEmployeeInformation()
        {
            BO.EmployeeData Queryitem = new BO.EmployeeData();
            BO.EmployeeQueryItem _QueryitemOnly = new BO.EmployeeQueryItem();
            SingaporePayEngineBALClient client = new SingaporePayEngineBALClient();

            _QueryitemOnly.Wquery = EPayrollSession.WQuery;
            _QueryitemOnly.HideWageQueryType = EPayrollSession.sIsWageHIde;
            _QueryitemOnly.Period = PERIOD;
            _QueryitemOnly.Cycle = CYCLE;
            _QueryitemOnly.EmpNo = EPayrollSession.Country == "MALAYSIA" ? ddlEmpNoMy.SelectedValue : ddlEmpNo.SelectedValue;
            _QueryitemOnly.TrialRun = EPayrollSession.Country == "MALAYSIA" ? ddlTrialModeMy.SelectedValue : ddlTrialMode.SelectedValue;
            _QueryitemOnly.Country = EPayrollSession.Country;
            _QueryitemOnly.CompanyCode = EPayrollSession.sCompanyCode;
            _QueryitemOnly.ProfileCode = EPayrollSession.sProfileID;
            Queryitem = client.LoadEmpInfoByEmpNo(_QueryitemOnly, accesstoken);
            // The "/PMBS" label is set first. A STE company customisation then overrides it and
            // also sets the two other labels, because that check comes later.
            if (Queryitem.Oea_Ira == "3")
                lblMso.Text = "/PMBS";

            if (EPayrollSession.Customize_Company == "STE")
            {
                lblMso.Text = "/TALMS";
                lblMsoSummary1.Text = "/TALMS";
                lblRecalMso.Text = "/ TALMS";
            }

            EMP_CODE = Queryitem.EMP_NO;
            EMP_NAME = Queryitem.EMP_NAME;
            OT_ROUNDING = Queryitem.CODE5;
            RATE_ROUNDING = Queryitem.CODE6;
            RD_ROUNDING = Queryitem.RD_ROUND;
            hfRoundingRate.Value = RATE_ROUNDING.ToString();
            hfGrpRound.Value = Queryitem.GRP_ROUND.Trim();
            hfRDRounding.Value = RD_ROUNDING.ToString();
            hfLocalCur.Value = Queryitem.ExRateData.LOCAL_CURR;
            hfContractCur.Value = Queryitem.ExRateData.CONTRACT_CURR;
            hfRateRound.Value = Queryitem.CODE6;
            hfBatchCode.Value = "DEFAULT";
            // Boolean values are kept in hidden fields as "T" or "F".
            hfIsLock.Value = Queryitem.ISLOCK ? "T" : "F";
            IS_HIDE_WAGE = Queryitem.IS_HIDE_WAGE;
            // The record's flag is forced on when the session hide-wage mode is "Y". When hidden,
            // the basic salary box is not written and keeps its previous text.
            if (EPayrollSession.sIsWageHIde == "Y")
            {
                IS_HIDE_WAGE = true;
            }

            if (EPayrollSession.Country == "MALAYSIA")
            {
                ddlEmpNoMy.SelectedValue = Queryitem.EMP_NO;
                txtNameMy.Text = Queryitem.EMP_NAME;
                txtDepartmentMy.Text = Queryitem.DEPARTMENT_CODE;
                txtAgeMy.Text = Math.Round(Queryitem.AGE, 2).ToString();
                txtPaidMy.Text = Queryitem.PAID_TYPE;
                txtEPFClass.Text = Queryitem.FUND_LEVY;
                // A default DateTime hire date shows as blank. Termination and last payment dates
                // show only when their year is after 1900.
                txtHireDateMy.Text = Queryitem.HIRED_DATE == new DateTime() ? "" : Queryitem.HIRED_DATE.ToShortDateString();
                txtTerminationDateMy.Text = Queryitem.TERMINATION_DATE.Year > 1900 ? Queryitem.TERMINATION_DATE.ToShortDateString() : "";
                txtLastPaymentDateMy.Text = Queryitem.LAST_PAYMENT_DATE.Year > 1900 ? Queryitem.LAST_PAYMENT_DATE.ToShortDateString() : "";
                txtTypeMy.Text = Queryitem.WORK_TYPE;
                txtPaygroupMy.Text = Queryitem.PAY_GROUP.Trim();
                ddlTrialModeMy.SelectedValue = _QueryitemOnly.TrialRun;
                txtPeriod2My.Text = CYCLE;
                txtCycleRunMy.Text = Queryitem.OTHER_CYCLE;
                txtSOCSOClass.Text = Queryitem.SOCSO_CLASS;
                txtEISClass.Text = Queryitem.EIS_CLASS;
                txtTaxCategory.Text = Queryitem.TAX_CATEGORY;
                // The n2 format gives group separators and two decimals in the current culture,
                // for example 3500 becomes "3,500.00".
                txtDpChild.Text = string.Format("{0:n2}", Queryitem.DEPENDENT_CHILD, 2);
                if (!IS_HIDE_WAGE)
                {
                    txtBasicSalaryMy.Text = string.Format("{0:n2}", Queryitem.BASIC_SALARY, 2);
                }
            }
            else
            {
                ddlEmpNo.SelectedValue = Queryitem.EMP_NO;
                txtName.Text = Queryitem.EMP_NAME;
                txtDepartment.Text = Queryitem.DEPARTMENT_CODE;
                txtAge.Text = Math.Round(Queryitem.AGE, 2).ToString();
                txtPaid.Text = Queryitem.PAID_TYPE;
                txtFundLevy.Text = Queryitem.FUND_LEVY;
                txtHireDate.Text = Queryitem.HIRED_DATE == new DateTime() ? "" : Queryitem.HIRED_DATE.ToShortDateString();
                txtTerminationDate.Text = Queryitem.TERMINATION_DATE.Year > 1900 ? Queryitem.TERMINATION_DATE.ToShortDateString() : "";
                txtLastPaymentDate.Text = Queryitem.LAST_PAYMENT_DATE.Year > 1900 ? Queryitem.LAST_PAYMENT_DATE.ToShortDateString() : "";
                txtType.Text = Queryitem.WORK_TYPE;
                txtPaygroup.Text = Queryitem.PAY_GROUP.Trim();
                ddlTrialMode.SelectedValue = _QueryitemOnly.TrialRun;
                txtPeriod2.Text = CYCLE;
                txtCycleRun.Text = Queryitem.OTHER_CYCLE;
                if (!IS_HIDE_WAGE)
                {
                    txtBasicSalary.Text = string.Format("{0:n2}", Queryitem.BASIC_SALARY, 2);
                }
            }

            txtContractCurrency.Text = Queryitem.ExRateData.CONTRACT_CURR;
            hfIsChangefund.Value = Queryitem.IS_CHG_FUND;
            hfCpfReference.Value = Queryitem.EMPLOYER_CPF_REF;
            hfHideWage.Value = IS_HIDE_WAGE ? "T" : "F";
            hfFundCode1.Value = Queryitem.FUND_CODE1;
            hfFundCode2.Value = Queryitem.FUND_CODE2;
            ON_NPL = Queryitem.ON_NPL;
            ON_NPLHOUR = Queryitem.ON_NPLHOUR;
            ON_ABSENT = Queryitem.ON_ABSENT;
            ON_OT = Queryitem.ON_OT;
            ON_SHF = Queryitem.ON_SHF;
            ON_RESTDAY = Queryitem.ON_RESTDAY;

            // The adjust-income box is checked only when IsAdjustTax is exactly "T".
            if (Queryitem.IsAdjustTax == "T")
                chkAdjustIncome.Checked = true;
            else
                chkAdjustIncome.Checked = false;
            client.Close();
            _QueryitemOnly = null;
            Queryitem = null;
        }

    }
}
