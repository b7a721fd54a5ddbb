/*
 * Lets a user split one employee's payroll cost for a period across cost centre and department
 * pairs by percentage, and store that split. GridAllocate is the working copy: the add, remove and
 * employee-load handlers rebuild it, either from its own rows or from the database table
 * CostcentrebyEmpPeriod. Saving checks that the percentages total 100, deletes the stored rows for
 * the employee and period, then inserts one row per grid line. When the query string carries
 * IsChangeCostCtrl=T, the employee, period, cost centre and department come from session and
 * saving goes through a confirmation dialog. Other dialogs copy one employee's allocation to a
 * range of periods, and pass a print range to a report page through session.
 */
#region Namespace
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EO.Web;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using AjaxControlToolkit;
#endregion

namespace Lorrerex.eSolution.ePayroll.TORMENEX
{
    public partial class CostCentreAllocation : EPayrollBasePage
    {
        /// <summary>
        /// Shared by every handler in a single request. BindDDLPeriod uses adpPeriod, and the grid
        /// load, delete, insert and allocate calls use adpSetup.
        /// </summary>
        private PeriodAdapter adpPeriod = new PeriodAdapter();
        private SetupAdapter adpSetup = new SetupAdapter();
        private EmployeeAdapter adpEmp = new EmployeeAdapter();
        /// <summary>
        /// Holds the login period used as the default selection, except in IsChangeCostCtrl mode,
        /// where Page_Load replaces it with Session["period"].
        /// </summary>
        protected string sPeriod = String.Empty;
        protected  string sUserId = string.Empty;

        /// <summary>
        /// Page fields start empty on every request, so this flag and the four values below hold
        /// data only after Page_Load reads the query string and session on that request.
        /// </summary>
        private string IsChangeCostCtrl = string.Empty;
        private string costcenter = string.Empty;
        private string dept = string.Empty;
        private string empname = string.Empty;
        private string empno = string.Empty;


        #region void Page_Load(object sender, EventArgs e)
        protected void Page_Load(object sender, EventArgs e)
        {
            // This cast assumes a LoginToken is in session under "LoginToken". If it is missing,
            // the cast yields null and reading Period throws.
            sPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period;
            // Runs on postbacks too, because delegates attached to the search control last only
            // for the current request. They must be re-attached before its events are raised.
            EmpSearchHandler();

            // Lists and text boxes are filled on first load only. Later postbacks keep their items
            // and selections from view state.
            if (!Page.IsPostBack)
            {
                BindDDLPeriod(ddlPeriod, sPeriod);
                BindDDLPeriod(ddlPeriodFrom, sPeriod);
                BindDDLPeriod(ddlPeriodTo, sPeriod);
                BindDDLPeriod(ddlAPeriodTo, sPeriod);
                BindCostCentre();
                BindDepartment();
                OpenDB();
                // The first and last employee numbers become the default range for the print
                // dialog.
                txtEmpFrom.Text = adpEmp.GetFirstEmpNo(ref DbConn, false);
                txtEmpTo.Text = adpEmp.GetLastEmpNo(ref DbConn, false);
                CloseDB();
            }

            // The flag is re-read from the query string on every request, so the mode lasts across
            // postbacks that post back to the same URL.
            if (Request.QueryString["IsChangeCostCtrl"] != null)
            {
                IsChangeCostCtrl = Request.QueryString["IsChangeCostCtrl"];
            }
            if (IsChangeCostCtrl == "T")
            {
                // Pointing both extenders at btnSave puts a confirmation dialog in front of saving
                // in this mode. Its Yes and No buttons are handled by
                // btnCostCtrConfirmationYes_Click and btnCostCtrConfirmationNo_Click.
                mpeCostCtrConfirmation.TargetControlID = "btnSave";
                cbeCostCtrConfirmation.TargetControlID = "btnSave";

                // All five session keys must be set before the page is opened with
                // IsChangeCostCtrl=T. Calling ToString on a missing key throws.
                empno = Session["empIDSelected"].ToString();
                empname = Session["empname"].ToString();
                sPeriod = Session["period"].ToString();
                costcenter = Session["costctr"].ToString();
                dept = Session["dept"].ToString();
                if (!Page.IsPostBack)
                {
                txtEmpNo.Text = empno;
                txtName.Text = empname;
                // This changes the text of the selected item rather than the selection. Handlers
                // read the period from SelectedItem.Text, so they see the session period.
                ddlPeriod.SelectedItem.Text = sPeriod;

                // Both values must match a CODE bound by BindDepartment and BindCostCentre just
                // above.
                ddlDepartment.SelectedValue = dept;
                ddlCostcentre.SelectedValue = costcenter;
                // A single line at 100 already passes the 100 percent check in the save handlers.
                txtPercent.Text = "100";

                // Grid handlers read cost centre back from cell 0, description from cell 1 and
                // department from cell 2, and the percent from the txtPercent control in each row.
                DataTable tb = new DataTable("Temp");
                tb.Columns.Add("Costcentre", typeof(String));
                tb.Columns.Add("Description", typeof(String));
                tb.Columns.Add("Department", typeof(String));
                tb.Columns.Add("Percent", typeof(String));
                DataRow row = tb.NewRow();

                row["Costcentre"] = ddlCostcentre.SelectedItem.Value;
                row["Description"] = ddlCostcentre.SelectedItem.Text.ToString().Trim();
                row["Department"] = ddlDepartment.SelectedItem.Value;
                row["Percent"] = txtPercent.Text.ToString().Trim();
                tb.Rows.Add(row);
                GridAllocate.DataSource = tb;
                GridAllocate.DataBind();
                }
            }
        }
        #endregion

