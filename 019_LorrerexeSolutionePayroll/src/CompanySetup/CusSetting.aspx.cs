/*
 * Edits the payroll settings stored for a profile code, in one of three views picked by
 * rdoSelection values "0", "1" and "2": MVC tenure flags with per-category percentages, allowance
 * codes with exclude flags, or default tenure, company, pay type, semi-month and shift-worker
 * values. Page_Load reads the session tokens and, on first load, fills the dropdowns and loads the
 * TORMENEX data or the allowance data according to the customer parameter group. A save runs
 * inside one DbConn transaction opened by btnSave_Click, and each Save method sets bSaveFailed and
 * rolls back on error so that the commit is skipped. When a save changes a stored category
 * percentage, a confirmation popup leads to btnYesChangeMVC_Click, which recomputes MVC figures on
 * each matching employee career row in a second transaction.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.Adapters;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.Solution.Shared;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Infragistics.WebUI.UltraWebTab;
using Infragistics.WebUI.UltraWebGrid;
using Infragistics.WebUI.WebDataInput;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.Class;

namespace Lorrerex.eSolution.ePayroll.CompanySetup
{
    public partial class CusSetting : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        #region Variable Defintion ..........................................................

        /// <summary>
        /// Set from the profile dropdown just before the queries in GetCategory and
        /// GetAllMVCEmployee.
        /// </summary>
        string profilecode = string.Empty;
        private string country = string.Empty;
        private string companycode = string.Empty;
        /// <summary>
        /// Read by CompanyDataBindByCountry: only the value "1" keeps the empty, ALL and NONE
        /// entries in the default company list.
        /// </summary>
        private string sShowAllCompany = string.Empty;
        /// <summary>
        /// Either "FT" or "PT" in the branches below. It decides which radio item is removed and
        /// which loader runs, and any other value loads neither the TORMENEX data nor the allowance
        /// data.
        /// </summary>
        private string sCustParamGroup = string.Empty;
        /// <summary>
        /// Filled from ViewState["smvcround"] in btnYesChangeMVC_Click, where it picks the
        /// RoundNumber argument applied to every computed figure.
        /// </summary>
        private string smvcround = string.Empty;

        private string sDepartmentCode = string.Empty;

        /// <summary>
        /// dt is shared scratch space. ProfileCodeDataBind, GetCategory (through its ref
        /// parameter), GetTenureService and GetAllGlobalTORMENEX each overwrite it, so what it
        /// holds depends on which of them ran last.
        /// </summary>
        private DataView dv; private DataTable dt;
        /// <summary>
        /// The page instance is rebuilt on each request, so this is recomputed from the dropdown or
        /// from Session every time and carries nothing over between postbacks.
        /// </summary>
        private string sProfileCode;
        private DateTime dtCreationDate = DateTime.Now;
        private string sGroupBy = string.Empty;

        private string sYear;
        private string userID;
        private string sCycle;
        private string sPeriod;

        /// <summary>
        /// These adapters run every query on this page against the shared DbConn, and each result
        /// appears as a named table in DbConn.dbDataSet.
        /// </summary>
        private GlobalSetting_TORMENEX adtGloTormenex = new GlobalSetting_TORMENEX();
        private CompanyAdapter adtGlobComp = new CompanyAdapter();

        private EmployeeAdapter adtEmp = new EmployeeAdapter();
        MVC adtMvc = new MVC();

        EMSGlobal adtEmsGlobal = new EMSGlobal();

        /// <summary>
        /// Scratch values for matching stored TORMENEX rows to grid rows. The s-prefixed fields
        /// hold the stored code and amount, and the gvs-prefixed fields hold the code read from the
        /// grid's first cell.
        /// </summary>
        string sMvcAmountCode;
        string sIsMvcCode;
        string sMvcAmount;
        string sIsMvc;
        string gvsIsMvcCode;
        string gvsMvcAmountCode;
        /// <summary>
        /// Parsed from the login token and passed to GetAllowanc. It stays 0 when the token carries
        /// no year.
        /// </summary>
        int year;
        /// <summary>
        /// Filled by GetAllMVCEmployee and walked by btnYesChangeMVC_Click.
        /// </summary>
        private DataTable dtMVCDetail;

        /// <summary>
        /// Set by CheckIsChangeMVC while SaveMVC runs, and checked at the end of btnSave_Click to
        /// decide whether the confirmation popup is shown.
        /// </summary>
        private bool bIsChangeMVCValue;
        /// <summary>
        /// Set by whichever Save method fails. That method has already rolled back and closed the
        /// connection, so btnSave_Click only has to skip its commit.
        /// </summary>
        private bool bSaveFailed;
        /// <summary>
        /// Falls back to the login EmpNo when the EPayrollToken carries no user id.
        /// </summary>
        private string epayrollUserID;
        #endregion

        #region "Events .............................................................."

        /// <summary>
        /// Runs on every request. The order is: read the tokens, then on first load bind the lists
        /// and the data, then (on every request) apply read-only attributes and copy the selected
        /// profile name into the text box.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Marks this page's menu entry as pressed in the master page's navigation.
            HtmlAnchor ep2 = (HtmlAnchor)Master.FindControl("node_4001030_400015");
            ep2.Attributes.Add("class", "pressed");
            // Without both tokens the request is sent to the solution's timeout page.
            // Response.Redirect ends the request, so the token reads below do not run on that
            // path.
            if (Session["LoginToken"] == null || Session["DbToken"] == null)
            {
                Response.Redirect("/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/timeout.html");
            }
            LoginToken logintoken = (LoginToken)Session["LoginToken"];
            if (logintoken != null)
            {
                sYear = logintoken.Year;
                userID = logintoken.EmpNo;
                sCycle = logintoken.Cycle;
                sPeriod = logintoken.Period;

                // Convert.ToInt16 throws a FormatException if the token's year text is not
                // numeric.
                year = Convert.ToInt16(logintoken.Year);
            }

            // Group and show-all values are copied only when ShowAllCompany is not null. A token
            // with a null ShowAllCompany leaves sCustParamGroup empty, so Page_Load then loads
            // neither data set.
            if (Session["EPayrollToken"] != null)
            {
                country = ((EPayrollToken)Session["EPayrollToken"]).Country;
                if (((EPayrollToken)Session["EPayrollToken"]).ShowAllCompany != null)
                {
                    sShowAllCompany = ((EPayrollToken)Session["EPayrollToken"]).ShowAllCompany;
                    sCustParamGroup = ((EPayrollToken)Session["EPayrollToken"]).SCusParamGroup;
                }
                epayrollUserID = ((EPayrollToken)Session["EPayrollToken"]).SUserId;
                if (string.IsNullOrEmpty(epayrollUserID))
                {
                    epayrollUserID = userID;
                }
            }

            // The first-load binding shares one open connection, and it is closed at the end of
            // the block.
            if (!IsPostBack)
            {
                OpenDB();

                ProfileCodeDataBind();
                
                // The profile code kept in Session takes priority over the highest code that
                // ProfileCodeDataBind selected, so a returning user sees the profile used last.
                if (Session["profileCode"] != null)
                {
                    sProfileCode = Session["profileCode"].ToString().Trim();
                }
                else
                {
                    sProfileCode = ddlProfileCode.SelectedValue.Trim();
                }
               
                ddlProfileCode.SelectedValue = sProfileCode;
               

                                
                // The shared helper is given column names and filter pairs (Category TEN or PAT,
                // IsActive 1). The tenure and pay-type lists must be filled before
                // GetAllGlobalTORMENEX selects the stored defaults.
                Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlTenureOfService, "Code", "Code", "Desc", "Category", "TEN", "IsActive", "1", true);
                Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlPayType, "Code", "Code", "Desc", "Category", "PAT", "IsActive", "1", true);

                // The blank entries let the default selectors fall back to an empty selection when
                // the stored value is missing or unknown. CompanyDataBindByCountry removes an
                // empty company item again unless sShowAllCompany is "1".
                ddlTenureOfService.Items.Insert(0, new ListItem("", ""));
                ddlDefaultCompanyCode.Items.Insert(0, new ListItem("", ""));
                ddlPayType.Items.Insert(0, new ListItem("", ""));

                // The company list has to be in place before GetAllGlobalTORMENEX looks up the
                // stored DEFAULT_COMPANY in it.
                CompanyDataBindByCountry();

                // The FT group opens on the MVC view and needs the TORMENEX tables. The PT group
                // opens on the allowance view and needs the allowance row.
                if(sCustParamGroup == "FT")
                {
                    GetAllGlobalTORMENEX();
                }
                else if (sCustParamGroup == "PT")
                {
                    GetAllowanceData();
                }
                
                CloseDB();
            }
            // Cleared on every request, so the labels show only messages written by this request's
            // event handler.
            lblErrMsg.Text = string.Empty;
            lblSuccessMsg.Text = string.Empty;
            // Session is refreshed from the dropdown before any event handler runs, so handlers
            // and Page_Unload all see the current selection.
            sProfileCode = ddlProfileCode.SelectedValue.Trim();
            Session["profileCode"] = sProfileCode;

            // In the allowance view, code boxes 1 and 2 and every description box get a read-only
            // attribute, while txtAllow3 to txtAllow12 stay editable. The attribute is added again
            // on each request.
            if (rdoSelection.SelectedValue == "1")
            {
                txtAllowHoliday.Attributes.Add("readonly", "readonly");
                txtAllowAnnualLeaveEnchashment.Attributes.Add("readonly", "readonly");
                txtAllowDesc3.Attributes.Add("readonly", "readonly");
                txtAllowDesc4.Attributes.Add("readonly", "readonly"); 
                txtAllowDesc5.Attributes.Add("readonly", "readonly"); 
                txtAllowDesc6.Attributes.Add("readonly", "readonly"); 
                txtAllowDesc7.Attributes.Add("readonly", "readonly"); 
                txtAllowDesc8.Attributes.Add("readonly", "readonly"); 
                txtAllowDesc9.Attributes.Add("readonly", "readonly"); 
                txtAllowDesc10.Attributes.Add("readonly", "readonly"); 
                txtAllowDesc11.Attributes.Add("readonly", "readonly"); 
                txtAllowDesc12.Attributes.Add("readonly", "readonly");

                txtAllowHolidayDesc.Attributes.Add("readonly", "readonly");
                txtALlowAnnualLEDesc.Attributes.Add("readonly", "readonly");
            }
            // On first load the item belonging to the other group is removed, and index 0 then
            // points at the group's first remaining item. Later handlers expect FT to have "0" and
            // "2" and PT to have "1" and "2".
            if (!IsPostBack)
            {
                if(sCustParamGroup == "FT")
                {                    
                    rdoSelection.Items.RemoveAt(1);
                    rdoSelection.SelectedIndex = 0;
                    MultiView1.ActiveViewIndex = 0;
                }
                else if(sCustParamGroup == "PT")
                {                    
                    rdoSelection.Items.RemoveAt(0);
                    rdoSelection.SelectedIndex = 0;
                    MultiView1.ActiveViewIndex = 1;
                }
            }
            
            // On first load this runs after GetAllGlobalTORMENEX and so replaces the PROFILEDESC
            // it wrote. In postback events the loaders run after Page_Load, so PROFILEDESC stays
            // on screen there.
            txtProfileName.Text = ddlProfileCode.SelectedItem.Text;
        }

        /// <summary>
        /// Runs at the end of each request: it closes the connection and keeps the selected profile
        /// for the next visit.
        /// </summary>
        protected void Page_Unload(object sender, EventArgs e)
        {
            CloseDB();
            Session["profileCode"] = ddlProfileCode.SelectedValue.Trim();
        }

        /// <summary>
        /// Fills the default company list with the companies returned for the session country and
        /// the current profile. On a query error it shows DbConn.ErrMsg, closes the connection and
        /// leaves the list unchanged.
        /// </summary>
        protected void CompanyDataBindByCountry()
        {
            if (!adtGlobComp.GetCompanyByCountry(ref DbConn, "stblComp", country, sProfileCode))
            {
                Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            if (DbConn.dbDataSet.Tables["stblComp"] != null)
            {
                if (DbConn.dbDataSet.Tables["stblComp"].Rows.Count > 0)
                {
                    Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn.dbDataSet.Tables["stblComp"], ddlDefaultCompanyCode, "COMPANYCODE", "COMPANYNAME");
                    // When show-all is not "1", the empty, ALL and NONE entries are removed, so
                    // only real companies can be chosen.
                    if (sShowAllCompany != "1")
                    {
                        ddlDefaultCompanyCode.Items.Remove(string.Empty);
                        ddlDefaultCompanyCode.Items.Remove(ddlDefaultCompanyCode.Items.FindByValue("ALL"));
                        ddlDefaultCompanyCode.Items.Remove(ddlDefaultCompanyCode.Items.FindByValue("NONE"));
                        ddlDefaultCompanyCode.DataBind();
                    }
                    else
                    {
                        ddlDefaultCompanyCode.DataBind();
                    }
                }
            }
        }
        #endregion Events

        #region Function and Methods........................................................

        /// <summary>
        /// Reads the Paypara1 table, keeps it in ViewState and Session, and binds the profile codes
        /// in descending order. For stored codes A, C and B the list reads C, B, A, and C is
        /// selected by default.
        /// </summary>
        private void ProfileCodeDataBind()
        {
            try
            {
                if (!adtGlobComp.OpenTablePaypara1(ref DbConn, "sPaypara"))
                {
                    Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                dt = DbConn.dbDataSet.Tables["sPaypara"];
                // DataTable is serializable, so the whole table can go into ViewState. Its size
                // adds directly to the page's hidden state.
                ViewState["ViewPaypara1"] = dt;

                Session["GetAllPayPara"] = dt;

                if (dt.Rows.Count > 0)
                {
                    dv = new DataView(dt);
                    dv.Sort = "PROFILECODE DESC";
                    ddlProfileCode.DataSource = dv;
                    ddlProfileCode.DataValueField = "PROFILECODE";
                    ddlProfileCode.DataTextField = "PROFILECODE";
                    ddlProfileCode.DataBind();
                    // On first load the default is the first, highest code. Page_Load replaces it
                    // afterwards if Session holds a profile code.
                    if (!IsPostBack)
                    {
                        sProfileCode = ddlProfileCode.SelectedValue;
                    }

                    // Guards against a request on which sProfileCode was never set, falling back
                    // to the current selection.
                    if (sProfileCode == string.Empty)
                    {
                        sProfileCode = ddlProfileCode.SelectedValue;
                    }
                }
                else
                {
                    // An empty table clears the dropdown.
                    ddlProfileCode.DataSource = null;
                    ddlProfileCode.DataBind();
                }
            }
            catch (Exception e)
            {
                MsgBox.ErrCatch(this.Page, e);
            }
        }

        /// <summary>
        /// Must be called from btnSave_Click inside its open transaction. The order is: check for
        /// changed percentages, update IS_XMONTH, delete every TORMENEX row for the profile, then
        /// insert T rows for ticked tenures and C rows for filled percentages. Any failure sets
        /// bSaveFailed, rolls back, closes the connection and returns.
        /// </summary>
        protected void SaveMVC()
        {
            // Compares the grid text with the C rows kept in ViewState by the last
            // GetAllGlobalTORMENEX. That snapshot reflects what was stored before this save.
            CheckIsChangeMVC();

            Dictionary<string, object> dicToSave;
            Dictionary<string, object> dicToWhere;

            dicToWhere = new Dictionary<string, object>();
            dicToWhere.Add("PROFILECODE", ddlProfileCode.SelectedValue);
            
            dicToSave = new Dictionary<string, object>();
            // The cross-month checkbox is written as the integer 1 or 0.
            if(chkIsEnableCrossMonth.Checked)
            {
                dicToSave.Add("IS_XMONTH", 1);
            }
            else
            {
                dicToSave.Add("IS_XMONTH", 0);
            }            

            if (!adtGlobComp.UpdatePaypara1(ref DbConn, true, dicToSave, dicToWhere))
            {
                bSaveFailed = true;
                Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                DbConn.TransRollback();
                CloseDB();
                return;
            }

            Dictionary<string, object> wherePaypara = new Dictionary<string, object>();
            wherePaypara.Add("PROFILECODE", ddlProfileCode.SelectedValue);

            // Every TORMENEX row for the profile is deleted, and only the rows selected below are
            // inserted again. After a save, an unchecked tenure or a blank percentage is recorded
            // as a missing row, not as a stored empty value.
            if (!adtGloTormenex.DeletePayparaTORMENEX(ref DbConn, true, wherePaypara))
            {
                bSaveFailed = true;
                Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                DbConn.TransRollback();
                CloseDB();
                return;
            }

            // Row i of gvIsMVC.Rows matches DataKeys[i], and each row holds one tenure code from
            // the TEN table bound by GetTenureService.
            for (int i = 0; i < gvIsMVC.Rows.Count; i++)
            {
                Dictionary<string, object> AddValue;
                Dictionary<string, object> whereMVC;

                whereMVC = new Dictionary<string, object>();
                whereMVC.Add("MVC_CODE", gvIsMVC.DataKeys[i].Values["CODE"]);
                whereMVC.Add("CODETYPE", "T");

                CheckBox chkIsMVC = (CheckBox)gvIsMVC.Rows[i].FindControl("chkIsMvc");

                // The code written to MVC_CODE comes from the first cell of the grid row.
                // GetAllGlobalTORMENEX matches stored rows by the same cell, so the column order of
                // both grids must stay as it is.
                gvsIsMvcCode = gvIsMVC.Rows[i].Cells[0].Text.Trim();
                AddValue = new Dictionary<string, object>();

                // GetAllGlobalTORMENEX ticks a tenure box only when the stored MVC_AMT reads "1",
                // so the value written for a ticked box must stay 1.
                if (chkIsMVC.Checked)
                {
                    AddValue.Add("MVC_AMT", 1);
                }
                else
                {
                    AddValue.Add("MVC_AMT", string.Empty);
                }

                AddValue.Add("MVC_CODE", gvsIsMvcCode);
                AddValue.Add("PROFILECODE", ddlProfileCode.SelectedValue);
                AddValue.Add("CODETYPE", "T");                

                // Only checked tenures are inserted. An insert failure rolls back here, and
                // control goes back to btnSave_Click.
                if (chkIsMVC.Checked)
                {
                    if (!adtGloTormenex.InsertPayparaTORMENEX(ref DbConn, true, AddValue))
                    {
                        bSaveFailed = true;
                        Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        DbConn.TransRollback();
                        CloseDB();
                        return;
                    }
                }
            }

            for (int i = 0; i < gvMvcAmount.Rows.Count; i++)
            {
                Dictionary<string, object> dicToSaveCMVC;
                Dictionary<string, object> whereMVC;
               
                whereMVC = new Dictionary<string, object>();
                whereMVC.Add("MVC_CODE", gvMvcAmount.DataKeys[i].Values["CODE"]);
                whereMVC.Add("CODETYPE", "C");

                TextBox txtMvcAmount = (TextBox)gvMvcAmount.Rows[i].FindControl("txtMVCPERCENT");
                gvsMvcAmountCode = gvMvcAmount.Rows[i].Cells[0].Text.Trim();
                dicToSaveCMVC = new Dictionary<string, object>();

                dicToSaveCMVC.Add("MVC_AMT", txtMvcAmount.Text);
                dicToSaveCMVC.Add("PROFILECODE", ddlProfileCode.SelectedValue);
                dicToSaveCMVC.Add("CODETYPE", "C");
                dicToSaveCMVC.Add("MVC_CODE", gvsMvcAmountCode);
                
                // A blank box writes no row, and the category reloads as blank.
                if (!string.IsNullOrEmpty(txtMvcAmount.Text))
                {
                    if (!adtGloTormenex.InsertPayparaTORMENEX(ref DbConn, true, dicToSaveCMVC))
                    {
                        bSaveFailed = true;
                        Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        DbConn.TransRollback();
                        CloseDB();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Writes allowance codes 1 to 12 and exclude flags 3 to 12 ("T" when ticked, "F"
        /// otherwise) into the profile's Paypara1 row in one update. Exclude flags 1 and 2 and the
        /// description boxes are not written here.
        /// </summary>
        protected void SaveAllowance()
        {
            Dictionary<string, object> dicToSave;
            Dictionary<string, object> dicToWhere;

            dicToSave = new Dictionary<string, object>();
            dicToSave.Add("EXTRA_CODE1", txtAllowHoliday.Text);
            dicToSave.Add("EXTRA_CODE2", txtAllowAnnualLeaveEnchashment.Text);
            dicToSave.Add("EXTRA_CODE3", txtAllow3.Text);
            dicToSave.Add("EXTRA_CODE4", txtAllow4.Text);
            dicToSave.Add("EXTRA_CODE5", txtAllow5.Text);
            dicToSave.Add("EXTRA_CODE6", txtAllow6.Text);
            dicToSave.Add("EXTRA_CODE7", txtAllow7.Text);
            dicToSave.Add("EXTRA_CODE8", txtAllow8.Text);
            dicToSave.Add("EXTRA_CODE9", txtAllow9.Text);
            dicToSave.Add("EXTRA_CODE10", txtAllow10.Text);
            dicToSave.Add("EXTRA_CODE11", txtAllow11.Text);
            dicToSave.Add("EXTRA_CODE12", txtAllow12.Text);



            // GetAllowanceData ticks an exclude box only for the stored value "T", so "T" and "F"
            // must stay as written here for each flag from 3 to 12.
            if (chkExcludeAllow3.Checked == true)
            {
                dicToSave.Add("EXCLUDE_ALCODE3", "T");
            }
            else
            {
                dicToSave.Add("EXCLUDE_ALCODE3", "F");
            }

            if (chkExcludeAllow4.Checked == true)
            {
                dicToSave.Add("EXCLUDE_ALCODE4", "T");
            }
            else
            {
                dicToSave.Add("EXCLUDE_ALCODE4", "F");
            }

            if (chkExcludeAllow5.Checked == true)
            {
                dicToSave.Add("EXCLUDE_ALCODE5", "T");
            }
            else
            {
                dicToSave.Add("EXCLUDE_ALCODE5", "F");
            }

            if (chkExcludeAllow6.Checked == true)
            {
                dicToSave.Add("EXCLUDE_ALCODE6", "T");
            }
            else
            {
                dicToSave.Add("EXCLUDE_ALCODE6", "F");
            }

            if (chkExcludeAllow7.Checked == true)
            {
                dicToSave.Add("EXCLUDE_ALCODE7", "T");
            }
            else
            {
                dicToSave.Add("EXCLUDE_ALCODE7", "F");
            }

            if (chkExcludeAllow8.Checked == true)
            {
                dicToSave.Add("EXCLUDE_ALCODE8", "T");
            }
            else
            {
                dicToSave.Add("EXCLUDE_ALCODE8", "F");
            }

            if (chkExcludeAllow9.Checked == true)
            {
                dicToSave.Add("EXCLUDE_ALCODE9", "T");
            }
            else
            {
                dicToSave.Add("EXCLUDE_ALCODE9", "F");
            }

            if (chkExcludeAllow10.Checked == true)
            {
                dicToSave.Add("EXCLUDE_ALCODE10", "T");
            }
            else
            {
                dicToSave.Add("EXCLUDE_ALCODE10", "F");
            }

            if (chkExcludeAllow11.Checked == true)
            {
                dicToSave.Add("EXCLUDE_ALCODE11", "T");
            }
            else
            {
                dicToSave.Add("EXCLUDE_ALCODE11", "F");
            }

            if (chkExcludeAllow12.Checked == true)
            {
                dicToSave.Add("EXCLUDE_ALCODE12", "T");
            }
            else
            {
                dicToSave.Add("EXCLUDE_ALCODE12", "F");
            }

            // The update is keyed by profile code alone. A failure follows the same rollback path
            // as SaveMVC.
            dicToWhere = new Dictionary<string, object>();
            dicToWhere.Add("PROFILECODE", ddlProfileCode.SelectedValue);
            if (!adtGlobComp.UpdatePaypara1(ref DbConn, true, dicToSave, dicToWhere))
            {
                bSaveFailed = true;
                Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                DbConn.TransRollback();
                CloseDB();
                return;
            }

        }

        /// <summary>
        /// Writes the default tenure, company, pay type, semi-month flag and shift-worker value to
        /// the profile's Paypara1 row. A blank dropdown selection is stored as an empty string and
        /// reloads as the blank entry.
        /// </summary>
        protected void SaveDefaultSetting()
        {
            Dictionary<string, object> dicToSave;
            Dictionary<string, object> dicToWhere;

            dicToSave = new Dictionary<string, object>();
            // These values are read back by GetAllGlobalTORMENEX, which selects each one only if
            // it is still present in its list.
            dicToSave.Add("DEFAULT_TENURE", ddlTenureOfService.SelectedValue);
            dicToSave.Add("DEFAULT_COMPANY", ddlDefaultCompanyCode.SelectedValue);
            dicToSave.Add("DEFAULT_PAYTYPE", ddlPayType.SelectedValue);

            if (chkSemiMonth.Checked == true)
            {
                dicToSave.Add("DEFAULT_SEMI_MONTH", "T");
            }
            else
            {
                dicToSave.Add("DEFAULT_SEMI_MONTH", "F");
            }

            // Stored as the raw selected value. On reload it is selected only if the list still
            // contains that value.
            dicToSave.Add("SHIFT_WORKER", ddlShitWorker.SelectedValue);
           
            dicToWhere = new Dictionary<string, object>();
            dicToWhere.Add("PROFILECODE", ddlProfileCode.SelectedValue);
            if (!adtGlobComp.UpdatePaypara1(ref DbConn, true, dicToSave, dicToWhere))
            {
                bSaveFailed = true;
                Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                DbConn.TransRollback();
                CloseDB();
                return;
            }
            

        }

        #endregion Functions

        #region Button Events..................................................

        /// <summary>
        /// Opens one connection and one transaction, runs the save that matches the selected view,
        /// then commits, reloads the view's data and, if a percentage changed, asks whether to
        /// regenerate employee MVC.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            OpenDB();
            // Every insert, delete and update made by the Save methods runs inside this
            // transaction, and each method rolls it back on its own failure.
            DbConn.TransBegin();

            // Only one radio value can be selected, so exactly one of these saves runs.
            if (rdoSelection.SelectedValue == "0")
            {
                SaveMVC();
            }
            if (rdoSelection.SelectedValue == "1")
            {
                SaveAllowance();
            }
            if (rdoSelection.SelectedValue == "2")
            {
                SaveDefaultSetting();
            }

            // The failing method has already shown the error, rolled back and closed the
            // connection, so returning here only skips the commit and the reload.
            if (bSaveFailed)
            {
                return;
            }

            DbConn.TransCommit();

            Lorrerex.WebUtil.MsgBox.SaveSuccess(this.Page);
            lblSuccessMsg.Text = "SAVE SUCCESSFUL";

            // Reloads from the database so the controls show what was committed.
            if (rdoSelection.SelectedValue == "0")
            {
                GetAllGlobalTORMENEX();
            }
            else
            {
                GetAllowanceData();
            }            

            CloseDB();            

            // The confirmation is only displayed here. Its Yes button is handled by
            // btnYesChangeMVC_Click on a later postback.
            if (bIsChangeMVCValue)
            {   
                mpeConfirmChageMVC.Show();
            }
        }

        /// <summary>
        /// Loads the allowance row for the current profile and the login year into the code,
        /// description and exclude controls. The controls are filled only when the query returns
        /// exactly one row; zero or several rows leave them as they were.
        /// </summary>
        protected void GetAllowanceData()
        {
            sProfileCode = ddlProfileCode.SelectedValue.Trim();

            DataRow dr = null;            

            // year comes from the login token parsed in Page_Load, and it stays 0 when that token
            // had no year.
            bool result = adtGloTormenex.GetAllowanc(ref DbConn, "sTempAllow", sProfileCode, year);

            if (!result)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            // The Rows.Count == 1 test means an ambiguous result fills nothing, instead of picking
            // one of several rows.
            if (result && DbConn.dbDataSet.Tables["sTempAllow"] != null && DbConn.dbDataSet.Tables["sTempAllow"].Rows.Count == 1)
            {
                dr = DbConn.dbDataSet.Tables["sTempAllow"].Rows[0];                

                txtAllowHoliday.Text = dr["EXTRA_CODE1"].ToString().Trim();
                txtAllowAnnualLeaveEnchashment.Text = dr["EXTRA_CODE2"].ToString().Trim();
                txtAllow3.Text = dr["EXTRA_CODE3"].ToString().Trim();
                txtAllow4.Text = dr["EXTRA_CODE4"].ToString().Trim();
                txtAllow5.Text = dr["EXTRA_CODE5"].ToString().Trim();
                txtAllow6.Text = dr["EXTRA_CODE6"].ToString().Trim();
                txtAllow7.Text = dr["EXTRA_CODE7"].ToString().Trim();
                txtAllow8.Text = dr["EXTRA_CODE8"].ToString().Trim();
                txtAllow9.Text = dr["EXTRA_CODE9"].ToString().Trim();
                txtAllow10.Text = dr["EXTRA_CODE10"].ToString().Trim();
                txtAllow11.Text = dr["EXTRA_CODE11"].ToString().Trim();
                txtAllow12.Text = dr["EXTRA_CODE12"].ToString().Trim();

                // The descriptions come from the query for display only. SaveAllowance never
                // writes them back.
                txtAllowHolidayDesc.Text = dr["DESCHE"].ToString().Trim();
                txtALlowAnnualLEDesc.Text = dr["DESCALE"].ToString().Trim();
                txtAllowDesc3.Text = dr["DESC3"].ToString().Trim();
                txtAllowDesc4.Text = dr["DESC4"].ToString().Trim();
                txtAllowDesc5.Text = dr["DESC5"].ToString().Trim();
                txtAllowDesc6.Text = dr["DESC6"].ToString().Trim();
                txtAllowDesc7.Text = dr["DESC7"].ToString().Trim();
                txtAllowDesc8.Text = dr["DESC8"].ToString().Trim();
                txtAllowDesc9.Text = dr["DESC9"].ToString().Trim();
                txtAllowDesc10.Text = dr["DESC10"].ToString().Trim();
                txtAllowDesc11.Text = dr["DESC11"].ToString().Trim();
                txtAllowDesc12.Text = dr["DESC12"].ToString().Trim();

                // Only the stored value "T" ticks the box. "F", any other text, an empty value or
                // DBNull (whose ToString is empty) all leave it unticked. The same rule repeats
                // for flags 4 to 12.
                string sExcludeAllow3 = dr["EXCLUDE_ALCODE3"].ToString().Trim();
                if (!string.IsNullOrEmpty(sExcludeAllow3))
                {
                    if (sExcludeAllow3 == "T")
                    {
                        chkExcludeAllow3.Checked = true;
                    }
                    else
                    {
                        chkExcludeAllow3.Checked = false;
                    }
                }
                else
                {
                    chkExcludeAllow3.Checked = false;
                }

                string sExcludeAllow4 = dr["EXCLUDE_ALCODE4"].ToString().Trim();
                if (!string.IsNullOrEmpty(sExcludeAllow4))
                {
                    if (sExcludeAllow4 == "T")
                    {
                        chkExcludeAllow4.Checked = true;
                    }
                    else
                    {
                        chkExcludeAllow4.Checked = false;
                    }
                }
                else
                {
                    chkExcludeAllow4.Checked = false;
                }

                string sExcludeAllow5 = dr["EXCLUDE_ALCODE5"].ToString().Trim();
                if (!string.IsNullOrEmpty(sExcludeAllow5))
                {
                    if (sExcludeAllow5 == "T")
                    {
                        chkExcludeAllow5.Checked = true;
                    }
                    else
                    {
                        chkExcludeAllow5.Checked = false;
                    }
                }
                else
                {
                    chkExcludeAllow5.Checked = false;
                }

                string sExcludeAllow6 = dr["EXCLUDE_ALCODE6"].ToString().Trim();
                if (!string.IsNullOrEmpty(sExcludeAllow6))
                {
                    if (sExcludeAllow6 == "T")
                    {
                        chkExcludeAllow6.Checked = true;
                    }
                    else
                    {
                        chkExcludeAllow6.Checked = false;
                    }
                }
                else
                {
                    chkExcludeAllow6.Checked = false;
                }

                string sExcludeAllow7 = dr["EXCLUDE_ALCODE7"].ToString().Trim();
                if (!string.IsNullOrEmpty(sExcludeAllow7))
                {
                    if (sExcludeAllow7 == "T")
                    {
                        chkExcludeAllow7.Checked = true;
                    }
                    else
                    {
                        chkExcludeAllow7.Checked = false;
                    }
                }
                else
                {
                    chkExcludeAllow7.Checked = false;
                }

                string sExcludeAllow8 = dr["EXCLUDE_ALCODE8"].ToString().Trim();
                if (!string.IsNullOrEmpty(sExcludeAllow8))
                {
                    if (sExcludeAllow8 == "T")
                    {
                        chkExcludeAllow8.Checked = true;
                    }
                    else
                    {
                        chkExcludeAllow8.Checked = false;
                    }
                }
                else
                {
                    chkExcludeAllow8.Checked = false;
                }

                string sExcludeAllow9 = dr["EXCLUDE_ALCODE9"].ToString().Trim();
                if (!string.IsNullOrEmpty(sExcludeAllow9))
                {
                    if (sExcludeAllow9 == "T")
                    {
                        chkExcludeAllow9.Checked = true;
                    }
                    else
                    {
                        chkExcludeAllow9.Checked = false;
                    }
                }
                else
                {
                    chkExcludeAllow9.Checked = false;
                }

                string sExcludeAllow10 = dr["EXCLUDE_ALCODE10"].ToString().Trim();
                if (!string.IsNullOrEmpty(sExcludeAllow10))
                {
                    if (sExcludeAllow10 == "T")
                    {
                        chkExcludeAllow10.Checked = true;
                    }
                    else
                    {
                        chkExcludeAllow10.Checked = false;
                    }
                }
                else
                {
                    chkExcludeAllow10.Checked = false;
                }

                string sExcludeAllow11 = dr["EXCLUDE_ALCODE11"].ToString().Trim();
                if (!string.IsNullOrEmpty(sExcludeAllow11))
                {
                    if (sExcludeAllow11 == "T")
                    {
                        chkExcludeAllow11.Checked = true;
                    }
                    else
                    {
                        chkExcludeAllow11.Checked = false;
                    }
                }
                else
                {
                    chkExcludeAllow11.Checked = false;
                }

                string sExcludeAllow12 = dr["EXCLUDE_ALCODE12"].ToString().Trim();
                if (!string.IsNullOrEmpty(sExcludeAllow12))
                {
                    if (sExcludeAllow12 == "T")
                    {
                        chkExcludeAllow12.Checked = true;
                    }
                    else
                    {
                        chkExcludeAllow12.Checked = false;
                    }
                }
                else
                {
                    chkExcludeAllow12.Checked = false;
                }
            }
        }

        /// <summary>
        /// Discards unsaved edits by reloading the selected view from the database. For FT, views
        /// "0" and "2" both call GetAllGlobalTORMENEX because it fills the MVC grids and the
        /// default controls together. For PT, "1" reloads the allowance data and "2" the defaults.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            sProfileCode = ddlProfileCode.SelectedValue.Trim();
            OpenDB();

            if(sCustParamGroup == "FT")
            {
                if (rdoSelection.SelectedValue == "0")
                {
                    GetAllGlobalTORMENEX();
                }
                else if (rdoSelection.SelectedValue == "2")
                {
                    GetAllGlobalTORMENEX();
                }
            }
            else if(sCustParamGroup == "PT")
            {
                if (rdoSelection.SelectedValue == "1")
                {
                    GetAllowanceData();
                }
                else if (rdoSelection.SelectedValue == "2")
                {
                    GetAllGlobalTORMENEX();
                }
            }            

            CloseDB();
        }

        /// <summary>
        /// Page_Load has already stored the new code in Session in this request, and this handler
        /// reloads the current view for it using the same branching as btnCancel_Click.
        /// </summary>
        protected void ddlProfileCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            sProfileCode = ddlProfileCode.SelectedValue.Trim();
            OpenDB();

            if(sCustParamGroup == "FT")
            {
                if (rdoSelection.SelectedValue == "0")
                {
                    GetAllGlobalTORMENEX();
                }
                else if (rdoSelection.SelectedValue == "2")
                {
                    GetAllGlobalTORMENEX();
                }
            }
            else if (sCustParamGroup == "PT")
            {
                if (rdoSelection.SelectedValue == "1")
                {
                    GetAllowanceData();
                }
                else if (rdoSelection.SelectedValue == "2")
                {
                    GetAllGlobalTORMENEX();
                }
            }
            CloseDB();
        }

        /// <summary>
        /// Returns two tables through ref: the S-type TORMENEX rows for the profile (assigned only
        /// when there is at least one) and the CAT code table. It returns false after showing the
        /// error, rolling back and closing the connection. GetAllGlobalTORMENEX passes the field dt
        /// as dtCat, so dt ends up holding the category table.
        /// </summary>
        protected bool GetCategory(ref DataTable dtCategoryGroup, ref DataTable dtCat)
        {
            dt = null;

            Boolean bResult = false;
            try
            {
                profilecode = ddlProfileCode.SelectedValue;
                // The profile is read from the dropdown here, not from sProfileCode, so the query
                // always follows the current selection.
                bResult = adtGloTormenex.OpenTablePayparaTORMENEX(ref DbConn, true, "tblCategoryTemp", profilecode,"S");

                if (!bResult)
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    DbConn.TransRollback();
                    CloseDB();
                    return bResult;
                }

                if (DbConn.dbDataSet.Tables["tblCategoryTemp"] != null)
                {
                    if (DbConn.dbDataSet.Tables["tblCategoryTemp"].Rows.Count > 0)
                    {
                        dtCategoryGroup = DbConn.dbDataSet.Tables["tblCategoryTemp"];
                    }
                }

                // The CAT code table gives the category rows that become gvMvcAmount's rows, one
                // percentage box per category.
                bResult = adtEmp.OpenTableCode(ref DbConn, true, "sTblCat", "CAT");
                if (!bResult)
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    DbConn.TransRollback();
                    CloseDB();
                    return bResult;
                }
                
                // Assigned even when the table is missing, in which case the caller receives null
                // and skips the grid binding.
                dtCat = DbConn.dbDataSet.Tables["sTblCat"];
            }
            catch (Exception exc)
            {
                MsgBox.ErrCatch(this.Page, exc);
            }
            return bResult;
        }

        /// <summary>
        /// Binds the TEN code table to gvIsMVC, one checkbox row per tenure code. An empty table
        /// leaves the grid with its previous binding.
        /// </summary>
        protected void GetTenureService()
        {
            if (!adtEmp.OpenTableCode(ref DbConn, false, "sTblTen", "TEN"))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
            }
            dt = DbConn.dbDataSet.Tables["sTblTen"];
            if (dt.Rows.Count > 0)
            {
                gvIsMVC.DataSource = dt;
                gvIsMVC.DataBind();
            }
        }

        /// <summary>
        /// Binds the category and tenure grids, reads the stored T and C TORMENEX rows and the
        /// Paypara1 row, and sets the default controls. It then keeps CODE9, NVCROUND and both
        /// TORMENEX tables in ViewState and marks the grid rows whose codes match stored rows. The
        /// grids must be bound before that matching, because the matching walks their rows.
        /// </summary>
        protected void GetAllGlobalTORMENEX()
        {
            DataTable dtCategoryGroup = null; ;
            DataRow[] drGlobalSetting = null;
            
            GetCategory(ref dtCategoryGroup, ref dt);
            // Only the category table is used here, so the group table is dropped.
            dtCategoryGroup = null;

            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    gvMvcAmount.DataSource = dt;
                    gvMvcAmount.DataBind();
                }
            }

            GetTenureService();

            sProfileCode = ddlProfileCode.SelectedValue;

            // T rows drive the tenure checkboxes and C rows the category percentage boxes. The
            // false argument is passed, unlike the true used by the Save methods.
            bool bResult = adtGloTormenex.OpenTablePayparaTORMENEX(ref DbConn, false, "stblGlobalTORMENEXIsMVc", sProfileCode, "T");

            if (!bResult)
            {
                CloseDB();
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                lblErrMsg.Text = DbConn.ErrMsg;
                return;
            }

            bResult = adtGloTormenex.OpenTablePayparaTORMENEX(ref DbConn, false, "stblGlobalTORMENEXMvcAmt", sProfileCode, "C");

            if (!bResult)
            {
                CloseDB();
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                lblErrMsg.Text = DbConn.ErrMsg;
                return;
            }

            // The whole Paypara1 table is read, and the profile's row is picked by the filter
            // below.
            bResult = adtGlobComp.OpenTablePaypara1(ref DbConn, "sPpara1");
            if (!bResult)
            {
                CloseDB();
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                lblErrMsg.Text = DbConn.ErrMsg;
                return;
            }

            if (DbConn.dbDataSet.Tables["sPpara1"] != null)
            {
                dt = DbConn.dbDataSet.Tables["sPpara1"];
                if (dt.Rows.Count > 0)
                {
                    // Single quotes are doubled for the DataTable filter syntax, so a code O'B
                    // becomes the expression PROFILECODE='O''B'.
                    drGlobalSetting = dt.Select("PROFILECODE='" + ddlProfileCode.SelectedValue.Replace("'", "''") + "'");
                }
            }

            if (drGlobalSetting != null)
            {
                #region Get IS X MONTH
                // Convert.ToBoolean on a string accepts only the text "True" or "False", in any
                // letter case and with surrounding whitespace.
                string sIsXMonth = drGlobalSetting[0]["IS_XMONTH"].ToString().Trim();
                if (!string.IsNullOrEmpty(sIsXMonth))
                {
                    if (Convert.ToBoolean(sIsXMonth))
                    {
                        chkIsEnableCrossMonth.Checked = true;
                    }
                    else
                    {
                        chkIsEnableCrossMonth.Checked = false;
                    }
                }
                else
                {
                    chkIsEnableCrossMonth.Checked = false;
                }
                #endregion

                #region DefaultTenure
                // Fallback order: the stored tenure if it is in the list, then NONE if the list
                // has it, then the blank entry inserted by Page_Load. For example, a stored code
                // that is no longer active selects NONE when NONE exists.
                string stenure = drGlobalSetting[0]["DEFAULT_TENURE"].ToString().Trim();
                if (!string.IsNullOrEmpty(stenure))
                {
                    if (ddlTenureOfService.Items.FindByValue(stenure) != null)
                    {
                        ddlTenureOfService.SelectedValue = stenure;
                    }
                    else if (ddlTenureOfService.Items.FindByValue("NONE") != null)
                    {
                        ddlTenureOfService.SelectedValue = "NONE";
                    }
                    else
                    {
                        ddlTenureOfService.SelectedValue = "";
                    }
                }
                else
                {
                    ddlTenureOfService.SelectedValue = "";
                }
                #endregion

                #region DefaultCompany
                // A stored company that is not in the list selects the blank entry. An empty
                // stored value selects blank only when that blank entry still exists after
                // CompanyDataBindByCountry.
                string sdefaultcomp = drGlobalSetting[0]["DEFAULT_COMPANY"].ToString().Trim();
                if (!string.IsNullOrEmpty(sdefaultcomp))
                {
                    if (ddlDefaultCompanyCode.Items.FindByValue(sdefaultcomp) != null)
                    {
                        ddlDefaultCompanyCode.SelectedValue = sdefaultcomp;
                    }
                    else
                    {
                        ddlDefaultCompanyCode.SelectedValue = "";
                    }
                }
                else if (ddlDefaultCompanyCode.Items.FindByValue("") != null)
                {
                    ddlDefaultCompanyCode.SelectedValue = "";
                }
                #endregion

                #region DefaultSemimonth
                // Compared without trimming, so only the exact stored text "T" ticks the box.
                string ssemitenure = drGlobalSetting[0]["DEFAULT_SEMI_MONTH"].ToString();
                if (!string.IsNullOrEmpty(ssemitenure))
                {
                    if (ssemitenure == "T")
                    {
                        chkSemiMonth.Checked = true;
                    }
                    else
                    {
                        chkSemiMonth.Checked = false;
                    }
                }
                else
                {
                    chkSemiMonth.Checked = false;
                }
                #endregion

                #region DefaultShiftWorker
                // Shift worker and pay type are selected only when the stored value exists in
                // their lists; otherwise the current selection stays.
                string shiftworker = drGlobalSetting[0]["SHIFT_WORKER"].ToString();
                if (ddlShitWorker.Items.FindByValue(shiftworker) != null)
                {
                    ddlShitWorker.SelectedValue = shiftworker;
                }
                #endregion

                #region Default Paytype
                string spaytype = drGlobalSetting[0]["DEFAULT_PAYTYPE"].ToString().Trim();
                if (ddlPayType.Items.FindByValue(spaytype) != null)
                {
                    ddlPayType.SelectedValue = spaytype;
                }
                #endregion

                // CODE9 decides in btnYesChangeMVC_Click whether new or old salary is the base:
                // "M" means new salary.
                ViewState["CODE9"] = drGlobalSetting[0]["CODE9"].ToString().Trim();

                string sresult = drGlobalSetting[0]["NVCROUND"].ToString().Trim();

                ViewState["smvcround"] = sresult;

            }

            DataTable dtIsMvC = DbConn.dbDataSet.Tables["stblGlobalTORMENEXIsMVc"];
            DataTable dtMvc = DbConn.dbDataSet.Tables["stblGlobalTORMENEXMvcAmt"];

            // This snapshot is what CheckIsChangeMVC compares the percentage boxes with on the
            // next save, and it adds both tables to the page's hidden state.
            ViewState["vsGlobalTORMENEXIsMVc"] = dtIsMvC;
            ViewState["vsGlobalTORMENEXMvcAmt"] = dtMvc;

            // The profile name shown is taken from the first TORMENEX row, and the category rows
            // below overwrite it when present.
            if (dtIsMvC.Rows.Count > 0)
            {
                txtProfileName.Text = dtIsMvC.Rows[0]["PROFILEDESC"].ToString().Trim();
                for (int i = 0; i < dtIsMvC.Rows.Count; i++)
                {
                    sIsMvcCode = dtIsMvC.Rows[i]["MVC_CODE"].ToString().Trim();
                    sIsMvc = dtIsMvC.Rows[i]["MVC_AMT"].ToString().Trim();

                    // Each stored row scans every grid row, so the work grows as stored rows times
                    // grid rows, and a code with no matching grid row is ignored.
                    for (int j = 0; j < gvIsMVC.Rows.Count; j++)
                    {
                        CheckBox chkIsMvc = (CheckBox)gvIsMVC.Rows[j].FindControl("chkIsMvc");
                        gvsIsMvcCode = gvIsMVC.Rows[j].Cells[0].Text.Trim();

                        if (sIsMvcCode == gvsIsMvcCode)
                        {
                            if (!string.IsNullOrEmpty(sIsMvc))
                            {
                                // "1" ticks the box; any other stored amount, including empty,
                                // leaves it unticked.
                                if (sIsMvc == "1")
                                {
                                    chkIsMvc.Checked = true;
                                }
                                else
                                {
                                    chkIsMvc.Checked = false;
                                }
                            }
                            else
                            {
                                chkIsMvc.Checked = false;
                            }
                        }
                    }
                }
            }

            // The stored MVC_AMT text is put into the matching category box unchanged.
            if (dtMvc.Rows.Count > 0)
            {
                txtProfileName.Text = dtMvc.Rows[0]["PROFILEDESC"].ToString().Trim();
                for (int i = 0; i < dtMvc.Rows.Count; i++)
                {
                    sMvcAmountCode = dtMvc.Rows[i]["MVC_CODE"].ToString().Trim();
                    sMvcAmount = dtMvc.Rows[i]["MVC_AMT"].ToString().Trim();

                    for (int j = 0; j < gvMvcAmount.Rows.Count; j++)
                    {
                        TextBox txtmvcamount = (TextBox)gvMvcAmount.Rows[j].FindControl("txtMVCPERCENT");
                        gvsMvcAmountCode = gvMvcAmount.Rows[j].Cells[0].Text.Trim();

                        if (sMvcAmountCode == gvsMvcAmountCode)
                        {
                            txtmvcamount.Text = sMvcAmount;                                
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets bIsChangeMVCValue when a stored C row's amount differs as text from its category
        /// box. Stored "0" is never counted, so stored "0" with box "3" gives no flag, while stored
        /// "5" with box "6" does. Because the comparison is textual, "5" against "5.0" also counts
        /// as a change. With no snapshot in ViewState it returns and the flag stays false.
        /// </summary>
        protected void CheckIsChangeMVC()
        {
            DataTable dtMvc = null;

            if (ViewState["vsGlobalTORMENEXMvcAmt"] != null)
            {
                dtMvc = (DataTable)ViewState["vsGlobalTORMENEXMvcAmt"];
            }
            else
            {
                return;
            }

            for (int i = 0; i < dtMvc.Rows.Count; i++)
            {
                sIsMvcCode = dtMvc.Rows[i]["MVC_CODE"].ToString().Trim();
                sIsMvc = dtMvc.Rows[i]["MVC_AMT"].ToString().Trim();

                // Only the first grid row with the same code is compared; break then moves on to
                // the next stored row, and return stops at the first difference found.
                for (int j = 0; j < gvMvcAmount.Rows.Count; j++)
                {
                    TextBox txtmvcamount = (TextBox)gvMvcAmount.Rows[j].FindControl("txtMVCPERCENT");
                    string mvcamountcode = gvMvcAmount.Rows[j].Cells[0].Text.Trim();

                    if (sIsMvcCode == mvcamountcode)
                    {
                        if ((sIsMvc != null) && (sIsMvc != "0") && (sIsMvc != txtmvcamount.Text.Trim()))
                        {
                            bIsChangeMVCValue = true;
                            return;
                        }
                        break;
                    }
                }
            }

        }

        /// <summary>
        /// Fetches the employee detail rows for the selected profile and the session country. On
        /// failure it closes the connection, shows the error and returns dtMVCDetail as the adapter
        /// left it.
        /// </summary>
        protected DataTable GetAllMVCEmployee()
        {
            dtMVCDetail = null;

            profilecode = ddlProfileCode.SelectedValue;

            bool bResult = adtGloTormenex.GetDetailMVCDataByProfileCode(ref DbConn, ref dtMVCDetail, profilecode, country);

            if (!bResult)
            {
                CloseDB();
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                lblErrMsg.Text = DbConn.ErrMsg;
                return dtMVCDetail;
            }

            return dtMVCDetail;
        }

        /// <summary>
        /// For each category with a filled percentage, recomputes NVCPERCENT, NVCMAX, NVC,
        /// NVCACCUM, AIPERCENT and ANNUALINC on each employee career row in that category. The
        /// updates share one transaction, so one failure or exception undoes all of them.
        /// </summary>
        protected void btnYesChangeMVC_Click(object sender, EventArgs e)
        {
            int iCareerID = 0;
            double dperc = 0, dNvcPerc = 0, dnvcAmt = 0, newsalary = 0, oldsallary = 0, dAiPerc = 0, dInc = 0;
            string code9 = string.Empty;
            double dAmt = 0, dNvcMax = 0, annulacc = 0;
            Dictionary<string, object> dicToUpdate = null;
            Dictionary<string, object> dicToWhere = null;
            
            // CODE9 and the rounding mode were placed in ViewState by GetAllGlobalTORMENEX. They
            // decide which salary is used as the base and how results are rounded.
            if (ViewState["CODE9"] != null)
            {
                code9 = (string)ViewState["CODE9"];
            }
            
            OpenDB();
            // The employee rows are read before the transaction begins. With no rows, nothing is
            // updated and the empty transaction is committed.
            dtMVCDetail = GetAllMVCEmployee();

            DbConn.TransBegin();

            try
            {
                if (dtMVCDetail != null && dtMVCDetail.Rows.Count > 0)
                {
                    for (int i = 0; i < gvMvcAmount.Rows.Count; i++)
                    {
                        TextBox txtPerc = (TextBox)gvMvcAmount.Rows[i].FindControl("txtMVCPERCENT");
                        string ca = gvMvcAmount.Rows[i].Cells[0].Text.Trim();

                        if (!string.IsNullOrEmpty(txtPerc.Text))
                        {
                            dperc = Convert.ToDouble(txtPerc.Text);

                            foreach (DataRow dr1 in dtMVCDetail.Rows)
                            {
                                // Employees are matched to a grid row by trimmed CATEGORY text
                                // equal to the code in the grid's first cell.
                                if (dr1["CATEGORY"].ToString().Trim() == ca)
                                {
                                    dicToWhere = new Dictionary<string, object>();
                                    iCareerID = Convert.ToInt32(dr1["CAREERID"].ToString());
                                    dicToWhere.Add("CAREERID", iCareerID);
                                    newsalary = Convert.ToDouble(dr1["NEW_SALARY"].ToString());
                                    oldsallary = Convert.ToDouble(dr1["OLD_SALARY"].ToString());
                                    dInc = Convert.ToDouble(dr1["INCREMENT_AMT"].ToString());
                                    // The box percentage becomes both NVCPERCENT and NVCMAX, and
                                    // NVCACCUM always uses the new salary. For a new salary of
                                    // 3000 and 5 percent, dnvcAmt is 3000 × 0.05 = 150.
                                    dNvcPerc = dperc;
                                    dNvcMax = dperc;
                                    dnvcAmt = newsalary * (dNvcMax / 100);

                                    string employeenvcper = dr1["NVCPERCENT"].ToString();
                                    if (!string.IsNullOrEmpty(employeenvcper))
                                    {
                                        Convert.ToDouble(employeenvcper);
                                    }

                                    // Reset for each employee, so one row's AIPERCENT does not
                                    // carry over to the next.
                                    dAiPerc = 0;
                                    string aipercent = dr1["AIPERCENT"].ToString();
                                    if (!string.IsNullOrEmpty(aipercent))
                                    {
                                        dAiPerc = Convert.ToDouble(aipercent);
                                    }                                    

                                    if (dAiPerc == 0)
                                    {
                                        // With no stored AIPERCENT it becomes increment over old
                                        // salary × 100: an increment of 200 on 4000 gives 5. An
                                        // old salary of 0 yields Infinity or NaN rather than an
                                        // exception.
                                        dAiPerc = (dInc / oldsallary) * 100;
                                    }

                                    annulacc = 0;
                                    string annualinc = dr1["ANNUALINC"].ToString();
                                    if (!string.IsNullOrEmpty(annualinc))
                                    {
                                        annulacc = Convert.ToDouble(annualinc);
                                    }

                                    // An empty or zero ANNUALINC falls back to the increment
                                    // amount.
                                    if (annulacc == 0)
                                    {
                                        annulacc = dInc;
                                    }

                                    string employeenvcmax = dr1["NVCMAX"].ToString();
                                    if (!string.IsNullOrEmpty(employeenvcmax))
                                    {
                                        Convert.ToDouble(employeenvcmax);
                                    }

                                    // The NVC base is new salary only when CODE9 is "M"; otherwise
                                    // it is old salary. For an old salary of 4000 at 5 percent,
                                    // dAmt is 200.
                                    if (code9 == "M")
                                    {
                                        dAmt = newsalary * (dNvcPerc / 100);
                                    }
                                    else
                                    {
                                        dAmt = oldsallary * (dNvcPerc / 100);
                                    }


                                    if (ViewState["smvcround"] != null)
                                    {
                                        smvcround = (string)ViewState["smvcround"];
                                    }

                                    // Rounding mode "1", "3", "4" or "5" calls RoundNumber on all
                                    // six figures with 1, 2, 3 or 5 as its second argument; any
                                    // other mode leaves them unrounded.
                                    if (smvcround == "1")
                                    {
                                        dNvcPerc = adtMvc.RoundNumber(dNvcPerc, 1);
                                        dNvcMax = adtMvc.RoundNumber(dNvcMax, 1);
                                        dnvcAmt = adtMvc.RoundNumber(dnvcAmt, 1);
                                        dAmt = adtMvc.RoundNumber(dAmt, 1);
                                        dAiPerc = adtMvc.RoundNumber(dAiPerc, 1);
                                        annulacc = adtMvc.RoundNumber(annulacc, 1);
                                    }

                                    if (smvcround == "3")
                                    {
                                        dNvcPerc = adtMvc.RoundNumber(dNvcPerc, 2);
                                        dNvcMax = adtMvc.RoundNumber(dNvcMax, 2);
                                        dnvcAmt = adtMvc.RoundNumber(dnvcAmt, 2);
                                        dAmt = adtMvc.RoundNumber(dAmt, 2);
                                        dAiPerc = adtMvc.RoundNumber(dAiPerc, 2);
                                        annulacc = adtMvc.RoundNumber(annulacc, 2);
                                    }

                                    if (smvcround == "4")
                                    {
                                        dNvcPerc = adtMvc.RoundNumber(dNvcPerc, 3);
                                        dNvcMax = adtMvc.RoundNumber(dNvcMax, 3);
                                        dnvcAmt = adtMvc.RoundNumber(dnvcAmt, 3);
                                        dAmt = adtMvc.RoundNumber(dAmt, 3);
                                        dAiPerc = adtMvc.RoundNumber(dAiPerc, 3);
                                        annulacc = adtMvc.RoundNumber(annulacc, 3);
                                    }

                                    if (smvcround == "5")
                                    {
                                        dNvcPerc = adtMvc.RoundNumber(dNvcPerc, 5);
                                        dNvcMax = adtMvc.RoundNumber(dNvcMax, 5);
                                        dnvcAmt = adtMvc.RoundNumber(dnvcAmt, 5);
                                        dAmt = adtMvc.RoundNumber(dAmt, 5);
                                        dAiPerc = adtMvc.RoundNumber(dAiPerc, 5);
                                        annulacc = adtMvc.RoundNumber(annulacc, 5);
                                    }

                                    // Each employee gets one update keyed by CAREERID.
                                    dicToUpdate = new Dictionary<string, object>();
                                    dicToUpdate.Add("NVCPERCENT", dNvcPerc);
                                    dicToUpdate.Add("NVCMAX", dNvcMax);
                                    dicToUpdate.Add("NVC", dAmt);
                                    dicToUpdate.Add("NVCACCUM", dnvcAmt);
                                    dicToUpdate.Add("AIPERCENT", dAiPerc);
                                    dicToUpdate.Add("ANNUALINC", annulacc);

                                    // A failed update shows the error, rolls back every row
                                    // updated so far, closes the connection and stops.
                                    if (!adtEmp.UpdateCareerProgression(ref DbConn, true, dicToUpdate, dicToWhere))
                                    {
                                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                                        DbConn.TransRollback();
                                        CloseDB();
                                        return;
                                    }                                   
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Covers conversion errors on box text or salary columns, undoing all updates
                // before the exception text is shown.
                DbConn.TransRollback();
                CloseDB();
                MsgBox.ErrPrompt(this.Page, ex.ToString());
                return;
            }

            // Commits only after every matching employee row in every category has been updated.
            DbConn.TransCommit();
            CloseDB();
           
            lblSuccessMsg.Text = "Re-generate Employee MVC Successful.";
            MsgBox.MsgPrompt(this.Page, lblSuccessMsg.Text);
        }

        /// <summary>
        /// Switches the MultiView to the view that matches the selected radio value, then reloads
        /// that view's data with the same branching as btnCancel_Click. sProfileCode was already
        /// set from the dropdown in Page_Load, so the assignment in the "0" branch keeps the
        /// current selection.
        /// </summary>
        protected void rdoSelection_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (rdoSelection.SelectedValue == "0")
            {
                MultiView1.ActiveViewIndex = 0;
                ddlProfileCode.SelectedValue = sProfileCode;
            }
            else if (rdoSelection.SelectedValue == "1")
            {
                MultiView1.ActiveViewIndex = 1;
            }
            else if (rdoSelection.SelectedValue == "2")
            {
                MultiView1.ActiveViewIndex = 2;
            }
            // Each of the three MultiView indexes matches the radio value of the same number.
            sProfileCode = ddlProfileCode.SelectedValue.Trim();
            OpenDB();

            if(sCustParamGroup == "FT")
            {
                if (rdoSelection.SelectedValue == "0")
                {
                    GetAllGlobalTORMENEX();
                }
                else if (rdoSelection.SelectedValue == "2")
                {
                    GetAllGlobalTORMENEX();
                }
            }
            else if(sCustParamGroup == "PT")
            {
                if (rdoSelection.SelectedValue == "1")
                {
                    GetAllowanceData();
                }
                else if (rdoSelection.SelectedValue == "2")
                {
                    GetAllGlobalTORMENEX();
                }
            }            

            CloseDB();
        }

        #endregion control event
    }
}
