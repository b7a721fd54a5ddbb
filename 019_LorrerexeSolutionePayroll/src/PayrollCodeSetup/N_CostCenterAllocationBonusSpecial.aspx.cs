/*
 * Edits how one employee's cost is split across cost centres for a payroll period, with extra
 * levels (department, classification and others) switched on by the multi_level_costctr setup
 * value. On the first request Page_Load binds the code, employee and period dropdowns, then
 * GetCostCenterByEmpAndPeriod loads the stored rows into gvCostCenter and keeps them as a
 * DataTable in ViewState["dt"]. Add, update and remove handlers change only that table and the
 * grid; btnYesAllocate_Click or btnNoAllocate_Click send the grid rows to the service. When
 * IsChangeCostCtrl is "T", GetQueryString, run at the end of most handlers, reloads session values
 * and locks employee navigation.
 */
using System;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Text.RegularExpressions;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using System.Linq;
using FlexCel.Core;
using FlexCel.Report;
using Lorrerex.WebUtil;
using FlexCel.XlsAdapter;
using System.Data;
using FlexCel.Render;
using Lorrerex.PayrollCore.BusinessLogic;
using FlexCel.Pdf;
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.PayrollCodeSetup
{
    public partial class N_CostCenterAllocationBonusSpecial : EPayrollBasePage 
    {
        /// <summary>
        /// Holds the decoded IsChangeCostCtrl query value; set in Page_Load on every request. Only
        /// the value "T" switches GetQueryString, ToggleEnaDis and GetCostCenterByEmpAndPeriod into
        /// change mode.
        /// </summary>
        private string IsChangeCostCtrl = string.Empty;
        /// <summary>
        /// The fields from here to empno are filled from session by GetQueryString in change mode
        /// and stay empty otherwise. A new page instance serves each request, so they hold values
        /// only for the current request.
        /// </summary>
        private string costcentre = string.Empty;
        private string costdesc = string.Empty;
        private string department = string.Empty;
        private string classification = string.Empty;
        private string category = string.Empty;
        private string division = string.Empty;
        private string section = string.Empty;
        private string occupation = string.Empty;
        private string company = string.Empty;
        private string percent = string.Empty;
        private string oldcostcentre = string.Empty;
        /// <summary>
        /// Cost centre of the grid row last checked in the change-mode loop of
        /// GetCostCenterByEmpAndPeriod. If no row matched, it ends as the last row's cost centre,
        /// and the method then appends a new row.
        /// </summary>
        private string scostctrl = string.Empty;
        private string empno = string.Empty;
        /// <summary>
        /// Set to true by InitializeControls (first request only) and by CreateReport when the
        /// setup value is present. CreateReport uses it to pick the report template.
        /// </summary>
        private bool isMultiLevelCst = false;
        private Core.BaseAdapter Base_Obj = new Core.BaseAdapter();
        private EMSGlobal adtEmsGlobal = new EMSGlobal();
        private CompanynameAdapter adpCompanyname = new CompanynameAdapter();

        /// <summary>
        /// ID of the grid row being updated, parsed from hfID in the update path of
        /// btnAddCostCenter_Click and matched against each row's ID data key.
        /// </summary>
        private int ID;
        /// <summary>
        /// Shared by AuditTrailInsert and AuditTrailDelete, which each create it on the page's
        /// connection and transaction, generate one audit record, then clear it.
        /// </summary>
        private AUDIT auditmain;
        // Declare BALClient
        EmployeeCostCentreBonusSpecialService.EmployeeCostCentreBonusSpecialBALClient empcostBAL;
        /// <summary>
        /// The service clients below are created new inside each method that uses them. Every call
        /// passes accesstoken, which Page_Load sets first.
        /// </summary>
        CodeService.CodeBALClient codeBAL;
        BO.AccessToken accesstoken;
        EmployeeService.EmployeeBALClient empBAL;
        PeriodService.PeriodBALClient periodBAL;

        /// <summary>
        /// Runs on every request. The per-request setup comes first, the first-request binding
        /// block next, then the dialog registration that every postback needs.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Query object seeded from the login session's period, cycle and year plus the global
            // and session query filters. Used for the employee and period lists and the first grid
            // load.
            EmployeeCostCentreBonusSpecial empcost = new EmployeeCostCentreBonusSpecial();
            empcost.Period.Value = LoginSession.Period;
            empcost.Cycle.Code = LoginSession.Cycle;
            empcost.Period.Year = LoginSession.Year;
            empcost.Query.UQuery =adtEmsGlobal.EmsGlobalQuery();
            empcost.Query.XQuery = EPayrollSession.XQuery;

            // Must run before any service call, because every service call in this page passes
            // this token.
            accesstoken = GetAccessToken();           

            // The presence of the parameter is enough to shrink the grid area and disable Preview,
            // even when its value is not "T". Only "T" locks the rest of the page through
            // GetQueryString.
            if (Request.QueryString["IsChangeCostCtrl"] != null)
            {
                IsChangeCostCtrl = HttpUtility.UrlDecode(Request.QueryString["IsChangeCostCtrl"]);
                divCostCenterSetup.Style.Add("height", "225px");
                btnPreview.Enabled = false;
            }
            else
            {
                divCostCenterSetup.Style.Add("height", "380px");
                btnPreview.Enabled = true;
            }

            // Runs before the dropdowns are bound on the first request and again on postbacks. In
            // change mode it re-applies the session values and locks.
            GetQueryString();
            if (!Page.IsPostBack)
            {
                // Adds the extra COSTCTR columns if missing and shows the configured cost centre
                // levels. This is done once, because the grid keeps the visibility in view state.
                InitializeControls();

                // Order matters: code lists, then employees, then periods. The employee and period
                // selections below depend on those lists being filled.
                DropdownDataBind();
                empddlDatabinding(empcost);                
                BindDropdownPeriod(empcost);
                
                // A period kept in session overrides the login period chosen for the query object.
                if (Session["period"] != null)
                {
                    empcost.Period.Value = Session["period"].ToString();
                }

                // If the chosen period is not in the year's period list, the method warns and
                // returns. That skips the grid load, the data-change settings and all dialog
                // registration for this request.
                if (ddlPeriod.Items.FindByValue(empcost.Period.Value) != null)
                {
                    ddlPeriod.SelectedValue = empcost.Period.Value;
                }
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Employee pay effective period NOT match with cost centre period.", false, null);
                    return;
                }

                // Preselects the employee stored in session when it is in the list. Otherwise both
                // dropdowns are synced to whatever employee number dropdown currently shows.
                if (Session["empIDSelected"] != null && ddlEmployeeNo.Items.FindByValue(Session["empIDSelected"].ToString()) != null)
                {
                    empcost.Employee.No = Session["empIDSelected"].ToString();
                    ddlEmployeeNo.SelectedValue = empcost.Employee.No;
                    ddlEmployeeName.SelectedValue = empcost.Employee.No;
                }
                else
                {

                    empcost.Employee.No = ddlEmployeeNo.SelectedValue;
                    if (ddlEmployeeNo.Items.FindByValue(empcost.Employee.No) != null)
                    {
                        ddlEmployeeNo.SelectedValue = empcost.Employee.No;
                        ddlEmployeeName.SelectedValue = empcost.Employee.No;
                    }         
                }

                GetCostCenterByEmpAndPeriod(empcost);

                // Turned on only while BypassPromptIds is set, then turned off again at the end of
                // Page_Load.
                CheckForDataChanges = true;
                // IDs of the buttons handed to the base page's data-change check, covering the
                // allocate, report, delete, cancel and add actions.
                BypassPromptIds = new string[] { "btnYesAllocate", "btnNoAllocate" , "btnOkReport", "btnOkClose", "imgDelete", "btnPreview", "btnAddNewCancel","btnAddCostCenter","btnAddCostCtrCancel"};
            }
            // Clears any grid selection and the highlight colour on each request. Handlers that
            // follow set a new selection where they need one.
            gvCostCenter.SelectedIndex = -1;
            // Resets the client-side dirty flag on every request.
            SetDirtyOff();
            gvCostCenter.SelectedRowStyle.BackColor = System.Drawing.Color.Transparent;

            //Divalert & confirm dialog controls
            JqueryConfirmDialog(85);
            // Registers the confirmation dialog with YES and NO labels. btnYesAllocate_Click and
            // btnNoAllocate_Click handle those buttons.
            JqueryConfirmDialog("YES", "NO");
            // Binds client-side dialogs to their trigger buttons: employee search in an iframe,
            // add new cost centre, and the report parameter dialog opened by btnPreview.
            JQueryDialog("divEmployeeSearch", btnEmployeeSearch.ID, "Employee Search", 685, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.None, "IFrameEmpSearch", "../PayrollSetup/EmployeeSearch.aspx");
            JQueryDialog("divAddNew", btnAddNewRecord.ID, "Add New Cost Centre", 580, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, false);
            JQueryDialog("divEmployeeSearch", btnEmployeeSearch.ID, "Employee Search", 685, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.None, "IFrameEmpSearch", "../PayrollSetup/EmployeeSearch.aspx");
            JQueryDialog("divEmployeeSearch", btnEmployeeSearch.ID, "Employee Search", 685, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.None, "IFrameEmpSearch", "../PayrollSetup/EmployeeSearch.aspx");
            JQueryDialog("divReportDialog", btnPreview.ID, "REPORT PARAMETER", 750, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, false);
            // The validation dialog, 350 pixels wide, is the last registration before the
            // data-change check is switched off.
            LoadValidationDialog(350, false);
            CheckForDataChanges = false;
        }//End of Load

        /// <summary>
        /// Prepares the COSTCTR table and shows the configured cost centre levels.
        /// </summary>
        public void InitializeControls()
        {
            // Adds six NVARCHAR(30) level columns to COSTCTR when they do not exist. These calls
            // need the connection opened just before and closed after.
            OpenDB();
            ReportEngine.CreateNewFieldIfNotExists("COSTCTR", "CLASSIFICATION", "NVARCHAR(30)", true, ref DbConn);
            ReportEngine.CreateNewFieldIfNotExists("COSTCTR", "DIVISION", "NVARCHAR(30)", true, ref DbConn);
            ReportEngine.CreateNewFieldIfNotExists("COSTCTR", "CATEGORY", "NVARCHAR(30)", true, ref DbConn);
            ReportEngine.CreateNewFieldIfNotExists("COSTCTR", "SECTION", "NVARCHAR(30)", true, ref DbConn);
            ReportEngine.CreateNewFieldIfNotExists("COSTCTR", "OCCUPATION", "NVARCHAR(30)", true, ref DbConn);
            ReportEngine.CreateNewFieldIfNotExists("COSTCTR", "COMPANY", "NVARCHAR(30)", true, ref DbConn);
            CloseDB();

            // The setup value is a comma-separated list of level codes such as "CLS,DIV". An empty
            // value leaves every level row and column as set in the markup.
            string param_multiCst = Base_Obj.LoadSetupParam("multi_level_costctr", "ePayroll");
            if (!string.IsNullOrEmpty(param_multiCst))
            {
                isMultiLevelCst = true;
                // Codes are compared as they stand, without trimming, so each must match a case
                // below exactly. Unknown codes are skipped.
                string[] tmpCst = param_multiCst.Split(',');
                if (tmpCst != null && tmpCst.Length > 0)
                {
                    // visible 2nd,3rd level and 4th levels cost centre based on setup value
                    foreach (string cstLevel in tmpCst)
                    {
                        if (cstLevel == "DEP")
                        {
                            trDepartment.Visible = true;
                            // Each level shows its form row and its grid column, found by header
                            // text. The grid must have exactly one column with that header;
                            // otherwise SingleOrDefault returns null or throws.
                            gvCostCenter.Columns.Cast<DataControlField>().Where(fld => fld.HeaderText == "DEPARTMENT").SingleOrDefault().Visible = true;

                        }
                        else if (cstLevel == "CLS")
                        {
                            trClassification.Visible = true;
                            gvCostCenter.Columns.Cast<DataControlField>().Where(fld => fld.HeaderText == "CLASSIFICATION").SingleOrDefault().Visible = true;

                        }
                        else if (cstLevel == "CAT")
                        {
                            trCategory.Visible = true;
                            gvCostCenter.Columns.Cast<DataControlField>().Where(fld => fld.HeaderText == "CATEGORY").SingleOrDefault().Visible = true;

                        }
                        else if (cstLevel == "DIV")
                        {
                            trDivision.Visible = true;
                            gvCostCenter.Columns.Cast<DataControlField>().Where(fld => fld.HeaderText == "DIVISION").SingleOrDefault().Visible = true;

                        }
                        else if (cstLevel == "SEC")
                        {
                            trSection.Visible = true;
                            gvCostCenter.Columns.Cast<DataControlField>().Where(fld => fld.HeaderText == "SECTION").SingleOrDefault().Visible = true;

                        }
                        else if (cstLevel == "OCU")
                        {
                            trOccupation.Visible = true;
                            gvCostCenter.Columns.Cast<DataControlField>().Where(fld => fld.HeaderText == "OCCUPATION").SingleOrDefault().Visible = true;

                        }
                        else if (cstLevel == "COM")
                        {
                            trCompany.Visible = true;
                            gvCostCenter.Columns.Cast<DataControlField>().Where(fld => fld.HeaderText == "COMPANY").SingleOrDefault().Visible = true;

                        }
                        
                    }

                    // Department is hidden whenever it is not listed. For example, "CLS,DIV" shows
                    // classification and division and hides department.
                    if (!tmpCst.Contains("DEP"))
                    {
                        trDepartment.Visible = false;
                        gvCostCenter.Columns.Cast<DataControlField>().Where(fld => fld.HeaderText == "DEPARTMENT").SingleOrDefault().Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Registers a startup script that sets the hidden BP_bIsDirty field to 'false' when that
        /// element exists on the page.
        /// </summary>
        public void SetDirtyOff()
        {
            string strScript = "";

            strScript = "var dty=document.getElementById('BP_bIsDirty');\r\n";
            strScript += "if (dty != null) { dty.value='false';};\r\n";
            ScriptManager.RegisterStartupScript(Page, typeof(string), "setdirtyoff", strScript, true);
        } 

        /// <summary>
        /// Does nothing unless IsChangeCostCtrl is "T". Because most handlers call it last, the
        /// change-mode locks hold after every postback.
        /// </summary>
        private void GetQueryString()
        {
            if (IsChangeCostCtrl == "T")
            {
                // These five session keys must be set in change mode, since ToString on a missing
                // key throws. The six level keys below fall back to empty strings.
                empno = Session ["empIDSelected"].ToString();
                costcentre = Session["costctr"].ToString();                
                department = Session["dept"].ToString();
                costdesc = Session["costdesc"].ToString();
                oldcostcentre = Session["oldcostcentre"].ToString();
                classification = Session["clss"] != null ? Session["clss"].ToString() : string.Empty;
                category = Session["catg"] != null ? Session["catg"].ToString() : string.Empty;
                division = Session["divi"] != null ? Session["divi"].ToString() : string.Empty;
                section = Session["sect"] != null ? Session["sect"].ToString() : string.Empty;
                occupation = Session["occu"] != null ? Session["occu"].ToString() : string.Empty;
                company = Session["comp"] != null ? Session["comp"].ToString() : string.Empty;
                // Retain Selection

                ddlCostCentre.SelectedValue = costcentre;
                // Selecting a value not yet in the list can fail. On the first request this runs
                // before DropdownDataBind fills the lists.
                ddlDepartment.SelectedValue = department;
                 
                // Change mode fixes the employee but leaves the period selectable here.
                // ToggleEnaDis disables the period dropdown in the same mode.
                ddlEmployeeNo.Enabled = false;
                ddlEmployeeName.Enabled = false;
                ddlPeriod.Enabled = true;
                btnEmployeeSearch.Disabled = true;
                btnPreview.Visible = false;
                moveButton.Visible = false;
                btnAddNewRecord.Visible = false;

                // The *Bw classes are the greyed styles for the navigation buttons. ToggleEnaDis
                // and MoveButtonDisable switch them back.
                btnFirst.Enabled = false;
                btnFirst.CssClass = "moveFirstBw";
                btnPrevious.Enabled = false;
                btnPrevious.CssClass = "movePreviousBw";

                btnLast.Enabled = false;
                btnLast.CssClass = "moveLastBw";
                btnNext.Enabled = false;
                btnNext.CssClass = "moveNextBw";

                css3menu1.Visible = false;
            }
        }

        /// <summary>
        /// Fills the eight code dropdowns. The same Code object is reused, so each call relies on
        /// the category and IsActive values set just before it.
        /// </summary>
        protected void DropdownDataBind()
        {
            Lorrerex.eSolution.ePayroll.BO.Code code = new Lorrerex.eSolution.ePayroll.BO.Code();
            // Department and cost centre are loaded with IsActive 1, and the six level lists with
            // IsActive -1. LoadDropdown applies the same split when it reloads one list.
            code.IsActive = 1;
            code.Category.Code = "DEP"; // Department
            DropdownListDataBind(code, ddlDepartment);


            code.Category.Code = "CST"; // Cost Centre
            DropdownListDataBind(code, ddlCostCentre);

            code.IsActive = -1;
            code.Category.Code = "CLS"; // Classification
            DropdownListDataBind(code, ddlClassification);

            code.Category.Code = "CAT"; // Category
            DropdownListDataBind(code, ddlCategory);

            code.Category.Code = "DIV"; // Division
            DropdownListDataBind(code, ddlDivision);

            code.Category.Code = "SEC"; // Section
            DropdownListDataBind(code, ddlSection);

            code.Category.Code = "OCU"; // Occupation
            DropdownListDataBind(code, ddlOccupation);

            code.Category.Code = "COM"; // Company
            DropdownListDataBind(code, ddlCompany);
        }

        /// <summary>
        /// Loads codes for one category, adds a DESC_CODE column holding description then code in
        /// brackets, and sorts by description. For example, description "Finance" with code "F01"
        /// gives "Finance [F01]".
        /// </summary>
        private void DropdownListDataBind(Lorrerex.eSolution.ePayroll.BO.Code code, DropDownList ddl)
        {
            codeBAL = new CodeService.CodeBALClient();
            DataTable dt = codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0];
            if (dt.Rows.Count > 0)
            {
                DataColumn dc = dt.Columns.Add("DESC_CODE");
                // Column 1 is taken as the description and column 0 as the code, so the service
                // result must keep that column order.
                dc.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                ddl.DataSource = dt;
                ddl.DataBind();
            }

            // A blank item is inserted even when no rows came back. Code that clears a selection
            // by setting SelectedValue to "" relies on this item existing.
            ddl.Items.Insert(0, new ListItem("",""));
        }

        /// <summary>
        /// Binds the employee lists and keeps Session["empID"] pointing at an employee in the list.
        /// </summary>
        private void empddlDatabinding(EmployeeCostCentreBonusSpecial empcost)
        {
            empBAL = new EmployeeService.EmployeeBALClient();
            DataTable dtEmp = empBAL.LoadEmployeeCodeAndNamebyQueryandYear(empcost.Query, empcost.Period, accesstoken).Tables[0];
            if (dtEmp.Rows.Count > 0)
            {
                // Binding reads the view order at DataBind time. The number and report range lists
                // therefore sort by column 0, and the name list, bound after the re-sort, sorts by
                // column 1.
                dtEmp.DefaultView.Sort = dtEmp.Columns[0].ColumnName + " ASC";
                ddlEmployeeNo.DataSource = dtEmp;
                ddlEmployeeNo.DataBind();

                ddlToEmployee.DataSource = dtEmp;
                ddlToEmployee.DataBind();

                ddlFromEmployee.DataSource = dtEmp;
                ddlFromEmployee.DataBind();

                dtEmp.DefaultView.Sort = dtEmp.Columns[1].ColumnName + " ASC";
                ddlEmployeeName.DataSource = dtEmp;
                ddlEmployeeName.DataBind();

                //for report fromEmployeeno fix it to first employee
                if (ddlFromEmployee.Items.Count > 0) 
                {
                    // The report range defaults to the whole list, from the first employee to the
                    // last.
                    ddlFromEmployee.SelectedIndex = 0;
                    ddlToEmployee.SelectedIndex = (ddlToEmployee.Items.Count-1);
                }
            }
            // With no employees the session value is cleared. Otherwise a missing value is set
            // from the current selection.
            if ((ddlEmployeeNo == null) || (!(ddlEmployeeNo.Items.Count > 0)))
                Session["empID"] = null;
            else if (Session["empID"] == null)
            {
                Session["empID"] = ddlEmployeeNo.SelectedValue;
            }

            if (Session["empID"] != null)
            {
                bool found = false;
                // Compares each item's text (ListItem.ToString) with the stored value. If none
                // match, the session falls back to the selected employee number.
                for (int i = 0; i < ddlEmployeeNo.Items.Count; i++)
                    if (ddlEmployeeNo.Items[i].ToString().Trim() == Session["empID"].ToString().Trim())
                    {
                        found = true;
                        break;
                    }

                if (!found)
                    Session["empID"] = ddlEmployeeNo.SelectedValue;
            }

            else
            {
                Session["empID"] = ddlEmployeeNo.SelectedValue;
            }
        }

        /// <summary>
        /// Loads the stored allocation rows for the employee and period in empcost, binds them, and
        /// saves the table to ViewState["dt"]. In change mode it also merges in the session cost
        /// centre.
        /// </summary>
        protected void GetCostCenterByEmpAndPeriod(EmployeeCostCentreBonusSpecial empcost)
        {
            empcostBAL = new EmployeeCostCentreBonusSpecialService.EmployeeCostCentreBonusSpecialBALClient();
            DataTable selectedempcosttbl = new DataTable();
            selectedempcosttbl = empcostBAL.LoadByEmpNoAndPeriod(empcost, accesstoken).Tables[0];
            if (selectedempcosttbl != null && selectedempcosttbl.Rows.Count > 0)
            {
                // Stored rows get an empty NEWADDED value. Only rows added on the page carry "Y",
                // which drives the orange highlight and the Temprow remove path.
                selectedempcosttbl.Columns.Add("NEWADDED", typeof(System.String));
                gvCostCenter.DataSource = selectedempcosttbl;
                gvCostCenter.DataBind();

                // With exactly one stored row, its delete button is disabled, so the last
                // allocation cannot be removed. With more rows, only the first row's button is set
                // here.
                if (gvCostCenter.Rows.Count == 1)
                {
                    Button imgdltbtn = (Button)gvCostCenter.Rows[0].FindControl("imgDelete");
                    imgdltbtn.Enabled = false;
                    imgdltbtn.CssClass = "deleteImgDisabled";
                }
                else
                {
                    Button imgdltbtn = (Button)gvCostCenter.Rows[0].FindControl("imgDelete");
                    imgdltbtn.Enabled = true;
                    imgdltbtn.CssClass = "deleteImg";
                }

                if (IsChangeCostCtrl == "T")
                {
                    // to check in datatable have this costcentre
                    for (int j = 0; j < gvCostCenter.Rows.Count; j++)
                    {
                        Label lblCostCentre = (Label)gvCostCenter.Rows[j].FindControl("lblCostCentre");
                        Label lblCostDesc = (Label)gvCostCenter.Rows[j].FindControl("lblCostDesc");
                        Label lblDepartment = (Label)gvCostCenter.Rows[j].FindControl("lblDepartment");
                        Label lblClassification = (Label)gvCostCenter.Rows[j].FindControl("lblClassification");
                        Label lblCategory = (Label)gvCostCenter.Rows[j].FindControl("lblCategory");
                        Label lblDivision = (Label)gvCostCenter.Rows[j].FindControl("lblDivision");
                        Label lblSection = (Label)gvCostCenter.Rows[j].FindControl("lblSection");
                        Label lblOccupation = (Label)gvCostCenter.Rows[j].FindControl("lblOccupation");
                        Label lblCompany = (Label)gvCostCenter.Rows[j].FindControl("lblCompany");

                        scostctrl = lblCostCentre.Text;
                        if (scostctrl == costcentre)
                        {
                            lblCostCentre.Text = costcentre;
                            lblDepartment.Text = department;
                            lblClassification.Text = classification;
                            lblCategory.Text = category;
                            lblDivision.Text = division;
                            lblSection.Text = section;
                            lblOccupation.Text = occupation;
                            lblCompany.Text = company;
                            lblCostDesc.Text = costdesc;

                            gvCostCenter.SelectedIndex = j;
                            gvCostCenter.SelectedRowStyle.CssClass = "GridDefaultSelectedRow";
                            break;
                        }
                    }

                    // Unless Session["delete_emp_pros"] is "T", a session cost centre that is not
                    // in the grid is appended as a new row with percent 0.00.
                    if (Session["delete_emp_pros"] == null)
                    {
                        Session["delete_emp_pros"] = "";
                    }

                    if (Session ["delete_emp_pros"].ToString () != "T")
                    {
                        if (scostctrl != costcentre)
                        {
                            // The appended row has no ID value. It is marked NEWADDED "Y" and,
                            // after rebinding, gets the "Temprow" argument so
                            // gvCostCenter_RowDeleting can drop it from ViewState alone.
                            DataRow dr = selectedempcosttbl.NewRow();
                            dr["EMPCODE"] = empno;
                            dr["PERIOD"] = empcost.Period.Value ;
                            dr["COSTCENTRE"] = costcentre;
                            dr["DESC"] = costdesc;
                            dr["DEPARTMENT"] = department;
                            dr["CLASSIFICATION"] = classification;
                            dr["CATEGORY"] = category;
                            dr["DIVISION"] = division;
                            dr["SECTION"] = section;
                            dr["OCCUPATION"] = occupation;
                            dr["COMPANY"] = company;
                            dr["PERCENT"] = "0.00";
                            dr["NEWADDED"] = "Y";
                            selectedempcosttbl.Rows.Add(dr);

                            gvCostCenter.DataSource = selectedempcosttbl;
                            gvCostCenter.DataBind();
                            //highlight in different color to differentiate between RED and newly added.
                            for (int b = 0; b < selectedempcosttbl.Rows.Count; b++)
                            {
                                if (selectedempcosttbl.Rows[b]["NEWADDED"] != null && selectedempcosttbl.Rows[b]["NEWADDED"].ToString() == "Y")
                                {
                                    gvCostCenter.Rows[b].BackColor = System.Drawing.Color.Orange;
                                    ((Button)gvCostCenter.Rows[b].FindControl("imgDelete")).CssClass = "removeImg";
                                    ((Button)gvCostCenter.Rows[b].FindControl("imgDelete")).ToolTip = "Remove";
                                    ((Button)gvCostCenter.Rows[b].FindControl("imgDelete")).CommandArgument = "Temprow";

                                }
                            }
                        }
                    }
                }
                // The table kept here is the working copy that later add, update and remove
                // handlers read and replace.
                this.ViewState["dt"] = selectedempcosttbl;
                selectedempcosttbl.Dispose();
            }
            else
            {
                // populate data if no record is returned, for a newly created entry
                if (scostctrl != costcentre)
                {
                    int IDColumn = 0;
                    selectedempcosttbl = new DataTable();
                    // Same column set as the stored rows plus ID, so the add and update paths in
                    // btnAddCostCenter_Click can reuse this table.
                    selectedempcosttbl.Columns.Add("ID", System.Type.GetType("System.Int32"));
                    selectedempcosttbl.Columns.Add("EMPCODE", System.Type.GetType("System.String"));
                    selectedempcosttbl.Columns.Add("PERIOD", System.Type.GetType("System.String"));
                    selectedempcosttbl.Columns.Add("COSTCENTRE", System.Type.GetType("System.String"));
                    selectedempcosttbl.Columns.Add("DESC", System.Type.GetType("System.String"));
                    selectedempcosttbl.Columns.Add("DEPARTMENT", System.Type.GetType("System.String"));
                    selectedempcosttbl.Columns.Add("CLASSIFICATION", System.Type.GetType("System.String"));
                    selectedempcosttbl.Columns.Add("CATEGORY", System.Type.GetType("System.String"));
                    selectedempcosttbl.Columns.Add("DIVISION", System.Type.GetType("System.String"));
                    selectedempcosttbl.Columns.Add("SECTION", System.Type.GetType("System.String"));
                    selectedempcosttbl.Columns.Add("OCCUPATION", System.Type.GetType("System.String"));
                    selectedempcosttbl.Columns.Add("COMPANY", System.Type.GetType("System.String"));
                    selectedempcosttbl.Columns.Add("PERCENT", System.Type.GetType("System.Double"));
                    selectedempcosttbl.Columns.Add("NEWADDED", System.Type.GetType("System.String"));

                    DataRow dr = selectedempcosttbl.NewRow();
                    dr["ID"] = IDColumn++;
                    dr["EMPCODE"] = empno;
                    dr["PERIOD"] = empcost.Period.Value;
                    dr["COSTCENTRE"] = costcentre;
                    dr["DESC"] = costdesc;
                    dr["DEPARTMENT"] = department;
                    dr["CLASSIFICATION"] = classification;
                    dr["CATEGORY"] = category;
                    dr["DIVISION"] = division;
                    dr["SECTION"] = section;
                    dr["OCCUPATION"] = occupation;
                    dr["COMPANY"] = company;
                    dr["PERCENT"] = "0.00";
                    dr["NEWADDED"] = "Y";
                    selectedempcosttbl.Rows.Add(dr);

                    gvCostCenter.DataSource = selectedempcosttbl;
                    gvCostCenter.DataBind();
                    //highlight in different color to differentiate between RED and newly added.
                    for (int b = 0; b < selectedempcosttbl.Rows.Count; b++)
                    {
                        if (selectedempcosttbl.Rows[b]["NEWADDED"] != null && selectedempcosttbl.Rows[b]["NEWADDED"].ToString() == "Y")
                        {
                            gvCostCenter.Rows[b].BackColor = System.Drawing.Color.Orange;
                            ((Button)gvCostCenter.Rows[b].FindControl("imgDelete")).CssClass = "removeImg";
                            ((Button)gvCostCenter.Rows[b].FindControl("imgDelete")).ToolTip = "Remove";
                            ((Button)gvCostCenter.Rows[b].FindControl("imgDelete")).CommandArgument = "Temprow";

                        }
                    }

                }
                else
                {
                    gvCostCenter.DataSource = null;
                    gvCostCenter.DataBind();
                }

                // Stores the built table, or an empty one, so later handlers find ViewState["dt"]
                // set.
                this.ViewState["dt"] = selectedempcosttbl;
            }

            // Access rules are re-applied after every rebind because binding recreates the grid
            // cells they disable.
            UserAccess();
            GetQueryString();
        }
      
        /// <summary>
        /// Binds the year's periods to the main, report-from and report-to dropdowns and selects
        /// the period held in empcost in all three.
        /// </summary>
        protected void BindDropdownPeriod(EmployeeCostCentreBonusSpecial empcost)
        {
            periodBAL = new PeriodService.PeriodBALClient();
            try
            {
                DataTable period = periodBAL.LoadbyYear(empcost.Period, accesstoken).Tables[0];

                if (period.Rows.Count > 0)
                {
                    ddlPeriod.DataSource = period;
                    ddlPeriod.DataBind();

                    //for report FromPeriod fix it to first period
                    ddlFromPeriod.DataSource = period;
                    ddlFromPeriod.DataBind();
                    //for report ToPeriod fix it to first period
                    ddlToPeriod.DataSource = period;
                    ddlToPeriod.DataBind();

                    ddlPeriod.SelectedValue = empcost.Period.Value;
                    ddlFromPeriod.SelectedValue = empcost.Period.Value;
                    ddlToPeriod.SelectedValue = empcost.Period.Value;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Loads the newly chosen employee for the current period and syncs the name dropdown. Both
        /// dropdowns use the employee number as item value.
        /// </summary>
        protected void ddlEmployeeNo_SelectedIndexChanged(object sender, EventArgs e)
        {
            EmployeeCostCentreBonusSpecial empcost = new EmployeeCostCentreBonusSpecial();
            empcost.Employee.No = ddlEmployeeNo.SelectedValue;
            empcost.Period.Value = ddlPeriod.SelectedValue;
            GetCostCenterByEmpAndPeriod(empcost);
            ddlEmployeeName.SelectedValue = ddlEmployeeNo.SelectedValue;
        }

        protected void ddlEmployeeName_SelectedIndexChanged(object sender, EventArgs e)
        {
            EmployeeCostCentreBonusSpecial empcost = new EmployeeCostCentreBonusSpecial();
            empcost.Employee.No = ddlEmployeeName.SelectedValue;
            empcost.Period.Value = ddlPeriod.SelectedValue;
            GetCostCenterByEmpAndPeriod(empcost);
            ddlEmployeeNo.SelectedValue = ddlEmployeeName.SelectedValue;
        }

        /// <summary>
        /// Reloads the grid for the new period. It reads the employee from the name dropdown, which
        /// holds the same number as the number dropdown.
        /// </summary>
        protected void ddlPeriod_SelectedIndexChanged(object sender, EventArgs e)
        {
            EmployeeCostCentreBonusSpecial empcost = new EmployeeCostCentreBonusSpecial();
            empcost.Employee.No = ddlEmployeeName.SelectedValue;
            empcost.Period.Value = ddlPeriod.SelectedValue;
            GetCostCenterByEmpAndPeriod(empcost);
        }

        /// <summary>
        /// Applies the add, delete and edit rights from the session token's access table, filtered
        /// to a single node. With no token or no matching row, nothing is changed.
        /// </summary>
        private void UserAccess()
        {
            DataTable dtToken = null;

            if (Session["EPayrollToken"] != null)
            {
                dtToken = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;

                DataView dv = new DataView(dtToken);
                dv.RowFilter = "NODE_ID = '2040'";

                if (dv != null)
                {
                    if (dv.Count > 0)
                    {
                        // Flags must be "T". Without add rights the button stays visible but is
                        // disabled.
                        if (dv[0]["ALLOW_ADD"].ToString() == "T")
                        {
                            this.btnAddNewRecord.Visible = true;
                        }
                        else
                        {
                            this.btnAddNewRecord.Enabled = false;
                        }

                        if (dv[0]["ALLOW_DELETE"].ToString() == "T")
                        {
                            this.btnDelete.Visible = true;
                            for (int i = 0; i < gvCostCenter.Rows.Count; i++)
                            {
                                // Cell 1 holds the delete control. Cells 0 and 11 below are the
                                // edit cells, so these indexes depend on the grid's column order
                                // in the markup.
                                gvCostCenter.Rows[i].Cells[1].Enabled = true;
                            }
                        }
                        else
                        {
                            this.btnDelete.Visible = false;
                            for (int i = 0; i < gvCostCenter.Rows.Count; i++)
                            {
                                gvCostCenter.Rows[i].Cells[1].Enabled = false;
                                gvCostCenter.Rows[i].Cells[1].ToolTip = "Access Denied";
                                gvCostCenter.Rows[i].Cells[1].BackColor = System.Drawing.Color.Gray;
                            }

                        }

                        if (dv[0]["ALLOW_EDIT"].ToString() == "T")
                        {
                            for (int i = 0; i < gvCostCenter.Rows.Count; i++)
                            {
                                gvCostCenter.Rows[i].Cells[0].Enabled = true;
                                gvCostCenter.Rows[i].Cells[11].Enabled = true;
                            }
                        }
                        else
                        {
                            for (int i = 0; i < gvCostCenter.Rows.Count; i++)
                            {
                                gvCostCenter.Rows[i].Cells[0].Enabled = false;
                                gvCostCenter.Rows[i].Cells[0].ToolTip = "Access Denied";
                                gvCostCenter.Rows[i].Cells[0].BackColor = System.Drawing.Color.Gray;
                                gvCostCenter.Rows[i].Cells[11].Enabled = false;
                                gvCostCenter.Rows[i].Cells[11].ToolTip = "Access Denied";
                                gvCostCenter.Rows[i].Cells[11].BackColor = System.Drawing.Color.Gray;
                            }

                            // Without edit rights, saving is disabled as well as the edit cells.
                            this.btnSave.Disabled = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes one audit record for an inserted allocation. It uses the page's connection and
        /// transaction, adding all eleven field values and the login period and cycle.
        /// </summary>
        private void AuditTrailInsert(string s_Empno, string s_PeriodLoop, string s_CostCenter, string s_Department, string s_Classification, string s_Category, string s_Division, string s_Section, string s_Occupation, string s_Company, string s_Percent)
        {
            auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
            auditmain.Add("COSTCTR", "EMPCODE", "STRING", "", "", "", s_Empno);
            auditmain.Add("COSTCTR", "PERIOD", "STRING", "", "", "", s_PeriodLoop);
            auditmain.Add("COSTCTR", "COST_CENTRE", "STRING", "", "", "", s_CostCenter);
            auditmain.Add("COSTCTR", "DEPARTMENT", "STRING", "", "", "", s_Department);
            auditmain.Add("COSTCTR", "CLASSIFICATION", "STRING", "", "", "", s_Classification);
            auditmain.Add("COSTCTR", "CATEGORY", "STRING", "", "", "", s_Category);
            auditmain.Add("COSTCTR", "DIVISION", "STRING", "", "", "", s_Division);
            auditmain.Add("COSTCTR", "SECTION", "STRING", "", "", "", s_Section);
            auditmain.Add("COSTCTR", "OCCUPATION", "STRING", "", "", "", s_Occupation);
            auditmain.Add("COSTCTR", "COMPANY", "STRING", "", "", "", s_Company);
            auditmain.Add("COSTCTR", "D_PERCENT", "STRING", "", "", "", s_Percent);
            auditmain.Generate(EPayrollSession.sUserId, DateTime.Now, "", LoginSession.Period, LoginSession.Cycle, "");
            auditmain = null;
        }

        /// <summary>
        /// Writes one DELETE audit record for a cost centre, using the login period and cycle.
        /// </summary>
        private void AuditTrailDelete(string sCostCenter)
        {
            auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
            auditmain.Generate("COSTCTR", "COST_CENTRE", sCostCenter, "", EPayrollSession.sUserId, DateTime.Now, "", "DELETE", "DELETE-COST CENTRE ALLOCATION", "", LoginSession.Period, LoginSession.Cycle);
            auditmain = null;
        }

        /// <summary>
        /// Enables or disables employee navigation, add and preview together. In change mode the
        /// period stays disabled. UserAccess runs last so access restrictions win over b.
        /// </summary>
        protected void ToggleEnaDis(bool b)
        {
            this.ddlEmployeeName.Enabled = b;
            this.ddlEmployeeNo.Enabled = b;
            if (IsChangeCostCtrl == "T")
            {
                this.ddlPeriod.Enabled = false;
            }
            else
            {
                this.ddlPeriod.Enabled = b;
            }
            this.btnEmployeeSearch.Disabled = !b;
            this.btnAddNewRecord.Enabled = b;
            this.btnPreview.Enabled = b;
            this.btnFirst.Enabled = b;
            this.btnPrevious.Enabled = b;
            this.btnNext.Enabled = b;
            this.btnLast.Enabled = b;

            if (!b)
            {
                this.btnFirst.CssClass = "moveFirstBw";
                this.btnPrevious.CssClass = "movePreviousBw";
                this.btnLast.CssClass = "moveLastBw";
                this.btnNext.CssClass = "moveNextBw";
            }
            else
            {
                this.btnFirst.CssClass = "moveFirst";
                this.btnPrevious.CssClass = "movePrevious";
                this.btnLast.CssClass = "moveLast";
                this.btnNext.CssClass = "moveNext";
            }

            UserAccess();
        }

        /// <summary>
        /// Only re-applies change-mode state. The report dialog itself is opened client side
        /// through the JQueryDialog bound to this button in Page_Load.
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            GetQueryString();
        }

        /// <summary>
        /// Passes the report filter to the popup report page through session. The employee and
        /// period ranges are built from the from/to dropdowns, and the raw from/to values are
        /// stored separately.
        /// </summary>
        protected void btnOkReport_Click(object sender, EventArgs e)
        {
            EmployeeCostCentreBonusSpecial empcost = new EmployeeCostCentreBonusSpecial();
            ////For multiple object criteria
            ////Employee:From and To
            empcost.Employee.No = EMSGlobal.SetFromToQuery(ddlFromEmployee, ddlToEmployee);
            ////Period: Loop Until End Period
            empcost.periodstring = EMSGlobal.SetFromToQuery(ddlFromPeriod, ddlToPeriod);

            empcost.ReportUtility.GroupBy1 = ddlGroupby.SelectedItem.Value.Trim();
            empcost.ESetup0.LoginUserID = EPayrollSession.sUserId;

            Session["sessionEmployeeCostCentreBonusSpecial"] = empcost;

            Session["session_empfrom"] = ddlFromEmployee.SelectedValue;
            Session["session_empto"] = ddlToEmployee.SelectedValue;
            Session["session_periodfrom"] = ddlFromPeriod.SelectedValue;
            Session["session_periodto"] = ddlToPeriod.SelectedValue;

            // The report page is opened as an 800 by 600 popup. It reads the session keys set just
            // above.
            string reportname = "N_CostcentreSetupReport.aspx?";
            ShowDialogPopup(this.Page, reportname, true, false, true, true, false, 800, 600);
        }

        /// <summary>
        /// Discards unsaved edits by reloading the stored rows from the service over
        /// ViewState["dt"], then re-enables navigation.
        /// </summary>
        protected void btnAddNewCancel_Click(object sender, EventArgs e)
        {
            EmployeeCostCentreBonusSpecial empcost = new EmployeeCostCentreBonusSpecial();
            empcost.Employee.No = ddlEmployeeNo.SelectedValue;
            empcost.Period.Value = ddlPeriod.SelectedValue;
            GetCostCenterByEmpAndPeriod(empcost);
            gvCostCenter.SelectedIndex = -1;
            ToggleEnaDis(true);
            GetQueryString();
        }        

        /// <summary>
        /// Handles removal of page-added rows marked "Temprow". It removes the row at the same
        /// index from the ViewState table, relying on the grid rows being in the table's order.
        /// </summary>
        protected void gvCostCenter_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            DataTable selectedemptbl = new DataTable();
            int rowIndex = e.RowIndex;
            empno = ddlEmployeeNo.SelectedValue;
            string period = ddlPeriod.SelectedValue;

            if( ((Button) gvCostCenter.Rows[rowIndex].FindControl("imgDelete") ).CommandArgument =="Temprow")
            {
                if (this.ViewState["dt"] != null)
                    selectedemptbl = (DataTable)this.ViewState["dt"];
                // Nothing is deleted in the database. The row disappears from the working table,
                // and the remaining new rows are highlighted again after rebinding.
                selectedemptbl.Rows.RemoveAt(rowIndex);
                gvCostCenter.DataSource = selectedemptbl;
                gvCostCenter.DataBind();
                //highlight in different color to differentiate between RED and newly added.
                for (int b = 0; b < selectedemptbl.Rows.Count; b++)
                {
                    if (selectedemptbl.Rows[b]["NEWADDED"] != null && selectedemptbl.Rows[b]["NEWADDED"].ToString() == "Y")
                    {
                        gvCostCenter.Rows[b].BackColor = System.Drawing.Color.Orange;
                        ((Button)gvCostCenter.Rows[b].FindControl("imgDelete")).CssClass = "removeImg";
                        ((Button)gvCostCenter.Rows[b].FindControl("imgDelete")).ToolTip = "Remove";
                        ((Button)gvCostCenter.Rows[b].FindControl("imgDelete")).CommandArgument = "Temprow";
                    }
                }
            }
            this.ViewState["dt"] = selectedemptbl;

            UserAccess();
            GetQueryString();
        }

        /// <summary>
        /// Acts only when the clicked button's CommandArgument is "delete". The row is removed from
        /// the ViewState table by its grid index, and the database changes only when the user saves
        /// again.
        /// </summary>
        protected void imgDelete_Click(object sender, EventArgs e)
        {
            Button imgDelete = sender as Button;
            GridViewRow gvr = (GridViewRow)imgDelete.NamingContainer;
            DataTable selectedempcosttbl = new DataTable();
            if (this.ViewState["dt"] != null)
                selectedempcosttbl = (DataTable)this.ViewState["dt"];

            Dictionary<string, object> parameters = new Dictionary<string, object>();
            if (((Button)gvCostCenter.Rows[gvr.RowIndex].FindControl("imgDelete")).CommandArgument == "delete")
            {
                selectedempcosttbl.Rows.RemoveAt(gvr.RowIndex);
                gvCostCenter.DataSource = selectedempcosttbl;
                gvCostCenter.DataBind();
                //highlight in different color to differentiate between RED and newly added.
                for (int b = 0; b < selectedempcosttbl.Rows.Count; b++)
                {
                    if (selectedempcosttbl.Rows[b]["NEWADDED"] != null && selectedempcosttbl.Rows[b]["NEWADDED"].ToString() == "Y")
                    {
                        gvCostCenter.Rows[b].BackColor = System.Drawing.Color.Orange;
                        ((Button)gvCostCenter.Rows[b].FindControl("imgDelete")).CssClass = "removeImg";
                        ((Button)gvCostCenter.Rows[b].FindControl("imgDelete")).ToolTip = "Remove";
                        ((Button)gvCostCenter.Rows[b].FindControl("imgDelete")).CommandArgument = "Temprow";
                    }
                }
                this.ViewState["dt"] = selectedempcosttbl;
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Record Removed! Please set the percent and save the changes.", false, null);
            }
        }

        /// <summary>
        /// For each data row, copies the row's data keys into the hidden fields and builds the
        /// select button's onclick call with those values. After binding, the hidden fields hold
        /// the last row's values.
        /// </summary>
        protected void gvCostCenter_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                Button imgSelect = (Button)e.Row.FindControl("imgSelect");
                // The grid's DataKeys must include ID, COSTCENTRE, DEPARTMENT, PERCENT and the six
                // level names. A key with a null value would fail here.
                hfID.Value = gvCostCenter.DataKeys[e.Row.RowIndex].Values["ID"].ToString();
                hfCostCentre.Value = gvCostCenter.DataKeys[e.Row.RowIndex].Values["COSTCENTRE"].ToString().Trim();
                hfDepartment.Value = gvCostCenter.DataKeys[e.Row.RowIndex].Values["DEPARTMENT"].ToString().Trim();
                hfPercent.Value = gvCostCenter.DataKeys[e.Row.RowIndex].Values["PERCENT"].ToString().Trim();
                hfClassification.Value = gvCostCenter.DataKeys[e.Row.RowIndex].Values["CLASSIFICATION"].ToString().Trim();
                hfCategory.Value = gvCostCenter.DataKeys[e.Row.RowIndex].Values["CATEGORY"].ToString().Trim();
                hfDivision.Value = gvCostCenter.DataKeys[e.Row.RowIndex].Values["DIVISION"].ToString().Trim();
                hfSection.Value = gvCostCenter.DataKeys[e.Row.RowIndex].Values["SECTION"].ToString().Trim();
                hfOccupation.Value = gvCostCenter.DataKeys[e.Row.RowIndex].Values["OCCUPATION"].ToString().Trim();
                hfCompany.Value = gvCostCenter.DataKeys[e.Row.RowIndex].Values["COMPANY"].ToString().Trim();

                string attr = "CallJavascriptMethodToShowDialog('" + hfCostCentre.Value + "','" + hfDepartment.Value + "','" + hfClassification .Value + "','" + hfCategory.Value +"','" + hfDivision.Value + "','" + hfSection.Value + "','" + hfOccupation.Value + "','" + hfCompany.Value + "','" + hfPercent.Value + "','" + hfID.Value + "')";
                imgSelect.Attributes.Add("onclick", attr);
                // Any bound row switches the add dialog to update mode. btnAddCostCenter_Click
                // switches back to add when hfAddNew is "T", and btnAddNewClose_Click resets it.
                btnAddCostCenter.CommandArgument = "Update";
                btnAddCostCenter.Text = "OK";
            }
        }

        /// <summary>
        /// Clears the cost centre and department choices through the blank first item, then clears
        /// the hidden fields used by LoadDropdown.
        /// </summary>
        protected void btnAddCostCtrCancel_Click(object sender, EventArgs e)
        {
            ddlCostCentre.SelectedValue = "";
            ddlDepartment.SelectedValue = "";

            UserAccess();
            GetQueryString();

            hfNewSelectedValue.Value = "";
            hfCodeType.Value = "";
        }

        /// <summary>
        /// Adds a new cost centre row or updates the selected one in the ViewState table, after
        /// checking the grid for duplicates. Nothing is written to the database here.
        /// </summary>
        protected void btnAddCostCenter_Click(object sender, EventArgs e)
        {
            // The client sets hfAddNew to "T" for a new entry. That overrides the "Update"
            // argument left by gvCostCenter_RowDataBound.
            if (hfAddNew.Value == "T")
            {
                btnAddCostCenter.CommandArgument = "";
            }

            DataTable dtSelectedTable = new DataTable();
            if (this.ViewState["dt"] != null)
            {
                dtSelectedTable = (DataTable)this.ViewState["dt"];
                // A table saved before NEWADDED was added gets the column now, so new rows can be
                // marked.
                if (dtSelectedTable.Columns["NEWADDED"] == null)
                {
                    dtSelectedTable.Columns.Add("NEWADDED", System.Type.GetType("System.String"));
                }
            }
            else
            {
                dtSelectedTable = new DataTable();
                // Fallback schema used when no table is in ViewState. Here ID is Int64, while the
                // table built in GetCostCenterByEmpAndPeriod uses Int32.
                dtSelectedTable.Columns.Add("ID", System.Type.GetType("System.Int64"));
                dtSelectedTable.Columns.Add("COSTCENTRE", System.Type.GetType("System.String"));
                dtSelectedTable.Columns.Add("DESC", System.Type.GetType("System.String"));
                dtSelectedTable.Columns.Add("DEPARTMENT", System.Type.GetType("System.String"));
                dtSelectedTable.Columns.Add("CLASSIFICATION", System.Type.GetType("System.String"));
                dtSelectedTable.Columns.Add("CATEGORY", System.Type.GetType("System.String"));
                dtSelectedTable.Columns.Add("DIVISION", System.Type.GetType("System.String"));
                dtSelectedTable.Columns.Add("SECTION", System.Type.GetType("System.String"));
                dtSelectedTable.Columns.Add("OCCUPATION", System.Type.GetType("System.String"));
                dtSelectedTable.Columns.Add("COMPANY", System.Type.GetType("System.String"));
                dtSelectedTable.Columns.Add("PERCENT", System.Type.GetType("System.Double"));
                dtSelectedTable.Columns.Add("NEWADDED", System.Type.GetType("System.String"));
            }

            string param_multiCst = "";
            string[] multiCstList = null;
            // The same comma-separated setup value as in InitializeControls. A non-null list
            // switches duplicate checks to IsDuplicatedData_MultiLevel.
            if (!string.IsNullOrEmpty(Base_Obj.LoadSetupParam("multi_level_costctr", "ePayroll")))
            {
                param_multiCst = Base_Obj.LoadSetupParam("multi_level_costctr", "ePayroll");
                multiCstList = param_multiCst.Split(',');
            }

            string costcenter = string.Empty;
            string department = string.Empty;
            string classification = string.Empty;
            string category = string.Empty;
            string division = string.Empty;
            string section = string.Empty;
            string occupation = string.Empty;
            string company = string.Empty;

            if (IsChangeCostCtrl == "T")
            {
                // In change mode the values come straight from the posted form, keyed by the
                // client ID with '_' replaced by '$'.
                costcenter = Request.Form[ddlCostCentre.ClientID.Replace('_', '$')];
                department = Request.Form[ddlDepartment .ClientID.Replace('_', '$')];
                classification = Request.Form[ddlClassification.ClientID.Replace('_', '$')];
                category = Request.Form[ddlCategory.ClientID.Replace('_', '$')];
                division = Request.Form[ddlDivision.ClientID.Replace('_', '$')];
                section = Request.Form[ddlSection.ClientID.Replace('_', '$')];
                occupation = Request.Form[ddlOccupation.ClientID.Replace('_', '$')];
                company = Request.Form[ddlCompany.ClientID.Replace('_', '$')];
                
                ////case: error on add new when changing cost ctrl.
                ////Flow>>>> (check button yes or no) -> btnAddCostCtrCancel_Click() -> btnAddCostCtrCancel_Click() ----> btnAddCostCenter_Click()) ----> return gridview again find control ddlCostCentre.SelectedValue
                ddlCostCentre.SelectedValue = costcenter;
            }
            else
            {
                // Outside change mode the dropdowns' own selections are used.
                costcenter = ddlCostCentre.SelectedValue;
                department = ddlDepartment.SelectedValue;
                classification = ddlClassification.SelectedValue;
                category = ddlCategory.SelectedValue;
                division = ddlDivision.SelectedValue;
                section = ddlSection.SelectedValue;
                occupation = ddlOccupation.SelectedValue;
                company = ddlCompany.SelectedValue;
            }

            // Trimmed new level values keyed by level name, as IsDuplicatedData_MultiLevel
            // expects.
            Dictionary<string, string> newValues = new Dictionary<string, string>() {
                     {"Department", department.Trim()} ,
                     {"Classification", classification.Trim()},
                     {"Category",category.Trim()},
                     {"Division",division.Trim()},
                     {"Section",section.Trim()},
                     {"Occupation",occupation.Trim()},
                     {"Company",company.Trim()}
                     };
            if (btnAddCostCenter.CommandArgument == "Update")
            {
                // hfID may carry commas around the number, for example "3,", which becomes 3.
                char[] charsToTrim = { ',' };
                ID = Convert.ToInt32(hfID.Value.Trim(charsToTrim));
                // Checks every row except the one being updated. Without multi-level setup, any
                // other row with the same cost centre is rejected, with a more specific message
                // when the department also matches.
                for (int a = 0; a < gvCostCenter.Rows.Count; a++)
                {
                    int ID1 = Convert.ToInt32(gvCostCenter.DataKeys[a].Values["ID"]);
                    if (ID1 == ID) { }     //to put check only yg non selected
                    else
                    {
                        Label lblCostCentre = (Label)gvCostCenter.Rows[a].FindControl("lblCostCentre");
                        Label lblCostDesc = (Label)gvCostCenter.Rows[a].FindControl("lblCostDesc");
                        Label lblDepartment = (Label)gvCostCenter.Rows[a].FindControl("lblDepartment");

                        string msgerr = string.Empty;

                        if (multiCstList != null)
                        {
                            bool isDuplicatedData_ML = IsDuplicatedData_MultiLevel(gvCostCenter.Rows[a], newValues, multiCstList, costcenter.Trim(), ref msgerr);

                            if (isDuplicatedData_ML)
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Warning, msgerr, false, null);
                                return;
                            }
                        }
                        else
                        {
                            if (lblCostCentre.Text.Trim() == costcenter.Trim() &&  lblDepartment .Text.Trim()== department.Trim())
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Duplicate record found where Cost Centre" + " (" + costcenter.Trim() + ") " + "and Department" + " (" + department.Trim() + ")  already exists."
                                    , false, null);
                                return;
                            }
                            else if (lblCostCentre.Text.Trim() == costcenter.Trim())
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Duplicate cost centre.", false, null);
                                return;
                            }
                        }
                    }
                }

                // Finds the row by ID and writes the chosen values into its labels. The grid is
                // not rebound here, so the label changes show without a DataBind.
                for (int a = 0; a < gvCostCenter.Rows.Count; a++)
                {
                    Label lblCostCentre = (Label)gvCostCenter.Rows[a].FindControl("lblCostCentre");
                    Label lblCostDesc = (Label)gvCostCenter.Rows[a].FindControl("lblCostDesc");
                    Label lblDepartment = (Label)gvCostCenter.Rows[a].FindControl("lblDepartment");
                    Label lblClassification = (Label)gvCostCenter.Rows[a].FindControl("lblClassification");
                    Label lblCategory = (Label)gvCostCenter.Rows[a].FindControl("lblCategory");
                    Label lblDivision = (Label)gvCostCenter.Rows[a].FindControl("lblDivision");
                    Label lblSection = (Label)gvCostCenter.Rows[a].FindControl("lblSection");
                    Label lblOccupation = (Label)gvCostCenter.Rows[a].FindControl("lblOccupation");
                    Label lblCompany = (Label)gvCostCenter.Rows[a].FindControl("lblCompany");

                    int ID1 = Convert.ToInt32(gvCostCenter.DataKeys[a].Values["ID"]);
                    if (ID == ID1)
                    {
                        lblCostCentre.Text = ddlCostCentre.SelectedValue;
                        lblDepartment.Text = ddlDepartment.SelectedValue;
                        lblCostDesc.Text = ddlCostCentre.SelectedItem.Text;
                        lblClassification.Text = ddlClassification.SelectedValue;
                        lblCategory.Text = ddlCategory.SelectedValue;
                        lblDivision.Text = ddlDivision.SelectedValue;
                        lblSection.Text = ddlSection.SelectedValue;
                        lblOccupation.Text = ddlOccupation.SelectedValue;
                        lblCompany.Text = ddlCompany.SelectedValue;

                        gvCostCenter.SelectedIndex = a;
                        gvCostCenter.SelectedRowStyle.BackColor = System.Drawing.Color.Orange;

                        // Updates the same row in the ViewState table through a filtered view, for
                        // example "ID = 3". If the table has no row with that ID, only the labels
                        // change.
                        DataView dv = dtSelectedTable.DefaultView;
                        dv.RowFilter = "ID = " + ID.ToString();
                        if (dv != null)
                        {
                            if (dv.Count > 0)
                            {
                                dv[0]["COSTCENTRE"] = ddlCostCentre.SelectedValue;
                                dv[0]["DESC"] = ddlCostCentre.SelectedItem.Text;

                                dv[0]["DEPARTMENT"] = ddlDepartment.SelectedValue;
                                dv[0]["CLASSIFICATION"] = ddlClassification.SelectedValue;
                                dv[0]["CATEGORY"] = ddlCategory.SelectedValue;
                                dv[0]["DIVISION"] = ddlDivision.SelectedValue;
                                dv[0]["SECTION"] = ddlSection.SelectedValue;
                                dv[0]["OCCUPATION"] = ddlOccupation.SelectedValue;
                                dv[0]["COMPANY"] = ddlCompany.SelectedValue;

                                dv[0]["COMPANY"] = ddlCompany.SelectedValue;
                                dv[0]["COMPANY"] = ddlCompany.SelectedValue;
                                dv[0]["COMPANY"] = ddlCompany.SelectedValue;

                                ////this is temporary table, but still not saved to database yet
                                this.ViewState["dt"] = dtSelectedTable;
                            }
                        }
                        ToggleEnaDis(false);
                        break;
                    }
                }

            }
            else // add new
            {
                // Each existing row is checked. Without multi-level setup, a repeated cost centre
                // is rejected unless the session GLID equals the literal tested here.
                for (int a = 0; a < gvCostCenter.Rows.Count; a++)
                {
                    Label lblCostCentre = (Label)gvCostCenter.Rows[a].FindControl("lblCostCentre");

                    if (multiCstList != null)
                    {
                        string msgerr = string.Empty;
                        bool isDuplicatedData_ML = IsDuplicatedData_MultiLevel(gvCostCenter.Rows[a], newValues, multiCstList, costcenter.Trim(), ref msgerr);

                        if (isDuplicatedData_ML)
                        {
                            // The add flag is cleared before returning so the next click does not
                            // stay in add mode.
                            hfAddNew.Value = "";
                            MsgBoxPayroll(this.Page, MessageIcon.Warning, msgerr, false, null);
                            return;
                        }
                    }
                    else
                    {
                        if (lblCostCentre.Text.Trim() == costcenter.Trim() && EPayrollSession.GLID != "TORBENO")
                        {
                            hfAddNew.Value = "";
                            MsgBoxPayroll(this.Page, MessageIcon.Warning, "Duplicate cost centre.", false, null);
                            return;
                        }
                    }

                }

                DataRow dr = dtSelectedTable.NewRow();
                dr["COSTCENTRE"] = costcenter;
                // DESC gets the item text with the bracketed code removed, so "Finance [F01]" is
                // stored as "Finance " with its trailing space.
                dr["DESC"] = RemoveBetween(ddlCostCentre.SelectedItem.Text, '[', ']');
                dr["DEPARTMENT"] = department;
                dr["CLASSIFICATION"] = classification;
                dr["CATEGORY"] = category;
                dr["DIVISION"] = division;
                dr["SECTION"] = section;
                dr["OCCUPATION"] = occupation;
                dr["COMPANY"] = company;
                dr["PERCENT"] = "0.00";
                dr["NEWADDED"] = "Y";
                // New rows get IDs of zero or below so they stay apart from stored IDs. With 3
                // rows the new one gets -3, and a second add then gets -4.
                dr["ID"] = (-gvCostCenter.Rows.Count);

                dtSelectedTable.Rows.Add(dr);

                gvCostCenter.DataSource = dtSelectedTable;
                gvCostCenter.DataBind();
                //highlight in different color to differentiate between RED and newly added.
                for (int b = 0; b < dtSelectedTable.Rows.Count; b++)
                {
                    // Rebinding loses row styling, so each page-added row is highlighted and given
                    // the "Temprow" remove argument again. The last one becomes the selected row.
                    if (dtSelectedTable.Rows[b]["NEWADDED"] != null && dtSelectedTable.Rows[b]["NEWADDED"].ToString() == "Y")
                    {
                        gvCostCenter.Rows[b].BackColor = System.Drawing.Color.Orange;
                        ((Button)gvCostCenter.Rows[b].FindControl("imgDelete")).CssClass = "removeImg";
                        ((Button)gvCostCenter.Rows[b].FindControl("imgDelete")).ToolTip = "Remove";
                        ((Button)gvCostCenter.Rows[b].FindControl("imgDelete")).CommandArgument = "Temprow";

                        gvCostCenter.SelectedIndex = b;
                        gvCostCenter.SelectedRowStyle.BackColor = System.Drawing.Color.Orange;
                    }
                }
                this.ViewState["dt"] = dtSelectedTable;
            }
                      
            // Resets the dialog to blank selections through each list's blank first item, and
            // re-enables Save.
            hfAddNew.Value = "";
            ddlCostCentre.SelectedValue = "";
            ddlDepartment.SelectedValue = "";
            ddlClassification.SelectedValue = "";
            ddlCategory.SelectedValue = "";
            ddlDivision.SelectedValue = "";
            ddlSection.SelectedValue = "";
            ddlOccupation.SelectedValue = "";
            ddlCompany.SelectedValue = "";
            UserAccess();
            this.btnSave.Disabled = false;
            
            GetQueryString();
            ToggleEnaDis(true);
        }

        /// <summary>
        /// Tells whether grid row gvr already holds the new cost centre with the same values for
        /// the configured levels. On a match it sets outputMsg to a message naming the matching
        /// values.
        /// </summary>
        private bool IsDuplicatedData_MultiLevel(GridViewRow gvr, Dictionary <string,string > newValues, string[] multiCstList , string costcenter , ref string outputMsg)
        {
            bool isFound = false;

            Label lblCostCentre = (Label)gvr.FindControl("lblCostCentre");
            Label lblCostDesc = (Label)gvr.FindControl("lblCostDesc");
            Label lblDepartment = (Label)gvr.FindControl("lblDepartment");
            Label lblClassification = (Label)gvr.FindControl("lblClassification");
            Label lblCategory = (Label)gvr.FindControl("lblCategory");
            Label lblDivision = (Label)gvr.FindControl("lblDivision");
            Label lblSection = (Label)gvr.FindControl("lblSection");
            Label lblOccupation = (Label)gvr.FindControl("lblOccupation");
            Label lblCompany = (Label)gvr.FindControl("lblCompany");

            string department = newValues["Department"].ToString();
            string classification = newValues["Classification"].ToString();
            string category = newValues["Category"].ToString();
            string division = newValues["Division"].ToString();
            string section = newValues["Section"].ToString();
            string occupation = newValues["Occupation"].ToString();
            string company = newValues["Company"].ToString();

            if (multiCstList != null)
            {
                string cst1 = string.Empty;
                string str_cst1 = string.Empty;
                string str_cst1Val = string.Empty;
                string str_cst2Val = string.Empty;

                // A single code means two levels: cost centre plus that level. For example, with
                // "DEP", CC100/D1 matches a row CC100/D1 but not CC100/D2.
                if (multiCstList.Length == 1) // 2 Levels
                {
                    cst1 = multiCstList[0].Trim();
                    str_cst1 = string.Empty;
                    str_cst1Val = string.Empty;
                    str_cst2Val = string.Empty;

                    switch (cst1)
                    {
                        case "DEP":
                            str_cst1 = "Department"; str_cst1Val = department.Trim(); str_cst2Val = lblDepartment.Text.Trim();
                            break;
                        case "CLS":
                            str_cst1 = "Classification"; str_cst1Val = classification.Trim(); str_cst2Val = lblClassification.Text.Trim();
                            break;
                        case "CAT":
                            str_cst1 = "Category"; str_cst1Val = category.Trim(); str_cst2Val = lblCategory.Text.Trim();
                            break;
                        case "DIV":
                            str_cst1 = "Division"; str_cst1Val = division.Trim(); str_cst2Val = lblDivision.Text.Trim();
                            break;
                        case "SEC":
                            str_cst1 = "Section"; str_cst1Val = section.Trim(); str_cst2Val = lblSection.Text.Trim();
                            break;
                        case "OCU":
                            str_cst1 = "Occupation"; str_cst1Val = occupation.Trim(); str_cst2Val = lblOccupation.Text.Trim();
                            break;
                        case "COM":
                            str_cst1 = "Company"; str_cst1Val = company.Trim(); str_cst2Val = lblCompany.Text.Trim();
                            break;
                        // An unknown code leaves both compared values empty. That level then
                        // always counts as equal, so only the cost centre decides.
                        default:
                            str_cst1 = string.Empty;
                            break;
                    }

                    if (lblCostCentre.Text.Trim() == costcenter.Trim() && str_cst2Val == str_cst1Val)
                    {
                        isFound = true;
                        outputMsg = "Duplicate record found where Cost Centre" + " (" + costcenter.Trim() + ") " + "and " + str_cst1 + " (" + str_cst1Val + ")  already exists.";
                    }
                }
                else ///3 Levels
                {
                    cst1 = multiCstList[0].Trim();
                    string cst2Temp = multiCstList[1].Trim();

                    str_cst1 = string.Empty;
                    str_cst1Val = string.Empty;
                    str_cst2Val = string.Empty;

                    string str_cst2 = string.Empty;
                    string str_cst3Val = string.Empty;
                    string str_cst4Val = string.Empty;

                    switch (cst1)
                    {
                        case "DEP":
                            str_cst1 = "Department"; str_cst1Val = department.Trim(); str_cst2Val = lblDepartment.Text.Trim();
                            break;
                        case "CLS":
                            str_cst1 = "Classification"; str_cst1Val = classification.Trim(); str_cst2Val = lblClassification.Text.Trim();
                            break;
                        case "CAT":
                            str_cst1 = "Category"; str_cst1Val = category.Trim(); str_cst2Val = lblCategory.Text.Trim();
                            break;
                        case "DIV":
                            str_cst1 = "Division"; str_cst1Val = division.Trim(); str_cst2Val = lblDivision.Text.Trim();
                            break;
                        case "SEC":
                            str_cst1 = "Section"; str_cst1Val = section.Trim(); str_cst2Val = lblSection.Text.Trim();
                            break;
                        case "OCU":
                            str_cst1 = "Occupation"; str_cst1Val = occupation.Trim(); str_cst2Val = lblOccupation.Text.Trim();
                            break;
                        case "COM":
                            str_cst1 = "Company"; str_cst1Val = company.Trim(); str_cst2Val = lblCompany.Text.Trim();
                            break;
                        default:
                            str_cst1 = string.Empty;
                            break;
                    }

                    switch (cst2Temp)
                    {
                        case "DEP":
                            str_cst2 = "Department"; str_cst3Val = department.Trim(); str_cst4Val = lblDepartment.Text.Trim();
                            break;
                        case "CLS":
                            str_cst2 = "Classification"; str_cst3Val = classification.Trim(); str_cst4Val = lblClassification.Text.Trim();
                            break;
                        case "CAT":
                            str_cst2 = "Category"; str_cst3Val = category.Trim(); str_cst4Val = lblCategory.Text.Trim();
                            break;
                        case "DIV":
                            str_cst2 = "Division"; str_cst3Val = division.Trim(); str_cst4Val = lblDivision.Text.Trim();
                            break;
                        case "SEC":
                            str_cst2 = "Section"; str_cst3Val = section.Trim(); str_cst4Val = lblSection.Text.Trim();
                            break;
                        case "OCU":
                            str_cst2 = "Occupation"; str_cst3Val = occupation.Trim(); str_cst4Val = lblOccupation.Text.Trim();
                            break;
                        case "COM":
                            str_cst2 = "Company"; str_cst3Val = company.Trim(); str_cst4Val = lblCompany.Text.Trim();
                            break;
                        default:
                            str_cst2 = string.Empty;
                            break;
                    }
                   
                    if (lblCostCentre.Text.Trim() == costcenter.Trim() && str_cst2Val == str_cst1Val && str_cst4Val == str_cst3Val )
                    {
                        isFound = true;
                        outputMsg = "Duplicate record found where Cost Centre" + " (" + costcenter.Trim() + ") " + "and "  + str_cst1 + " (" + str_cst1Val + ")" + " and " + str_cst2 + " (" + str_cst3Val + ")  already exists.";
                    }
                }
            }
            return isFound;
        }

        /// <summary>
        /// Removes every begin...end span, each matched as short as possible. For example "A [x] B
        /// [y]" with '[' and ']' gives "A  B ".
        /// </summary>
        private string RemoveBetween(string value, char begin, char end)
        {
            Regex regex = new Regex(string.Format(@"\{0}.*?\{1}", begin, end));
            return regex.Replace(value, string.Empty);
        }

        /// <summary>
        /// Saves the grid for the selected period and every later period in the list. For example,
        /// selected index 2 of 12 periods with 3 rows sends 10 × 3 = 30 entries.
        /// </summary>
        protected void btnYesAllocate_Click(object sender, EventArgs e)
        {
            int rowaffected = 0;
            EmployeeCostCentreBonusSpecial empcost;

            List<EmployeeCostCentreBonusSpecial> empcostlist = new List<EmployeeCostCentreBonusSpecial>();
            
            empcostBAL = new EmployeeCostCentreBonusSpecialService.EmployeeCostCentreBonusSpecialBALClient();

            try
            {
                empcost = new EmployeeCostCentreBonusSpecial();

                for (int b = ddlPeriod.SelectedIndex; b < ddlPeriod.Items.Count; b++)
                {
                    for (int a = 0; a < gvCostCenter.Rows.Count; a++)
                    {

                        // Each entry takes its values from the row's labels and the percent text
                        // box. Decimal.Parse throws on empty or non-numeric text, and the
                        // exception reaches the catch below.
                        empcost = new EmployeeCostCentreBonusSpecial();
                        Dictionary<string, object> parameters = new Dictionary<string, object>();
                        
                        Label lblCostCentre = (Label)gvCostCenter.Rows[a].FindControl("lblCostCentre");
                        Label lblDepartment = (Label)gvCostCenter.Rows[a].FindControl("lblDepartment");
                        Label lblClassification = (Label)gvCostCenter.Rows[a].FindControl("lblClassification");
                        Label lblCategory = (Label)gvCostCenter.Rows[a].FindControl("lblCategory");
                        Label lblDivision = (Label)gvCostCenter.Rows[a].FindControl("lblDivision");
                        Label lblSection = (Label)gvCostCenter.Rows[a].FindControl("lblSection");
                        Label lblOccupation = (Label)gvCostCenter.Rows[a].FindControl("lblOccupation");
                        Label lblCompany = (Label)gvCostCenter.Rows[a].FindControl("lblCompany");
                        TextBox txtPercent = (TextBox)gvCostCenter.Rows[a].FindControl("txtPercent");

                        empcost.Employee.No = ddlEmployeeNo.SelectedValue;
                        empcost.Period.Value = ddlPeriod.Items[b].Value;
                        empcost.CostCentre.Value = lblCostCentre.Text;
                        empcost.department.Value = lblDepartment.Text;
                        empcost.Classification.Value = lblClassification.Text;
                        empcost.Category.Value = lblCategory.Text;
                        empcost.Division.Value = lblDivision.Text;
                        empcost.Section.Value = lblSection.Text;
                        empcost.Occupation.Value = lblOccupation.Text;
                        empcost.Company.Value = lblCompany.Text;
                        empcost.percent = Decimal.Parse(txtPercent.Text);

                        empcost.Cycle.Code = LoginSession.Cycle;
                        empcost.Period.sPeriod = LoginSession.Period;

                        empcostlist.Add(empcost);
                    }
                }
                // Sends every entry in one Insert call with the first argument true. No audit
                // records are written on this path.
                rowaffected = empcostBAL.Insert(true, empcostlist.ToArray(), accesstoken);
                // The working table is dropped and the grid is reloaded from the service, so the
                // view shows the stored state.
                this.ViewState["dt"] = null;

                oldcostcentre = costcentre;
                ToggleEnaDis(true);

                EmployeeCostCentreBonusSpecial empcost1 = new EmployeeCostCentreBonusSpecial();
                empcost1.Employee.No = ddlEmployeeNo.SelectedValue;
                empcost1.Period.Value = ddlPeriod.SelectedValue;
                GetCostCenterByEmpAndPeriod(empcost1);

                // The success message is shown only when Insert returns 0.
                if (rowaffected == 0)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Success, "Allocate Successful.", false, null);
                }
                gvCostCenter.SelectedIndex = -1;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            GetQueryString();
        }

        /// <summary>
        /// Saves the grid for the selected period only. One insert audit record is written per row
        /// before the single Insert call with the first argument false.
        /// </summary>
        protected void btnNoAllocate_Click(object sender, EventArgs e)
        {
            int rowaffected = 0;
            EmployeeCostCentreBonusSpecial empcost;

            List<EmployeeCostCentreBonusSpecial> empcostlist = new List<EmployeeCostCentreBonusSpecial>();

            empcostBAL = new EmployeeCostCentreBonusSpecialService.EmployeeCostCentreBonusSpecialBALClient();

            try
            {
                for (int a = 0; a < gvCostCenter.Rows.Count; a++)
                {

                    empcost = new EmployeeCostCentreBonusSpecial();
                    Dictionary<string, object> parameters = new Dictionary<string, object>();
                    Label lblCostCentre = (Label)gvCostCenter.Rows[a].FindControl("lblCostCentre");
                    Label lblDepartment = (Label)gvCostCenter.Rows[a].FindControl("lblDepartment");
                    Label lblClassification = (Label)gvCostCenter.Rows[a].FindControl("lblClassification");
                    Label lblCategory = (Label)gvCostCenter.Rows[a].FindControl("lblCategory");
                    Label lblDivision = (Label)gvCostCenter.Rows[a].FindControl("lblDivision");
                    Label lblSection = (Label)gvCostCenter.Rows[a].FindControl("lblSection");
                    Label lblOccupation = (Label)gvCostCenter.Rows[a].FindControl("lblOccupation");
                    Label lblCompany = (Label)gvCostCenter.Rows[a].FindControl("lblCompany");
                    TextBox txtPercent = (TextBox)gvCostCenter.Rows[a].FindControl("txtPercent");

                    empcost.Employee.No = ddlEmployeeNo.SelectedValue;
                    empcost.Period.Value = ddlPeriod.SelectedValue;
                    empcost.CostCentre.Value = lblCostCentre.Text;
                    empcost.department.Value = lblDepartment.Text;
                    empcost.Classification.Value = lblClassification.Text;
                    empcost.Category.Value = lblCategory.Text;
                    empcost.Division.Value = lblDivision.Text;
                    empcost.Section.Value = lblSection.Text;
                    empcost.Occupation.Value = lblOccupation.Text;
                    empcost.Company.Value = lblCompany.Text;
                    empcost.percent = Decimal.Parse(txtPercent.Text);

                    empcost.Cycle.Code = LoginSession.Cycle;
                    empcost.Period.sPeriod = LoginSession.Period;
                    empcostlist.Add(empcost);

                    // Audit values come from the labels and the raw percent text, not from the
                    // parsed decimal.
                    AuditTrailInsert(empcost.Employee.No, ddlPeriod.SelectedValue, lblCostCentre.Text, lblDepartment.Text, lblClassification.Text, lblCategory.Text, lblDivision.Text, lblSection.Text, lblOccupation.Text, lblCompany.Text, txtPercent.Text);

                }
                rowaffected = empcostBAL.Insert(false, empcostlist.ToArray(), accesstoken);
                this.ViewState["dt"] = null;
                oldcostcentre = costcentre;
                EmployeeCostCentreBonusSpecial empcost1 = new EmployeeCostCentreBonusSpecial();
                empcost1.Employee.No = ddlEmployeeNo.SelectedValue;
                empcost1.Period.Value = ddlPeriod.SelectedValue;
                GetCostCenterByEmpAndPeriod(empcost1);
                gvCostCenter.SelectedIndex = -1;
                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            ToggleEnaDis(true);
            this.btnSave.Disabled = false;
            this.btnAddNewCancel.Enabled = true;
            GetQueryString();
        }

        /// <summary>
        /// Deletes the employee's allocations for the selected period and every later one, writing
        /// one delete audit record per stored cost centre.
        /// </summary>
        protected void btnDeleteAllPeriod_Click(object sender, EventArgs e)
        {
            int rowaffected = 0;
            EmployeeCostCentreBonusSpecial empcost;

            empcostBAL = new EmployeeCostCentreBonusSpecialService.EmployeeCostCentreBonusSpecialBALClient();

            try
            {
                empcost = new EmployeeCostCentreBonusSpecial();
                empcost.Employee.No = ddlEmployeeNo.SelectedValue;
                for (int b = ddlPeriod.SelectedIndex; b < ddlPeriod.Items.Count; b++)
                {
                    // The same entity is reused with only Period.Value changing. Periods with no
                    // stored rows make no delete call.
                    empcost.Period.Value = ddlPeriod.Items[b].Value;
                    DataSet ds = empcostBAL.LoadByEmpNoAndPeriod(empcost, accesstoken);

                    foreach (DataRow drow in ds.Tables[0].Rows)
                    {
                        AuditTrailDelete(drow["COSTCENTRE"].ToString().Trim());
                        // Runs once per stored row, each time for the whole employee and period.
                        // The later calls find the rows already removed by the first.
                        rowaffected = empcostBAL.DeleteByEmpNoAndPeriod(empcost, accesstoken);
                    }
                }

                this.ViewState["dt"] = null;
                oldcostcentre = costcentre;
                ToggleEnaDis(true);

                EmployeeCostCentreBonusSpecial empcost1 = new EmployeeCostCentreBonusSpecial();
                empcost1.Employee.No = ddlEmployeeNo.SelectedValue;
                empcost1.Period.Value = ddlPeriod.SelectedValue;
                GetCostCenterByEmpAndPeriod(empcost1);

                if (rowaffected == 0)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Success, "Delete All Successful.", false, null);
                }

                gvCostCenter.SelectedIndex = -1;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            GetQueryString();
        }

        /// <summary>
        /// Same as btnDeleteAllPeriod_Click but for the selected period alone, followed by a reload
        /// and the standard delete message.
        /// </summary>
        protected void btnDeleteOnePeriod_Click(object sender, EventArgs e)
        {
            int rowaffected = 0;
            EmployeeCostCentreBonusSpecial empcost = new EmployeeCostCentreBonusSpecial();
            empcostBAL = new EmployeeCostCentreBonusSpecialService.EmployeeCostCentreBonusSpecialBALClient();

            try
            {
                empcost.Employee.No = ddlEmployeeNo.SelectedValue;
                empcost.Period.Value = ddlPeriod.SelectedValue;
                DataSet ds = empcostBAL.LoadByEmpNoAndPeriod(empcost, accesstoken);
                foreach (DataRow drow in ds.Tables[0].Rows)
                {
                    AuditTrailDelete(drow["COSTCENTRE"].ToString().Trim());
                    rowaffected = empcostBAL.DeleteByEmpNoAndPeriod(empcost, accesstoken);
                }

                this.ViewState["dt"] = null;
                oldcostcentre = costcentre;

                EmployeeCostCentreBonusSpecial empcost1 = new EmployeeCostCentreBonusSpecial();
                empcost1.Employee.No = ddlEmployeeNo.SelectedValue;
                empcost1.Period.Value = ddlPeriod.SelectedValue;
                GetCostCenterByEmpAndPeriod(empcost1);
                gvCostCenter.SelectedIndex = -1;
                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Delete);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            ToggleEnaDis(true);
            this.btnSave.Disabled = false;
            this.btnAddNewCancel.Enabled = true;
            GetQueryString();
        }

        /// <summary>
        /// Moves the employee selection to first, previous, next or last by the button's command
        /// argument, which is lower-cased before comparing. It then reloads the grid and syncs the
        /// name dropdown.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            int selectedEmp = ddlEmployeeNo.SelectedIndex;
            int totalEmp = ddlEmployeeNo.Items.Count;

            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first": ddlEmployeeNo.SelectedIndex = 0; selectedEmp = 0; break;
                // Previous at index 0 and next at the last index leave the selection unchanged.
                // With an empty list, "last" sets index -1, which clears the selection.
                case "prev": if (selectedEmp > 0) ddlEmployeeNo.SelectedIndex = selectedEmp - 1; break;
                case "next": if (selectedEmp < totalEmp - 1) ddlEmployeeNo.SelectedIndex = selectedEmp + 1; break;
                case "last": ddlEmployeeNo.SelectedIndex = totalEmp - 1; selectedEmp = totalEmp - 1; break;
            }

            EmployeeCostCentreBonusSpecial empcost = new EmployeeCostCentreBonusSpecial();
            empcost.Employee.No = ddlEmployeeNo.SelectedValue;
            empcost.Period.Value = ddlPeriod.SelectedValue;
            GetCostCenterByEmpAndPeriod(empcost);
            ddlEmployeeName.SelectedValue = empcost.Employee.No;

            MoveButtonDisable();
            GetQueryString();
        }

        /// <summary>
        /// Greys first/previous at the first employee and next/last at the last employee. With one
        /// employee all four are disabled.
        /// </summary>
        private void MoveButtonDisable()
        {
            int selectedEmp = ddlEmployeeNo.SelectedIndex;
            int totalEmp = ddlEmployeeNo.Items.Count;
            if (selectedEmp == 0)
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

            if (selectedEmp == totalEmp - 1)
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

        /// <summary>
        /// Reloads one code dropdown, chosen by hfCodeType, and selects hfNewSelectedValue when
        /// that value is in the refreshed list. hfCodeType must hold one of the eight codes, since
        /// there is no default case.
        /// </summary>
        protected void LoadDropdown()
        {
            Lorrerex.eSolution.ePayroll.BO.Code code = new Lorrerex.eSolution.ePayroll.BO.Code();
            code.IsActive = 1;

            DropDownList ddl = null;
            code.Category.Code = hfCodeType.Value;

            switch (hfCodeType.Value)
            {
                case "DEP":
                    ddl = ddlDepartment;
                    break;
                case "CST":
                    ddl = ddlCostCentre;
                    break;
                case "CLS":
                    // Level lists use IsActive -1 while department and cost centre use 1, matching
                    // DropdownDataBind.
                    code.IsActive = -1;
                    ddl = ddlClassification;
                    break;
                case "CAT":
                    code.IsActive = -1;
                    ddl = ddlCategory;
                    break;
                case "DIV":
                    code.IsActive = -1;
                    ddl = ddlDivision;
                    break;
                case "SEC":
                    code.IsActive = -1;
                    ddl = ddlSection;
                    break;
                case "OCU":
                    code.IsActive = -1;
                    ddl = ddlOccupation;
                    break;
                case "COM":
                    code.IsActive = -1;
                    ddl = ddlCompany;
                    break;
            }

            DropdownListDataBind(code, ddl);
            if (ddl.Items.FindByValue(hfNewSelectedValue.Value) != null)
            {
                ddl.SelectedValue = hfNewSelectedValue.Value;
                hfCodeAdd.Value = "";
                hfNewSelectedValue.Value = "";
            }
        }

        protected void btnLoadDropdown_Click(object sender, EventArgs e)
        {
            // A hidden postback target that refreshes the dropdown named in hfCodeType.
            LoadDropdown();
        }

        protected void btnAddNewClose_Click(object sender, EventArgs e)
        {
            // Puts the add dialog back into add mode after gvCostCenter_RowDataBound set it to
            // update.
            btnAddCostCenter.Text = "Add";
            btnAddCostCenter.CommandArgument = "";
            GetQueryString();
        }

        /// <summary>
        /// Reloads the grid for the employee number now in the dropdown, such as after the search
        /// dialog picks one. An empty selection skips the reload.
        /// </summary>
        protected void btnLoadEmployee_Click(object sender, EventArgs e)
        {
            EmployeeCostCentreBonusSpecial empcost = new EmployeeCostCentreBonusSpecial();
            empcost.Employee.No = ddlEmployeeNo.SelectedValue;
            empcost.Period.Value = ddlPeriod.SelectedValue;

            if (!string.IsNullOrEmpty(empcost.Employee.No))
            {
                GetCostCenterByEmpAndPeriod(empcost);
                ddlEmployeeNo.SelectedValue = empcost.Employee.No;
                ddlEmployeeName.SelectedValue = empcost.Employee.No;
            }

            GetQueryString();
        }

         /// <summary>
         /// Reads the COMPANY value of the first company-profile row, trimmed. If the profile table
         /// cannot be opened it returns "".
         /// </summary>
         protected string GetCompanyName()
        { 
        //CompanyName
            OpenDB();
            string temp = string.Empty;
            bool success = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (!success)
            {
                return "";
            }

            DataRow dr = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
            temp = dr["COMPANY"].ToString().Trim();
            CloseDB();
        //End CompanyName
            return temp;
        }

        /// <summary>
        /// Chooses the report template: no levels gives the base file, one code the 2Levels file,
        /// and more codes the 3Levels file.
        /// </summary>
        private string GetGenerateFilename(string[] multiCstList = null)
        {
            if (multiCstList != null)
            {
                if (multiCstList.Length == 1)
                    return "../Upload/PayrollCodeSetup/CostcentreAllocationReport_2Levels.xls";
                else
                    return "../Upload/PayrollCodeSetup/CostcentreAllocationReport_3Levels.xls";
            }
            else
                return "../Upload/PayrollCodeSetup/CostcentreAllocationReport.xls";
        }

        /// <summary>
        /// Builds the cost centre report by filling an Excel template. It returns the workbook, or
        /// null after showing a message.
        /// </summary>
        private ExcelFile CreateReport()
        {

            string periodFrom = string.Empty;
            string periodTo = string.Empty;
            string empFrom = string.Empty;
            string empTo = string.Empty;

            EmployeeCostCentreBonusSpecial empcost = new EmployeeCostCentreBonusSpecial();
            ////For multiple object criteria
            empcost.Employee.No = EMSGlobal.SetFromToQuery(ddlFromEmployee, ddlToEmployee);
            empcost.periodstring = EMSGlobal.SetFromToQuery(ddlFromPeriod, ddlToPeriod);

            empcost.ReportUtility.GroupBy1 = ddlGroupby.SelectedItem.Value.Trim();
            empcost.ESetup0.LoginUserID = EPayrollSession.sUserId;


            empFrom = ddlFromEmployee.SelectedValue;
            empTo = ddlToEmployee.SelectedValue;
            periodFrom = ddlFromPeriod.SelectedValue;
            periodTo = ddlToPeriod.SelectedValue;

            // Read again here because isMultiLevelCst is set on the first request only and a new
            // page instance serves each postback.
            string param_multiCst = Base_Obj.LoadSetupParam("multi_level_costctr", "ePayroll");
            string[] multiCst = null;
            if (!string.IsNullOrEmpty(param_multiCst))
            {
                multiCst = param_multiCst.Split(',');
                isMultiLevelCst = true;
            }

            try
            {
                //Excel file
                XlsFile xls = new XlsFile(true);
                string filename = string.Empty;
                if (isMultiLevelCst)
                    filename = GetGenerateFilename(multiCst);
                else
                    filename = GetGenerateFilename(null);

                if (!string.IsNullOrEmpty(filename))
                {
                    xls.Open(MapPath(filename));

                    using (FlexCelReport xlsreport = new FlexCelReport())
                    {
                        DataSet ds = new DataSet();
                        // The data comes from the service by filter, with its first table named
                        // CSTCENTER for the template.
                        ds = LoadData(empcost);

                        string cst2Name = string.Empty;
                        string cst3Name = string.Empty;

                        if (isMultiLevelCst) // add more columns in report for additional cost centre levels
                            RenderMultiLevelCstData(ref ds, multiCst, ref cst2Name, ref cst3Name);

                        if (ds != null)
                        {
                            xlsreport.AddTable(ds);
                        }

                        // Named values filled into the template's tags: company, ranges, date
                        // parts, time, user and level labels.
                        xlsreport.SetValue("CompanyName", GetCompanyName());
                        xlsreport.SetValue("PeriodFrom", periodFrom);
                        xlsreport.SetValue("PeriodTo", periodTo);
                        xlsreport.SetValue("EmpNo", "From " + empFrom + " to " + empTo);
                        xlsreport.SetValue("Days", DateTime.Now.Day.ToString());
                        xlsreport.SetValue("Months", DateTime.Now.Month.ToString());
                        xlsreport.SetValue("Years", DateTime.Now.Year.ToString());
                        xlsreport.SetValue("Time", DateTime.Now.ToLongTimeString());
                        xlsreport.SetValue("UserId", empcost.ESetup0.LoginUserID);
                        xlsreport.SetValue("SecondLevelCst", cst2Name);
                        xlsreport.SetValue("ThirdLevelCst", cst3Name );


                        // Fills the opened template in place. The returned xls is the same object
                        // that Run wrote into.
                        xlsreport.Run(xls);

                        return xls;
                    }

                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }

            }
            catch (Exception ex)
            {
                // The exception message is checked for OutOfMemoryException to tell the user to
                // shorten the range. Any other error shows its own message, and both return null.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(this.Page, ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Renames the CSTCENTER columns for the first two configured levels to SECONDCST and
        /// THIRDCST and returns their labels. For example, "DIV,SEC" renames DIVISION and SECTION
        /// and returns "Division" and "Section".
        /// </summary>
        private void RenderMultiLevelCstData(ref DataSet ds, string[] multiCstList, ref string secondLevelCst, ref string thirdLevelCst)
        {
            if (multiCstList == null || ds == null)
                return;

            secondLevelCst = string.Empty;
            thirdLevelCst = string.Empty;
            string nName = string.Empty;
            string eName = string.Empty;


            for (int i = 0; i < multiCstList.Length; i++)
            {
                // Codes are upper-cased and trimmed here, so " sec" is accepted, unlike in
                // InitializeControls.
                string multiLevel = multiCstList[i].ToUpper().Trim();

                switch (multiLevel)
                {
                    case "DEP":
                        if (i == 0)
                        {
                            secondLevelCst = "Department";
                            nName = "DEPARTMENT";
                        }
                        else
                        {
                            thirdLevelCst = "Department";
                            eName = "DEPARTMENT";
                        }
                        break;
                    case "CLS":
                        if (i == 0)
                        {
                            secondLevelCst = "Classification";
                            nName = "CLASSIFICATION";
                        }
                        else
                        {
                            thirdLevelCst = "Classification";
                            eName = "CLASSIFICATION";
                        }
                        break;
                    case "CAT":
                        if (i == 0)
                        {
                            secondLevelCst = "Category";
                            nName = "CATEGORY";
                        }
                        else
                        {
                            thirdLevelCst = "Category";
                            eName = "CATEGORY";
                        }
                        break;
                    case "DIV":
                        if (i == 0)
                        {
                            secondLevelCst = "Division";
                            nName = "DIVISION";
                        }
                        else
                        {
                            thirdLevelCst = "Division";
                            eName = "DIVISION";
                        }
                        break;
                    case "SEC":
                        if (i == 0)
                        {
                            secondLevelCst = "Section";
                            nName = "SECTION";
                        }
                        else
                        {
                            thirdLevelCst = "Section";
                            eName = "SECTION";
                        }
                        break;
                    case "OCU":
                        if (i == 0)
                        {
                            secondLevelCst = "Occupation";
                            nName = "OCCUPATION";
                        }
                        else
                        {
                            thirdLevelCst = "Occupation";
                            eName = "OCCUPATION";
                        }
                        break;
                    case "COM":
                        if (i == 0)
                        {
                            secondLevelCst = "Company";
                            nName = "COMPANY";
                        }
                        else
                        {
                            thirdLevelCst = "Company";
                            eName = "COMPANY";
                        }
                        break;
                    default:
                        break;
                }

                // Only the first two codes are examined; later ones are ignored.
                if (i == 1)
                {
                    break;
                }
            }

            // Without a CSTCENTER table nothing is renamed. With it, the table must contain the
            // column named for each recognised code.
            DataTable dt = ds.Tables.Contains("CSTCENTER") ? ds.Tables["CSTCENTER"] : null;
            if (dt == null) return;

            if (!string.IsNullOrEmpty(secondLevelCst)) dt.Columns[nName].ColumnName = "SECONDCST";
            if (!string.IsNullOrEmpty(thirdLevelCst)) dt.Columns[eName].ColumnName = "THIRDCST";

            // The table is removed and added back under the same name after the renames.
            ds.Tables.Remove("CSTCENTER");
            dt.TableName = "CSTCENTER";

            ds.Tables.Add(dt);
        }        

        /// <summary>
        /// Loads report rows for the filter in empcost and names the first table CSTCENTER, the
        /// name the template and RenderMultiLevelCstData rely on.
        /// </summary>
        private DataSet LoadData(EmployeeCostCentreBonusSpecial empcost)
        {
            DataSet ds = new DataSet();

            EmployeeCostCentreBonusSpecialService.EmployeeCostCentreBonusSpecialBALClient reportLoad = new EmployeeCostCentreBonusSpecialService.EmployeeCostCentreBonusSpecialBALClient();
            ds = reportLoad.LoadCostCentreByFilter(empcost, accesstoken);

            ds.Tables[0].TableName = "CSTCENTER";
              

            return ds;
        }

        /// <summary>
        /// Output choice passed to ExportReport by the two export buttons.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1, PDF = 2
        }


        #region ReportProcessingFormat

        /// <summary>
        /// Builds the report and streams it as a download. If CreateReport returns null, nothing is
        /// written and the page renders with the error message.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile workbook = CreateReport();
            if (workbook != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.Excel:
                            // Row heights are fitted to content before saving, so wrapped cells
                            // display fully.
                            workbook.AutofitRowsOnWorkbook(true, true, 1);
                            workbook.Save(stream);

                            // The stream is rewound before its length and bytes are read.
                            // Response.End then stops the rest of the page from being rendered
                            // into the download.
                            stream.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=CostcenterAllocation.xls");
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            // use binary write to prevent transfer encoding errors
                            Response.BinaryWrite(stream.ToArray());
                            Response.Flush();
                            Response.End();
                            break;

                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                // Exports only the first sheet (ActiveSheet is 1-based) to A4
                                // pages, replacing standard fonts through the library's font
                                // mapping.
                                pdf.PageSize = new TPaperDimensions(TPaperSize.A4);
                                pdf.FontMapping = TFontMapping.ReplaceStandardFonts;

                                workbook.ActiveSheet = 1;
                                pdf.Workbook = workbook;
                                pdf.BeginExport(stream);
                                pdf.ExportSheet();
                                pdf.EndExport();

                                stream.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=CostcenterAllocation.pdf");
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(stream.ToArray());
                                Response.Flush();
                                Response.End();
                            }
                            break;
                    }
                }
            }
        }

        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            // Streams the report as an .xls attachment.
            ExportReport(ReportFormat.Excel);
        }

        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            // Streams the report as a PDF attachment.
            ExportReport(ReportFormat.PDF);
        }
        #endregion

    }
}
