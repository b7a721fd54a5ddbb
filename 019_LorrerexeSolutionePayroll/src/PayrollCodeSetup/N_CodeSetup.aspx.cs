/*
 * Web Forms code-behind for maintaining code tables. The user picks a category in ddlCategory;
 * LoadAndDataBind fetches that category's codes through CodeBALClient into gvCodeTable, and
 * AddColumnBinding fills each row's editable controls. Single codes are added or edited in a form
 * whose mode is carried by btnAddNew.CommandArgument. Rows are deleted by checkbox, and
 * btnIsActivate_Click sends every row's active flag and mapping fields back in one list. Page_Load
 * runs before every handler, refreshing the access token and setup flags and re-running
 * HideCategoryColumn. HideCategoryColumn's fixed grid column indexes must stay in step with the
 * ones AddColumnBinding and the save code read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Linq;
using Lorrerex.WebUtil;
using Lorrerex.PayrollCore.BusinessLogic;
using System.Text.RegularExpressions;
using Lorrerex.Misc.Utils;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Class;

using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

using Code = Lorrerex.eSolution.ePayroll.BO.Code;

namespace Lorrerex.eSolution.ePayroll.PayrollCodeSetup
{
    /// <summary>
    /// Instance fields hold only per-request values. Anything that must survive a postback lives in
    /// control view state (btnAddNew.CommandArgument, hfID, hfIsDirtyCodeTable, column visibility)
    /// or in Session (the login tokens, dt_company_costcenter, vs_grid_data).
    /// </summary>
    public class N_CodeSetup : EPayrollBasePage
    {
        /// <summary>
        /// Raw value of the variable_service_point setup parameter, re-read on every Page_Load.
        /// Only the exact string "1" counts as on. It then affects the CAT category: grid column 13
        /// is headed PERCENTAGE, txtMaxSalary shows MAXSAL, and both loading and saving put a fixed
        /// negative value into MINSAL.
        /// </summary>
        string VariableServicePoint = string.Empty;

        /// <summary>
        /// True only when the employment_mapping setup parameter is exactly "1", recomputed in
        /// Page_Load before any event handler runs. Together with the ESS category it gates three
        /// things: showing column 26, selecting ddlESSMapCode per row, and sending
        /// IsUpdateMapCodeESS when saving.
        /// </summary>
        bool isESSMapping = false;

        AUDIT auditmain;
        /// <summary>
        /// Refreshed from GetAccessToken at the start of every Page_Load and passed to each
        /// CodeBALClient call. Event handlers can rely on it because the page lifecycle raises Load
        /// before postback events.
        /// </summary>
        AccessToken accesstoken;

        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        /// <summary>
        /// Set to an empty string on the first request and to "dirty" by the single-save handlers
        /// and the delete handler. It is reset only inside the !IsPostBack block, so once set it
        /// keeps its posted value for the rest of the page's life.
        /// </summary>
        protected HiddenField hfIsDirtyCodeTable;
        protected HtmlGenericControl css3menu1;
        protected UpdatePanel UpdatePanel1;
        protected HtmlTable tblNew;
        protected Button btnAddNew;
        protected Button btnDelete;
        protected Button btnIsActivate;
        protected Label lblTotalCount;
        protected Label lblsortby;
        protected DropDownList ddlSortBy;
        protected Label lblSearch;
        protected Button btnNormalSearch;
        protected Button btnShowAll;
        protected HtmlTable tblModify;
        protected Button btnSaveAndViewList;
        protected Button btnSaveAndAddAnother;
        protected Button btnCancel;
        protected Label Label1;
        protected DropDownList ddlCategory;
        protected RadioButtonList rdoListSort;
        protected HtmlGenericControl divCodeSetupDetail;
        protected GridView gvCodeTable;
        protected HtmlInputHidden hfCode;
        protected HtmlGenericControl divCodeSetup;
        protected TextBox txtCode;
        protected RequiredFieldValidator RequiredFieldValidator2;
        protected TextBox txtDescription;
        protected RequiredFieldValidator RequiredFieldValidator3;
        protected HtmlTableCell tdBMLocalHeader;
        protected HtmlTableCell tdBMLocalDetail;
        protected TextBox txtBMDesc;
        protected HtmlTableRow TRCP39;
        protected TextBox txtCP39;
        protected HtmlTableRow TRSOCSO;
        protected TextBox txtSOCSO;
        protected HtmlTableRow txtApy_Msg;
        protected TextBox txtIBGBankCode;
        protected HtmlTableRow ALPHA_2;
        protected TextBox txtAlpha2;
        protected HtmlTableRow ALPHA_3;
        protected TextBox txtAlpha3;
        protected TextBox txtDialingCode;
        /// <summary>
        /// Carries the ID of the row opened by imgSelect_Click across the postback.
        /// btnSaveAndViewList_Click trims commas from it and parses it as the key for Update.
        /// </summary>
        protected HiddenField hfID;
        protected HiddenField hfCodeDesc;
        /// <summary>
        /// Receives the btnId query-string value so it is rendered with the form; server code here
        /// only writes it.
        /// </summary>
        protected HtmlInputHidden hidBtnId;

        /// <summary>
        /// Runs on every request before any handler. It validates the session, loads setup flags,
        /// binds categories and the grid only on the first request, and then re-applies visibility,
        /// length limits and client scripts each time. The order matters: the setup flags must be
        /// read before HideCategoryColumn uses them.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string codetype = string.Empty;

            #region CheckSession
            // Both session tokens must exist. Response.Redirect with a single argument ends the
            // response, so nothing below runs for an expired session.
            if (Session["LoginToken"] == null || Session["DbToken"] == null)
            {
                Response.Redirect("/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/timeout.html");
            }
            #endregion 

            // The token is fetched again on every request rather than kept, so a token in the
            // session is always read fresh before any service call.
            accesstoken = GetAccessToken();

            // Registering gvCodeTable as a postback control makes clicks inside it (select
            // buttons, checkboxes, grid buttons) do full postbacks even when the grid sits inside
            // an UpdatePanel.
            ScriptManager.GetCurrent(this).RegisterPostBackControl(gvCodeTable);

            #region Open DB
            // OpenDB prepares the inherited DbConn that both GetSetupParam calls below receive by
            // ref.
            base.OpenDB();
            #endregion

            #region Check ess mapping

            // Any value other than exactly "1", including an empty or missing setting, leaves ESS
            // mapping off.
            if (EPayrollToken.GetSetupParam("employment_mapping", ref DbConn) == "1")
                isESSMapping = true;
            else
                isESSMapping = false;
            #endregion  

            // Kept as the raw string and compared to "1" wherever it is used.
            VariableServicePoint = EPayrollToken.GetSetupParam("variable_service_point", ref DbConn);

            btnSaveAndAddAnother.Visible = true;

            // Falls back to the login employee number so later code always finds a user id in
            // EPayrollSession.
            if (string.IsNullOrEmpty(EPayrollSession.sUserId))
            {
                EPayrollSession.sUserId = LoginSession.EmpNo;
            }

            // In CodeType mode the menu is hidden. GetQueryString selects the category only if the
            // list already holds it, but returns the trimmed value either way. On the first
            // request CategoryDropdown has not bound the list yet at this point, so the selection
            // that takes effect is the one made after binding.
            if (Request.QueryString["CodeType"] != null)
            {
                css3menu1.Visible = false;
                codetype = GetQueryString();
            }

            // A btnId parameter is echoed into hidBtnId and a blank item is put first in
            // ddlCategory. This happens on every request that carries the parameter, postbacks
            // included.
            if (Request.QueryString["btnId"] != null)
            {
                hidBtnId.Value = Request.QueryString["btnId"];
                ddlCategory.Items.Insert(0, new ListItem("", ""));
            }

            // First-request setup: bind categories, choose the category, load the grid sorted by
            // description, switch to list mode and apply access rights. Postbacks skip this block
            // and keep the grid and lists from view state.
            if (!IsPostBack)
            {

                CategoryDropdown();

                Code obj = new Code();

                // Without CodeType, the category loaded first is whatever ddlCategory selects
                // after binding, which is the first item of the description-sorted list. With
                // CodeType, that value is forced as the selection and must match one of the bound
                // item values.
                if (Request.QueryString["CodeType"] == null)
                {
                    codetype = ddlCategory.SelectedValue;
                }
                else
                {
                    ddlCategory.SelectedValue = codetype;
                }

                obj.Category.Code = codetype;

                // "D" makes LoadAndDataBind sort by description.
                LoadAndDataBind(obj, "D");

                DivEnableDisable(true);

                // UserAccess runs after binding because it greys out cells of the rows that exist
                // now. Handlers that rebind the grid mostly call it again for the same reason.
                UserAccess();

                hfIsDirtyCodeTable.Value = "";

            }//end isPostBack

            // Decided from the country alone on every request. This re-shows the BM cells under
            // MALAYSIA on the next postback even after btnAddNew_Click or imgSelect_Click hid
            // them.
            if (EPayrollSession.Country == "MALAYSIA")
            {
                tdBMLocalHeader.Visible = true;
                tdBMLocalDetail.Visible = true;
            }
            else
            {
                tdBMLocalHeader.Visible = false;
                tdBMLocalDetail.Visible = false;
            }

            btnSaveAndAddAnother.Visible = true;

            // Column visibility is recomputed on every request from the category now selected.
            // HideSelectColumn runs only outside CodeType mode, so the select column at index 1
            // stays visible when the page is opened with CodeType.
            if (Request.QueryString["CodeType"] != null)
            {
                ddlCategory.Enabled = false;

                HideCategoryColumn();
            }
            else
            {
                ddlCategory.Enabled = true;
                HideCategoryColumn();
                HideSelectColumn();

            }

            // MAS codes are limited to one character and all others to twelve. This runs before
            // click handlers, so btnAddNew_Click can still narrow ESS to two afterwards in the
            // same request.
            if (ddlCategory.SelectedValue.Trim() == "MAS")
            {
                txtCode.MaxLength = 1;
            }
            else
            {
                txtCode.MaxLength = 12;
            }

            codetype = ddlCategory.SelectedValue;

            // Resets to the list header on each request; handlers that open the entry form switch
            // it back through DivEnableDisable(false).
            ShowNewHeader(true);

            LoadValidationDialog(430, false);
            JqueryConfirmDialog(85);

            // Clearing this key each request limits LoadCompany's cache to one request. The first
            // ddlCompany bound in a request calls the company service, and the rest of that
            // request's rows reuse the stored table.
            Session["dt_company_costcenter"] = null;

            BlockUI("divMainLoad", "Please Wait...", "Loading");

            // Applies only to the DEP category with one Customize_Company value. The startup
            // script key is fixed, so a second registration in the same response adds nothing.
            if (ddlCategory.SelectedValue == "DEP" && EPayrollSession.Customize_Company == "LORREVEX")
            {
                //Click to Show SSN & UIN by secure
                string scriptcode1 = "showMaskedData();";
                ScriptManager.RegisterStartupScript(this.Page, GetType(), "CallMyFunction", scriptcode1, true);
            }
        }

        /// <summary>
        /// Applies the add, delete and edit rights of access node 2030 from the session token's
        /// DtUserAccess table. Only the exact text "T" grants a right. When the token is absent or
        /// no row matches the node, nothing changes and the buttons keep their current visibility.
        /// </summary>
        private void UserAccess()
        {
            DataTable dt = null;

            if ((EPayrollToken)Session["EPayrollToken"] != null)
            {
                dt = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;

                DataView dv = new DataView(dt);
                // If the table holds several rows for this node, only dv[0] is consulted below.
                dv.RowFilter = "NODE_ID = '2030'";

                if (dv != null && dv.Count > 0)
                {
                    if (dv[0]["ALLOW_ADD"].ToString() == "T")
                    {
                        btnAddNew.Visible = true;
                    }
                    else
                    {
                        btnAddNew.Visible = false;
                    }
                    if (dv[0]["ALLOW_DELETE"].ToString() == "T")
                    {
                        btnDelete.Visible = true;
                    }
                    else
                    {
                        // Without delete rights, cell 0 (the row select box) of each row currently
                        // in the grid is disabled, greyed and given an "Access Denied" tooltip.
                        // Rows bound later stay enabled until UserAccess runs again.
                        btnDelete.Visible = false;
                        for (int i = 0; i < gvCodeTable.Rows.Count; i++)
                        {
                            gvCodeTable.Rows[i].Cells[0].Enabled = false;
                            gvCodeTable.Rows[i].Cells[0].BackColor = Color.Gray;
                            gvCodeTable.Rows[i].Cells[0].ToolTip = "Access Denied";
                        }
                    }

                    // With edit rights and no add rights, btnIsActivate is shown; with both rights
                    // its visibility is left as it was. Without edit rights the button is hidden
                    // and cell 2 of every current row is disabled and greyed.
                    if (dv[0]["ALLOW_EDIT"].ToString() == "T")
                    {
                        if (dv[0]["ALLOW_ADD"].ToString() == "F")
                        {
                            btnIsActivate.Visible = true;
                        }
                    }
                    else
                    {
                        btnIsActivate.Visible = false;
                        for (int i = 0; i < gvCodeTable.Rows.Count; i++)
                        {
                            gvCodeTable.Rows[i].Cells[2].Enabled = false;
                            gvCodeTable.Rows[i].Cells[2].BackColor = Color.Gray;
                            gvCodeTable.Rows[i].Cells[2].ToolTip = "Access Denied";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the trimmed CodeType query value, or an empty string when the parameter is
        /// absent. As a side effect it selects that value in ddlCategory when it is both present in
        /// the list and one of the codes named in the switch.
        /// </summary>
        protected string GetQueryString()
        {
            string codetype = "";

            if (Request.QueryString["CodeType"] != null)
            {
                codetype = Request.QueryString["CodeType"];
            }

            if (codetype != string.Empty || codetype != string.Empty)
            {
                if (ddlCategory.Items.FindByValue(codetype) != null)
                {
                    // Every case only assigns SelectedValue, so the switch acts as an allow-list.
                    // A value found in the list but not named here, such as BIC, UPF or TAX, is
                    // returned without being selected. The switch sees the untrimmed value while
                    // the returned one is trimmed, so " NAT" is not selected here but "NAT" is
                    // returned.
                    switch (codetype)
                    {

                        case "SEX":
                            ddlCategory.SelectedValue = codetype;
                            break;
                        case "EDU":
                            ddlCategory.SelectedValue = codetype;
                            break;
                        case "RAC":
                            ddlCategory.SelectedValue = codetype;
                            break;
                        case "REL":
                            ddlCategory.SelectedValue = codetype;
                            break;
                        case "NAT":
                            ddlCategory.SelectedValue = codetype;
                            break;
                        case "MAS":
                            ddlCategory.SelectedValue = codetype;
                            break;
                        case "CTY":
                            ddlCategory.SelectedValue = codetype;
                            break;
                        case "COB":
                            ddlCategory.SelectedValue = codetype;
                            break;
                        case "PRO":
                            ddlCategory.SelectedValue = codetype;
                            break;
                        case "DEP":
                            ddlCategory.SelectedValue = codetype;
                            break;
                        case "CAT":
                            ddlCategory.SelectedValue = codetype;
                            break;
                        case "OCU":
                            ddlCategory.SelectedValue = codetype;
                            break;
                        case "CST":
                            ddlCategory.SelectedValue = codetype;
                            break;
                        case "SAL":
                            ddlCategory.SelectedValue = codetype;
                            break;
                        case "SEC":
                            ddlCategory.SelectedValue = codetype;
                            break;
                        case "LVL":
                            ddlCategory.SelectedValue = codetype;
                            break;
                        case "JOB":
                            ddlCategory.SelectedValue = codetype;
                            break;
                        case "OVL":
                            ddlCategory.SelectedValue = codetype;
                            break;
                        case "CLS":
                            ddlCategory.SelectedValue = codetype;
                            break;
                        case "DIV":
                            ddlCategory.SelectedValue = codetype;
                            break;
                        case "SVS":
                            ddlCategory.SelectedValue = codetype;
                            break;
                        case "UNT":
                            ddlCategory.SelectedValue = codetype;
                            break;
                        case "CUR":
                            ddlCategory.SelectedValue = codetype;
                            break;
                        case "TEN":
                            ddlCategory.SelectedValue = codetype;
                            break;
                        case "ESS":
                            ddlCategory.SelectedValue = codetype;
                            break;
                        case "LSC":
                            ddlCategory.SelectedValue = codetype;
                            break;
                        case "BEN":
                            ddlCategory.SelectedValue = codetype;
                            break;
                        case "TER":
                            ddlCategory.SelectedValue = codetype;
                            break;
                        case "DAI":
                            ddlCategory.SelectedValue = codetype;
                            break;
                        case "PAT":
                            ddlCategory.SelectedValue = codetype;
                            break;
                        case "HOL":
                            ddlCategory.SelectedValue = codetype;
                            break;
                        case "EPC":
                            ddlCategory.SelectedValue = codetype;
                            break;
                        case "FND":
                            ddlCategory.SelectedValue = codetype;
                            break;
                        case "FEA":
                            ddlCategory.SelectedValue = codetype;
                            break;
                        case "PRV":
                            ddlCategory.SelectedValue = codetype; //Province
                            break;
                    }
                }
            }
            return codetype.Trim();
        }



        #region Property

        /// <summary>
        /// Despite the name, the list lives in Session under vs_grid_data, so it outlasts the
        /// request and is shared by any page of the same session using that key. The getter creates
        /// an empty list on first use. The Debug.Assert runs only in debug builds, and any other
        /// type stored under the key makes the cast throw.
        /// </summary>
        public List<Code> ViewState_List
        {
            get
            {
                if (Session["vs_grid_data"] == null)
                    Session["vs_grid_data"] = new List<Code>();
                System.Diagnostics.Debug.Assert(Session["vs_grid_data"] is List<Code>);
                return ((List<Code>)Session["vs_grid_data"]);
            }
        }
        #endregion

        #region Method

        /// <summary>
        /// Hides grid column 1. With declared columns the Columns entry is hidden, which persists
        /// in view state. Otherwise the header cell and each current row's cell are hidden, which
        /// lasts only until the next DataBind.
        /// </summary>
        protected void HideSelectColumn()
        {
            if (gvCodeTable.Columns.Count > 0)
            {
                gvCodeTable.Columns[1].Visible = false;
            }

            else
            {

                gvCodeTable.HeaderRow.Cells[1].Visible = false;
                foreach (GridViewRow row in gvCodeTable.Rows)
                {
                    row.Cells[1].Visible = false;
                }
            }
        }

        /// <summary>
        /// Decides which of gvCodeTable's fixed-index columns, and which form rows, show for the
        /// current category, country, Customize_Company and setup flags. It first hides a baseline
        /// set, then re-enables columns case by case. A later block can therefore show a column an
        /// earlier block hid, and only an explicit Visible = false hides it again. Column Visible
        /// values persist in view state between requests.
        /// </summary>
        private void HideCategoryColumn()
        {

            #region Get Shown Column
            ESETUP0DAL eSetup = new ESETUP0DAL();
            base.OpenDB();
            // code_mapcode is a comma-separated list of category codes whose rows get the generic
            // txtMapCode column (index 19). It is read here, in AddColumnBinding and in
            // btnIsActivate_Click, each time split the same way.
            string mapcode = eSetup.GetValueByParameterAndCategory("ePayroll", "code_mapcode", DbConn).ToUpper().Trim();
            base.CloseDB();

            char[] delimiterChars = { ',' };
            // Split keeps spaces and empty parts. "DEP,CST" gives DEP and CST, but "DEP, CST"
            // gives DEP and " CST", which never equals a trimmed category. An empty setting gives
            // one empty entry, so the list always has at least one item.
            string[] s = mapcode.Split(delimiterChars);
            List<string> lstshowncolumn = new List<string>((s));
            #endregion

            // Baseline: these optional columns and the IBG form row start hidden on every call,
            // and the blocks below turn on only what the current combination needs.
            gvCodeTable.Columns[7].Visible = false;
            txtApy_Msg.Visible = false;
            gvCodeTable.Columns[17].Visible = false;
            gvCodeTable.Columns[18].Visible = false;
            gvCodeTable.Columns[19].Visible = false;
            gvCodeTable.Columns[20].Visible = false;
            gvCodeTable.Columns[22].Visible = false;
            gvCodeTable.Columns[24].Visible = false;
            gvCodeTable.Columns[28].Visible = false;
            gvCodeTable.Columns[29].Visible = false; //GL Mapping
            gvCodeTable.Columns[30].Visible = false;
            gvCodeTable.Columns[31].Visible = false;

            //-------------------------------------------------MALAYSIA--------------------------------------------------\\
            // Visible true or false to CP 39 Column by condition
            if (EPayrollSession.Country == "MALAYSIA")
            {
                // Under MALAYSIA, NAT shows the CP39 column 5 and the TRCP39 row, while RAC shows
                // the SOCSO column 6 and the TRSOCSO row. CTY shows the two alpha rows and leaves
                // columns 5 and 6 and the CP39/SOCSO rows as they already were. Any other category
                // hides all of them.
                if (gvCodeTable.Columns.Count > 0)
                {
                    if (ddlCategory.SelectedValue.Trim().ToUpper() == "NAT")
                    {
                        gvCodeTable.Columns[5].Visible = true;
                        gvCodeTable.Columns[6].Visible = false;
                        TRCP39.Visible = true;
                        TRSOCSO.Visible = false;

                        ALPHA_2.Visible = false;
                        ALPHA_3.Visible = false;

                    }
                    //----------------------------SOCSO---------------\\
                    else if (ddlCategory.SelectedValue.Trim().ToUpper() == "RAC")
                    {
                        gvCodeTable.Columns[5].Visible = false;
                        gvCodeTable.Columns[6].Visible = true;
                        TRSOCSO.Visible = true;
                        TRCP39.Visible = false;

                        ALPHA_2.Visible = false;
                        ALPHA_3.Visible = false;
                    }
                    else if (ddlCategory.SelectedValue.Trim().ToUpper() == "CTY")
                    {
                        // Country Code Setup
                        ALPHA_2.Visible = true;
                        ALPHA_3.Visible = true;
                    }
                    else
                    {
                        gvCodeTable.Columns[5].Visible = false; //CP39 Column
                        gvCodeTable.Columns[6].Visible = false;  // SOCSO Column
                        TRSOCSO.Visible = false;
                        TRCP39.Visible = false;

                        ALPHA_2.Visible = false;
                        ALPHA_3.Visible = false;
                    }
                }
            }
            else
            {
                // Outside MALAYSIA the CP39, SOCSO and alpha fields are hidden both in the grid
                // and in the entry form.
                gvCodeTable.Columns[5].Visible = false;
                gvCodeTable.Columns[6].Visible = false;
                TRSOCSO.Visible = false;
                TRCP39.Visible = false;

                ALPHA_2.Visible = false;
                ALPHA_3.Visible = false;
            }

            //Enables with 'Entered date in Req' Field
            if (EPayrollSession.Customize_Company == "CHEERS" && ddlCategory.SelectedValue.Trim().ToUpper() == "TEN")
            {
                // Column 22 appears only for TEN with one Customize_Company value; otherwise it
                // stays hidden by the baseline.
                if (gvCodeTable.Columns.Count > 0)
                    gvCodeTable.Columns[22].Visible = true;
            }

            //Enable with 'Branch Prof' and 'GL Mapping' Field for Solrevel
            if ((EPayrollSession.Payroll_Custom_Solrevel == "1" && ddlCategory.SelectedValue.Trim().ToUpper() == "DEP"))
            {
                // Payroll_Custom_Solrevel set to "1" with DEP shows columns 14 and 15, which
                // AddColumnBinding fills from MAXSAL and MAPCODE. Every other case hides both.
                if (gvCodeTable.Columns.Count > 0)
                {
                    gvCodeTable.Columns[14].Visible = true;
                    gvCodeTable.Columns[15].Visible = true;
                }
            }
            else
            {
                gvCodeTable.Columns[14].Visible = false;
                gvCodeTable.Columns[15].Visible = false;
            }

            // Column 19 (txtMapCode) is shown for CST with one Customize_Company value, or for NAT
            // under INDONESIA, where the header is also renamed. The else branch hides it, but
            // many later blocks turn it back on, so those blocks must stay below this one.
            if (((EPayrollSession.Customize_Company == "BS") && (ddlCategory.SelectedValue.Trim().ToUpper() == "CST")) || (EPayrollSession.Country == "INDONESIA" && ddlCategory.SelectedValue.Trim().ToUpper() == "NAT"))
            {
                //Enable with 'department code mapping for GL Mapping' - CST
                //Enable with 'Indonesian Tax Other Code for ePayroll calculation' - NAT
                if (gvCodeTable.Columns.Count > 0)
                {
                    if (EPayrollSession.Country == "INDONESIA") gvCodeTable.Columns[19].HeaderText = "KODE NEGARA DOMOSILI";
                    gvCodeTable.Columns[19].Visible = true;
                }
            }
            else
            {
                gvCodeTable.Columns[19].Visible = false;
            }

            // Column 16 holds ddlCompany, which gvCodeTable_RowDataBound fills through LoadCompany
            // for the same CST and Customize_Company pair.
            if ((ddlCategory.SelectedValue == "CST" && EPayrollSession.Customize_Company == "GARVILIO"))
            {
                if (gvCodeTable.Columns.Count > 0)
                {
                    gvCodeTable.Columns[16].Visible = true;
                }
            }
            else
            {
                gvCodeTable.Columns[16].Visible = false;
            }

            #region code mapping with textbox with pre-set value
            // With Payroll_Custom_TORMENEX on and Customize_Company not equal to the excluded
            // value, columns 10 and 11 are kept only for CAT and columns 12 and 13 only for SAL.
            // Each column is handled twice: through Columns when the grid declares fields, or cell
            // by cell on the current rows otherwise.
            if (EPayrollSession.Payroll_Custom_TORMENEX == "1" && EPayrollSession.Customize_Company != "CHEERS")
            {
                if (ddlCategory.SelectedValue.ToUpper().Trim() != "CAT")
                {
                    if (gvCodeTable.Columns.Count > 0)
                    {
                        gvCodeTable.Columns[10].Visible = false;
                    }

                    else
                    {
                        gvCodeTable.HeaderRow.Cells[10].Visible = false;
                        foreach (GridViewRow row in gvCodeTable.Rows)
                        {
                            row.Cells[10].Visible = false;
                        }
                    }

                    if (gvCodeTable.Columns.Count > 0)
                    {
                        gvCodeTable.Columns[11].Visible = false;
                    }
                    else
                    {
                        gvCodeTable.HeaderRow.Cells[11].Visible = false;
                        foreach (GridViewRow row in gvCodeTable.Rows)
                        {
                            row.Cells[11].Visible = false;
                        }
                    }

                }
                if (ddlCategory.SelectedValue.ToUpper().Trim() == "CAT")
                {
                    if (gvCodeTable.Columns.Count > 0)
                    {
                        gvCodeTable.Columns[10].Visible = true;
                    }
                    else
                    {
                        gvCodeTable.HeaderRow.Cells[10].Visible = true;
                        foreach (GridViewRow row in gvCodeTable.Rows)
                        {
                            row.Cells[10].Visible = true;
                        }
                    }

                    if (gvCodeTable.Columns.Count > 0)
                    {
                        gvCodeTable.Columns[11].Visible = true;
                    }
                    else
                    {
                        gvCodeTable.HeaderRow.Cells[11].Visible = true;
                        foreach (GridViewRow row in gvCodeTable.Rows)
                        {
                            row.Cells[11].Visible = true;
                        }
                    }

                }


                if (ddlCategory.SelectedValue.ToUpper().Trim() != "SAL")
                {
                    if (gvCodeTable.Columns.Count > 0)
                    {
                        gvCodeTable.Columns[12].Visible = false;
                    }
                    else
                    {
                        gvCodeTable.HeaderRow.Cells[12].Visible = false;
                        foreach (GridViewRow row in gvCodeTable.Rows)
                        {
                            row.Cells[12].Visible = false;
                        }
                    }

                    if (gvCodeTable.Columns.Count > 0)
                    {
                        gvCodeTable.Columns[13].Visible = false;
                        // For categories other than SAL, the current header row's cell 13 is also
                        // titled "MAX". Later blocks may retitle it (PERCENTAGE, MVC %,
                        // HIERARCHY), so the last assignment on the header row wins.
                        gvCodeTable.HeaderRow.Cells[13].Text = "MAX";
                    }
                    else
                    {
                        gvCodeTable.HeaderRow.Cells[13].Visible = false;
                        foreach (GridViewRow row in gvCodeTable.Rows)
                        {
                            row.Cells[13].Visible = false;
                            row.Cells[13].Text = "MAX";
                        }
                    }

                }
                else
                {
                    if (ddlCategory.SelectedValue.ToUpper().Trim() == "SAL")
                    {
                        #region Hide Column Function For SAL & BIC & ESS
                        if (gvCodeTable.Columns.Count > 0)
                        {
                            gvCodeTable.Columns[12].Visible = true;
                        }
                        else
                        {
                            gvCodeTable.HeaderRow.Cells[12].Visible = true;
                            foreach (GridViewRow row in gvCodeTable.Rows)
                            {
                                row.Cells[12].Visible = true;
                            }
                        }

                        if (gvCodeTable.Columns.Count > 0)
                        {
                            gvCodeTable.Columns[13].Visible = true;
                        }
                        else
                        {
                            gvCodeTable.HeaderRow.Cells[13].Visible = true;
                            foreach (GridViewRow row in gvCodeTable.Rows)
                            {
                                row.Cells[13].Visible = true;
                            }
                        }
                        #endregion
                    }
                }
            }
            else
            {

                #region New code mapping textbox for ITSO
                // Without Payroll_Custom_TORMENEX, BIC shows the IBG column 7 and its form row
                // (txtApy_Msg). Columns 10 to 13 are then hidden, and 12 and 13 are re-shown only
                // for SAL.
                if (ddlCategory.SelectedValue.ToUpper().Trim() == "BIC")
                {

                    gvCodeTable.Columns[7].Visible = true;
                    txtApy_Msg.Visible = true;

                }

                #endregion
                if (gvCodeTable.Columns.Count > 0)
                {
                    gvCodeTable.Columns[10].Visible = false;
                }

                else
                {
                    gvCodeTable.HeaderRow.Cells[10].Visible = false;
                    foreach (GridViewRow row in gvCodeTable.Rows)
                    {
                        row.Cells[10].Visible = false;
                    }
                }

                if (gvCodeTable.Columns.Count > 0)
                {
                    gvCodeTable.Columns[11].Visible = false;
                }
                else
                {
                    gvCodeTable.HeaderRow.Cells[11].Visible = false;
                    foreach (GridViewRow row in gvCodeTable.Rows)
                    {
                        row.Cells[11].Visible = false;
                    }
                }

                if (gvCodeTable.Columns.Count > 0)
                {
                    gvCodeTable.Columns[12].Visible = false;
                }
                else
                {
                    gvCodeTable.HeaderRow.Cells[12].Visible = false;
                    foreach (GridViewRow row in gvCodeTable.Rows)
                    {
                        row.Cells[12].Visible = false;
                    }
                }

                if (gvCodeTable.Columns.Count > 0)
                {
                    gvCodeTable.Columns[13].Visible = false;
                }
                else
                {
                    gvCodeTable.HeaderRow.Cells[13].Visible = false;
                    foreach (GridViewRow row in gvCodeTable.Rows)
                    {
                        row.Cells[13].Visible = false;
                    }
                }

                if (ddlCategory.SelectedValue.ToUpper().Trim() == "SAL")
                {
                    #region Hide Column Function For SAL & BIC & ESS
                    if (gvCodeTable.Columns.Count > 0)
                    {
                        gvCodeTable.Columns[12].Visible = true;
                    }
                    else
                    {
                        gvCodeTable.HeaderRow.Cells[12].Visible = true;
                        foreach (GridViewRow row in gvCodeTable.Rows)
                        {
                            row.Cells[12].Visible = true;
                        }
                    }

                    if (gvCodeTable.Columns.Count > 0)
                    {
                        gvCodeTable.Columns[13].Visible = true;
                    }
                    else
                    {
                        gvCodeTable.HeaderRow.Cells[13].Visible = true;
                        foreach (GridViewRow row in gvCodeTable.Rows)
                        {
                            row.Cells[13].Visible = true;
                        }
                    }
                    #endregion
                }

                if (ddlCategory.SelectedValue.Trim().ToUpper() != "SAL")
                {
                    #region Hide Column Function For SAL & BIC & ESS

                    if (gvCodeTable.Columns.Count > 0)
                    {
                        gvCodeTable.Columns[12].Visible = false;
                    }
                    else
                    {
                        gvCodeTable.HeaderRow.Cells[12].Visible = false;
                        foreach (GridViewRow row in gvCodeTable.Rows)
                        {
                            row.Cells[12].Visible = false;
                        }
                    }

                    if (gvCodeTable.Columns.Count > 0)
                    {
                        gvCodeTable.Columns[13].Visible = false;
                    }
                    else
                    {
                        gvCodeTable.HeaderRow.Cells[13].Visible = false;
                        foreach (GridViewRow row in gvCodeTable.Rows)
                        {
                            row.Cells[13].Visible = false;
                        }
                    }
                    #endregion
                }

                //Display ESS
                if (ddlCategory.SelectedValue.Trim().ToUpper() == "ESS" && isESSMapping)
                {
                    // Column 26 (ddlESSMapCode) needs both the ESS category and isESSMapping; if
                    // either is missing it is hidden.
                    if (gvCodeTable.Columns.Count > 0)
                    {
                        gvCodeTable.Columns[26].Visible = true;
                    }
                    else
                    {
                        gvCodeTable.HeaderRow.Cells[26].Visible = true;
                        foreach (GridViewRow row in gvCodeTable.Rows)
                        {
                            row.Cells[26].Visible = true;
                        }
                    }
                }
                else
                {
                    if (gvCodeTable.Columns.Count > 0)
                    {
                        gvCodeTable.Columns[26].Visible = false;
                    }
                    else
                    {
                        gvCodeTable.HeaderRow.Cells[26].Visible = false;
                        foreach (GridViewRow row in gvCodeTable.Rows)
                        {
                            row.Cells[26].Visible = false;
                        }
                    }
                }
            }
            #endregion

            #region condition LORREVEX Customization
            // For DEP with this Customize_Company value, columns 17, 18, 19 and 30 are shown.
            // AddColumnBinding fills ddlTier, ddlSunsetTier, txtMapCode (headed EMAIL) and
            // txtDepRptPwd for the same case.
            if (ddlCategory.SelectedValue.ToUpper().Trim() == "DEP" && EPayrollSession.Customize_Company == "LORREVEX")
            {
                gvCodeTable.Columns[17].Visible = true;
                gvCodeTable.Columns[18].Visible = true;
                gvCodeTable.Columns[19].Visible = true;
                gvCodeTable.Columns[30].Visible = true;
            }
            #endregion



            // Column 20 appears only for SAL with this Customize_Company value. The comparison
            // upper-cases the session value first, unlike most checks in this method.
            if (EPayrollSession.Customize_Company.ToUpper() == "ZENNETOR" && ddlCategory.SelectedValue.Trim().ToUpper() == "SAL")
                gvCodeTable.Columns[20].Visible = true;

            //Hide shift for customize BMWL
            if (EPayrollSession.Customize_Company.ToUpper() == "BMWL" && ddlCategory.SelectedValue == "CAT")
            {
                // Column 21 is shown only for CAT with this Customize_Company value and hidden in
                // every other case.
                gvCodeTable.Columns[21].Visible = true;
            }
            else
            {
                gvCodeTable.Columns[21].Visible = false;
            }



            //Add paygroup mapping for IXDELIO staff
            #region condition IXDELIO Customization
            if (ddlCategory.SelectedValue == "DEP" && EPayrollSession.Customize_Company == "IXDELIO")
            {
                // One of several additive rules for column 19; none of them hides it, so the
                // earlier else branch is what hides the column by default.
                gvCodeTable.Columns[19].Visible = true;
            }
            #endregion

            #region condition ELNOTRO Customization
            if (ddlCategory.SelectedValue == "CAT" && EPayrollSession.Customize_Company == "ELNOTRO")
            {
                gvCodeTable.Columns[19].Visible = true;
            }
            #endregion

            #region condition IXDELIO2 Customization
            if ((ddlCategory.SelectedValue == "DEP" || ddlCategory.SelectedValue == "CST") && EPayrollSession.Customize_Company == "IXDELIO2")
            {
                gvCodeTable.Columns[19].Visible = true;
            }
            #endregion
            //key in the Profit Center
            if ((ddlCategory.SelectedValue == "CST" && EPayrollSession.Customize_Company == "IXDELIO2") ||
                (ddlCategory.SelectedValue == "SEC" && EPayrollSession.Customize_Company == "RES"))
            {
                // Column 23 carries txtProfitCenter. AddColumnBinding fills it from MAPFIELD and
                // btnIsActivate_Click saves it back to MAPFIELD. The header is renamed for one of
                // the two Customize_Company values.
                gvCodeTable.Columns[23].Visible = true;
                if (EPayrollSession.Customize_Company == "RES") gvCodeTable.Columns[23].HeaderText = "EMPLOYER CPF REF";
            }
            else gvCodeTable.Columns[23].Visible = false;

            // Column 8 is shown for CTY when sMultiCurrency is MULTI and hidden otherwise.
            // AddColumnBinding separately turns it on for CAT under Payroll_Custom_TORMENEX, so
            // the final state depends on which of the two ran last.
            if (ddlCategory.SelectedValue == "CTY" && EPayrollSession.sMultiCurrency == "MULTI")
                gvCodeTable.Columns[8].Visible = true;
            else
                gvCodeTable.Columns[8].Visible = false;

            #region condition APBS Customization
            if (ddlCategory.SelectedValue == "CAT" && EPayrollSession.Customize_Company == "APBS")
            {
                gvCodeTable.Columns[19].Visible = true;
            }
            #endregion

            // This category and Customize_Company list is repeated in AddColumnBinding and in
            // btnIsActivate_Click. All three copies must change together, or a column shows
            // without being filled or saved. A match always shows column 19.
            if ((ddlCategory.SelectedValue == "CST" && Array.Exists(new string[] { "RENROVIO", "TELTEBEX", "GHOTEL", "YORK", "COND", "HIP", "MELRARA", "SABRE", "RES", "NIPPON", "GARVOVAN", "APBS", "CBTL_S", "SCC", "TLM", "KDF", "SAS", "CYVEFEN", "GEPL", "AESEN", "CYBENIX" },
                                                                       element => EPayrollSession.Customize_Company == element))
                || (ddlCategory.SelectedValue == "DEP" && Array.Exists(new string[] { "RENROVIO", "ST", "RES", "SYLABEX", "PANDORA", "CYVEFEN", "GEPL" },
                                                                       element => EPayrollSession.Customize_Company == element))
                || (ddlCategory.SelectedValue == "CAT" && Array.Exists(new string[] { "MELRARA", "RES" },
                                                                       element => EPayrollSession.Customize_Company == element))
                || (ddlCategory.SelectedValue == "DIV" && Array.Exists(new string[] { "DMES", "BRAVARO", "TLM" },
                                                                       element => EPayrollSession.Customize_Company == element))
                || (ddlCategory.SelectedValue == "SEC" && EPayrollSession.Customize_Company == "DMES"))
            {
                gvCodeTable.Columns[19].Visible = true;
                // In this if/else chain only the first matching Customize_Company branch runs. The
                // branches rename column 19 or show the second map-code column 29, and one of them
                // applies only when the category is DEP.
                if (EPayrollSession.Customize_Company == "CBTL_S") gvCodeTable.Columns[19].HeaderText = "DM ALLOCATION FOR GL";
                else if (EPayrollSession.Customize_Company == "NIPPON") gvCodeTable.Columns[19].HeaderText = "BUSINESS AREA";
                //AnalyticTag
                else if (EPayrollSession.Customize_Company == "SABRE") gvCodeTable.Columns[29].Visible = true;
                else if (EPayrollSession.Customize_Company == "PANDORA")
                {
                    gvCodeTable.Columns[29].HeaderText = "Network Code";
                    gvCodeTable.Columns[29].Visible = true;
                }
                else if (EPayrollSession.Customize_Company == "GEPL" && ddlCategory.SelectedValue == "DEP")
                {
                    gvCodeTable.Columns[29].HeaderText = "Internal Id Description";
                    gvCodeTable.Columns[29].Visible = true;
                }
                else if (EPayrollSession.Customize_Company == "ST") gvCodeTable.Columns[19].HeaderText = "GL Remark Part 2";

            }



            #region Customization ITSO
            // Column 24 holds ddlMapCode, selected from MAPCODE in AddColumnBinding and saved from
            // it in btnIsActivate_Click for JOB with this Customize_Company value.
            if (ddlCategory.SelectedValue == "JOB" && EPayrollSession.Customize_Company == "ITSO")
            {
                gvCodeTable.Columns[24].Visible = true;
            }
            #endregion

            // Column 27 carries chkIsIDAM for OCU with either of two Customize_Company values; it
            // is stored as MAPCODE "y" or "f".
            if ((EPayrollSession.Customize_Company == "CHEERS" || EPayrollSession.Customize_Company == "FCIDAM") && ddlCategory.SelectedValue.ToUpper().Trim() == "OCU")
                gvCodeTable.Columns[27].Visible = true;
            else
                gvCodeTable.Columns[27].Visible = false;

            #region Variable based on Service Point
            // For CAT with VariableServicePoint "1", column 13 (txtMaxSalary) is shown and its
            // header retitled PERCENTAGE. This block sits after the Payroll_Custom_TORMENEX block,
            // so it overrides that block's "MAX" title.
            if (ddlCategory.SelectedValue == "CAT" && VariableServicePoint == "1")
            {

                if (gvCodeTable.Columns.Count > 0)
                {
                    gvCodeTable.Columns[13].Visible = true;
                    gvCodeTable.HeaderRow.Cells[13].Text = "PERCENTAGE";
                }
            }


            #endregion

            #region Customization STE
            // For JOB with this Customize_Company value, column 13 is shown and titled "MVC %",
            // and AddColumnBinding puts MAXSAL into txtMaxSalary.
            if (ddlCategory.SelectedValue == "JOB" && EPayrollSession.Customize_Company == "STE")
            {

                if (gvCodeTable.Columns.Count > 0)
                {
                    gvCodeTable.Columns[13].Visible = true;
                    gvCodeTable.HeaderRow.Cells[13].Text = "MVC %";
                }
            }


            #endregion

            /*
              * Display and Allow Update for CUR to determine whether to drop the cents [0-9] during DECIMAL conversion to INTEGER.
              */
            #region Currency - Drop Cents
            if (ddlCategory.SelectedValue == "CUR")
                gvCodeTable.Columns[28].Visible = true;
            #endregion

            #region condition code mapping with textbox with collection of values
            // Any category named in code_mapcode gets column 19, whatever the Customize_Company.
            if (lstshowncolumn.Count > 0 && lstshowncolumn.Contains(ddlCategory.SelectedValue.ToUpper().Trim()))
            {
                gvCodeTable.Columns[19].Visible = true;
            }
            #endregion
            // Column 31 carries chkSelect, which is stored as SELECTED "1" or "0".
            if (EPayrollSession.Customize_Company == "GALDALOR" && ddlCategory.SelectedValue.Trim().ToUpper() == "CST")
                gvCodeTable.Columns[31].Visible = true;   //Selected/Association (CST)
        }

        // Load Company Code and Name
        private void LoadCompany(DropDownList ddl)
        {
            // Fills a company dropdown from the company service for the session's country and
            // profile code, caching the table in Session. Page_Load clears the cache each request,
            // so however many rows bind, the service is called at most once per request.
            DataTable dt = new DataTable();
            try
            {
                if (Session["dt_company_costcenter"] != null)
                {
                    dt = (DataTable)Session["dt_company_costcenter"];
                }
                else
                {
                    var request = new Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient();
                    var profile = new Lorrerex.eSolution.ePayroll.BO.Profile();
                    profile.Country.Name = EPayrollSession.Country;
                    profile.Code = EPayrollSession.sCompanyProfileCode;

                    AccessToken token = GetAccessToken();

                    dt = request.LoadCompanyCodeAndNameByCountryAndProfileCode(profile, token).Tables[0];

                    // The table goes into the cache before DESC_CODE is added, but the stored
                    // object is the same one. Later cache hits therefore also see DESC_CODE and
                    // the sort.
                    Session["dt_company_costcenter"] = dt;

                    System.Data.DataColumn descCode = dt.Columns.Add("DESC_CODE");
                    // DESC_CODE is a computed column built from the first two service columns,
                    // name first and code in brackets: name X and code Y give "X [Y]". The
                    // dropdown is ordered by the name column because binding a DataTable uses its
                    // DefaultView, where the sort is set.
                    descCode.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                    dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                }

                if (dt != null && dt.Rows.Count > 0)
                {
                    ddl.DataSource = dt;
                    ddl.DataBind();
                    // Unless ShowAllCompany is "1", the item equal to the empty string is removed.
                    // The ALL and NONE items are removed in every case.
                    if (EPayrollSession.ShowAllCompany != "1")
                    {
                        ddl.Items.Remove(string.Empty);
                    }
                    ddl.Items.Remove(ddl.Items.FindByValue("ALL"));
                    ddl.Items.Remove(ddl.Items.FindByValue("NONE"));
                }
                // A blank first item is inserted in every case, so an empty service result still
                // leaves one blank choice to bind against.
                ddl.Items.Insert(0, new ListItem("", ""));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Shaped as a MatchEvaluator: wraps the matched text in a span with class highlight,
        /// without encoding the match.
        /// </summary>
        public string ReplaceKeyWords(Match m)
        {
            return "<span class=highlight>" + m.Value + "</span>";

        }

        public string Highlight(string InputTxt)
        {
            return "";
        }

        /// <summary>
        /// true shows divCodeSetupDetail with the tblNew header, and false shows divCodeSetup with
        /// tblModify. Callers pass false to open the add/edit form and true to return to the list.
        /// </summary>
        private void DivEnableDisable(bool enable)
        {
            divCodeSetup.Visible = !enable;
            divCodeSetupDetail.Visible = enable;

            ShowNewHeader(enable);
        }

        /// <summary>
        /// Builds a LIKE-style pattern from the trimmed text: " abc " gives "%abc%". Empty text
        /// gives "%%", and whitespace-only text also passes the emptiness test and gives "%%", so
        /// the result is never an empty string.
        /// </summary>
        protected string GetSearchParam(TextBox txtSearchBox)
        {
            string searchParam = string.Empty;
            if (!string.IsNullOrEmpty(txtSearchBox.Text))
            {
                searchParam = string.Format("%{0}%", txtSearchBox.Text.Trim());

            }
            else
            {
                searchParam = string.Format("{0}%{0}%", string.Empty);

            }
            return searchParam;
        }

        /// <summary>
        /// Depth-first pre-order search by ID starting with parent itself, so the first match in
        /// tree order wins and null means no match. Unlike Control.FindControl, it crosses
        /// naming-container boundaries.
        /// </summary>
        public static Control MoreHelpfulFindControl(Control parent, string id)
        {
            if (parent.ID == id) return parent;

            foreach (Control c in parent.Controls)
            {
                Control found = MoreHelpfulFindControl(c, id);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>
        /// Copies the trimmed, upper-cased code and description into the hidden fields, then
        /// registers a call to the client AddValue function with the JavaScript-encoded category.
        /// The fixed type and key pair means a second registration in the same response is ignored.
        /// </summary>
        protected void CallAddValueJavaScript()
        {
            hfCode.Value = txtCode.Text.Trim().ToUpper();
            hfCodeDesc.Value = txtDescription.Text.Trim().ToUpper();

            String script = "AddValue('" + HttpUtility.JavaScriptStringEncode(ddlCategory.SelectedValue.Trim()) + "');";
            ScriptManager.RegisterClientScriptBlock(
                Page, typeof(GridView), "keyAddValueBlock",
                script, true);
        }

        /// <summary>
        /// Loads all categories from the code service into ddlCategory with "description [code]"
        /// text, sorted by description. An empty result disables adding and shows a prompt instead
        /// of binding.
        /// </summary>
        private void CategoryDropdown()
        {
            List<Category> lst = new List<Category>();
            var request = new Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient();
            lst = request.LoadCategory(accesstoken);
            DataTable dt = lst.ToTable<Category>();

            if (dt.Rows.Count > 0)
            {
                System.Data.DataColumn descCode = dt.Columns.Add("DESC_CODE");
                // Same display pattern as LoadCompany, but using the named columns: description X
                // and code Y give "X [Y]". The DefaultView sort is what the bound list follows.
                descCode.Expression = dt.Columns["DESCRIPTION"].ColumnName + "+' ['+" + dt.Columns["CODE"].ColumnName + "+']'";
                dt.DefaultView.Sort = dt.Columns["DESCRIPTION"].ColumnName + " ASC";

                ddlCategory.DataSource = dt;
                ddlCategory.DataBind();

                #region hideTAX
                // TAX stays in the list only under INDONESIA; everywhere else it is removed after
                // binding.
                if (EPayrollSession.Country != "INDONESIA")
                {
                    if (ddlCategory.Items.FindByValue("TAX") != null)
                        ddlCategory.Items.Remove(ddlCategory.Items.FindByValue("TAX"));
                }
                #endregion
            }
            else
            {
                // With no categories the page keeps working, but btnAddNew is disabled and a
                // prompt explains why.
                MsgBox.MsgPrompt(Page, "Category not found.");
                btnAddNew.Enabled = false;
            }
        }

        /// <summary>
        /// Loads the codes of obj.Category through the service and binds them to gvCodeTable. It
        /// then fills each row via AddColumnBinding and sets the header select-all boxes from the
        /// row states. obj is changed in place (country, customized company, sort and, in one case,
        /// MINSAL), so callers that pass an object they used elsewhere see those values afterwards.
        /// </summary>
        private void LoadAndDataBind(Code obj, string sortby)
        {
            var request = new Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient();
            var objPay = new Lorrerex.eSolution.ePayroll.BO.Period();
            List<Code> lst = new List<Code>();
            List<Code> lstPayGroup = new List<Code>();
            DataTable dtPayGroup = new DataTable();

            string string_ = string.Empty;

            // LoginSession.Year must fit a 16-bit integer or Convert.ToInt16 throws; the year is
            // used only for the paygroup lookup below.
            objPay.IniYear = Convert.ToInt16(LoginSession.Year);
            obj.COUNTRY = EPayrollSession.Country.ToStringTrim().ToUpper();
            obj.CustomizedCompany = EPayrollSession.Customize_Company.ToUpper();
            // "A" maps to ISACTIVE, "D" to DESC, and any other value to CODE. rdoListSort passes
            // its value straight through, while every other caller passes "D".
            if (sortby == "A")
                obj.SORTBY = "ISACTIVE";
            else
                obj.SORTBY = sortby == "D" ? "DESC" : "CODE";

            // For CAT with VariableServicePoint "1", MINSAL is set to this fixed negative value.
            // btnIsActivate_Click writes the same value when saving this case, so the two must
            // stay equal.
            if (ddlCategory.SelectedValue == "CAT" && VariableServicePoint == "1")
            {
                obj.MINSAL = -1 * 8062022;
            }
            lst = request.LoadAllCodeByCategory(obj, accesstoken);
            DataTable dt2 = lst.ToTable<Code>();
            #region TORMENEX Condition LoadForPaygroup

            // Paygroups are loaded only for CAT under Payroll_Custom_TORMENEX; otherwise
            // dtPayGroup stays an empty table and AddColumnBinding does not touch ddlPayGroup.
            if (EPayrollSession.Payroll_Custom_TORMENEX == "1")
            {

                if (ddlCategory.SelectedValue.ToUpper().Trim() == "CAT")
                {
                    lstPayGroup = request.LoadPayGroupMasterByYear(objPay, accesstoken);
                    dtPayGroup = lstPayGroup.ToTable<Code>();
                }
            }

            #endregion  // End TORMENEX LoadForPaygroup
            if (dt2.Rows.Count > 0)
            {



                // Binding raises gvCodeTable_RowDataBound for each row, so the GetValue scripts
                // and ddlCompany lists exist before AddColumnBinding runs.
                gvCodeTable.DataSource = dt2;
                gvCodeTable.DataBind();
                lblTotalCount.Text = "Total " + dt2.Rows.Count.ToString() + " record(s) found.";
                #region Binding control inside gridview

                // AddColumnBinding reads setup data through DbConn, so the connection is opened
                // only around that call.
                base.OpenDB();
                AddColumnBinding(ref DbConn, dt2, dtPayGroup);
                base.CloseDB();

                // Hide select all for the DEFAULT profile
                if (ddlCategory.SelectedValue == "UPF")
                {
                    // For UPF the DEFAULT row's select box is disabled. Values[1] assumes CODE is
                    // the second DataKeyNames field; btnDelete_Click refuses DEFAULT as well.
                    for (int j = 0; j < gvCodeTable.Rows.Count; j++)
                    {
                        string code = ((DataKey)gvCodeTable.DataKeys[j]).Values[1].ToString().Trim();
                        CheckBox chkselectall = (CheckBox)gvCodeTable.Rows[j].FindControl("cbSelectAll_item");

                        if (code == "DEFAULT")
                        {
                            chkselectall.Enabled = false;
                        }
                    }
                }

                // Each flag starts true and turns false at the first unchecked row, so a header
                // box ends checked only when every row is checked. Three rows with one inactive
                // leave cbSelectAllActive unchecked.
                bool isCheched = true;
                bool isCheched2 = true;
                bool isCheched3 = true;
                for (int i = 0; i < gvCodeTable.Rows.Count; i++)
                {
                    CheckBox chk = (CheckBox)gvCodeTable.Rows[i].FindControl("chkIsActive");
                    if (!chk.Checked)
                    {
                        isCheched = false;
                    }

                    // Maximum Length of 8 for Company Field
                    if (EPayrollSession.Customize_Company == "IXDELIO2" || EPayrollSession.Customize_Company == "ELNOTRO")
                    {
                        // For two Customize_Company values, txtProfitCenter and txtMapCode are
                        // limited to eight typed characters on every row.
                        TextBox txtprofitcenter = (TextBox)gvCodeTable.Rows[i].FindControl("txtProfitCenter");
                        txtprofitcenter.MaxLength = 8;
                        TextBox txtMapcode = (TextBox)gvCodeTable.Rows[i].FindControl("txtMapCode");
                        txtMapcode.MaxLength = 8;
                    }

                    #region ESSMapping
                    // ESS codes are meant to be two characters. Each longer code is HTML-encoded
                    // and appended to a warning list shown after binding, so codes AB and ABC
                    // produce a warning naming only ABC.
                    if (ddlCategory.SelectedValue == "ESS")
                    {
                        string mapcode = ((DataKey)gvCodeTable.DataKeys[i]).Values["CODE"].ToString().Trim();

                        if (mapcode != "" && mapcode.Length > 2)
                        {
                            string_ = string_ + HttpUtility.HtmlEncode(mapcode) + "\r\n";
                        }
                    }
                    #endregion

                    if ((EPayrollSession.Customize_Company == "CHEERS" || EPayrollSession.Customize_Company == "FCIDAM") && ddlCategory.SelectedValue.ToUpper().Trim() == "OCU")
                    {

                        CheckBox chk2 = (CheckBox)gvCodeTable.Rows[i].FindControl("chkIsIDAM");
                        if (!chk2.Checked)
                        {
                            isCheched2 = false;
                        }
                    }

                    // Currency Drop Cents
                    if (ddlCategory.SelectedValue == "CUR")
                    {

                        CheckBox chk3 = (CheckBox)gvCodeTable.Rows[i].FindControl("chkDropCent");
                        if (!chk3.Checked)          //means there is a record unchecked so DON'T CHECKED special ChechAll HeaderChk
                        {
                            isCheched3 = false;
                        }
                    }
                }

                CheckBox chkActive = (CheckBox)gvCodeTable.HeaderRow.FindControl("cbSelectAllActive");

                if (isCheched)
                    chkActive.Checked = true;
                else
                    chkActive.Checked = false;

                if ((EPayrollSession.Customize_Company == "CHEERS" || EPayrollSession.Customize_Company == "FCIDAM") && ddlCategory.SelectedValue.ToUpper().Trim() == "OCU")
                {
                    CheckBox chkIDAM = (CheckBox)gvCodeTable.HeaderRow.FindControl("cbSelectAllIDAM");
                    if (isCheched2)
                        chkIDAM.Checked = true;
                    else
                        chkIDAM.Checked = false;
                }

                // The drop-cents header box is set only when sMultiCurrency is MULTI, although the
                // row scan above runs for every CUR load.
                if (ddlCategory.SelectedValue == "CUR" && EPayrollSession.sMultiCurrency == "MULTI")
                {
                    CheckBox chkCurAll = (CheckBox)gvCodeTable.HeaderRow.FindControl("chkDropCentAll");
                    if (isCheched3)
                        chkCurAll.Checked = true;
                    else
                        chkCurAll.Checked = false;
                }


                #endregion
            }
            else
            {
                // With no rows the grid is bound to null and the label reads "Total 0 record(s)
                // found."; AddColumnBinding and the header boxes are skipped.
                gvCodeTable.DataSource = null;
                gvCodeTable.DataBind();
                lblTotalCount.Text = "Total " + dt2.Rows.Count.ToString() + " record(s) found.";
            }

            #region show mapping code mess 
            // The warning is shown only when at least one over-long ESS code was found.
            if (string_ != string.Empty)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "<br>Code length must be 2.<br>==================<br><br>" + string_
                        , 200, 250, false);
            }
            #endregion

        }

        /// <summary>
        /// Copies a selected code into the edit form and locks it for editing. Category and code
        /// are disabled so only the description and side fields can change. The save-and-add button
        /// is hidden because its handler only inserts.
        /// </summary>
        private void PopuplateData(Lorrerex.eSolution.ePayroll.BO.Code obj)
        {
            txtCode.Text = obj.CODE;
            txtDescription.Text = obj.DESC;
            hfCodeDesc.Value = obj.DESC;

            // Under MALAYSIA all side fields are filled whatever the category; which of them the
            // user sees depends on the row visibility set by HideCategoryColumn.
            if (EPayrollSession.Country == "MALAYSIA")
            {
                txtCP39.Text = obj.METHOD;
                txtSOCSO.Text = obj.SOCSO_CODE;
                txtBMDesc.Text = obj.BMDESC;
                txtAlpha2.Text = obj.COUNTRY_ALPHA2;
                txtAlpha3.Text = obj.COUNTRY_ALPHA3;
                txtDialingCode.Text = obj.DIALING_CODE;
            }

            if (ddlCategory.SelectedValue == "BIC")
            {
                txtIBGBankCode.Text = obj.ApyMsg;
            }

            btnSaveAndAddAnother.Visible = false;

            ddlCategory.Enabled = false;
            txtCode.Enabled = false;
            ScriptManager1.SetFocus(txtDescription.ClientID);

        }

        /// <summary>
        /// Runs right after gvCodeTable.DataBind and fills each row's template controls from its
        /// source row. The controls touched depend on category, country, Customize_Company and
        /// setup flags, mirroring the columns HideCategoryColumn shows and the fields
        /// btnIsActivate_Click reads back. DbConn must already be open.
        /// </summary>
        protected void AddColumnBinding(ref DbUtil.DbConnect DbConn, DataTable DtSource, DataTable dtPaygroup)
        {

            ESETUP0DAL eSetup = new ESETUP0DAL();
            int id = 0;
            int gvID = 0;
            //Get Shown Column
            string mapcode = eSetup.GetValueByParameterAndCategory("ePayroll", "code_mapcode", DbConn).ToUpper().Trim();
            char[] delimiterChars = { ',' };
            string[] s = mapcode.Split(delimiterChars);
            List<string> lstshowncolumn = new List<string>((s));

            #region TORMENEX Condition LoadForPaygroup
            DropDownList ddlPayGroup = null;
            // Under Payroll_Custom_TORMENEX each CAT row's ddlPayGroup is bound to the same
            // paygroup table before the per-row loop selects a value in it.
            if (EPayrollSession.Payroll_Custom_TORMENEX == "1")
            {
                if (ddlCategory.SelectedValue.ToUpper().Trim() == "CAT")
                {

                    for (int i = 0; i < gvCodeTable.Rows.Count; i++)
                    {
                        ddlPayGroup = (DropDownList)gvCodeTable.Rows[i].FindControl("ddlPayGroup");
                        ddlPayGroup.DataSource = dtPaygroup;
                        ddlPayGroup.DataBind();
                    }
                }
            }
            #endregion  //End TORMENEX Payroll paygroup

            #region condition Malasia Customization
            // Outside MALAYSIA, column 25 is hidden cell by cell on the current header and rows.
            // This has to be redone after every binding, which this method does.
            if (EPayrollSession.Country != "MALAYSIA")
            {
                gvCodeTable.HeaderRow.Cells[25].Visible = false;
                foreach (GridViewRow row in gvCodeTable.Rows)
                {
                    row.Cells[25].Visible = false;
                }

            }
            #endregion
            for (int i = 0; i < gvCodeTable.Rows.Count; i++)
            {
                // Each grid row is matched to its source row through the ID data key.
                // CopyToDataTable throws if no source row has that ID, so the grid must be bound
                // from DtSource. Because Row is picked by this ID, id always equals gvID and the
                // id == gvID guards below always pass.
                gvID = Convert.ToInt32(((DataKey)gvCodeTable.DataKeys[i]).Values["ID"]);
                DataTable dt = DtSource.AsEnumerable().Where(x => Convert.ToInt32(x["ID"]) == gvID).CopyToDataTable();

                DataRow Row = dt.Rows[0];
                id = Convert.ToInt32(Row["ID"]);

                // Empty MINSAL or MAXSAL text becomes 0 before any formatting or averaging below.
                Decimal minSalary = Row["MINSAL"].ToString().Trim() == string.Empty ? 0 : Convert.ToDecimal(Row["MINSAL"]);
                Decimal maxSalary = Row["MAXSAL"].ToString().Trim() == string.Empty ? 0 : Convert.ToDecimal(Row["MAXSAL"]);
                if (ddlCategory.SelectedValue == "CAT" && VariableServicePoint == "1")
                {
                    maxSalary = Row["MAXSAL"].ToString().Trim() == string.Empty ? 0 : Convert.ToDecimal(Row["MAXSAL"]);
                }
                if (ddlCategory.SelectedValue == "JOB" && EPayrollSession.Customize_Company == "STE")
                {
                    maxSalary = Row["MAXSAL"].ToString().Trim() == string.Empty ? 0 : Convert.ToDecimal(Row["MAXSAL"]);
                }

                CheckBox chkActive = (CheckBox)gvCodeTable.Rows[i].FindControl("chkIsActive");
                Button imgSelectToDDL = (Button)gvCodeTable.Rows[i].FindControl("imgSelectToDDL");
                Button imgSelect = (Button)gvCodeTable.Rows[i].FindControl("imgSelect");

                // Inactive codes get a salmon background, and both select buttons are disabled so
                // neither can be used on that row until it is reactivated.
                if (id == gvID)
                {
                    if (Convert.ToBoolean(Row["IsActive"]))
                    {
                        chkActive.Checked = true;
                    }
                    else
                    {
                        chkActive.Checked = false;
                        gvCodeTable.Rows[i].Attributes.Add("style", "background-color:#FFA07A !important;");
                        imgSelect.Enabled = false;
                        imgSelectToDDL.Enabled = false;
                    }
                }

                // The time-keeper box is only ever checked here, never cleared, so it relies on
                // the template's unchecked default.
                if (EPayrollSession.Customize_Company.ToUpper() == "BMWL")
                {
                    if (Convert.ToBoolean(Row["TimeKeeper"]))
                    {
                        CheckBox chkTK = (CheckBox)gvCodeTable.Rows[i].FindControl("chkIsTimeKeeperRequired");
                        chkTK.Checked = true;
                    }
                }

                #region condition LORREVEX Customization
                // For JOB with this Customize_Company value, column 13 is titled HIERARCHY.
                // txtMaxSalary is limited to two typed characters and shows MAXSAL in n2 form.
                if (EPayrollSession.Customize_Company == "LORREVEX")
                {
                    if (ddlCategory.SelectedValue.ToUpper().Trim() == "JOB")
                    {
                        if (gvCodeTable.Columns.Count > 0)
                        {
                            gvCodeTable.Columns[13].Visible = true;
                            gvCodeTable.HeaderRow.Cells[13].Text = "HIERARCHY";

                            if (id == gvID)
                            {
                                TextBox txtMaxSalary = (TextBox)gvCodeTable.Rows[i].FindControl("txtMaxSalary");
                                txtMaxSalary.MaxLength = 2;
                                txtMaxSalary.Text = String.Format("{0:n2}", maxSalary);
                            }
                        }
                        else
                        {
                            gvCodeTable.HeaderRow.Cells[8].Visible = true;
                            foreach (GridViewRow row in gvCodeTable.Rows)
                            {
                                row.Cells[13].Visible = true;
                                row.Cells[13].Text = "HIERARCHY";
                            }
                        }
                    }
                }
                #endregion

                #region TORMENEX Condition LoadForPaygroup
                if (EPayrollSession.Payroll_Custom_TORMENEX == "1")
                {
                    if (ddlCategory.SelectedValue.ToUpper().Trim() == "CAT")
                    {
                        // Update PaymentDate and Paygroup 
                        if (id == gvID)
                        {
                            ddlPayGroup = (DropDownList)gvCodeTable.Rows[i].FindControl("ddlPayGroup");
                            // The row's PAYGROUP is selected when the bound list holds it.
                            // Otherwise a blank item is inserted and selected, so an unknown
                            // paygroup shows as blank and btnIsActivate_Click saves it back as
                            // blank.
                            if (ddlPayGroup.Items.FindByValue(Row["PAYGROUP"].ToString()) != null)
                            {
                                ddlPayGroup.SelectedValue = Row["PAYGROUP"].ToString().Trim();
                            }
                            else
                            {
                                ddlPayGroup.Items.Insert(0, new ListItem("", ""));
                                ddlPayGroup.SelectedValue = "";
                            }

                            CheckBox chkCrossMonth = (CheckBox)gvCodeTable.Rows[i].FindControl("chkCrossMonth");

                            if (Convert.ToBoolean(Row["IS_XMONTH"]))
                            {
                                chkCrossMonth.Checked = true;
                            }
                            else
                            {
                                chkCrossMonth.Checked = false;
                            }
                        }

                        if (gvCodeTable.Columns.Count > 0)
                        {
                            gvCodeTable.Columns[8].Visible = true;
                        }
                        else
                        {
                            gvCodeTable.HeaderRow.Cells[8].Visible = true;
                            foreach (GridViewRow row in gvCodeTable.Rows)
                            {
                                row.Cells[8].Visible = true;
                            }
                        }

                        if (gvCodeTable.Columns.Count > 0)
                        {
                            gvCodeTable.Columns[9].Visible = true;
                        }
                        else
                        {
                            gvCodeTable.HeaderRow.Cells[9].Visible = true;
                            foreach (GridViewRow row in gvCodeTable.Rows)
                            {
                                row.Cells[9].Visible = true;
                            }
                        }

                    }
                }
                #endregion  //End TORMENEX Paygroup payroll


                if (ddlCategory.SelectedValue.ToUpper().Trim() == "SAL")
                {   //Populate MinSalary & MaxSalary Textbox
                    if (id == gvID)
                    {
                        TextBox txtMinSalary = (TextBox)gvCodeTable.Rows[i].FindControl("txtMinSalary");
                        TextBox txtMaxSalary = (TextBox)gvCodeTable.Rows[i].FindControl("txtMaxSalary");
                        txtMinSalary.Text = String.Format("{0:n2}", minSalary);
                        txtMaxSalary.Text = String.Format("{0:n2}", maxSalary);
                    }
                }

                //Populate ESS
                if (ddlCategory.SelectedValue.ToUpper().Trim() == "ESS" && isESSMapping)
                {
                    // MAPCODE must be one of ddlESSMapCode's item values for the selection to be
                    // set.
                    if (id == gvID)
                    {
                        DropDownList ddlESSMapCode = (DropDownList)gvCodeTable.Rows[i].FindControl("ddlESSMapCode");
                        ddlESSMapCode.SelectedValue = Row["MAPCODE"].ToString().Trim();
                    }
                }

                if (EPayrollSession.Customize_Company == "ZENNETOR" && ddlCategory.SelectedValue.ToUpper().Trim() == "SAL")
                {
                    if (id == gvID)
                    {
                        Label lblMidSalary = (Label)gvCodeTable.Rows[i].FindControl("lblMidSalary");

                        // Midpoint of the two bounds: 1000 and 3000 give "2,000.00". When the sum
                        // is zero or negative, for example -500 and 300 (sum -200), the label
                        // shows "0.00".
                        if ((minSalary + maxSalary) > 0)
                            lblMidSalary.Text = String.Format("{0:n2}", ((minSalary + maxSalary) / 2));
                        else
                            lblMidSalary.Text = "0.00";
                    }
                }

                #region condition CHEERS Customization
                //Enables with 'MVC %' Field
                if (EPayrollSession.Customize_Company == "CHEERS" && ddlCategory.SelectedValue.ToUpper().Trim() == "TEN")
                {
                    // The MVC value is shown as stored, untrimmed and unformatted;
                    // btnIsActivate_Click checks it falls within 0 to 100 on save.
                    if (id == gvID)
                    {
                        TextBox txtMVC = (TextBox)gvCodeTable.Rows[i].FindControl("txtMVC");
                        txtMVC.Text = Row["MVC"].ToString().Trim();
                    }
                }
                #endregion

                #region condition Solrevel Customization
                // For Payroll_Custom_Solrevel with DEP, the branch-profit box reuses MAXSAL and
                // the GL box reuses MAPCODE; save writes them back to the same fields.
                if (EPayrollSession.Payroll_Custom_Solrevel == "1" && ddlCategory.SelectedValue.ToUpper().Trim() == "DEP")
                {
                    if (id == gvID)
                    {
                        TextBox txtBranchProfit = (TextBox)gvCodeTable.Rows[i].FindControl("txtBranchProfit");
                        txtBranchProfit.Text = String.Format("{0:n2}", maxSalary);
                        TextBox txtGlMapping = (TextBox)gvCodeTable.Rows[i].FindControl("txtGlMapping");
                        txtGlMapping.Text = Row["MAPCODE"].ToString().Trim();
                    }
                }
                #endregion
                // For DEP with either of two Customize_Company values, txtMapCode shows MAPCODE;
                // btnIsActivate_Click saves it together with CODE.
                if ((EPayrollSession.Customize_Company == "IXDELIO" || EPayrollSession.Customize_Company == "IXDELIO2") && ddlCategory.SelectedValue.ToUpper().Trim() == "DEP")
                {
                    if (id == gvID)
                    {
                        TextBox txtMapCode = (TextBox)gvCodeTable.Rows[i].FindControl("txtMapCode");
                        txtMapCode.Text = Row["MAPCODE"].ToString().Trim();
                    }
                }

                if (EPayrollSession.Customize_Company == "ELNOTRO" && ddlCategory.SelectedValue.ToUpper().Trim() == "CAT")
                {
                    if (id == gvID)
                    {
                        TextBox txtMapCode = (TextBox)gvCodeTable.Rows[i].FindControl("txtMapCode");
                        txtMapCode.Text = Row["MAPCODE"].ToString().Trim();
                    }
                }

                // For CST with this Customize_Company value, the row has two mapping boxes: profit
                // center from MAPFIELD and txtMapCode from MAPCODE.
                if (ddlCategory.SelectedValue == "CST" && EPayrollSession.Customize_Company == "IXDELIO2")
                {
                    if (id == gvID)
                    {
                        TextBox txtProfitCenter = (TextBox)gvCodeTable.Rows[i].FindControl("txtProfitCenter");
                        txtProfitCenter.Text = Row["MAPFIELD"].ToString().Trim();
                        TextBox txtMapCode = (TextBox)gvCodeTable.Rows[i].FindControl("txtMapCode");
                        txtMapCode.Text = Row["MAPCODE"].ToString().Trim();
                    }
                }

                if (ddlCategory.SelectedValue == "SEC" && EPayrollSession.Customize_Company == "RES")
                {
                    if (id == gvID)
                    {
                        TextBox txtProfitCenter = (TextBox)gvCodeTable.Rows[i].FindControl("txtProfitCenter");
                        txtProfitCenter.Text = Row["MAPFIELD"].ToString().Trim();
                    }
                }

                // Same combination list as in HideCategoryColumn and btnIsActivate_Click.
                // txtMapCode gets MAPCODE with a 12-character limit, except for one
                // Customize_Company value that keeps the template's limit.
                if ((ddlCategory.SelectedValue == "CST" && Array.Exists(new string[] { "RENROVIO", "TELTEBEX", "GHOTEL", "YORK", "COND", "HIP", "MELRARA", "SABRE", "RES", "NIPPON", "GARVOVAN", "APBS", "CBTL_S", "SCC", "TLM", "KDF", "SAS", "CYVEFEN", "GEPL", "AESEN", "CYBENIX" },
                                                                       element => EPayrollSession.Customize_Company == element))
                    || (ddlCategory.SelectedValue == "DEP" && Array.Exists(new string[] { "RENROVIO", "ST", "RES", "SYLABEX", "PANDORA", "CYVEFEN", "GEPL" },
                                                                       element => EPayrollSession.Customize_Company == element))
                    || (ddlCategory.SelectedValue == "CAT" && Array.Exists(new string[] { "MELRARA", "RES" }, element => EPayrollSession.Customize_Company == element))
                    || (ddlCategory.SelectedValue == "DIV" && Array.Exists(new string[] { "DMES", "BRAVARO", "TLM" }, element => EPayrollSession.Customize_Company == element))
                    || (ddlCategory.SelectedValue == "SEC" && EPayrollSession.Customize_Company == "DMES"))
                {
                    if (id == gvID)
                    {
                        TextBox txtMapCode = (TextBox)gvCodeTable.Rows[i].FindControl("txtMapCode");
                        // For two Customize_Company values, txtMapCode2 is filled from MAPCODE2
                        // with a 12-character limit. For one value with DEP, the limit is 100
                        // instead.
                        if (EPayrollSession.Customize_Company != "RENROVIO") txtMapCode.MaxLength = 12;
                        txtMapCode.Text = Row["MAPCODE"].ToString().Trim();

                        //Textbox 'AnalyticTag'
                        if (EPayrollSession.Customize_Company == "SABRE" || EPayrollSession.Customize_Company == "PANDORA")
                        {
                            TextBox txtMapCode2 = (TextBox)gvCodeTable.Rows[i].FindControl("txtMapCode2");
                            txtMapCode2.MaxLength = 12;
                            txtMapCode2.Text = Row["MAPCODE2"].ToString().Trim();
                        }
                        else if (EPayrollSession.Customize_Company == "GEPL" && ddlCategory.SelectedValue == "DEP")
                        {
                            TextBox txtMapCode2 = (TextBox)gvCodeTable.Rows[i].FindControl("txtMapCode2");
                            txtMapCode2.MaxLength = 100; //Extend to 100 chars
                            txtMapCode2.Text = Row["MAPCODE2"].ToString().Trim();
                        }

                    }
                }


                #region Customize ITSO Fill Value
                if (EPayrollSession.Customize_Company == "ITSO" && ddlCategory.SelectedValue.ToUpper().Trim() == "JOB")
                {
                    if (id == gvID)
                    {
                        DropDownList ddlMapCode = (DropDownList)gvCodeTable.Rows[i].FindControl("ddlMapCode");
                        ddlMapCode.SelectedValue = Row["MAPCODE"].ToString().Trim();
                    }
                }
                #endregion  //end Customize ITSO

                #region condition BS Customization
                if (EPayrollSession.Customize_Company == "BS" && ddlCategory.SelectedValue.ToUpper().Trim() == "CST")
                {   //Populate department code mapping
                    if (id == gvID)
                    {
                        TextBox txtMapCode = (TextBox)gvCodeTable.Rows[i].FindControl("txtMapCode");
                        txtMapCode.Text = Row["MAPCODE"].ToString().Trim();
                    }
                }
                #endregion

                if (EPayrollSession.Country == "INDONESIA" && ddlCategory.SelectedValue.ToUpper().Trim() == "NAT" )
                {   //Populate nationality code mapping
                    if (id == gvID)
                    {
                        TextBox txtMapCode = (TextBox)gvCodeTable.Rows[i].FindControl("txtMapCode");
                        txtMapCode.Text = Row["MAPCODE"].ToString().Trim();
                    }
                }
                if ((ddlCategory.SelectedValue == "CST" && EPayrollSession.Customize_Company == "GARVILIO"))
                {

                    if (id == gvID)
                    {
                        DropDownList ddlCompany = (DropDownList)gvCodeTable.Rows[i].FindControl("ddlCompany");
                        // ddlCompany already has its items at this point because
                        // gvCodeTable_RowDataBound ran LoadCompany for this row during DataBind.
                        // COMPANY_CODE must match one of those values.
                        ddlCompany.SelectedValue = Row["COMPANY_CODE"].ToString().Trim();
                    }
                }

                #region condition LORREVEX Customization
                // For DEP with this Customize_Company value, both tier lists are selected from
                // MAPCODE and MAPFIELD, so those values must exist in the lists.
                if (ddlCategory.SelectedValue == "DEP" && EPayrollSession.Customize_Company == "LORREVEX")
                {
                    if (id == gvID)
                    {
                        DropDownList ddlTier = (DropDownList)gvCodeTable.Rows[i].FindControl("ddlTier");
                        ddlTier.SelectedValue = Row["MAPCODE"].ToString().Trim();

                        DropDownList ddlSunsetTier = (DropDownList)gvCodeTable.Rows[i].FindControl("ddlSunsetTier");
                        ddlSunsetTier.SelectedValue = Row["MAPFIELD"].ToString().Trim();

                        // Change Label Code mapping to Email
                        #region
                        gvCodeTable.HeaderRow.Cells[19].Text = "EMAIL";
                        // The header cell of column 19 is retitled EMAIL on the current header
                        // row, and txtMapCode shows EMAIL with a 100-character limit instead of
                        // MAPCODE.
                        TextBox txtMapCode = (TextBox)gvCodeTable.Rows[i].FindControl("txtMapCode");
                        txtMapCode.Text = Row["EMAIL"].ToString().Trim();
                        txtMapCode.MaxLength = 100;

                        if (!string.IsNullOrEmpty(Row["DepRptPwd"].ToString().Trim()))
                        {
                            // A stored report password is decrypted with EncryptUtil.AesDecrypt
                            // into the row's text box. btnIsActivate_Click encrypts the box text
                            // again with AesEncrypt when it is not blank.
                            string depratepwd = EncryptUtil.AesDecrypt(Row["DepRptPwd"].ToString().Trim());
                            TextBox txtDepRptPwd = (TextBox)gvCodeTable.Rows[i].FindControl("txtDepRptPwd");
                            txtDepRptPwd.Text = depratepwd;

                        }
                        #endregion
                    }
                }
                #endregion

                #region condition Multi currency Customization

                // Under MULTI currency, CTY rows show MAPCODE in txtCountryCode;
                // btnIsActivate_Click saves it untrimmed.
                if (EPayrollSession.sMultiCurrency == "MULTI" && ddlCategory.SelectedValue == "CTY")
                {
                    if (id == gvID)
                    {
                        TextBox txtCountryCode = (TextBox)gvCodeTable.Rows[i].FindControl("txtCountryCode");
                        txtCountryCode.Text = Row["MAPCODE"].ToString().Trim();
                    }
                }
                #endregion

                if (EPayrollSession.Customize_Company == "APBS" && ddlCategory.SelectedValue.ToUpper().Trim() == "CAT")
                {   //Populate category code mapping 
                    if (id == gvID)
                    {
                        TextBox txtMapCode = (TextBox)gvCodeTable.Rows[i].FindControl("txtMapCode");
                        txtMapCode.Text = Row["MAPCODE"].ToString().Trim();
                    }
                }

                #region Populate code mapping
                // MAPCODE "y" in any letter case checks chkIsIDAM, and every other value leaves it
                // unchecked. Save writes "y" or "f".
                if (((EPayrollSession.Customize_Company == "CHEERS" || EPayrollSession.Customize_Company == "FCIDAM") && ddlCategory.SelectedValue.ToUpper().Trim() == "OCU"))
                {
                    if (id == gvID)
                    {
                        CheckBox chk2 = (CheckBox)gvCodeTable.Rows[i].FindControl("chkIsIDAM");
                        if (Row["MAPCODE"].ToString().Trim().ToLower() == "y")
                            chk2.Checked = true;
                        else
                            chk2.Checked = false;
                    }
                }

                // MAPCODE exactly "1" checks chkDropCent; save writes "1" or "0".
                if (ddlCategory.SelectedValue == "CUR")
                {
                    if (id == gvID)
                    {
                        CheckBox chk2 = (CheckBox)gvCodeTable.Rows[i].FindControl("chkDropCent");
                        if (Row["MAPCODE"].ToString().Trim() == "1")
                            chk2.Checked = true;
                        else
                            chk2.Checked = false;
                    }
                }

                #region Populate Variable based on Service Point
                if (ddlCategory.SelectedValue == "CAT" && VariableServicePoint == "1")
                {
                    if (id == gvID)
                    {
                        TextBox txtMaxSalary = (TextBox)gvCodeTable.Rows[i].FindControl("txtMaxSalary");
                        txtMaxSalary.Text = String.Format("{0:n2}", maxSalary);
                    }
                }

                #endregion
                #region Populate TEXTBOX 
                if (ddlCategory.SelectedValue == "JOB" && EPayrollSession.Customize_Company == "STE")
                {

                    if (id == gvID)
                    {
                        TextBox txtMaxSalary = (TextBox)gvCodeTable.Rows[i].FindControl("txtMaxSalary");
                        txtMaxSalary.Text = String.Format("{0:n2}", maxSalary);
                    }
                }

                #endregion
                #region Populate Shown Column
                // This runs after the Customize_Company-specific blocks. For a category named in
                // code_mapcode it overwrites whatever those blocks put in txtMapCode, such as the
                // EMAIL value, with MAPCODE.
                if (lstshowncolumn.Count > 0 && lstshowncolumn.Contains(ddlCategory.SelectedValue.ToUpper().Trim()))
                {
                    if (id == gvID)
                    {
                        TextBox txtMapCode = (TextBox)gvCodeTable.Rows[i].FindControl("txtMapCode");
                        txtMapCode.Text = Row["MAPCODE"].ToString().Trim();
                    }
                }
                #endregion
                #endregion

                // Only the text "1" (after trimming) checks chkSelect; save writes "1" or "0".
                if (EPayrollSession.Customize_Company == "GALDALOR" && ddlCategory.SelectedValue.ToUpper().Trim() == "CST")
                {
                    if (id == gvID)
                    {
                        CheckBox chkSelected = (CheckBox)gvCodeTable.Rows[i].FindControl("chkSelect");
                        if (Row["SELECTED"].ToString().Trim().ToLower() == "1")
                            chkSelected.Checked = true;
                        else
                            chkSelected.Checked = false;
                    }
                }   //end if Selected

            }
        }

        /// <summary>
        /// true shows the tblNew header and hides tblModify; false does the opposite.
        /// </summary>
        protected void ShowNewHeader(bool b)
        {
            tblNew.Visible = b;
            tblModify.Visible = !b;
        }
        #endregion

        #region Event

        /// <summary>
        /// Reloads the grid for the current category sorted by description. Any error is turned
        /// into a prompt, and UserAccess is applied afterwards whether or not the load succeeded.
        /// </summary>
        protected void Search(TextBox searchtextbox)
        {
            Code obj = new Code();
            DataView dv = null;

            string category = string.Empty;
            string isactive = string.Empty;
            bool ca = false;
            string ismx = string.Empty;
            bool cb = false;
            double maxsal = 0d;
            double minsal = 0d;
            string mapcode = string.Empty;
            int gvCount = 0;
            int id = 0;
            DropDownList ddlPaygroup = null;

            try
            {
                // GetSearchParam always returns a pattern, at least "%%".
                string searchParam = this.GetSearchParam(searchtextbox);
                if (searchParam == string.Empty)
                {
                    obj.CODE = searchParam;
                    obj.Category.Code = ddlCategory.SelectedValue;
                }
                else
                {
                    obj.Category.Code = ddlCategory.SelectedValue;
                }
                LoadAndDataBind(obj, "D");

                if (dv != null && dv.Count > 0)
                {

                    for (int i = 0; i < dv.Count; i++)
                    {
                        id = Lorrerex.eSolution.Class.Extensions.ToInt(dv[i]["ID"]);
                        isactive = dv[i]["ISACTIVE"].ToString().Trim();

                        if (!string.IsNullOrEmpty(isactive))
                        {
                            ca = Convert.ToBoolean(isactive);
                        }

                        if (ddlCategory.SelectedValue.ToUpper().Trim() == "SAL")
                        {
                            //Insert Max & Min Salary
                            string maxsalary = dv[i]["MAXSAL"].ToString().Trim();
                            if (!string.IsNullOrEmpty(maxsalary))
                            {
                                maxsal = Lorrerex.eSolution.Class.Extensions.ToDouble(maxsalary);
                            }

                            string minsalary = dv[i]["MINSAL"].ToString().Trim();
                            if (!string.IsNullOrEmpty(minsalary))
                            {
                                minsal = Lorrerex.eSolution.Class.Extensions.ToDouble(minsalary);
                            }
                        }

                        //Insert ESS
                        if (ddlCategory.SelectedValue.ToUpper().Trim() == "ESS" && isESSMapping)
                        {
                            mapcode = dv[i]["MAPCODE"].ToString().Trim();

                        }

                        if (EPayrollSession.Payroll_Custom_TORMENEX == "1")
                        {

                            if (ddlCategory.SelectedValue.Trim().ToUpper() == "CAT")
                            {
                                ismx = dv[i]["IS_XMONTH"].ToString().Trim();
                                if (!string.IsNullOrEmpty(ismx))
                                {
                                    cb = Convert.ToBoolean(ismx);
                                }
                                else
                                {
                                    cb = false;
                                }
                                category = dv[i]["PAYGROUP"].ToString().Trim();
                            }

                        }
                        for (int j = 0; j < gvCodeTable.Rows.Count; j++)
                        {
                            gvCount = Lorrerex.eSolution.Class.Extensions.ToInt(((DataKey)gvCodeTable.DataKeys[j]).Values["ID"]);

                            if (id == gvCount)
                            {
                                CheckBox chkActive = (CheckBox)gvCodeTable.Rows[j].FindControl("chkIsActive");
                                Button imgSelectDDL = (Button)gvCodeTable.Rows[j].FindControl("imgSelectToDDL");
                                Button imgSelect = (Button)gvCodeTable.Rows[j].FindControl("imgSelect");

                                if (ca)
                                {
                                    chkActive.Checked = true;
                                }
                                else
                                {
                                    chkActive.Checked = false;
                                    gvCodeTable.Rows[j].BackColor = System.Drawing.Color.LightSalmon;
                                    imgSelect.Enabled = true;
                                    imgSelectDDL.Enabled = true;
                                }

                                //Populate MaxSalary & MinSalary
                                if (ddlCategory.SelectedValue.ToUpper().Trim() == "SAL")
                                {
                                    TextBox txtMinSalary = (TextBox)gvCodeTable.Rows[j].FindControl("txtMinSalary");
                                    TextBox txtMaxSalary = (TextBox)gvCodeTable.Rows[j].FindControl("txtMaxSalary");
                                    txtMinSalary.Text = String.Format("{0:n2}", minsal);
                                    txtMaxSalary.Text = String.Format("{0:n2}", maxsal);
                                }

                                //Populate ESS
                                if (ddlCategory.SelectedValue.ToUpper().Trim() == "ESS" && isESSMapping)
                                {
                                    DropDownList ddlESSMapCode = (DropDownList)gvCodeTable.Rows[j].FindControl("ddlESSMapCode");
                                    ddlESSMapCode.SelectedValue = mapcode;

                                }
                                if (EPayrollSession.Payroll_Custom_TORMENEX == "1")
                                {
                                    CheckBox chkCrossMonth = (CheckBox)gvCodeTable.Rows[j].FindControl("chkCrossMonth");
                                    if (cb)
                                    {
                                        chkCrossMonth.Checked = true;
                                    }
                                    else
                                    {
                                        chkCrossMonth.Checked = false;
                                    }
                                    ddlPaygroup = (DropDownList)gvCodeTable.Rows[j].FindControl("ddlPayGroup");
                                    ddlPaygroup.SelectedValue = category;
                                }
                            }
                        }
                    }
                }

            }

            catch (Exception ex)
            {
                MsgBox.MsgPrompt(Page, ex.Message);
            }
            // Runs after the try/catch so access rights are reapplied even when the reload failed.
            UserAccess();
        }


        protected void txtSmartSearch_TextChanged(object sender, EventArgs e)
        {
        }

        protected void btnNormalSearch_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Reloads the current category sorted by description; the grid's template controls are
        /// filled again by AddColumnBinding.
        /// </summary>
        protected void btnShowAll_Click(object sender, EventArgs e)
        {
            Code obj = new Code();
            obj.Category.Code = ddlCategory.SelectedValue;
            LoadAndDataBind(obj, "D");
        }

        /// <summary>
        /// Opens the form in add mode. CommandArgument "AddNew" is kept in the button's view state
        /// and tells both save handlers to insert; imgSelect_Click clears it to switch to edit
        /// mode.
        /// </summary>
        protected void btnAddNew_Click(object sender, EventArgs e)
        {
            ShowNewHeader(false);
            btnAddNew.CommandArgument = "AddNew";
            DivEnableDisable(false);


            txtCode.Text = string.Empty;
            txtDescription.Text = string.Empty;

            // The BM cells are hidden for this response only. Under MALAYSIA, Page_Load makes them
            // visible again on the next postback.
            tdBMLocalHeader.Visible = false;
            tdBMLocalDetail.Visible = false;

            if (ddlCategory.SelectedValue == "BIC")
                txtIBGBankCode.Text = string.Empty;

            if (EPayrollSession.Country == "MALAYSIA")
            {
                txtSOCSO.Text = string.Empty;
                txtCP39.Text = string.Empty;
                txtBMDesc.Text = string.Empty;
                txtAlpha2.Text = string.Empty;
                txtAlpha3.Text = string.Empty;

                txtDialingCode.Text = string.Empty;
            }

            txtCode.Enabled = true;
            ScriptManager1.SetFocus(txtCode.ClientID);


            // The category is locked while adding, so the saved code always belongs to the
            // category shown in the grid.
            ddlCategory.Enabled = false;

            //ESS only 2 characters
            if (ddlCategory.SelectedValue == "ESS")
            {
                // This runs after Page_Load set the 12-character default, so ESS is narrowed to
                // two characters for this form.
                txtCode.MaxLength = 2;
            }
        }

        /// <summary>
        /// Saves the form as an insert or update depending on btnAddNew.CommandArgument, then
        /// returns to the list. A blank code or description keeps the form open and returns
        /// silently, leaving the page's validators to show the message.
        /// </summary>
        protected void btnSaveAndViewList_Click(object sender, EventArgs e)
        {
            var request = new Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient();
            var setup = new Lorrerex.eSolution.ePayroll.BO.ESetup0();
            var obj = new Code();

            // Period and cycle come from the login session and accompany every insert and update.
            obj.Period.Value = LoginSession.Period;
            obj.Cycle.Code = LoginSession.Cycle;


            if (txtCode.Text.Trim() == "")
            {
                DivEnableDisable(false);
                btnSaveAndAddAnother.Visible = false;
                return;
            }
            else if (txtDescription.Text.Trim() == "")
            {
                DivEnableDisable(false);
                btnSaveAndAddAnother.Visible = false;
                return;
            }

            if (ddlCategory.SelectedValue.Trim() == "MAS")
            {
                txtCode.MaxLength = 1;
            }

            // The length check uses the untrimmed text, so "AB " (three characters) is rejected
            // although the saved code would be AB. A rejected code keeps the form open.
            if ((ddlCategory.SelectedValue.Trim() == "ESS") && (txtCode.Text.Trim() != string.Empty) && txtCode.Text.Length > 2)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "Code must be 2 characters only", false);
                DivEnableDisable(false);
                btnSaveAndAddAnother.Visible = false;
            }
            else
            {
                try
                {

                    // Codes are stored trimmed and upper-cased, so "ab " is saved as AB.
                    obj.CODE = txtCode.Text.Trim().ToUpper();
                    obj.DESC = txtDescription.Text.Trim();
                    obj.Category.Code = ddlCategory.SelectedValue;

                    if (ddlCategory.SelectedValue == "BIC")
                        obj.ApyMsg = txtIBGBankCode.Text.Trim();

                    obj.COUNTRY = EPayrollSession.Country.ToStringTrim();

                    // IsActive is 1 for both insert and update, so saving through this form always
                    // leaves the code active.
                    obj.IsActive = 1;
                    setup.PayrollCustomTORMENEX = EPayrollSession.Payroll_Custom_TORMENEX;
                    /////--------Code mapping condition with Malaysia text box-------\\
                    if (EPayrollSession.Country == "MALAYSIA")
                    {
                        // Under MALAYSIA this handler copies the BM description for every
                        // category, and then NAT adds METHOD, RAC adds SOCSO_CODE, and CTY adds
                        // the alpha and dialing codes.
                        obj.BMDESC = txtBMDesc.Text.Trim();

                        if (ddlCategory.SelectedValue.Trim() == "NAT")
                            obj.METHOD = txtCP39.Text.Trim();
                        //--------------SOCSO to RAC or socso code-----------\\
                        else if (ddlCategory.SelectedValue.Trim() == "RAC")
                            obj.SOCSO_CODE = txtSOCSO.Text.Trim();

                        else if (ddlCategory.SelectedValue.Trim() == "CTY")
                        {
                            obj.COUNTRY_ALPHA2 = txtAlpha2.Text.Trim();
                            obj.COUNTRY_ALPHA3 = txtAlpha3.Text.Trim();
                            obj.DIALING_CODE = txtDialingCode.Text.Trim();
                        }
                    }
                    // "AddNew" means insert; any other value, including the empty one set by
                    // imgSelect_Click, means update of the row in hfID.
                    if (btnAddNew.CommandArgument == "AddNew")
                    {
                        request.Insert(obj, setup, accesstoken);
                        JqueryMsgBox(Page, true, MsgBoxMessageType.Save, "Code Setup", false);
                    }
                    else
                    {
                        char[] charsToTrim = { ',' };
                        // Commas around the ID are trimmed before parsing, so "15," becomes 15.
                        // Any other non-numeric text throws a FormatException, which the catch
                        // below shows as a prompt.
                        obj.ID = Convert.ToInt32(hfID.Value.Trim(charsToTrim));
                        request.Update(obj, accesstoken);
                        JqueryMsgBox(Page, true, MsgBoxMessageType.Update, "Code Setup", false);
                    }
                }

                catch (Exception ex)
                {
                    MsgBox.MsgPrompt(Page, ex.Message);
                }

                finally
                {
                    // The finally block reloads the grid and returns to list mode even when the
                    // save failed; the error prompt is already queued at that point.
                    LoadAndDataBind(obj, "D");

                    DivEnableDisable(true);
                }

                UserAccess();

                // The dirty flag is set after any attempt that passed validation, whether or not
                // the service call succeeded.
                hfIsDirtyCodeTable.Value = "dirty";
            }
        }

        /// <summary>
        /// Inserts the form contents, then clears the form for the next code and stays in add mode
        /// without reloading the grid. It saves only when CommandArgument is "AddNew";
        /// PopuplateData hides this button in edit mode.
        /// </summary>
        protected void btnSaveAndAddAnother_Click(object sender, EventArgs e)
        {
            var request = new Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient();
            var setup = new Lorrerex.eSolution.ePayroll.BO.ESetup0();
            var obj = new Code();

            obj.Period.Value = LoginSession.Period;
            obj.Cycle.Code = LoginSession.Cycle;

            // A blank code or description returns without changing the form or showing a message.
            if (txtCode.Text.Trim() == "")
            {
                return;
            }
            else if (txtDescription.Text.Trim() == "")
            {
                return;
            }

            if (ddlCategory.SelectedValue.Trim() == "MAS")
            {
                txtCode.MaxLength = 1;
            }

            if ((ddlCategory.SelectedValue.Trim() == "ESS") && (txtCode.Text.Trim() != string.Empty) && txtCode.Text.Length > 2)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "Code must be 2 characters only", false);
                DivEnableDisable(false);
                btnSaveAndAddAnother.Visible = false;
            }
            else
            {
                try
                {

                    obj.CODE = txtCode.Text.Trim().ToUpper();
                    obj.DESC = txtDescription.Text.Trim();
                    obj.Category.Code = ddlCategory.SelectedValue;

                    if (ddlCategory.SelectedValue == "BIC")
                        obj.ApyMsg = txtIBGBankCode.Text.Trim();
                    obj.IsActive = 1;
                    obj.COUNTRY = EPayrollSession.Country.ToStringTrim();
                    setup.PayrollCustomTORMENEX = EPayrollSession.Payroll_Custom_TORMENEX;
                    /////--------Code mapping condition with Malaysia text box-------\\
                    if (EPayrollSession.Country == "MALAYSIA")
                    {
                        // Unlike btnSaveAndViewList_Click, the BM description is copied here only
                        // for DEP, CAT and OCU.
                        if (ddlCategory.SelectedValue == "DEP" || ddlCategory.SelectedValue == "CAT" || ddlCategory.SelectedValue == "OCU")
                        {
                            obj.BMDESC = txtBMDesc.Text.Trim();
                        }

                        if (ddlCategory.SelectedValue.Trim() == "NAT")
                            obj.METHOD = txtCP39.Text.Trim();
                        //--------------SOCSO to RAC or socso code-----------\\
                        else if (ddlCategory.SelectedValue.Trim() == "RAC")
                            obj.SOCSO_CODE = txtSOCSO.Text.Trim();

                        else if (ddlCategory.SelectedValue.Trim() == "CTY")
                        {
                            obj.COUNTRY_ALPHA2 = txtAlpha2.Text.Trim();
                            obj.COUNTRY_ALPHA3 = txtAlpha3.Text.Trim();
                            obj.DIALING_CODE = txtDialingCode.Text.Trim();
                        }
                    }

                    // There is no update branch, so in edit mode this handler saves nothing but
                    // still resets the form below.
                    if (btnAddNew.CommandArgument == "AddNew")
                    {
                        request.Insert(obj, setup, accesstoken);
                    }
                }

                catch (Exception ex)
                {
                    MsgBox.MsgPrompt(Page, ex.Message);
                }

                finally
                {
                    // The finally block resets the form for the next entry even when the insert
                    // failed, and puts CommandArgument back to "AddNew".
                    btnAddNew.CommandArgument = "AddNew";
                    txtCode.Text = string.Empty;
                    txtDescription.Text = string.Empty;
                    txtCode.Enabled = true;
                    ScriptManager1.SetFocus(txtCode.ClientID);

                    if (ddlCategory.SelectedValue.Trim() == "BIC")
                        txtIBGBankCode.Text = string.Empty;
                }

                // These four assignments match DivEnableDisable(false), keeping the form open. The
                // grid is not rebound, so new codes show in the list only after a later reload.
                divCodeSetup.Visible = true;
                tblModify.Visible = true;
                tblNew.Visible = false;
                divCodeSetupDetail.Visible = false;


                UserAccess();


                hfIsDirtyCodeTable.Value = "dirty";
            }
        }

        /// <summary>
        /// Opens the clicked row in edit mode. It gathers the row's values from the grid's data
        /// keys and, for CTY under MALAYSIA, from the service. It then stores the ID and fills the
        /// form through PopuplateData.
        /// </summary>
        protected void imgSelect_Click(object sender, EventArgs e)
        {
            Code obj = new Code();

            Button gvSelectImage = sender as Button;
            // The button's NamingContainer is its GridViewRow, whose RowIndex picks the matching
            // DataKeys entry. DataKeyNames must therefore include ID, CODE and DESC, plus METHOD,
            // SOCSO_CODE, BMDESC and ApyMsg where they are read below.
            GridViewRow gvrow = (GridViewRow)gvSelectImage.NamingContainer;

            obj.ID = Convert.ToInt32(((DataKey)gvCodeTable.DataKeys[gvrow.RowIndex]).Values["ID"]);

            obj.CODE = ((DataKey)gvCodeTable.DataKeys[gvrow.RowIndex]).Values["CODE"].ToString().Trim();
            obj.DESC = ((DataKey)gvCodeTable.DataKeys[gvrow.RowIndex]).Values["DESC"].ToString().Trim();

            // Under MALAYSIA, DEP, CAT and OCU show the BM cells with the stored text. CTY loads
            // alpha and dialing codes from the service. Every other category hides the BM cells
            // and clears the value.
            if (EPayrollSession.Country == "MALAYSIA")
            {
                obj.METHOD = ((DataKey)gvCodeTable.DataKeys[gvrow.RowIndex]).Values["METHOD"].ToString().Trim();
                obj.SOCSO_CODE = ((DataKey)gvCodeTable.DataKeys[gvrow.RowIndex]).Values["SOCSO_CODE"].ToString().Trim();
                if (ddlCategory.SelectedValue == "DEP" || ddlCategory.SelectedValue == "CAT" || ddlCategory.SelectedValue == "OCU")
                {

                    tdBMLocalHeader.Visible = true;
                    tdBMLocalDetail.Visible = true;
                    obj.BMDESC = ((DataKey)gvCodeTable.DataKeys[gvrow.RowIndex]).Values["BMDESC"].ToString().Trim();
                }
                else if (ddlCategory.SelectedValue == "CTY")
                {
                    obj.Category.Code = ddlCategory.SelectedValue;
                    obj.COUNTRY = EPayrollSession.Country;

                    var request = new Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient();
                    List<Code> lst = new List<Code>();

                    // Only the first returned row is used; with no rows the alpha and dialing
                    // fields stay unset and the form shows them empty.
                    lst = request.LoadAlphaCodes(obj, accesstoken);
                    DataTable dt = lst.ToTable<Code>();

                    if (dt.Rows.Count > 0)
                    {
                        obj.COUNTRY_ALPHA2 = dt.Rows[0]["COUNTRY_ALPHA2"].ToString();
                        obj.COUNTRY_ALPHA3 = dt.Rows[0]["COUNTRY_ALPHA3"].ToString();
                        obj.DIALING_CODE = dt.Rows[0]["DIALING_CODE"].ToString();
                    }
                }
                else
                {
                    //clear the BM Desc textbox on other categories
                    tdBMLocalHeader.Visible = false;
                    tdBMLocalDetail.Visible = false;
                    obj.BMDESC = "";
                }
            }


            if (ddlCategory.SelectedValue == "BIC")
            {
                obj.ApyMsg = ((DataKey)gvCodeTable.DataKeys[gvrow.RowIndex]).Values["ApyMsg"].ToString().Trim();
            }

            // hfID carries the key to btnSaveAndViewList_Click on the next postback.
            hfID.Value = obj.ID.ToString();
            DivEnableDisable(false);
            // An empty CommandArgument puts both save handlers into edit behaviour: update in one,
            // no save in the other.
            btnAddNew.CommandArgument = string.Empty;
            PopuplateData(obj);
        }

        /// <summary>
        /// Discards the form, reloads the grid for the current category and returns to list mode
        /// with access rights reapplied.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            Code obj = new Code();
            obj.Category.Code = ddlCategory.SelectedValue;
            LoadAndDataBind(obj, "D");
            DivEnableDisable(true);
            ShowNewHeader(true);

            UserAccess();
        }

        /// <summary>
        /// Deletes every row whose select box is checked, after first checking that none of them is
        /// protected. The whole operation is refused when any protected code is checked or nothing
        /// is checked.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            // The dirty flag is set before any check, so it is set even when nothing ends up
            // deleted.
            hfIsDirtyCodeTable.Value = "dirty";

            bool anySelected = false;

            var request = new Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient();
            var obj = new Code();

            obj.Period.Value = LoginSession.Period;
            obj.Cycle.Code = LoginSession.Cycle;

            obj.Category.Code = ddlCategory.SelectedValue.Trim().ToUpper();

            try
            {
                // UPF deletions are flagged as profile deletes for the service.
                if (ddlCategory.SelectedValue == "UPF")
                {
                    obj.IsProfileDelete = true;
                }
                // The first pass only validates. Any checked DEFAULT or NONE row, or MGT/NMGT in
                // CLS, stops the handler before anything is deleted, so a mixed selection removes
                // nothing.
                for (int j = 0; j < gvCodeTable.Rows.Count; j++)
                {
                    CheckBox chkActive = (CheckBox)gvCodeTable.Rows[j].Cells[0].FindControl("cbSelectAll_item");
                    if (chkActive.Checked)
                    {
                        anySelected = true;
                        // Values[1] is taken as the code and, in the second pass, Values[0] as the
                        // ID, so the order of DataKeyNames matters.
                        obj.CODE = gvCodeTable.DataKeys[j].Values[1].ToString().ToUpper().Trim();
                        if (obj.CODE == "DEFAULT")
                        {
                            JqueryMsgBox(Page, false, "DEFAULT PROFILE code can not DELETE.", "CODE SETUP");
                            return;
                        }
                        if (obj.CODE == "NONE")
                        {
                            JqueryMsgBox(Page, false, obj.CODE + " code cannot DELETE.", "CODE SETUP");
                            return;
                        }
                        if ((obj.CODE == "NMGT" || obj.CODE == "MGT") && obj.Category.Code == "CLS")
                        {
                            JqueryMsgBox(Page, false, obj.CODE + " code cannot DELETE.", "CODE SETUP");
                            return;
                        }
                    }
                }
                // With no rows checked, a prompt is shown and no service call is made.
                if (!anySelected)
                {
                    MsgBox.MsgPrompt(Page, "Please check at least one.");
                    return;
                }
                // The second pass reuses one Code object, overwriting CODE and ID for each checked
                // row before each Delete call.
                for (int j = 0; j < gvCodeTable.Rows.Count; j++)
                {
                    CheckBox chkActive = (CheckBox)gvCodeTable.Rows[j].Cells[0].FindControl("cbSelectAll_item");
                    if (chkActive.Checked)
                    {
                        obj.CODE = gvCodeTable.DataKeys[j].Values[1].ToString().ToUpper().Trim();
                        obj.ID = Convert.ToInt32(gvCodeTable.DataKeys[j].Values[0]);
                        request.Delete(obj, accesstoken);
                    }
                }

                JqueryMsgBox(Page, true, MsgBoxMessageType.Delete, "Code Setup", false);
                // Clearing the selected index before rebinding keeps no row highlighted after the
                // delete.
                gvCodeTable.SelectedIndex = -1;
                LoadAndDataBind(obj, "D");

                UserAccess();
            }
            catch (Exception ex)
            {
                MsgBox.MsgPrompt(Page, ex.Message);
            }
        }

        /// <summary>
        /// Reloads the grid for the newly chosen category. Posted dropdown values are applied
        /// before Load, so Page_Load has already run HideCategoryColumn and set the code length for
        /// this category.
        /// </summary>
        protected void ddlCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            Code obj = new Code();
            obj.Category.Code = ddlCategory.SelectedValue;
            // The select column is hidden again because its visibility is part of the grid state
            // being rebuilt for the new category.
            HideSelectColumn();
            LoadAndDataBind(obj, "D");

            UserAccess();
        }

        /// <summary>
        /// Runs once per row while the grid binds. It wires client scripts onto the select buttons
        /// and the header box, and fills the company dropdown for one CST case.
        /// </summary>
        protected void gvCodeTable_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // In CodeType mode each data row's imgSelectToDDL button is given a client-only
            // handler; outside that mode the buttons keep their server behaviour.
            if (Request.QueryString["CodeType"] != null)
            {
                if (e.Row.RowType == DataControlRowType.DataRow)
                {
                    ///--------Work With GridView In UpdatePanel------\\
                    Button imgSelect = (Button)e.Row.FindControl("imgSelectToDDL");
                    // The click calls the client GetValue with the JavaScript-encoded category and
                    // code and returns false, so this button never posts back.
                    string valuecode = Convert.ToString(((DataKey)gvCodeTable.DataKeys[e.Row.RowIndex]).Values["CODE"].ToString().Trim());
                    string js = "GetValue('" + HttpUtility.JavaScriptStringEncode(ddlCategory.SelectedValue.Trim()) + "','" + HttpUtility.JavaScriptStringEncode(valuecode) + "'); return false;";
                    imgSelect.Attributes.Add("onclick", js);
                }
            }

            // The header select-all box calls the client SelectAll with its own rendered ID.
            if (e.Row.RowType == DataControlRowType.Header)
            {
                //Check Box at gridview header
                ((CheckBox)e.Row.FindControl("cbSelectAll")).Attributes.Add("onclick", "javascript:SelectAll('" + ((CheckBox)e.Row.FindControl("cbSelectAll")).ClientID + "')");
            }

            // Each data row's ddlCompany is filled through LoadCompany. Only the first row in a
            // request calls the service, because LoadCompany caches the table in Session for the
            // rest of the request.
            if (ddlCategory.SelectedValue == "CST" && EPayrollSession.Customize_Company == "GARVILIO")
            {
                if (e.Row.RowType == DataControlRowType.DataRow)
                {
                    DropDownList dd = e.Row.Cells[2].FindControl("ddlCompany") as DropDownList;
                    if (dd != null)
                    {
                        LoadCompany(dd);
                    }
                }
            }

        }



        /// <summary>
        /// Bulk save: for every grid row it builds a Code from the active box and whichever mapping
        /// controls apply to the current category and Customize_Company. It sets Is* flags that
        /// tell the service which fields to update, then sends the whole list in one
        /// UpdateWithListObj call. Any early return inside the loop means no row is saved.
        /// </summary>
        protected void btnIsActivate_Click(object sender, EventArgs e)
        {

            #region Get Shown Column
            ESETUP0DAL eSetup = new ESETUP0DAL();
            base.OpenDB();
            // The same code_mapcode list as HideCategoryColumn and AddColumnBinding, read with its
            // own open and close of the connection.
            string mapcode = eSetup.GetValueByParameterAndCategory("ePayroll", "code_mapcode", DbConn).ToUpper().Trim();
            base.CloseDB();

            char[] delimiterChars = { ',' };
            string[] s = mapcode.Split(delimiterChars);
            List<string> lstshowncolumn = new List<string>((s));
            #endregion

            var request = new Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient();
            List<Code> lst = new List<Code>();
            Code obj;

            try
            {
                // Values are read back from the controls AddColumnBinding filled. Later blocks can
                // overwrite MAPCODE, CODE or IsUpdateSal set by earlier ones, so block order
                // decides what is sent.
                for (int i = 0; i < gvCodeTable.Rows.Count; i++)
                {
                    obj = new Code();

                    obj.CustomizedCompany = EPayrollSession.Customize_Company;

                    CheckBox chkIsActive = (CheckBox)gvCodeTable.Rows[i].FindControl("chkIsActive");
                    CheckBox chkIsCrossMonth = (CheckBox)gvCodeTable.Rows[i].FindControl("chkCrossMonth");
                    DropDownList ddlPayGroup = (DropDownList)gvCodeTable.Rows[i].FindControl("ddlPayGroup");
                    TextBox txtMinSalary = (TextBox)gvCodeTable.Rows[i].FindControl("txtMinSalary");
                    TextBox txtMaxSalary = (TextBox)gvCodeTable.Rows[i].FindControl("txtMaxSalary");
                    DropDownList ddlTier = (DropDownList)gvCodeTable.Rows[i].FindControl("ddlTier");
                    DropDownList ddlSunsetTier = (DropDownList)gvCodeTable.Rows[i].FindControl("ddlSunsetTier");
                    DropDownList ddlESSMapCode = (DropDownList)gvCodeTable.Rows[i].FindControl("ddlESSMapCode");

                    obj.Period.Value = LoginSession.Period;
                    obj.Cycle.Code = LoginSession.Cycle;
                    obj.Category.Code = ddlCategory.SelectedValue;
                    if (chkIsActive.Checked)
                    {
                        //active
                        obj.IsActive = 1;
                    }
                    else
                    { //not active
                        obj.IsActive = 0;
                        // Deactivating the NONE code stops the whole save with a warning before
                        // the service is called, so no row is updated.
                        if (((DataKey)gvCodeTable.DataKeys[i]).Values["CODE"].ToString().Trim().ToUpper() == "NONE")
                        {
                            MsgBoxPayroll(Page, MessageIcon.Warning, "None, cannot be deactivate.", false);
                            return;
                        }
                    }

                    // MVC % for CHEERS
                    if (EPayrollSession.Customize_Company == "CHEERS")
                    {
                        if(ddlCategory.SelectedValue.ToUpper().Trim() == "TEN")
                        {
                             TextBox txtMVC = (TextBox)gvCodeTable.Rows[i].FindControl("txtMVC");

                            // Validate MVC %
                             if (string.IsNullOrEmpty(txtMVC.Text.Trim()))
                             {
                                 // A blank MVC box is treated as 0.
                                 txtMVC.Text = "0";
                             }
                             // The range 0 to 100 is inclusive: 100 passes and 120 stops the save
                             // with a warning. A non-numeric value makes double.Parse throw.
                             if (double.Parse(txtMVC.Text) < 0 || double.Parse(txtMVC.Text) > 100)
                             {
                                 MsgBoxPayroll(Page, MessageIcon.Warning, "The MVC % must between 0 to 100.", false);
                                 return; 
                             }

                            obj.MVC = double.Parse(txtMVC.Text);
                        }
                    }

                    //Update Time keeper for BMWL
                    if (EPayrollSession.Customize_Company == "BMWL")
                    {
                        CheckBox chkTimeKeeper = (CheckBox)gvCodeTable.Rows[i].FindControl("chkIsTimeKeeperRequired");
                        // The time-keeper flag is sent as 1 or 0 for every category under this
                        // Customize_Company value.
                        obj.TimeKeeper = chkTimeKeeper.Checked ? 1 : 0;
                    }
                    //TORMENEX Payroll
                    if (EPayrollSession.Payroll_Custom_TORMENEX == "1")
                    {
                        // For CAT under Payroll_Custom_TORMENEX, the paygroup and cross-month flag
                        // are always sent, with a blank paygroup when the row showed none.
                        if (ddlCategory.SelectedValue.ToUpper().Trim() == "CAT")
                        {
                            // Update Paygroup
                            obj.IsUpdatePaygroup = true;

                            if (chkIsCrossMonth.Checked)
                            {
                                obj.IS_XMONTH = true;
                            }
                            else
                            {
                                obj.IS_XMONTH = false;
                            }

                            obj.PAYGROUP = ddlPayGroup.SelectedValue;
                        }

                    }
                    //======= Code Mapping combine with SAL and JOB
                    if (ddlCategory.SelectedValue.ToUpper().Trim() == "SAL" || ddlCategory.SelectedValue.ToUpper().Trim() == "JOB")
                    {
                        // SAL and JOB send both bounds. Blank boxes become "0" first, and
                        // formatted text such as "1,500.00" parses to 1500.
                        obj.IsUpdateSal = true;

                        if (string.IsNullOrEmpty(txtMaxSalary.Text.Trim()))
                        {
                            txtMaxSalary.Text = "0";
                        }
                        if (string.IsNullOrEmpty(txtMinSalary.Text.Trim()))
                        {
                            txtMinSalary.Text = "0";
                        }
                        obj.MAXSAL = Convert.ToDouble(txtMaxSalary.Text);
                        obj.MINSAL = Convert.ToDouble(txtMinSalary.Text);
                    }

                    //ESS
                    if (ddlCategory.SelectedValue.ToUpper().Trim() == "ESS" && isESSMapping)
                    {
                        // ESS mapping sends the row's code and the chosen ddlESSMapCode value; it
                        // needs both the ESS category and isESSMapping, as on load.
                        obj.IsUpdateMapCodeESS = true;
                        obj.CODE = ((DataKey)gvCodeTable.DataKeys[i]).Values["CODE"].ToString().Trim();
                        obj.MAPCODE = ddlESSMapCode.SelectedValue;

                    }

                    #region Column BranchProfit & GLMapping condition for customize Solrevel
                    if (EPayrollSession.Payroll_Custom_Solrevel == "1" && ddlCategory.SelectedValue.ToUpper().Trim() == "DEP")
                    {
                        obj.IsUpdateSal = true;

                        TextBox txtBranchProfit = (TextBox)gvCodeTable.Rows[i].FindControl("txtBranchProfit");

                        if (string.IsNullOrEmpty(txtBranchProfit.Text.Trim()))
                        {
                            txtBranchProfit.Text = "0";
                        }

                        TextBox txtGlMapping = (TextBox)gvCodeTable.Rows[i].FindControl("txtGlMapping");

                        // A blank branch-profit box is treated as 0; the GL text goes into
                        // MAPCODE.
                        obj.MAXSAL = Convert.ToDouble(txtBranchProfit.Text);
                        obj.MAPCODE = txtGlMapping.Text.Trim();

                    }
                    #endregion
                    if ((EPayrollSession.Customize_Company == "IXDELIO" || EPayrollSession.Customize_Company == "IXDELIO2") && ddlCategory.SelectedValue.ToUpper().Trim() == "DEP")
                    {
                        TextBox txtMapCode = (TextBox)gvCodeTable.Rows[i].FindControl("txtMapCode");
                        obj.MAPCODE = txtMapCode.Text.Trim();
                        obj.CODE = ((DataKey)gvCodeTable.DataKeys[i]).Values["CODE"].ToString().Trim();
                    }
                    if (EPayrollSession.Customize_Company == "ELNOTRO" && ddlCategory.SelectedValue.ToUpper().Trim() == "CAT")
                    {

                        TextBox txtMapCode = (TextBox)gvCodeTable.Rows[i].FindControl("txtMapCode");
                        double mapcodeValue = 0;
                        if (txtMapCode.Text.Trim() == string.Empty)
                            txtMapCode.Text = "0";
                        if (txtMapCode.Text.Trim() != string.Empty)
                        {
                            // The map code is normalised to a number: blank becomes "0", "07"
                            // becomes "7", and text that does not parse becomes "0" because
                            // TryParse leaves the value at 0.
                            double.TryParse(txtMapCode.Text, out mapcodeValue);
                            txtMapCode.Text = mapcodeValue.ToString();
                        }
                        obj.MAPCODE = txtMapCode.Text.Trim();
                        obj.CODE = ((DataKey)gvCodeTable.DataKeys[i]).Values["CODE"].ToString().Trim();
                    }

                    // Profit Center
                    if (EPayrollSession.Customize_Company == "RES" && ddlCategory.SelectedValue.ToUpper().Trim() == "SEC")
                    {
                        TextBox txtProfitCenter = (TextBox)gvCodeTable.Rows[i].FindControl("txtProfitCenter");
                        // Profit center is sent through MAPFIELD for SEC with this
                        // Customize_Company value.
                        obj.MAPFIELD = txtProfitCenter.Text.Trim();
                    }

                    //IXDELIO2 Profit Center and GL Mapping for CST
                    if (EPayrollSession.Customize_Company == "IXDELIO2" && ddlCategory.SelectedValue.ToUpper().Trim() == "CST")
                    {
                        TextBox txtProfitCenter = (TextBox)gvCodeTable.Rows[i].FindControl("txtProfitCenter");
                        obj.MAPFIELD = txtProfitCenter.Text.Trim();
                        TextBox txtMapCode = (TextBox)gvCodeTable.Rows[i].FindControl("txtMapCode");
                        obj.MAPCODE = txtMapCode.Text.Trim();
                        obj.CODE = ((DataKey)gvCodeTable.DataKeys[i]).Values["CODE"].ToString().Trim();
                    }


                    #region condition BS Customization
                    if (EPayrollSession.Customize_Company == "BS" && ddlCategory.SelectedValue.ToUpper().Trim() == "CST")
                    {
                        obj.IsUpdateSal = true;

                        TextBox txtMapCode = (TextBox)gvCodeTable.Rows[i].FindControl("txtMapCode");

                        obj.MAPCODE = txtMapCode.Text.Trim();

                    }
                    #endregion

                    #region Column for customize INDO | NationalityMapping
                    if (EPayrollSession.Country == "INDONESIA" && ddlCategory.SelectedValue.ToUpper().Trim() == "NAT")
                    {
                        obj.IsUpdateSal = true;
                        TextBox cpf = (TextBox)gvCodeTable.Rows[i].FindControl("txtMapCode");

                        obj.MAPCODE = cpf.Text.Trim();
                    }
                    #endregion
                    //== Company Mapping======
                    if ((ddlCategory.SelectedValue == "CST" && EPayrollSession.Customize_Company == "GARVILIO"))
                    {
                        // The company mapping is flagged separately so the service updates
                        // COMPANY_CODE from ddlCompany's selection.
                        obj.IsUpdateWithCompanyCode = true;
                        DropDownList ddlCompany = (DropDownList)gvCodeTable.Rows[i].FindControl("ddlCompany");
                        obj.COMPANY_CODE = ddlCompany.SelectedValue;
                    }

                    // The row ID comes from the grid's data keys, never from editable text.
                    obj.ID = Convert.ToInt32(((DataKey)gvCodeTable.DataKeys[i]).Values["ID"]);

                    #region condition LORREVEX Customization
                    if (EPayrollSession.Customize_Company == "LORREVEX")
                    {
                        if (ddlCategory.SelectedValue == "DEP")
                        {

                            // For DEP with this Customize_Company value, both tiers go into
                            // MAPCODE and MAPFIELD, and the text of the box titled EMAIL goes into
                            // Email.
                            obj.IsUpdateLORREVEXTier = true;
                            obj.MAPCODE = ddlTier.SelectedValue;
                            obj.MAPFIELD = ddlSunsetTier.SelectedValue;
                            TextBox txtMapCode = (TextBox)gvCodeTable.Rows[i].FindControl("txtMapCode");
                            obj.Email = txtMapCode.Text.Trim();

                            TextBox txtDepRptPwd = (TextBox)gvCodeTable.Rows[i].FindControl("txtDepRptPwd");
                            if (!string.IsNullOrEmpty(txtDepRptPwd.Text.Trim()))
                            {
                                string depaate = txtDepRptPwd.Text.Trim();
                                // A non-blank password is encrypted before sending, matching the
                                // decryption in AddColumnBinding. A blank box leaves DepRptPwd
                                // unset on the object.
                                string depaate1 = EncryptUtil.AesEncrypt(depaate);
                                obj.DepRptPwd = depaate1;
                            }


                        }
                    }

                    // When an OCU code is deactivated under this Customize_Company value, its CODE
                    // is added to the object.
                    if (EPayrollSession.Customize_Company == "LORREVEX" && obj.Category.Code == "OCU" && obj.IsActive == 0)
                    {
                        obj.CODE = ((DataKey)gvCodeTable.DataKeys[i]).Values["CODE"].ToString().Trim();
                    }

                    #endregion

                    #region condition Multi Currency Customization
                    if (EPayrollSession.sMultiCurrency == "MULTI" && ddlCategory.SelectedValue == "CTY")
                    {
                        TextBox txtCountryCode = (TextBox)gvCodeTable.Rows[i].FindControl("txtCountryCode");

                        obj.IsUpdateMapCode = true;
                        obj.CODE = ((DataKey)gvCodeTable.DataKeys[i]).Values["CODE"].ToString().Trim();
                        // The country code is sent untrimmed together with the category as CAT.
                        obj.MAPCODE = txtCountryCode.Text;
                        obj.CAT = ddlCategory.SelectedValue;

                    }
                    #endregion

                    if (EPayrollSession.Customize_Company == "APBS" && ddlCategory.SelectedValue.ToUpper().Trim() == "CAT")
                    {
                        TextBox txtMapCode = (TextBox)gvCodeTable.Rows[i].FindControl("txtMapCode");
                        obj.MAPCODE = txtMapCode.Text.Trim();
                    }

                    // For DEP or CST with this Customize_Company value, txtMapCode goes into
                    // MAPCODE without setting IsUpdateSal here.
                    if (EPayrollSession.Customize_Company == "RENROVIO" && (ddlCategory.SelectedValue.ToUpper().Trim() == "DEP" || ddlCategory.SelectedValue.ToUpper().Trim() == "CST"))
                    {
                        TextBox txtMapCode = (TextBox)gvCodeTable.Rows[i].FindControl("txtMapCode");
                        obj.MAPCODE = txtMapCode.Text.Trim();
                    }

                    #region Column Code Mapping for Customize ITSO
                    if (EPayrollSession.Customize_Company == "ITSO" && ddlCategory.SelectedValue.ToUpper().Trim() == "JOB")
                    {
                        DropDownList ddlMapCode = (DropDownList)gvCodeTable.Rows[i].FindControl("ddlMapCode");

                        obj.MAPCODE = ddlMapCode.SelectedValue.Trim();
                    }
                    #endregion

                    #region condition code mapping with textbox with pre-set value
                    #region For CHEERS category ('ocu')
                    // chkIsIDAM is stored as "y" when checked and "f" otherwise, matching the "y"
                    // test used on load.
                    if (((EPayrollSession.Customize_Company == "CHEERS"
                        || EPayrollSession.Customize_Company == "FCIDAM"
                        ) && ddlCategory.SelectedValue.ToUpper().Trim() == "OCU")
                    )
                    {
                        CheckBox chkIdam = (CheckBox)gvCodeTable.Rows[i].FindControl("chkIsIDAM");
                        if (chkIdam.Checked)
                            obj.MAPCODE = "y";
                        else
                            obj.MAPCODE = "f";

                    }
                    #endregion
                    #region Update Drop Cents (integer without cents)
                    if (ddlCategory.SelectedValue == "CUR")
                    {
                        obj.IsUpdateSal = true;
                        CheckBox chkDropCent = (CheckBox)gvCodeTable.Rows[i].FindControl("chkDropCent");

                        // CUR always sends IsUpdateSal with MAPCODE "1" or "0" from chkDropCent.
                        obj.MAPCODE = chkDropCent.Checked ? "1" : "0";
                    }
                    #endregion
                    #region Update Maximum Salary for Variable based on Service Point
                    if (ddlCategory.SelectedValue == "CAT" && VariableServicePoint == "1")
                    {
                        obj.IsUpdateSal = true;

                        if (string.IsNullOrEmpty(txtMaxSalary.Text.Trim()))
                        {
                            txtMaxSalary.Text = "0";
                        }
                        obj.MAXSAL = Convert.ToDouble(txtMaxSalary.Text);
                        // Same fixed negative MINSAL as LoadAndDataBind uses for this case; only
                        // MAXSAL comes from the box.
                        obj.MINSAL = -1 * 8062022;                      
                    }
                    #endregion

                    #region Update Maximum Salary
                    if (ddlCategory.SelectedValue == "JOB" && EPayrollSession.Customize_Company == "STE")
                    {
                        obj.IsUpdateSal = true;

                        if (string.IsNullOrEmpty(txtMaxSalary.Text.Trim()))
                        {
                            txtMaxSalary.Text = "0";
                        }
                        obj.MAXSAL = Convert.ToDouble(txtMaxSalary.Text);
                    }
                    #endregion

                    #region Shown Column
                    // Same combination list as HideCategoryColumn and AddColumnBinding. For two
                    // Customize_Company values, and for one value with DEP, IsUpdateSal is
                    // switched off and IsUpdateTwoMapCode on, so the second map code is saved as
                    // well.
                    if ((ddlCategory.SelectedValue == "CST" && Array.Exists(new string[] { "RENROVIO", "TELTEBEX", "GHOTEL", "YORK", "COND", "HIP", "MELRARA", "SABRE", "RES", "NIPPON", "GARVOVAN", "APBS", "CBTL_S", "SCC", "TLM", "KDF", "SAS", "CYVEFEN", "GEPL", "AESEN", "CYBENIX" },
                                                                       element => EPayrollSession.Customize_Company == element))
                        || (ddlCategory.SelectedValue == "DEP" && Array.Exists(new string[] { "RENROVIO", "ST", "RES", "SYLABEX", "PANDORA", "CYVEFEN", "GEPL" },
                                                                        element => EPayrollSession.Customize_Company == element))
                        || (ddlCategory.SelectedValue == "CAT" && Array.Exists(new string[] { "MELRARA", "RES" }, element => EPayrollSession.Customize_Company == element))
                        || (ddlCategory.SelectedValue == "DIV" && Array.Exists(new string[] { "DMES", "BRAVARO", "TLM" }, element => EPayrollSession.Customize_Company == element))
                        || (ddlCategory.SelectedValue == "SEC" && EPayrollSession.Customize_Company == "DMES")  )
                    {
                        // For one Customize_Company value, IsUpdateSal and the 12-character limit
                        // are skipped; MAPCODE is still sent.
                        if (EPayrollSession.Customize_Company != "RENROVIO") obj.IsUpdateSal = true;

                        TextBox txtMapCode = (TextBox)gvCodeTable.Rows[i].FindControl("txtMapCode");
                        if (EPayrollSession.Customize_Company != "RENROVIO")
                            txtMapCode.MaxLength = 12;

                        obj.MAPCODE = txtMapCode.Text.Trim();

                        if (EPayrollSession.Customize_Company == "SABRE" || EPayrollSession.Customize_Company == "PANDORA")
                        {
                            obj.IsUpdateSal = false;
                            obj.IsUpdateTwoMapCode = true;
                            TextBox txtMapCode2 = (TextBox)gvCodeTable.Rows[i].FindControl("txtMapCode2");
                            txtMapCode2.MaxLength = 12;

                            obj.MAPCODE2 = txtMapCode2.Text.Trim();
                        }
                        else if (EPayrollSession.Customize_Company == "GEPL" && ddlCategory.SelectedValue == "DEP")
                        {
                            obj.IsUpdateSal = false;
                            obj.IsUpdateTwoMapCode = true;
                            TextBox txtMapCode2 = (TextBox)gvCodeTable.Rows[i].FindControl("txtMapCode2");
                            txtMapCode2.MaxLength = 100; //Extend to 100 chars

                            obj.MAPCODE2 = txtMapCode2.Text.Trim();
                        }
                    }
                    #endregion
                    #region Code Mapping
                    if (lstshowncolumn.Count > 0 && lstshowncolumn.Contains(ddlCategory.SelectedValue.ToUpper().Trim()))
                    {
                        TextBox txtMapCode = (TextBox)gvCodeTable.Rows[i].FindControl("txtMapCode");
                        obj.MAPCODE = txtMapCode.Text.Trim();
                        obj.CODE = ((DataKey)gvCodeTable.DataKeys[i]).Values["CODE"].ToString().Trim();
                        // code_Mapcode receives the number of entries in the setting. Because an
                        // empty setting still splits into one entry, it is at least 1 whenever
                        // this block runs.
                        obj.code_Mapcode = lstshowncolumn.Count; //if mapping code count =0, mapping code will hide.
                    }
                    #endregion

                    if (EPayrollSession.Customize_Company == "GALDALOR" && ddlCategory.SelectedValue == "CST")
                    {
                        CheckBox chkSelect = (CheckBox)gvCodeTable.Rows[i].FindControl("chkSelect");
                        obj.CODE = ((DataKey)gvCodeTable.DataKeys[i]).Values["CODE"].ToString().Trim();
                        obj.Selected = chkSelect.Checked ? "1" : "0";
                    }   //end if Selected
                    #endregion

                    // Every row is added, including rows whose controls did not change.
                    lst.Add(obj);
                }

                // One call carries every row, so the service receives the complete set or nothing
                // when the loop returned early.
                request.UpdateWithListObj(lst, accesstoken);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // Rebinds from a fresh Code so the grid shows the saved values, then shows the save
            // message.
            obj = new Code();
            obj.Category.Code = ddlCategory.SelectedValue;
            LoadAndDataBind(obj, "D");
            JqueryMsgBox(Page, true, MsgBoxMessageType.Save, "Code Setup");
        }

        private void AuditTrailInsert()
        {
        }

        private void AuditTrailUpdate()
        {
        }

        private void AuditTrailUpdate2(bool isactive, bool xmonth, string paygroup, string maxsal, string minsal, string id, string code)
        {
        }

        private void AuditTrailDelete(string code)
        {
        }

        /// <summary>
        /// Re-applies column visibility for the current mode, then reloads sorted by description.
        /// </summary>
        protected void ddlSortBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            Code obj = new Code();
            obj.Category.Code = ddlCategory.SelectedValue;


            if (Request.QueryString["CodeType"] != null)
            {
                ddlCategory.Enabled = false;

                HideCategoryColumn();
            }
            else
            {
                ddlCategory.Enabled = true;
                HideCategoryColumn();
                HideSelectColumn();
            }
            // The grid is rebound after the visibility changes so header titles set on the header
            // row are rebuilt from the column definitions.
            LoadAndDataBind(obj, "D");

            UserAccess();
        }

        /// <summary>
        /// Reloads with the radio list's value as the sort key: "A" sorts by ISACTIVE, "D" by DESC,
        /// and anything else by CODE.
        /// </summary>
        protected void rdoListSort_SelectedIndexChanged(object sender, EventArgs e)
        {
            Code obj = new Code();
            obj.Category.Code = ddlCategory.SelectedValue;
            HideSelectColumn();
            // The raw SelectedValue is passed through, so the radio list's item values decide the
            // sort column.
            LoadAndDataBind(obj, rdoListSort.SelectedValue);

            UserAccess();
        }
        #endregion
    }
}
