/*
 * Collects the filters for the bank mode checking report: period From and To from drop-down lists,
 * a cycle from a radio list, and an employee-number range typed in or picked from a modal
 * employee-search popup. The search user control's events are re-attached on every request by
 * EmpSearchHandler, and each popup handler re-attaches them again and then shows or hides the
 * modal. btnHidden.Text records which employee box a grid selection should fill. Preview writes
 * every choice into Session and redirects to BankModeCheckReport, which reads those same keys.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Data.OleDb;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Utility;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.UserControls;
using FlexCel.Report;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.AspNet;
using FlexCel.Render;
using AjaxControlToolkit;


namespace Lorrerex.eSolution.ePayroll.TORMENEX
{
    public partial class BankModeCheckingIndex : EPayrollBasePage
    {
        #region "Private variables"
        private PeriodAdapter adpPeriod = new PeriodAdapter();
        private CompanynameAdapter adpCompany = new CompanynameAdapter();
        private EmployeeAdapter adpEmp = new EmployeeAdapter();
        #endregion

        #region "Protected variables"
        protected string strEmpNoFrom = string.Empty;
        protected string strEmpNoTo = string.Empty;
        protected string strPeriodFrom = string.Empty;
        protected string strPeriodTo = string.Empty;
        protected string sUserId = string.Empty;
        #endregion

        #region Page Load Event
        /// <summary>
        /// Description : Page Load Event
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The user id is read from the session token on every request, so btnPreview_OnClick
            // always has it, even on postbacks.
            sUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            // Handlers attached to the search control are not kept between requests, so they are
            // attached again before any postback event runs.
            EmpSearchHandler();

            if (!Page.IsPostBack)
            {
                // Declare find first record
                string sCurrentYear = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year + "01";
                string sCurrentPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.Trim();

                // Include code to DropDownList period
                BindDDLPeriod(ddlPeriodFrom, sCurrentYear); //Change from all period to current year & month
                BindDDLPeriod(ddlPeriodTo, sCurrentPeriod);

                // Call event OpenDB
                OpenDB();

                // Find First Employee Number
                txtEmpNoFrom.Text = adpEmp.GetFirstEmpNo(ref DbConn, false);
                // The range defaults to every employee, from the first to the last employee
                // number.
                txtEmpNoTo.Text = adpEmp.GetLastEmpNo(ref DbConn, false);
                CloseDB();
            }
        }
        #endregion

        #region DropDownList for Period
        /// <summary>
        /// Description : DropDownList for Period
        /// </summary>
        protected void BindDDLPeriod(DropDownList ddl, string sPeriod)
        {
            OpenDB();
            if (!adpPeriod.OpenTablePeriodProfile(ref DbConn, false, "Period", 0))
            {
                return;
            }
            foreach (DataRow dr in DbConn.dbDataSet.Tables["Period"].Rows)
            {
                ListItem item = new ListItem();
                item.Value = dr["PERIOD"].ToString().Trim();
                ddl.Items.Add(item);
            }
            DbConn.dbDataSet.Tables["Period"].Dispose();
            // sPeriod must match one of the loaded PERIOD values, because a DropDownList rejects a
            // selected value that is not in its items.
            ddl.SelectedValue = sPeriod;
            CloseDB();
        }
        #endregion
        
        #region "Button EmpNoFrom Click Event"
        /// <summary>
        /// Description : Button EmpNoFrom Button Event
        /// </summary>
        protected void btnEmpNoFrom_Click(object sender, EventArgs e)
        {
            mpeEmployeeSearch.Show();
            // Marks which textbox the next grid selection fills; grdSearchRowCommand_Click
            // compares this text with "FROM" and "TO".
            btnHidden.Text = "FROM";
        }
        #endregion

        #region "Button EmpNoTo Click Event"
        /// <summary>
        /// Description : Button EmpNoTo Button Event
        /// </summary>
        protected void btnEmpNoTo_Click(object sender, EventArgs e)
        {
            mpeEmployeeSearch.Show();
            btnHidden.Text = "TO";
        }
        #endregion

        #region "Employee Search Button Click Event"
        /// <summary>
        /// Description : Employee Search Button Event
        /// </summary>
        protected void btnempSearch_Click(object sender, System.EventArgs e)
        {
            // Runs the control's own search first, then the page handler that re-attaches events
            // and keeps the modal open.
            EmsDetailSearch.ExternalSearchCall();
            this.btnEmsDetailSearch_Click(sender, e);
            mpeEmployeeSearch.Show();
        }
        #endregion

        #region "Employee Close Button Click Event"
        /// <summary>
        /// Description : Employee Close Button Event
        /// </summary>
        protected void bntSearchClose_Click(object sender, System.EventArgs e)
        {
            EmsDetailSearch.ExternalCloseCall();
            this.btnEmsDetailClose_Click(sender, e);
            mpeEmployeeSearch.Hide();
        }
        #endregion

        #region "Employee Search event handler"
        /// <summary>
        /// Description : Emlployee Search Button Event
        /// </summary>
        private void EmpSearchHandler()
        {
            EmsDetailSearch.HandleButtonSearch(new EventHandler(btnEmsDetailSearch_Click));
            EmsDetailSearch.HandleButtonClose(new EventHandler(btnEmsDetailClose_Click));
            EmsDetailSearch.HandleRowCommand(new GridViewCommandEventHandler(grdSearchRowCommand_Click));
            EmsDetailSearch.HandleSelectedIndexChanged(new EventHandler(ddlCategorizedBy_SelectedIndexChanged));
            EmsDetailSearch.HandleFilterSelectedIndexChanged(new EventHandler(ddlFilterBy_SelectedIndexChanged));
            EmsDetailSearch.HandlerddlPagesSelectedIndexChanged(new EventHandler(ddlPages_SelectedIndexChanged));
            EmsDetailSearch.HandlerPaginate(new CommandEventHandler(Paginate_Handle));
        }

        #endregion

        #region "Paging Page change Event.."
        protected void ddlPages_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.EmpSearchHandler();
            mpeEmployeeSearch.Show();
        }
        #endregion

        #region "Category DropDownList Event"
        protected void ddlCategorizedBy_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.EmpSearchHandler();
            mpeEmployeeSearch.Show();
        }
        #endregion

        #region "DropDownList Event"
        protected void ddlFilterBy_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.EmpSearchHandler();
            mpeEmployeeSearch.Show();
        }
        #endregion
        
        #region "Button Employee Detail Search Event" 
        protected void btnEmsDetailSearch_Click(object sender, System.EventArgs e)
        {
            this.EmpSearchHandler();
            mpeEmployeeSearch.Show();
        }
        #endregion
        
        #region "Button Employee Close Event"
        protected void btnEmsDetailClose_Click(object sender, System.EventArgs e)
        {
            this.EmpSearchHandler();
            mpeEmployeeSearch.Hide();
        }
        #endregion

        #region "Grid RowCommand Event"
        /// <summary>
        /// Fills the employee box chosen earlier through btnHidden, then hides the popup for every
        /// command.
        /// </summary>
        protected void grdSearchRowCommand_Click(object sender, GridViewCommandEventArgs e)
        {
            this.EmpSearchHandler();
            bool iscopy = false;
            if (ViewState["iscopy"] != null)
            {
                // When ViewState holds iscopy as true, the selected number is ignored.
                iscopy = (bool)ViewState["iscopy"];
            }
            if (e.CommandName.ToUpper() == "SELECT")
            {
                string sTempEmpNo = string.Empty;
                // A value in Session["value"] takes precedence over the grid row's command
                // argument.
                if (Session["value"] != null)
                {
                    sTempEmpNo = Session["value"].ToString().Trim();
                }
                else
                {
                    sTempEmpNo = (string)e.CommandArgument;
                }
                if (!iscopy)
                {
                    // An empty number leaves both textboxes unchanged.
                    if (!sTempEmpNo.Equals(string.Empty))
                    {
                        if (btnHidden.Text == "FROM")
                        {
                            txtEmpNoFrom.Text = sTempEmpNo;
                        }
                        if (btnHidden.Text == "TO")
                        {
                            txtEmpNoTo.Text = sTempEmpNo;
                        }
                    }
                }

            }
            mpeEmployeeSearch.Hide();
        }
        #endregion

        #region "Search Pagination Event"
        protected void Paginate_Handle(object sender, System.Web.UI.WebControls.CommandEventArgs e)
        {
            this.EmpSearchHandler();

            mpeEmployeeSearch.Show();
        }
        #endregion
        
        #region btnPreview_OnClick

        protected void btnPreview_OnClick(Object sender, EventArgs e)
        {
            Session["EmpNoFrom"] = txtEmpNoFrom.Text.Trim();
            Session["EmpNoTo"] = txtEmpNoTo.Text.Trim();
            // Period text equals the value, because BindDDLPeriod sets only Value.
            Session["PeriodFrom"] = ddlPeriodFrom.SelectedItem.Text.Trim();
            Session["PeriodTo"] = ddlPeriodTo.SelectedItem.Text.Trim();
            // Cycle stores the radio item's value, while Month stores the same item's display
            // text, which the report shows as its Month value.
            Session["Cycle"] = rbCycle.SelectedValue.Trim();
            Session["Month"] = rbCycle.SelectedItem.Text.Trim();
            Session["UserId"] = sUserId;

            // All seven Session keys must be set before this redirect, because
            // BankModeCheckReport.Page_Load reads each of them without a null check.
            Response.Redirect("BankModeCheckReport.aspx");
        }

        #endregion
    }
}
