using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Text;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;

using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.WebUtil;
using System.Globalization;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class processbonus_bonusparam : EPayrollBasePage
    {
            private void ExecuteEngineTrialIndonesia(EO.Web.ProgressTaskEventArgs e)
            {
                Library Lib = new Lorrerex.PayrollCore.Lib.Library();
                bool HasEmployer = false;

                int iValidCount = 0;
                bool isCpfMax = chkBonusCPFMax.Checked;
                
                this.txtBonusCode.Text = this.Request.Form[this.txtBonusCode.ClientID.Replace('_', '$')];
                this.txtUnionCode.Text = this.Request.Form[this.txtUnionCode.ClientID.Replace('_', '$')];

                string _sCompany = ((EPayrollToken)this.Session["EPayrollToken"]).SCompanyCode;
                string _sCountry = ((EPayrollToken)this.Session["EPayrollToken"]).Country;
                
                Run_Obj = new PayrollRunAdapter();
                dtEmpStatus = new DataTable();
                dtEmpStatus.Columns.Add("STATUS", System.Type.GetType("System.String"));

                Run_Obj.OpenDB();

                 iMessageLogID = Run_Obj.GetLastMessageLogID(false, "PROCESS", PERIOD, CYCLE);
                 this.Session["MESSAGELOGIDBONU"] = iMessageLogID;

                if (txtBonusCode.Text != string.Empty)
                {
                    Run_Obj.IsValidAllowanceCode(txtBonusCode.Text, PERIOD, ref iValidCount);
                    if (iValidCount == 0)
                    {
                        this.Session["_HAS_RECORD_"] = "T";
                        Run_Obj.CloseDB();
                        return;
                    }
                }

                string sCycle = string.Empty;
                if (ddlPeriodBonusPay.SelectedValue.ToString().Trim() == "3" ||
                    string.IsNullOrEmpty(ddlPeriodBonusPay.SelectedValue))
                    sCycle = "B";
                else if (ddlPeriodBonusPay.SelectedValue.ToString().Trim() == "1")
                    sCycle = "M";
                else if (ddlPeriodBonusPay.SelectedValue.ToString().Trim() == "4")
                    sCycle = "S";
                else if (ddlPeriodBonusPay.SelectedValue.ToString().Trim() == "5")
                    sCycle = "1";
                else if (ddlPeriodBonusPay.SelectedValue.ToString().Trim() == "6")
                    sCycle = "2";
                else if (ddlPeriodBonusPay.SelectedValue.ToString().Trim() == "7")
                    sCycle = "3";
                else if (ddlPeriodBonusPay.SelectedValue.ToString().Trim() == "8")
                    sCycle = "4";
                else if (ddlPeriodBonusPay.SelectedValue.ToString().Trim() == "9")
                    sCycle = "5";
                else
                    sCycle = "E";

                if (EPayrollSession.SkipTrialRunValidation != "1")
                {
                    if (Run_Obj.IsAlreadyHasTrialRun(false, PERIOD, sCycle) > 0)
                    {
                        this.Session["HAS_ACT_RUN"] = "T";
                        return;
                    }
                }

                System.Text.StringBuilder sb = new StringBuilder();
                DataTable dtTemp = new DataTable();
                DataSet ds = new DataSet();
                bool bIsMessageShow = false;
                sb.Append("Payroll Engine Data Validation Check/ Error log.\r\n===============================\r\n\r\n");
                if (!Run_Obj.ValidateEmployeeBeforeProcess(dtEmployee, ref ds, PERIOD, EPayrollSession.Country, EPayrollSession.sMultiCurrency, false, CYCLE))
                {
                    Run_Obj.CloseDB();
                    throw new Exception(Run_Obj.ErrMsg);
                }

                if (ds.Tables.Count > 0)
                {
                    dtTemp = ds.Tables["dt_calendar"];
                    if (dtTemp.Rows.Count > 0)
                    {
                        sb.Append("Employee working calendar missing.\r\n--------------------------------------------\r\n");
                        for (int iRow = 0; iRow < dtTemp.Rows.Count; iRow++)
                        {
                            sb.Append("@" + (iRow + 1).ToString() + " : Employee Code [" + dtTemp.Rows[iRow]["EMP_NO"].ToString().Trim() + "] : Calendar is not defined.!\r\n");
                            bIsMessageShow = true;
                        }
                    }

                    dtTemp = new DataTable();
                    dtTemp = ds.Tables["dt_fund"];
                    if (dtTemp.Rows.Count > 0)
                    {
                        sb.Append("\r\n\r\nEmployee Cpf/Levy is blank.\r\n--------------------------------------------\r\n");
                        for (int iRow = 0; iRow < dtTemp.Rows.Count; iRow++)
                        {
                            sb.Append("@" + (iRow + 1).ToString() + " : Employee Code [" + dtTemp.Rows[iRow]["EMP_NO"].ToString().Trim() + "] : Cpf/Levy is blank.\r\n\r\n");
                            bIsMessageShow = true;
                        }
                    }

                    dtTemp = new DataTable();
                    dtTemp = ds.Tables["dt_bank"];
                    if (dtTemp.Rows.Count > 0)
                    {
                        sb.Append("\r\n\r\nEmployee bank percent is not 100%.\r\n--------------------------------------------\r\n");
                        for (int iRow = 0; iRow < dtTemp.Rows.Count; iRow++)
                        {
                            sb.Append("@" + (iRow + 1).ToString() + " : Employee Code [" + dtTemp.Rows[iRow]["EMP_NO"].ToString().Trim() + "] : Bank percent is not 100%.\r\n\r\n");
                            bIsMessageShow = true;
                        }
                    }

                    if (EPayrollSession.sMultiCurrency == "MULTI")
                    {
                        dtTemp = new DataTable();
                        dtTemp = ds.Tables["dt_Currency"];
                        if (dtTemp.Rows.Count > 0)
                        {
                            sb.Append("\r\n\r\nEmployee currency code not found. Please go to employment tab and save again.\r\n--------------------------------------------------------------\r\n");
                            for (int iRow = 0; iRow < dtTemp.Rows.Count; iRow++)
                            {
                                sb.Append("@" + (iRow + 1).ToString() + " : Employee Code [" + dtTemp.Rows[iRow]["EMP_NO"].ToString().Trim() + "] : Currency Code not found.\r\n\r\n");
                                bIsMessageShow = true;
                            }
                        }

                        dtTemp = new DataTable();
                        dtTemp = ds.Tables["dt_ExRate"];
                        if (dtTemp == null || dtTemp.Rows.Count == 0)
                        {
                            sb.Append("\r\n\r\nExchange Rate not set for payroll period.\r\n--------------------------------------------\r\n");
                            bIsMessageShow = true;
                        }

                    }
                }

                if (bIsMessageShow)
                {
                    this.Session["error_found_bonus_process"] = sb.ToString();
                    return;
                }
                else
                {
                    this.Session["error_found_bonus_process"] = null;
                }

                dtTrialHeader = new DataTable();
                dtTrialHeader.Columns.Add("BONUSRUNDATE", Type.GetType("System.String"));
                dtTrialHeader.Columns.Add("BONUSPAYBASED", Type.GetType("System.String"));
                dtTrialHeader.Columns.Add("BONUSPAYMETHOD", Type.GetType("System.String"));
                dtTrialHeader.Columns.Add("BONUSCODE", Type.GetType("System.String"));
                dtTrialHeader.Columns.Add("BONUSFACTOR", Type.GetType("System.String"));
                dtTrialHeader.Columns.Add("CUTOFFDAY", Type.GetType("System.String"));
                dtTrialHeader.Columns.Add("QUERY", Type.GetType("System.String"));
                dtTrialHeader.Columns.Add("USERID", Type.GetType("System.String"));
                dtTrialHeader.Columns.Add("MAIN_CODE", Type.GetType("System.String"));
                dtTrialHeader.Columns.Add("VARBONUS_CODE1", Type.GetType("System.String"));
                dtTrialHeader.Columns.Add("VARBONUS_CODE2", Type.GetType("System.String"));


                dtTrialDetail = new DataTable();
                dtTrialDetail.Columns.Add("EMP_NO", Type.GetType("System.String"));
                dtTrialDetail.Columns.Add("EMP_NAME", Type.GetType("System.String"));
                dtTrialDetail.Columns.Add("PAY_TYPE", Type.GetType("System.String"));
                dtTrialDetail.Columns.Add("BASIC", Type.GetType("System.Decimal"));
                dtTrialDetail.Columns.Add("FACTOR", Type.GetType("System.String"));
                dtTrialDetail.Columns.Add("HIRE_DATE", Type.GetType("System.String"));
                dtTrialDetail.Columns.Add("TERMINATION_DATE", Type.GetType("System.String"));
                dtTrialDetail.Columns.Add("SERVICEMTHDAY", Type.GetType("System.String"));
                dtTrialDetail.Columns.Add("WORKINGHRDAY", Type.GetType("System.String"));
                dtTrialDetail.Columns.Add("BONUSAMT", Type.GetType("System.Decimal"));
                dtTrialDetail.Columns.Add("VARBONUS1", Type.GetType("System.Decimal"));
                dtTrialDetail.Columns.Add("VARBONUS2", Type.GetType("System.Decimal"));
                dtTrialDetail.Columns.Add("EMPLOYERCPF", Type.GetType("System.Decimal"));
                dtTrialDetail.Columns.Add("DEPARTMENT", Type.GetType("System.String"));
                dtTrialDetail.Columns.Add("COMPANY", Type.GetType("System.String"));
                dtTrialDetail.Columns.Add("COSTCENTRE", Type.GetType("System.String"));
                dtTrialDetail.Columns.Add("APPGRADE", Type.GetType("System.String"));
                dtTrialDetail.Columns.Add("SECTION", Type.GetType("System.String"));
               
                dr = dtTrialHeader.NewRow();
                dr["BONUSRUNDATE"] = "";
                if (this.ddlBonusPaymentBy.SelectedItem != null)
                    dr["BONUSPAYBASED"] = ddlBonusPaymentBy.SelectedItem.Text;
                else
                    dr["BONUSPAYBASED"] = "";
                if (this.ddlBonusMethod.SelectedItem != null)
                    dr["BONUSPAYMETHOD"] = ddlBonusMethod.SelectedItem.Text;
                else
                    dr["BONUSPAYMETHOD"] = "";
                dr["BONUSCODE"] = txtBonusCode.Text;
                dr["BONUSFACTOR"] = txtBonusFactor.Text;
                if (this.ddlServiceMonthCut.SelectedValue != null)
                    dr["CUTOFFDAY"] = ddlServiceMonthCut.SelectedValue.ToString();
                else
                    dr["CUTOFFDAY"] = "";

                if (!string.IsNullOrEmpty(((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryCode))
                    dr["QUERY"] = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryCode;
                else
                    dr["QUERY"] = "ALL";


                if ((EPayrollToken)this.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)this.Session["EPayrollToken"]).SUserId))
                {
                    dr["USERID"] = ((EPayrollToken)this.Session["EPayrollToken"]).SUserId;
                    this._USERID = ((EPayrollToken)this.Session["EPayrollToken"]).SUserId;
                }
                else if ((LoginToken)this.Session["LoginToken"] != null && !string.IsNullOrEmpty(((LoginToken)this.Session["LoginToken"]).EmpNo))
                {
                    dr["USERID"] = ((LoginToken)this.Session["LoginToken"]).EmpNo;
                    this._USERID = ((LoginToken)this.Session["LoginToken"]).EmpNo;
                }
                else
                {
                    dr["USERID"] = "";
                    this._USERID = "";
                }

                dr["MAIN_CODE"] = !string.IsNullOrEmpty(this.txtBonusCode.Text) ? this.txtBonusCode.Text.Trim() : "Bonus Amt";
                dr["VARBONUS_CODE1"] = (this.Session["BONUS_CODE1"] != null && !string.IsNullOrEmpty(this.Session["BONUS_CODE1"].ToString())) ? this.Session["BONUS_CODE1"].ToString() : "Variable Bonus1";
                dr["VARBONUS_CODE2"] = (this.Session["BONUS_CODE2"] != null && !string.IsNullOrEmpty(Session["BONUS_CODE2"].ToString())) ? this.Session["BONUS_CODE2"].ToString() : "Variable Bonus2";


                dtTrialHeader.Rows.Add(dr);

                if (this.Session["dtBonusTable"] != null)
                    this.BonusTable = (DataTable)this.Session["dtBonusTable"];
                else
                {
                    this.InitializeBonusTable();
                }

                if (this.Session["dtBonusTRX"] != null)
                    this.BonusTRX = (DataTable)this.Session["dtBonusTRX"];
                else
                    this.BonusTRX = null;

                if (!this.chkExcludeHiredAfter.Checked)
                {
                    BonusTable.Rows[0]["HIRED_BEFORE"] = "01/01/1900";
                }
                if (!this.chkExcludeResigned.Checked)
                {
                    BonusTable.Rows[0]["TERMINATE_AFTER"] = "01/01/1900";
                }

                this.NewConnection();
                if (this.ddlPeriodBonusPay.SelectedValue == "3")
                {
                    _CYCLE clTemp = new _CYCLE(this.CONNECTIONS, this.TRANSACTIONS);
                    if (!clTemp.LoadByKey(this.PERIOD, "B"))
                        clTemp.AddNew();
                    else
                        clTemp.ID = clTemp.ID;
                    clTemp.PERIOD = this.PERIOD;
                    clTemp.CYCLE = "B";
                    if (this.ddlCPFRate.SelectedValue == "1")
                        clTemp.FLAG = "C"; //If normal year for bonus pay
                    else
                        clTemp.FLAG = "C";
                    if (this.ddlContributeFunds.SelectedValue == "Yes")
                        clTemp.DEDUCT_FUND = "T";
                    else
                        clTemp.DEDUCT_FUND = "F";
                    clTemp.Save();
                }

                this.EndConnection();

                INDO_MAIN m = new INDO_MAIN(
                    PERIOD,
                    CYCLE,
                    this._sDBName,
                    this._sUser,
                    this._sUserId,
                    this._sServer);

                try
                {

                    m.IsTimesSolution = EPayrollSession.IsTimesSolution ? "1" : "0";
                    m.CPF_20_PERCENT = isCpfMax;

                    this.BonusTable.Rows[0]["CODE"] = this.txtBonusCode.Text.Trim();
                    if (this.ddlBonusMethod.SelectedItem != null && ddlBonusMethod.SelectedItem.Text.Trim() != "")
                        this.BonusTable.Rows[0]["CLDR_PRD_MTH"] = ddlBonusMethod.SelectedItem.Text.Trim();
                    else
                        this.BonusTable.Rows[0]["CLDR_PRD_MTH"] = "0";
                    if (txtStartMonth != null && txtStartMonth.Text.Trim() != "")
                        BonusTable.Rows[0]["MONTH"] = txtStartMonth.Text.Trim();
                    else
                        this.BonusTable.Rows[0]["MONTH"] = "0";
                    if ((this.txtStartYear != null && this.txtStartYear.Text.Trim() != ""))
                        this.BonusTable.Rows[0]["YEAR"] = txtStartYear.Text.Trim();
                    else
                        this.BonusTable.Rows[0]["YEAR"] = "0";
                    if (this.txtEndMonth != null && this.txtEndMonth.Text.Trim() != "")
                        this.BonusTable.Rows[0]["MONTH2"] = txtEndMonth.Text.Trim();
                    else
                        this.BonusTable.Rows[0]["MONTH2"] = "0";
                    if (this.txtEndYear != null && this.txtEndYear.Text.Trim() != "")
                        this.BonusTable.Rows[0]["YEAR2"] = txtEndYear.Text.Trim();
                    else
                        this.BonusTable.Rows[0]["YEAR2"] = "0";
                    if (this.txtBonusFactor != null && txtBonusFactor.Text.Trim() != "")
                        BonusTable.Rows[0]["FACTOR"] = txtBonusFactor.Text.Trim();
                    else
                        this.BonusTable.Rows[0]["FACTOR"] = "0";
                    if (this.ddlBonusPaymentBy.SelectedValue != null && ddlBonusPaymentBy.SelectedValue.ToString().Trim() != "")
                        this.BonusTable.Rows[0]["BONUS_PAYMENT"] = ddlBonusPaymentBy.SelectedValue.ToString().Trim();
                    else
                        this.BonusTable.Rows[0]["BONUS_PAYMENT"] = "0";
                    if (this.txtBonusAmount != null && txtBonusAmount.Text.Trim() != "")
                        this.BonusTable.Rows[0]["BONUS_AMT"] = txtBonusAmount.Text.Trim();
                    else
                        this.BonusTable.Rows[0]["BONUS_AMT"] = "0";
                    if (this.ddlIncludeNPVP.SelectedItem != null && ddlIncludeNPVP.SelectedItem.Text.Trim() != null)
                        this.BonusTable.Rows[0]["NPUP"] = ddlIncludeNPVP.SelectedItem.Text.Trim();
                    else
                        this.BonusTable.Rows[0]["NPUP"] = "0";
                    if (this.ddlPeriodBonusPay.SelectedValue != null && ddlPeriodBonusPay.SelectedValue.ToString().Trim() != "")
                        this.BonusTable.Rows[0]["BONUS_PERIOD"] = ddlPeriodBonusPay.SelectedValue.ToString().Trim();
                    else
                        this.BonusTable.Rows[0]["BONUS_PERIOD"] = "0";
                    if (this.ddlBonusCalculation.SelectedItem != null && ddlBonusCalculation.SelectedItem.Text.Trim() != "")
                        this.BonusTable.Rows[0]["BONUS_CALC_MTH"] = ddlBonusCalculation.SelectedItem.Text.Trim();
                    else
                        this.BonusTable.Rows[0]["BONUS_CALC_MTH"] = "0";
                    this.BonusTable.Rows[0]["UNION_TABLE"] = this.chkSeparateUnion.Checked.ToString().Trim();
                    this.BonusTable.Rows[0]["UNIONCODE"] = txtUnionCode.Text.Trim();
                    if (this.ddlRoundingFormula.SelectedValue != null && ddlRoundingFormula.SelectedValue.ToString().Trim() != "")
                        this.BonusTable.Rows[0]["ROUNDING"] = ddlRoundingFormula.SelectedValue.ToString().Trim();
                    else
                        this.BonusTable.Rows[0]["ROUNDING"] = "0";
                    if (this.txtExcludeHiredAfter != null && txtExcludeHiredAfter.Text.Trim() != "")
                        this.BonusTable.Rows[0]["HIRED_BEFORE"] = txtExcludeHiredAfter.Text.Trim();
                    else
                        this.BonusTable.Rows[0]["HIRED_BEFORE"] = System.DateTime.Parse("01/01/1900");
                    if (this.txtExcludeResigned != null && this.txtExcludeResigned.Text.Trim() != "")
                        this.BonusTable.Rows[0]["TERMINATE_AFTER"] = txtExcludeResigned.Text.Trim();
                    else
                        this.BonusTable.Rows[0]["TERMINATE_AFTER"] = System.DateTime.Parse("01/01/1900");
                    if (this.Session["BONUS_CODE1"] != null)
                        this.BonusTable.Rows[0]["VARBONUS1"] = this.Session["BONUS_CODE1"].ToString();
                    else
                        this.BonusTable.Rows[0]["VARBONUS1"] = "";
                    if (this.Session["BONUS_CODE2"] != null)
                        this.BonusTable.Rows[0]["VARBONUS2"] = this.Session["BONUS_CODE2"].ToString();
                    else
                        this.BonusTable.Rows[0]["VARBONUS2"] = "";
                    if (this.ddlCPFRate.SelectedValue == "1")
                        this._CPFYEAR = Convert.ToInt32(PERIOD.Substring(0, 4));
                    else
                        this._CPFYEAR = Convert.ToInt32(PERIOD.Substring(0, 4)) - 1;


                    if (this.txtBonusCode.Text != null)
                        m.SCODE = this.txtBonusCode.Text.Trim();
                    else
                        m.SCODE = "";
                    m.OTHER_USERID = this._USERID;
                    m.SCLDR_PRD_METHOD = this.ddlBonusMethod.SelectedItem.Text;
                    m.SVALUE = this.ddlBonusPaymentBy.SelectedValue.ToString();
                    m.BONUSCALC = this.ddlBonusCalculation.SelectedItem.Text;
                    m.SCHECKBOX1 = this.chkExcludeNPL.Checked;
                    m.SCHECKBOX2 = this.chkExcludeSick.Checked;
                    m.SCHECKBOX3 = this.chkExcludeAnnual.Checked;
                    m.SCHECKBOX4 = this.chkExcludeAbsent.Checked;
                    m.SCHECKBOXHOSP = this.chkExcludeHospital.Checked;
                    m.CHECKBOXCONFIRM = this.chkBonusCondition.Checked;
                    if (this.ddlByPayPeriod.SelectedItem != null)
                        m.SPAYPERIOD = this.ddlByPayPeriod.SelectedItem.Text.Trim();
                    else
                        m.SPAYPERIOD = "";
                    m.SNPVP = this.ddlIncludeNPVP.SelectedItem.Text;
                    m.NCUTOFF = Convert.ToInt32(this.ddlServiceMonthCut.SelectedValue.ToString());
                    m.NCUSTOM = this.ddlBonusCustomised.SelectedIndex;
                    m.BONUSTRX = BonusTRX;
                    m.BONUSTABLE = BonusTable;
                    m.ISENCRYPT = EPayrollSession.IsEncrypt;
                    m.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
                    m.IsSkipTransactionInProcess = IsSkipTransactionInProcess;

                    try
                    {
                        if (this.Session["BONUS_PAYEFFECTIVE_DATE"] != null)
                            m.BONUSEFFECTIVEDATE = Convert.ToDateTime(this.Session["BONUS_PAYEFFECTIVE_DATE"].ToString());
                        else
                            m.BONUSEFFECTIVEDATE = System.DateTime.Parse("01/01/1900");
                    }
                    catch
                    {
                        m.BONUSEFFECTIVEDATE = System.DateTime.Parse("01/01/1900");
                    }
                    if (this.Session["GROUP_CATEGORY_CODE"] != null)
                    {
                        if (this.Session["GROUP_CATEGORY_CODE"].ToString().Trim() == "Category Code")
                            m.CMAPFIELD = "CATEGORY_CODE";
                        else if (this.Session["GROUP_CATEGORY_CODE"].ToString().Trim() == "Appraisal Code")
                            m.CMAPFIELD = "GRADE";
                        else if (this.Session["GROUP_CATEGORY_CODE"].ToString().Trim() == "Job Grade Code")
                            m.CMAPFIELD = "JOB_GRADE_CODE";
                        else if (this.Session["GROUP_CATEGORY_CODE"].ToString().Trim() == "Classification Code")
                            m.CMAPFIELD = "CLASSIFICATION_CODE";

                    }
                    else
                        m.CMAPFIELD = "CATEGORY_CODE";

                    m.CORDERFIELD = this.ddlBonusReportOrder.SelectedIndex;
                    string _bonuscycle = this.BonusTable.Rows[0]["BONUS_PERIOD"].ToString().Trim();
                    if (_bonuscycle == "3" || _bonuscycle == string.Empty)
                        m.CYCLE = "B";
                    else if (_bonuscycle == "1")
                        m.CYCLE = "M";
                    else if (_bonuscycle == "4")
                        m.CYCLE = "S";
                    else if (_bonuscycle == "5")
                        m.CYCLE = "1";
                    else if (_bonuscycle == "6")
                        m.CYCLE = "2";
                    else if (_bonuscycle == "7")
                        m.CYCLE = "3";
                    else if (_bonuscycle == "8")
                        m.CYCLE = "4";
                    else if (_bonuscycle == "9")
                        m.CYCLE = "5";
                    else
                        m.CYCLE = "E";

                    _AUDIT _clAUDIT = new _AUDIT(m.CONNECTIONS, m.TRANSACTIONS);
                    _clAUDIT.AddNew();
                    _clAUDIT.TABLENAME = "P_HTRX";
                    _clAUDIT.FIELDNAME = "PROCESS BONUS RUN TRIAL MODE";
                    _clAUDIT.OLD_VALUE = _clAUDIT.OLD_VALUE;
                    _clAUDIT.NEW_VALUE = _clAUDIT.NEW_VALUE;
                    _clAUDIT.USERID = this._USERID;
                    _clAUDIT.TRANSTAMP = DateTime.Now;
                    _clAUDIT.EMP_NO = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Empno;
                    _clAUDIT.OP = "PROCESS";
                    if (m.CYCLE.Trim() == "M")
                        _clAUDIT.OP_DESC = "PROCESS MID";
                    else if (m.CYCLE.Trim() == "E")
                        _clAUDIT.OP_DESC = "PROCESS END";
                    else
                        _clAUDIT.OP_DESC = "PROCESS BONUS";
                    _clAUDIT.OTHER_DESC = "PROCESS BONUS RUN TRIAL MODE";
                    _clAUDIT.PERIOD = m.PERIOD;
                    _clAUDIT.CYCLE = m.CYCLE;
                    _clAUDIT.Save();
                     _clAUDIT = null;


                     Session["dtBonusTRX"] = BonusTRX;
                     Session["dtBonusTable"] = BonusTable;
                     
                     m.RELOADBASIC = true;
                     m.RECALC = false;
                     m.TRIAL_RUN = true;
                     m.BATCH_GROUP = BATCH_GROUP;
                     m.CTYPE = "BONUSTRIAL";
                     m.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;

                     if (HttpContext.Current.Session["EPayrollToken"] != null && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != null)
                         m.COUNTRY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country;
                     else
                         m.COUNTRY = "SINGAPORE";


                    for (int iEmpIndex = 1; iEmpIndex <= dtEmployeeTrial.Rows.Count; iEmpIndex++)
                    {
                        

                        int iTemp = Convert.ToInt32(iEmpIndex * pbProcessTrial.Maximum / dtEmployeeTrial.Rows.Count);

                        HasEmployer = false;
                        if (!string.IsNullOrEmpty(_sCompany) && _sCompany.Trim().ToUpper() == "ALL")
                        {
                            if (Run_Obj.GetLockPeriodValue(_sCompany, _sCountry, PERIOD, dtEmployee.Rows[iEmpIndex - 1]["EMP_NO"].ToString()))
                                HasEmployer = true;
                        }
                        if (!HasEmployer)
                        {
                            if (Run_Obj.GetLockPeriodValueByEmpNo(CYCLE, PERIOD, dtEmployee.Rows[iEmpIndex - 1]["EMP_NO"].ToString()))
                                HasEmployer = true;
                        }

                        if (HasEmployer)
                        {
                            dr = dtEmpStatus.NewRow();
                            dr["STATUS"] = dtEmployee.Rows[iEmpIndex - 1]["EMP_NO"].ToString() + " - Skipped (LOCKED) ";
                            dtEmpStatus.Rows.Add(dr);
                            continue;
                        }


                        e.UpdateProgress(iTemp, "Processing..");
                        m.ProcessBonus(dtEmployeeTrial.Rows[iEmpIndex - 1]);

                        dr = dtEmpStatus.NewRow();
                        dr["STATUS"] = m.sEmpStatus;
                        dtEmpStatus.Rows.Add(dr);

                        iTempCount = m.ProcessedEmployees;
                        if (m.SCRIPT_RUN)
                            m.ProcessBonus(dtEmployeeTrial.Rows[iEmpIndex - 1]);
                        m.ProcessedEmployees = iTempCount;

                        if (!m.bSkipProcess)
                        {
                            dr = dtTrialDetail.NewRow();
                            _COMPANIES _clComp = new _COMPANIES(m.CONNECTIONS, m.TRANSACTIONS);
                            if (_clComp.LoadByKey(m.COMPANY.Trim()))
                                dr["COMPANY"] = _clComp.CompanyName.Trim();
                            else
                                dr["COMPANY"] = m.COMPANY.Trim();
                            _clComp = null;
                            dr["EMP_NO"] = m.EMPCODE.Trim();
                            dr["EMP_NAME"] = m.EMPNAME.Trim();
                            dr["PAY_TYPE"] = m.PAY_TYPE;
                            if (Lib.isNumeric(m.BASESALARY.ToString(), NumberStyles.Float))
                                dr["BASIC"] = m.NBONUS;
                            else
                                dr["BASIC"] = 0;
                            if (Lib.isNumeric(m.BONUS_FACTOR.ToString(), NumberStyles.Float))
                                dr["FACTOR"] = m.BONUS_FACTOR;
                            else
                                dr["FACTOR"] = "0";
                            if (m.HIRED_DATE != null)
                                dr["HIRE_DATE"] = Lib.ResetDateTimeString(m.HIRED_DATE);
                            else
                                dr["HIRE_DATE"] = "";
                            if (m.TERMINATION_DATE != null && m.TERMINATION_DATE.Year != 1900 && m.TERMINATION_DATE.Month != 1)
                                dr["TERMINATION_DATE"] = Lib.ResetDateTimeString(m.TERMINATION_DATE);
                            else
                                dr["TERMINATION_DATE"] = "";
                            dr["SERVICEMTHDAY"] = m.MTH_DAY.ToString();
                            if (Lib.isNumeric(m.HRSWORKPERDAY.ToString(), NumberStyles.Float))
                                dr["WORKINGHRDAY"] = Lib.FormatString(m.BONUS_HRSWRKPERDAY, "0.00");
                            else
                                dr["WORKINGHRDAY"] = "0.00";
                            if (Lib.isNumeric(m.NBONUSWAGE.ToString(), NumberStyles.Float))
                                dr["BONUSAMT"] = m.NBONUSWAGE;
                            else
                                dr["BONUSAMT"] = 0;
                            if (Lib.isNumeric(m.VARBONUS1.ToString(), NumberStyles.Float))
                                dr["VARBONUS1"] = m.VARBONUS1;
                            else
                                dr["VARBONUS1"] = 0;
                            if (Lib.isNumeric(m.VARBONUS2.ToString(), NumberStyles.Float))
                                dr["VARBONUS2"] = m.VARBONUS2;
                            else
                                dr["VARBONUS2"] = 0;
                            if (Lib.isNumeric(m.EMPLOYERCPF.ToString(), NumberStyles.Float))
                                dr["EMPLOYERCPF"] = m.EMPLOYERCPF;
                            else
                                dr["EMPLOYERCPF"] = 0;

                            _CODETABLE _clCODES = new _CODETABLE(m.CONNECTIONS, m.TRANSACTIONS);
                            if (_clCODES.LoadByKey(m.DEPARTMENT.Trim(), "DEP"))
                                dr["DEPARTMENT"] = "(" + (!string.IsNullOrEmpty(_clCODES.CODE)? _clCODES.CODE.Trim() : "") + ") " +  _clCODES.DESC;
                            else
                                dr["DEPARTMENT"] = m.DEPARTMENT.Trim();
                            if (_clCODES.RowCount > 0)
                                _clCODES.ClearDataSet();
                            if (_clCODES.LoadByKey(m.COSTCENTER.Trim(), "CST"))
                                dr["COSTCENTRE"] = "(" + (!string.IsNullOrEmpty(_clCODES.CODE) ? _clCODES.CODE.Trim() : "") + ") " + _clCODES.DESC;
                            else
                                dr["COSTCENTRE"] = m.COSTCENTER.Trim();
                            if (_clCODES.RowCount > 0)
                                _clCODES.ClearDataSet();
                            if (_clCODES.LoadByKey(m.GRADE_CODE.Trim(), "OVL"))
                                dr["APPGRADE"] = "(" + (!string.IsNullOrEmpty(_clCODES.CODE) ? _clCODES.CODE.Trim() : "") + ") " + _clCODES.DESC;
                            else
                                dr["APPGRADE"] = m.GRADE_CODE.Trim();
                            if (_clCODES.RowCount > 0)
                                _clCODES.ClearDataSet();
                            if (_clCODES.LoadByKey(m.SECTION_CODE.Trim(), "SEC"))
                                dr["SECTION"] = "(" + (!string.IsNullOrEmpty(_clCODES.CODE) ? _clCODES.CODE.Trim() : "") + ") " + _clCODES.DESC;
                            else
                                dr["SECTION"] = m.SECTION_CODE.Trim();

                            dtTrialDetail.Rows.Add(dr);
                        }


                    }

                    e.UpdateProgress(pbProcessTrial.Maximum, "Processing Finished!");


                    if (dtTrialHeader != null && dtTrialHeader.Rows.Count > 0)
                    {
                        dtTrialHeader.Rows[0]["BONUSRUNDATE"] = m.BONUSRUNDATE;
                        dtTrialHeader.Rows[0]["BONUSFACTOR"] = txtBonusFactor.Text;
                    }
                    System.Web.HttpContext.Current.Session["EMPSTATS"] = dtEmpStatus;
                    System.Web.HttpContext.Current.Session["EMPSTATSCOUNT"] = m.ProcessedEmployees;
                    this.Session["PROCESSEDTRIAL"] = true;
                    System.Web.HttpContext.Current.Session["TRIALHEADER"] = dtTrialHeader;
                    System.Web.HttpContext.Current.Session["TRIALDETAIL"] = dtTrialDetail;

                }
                catch (Exception ex)
                {
                    string strErr = ex.Message.ToString();

                    Run_Obj = Run_Obj == null ? new PayrollRunAdapter() : Run_Obj;
                    Run_Obj.OpenDB();
                    MESSAGELOG clMessageLog = new MESSAGELOG(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);
                    clMessageLog.LogThis(ex.Message, 0, "PROCESSBONUS_BONUSPARAM.ASPX", this.PERIOD, this.CYCLE, "", "PROCESS");
                    Run_Obj.CloseDB();
                    clMessageLog = null;
                }
                finally
                {
                    m.CONNECTIONS.Close();
                    m = null;
                    Run_Obj = null;
                    GC.Collect();
                }
               
                    
                StorePagePresets();

            }

    }
}
