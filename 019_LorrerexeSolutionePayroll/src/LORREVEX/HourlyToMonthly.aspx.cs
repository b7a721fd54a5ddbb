/*
 * Edits a wage matrix for employment type HRMT under the selected salary scheme, with one grid row
 * per occupation, plus three tenure tier values. Each request checks the session, builds the
 * access token with the customized company and highlights the tab named in the query string. The
 * first request loads the grid and the tiers. Save reads every row's percentage and wage boxes and
 * the three tier boxes, sends them in one call, then reloads. Edit rights are applied in
 * PreRender, after any handler has reloaded the grid, so rows rebuilt by a handler get the same
 * access treatment as on first load.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;
using Lorrerex.WebUtil;
using System.Drawing;
using Microsoft.SqlServer.Server;
using Lorrerex.DataUtil;
using System.Data.SqlClient;
using System.Data.OleDb;


namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    public partial class HourlyToMonthly : Core.EPayrollBasePage
    {
        #region Members & Properties
        BO.AccessToken accesstoken;

        string m_EMPLOYMENT_TYPE = "";
        public string EMPLOYMENT_TYPE
        {
            get { return this.m_EMPLOYMENT_TYPE; }
            set { this.m_EMPLOYMENT_TYPE = value; }
        }
        #endregion

        #region Events

        #region Page Load
        /// <summary>
        /// Handles the Load event of the Page control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Both session tokens are required. If either is missing, the user is sent to the
            // timeout page, and Response.Redirect ends the response so the rest of Load does not
            // run.
            if (Session["LoginToken"] == null || Session["DbToken"] == null)
                Response.Redirect("/" + DataUtil.PathUtil.GetSolutionName() + "/timeout.html");

            accesstoken = GetAccessToken();
            accesstoken.Customize_Company = EPayrollSession.Customize_Company;

            if (!IsPostBack)
            {
                BindGridview();
                // The count is taken after binding, so it equals the number of occupation rows
                // loaded.
                lblTotalCount.Text = "Total Record Count:" + gvWageSetup.Rows.Count;
                ddlScheme.Enabled = true;
            }
            // Runs on every request, postbacks included, so the active tab style is applied again
            // each time the page renders.
            LinkedPress();
        }
        #endregion

        #region Prerender
        /// <summary>
        /// Handles the PreRender event of the Page control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            // PreRender runs after all postback events, so access rules apply to the grid as it
            // was last bound, including reloads done by Save, Cancel or a scheme change.
            UserAccess();
        }
        #endregion

        #region Formatting
        /// <summary>
        /// Formats a value for display with group separators and either 6 or 2 decimals. Empty or
        /// zero input becomes 0, so a DBNull cell shows as 0.000000 or 0.00. Any round value other
        /// than 6 or 2 returns an empty string. For example, with an en-US culture, 1234.5 with
        /// round 2 gives 1,234.50.
        /// </summary>
        public string Amount(object value, int round)
        {
            string result = "";
            if (value.ToString() == "" || Convert.ToDouble(value) == 0)
            {
                value = "0";
            }
            if (round == 6)
            {
                result = String.Format("{0:n6}", Convert.ToDouble(value), 6);
            }
            if (round == 2)
            {
                result = String.Format("{0:n2}", Convert.ToDouble(value), 2);
            }

            return result;
        }

        #endregion

        #region Bind Gridview
        /// <summary>
        /// Requests the occupation and wage matrix for HRMT and the chosen scheme. Table 0 fills
        /// the grid. The first row of table 1 supplies the tenure adjustment ID and the three tier
        /// values.
        /// </summary>
        private void BindGridview()
        {
            DataSet ds = new DataSet();
            SetupService.SetupBALClient bal = new SetupService.SetupBALClient();
            BO.WageHeader basic = new BO.WageHeader();

            basic.EMPLOYMENT_TYPE = "HRMT";
            basic.SCHEME = ddlScheme.SelectedValue;
            basic.WAGE_TYPE = 0;
            basic.OccuMap.Code = "MRRT"; //hardcoded due to occumap have to select from hr table
            basic.CodeType = "OCU";
            ds = bal.GetOccupationAndWageMatrix(basic, accesstoken);

            if (ds.Tables.Count > 0)
            {
                gvWageSetup.DataSource = ds.Tables[0];
                gvWageSetup.DataBind();

                DataTable dt = ds.Tables[1];
                if (dt != null && dt.Rows.Count > 0)
                {
                    hiddenWageTenureAdj.Value = dt.Rows[0]["ID"].ToString();
                    txtFirstTier.Text = dt.Rows[0]["TIER1"].ToString();
                    txtSecondTier.Text = dt.Rows[0]["TIER2"].ToString();
                    txtThirdTier.Text = dt.Rows[0]["TIER3"].ToString();
                }
                else
                {
                    // With no stored tenure row, ID 0 and the default tiers 1, 2 and 3 are shown.
                    hiddenWageTenureAdj.Value = "0";
                    txtFirstTier.Text = "1";
                    txtSecondTier.Text = "2";
                    txtThirdTier.Text = "3";
                }
            }
        }
        #endregion
        #region Button Cancel Click
        /// <summary>
        /// Handles the Click event of the btnCancel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            BindGridview();
        }
        #endregion

        #region Button Save And View List
        /// <summary>
        /// Handles the Click event of the btnSaveAndViewList control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void btnSaveAndViewList_Click(object sender, EventArgs e)
        {
            try
            {
                List<BO.WageHeader> wageList = new List<BO.WageHeader>();
                BO.WageHeader wageHeaderInfo = new BO.WageHeader();
                List<BO.WageDetails> wageDetailsList = new List<BO.WageDetails>();
                BO.WageDetails wageDetailsInfo = new BO.WageDetails();
                // Each grid row becomes one WageHeader holding a single WageDetails with tier '0'.
                // The occupation code comes from the row's data key, so the grid's DataKeyNames
                // must include CODE.
                for (int i = 0; i < gvWageSetup.Rows.Count; i++)
                {
                    wageHeaderInfo = new BO.WageHeader();
                    wageHeaderInfo.EMPLOYMENT_TYPE = "HRMT";
                    wageHeaderInfo.SCHEME = ddlScheme.SelectedValue;
                    wageHeaderInfo.OCCUPATION_CODE = (string)gvWageSetup.DataKeys[i].Values["CODE"];
                    wageHeaderInfo.WAGE_TYPE = 0;

                    TextBox txtOnePercent = (TextBox)gvWageSetup.Rows[i].FindControl("txtOnePercent");
                    TextBox txtTwoPercent = (TextBox)gvWageSetup.Rows[i].FindControl("txtTwoPercent");
                    TextBox txtThreePercent = (TextBox)gvWageSetup.Rows[i].FindControl("txtThreePercent");
                    TextBox txtWage = (TextBox)gvWageSetup.Rows[i].FindControl("txtWage");

                    wageDetailsInfo = new BO.WageDetails();
                    // A percent sign is removed before parsing, so "12.5%" becomes 12.5. Empty or
                    // non-numeric text throws, and nothing is saved.
                    wageDetailsInfo.MIN_AMT = Convert.ToDecimal(txtOnePercent.Text.Replace("%", ""));
                    wageDetailsInfo.MID_AMT = Convert.ToDecimal(txtTwoPercent.Text.Replace("%", ""));
                    wageDetailsInfo.MAX_AMT = Convert.ToDecimal(txtThreePercent.Text.Replace("%", ""));
                    wageDetailsInfo.WAGE = Convert.ToDecimal(txtWage.Text.Replace("%", ""));
                    wageDetailsInfo.TIER = '0';

                    wageHeaderInfo.DetailList.Add(wageDetailsInfo);
                    wageList.Add(wageHeaderInfo);
                }
                SetupService.SetupBALClient bal = new SetupService.SetupBALClient();
                BO.TenureAdjustment tenureAdj = new BO.TenureAdjustment();
                tenureAdj.SCHEME = ddlScheme.SelectedValue;
                // Tiers are parsed as 16-bit integers. Text that is not a whole number, or that
                // falls outside -32768 to 32767, throws before the service call.
                tenureAdj.TIER1 = Convert.ToInt16(txtFirstTier.Text);
                tenureAdj.TIER2 = Convert.ToInt16(txtSecondTier.Text);
                tenureAdj.TIER3 = Convert.ToInt16(txtThirdTier.Text);

                // When the hidden field is empty, the ID keeps its default value. BindGridview
                // fills the field with the stored ID, or 0 when there is none.
                if (hiddenWageTenureAdj.Value != string.Empty)
                    tenureAdj.ID = Convert.ToInt32(hiddenWageTenureAdj.Value);

                // All rows and the tier values go in one call. Afterwards the page reloads from
                // the service and shows a success message.
                bal.SaveWageSetup(wageList, tenureAdj, accesstoken);

                BindGridview();
                MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Update);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
        #endregion
        #region Linked Link Highlight
        /// <summary>
        /// Treats the SalaryPage query value as a control ID and adds the active class to the
        /// matching anchor, such as one of the tab links. An ID that matches no control leaves the
        /// links unchanged.
        /// </summary>
        protected void LinkedPress()
        {
            string LinkNumber = "";
            if (Request.QueryString["SalaryPage"] != null)
            {
                LinkNumber = Server.UrlDecode(Request.QueryString["SalaryPage"].ToString());
            }

            HtmlAnchor _linkButton = (HtmlAnchor)Page.FindControl(LinkNumber);
            if (_linkButton != null)
                _linkButton.Attributes.Add("class", "nav-link active");
        }
        #endregion

        #region 
        /// <summary>
        /// Filters the session's access table to this page's node. If ALLOW_EDIT is T, the third
        /// cell of each row is enabled. Otherwise every row is disabled, grayed and given an
        /// "Access Denied" tooltip, and the save button is hidden. Without a session token or a
        /// node row, nothing changes.
        /// </summary>
        private void UserAccess()
        {
            DataTable dt = null;

            if (Session["EPayrollToken"] != null)
            {
                dt = ((Lorrerex.eSolution.ePayroll.EPayrollToken)Session["EPayrollToken"]).DtUserAccess;

                DataView drows = new DataView(dt);
                drows.RowFilter = "NODE_ID = '2790'";

                if (drows != null && drows.Count > 0)
                {
                    if (drows[0]["ALLOW_EDIT"].ToString() == "T")
                    {
                        for (int i = 0; i < gvWageSetup.Rows.Count; i++)
                        {
                            gvWageSetup.Rows[i].Cells[2].Enabled = true;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < gvWageSetup.Rows.Count; i++)
                        {
                            gvWageSetup.Rows[i].Enabled = false;
                            gvWageSetup.Rows[i].ToolTip = "Access Denied";
                            gvWageSetup.Rows[i].BackColor = Color.Gray;
                        }
                        btnSaveAndViewList.Visible = false;
                    }                    
                }
            }
        }
        #endregion

        #region Salary Scheme Selected Index Changed
        /// <summary>
        /// Switching the scheme reloads the matrix and the tiers for the new scheme, which drops
        /// any unsaved edits.
        /// </summary>
        protected void ddlScheme_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindGridview();
        }
        #endregion
        #endregion
    }

}
