/*
 * Lists the login year's allowances with a checkbox each, which marks whether the allowance is
 * used for casual pay. Save collects the IDs of checked rows, sends them with the login period to
 * the casual allowance service, then reloads the grid to show the stored state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.PayrollCodeSetup
{
    public class CasualAllowanceMasterSetup : EPayrollBasePage
    {
        /// <summary>
        /// Fetched again on every request and in btnSave_Click; loading the grid uses the
        /// AccessTokenDB form instead.
        /// </summary>
        AccessToken accesstoken;
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected UpdatePanel upEmsDetails;
        protected HtmlTable tblNew;
        protected Button btnSave;
        protected Label lblTotalCount;
        protected HtmlTable tbltitle;
        protected Label gvblbCPF;
        protected GridView gvAllowDeducCode;

        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();
            if (!IsPostBack)
            {
                BindGridview();
            }
        }

        /// <summary>
        /// Loads the grid from LoadAllowanceWithCasual for the login year, then closes the service
        /// client.
        /// </summary>
        private void BindGridview()
        {
            Lorrerex.eSolution.ePayroll.BO.Period e = new BO.Period();
            e.Year = LoginSession.Year;
            Lorrerex.eSolution.ePayroll.CasualAllowanceService.CasualAllowanceBALClient eservice = new CasualAllowanceService.CasualAllowanceBALClient();

            Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstokendb = new AccessTokenDB();
            accesstokendb = GetAccessTokenDB();

            DataSet ds = eservice.LoadAllowanceWithCasual(e, accesstokendb);
            gvAllowDeducCode.DataSource = ds;            
            gvAllowDeducCode.DataBind();
            accesstokendb = null;
            eservice.Close();

        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();

            List<int> lstIDs = new List<int>();

            #region Retrieve values from Grid View

            // Only checked rows add their ID. Unchecked rows are left out, and an empty list is
            // still sent.
            for (int i = 0; i < gvAllowDeducCode.Rows.Count; i++)
            {
                CheckBox chkIsUsed = (CheckBox)gvAllowDeducCode.Rows[i].FindControl("chkIsUsed");
                int id = Convert.ToInt32(gvAllowDeducCode.DataKeys[i].Values["ID"]);

                if (chkIsUsed.Checked == true)
                {
                    lstIDs.Add(id);
                }

            }
            #endregion
            // The save carries both period and year, while the load uses only the year.
            Lorrerex.eSolution.ePayroll.BO.Period period = new BO.Period();
            period.Value = LoginSession.Period;
            period.Year = LoginSession.Year;

            Lorrerex.eSolution.ePayroll.CasualAllowanceService.CasualAllowanceBALClient eservice = new CasualAllowanceService.CasualAllowanceBALClient();
            eservice.SaveAllowanceCasualID(lstIDs, period, accesstoken);
            eservice.Close();
            // Re-binds so the checkboxes reflect what the service stored.
            BindGridview();
            MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, MsgBoxMessageType.Save);
        }
    }
}
