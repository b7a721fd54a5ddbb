/*
 * Lets a user view and edit how one employee's pay is split across cost centres and departments
 * for a payroll period, then save that split either to the chosen period alone or to it and every
 * later period in the period list. Each request rebuilds its state from session tokens and the
 * query string. The grid's working rows are kept in ViewState["dt"] between postbacks; unsaved
 * rows are marked NEWADDED = "Y", shown orange and given a "Temprow" remove button. Adding,
 * editing and removing rows change only that in-memory table and the grid labels.
 * btnYesAllocate_Click and btnNoAllocate_Click call the adapter's delete for the employee and
 * period(s), then reinsert every grid row inside one transaction, with an audit record per row.
 * When the query string carries IsChangeCostCtrl=T, GetQueryString loads a cost centre from
 * session and locks employee selection and navigation; most handlers call it again at the end to
 * reapply that lock.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.WebUtil;
using WebControl = Lorrerex.WebUtil.WebControl;

#endregion

namespace Lorrerex.eSolution.ePayroll.PayrollCodeSetup
{
    public partial class CostCenterAllocation : Core.EPayrollBasePage
    {
        #region "Variables"

        /// <summary>
        /// Employee whose allocation is shown. It is set on each request from the token, the
        /// session or the employee dropdowns, because the page object does not survive between
        /// requests.
        /// </summary>
        private string empno = string.Empty;
        /// <summary>
        /// Payroll period code. It starts as the token period, may be replaced by Session["period"]
        /// on first load, and is read back from ddlPeriod in later handlers.
        /// </summary>
        private string period = string.Empty;
        /// <summary>
        /// Last value in ddlPeriod, used as the upper bound of the delete range before a
        /// multi-period allocation.
        /// </summary>
        private string endperiod = string.Empty;
        private int year;
        private string userid = string.Empty;
        private string epayrollUserID = string.Empty;
        /// <summary>
        /// Set to "T" from the query string to enter change-cost-centre mode. GetQueryString,
        /// GetCostCenterByEmpAndPeriod, ToggleEnaDis and btnAddCostCenter_Click all test this
        /// value.
        /// </summary>
        private string IsChangeCostCtrl = string.Empty;
        /// <summary>
        /// Filled from session only in change mode; otherwise it stays empty, which
        /// GetCostCenterByEmpAndPeriod relies on when it compares scostctrl with costcentre.
        /// </summary>
        private string costcentre = string.Empty;
        private string costdesc = string.Empty;
        private string department = string.Empty;
        private string percent = string.Empty;
        private string oldcostcentre = string.Empty;
        /// <summary>
        /// Cost centre text of the last grid row examined in the change-mode scan; it equals
        /// costcentre only when a matching row was found.
        /// </summary>
        private string scostctrl = string.Empty;

        /// <summary>
        /// Shared working table that holds the grid rows, but BindDropdownPeriod reuses it for
        /// period rows, so its content depends on the last call. The grid copy that survives
        /// postbacks is ViewState["dt"].
        /// </summary>
        private DataTable dt;

        private readonly SetupAdapter adtSetup = new SetupAdapter();
        /// <summary>
        /// Query strings handed to the employee list fill: XQuery comes from the ePayroll token and
        /// UQuery from EMSGlobal.
        /// </summary>
        private string XQuery;
        private string UQuery;
        private readonly EMSGlobal adtEmsGlobal = new EMSGlobal();
        /// <summary>
        /// Calendar year bounds, built in Page_Load and passed to every employee list fill.
        /// </summary>
        private DateTime FromDate;
        private DateTime ToDate;
        private string sCycle = string.Empty;
        /// <summary>
        /// Receives the parsed hfID value in btnAddCostCenter_Click; it is 0 when the value does
        /// not parse.
        /// </summary>
        private int ID;
        private AUDIT auditmain;

        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            #region "For SingleSignOn"

            // Both tokens are read without a null check, so this page needs a session in which
            // both have been set.
            var securityToken = (LoginToken) Session["LoginToken"];
            var ePayrollToken = Session["EPayrollToken"] as EPayrollToken;

            period = securityToken.Period;
            year = securityToken.Year.ToInt();
            userid = securityToken.EmpNo;
            sCycle = securityToken.Cycle;
            UQuery = adtEmsGlobal.EmsGlobalQuery();
            XQuery = ePayrollToken.XQuery;
            epayrollUserID = ePayrollToken.SUserId;
            // Only non-admin users default to their own employee number; for admin, empno stays
            // empty until the dropdowns supply one.
            if (userid != "admin")
            {
                empno = securityToken.EmpNo;
            }

            if (string.IsNullOrEmpty(epayrollUserID))
                epayrollUserID = userid;
            // Parsed with the current culture as day/month/year strings; for year 2024 this gives
            // 1 January 2024 to 31 December 2024.
            FromDate = Convert.ToDateTime("01/01/" + year.ToString());
            ToDate = Convert.ToDateTime("31/12/" + year.ToString());
            #endregion


            // When the key is absent, IsChangeCostCtrl stays empty and the page runs in normal
            // mode.
            if(Request.QueryString["IsChangeCostCtrl"] != null)
            {
                IsChangeCostCtrl =  Request.QueryString["IsChangeCostCtrl"].ToString();
            }

            // Runs on every request, before any binding, so change mode also applies to postbacks.
            GetQueryString();
            OpenDB();
            if (!IsPostBack)
            {
                DropdownDataBind();
                empddlDatabinding();
                // Binds ddlPeriod with the token period; the selection is then set again below,
                // once Session["period"] has been checked.
                BindDropdownPeriod(ddlPeriod, period);

                // setup period session from Employee Payroll Details Entry page
                if (Session["period"] != null)
                {
                    period = Session["period"].ToString();
                }

                // If the period is not in this year's list, the page stops here: the prompt is
                // shown and the rest of Page_Load, including the grid load and the view audit, is
                // skipped.
                if (ddlPeriod.Items.FindByValue(period) != null)
                {
                    ddlPeriod.SelectedValue = period;
                }
                else
                {
                    MsgBox.MsgPrompt(this.Page, "Employee pay effective period NOT match with cost centre period.");
                    return;
                }

                // Prefers the employee chosen on another page, but only if that employee is in
                // this year's list; otherwise the dropdown's default selection is used. Both
                // dropdowns take EMP_NO as value, so one value selects the same employee in each.
                if (Session["empIDSelected"] != null && ddlEmployeeNo.Items.FindByValue(Session["empIDSelected"].ToString()) != null)
                {
                    empno = Session["empIDSelected"].ToString();
                    ddlEmployeeNo.SelectedValue = empno;
                    ddlEmployeeName.SelectedValue= empno;
                }
                else
                {
                    empno = ddlEmployeeNo.SelectedValue;
                    if (ddlEmployeeNo.Items.FindByValue(empno) != null)
                    {
                        ddlEmployeeNo.SelectedValue = empno;
                        ddlEmployeeName.SelectedValue = empno;
                    }
                }

                GetCostCenterByEmpAndPeriod(empno, period);
                BindReporrDialogPeriod();
                // CheckForDataChanges and BypassPromptIds are base page settings; the listed
                // button IDs are handed to the base page's change tracking.
                CheckForDataChanges = true;
                BypassPromptIds = new String[] { "btnYesAllocate", "btnNoAllocate", "btnOkReport", "btnOkClose", "imgDelete", "btnPreview", "btnAddNewCancel" };

                // Writes a VIEW audit record on every first load, on the open connection and
                // transaction.
                auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
                auditmain.Generate("COSTCTR", "COST CENTRE ALLOCATION", "", "", epayrollUserID, DateTime.Now, "", "VIEW", "COST CENTRE ALLOCATION Log in", "", period, sCycle);
            }

            CloseDB();

            // Cleared on every request so that a duplicate message from an earlier popup does not
            // reappear.
            lblPopupError.Text = "";

            // Clears the grid selection on every request; handlers that run later in the lifecycle
            // may select a row again.
            gvCostCenter.SelectedIndex = -1;

            // set the dirty flag off, to prevent the javascript from setting the dirty flag to true in the onfocus event
            SetDirtyOff();

            // set the gridview selected row style to transparent
            gvCostCenter.SelectedRowStyle.BackColor = System.Drawing.Color.Transparent;
        }

        /// <summary>
        /// Registers a startup script that sets the client field BP_bIsDirty to 'false'. Because
        /// the key "setdirtyoff" is fixed, the script is registered once per response however often
        /// this method is called.
        /// </summary>
        public void SetDirtyOff()
        {

            string lsSetDirtySelected = "";
            lsSetDirtySelected = "var dty=document.getElementById('BP_bIsDirty');\r\n";
            lsSetDirtySelected += "dty.value='false';\r\n";

            ScriptManager.RegisterStartupScript(this.Page, typeof(string), "setdirtyoff", lsSetDirtySelected, true);


        }

        #region "Button Event"

        /// <summary>
        /// In change mode, reloads the employee, cost centre, department, description and previous
        /// cost centre from session. It then locks the employee pickers, the search button and all
        /// four navigation buttons, giving the buttons the greyed "Bw" classes. Each of these
        /// session keys must be set, because each is read with ToString(). Outside change mode this
        /// method does nothing.
        /// </summary>
        private void GetQueryString()
        {
            if (IsChangeCostCtrl == "T")
            {
                empno = Session["empIDSelected"].ToString();
                costcentre = Session["costctr"].ToString();
                department = Session["dept"].ToString();
                costdesc = Session["costdesc"].ToString();
                oldcostcentre = Session["oldcostcentre"].ToString();
                ddlCostCentre.SelectedValue = costcentre;
                ddlDepartment.SelectedValue = department;
                ddlEmployeeNo.Enabled = false;
                ddlEmployeeName.Enabled = false;
                ddlPeriod.Enabled= true;
                btnEmployeeSearch.Disabled = true;

                btnFirst.Enabled = false;
                btnFirst.CssClass = "moveFirstBw";
                btnPrevious.Enabled = false;
                btnPrevious.CssClass = "movePreviousBw";
                btnLast.Enabled = false;
                btnLast.CssClass = "moveLastBw";
                btnNext.Enabled = false;
                btnNext.CssClass = "moveNextBw";
            }
        }

        #endregion

        #region "DataBinding"

        /// <summary>
        /// Fills the department (DEP) and cost centre (CST) lists with active codes, then puts a
        /// blank item first; the popup resets to this blank value after an add or a cancel.
        /// </summary>
        protected void DropdownDataBind()
        {
            WebControl.FillDropDownList(DbConn, ddlDepartment, "Code", "Code", "Desc", "Category", "DEP", "IsActive", "1", true);
            WebControl.FillDropDownList(DbConn, ddlCostCentre, "Code", "Code", "Desc", "Category", "CST", "IsActive", "1", true);
            ddlDepartment.Items.Insert(0, new ListItem("", ""));
            ddlCostCentre.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Fills the employee number and name lists for the year with the same value field, EMP_NO,
        /// so the two can be kept in step by value. It then keeps Session["empID"] pointing at a
        /// listed employee: set to the current selection when missing or not found, and cleared
        /// when the list is empty.
        /// </summary>
        private void empddlDatabinding()
        {
            WebControl.FillDropDownList("EMP_NO", "EMP_NO", XQuery, UQuery, DbConn, ddlEmployeeNo, FromDate, ToDate, true, year.ToString());
            WebControl.FillDropDownList("EMP_NO", "EMP_NAME", XQuery, UQuery, DbConn, ddlEmployeeName, FromDate, ToDate, false, year.ToString());

            if (ddlEmployeeNo != null && ddlEmployeeNo.Items.Count > 0)
            {
                if (Session["empID"] == null)
                {
                    Session["empID"] = ddlEmployeeNo.SelectedValue;
                }
            }
            else
            {
                Session["empID"] = null;
            }

            if (Session["empID"] != null)
            {
                var fl_Flag = false;
                for (var i = 0; i < ddlEmployeeNo.Items.Count; i++)
                {
                    // ListItem.ToString returns the item text, which for ddlEmployeeNo is the
                    // employee number, so this compares employee numbers.
                    if (ddlEmployeeNo.Items[i].ToString().Trim() == Session["empID"].ToString().Trim())
                    {
                        fl_Flag = true;
                        break;
                    }
                }

                if (!fl_Flag)
                {
                    Session["empID"] = ddlEmployeeNo.SelectedValue;
                }
            }
            else
            {
                Session["empID"] = ddlEmployeeNo.SelectedValue;
            }    
        }

        /// <summary>
        /// Loads the employee's rows for the period into dt and the grid. In change mode it adds
        /// the session cost centre as an unsaved row when that cost centre is not already there. It
        /// stores the table in ViewState["dt"], then reapplies permissions and change mode. On
        /// adapter failure it shows DbConn.ErrMsg and returns before UserAccess and GetQueryString.
        /// </summary>
        protected void GetCostCenterByEmpAndPeriod(string empno, string period)
        {
            if (!adtSetup.GetCostCentreByEmpAndPeriod(ref DbConn, empno, period, ref dt))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                return;
            }

            if ((dt != null) && (dt.Rows.Count > 0))
            {
                // Rows from the database get NEWADDED as DBNull. DBNull is not null but prints as
                // an empty string, so these rows never pass the "Y" test used for highlighting.
                dt.Columns.Add("NEWADDED", Type.GetType("System.String"));

                gvCostCenter.DataSource = dt;
                gvCostCenter.DataBind();

                if (IsChangeCostCtrl == "T")
                {
                    // Finds the row whose cost centre equals the session one and shows the session
                    // description and department in its labels. Only the labels change, not dt.
                    for (int i = 0; i < gvCostCenter.Rows.Count; i++)
                    {
                        Label lblcostctr = (Label)gvCostCenter.Rows[i].FindControl("lblCostCentre");
                        Label lbldesc = (Label)gvCostCenter.Rows[i].FindControl("lblCostDesc");
                        Label lbldept = (Label)gvCostCenter.Rows[i].FindControl("lblDepartment");
                        scostctrl = lblcostctr.Text;

                        if (scostctrl == costcentre)
                        {
                            lblcostctr.Text = costcentre;
                            lbldept.Text = department;
                            lbldesc.Text = costdesc;
                            gvCostCenter.SelectedIndex = i;

                            // add css class
                            gvCostCenter.SelectedRowStyle.CssClass = "GridDefaultSelectedRow";
                            break;
                        }
                    }

                    if (Session["delete_emp_pros"] == null)
                    {
                        Session["delete_emp_pros"] = "";
                    }

                    // Adds the session cost centre as a new row unless Session["delete_emp_pros"]
                    // is "T" or the scan found a match. Example: stored rows CC01 and CC02 with
                    // session cost centre CC03 end the scan with scostctrl = CC02, so a CC03 row
                    // at 0.00 percent is appended at index 2 and shown orange.
                    if ((Session["delete_emp_pros"].ToString() != "T") && (scostctrl != costcentre))
                    {
                        DataRow dr;
                        dr = dt.NewRow();
                        dr["EMPCODE"] = empno;
                        dr["PERIOD"] = period;
                        dr["COSTCENTRE"] = costcentre;
                        dr["DESC"] = costdesc;
                        dr["DEPARTMENT"] = department;
                        dr["PERCENT"] = "0.00";
                        dr["NEWADDED"] = "Y";
                        dt.Rows.Add(dr);
                        gvCostCenter.DataSource = dt;
                        gvCostCenter.DataBind();
                        // Grid row j is styled from data row j, which needs one grid row per table
                        // row, in the same order. New rows get the remove style and the "Temprow"
                        // argument that gvCostCenter_RowDeleting looks for.
                        for (int j = 0; j < dt.Rows.Count; j++)
                        {
                            if ((dt.Rows[j]["NEWADDED"] != null) && (dt.Rows[j]["NEWADDED"].ToString() == "Y"))
                            {
                                gvCostCenter.Rows[j].BackColor = Color.Orange;
                                ((Button)gvCostCenter.Rows[j].FindControl("imgDelete")).CssClass = "removeImg";
                                ((Button)gvCostCenter.Rows[j].FindControl("imgDelete")).ToolTip = "Remove";
                                ((Button)gvCostCenter.Rows[j].FindControl("imgDelete")).CommandArgument = "Temprow";
                            }
                        }
                    }

                }
                ViewState["dt"] = dt;
                dt.Dispose();
            }
            else
            {

                // No stored rows. Outside change mode, scostctrl and costcentre are both empty, so
                // the grid is cleared. In change mode, a fresh table is built holding one unsaved
                // row for the session cost centre.
                if (scostctrl != costcentre)
                {
                    var iCounter = 0;
                    dt = new DataTable();
                    dt.Columns.Add("ID", Type.GetType("System.Int32"));
                    dt.Columns.Add("EMPCODE", Type.GetType("System.String"));
                    dt.Columns.Add("PERIOD", Type.GetType("System.String"));
                    dt.Columns.Add("COSTCENTRE", Type.GetType("System.String"));
                    dt.Columns.Add("DESC", Type.GetType("System.String"));
                    dt.Columns.Add("DEPARTMENT", Type.GetType("System.String"));
                    dt.Columns.Add("PERCENT", Type.GetType("System.Double"));
                    dt.Columns.Add("NEWADDED", Type.GetType("System.String"));
                    DataRow dr;

                    dr = dt.NewRow();
                    dr["ID"] = iCounter++;
                    dr["EMPCODE"] = empno;
                    dr["PERIOD"] = period;
                    dr["COSTCENTRE"] = costcentre;
                    dr["DESC"] = costdesc;
                    dr["DEPARTMENT"] = department;
                    dr["PERCENT"] = "0.00";
                    dr["NEWADDED"] = "Y";
                    dt.Rows.Add(dr);
                    gvCostCenter.DataSource = dt;
                    gvCostCenter.DataBind();
                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        if ((dt.Rows[j]["NEWADDED"] != null) && (dt.Rows[j]["NEWADDED"].ToString() == "Y"))
                        {
                            gvCostCenter.Rows[j].BackColor = Color.Orange;
                            ((Button)gvCostCenter.Rows[j].FindControl("imgDelete")).CssClass = "removeImg";
                            ((Button)gvCostCenter.Rows[j].FindControl("imgDelete")).ToolTip = "Remove";
                            ((Button)gvCostCenter.Rows[j].FindControl("imgDelete")).CommandArgument = "Temprow";
                        }
                    }
                }
                else
                {
                    gvCostCenter.DataSource = null;
                    gvCostCenter.DataBind();
                }

                // Stores whatever dt holds after the branch; in the cleared case this is the
                // adapter's empty result.
                ViewState["dt"] = dt;
            }
            // Rebinding recreates the grid cells, so permissions and change mode are applied again
            // afterwards.
            UserAccess();
            GetQueryString();
        }

        /// <summary>
        /// Appends one item per period of the page's year, with only Value set; ListItem.Text then
        /// falls back to that value, which btnOkReport_Click reads. Selecting a period that is not
        /// in the list makes the SelectedValue setter throw, and the catch shows that as an error.
        /// </summary>
        protected void BindDropdownPeriod(DropDownList ddl, string sPeriod)
        {
            // Reuses the shared dt field, replacing whatever it held for the grid.
            if (!adtSetup.GetPeriodbyYear(ref DbConn, year, ref dt))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                return;
            }

            try
            {
                foreach (DataRow dr in dt.Rows)
                {
                    var li = new ListItem();
                    li.Value = dr["PERIOD"].ToString().Trim();
                    ddl.Items.Add(li);
                }
                dt.Dispose();
                ddl.SelectedValue = sPeriod;
            }
            catch (Exception ex)
            {
                MsgBox.ErrCatch(Page, ex);
            }
        }

        #endregion

        #region "Ddl Event"

        /// <summary>
        /// Each employee dropdown and the period dropdown reload the grid from the database with
        /// the current selections, discarding unsaved rows in ViewState["dt"]. The other employee
        /// dropdown is then synced by value.
        /// </summary>
        protected void ddlEmployeeNo_SelectedIndexChanged(object sender, EventArgs e)
        {
            empno = ddlEmployeeNo.SelectedValue;
            period = ddlPeriod.SelectedValue;
            OpenDB();
            GetCostCenterByEmpAndPeriod(empno, period);
            CloseDB();
            ddlEmployeeName.SelectedValue = empno;
        }

        protected void ddlEmployeeName_SelectedIndexChanged(object sender, EventArgs e)
        {
            empno = ddlEmployeeName.SelectedValue;
            period = ddlPeriod.SelectedValue;
            OpenDB();
            GetCostCenterByEmpAndPeriod(empno, period);
            CloseDB();
            ddlEmployeeNo.SelectedValue = empno;
        }

        protected void ddlPeriod_SelectedIndexChanged(object sender, EventArgs e)
        {
            empno = ddlEmployeeNo.SelectedValue;
            period = ddlPeriod.SelectedValue;
            OpenDB();
            GetCostCenterByEmpAndPeriod(empno, period);
            CloseDB();
        }

        #endregion

        #region "Methods"


        /// <summary>
        /// Both report period lists start at the page's current period.
        /// </summary>
        protected void BindReporrDialogPeriod()
        {
            BindDropdownPeriod(ddlToPeriod, period);
            BindDropdownPeriod(ddlFromPeriod, period);
        }

        /// <summary>
        /// Defaults the report range to the whole employee list, from the first item to the last.
        /// </summary>
        private void BindReportDialogEmployee()
        {
            WebControl.FillDropDownList("EMP_NO", "EMP_NO", XQuery, UQuery, DbConn, ddlFromEmployee, FromDate, ToDate, true, year.ToString());
            WebControl.FillDropDownList("EMP_NO", "EMP_NO", XQuery, UQuery, DbConn, ddlToEmployee, FromDate, ToDate, true, year.ToString());
            if (ddlFromEmployee.Items.Count > 0)
            {
                ddlFromEmployee.SelectedIndex = 0;
                ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
            }
        }

        /// <summary>
        /// Applies the user's rights from the token's access table, using only the first row for
        /// node '2040'; with no token or no row, nothing changes. Add is made visible when allowed
        /// and disabled otherwise. Delete controls cell 1 of each row, and edit controls cells 0
        /// and 5, so these indexes must follow the grid's column order.
        /// </summary>
        private void UserAccess()
        {       
             if ((((EPayrollToken)Session["EPayrollToken"]) != null))
             {
                DataView dvTemp = new DataView(((EPayrollToken)Session["EPayrollToken"]).DtUserAccess);
                dvTemp.RowFilter = "NODE_ID = '2040'";

                if ((dvTemp != null) && (dvTemp.Count > 0))
                {

                    if (dvTemp[0]["ALLOW_ADD"].ToString() == "T")
                        btnAddNewRecord.Visible = true;
                    else
                        btnAddNewRecord.Enabled = false;

                    if (dvTemp[0]["ALLOW_DELETE"].ToString() == "T")
                    {
                        for (int grdIndex = 0; grdIndex < gvCostCenter.Rows.Count; grdIndex++)
                        {
                            gvCostCenter.Rows[grdIndex].Cells[1].Enabled = true;
                        }
                    }
                    else
                    {
                        for (int grdIndex = 0; grdIndex < gvCostCenter.Rows.Count; grdIndex++)
                        {
                            gvCostCenter.Rows[grdIndex].Cells[1].Enabled = false;
                            gvCostCenter.Rows[grdIndex].Cells[1].ToolTip = "Access Denied";
                            gvCostCenter.Rows[grdIndex].Cells[1].BackColor = Color.Gray;
                        }
                    }

                    if (dvTemp[0]["ALLOW_EDIT"].ToString() == "T")
                    {
                        for (int grdIndex = 0; grdIndex < gvCostCenter.Rows.Count; grdIndex++)
                        {
                            gvCostCenter.Rows[grdIndex].Cells[0].Enabled = true;
                            gvCostCenter.Rows[grdIndex].Cells[5].Enabled = true;
                        }
                        // When edit is allowed, the method returns here, so btnSave is disabled
                        // only when edit is denied.
                        return;
                    }
                    else
                    {
                        for (int grdIndex = 0; grdIndex < gvCostCenter.Rows.Count; grdIndex++)
                        {
                            gvCostCenter.Rows[grdIndex].Cells[0].Enabled = false;
                            gvCostCenter.Rows[grdIndex].Cells[0].ToolTip = "Access Denied";
                            gvCostCenter.Rows[grdIndex].Cells[0].BackColor = Color.Gray;
                            gvCostCenter.Rows[grdIndex].Cells[5].Enabled = false;
                            gvCostCenter.Rows[grdIndex].Cells[5].ToolTip = "Access Denied";
                            gvCostCenter.Rows[grdIndex].Cells[5].BackColor = Color.Gray;
                        }
                    }

                    btnSave.Disabled = true;
                }

            }
        }

        /// <summary>
        /// Audit trail
        /// </summary>
        private void AuditTrailInsert(string s_Empno, string s_PeriodLoop, string s_CostCenter, string s_Department, string s_Percent)
        {
            // AUDIT TRAIL  
            auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
            // Writes one audit record per saved row with its five values; the AUDIT object is
            // built on the open connection and transaction. Generate receives the page's period
            // field, so in a multi-period save every record carries the starting period there,
            // while the PERIOD field holds the looped period.
            auditmain.Add("COSTCTR", "EMPCODE", "STRING", "", "", "", s_Empno);
            auditmain.Add("COSTCTR", "PERIOD", "STRING", "", "", "", s_PeriodLoop);
            auditmain.Add("COSTCTR", "COST_CENTRE", "STRING", "", "", "", s_CostCenter);
            auditmain.Add("COSTCTR", "DEPARTMENT", "STRING", "", "", "", s_Department);
            auditmain.Add("COSTCTR", "D_PERCENT", "STRING", "", "", "", s_Percent);
            auditmain.Generate(epayrollUserID, DateTime.Now, "", period, sCycle, "");

            auditmain = null;
        }

        /// <summary>
        /// Audit trail
        /// </summary>
        private void AuditTrailDelete(string sCostCenter)
        {            
            // Logs a DELETE record for one cost centre against the current user, period and cycle.
            auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
            auditmain.Generate("COSTCTR", "COST_CENTRE", sCostCenter, "", epayrollUserID, DateTime.Now, "", "DELETE", "DELETE-COST CENTRE ALLOCATION", "", period, sCycle);

            auditmain = null;
        }

        #endregion

        #region "ItemNavigate"

        /// <summary>
        /// Enables or disables employee selection, search, add, preview and navigation together,
        /// switching navigation to the greyed "Bw" classes when disabled; in change mode the period
        /// list stays disabled. UserAccess runs last, so permission limits still apply; for
        /// example, Add stays disabled without ALLOW_ADD even when b is true.
        /// </summary>
        protected void ToggleEnaDis(bool b)
        {
            ddlEmployeeName.Enabled = b;
            ddlEmployeeNo.Enabled = b;
            if (IsChangeCostCtrl == "T")
            {
                ddlPeriod.Enabled = false;
            }
            else
            {
                ddlPeriod.Enabled = b;
            }
            btnEmployeeSearch.Disabled = !b;

            btnAddNewRecord.Enabled = b;
            btnPreview.Enabled = b;

            btnFirst.Enabled = b;
            btnPrevious.Enabled = b;
            btnNext.Enabled = b;
            btnLast.Enabled = b;

            if (b == false)
            {
                btnFirst.CssClass = "moveFirstBw";
                btnPrevious.CssClass = "movePreviousBw";
                btnLast.CssClass = "moveLastBw";
                btnNext.CssClass = "moveNextBw";
            }
            else
            {
                btnFirst.CssClass = "moveFirst";
                btnPrevious.CssClass = "movePrevious";
                btnLast.CssClass = "moveLast";
                btnNext.CssClass = "moveNext";
                
            }
            UserAccess();
        }

        #endregion

        #region "Print Dialog Event"

        /// <summary>
        /// Opens the report dialog and fills its employee range lists; its period lists were bound
        /// on first load.
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            mpePrintDialog.Show();
            OpenDB();
            BindReportDialogEmployee();
            CloseDB();
            GetQueryString();
        }

        /// <summary>
        /// Passes the report choices through session to CostcentreSetupReport.aspx, which opens as
        /// an 800 by 600 popup. The dialog is shown again afterwards so it stays open.
        /// </summary>
        protected void btnOkReport_Click(object sender, EventArgs e)
        {
            Session["EmpFrom"] = ddlFromEmployee.SelectedValue;
            Session["EmpTo"] = ddlToEmployee.SelectedValue;
            Session["PeriodFrom"] = ddlFromPeriod.SelectedItem.Text.Trim();
            Session["PeriodTo"] = ddlToPeriod.SelectedItem.Text.Trim();
            Session["Groupby"] = ddlGroupby.SelectedItem.Value.Trim();
            // The user id comes from the token and is upper-cased.
            Session["UserId"] = ((EPayrollToken)Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            const string url = "CostcentreSetupReport.aspx?";
            ShowDialogPopup(Page, url, true, true, true, true, true, 800, 600);
            mpePrintDialog.Show();
        }

        /// <summary>
        /// Empties the report employee lists on close; btnPreview_Click fills them again.
        /// </summary>
        protected void btnOkClose_Click(object sender, EventArgs e)
        {
            ddlFromEmployee.Items.Clear();
            ddlToEmployee.Items.Clear();
        }

        #endregion

        #region "Control Event"

        /// <summary>
        /// Discards unsaved edits by reloading the grid from the database, then unlocks the
        /// controls that an update locked.
        /// </summary>
        protected void btnAddNewCancel_Click(object sender, EventArgs e)
        {
            empno = ddlEmployeeNo.SelectedValue;
            period = ddlPeriod.SelectedValue;
            OpenDB();
            GetCostCenterByEmpAndPeriod(empno, period);
            CloseDB();

            gvCostCenter.SelectedIndex = -1;
            
            ToggleEnaDis(true);
            GetQueryString();
        }

        #endregion

        #region "Gridview Event"

        /// <summary>
        /// Acts only on rows marked "Temprow". It removes the row at the same index from the
        /// ViewState table, rebinds, and restyles the remaining unsaved rows. Grid and table
        /// indexes match because each rebind follows table order. Nothing is deleted from the
        /// database here.
        /// </summary>
        protected void gvCostCenter_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            int rowIndex = e.RowIndex;
            empno = ddlEmployeeNo.SelectedValue;
            period = ddlPeriod.SelectedValue;

            if (((Button)gvCostCenter.Rows[rowIndex].FindControl("imgDelete")).CommandArgument == "Temprow")
            {
                if (ViewState["dt"] != null)
                {
                    dt = (DataTable)ViewState["dt"];
                }
                dt.Rows.RemoveAt(rowIndex);
                gvCostCenter.DataSource = dt;
                gvCostCenter.DataBind();
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    if ((dt.Rows[j]["NEWADDED"] != null) && (dt.Rows[j]["NEWADDED"].ToString() == "Y"))
                    {
                        gvCostCenter.Rows[j].BackColor = Color.Orange;
                        ((Button)gvCostCenter.Rows[j].FindControl("imgDelete")).CssClass = "removeImg";
                        ((Button)gvCostCenter.Rows[j].FindControl("imgDelete")).ToolTip = "Remove";
                        ((Button)gvCostCenter.Rows[j].FindControl("imgDelete")).CommandArgument = "Temprow";
                    }
                }
            }
            ViewState["dt"] = dt;
            UserAccess();
            GetQueryString();
        }

        /// <summary>
        /// For a row whose button argument is "delete", removes that row only from the ViewState
        /// table. The stored row disappears when an allocate handler deletes and reinserts the
        /// period's rows. The prompt asks the user to set the percentages and save.
        /// </summary>
        protected void imgDelete_Click(object sender, EventArgs e)
        {
            GridViewRow oItem = ((GridViewRow)((Button)sender).NamingContainer);

            if (ViewState["dt"] != null)
            {
                dt = (DataTable)ViewState["dt"];
            }
            if (((Button)gvCostCenter.Rows[oItem.RowIndex].FindControl("imgDelete")).CommandArgument == "delete")
            {
                dt.Rows.RemoveAt(oItem.RowIndex);
                gvCostCenter.DataSource = dt;
                gvCostCenter.DataBind();
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    if ((dt.Rows[j]["NEWADDED"] != null) && (dt.Rows[j]["NEWADDED"].ToString() == "Y"))
                    {
                        gvCostCenter.Rows[j].BackColor = Color.Orange;
                        ((Button)gvCostCenter.Rows[j].FindControl("imgDelete")).CssClass = "removeImg";
                        ((Button)gvCostCenter.Rows[j].FindControl("imgDelete")).ToolTip = "Remove";
                        ((Button)gvCostCenter.Rows[j].FindControl("imgDelete")).CommandArgument = "Temprow";
                    }
                }
                ViewState["dt"] = dt;
                MsgBox.MsgPrompt(this, "Data Remove! Please set the percent and save the changes.");
            }
        }

        /// <summary>
        /// Copies the selected row's data keys into hidden fields so they survive until the popup's
        /// OK, prefills the popup, and switches its button to Update mode. The grid's data keys
        /// must include ID, COSTCENTRE, DEPARTMENT and PERCENT.
        /// </summary>
        protected void gvCostCentre_SelectedIndexChanged(object sender, EventArgs e)
        {
            string siD = gvCostCenter.DataKeys[gvCostCenter.SelectedIndex].Values["ID"].ToString();
            hfID.Value = siD;
            string sCostcentre = gvCostCenter.DataKeys[gvCostCenter.SelectedIndex].Values["COSTCENTRE"].ToString().Trim();
            hfCostCentre.Value = sCostcentre;
            string sDepartment = gvCostCenter.DataKeys[gvCostCenter.SelectedIndex].Values["DEPARTMENT"].ToString().Trim();
            hfDepartment.Value = sDepartment;
            string sPercent = gvCostCenter.DataKeys[gvCostCenter.SelectedIndex].Values["PERCENT"].ToString().Trim();
            hfPercent.Value = sPercent;
            ddlDepartment.SelectedValue = hfDepartment.Value;
            ddlCostCentre.SelectedValue = hfCostCentre.Value;
            txtPercent.Text = hfPercent.Value;
            mpeAddNewCostCentre.Show();
            btnAddCostCenter.Text = "OK";
            btnAddCostCenter.CommandArgument = "Update";
            GetQueryString();
        }
        #endregion

        #region "PopUp Button Event"

        /// <summary>
        /// Resets the popup to the blank items, then reapplies permissions and change mode.
        /// </summary>
        protected void btnAddCostCtrCancel_Click(object sender, EventArgs e)
        {
            ddlCostCentre.SelectedValue = "";
            ddlDepartment.SelectedValue = "";
            UserAccess();
            GetQueryString();
        }

        /// <summary>
        /// Adds a cost centre row or, in Update mode, changes the row chosen in
        /// gvCostCentre_SelectedIndexChanged. The table comes from ViewState["dt"], or starts empty
        /// with the grid's columns when none is stored.
        /// </summary>
        protected void btnAddCostCenter_Click(object sender, EventArgs e)
        {
            if (ViewState["dt"] != null)
            {
                dt = (DataTable)ViewState["dt"];
            }
            else
            {
                dt = new DataTable();
                dt.Columns.Add("ID", Type.GetType("System.Int64"));
                dt.Columns.Add("COSTCENTRE", Type.GetType("System.String"));
                dt.Columns.Add("DESC", Type.GetType("System.String"));
                dt.Columns.Add("DEPARTMENT", Type.GetType("System.String"));
                dt.Columns.Add("PERCENT", Type.GetType("System.Double"));
                dt.Columns.Add("NEWADDED", Type.GetType("System.String"));
            }

            // Finds the row whose ID and cost centre keys equal the hidden fields, after trimming
            // commas at either end of those values. Only its labels are changed, not dt; the
            // allocate handlers read the labels, so the edit is saved from there.
            if (btnAddCostCenter.CommandArgument == "Update")
            {
                for (int i = 0; i < gvCostCenter.Rows.Count; i++)
                {
                    Label lblCostcentre = (Label)gvCostCenter.Rows[i].FindControl("lblCostCentre");
                    Label lblDescription = (Label)gvCostCenter.Rows[i].FindControl("lblCostDesc");
                    Label lblDepartment = (Label)gvCostCenter.Rows[i].FindControl("lblDepartment");
                    var sLookupID = Convert.ToString(gvCostCenter.DataKeys[i].Values["ID"]);
                    int.TryParse(hfID.Value.Trim(','), out ID);
                    if (sLookupID == hfID.Value.Trim(',') && Convert.ToString(gvCostCenter.DataKeys[i].Values["COSTCENTRE"]).Trim() == hfCostCentre.Value.Trim(','))
                    {
                        lblCostcentre.Text = ddlCostCentre.SelectedValue;
                        lblDepartment.Text = ddlDepartment.SelectedValue;
                        lblDescription.Text = ddlCostCentre.SelectedItem.Text;
                        gvCostCenter.SelectedIndex = i;

                        gvCostCenter.SelectedRowStyle.BackColor = System.Drawing.Color.Orange;

                        btnAddCostCenter.Text = "Add";

                        // Locks employee, period and navigation, so the edit stays with this
                        // employee until a save or cancel re-enables them.
                        ToggleEnaDis(false);

                        break;
                    }
                }
                // Clearing the argument returns the popup to add mode.
                btnAddCostCenter.CommandArgument = "";
            }
            else
            {
                // Retrieve from another form
                string k_CostCentre=string.Empty;
                string k_Department=string.Empty;

                // if this is change cost centre, the Cost Ctrl and Department will load from the posted form
                if (IsChangeCostCtrl == "T") 
                {
                    // In change mode, GetQueryString resets both popup dropdowns to the session
                    // values during Page_Load, so the user's choice is read from the raw post
                    // data. The ClientID with '_' replaced by '$' gives the posted field name.
                    k_CostCentre = Request.Form[ddlCostCentre.ClientID.Replace('_', '$')];
                    k_Department = Request.Form[ddlDepartment.ClientID.Replace('_', '$')];
                    ddlCostCentre.SelectedValue = k_CostCentre;
                }
                else 
                {
                    k_CostCentre = ddlCostCentre.SelectedValue;
                    k_Department = ddlDepartment.SelectedValue;
                }
             
                // A code already shown in the grid is refused, and the popup reopens with the
                // message; for example, adding CC01 when a row already shows CC01.
                for (int j = 0; j < gvCostCenter.Rows.Count; j++)
                {
                    if (((Label)gvCostCenter.Rows[j].FindControl("lblCostCentre")).Text == k_CostCentre)
                    {
                        lblPopupError.Text = "Duplicate cost centre.";
                        mpeAddNewCostCentre.Show();
                        return;
                    }
                }
                DataRow dr;
                dr = dt.NewRow();
                dr["COSTCENTRE"] = k_CostCentre;
                // Bracketed parts of the list text are dropped for the description; for example,
                // "[CC01] Sales" becomes " Sales".
                dr["DESC"] = RemoveBetween(ddlCostCentre.SelectedItem.Text, '[', ']');
                dr["DEPARTMENT"] = k_Department;
                dr["PERCENT"] = "0.00";
                dr["NEWADDED"] = "Y";
                dt.Rows.Add(dr);
                gvCostCenter.DataSource = dt;
                gvCostCenter.DataBind();
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    if ((dt.Rows[j]["NEWADDED"] != null) && (dt.Rows[j]["NEWADDED"].ToString() == "Y"))
                    {
                        gvCostCenter.Rows[j].BackColor = Color.Orange;
                        ((Button)gvCostCenter.Rows[j].FindControl("imgDelete")).CssClass = "removeImg";
                        ((Button)gvCostCenter.Rows[j].FindControl("imgDelete")).ToolTip = "Remove";
                        ((Button)gvCostCenter.Rows[j].FindControl("imgDelete")).CommandArgument = "Temprow";
                    }
                }
                ViewState["dt"] = dt;
            }
            // Resets the popup selections, reapplies permissions, and enables Save.
            ddlCostCentre.SelectedValue = "";
            ddlDepartment.SelectedValue = "";
            UserAccess();
            btnSave.Disabled = false;
            GetQueryString();

        }
        private string RemoveBetween(string value, char begin, char end)
        {
            // Each delimiter is escaped with a backslash and matched lazily, so with '[' and ']'
            // the pattern is \[.*?\] and every bracketed part is removed separately: "a [x] b [y]"
            // becomes "a  b ".
            Regex regex = new Regex(string.Format(@"\{0}.*?\{1}", begin, end));            
            return regex.Replace(value, string.Empty);

        }

        #endregion

        #region "MPE btn Click Event"

        /// <summary>
        /// Saves the grid for the selected period and every later period in ddlPeriod, in one
        /// transaction. It removes the employee's rows from the selected period to the last listed
        /// one, then inserts each grid row once per period, writing an audit record before each
        /// insert. Example: 12 periods with the tenth selected (index 9) and 2 grid rows gives 3
        /// periods and 6 inserts.
        /// </summary>
        protected void btnYesAllocate_Click(object sender, EventArgs e)
        {
            try
            {
                var periodLoop = string.Empty;
                var columnIndex = 0;
                OpenDB();
                empno = ddlEmployeeNo.SelectedValue;
                period = ddlPeriod.SelectedValue;

                columnIndex = ddlPeriod.SelectedIndex;
                int countItems = ddlPeriod.Items.Count;
                // The last list item is the upper bound of the delete range.
                endperiod = ddlPeriod.Items[countItems - 1].Value;

                //  Begin Transaction
                //  ==================

                DbConn.TransBegin();

                //  Perform DELETE operations
                //  =========================

                if (!adtSetup.DeleteCostCentreByPeriod(ref DbConn, true, period, endperiod, empno))
                {
                    // Any adapter failure rolls back, closes the connection, and returns before
                    // the final GetQueryString.
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    DbConn.TransRollback();
                    CloseDB();
                    return;                        
                }

                //Then insert from the specific month to the following months
                for (int periodCounter = columnIndex; periodCounter < countItems; periodCounter++)
                {
                    periodLoop = ddlPeriod.Items[periodCounter].Value;
                    for (int rowCounter = 0; rowCounter < gvCostCenter.Rows.Count; rowCounter++)
                    {                        
                        var dict = new Dictionary<string, object>();
                        var lblCostSetup = (Label)gvCostCenter.Rows[rowCounter].FindControl("lblCostCentre");
                        var lblDepartment = (Label)gvCostCenter.Rows[rowCounter].FindControl("lblDepartment");
                        var txtPercent = (TextBox)gvCostCenter.Rows[rowCounter].FindControl("txtPercent");
                        dict.Add("EMPCODE", empno);
                        dict.Add("PERIOD", periodLoop);
                        dict.Add("COST_CENTRE", lblCostSetup.Text);
                        dict.Add("DEPARTMENT", lblDepartment.Text);
                        // The percent is taken as typed in the row's text box; this handler does
                        // not check it.
                        dict.Add("D_PERCENT", txtPercent.Text);

                        // AUDIT TRAIL
                        AuditTrailInsert(empno, periodLoop, lblCostSetup.Text, lblDepartment.Text, txtPercent.Text);

                        if (!adtSetup.InsertCostCentre(ref DbConn, true, dict))
                        {
                            MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                            DbConn.TransRollback();
                            CloseDB();
                            return;
                        }
                    }
                }
                    
                //  Commit the Transaction
                //  ======================
                DbConn.TransCommit();

                // The stored table is cleared here and then replaced by the fresh reload from the
                // database below.
                ViewState["dt"] = null;

                oldcostcentre = costcentre;
                ToggleEnaDis(true);              
                GetCostCenterByEmpAndPeriod(empno, period);
                MsgBox.MsgPrompt(this.Page, "Allocate Successful.");
                gvCostCenter.SelectedIndex = -1;
                CloseDB();
            }
            catch (Exception ex)
            {
                // Exceptions raised anywhere in the try block, including during inserts, roll back
                // the transaction.
                MsgBox.ErrCatch(this.Page, ex);
                DbConn.TransRollback();
                CloseDB();
            }
            GetQueryString();
        }

        /// <summary>
        /// Saves the grid for the selected period only. It removes the employee's rows for that
        /// period through the EMPCODE and PERIOD keys, then inserts each grid row with an audit
        /// record, all in one transaction.
        /// </summary>
        protected void btnNoAllocate_Click(object sender, EventArgs e)
        {
            try
            {
                OpenDB();
                empno = ddlEmployeeNo.SelectedValue;
                period = ddlPeriod.SelectedValue;
                var row = new Dictionary<string, object>();
                row.Add("EMPCODE", empno);
                row.Add("PERIOD", period);

                //  Begin Transaction
                //  ==================

                DbConn.TransBegin();

                //  Perform DELETE operations
                //  =========================
               
                if (!adtSetup.DeleteCostCentre(ref DbConn, true, row))
                {
                    // On adapter failure, the handler rolls back and returns, skipping the control
                    // re-enabling at the end; after success or an exception, those lines run.
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    DbConn.TransRollback();
                    CloseDB();
                    return;
                    
                }

                for (int rowCounter = 0; rowCounter < gvCostCenter.Rows.Count; rowCounter++)
                {
                    var dict = new Dictionary<string, object>();
                    var lblCostSetup = (Label)gvCostCenter.Rows[rowCounter].FindControl("lblCostCentre");
                    var lblDepartment = (Label)gvCostCenter.Rows[rowCounter].FindControl("lblDepartment");
                    var txtPercent = (TextBox)gvCostCenter.Rows[rowCounter].FindControl("txtPercent");
                    dict.Add("EMPCODE", empno);
                    dict.Add("PERIOD", period);
                    dict.Add("COST_CENTRE", lblCostSetup.Text);
                    dict.Add("DEPARTMENT", lblDepartment.Text);
                    dict.Add("D_PERCENT", txtPercent.Text);

                    // AUDIT TRAIL
                    AuditTrailInsert(empno, period, lblCostSetup.Text, lblDepartment.Text, txtPercent.Text);

                    if (!adtSetup.InsertCostCentre(ref DbConn, true, dict))
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        DbConn.TransRollback();
                        CloseDB();
                        return;
                    }
                }
                    
                //  Commit the Transaction
                //  ======================
                DbConn.TransCommit();

                ViewState["dt"] = null;

                oldcostcentre = costcentre;
                GetCostCenterByEmpAndPeriod(empno, period);
                gvCostCenter.SelectedIndex = -1;

                MsgBox.SaveSuccess(this.Page);
                CloseDB();
            }
            catch (Exception ex)
            {
                MsgBox.ErrCatch(this.Page, ex);
                DbConn.TransRollback();
                CloseDB();
            }
            ToggleEnaDis(true);
            btnSave.Disabled = false;
            btnAddNewCancel.Enabled = true;
            GetQueryString();
        }

        #endregion

        #region "Navigation Buttons Click Event"


        /// <summary>
        /// Loads the employee whose number is in hfGetEmpNo, trimmed, when that number is in the
        /// list; otherwise the grid and selection stay unchanged.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            OpenDB();
            empno = hfGetEmpNo.Value.Trim();
            period = ddlPeriod.SelectedValue;
            if (!string.IsNullOrEmpty(empno) && ddlEmployeeNo.Items.FindByValue(empno) != null)
            {

                GetCostCenterByEmpAndPeriod(empno, period);
                ddlEmployeeNo.SelectedValue = empno.Trim();
                ddlEmployeeName.SelectedValue = empno.Trim();
            }
            CloseDB();
            GetQueryString();
        }

        /// <summary>
        /// Moves the employee selection by the command argument first, prev, next or last, then
        /// reloads the grid and resets the navigation buttons. next stays put at the last item:
        /// with 5 items at index 4, the selection remains 4.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            OpenDB();
            int iCurIndex = ddlEmployeeNo.SelectedIndex;
            int iNumItem = ddlEmployeeNo.Items.Count;

            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    ddlEmployeeNo.SelectedIndex = 0;
                    iCurIndex = 0;
                    break;
                case "prev":
                    if (iNumItem > 0)
                        ddlEmployeeNo.SelectedIndex = iCurIndex - 1;
                    break;
                case "next":
                    if (iCurIndex < iNumItem - 1)
                        ddlEmployeeNo.SelectedIndex = iCurIndex + 1;
                    break;
                case "last":
                    ddlEmployeeNo.SelectedIndex = iNumItem - 1;
                    iCurIndex = iNumItem - 1;
                    break;
            }

            empno = ddlEmployeeNo.SelectedValue.Trim();
            period = ddlPeriod.SelectedValue;
            GetCostCenterByEmpAndPeriod(empno, period);
            ddlEmployeeName.SelectedValue = empno;
            MoveButtonDisable();
            CloseDB();
            GetQueryString();
        }

        /// <summary>
        /// Greys First and Previous at index 0, and Next and Last at the final index; with a single
        /// employee, all four are disabled.
        /// </summary>
        private void MoveButtonDisable()
        {
            int iCurIndex = ddlEmployeeNo.SelectedIndex;
            int iNumItem = ddlEmployeeNo.Items.Count;

            if (iCurIndex == 0)
            {
                btnFirst.Enabled = false;
                btnFirst.CssClass = "moveFirstBw";
                btnPrevious.Enabled = false;
                btnPrevious.CssClass = "movePreviousBw";
            }
            else
            {
                btnFirst.Enabled = true;
                btnFirst.CssClass = "moveFirst";
                btnPrevious.Enabled = true;
                btnPrevious.CssClass = "movePrevious";
            }

            if (iCurIndex == iNumItem - 1)
            {
                btnLast.Enabled = false;
                btnLast.CssClass = "moveLastBw";
                btnNext.Enabled = false;
                btnNext.CssClass = "moveNextBw";
            }
            else
            {
                btnLast.Enabled = true;
                btnLast.CssClass = "moveLast";
                btnNext.Enabled = true;
                btnNext.CssClass = "moveNext";
            }
        }
        #endregion

    }
}
