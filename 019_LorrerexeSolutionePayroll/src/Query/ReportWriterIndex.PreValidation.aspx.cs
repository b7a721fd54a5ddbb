/*
 * Handles the report writer page's pay-cycle checkboxes and its pre-checks. Cycle selections are
 * saved as a comma-joined list of checkbox captions and restored by text match. Two checks ask
 * ReportEngine whether required columns exist on the report tables, and show a warning if they do
 * not. Choosing the recurring allowance amount type clears and locks the period range and cycle
 * choices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.Query
{
    public partial class ReportWriterIndex : EPayrollBasePage
    {
        private void SetChkCycle(string values, params CheckBox[] chkCycles)
        {
            if (chkCycles == null) return;

            // On a null or empty list, no box is touched, so boxes that are already ticked stay
            // ticked.
            if (string.IsNullOrEmpty(values)) return;

            foreach (CheckBox chk in chkCycles)
            {
                // Contains does a substring test on the whole stored string, not an exact item
                // match, so any caption found inside the text is ticked.
                if (values.Contains(chk.Text)) chk.Checked = true;
            }
        }

        private string GetChkCycle(params CheckBox[] chkCycles)
        {
            string result = string.Empty;
            if (chkCycles == null) return result;

            foreach (CheckBox chk in chkCycles)
            {
                if (chk.Checked) result = result + chk.Text + ",";
            }
            // Drops the trailing comma, e.g. ticked "A" and "B" give "A,B"; with nothing ticked
            // the result stays empty.
            if (!string.IsNullOrEmpty(result)) result = result.Substring(0, result.Length - 1);

            return result;
        }

        private bool PreValidationCheck()
        {
            // Both table names map to the same column, so the check asks for that column on each
            // table.
            Dictionary<string, string> ck = new Dictionary<string, string>();
            ck.Add("REPORTDETAIL", "ALLOWAMT_TYPE");
            ck.Add("REPORTDTL", "ALLOWAMT_TYPE");
            string sCrErr=string.Empty;

            // The connection is opened only around the check and passed by ref; on failure sCrErr
            // carries the message shown to the user.
            OpenDB();
            bool bRes = ReportEngine.AreColumnsExists(ck, ref sCrErr, ref DbConn);
            CloseDB();
            if (!bRes)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, sCrErr.ToString(), false);
                return false;
            }

            return true;
        }

        private bool PreValidationCheckCol()
        {
            Dictionary<string, string> ck = new Dictionary<string, string>();
            ck.Add("REPORTDETAIL", "DisplayHeader");
            ck.Add("REPORTDTL", "DisplayHeader");
            string sCrErr=string.Empty;

            OpenDB();
            bool bRes = ReportEngine.AreColumnsExists(ck, ref sCrErr, ref DbConn);
            CloseDB();
            
            if (!bRes)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, sCrErr.ToString(), false);
                return false;
            }

            return true;
        }

        protected void ddlAllowAmtType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlAllowAmtType.SelectedValue == "RECURRING")
            { 
                // Values are cleared before the controls are disabled, so hidden selections cannot
                // carry over; the else branch re-enables them without restoring anything.
                ddlFEFrom.SelectedValue=""; 
                ddlFETo.SelectedValue="";

                chkMidMonth.Checked = false;
                chkEndMonth.Checked = false;
                chkSpecial.Checked = false;
                chkBonus.Checked = false;
                chkFirst.Checked = false;
                chkSecond.Checked = false;
                chkThird.Checked = false;
                chkFourth.Checked = false;
                chkFifth.Checked = false;

                this.ddlFEFrom.Enabled=false;
                this.ddlFETo.Enabled=false;

                this.pnlCycles.Enabled=false;
            }
            else
            {
                this.ddlFEFrom.Enabled=true;
                this.ddlFETo.Enabled=true;

                this.pnlCycles.Enabled=true;
            }
        }
    }
}
