/*
 * Edits the NSP settings of the profile whose code is held in session under "nspprofilecode". The
 * grid carries a per-allowance NSP flag, and three checkboxes plus a formula list hold the
 * profile-level settings. Every flag is stored as "T" or "F". Save sends the allowance flags and
 * the profile together in one UpdateNSP call, and Cancel reloads everything from the service.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.AllowanceService;
using System.Data;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.PayrollCodeSetup
{
    public class N_NSPSetup : EPayrollBasePage
    {
        /// <summary>
        /// Read from session on every request; stays null when the session key is absent.
        /// </summary>
        string sProfileCode;
        AccessToken accesstoken;
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected ScriptManager ScriptManager;
        protected Panel Panel3;
        protected CheckBox chkOvertime;
        protected CheckBox chkShift;
        protected CheckBox chkRestDay;
        protected Label lblFormula;
        protected DropDownList ddlFormula;
        protected Label Label3;
        protected Label Label4;
        protected Label Label1;
        protected HtmlGenericControl divCodeSetupDetail;
        protected GridView gvNsp;
        protected Button btnSave;
        protected Button btnCancel;
        protected Button btnClose;

        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();
            if (Session["nspprofilecode"] != null)
            {
                sProfileCode = Session["nspprofilecode"].ToString();
            }
            if (!IsPostBack)
            {
                NPSDataBind(sProfileCode);
            }
        }

        /// <summary>
        /// Builds one Allowance per grid row, holding only its NSP flag and the ID data key as
        /// AutoID.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                int retval = 0;
                Allowance objAllowance = null;
                Profile objProfile = new Profile();

                List<Allowance> lstAllowance = new List<Allowance>();

                Lorrerex.eSolution.ePayroll.AllowanceService.AllowanceBALClient allowanceService = new AllowanceService.AllowanceBALClient();
                for (int i = 0; i < gvNsp.Rows.Count; i++)
                {
                    objAllowance = new Allowance();
                    objAllowance.NSP = ((CheckBox)gvNsp.Rows[i].FindControl("chkIsNSP")).Checked ? "T" : "F";
                    objAllowance.AutoID = gvNsp.DataKeys[i].Values["ID"].ToInt();
                    lstAllowance.Add(objAllowance);
                }

                objProfile.otSNP = chkOvertime.Checked ? "T" : "F";
                objProfile.shiftNSP = chkShift.Checked ? "T" : "F";
                objProfile.restNSP = chkRestDay.Checked ? "T" : "F";
                objProfile.nspFormaula.Value = ddlFormula.SelectedValue;
                objProfile.Code = sProfileCode;
                // The success message shows only when the service returns 0; any other value shows
                // nothing.
                retval = allowanceService.UpdateNSP(lstAllowance, objProfile, accesstoken);
                if (retval == 0)
                {
                    JqueryMsgBox(this.Page, true, MsgBoxMessageType.Save, "NSP SETUP", false);
                }
            }
            catch (Exception ex)
            {
                // Exceptions propagate to the caller instead of being shown in a message box.
                throw ex;
            }
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            NPSDataBind(sProfileCode);
        }

        /// <summary>
        /// Loads the allowances and the profile's NSP settings. The profile values read below come
        /// from the allowance object passed by ref to the service.
        /// </summary>
        protected void NPSDataBind(string profilecode)
        {
            Lorrerex.eSolution.ePayroll.AllowanceService.AllowanceBALClient allowanceService = new AllowanceService.AllowanceBALClient();
            Lorrerex.eSolution.ePayroll.BO.Allowance allowance = new Allowance();
            DataTable dt = new DataTable();
            allowance.Period.Year = LoginSession.Year;
            allowance.Profile.Code = profilecode;

            dt = allowanceService.LoadAllowanceByNSPActive(ref allowance, accesstoken).Tables[0];

            // When no rows come back, the grid is not re-bound and keeps whatever it showed
            // before.
            if (dt != null && dt.Rows.Count > 0)
            {
                gvNsp.DataSource = dt;
                gvNsp.DataBind();
            }
            chkOvertime.Checked = (allowance.Profile.otSNP == "T" ? true : false);
            chkShift.Checked = (allowance.Profile.shiftNSP == "T" ? true : false);
            chkRestDay.Checked = (allowance.Profile.restNSP == "T" ? true : false);
            // A formula value missing from the list falls back to selecting "".
            ddlFormula.SelectedValue = ddlFormula.Items.FindByValue(allowance.Profile.nspFormaula.Value) == null ? "" : allowance.Profile.nspFormaula.Value;
        }
    }


    
}