        #region protected void BindDDLPeriod(DropDownList ddl ,string sPeriod)
        /// <summary>
        /// Adds one item per row of the Period table, setting only Value. An item with no Text
        /// returns its Value as Text, which is why the handlers can read the period through
        /// SelectedItem.Text.
        /// </summary>
        protected void BindDDLPeriod(DropDownList ddl, string sPeriod)
        {
            OpenDB();
            if (!adpPeriod.OpenTablePeriodProfile(ref DbConn, false, "Period", 0))
            {
                // If the period table cannot be opened, the list stays empty and no selection is
                // made.
                return;
            }
            ListItem newItem;
            foreach (DataRow dr in DbConn.dbDataSet.Tables["Period"].Rows)
            {
                newItem = new ListItem();
                newItem.Value = dr["PERIOD"].ToString().Trim();
                ddl.Items.Add(newItem);
            }
            DbConn.dbDataSet.Tables["Period"].Dispose();
            // The given period must be one of the loaded values. Setting SelectedValue on a
            // non-empty list to a value it lacks throws ArgumentOutOfRangeException.
            ddl.SelectedValue = sPeriod;
            CloseDB();
        }
        #endregion


        #region protected void BindCostCentre()
        /// <summary>
        /// CODE is bound as the value and DESC as the text, so a grid row stores the code under
        /// Costcentre and the description under Description.
        /// </summary>
        protected void BindCostCentre()
        {
            OpenDB();
            CompanynameAdapter adpCost = new CompanynameAdapter();
            if (!adpCost.OpenTableCostCentreProfile(ref DbConn, false, "CostCentre"))
            {
                return;
            }
            ddlCostcentre.DataSource = DbConn.dbDataSet.Tables["CostCentre"];
            ddlCostcentre.DataTextField = "DESC";
            ddlCostcentre.DataValueField = "CODE";
            ddlCostcentre.DataBind();
            CloseDB();
        }
        #endregion

