/*
 * Maintains one employee's career progression records on a payroll setup page. The employee comes
 * from ID and name dropdowns or, when sShowDropdownList is "F", from search boxes.
 * ProgressionGVDataBind loads the records into the dtEmpCareer table, binds them to the grid and
 * picks one for LoadCareer to show. LoadCareer copies that row into the form and into hidden
 * fields, which CheckPayrollRecord later compares against to decide whether a change touches
 * processed payroll. New marks the page with the "AddNew" command argument, which both loaders
 * read, and Delete removes the shown record inside a transaction; database work sits between
 * OpenDB and CloseDB.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;
using System.Diagnostics;
using System.Web.UI.HtmlControls;
using System.Security.Principal;
using EO.Web;
using Lorrerex.Web.Misc;

using Class = Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Class;
using Adapter = Lorrerex.eSolution.Adapter;
using Logic = Lorrerex.PayrollCore ;

using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class EMSCareer: EPayrollBasePage
    {

        #region "Functional Declare"

        /// <summary>
        /// Locks or unlocks the employee pickers. The search boxes are toggled only in search mode
        /// ("F"), and the search button, an HTML control, takes the inverted flag through Disabled.
        /// </summary>
        private void ddlEnableDisable(bool enable)
        {
            this.ddlEmployeeID.Enabled = enable;
            this.ddlEmployeeName.Enabled = enable;
            this.lblEmpPayGroup.Enabled = enable;
            if (sShowDropdownList == "F")
            {
                this.txtEmployeeIDSearch.Enabled = enable;
                this.txtEmployeeSearchName.Enabled = enable;
            }
            this.btnEmployeeSearch.Disabled = !enable;
        }


        /// <summary>
        /// Turns New and Delete on or off together; btnNew_Click calls it after
        /// btnEnableDisableNoData, so Delete ends up off while a new record is entered.
        /// </summary>
        private void btnEnableDisable(bool enable)
        {
            btnNew.Enabled = enable;
            btnDelete.Enabled = enable;
        }

        /// <summary>
        /// Save, Cancel and Delete are turned off when the employee has no career rows, and back on
        /// when ProgressionGVDataBind shows one on a later postback.
        /// </summary>
        private void btnEnableDisableNoData(bool enable)
        {
            btnSave.Enabled = enable;
            btnCancel.Enabled = enable;
            btnDelete.Enabled = enable;
        }


        private void CareerFillDateTime()
        {
        }

        /// <summary>
        /// Shows the career record carrierID (a row of the employee's dtEmpCareer, which ProgressionGVDataBind loads;
        /// read here where this request has not loaded it, as for New) on the form, and keeps the values the save
        /// compares against (hidden fields) and the record's key.
        /// </summary>
        private void LoadCareer(int carrierID)
        {
            // The table is read only when this request has not loaded it yet; a failed read shows
            // the database error and leaves the form unchanged.
            if (DbConn.dbDataSet.Tables["dtEmpCareer"] == null && !adtEmp.GetAllProgressionData(ref DbConn, true, "dtEmpCareer", empID, "DESC"))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                return;
            }
            DataRow dr = null;
            // Linear search on CAREERID: rows whose CAREERID is null are skipped, and the first
            // match wins.
            foreach (DataRow row in DbConn.dbDataSet.Tables["dtEmpCareer"].Rows)
            {
                if (row["CAREERID"] != DBNull.Value && Convert.ToInt32(row["CAREERID"]) == carrierID)
                {
                    dr = row;
                    break;
                }
            }
            // An id that is not in the table returns silently, so the form keeps whatever it
            // showed before.
            if (dr == null)
                return;

            // Each list keeps its current selection when the stored code is not one of its items.
            SelectCareerCode(ddlProgressionCode, dr["CODE"]);
            SelectCareerCode(ddlDepartment, dr["DEPARTMENT"]);
            SelectCareerCode(ddlSection, dr["SECTION"]);
            SelectCareerCode(ddlCategory, dr["CATEGORY"]);
            SelectCareerCode(ddlJobGrade, dr["JOBGRADE"]);
            SelectCareerCode(ddlOccupation, dr["OCCUPATION"]);
            SelectCareerCode(ddlAppraisalGrade, dr["GRADE"]);
            SelectCareerCode(ddlCostCenter, dr["COST_CENTRE"]);
            SelectCareerCode(ddlDivisionCode, dr["DIVISION"]);
            SelectCareerCode(ddlClassification, dr["CLASSIFICATION_CODE"]);
            SelectCareerCode(ddlSalaryRange, dr["SALARY_SCALE"]);
            SelectCareerCode(ddlSalaryType, dr["SALTYPE"]);
            SelectCareerCode(ddlCompany, dr["COMPANYCODE"]);

            // Null dates show as empty text; the others use the server culture's short date
            // pattern.
            dtpIncreEffDate.Text = CareerDate(dr["PROGRESSION_DATE"]);
            dtpIncrePaidDate.Text = CareerDate(dr["PAY_EFFECTIVE_DATE"]);
            dtpIncreRevDate.Text = CareerDate(dr["INCRE_REVIEW_DATE"]);
            dtpTransferPromotionRev.Text = CareerDate(dr["NEXT_INCR_DATE"]);

            // Amounts show with two decimals, and a null or blank amount shows as 0.00.
            txtOldSalary.Value = CareerAmount(dr["OLD_SALARY"]);
            txtIncrement.Value = CareerAmount(dr["INCREMENT_AMT"]);
            txtNewSalary.Value = CareerAmount(dr["NEW_SALARY"]);
            if (btnNew.CommandArgument == "AddNew")
            {
                // A new record starts from the salary the shown one ends at, with no increment yet.
                txtOldSalary.Value = txtNewSalary.Value;
                txtIncrement.Value = CareerAmount(DBNull.Value);
            }
            txtSalaryTypePercent.Text = dr["PERCENTAMT"].ToString().Trim();
            txtReason.Text = dr["REASONS"].ToString().Trim();
            txtRemark.Text = dr["REMARKS"].ToString().Trim();

            textMvcIncrementAmount.Value = dr["NVC"].ToString().Trim();
            textMVCAccumAmount.Value = dr["NVCACCUM"].ToString().Trim();
            textMVCIncrePercent.Value = dr["NVCPERCENT"].ToString().Trim();
            textAIncrePercent.Value = dr["AIPERCENT"].ToString().Trim();
            textAIncrementAmount.Value = dr["ANNUALINC"].ToString().Trim();
            textMVCAccumPercent.Value = dr["NVCMAX"].ToString().Trim();

            txtGrossRate.Value = dr["GROSS_PAY"].ToString().Trim();
            txtNewSalaryGr.Value = txtNewSalary.Value;
            txtHolidayEncashment.Value = dr["EXTRA_SALARY1"].ToString().Trim();
            txtAnnualLeaveEncashment.Value = dr["EXTRA_SALARY2"].ToString().Trim();
            // The ten allowance boxes map in order to EXTRA_SALARY3 through EXTRA_SALARY12: index
            // 0 reads EXTRA_SALARY3 and index 9 reads EXTRA_SALARY12.
            HtmlInputText[] allowances = { txtAllow3, txtAllow4, txtAllow5, txtAllow6, txtAllow7, txtAllow8, txtAllow9, txtAllow10, txtAllow11, txtAllow12 };
            for (int i = 0; i < allowances.Length; i++)
                allowances[i].Value = dr["EXTRA_SALARY" + (i + 3)].ToString().Trim();

            // Kept for GetDefaultMVCValue, which looks up this category's percentage through
            // GetKFCMVCValue.
            empCategory = dr["CATEGORY"].ToString().Trim();

            // Snapshot of the shown values. hfIncrement and hfNewSalary are copied after the
            // AddNew adjustment, so for a new record the baseline increment is 0.00.
            // CheckPayrollRecord compares these against the edited form.
            hfCarrerID.Value = carrierID.ToString();
            this.ViewState["carrierID"] = carrierID;
            hfProCode.Value = dr["CODE"].ToString().Trim();
            hfIncrement.Value = txtIncrement.Value;
            hfNewSalary.Value = txtNewSalary.Value;
            hfProgressDate.Value = dtpIncreEffDate.Text;
            hfPayEffDate.Value = dtpIncrePaidDate.Text;
            hfCostCtr.Value = dr["COST_CENTRE"].ToString().Trim();
            hfCategory.Value = dr["CATEGORY"].ToString().Trim();
            hfDepartment.Value = dr["DEPARTMENT"].ToString().Trim();
            hfCompany.Value = dr["COMPANYCODE"].ToString().Trim();
            hidCompany.Value = dr["COMPANYCODE"].ToString().Trim();
            hidResignationCreateDate.Value = CareerDate(dr["CREATION_DATE"]);
        }

        /// <summary>
        /// A DBNull value becomes an empty string here, which matches only a list item whose value
        /// is empty.
        /// </summary>
        private static void SelectCareerCode(DropDownList ddl, object value)
        {
            ListItem item = ddl.Items.FindByValue(value.ToString().Trim());
            if (item != null)
                ddl.SelectedValue = item.Value;
        }

        /// <summary>
        /// Throws when the value is neither DBNull nor convertible to a date.
        /// </summary>
        private static string CareerDate(object value)
        {
            return value == DBNull.Value ? string.Empty : Convert.ToDateTime(value).ToShortDateString();
        }

        private static string CareerAmount(object value)
        {
            return value == DBNull.Value || value.ToString().Trim() == string.Empty ? "0.00" : Convert.ToDouble(value).ToString("0.00");
        }

        /// <summary>
        /// Clears the page's unsaved-changes flag, so that it does not prompt after a save or a move.
        /// </summary>
        public void SetDirtyOff()
        {
            // The script runs in the browser after the page loads and acts only if an element with
            // id BP_bIsDirty exists.
            string script = "";
            script = "var dty=document.getElementById('BP_bIsDirty');\r\n";
            script += "if (dty != null) { dty.value='false';isClean=false; }\r\n";
            ScriptManager.RegisterStartupScript(this.Page, typeof(string), "setdirtyoff", script, true);
        }

        /// <summary>
        /// Enables the first/previous/next/last buttons from the current employee's place in the list.
        /// </summary>
        private void MoveButtonDisable()
        {
            // Dropdown mode reads the place from the ID list. Search mode reads it from ViewState
            // and, when nothing is stored yet, leaves the buttons as they are.
            if (sShowDropdownList != "F")
            {
                intCurIndex = ddlEmployeeID.SelectedIndex;
                intTotalcount = ddlEmployeeID.Items.Count;
            }
            else
            {
                if (ViewState["intCurIndex"] == null)
                    return;
                intCurIndex = (int)ViewState["intCurIndex"];
                intTotalcount = (int)ViewState["intTotalcount"];
            }
            // An index of -1 (nothing selected) counts as the first place, and in search mode an
            // index equal to the count also counts as last. Example: 5 employees at index 4 gives
            // last, so Next and Last are disabled while First and Previous stay enabled.
            bool first = intCurIndex == 0 || intCurIndex == -1;
            bool last = intCurIndex == intTotalcount - 1 || (sShowDropdownList == "F" && intCurIndex == intTotalcount);
            // With a single employee every move button is disabled.
            if (intTotalcount == 1)
                first = last = true;
            btnFirst.Enabled = !first;
            btnFirst.CssClass = first ? "moveFirstBw" : "moveFirst";
            btnPrevious.Enabled = !first;
            btnPrevious.CssClass = first ? "movePreviousBw" : "movePrevious";
            btnLast.Enabled = !last;
            btnLast.CssClass = last ? "moveLastBw" : "moveLast";
            btnNext.Enabled = !last;
            btnNext.CssClass = last ? "moveNextBw" : "moveNext";
        }

        /// <summary>
        /// The first/previous/next/last buttons: the employee at that place of the list whose place
        /// MoveButtonDisable reads (the ID list, or the search mode's sorted dtTemp), shown as choosing him there shows him.
        /// </summary>
        protected void btnFirst_Click(object sender, EventArgs e)
        {
            MoveEmployee("First");
        }

        protected void btnPrevious_Click(object sender, EventArgs e)
        {
            MoveEmployee("Previous");
        }

        protected void btnNext_Click(object sender, EventArgs e)
        {
            MoveEmployee("Next");
        }

        protected void btnLast_Click(object sender, EventArgs e)
        {
            MoveEmployee("Last");
        }

        /// <summary>
        /// The grid's record pick: a click on a row posts back as that row's select (the select column itself is
        /// hidden by HideSelectColumn), and the picked record is shown on the form.
        /// </summary>
        protected void gvEmpUpdateCareer_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Only data rows get the handler; header and footer rows stay unclickable.
            if (e.Row.RowType == DataControlRowType.DataRow)
                e.Row.Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gvEmpUpdateCareer, "Select$" + e.Row.RowIndex.ToString());
        }

        protected void gvEmpUpdateCareer_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Values[0] of the data key is the record's CAREERID. LoadCareer rereads dtEmpCareer
            // when this request has not loaded it, so the connection is opened before it runs.
            OpenDB();
            LoadCareer(Convert.ToInt32(gvEmpUpdateCareer.SelectedDataKey.Values[0]));
            gvEmpUpdateCareer.SelectedRowStyle.CssClass = "GridDefaultSelectedRow";
            CloseDB();
            // Picking another record is not an unsaved change, so the dirty flag is cleared.
            SetDirtyOff();
        }

        /// <summary>
        /// Deletes the career record shown (hfCarrerID), once confirmed (confirmDeleteExt): the processed-payroll
        /// check of its period (CheckPayrollRecord_Delete_New), the delete audit line (AuditTrailDelete), then its
        /// EMP_PROS row; the employee's remaining records are shown again.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            // A restricted user may not delete a record of their own employee number;
            // RestrictedUser has already shown the warning.
            if (!RestrictedUser())
                return;
            // Leading and trailing commas are stripped, so ",42" becomes 42; an empty or
            // comma-only value ends the delete without touching the database.
            if (hfCarrerID.Value.Trim(new char[] { ',' }) == string.Empty)
                return;
            carrierID = Convert.ToInt32(hfCarrerID.Value.Trim(new char[] { ',' }));
            OpenDB();
            // Runs before the transaction against the period of the paid date on the form. It sets
            // bIsProcess and sEffectivePeriod, which the warning after the commit reads; a
            // processed period does not stop the delete.
            CheckPayrollRecord_Delete_New();
            // The audit line and the delete share one transaction, so a failed delete also rolls
            // back the audit line.
            DbConn.TransBegin();
            AuditTrailDelete();
            System.Collections.Generic.Dictionary<string, object> primaryKeyCareer = new System.Collections.Generic.Dictionary<string, object>();
            primaryKeyCareer.Add("CAREERID", carrierID);
            primaryKeyCareer.Add("EMP_NO", empID);
            // Keying on both CAREERID and EMP_NO limits the delete to a record of the current
            // employee.
            if (!adtEmp.DeleteCarrerProgression(ref DbConn, true, primaryKeyCareer))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false);
                DbConn.TransRollback();
                CloseDB();
                return;
            }
            DbConn.TransCommit();
            // The id is cleared before rebinding; ProgressionGVDataBind then picks and shows a
            // record again.
            hfCarrerID.Value = string.Empty;
            ProgressionGVDataBind(empID);
            lblCareerMessage.Text = "DELETE SUCCESSFUL.";
            if (bIsProcess == true)
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "This employee already has payroll transaction for the Progression/Effective date changed, Please go to modify pay record and Save again, Period >= " + sEffectivePeriod, false);
            CloseDB();
            SetDirtyOff();
        }

        /// <summary>
        /// Any move other than First, Previous or Next is treated as Last. Previous from 0 gives -1
        /// and Next from the last index gives the count; callers reject both.
        /// </summary>
        private static int MoveIndex(string move, int index, int count)
        {
            return move == "First" ? 0 : move == "Previous" ? index - 1 : move == "Next" ? index + 1 : count - 1;
        }

        private void MoveEmployee(string move)
        {
            // Dropdown mode moves the ID list's selection and calls its change handler directly,
            // as if the user had picked that employee.
            if (sShowDropdownList != "F")
            {
                int index = MoveIndex(move, ddlEmployeeID.SelectedIndex, ddlEmployeeID.Items.Count);
                if (index < 0 || index >= ddlEmployeeID.Items.Count)
                    return;
                ddlEmployeeID.SelectedIndex = index;
                ddlEmployeeID_SelectedIndexChanged(ddlEmployeeID, EventArgs.Empty);
            }
            else
            {
                // Search mode steps through the result table saved in ViewState and finds the
                // current employee by trimmed EMP_NO. When the employee is not in it, current
                // stays -1: Next goes to row 0, Previous is rejected, and First and Last still
                // work.
                DataTable dt = (DataTable)ViewState["dtTemp"];
                if (dt == null)
                    return;
                int current = -1;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (dt.Rows[i]["EMP_NO"].ToString().Trim() == empID.Trim())
                    {
                        current = i;
                        break;
                    }
                }
                int index = MoveIndex(move, current, dt.Rows.Count);
                if (index < 0 || index >= dt.Rows.Count)
                    return;
                // The new employee number is written into the search box, and the load handler
                // then runs as if the search had been submitted.
                txtEmployeeIDSearch.Text = dt.Rows[index]["EMP_NO"].ToString().Trim();
                btnEmploeeLoadData_Click(txtEmployeeIDSearch, EventArgs.Empty);
            }
        }
        #endregion



        #region "Business Process Section"

        /// <summary>
        /// Picks the career record whose pay applies in the login batch period, read from the
        /// LoginToken in session, and moves the grid selection as it goes.
        /// </summary>
        protected int GetIDLatestPayEffDate()
        {
            string payEffDate = string.Empty;
            int iBatchPeriod = Convert.ToInt32(((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).Period);
            int iBatchYear = Convert.ToInt32(((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).Year);

            int iMonth, iYear;
            DataView dtvCareer = new DataView(DbConn.dbDataSet.Tables["dtEmpCareer"]);
            // CAREERID DESC breaks ties, so of two records with the same pay effective date the
            // higher id is seen first.
            dtvCareer.Sort = "PAY_EFFECTIVE_DATE DESC, CAREERID DESC";

            // Example: batch period 202402 with pay dates 15 Mar 2024 and 10 Jan 2024 skips 202403
            // and returns the record of 202401.
            for (int i = 0; i < dtvCareer.Count; i++)
            {
                payEffDate = dtvCareer[i]["PAY_EFFECTIVE_DATE"].ToString().Trim();
                if (!String.IsNullOrEmpty(payEffDate))
                {
                    iMonth = Convert.ToDateTime(payEffDate).Month;
                    iYear = Convert.ToDateTime(payEffDate).Year;
                    // Builds a year-month number such as 2024 and month 3 giving 202403. It is
                    // compared with the login batch period below.
                    int isPayEffDate = Convert.ToInt32(iYear + iMonth.ToString().PadLeft(2, '0'));
                    // Returns the first row, newest pay effective date first, whose year-month is
                    // not later than the login batch period (yyyyMM).
                    if (iBatchPeriod >= isPayEffDate)
                    {
                        carrierID = Convert.ToInt32(dtvCareer[i]["CAREERID"].ToString());
                        gvEmpUpdateCareer.SelectedIndex = i;
                        gvEmpUpdateCareer.SelectedRowStyle.CssClass = "GridDefaultSelectedRow";
                        return carrierID;
                    }

                }
                // Rows with an empty date, or a year-month after the batch period, still move the grid
                // selection. If nothing matches, the last row is left selected and carrierID keeps
                // its earlier value.
                gvEmpUpdateCareer.SelectedIndex = i;
                gvEmpUpdateCareer.SelectedRowStyle.CssClass = "GridDefaultSelectedRow";
            }
            // Reached only when no row qualifies, so this ViewState entry is written only on that
            // path.
            this.ViewState["cIDLastPayEffDate"] = carrierID;
            return carrierID;
        }

        private void ProgressionGVDataBind(string empID)
        {
            // Unlike LoadCareer, this always rereads the table. On failure the error is shown, the
            // connection is closed and nothing is rebound.
            if (!this.adtEmp.GetAllProgressionData(ref this.DbConn, true, "dtEmpCareer", empID, "DESC"))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                this.CloseDB();
                return;
            }

            DataTable dt1 = this.DbConn.dbDataSet.Tables["dtEmpCareer"];

            // With no rows the grid is emptied and the form cleared, and the method returns before
            // hfCarrerID, the ViewState entries, the employee colouring and IsHideWage are
            // reached.
            if (dt1.Rows.Count <= 0)
            {
                //no row
                gvEmpUpdateCareer.DataSource = null;
                gvEmpUpdateCareer.DataBind();

                this.lblIncrementEffectiveDate.Text = "Hired Date";

                btnEnableDisableNoData(false);
                this.CareerClearData();
                this.lblCarrerMessageError.Text = "No record found.";
              
                return;
            }

            DataView dv1 = new DataView(dt1);

            //convert date to empty to avoid generating bad date message 
            for (int i = 0; i < dv1.Count; i++)
            {
                if (dv1[i]["NEXT_INCR_DATE"].ToString() != null && dv1[i]["NEXT_INCR_DATE"].ToString() != string.Empty)
                {
                    if (Convert.ToDateTime(dv1[i]["NEXT_INCR_DATE"]).ToShortDateString() == "01/01/1900")
                    {
                        dv1[i]["NEXT_INCR_DATE"] = DBNull.Value;
                    }
                }
            }




            this.gvEmpUpdateCareer.DataSource = dv1;
            this.gvEmpUpdateCareer.DataBind();

            // A first load or a new-record postback picks the record through
            // GetIDLatestPayEffDate, and falls back to the first grid row when that gives zero or
            // less.
            if (this.btnNew.CommandArgument == "AddNew" || !Page.IsPostBack)
            {
                if (this.gvEmpUpdateCareer.Rows.Count > 0)
                {
                    carrierID = GetIDLatestPayEffDate();
                    if (carrierID <= 0)
                    {
                        this.gvEmpUpdateCareer.SelectedIndex = 0;
                        carrierID = Convert.ToInt32(gvEmpUpdateCareer.DataKeys[0].Values[0]);
                        this.gvEmpUpdateCareer.SelectedRowStyle.CssClass = "GridDefaultSelectedRow";
                    }
                    this.LoadCareer(carrierID);
                }
                else
                {
                    this.lblCarrerMessageError.Text = "No record found.";
                    btnEnableDisableNoData(false);
                    this.lblIncrementEffectiveDate.Text = "Hired Date";
                    this.CareerClearData();
                    
                }
            }
            else
            {
                // Other postbacks pick the record the same way, then match the chosen id to a grid
                // row to select it and turn Save, Cancel and Delete back on.
                if (this.gvEmpUpdateCareer.Rows.Count > 0)
                {
                    carrierID = GetIDLatestPayEffDate();
                    if (carrierID > 0)
                    {
                        for (int i = 0; i < gvEmpUpdateCareer.Rows.Count; i++)
                        {
                            if (gvEmpUpdateCareer.DataKeys[i]["CAREERID"].ToInt() == carrierID)
                            {
                                gvEmpUpdateCareer.SelectedIndex = i;
                                gvEmpUpdateCareer.SelectedRowStyle.CssClass = "GridDefaultSelectedRow";
                                this.hfCarrerID.Value = carrierID.ToString();
                                break;
                            }
                        }
                    }
                    else if (carrierID <= 0)
                    {
                        carrierID = Convert.ToInt32(gvEmpUpdateCareer.DataKeys[0].Values[0]);
                        gvEmpUpdateCareer.SelectedIndex = 0;
                        gvEmpUpdateCareer.SelectedRowStyle.CssClass = "GridDefaultSelectedRow";
                    }
                    

                    this.LoadCareer(carrierID);
                    this.btnEnableDisableNoData(true);
                }
                else
                {
                    this.gvEmpUpdateCareer.DataSource = null;
                    this.gvEmpUpdateCareer.DataBind();

                    this.btnEnableDisableNoData(false);
                    this.lblIncrementEffectiveDate.Text = "Hired Date";
                    this.CareerClearData();
                }
            }

            //Assign carrier ID to hidden field for calculation
            this.hfCarrerID.Value = carrierID.ToString();
            // The same id is kept across postbacks in ViewState under NewCareerID.
            this.ViewState["NewCareerID"] = carrierID;

            // Search mode remembers the shown employee across postbacks.
            if (this.sShowDropdownList == "F")
            {
                this.ViewState["vsEmpNo"] = empID;
                this.ViewState["vsEmpName"] = empName;
            }

            // A failure here shows the error and closes the connection, yet IsHideWage below still
            // runs.
            if (!this.adtEmsGlobal.SetBgColorEmployeeDatabind(ref DbConn, false, empID, this.ddlEmployeeID, this.ddlEmployeeName, this.sMonth, this.sYear, this.sShowDropdownList, this.txtEmployeeIDSearch, this.txtEmployeeSearchName))
            {
                this.MsgBoxPayroll(this.Page, MessageIcon.Error, this.DbConn.ErrMsg);
                this.CloseDB();
            }

            this.IsHideWage(empID);
        }

        /// <summary>
        /// Resets the form for an employee with no records. Lists go to NONE only where such an
        /// item exists, the company list goes to the employee's company code and the salary type to
        /// M; amounts become 0.00 and dates empty.
        /// </summary>
        private void CareerClearData()
        {
            this.CareerFillDateTime();

            this.ddlProgressionCode.SelectedValue = "";
            if (ddlDepartment.Items.FindByValue("NONE") != null)
                this.ddlDepartment.SelectedValue = "NONE";
            if (ddlCategory.Items.FindByValue("NONE") != null)
                this.ddlCategory.SelectedValue = "NONE";
            if (ddlOccupation.Items.FindByValue("NONE") != null)
                this.ddlOccupation.SelectedValue = "NONE";
            if (ddlCostCenter.Items.FindByValue("NONE") != null)
                this.ddlCostCenter.SelectedValue = "NONE";
            if (ddlCompany.Items.FindByValue(sEmpCompanyCode) != null)
                this.ddlCompany.SelectedValue = sEmpCompanyCode;

            this.txtOldSalary.Value = "0.00".ToString(); 
            this.txtIncrement.Value = "0.00".ToString();
            this.txtNewSalary.Value = "0.00".ToString();

            if (ddlSection.Items.FindByValue("NONE") != null)
                this.ddlSection.SelectedValue = "NONE";
            if (ddlJobGrade.Items.FindByValue("NONE") != null)
                this.ddlJobGrade.SelectedValue = "NONE";
            if (ddlAppraisalGrade.Items.FindByValue("NONE") != null)
                this.ddlAppraisalGrade.SelectedValue = "NONE";
            if (ddlDivisionCode.Items.FindByValue("NONE") != null)
                this.ddlDivisionCode.SelectedValue = "NONE";
            if (ddlSalaryType.Items.FindByValue("M") != null)
                this.ddlSalaryType.SelectedValue = "M";
            if (ddlSalaryRange.Items.FindByValue("NONE") != null)
                this.ddlSalaryRange.SelectedValue = "NONE";

            this.txtReason.Text = string.Empty;
            this.txtRemark.Text = string.Empty;

            this.dtpIncreEffDate.Text = string.Empty;
            this.dtpIncrePaidDate.Text = string.Empty;
            this.dtpIncreRevDate.Text = string.Empty;
            this.dtpTransferPromotionRev.Text = string.Empty;

        }


        #endregion


        #region "Misc Section"

        /// <summary>
        /// Acts only for a real company code (not blank, ALL or NONE) with a country set, and uses
        /// only the first row of tblMvcDefaultValue.
        /// </summary>
        protected void GetDefaultMVCValue()
        {
            try
            {
                string companycode;
                companycode = ddlCompany.SelectedValue.Trim().ToUpper();
                if (companycode != string.Empty && companycode != "ALL" && companycode != "NONE" && this.country != string.Empty)
                {
                    if (!this.adtMvc.GetMVCParam(ref this.DbConn, "tblMvcDefaultValue", ddlCompany.SelectedValue.Trim(), country))
                    {
                        this.MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                        this.CloseDB();
                        return;
                    }


                    if (this.DbConn.dbDataSet.Tables["tblMvcDefaultValue"] != null && this.DbConn.dbDataSet.Tables["tblMvcDefaultValue"].Rows.Count > 0)
                    {
                        this.drDefaultMvc = this.DbConn.dbDataSet.Tables["tblMvcDefaultValue"].Rows[0];

                        if (this.drDefaultMvc != null)
                        {
                            this.smvcscheme = this.drDefaultMvc["MVC"].ToString().Trim();
                            this.smvcmethod = this.drDefaultMvc["CODE9"].ToString().Trim();
                            this.smvcmax = this.drDefaultMvc["NVCCAP"].ToString().Trim();
                            this.smvcround = this.drDefaultMvc["NVCROUND"].ToString().Trim();
                            this.smvcdefault = this.drDefaultMvc["DEF_MVCP"].ToString().Trim();

                            hfMvcMethod.Value = smvcmethod;
                            hfMvcScheme.Value = smvcscheme;
                            hfMvcRound.Value = smvcround;

                            #region TORMENEX Special Method
                            // A scheme of "0" stops here, after the method, scheme and rounding
                            // hidden fields are set.
                            if (this.smvcscheme != "0")
                            {
                                this.bIsKFCMVC = this.GetKFCMVCSetting();
                                // When GetKFCMVCSetting returns true, the category's percentage
                                // replaces both smvcmax and smvcdefault; in this branch those
                                // values are not written to the hidden fields or text boxes.
                                if (this.bIsKFCMVC)
                                {
                                    // With no category, sKFCMVCPercent keeps whatever value it
                                    // already held.
                                    if (!string.IsNullOrEmpty(this.empCategory))
                                    {
                                        this.sKFCMVCPercent = this.GetKFCMVCValue(empCategory);
                                        if (this.sKFCMVCPercent == string.Empty)
                                        {
                                            this.sKFCMVCPercent = this.smvcmax;
                                        }
                                    }
                                    this.smvcmax = this.sKFCMVCPercent;
                                    this.smvcdefault = this.sKFCMVCPercent;
                                }
                                else
                                {
                                    // Otherwise smvcdefault fills textMVCIncrePercent and smvcmax
                                    // fills textMVCAccumPercent, with the same values in the
                                    // hidden fields.
                                    hfMvcScheme.Value = smvcscheme;
                                    hfMvcIncPercent.Value = smvcdefault;
                                    hfMvcAccumPercent.Value = smvcmax;

                                    textMVCIncrePercent.Value = smvcdefault;
                                    textMVCAccumPercent.Value = smvcmax;
                                }

                            }
                            #endregion

                        }
                    }


                }

            }
            catch (Exception e)
            {
                // Any failure closes the connection and is rethrown as a new Exception carrying
                // only the original message.
                this.CloseDB();
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// GetKFCMVCSetting treats a null or empty profilecode as no profile and skips its checks.
        /// </summary>
        protected void GetProfileCode()
        {
            //to get profile code for company
            this.profilecode = this.adtComp.GetProfileByCompanyCountry(ref this.DbConn, false, ddlCompany.SelectedValue, this.country);
        }


        /// <summary>
        /// Returns true only when a tenure row (CODETYPE 'T') has MVC_AMT "1" and MVC_CODE equal to
        /// the employee's tenure service. Every other path returns bIsKFCMVC as it already stood,
        /// since the method never sets it to false. It also builds dvKFCMVCCategory, which
        /// GetKFCMVCValue reads.
        /// </summary>
        protected bool GetKFCMVCSetting()
        {
            this.GetProfileCode();
            if (!string.IsNullOrEmpty(this.profilecode)) //KFCMVC Category
            {
                if (!this.adtGKFC.OpenTablePayparTORMENEXByProfileCode(ref this.DbConn, false, "sTblMVcSetting", this.profilecode))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    this.CloseDB();
                    return this.bIsKFCMVC;
                }

                this.dtTORMENEXMvc = this.DbConn.dbDataSet.Tables["sTblMVcSetting"];
                this.dvKFCMVCCategory = new DataView(this.dtTORMENEXMvc);
                this.dvKFCMVCCategory.RowFilter = "CODETYPE = 'C'";

                this.dvTORMENEXTenureService = new DataView(this.dtTORMENEXMvc);
                this.dvTORMENEXTenureService.RowFilter = "CODETYPE = 'T'";

                //check for tenure service
                if (!string.IsNullOrEmpty(this.empID))
                {
                    // Tenure service is looked up only when an employee number is set; otherwise
                    // empTenureService keeps its earlier value.
                    this.empTenureService = this.adtGKFC.GetTenureService(ref this.DbConn, this.empID).Trim();
                }

                if (!string.IsNullOrEmpty(this.empTenureService))
                {
                    for (int j = 0; j < this.dvTORMENEXTenureService.Count; j++)
                    {
                        string tenureAmt = this.dvTORMENEXTenureService[j]["MVC_AMT"].ToString().Trim();
                        string tenureCode = this.dvTORMENEXTenureService[j]["MVC_CODE"].ToString().Trim();
                        // Example: a tenure row with MVC_CODE "A" and MVC_AMT "1" matches an
                        // employee whose tenure service is "A"; the same row with MVC_AMT "0" does
                        // not.
                        if ((tenureAmt == "1") && (this.empTenureService == tenureCode))
                        {
                            this.bIsKFCMVC = true;
                            return this.bIsKFCMVC;
                        }
                    }
                }

                return this.bIsKFCMVC;
            }

            return this.bIsKFCMVC;
        }

        /// <summary>
        /// Returns MVC_AMT of the first category row (CODETYPE 'C') whose MVC_CODE equals the
        /// category exactly, also storing it in sKFCMVCPercent. With no match, the previous
        /// sKFCMVCPercent is returned unchanged.
        /// </summary>
        protected string GetKFCMVCValue(string category)
        {
            for (int i = 0; i < this.dvKFCMVCCategory.Count; i++)
            {
                string amtValue = this.dvKFCMVCCategory[i]["MVC_AMT"].ToString().Trim();
                string cateCode = this.dvKFCMVCCategory[i]["MVC_CODE"].ToString().Trim();
                if (category == cateCode)
                {
                    return this.sKFCMVCPercent = amtValue;
                }
            }

            return this.sKFCMVCPercent;
        }
        #endregion
        
        #region "WebForm Event Section"

        protected void btnNew_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser())
            {
                return;
            }
            this.OpenDB();

            // The AddNew argument makes LoadCareer carry the new salary into the old one, and
            // makes ProgressionGVDataBind pick a record again on its next bind.
            this.btnNew.CommandArgument = "AddNew";
            this.ViewState["AddNew"] = "YES";

            // Order matters: Save, Cancel and Delete go on, then New and Delete go off, leaving
            // Save and Cancel enabled.
            this.btnEnableDisableNoData(true);
            this.btnEnableDisable(false);

            // In search mode only the search inputs are locked. In dropdown mode ddlEnableDisable
            // locks the lists, the pay group label and the search button.
            if (this.sShowDropdownList == "F")
            {
                this.txtEmployeeIDSearch.Enabled = false;
                this.txtEmployeeSearchName.Enabled = false;
                this.btnEmployeeSearch.Disabled = true;
            }
            else
            {
                ddlEnableDisable(false);
            }
            

            // The first grid row supplies the starting values: LoadCareer fills the form from it,
            // turns its new salary into the old salary, zeroes the increment, and sets hfCarrerID
            // to that row's id.
            this.gvEmpUpdateCareer.SelectedIndex = -1;
            if (this.gvEmpUpdateCareer.Rows.Count > 0)
            {
                this.carrierID = Convert.ToInt32(this.gvEmpUpdateCareer.DataKeys[0].Values[0]);
                this.LoadCareer(carrierID);

                this.txtRemark.Text = "";
                this.txtReason.Text = "";
            }

            // When NONE is an item, the hidden progression values copied by LoadCareer are cleared
            // as well. When it is not, the setter throws before that and the catch selects the
            // empty value instead.
            try
            {
                this.ddlProgressionCode.SelectedValue = "NONE";
                ddlProgressionCode.Enabled = true;
                hfProCode.Value = "";
                hfEffectiveDate.Value = "";
                hfProCodeOld.Value = "";
            }
            catch
            {
                this.ddlProgressionCode.SelectedValue = "";
            }

            ScriptManager scriptManger1 = (ScriptManager)Master.FindControl("ScriptManager1");
            scriptManger1.SetFocus(this.ddlProgressionCode.ClientID);

            // Both dates default to today in the server's short date pattern.
            this.dtpIncreEffDate.Text = DateTime.Now.ToShortDateString();
            this.dtpIncrePaidDate.Text = DateTime.Now.ToShortDateString();
            UserAccess();
            // The old salary is editable only when the employee has no record to carry it from.
            if (gvEmpUpdateCareer.Rows.Count == 0)
            {
                this.txtOldSalary.Disabled = false;
            }
            MoveButtonDisable();
            inputGenerateHiredDate.Disabled = false;
            inputGenerateHiredDate.Checked = false;
            this.CloseDB();
        }

        /// <summary>
        /// Returns false after a warning only for a restricted user ("Y") working on their own
        /// employee record; every other case returns true, and the callers stop on false.
        /// </summary>
        protected bool RestrictedUser()
        {
            // Compares the profile employee number with empID, both trimmed and upper-cased, so
            // letter case does not affect the match.
            if(EPayrollSession.sIsResUser== "Y" && EPayrollSession.ProfileEmpNo.ToString().Trim().ToUpper()==empID.ToString().Trim().ToUpper())
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Modify Record is denied by access control.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Queries processed payroll only when the form differs from the snapshot LoadCareer took.
        /// The method returns nothing, so the outcome lands in bIsProcess and sProcessedPeriod.
        /// </summary>
        protected void CheckPayrollRecord()
        {
            Adapter.EmployeeAdapter eAdpt = new Adapter.EmployeeAdapter();
            // sEffectivePeriod comes from the paid date on the form through getPeriod.
            sEffectivePeriod = getPeriod(dtpIncrePaidDate.Text);

            // Codes are compared trimmed and case-insensitively, while amounts and dates are
            // compared as exact text: a snapshot of "1000.00" against an edited "1000" counts as a
            // change.
            if (this.hfCostCtr.Value.Trim().ToUpper() != ddlCostCenter.SelectedValue.ToUpper() ||
                this.hfCategory.Value.Trim().ToUpper() != ddlCategory.SelectedValue.ToUpper() ||
                this.hfDepartment.Value.Trim().ToUpper() != ddlDepartment.SelectedValue.ToUpper() ||
                this.hfCompany.Value.Trim().ToUpper() != ddlCompany.SelectedValue.ToUpper() ||
                this.hfIncrement.Value.Trim() != txtIncrement.Value.Trim() ||
                this.hfNewSalary.Value.Trim() != txtNewSalary.Value.Trim() ||
                 hfProgressDate.Value != dtpIncreEffDate.Text ||
                 hfPayEffDate.Value != dtpIncrePaidDate.Text)
            {
                if (!eAdpt.CheckProcessRecord(ref this.DbConn, this.empID, this.sEffectivePeriod, ref this.bIsProcess, ref this.sProcessedPeriod))//Check Process Record
                {
                    this.MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    this.CloseDB();
                    return;
                }
            }
        }

        /// <summary>
        /// Runs the same processed-payroll query as CheckPayrollRecord but without the change
        /// check, as Delete needs. A failed query shows the error and closes the connection.
        /// </summary>
        protected void CheckPayrollRecord_Delete_New()
        {
            Adapter.EmployeeAdapter eAdpt = new Adapter.EmployeeAdapter();
            sEffectivePeriod = getPeriod(dtpIncrePaidDate.Text);

            if (!eAdpt.CheckProcessRecord(ref this.DbConn, this.empID, this.sEffectivePeriod, ref this.bIsProcess, ref this.sProcessedPeriod))//Check Process Record
            {
                this.MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                this.CloseDB();
                return;
            }
        }

        #endregion
    }
}
