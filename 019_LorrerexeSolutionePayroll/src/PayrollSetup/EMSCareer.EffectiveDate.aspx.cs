/*
 * Saves, recalculates and cancels edits to an employee's career progression rows on a payroll
 * setup page, using the shared connection DbConn and page fields such as carrierID, empID and
 * IsLatestesPayeffDate. To save, the handler finds the career row from the hidden field or the
 * first grid row and starts a transaction. When an existing row is being edited, it writes that
 * row's dates, then asks the adapter whether the entered pay effective date is the latest one. If
 * the date is not the latest, a recalculation popup may be shown, and its Yes and No handlers open
 * a new connection before calling SaveEmpPros. btnNew.CommandArgument set to "AddNew" marks
 * new-record mode throughout. Helpers derive a retirement date, push career rows into employee
 * service records and build yyyymm period strings.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Services;
using System.Xml.Linq;
using Lorrerex.Solution.Shared;
using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using System.Collections.Generic;
using Lorrerex.eSolution.Class;
using Extensions = Lorrerex.eSolution.Class.Extensions;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class EMSCareer : EPayrollBasePage
    {
        /// <summary>
        /// Writes the edited progression and pay dates to the selected career row. For joining and
        /// rehire codes it also moves the employee's hire dates. It runs inside the transaction its
        /// caller opened. On a failed check or update it shows the error, closes the connection and
        /// returns. Being void, it reports failures only through the message box.
        /// </summary>
        protected void SaveEmpProsEffectiveDate()
        {
            Dictionary<string, object> dtKeys = new Dictionary<string, object>();
            Dictionary<string, object> dtUpdate = new Dictionary<string, object>();
            // The code is trimmed and upper-cased so that the comparisons with "FJOIN", "REHIRE"
            // and the other codes below ignore case and stray spaces.
            string _increCode = ddlProgressionCode.SelectedValue.Trim().ToUpper();

            // An empty hidden field means no row was picked, so the key of the first grid row is
            // used. The hidden value can carry commas at either end, so ",15," becomes 15.
            if (hfCarrerID.Value == string.Empty)
                carrierID = Convert.ToInt32(gvEmpUpdateCareer.DataKeys[0].Values[0]);
            else
                carrierID = Convert.ToInt32(hfCarrerID.Value.Trim(new char[] { ',' }));

            // The duplicate check runs only when the code is changing to FJOIN or FSTART. If the
            // stored code in hfProCode is already the same, the check is skipped.
            if (_increCode != hfProCode.Value.Trim().ToUpper() &&
                (_increCode == "FJOIN" || _increCode == "FSTART"))
            {
                bool flag = false;
                // The adapter returns false on a database error. It sets flag when the employee
                // already holds such a record, and the save is then refused with a warning.
                if (!adtEmsGlobal.CheckDuplicateFjoinFstart(ref DbConn, true, ref flag, empID))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                if (flag)
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, _increCode + " not allow to update!");
                    CloseDB();
                    return;
                }
            }

            dtKeys.Add("CAREERID", carrierID);

            // An empty date box writes DB NULL, which clears the column instead of parsing an
            // empty string.
            if (dtpIncreEffDate.Text == string.Empty)
                dtUpdate.Add("PROGRESSION_DATE", DBNull.Value);
            else
                dtUpdate.Add("PROGRESSION_DATE", ConvertUtil.ConvertObjToDateTime(dtpIncreEffDate.Text));
                
            if (dtpIncrePaidDate.Text == string.Empty)
                dtUpdate.Add("PAY_EFFECTIVE_DATE", DBNull.Value);
            else
                dtUpdate.Add("PAY_EFFECTIVE_DATE", ConvertUtil.ConvertObjToDateTime(dtpIncrePaidDate.Text));
            dtUpdate.Add("LASTUPDATEDATE", DateTime.Now);

            if (!adtEmp.UpdateCareerProgression(ref DbConn, true, dtUpdate, dtKeys))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            // For joining and rehire codes the profile's hire dates follow the progression date,
            // but only as far as IsChangeOriginalHiredDate allows.
            if (_increCode == "FJOIN" || _increCode == "FSTART" || _increCode == "REJOIN" ||
                _increCode == "REHIRED" || _increCode == "REHIRE")
            {
                bool flag = false;
                // When the adapter leaves flag false, both HIRED_DATE and ORI_HIRED_DATE take the
                // effective date, or NULL if the box is empty. When flag is true, FJOIN and FSTART
                // update only ORI_HIRED_DATE, and the rehire codes add nothing.
                adtEmp.IsChangeOriginalHiredDate(ref DbConn, true, ref flag, empID);
                // New dictionaries are needed because the old ones hold career columns and the
                // CAREERID key. Reusing them would send career fields to the profile update.
                dtUpdate = new Dictionary<string, object>();
                dtKeys = new Dictionary<string, object>();
                dtKeys.Add("EMP_NO", empID);
                if (flag == false)
                {
                    if (dtpIncreEffDate.Text == string.Empty)
                    {
                        dtUpdate.Add("HIRED_DATE", DBNull.Value);
                        dtUpdate.Add("ORI_HIRED_DATE", DBNull.Value);
                    }
                    else
                    {
                        dtUpdate.Add("HIRED_DATE", ConvertUtil.ConvertObjToDateTime(dtpIncreEffDate.Text));
                        dtUpdate.Add("ORI_HIRED_DATE", ConvertUtil.ConvertObjToDateTime(dtpIncreEffDate.Text));
                    }
                }
                else if (_increCode == "FJOIN" || _increCode == "FSTART")
                {
                    dtUpdate.Add("ORI_HIRED_DATE", ConvertUtil.ConvertObjToDateTime(dtpIncreEffDate.Text));
                }

                // The Count check skips the profile update when nothing was added, as happens for
                // a rehire code when flag is true.
                if (dtUpdate.Count > 0 && !adtEmp.UpdateEmpProfile(ref DbConn, true, dtUpdate, dtKeys))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
            }
        }

        /// <summary>
        /// Save handler. It returns quietly when RestrictedUser is false, and it needs a company to
        /// be chosen before any database work starts.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser())
                return;
            // Both "NONE" and a blank value count as no company. The return comes before OpenDB,
            // so there is nothing to close.
            if (ddlCompany.SelectedValue.Trim().ToUpper() == "NONE" || ddlCompany.SelectedValue.Trim() == string.Empty)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Please select the company.");
                return;
            }
            OpenDB();
            //check payeffdate>last payeffdate in career then proceed saving
            //else else prompt checking
            if (gvEmpUpdateCareer.Rows.Count != 0)
            {
                // carrierID is resolved here as well because it is passed to
                // IsLatestPayEffDateRecord below, whether or not the date update runs.
                if (hfCarrerID.Value == string.Empty)
                    carrierID = Convert.ToInt32(gvEmpUpdateCareer.DataKeys[0].Values[0]);
                else
                    carrierID = Convert.ToInt32(hfCarrerID.Value.Trim(new char[] { ',' }));
                string _increCode = ddlProgressionCode.SelectedValue.Trim().ToUpper();
                if (_increCode == "FJOIN" || _increCode == "FSTART")
                {
                    if (ddlCompany.SelectedValue != "NONE" || ddlCompany.SelectedValue != "ALL")
                        GetDefaultMVCValue();
                }
                // The transaction begins before the date update, so the update, the latest-date
                // check and SaveEmpPros all run on the same DbConn transaction.
                DbConn.TransBegin();
                // An empty CommandArgument means an existing row is being edited. In "AddNew" mode
                // there is no saved row yet, so the date update is skipped.
                if (btnNew.CommandArgument == "")
                    SaveEmpProsEffectiveDate();
                // The adapter stores its answer in the IsLatestesPayeffDate field. A false return
                // means a database error, which ends the save.
                if (!adtEmp.IsLatestPayEffDateRecord(ref DbConn, true, Extensions.ToDateTime(dtpIncrePaidDate.Text), carrierID, empID,
                    ref IsLatestesPayeffDate))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                if (IsLatestesPayeffDate == false)
                {
                    // If the date is not the latest, a new record or a changed increment
                    // (hfIncrement compared with txtIncrement) opens the recalculation popup
                    // instead of saving. Editing an older row with its increment unchanged saves
                    // directly.
                    if (btnNew.CommandArgument == "AddNew" || hfIncrement.Value != txtIncrement.Value)
                        mpeReCalculateCode.Show();
                    else
                        SaveEmpPros();
                }
                else
                    SaveEmpPros();
            }
            else
            {
                // An empty grid means there are no earlier career rows to compare against, so the
                // save goes ahead without a latest-date check or a transaction begun here.
                SaveEmpPros();
            }
            // The connection is closed even when the popup is shown. The popup's Yes and No
            // handlers open their own connection and transaction.
            CloseDB();
            SetDirtyOff();
        }

        /// <summary>
        /// Follows the same flow as btnSave_Click, but without the restricted-user and company
        /// checks. It also copies the latest-date answer into ViewState "bIsLastPayDate", and does
        /// so before the error check.
        /// </summary>
        protected void btnYesproceed_Click(object sender, EventArgs e)
        {
            OpenDB();
            //check payeffdate>last payeffdate in career then proceed saving
            //else else prompt checking
            if (gvEmpUpdateCareer.Rows.Count != 0)
            {
                if (hfCarrerID.Value == string.Empty)
                    carrierID = Convert.ToInt32(gvEmpUpdateCareer.DataKeys[0].Values[0]);
                else
                    carrierID = Convert.ToInt32(hfCarrerID.Value.Trim(new char[] { ',' }));
                string _increCode = ddlProgressionCode.SelectedValue.Trim().ToUpper();
                if (_increCode == "FJOIN" || _increCode == "FSTART")
                {
                    if (ddlCompany.SelectedValue != "NONE" || ddlCompany.SelectedValue != "ALL")
                        GetDefaultMVCValue();
                }
                DbConn.TransBegin();
                if (btnNew.CommandArgument == "")
                {
                    SaveEmpProsEffectiveDate();
                }
                bool blnFlag = adtEmp.IsLatestPayEffDateRecord(ref DbConn, true, Extensions.ToDateTime(dtpIncrePaidDate.Text), carrierID, empID,
                    ref IsLatestesPayeffDate);
                this.ViewState["bIsLastPayDate"] = IsLatestesPayeffDate;
                if (!blnFlag)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                if (IsLatestesPayeffDate == false)
                {
                    if (btnNew.CommandArgument == "AddNew" || hfIncrement.Value != txtIncrement.Value)
                        mpeReCalculateCode.Show();
                    else
                        SaveEmpPros();
                }
                else
                    SaveEmpPros();
            }
            else
                 SaveEmpPros();
            CloseDB();
            SetDirtyOff();
        }

        /// <summary>
        /// Popup "Yes" handler, run on a new request with a new connection and transaction. When
        /// the date is not the latest, salaries are recalculated from the entered pay date using
        /// the new, old and increment amounts. If that fails, SaveEmpPros is not reached.
        /// </summary>
        protected void btnRecalculateYes_Click(object sender, EventArgs e)
        {
            OpenDB();
            DbConn.TransBegin();

            if (IsLatestesPayeffDate == false)
            {
                if (!adtEmp.ReCalculateSalary(ref DbConn, Extensions.ToDateTime(dtpIncrePaidDate.Text), empID,
                Extensions.ToDouble(txtNewSalary.Value),
                Extensions.ToDouble(txtOldSalary.Value),
                Extensions.ToDouble(txtIncrement.Value)))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                SaveEmpPros();
            }
            else
                SaveEmpPros();

            CloseDB();
        }

        /// <summary>
        /// Popup "No" handler: saves in a new transaction with no salary recalculation.
        /// </summary>
        protected void btnRecalculateNo_Click(object sender, EventArgs e)
        {
            OpenDB();
            DbConn.TransBegin();
            SaveEmpPros();
            CloseDB();
        }

        /// <summary>
        /// Asks the adapter for the company's retirement age. The call also fills the sRetiredAge
        /// and iPbPrd fields. The age is returned as text only if it parses as a number, so "60"
        /// comes back as "60". Otherwise the connection's error message is returned, and the
        /// caller's Convert.ToInt32 then throws.
        /// </summary>
        protected string GetRetiredAge(string companycode)
        {
            double iretireAge = 0;
            if (!adtEmp.GetRetiredAgeByCompany(ref DbConn, true, companycode, ref sRetiredAge, ref iPbPrd, ref iretireAge))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                CloseDB();
                // On an adapter failure the connection is closed, and whatever sRetiredAge already
                // held is returned.
                return this.sRetiredAge;
            }

            double dResult;
            if (double.TryParse(this.sRetiredAge, out dResult))
                return this.sRetiredAge;
            return DbConn.ErrMsg;
        }

        /// <summary>
        /// Builds the retirement date as the birth date plus the company's retirement age in whole
        /// years, formatted as a short date in the current culture. AddYears moves a leap-day birth
        /// to 28 February in a non-leap year. The result is an empty string when there is no birth
        /// date, or when any step throws, in which case the exception message is shown.
        /// </summary>
        protected string GetRetirementDate()
        {
            DateTime? dtRetirementDate = System.DateTime.Now;
            string sRetirementDate = string.Empty;
            string sDobDate = string.Empty;

            try
            {
                sDobDate = adtEmp.GetDOB(ref DbConn, true, empID);
                if (!string.IsNullOrEmpty(sDobDate))
                {
                    int iRetiredAge = Convert.ToInt32(GetRetiredAge(ddlCompany.SelectedValue.Trim()));
                    dtRetirementDate = Convert.ToDateTime(sDobDate).AddYears(iRetiredAge);
                    sRetirementDate = dtRetirementDate.Value.ToShortDateString();
                    return sRetirementDate;
                }
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message);
                return sRetirementDate;
            }
            return sRetirementDate;
        }

        /// <summary>
        /// Sends each row of the dataset table "dtEmpCareer" to UpdateEmpServ, in order of pay
        /// effective date and then CAREERID. Earlier changes therefore reach the service records
        /// first, and rows with the same date go in creation-key order.
        /// </summary>
        private void UpdateEmpServTrigger()
        {
            DataView dt = new DataView(DbConn.dbDataSet.Tables["dtEmpCareer"]);
            dt.Sort = "PAY_EFFECTIVE_DATE,CAREERID";

            string sEmpNo = string.Empty;
            string sCode = string.Empty;
            for (int iCount = 0; iCount < dt.Count; iCount++)
            {
                sCode = dt[iCount]["CODE"].ToString().Trim();
                sEmpNo = empID;
                string sPeriod = string.Empty;
                string sEmpStatus = "0";
                double NewSalary;

                double.TryParse(dt[iCount]["OLD_SALARY"].ToString().Trim(), out NewSalary);
                double.TryParse(dt[iCount]["INCREMENT_AMT"].ToString().Trim(), out NewSalary);
                // Only the NEW_SALARY parse sets isDouble. If NEW_SALARY is not numeric, all three
                // salary parameters stay 0.
                bool isDouble = double.TryParse(dt[iCount]["NEW_SALARY"].ToString().Trim(), out NewSalary);

                double dNewSalary = 0.00; double dOldSalary = 0.00; double dIncrementSalary = 0.00;
                if (isDouble)
                {
                    double.TryParse(dt[iCount]["OLD_SALARY"].ToString().Trim(), out dOldSalary);
                    double.TryParse(dt[iCount]["INCREMENT_AMT"].ToString().Trim(), out dIncrementSalary);
                    dNewSalary = Convert.ToDouble(dt[iCount]["NEW_SALARY"].ToString().Trim());
                }
                object oldEffDate = null; object oldPaymentDate = null; object dtLastUpdated = null;
                
                // A blank paid-date box makes every row use today's date, with the time removed by
                // the short-date round trip, and an empty period. The row's own dates are then
                // ignored.
                if (dtpIncrePaidDate.Text.Trim() == String.Empty)
                {
                    oldEffDate = Convert.ToDateTime(DateTime.Now.ToShortDateString());
                    oldPaymentDate = Convert.ToDateTime(DateTime.Now.ToShortDateString());
                    sPeriod = string.Empty;
                }
                else
                {
                    // The period is yyyymm. With project year Y, a row paid in year Y or earlier
                    // gets Y followed by "01". A later row gets its own year and month from
                    // getPeriod. An empty project year leaves the period empty.
                    if (!string.IsNullOrEmpty(sProjectYear))
                    {
                        if (!string.IsNullOrEmpty(dt[iCount]["PAY_EFFECTIVE_DATE"].ToString()))
                        {
                            if (Convert.ToInt16(sProjectYear) >= Convert.ToDateTime(dt[iCount]["PAY_EFFECTIVE_DATE"].ToString()).Year)
                                sPeriod = sProjectYear + "01";
                            else
                                sPeriod = getPeriod(dt[iCount]["PAY_EFFECTIVE_DATE"].ToString().Trim());
                        }
                        else
                        {
                            sPeriod = sProjectYear + "01";
                        }
                    }

                    // An empty PROGRESSION_DATE leaves the effective date unset.
                    if (!string.IsNullOrEmpty(dt[iCount]["PROGRESSION_DATE"].ToString()))
                        oldEffDate = Convert.ToDateTime(dt[iCount]["PROGRESSION_DATE"].ToString().Trim());
                    if (!string.IsNullOrEmpty(dt[iCount]["PAY_EFFECTIVE_DATE"].ToString()))
                        oldPaymentDate = Convert.ToDateTime(dt[iCount]["PAY_EFFECTIVE_DATE"].ToString().Trim());
                }
                string sCostCentre = dt[iCount]["COST_CENTRE"].ToString().Trim();
                string sCategory = dt[iCount]["CATEGORY"].ToString().Trim();
                string sDepartment = dt[iCount]["DEPARTMENT"].ToString().Trim();
                string sCompany = dt[iCount]["COMPANYCODE"].ToString().Trim();
                string sOccupation = dt[iCount]["OCCUPATION"].ToString().Trim();
                string sSection = dt[iCount]["SECTION"].ToString().Trim();
                string sDivision = dt[iCount]["DIVISION"].ToString().Trim();
                double grossWage = 0.00;
                string sGrade = dt[iCount]["GRADE"].ToString().Trim();
                string sJobGrade = dt[iCount]["JOBGRADE"].ToString().Trim();

                // One parameter set is built per row. @EmpStatus is always "0" and @GrossWage is
                // 0.
                Dictionary<string, object> dtParam = new Dictionary<string, object>();
                dtParam.Add("@EmpNo", sEmpNo);
                dtParam.Add("@Period", sPeriod);
                dtParam.Add("@Code", sCode);
                dtParam.Add("@EmpStatus", sEmpStatus);
                dtParam.Add("@NewSalary", dNewSalary);
                dtParam.Add("@OldSalary", dOldSalary);
                dtParam.Add("@IncrementSalary", dIncrementSalary);
                dtParam.Add("@EffectiveDate", oldEffDate);
                dtParam.Add("@PaymentDate", oldPaymentDate);
                dtParam.Add("@CostCentre", sCostCentre);
                dtParam.Add("@Category", sCategory);
                dtParam.Add("@Department", sDepartment);
                dtParam.Add("@Company", sCompany);
                dtParam.Add("@Occupation", sOccupation);
                dtParam.Add("@Section", sSection);
                dtParam.Add("@Division", sDivision);
                dtParam.Add("@GrossWage", grossWage);
                dtParam.Add("@Grade", sGrade);
                dtParam.Add("@JobGrade", sJobGrade);

                // Join, rehire and leaving codes stamp @LastUpdated with the row's CREATION_DATE,
                // or with PAY_EFFECTIVE_DATE when the creation date is empty. All other codes pass
                // DBNull.
                if (sCode == "REJOIN" || sCode == "REHIRED" || sCode == "REHIRE" || sCode == "FJOIN" || sCode == "FSTART")
                {
                    if (string.IsNullOrEmpty(dt[iCount]["CREATION_DATE"].ToString()))
                        dtLastUpdated = Convert.ToDateTime(dt[iCount]["PAY_EFFECTIVE_DATE"].ToString().Trim());
                    else
                        dtLastUpdated = Convert.ToDateTime(dt[iCount]["CREATION_DATE"].ToString().Trim());
                    dtParam.Add("@LastUpdated", dtLastUpdated);
                }
                else if (sCode == "RESIGNED" || sCode == "TERMINATED" || sCode == "PURGE")
                {
                    if (string.IsNullOrEmpty(dt[iCount]["CREATION_DATE"].ToString()))
                        dtLastUpdated = Convert.ToDateTime(dt[iCount]["PAY_EFFECTIVE_DATE"].ToString().Trim());
                    else
                        dtLastUpdated = Convert.ToDateTime(dt[iCount]["CREATION_DATE"].ToString().Trim());
                    dtParam.Add("@LastUpdated", dtLastUpdated);
                }
                else
                {
                    dtLastUpdated = DBNull.Value;
                    dtParam.Add("@LastUpdated", dtLastUpdated);
                }

                // The first failure ends the loop. Rows sent before it are not undone here.
                if (!adtEmp.UpdateEmpServ(ref DbConn, dtParam))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
            }

            // After the loop, a new rehire record whose paid date falls in a year before the
            // current year starts its service record at the current year through IniEmpServ.
            // sEmpNo holds empID only if the loop ran at least once.
            sCode = ddlProgressionCode.SelectedValue.ToUpper().Trim();
            Dictionary<string, object> dtParam1 = new Dictionary<string, object>();
            if ((sCode == "REJOIN" || sCode == "REHIRED" || sCode == "REHIRE"))
            {
                UtilityPayRoll obUtil = new UtilityPayRoll();
                if (btnNew.CommandArgument == "AddNew")
                {
                    if (dtpIncrePaidDate.Text.Trim() != string.Empty && DateTime.Now.Year > Convert.ToDateTime(dtpIncrePaidDate.Text).Year)
                    {
                        dtParam1.Add("EMP_NO", sEmpNo);
                        dtParam1.Add("STARTYEAR", System.DateTime.Now.Year);
                        if (!obUtil.IniEmpServ(ref DbConn, dtParam1))
                        {
                            MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the status-update stored procedure with the employee number, period and resign
        /// date. Any exception, including a resign date that cannot be parsed, is stored in full in
        /// ErrMsg and turned into a false return. Its DbConn parameter hides the page field of the
        /// same name.
        /// </summary>
        public bool GenerateTerReJoinRecord(ref DbConnect DbConn, string sempno, string speriod, string stermination)
        {
            try
            {
                Dictionary<string, object> dtParam = new Dictionary<string, object>();
                dtParam.Add("EMP_NO", sempno);
                dtParam.Add("PERIOD", speriod);
                dtParam.Add("RESIGN_DATE", Convert.ToDateTime(stermination));
                DbConn.ExecuteStoredProcedure("SP_REUPDATE_EMP_STATUS_EMPSERV_TBL_EMPLOYEE", dtParam);

                return true;
            }
            catch (Exception ex)
            {
                DbConn.ErrMsg = ex.ToString();
                return false;
            }
        }

        /// <summary>
        /// Formats a date string as yyyymm, padding the month with a zero, so month 7 gives "07". A
        /// string that cannot be parsed as a date throws.
        /// </summary>
        private string getPeriod(string date)
        {
            int year = Convert.ToDateTime(date).Year;
            int month = Convert.ToDateTime(date).Month;
            string sYear = Convert.ToString(year);
            string sMonth = Convert.ToString(month);
            string sPeriod = sYear + month.ToString().PadLeft(2, '0');
            return sPeriod;
        }


        /// <summary>
        /// Cancel handler. In free-text search mode ("F") it restores a lost empID and name from
        /// ViewState. In other modes it re-enables the employee dropdowns. It then rebinds the grid
        /// and leaves add-new mode.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            if (sShowDropdownList == "F")
            {
                // If no employee number is in ViewState either, a warning is shown and the method
                // returns before the database is opened.
                if (string.IsNullOrEmpty(empID))
                {
                    if (this.ViewState["vsEmpNo"] != null)
                        empID = (string)this.ViewState["vsEmpNo"];
                    else
                    {
                        MsgBoxPayroll(Page, MessageIcon.Warning, "Employee ID not found.");
                        return;
                    }

                    if (this.ViewState["vsEmpName"] != null)
                        empName = this.ViewState["vsEmpName"].ToString();
                    txtEmployeeIDSearch.Text = empID;
                    txtEmployeeSearchName.Text = empName;
                }
            }
            else
            {
                ddlEmployeeID.Enabled = true;
                ddlEmployeeName.Enabled = true;
            }
            OpenDB();
            // Cancelling an add resets CommandArgument and reselects the first row when rows
            // exist. Otherwise the grid is emptied and the controls are set for no data.
            if (btnNew.CommandArgument == "AddNew")
            {
                btnNew.CommandArgument = "";
                if (gvEmpUpdateCareer.Rows.Count > 0)
                {
                    carrierID = Convert.ToInt32(gvEmpUpdateCareer.DataKeys[0].Values[0]);
                    ProgressionGVDataBind(empID);
                    gvEmpUpdateCareer.SelectedIndex = 0;
                    gvEmpUpdateCareer.SelectedRowStyle.CssClass = "GridDefaultSelectedRow";
                    btnEnableDisable(true);
                    ddlEnableDisable(true);
                }
                else
                {
                    gvEmpUpdateCareer.DataSource = null;
                    gvEmpUpdateCareer.DataBind();
                    btnEnableDisableNoData(false);
                }
                btnNew.Enabled = true;
            }
            else
            {
                // Cancelling an edit keeps the row that was being edited when the hidden field
                // names it, and falls back to the first row otherwise.
                if (hfCarrerID.Value != string.Empty)
                    carrierID = Convert.ToInt32(hfCarrerID.Value.Trim(new char[] { ',' }));
                else
                    carrierID = Convert.ToInt32(gvEmpUpdateCareer.DataKeys[0].Values[0]);

                ProgressionGVDataBind(empID);

            }
            // The dirty flag is cleared only when page validation passes.
            if (Page.IsValid)
                SetDirtyOff();
            MoveButtonDisable();
            // Cleared in both branches, so the page always returns to edit mode after a cancel.
            btnNew.CommandArgument = string.Empty;
            CloseDB();
        }
    }
}
