/*
 * Edits a salary scale, which is a list of salary codes plus a grid of step amounts for the
 * selected code in the year that the login period resolves to. Every request first resolves that
 * year through the leave-set lookup and reads the latest year already stored in the scale table.
 * On first load the page flags a missing scale for the year, binds the codes, selects the first
 * code and fills its grid. Saving checks every amount against the code's salary range before
 * inserting or updating any row. The new-year button copies the rows of the latest stored year
 * into the current year.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.DbUtil;
using Lorrerex.Solution.Shared;
using Lorrerex.eSolution.ePayroll.CodeService;

namespace Lorrerex.eSolution.ePayroll.PayrollCodeSetup
{
    public partial class SalaryScaleSetup : EPayrollBasePage
    {
        /// <summary>
        /// Filled in Page_Load only when a leave year is found, so it stays empty when the
        /// leave-set lookup fails.
        /// </summary>
        String latestRecordYear = String.Empty;
        String leaveYear = String.Empty;

        /// <summary>
        /// Appends "01" to the period, so the period must be a six-digit year and month, and parses
        /// it as the first day of that month. The method also stores the result in the leaveYear
        /// field as well as returning it.
        /// </summary>
        private string GetLeaveYearByLoginPeriod()
        {
            DateTime myDate = DateTime.ParseExact(Lorrerex.WebUtil.LoginSession.Period + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
            LeaveSetDAL dal = new LeaveSetDAL();
            OpenDB();
            leaveYear = dal.LoadDefaultLeaveSetYearByDate(myDate, DbConn);
            CloseDB();
            return leaveYear;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // This runs on postbacks too, so every handler sees the current leave year. An empty
            // result skips all binding and only shows the warning.
            leaveYear = GetLeaveYearByLoginPeriod();
            if (leaveYear == string.Empty)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "LEAVESET data not found for period [" + Lorrerex.WebUtil.LoginSession.Period + "]");
            }
            else
            {
                CodeDAL dal = new CodeDAL();
                OpenDB();
                // Read before NewYearSetup, because NewYearSetup only checks for a missing year
                // when some scale year already exists.
                latestRecordYear = dal.GetLatestYearFromSalaryScale(DbConn);
                CloseDB();
                if (!IsPostBack)
                {
                    NewYearSetup();
                    BindCode();
                    listBoxAllow.SelectedIndex = 0;
                    Bind(leaveYear, listBoxAllow.SelectedValue);
                    if (Session["EPayrollToken"] != null)
                    {

                        DataTable dt = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                        DataView dtview = new DataView(dt);
                        // Only the first matching access row is checked. Edit rights other than
                        // "T" hide the save button, and with no matching row the button stays
                        // visible.
                        dtview.RowFilter = "NODE_ID = '2810'";
                        if (dtview != null && dtview.Count > 0)
                        {

                            if (dtview[0]["ALLOW_EDIT"].ToString() != "T")
                            {
                                btnSave.Visible = false;
                            }
                        }
                    }
                }
            }
        }

        protected void BindCode()
        {
            Code Code = new Code();
            Code.IsActive = 1;
            Code.Category.Code = "SAL";

            BO.AccessToken accessToken = GetAccessToken();
            CodeBALClient codeSvc = new CodeBALClient();

            DataTable dt = codeSvc.LoadCodeandDescriptionbyCategoryandIsActive(Code, accessToken).Tables[0];
            if (dt.Rows.Count > 0)
            {
                // A computed column shows the second column followed by the first in brackets. For
                // example, description "Basic" and code "B01" become "Basic [B01]". The default
                // view is sorted by the description, and binding uses that view. With no rows, the
                // list box is left unbound.
                DataColumn CODEDESCR = dt.Columns.Add("DESC_CODE");
                CODEDESCR.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                listBoxAllow.DataSource = dt;
                listBoxAllow.DataBind();
            }
        }

        private void Bind(String Year, String SalaryCode)
        {
            CodeBALClient codeSvc = new CodeBALClient();
            BO.AccessToken accessToken = GetAccessToken();
            DataTable dt = new DataTable();
            DataSet ds = codeSvc.LoadSalaryScaleByCode(Year, SalaryCode, accessToken);

            if (ds != null && ds.Tables.Count > 0) dt = ds.Tables[0];

            // When the code has no stored scale, 25 placeholder steps numbered 1 to 25 are shown
            // with amount 0 and ID 0, so saving inserts them as new rows.
            if (dt == null || dt.Rows.Count == 0)
            {
                for (int i = 0; i < 25; i++)
                {
                    DataRow dr = dt.NewRow();
                    dr["NYEAR"] = Year;
                    dr["CODE"] = SalaryCode;
                    dr["STEP"] = i + 1;
                    dr["AMOUNT"] = 0;
                    dr["ID"] = 0;
                    dt.Rows.Add(dr);
                }
            }
            gvSalaryScale.DataSource = dt;
            gvSalaryScale.DataBind();

        }
        protected void listBoxAllow_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebinds the grid for the newly selected code and clears the search box.
            Bind(leaveYear, listBoxAllow.SelectedValue);
            txtSearch.Text = string.Empty;
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Acts as the success flag. The grid is rebound and the success message shown only if
            // it is still true after the try block.
            bool isRecordExist = true;
            #region Default
            try
            {
                CodeBALClient codeSvc = new CodeBALClient();
                BO.AccessToken accessToken = GetAccessToken();

                EmployeeService.EmployeeBALClient employeeSvc = new EmployeeService.EmployeeBALClient();

                // Bounds come from the first row of the range result. A blank MINSAL becomes 0 and
                // a blank MAXSAL becomes decimal.MaxValue, so a missing bound places no limit on
                // that side.
                DataTable dtrange = employeeSvc.ValidSalaryRange(listBoxAllow.SelectedValue, null, accessToken).Tables[0];
                decimal MINSAL = string.IsNullOrEmpty(dtrange.Rows[0]["MINSAL"].ToString()) ? 0 : Convert.ToDecimal(dtrange.Rows[0]["MINSAL"]);
                decimal MAXSAL = string.IsNullOrEmpty(dtrange.Rows[0]["MAXSAL"].ToString()) ? decimal.MaxValue : Convert.ToDecimal(dtrange.Rows[0]["MAXSAL"]);

                string salaryError = string.Empty;

                for (int loop = 0; loop < gvSalaryScale.Rows.Count; loop++)
                {
                    String STEP = ((Label)gvSalaryScale.Rows[loop].FindControl("lblStep")).Text.ToString();
                    String codevalue = ((TextBox)gvSalaryScale.Rows[loop].FindControl("txtAmount")).Text;
                    decimal amount = codevalue.Trim() == string.Empty ? 0 : Convert.ToDecimal(codevalue);
                    // Because && binds tighter than ||, zero always passes. For example, with
                    // bounds 1000 and 5000, amounts 0 and 3000 pass and 6000 is listed.
                    // Non-numeric text makes Convert throw, and the catch block reports it.
                    if (amount >= MINSAL && amount <= MAXSAL || amount == 0) { continue; }
                    salaryError = salaryError + "Step " + STEP + " - Amount [" + codevalue + "], ";

                }
                if (salaryError != string.Empty)
                {
                    // All out-of-range steps are reported in one message and nothing is saved,
                    // since validation finishes before any insert or update.
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, salaryError + " must be between [" + MINSAL + "] and [" + MAXSAL + "]");
                    isRecordExist = false;
                    return;
                }

                for (int loop = 0; loop < gvSalaryScale.Rows.Count; loop++)
                {
                    // The grid's data key decides the write: ID 0 inserts and any other ID
                    // updates. A blank key, amount or step defaults to "0".
                    String pkey = gvSalaryScale.DataKeys[loop].Values["ID"].ToString();
                    String codevalue = ((TextBox)gvSalaryScale.Rows[loop].FindControl("txtAmount")).Text;
                    String STEP = ((Label)gvSalaryScale.Rows[loop].FindControl("lblStep")).Text;

                    if (pkey.Trim() == string.Empty) pkey = "0";
                    if (codevalue.Trim() == string.Empty) codevalue = "0";
                    if (STEP.Trim() == string.Empty) STEP = "0";

                    SalaryScale salaryscale = new SalaryScale();
                    
                    salaryscale.ID = Convert.ToInt32(pkey);
                    salaryscale.Amount = Convert.ToDecimal(codevalue);
                    salaryscale.Step = Convert.ToInt32(STEP);
                    salaryscale.Code = listBoxAllow.SelectedValue;
                    // Each row is stored under the leave year together with the session's login
                    // period and cycle.
                    salaryscale.NYear = leaveYear;
                    salaryscale.Period.Value = Lorrerex.WebUtil.LoginSession.Period;
                    salaryscale.Cycle.Code = Lorrerex.WebUtil.LoginSession.Cycle;

                    // Rows are written one call at a time. If a call throws, rows already written
                    // stay saved and the catch block shows the error.
                    if (salaryscale.ID == 0)
                        codeSvc.InsertSalaryScale(salaryscale, accessToken);
                    else
                        codeSvc.UpdateSalaryScale(salaryscale, accessToken);
                }
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message);
                isRecordExist = false;
            }
            #endregion
            if (isRecordExist)
            {
                Bind(leaveYear, listBoxAllow.SelectedValue);
                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
            }
        }


        /// <summary>
        /// Runs only when some scale year exists. It checks SCALETBL for rows whose NYEAR equals
        /// the leave year and sets the hidden field to "F" if none are found. Otherwise the field
        /// keeps its value.
        /// </summary>
        private void NewYearSetup()
        {
            SQLDAL sqlDAL = new SQLDAL();
            OpenDB();
            if (!string.IsNullOrEmpty(latestRecordYear))
            {
                List<Search> searchList = new List<Search>();
                Search search = new Search();
                search.SearchParam = leaveYear;
                search.SearchType = "NYEAR";
                searchList.Add(search);
                bool isSalaryScaleExist = sqlDAL.ValidateRecord("SCALETBL", searchList, DbConn);
                if (!isSalaryScaleExist)
                {
                    hfNewYearSetup.Value = "F";
                }
            }
            CloseDB();
        }

        protected void btnNewYearSetup_Click(object sender, EventArgs e)
        {
            CodeBALClient codeSvc = new CodeBALClient();
            BO.AccessToken accessToken = GetAccessToken();
            DataTable dt = new DataTable();
            // Loads every row of the latest stored year, across all codes, and inserts each one
            // under the leave year with ID 0. Null amounts and steps become 0.
            DataSet ds = codeSvc.LoadSalaryScale(latestRecordYear, accessToken);
            if (ds != null && ds.Tables.Count > 0) dt = ds.Tables[0];
            try
            {
                foreach (DataRow dr in dt.Rows)
                {
                    SalaryScale salaryscale = new SalaryScale();
                    salaryscale.ID = 0;
                    salaryscale.Amount = dr["AMOUNT"] != DBNull.Value ? Convert.ToDecimal(dr["AMOUNT"]) : 0;
                    salaryscale.Step = dr["STEP"] != DBNull.Value ? Convert.ToInt32(dr["STEP"]) : 0;
                    salaryscale.Code = dr["CODE"].ToString().Trim();
                    salaryscale.NYear = leaveYear;
                    salaryscale.Period.Value = Lorrerex.WebUtil.LoginSession.Period;
                    salaryscale.Cycle.Code = Lorrerex.WebUtil.LoginSession.Cycle;

                    codeSvc.InsertSalaryScale(salaryscale, accessToken);
                }
                // Set to "T" only after all inserts succeed. An exception leaves the field
                // unchanged, shows the error, and keeps any rows already inserted.
                hfNewYearSetup.Value = "T";
                Bind(leaveYear, listBoxAllow.SelectedValue);
                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message);
            }
        }

    }
}
