/*
 * Code-behind for a web form that maps allowance codes to five casual-pay slots (meal, shift, TPI,
 * miscellaneous, other), sets two employer flags and saves them through a service client. On the
 * first request BindDropdown fills the five lists from the year's unique allowance codes, and then
 * LoadData selects the stored values. That order matters because LoadData can only select codes
 * that are already in the lists. Save reads the controls back into a CasualAllowance, sends it
 * with the access token and reloads. The hidden field carries the record ID across postbacks.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.AllowanceService;
using Lorrerex.eSolution.ePayroll.CasualAllowanceService;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data;
using Lorrerex.eSolution.ePayroll.Utility;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.CasualPaySetup
{
    public partial class CasualAllowAndDeduct : EPayrollBasePage
    {
        /// <summary>
        /// Set at the start of every request in Page_Load, before any service call that uses it in
        /// LoadData or btnSave_Click.
        /// </summary>
        AccessToken accesstoken;
        /// <summary>
        /// Page_Loads the specified sender.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();
            var menu = (HtmlAnchor)Master.FindControl("menu_allow");
            menu.Attributes.Add("class", "nav-link active");
            // For any company but one customized value, this clears the CPF row's text on every
            // request. Because that runs before the click handler, Save then sends an empty
            // Cpf_deduct.
            if(EPayrollSession.Customize_Company != "IXDELIO")
            {
                trCpfDeduct.Visible = false;
                txtCompanyCode.Text = string.Empty;
            }
            // Binding only on the first request keeps the user's choices intact through the Save
            // postback.
            if (!IsPostBack)
            {
                BindDropdown();
                LoadData();
               
            }

        }

        /// <summary>
        /// Loads the data.
        /// </summary>
        protected void LoadData()
        {
            try
            {
                CasualAllowanceBALClient ca = new CasualAllowanceBALClient();
                CasualAllowance casual = new CasualAllowance();
                casual = ca.LoadCausalAllowance(accesstoken);
                if (casual != null)
                {

                    // The stored code is trimmed for both the lookup and the assignment; a
                    // code that is not in this year's list falls back to the blank first item, so
                    // saving afterwards clears it.
                    ddlMeal.SelectedValue = ddlMeal.Items.FindByValue(casual.Allow1.Trim()) != null ? casual.Allow1.Trim() : "";
                    ddlShift.SelectedValue = ddlShift.Items.FindByValue(casual.Allow2.Trim()) != null ? casual.Allow2.Trim() : "";
                    ddlTpi.SelectedValue = ddlTpi.Items.FindByValue(casual.Allow3.Trim()) != null ? casual.Allow3.Trim() : "";
                    ddlMisc.SelectedValue = ddlMisc.Items.FindByValue(casual.Allow4.Trim()) != null ? casual.Allow4.Trim() : "";
                    ddlOther.SelectedValue = ddlOther.Items.FindByValue(casual.Allow5.Trim()) != null ? casual.Allow5.Trim() : "";
                    // The flags are stored as 'T' or 'F', and any other stored value leaves the
                    // box unchecked.
                    chkBornByEmployer.Checked = casual.Borned_By_Emp == 'T' ? true : false;
                    chkLumEEEr.Checked = casual.LumEeAndEr == "T" ? true : false;
                    hfID.Value = casual.ID.ToString();

                    txtCompanyCode.Text = casual.Cpf_deduct;
                }
                // A stored "X" marks the lump-sum option as not applicable, so the checkbox and
                // its label are hidden. Save writes "X" back while the box is hidden, so the
                // marker persists.
                if (casual != null && casual.LumEeAndEr == "X")
                {
                    chkLumEEEr.Visible = false;
                    lblLumEeEr.Visible = false;
                }

                // The lump-sum box is editable only when the borne-by-employer box is checked at
                // load time.
                if (!chkBornByEmployer.Checked)
                    chkLumEEEr.Enabled = false;
                else
                    chkLumEEEr.Enabled = true;
            }
            catch (Exception ex)
            {
                // A failure from the service or from control binding is shown in a prompt instead
                // of breaking the page.
                MsgBox.MsgPrompt(this.Page, ex.Message);
            }
        }

        /// <summary>
        /// Binds the dropdown.
        /// </summary>
        protected void BindDropdown()
        {

            Allowance allowance = new Allowance();
            allowance.Period.Year = LoginSession.Year;
            DataTable dt = new DataTable();
            AllowanceBALClient ab = new AllowanceBALClient();
            dt = ab.LoadUniqueAllowanceCodeByYear(allowance, accesstoken).Tables[0];

            if (dt.Rows.Count > 0)
            {
                DataColumn dc = dt.Columns.Add("DESC_CODE");
                // This builds display text from the second column followed by the first in
                // brackets. For example, "Meal" and "M01" become "Meal [M01]".
                dc.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                // The sort is applied to DefaultView, which binding a DataTable uses, so every
                // list is ordered by the second column.
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                ddlMeal.DataSource = dt;
                ddlMeal.DataBind();
                ddlMisc.DataSource = dt;
                ddlMisc.DataBind();
                ddlShift.DataSource = dt;
                ddlShift.DataBind();
                ddlTpi.DataSource = dt;
                ddlTpi.DataBind();
                ddlOther.DataSource = dt;
                ddlOther.DataBind();

                // The blank item is inserted after binding so it stays at the top and lets a slot
                // be left empty. If the year has no codes, the lists stay empty with no blank
                // item.
                ddlMeal.Items.Insert(0, new ListItem("", ""));
                ddlMisc.Items.Insert(0, new ListItem("", ""));
                ddlShift.Items.Insert(0, new ListItem("", ""));
                ddlTpi.Items.Insert(0, new ListItem("", ""));
                ddlOther.Items.Insert(0, new ListItem("", ""));
            }

        }

        /// <summary>
        /// Handles the Click event of the btnSave control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {

                CasualAllowance allowance = new CasualAllowance();
                CasualAllowanceBALClient cc = new CasualAllowanceBALClient();
                allowance.Allow1 = ddlMeal.SelectedValue;
                allowance.Allow2 = ddlShift.SelectedValue;
                allowance.Allow3 = ddlTpi.SelectedValue;
                allowance.Allow4 = ddlMisc.SelectedValue;
                allowance.Allow5 = ddlOther.SelectedValue;
                allowance.Borned_By_Emp = chkBornByEmployer.Checked ? 'T' : 'F';
                allowance.LumEeAndEr = chkLumEEEr.Checked ? "T" : "F";
                // A hidden checkbox overrides the T/F value to keep the not-applicable marker.
                if (!chkLumEEEr.Visible)
                    allowance.LumEeAndEr = "X";
                allowance.Period.sPeriod = LoginSession.Period;
                allowance.Cycle.sCycle = LoginSession.Cycle;
                // With no loaded record the field is empty, and "0" avoids a conversion error and
                // is sent as ID 0.
                if (hfID.Value == string.Empty)
                    hfID.Value = "0";
                allowance.ID = Convert.ToInt32(hfID.Value);
                allowance.Cpf_deduct = txtCompanyCode.Text;
                cc.SaveData(allowance, accesstoken);

                // The reload refreshes hfID and the displayed values from what the service now
                // returns.
                LoadData();
                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message);
            }
        }
    }
}
