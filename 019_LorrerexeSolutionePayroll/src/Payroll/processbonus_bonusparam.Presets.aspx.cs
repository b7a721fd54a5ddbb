/*
 * Saves and restores the bonus parameter form through a dictionary kept in Session["dSession"]. It
 * also locks or unlocks the processing buttons from the pay period lock state, builds a one-row
 * placeholder bonus table, filters union codes out of a cached allowance table, and hands record
 * clearing to a routine chosen by country. StorePagePresets and GetPagePresets must use the same
 * keys and value encodings, or a restore will fail. CheckLockPeriod reuses the payroll run adapter
 * cached on the session token and opens its connection before asking for the lock value.
 */
using System;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Collections.Generic;

using Lorrerex.PayrollCore.Connection;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.DbUtil;

using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;

using EO.Web;
using Newtonsoft.Json;
using System.Web.UI.HtmlControls;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class processbonus_bonusparam : EPayrollBasePage
    {
        /// <summary>
        /// Restores the form only when a preset dictionary is in session, and does nothing
        /// otherwise. Each key is read with the indexer, so a key absent from the dictionary throws
        /// KeyNotFoundException. Numeric values are turned back into ints with ToString and
        /// Int32.Parse, because StorePagePresets stores them as boxed ints.
        /// </summary>
        protected void GetPagePresets()
        {
            if (Session["dSession"] != null)
            {
                // The shared dSession field is pointed at the session dictionary, so later code on
                // this request works with the restored presets.
                dSession = (Dictionary<string, object>)Session["dSession"];
                txtBonusCode.Text = dSession["txtBonusCode"].ToString();
                // Dropdowns are restored by position, not by value. The earlier choice only comes
                // back if the items are listed in the same order as when the index was stored.
                ddlBonusMethod.SelectedIndex = Int32.Parse(dSession["ddlBonusMethod"].ToString());
                ddlBonusReportOrder.SelectedIndex = Int32.Parse(dSession["ddlBonusReportOrder"].ToString());
                ddlByPayPeriod.SelectedIndex = Int32.Parse(dSession["ddlByPayPeriod"].ToString());
                txtStartMonth.Text = dSession["txtStartMonth"].ToString();
                txtStartYear.Text = dSession["txtStartYear"].ToString();
                txtEndMonth.Text = dSession["txtEndMonth"].ToString();
                txtEndYear.Text = dSession["txtEndYear"].ToString();
                txtBonusFactor.Text = dSession["txtBonusFactor"].ToString();
                ddlBonusPaymentBy.SelectedIndex = Int32.Parse(dSession["ddlBonusPaymentBy"].ToString());
                txtBonusAmount.Text = dSession["txtBonusAmount"].ToString();
                ddlIncludeNPVP.SelectedIndex = Int32.Parse(dSession["ddlIncludeNPVP"].ToString());
                // Checkbox states are stored as 1 or 0. Any value other than 1 leaves the box
                // unchecked.
                if (Int32.Parse(dSession["chkSeparateUnion"].ToString()) == 1) chkSeparateUnion.Checked = true;
                else chkSeparateUnion.Checked = false;

                txtUnionCode.Text = dSession["txtUnionCode"].ToString();
                ddlPeriodBonusPay.SelectedIndex = Int32.Parse(dSession["ddlPeriodBonusPay"].ToString());
                ddlBonusCalculation.SelectedIndex = Int32.Parse(dSession["ddlBonusCalculation"].ToString());
                ddlServiceMonthCut.SelectedIndex = Int32.Parse(dSession["ddlServiceMonthCut"].ToString());
                ddlContributeFunds.SelectedIndex = Int32.Parse(dSession["ddlContributeFunds"].ToString());
                ddlBatchGroup.SelectedIndex = Int32.Parse(dSession["ddlBatchGroup"].ToString());
                ddlRoundingFormula.SelectedIndex = Int32.Parse(dSession["ddlRoundingFormula"].ToString());
                if (Int32.Parse(dSession["chkExcludeNPL"].ToString()) == 1) chkExcludeNPL.Checked = true;
                else chkExcludeNPL.Checked = false;

                if (Int32.Parse(dSession["chkExcludeSick"].ToString()) == 1) chkExcludeSick.Checked = true;
                else chkExcludeSick.Checked = false;

                if (Int32.Parse(dSession["chkExcludeAnnual"].ToString()) == 1) chkExcludeAnnual.Checked = true;
                else chkExcludeAnnual.Checked = false;

                if (Int32.Parse(dSession["chkExcludeAbsent"].ToString()) == 1) chkExcludeAbsent.Checked = true;
                else chkExcludeAbsent.Checked = false;

                if (Int32.Parse(dSession["chkExcludeHospital"].ToString()) == 1) chkExcludeHospital.Checked = true;
                else chkExcludeHospital.Checked = false;

                if (Int32.Parse(dSession["chkBonusCondition"].ToString()) == 1) chkBonusCondition.Checked = true;
                else chkBonusCondition.Checked = false;

                // The company-specific flags are read only in the same branches that
                // StorePagePresets writes them: TPL restores both flags and TPLM restores only the
                // AWS one. For any other company these checkboxes are not touched.
                if (EPayrollSession.Customize_Company == "TPL")
                {
                    if (Int32.Parse(dSession["chkAwsIndicator"].ToString()) == 1) chkAwsIndicator.Checked = true;
                    else chkAwsIndicator.Checked = false;

                    if (Int32.Parse(dSession["chkAutoRelese"].ToString()) == 1) chkAutoRelese.Checked = true;
                    else chkAutoRelese.Checked = false;
                }
                else if (EPayrollSession.Customize_Company == "TPLM")
                { 
                    if (Int32.Parse(dSession["chkAwsIndicator"].ToString()) == 1) chkAwsIndicator.Checked = true;
                    else chkAwsIndicator.Checked = false;
                }
                if (Int32.Parse(dSession["chkExcludeHiredAfter"].ToString()) == 1) chkExcludeHiredAfter.Checked = true;
                else chkExcludeHiredAfter.Checked = false;

                if (Int32.Parse(dSession["chkExcludeResigned"].ToString()) == 1) chkExcludeResigned.Checked = true;
                else chkExcludeResigned.Checked = false;

                if (Int32.Parse(dSession["chkBonusCPFMax"].ToString()) == 1) chkBonusCPFMax.Checked = true;
                else chkBonusCPFMax.Checked = false;

                txtExcludeHiredAfter.Text = dSession["txtExcludeHiredAfter"].ToString();
                txtExcludeResigned.Text = dSession["txtExcludeResigned"].ToString();

                // Day1 to Day5 map, in order, to the NPL, sick, annual, absent and hospital day
                // boxes. This is the same order StorePagePresets uses when writing them.
                txtExcludeNPLDays.Text = dSession["Day1"].ToString();
                txtExludeSickLeave.Text = dSession["Day2"].ToString();
                txtExlucdeAnnual.Text = dSession["Day3"].ToString();
                txtExcludeAbsent.Text = dSession["Day4"].ToString();
                txtExcludeHospital.Text = dSession["Day5"].ToString();

            }
        }

        /// <summary>
        /// Builds a new dictionary on every call, so earlier presets are replaced as a whole rather
        /// than merged. Add is used on the fresh dictionary, so each key may appear only once;
        /// adding a key a second time would throw ArgumentException.
        /// </summary>
        public void StorePagePresets()
        {
            dSession = new Dictionary<string, object>();
            dSession.Add("txtBonusCode", txtBonusCode.Text);
            // SelectedIndex is stored as an int. It is -1 when nothing is selected, and
            // GetPagePresets would feed that -1 straight back to the dropdown.
            dSession.Add("ddlBonusMethod", ddlBonusMethod.SelectedIndex);
            dSession.Add("ddlBonusReportOrder", ddlBonusReportOrder.SelectedIndex);
            dSession.Add("ddlByPayPeriod", ddlByPayPeriod.SelectedIndex);
            dSession.Add("txtStartMonth", txtStartMonth.Text);
            dSession.Add("txtStartYear", txtStartYear.Text);
            dSession.Add("txtEndMonth", txtEndMonth.Text);
            dSession.Add("txtEndYear", txtEndYear.Text);
            dSession.Add("txtBonusFactor", txtBonusFactor.Text);
            dSession.Add("ddlBonusPaymentBy", ddlBonusPaymentBy.SelectedIndex);
            dSession.Add("txtBonusAmount", txtBonusAmount.Text);
            dSession.Add("ddlIncludeNPVP", ddlIncludeNPVP.SelectedIndex);
            // The boolean is encoded as 1 or 0 to match the Int32.Parse comparison in
            // GetPagePresets.
            if (chkSeparateUnion.Checked) dSession.Add("chkSeparateUnion", 1);
            else dSession.Add("chkSeparateUnion", 0);
            dSession.Add("txtUnionCode", txtUnionCode.Text);
            dSession.Add("ddlPeriodBonusPay", ddlPeriodBonusPay.SelectedIndex);
            dSession.Add("ddlBonusCalculation", ddlBonusCalculation.SelectedIndex);
            dSession.Add("ddlServiceMonthCut", ddlServiceMonthCut.SelectedIndex);
            dSession.Add("ddlContributeFunds", ddlContributeFunds.SelectedIndex);
            dSession.Add("ddlBatchGroup", ddlBatchGroup.SelectedIndex);
            dSession.Add("ddlRoundingFormula", ddlRoundingFormula.SelectedIndex);
            if (chkExcludeNPL.Checked) dSession.Add("chkExcludeNPL", 1);
            else dSession.Add("chkExcludeNPL", 0);
            if (chkExcludeSick.Checked) dSession.Add("chkExcludeSick", 1);
            else dSession.Add("chkExcludeSick", 0);

            if (chkExcludeAnnual.Checked) dSession.Add("chkExcludeAnnual", 1);
            else dSession.Add("chkExcludeAnnual", 0);
            
            if (chkExcludeAbsent.Checked) dSession.Add("chkExcludeAbsent", 1);
            else dSession.Add("chkExcludeAbsent", 0);

            if (chkExcludeHospital.Checked) dSession.Add("chkExcludeHospital", 1);
            else dSession.Add("chkExcludeHospital", 0);

            if (chkBonusCondition.Checked) dSession.Add("chkBonusCondition", 1);
            else dSession.Add("chkBonusCondition", 0);

            // These branches must mirror the ones in GetPagePresets. A key written here but not
            // read there, or read there but not written here, would break the restore.
            if (EPayrollSession.Customize_Company == "TPL")
            {
                if (chkAwsIndicator.Checked) dSession.Add("chkAwsIndicator", 1);
                else dSession.Add("chkAwsIndicator", 0);
                if (chkAutoRelese.Checked) dSession.Add("chkAutoRelese", 1);
                else dSession.Add("chkAutoRelese", 0);
            }
            else if (EPayrollSession.Customize_Company == "TPLM")
            {
                if (chkAwsIndicator.Checked) dSession.Add("chkAwsIndicator", 1);
                else dSession.Add("chkAwsIndicator", 0);
            }
            if (chkExcludeHiredAfter.Checked) dSession.Add("chkExcludeHiredAfter", 1);
            else dSession.Add("chkExcludeHiredAfter", 0);

            if (chkExcludeResigned.Checked) dSession.Add("chkExcludeResigned", 1);
            else dSession.Add("chkExcludeResigned", 0);

            if (chkBonusCPFMax.Checked) dSession.Add("chkBonusCPFMax", 1);
            else dSession.Add("chkBonusCPFMax", 0);

            dSession.Add("txtExcludeHiredAfter", txtExcludeHiredAfter.Text);
            dSession.Add("txtExcludeResigned", txtExcludeResigned.Text);

            // The numbered Day keys keep the same order as the reads in GetPagePresets.
            dSession.Add("Day1", txtExcludeNPLDays.Text);
            dSession.Add("Day2", txtExludeSickLeave.Text);
            dSession.Add("Day3", txtExlucdeAnnual.Text);
            dSession.Add("Day4", txtExcludeAbsent.Text);
            dSession.Add("Day5", txtExcludeHospital.Text);
            // Session keeps a reference to the same dictionary held in the dSession field.
            Session["dSession"] = dSession;
        }

        /// <summary>
        /// Sets the processing buttons and the hidden lock flag from the lock value of the current
        /// period. Each branch also registers a client script that calls DisableBtnColor or
        /// EnableBtnColor.
        /// </summary>
        protected void CheckLockPeriod()
        {
            string lockScript1 = "<script language=JavaScript>\nDisableBtnColor();\n</script>";
            string lockScript2 = "<script language=JavaScript>\nEnableBtnColor();\n</script>";

            // These reads cast the token straight from session, so they need an EPayrollToken to
            // be present there.
            string sCompanyCode = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode;
            string sCountry = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country;

            // Reuses the run adapter cached on the token when there is one, and creates a new one
            // otherwise.
            Run_Obj = (Session["EPayrollToken"] != null && ((EPayrollToken)Session["EPayrollToken"]).Run_Obj != null) ? (PayrollRunAdapter)((EPayrollToken)Session["EPayrollToken"]).Run_Obj : new PayrollRunAdapter();

            // The connection is reopened when the DB object, the CONNECTIONS object or dbConn is
            // missing, or when either connection is not Open. The adapter is then stored back on
            // the token so later requests can reuse the open connection.
            if (!(Run_Obj.DB != null && Run_Obj.CONNECTIONS != null && Run_Obj.DB.dbConn != null && Run_Obj.CONNECTIONS != null && Run_Obj.DB.dbConn.State == ConnectionState.Open && Run_Obj.CONNECTIONS.State == ConnectionState.Open))
            {
                Run_Obj.OpenDB();
                ((EPayrollToken)Session["EPayrollToken"]).Run_Obj = Run_Obj;
            }

            // Any lock value above zero counts as locked. Zero or a negative value takes the
            // unlocked branch.
            if (Run_Obj.GetLockPeriodValue(sCompanyCode, sCountry, PERIOD) > 0)
            {

                // The two HTML buttons are switched with Disabled, while the server button uses
                // Enabled.
                btnBonusProcess.Disabled = true;
                btnTrialRun.Disabled = true;
                btnClearRecord.Enabled = false;

                // When the company code is ALL after trimming and upper-casing, the message shows
                // on every request. For any other company it shows only on first load, so
                // postbacks do not repeat it.
                if (sCompanyCode != null && sCompanyCode.ToUpper().Trim() == "ALL")
                    MsgBox.MsgPrompt(this.Page, "Pay Period is locked!");
                else
                {
                    if (!Page.IsPostBack)
                        MsgBox.MsgPrompt(this.Page, "Pay Period is locked!");
                }

                // Each branch uses its own script key. Registering the same type and key again on
                // one page is ignored.
                Page.ClientScript.RegisterStartupScript(GetType(), "Enabled_Locking", lockScript1);

                // The hidden field passes the lock state to the client: "1" means locked and "0"
                // means unlocked.
                hfLockedPeriod.Value = "1";
            }
            else
            {
                btnBonusProcess.Disabled = false;
                btnTrialRun.Disabled = false;
                btnClearRecord.Enabled = true;

                Page.ClientScript.RegisterStartupScript(GetType(), "Disabled_Locking", lockScript2);

                hfLockedPeriod.Value = "0";
            }
        }

        /// <summary>
        /// Replaces the BonusTable field with a fresh table whose columns are all strings.
        /// </summary>
        protected void InitializeBonusTable()
        {
            //Instantiate DataTable
            BonusTable = new DataTable();

            //Inialize columns to be used            
            BonusTable.Columns.Add("ID", System.Type.GetType("System.String"));
            BonusTable.Columns.Add("CODE", System.Type.GetType("System.String"));
            BonusTable.Columns.Add("YEAR", System.Type.GetType("System.String"));
            BonusTable.Columns.Add("MONTH", System.Type.GetType("System.String"));
            BonusTable.Columns.Add("FACTOR", System.Type.GetType("System.String"));
            BonusTable.Columns.Add("BONUS_PAYMENT", System.Type.GetType("System.String"));
            BonusTable.Columns.Add("BONUS_AMT", System.Type.GetType("System.String"));
            BonusTable.Columns.Add("NPUP", System.Type.GetType("System.String"));
            BonusTable.Columns.Add("BONUS_PERIOD", System.Type.GetType("System.String"));
            BonusTable.Columns.Add("BONUS_CALC_MTH", System.Type.GetType("System.String"));
            BonusTable.Columns.Add("CLDR_PRD_MTH", System.Type.GetType("System.String"));
            BonusTable.Columns.Add("MONTH2", System.Type.GetType("System.String"));
            BonusTable.Columns.Add("YEAR2", System.Type.GetType("System.String"));
            BonusTable.Columns.Add("VARBONUS1", System.Type.GetType("System.String"));
            BonusTable.Columns.Add("VARBONUS2", System.Type.GetType("System.String"));
            BonusTable.Columns.Add("HIRED_BEFORE", System.Type.GetType("System.String"));
            BonusTable.Columns.Add("TERMINATE_AFTER", System.Type.GetType("System.String"));
            BonusTable.Columns.Add("ROUNDING", System.Type.GetType("System.String"));
            BonusTable.Columns.Add("ALLOWNPL", System.Type.GetType("System.String"));
            BonusTable.Columns.Add("CONFIRM_DUE", System.Type.GetType("System.String"));
            BonusTable.Columns.Add("AWS_INDICATOR", System.Type.GetType("System.String"));

            BonusTable.Columns.Add("EXCLUDE_NPL", System.Type.GetType("System.String"));
            BonusTable.Columns.Add("EXCLUDE_ABS", System.Type.GetType("System.String"));
            BonusTable.Columns.Add("EXCLUDE_ANN", System.Type.GetType("System.String"));
            BonusTable.Columns.Add("EXCLUDE_SICK", System.Type.GetType("System.String"));            
            BonusTable.Columns.Add("UNION_TABLE", System.Type.GetType("System.String"));
            BonusTable.Columns.Add("BONUSCODE", System.Type.GetType("System.String"));
            BonusTable.Columns.Add("UNIONCODE", System.Type.GetType("System.String"));

            //Fill up necessary columns
            System.Data.DataRow theRow = BonusTable.NewRow();
            // The single row holds only the ID "-1". Every other column is left as DBNull.
            theRow["ID"] = "-1";
            BonusTable.Rows.Add(theRow);
        }

        /// <summary>
        /// Shows the union popup before searching, so it stays open after the postback even when no
        /// allowance table is cached. If Session["dtAllowances"] is empty, the grid and the count
        /// label keep their previous contents.
        /// </summary>
        protected void btnUnionSearch_Click(object sender, EventArgs e)
        {
            mpeUnionCode.Show();

            if (Session["dtAllowances"] != null)
            {
                DataTable theTable = (DataTable)Session["dtAllowances"];
                // Clone copies only the schema, giving an empty table with the same columns to
                // collect the matches.
                DataTable theTable2 = theTable.Clone();
                DataRow[] theRowList = null;
                // Single quotes are doubled so the search text stays inside the quoted literal of
                // the filter expression. For example, O'Neil becomes O''Neil.
                string searchText = txtUnionSearch.Text.Trim().Replace("'", "''");

                // The search field is chosen by the displayed text of the selected item.
                // DESCRIPTION searches the bracketed DESC column, and any other choice searches
                // ALLOW_CODE. Results are sorted by the searched column.
                if (ddlUnionSearch.SelectedItem.Text == "DESCRIPTION")
                    theRowList = theTable.Select("[DESC] LIKE '%" + searchText + "%'", "[DESC]");
                else
                    theRowList = theTable.Select("ALLOW_CODE LIKE '%" + searchText + "%'", "ALLOW_CODE");

                // ImportRow copies each match into the clone in the sorted order returned by
                // Select.
                foreach (DataRow theRow in theRowList)
                {
                    theTable2.ImportRow(theRow);
                }
                gvUnion.DataSource = theTable2;
                gvUnion.DataBind();
                // For example, three matches give "3 records found!" and no matches give "0 record
                // found!".
                if (theTable2.Rows.Count > 0)
                    lblSearchUnion.Text = theTable2.Rows.Count.ToString() + " records found!";
                else
                    lblSearchUnion.Text = "0 record found!";
            }
        }
        /// <summary>
        /// Picks the clear routine by an exact match on COUNTRY. The three checks are separate ifs,
        /// but a single value can match only one of them. Any other country clears nothing.
        /// </summary>
        protected void btnClearRecord_Click(object sender, EventArgs e)
        {
         
            if (COUNTRY == "SINGAPORE")
            {
                SingaporeClearFunction();
            }
            if (COUNTRY == "INDONESIA")
            {
                IndonesiaClearFunction();
            }
            if (COUNTRY == "MALAYSIA")
            {
                MalaysiaClearFunction();
            }
        }                               
    }
}