        #region protected void BindDepartment()
        /// <summary>
        /// Only the department CODE is carried into the grid's Department column. Its DESC shows
        /// only in the dropdown.
        /// </summary>
        protected void BindDepartment()
        {
            OpenDB();
            CompanynameAdapter adpCost = new CompanynameAdapter();
            if (!adpCost.OpenTableDepartmentProfile(ref DbConn, false, "Department"))
            {
                return;
            }
            ddlDepartment.DataSource = DbConn.dbDataSet.Tables["Department"];
            ddlDepartment.DataTextField = "DESC";
            ddlDepartment.DataValueField = "CODE";
            ddlDepartment.DataBind();
            CloseDB();
        }
        #endregion
        #region protected void btnEmpNo_Click(object sender, EventArgs e)
        /// <summary>
        /// HiddenFieldEmp records which button opened the employee search: "E" here, "PF" and "PT"
        /// for the print range buttons.
        /// </summary>
        protected void btnEmpNo_Click(object sender, EventArgs e)
        {
            HiddenFieldEmp.Value = "E";
            lblMsg.Text = "";
            this.mpeEmployeeSearch.Show();
            EmployeeAdapter adpEmployee = new EmployeeAdapter();
            EmployeeProfileItem itemPrf = new EmployeeProfileItem();
            itemPrf.EmpNo = txtEmpNo.Text.ToString().Trim();
            itemPrf.Period = ddlPeriod.SelectedItem.Text.ToString().Trim();
            OpenDB();
            // Loads the saved allocation for whatever employee number and period are shown at the
            // moment the search dialog opens. This replaces any unsaved grid rows.
            adpSetup.SelectCostcentreItembyEmpNoPeriod(ref DbConn, false, itemPrf, "CostcentrebyEmpPeriod");
            GridAllocate.DataSource = DbConn.dbDataSet.Tables["CostcentrebyEmpPeriod"];
            GridAllocate.DataBind();
            CloseDB();
        }
        #endregion

        #region protected void btnAdd_Click(object sender, EventArgs e)
        /// <summary>
        /// Builds a new table with the new line first, then copies every existing grid row after
        /// it. Example: a grid holding A at 60, after adding B at 40, becomes B 40 followed by A
        /// 60.
        /// </summary>
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            if (txtEmpNo.Text.ToString().Trim() == "")
            {
                lblMsg.Text = "Please choose one Employee!";
                return;
            }
            lblMsg.Text = "";

            DataTable tb = new DataTable("Temp");
            tb.Columns.Add("Costcentre", typeof(String));
            tb.Columns.Add("Description", typeof(String));
            tb.Columns.Add("Department", typeof(String));
            tb.Columns.Add("Percent", typeof(String));
            DataRow row = tb.NewRow();

            // Adding a pair already in the grid gives a second row for it. Selecting either row in
            // Grid_SelectedIndexChanged removes both.
            row["Costcentre"] = ddlCostcentre.SelectedItem.Value;
            row["Description"] = ddlCostcentre.SelectedItem.Text.ToString().Trim();
            row["Department"] = ddlDepartment.SelectedItem.Value;
            row["Percent"] = txtPercent.Text.ToString().Trim();
            tb.Rows.Add(row);

            if (GridAllocate.Rows.Count > 0)
            {
                for (int i = 0; i < GridAllocate.Rows.Count; i++)
                {
                    row = tb.NewRow();
                    row["Costcentre"] = GridAllocate.Rows[i].Cells[0].Text.ToString().Trim();
                    row["Description"] = GridAllocate.Rows[i].Cells[1].Text.ToString().Trim();
                    row["Department"] = GridAllocate.Rows[i].Cells[2].Text.ToString().Trim();
                    // Percent is read from the row's edit control, not from stored data, so edits
                    // not yet saved are carried into the rebuilt grid.
                    Controls.WebNumericEdit txtPrct = (Controls.WebNumericEdit)GridAllocate.Rows[i].FindControl("txtPercent");
                    row["Percent"] = txtPrct.Text.ToString().Trim();
                    tb.Rows.Add(row);
                }
            }
            GridAllocate.DataSource = tb;
            GridAllocate.DataBind();
        }
        #endregion

