/*
 * Edits a matrix of quartile or PDS-percentage wage ranges per occupation and saves it through the
 * setup service. Page_Load checks the session and rebuilds the access token on every request, and
 * on first load fills the wage-type choice and binds the grid for type 5. BindGridview fetches the
 * DataSet for the chosen wage type and scheme, and Amount formats its cells. The save handler
 * reads four tiers of min, mid and max from each grid row and sends them in one call. UserAccess
 * runs in PreRender, after any handler has rebound the grid, so edit rights apply to the rows that
 * are finally rendered.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Web.UI.WebControls.ModalDialog;
using System.Data;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.Solution.Shared.BO.Common;
using Lorrerex.DataUtil;
namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    public partial class N_QuartileSetup : EPayrollBasePage
    {
        /// <summary>
        /// Set from ddlEmploymt on first load and on save, and copied to hidEmpType, but headers
        /// sent to the service always carry "SEQS" instead.
        /// </summary>
        public string EMPLOYMENT_TYPE
        {
            get { return m_EMPLOYMENT_TYPE; }
            set { m_EMPLOYMENT_TYPE = value; }
        }
        private string m_EMPLOYMENT_TYPE = "";
        /// <summary>
        /// Page instances are rebuilt per request, so Page_Load must fill this each time before any
        /// event handler calls the service.
        /// </summary>
        AccessToken accesstoken;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Both session tokens must exist; if either is missing the user is sent to the timeout
            // page under the solution's path.
            if((Session["LoginToken"] == null) || (Session["DbToken"]==null))
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/timeout.html");
            accesstoken = GetAccessToken();
            accesstoken.Customize_Company = EPayrollSession.Customize_Company;
            // Runs on postbacks too, so the active menu link keeps its highlight after partial
            // updates.
            LinkedPress();
            if (!this.IsPostBack)
            {
                // Initial load only; on postback the controls restore their own state and the grid
                // is rebound by the handlers.
                EMPLOYMENT_TYPE = ddlEmploymt.SelectedValue;

                BindWageType();

                rdoWageType.SelectedValue = "1";
                BindGridview(5);
                // Set only here, so the count shows the rows bound on first load and is not
                // refreshed when the wage type or scheme changes.
                lblTotalCount.Text = "Total Record Count:" + gvWageSetup.Rows.Count.ToString();
                hidEmpType.Value = EMPLOYMENT_TYPE;
                LoadValidationDialog(350, false);
            }
        }
        /// <summary>
        /// Takes a control ID from the SalaryPage query string, URL-decoded; if a control with that
        /// ID is found on the page it is marked as the active nav link.
        /// </summary>
        protected void LinkedPress()
        {
            string SalaryPage = "";
            if (Request.QueryString["SalaryPage"] != null)
            {
                SalaryPage = Server.UrlDecode(Request.QueryString["SalaryPage"].ToString());
            }
            HtmlAnchor p = (HtmlAnchor)(Page.FindControl(SalaryPage));
            if (p != null)
                p.Attributes.Add("class", "nav-link active");
        }
        protected void Page_PreRender(object sender, EventArgs e)
        {
            UserAccess();
        }
        /// <summary>
        /// Grid formatting helper: empty or zero becomes "0"; in PDS mode (value "6") the result
        /// has two decimals plus "%", e.g. 12.5 gives "12.50%"; otherwise round 6 gives six
        /// decimals and round 2 gives two, and any other round returns "".
        /// </summary>
        public string Amount(object value, int round)
        {
            string amount = "";
            if (value.ToString() == "" || Convert.ToDouble(value) == 0)
            {
                value = "0";
            }

            if (rdoWageType.SelectedValue == "6")
                amount = string.Format("{0:n2}", Convert.ToDouble(value), 2) + "%";
            else
            {
                if (round == 6)
                { amount = string.Format("{0:n6}", Convert.ToDouble(value), 6); }
                if (round == 2)
                { amount = string.Format("{0:n2}", Convert.ToDouble(value), 2); }
            }
            return amount;
        }
        /// <summary>
        /// The occupation map code chooses the data set: "PDS" for wage type 6, "SAEE" for any
        /// other type, filtered by the chosen scheme.
        /// </summary>
        private void BindGridview(int wagetype)
        {

            DataSet ds = new DataSet();
            SetupService.SetupBALClient service = new SetupService.SetupBALClient();

            WageHeader bo = new WageHeader();
            bo.EMPLOYMENT_TYPE = "SEQS";
            bo.WAGE_TYPE = wagetype;

            if (wagetype == 6)//for PDS percentage
                bo.OccuMap.Code = "PDS";
            else//for Quartiles or others
                bo.OccuMap.Code = "SAEE";

            bo.SCHEME = ddlScheme.SelectedValue;

            ds = service.GetOccupationAndWageMatrix(bo, accesstoken);
            gvWageSetup.DataSource = ds;
            gvWageSetup.DataBind();

        }
        /// <summary>
        /// Rebinding from the service replaces any unsaved text in the grid with the stored values.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            BindGridview(Convert.ToInt16(rdoWageType.SelectedValue));

        }
        protected void btnSaveAndViewList_Click(object sender, EventArgs e)
        {
            try
            {
                // Builds one header per grid row, each with four WageDetails for tiers '1' to '4'.
                List<WageHeader> WageHeaderList = new List<WageHeader>();
                WageHeader tmpHeader = new WageHeader();
                List<WageDetails> tmpDetailsList = new List<WageDetails>();
                WageDetails tmpDetails = new WageDetails();

                EMPLOYMENT_TYPE = ddlEmploymt.SelectedValue;

                //gvWageSetup
                for (int i = 0; i < gvWageSetup.Rows.Count; i++)
                {
                    tmpHeader = new WageHeader();

                    tmpHeader.EMPLOYMENT_TYPE = "SEQS";
                    // The row's occupation code comes from the grid's DataKeys, so the grid must
                    // declare CODE as a data key.
                    tmpHeader.OCCUPATION_CODE = (string)gvWageSetup.DataKeys[i].Values["CODE"];
                    tmpHeader.SCHEME = ddlScheme.SelectedValue;
                    tmpHeader.WAGE_TYPE = Convert.ToInt16(rdoWageType.SelectedValue);

                    TextBox T1Min = (TextBox)gvWageSetup.Rows[i].FindControl("T1Min");
                    TextBox T1Mid = (TextBox)gvWageSetup.Rows[i].FindControl("T1Mid");
                    TextBox T1Max = (TextBox)gvWageSetup.Rows[i].FindControl("T1Max");

                    tmpDetails = new WageDetails();

                    // "%" is stripped because Amount appends it in PDS mode, e.g. "12.50%" parses
                    // as 12.50; an empty or non-numeric box throws a FormatException.
                    tmpDetails.MIN_AMT = Convert.ToDecimal(T1Min.Text.Replace("%", ""));
                    tmpDetails.MID_AMT = Convert.ToDecimal(T1Mid.Text.Replace("%", ""));
                    tmpDetails.MAX_AMT = Convert.ToDecimal(T1Max.Text.Replace("%", ""));
                    tmpDetails.TIER = '1';

                    tmpHeader.DetailList.Add(tmpDetails);

                    TextBox T2Min = (TextBox)gvWageSetup.Rows[i].FindControl("T2Min");
                    TextBox T2Mid = (TextBox)gvWageSetup.Rows[i].FindControl("T2Mid");
                    TextBox T2Max = (TextBox)gvWageSetup.Rows[i].FindControl("T2Max");

                    tmpDetails = new WageDetails();
                    tmpDetails.MIN_AMT = Convert.ToDecimal(T2Min.Text.Replace("%", ""));
                    tmpDetails.MID_AMT = Convert.ToDecimal(T2Mid.Text.Replace("%", ""));
                    tmpDetails.MAX_AMT = Convert.ToDecimal(T2Max.Text.Replace("%", ""));
                    tmpDetails.TIER = '2';

                    tmpHeader.DetailList.Add(tmpDetails);

                    TextBox T3Min = (TextBox)gvWageSetup.Rows[i].FindControl("T3Min");
                    TextBox T3Mid = (TextBox)gvWageSetup.Rows[i].FindControl("T3Mid");
                    TextBox T3Max = (TextBox)gvWageSetup.Rows[i].FindControl("T3Max");

                    tmpDetails = new WageDetails();
                    tmpDetails.MIN_AMT = Convert.ToDecimal(T3Min.Text.Replace("%", ""));
                    tmpDetails.MID_AMT = Convert.ToDecimal(T3Mid.Text.Replace("%", ""));
                    tmpDetails.MAX_AMT = Convert.ToDecimal(T3Max.Text.Replace("%", ""));
                    tmpDetails.TIER = '3';

                    tmpHeader.DetailList.Add(tmpDetails);

                    TextBox T4Min = (TextBox)gvWageSetup.Rows[i].FindControl("T4Min");
                    TextBox T4Mid = (TextBox)gvWageSetup.Rows[i].FindControl("T4Mid");
                    TextBox T4Max = (TextBox)gvWageSetup.Rows[i].FindControl("T4Max");

                    tmpDetails = new WageDetails();
                    tmpDetails.MIN_AMT = Convert.ToDecimal(T4Min.Text.Replace("%", ""));
                    tmpDetails.MID_AMT = Convert.ToDecimal(T4Mid.Text.Replace("%", ""));
                    tmpDetails.MAX_AMT = Convert.ToDecimal(T4Max.Text.Replace("%", ""));
                    tmpDetails.TIER = '4';

                    tmpHeader.DetailList.Add(tmpDetails);

                    WageHeaderList.Add(tmpHeader);
                }

                SetupService.SetupBALClient service = new SetupService.SetupBALClient();

                // A new, unfilled TenureAdjustment is passed along with the list to the save call.
                TenureAdjustment tenure = new TenureAdjustment();

                service.SaveWageSetup(WageHeaderList, tenure, accesstoken);

                // Rebinds so the grid shows the values as the service now holds them before the
                // success message appears.
                BindGridview(Convert.ToInt16(rdoWageType.SelectedValue));

                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, EPayrollBasePage.MsgBoxMessageType.Update);
            }
            catch (Exception ex) { throw ex; }
        }
        /// <summary>
        /// Looks up the access row for node '2790' in the session's user-access table; if there is
        /// no token or no row, the grid is left as bound.
        /// </summary>
        private void UserAccess()
        {
            DataTable dtUserAccess = null;
            if (((EPayrollToken)Session["EPayrollToken"]) != null)
            {
                dtUserAccess = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dv = new DataView(dtUserAccess);
                dv.RowFilter = "NODE_ID = '2790'";
                if (dv != null && dv.Count > 0)
                {
                    // With edit rights only the third cell of each row is enabled; without them
                    // every row is disabled, greyed with an "Access Denied" tooltip, and the save
                    // button is hidden.
                    if (dv[0]["ALLOW_EDIT"].ToString() == "T")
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
                            gvWageSetup.Rows[i].BackColor = System.Drawing.Color.Gray;

                        }
                        btnSaveAndViewList.Visible = false;

                    }

                }
            }


        }
        /// <summary>
        /// A wage-type change rebinds with the new type, which switches between the PDS and
        /// quartile data sets.
        /// </summary>
        protected void rdoWageType_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindGridview(Convert.ToInt16(rdoWageType.SelectedValue));
        }
        /// <summary>
        /// Value "5" is Quartile and "6" is PDS percentage; these values drive BindGridview and the
        /// "%" handling in Amount.
        /// </summary>
        protected void BindWageType()
        {
            rdoWageType.Items.Clear();
            rdoWageType.Items.Add(new ListItem("Quartile", "5"));
            rdoWageType.Items.Add(new ListItem("PDS percentage", "6"));

            rdoWageType.SelectedIndex = 0;
        }
        /// <summary>
        /// Rebinds with the current wage type so the grid matches the newly chosen scheme.
        /// </summary>
        protected void ddlScheme_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindGridview(Convert.ToInt16(rdoWageType.SelectedValue));
        }
    }
}
