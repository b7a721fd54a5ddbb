/*
 * Lists the inactive-absence settings for a pay cycle and lets the user edit and save each row's
 * pay cycle. Page_Load sends the user to the timeout page when the session tokens are missing,
 * builds the access token and binds the grid on the first request. Save checks every row before
 * saving anything. PreRender then enables or disables the editable column from the user-access
 * table held in the session.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    public partial class N_TerInactiveAbsence : EPayrollBasePage
    {
        BO.AccessToken accesstoken;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Response.Redirect(string) ends the response, so the token code below never runs
            // without a session.
            if (Session["LoginToken"] == null || Session["DbToken"] == null)
                Response.Redirect("/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/timeout.html");

            accesstoken = base.GetAccessToken();
            // Adds the company customisation from the session to the base token before any service
            // call.
            accesstoken.Customize_Company = EPayrollSession.Customize_Company;
            if (!Page.IsPostBack)
            {
                BindGridview();
            }
            LoadValidationDialog(350, false);
        }

        /// <summary>
        /// PreRender runs after the click handlers, so access rules also reach rows rebound by
        /// Cancel.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            UserAccess();
        }

        private void BindGridview()
        {
            List<BO.Inactive> lstinactive = new List<BO.Inactive>();
            SetupService.SetupBALClient black = new SetupService.SetupBALClient();
            lstinactive = black.LoadInactive(accesstoken);

            gvTerAbsence.DataSource = lstinactive;
            gvTerAbsence.DataBind();
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            BindGridview();
        }

        protected void btnSaveAndViewList_Click(object sender, EventArgs e)
        {
            try
            {
                List<BO.Inactive> lstinactive = new List<BO.Inactive>();
                BO.Inactive boinactive;
                // The first blank or non-numeric pay cycle shows an error and returns, so no rows
                // are saved.
                for (int i = 0; i < gvTerAbsence.Rows.Count; i++)
                {
                    boinactive = new BO.Inactive();

                    TextBox txtbox = (TextBox)gvTerAbsence.Rows[i].FindControl("txtPayCycle");

                    if (txtbox.Text.Trim() == string.Empty)
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, "Pay cycle cannot be blank.");
                        return;
                    }

                    short payCycle;
                    // short.TryParse rejects values outside -32768..32767, so "40000" fails. It
                    // allows surrounding spaces and a minus sign, so " 12 " and "-3" pass.
                    if (!short.TryParse(txtbox.Text, out payCycle))
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, "Pay cycle must be a valid number.");
                        return;
                    }

                    boinactive.PAY_PERIOD = (int)payCycle;
                    // Takes the row's first data key as its ID, which must be held as an int.
                    boinactive.ID = (int)gvTerAbsence.DataKeys[i].Values[0];
                    boinactive.Period.Value = Lorrerex.WebUtil.LoginSession.Period;
                    boinactive.Period.sCycle = Lorrerex.WebUtil.LoginSession.Cycle;
                    lstinactive.Add(boinactive);
                }
                SetupService.SetupBALClient blsetup = new SetupService.SetupBALClient();
                blsetup.UpdateInactive(lstinactive, accesstoken);

                MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Update);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void UserAccess()
        {
            DataTable dt = null;
            if ((EPayrollToken)Session["EPayrollToken"] != null)
            {
                dt = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dv = new DataView(dt);
                // Only the access row for node '2020' decides the edit rights.
                dv.RowFilter = "NODE_ID = '2020'";
                // With no session token or no matching access row, column 2 keeps its rendered
                // state.
                if (dv != null && dv.Count > 0)
                {
                    if (dv[0]["ALLOW_EDIT"].ToString() == "T")
                    {
                        // Cells[2] is the third grid column; an ALLOW_EDIT of "T" enables it on
                        // every row.
                        for (int i = 0; i < gvTerAbsence.Rows.Count; i++)
                        {
                            gvTerAbsence.Rows[i].Cells[2].Enabled = true;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < gvTerAbsence.Rows.Count; i++)
                        {
                            gvTerAbsence.Rows[i].Cells[2].Enabled = false;
                            gvTerAbsence.Rows[i].Cells[2].ToolTip = "Access Denied";
                            gvTerAbsence.Rows[i].Cells[2].BackColor = Color.Gray;
                        }
                    }
                }
            }
        }
    }
}