        #region protected void btnCancel_Click(object sender, EventArgs e)
        /// <summary>
        /// Clears only the on-screen grid. Stored allocations are left unchanged until a save runs.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            lblMsg.Text = "";
            GridAllocate.DataSource = null;
            GridAllocate.DataBind();
        }
        #endregion

        #region protected void btnCostCtrConfirmationYes_Click(object sender, EventArgs e)
        /// <summary>
        /// Used in IsChangeCostCtrl mode. It ignores the grid and the percent total, and passes the
        /// session cost centre and department with the mode flag to AllocateByEmpPros.
        /// </summary>
        protected void btnCostCtrConfirmationYes_Click(object sender, EventArgs e)
        {
            if (txtEmpNo.Text.ToString().Trim() == "")
            {
                lblMsg.Text = "Please choose one Employee!";
                return;
            }
            string empno = txtEmpNo.Text.ToString().Trim();
            // The employee box is cleared here, so a later save needs an employee to be chosen
            // again.
            txtEmpNo.Text = "";
            OpenDB();
            EmployeeAdapter adpEmployee = new EmployeeAdapter();
            EmployeeProfileItem itemPrf = new EmployeeProfileItem();
            string perioad = ddlPeriod.SelectedItem.Text.ToString().Trim();

            adpSetup.AllocateByEmpPros(ref DbConn, false, perioad, empno, costcenter, dept, IsChangeCostCtrl);
            lblMsg.Text = "Allocated successfully!";
        }
        #endregion

        #region protected void btnCostCtrConfirmationNo_Click(object sender, EventArgs e)
        /// <summary>
        /// Saves the grid exactly as btnSave_Click does but sets no success message.
        /// </summary>
        protected void btnCostCtrConfirmationNo_Click(object sender, EventArgs e)
        {
            lblMsg.Text = "";
            decimal fpercent = 0.0M;

            for (int i = 0; i < GridAllocate.Rows.Count; i++)
            {
                Controls.WebNumericEdit txtPrct = (Controls.WebNumericEdit)GridAllocate.Rows[i].FindControl("txtPercent");
                if (txtPrct.Text.ToString().Trim() != "")
                {
                    fpercent = fpercent + decimal.Parse(txtPrct.Text.ToString().Trim());
                }
            }
            // The sum is kept as a decimal and must equal exactly 100. Blank percent boxes add
            // nothing to the total.
            if (fpercent != 100)
            {
                // The percent check comes before the employee check, so an empty employee with a
                // wrong total shows only this message.
                lblMsg.Text = "Must be 100 Percent %";
                return;
            }

            if (txtEmpNo.Text.ToString().Trim() == "")
            {
                lblMsg.Text = "Please choose one Employee!";
                return;
            }
            EmployeeAdapter adpEmployee = new EmployeeAdapter();
            OpenDB();
            EmployeeProfileItem itemPrf = new EmployeeProfileItem();
            itemPrf.Period = ddlPeriod.SelectedItem.Text.Trim().ToString();
            itemPrf.EmpNo = txtEmpNo.Text.Trim().ToString();
            // Deleting the stored rows for this employee and period before inserting makes the
            // save replace the allocation rather than add to it.
            adpSetup.DeleteCostcentreItembyEmpNoPeriod(ref DbConn, false, itemPrf);

            for (int i = 0; i < GridAllocate.Rows.Count; i++)
            {
                string empno = txtEmpNo.Text.ToString().Trim();
                string perioad = ddlPeriod.SelectedItem.Text.ToString().Trim();
                string costcenter = GridAllocate.Rows[i].Cells[0].Text.ToString().Trim();
                string dept = GridAllocate.Rows[i].Cells[2].Text.ToString().Trim();
                Controls.WebNumericEdit txtPrct = (Controls.WebNumericEdit)GridAllocate.Rows[i].FindControl("txtPercent");
                // A row with a blank percent is not stored, which matches it adding nothing to the
                // total above.
                if (txtPrct.Text.ToString().Trim() == "") continue;
                // The total is checked in decimal but each value is stored as float. Example:
                // 33.33, 33.33 and 33.34 sum to exactly 100 in decimal and pass.
                float dpercent = float.Parse(txtPrct.Text.ToString().Trim());
                Dictionary<string, object> dataCtrProfile = new Dictionary<string, object>();
                dataCtrProfile.Add("EMPCODE", empno);
                dataCtrProfile.Add("PERIOD", perioad);
                dataCtrProfile.Add("COST_CENTRE", costcenter);
                dataCtrProfile.Add("DEPARTMENT", dept);
                dataCtrProfile.Add("D_PERCENT", dpercent);

                adpSetup.InsertCostcentreSetupTable(ref DbConn, true, dataCtrProfile);
            }
            CloseDB();
        }
        #endregion

        /// <summary>
        /// Validates that the grid totals exactly 100 percent and that an employee is chosen, then
        /// replaces the stored allocation for that employee and period.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            lblMsg.Text = "";

            decimal fpercent = 0.0M;

            for (int i = 0; i < GridAllocate.Rows.Count; i++)
            {
                Controls.WebNumericEdit txtPrct = (Controls.WebNumericEdit)GridAllocate.Rows[i].FindControl("txtPercent");
                if (txtPrct.Text.ToString().Trim() != "")
                {
                    fpercent = fpercent + decimal.Parse(txtPrct.Text.ToString().Trim());
                }
            }
            // Same exact check as the No handler: the sum must equal 100.
            if (fpercent != 100)
            {
                lblMsg.Text = "Must be 100 Percent %";
                return;
            }

            if (txtEmpNo.Text.ToString().Trim() == "")
            {
                lblMsg.Text = "Please choose one Employee!";
                return;
            }
            EmployeeAdapter adpEmployee = new EmployeeAdapter();
            OpenDB();

            EmployeeProfileItem itemPrf = new EmployeeProfileItem();
            itemPrf.Period = ddlPeriod.SelectedItem.Text.Trim().ToString();
            itemPrf.EmpNo = txtEmpNo.Text.Trim().ToString();
            // The delete runs before any insert. If the grid holds only blank-percent rows, the
            // check above has already stopped the save, because the total would be 0.
            adpSetup.DeleteCostcentreItembyEmpNoPeriod(ref DbConn, false, itemPrf);

            for (int i = 0; i < GridAllocate.Rows.Count; i++)
            {
                string empno = txtEmpNo.Text.ToString().Trim();
                string perioad = ddlPeriod.SelectedItem.Text.ToString().Trim();
                string costcenter = GridAllocate.Rows[i].Cells[0].Text.ToString().Trim();
                string dept = GridAllocate.Rows[i].Cells[2].Text.ToString().Trim();
                Controls.WebNumericEdit txtPrct = (Controls.WebNumericEdit)GridAllocate.Rows[i].FindControl("txtPercent");
                if (txtPrct.Text.ToString().Trim() == "") continue;
                float dpercent = float.Parse(txtPrct.Text.ToString().Trim());
                Dictionary<string, object> dataCtrProfile = new Dictionary<string, object>();
                dataCtrProfile.Add("EMPCODE", empno);
                dataCtrProfile.Add("PERIOD", perioad);
                dataCtrProfile.Add("COST_CENTRE", costcenter);
                dataCtrProfile.Add("DEPARTMENT", dept);
                dataCtrProfile.Add("D_PERCENT", dpercent);

                adpSetup.InsertCostcentreSetupTable(ref DbConn, true, dataCtrProfile);
            }
            CloseDB();
            // Set only after every insert call has returned.
            lblMsg.Text = "Saved successfully!";
        }

        /// <summary>
        /// Reloads the grid from the database for the newly chosen period and employee box,
        /// discarding unsaved grid edits.
        /// </summary>
        protected void ddlPeriod_SelectedIndexChanged(object sender, EventArgs e)
        {
            lblMsg.Text = "";
            EmployeeAdapter adpEmployee = new EmployeeAdapter();
            EmployeeProfileItem itemPrf = new EmployeeProfileItem();
            itemPrf.EmpNo = txtEmpNo.Text.ToString().Trim();
            itemPrf.Period = ddlPeriod.SelectedItem.Text.ToString().Trim();
            OpenDB();
            adpSetup.SelectCostcentreItembyEmpNoPeriod(ref DbConn, false, itemPrf, "CostcentrebyEmpPeriod");
            GridAllocate.DataSource = DbConn.dbDataSet.Tables["CostcentrebyEmpPeriod"];
            GridAllocate.DataBind();
            CloseDB();
        }

        /// <summary>
        /// Copies the current employee and period into labels in the allocate dialog, and hides the
        /// print dialog so only one popup is open.
        /// </summary>
        protected void btnAllocate_Click(object sender, EventArgs e)
        {
            ModalPopupExtenderAllocateDialogue.Show();
            ModalPopupExtenderPrint.Hide();
            lblAEmpNo.Text = txtEmpNo.Text.Trim();
            lblAEmpName.Text = txtName.Text.Trim();
            lblAPeriodFrom.Text = ddlPeriod.SelectedItem.Text.Trim();

        }

        /// <summary>
        /// Reads the employee and start period from the dialog labels filled by btnAllocate_Click.
        /// Label text is kept in view state, so later changes to the main boxes do not affect this
        /// copy.
        /// </summary>
        protected void btnAllocate2_Click(object sender, EventArgs e)
        {
            OpenDB();
            EmployeeAdapter adpEmployee = new EmployeeAdapter();
            EmployeeProfileItem itemPrf = new EmployeeProfileItem();
            string empno = lblAEmpNo.Text.Trim();
            string perioadFrom = lblAPeriodFrom.Text.Trim();
            string perioadTo = ddlAPeriodTo.SelectedItem.Text.Trim();
            // Only the end period is chosen in the dialog. The start is the period that was
            // selected when the dialog opened.
            adpSetup.AllocateByEmpNoToPeriod(ref DbConn, false, perioadFrom, perioadTo, empno);
            ModalPopupExtenderAllocateDialogue.Hide();
            // Shown once the adapter call returns without throwing.
            MsgBox.MsgPrompt(this.Page, "Allocated successfully!");
        }

        /// <summary>
        /// Selecting a row removes every grid row with the same cost centre and department,
        /// whatever their percent. Example: rows C1/D1 50, C2/D1 30 and C1/D1 20, after selecting
        /// the first, leave only C2/D1 30.
        /// </summary>
        protected void Grid_SelectedIndexChanged(object sender, EventArgs e)
        {
            GridViewRow row = GridAllocate.SelectedRow;
            string CostCtrCode = row.Cells[0].Text.ToString().Trim();
            string Dept = row.Cells[2].Text.ToString().Trim();

            DataTable tb = new DataTable("Temp");
            tb.Columns.Add("Costcentre", typeof(String));
            tb.Columns.Add("Description", typeof(String));
            tb.Columns.Add("Department", typeof(String));
            tb.Columns.Add("Percent", typeof(String));


            if (GridAllocate.Rows.Count > 0)
            {
                DataRow Newrow = null;
                for (int i = 0; i < GridAllocate.Rows.Count; i++)
                {
                    if (GridAllocate.Rows[i].Cells[0].Text.ToString().Trim() == CostCtrCode && GridAllocate.Rows[i].Cells[2].Text.ToString().Trim() == Dept)
                    { }
                    else
                    {
                        Newrow = tb.NewRow();
                        Newrow["Costcentre"] = GridAllocate.Rows[i].Cells[0].Text.ToString().Trim();
                        Newrow["Description"] = GridAllocate.Rows[i].Cells[1].Text.ToString().Trim();
                        Newrow["Department"] = GridAllocate.Rows[i].Cells[2].Text.ToString().Trim();
                        Controls.WebNumericEdit txtPrct = (Controls.WebNumericEdit)GridAllocate.Rows[i].FindControl("txtPercent");
                        Newrow["Percent"] = txtPrct.Text.ToString().Trim();
                        tb.Rows.Add(Newrow);
                    }
                }
                // If every row matched, the grid is bound to an empty table and shows no rows.
                GridAllocate.DataSource = tb;
                GridAllocate.DataBind();
            }
        }

        /// <summary>
        /// Opens the print dialog, whose OK button is handled by btnPrintOk_Click.
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            ModalPopupExtenderPrint.Show();
        }

        /// <summary>
        /// Marks the search as filling the print range start. grdSearchRowCommand_Click still
        /// writes only to txtEmpNo.
        /// </summary>
        protected void btnEmpFrom_Click(object sender, EventArgs e)
        {
            HiddenFieldEmp.Value = "PF";

            lblMsg.Text = "";
            this.mpeEmployeeSearch.Show();

        }

        protected void btnEmpTo_Click(object sender, EventArgs e)
        {
            HiddenFieldEmp.Value = "PT";
            lblMsg.Text = "";
            this.mpeEmployeeSearch.Show();
        }

        /// <summary>
        /// Passes the print range, grouping and user id to CostcentreSetupReport.aspx through
        /// session keys, then redirects there.
        /// </summary>
        protected void btnPrintOk_Click(object sender, EventArgs e)
        {
            Session["EmpFrom"] = txtEmpFrom.Text.Trim();
            Session["EmpTo"] = txtEmpTo.Text.Trim();
            Session["PeriodFrom"] = ddlPeriodFrom.SelectedItem.Text.Trim();
            Session["PeriodTo"] = ddlPeriodTo.SelectedItem.Text.Trim();
            Session["Groupby"] = ddlGroupby.SelectedItem.Value.Trim();
            // The user id is taken from a separate EPayrollToken in session and upper-cased before
            // it is stored.
            Session["UserId"] = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            Response.Redirect("CostcentreSetupReport.aspx");
        }

        #region void btnempSearch_Click(object sender, EventArgs e)
        /// <summary>
        /// Has the search control run its search, then goes through this page's search handler so
        /// events are re-wired and the dialog stays open.
        /// </summary>
        protected void btnempSearch_Click(object sender, EventArgs e)
        {
            EmsDetailSearch.ExternalSearchCall();
            btnEmsDetailSearch_Click(sender, e);
            mpeEmployeeSearch.Show();
        }
        #endregion


        #region void bntSearchClose_Click(object sender, EventArgs e)
        /// <summary>
        /// The close path mirrors the search path: the control closes first, then the page re-wires
        /// events and hides the dialog.
        /// </summary>
        protected void bntSearchClose_Click(object sender, EventArgs e)
        {
            EmsDetailSearch.ExternalCloseCall();
            btnEmsDetailClose_Click(sender, e);
            mpeEmployeeSearch.Hide();
        }
        #endregion

        #region Emp Detail Search
        /// <summary>
        /// Attaches seven handlers from this page to the search control. Each handler below calls
        /// this again before showing or hiding the dialog.
        /// </summary>
        private void EmpSearchHandler()
        {
            EmsDetailSearch.HandleButtonSearch(new System.EventHandler(this.btnEmsDetailSearch_Click));
            EmsDetailSearch.HandleButtonClose(new System.EventHandler(this.btnEmsDetailClose_Click));
            EmsDetailSearch.HandleRowCommand(new GridViewCommandEventHandler(this.grdSearchRowCommand_Click));
            EmsDetailSearch.HandleSelectedIndexChanged(new EventHandler(ddlCategorizedBy_SelectedIndexChanged));
            EmsDetailSearch.HandleFilterSelectedIndexChanged(new EventHandler(ddlFilterBy_SelectedIndexChanged));
            EmsDetailSearch.HandlerddlPagesSelectedIndexChanged(new EventHandler(ddlPages_SelectedIndexChanged));
            EmsDetailSearch.HandlerPaginate(new System.Web.UI.WebControls.CommandEventHandler(Paginate_Handle));
        }

        /// <summary>
        /// Paging, category and filter changes need no work from the page beyond re-wiring and
        /// reopening the dialog after the postback.
        /// </summary>
        protected void ddlPages_SelectedIndexChanged(object sender, EventArgs e)
        {
            EmpSearchHandler();
            mpeEmployeeSearch.Show();
        }
        protected void ddlCategorizedBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            EmpSearchHandler();
            mpeEmployeeSearch.Show();
        }

        protected void ddlFilterBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            EmpSearchHandler();
            mpeEmployeeSearch.Show();
        }

        protected void btnEmsDetailSearch_Click(object sender, EventArgs e)
        {
            EmpSearchHandler();
            mpeEmployeeSearch.Show();
        }

        protected void btnEmsDetailClose_Click(object sender, EventArgs e)
        {
            EmpSearchHandler();
            mpeEmployeeSearch.Hide();
        }

        /// <summary>
        /// Handles a command from the search result grid. Only a SELECT command, in any letter
        /// case, loads an employee, but the dialog is hidden for every command.
        /// </summary>
        protected void grdSearchRowCommand_Click(object sender, GridViewCommandEventArgs e)
        {
            EmpSearchHandler();
            Boolean isCopy = false;
            if (ViewState["iscopy"] != null)
            {
                isCopy = (Boolean)ViewState["iscopy"];
            }
            if (e.CommandName.ToUpper() == "SELECT")
            {
                string empno = String.Empty;
                // An employee number held in Session["value"] takes priority over the clicked
                // row's CommandArgument.
                if (Session["value"] != null)
                {
                    empno = Session["value"].ToString().Trim();
                }
                else
                {
                    empno = (string)e.CommandArgument;
                }
                // When ViewState holds iscopy as true, the selection is not loaded into the form.
                if (isCopy == false)
                {
                    if (empno != String.Empty)
                    {
                        txtEmpNo.Text = empno;
                        EmployeeAdapter adpEmployee = new EmployeeAdapter();
                        EmployeeProfileItem itemPrf = new EmployeeProfileItem();
                        itemPrf.EmpNo = txtEmpNo.Text.ToString().Trim();
                        // The grid is loaded for the chosen employee and the period currently
                        // selected, replacing any unsaved rows.
                        itemPrf.Period = ddlPeriod.SelectedItem.Text.ToString().Trim();
                        OpenDB();
                        adpSetup.SelectCostcentreItembyEmpNoPeriod(ref DbConn, false, itemPrf, "CostcentrebyEmpPeriod");
                        GridAllocate.DataSource = DbConn.dbDataSet.Tables["CostcentrebyEmpPeriod"];
                        GridAllocate.DataBind();
                        CloseDB();
                    }
                }
            }
            mpeEmployeeSearch.Hide();
        }
        #endregion

        /// <summary>
        /// The paging argument is lower-cased before matching, so "Next" and "next" hit the same
        /// case. The dialog is then reopened.
        /// </summary>
        protected void Paginate_Handle(object sender, CommandEventArgs e)
        {
            EmpSearchHandler();
            string evt = e.CommandArgument.ToString().ToLower();
            switch (evt)
            {
                case "first": break;
                case "prev": break;
                case "next": break;
                case "last": break;
            }
            mpeEmployeeSearch.Show();
        }
    }
}
