/*
 * Edits night-shift-premium settings for the profile code stored in the session. A grid lists the
 * year's allowance codes marked as NSP, and checkboxes plus a formula dropdown hold the profile's
 * overtime, shift and rest-day flags. Every load and save path opens the connection, calls
 * NPSDataBind to refill the grid and controls, and closes it. Save first clears the NSP flag on
 * each unticked allowance, then writes the three flags and the formula for the profile.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.PayrollCodeSetup
{
    public partial class NSPSetup : EPayrollBasePage
    {
        /// <summary>
        /// Created on every request and used by NPSDataBind.
        /// </summary>
        NSPSetupAdapter adtNsp = new NSPSetupAdapter();
        /// <summary>
        /// Filled by reference by GetAllowanceCodeByNSP.
        /// </summary>
        DataTable dt = null;
        string sProfileCode;
        string syear;
        /// <summary>
        /// Result of the most recent adapter call, shared by the save and bind steps.
        /// </summary>
        bool bResult = false;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Both values are read from the session on every request, because fields do not
            // persist between postbacks.
            if (Session["nspprofilecode"] != null)
            {
                sProfileCode = Session["nspprofilecode"].ToString();
            }

            if ((LoginToken)Session["LoginToken"] != null)
            {
                syear = ((LoginToken)Session["LoginToken"]).Year;
            }

            if (!IsPostBack)
            {
                OpenDB();
                NPSDataBind();
                CloseDB();
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            OpenDB();
            SetupAdapter adtSetup = new SetupAdapter();
            CompanyAdapter adtPayPara = new CompanyAdapter();

            int result = 0;
            string AllowCode = string.Empty;
            Dictionary<string, object> SETTable;
            Dictionary<string, object> SETCondition;

            for (int i = 0; i < gvNsp.Rows.Count; i++)
            {
                SETCondition = new Dictionary<string, object>();
                SETTable = new Dictionary<string, object>();

                // The stored ID of the grid row is the key for the allowance update.
                result = Extensions.ToInt(gvNsp.DataKeys[i].Values["ID"]);

                CheckBox chkIsNSP = (CheckBox)gvNsp.Rows[i].FindControl("chkIsNSP");
               
                // Only unticked rows are written, setting IS_NSP to "F"; ticked rows are left as
                // stored.
                if (chkIsNSP.Checked == false)    // if checkbox checked or not
                {
                    SETTable.Add("IS_NSP", "F");
                    SETCondition.Add("ID", result);
                    bResult = adtSetup.UpdateAllowance(ref DbConn, true, SETTable, SETCondition);
                    // The first failed update stops the save, so no profile settings are written
                    // after it.
                    if (!bResult)
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }
                }
            }

            SETTable = new Dictionary<string, object>();
            SETCondition = new Dictionary<string, object>();
            // Each checkbox is saved as "T" or "F", the same values NPSDataBind compares against
            // when loading.
            if (chkOvertime.Checked == true)
            {
                SETTable.Add("OT_NSP", "T");
            }
            else
            {
                SETTable.Add("OT_NSP", "F");
            }
            if (chkShift.Checked == true)
            {
                SETTable.Add("SHF_NSP", "T");
            }
            else
            {
                SETTable.Add("SHF_NSP", "F");
            }
            if (chkRestDay.Checked == true)
            {
                SETTable.Add("REST_NSP", "T");   
            }
            else
            {
                SETTable.Add("REST_NSP", "F");
            }

            SETTable.Add("NSP_FORMULA", ddlFormula.SelectedValue);

            // The update is limited to the profile code read from the session.
            SETCondition.Add("PROFILECODE", sProfileCode);

            bResult = adtPayPara.UpdatePaypara1(ref DbConn, true, SETTable, SETCondition);
            if (!bResult)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
            }
            else
            {
                JqueryMsgBox(this.Page, true, MsgBoxMessageType.Save, "NSP SETUP", false);
                adtSetup = null;
                adtPayPara = null;
                SETTable = null;
                SETCondition = null;

                NPSDataBind();
                CloseDB();
            }
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            OpenDB();
            NPSDataBind();
            CloseDB();
        }

        /// <summary>
        /// Expects the caller to have opened the connection. On an adapter failure it shows the
        /// error, closes the connection itself and returns.
        /// </summary>
        protected void NPSDataBind()
        {
            string isOtLimit = "F";
            string isShiftAllow = "F";
            string isRest = "F";
            // These defaults stay in place if the adapter leaves the ref values unchanged.
            string nspFormula = string.Empty;

            bResult = adtNsp.GetAllowanceCodeByNSP(ref DbConn, syear, ref dt);
            if (!bResult)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            else
            {
                // With no rows the grid is not rebound, so it keeps whatever it showed before.
                if (dt != null && dt.Rows.Count > 0)
                {
                    gvNsp.DataSource = dt;
                    gvNsp.DataBind();
                }
                bResult = adtNsp.GetPayparaProfileCode(ref DbConn, sProfileCode, ref isOtLimit, ref isShiftAllow, ref isRest, ref nspFormula);
                if (!bResult)
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                else
                {
                    // Everything is reset first, so only the flags now returned as "T" remain
                    // ticked.
                    chkOvertime.Checked = false;
                    chkShift.Checked = false;
                    chkRestDay.Checked = false;
                    ddlFormula.SelectedValue = "";

                    if (isOtLimit == "T") chkOvertime.Checked = true;
                    if (isShiftAllow == "T") chkShift.Checked = true;
                    if (isRest == "T") chkRestDay.Checked = true;

                    // The formula is selected only when it is one of the list's values, because
                    // DropDownList throws when SelectedValue names a value it does not contain.
                    if (ddlFormula.Items.FindByValue(nspFormula) != null) ddlFormula.SelectedValue = nspFormula;
                }

            }

        }
    }
}
