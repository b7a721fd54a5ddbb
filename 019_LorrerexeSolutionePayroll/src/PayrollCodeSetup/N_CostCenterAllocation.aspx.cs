/*
 * Lets a user view and edit how one employee's pay is split across cost centres for a payroll
 * period, and export an allocation report. On the first request, Page_Load binds the code,
 * employee and period drop-downs. GetCostCenterByEmpAndPeriod then loads the employee's rows into
 * gvCostCenter and keeps the same DataTable in ViewState["dt"]. The add, update and remove
 * handlers change only that ViewState table and rebind the grid, marking unsaved rows with
 * NEWADDED "Y", an orange background and a Temprow remove button. The allocate buttons read the
 * grid's labels and percent boxes and send them to the cost-centre service. CreateReport fills a
 * FlexCel template from filtered service data, and ExportReport streams it as Excel or PDF.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.Linq;
using System.Xml.XPath;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.EmployeeCostCentreService;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.BO;
using EmployeeServiceLibary = Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.PeriodService;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using FlexCel.Render;

#endregion

namespace Lorrerex.eSolution.ePayroll.PayrollCodeSetup
{
    public partial class N_CostCenterAllocation : EPayrollBasePage
    {
        #region Variables

        /// <summary>
        /// Page_Load sets this from the URL-decoded IsChangeCostCtrl query value. GetQueryString,
        /// GetCostCenterByEmpAndPeriod, ToggleEnaDis and btnAddCostCenter_Click all compare it with
        /// "T" to enter a mode where the employee is fixed and the cost-centre values come from
        /// Session. Page fields do not survive a postback, so Page_Load sets it again on each
        /// request before any event handler runs.
        /// </summary>
        string IsChangeCostCtrl = string.Empty;

        /// <summary>
        /// In change mode, GetQueryString fills these from Session; otherwise they stay empty
        /// strings. GetCostCenterByEmpAndPeriod compares costcentre with each grid row's cost
        /// centre. When no row matches, it builds a new unsaved row from the remaining values.
        /// </summary>
        string costcentre = string.Empty;
        string costdesc = string.Empty;
        string department = string.Empty;
        string classification = string.Empty;
        string category = string.Empty;
        string division = string.Empty;
        string section = string.Empty;
        string occupation = string.Empty;
        string company = string.Empty;
        string percent = string.Empty;
        string oldcostcentre = string.Empty;
        /// <summary>
        /// Holds the last cost-centre label read by the change-mode scan in
        /// GetCostCenterByEmpAndPeriod. After that loop it equals costcentre when a matching row
        /// was found; otherwise it holds the last row's code. It starts empty on each request. So
        /// when there are no stored rows and the page is not in change mode, the test "scostctrl !=
        /// costcentre" compares "" with "" and the grid is cleared.
        /// </summary>
        string scostctrl = string.Empty;
        string empno = string.Empty;
        /// <summary>
        /// Becomes true once the multi_level_costctr setup parameter is non-empty.
        /// InitializeControls sets it only on the first request, so CreateReport sets it again
        /// itself on the export postback before choosing a template.
        /// </summary>
        bool isMultiLevelCst = false;

        /// <summary>
        /// Reads setup parameters by name and module: GLID in Page_Load, and multi_level_costctr in
        /// InitializeControls, btnAddCostCenter_Click and CreateReport.
        /// </summary>
        private Core.BaseAdapter Base_Obj = new Core.BaseAdapter();

        /// <summary>
        /// Key of the grid row being edited. The update branch of btnAddCostCenter_Click parses it
        /// from hfID and matches it against each row's ID data key.
        /// </summary>
        int ID;

        /// <summary>
        /// Audit builder on the open connection and transaction. AuditTrailInsert and
        /// AuditTrailDelete each create it, generate one entry and set it back to null.
        /// </summary>
        AUDIT auditmain;

        /// <summary>
        /// Each method that uses a service client creates a fresh one. Every call passes the access
        /// token that Page_Load fetches on each request.
        /// </summary>
        private EmployeeCostCentreBALClient empcostBAL;
        private CodeBALClient codeBAL;
        private AccessToken accesstoken;
        private EmployeeBALClient empBAL;
        private PeriodBALClient periodBAL;
        /// <summary>
        /// Supplies the UQuery value that Page_Load puts into the employee lookup filter.
        /// </summary>
        private EMSGlobal adtEmsGlobal = new EMSGlobal();
        /// <summary>
        /// Opens the company profile table that GetCompanyName reads for the report header.
        /// </summary>
        private CompanynameAdapter adpCompanyname = new CompanynameAdapter();

        #endregion

        #region Page_Load

        /// <summary>
        /// Runs on every request. The steps before the IsPostBack test repeat on postbacks: token,
        /// change-mode flag, panel height, bonus section and GetQueryString. The first-load block
        /// binds lists and loads the grid once. The dialog and script registrations at the end
        /// repeat each time.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Filter for the first load. Period, cycle and year come from the login session, and
            // the two query values are passed to the employee lookup in empddlDatabinding.
            Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre empcost = new Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre();
            empcost.Period.Value = Lorrerex.WebUtil.LoginSession.Period;
            empcost.Cycle.Code = Lorrerex.WebUtil.LoginSession.Cycle;
            empcost.Period.Year = Lorrerex.WebUtil.LoginSession.Year;
            empcost.Query.UQuery = adtEmsGlobal.EmsGlobalQuery();
            empcost.Query.XQuery = EPayrollSession.XQuery;
            // Every service call below passes the accesstoken field, so this must run before any
            // of them in the request.
            accesstoken = GetAccessToken();
            // Any value of IsChangeCostCtrl, not only "T", shrinks the setup panel to 225px and
            // disables Preview. GetQueryString acts only on "T".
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

            // Shows the special bonus allocation section only when the trimmed GLID setup value
            // equals the literal TLM. Otherwise its visibility is left as declared.
            if (Base_Obj.LoadSetupParam("GLID", "ePayroll").Trim() == "TLM") CostCenterAllocationBonusSpecial.Visible = true;
            
            // This call comes before the first-load block, so on the first request the drop-downs
            // are still unbound here. GetCostCenterByEmpAndPeriod calls GetQueryString again after
            // the lists are bound.
            GetQueryString();
            if (!IsPostBack)
            {
                // Order matters here. InitializeControls adds any missing COSTCTR columns and
                // reveals the configured levels. Code lists, employees and periods are then bound
                // before values are selected and the grid is loaded.
                InitializeControls();
                DropdownDataBind();
                empddlDatabinding(empcost);
                BindDropdownPeriod(empcost);
                // A period stored in Session["period"] replaces the login period as the one to
                // select and load.
                if (Session["period"] != null)
                {
                    empcost.Period.Value = Session["period"].ToString();
                }

                // If the chosen period is not among the year's periods, the user is warned and
                // Page_Load returns at once. On that request the grid is not loaded, and none of
                // the dialogs registered at the end of this method are set up.
                if (ddlPeriod.Items.FindByValue(empcost.Period.Value) != null)
                {
                    ddlPeriod.SelectedValue = empcost.Period.Value;
                }
                else
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Employee pay effective period NOT match with cost centre period.", false, null);
                    return;
                }

                // Prefers the employee stored in Session["empIDSelected"], but only if that number
                // is in the list. Otherwise it uses ddlEmployeeNo's current selection after
                // binding. Both lists get the same value because the name list also uses employee
                // numbers as its values.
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
                // The data-change flag is on while the bypass list is assigned and is switched off
                // again at the end of Page_Load. The listed IDs are the buttons and controls given
                // to the base page as exceptions to its unsaved-change check.
                this.CheckForDataChanges = true;
                this.BypassPromptIds = new string[] 
                { 
                    "btnYesAllocate", 
                    "btnNoAllocate",
                    "btnOkReport",
                    "btnOkClose",
                    "imgDelete",
                    "btnPreview",
                    "btnAddNewCancel",
                    "btnAddCostCenter",
                    "btnAddCostCtrCancel"
                };
            }

            // Each request starts with no selected row and a transparent selected-row colour.
            // Handlers that highlight a row set SelectedIndex and the colour after this line has
            // run.
            gvCostCenter.SelectedIndex = -1;
            // Registers a startup script that sets the hidden BP_bIsDirty field to 'false' when
            // that field exists.
            SetDirtyOff();
            gvCostCenter.SelectedRowStyle.BackColor = Color.Transparent;
            // Dialogs are registered again on each request, each tied to the ID of the button that
            // opens it. The employee search dialog loads EmployeeSearch.aspx in an iframe,
            // divAddNew holds the add/edit form, and divReportDialog holds the report parameters
            // that Preview opens.
            JqueryConfirmDialog(85);
            JqueryConfirmDialog("YES", "NO");
            JQueryDialog("divEmployeeSearch", btnEmployeeSearch.ID, "Employee Search", 685, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.None, "IFrameEmpSearch", "../PayrollSetup/EmployeeSearch.aspx");
            JQueryDialog("divAddNew", btnAddNewRecord.ID, "Add New Cost Centre", 580, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, false);
            JQueryDialog("divEmployeeSearch", btnEmployeeSearch.ID, "Employee Search", 685, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.None, "IFrameEmpSearch", "../PayrollSetup/EmployeeSearch.aspx");
            JQueryDialog("divEmployeeSearch", btnEmployeeSearch.ID, "Employee Search", 685, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.None, "IFrameEmpSearch", "../PayrollSetup/EmployeeSearch.aspx");
            JQueryDialog("divReportDialog", btnPreview.ID, "REPORT PARAMETER", 750, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, false);
            LoadValidationDialog(350, false);
            this.CheckForDataChanges = false;
        }

        #endregion

        #region Initialize

        /// <summary>
        /// Runs only on the first request. It adds any of the six extra level columns missing from
        /// COSTCTR, each as NVARCHAR(30). It then reads multi_level_costctr to decide which level
        /// rows and grid columns to show.
        /// </summary>
        public void InitializeControls()
        {
            // The connection stays open only for the schema checks and is closed before the setup
            // parameter is read.
            OpenDB();
            ReportEngine.CreateNewFieldIfNotExists("COSTCTR", "CLASSIFICATION", "NVARCHAR(30)", true, ref DbConn);
            ReportEngine.CreateNewFieldIfNotExists("COSTCTR", "DIVISION", "NVARCHAR(30)", true, ref DbConn);
            ReportEngine.CreateNewFieldIfNotExists("COSTCTR", "CATEGORY", "NVARCHAR(30)", true, ref DbConn);
            ReportEngine.CreateNewFieldIfNotExists("COSTCTR", "SECTION", "NVARCHAR(30)", true, ref DbConn);
            ReportEngine.CreateNewFieldIfNotExists("COSTCTR", "OCCUPATION", "NVARCHAR(30)", true, ref DbConn);
            ReportEngine.CreateNewFieldIfNotExists("COSTCTR", "COMPANY", "NVARCHAR(30)", true, ref DbConn);
            CloseDB();

            //Multi-level cost centre
            string multiCstParamValue = Base_Obj.LoadSetupParam("multi_level_costctr", "ePayroll");
            // The parameter is a comma-separated list of level codes; "DEP,CLS" shows the
            // department and classification form rows and grid columns. The split entries are
            // compared exactly, so an entry with surrounding spaces matches no branch. An empty
            // parameter leaves isMultiLevelCst false and the layout unchanged.
            if (!string.IsNullOrEmpty(multiCstParamValue))
            {
                isMultiLevelCst = true;
                string[] cstArr = multiCstParamValue.Split(',');
                if (cstArr != null && cstArr.Length > 0)
                {
                    foreach (string cstItem in cstArr)
                    {
                        if (cstItem == "DEP")
                        {
                            this.trDepartment.Visible = true;
                            // The grid column is found by its header text, not its index. The same
                            // lookup is used for each level.
                            gvCostCenter.Columns.Cast<DataControlField>().Where(fld => fld.HeaderText == "DEPARTMENT").SingleOrDefault().Visible = true;
                        }
                        else if (cstItem == "CLS")
                        {
                            this.trClassification.Visible = true;
                            gvCostCenter.Columns.Cast<DataControlField>().Where(fld => fld.HeaderText == "CLASSIFICATION").SingleOrDefault().Visible = true;
                        }
                        else if (cstItem == "CAT")
                        {
                            this.trCategory.Visible = true;
                            gvCostCenter.Columns.Cast<DataControlField>().Where(fld => fld.HeaderText == "CATEGORY").SingleOrDefault().Visible = true;
                        }
                        else if (cstItem == "DIV")
                        {
                            this.trDivision.Visible = true;
                            gvCostCenter.Columns.Cast<DataControlField>().Where(fld => fld.HeaderText == "DIVISION").SingleOrDefault().Visible = true;
                        }
                        else if (cstItem == "SEC")
                        {
                            this.trSection.Visible = true;
                            gvCostCenter.Columns.Cast<DataControlField>().Where(fld => fld.HeaderText == "SECTION").SingleOrDefault().Visible = true;
                        }
                        else if (cstItem == "OCU")
                        {
                            this.trOccupation.Visible = true;
                            gvCostCenter.Columns.Cast<DataControlField>().Where(fld => fld.HeaderText == "OCCUPATION").SingleOrDefault().Visible = true;
                        }
                        else if (cstItem == "COM")
                        {
                            this.trCompany.Visible = true;
                            gvCostCenter.Columns.Cast<DataControlField>().Where(fld => fld.HeaderText == "COMPANY").SingleOrDefault().Visible = true;
                        }
                    }
                    // Department is the only level switched off here when it is not listed. With
                    // "CLS" alone, the department row and column are hidden and classification is
                    // shown.
                    if (!cstArr.Contains("DEP"))
                    {
                        this.trDepartment.Visible = false;
                        gvCostCenter.Columns.Cast<DataControlField>().Where(fld => fld.HeaderText == "DEPARTMENT").SingleOrDefault().Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a two-line script that sets the hidden BP_bIsDirty input to 'false' if it is
        /// present, and registers it to run when the page starts.
        /// </summary>
        public void SetDirtyOff()
        {
            string strScript = "";
            strScript = "var dty=document.getElementById('BP_bIsDirty');\r\n";
            strScript += "if (dty != null) { dty.value='false';};\r\n";
            ScriptManager.RegisterStartupScript(this.Page, typeof(string), "setdirtyoff", strScript, true);
        }

        #endregion

        #region Functions

        /// <summary>
        /// Does nothing unless IsChangeCostCtrl is "T". In that mode it reloads the change values
        /// from Session and preselects cost centre and department. It also disables or hides every
        /// control that would move to another employee, add a row or preview. Most handlers call it
        /// at the end, so the lock holds after each postback.
        /// </summary>
        private void GetQueryString()
        {
            if (IsChangeCostCtrl == "T")
            {
                // These five Session entries are read with ToString directly, so they must be
                // present in change mode. The six level entries fall back to empty strings when
                // missing.
                empno = Session["empIDSelected"].ToString();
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

                ddlCostCentre.SelectedValue = costcentre;
                ddlDepartment.SelectedValue = department;
                ddlEmployeeNo.Enabled = false;
                ddlEmployeeName.Enabled = false;
                ddlPeriod.Enabled = true;
                btnEmployeeSearch.Disabled = true;
                btnPreview.Visible = false;
                moveButton.Visible = false;
                btnAddNewRecord.Visible = false;
                // Each navigation button is disabled and given its "Bw" CSS class together.
                // ToggleEnaDis and MoveButtonDisable pair Enabled false with the Bw class the same
                // way.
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

        //Dropdown DataBinder
        protected void DropdownDataBind()
        {
            // One Code filter object is reused for all eight lists by changing its category code.
            // Department and cost centre are requested with IsActive 1. From classification
            // onward, IsActive is -1 and stays so for the remaining categories, matching the
            // values LoadDropdown uses when it rebinds a single list.
            Lorrerex.eSolution.ePayroll.BO.Code code = new Lorrerex.eSolution.ePayroll.BO.Code();
            code.IsActive = 1;
            code.Category.Code = "DEP";
            DropdownListDataBind(code, ddlDepartment);

            code.Category.Code = "CST";
            DropdownListDataBind(code, ddlCostCentre);

            code.IsActive = -1;
            code.Category.Code = "CLS";
            DropdownListDataBind(code, ddlClassification);

            code.Category.Code = "CAT";
            DropdownListDataBind(code, ddlCategory);

            code.Category.Code = "DIV";
            DropdownListDataBind(code, ddlDivision);

            code.Category.Code = "SEC";
            DropdownListDataBind(code, ddlSection);

            code.Category.Code = "OCU";
            DropdownListDataBind(code, ddlOccupation);

            code.Category.Code = "COM";
            DropdownListDataBind(code, ddlCompany);   
        }

        /// <summary>
        /// Creates a new code client for each call and binds the first table returned. The table's
        /// first column is treated as the code and its second as the description.
        /// </summary>
        private void DropdownListDataBind(Lorrerex.eSolution.ePayroll.BO.Code code, DropDownList ddl)
        {
            codeBAL = new Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient();
            DataTable dtByCatIsActive = codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0];
            if (dtByCatIsActive.Rows.Count > 0)
            {
                // Adds a computed DESC_CODE column: the description, a space, then the code in
                // brackets. Description Finance with code F01 gives "Finance [F01]". RemoveBetween
                // later strips a bracketed part like this from the selected item's text.
                DataColumn dc = dtByCatIsActive.Columns.Add("DESC_CODE"); 
                dc.Expression = dtByCatIsActive.Columns[1].ColumnName + "+' ['+" + dtByCatIsActive.Columns[0].ColumnName + "+']'";
                // Sorting the DefaultView orders the list by description, because binding a
                // DataTable reads its default view.
                dtByCatIsActive.DefaultView.Sort = dtByCatIsActive.Columns[1].ColumnName + " ASC";
                ddl.DataSource = dtByCatIsActive;
                ddl.DataBind();
            }
            // The blank first item is inserted even when no rows came back. This is what lets
            // other handlers reset a list with SelectedValue = "".
            ddl.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Binds the employee number, from, to and name lists from one employee table. Afterwards
        /// it makes sure Session["empID"] points at an employee that is in the list.
        /// </summary>
        private void empddlDatabinding(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre empcost)
        {
            empBAL = new Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient();

            DataTable dtEmpNoName = empBAL.LoadEmployeeCodeAndNamebyQueryandYear(empcost.Query, empcost.Period, accesstoken).Tables[0];
            if (dtEmpNoName.Rows.Count > 0)
            {
                // The same table is bound four times. It is sorted by its first column for the
                // number and range lists, then re-sorted by its second column for the name list.
                // Each DataBind copies the view as it is at that moment, so the later sort does
                // not reorder lists already bound.
                dtEmpNoName.DefaultView.Sort = dtEmpNoName.Columns[0].ColumnName + " ASC";
                ddlEmployeeNo.DataSource = dtEmpNoName;
                ddlEmployeeNo.DataBind();         
                ddlToEmployee.DataSource = dtEmpNoName;
                ddlToEmployee.DataBind();
                ddlFromEmployee.DataSource = dtEmpNoName;
                ddlFromEmployee.DataBind();
                dtEmpNoName.DefaultView.Sort = dtEmpNoName.Columns[1].ColumnName + " ASC";
                ddlEmployeeName.DataSource = dtEmpNoName;
                ddlEmployeeName.DataBind();

                //Get From/To dropdown
                if (ddlFromEmployee.Items.Count > 0)
                {
                    // Defaults the report range to the whole list, from the first employee to the
                    // last; with A001 to A120 bound, the range covers all 120.
                    ddlFromEmployee.SelectedIndex = 0;
                    ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
                }
            }

            // An unset Session["empID"] takes the current selection, and an empty list clears it.
            // The stored value is then compared with each item's trimmed text and replaced by the
            // current selection when nothing matches. With an empty list, both paths end by
            // storing SelectedValue, which is an empty string.
            if ((ddlEmployeeNo != null) && (ddlEmployeeNo.Items.Count > 0))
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
                bool empno_found = false;
                for (int i = 0; i < ddlEmployeeNo.Items.Count; i++)
                    if (ddlEmployeeNo.Items[i].ToString().Trim() == Session["empID"].ToString().Trim())
                    {
                        empno_found = true;
                        break;
                    }

                if (!empno_found)
                    Session["empID"] = ddlEmployeeNo.SelectedValue;
            }
            else
            {
                Session["empID"] = ddlEmployeeNo.SelectedValue;
            }

        }

        /// <summary>
        /// Loads the employee's stored allocations for the period into the grid and into
        /// ViewState["dt"]. The add, edit and remove handlers change that table in memory until an
        /// allocate button saves it. In change mode this method also selects, or appends, the row
        /// for the cost centre passed in Session.
        /// </summary>
        protected void GetCostCenterByEmpAndPeriod(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre empcost)
        {
            empcostBAL = new Lorrerex.eSolution.ePayroll.EmployeeCostCentreService.EmployeeCostCentreBALClient();
            DataTable dt = new DataTable();
            dt = empcostBAL.LoadByEmpNoAndPeriod(empcost, accesstoken).Tables[0];
         
            // The NEWADDED column is added to the service table, so stored rows carry no marker.
            // Rows created on this page get "Y" and are shown as removable temporary rows.
            if (dt != null && dt.Rows.Count > 0)
            {
                dt.Columns.Add("NEWADDED", System.Type.GetType("System.String"));
                gvCostCenter.DataSource = dt;
                gvCostCenter.DataBind();
                // With exactly one stored row, its delete button is disabled and styled as
                // disabled. With more rows, only the first row's button is changed here, and it is
                // set to enabled.
                if (gvCostCenter.Rows.Count == 1)
                {
                    Button imgDelete = (Button)gvCostCenter.Rows[0].FindControl("imgDelete");
                    imgDelete.Enabled = false;
                    imgDelete.CssClass = "deleteImgDisabled";
                }
                else
                {
                    Button imgDelete = (Button)gvCostCenter.Rows[0].FindControl("imgDelete");
                    imgDelete.Enabled = true;
                    imgDelete.CssClass = "deleteImg";
                }

                // In change mode the grid is scanned for the cost centre from Session. The first
                // matching row gets the Session level values and description written into its
                // labels and becomes the selected row. Only the labels change here; dt keeps its
                // stored values.
                if (IsChangeCostCtrl == "T")
                {
                    for (int i = 0; i < gvCostCenter.Rows.Count; i++)
                    {
                        Label lblCostCentre = (Label)gvCostCenter.Rows[i].FindControl("lblCostCentre");
                        Label lblDesc = (Label)gvCostCenter.Rows[i].FindControl("lblCostDesc");
                        Label lblDepartment = (Label)gvCostCenter.Rows[i].FindControl("lblDepartment");
                        Label lblClassification = (Label)gvCostCenter.Rows[i].FindControl("lblClassification");
                        Label lblCategory = (Label)gvCostCenter.Rows[i].FindControl("lblCategory");
                        Label lblDivision = (Label)gvCostCenter.Rows[i].FindControl("lblDivision");
                        Label lblSection = (Label)gvCostCenter.Rows[i].FindControl("lblSection");
                        Label lblOccupation = (Label)gvCostCenter.Rows[i].FindControl("lblOccupation");
                        Label lblCompany = (Label)gvCostCenter.Rows[i].FindControl("lblCompany");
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
                            lblDesc.Text = costdesc;
                            gvCostCenter.SelectedIndex = i;
                            gvCostCenter.SelectedRowStyle.CssClass = "GridDefaultSelectedRow";
                            break;
                        }
                    }
                    // The flag defaults to an empty string so the ToString below cannot fail. When
                    // it is "T", no new row is appended even if the cost centre was not found.
                    if (Session["delete_emp_pros"] == null)
                    {
                        Session["delete_emp_pros"] = "";
                    }

                    if (Session["delete_emp_pros"].ToString() != "T")
                    {
                        // When no row matched, a temporary row for the Session cost centre is
                        // appended with percent 0.00 and NEWADDED "Y". For an employee with rows
                        // C01 and C02 and Session cost centre C03, the grid rebinds with three
                        // rows and the third is orange.
                        if (scostctrl != costcentre)
                        {
                            System.Data.DataRow row = dt.NewRow();
                            row["EMPCODE"] = empno;
                            row["PERIOD"] = empcost.Period.Value;
                            row["COSTCENTRE"] = costcentre;
                            row["DESC"] = costdesc;
                            row["DEPARTMENT"] = department;
                            row["CLASSIFICATION"] = classification;
                            row["CATEGORY"] = category;
                            row["DIVISION"] = division;
                            row["SECTION"] = section;
                            row["OCCUPATION"] = occupation;
                            row["COMPANY"] = company;
                            row["PERCENT"] = "0.00";
                            row["NEWADDED"] = "Y";
                            dt.Rows.Add(row);
                            gvCostCenter.DataSource = dt;
                            gvCostCenter.DataBind();
                            // Rebinding recreates the grid rows, so the orange colour and the
                            // Temprow argument must be reapplied after every DataBind.
                            // gvCostCenter_RowDeleting checks that argument to drop the row from
                            // the in-memory table. Grid row j matches table row j because the grid
                            // is bound straight from dt.
                            for (int j = 0; j < dt.Rows.Count; j++)
                            {
                                if (dt.Rows[j]["NEWADDED"] != null && (dt.Rows[j]["NEWADDED"].ToString() == "Y"))
                                {
                                    gvCostCenter.Rows[j].BackColor = Color.Orange;
                                    ((Button)gvCostCenter.Rows[j].FindControl("imgDelete")).CssClass = "removeImg";
                                    ((Button)gvCostCenter.Rows[j].FindControl("imgDelete")).ToolTip = "Remove";
                                    ((Button)gvCostCenter.Rows[j].FindControl("imgDelete")).CommandArgument = "Temprow";
                                }
                            }
                        }
                    }
                }
                // The table stored here is what btnAddCostCenter_Click, imgDelete_Click and
                // gvCostCenter_RowDeleting read back on the next postback.
                this.ViewState["dt"] = dt;
                dt.Dispose();
            }
            else
            {
                // No stored rows. Outside change mode, both values are empty and the grid is bound
                // to null. In change mode with a Session cost centre, a one-row table is built
                // with the columns the grid binds to. Its single row holds the Session values, ID
                // 0 and percent 0.00.
                if (scostctrl != costcentre)
                {
                    int id = 0;
                    dt = new DataTable();
                    dt.Columns.Add("ID", System.Type.GetType("System.Int32"));
                    dt.Columns.Add("EMPCODE", System.Type.GetType("System.String"));
                    dt.Columns.Add("PERIOD", System.Type.GetType("System.String"));
                    dt.Columns.Add("COSTCENTRE", System.Type.GetType("System.String"));
                    dt.Columns.Add("DESC", System.Type.GetType("System.String"));
                    dt.Columns.Add("DEPARTMENT", System.Type.GetType("System.String"));
                    dt.Columns.Add("CLASSIFICATION", System.Type.GetType("System.String"));
                    dt.Columns.Add("CATEGORY", System.Type.GetType("System.String"));
                    dt.Columns.Add("DIVISION", System.Type.GetType("System.String"));
                    dt.Columns.Add("SECTION", System.Type.GetType("System.String"));
                    dt.Columns.Add("OCCUPATION", System.Type.GetType("System.String"));
                    dt.Columns.Add("COMPANY", System.Type.GetType("System.String"));
                    // PERCENT is a Double column here, so the string "0.00" assigned below is
                    // converted to 0 when the row is set.
                    dt.Columns.Add("PERCENT", System.Type.GetType("System.Double"));
                    dt.Columns.Add("NEWADDED", System.Type.GetType("System.String"));
                    System.Data.DataRow row = dt.NewRow();
                    row["ID"] = id++;
                    row["EMPCODE"] = empno;
                    row["PERIOD"] = empcost.Period.Value;
                    row["COSTCENTRE"] = costcentre;
                    row["DESC"] = costdesc;
                    row["DEPARTMENT"] = department;
                    row["CLASSIFICATION"] = classification;
                    row["CATEGORY"] = category;
                    row["DIVISION"] = division;
                    row["SECTION"] = section;
                    row["OCCUPATION"] = occupation;
                    row["COMPANY"] = company;
                    row["PERCENT"] = "0.00";
                    row["NEWADDED"] = "Y";
                    dt.Rows.Add(row);
                    gvCostCenter.DataSource = dt;
                    gvCostCenter.DataBind();
                    for (int k = 0; k < dt.Rows.Count; k++)
                    {
                        if (dt.Rows[k]["NEWADDED"] != null && (dt.Rows[k]["NEWADDED"].ToString() == "Y"))
                        {
                            gvCostCenter.Rows[k].BackColor = Color.Orange;
                            ((Button)gvCostCenter.Rows[k].FindControl("imgDelete")).CssClass = "removeImg";
                            ((Button)gvCostCenter.Rows[k].FindControl("imgDelete")).ToolTip = "Remove";
                            ((Button)gvCostCenter.Rows[k].FindControl("imgDelete")).CommandArgument = "Temprow";
                        }
                    }
                }
                else
                {
                    gvCostCenter.DataSource = null;
                    gvCostCenter.DataBind();
                }
                // Stores whatever dt holds: the newly built one-row table, or the empty table from
                // the service when the grid was cleared.
                this.ViewState["dt"] = dt;
            }

            // UserAccess must run after binding because it walks the new grid rows. GetQueryString
            // then reapplies the change-mode lock and preselections.
            UserAccess();
            GetQueryString();
        }

        /// <summary>
        /// Loads the session year's periods into the period, from-period and to-period lists and
        /// selects the requested period in all three. The report range therefore defaults to a
        /// single period. When the year has no periods, nothing is bound.
        /// </summary>
        protected void BindDropdownPeriod(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre empcost)
        {
            periodBAL = new Lorrerex.eSolution.ePayroll.PeriodService.PeriodBALClient();
            try
            {
                DataTable dt = periodBAL.LoadbyYear(empcost.Period, accesstoken).Tables[0];
                if (dt.Rows.Count > 0)
                {
                    ddlPeriod.DataSource = dt;
                    ddlPeriod.DataBind();
                    ddlFromPeriod.DataSource = dt;
                    ddlFromPeriod.DataBind();
                    ddlToPeriod.DataSource = dt;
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

        #endregion

        #region Control Events

        /// <summary>
        /// Reloads the grid for the chosen employee number and the current period, then copies the
        /// selection into the name list. This filter carries only employee and period, unlike the
        /// one Page_Load builds.
        /// </summary>
        protected void ddlEmployeeNo_SelectedIndexChanged(object sender, EventArgs e)
        {
            Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre empcost = new Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre();
            empcost.Employee.No = ddlEmployeeNo.SelectedValue;
            empcost.Period.Value = ddlPeriod.SelectedValue;
            GetCostCenterByEmpAndPeriod(empcost);
            ddlEmployeeName.SelectedValue = ddlEmployeeNo.SelectedValue;
        }

        /// <summary>
        /// Same as the number handler but driven by the name list. Its values are employee numbers,
        /// so the value goes straight to the service and to the number list.
        /// </summary>
        protected void ddlEmployeeName_SelectedIndexChanged(object sender, EventArgs e)
        {
            Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre empcost = new Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre();
            empcost.Employee.No = ddlEmployeeName.SelectedValue;
            empcost.Period.Value = ddlPeriod.SelectedValue;
            GetCostCenterByEmpAndPeriod(empcost);
            ddlEmployeeNo.SelectedValue = ddlEmployeeName.SelectedValue;
        }

        /// <summary>
        /// Reloads the current employee's allocations for the newly chosen period, taking the
        /// employee from the name list.
        /// </summary>
        protected void ddlPeriod_SelectedIndexChanged(object sender, EventArgs e)
        {
            Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre empcost = new Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre();
            empcost.Employee.No = ddlEmployeeName.SelectedValue;
            empcost.Period.Value = ddlPeriod.SelectedValue;
            GetCostCenterByEmpAndPeriod(empcost);    
        }

        /// <summary>
        /// Applies the access row for node '2040' from the session token. Delete is controlled
        /// through grid cell 1 and edit through cells 0 and 11, so these indexes depend on the
        /// grid's column order. With no token or no matching row, nothing changes. Denied cells are
        /// disabled, greyed and given an "Access Denied" tooltip, and denied edit also disables
        /// Save.
        /// </summary>
        private void UserAccess()
        {
            DataTable dt = null;
            if (Session["EPayrollToken"] != null)
            {
                dt = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dv = new DataView(dt);
                dv.RowFilter = "NODE_ID = '2040'";
                if (dv != null && dv.Count > 0)
                {
                    //Add New Button
                    if (dv[0]["ALLOW_ADD"].ToString() == "T")
                    {
                        // An allowed add makes the add button visible. A denied add leaves its
                        // visibility alone and only disables it.
                        btnAddNewRecord.Visible = true;
                    }
                    else
                    {
                        btnAddNewRecord.Enabled = false;
                    }
                    //Delete Button
                    if (dv[0]["ALLOW_DELETE"].ToString() == "T")
                    {
                        for (int i = 0; i < gvCostCenter.Rows.Count; i++)
                        {
                            gvCostCenter.Rows[i].Cells[1].Enabled = true;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < gvCostCenter.Rows.Count; i++)
                        {
                            gvCostCenter.Rows[i].Cells[1].Enabled = false;
                            gvCostCenter.Rows[i].Cells[1].ToolTip = "Access Denied";
                            gvCostCenter.Rows[i].Cells[1].BackColor = Color.Gray;
                        }
                    }
                    //Edit Button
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
                            gvCostCenter.Rows[i].Cells[0].BackColor = Color.Gray;
                            gvCostCenter.Rows[i].Cells[11].Enabled = false;
                            gvCostCenter.Rows[i].Cells[11].ToolTip = "Access Denied";
                            gvCostCenter.Rows[i].Cells[11].BackColor = Color.Gray;
                        }
                        btnSave.Disabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Builds one audit entry for a saved allocation row on the current connection and
        /// transaction. Each of the eleven values is recorded against its COSTCTR field name. The
        /// entry is then generated under the logged-in user with the current time and the login
        /// period and cycle. btnNoAllocate_Click calls this once per grid row.
        /// </summary>
        private void AuditTrailInsert(string s_Empno, string s_PeriodLoop, string s_CostCenter
                                        , string s_Department, string s_Classification, string s_Category, string s_Division
                                            , string s_Section, string s_Occupation, string s_Company, string s_Percent)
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
            auditmain.Generate(EPayrollSession.sUserId, DateTime.Now, "", Lorrerex.WebUtil.LoginSession.Period, Lorrerex.WebUtil.LoginSession.Cycle, "");
            auditmain = null;
        }

        /// <summary>
        /// Generates a single DELETE audit entry for the given cost centre on COSTCTR, with the
        /// login period and cycle.
        /// </summary>
        private void AuditTrailDelete(string sCostCenter)
        {
            auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
            auditmain.Generate("COSTCTR", "COST_CENTRE", sCostCenter, "", EPayrollSession.sUserId, DateTime.Now, "", "DELETE", "DELETE-COST CENTRE ALLOCATION", "", Lorrerex.WebUtil.LoginSession.Period, Lorrerex.WebUtil.LoginSession.Cycle);
            auditmain = null;
        }

        /// <summary>
        /// Enables or disables employee selection, search, add, preview and the four navigation
        /// buttons together, switching their CSS between normal and "Bw" classes. In change mode
        /// the period list is forced off whatever b is. UserAccess runs last, so a denied add stays
        /// disabled even when b is true.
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

        /// <summary>
        /// The client opens the report dialog through the dialog bound to this button in Page_Load.
        /// The postback itself only reapplies the change-mode lock.
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            GetQueryString();
        }

        /// <summary>
        /// Builds the report filter from the from/to employee and period lists and the group-by
        /// choice. It stores that filter, plus the four raw selections, in Session for
        /// N_CostcentreSetupReport.aspx, then opens that page in an 800 by 600 popup.
        /// </summary>
        protected void btnOkReport_Click(object sender, EventArgs e)
        {
            Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre empcost = new Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre();

            empcost.Employee.No = EMSGlobal.SetFromToQuery(ddlFromEmployee, ddlToEmployee);
            empcost.periodstring = EMSGlobal.SetFromToQuery(ddlFromPeriod, ddlToPeriod);
            empcost.ReportUtility.GroupBy1 = ddlGroupby.SelectedItem.Value.Trim();
            empcost.ESetup0.LoginUserID = EPayrollSession.sUserId;
            Session["sessionEmployeeCostCentre"] = empcost;
            Session["session_empfrom"] = ddlFromEmployee.SelectedValue;
            Session["session_empto"] = ddlToEmployee.SelectedValue;
            Session["session_periodfrom"] = ddlFromPeriod.SelectedValue;
            Session["session_periodto"] = ddlToPeriod.SelectedValue;

            string sTargetUrl = "N_CostcentreSetupReport.aspx?";
            ShowDialogPopup(this.Page, sTargetUrl, true, false, true, true, false, 800, 600);
        }

        /// <summary>
        /// Discards unsaved edits by reloading the grid from the service for the current employee
        /// and period, which also replaces ViewState["dt"]. It then clears the selection and
        /// re-enables navigation.
        /// </summary>
        protected void btnAddNewCancel_Click(object sender, EventArgs e)
        {
            Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre empcost = new Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre();
            empcost.Employee.No = ddlEmployeeNo.SelectedValue;
            empcost.Period.Value = ddlPeriod.SelectedValue;
            GetCostCenterByEmpAndPeriod(empcost);
            gvCostCenter.SelectedIndex = -1;
            ToggleEnaDis(true);
            GetQueryString();
        }

        /// <summary>
        /// Removes a temporary row. The grid row index is used to delete the same position from the
        /// ViewState table. The grid is then rebound and the orange styling reapplied to the
        /// remaining new rows. The indexes line up because the grid is bound directly from that
        /// table.
        /// </summary>
        protected void gvCostCenter_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
                    int gr = e.RowIndex;
                    empno = ddlEmployeeNo.SelectedValue;
                    string period = ddlPeriod.SelectedValue;
                    if (((Button)gvCostCenter.Rows[gr].FindControl("imgDelete")).CommandArgument == "Temprow")
                    {
                        if (this.ViewState["dt"] != null)
                            dt = (DataTable)this.ViewState["dt"];
                        
                        dt.Rows.RemoveAt(gr);
                        gvCostCenter.DataSource = dt;
                        gvCostCenter.DataBind();
                        for (int j = 0; j < dt.Rows.Count; j++)
                        {
                            if (dt.Rows[j]["NEWADDED"] != null && (dt.Rows[j]["NEWADDED"].ToString() == "Y"))
                            {
                                gvCostCenter.Rows[j].BackColor = Color.Orange;
                                ((Button)gvCostCenter.Rows[j].FindControl("imgDelete")).CssClass = "removeImg";
                                ((Button)gvCostCenter.Rows[j].FindControl("imgDelete")).ToolTip = "Remove";
                                ((Button)gvCostCenter.Rows[j].FindControl("imgDelete")).CommandArgument = "Temprow";
                            }
                        }
                    }
                
            this.ViewState["dt"] = dt;

            UserAccess();
            GetQueryString();
        }

        /// <summary>
        /// Finds the clicked row through the button's naming container. When its command argument
        /// is "delete", the row is dropped from the ViewState table and the grid is rebound. The
        /// service is not called, so stored allocations change only when an allocate button later
        /// sends the remaining rows.
        /// </summary>
        protected void imgDelete_Click(object sender, EventArgs e)
        {
            Button imgDelete = sender as Button;
            GridViewRow drv = (GridViewRow)imgDelete.NamingContainer;
            DataTable dt = new DataTable();

            if (this.ViewState["dt"] != null)
                dt = (DataTable)this.ViewState["dt"];

            Dictionary<string, object> criteria = new Dictionary<string, object>();
            if (((Button)gvCostCenter.Rows[drv.RowIndex].FindControl("imgDelete")).CommandArgument == "delete")
            {
                dt.Rows.RemoveAt(drv.RowIndex);
                gvCostCenter.DataSource = dt;
                gvCostCenter.DataBind();
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    if (dt.Rows[j]["NEWADDED"] != null && (dt.Rows[j]["NEWADDED"].ToString() == "Y"))
                    {
                        gvCostCenter.Rows[j].BackColor = Color.Orange;
                        ((Button)gvCostCenter.Rows[j].FindControl("imgDelete")).CssClass = "removeImg";
                        ((Button)gvCostCenter.Rows[j].FindControl("imgDelete")).ToolTip = "Remove";
                        ((Button)gvCostCenter.Rows[j].FindControl("imgDelete")).CommandArgument = "Temprow";
                    }
                }
                this.ViewState["dt"] = dt;

                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Record Removed! Please set the percent and save the changes.", false, null);
            }
        }

        /// <summary>
        /// For each data row, copies the data keys into hidden fields and builds an onclick call
        /// that passes them to the client dialog. A row with cost centre C01, department D01,
        /// percent 60, ID 4 and no other levels gives
        /// CallJavascriptMethodToShowDialog('C01','D01','','','','','','','60','4'). After binding,
        /// the hidden fields hold the last row's values.
        /// </summary>
        protected void gvCostCenter_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                Button imgSelect = (Button)e.Row.FindControl("imgSelect");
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
                string strMethodScript = "CallJavascriptMethodToShowDialog('" + hfCostCentre.Value + "','" + hfDepartment.Value + "','" + hfClassification.Value + "'," +
                                               "'" + hfCategory.Value + "','" + hfDivision.Value + "','" + hfSection.Value + "','" + hfOccupation.Value + "'," +
                                               "'" + hfCompany.Value + "','" + hfPercent.Value + "','" + hfID.Value + "')";
                imgSelect.Attributes.Add("onclick", strMethodScript);
                // Binding any data row switches the add/edit button into update mode with the text
                // OK. btnAddCostCenter_Click relies on hfAddNew being "T" to turn a click back
                // into an add.
                btnAddCostCenter.CommandArgument = "Update";
                btnAddCostCenter.Text = "OK";
            }
        }

        /// <summary>
        /// Clears the cost centre and department selections and the two hidden fields that
        /// LoadDropdown reads. It then reapplies access rules and change mode.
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
        /// Either appends a new unsaved row to the ViewState table or updates an existing one,
        /// after duplicate checks that depend on multi_level_costctr. Nothing is sent to the
        /// service here; an allocate button sends the rows later. On success, all eight form lists
        /// are reset, Save is enabled and navigation is re-enabled.
        /// </summary>
        protected void btnAddCostCenter_Click(object sender, EventArgs e)
        {
            // An hfAddNew value of "T" marks a new row. Clearing the command argument sends the
            // click down the add branch even though row binding set it to Update.
            if (hfAddNew.Value == "T")
            {
                btnAddCostCenter.CommandArgument = "";
            }

            System.Data.DataTable dt = new System.Data.DataTable();
            // Reuses the table from the last load so that new rows join the existing ones. When
            // there is none, a fresh table is built with the columns the grid and the update
            // filter use.
            if (this.ViewState["dt"] != null)
            {
                dt = (DataTable)this.ViewState["dt"];
                if (dt.Columns["NEWADDED"] == null)
                {
                    dt.Columns.Add("NEWADDED", System.Type.GetType("System.String"));
                }
            }
            else
            {
                dt = new DataTable();
                dt.Columns.Add("ID", System.Type.GetType("System.Int64"));
                dt.Columns.Add("COSTCENTRE", System.Type.GetType("System.String"));
                dt.Columns.Add("DESC", System.Type.GetType("System.String"));
                dt.Columns.Add("DEPARTMENT", System.Type.GetType("System.String"));
                dt.Columns.Add("CLASSIFICATION", System.Type.GetType("System.String"));
                dt.Columns.Add("CATEGORY", System.Type.GetType("System.String"));
                dt.Columns.Add("DIVISION", System.Type.GetType("System.String"));
                dt.Columns.Add("SECTION", System.Type.GetType("System.String"));
                dt.Columns.Add("OCCUPATION", System.Type.GetType("System.String"));
                dt.Columns.Add("COMPANY", System.Type.GetType("System.String"));
                dt.Columns.Add("PERCENT", System.Type.GetType("System.Double"));
                dt.Columns.Add("NEWADDED", System.Type.GetType("System.String"));
            }

            //Multi-level cost centre
            string multiCstParamValue = Base_Obj.LoadSetupParam("multi_level_costctr", "ePayroll");
            // A null list means no multi-level setup, so the single-level duplicate rules below
            // apply.
            string[] multiCstList = null;
            if (!string.IsNullOrEmpty(multiCstParamValue))
            {
                multiCstParamValue = Base_Obj.LoadSetupParam("multi_level_costctr", "ePayroll");
                multiCstList = multiCstParamValue.Split(',');
            }


            string strCstVal = string.Empty;
            string strDepartmentVal = string.Empty;
            string strClassification = string.Empty;
            string strCategory = string.Empty;
            string strDivision = string.Empty;
            string strSection = string.Empty;
            string strOccupation = string.Empty;
            string strCompany = string.Empty;

            //For pop-up window, Request.Form value still current value. 
            //Need to get value from Request.Form instead of using control.SelectedValue
            if (IsChangeCostCtrl == "T")
            {
                // In change mode the values are read straight from the posted form. The key is the
                // control's client ID with underscores replaced by dollar signs, so a client ID
                // a_b_ddlCostCentre becomes a$b$ddlCostCentre.
                strCstVal = Request.Form[ddlCostCentre.ClientID.Replace('_', '$')];
                strDepartmentVal = Request.Form[ddlDepartment.ClientID.Replace('_', '$')];
                strClassification = Request.Form[ddlClassification.ClientID.Replace('_', '$')];
                strCategory = Request.Form[ddlCategory.ClientID.Replace('_', '$')];
                strDivision = Request.Form[ddlDivision.ClientID.Replace('_', '$')];
                strSection = Request.Form[ddlSection.ClientID.Replace('_', '$')];
                strOccupation = Request.Form[ddlOccupation.ClientID.Replace('_', '$')];
                strCompany = Request.Form[ddlCompany.ClientID.Replace('_', '$')];

                //Update DropDList to current values
                ddlCostCentre.SelectedValue = strCstVal;
            }
            else
            {
                //For other page
                strCstVal = ddlCostCentre.SelectedValue;
                // Outside change mode, the bound controls already hold the posted selections.
                strDepartmentVal = ddlDepartment.SelectedValue;
                strClassification = ddlClassification.SelectedValue;
                strCategory = ddlCategory.SelectedValue;
                strDivision = ddlDivision.SelectedValue;
                strSection = ddlSection.SelectedValue;
                strOccupation = ddlOccupation.SelectedValue;
                strCompany = ddlCompany.SelectedValue;
            }


            //Get new Value by control id
            Dictionary<string, string> newValues = new Dictionary<string, string>()
            {
                { "Department", strDepartmentVal.Trim() },
                { "Classification", strClassification.Trim() },
                { "Category", strCategory.Trim() },
                { "Division", strDivision.Trim() },
                { "Section", strSection.Trim() },
                { "Occupation", strOccupation.Trim() },
                { "Company", strCompany.Trim() }
            };
            
            // Update branch. hfID is trimmed of surrounding commas before parsing, so ",4," gives
            // 4; negative IDs of new rows, such as "-2", parse as well. Each row with a different
            // ID is checked for a clash before anything changes. The first clash shows its message
            // and ends the click.
            if (btnAddCostCenter.CommandArgument == "Update")
            {
                char[] trim = { ',' };
                ID = Convert.ToInt32(hfID.Value.Trim(trim));
                for (int i = 0; i < gvCostCenter.Rows.Count; i++)
                {
                    int gvsid = Convert.ToInt32(gvCostCenter.DataKeys[i].Values["ID"]);
                    if (gvsid != ID)
                    {
                        Label lblCostCentre = (Label)gvCostCenter.Rows[i].FindControl("lblCostCentre");
                        Label lblDesc = (Label)gvCostCenter.Rows[i].FindControl("lblCostDesc");
                        Label lblDepartment = (Label)gvCostCenter.Rows[i].FindControl("lblDepartment");
                        string outputMsg = string.Empty;
                        //New multi level cost centre
                        if (multiCstList != null)
                        {
                            // True means this other row already holds the same combination. The
                            // message built by IsDuplicatedData_MultiLevel is shown and nothing
                            // changes.
                            bool isOk = IsDuplicatedData_MultiLevel(gvCostCenter.Rows[i], newValues, multiCstList, strCstVal.Trim(), ref outputMsg);
                            if (isOk)
                            {
                                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, outputMsg, false, null);
                                return;
                            }
                            else
                            {
                                continue;   //Do nothing if no duplicated data
                            }
                        }
                        else
                        {
                            //Original behavior
                            if (lblCostCentre.Text.Trim() == strCstVal.Trim() && lblDepartment.Text.Trim() == strDepartmentVal.Trim())
                            {
                                // Without multi-level setup, any other row with the same cost
                                // centre blocks the update; the department only decides which
                                // message appears. Changing row 4 to C01/D02 while row 2 holds
                                // C01/D01 gives "Duplicate cost centre."
                                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Duplicate record found where Cost Centre (" + strCstVal.Trim() + ") and Department (" + strDepartmentVal.Trim() + ")  already exists.", false, null);
                                return;
                            }
                            else if (lblCostCentre.Text.Trim() == strCstVal.Trim())
                            {
                                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Duplicate cost centre.", false, null);
                                return;
                            }
                        }
                    }
                }


                // Applies the form values to the row whose ID matches. Its labels are updated, and
                // so is its ViewState row, found by filtering the table's default view, e.g. "ID =
                // 4". Values come from the drop-down selections, and the description is the
                // selected item's text.
                for (int i = 0; i < gvCostCenter.Rows.Count; i++)
                {
                    Label lblCostCentre = (Label)gvCostCenter.Rows[i].FindControl("lblCostCentre");
                    Label lblDesc = (Label)gvCostCenter.Rows[i].FindControl("lblCostDesc");
                    Label lblDepartment = (Label)gvCostCenter.Rows[i].FindControl("lblDepartment");
                    Label lblClassification = (Label)gvCostCenter.Rows[i].FindControl("lblClassification");
                    Label lblCategory = (Label)gvCostCenter.Rows[i].FindControl("lblCategory");
                    Label lblDivision = (Label)gvCostCenter.Rows[i].FindControl("lblDivision");
                    Label lblSection = (Label)gvCostCenter.Rows[i].FindControl("lblSection");
                    Label lblOccupation = (Label)gvCostCenter.Rows[i].FindControl("lblOccupation");
                    Label lblCompany = (Label)gvCostCenter.Rows[i].FindControl("lblCompany");
                    int gvsid = Convert.ToInt32(gvCostCenter.DataKeys[i].Values["ID"]);
                    if (ID == gvsid)
                    {
                        lblCostCentre.Text = ddlCostCentre.SelectedValue;
                        lblDepartment.Text = ddlDepartment.SelectedValue;
                        lblDesc.Text = ddlCostCentre.SelectedItem.Text;
                        lblClassification.Text = ddlClassification.SelectedValue;
                        lblCategory.Text = ddlCategory.SelectedValue;
                        lblDivision.Text = ddlDivision.SelectedValue;
                        lblSection.Text = ddlSection.SelectedValue;
                        lblOccupation.Text = ddlOccupation.SelectedValue;
                        lblCompany.Text = ddlCompany.SelectedValue;
                        gvCostCenter.SelectedIndex = i;
                        gvCostCenter.SelectedRowStyle.BackColor = Color.Orange;
                        DataView dv = dt.DefaultView;
                        dv.RowFilter = "ID = " + ID.ToString();
                        if (dv != null && dv.Count > 0)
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
                            this.ViewState["dt"] = dt;
                        }
                        ToggleEnaDis(false);
                        break;
                    }
                }
            }
            else
            {
                // Add branch. Every existing row is checked first, and the new row is appended
                // only if none clashes.
                System.Data.DataRow row;
                //Create new Criteria
                for (int i = 0; i < gvCostCenter.Rows.Count; i++)
                {
                    Label lblCostCentre = (Label)gvCostCenter.Rows[i].FindControl("lblCostCentre");

                    //New multi level cost centre
                    if (multiCstList != null)
                    {
                        string outputMsg = string.Empty;
                        // True means this row has the same cost centre and configured level
                        // values. hfAddNew is cleared so the next click is not forced into add
                        // mode.
                        bool isOk = IsDuplicatedData_MultiLevel(gvCostCenter.Rows[i], newValues, multiCstList, strCstVal.Trim(),ref outputMsg);

                        if (isOk)
                        {
                            hfAddNew.Value = "";
                            MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, outputMsg, false, null);
                            return;
                        }
                    }
                    else
                    {
                        //Original behavior
                        if (EPayrollSession.GLID != "ADCO")
                        {
                            // With no multi-level setup and a GLID other than the literal ADCO, a
                            // second row with the same cost centre is refused. With ADCO, this
                            // branch makes no duplicate check.
                            if (lblCostCentre.Text.Trim() == strCstVal.Trim())
                            {
                                hfAddNew.Value = "";
                                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Duplicate cost centre.", false, null);
                                return;
                            }
                        }
                    }



                }//-----ENDOF FOR EACH ROW---

                // The new row takes the chosen values, percent 0.00 and NEWADDED "Y". Its
                // description is the selected item text with the bracketed code removed, so
                // "Finance [F01]" becomes "Finance " with the trailing space kept.
                row = dt.NewRow();
                row["COSTCENTRE"] = strCstVal;
                row["DESC"] = RemoveBetween(ddlCostCentre.SelectedItem.Text, '[', ']');
                row["DEPARTMENT"] = strDepartmentVal;
                row["CLASSIFICATION"] = strClassification;
                row["CATEGORY"] = strCategory;
                row["DIVISION"] = strDivision;
                row["SECTION"] = strSection;
                row["OCCUPATION"] = strOccupation;
                row["COMPANY"] = strCompany;
                row["PERCENT"] = "0.00";
                row["NEWADDED"] = "Y";
                // A new row's ID is the negated current row count: adding to a 3-row grid gives
                // -3, and to an empty grid gives 0. The update branch finds rows by this ID.
                row["ID"] = -gvCostCenter.Rows.Count;
                dt.Rows.Add(row);
                gvCostCenter.DataSource = dt;
                gvCostCenter.DataBind();
                // After rebinding, every row marked "Y" is coloured and given the Temprow remove
                // button. SelectedIndex is overwritten at each such row, so the last new row ends
                // up selected.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (dt.Rows[i]["NEWADDED"] != null && (dt.Rows[i]["NEWADDED"].ToString() == "Y"))
                    {
                        gvCostCenter.Rows[i].BackColor = Color.Orange;
                        ((Button)gvCostCenter.Rows[i].FindControl("imgDelete")).CssClass = "removeImg";
                        ((Button)gvCostCenter.Rows[i].FindControl("imgDelete")).ToolTip = "Remove";
                        ((Button)gvCostCenter.Rows[i].FindControl("imgDelete")).CommandArgument = "Temprow";
                        gvCostCenter.SelectedIndex = i;
                        gvCostCenter.SelectedRowStyle.BackColor = Color.Orange;
                    }
                }
                this.ViewState["dt"] = dt;
            }
            // The form lists go back to their blank first item, and hfAddNew is cleared for the
            // next click.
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
            btnSave.Disabled = false;
            GetQueryString();
            ToggleEnaDis(true);
        }

        //---For multi-level cost ctr---
        private bool IsDuplicatedData_MultiLevel(GridViewRow gvr, Dictionary<string, string> newValues, string[] multiCstList,string costcenter, ref string outputMsg)
        {
            //Standard data
            bool isDuplicated = false;
            // Compares one grid row with the form values under multi-level setup. It returns true
            // and fills outputMsg when the row matches the cost centre and the configured levels.
            // With one code, only that level is compared; with two or more, only the first two
            // codes are used. With "DEP,CLS", row C01/D01/K1 does not clash with new C01/D01/K2
            // but does with C01/D01/K1. An unknown code leaves both sides empty, so that level
            // always matches.
            Label lblCostCentre = (Label)gvr.FindControl("lblCostCentre");
            Label lblDesc = (Label)gvr.FindControl("lblCostDesc");
            Label lblDepartment = (Label)gvr.FindControl("lblDepartment");
            Label lblClassification = (Label)gvr.FindControl("lblClassification");
            Label lblCategory = (Label)gvr.FindControl("lblCategory");
            Label lblDivision = (Label)gvr.FindControl("lblDivision");
            Label lblSection = (Label)gvr.FindControl("lblSection");
            Label lblOccupation = (Label)gvr.FindControl("lblOccupation");
            Label lblCompany = (Label)gvr.FindControl("lblCompany");
             
            //Get new data
            string nDepartment = newValues["Department"].ToString();
            string nClassification = newValues["Classification"].ToString();
            string nCategory = newValues["Category"].ToString();
            string nDivision = newValues["Division"].ToString();
            string nSection = newValues["Section"].ToString();
            string nOccupation = newValues["Occupation"].ToString();
            string nCompany = newValues["Company"].ToString();

            if (multiCstList != null)
            {
                string costctrType1 = string.Empty;
                string costctrType2 = string.Empty;
                string costctrType3 = string.Empty;
                string eValue = string.Empty;

                if (multiCstList.Length == 1)
                {
                    costctrType1 = multiCstList[0].Trim();
                    costctrType2 = string.Empty;
                    costctrType3 = string.Empty;
                    eValue = string.Empty;

                    //Singe lvl 
                    switch (costctrType1)
                    {
                        case "DEP":
                            costctrType2 = "Department";
                            eValue = nDepartment.Trim();
                            costctrType3 = lblDepartment.Text.Trim();
                            break;

                        case "CLS":
                            costctrType2 = "Classification";
                            eValue = nClassification.Trim();
                            costctrType3 = lblClassification.Text.Trim();
                            break;

                        case "CAT":
                            costctrType2 = "Category";
                            eValue = nCategory.Trim();
                            costctrType3 = lblCategory.Text.Trim();
                            break;

                        case "DIV":
                            costctrType2 = "Division";
                            eValue = nDivision.Trim();
                            costctrType3 = lblDivision.Text.Trim();
                            break;

                        case "SEC":
                            costctrType2 = "Section";
                            eValue = nSection.Trim();
                            costctrType3 = lblSection.Text.Trim();
                            break;

                        case "OCU":
                            costctrType2 = "Occupation";
                            eValue = nOccupation.Trim();
                            costctrType3 = lblOccupation.Text.Trim();
                            break;

                        case "COM":
                            costctrType2 = "Company";
                            eValue = nCompany.Trim();
                            costctrType3 = lblCompany.Text.Trim();
                            break;
                    }


                    // Both sides are trimmed, so the comparison ignores surrounding spaces.
                    if (lblCostCentre.Text.Trim() == costcenter.Trim() && costctrType3 == eValue)
                    {
                        isDuplicated = true;
                        outputMsg = "Duplicate record found where Cost Centre (" + costcenter.Trim() + ") and " 
                            + costctrType2 + " (" + eValue + ")  already exists.";
                    }
                }
                else
                {  
                    //Double level
                    costctrType1 = multiCstList[0].Trim();
                    string costctrType1_1 = multiCstList[1].Trim();

                    costctrType2 = string.Empty;
                    costctrType3 = string.Empty;
                    eValue = string.Empty;
                    string costctrType2_1 = string.Empty;
                    string eValue_1 = string.Empty;
                    string costctrType3_1 = string.Empty;
                   
                    switch (costctrType1)
                    {
                        case "DEP":
                            costctrType2 = "Department";
                            eValue = nDepartment.Trim();
                            costctrType3 = lblDepartment.Text.Trim();
                            break;

                        case "CLS":
                            costctrType2 = "Classification";
                            eValue = nClassification.Trim();
                            costctrType3 = lblClassification.Text.Trim();
                            break;

                        case "CAT":
                            costctrType2 = "Category";
                            eValue = nCategory.Trim();
                            costctrType3 = lblCategory.Text.Trim();
                            break;

                        case "DIV":
                            costctrType2 = "Division";
                            eValue = nDivision.Trim();
                            costctrType3 = lblDivision.Text.Trim();
                            break;

                        case "SEC":
                            costctrType2 = "Section";
                            eValue = nSection.Trim();
                            costctrType3 = lblSection.Text.Trim();
                            break;

                        case "OCU":
                            costctrType2 = "Occupation";
                            eValue = nOccupation.Trim();
                            costctrType3 = lblOccupation.Text.Trim();
                            break;

                        case "COM":
                            costctrType2 = "Company";
                            eValue = nCompany.Trim();
                            costctrType3 = lblCompany.Text.Trim();
                            break;
                    }
   
                    switch (costctrType1_1)
                    {
                        case "DEP":
                            costctrType2_1 = "Department";
                            eValue_1 = nDepartment.Trim();
                            costctrType3_1 = lblDepartment.Text.Trim();
                            break;

                        case "CLS":
                            costctrType2_1 = "Classification";
                            eValue_1 = nClassification.Trim();
                            costctrType3_1 = lblClassification.Text.Trim();
                            break;

                        case "CAT":
                            costctrType2_1 = "Category";
                            eValue_1 = nCategory.Trim();
                            costctrType3_1 = lblCategory.Text.Trim();
                            break;

                        case "DIV":
                            costctrType2_1 = "Division";
                            eValue_1 = nDivision.Trim();
                            costctrType3_1 = lblDivision.Text.Trim();
                            break;

                        case "SEC":
                            costctrType2_1 = "Section";
                            eValue_1 = nSection.Trim();
                            costctrType3_1 = lblSection.Text.Trim();
                            break;

                        case "OCU":
                            costctrType2_1 = "Occupation";
                            eValue_1 = nOccupation.Trim();
                            costctrType3_1 = lblOccupation.Text.Trim();
                            break;

                        case "COM":
                            costctrType2_1 = "Company";
                            eValue_1 = nCompany.Trim();
                            costctrType3_1 = lblCompany.Text.Trim();
                            break;
                    }


                    // All three comparisons must hold; a difference in either level lets the row
                    // through.
                    if (lblCostCentre.Text.Trim() == costcenter.Trim() && costctrType3 == eValue && costctrType3_1 == eValue_1)
                    {
                        isDuplicated = true;
                        outputMsg =   "Duplicate record found where Cost Centre (" 
                            + costcenter.Trim() + ") and " + costctrType2 + " (" + eValue + ") and "
                            + costctrType2_1 + " (" + eValue_1 + ")  already exists.";
                    }
                }
            }

            return isDuplicated;
        }

        /// <summary>
        /// Removes every span from begin to the nearest following end, brackets included. Each
        /// character is escaped with a backslash so that [ and ] are matched literally. "A [x] B
        /// [y]" gives "A  B ".
        /// </summary>
        private string RemoveBetween(string value, char begin, char end)
        {
            Regex regex = new Regex(string.Format("\\{0}.*?\\{1}", begin, end));
            return regex.Replace(value, string.Empty);
        }

        /// <summary>
        /// Saves the grid for the selected period and every later period in the list, with true as
        /// the first argument of Insert. The outer loop starts at the selected index, so with 12
        /// periods, the 3rd selected and 4 grid rows, 10 × 4 = 40 entries go in one call. Each
        /// percent must parse as a decimal, or the click fails before anything is sent.
        /// </summary>
        protected void btnYesAllocate_Click(object sender, EventArgs e)
        {
            int k = 0;
            Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre empcost;
            List<Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre> injectempcost = new List<Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre>();
            empcostBAL = new Lorrerex.eSolution.ePayroll.EmployeeCostCentreService.EmployeeCostCentreBALClient();

            try
            {
                empcost = new Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre();
                for (int p = ddlPeriod.SelectedIndex; p < ddlPeriod.Items.Count; p++)
                {
                    for (int i = 0; i < gvCostCenter.Rows.Count; i++)
                    {
                        empcost = new Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre();
                        Dictionary<string, object> criteria = new Dictionary<string, object>();
                        Label lblCostCentre = (Label)gvCostCenter.Rows[i].FindControl("lblCostCentre");
                        Label lblDepartment = (Label)gvCostCenter.Rows[i].FindControl("lblDepartment");
                        Label lblClassification = (Label)gvCostCenter.Rows[i].FindControl("lblClassification");
                        Label lblCategory = (Label)gvCostCenter.Rows[i].FindControl("lblCategory");
                        Label lblDivision = (Label)gvCostCenter.Rows[i].FindControl("lblDivision");
                        Label lblSection = (Label)gvCostCenter.Rows[i].FindControl("lblSection");
                        Label lblOccupation = (Label)gvCostCenter.Rows[i].FindControl("lblOccupation");
                        Label lblCompany = (Label)gvCostCenter.Rows[i].FindControl("lblCompany");
                        TextBox txtPercent = (TextBox)gvCostCenter.Rows[i].FindControl("txtPercent");

                        empcost.Employee.No = ddlEmployeeNo.SelectedValue;
                        empcost.Period.Value = ddlPeriod.Items[p].Value;
                        empcost.CostCentre.Value = lblCostCentre.Text;
                        empcost.department.Value = lblDepartment.Text;
                        empcost.Classification.Value = lblClassification.Text;
                        empcost.Category.Value = lblCategory.Text;
                        empcost.Division.Value = lblDivision.Text;
                        empcost.Section.Value = lblSection.Text;
                        empcost.Occupation.Value = lblOccupation.Text;
                        empcost.Company.Value = lblCompany.Text;
                        empcost.percent = decimal.Parse(txtPercent.Text);
                        empcost.Cycle.Code = Lorrerex.WebUtil.LoginSession.Cycle;
                        empcost.Period.sPeriod = Lorrerex.WebUtil.LoginSession.Period;
                        injectempcost.Add(empcost);
                    }
                }

                // Only a return value of 0 shows the success message. The grid is reloaded from
                // the service in either case, which replaces ViewState["dt"] and drops the unsaved
                // styling. This path writes no audit entries.
                k = empcostBAL.Insert(true, injectempcost.ToArray(), accesstoken);
                this.ViewState["dt"] = null;
                oldcostcentre = costcentre;
                ToggleEnaDis(true);
                Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre empcostRetrieve = new Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre();
                empcostRetrieve.Employee.No = ddlEmployeeNo.SelectedValue;
                empcostRetrieve.Period.Value = ddlPeriod.SelectedValue;
                GetCostCenterByEmpAndPeriod(empcostRetrieve);

                if (k == 0)
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, "Allocate Successful.", false, null);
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
        /// Saves the grid for the selected period only, one entry per row, with false as the first
        /// argument of Insert. One audit entry per row is written inside the loop, before the
        /// service call. The save message is shown whatever Insert returns.
        /// </summary>
        protected void btnNoAllocate_Click(object sender, EventArgs e)
        {
            int k = 0;
            Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre empcost;
            List<Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre> injectempcost = new List<Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre>();
            empcostBAL = new Lorrerex.eSolution.ePayroll.EmployeeCostCentreService.EmployeeCostCentreBALClient();
            try
            {
                for (int i = 0; i < gvCostCenter.Rows.Count; i++)
                {
                    empcost = new Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre();
                    Dictionary<string, object> criteria = new Dictionary<string, object>();
                    Label lblCostCentre = (Label)gvCostCenter.Rows[i].FindControl("lblCostCentre");
                    Label lblDepartment = (Label)gvCostCenter.Rows[i].FindControl("lblDepartment");
                    Label lblClassification = (Label)gvCostCenter.Rows[i].FindControl("lblClassification");
                    Label lblCategory = (Label)gvCostCenter.Rows[i].FindControl("lblCategory");
                    Label lblDivision = (Label)gvCostCenter.Rows[i].FindControl("lblDivision");
                    Label lblSection = (Label)gvCostCenter.Rows[i].FindControl("lblSection");
                    Label lblOccupation = (Label)gvCostCenter.Rows[i].FindControl("lblOccupation");
                    Label lblCompany = (Label)gvCostCenter.Rows[i].FindControl("lblCompany");
                    TextBox txtPercent = (TextBox)gvCostCenter.Rows[i].FindControl("txtPercent");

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
                    empcost.percent = decimal.Parse(txtPercent.Text);
                    empcost.Cycle.Code = Lorrerex.WebUtil.LoginSession.Cycle;
                    empcost.Period.sPeriod = Lorrerex.WebUtil.LoginSession.Period;
                    injectempcost.Add(empcost);
                    AuditTrailInsert(ddlEmployeeNo.SelectedValue, ddlPeriod.SelectedValue, lblCostCentre.Text, lblDepartment.Text, lblClassification.Text
                                            , lblCategory.Text, lblDivision.Text, lblSection.Text, lblOccupation.Text, lblCompany.Text, txtPercent.Text);
                }

                // ViewState is cleared and the grid reloaded, so it shows what the service now
                // holds for this employee and period.
                k = empcostBAL.Insert(false, injectempcost.ToArray(), accesstoken);
                this.ViewState["dt"] = null;
                oldcostcentre = costcentre;
                Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre empcostRetrieve = new Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre();
                empcostRetrieve.Employee.No = ddlEmployeeNo.SelectedValue;
                empcostRetrieve.Period.Value = ddlPeriod.SelectedValue;
                GetCostCenterByEmpAndPeriod(empcostRetrieve);
                gvCostCenter.SelectedIndex = -1;
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, EPayrollBasePage.MsgBoxMessageType.Save);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            // These lines run only when nothing was thrown, because the catch block rethrows.
            ToggleEnaDis(true);
            btnSave.Disabled = false;
            btnAddNewCancel.Enabled = true;
            GetQueryString();
        }

        /// <summary>
        /// Moves the employee selection for the first, prev, next and last commands, comparing the
        /// argument in lower case. It then reloads that employee's allocations, syncs the name list
        /// and updates which navigation buttons are enabled. Next stops at the last item; first and
        /// last jump to the ends of the list.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            int idx = ddlEmployeeNo.SelectedIndex;
            int maxPages = ddlEmployeeNo.Items.Count;

            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    ddlEmployeeNo.SelectedIndex = 0;
                    idx = 0;
                    break;
                case "prev":
                    if (maxPages > 0)
                        ddlEmployeeNo.SelectedIndex = idx - 1;                    
                        break;
                case "next":
                    if (idx < maxPages - 1)
                        ddlEmployeeNo.SelectedIndex = idx + 1;
                        break;
                case "last":
                    ddlEmployeeNo.SelectedIndex = maxPages - 1;
                        idx = maxPages - 1;
                        break;
            }

            Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre empcost = new Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre();
            empcost.Employee.No = ddlEmployeeNo.SelectedValue;
            empcost.Period.Value = ddlPeriod.SelectedValue;
            GetCostCenterByEmpAndPeriod(empcost);
            ddlEmployeeName.SelectedValue = empcost.Employee.No;

            MoveButtonDisable();
            GetQueryString();
        }

        /// <summary>
        /// Disables first and previous at index 0, and next and last at the final index. With 5
        /// employees, index 0 disables first and previous, and index 4 disables next and last. With
        /// a single employee, all four are disabled.
        /// </summary>
        private void MoveButtonDisable()
        {
            int index = ddlEmployeeNo.SelectedIndex;
            int maxPages = ddlEmployeeNo.Items.Count;

            if (index == 0)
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

            if (index == maxPages - 1)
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
        /// Rebinds one code list chosen by hfCodeType, using the same IsActive values as
        /// DropdownDataBind. hfCodeType must be one of the eight codes handled here; otherwise the
        /// target list stays null. The value in hfNewSelectedValue is selected, and the hidden
        /// fields cleared, only if that value is now in the list.
        /// </summary>
        protected void LoadDropdown()
        {
            Lorrerex.eSolution.ePayroll.BO.Code code = new Lorrerex.eSolution.ePayroll.BO.Code();
            code.IsActive = 1;
            DropDownList ddltarget = null;
            code.Category.Code = hfCodeType.Value;
            string strtype = hfCodeType.Value;
            switch (strtype)
            {
                case "DEP":
                    ddltarget = ddlDepartment;
                    break;
                case "CST":
                    ddltarget = ddlCostCentre;
                    break;
                case "CLS":
                    code.IsActive = -1;
                    ddltarget = ddlClassification;
                    break;
                case "CAT":
                    code.IsActive = -1;
                    ddltarget = ddlCategory;
                    break;
                case "DIV":
                    code.IsActive = -1;
                    ddltarget = ddlDivision;
                    break;
                case "SEC":
                    code.IsActive = -1;
                    ddltarget = ddlSection;
                    break;
                case "OCU":
                    code.IsActive = -1;
                    ddltarget = ddlOccupation;
                    break;
                case "COM":
                    code.IsActive = -1;
                    ddltarget = ddlCompany;
                    break;
            }
            DropdownListDataBind(code, ddltarget);
            if (ddltarget.Items.FindByValue(hfNewSelectedValue.Value) != null)
            {
                ddltarget.SelectedValue = hfNewSelectedValue.Value;
                hfCodeAdd.Value = "";
                hfNewSelectedValue.Value = "";
            }
        }
        
        /// <summary>
        /// Lets the client trigger LoadDropdown with a postback.
        /// </summary>
        protected void btnLoadDropdown_Click(object sender, EventArgs e)
        {
            LoadDropdown();
        }

        /// <summary>
        /// Puts the add/edit button back into add mode with the text Add.
        /// </summary>
        protected void btnAddNewClose_Click(object sender, EventArgs e)
        {
            btnAddCostCenter.Text = "Add";
            btnAddCostCenter.CommandArgument = "";
            GetQueryString();
        }

        /// <summary>
        /// Reloads the grid and syncs both lists only when an employee number is selected; either
        /// way the change-mode lock is reapplied.
        /// </summary>
        protected void btnLoadEmployee_Click(object sender, EventArgs e)
        {
            Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre empcost = new Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre();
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

        //Generate Report
        protected string GetCompanyName()
        {
            // Opens the connection and reads COMPANY from the first row of the company profile
            // table for the report header. If the table cannot be opened, an empty string is
            // returned. The table needs at least one row.
            OpenDB();
            string g_sReturn = string.Empty;
            bool g_bReturn = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (!g_bReturn)
            {
                return "";
            }
            else
            {
                System.Data.DataRow DRow = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
                g_sReturn = DRow["COMPANY"].ToString().Trim();
                CloseDB();
                return g_sReturn;
            }

        }

        /// <summary>
        /// Picks the template by the number of level codes. One code gives the 2-level template,
        /// two or more give the 3-level one, and no list gives the plain template.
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
        /// Builds the report workbook in memory. It uses the same filter as btnOkReport_Click, data
        /// from LoadData, the optional multi-level column renames and the header values, and then
        /// FlexCel fills the template. On error a message is shown and null is returned, which
        /// ExportReport treats as nothing to send.
        /// </summary>
        private ExcelFile CreateReport()
        {
            string strPCode = string.Empty;
            string nPCode = string.Empty;
            string empFrom = string.Empty;
            string empTo = string.Empty;

            //Get data from EmpCostModel
            Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre empcost = new Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre();
            empcost.Employee.No = EMSGlobal.SetFromToQuery(ddlFromEmployee, ddlToEmployee);
            empcost.periodstring = EMSGlobal.SetFromToQuery(ddlFromPeriod, ddlToPeriod);
            empcost.ReportUtility.GroupBy1 = ddlGroupby.SelectedItem.Value.Trim();
            empcost.ESetup0.LoginUserID = EPayrollSession.sUserId;

            empFrom = ddlFromEmployee.SelectedValue;
            empTo = ddlToEmployee.SelectedValue;
            strPCode = ddlFromPeriod.SelectedValue;
            nPCode = ddlToPeriod.SelectedValue;

            
            string multiCstParamValue = Base_Obj.LoadSetupParam("multi_level_costctr", "ePayroll");
            string[] multiCstList = null;
            if (!string.IsNullOrEmpty(multiCstParamValue))
            {
                multiCstList = multiCstParamValue.Split(',');
                // Set here because the value from InitializeControls does not survive to this
                // postback. It decides the template and whether columns are renamed.
                isMultiLevelCst = true;
            }


            //Catch any error when run scripts
            try
            {
                //1. Load XLT Template
                XlsFile Result = new XlsFile(true);
                string generateFilename = string.Empty;

                if (isMultiLevelCst) 
                    generateFilename = GetGenerateFilename(multiCstList);
                else
                    generateFilename = GetGenerateFilename(null);


                if (!string.IsNullOrEmpty(generateFilename))
                {
                    Result.Open(Server.MapPath(generateFilename));

                    //Init FlexCelReport
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        //3. Get Data from tables and Load into FlexCelReport                    
                        DataSet ds = new DataSet();
                        // The data set is loaded and, for multi-level, its columns renamed before
                        // it is added to the report. FlexCel therefore sees the SECONDCST and
                        // THIRDCST names.
                        ds = LoadData(empcost);

                        string secondLevelCst = string.Empty;
                        string thirdLevelCst = string.Empty;

                        // With multi-level on, the first two level columns are renamed SECONDCST
                        // and THIRDCST, and their display names are returned for the header cells.
                        // Otherwise both names stay empty.
                        if (isMultiLevelCst) this.RenderMultiLevelCstData(ref ds, multiCstList, ref secondLevelCst, ref thirdLevelCst);

                        if (ds != null)
                        {
                            fr.AddTable(ds);
                        }


                        //4. Replace value into fields

                        //Common data
                        fr.SetValue("CompanyName", GetCompanyName());
                        fr.SetValue("PeriodFrom", strPCode);
                        fr.SetValue("PeriodTo", nPCode);
                        fr.SetValue("EmpNo", "From " + empFrom + " to " + empTo);
                        // The print date goes in as separate day, month and year numbers without
                        // padding, such as 5 and 3. The time uses the server's long time format.
                        fr.SetValue("Days", DateTime.Now.Day.ToString());
                        fr.SetValue("Months", DateTime.Now.Month.ToString());
                        fr.SetValue("Years", DateTime.Now.Year.ToString());
                        fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                        fr.SetValue("UserId", empcost.ESetup0.LoginUserID);

                        //For multi level cost centre
                        fr.SetValue("SecondLevelCst", secondLevelCst);
                        fr.SetValue("ThirdLevelCst", thirdLevelCst);

                        //5. Run to alter value
                        fr.Run(Result); //run() always run() at the end to update real data into the template
                        // Returns the filled workbook to ExportReport, which chooses Excel or PDF
                        // output.
                        return Result;

                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }


            }
            catch (Exception exp)
            {
                //Out of Memory Exception
                if (exp.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    // Out-of-memory errors are recognised by the exception message text. In that
                    // case a garbage collection is forced and the user is asked to narrow the
                    // range. Any other error shows its own message. Both cases return null.
                    System.GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(this.Page, exp.Message);
                    return null;
                }

            }

        }
        
        /// <summary>
        /// For create new data fields with multi-level cost center
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="multiCstList"></param>
        private void RenderMultiLevelCstData(ref DataSet ds, string[] multiCstList, ref string secondLevelCst, ref string thirdLevelCst)
        {
            // Does nothing without a level list or data. The first code sets the second-level
            // header and column, and the second code sets the third level. The loop stops after
            // index 1, so "DEP,CLS,CAT" maps DEPARTMENT to SECONDCST and CLASSIFICATION to
            // THIRDCST and ignores CAT. Codes are upper-cased and trimmed first.
            if (multiCstList == null || ds == null) return;

            //Adjust for 2nd level and 3rd level cost center column header name
            secondLevelCst = string.Empty;
            thirdLevelCst = string.Empty;

            string secondLevelOriCol = string.Empty;
            string thirdLevelOriCol = string.Empty;

            for (int i = 0; i < multiCstList.Length; i++)
            {
                string costCtrtype = multiCstList[i].ToUpper().Trim();

                switch (costCtrtype)
                {
                    case "DEP":
                        if (i == 0)
                        {
                            secondLevelCst = "Department";
                            secondLevelOriCol = "DEPARTMENT";
                        }
                        else
                        {
                            thirdLevelCst = "Department";
                            thirdLevelOriCol = "DEPARTMENT";
                        }
                        break;

                    case "CLS":
                        if (i == 0)
                        {
                            secondLevelCst = "Classification";
                            secondLevelOriCol = "CLASSIFICATION";
                        }
                        else
                        {
                            thirdLevelCst = "Classification";
                            thirdLevelOriCol = "CLASSIFICATION";
                        }

                        break;

                    case "CAT":
                        if (i == 0)
                        {
                            secondLevelCst = "Category";
                            secondLevelOriCol = "CATEGORY";
                        }
                        else
                        {
                            thirdLevelCst = "Category";
                            thirdLevelOriCol = "CATEGORY";
                        }
                        break;

                    case "DIV":
                        if (i == 0)
                        {
                            secondLevelCst = "Division";
                            secondLevelOriCol = "DIVISION";
                        }
                        else
                        {
                            thirdLevelCst = "Division";
                            thirdLevelOriCol = "DIVISION";
                        }
                        break;

                    case "SEC":
                        if (i == 0)
                        {
                            secondLevelCst = "Section";
                            secondLevelOriCol = "SECTION";
                        }
                        else
                        {
                            thirdLevelCst = "Section";
                            thirdLevelOriCol = "SECTION";
                        }
                        break;

                    case "OCU":
                        if (i == 0)
                        {
                            secondLevelCst = "Occupation";
                            secondLevelOriCol = "OCCUPATION";
                        }
                        else
                        {
                            thirdLevelCst = "Occupation";
                            thirdLevelOriCol = "OCCUPATION";
                        }
                        break;

                    case "COM":
                        if (i == 0)
                        {
                            secondLevelCst = "Company";
                            secondLevelOriCol = "COMPANY";
                        }
                        else
                        {
                            thirdLevelCst = "Company";
                            thirdLevelOriCol = "COMPANY";
                        }
                        break;
                }

                if (i == 1)
                {
                    break;  //Max 3 level 
                }
            }


            //Rename column
            DataTable dataTbl = ds.Tables.Contains("CSTCENTER") ? ds.Tables["CSTCENTER"] : null;
            // Without a CSTCENTER table nothing is renamed. When a level header is set, its source
            // column must exist in the table.
            if (dataTbl == null) return;

            if(!string.IsNullOrEmpty(secondLevelCst)) dataTbl.Columns[secondLevelOriCol].ColumnName = "SECONDCST";
            if(!string.IsNullOrEmpty(thirdLevelCst)) dataTbl.Columns[thirdLevelOriCol].ColumnName = "THIRDCST";
            // The table is removed and added back under the same name, which makes it the last
            // table in the set.
            ds.Tables.Remove("CSTCENTER");
            dataTbl.TableName = "CSTCENTER";
            ds.Tables.Add(dataTbl);
         
        }

        /// <summary>
        /// Loads the filtered cost-centre data and names its first table CSTCENTER, the name
        /// RenderMultiLevelCstData looks for.
        /// </summary>
        private DataSet LoadData(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre empcost)
        {
            DataSet ds = new DataSet();
            Lorrerex.eSolution.ePayroll.EmployeeCostCentreService.EmployeeCostCentreBALClient empcostBAL = new Lorrerex.eSolution.ePayroll.EmployeeCostCentreService.EmployeeCostCentreBALClient();
            ds = empcostBAL.LoadCostCentreByFilter(empcost, accesstoken);
            ds.Tables[0].TableName = "CSTCENTER";
            return ds;
        }

        //Report Format
        public enum ReportFormat
        {
                /// <summary>
                /// ExportReport exports any value other than PDF as Excel through its default
                /// branch.
                /// </summary>
                Excel = 1,
                PDF = 2,
        };

        /// <summary>
        /// Writes the report straight to the response as a download; nothing is written when
        /// CreateReport returns null. Response.End finishes the request once the bytes are flushed.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {

            ExcelFile Result = CreateReport();
            if (Result != null)
            {
                using (MemoryStream Stream = new MemoryStream())
                {
                    switch (reportFormat)
                    {

                        case ReportFormat.PDF:

                            //to export into PDF                         
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                // The PDF uses A4 paper with the standard fonts replaced. Sheet 1
                                // is made active and exported on its own.
                                pdf.PageSize = new TPaperDimensions(TPaperSize.A4);

                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;
                                Result.ActiveSheet = 1;

                                pdf.Workbook = Result;
                                pdf.BeginExport(Stream);
                                pdf.ExportSheet();
                                pdf.EndExport();
                                // The stream is rewound before its bytes are copied to the
                                // response, and Content-Length is set to its full length.
                                Stream.Position = 0;

                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=CostcenterAllocation.pdf");
                                Response.AddHeader("Content-Length", Stream.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(Stream.ToArray());
                                Response.Flush();
                                Response.End();
                            }
                            break;
                        default:
                            // The Excel path autofits rows across the workbook before saving it to
                            // the memory stream.
                            Result.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            Result.Save(Stream);

                            Stream.Position = 0;

                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=CostcenterAllocation.xls");
                            Response.AddHeader("Content-Length", Stream.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(Stream.ToArray());
                            Response.Flush();
                            Response.End();
                            break;
                    }
                }
            }
        }
        

        /// <summary>
        /// Sends the report as an .xls download.
        /// </summary>
        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
        }

        /// <summary>
        /// Sends the report as a PDF download.
        /// </summary>
        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
        }

        #endregion

    }
}
