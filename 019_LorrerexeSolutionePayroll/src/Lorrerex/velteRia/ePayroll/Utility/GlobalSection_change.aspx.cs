/*
 * Lets a user pick a payroll profile and a department, keep a mapping from employee category to
 * category group, give each department and category-group row a section code and an area code, and
 * push the chosen section and area onto the matching employees. On first load, Page_Load binds the
 * profile list, the category-mapping grid (GSSCDataBind) and the department grid
 * (DepartmentGrouping), and the selection-change handlers rebind with the current profile,
 * department and group-by choice. btnSave_Click opens one transaction and runs
 * SaveDepartmentGroup, which replaces the TORMENEX_AREA rows for the ticked rows and calls
 * UpdateEmployee. UpdateEmployee in turn updates employee profiles, career records and service
 * history and writes an audit trail. Each handler that reads or writes the database opens DbConn
 * first and closes it afterwards, and most failure paths report the error, roll back and close the
 * connection inside the helper that failed.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.BLL;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.Utility
{
    /// <summary>
    /// Global Department Grouping Change Section Code and Division Code.
    /// </summary> 
    public partial class GlobalSectionCodeChange : EPayrollBasePage
    {

        /// <summary>
        /// Scratch fields shared across methods: ProfileCodeDataBind fills dv and dt, and
        /// GetCategory resets dt to null before it loads anything.
        /// </summary>
        DataView dv = null;
        DataTable dt = null;
        /// <summary>
        /// Copies of login-token values and of the current profile; the page object is rebuilt on
        /// every request, so these are filled again by Page_Load or by the handler that needs them.
        /// </summary>
        private string sProfileCode = null;
        private string sYear = null;
        private string userID = null;
        private string sCycle = null;
        private string sPeriod = null;
        /// <summary>
        /// Parsed from the token's year string with Convert.ToInt16, which throws when that string
        /// is not numeric.
        /// </summary>
        private int year;

        /// <summary>
        /// A new audit object is created for each employee in AuditTrailUpdate and set back to null
        /// after Generate.
        /// </summary>
        private Lorrerex.PayrollCore.BusinessLogic.AUDIT auditmain;
        /// <summary>
        /// User recorded on the audit trail; Page_Load falls back to the login EmpNo when the
        /// ePayroll token has no user id.
        /// </summary>
        private String epayrollUserID = null;
        
        

        private string profilecode = string.Empty;
        private string country = string.Empty;
        private string companycode = string.Empty;
        private string sShowAllCompany = string.Empty;
        private string sCustParamGroup = string.Empty;
        private string smvcround = string.Empty;
        private string sDepartmentCode = string.Empty;
        /// <summary>
        /// Output slot for GetCreationDate, which UpdateEMPServe reads for rejoin and first-join
        /// codes; until set, it holds the page's creation time.
        /// </summary>
        private DateTime dtCreationDate = DateTime.Now;
        private string sGroupBy = string.Empty;
        /// <summary>
        /// UpdateEMPServe returns void, so it reports failure through this flag; UpdateEmployee
        /// clears it before each call and checks it afterwards.
        /// </summary>
        private bool empServFailed = false;
        

        /// <summary>
        /// Each adapter call below takes DbConn by ref, so every query and write on the page goes
        /// through the same connection and the same open transaction.
        /// </summary>
        GlobalSetting_TORMENEX adtGloTormenex = new GlobalSetting_TORMENEX();
        Adapters.CompanyAdapter adtGlobComp = new CompanyAdapter();
        Adapter.EmployeeAdapter adtEmp = new EmployeeAdapter();
        Adapter.MVC adtMvc = new MVC();
        Adapters.EMSGlobal adtEmsGlobal = new EMSGlobal();

        protected void Page_Load(object sender, EventArgs e)
        {

            #region Session validation

            // The one-argument Response.Redirect ends the request, so nothing below runs unless
            // both tokens are present.
            if (Session["LoginToken"] == null || Session["DbToken"] == null)
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/timeout.html");

            if (Session["LoginToken"] != null)
            {
                sYear = ((LoginToken)Session["LoginToken"]).Year;
                userID = ((LoginToken)Session["LoginToken"]).EmpNo;
                sCycle = ((LoginToken)Session["LoginToken"]).Cycle;
                sPeriod = ((LoginToken)Session["LoginToken"]).Period;
                year = Convert.ToInt16(((LoginToken)Session["LoginToken"]).Year);
            }

            if (Session["EPayrollToken"] != null)
            {
                this.country = ((EPayrollToken)Session["EPayrollToken"]).Country;

                // ShowAllCompany and SCusParamGroup are read only when ShowAllCompany is set;
                // otherwise both fields keep their empty-string defaults.
                if (((EPayrollToken)Session["EPayrollToken"]).ShowAllCompany != null)
                {
                    this.sShowAllCompany = ((EPayrollToken)Session["EPayrollToken"]).ShowAllCompany;
                    this.sCustParamGroup = ((EPayrollToken)Session["EPayrollToken"]).SCusParamGroup;
                }

                epayrollUserID = ((EPayrollToken)Session["EPayrollToken"]).SUserId;
                if (string.IsNullOrEmpty(epayrollUserID))
                {
                    epayrollUserID = userID;
                }
            }
            #endregion

            // The lists are built only on first load; postbacks rely on view state to keep the
            // dropdowns and grids filled.
            if (!Page.IsPostBack)
            {
                
                base.OpenDB();


                // Must run before the selection below, because it fills the list that the stored
                // profile code is matched against.
                ProfileCodeDataBind();
                // Page_Unload writes this session value, so the profile last viewed in the session
                // is chosen again; without it, the first item of the descending list is used.
                if (Session["profileCode"] != null)
                {
                    sProfileCode = Session["profileCode"].ToString().Trim();
                }
                else
                {                    
                    sProfileCode = ddlProfileCode.SelectedValue.Trim();
                   
                }
                // The SelectedValue setter throws when the value is not in the list, so a profile
                // stored in the session must still exist in sPaypara.
                ddlProfileCode.SelectedValue = sProfileCode;

                txtProfileName.Text = ddlProfileCode.SelectedItem.Text;

                // Fills the department list with active "DEP" codes; "ALL" is then put in front at
                // index 0.
                Lorrerex.WebUtil.WebControl.FillDropDownList(this.DbConn, ddlDepartment, "Code", "Code", "Desc", "Category", "DEP", "IsActive", "1", true);
                ddlDepartment.Items.Insert(0, new System.Web.UI.WebControls.ListItem("ALL", "ALL"));

                // Items[1] is the first real department after "ALL", so at least one active
                // department must exist or this index is out of range.
                sDepartmentCode = ddlDepartment.Items[1].Value;
                ddlDepartment.SelectedValue = sDepartmentCode;

                sGroupBy = rdoGlobalGroupBy.SelectedValue;
                
                // Binds the category grid and then the department grid on the one connection,
                // which is closed just below.
                GSSCDataBind();
                DepartmentGrouping(sDepartmentCode, sGroupBy);
                base.CloseDB();
                // Defaults the effective date to today's short date in the server culture;
                // getPeriod later parses this text back with the same culture.
                dtpEffectiveDate.Text = DateTime.Now.ToShortDateString();
                
            }
            // Runs on every request, postbacks included, so the grid's first column never renders.
            HideSelectColumn();
            // Load runs before postback event handlers, so this clears only the previous request's
            // messages; the handlers set new text after it.
            lblSuccessMsg.Text = string.Empty;
            lblErrMsg.Text = string.Empty;
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
            // Closes the connection at the end of every request, including handlers that returned
            // early on an error.
            this.CloseDB();

            // Keeps the current profile so that the next first load of the page selects it again.
            Session["profileCode"] = ddlProfileCode.SelectedValue.Trim();
            
        }

        private void HideSelectColumn()
        {
            if (gvDepartmentGroup.Columns.Count > 0)
            {
                gvDepartmentGroup.Columns[0].Visible = false;
            }
            else
            {
                gvDepartmentGroup.HeaderRow.Cells[0].Visible = false;
                foreach (GridViewRow row in gvDepartmentGroup.Rows)
                {
                    row.Cells[0].Visible = false;
                }
            }
        }
        /// <summary>
        /// Loads the profile table "sPaypara" into DbConn's dataset, keeps it in view state and in
        /// Session["GetAllPayPara"], and binds the list sorted by code descending, so the highest
        /// code comes first and is the default selection. If the open fails, it reports the error,
        /// closes the connection and leaves the list unbound.
        /// </summary>
        private void ProfileCodeDataBind()
        {
            try
            {
                bool isOpen = this.adtGlobComp.OpenTablePaypara1(ref this.DbConn, "sPaypara");
                if (!isOpen)
                {
                    MsgBox.ErrPrompt(this.Page, this.DbConn.ErrMsg);
                    this.CloseDB();
                    return;
                }

                dt = this.DbConn.dbDataSet.Tables["sPaypara"];
                this.ViewState["ViewPaypara1"] = dt;
                Session["GetAllPayPara"] = dt;

                if (dt.Rows.Count > 0)
                {
                    dv = new DataView(dt);
                    dv.Sort = "PROFILECODE DESC";
                    ddlProfileCode.DataSource = dv;
                    ddlProfileCode.DataValueField = "PROFILECODE";
                    ddlProfileCode.DataTextField = "PROFILECODE";
                    ddlProfileCode.DataBind();

                    // These set the field only; Page_Load then overwrites sProfileCode from the
                    // session or from the list.
                    if (!Page.IsPostBack)
                    { sProfileCode = ddlProfileCode.SelectedValue; }
                    if (sProfileCode == String.Empty)
                    { sProfileCode = ddlProfileCode.SelectedValue; }
                }
                else
                {
                    ddlProfileCode.DataSource = null;
                    ddlProfileCode.DataBind();
                }
            }
            catch (Exception ex)
            {
                MsgBox.ErrCatch(this.Page, ex);
            }
        }

       
        

        /// <summary>
        /// The transaction begun here is committed only when SaveDepartmentGroup returns true; on
        /// false, SaveDepartmentGroup has already shown its own message.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            base.OpenDB();            
            
            DbConn.TransBegin();
            bool success = SaveDepartmentGroup();
            if (!success)
            {
                return;
            }
            else
            {
                DbConn.TransCommit();
                MsgBox.SaveSuccess(this.Page);
                lblSuccessMsg.Text = "SAVE SUCCESSFUL";
                // Rebinding after the commit shows the saved rows and clears every row checkbox
                // and the header checkbox.
                DepartmentGrouping(ddlDepartment.SelectedValue, rdoGlobalGroupBy.SelectedValue);
                chkHDelete.Checked = false;
                base.CloseDB();
            }
        }

        /// <summary>
        /// Drops unsaved dropdown choices by rebinding the department grid from the database with
        /// the current filters.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            sProfileCode = ddlProfileCode.SelectedValue.Trim();
            sDepartmentCode = ddlDepartment.SelectedValue;
            sGroupBy = rdoGlobalGroupBy.SelectedValue;

            base.OpenDB();
            DepartmentGrouping(sDepartmentCode, sGroupBy);
            base.CloseDB();
        }

        /// <summary>
        /// Category mappings and area rows are kept per profile, so a profile change rebinds both
        /// grids.
        /// </summary>
        protected void ddlProfileCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            sProfileCode = ddlProfileCode.SelectedValue.Trim();
            sDepartmentCode = ddlDepartment.SelectedValue;
            sGroupBy = rdoGlobalGroupBy.SelectedValue;

            base.OpenDB();
            GSSCDataBind();
            DepartmentGrouping(sDepartmentCode, sGroupBy);
            base.CloseDB();
        }

        /// <summary>
        /// Loads the profile's category-to-group mappings (code type "S"; MVC_CODE holds the
        /// category, MVC_AMT the group) into tblCategoryTemp and all "CAT" codes into sTblCat, and
        /// returns both tables through the ref parameters. dtCategoryGroup is left as passed when
        /// the mapping table is missing or empty. If either load fails, it reports the error, rolls
        /// back, closes the connection and returns false. An exception is reported and the method
        /// returns whatever success value it had reached.
        /// </summary>
        protected bool GetCategory(ref DataTable dtCategoryGroup, ref DataTable dtCat)
        {
            dt = null;
            bool success = false;
            try
            {
                profilecode = ddlProfileCode.SelectedValue;
                success = adtGloTormenex.OpenTablePayparaTORMENEX(ref this.DbConn, true, "tblCategoryTemp", profilecode, "S");
                if (!success)
                {
                    MsgBox.ErrPrompt(this.Page, this.DbConn.ErrMsg);
                    this.DbConn.TransRollback();
                    base.CloseDB();
                    return success;
                }
                if (DbConn.dbDataSet.Tables["tblCategoryTemp"] != null && DbConn.dbDataSet.Tables["tblCategoryTemp"].Rows.Count>0)
                {
                    dtCategoryGroup = DbConn.dbDataSet.Tables["tblCategoryTemp"];
                }

                success = adtEmp.OpenTableCode(ref DbConn, true, "sTblCat", "CAT");
                if (!success)
                {
                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                    DbConn.TransRollback();
                    base.CloseDB();
                    return success;
                }
                dtCat = DbConn.dbDataSet.Tables["sTblCat"];
                
            }
            catch (Exception ex)
            {
                MsgBox.ErrCatch(this.Page, ex);

            }
            return success;
        }

        /// <summary>
        /// Binds the category grid only when dtCat has rows; otherwise the grid keeps its previous
        /// binding. It then presets each row's group dropdown from the saved mappings.
        /// </summary>
        protected void GSSCDataBind()
        {
            DataTable dtCategoryGroup = null;
            DataTable dtCat = null;
            
            bool success = false;
            success = GetCategory(ref dtCategoryGroup,ref dtCat);
            if (success)
            {
                if (dtCat != null && dtCat.Rows.Count>0)
                {
                    gvCategoryGroup.DataSource = dtCat;
                    gvCategoryGroup.DataBind();
                }
                if (dtCategoryGroup !=null && dtCategoryGroup.Rows.Count>0)
                {
                    // For each grid row, the first mapping whose MVC_CODE equals the row's CODE
                    // key, both trimmed and upper-cased, decides the selection. For example, a key
                    // " abc" matches a mapping "ABC ".
                    for (int j =0; j< gvCategoryGroup.Rows.Count; j++)
                    {
                        string x = gvCategoryGroup.DataKeys[j]["CODE"].ToString().ToUpper().Trim();
                        DropDownList ddlGroupCode = (DropDownList)gvCategoryGroup.Rows[j].FindControl("ddlGroupCode");
                        for(int i =0; i< dtCategoryGroup.Rows.Count; i++)
                        {
                            string groupCode = dtCategoryGroup.Rows[i]["MVC_AMT"].ToString().Trim().ToUpper();
                            string category = dtCategoryGroup.Rows[i]["MVC_CODE"].ToString().Trim().ToUpper();
                            if (x == category)
                            {
                                // FindByValue is case-sensitive and the group code has been
                                // upper-cased, so a dropdown item value must be upper-case to
                                // match; otherwise the row shows the blank choice.
                                if (ddlGroupCode.Items.FindByValue(groupCode) != null)
                                {
                                    ddlGroupCode.SelectedValue = groupCode;
                                }
                                else
                                {
                                    ddlGroupCode.SelectedValue = "";
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Binds the department grid for the given department code and group-by filter, then
        /// presets each row's section and area dropdowns from the profile's TORMENEX_AREA rows. If
        /// either lookup fails, it reports the error, closes the connection and returns false.
        /// </summary>
        protected bool DepartmentGrouping(string code, string filter)
        {
            DataTable dtDepartmentGroup = null;
            DataTable dtGetTormenex = null;
            bool success = false;
            
            success = adtGloTormenex.GetDepartmetByDepartcode(ref DbConn, code, ref dtDepartmentGroup, filter);
            if (!success)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                base.CloseDB();
                return success;
            }
            success = adtGloTormenex.GetTORMENEX_AREAByProfileCode(ref DbConn, ddlProfileCode.SelectedValue,ref dtGetTormenex);
            if (!success)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                base.CloseDB();
                return success;
            }
            gvDepartmentGroup.DataSource = dtDepartmentGroup;
            gvDepartmentGroup.DataBind();
            // The header checkbox is cleared on every rebind so that it agrees with the freshly
            // unchecked rows.
            chkHDelete.Checked = false;
            if (dtDepartmentGroup != null && dtDepartmentGroup.Rows.Count > 0)
            {
                for (int i = 0; i < gvDepartmentGroup.Rows.Count; i++)
                {
                    DropDownList ddlSectionCode = null;
                    DropDownList ddlArea = null;
                    ddlSectionCode = (DropDownList)gvDepartmentGroup.Rows[i].FindControl("ddlSectionCode");
                    ddlArea = (DropDownList)gvDepartmentGroup.Rows[i].FindControl("ddlArea");
                    Label lblSectionCode = (Label)gvDepartmentGroup.Rows[i].FindControl("lblSectionCode");
                    Label lblArea = (Label)gvDepartmentGroup.Rows[i].FindControl("lblArea");
                    // A blank choice is put in front of both lists only on first load.
                    if (!Page.IsPostBack)
                    {
                        ddlSectionCode.Items.Insert(0, new System.Web.UI.WebControls.ListItem("", ""));
                        ddlArea.Items.Insert(0, new System.Web.UI.WebControls.ListItem("", ""));
                    }
                    if (dtGetTormenex != null && dtGetTormenex.Rows.Count > 0)
                    {
                        // For each area row scanned, both dropdowns are refilled from active "SEC"
                        // codes (the area list uses the same code category as the section list)
                        // and a blank item is inserted. When DEPARTMENT_CODE and CATEGORY_GROUP
                        // match the grid row's keys (trimmed and upper-cased), the stored values
                        // are selected and the scan stops. If nothing matches, nothing is selected
                        // and the labels keep their text.
                        for (int j = 0; j < dtGetTormenex.Rows.Count; j++)
                        {
                            string department = dtGetTormenex.Rows[j]["DEPARTMENT_CODE"].ToString().ToUpper().Trim();
                            string category = dtGetTormenex.Rows[j]["CATEGORY_GROUP"].ToString().ToUpper().Trim();
                            string x = gvDepartmentGroup.DataKeys[i]["CODE"].ToString().ToUpper().Trim();
                            string y = gvDepartmentGroup.DataKeys[i]["CATEGORY_GROUP"].ToString().ToUpper().Trim();
                            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlSectionCode, "Code", "Code", "Desc", "Category", "SEC", "IsActive", "1", true);
                            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlArea, "Code", "Code", "Desc", "Category", "SEC", "IsActive", "1", true);
                            ddlSectionCode.Items.Insert(0, new System.Web.UI.WebControls.ListItem("", ""));
                            ddlArea.Items.Insert(0, new System.Web.UI.WebControls.ListItem("", ""));
                            if (department == x && category == y)
                            {                             
                                string getSectionCode = dtGetTormenex.Rows[j]["SECTION_CODE"].ToString().Trim();
                                string getArea = dtGetTormenex.Rows[j]["AREA_CODE"].ToString().Trim();
                                // SelectedValue throws when the stored code is not among the
                                // active SEC codes just filled.
                                ddlSectionCode.SelectedValue = getSectionCode;
                                ddlArea.SelectedValue = getArea;
                                // The labels carry the chosen texts for the page's client-side
                                // arrays registered in gvDepartmentGroup_PreRender.
                                lblSectionCode.Text = ddlSectionCode.SelectedItem.Text;
                                lblArea.Text = ddlArea.SelectedItem.Text;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // When the profile has no area rows at all, every grid row gets both lists
                        // with the blank item selected.
                        ddlSectionCode = (DropDownList)gvDepartmentGroup.Rows[i].FindControl("ddlSectionCode");
                        ddlArea = (DropDownList)gvDepartmentGroup.Rows[i].FindControl("ddlArea");
                        Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlSectionCode, "Code", "Code", "Desc", "Category", "SEC", "IsActive", "1", true);
                        Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlArea, "Code", "Code", "Desc", "Category", "SEC", "IsActive", "1", true);
                        if (!Page.IsPostBack)
                        {
                            ddlSectionCode.Items.Insert(0, new System.Web.UI.WebControls.ListItem("", ""));
                            ddlArea.Items.Insert(0, new System.Web.UI.WebControls.ListItem("", ""));
                        }                        
                        ddlSectionCode.SelectedValue = "";
                        ddlArea.SelectedValue = "";
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Rewrites the profile's whole category-to-group mapping: every "S" row is deleted, then
        /// one row is inserted for each row of the category grid.
        /// </summary>
        protected void btnSaveCategoryGroup_Click(object sender, EventArgs e)
        {
            base.OpenDB();
            // The wipe of the profile's "S" mappings and the reinsert run in one transaction, so a
            // failed insert restores the previous mapping.
            DbConn.TransBegin();
            Dictionary<string, object> deleteTabl = new Dictionary<string, object>();
            // Deletes the current profile's mappings with CODETYPE "S". They are reinserted below.
            deleteTabl.Add("PROFILECODE", ddlProfileCode.SelectedValue);
            deleteTabl.Add("CODETYPE", "S");
            bool success = adtGloTormenex.DeletePayparaTORMENEX(ref DbConn, true, deleteTabl);
            if (!success)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                DbConn.TransRollback();
                base.CloseDB();
                return;
            }

            for (int i = 0; i < gvCategoryGroup.Rows.Count; i++)
            {
                Dictionary<string, object> dicTable = new Dictionary<string, object>();
                // The category code comes from the first cell's text and is stored as MVC_CODE;
                // the selected group is stored as MVC_AMT.
                string molecule = gvCategoryGroup.Rows[i].Cells[0].Text;
                
                DropDownList ddlGroupCode = (DropDownList)gvCategoryGroup.Rows[i].FindControl("ddlGroupCode");
                // Rows are checked in order while the inserts run, so a blank group on any row
                // ends the save with an error, and the popup stays open for the user to finish the
                // mapping.
                if(ddlGroupCode.SelectedValue== "")
                {
                    lblErrMsg.Text = "Missing category group mapping.";
                    base.CloseDB();
                    mpeCategoryGroup.Show();
                    MsgBox.ErrPrompt(Page, lblErrMsg.Text);
                    return;
                }
                dicTable.Add("PROFILECODE", ddlProfileCode.SelectedValue);
                dicTable.Add("MVC_AMT", ddlGroupCode.SelectedValue);
                dicTable.Add("MVC_CODE", molecule);
                dicTable.Add("CODETYPE", "S");

                success = adtGloTormenex.InsertPayparaTORMENEX(ref DbConn, true, dicTable);
                if (!success)
                {
                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                    DbConn.TransRollback();
                    base.CloseDB();
                    return;
                }
            }
            // The grid is rebound inside the transaction, before the commit, on the same
            // connection that made the inserts, so it shows the rows just written.
            GSSCDataBind();
            DbConn.TransCommit();
            MsgBox.MsgPrompt(Page, "Category - Group Save successful.");          
            base.CloseDB();
            // Show keeps the modal popup open after the postback so the user sees the saved
            // mapping.
            mpeCategoryGroup.Show();

        }

        /// <summary>
        /// Reloads the saved mappings, dropping dropdown edits, and reopens the popup.
        /// </summary>
        protected void btnCancelCategoryGroup_Group(object sender, EventArgs e)
        {
            base.OpenDB();
            GSSCDataBind();
            base.CloseDB();
            mpeCategoryGroup.Show();
        }

        /// <summary>
        /// Called by btnSave_Click inside its transaction, in three steps. First, every category
        /// row must have a group; if one is blank, it rolls back, closes the connection, reopens
        /// the popup and returns false. Second, at least one department row must be ticked. Third,
        /// it replaces the area rows of the ticked rows and pushes the new values to employees. It
        /// returns the result of the last operation.
        /// </summary>
        protected bool SaveDepartmentGroup()
        {
            bool success = false;
            HtmlInputCheckBox chkHeader = null;
            for(int i = 0; i < gvCategoryGroup.Rows.Count; i++)
            {
                Dictionary<string, object> dicTable = new Dictionary<string, object>();
                string molecule = gvCategoryGroup.Rows[i].Cells[0].Text;
                DropDownList ddlGroupCode = (DropDownList)gvCategoryGroup.Rows[i].FindControl("ddlGroupCode");
                if(ddlGroupCode.SelectedValue == "")
                {
                    lblErrMsg.Text = "Missing Mapping on Category Group Setup..";
                    MsgBox.ErrPrompt(Page, lblErrMsg.Text);
                    DbConn.TransRollback();
                    success = false;
                    CloseDB();
                    mpeCategoryGroup.Show();
                    return success;
                }
            }

                // check becomes true at the first ticked row and stays false when none is ticked,
                // including when the grid is empty.
                bool check = false;
            for (int i = 0; i < gvDepartmentGroup.Rows.Count; i++)
            {
                chkHeader = (HtmlInputCheckBox)gvDepartmentGroup.Rows[i].FindControl("ChkValidate");
                if (chkHeader.Checked)
                {
                   check = true;
                    break;
                }
                else
                {
                    check =false;
                }
                
            }
            if (!check)
            {
                MsgBox.ErrPrompt(Page, "Please check the record that you want to update.");
                return success = false;
            }
            else
            {
                // All deletes for ticked rows run before any insert. If two ticked rows share a
                // department and category group and the steps were interleaved, the second delete
                // would remove the row just inserted for the first.
                for (int i = 0; i < gvDepartmentGroup.Rows.Count; i++)
                {
                    chkHeader = (HtmlInputCheckBox)gvDepartmentGroup.Rows[i].FindControl("ChkValidate");
                    if (chkHeader.Checked)
                    {
                        string department = gvDepartmentGroup.DataKeys[i]["CODE"].ToString();
                        string category = gvDepartmentGroup.DataKeys[i]["CATEGORY_GROUP"].ToString();                        
                        Dictionary<string, object> dicTable = new Dictionary<string, object>();
                        dicTable.Add("PROFILECODE", this.ddlProfileCode.SelectedValue);
                        dicTable.Add("DEPARTMENT_CODE", department);
                        dicTable.Add("CATEGORY_GROUP", category);
                        
                        success = adtGloTormenex.Delete_TORMENEX_AREA(ref DbConn, true, dicTable);
                        if (!success)
                        {
                            MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                            DbConn.TransRollback();
                            base.CloseDB();
                            return success;
                        }
                    }
                }
                for (int i = 0; i < gvDepartmentGroup.Rows.Count; i++)
                {
                    Dictionary<string, object> dicTable = new Dictionary<string, object>();
                    DropDownList ddlSectionCode = (DropDownList)gvDepartmentGroup.Rows[i].FindControl("ddlSectionCode");
                    DropDownList ddlArea = (DropDownList)gvDepartmentGroup.Rows[i].FindControl("ddlArea");
                    
                    chkHeader = (HtmlInputCheckBox)gvDepartmentGroup.Rows[i].FindControl("ChkValidate");
                    if (chkHeader.Checked)
                    {
                        string department = gvDepartmentGroup.DataKeys[i]["CODE"].ToString();
                        string category = gvDepartmentGroup.DataKeys[i]["CATEGORY_GROUP"].ToString();

                        dicTable.Add("DEPARTMENT_CODE", department);
                        dicTable.Add("CATEGORY_GROUP", category);
                        // A blank section or area choice is saved as an empty string.
                        dicTable.Add("SECTION_CODE", ddlSectionCode.SelectedValue);
                        dicTable.Add("AREA_CODE", ddlArea.SelectedValue);
                        dicTable.Add("PROFILECODE", this.ddlProfileCode.SelectedValue);

                        success = adtGloTormenex.Insert_TORMENEX_AREA(ref DbConn, true, dicTable);
                        if (!success)
                        {
                            MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                            DbConn.TransRollback();
                            base.CloseDB();
                            return success;
                        }
                        // On each of its failure paths, UpdateEmployee has already rolled back and
                        // closed the connection, so only the message is shown here.
                        success = UpdateEmployee(this.ddlProfileCode.SelectedValue, category, department, ddlSectionCode.SelectedValue, ddlArea.SelectedValue);
                        if (!success)
                        {
                            MsgBox.ErrPrompt(Page, DbConn.ErrMsg);                           
                            return success=false;
                        }
                    }
                }
        
            return success;
        }
        }

        /// <summary>
        /// Pushes the section and area to every employee in the department whose category belongs
        /// to the category group under the profile. Example: group G maps to categories C1 and C2,
        /// and department D has E1 in C1 and E2 in C2, so both E1 and E2 get the new SECTION_CODE
        /// and DIVISION_CODE (the area is stored as the division). It returns the result of the
        /// last call, which is the mapping lookup's true when the group has no categories.
        /// </summary>
        protected bool UpdateEmployee(string sprofilecode, string scategorycode,string sdepartmentcode, string ssectioncode, string sAreaCode)
        {
            bool success = false;
            DataTable dt = null;
            DataTable dt1 = null;
            string sCode = string.Empty;
            int sId = -1;
            DataTable dt3 = new DataTable();
            string sEmpNo = String.Empty;
            success = adtGloTormenex.GetCategoryByGroupAndProfile(ref DbConn, sprofilecode, scategorycode, ref dt);
            if (!success)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                DbConn.TransRollback();
                base.CloseDB();
                return success;
            }
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Each mapped category is looked up on its own, and the employee query takes
                    // it together with the department.
                    sCode = dt.Rows[i]["MVC_CODE"].ToString().Trim();
                    success = adtGloTormenex.GetEmployeeByDepartmentAndCategory(ref DbConn, sdepartmentcode, sCode, ref dt1);
                    if (!success)
                    {
                        MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                        DbConn.TransRollback();
                        base.CloseDB();
                        return success;
                    }
                    if (dt1 != null && dt1.Rows.Count > 0)
                    {
                        for (int j = 0; j < dt1.Rows.Count; j++)
                        {
                            sEmpNo = dt1.Rows[j]["EMP_NO"].ToString();
                            Dictionary<string, object> dicWhere = new Dictionary<string, object>();
                            dicWhere.Add("EMP_NO", sEmpNo);
                            Dictionary<string, object> dicTable = new Dictionary<string, object>();
                            dicTable.Add("SECTION_CODE", ssectioncode);
                            dicTable.Add("DIVISION_CODE", sAreaCode);
                            // The audit object is built on the current connection and transaction
                            // and is written just before the profile update.
                            AuditTrailUpdate(sEmpNo, ssectioncode, sAreaCode);
                            success = this.adtEmp.UpdateEmpProfile(ref DbConn, true, dicTable, dicWhere);
                            if (!success)
                            {
                                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                                DbConn.TransRollback();
                                base.CloseDB();
                                return success;
                            }


                            // Fetches the employee's latest career record id and row into sId and
                            // dt3; sId starts at -1, and only another value leads to the career
                            // and service-history updates.
                            success = adtGloTormenex.GetLatestCareerRecord(ref DbConn, true, sEmpNo, ref sId, ref dt3);
                            if (!success)
                            {
                                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                                DbConn.TransRollback();
                                base.CloseDB();
                                return success;
                            }
                            // The career record gets SECTION and DIVISION, matched by CAREERID,
                            // and dt3 then supplies the rest of the service-history entry.
                            if (sId != -1)
                            {
                                Dictionary<string, object> dicTable4 = new Dictionary<string, object>();
                                dicTable4.Add("SECTION", ssectioncode);
                                dicTable4.Add("DIVISION", sAreaCode);
                                Dictionary<string, object> dicWhere4 = new Dictionary<string, object>();
                                dicWhere4.Add("CAREERID", sId);
                                success = this.adtEmp.UpdateCareerProgression(ref DbConn, true, dicTable4, dicWhere4);
                                if (!success)
                                {
                                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                                    DbConn.TransRollback();
                                    base.CloseDB();
                                    return success;
                                }

                                // UpdateEMPServe reports its own failure, rolls back and closes
                                // the connection, so the loop stops here on failure.
                                empServFailed = false;
                                UpdateEMPServe(sEmpNo, dt3, ssectioncode, sAreaCode);
                                if (empServFailed)
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            return success;
        }
        /// <summary>
        /// Turns the date text into a four-digit year followed by a two-digit month; month 3
        /// becomes "03" after the year. Convert.ToDateTime throws on text it cannot parse.
        /// </summary>
        private string  getPeriod(string date)
        {
            int year = Convert.ToDateTime(date).Year;
            int month = Convert.ToDateTime(date).Month;
            string sYear = Convert.ToString(year);
            string sMonth = Convert.ToString(month);
            string sPeriod = sYear + month.ToString().PadLeft(2, '0');
            return sPeriod;
        }

        /// <summary>
        /// Writes the looked-up date into the dtCreationDate field. On failure it reports the
        /// error, rolls back and closes the connection, and the field keeps its previous value.
        /// </summary>
        protected void GetCreationDate(string empno, string code, string period)
        {
            bool success = adtEmsGlobal.GetCreationDate(ref DbConn, true, ref dtCreationDate, empno, code, period);
            if (!success)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                DbConn.TransRollback();
                base.CloseDB();
            }
        }

        /// <summary>
        /// Writes one service-history entry through UpdateEmpServ. It uses only row 0 of the career
        /// table dt for code, salary, dates, cost centre, category, department, company, occupation
        /// and grades, together with the new section and division, so dt must have at least one
        /// row. On failure it sets empServFailed, rolls back and closes the connection.
        /// </summary>
        protected void UpdateEMPServe(string empid, DataTable dt, string sectioncode, string divisioncode)
        {
            // Upper-cased and trimmed so it can be compared with the rejoin and first-join codes
            // below.
            string sCode = dt.Rows[0]["CODE"].ToString().ToUpper().Trim();
            string empNo = empid;
            string sPeriod = string.Empty;
            string sCreationDate = string.Empty;
            sCreationDate = ((EPayrollToken)Session["ePayrollToken"]).sProjectYear;
            if (sCreationDate == string.Empty) sCreationDate = "2010";
            string sLotId = "0";

            double n;

            string sCurrentSalary = dt.Rows[0]["NEW_SALARY"].ToString();
            string sIncSalary = "0";
            string sProReSalary = dt.Rows[0]["NEW_SALARY"].ToString();
            bool success = false;

            // Only the last TryParse decides success. sIncSalary is the constant "0" and
            // sProReSalary holds the same text as sCurrentSalary, so success is true exactly when
            // NEW_SALARY parses. Example: "2500.50" gives new and old salary 2500.5 and increment
            // 0; text that does not parse leaves all three at 0.
            success = double.TryParse(sCurrentSalary, out n);
            success = double.TryParse(sIncSalary, out n);
            success = double.TryParse(sProReSalary, out n);

            double newsala = 0;
            double oldsala = 0;
            double incsala = 0;

            if (success)
            {
                newsala = Convert.ToDouble(sProReSalary);
                oldsala = Convert.ToDouble(sCurrentSalary);
                incsala = Convert.ToDouble(sIncSalary);
            }

            //  EffectiveDate, PaymentDate
            object effectDate = null;
            object paymentDate = null;
            object lastupdated = null;
            string progressionDate = dt.Rows[0]["PAY_EFFECTIVE_DATE"].ToString();
            // With no pay effective date, both dates become today with the time part removed, and
            // the period stays empty.
            if (progressionDate == String.Empty)
            {
                effectDate = Convert.ToDateTime(System.DateTime.Now.ToShortDateString());

                paymentDate = Convert.ToDateTime(System.DateTime.Now.ToShortDateString());

                sPeriod = string.Empty;
            }
            else
            {
                // The period comes from the effective date typed on the page, not from the career
                // row.
                sPeriod = getPeriod(dtpEffectiveDate.Text);

                // When PROGRESSION_DATE is empty, the pay effective date tested above is used.
                effectDate = dt.Rows[0]["PROGRESSION_DATE"].ToString() == String.Empty ? Convert.ToDateTime(progressionDate) : Convert.ToDateTime(dt.Rows[0]["PROGRESSION_DATE"].ToString());

                paymentDate = Convert.ToDateTime(dt.Rows[0]["PAY_EFFECTIVE_DATE"].ToString());

            }
            // LastUpdated

            if (sCode == "REJOIN" || sCode == "REHIRED" || sCode == "REHIRE" || sCode == "FJOIN" || sCode == "FSTART")
            {
                // For rejoin, rehire and first-join codes, LastUpdated is the date part of the
                // creation date looked up for that code and period; every other code sends DBNull.
                this.GetCreationDate(empNo, sCode, sPeriod);
                lastupdated = Convert.ToDateTime(dtCreationDate.ToShortDateString());
            }
            else
            {
                lastupdated = System.DBNull.Value;
            }

            //CostCentre, Category, Department, Company
            string costCentre = dt.Rows[0]["COST_CENTRE"].ToString();
            string category = dt.Rows[0]["CATEGORY"].ToString();
            string department = dt.Rows[0]["DEPARTMENT"].ToString();
            string company = dt.Rows[0]["COMPANYCODE"].ToString();
            string occupation = dt.Rows[0]["OCCUPATION"].ToString();
            

            // Gross wage is always sent as 0.
            double grosswage = 0;

            string grade = dt.Rows[0]["GRADE"].ToString();
            string jobgrade = dt.Rows[0]["JOBGRADE"].ToString();

            Dictionary<string, object> dictEmpServSet1 = new Dictionary<string, object>();
            dictEmpServSet1.Add("@EmpNo", empNo);
            dictEmpServSet1.Add("@Period", sPeriod);
            dictEmpServSet1.Add("@Code", sCode);
            // EmpStatus is sent the constant "0" held in sLotId.
            dictEmpServSet1.Add("@EmpStatus", sLotId);
            dictEmpServSet1.Add("@NewSalary", newsala);
            dictEmpServSet1.Add("@OldSalary", oldsala);
            dictEmpServSet1.Add("@IncrementSalary", incsala);         
            dictEmpServSet1.Add("@EffectiveDate", effectDate);
            dictEmpServSet1.Add("@PaymentDate", paymentDate);
            dictEmpServSet1.Add("@CostCentre", costCentre);
            dictEmpServSet1.Add("@Category", category);
            dictEmpServSet1.Add("@Department", department);
            dictEmpServSet1.Add("@Company", company);
            dictEmpServSet1.Add("@Occupation", occupation);
            
            dictEmpServSet1.Add("@Section", sectioncode);
            dictEmpServSet1.Add("@Division", divisioncode);
            dictEmpServSet1.Add("@GrossWage", grosswage);
            dictEmpServSet1.Add("@Grade", grade);
            dictEmpServSet1.Add("@JobGrade", jobgrade);
            dictEmpServSet1.Add("@LastUpdated", lastupdated);
            success = adtEmp.UpdateEmpServ(ref this.DbConn, true, dictEmpServSet1);
            if (!success)
            {
                empServFailed = true;
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                DbConn.TransRollback();
                base.CloseDB();
                return;
            }
        }
 
        /// <summary>
        /// Adds two audit entries on the EMPLOYEE table, keyed by EMP_NO, with the new section and
        /// division values. Generate stamps them with epayrollUserID, the current time, and the
        /// login token's period and cycle; this is the field sPeriod, not the period worked out in
        /// UpdateEMPServe.
        /// </summary>
        private void AuditTrailUpdate(string empno, string sectioncode, string areacode)
        {
            auditmain = new Lorrerex.PayrollCore.BusinessLogic.AUDIT(DbConn.dbConn, DbConn.dbTrans);
            auditmain.Add("EMPLOYEE", "SECTION_CODE", "STRING", "EMP_NO", empno, "STRING", sectioncode);
            auditmain.Add("EMPLOYEE", "DIVISION_CODE", "STRING", "EMP_NO", empno, "STRING", areacode);
            auditmain.Generate(epayrollUserID, System.DateTime.Now, empno, sPeriod, sCycle, "GLOBAL CHANGE SECTION/AREA CODE");
            auditmain = null;
        }


        #region On Load

        /// <summary>
        /// Runs after the event handlers have rebound the grid and registers five client arrays
        /// with one element per row, in row order. The same index in each array therefore refers to
        /// the same row's checkbox, labels and dropdowns.
        /// </summary>
        protected void gvDepartmentGroup_PreRender(object sender, EventArgs e)
        {
            ClientScriptManager cs = Page.ClientScript;

            foreach (GridViewRow gr in gvDepartmentGroup.Rows)
            {

                HtmlInputCheckBox chkValidate = (HtmlInputCheckBox)gr.FindControl("ChkValidate");
                Label lblSectionCode = (Label)gr.FindControl("lblSectionCode");
                DropDownList ddlSectionCode = (DropDownList)gr.FindControl("ddlSectionCode");
                Label lblArea = (Label)gr.FindControl("lblArea");
                DropDownList ddlArea = (DropDownList)gr.FindControl("ddlArea");
                
                                             

                cs.RegisterArrayDeclaration("grd_Cb", "'" + chkValidate.ClientID + "'");
                cs.RegisterArrayDeclaration("grdSelection_lbl", "'" + lblSectionCode.ClientID + "'");
                cs.RegisterArrayDeclaration("grdSectionCode_ddl", "'" + ddlSectionCode.ClientID + "'");
                cs.RegisterArrayDeclaration("grdArea_lbl", "'" + lblArea.ClientID + "'");
                cs.RegisterArrayDeclaration("grdArea_ddl", "'" + ddlArea.ClientID + "'");

               


            }


        }
        #endregion

        /// <summary>
        /// A department change rebinds the department grid with the current group-by choice.
        /// </summary>
        protected void ddlDepartment_SelectedIndexChanged(object sender, EventArgs e)
        {
            sDepartmentCode = ddlDepartment.SelectedValue;

            base.OpenDB();
            sGroupBy = rdoGlobalGroupBy.SelectedValue; 
            DepartmentGrouping(sDepartmentCode, sGroupBy);
            base.CloseDB();
        }

        protected void gvDepartmentGroup_RowCreated(object sender, GridViewRowEventArgs e)
        {
            
        }

        /// <summary>
        /// Every branch makes the same call, so the selected value reaches DepartmentGrouping
        /// unchanged as the filter.
        /// </summary>
        protected void rdoGlobalGroupBy_OnSelectedChanged(object sender, EventArgs e)
        {
            sDepartmentCode = ddlDepartment.SelectedValue;
            sGroupBy = rdoGlobalGroupBy.SelectedValue;

            base.OpenDB();
            if(rdoGlobalGroupBy.SelectedValue == "ALL")
            {
                DepartmentGrouping(sDepartmentCode, sGroupBy);
            }
            else if(rdoGlobalGroupBy.SelectedValue == "MT")
            {
                DepartmentGrouping(sDepartmentCode, sGroupBy);
            }
            else
            {
                DepartmentGrouping(sDepartmentCode, sGroupBy);
            }
           
            base.CloseDB();
        }
    }
}
