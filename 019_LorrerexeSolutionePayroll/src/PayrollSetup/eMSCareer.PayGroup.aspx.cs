/*
 * Drives part of an employee career page: it labels allowance inputs from the profile's allowance
 * setup, checks a new salary against the category's salary range, loads an employee from a cached
 * list, and moves an employee to the pay group tied to a newly chosen category. The pay group
 * change spans two postbacks. SetPayGroupByCategory stores the pending group in ViewState and
 * shows a confirmation popup, then btnGeneratePayGroupYes_Click restores it into sCatPayGroup and
 * runs the write steps in a fixed order. Those steps share the page's DbConn, pass results through
 * its dataset tables and through page fields such as FromDate, ToDate and the formula codes, and
 * are halted by the bPayGroupStepFailed flag.
 */
using System;
using System.Data;
using System.Collections;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Class;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollCore.Lib;

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class EMSCareer : EPayrollBasePage
    {
        #region declaration

        /// <summary>
        /// A new page object is built for each request, so these fields start from their initial
        /// values on every postback. Values that must survive between postbacks, such as the
        /// pending pay group, the career ID and the employee list, are kept in ViewState instead.
        /// </summary>
        string empID = string.Empty;
        string empName = string.Empty;

        string XQuery = string.Empty;
        string UQuery = string.Empty;
        string WQuery = string.Empty;

        string sIsResUser = string.Empty;
        string sIsAccessQuery = string.Empty;
        string sHideWage = string.Empty;
        string userID = string.Empty;

        string sCycle = string.Empty;
        string sPeriod = string.Empty;

        string country = string.Empty;
        string epayrollUserID = string.Empty;
        string sCompanyCode = string.Empty;

        string sDisableUpdateSalary = string.Empty;

        string sCodeType = string.Empty;
        string sRetiredAge = string.Empty;

        string smvcscheme = string.Empty;
        string smvcmethod = string.Empty;
        string smvcmax = string.Empty;
        string smvcround = string.Empty;
        string smvcdefault = string.Empty;

        string sEpayCusTORMENEX = string.Empty;

        string empCategory = string.Empty;
        string empTenureService = string.Empty;

        string sKFCMVCPercent = string.Empty;


        /// <summary>
        /// Allowance profile used by GetAllowanceCode; when it is empty, GetProfileCode fills it
        /// before the allowance lookup.
        /// </summary>
        string profilecode = string.Empty;

        /// <summary>
        /// Employee's current pay group. SetPayGroupByCategory compares the category's pay group
        /// against it, ignoring case and surrounding spaces, to decide whether to ask for
        /// confirmation.
        /// </summary>
        string sPaygroup = string.Empty;
        /// <summary>
        /// These two are filled from the pay group master row by getPayGroupMasterByPayGroup and
        /// written to the employee profile by UpdateEmployeePayGroup, so the master load must run
        /// first.
        /// </summary>
        string dailyRateFormula = string.Empty;
        string nplDailyFormula = string.Empty;
        string sShowAllCompany = string.Empty;
        string sEmpCompanyCode = string.Empty;
        string sEffDatePeriod = "";
        string sShowDropdownList = "";

        private ArrayList sArrCompanyStatutory = new ArrayList();

        string sCompanyCPFAcc = string.Empty;

        string empstatus = string.Empty;
        DateTime dtCreationDate = DateTime.Now;

        string sChangeCategory = "";
        string sChangeDepCostAutoDisable = "";
        string sCareerPaygroupDisable = "";
        string sProjectYear = "";
        string sProcessedPeriod = "";
        string sEffectivePeriod = string.Empty;
        string sSplitCostPrompt = "";
        string sDefaultSetMsg = "";
        string sAlreadyProcess = "";
        string msg = "";
        /// <summary>
        /// Set true when a database step fails in getPayGroupMasterByPayGroup,
        /// UpdateEmployeePayGroup or setEmployeePayGroupDetails. The confirm handler and
        /// CheckEmployeePayGroupDetails read it to stop the chain. The failing step has already
        /// shown its error and closed the connection.
        /// </summary>
        bool bPayGroupStepFailed = false;
        /// <summary>
        /// The adapters are created with the page and receive the page's DbConn by reference on
        /// each call.
        /// </summary>
        EmployeeAdapter adtEmp = new EmployeeAdapter();
        EMSGlobal adtEmsGlobal = new EMSGlobal();
        CompanyAdapter adtComp = new CompanyAdapter();
        GlobalSetting_TORMENEX adtGKFC = new GlobalSetting_TORMENEX();
        SetupAdapter adtSetup = new SetupAdapter();
        MVC adtMvc = new MVC();

        #endregion

        /// <summary>
        /// Labels up to twelve allowance slots from the allowance setup of the profile for the
        /// current year, and greys out and disables each slot without a code. Slots one and two
        /// read EXTRA_CODE1 and EXTRA_CODE2. There, PH and AL are shown by their full names and any
        /// other code is shown as is. Slots three to twelve show DESC3 to DESC12 directly.
        /// </summary>
        protected void GetAllowanceCode()
        {
            if(string.IsNullOrEmpty(profilecode))
            {
                GetProfileCode();
            }

            DataTable dtAllow = null;
            // On a failed lookup the error is shown and the connection closed, and every label and
            // input stays as it was.
            if (!adtGKFC.GetAllowanc(ref this.DbConn, "sTblTempAllow", profilecode, sYear.ToInt()))
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg, false);
                CloseDB();
                return;
            }

            // The three total fields are made read-only before the row check, so they are locked
            // even when no allowance row comes back.
            txtNewSalaryGr.Attributes.Add("readonly", "readonly");
            txtGrossRate.Attributes.Add("readonly", "readonly");
            txtTotal.Attributes.Add("readonly", "readonly");

            // Labels change only when exactly one allowance row is returned, so the loop body runs
            // once. With zero rows or several rows, the labels keep their markup defaults.
            if (DbConn.dbDataSet.Tables["sTblTempAllow"] != null && DbConn.dbDataSet.Tables["sTblTempAllow"].Rows.Count == 1)
            {

                dtAllow = DbConn.dbDataSet.Tables["sTblTempAllow"];
                for(int index=0;index< dtAllow.Rows.Count; index++)
                {
                    #region Holiday Allow
                    string extraCode1 = dtAllow.Rows[index]["EXTRA_CODE1"].ToString().Trim();
                    if (!string.IsNullOrEmpty(extraCode1))
                    {
                        if (extraCode1 == "PH")
                        {
                            this.lblHE.Text = "HOLIDAY ENCASHMENT";
                        }
                        else
                        {
                            this.lblHE.Text = extraCode1;
                        }
                    }
                    else
                    {
                        // A slot with no code is marked NOT ASSIGNED in grey italics, and its
                        // input is disabled.
                        this.lblHE.Text = "NOT ASSIGNED";
                        this.lblHE.Font.Italic = true;
                        this.lblHE.ForeColor = System.Drawing.Color.Gray;
                        this.txtHolidayEncashment.Disabled = true;
                    }
                    #endregion
                    #region ALE Allow
                    string extraCode2 = dtAllow.Rows[index]["EXTRA_CODE2"].ToString().Trim();
                    if (!string.IsNullOrEmpty(extraCode2))
                    {
                        if (extraCode2 == "AL")
                        {
                            this.lblALE.Text = "ANNUAL LEAVE ENCASHMENT";
                        }
                        else
                        {
                            this.lblALE.Text = extraCode2;
                        }
                    }
                    else
                    {
                        this.lblALE.Text = "NOT ASSIGNED";
                        this.lblALE.Font.Italic = true;
                        this.lblALE.ForeColor = System.Drawing.Color.Gray;
                        this.txtAnnualLeaveEncashment.Disabled = true;
                    }
                    #endregion
                    #region Allow 3
                    // Slots three to twelve follow the same pattern with no code-to-name mapping:
                    // a description such as TRANSPORT is shown unchanged.
                    string desc3 = dtAllow.Rows[index]["DESC3"].ToString().Trim();
                    if (!string.IsNullOrEmpty(desc3))
                    {
                        lblAllow3.Text = desc3;
                    }
                    else
                    {
                        lblAllow3.Text = "NOT ASSIGNED";
                        lblAllow3.Font.Italic = true;
                        lblAllow3.ForeColor = System.Drawing.Color.Gray;
                        txtAllow3.Disabled = true;
                    }
                    #endregion
                    #region Allow 4
                    string desc4 = dtAllow.Rows[index]["DESC4"].ToString().Trim();
                    if (!string.IsNullOrEmpty(desc4))
                    {
                        lblAllow4.Text = desc4;
                    }
                    else
                    {
                        lblAllow4.Text = "NOT ASSIGNED";
                        lblAllow4.Font.Italic = true;
                        lblAllow4.ForeColor = System.Drawing.Color.Gray;
                        txtAllow4.Disabled = true;
                    }
                    #endregion
                    #region Allow 5
                    string desc5 = dtAllow.Rows[index]["DESC5"].ToString().Trim();
                    if (!string.IsNullOrEmpty(desc5))
                    {
                        lblAllow5.Text = desc5;
                    }
                    else
                    {
                        lblAllow5.Text = "NOT ASSIGNED";
                        lblAllow5.Font.Italic = true;
                        lblAllow5.ForeColor = System.Drawing.Color.Gray;
                        txtAllow5.Disabled = true;
                    }
                    #endregion
                    #region Allow 6
                    string desc6 = dtAllow.Rows[index]["DESC6"].ToString().Trim();
                    if (!string.IsNullOrEmpty(desc6))
                    {
                        lblAllow6.Text = desc6;
                    }
                    else
                    {
                        lblAllow6.Text = "NOT ASSIGNED";
                        lblAllow6.Font.Italic = true;
                        lblAllow6.ForeColor = System.Drawing.Color.Gray;
                        txtAllow6.Disabled = true;
                    }
                    #endregion
                    #region Allow 7
                    string desc7 = dtAllow.Rows[index]["DESC7"].ToString().Trim();
                    if (!string.IsNullOrEmpty(desc7))
                    {
                        lblAllow7.Text = desc7;
                    }
                    else
                    {
                        lblAllow7.Text = "NOT ASSIGNED";
                        lblAllow7.Font.Italic = true;
                        lblAllow7.ForeColor = System.Drawing.Color.Gray;
                        txtAllow7.Disabled = true;
                    }
                    #endregion

                    #region Allow 8
                    string desc8 = dtAllow.Rows[index]["DESC8"].ToString().Trim();
                    if (!string.IsNullOrEmpty(desc8))
                    {
                        lblAllow8.Text = desc8;
                    }
                    else
                    {
                        lblAllow8.Text = "NOT ASSIGNED";
                        lblAllow8.Font.Italic = true;
                        lblAllow8.ForeColor = System.Drawing.Color.Gray;
                        txtAllow8.Disabled = true;
                    }
                    #endregion
                    #region Allow 9
                    string desc9 = dtAllow.Rows[index]["DESC9"].ToString().Trim();
                    if (!string.IsNullOrEmpty(desc9))
                    {
                        lblAllow9.Text = desc9;
                    }
                    else
                    {
                        lblAllow9.Text = "NOT ASSIGNED";
                        lblAllow9.Font.Italic = true;
                        lblAllow9.ForeColor = System.Drawing.Color.Gray;
                        txtAllow9.Disabled = true;
                    }
                    #endregion
                    #region Allow 10
                    string desc10 = dtAllow.Rows[index]["DESC10"].ToString().Trim();
                    if (!string.IsNullOrEmpty(desc10))
                    {
                        lblAllow10.Text = desc10;
                    }
                    else
                    {
                        lblAllow10.Text = "NOT ASSIGNED";
                        lblAllow10.Font.Italic = true;
                        lblAllow10.ForeColor = System.Drawing.Color.Gray;
                        txtAllow10.Disabled = true;
                    }
                    #endregion
                    #region Allow 11
                    string desc11 = dtAllow.Rows[index]["DESC11"].ToString().Trim();
                    if (!string.IsNullOrEmpty(desc11))
                    {
                        lblAllow11.Text = desc11;
                    }
                    else
                    {
                        lblAllow11.Text = "NOT ASSIGNED";
                        lblAllow11.Font.Italic = true;
                        lblAllow11.ForeColor = System.Drawing.Color.Gray;
                        txtAllow11.Disabled = true;
                    }
                    #endregion
                    #region Allow 12
                    string desc12 = dtAllow.Rows[index]["DESC12"].ToString().Trim();
                    if (!string.IsNullOrEmpty(desc12))
                    {
                        lblAllow12.Text = desc12;
                    }
                    else
                    {
                        lblAllow12.Text = "NOT ASSIGNED";
                        lblAllow12.Font.Italic = true;
                        lblAllow12.ForeColor = System.Drawing.Color.Gray;
                        txtAllow12.Disabled = true;
                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// Looks up the pay group tied to the selected category. When it differs from the current
        /// one, it stores it in ViewState and opens the confirmation popup; the change itself
        /// happens later in btnGeneratePayGroupYes_Click. Returns true whether or not a change was
        /// offered, and false only when an exception is caught.
        /// </summary>
        protected bool SetPayGroupByCategory()
        {
            // Cleared first, so a value left by an earlier selection can't be applied when the new
            // category needs no change.
            ViewState["sCatPayGroup"] = null;
            bool result = false;
            try
            {
                sCatPayGroup = GetPayGroup(ddlCategory.SelectedValue);

                // Example: a current group of 'wk01 ' and a category group of 'WK01' compare equal
                // after upper-casing and trimming, so no popup appears. An empty category group
                // also shows no popup.
                if (!string.IsNullOrEmpty(sCatPayGroup) && sCatPayGroup.ToUpper().Trim() != sPaygroup.ToUpper().Trim())
                {
                    ViewState["sCatPayGroup"] = sCatPayGroup;
                    mpeConfirmPayGroup.Show();
                    lblMsgPayGroup.Text = "Confirm Change Paygroup (" + sCatPayGroup + ")";
                }
                result = true;

            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, false);
                return result;
            }
            return result;
        }


        /// <summary>
        /// Fills the sCatPayGroup field through the adapter's ref parameter and returns that field.
        /// On a failed lookup it shows the error and closes the connection but still returns the
        /// field's current value, so the return value alone does not reveal the failure.
        /// </summary>
        protected string GetPayGroup(string Category)
        {
            if (!adtEmp.GetPayGroupByCategoryCode(ref DbConn, true, Category, ref sCatPayGroup))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                base.CloseDB();
                return sCatPayGroup;
            }
            return sCatPayGroup;
        }

        #region Generate paygroup by category for an employee

        /// <summary>
        /// Loads the date window and rate settings for the pending pay group and year into page
        /// state: FromDate and ToDate, the daily-rate and NPL formula codes, the hours per year and
        /// the days per week. UpdateEmployeePayGroup and GenerateEmployeeCalendar read these, so
        /// this method must run before both.
        /// </summary>
        protected void getPayGroupMasterByPayGroup()
        {
            _PGRP_TRX dtPayGroup;
            bool IsPayGroup;
            bool IsTrx;
            Library lib = new Library();

            try
            {
                IsTrx=true;
                // Built on the page's open connection and transaction, so OpenDB must already have
                // been called.
                dtPayGroup = new _PGRP_TRX(DbConn.dbConn, DbConn.dbTrans);
                // The date loaded by LoadMinDate becomes FromDate after ResetDateTime. If nothing
                // loads, IsTrx is cleared and the master row supplies the dates instead.
                if (dtPayGroup.LoadMinDate(sCatPayGroup, sYear.ToInt()))
                {
                    FromDate = lib.ResetDateTime(dtPayGroup.START_DATE);
                }
                else
                {
                    IsTrx = false;
                }
                // The min-date rows are cleared before the same object is reused for the max-date
                // load.
                if (dtPayGroup.RowCount > 0) dtPayGroup.ClearDataSet();
                if (dtPayGroup.LoadMaxDate(sCatPayGroup, sYear.ToInt()))
                {
                    ToDate = lib.ResetDateTime(dtPayGroup.END_DATE);
                }
                else
                {
                    IsTrx = false;
                }

                dtPayGroup = null;
                // On failure the flag is set, so the confirm handler stops before writing
                // anything.
                IsPayGroup = adtEmp.getPayGroupMasterByPayGroupAndYear(ref DbConn, "dtPayGroupMaster", sCatPayGroup, sYear.ToInt());
                if (!IsPayGroup)
                {
                    bPayGroupStepFailed = true;
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                    CloseDB();
                    return;
                }
                if (DbConn.dbDataSet.Tables["dtPayGroupMaster"] != null && DbConn.dbDataSet.Tables["dtPayGroupMaster"].Rows.Count > 0)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["dtPayGroupMaster"].Rows[0];

                    dailyRateFormula = dr["DAILYRATEFORMULA"].ToString().Trim();
                    nplDailyFormula = dr["NPLFORMULA"].ToString().Trim();
                    hrWorkPerYear = ConvertUtil.ConvertObjToInt(dr["HOURWORKPERYEAR"]);
                    dayWorkperWeek = ConvertUtil.ConvertObjToDouble(dr["DAYWORKPERWEEK"]);
                    // If either transaction date was missing, both dates come from the master row,
                    // replacing one that was found. If the master table has no rows, FromDate and
                    // ToDate keep whatever values they already held.
                    if (!IsTrx)
                    {
                        FromDate = ConvertUtil.ConvertObjToDateTime(dr["STARTDATE"]);
                        ToDate = ConvertUtil.ConvertObjToDateTime(dr["ENDDATE"]);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is rethrown as a plain Exception carrying the same message.
                throw new Exception(ex.Message);
            }
        }    
        /// <summary>
        /// Writes the pending pay group and the values loaded by getPayGroupMasterByPayGroup onto
        /// the employee's profile row, matched by EMP_NO. On failure it sets bPayGroupStepFailed so
        /// the handler stops.
        /// </summary>
        protected void UpdateEmployeePayGroup()
        {
            Dictionary<string, object> whereProfile = new Dictionary<string, object>();
            whereProfile.Add("EMP_NO", empID);

            Dictionary<string, object> updateProfile = new Dictionary<string, object>();
            updateProfile.Add("PAY_GROUP", sCatPayGroup);
            updateProfile.Add("DAYRATE_FMLR_CODE", dailyRateFormula);
            updateProfile.Add("NPLRATE_FMLR_CODE", nplDailyFormula);
            updateProfile.Add("HRS_WORK_PERYEAR", hrWorkPerYear);
            updateProfile.Add("DAY_WORK_PERWEEK", dayWorkperWeek);
            if (!adtEmp.UpdateEmpProfile(ref DbConn, true, updateProfile, whereProfile))
            {
                bPayGroupStepFailed = true;
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                CloseDB();
                return;
            }
        }
        /// <summary>
        /// Stamps the pending pay group onto one career progression row. When ViewState AddNew is
        /// YES, the target is the employee's latest career ID from GetTopCareerID. Otherwise it is
        /// the career ID kept in ViewState, which is 0 when none was stored. A failure rolls back
        /// the transaction, closes the connection and shows the error; this step does not set
        /// bPayGroupStepFailed.
        /// </summary>
        protected void UpdateCareer()
        {
            int lastestCareerID = 0;
            int carrierID = 0;
            string addNew = string.Empty;

            if (ViewState["carrierID"] != null) { carrierID = ViewState["carrierID"].ToInt(); }
            if (ViewState["AddNew"] != null) { addNew = ViewState["AddNew"].ToString(); }

            Dictionary<string, object> whereCareer = new Dictionary<string, object>();

            Dictionary<string, object> updateCareer = new Dictionary<string, object>();
            updateCareer.Add("PAY_GROUP", sCatPayGroup);

            if (addNew == "YES")
            {
                if (!adtEmp.GetTopCareerID(ref DbConn, true, empID, ref lastestCareerID))
                {
                    DbConn.TransRollback();
                    CloseDB();
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                    return;
                }
                whereCareer.Add("CAREERID", lastestCareerID);

                if (!adtEmp.UpdateCareerProgression(ref DbConn, true, updateCareer, whereCareer))
                {
                    DbConn.TransRollback();
                    CloseDB();
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                    return;
                }
            }
            else
            {
                whereCareer.Add("CAREERID", carrierID);
                if (!adtEmp.UpdateCareerProgression(ref DbConn, true, updateCareer, whereCareer))
                {
                    DbConn.TransRollback();
                    CloseDB();
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                    return;
                }
            }
        }
        /// <summary>
        /// Has EMPLOYEE.CalculateCalendar build the employee's calendar for the current year over
        /// the range from FromDate to ToDate, on the open connection and transaction.
        /// </summary>
        protected void GenerateEmployeeCalendar(string sPayGroup, string empID, DateTime FromDate, DateTime ToDate)
        {
            EMPLOYEE dtEmployee = new EMPLOYEE(DbConn.dbConn, DbConn.dbTrans);
            dtEmployee.CalculateCalendar(sYear.ToInt(), sCatPayGroup, empID, FromDate, ToDate);
        }

        /// <summary>
        /// Runs the confirmed pay group change in a fixed order: load the master settings and
        /// dates, update the profile, update the career row, rebuild the employee's weekly pay
        /// group rows, generate the calendar, then refresh the pay group display and the
        /// progression grid. It acts only when the button's CommandArgument is YES and ViewState
        /// holds a non-empty pending group from SetPayGroupByCategory.
        /// </summary>
        protected void btnGeneratePayGroupYes_Click(object sender, EventArgs e)
        {
            if (btnGeneratePayGroupYes.CommandArgument == "YES")
            {
                if (ViewState["sCatPayGroup"] != null && ViewState["sCatPayGroup"].ToString() != string.Empty)
                {
                    try
                    {
                        // Fields don't survive the postback, so the pending group is restored from
                        // ViewState before any step reads sCatPayGroup.
                        sCatPayGroup = (string)ViewState["sCatPayGroup"];
                        OpenDB();
                        getPayGroupMasterByPayGroup();
                        // The failing step has already shown its message and closed the
                        // connection, so the handler only returns. These early returns skip the
                        // ViewState reset at the end, so the pending group stays stored.
                        if (bPayGroupStepFailed) return;

                        UpdateEmployeePayGroup();
                        if (bPayGroupStepFailed) return;
                        UpdateCareer();

                        // Replaces the employee's weekly rows with fresh copies of the pay group's
                        // detail rows.
                        if (!CheckEmployeePayGroupDetails())
                        {
                            MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                            CloseDB();
                            return;
                        }

                        // Runs after the weekly rows are rebuilt, using the dates loaded by
                        // getPayGroupMasterByPayGroup.
                        GenerateEmployeeCalendar(sCatPayGroup, empID, FromDate, ToDate);
                        getEmpPayGroup(empID);
                        ProgressionGVDataBind(empID);
                        CloseDB();
                        MsgBoxPayroll(Page, MessageIcon.Warning, sCatPayGroup + " Pay Group Generate Successful.", false);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(ex.Message);
                    }
                }
            }
            // Reached after success, or when there was nothing to do, and clears the pending group
            // so a later click can't apply it again.
            ViewState["sCatPayGroup"] = "";
        }
        /// <summary>
        /// Replaces the employee's weekly pay group rows for the pending group and year. It loads
        /// the group's details and stops with a warning if the year has none. Otherwise it deletes
        /// the employee's existing rows when some are found, then inserts fresh copies through
        /// setEmployeePayGroupDetails. It returns true only when every step succeeded.
        /// </summary>
        private bool CheckEmployeePayGroupDetails()
        {
            try
            {
                bool PayGroup = adtEmp.getPayGroupDetailsByPayGroup(ref DbConn, "PAYGROUPDETAILS", true, sCatPayGroup, sYear.ToInt());
                DataTable dtPayGroup = DbConn.dbDataSet.Tables["PAYGROUPDETAILS"];

                if (!PayGroup)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                    CloseDB();
                    return false;
                }

                // An empty result means the group has no setup for sYear, so a warning is shown
                // and nothing is changed.
                if (dtPayGroup.Rows.Count <= 0)
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, sYear + " Paygroup does not setup yet!", false);
                    CloseDB();
                    return false;

                }

                // YEAR and PAYGROUP from the first detail row drive the lookup of the employee's
                // existing rows.
                int year = Convert.ToInt32(dtPayGroup.Rows[0]["YEAR"]);
                string paygroup = dtPayGroup.Rows[0]["PAYGROUP"].ToString().Trim();

                bool EmpPayGroup = adtEmp.getEmpPayGroupDetails(ref DbConn, "EMPPAYGROUPDETAILS", true, paygroup, year, empID);

                if (!EmpPayGroup)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                    CloseDB();
                    return false;
                }


                DataTable dtEmpPayGroup = DbConn.dbDataSet.Tables["EMPPAYGROUPDETAILS"];

                // An employee with no existing rows goes straight to the insert.
                if (dtEmpPayGroup.Rows.Count < 1)
                {
                    setEmployeePayGroupDetails();
                    return !bPayGroupStepFailed;
                }
                string payGroupValue = dtEmpPayGroup.Rows[0]["PAYGROUP"].ToString().Trim();
                int payGroupYear = Convert.ToInt32(dtEmpPayGroup.Rows[0]["YEAR"]);
                string vEMP_NO = dtEmpPayGroup.Rows[0]["EMP_NO"].ToString().Trim();

                // The delete runs if any one of year, pay group or employee number matches the
                // first existing row. Its key comes from that existing row, not from the new
                // group. For example, an existing row for employee E1, group A and year Y deletes
                // by E1, A and Y.
                if (year == payGroupYear || paygroup == payGroupValue || vEMP_NO == empID)
                {
                    Dictionary<string, object> wherePayGroup = new Dictionary<string, object>();
                    wherePayGroup.Add("EMP_NO", vEMP_NO);
                    wherePayGroup.Add("PAYGROUP", payGroupValue);
                    wherePayGroup.Add("YEAR", payGroupYear);
                    bool IsDelete = adtEmp.DeleteEmpPayGroupDetails(ref DbConn, true, wherePayGroup);
                    if (!IsDelete)
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                        CloseDB();
                        return false;
                    }
                }

                setEmployeePayGroupDetails();
                return !bPayGroupStepFailed;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Reloads the pending group's detail rows and inserts one copy of each row for the current
        /// employee, carrying YEAR, PAYGROUP, WEEKNUMBER and DAY1 to DAY10 unchanged. For example,
        /// a group with 52 week rows produces 52 inserts. The first failed insert sets
        /// bPayGroupStepFailed and stops the loop; rows inserted before it are not removed here.
        /// </summary>
        public void setEmployeePayGroupDetails()
        {
            bool PayGroup = adtEmp.getPayGroupDetailsByPayGroup(ref DbConn, "PAYGROUPDETAILS", true, sCatPayGroup, sYear.ToInt());
            DataTable dtPayGroup = DbConn.dbDataSet.Tables["PAYGROUPDETAILS"];

            if (!PayGroup)
            {
                bPayGroupStepFailed = true;
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                CloseDB();
                return;
            }

            for(int index=0;index <dtPayGroup.Rows.Count;index++)
            {
                int year = Convert.ToInt32(dtPayGroup.Rows[index]["YEAR"]);
                string paygroup = dtPayGroup.Rows[index]["PAYGROUP"].ToString().Trim();
                int weekNumber = Convert.ToInt32(dtPayGroup.Rows[index]["WEEKNUMBER"]);

                string day1 = dtPayGroup.Rows[index]["DAY1"].ToString().Trim();
                string day2 = dtPayGroup.Rows[index]["DAY2"].ToString().Trim();
                string day3 = dtPayGroup.Rows[index]["DAY3"].ToString().Trim();
                string day4 = dtPayGroup.Rows[index]["DAY4"].ToString().Trim();
                string day5 = dtPayGroup.Rows[index]["DAY5"].ToString().Trim();
                string day6 = dtPayGroup.Rows[index]["DAY6"].ToString().Trim();
                string day7 = dtPayGroup.Rows[index]["DAY7"].ToString().Trim();
                string day8 = dtPayGroup.Rows[index]["DAY8"].ToString().Trim();
                string day9 = dtPayGroup.Rows[index]["DAY9"].ToString().Trim();
                string day10 = dtPayGroup.Rows[index]["DAY10"].ToString().Trim();

                Dictionary<string, object> insertEmpPayGroup = new Dictionary<string, object>();
                insertEmpPayGroup.Add("PAYGROUP", paygroup);
                insertEmpPayGroup.Add("YEAR", year);
                insertEmpPayGroup.Add("WEEKNUMBER", weekNumber);
                insertEmpPayGroup.Add("EMP_NO", empID);
                insertEmpPayGroup.Add("DAY1", day1);
                insertEmpPayGroup.Add("DAY2", day2);
                insertEmpPayGroup.Add("DAY3", day3);
                insertEmpPayGroup.Add("DAY4", day4);
                insertEmpPayGroup.Add("DAY5", day5);
                insertEmpPayGroup.Add("DAY6", day6);
                insertEmpPayGroup.Add("DAY7", day7);
                insertEmpPayGroup.Add("DAY8", day8);
                insertEmpPayGroup.Add("DAY9", day9);
                insertEmpPayGroup.Add("DAY10", day10);

                bool PayGroupDetails = adtEmp.InsertEmpPayGroupDetails(ref DbConn, true, insertEmpPayGroup);

                if (!PayGroupDetails)
                {
                    bPayGroupStepFailed = true;
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                    CloseDB();
                    return;
                }
            }
        }

        #endregion

        #region Check GrossSalary against Min and Max salary range
        /// <summary>
        /// Fetches the category's salary range into dMaxSalary and dMinSalary. It then records in
        /// bCheckSalaryRange whether the new salary typed on the page lies inside that range. The
        /// return value reports only whether the lookup worked, so callers must read
        /// bCheckSalaryRange for the range result.
        /// </summary>
        protected bool GetMaxMinSalary(string Category)
        {
            bool success = adtEmp.GetMinMaxSalaryRage(ref DbConn, true, Category, ref dMaxSalary, ref dMinSalary);
            // On a failed lookup, bCheckSalaryRange is left unchanged.
            if (!success)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                CloseDB();
                return success;
            }

            // Both limits at zero means no range is set and any salary passes. A single zero limit
            // still applies, so a minimum of 500 with a maximum of 0 rejects every salary above 0.
            if (dMaxSalary == 0 && dMinSalary == 0)
            {
                return bCheckSalaryRange = true;
            }

            dNewsalary = txtNewSalary.Value.ToDouble();
            // The bounds are inclusive: with a minimum of 1000 and a maximum of 5000, 5000 passes
            // and 5000.01 fails.
            if (dNewsalary > dMaxSalary || dNewsalary < dMinSalary)
            {
                bCheckSalaryRange = false;
            }
            else
            {
                bCheckSalaryRange = true;
            }
            return success;
        }

        /// <summary>
        /// Clears the button's CommandArgument, then opens the connection, begins a transaction,
        /// runs SaveEmpPros and closes the connection.
        /// </summary>
        protected void btnYesSalaryRnage_Click(object sender, EventArgs e)
        {
            btnYesSalaryRnage.CommandArgument = string.Empty;
           
            OpenDB();
            DbConn.TransBegin();
            SaveEmpPros();
            CloseDB();
        }
        #endregion

        /// <summary>
        /// Loads the employee whose ID is typed in the search box, or else the one kept in
        /// ViewState vsEmpNo, by matching EMP_NO in the cached employee list in ViewState dtTemp.
        /// On a match it stores the row's SRNO as the current index and rebinds the progression
        /// grid and pay group. It then resets the dirty flag and navigation buttons and stores the
        /// ID in Session empIDSelected.
        /// </summary>
        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
            empID = txtEmployeeIDSearch.Text;

            if (string.IsNullOrEmpty(empID))
            {
                if (ViewState["vsEmpNo"] != null)
                {
                    empID = (string)ViewState["vsEmpNo"];
                }
            }

            if (!string.IsNullOrEmpty(empID))
            {
                dtTemp = (DataTable)ViewState["dtTemp"];
                DataView dv = new DataView(dtTemp);
                // Single quotes are doubled for the RowFilter expression: the ID AB'12 becomes
                // EMP_NO='AB''12'.
                dv.RowFilter = "EMP_NO='" + empID.Trim().Replace("'", "''") + "'";
                // An unknown ID shows a warning and clears vsEmpNo, so the fallback won't reuse
                // it; the search boxes keep what was typed.
                if (dv == null || dv.Count == 0)
                {

                    MsgBoxPayroll(Page, MessageIcon.Warning, empID + " id not found. Please type correct ID", false);
                    ViewState["vsEmpNo"] = null;
                    return;
                }

                // If the list holds the ID more than once, only the first match is used.
                empName = dv[0]["EMP_NAME"].ToString().Trim();
                // Kept in ViewState so the position survives the next postback.
                intCurIndex = dv[0]["SRNO"].ToInt();
                ViewState["intCurIndex"] = intCurIndex;

                OpenDB();
                //section for ProgressionGV Start
                ProgressionGVDataBind(empID);
                getEmpPayGroup(empID);
              
                SetDirtyOff();
                MoveButtonDisable();
                CloseDB();
                Session["empIDSelected"] = empID;
            }
            // Writes the ID and name back to the search boxes, so a load through the ViewState
            // fallback also fills them.
            if (!string.IsNullOrEmpty(empID))
            {
                txtEmployeeIDSearch.Text = empID;
            }

            if (!string.IsNullOrEmpty(empName))
            {
                txtEmployeeSearchName.Text = empName;
            }
        }

    }
}
