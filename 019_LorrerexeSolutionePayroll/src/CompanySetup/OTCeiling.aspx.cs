/*
 * Maintains overtime ceiling records in a grid with an edit form, plus one separate set of ceiling
 * values for the selected profile. Page_Load reloads the access token and the formula flag on
 * every request. On first load it fills the dropdowns, binds every record into gvOTCeiling and
 * copies the first row into the edit fields through BindRow. Save and delete call the PayPara1
 * service and then rebuild the grid with GetAllOTCeilingCode. The profile dropdown drives
 * GetPaypara1ByProfileCode, and its value is kept in Session["profileCode"] between visits.
 * Page_PreRender applies the user's rights last, after the event handlers have rebuilt the grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Services;
using System.Web.Script.Serialization;
using System.Web.Script.Services;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.PayPara1Service;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.CompanyMiscParameterService;
using Lorrerex.eSolution.Class;
using System.Web.Configuration;
using System.Data.SqlClient;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.CompanySetup
{
    public partial class N_OTCeiling : EPayrollBasePage
    {
        string sYear = string.Empty;
        DataTable dt = null;
        DataView dv = null;
        DataRow dr = null;
        int id = 0;
        string profileCode = string.Empty;
        string epayrollUserID = string.Empty;
        string sCycle = string.Empty;
        string sPeriod = string.Empty;
        string userID = string.Empty;
        /// <summary>
        /// Assigned at the start of every Page_Load, because page fields do not survive between
        /// postbacks; every instance method that calls a service relies on this assignment having
        /// run first.
        /// </summary>
        BO.AccessToken accesstoken;
        /// <summary>
        /// Only the exact value "1" turns the formula feature on; any other value hides the formula
        /// row and grid column, and makes a save store an empty formula.
        /// </summary>
        public string UseOTFormula = "";
        /// <summary>
        /// Defaults to "2" on each request and is overwritten only while GetAllOTCeilingCode runs,
        /// so RoundingFixRate sees the loaded value only during that method's grid binding.
        /// </summary>
        public string RoundingDecimal = "2";

        protected void Page_Load(object sender, EventArgs e)
        {
            HtmlAnchor lnkNewMenu = (HtmlAnchor)Master.FindControl("node_4001030_400014");
            lnkNewMenu.Attributes.Add("class", "nav-link active");

            accesstoken = GetAccessToken();

            BaseAdapter adapter = new BaseAdapter();
            UseOTFormula = adapter.LoadSetupParam("apply_ot_formula", "ePayroll");
            // Runs on every request and not only the first, because a control's Visible setting
            // made in code here must be applied again on each postback.
            if (UseOTFormula != "1") trOtFormula.Visible = false;

            if (!IsPostBack)
            {
                hfID.Value = "";
                gvOTCeiling.DataSource = null;
                gvOTCeiling.DataBind();
                // The codes must be bound before GetAllOTCeilingCode calls BindRow; binding them
                // later would replace ddlCode's items and lose the selection BindRow makes.
                DropdownBind();
                GetAllOTCeilingCode();
                btnSave.Attributes.Add("style", "display:none");
                btnCancel.Attributes.Add("style", "display:none");
                btnAddNew.Attributes.Add("style", "display:block");
                // The profile list is bound before a value is picked from session, so that value
                // can be selected from the loaded items.
                ProfileCodeDataBind();
                if (Session["profileCode"] != null)
                {
                    profileCode = Session["profileCode"].ToString().Trim();
                }
                else
                {
                    profileCode = ddlProfileCode.SelectedValue.Trim();
                }
                ddlProfileCode.SelectedValue = profileCode;

                GetPaypara1ByProfileCode();


            }
            // Runs after the first-load block and on every postback, so the session always holds
            // the profile now shown in the dropdown.
            profileCode = ddlProfileCode.SelectedValue.Trim();
            Session["profileCode"] = profileCode;


            LoadValidationDialog(350, false);
            JqueryAlertBox(Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Info, "ValidationChecking");
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
            // Unload comes after the event handlers, so a profile changed during this postback is
            // still the one stored for the next visit.
            Session["profileCode"] = ddlProfileCode.SelectedValue.Trim();
        }

        protected void Page_PreRender(object sender, EventArgs e)
        {
            // PreRender follows the click handlers, so the visibility rules also reach grid rows
            // rebuilt by a save or delete.
            UserAccess();
        }

        private void ProfileCodeDataBind()
        {
            PayPara1BALClient payParaBAL = new PayPara1BALClient();
            try
            {
                List<BO.Profile> profile = payParaBAL.LoadProfile(accesstoken);
                ddlProfileCode.DataSource = profile;
                ddlProfileCode.DataBind();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void DropdownBind()
        {
            BO.Code code = new BO.Code();
            code.IsActive = 1;


            // Only active codes of this category are offered; BindRow adds a record's code back to
            // the list when that code is missing from it.
            code.Category.Code = "CLS";
            LoadCodeAndBindDropDown(code, ddlCode);
        }

        /// <summary>
        /// Loads one record by ID and copies its values into the edit form. hfID and hfCODE keep
        /// the record ID and its original code, which btnSave_Click reads to decide between insert
        /// and update and whether to check for duplicates.
        /// </summary>
        protected void BindRow(int ID)
        {
            List<BO.OTCeiling> otceilingList = new List<BO.OTCeiling>();
            ArrayList arrayOT = new ArrayList();

            OTCeiling otceiling = new OTCeiling();

            try
            {
                Lorrerex.eSolution.ePayroll.BO.AccessToken token = GetAccessToken();
                PayPara1BALClient pBAL = new PayPara1BALClient();

                otceiling.ID = ID;
                otceiling.IsFormulaUse = UseOTFormula;
                otceilingList = pBAL.LoadAllOTCeiling(otceiling, token);

                hfID.Value = ID.ToString();
                // A saved code can be missing from the list, for example once it is no longer
                // active; adding it first lets the next line select it.
                if (ddlCode.Items.FindByValue(otceilingList[0].CODE) == null) ddlCode.Items.Add(new ListItem(otceilingList[0].CODE, otceilingList[0].CODE));
                ddlCode.SelectedValue = otceilingList[0].CODE;
                hfCODE.Value = otceilingList[0].CODE;
                ddlOTCeiling.SelectedValue = otceilingList[0].OT_CEILING_BASIC;
                txtCeilingMax.Text = otceilingList[0].OT_CEILING_MAX.ToString();
                txtCeilingMin.Text = otceilingList[0].OT_CEILING_MIN.ToString();
                txtFixRate.Text = otceilingList[0].FIXRATE.ToString();
                txtMaxBasicSalary.Text = otceilingList[0].SALARY.ToString();
                // Falls back to the blank entry when the stored formula is not in the list,
                // instead of selecting a value that does not exist.
                if (UseOTFormula == "1") ddlOTFormuala.SelectedValue = ddlOTFormuala.Items.FindByValue(otceilingList[0].OT_FORMULA) != null ? otceilingList[0].OT_FORMULA : "";

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Binds codes from the service by column position: column 0 is treated as the code and
        /// column 1 as the description, whatever their names are.
        /// </summary>
        private void LoadCodeAndBindDropDown(BO.Code code, DropDownList ddl)
        {
            CodeBALClient codeBAL = new CodeBALClient();

            DataTable dt = codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0];


            if (dt.Rows.Count > 0)
            {
                DataColumn col = dt.Columns.Add("DESC_CODE");
                // Builds a computed display column, so a row with code "A1" and description
                // "Alpha" shows as "Alpha [A1]".
                col.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                // The sort is set on DefaultView, which is the view a DataTable binds through, so
                // the list appears in description order.
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";

                ddl.DataSource = dt;
                ddl.DataBind();
            }
            // The blank first entry is added even when no rows came back, so the list always
            // offers an empty choice.
            ddl.Items.Insert(0, new ListItem("", ""));

        }


        /// <summary>
        /// Formats a value for grid display. Zero becomes an empty string, and only 2 or 6 decimal
        /// places are supported: with "2", 1234.5 gives "1,234.50" (the group separator depends on
        /// culture), while any other setting such as "4" returns "".
        /// </summary>
        public string RoundingFixRate(object value)
        {
            int decm = (RoundingDecimal == string.Empty || RoundingDecimal =="0") ? 0 : Convert.ToInt16(RoundingDecimal);
            if (Convert.ToDouble(value) == 0)
            {
                return string.Empty;
            }
            else
            {
                if (decm==6)
                {
                    return string.Format("{0:n6}", value, 6);
                }
                else if (decm==2)
                {
                    return string.Format("{0:n2}", value, 2);
                }
                else
                {
                    return "";
                }
            }

        }


        protected void GetAllOTCeilingCode()
        {
            PayPara1BALClient pBAL = new PayPara1BALClient();
            List<BO.OTCeiling> otceilingList = new List<BO.OTCeiling>();

            OTCeiling otceiling = new OTCeiling();
            otceiling.ID = 0;
            otceiling.IsFormulaUse = UseOTFormula;

            otceilingList = pBAL.LoadAllOTCeiling(otceiling, accesstoken);
            // Set before the grid binds, so rows formatted through RoundingFixRate use the decimal
            // places returned with the first record.
            if (otceilingList.Count>0) RoundingDecimal = otceilingList[0].DecimalPlace;

            DataTable dtPayParameter = otceilingList.ToTable();

            if (dtPayParameter != null)
            {
                gvOTCeiling.DataSource = dtPayParameter;
                gvOTCeiling.DataBind();
            }
            if (UseOTFormula != "1")
            {
                // The column is hidden by position, so this index has to follow the column order
                // in the page markup.
                gvOTCeiling.Columns[8].Visible = false;
            }

            // After a rebuild the form shows the first grid row; when the grid is empty the edit
            // fields keep their previous contents.
            if (gvOTCeiling.Rows.Count > 0)
            {
                int ID = Convert.ToInt32(gvOTCeiling.DataKeys[0].Values["ID"]);
                BindRow(ID);
            }
        }

        /// <summary>
        /// Saves the edit form. An empty hfID means a new record with ID 0. Any failure from
        /// parsing or from the service is shown in a message box and does not escape the handler.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                OTCeiling otceiling = new OTCeiling();
                otceiling.BCheckDuplicate = false;
                if (hfID.Value == string.Empty)
                {
                    otceiling.BCheckDuplicate = true;
                    otceiling.ID = 0;
                }
                else
                {
                    // Updates are checked for duplicates only when the code changed. The
                    // comparison ignores case and spaces, so editing "abc" when hfCODE holds "ABC
                    // " skips the check.
                    if (hfCODE.Value.Trim().ToUpper() != ddlCode.SelectedValue.Trim().ToUpper())
                    {
                        otceiling.BCheckDuplicate = true;
                    }
                    otceiling.ID = Convert.ToInt32(hfID.Value);
                }
                otceiling.IsFormulaUse = UseOTFormula;
                otceiling.CODE = ddlCode.SelectedValue;
                otceiling.OT_CEILING_BASIC = ddlOTCeiling.SelectedValue;
                otceiling.OT_CEILING_MAX = txtCeilingMax.Text.Trim() == string.Empty ? 0 : Convert.ToDouble(txtCeilingMax.Text);
                otceiling.OT_CEILING_MIN = txtCeilingMin.Text.Trim() == string.Empty ? 0 : Convert.ToDouble(txtCeilingMin.Text);
                otceiling.FIXRATE = txtFixRate.Text.Trim() == string.Empty ? 0 : Convert.ToDouble(txtFixRate.Text);
                otceiling.SALARY = txtMaxBasicSalary.Text.Trim() == string.Empty ? 0 : Convert.ToDouble(txtMaxBasicSalary.Text);
                if (UseOTFormula == "1") otceiling.OT_FORMULA = ddlOTFormuala.SelectedValue; else otceiling.OT_FORMULA = "";
                // Period and cycle are taken from the login session and are not fields on this
                // form.
                otceiling.Period.Value = LoginSession.Period;
                otceiling.Cycle.sCycle = LoginSession.Cycle;

                PayPara1BALClient payBAL = new PayPara1BALClient();

                payBAL.SaveOTCeiling(otceiling, accesstoken);
                MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Success, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MsgBoxMessageType.Save);
                GetAllOTCeilingCode();
                // An edited record is shown again after the save. When ID is still 0 the first
                // grid row is bound instead, because this call never gets the new record's ID.
                if (otceiling.ID>0) BindRow(otceiling.ID); 
                else
                {
                    if (gvOTCeiling.Rows.Count > 0)
                    {
                        int ID = Convert.ToInt32(gvOTCeiling.DataKeys[0].Values["ID"]);
                        BindRow(ID);
                    }
                }
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, ex.Message, false, null);
            }

            // Runs after both success and failure, so the save and cancel buttons are hidden again
            // either way.
            btnSave.Attributes.Add("style", "display:none");
            btnCancel.Attributes.Add("style", "display:none");
        }

        /// <summary>
        /// Static web methods have no page instance, so the token is built here straight from
        /// session values.
        /// </summary>
        protected static BO.AccessToken GetAccessTokenStatic()
        {
            BO.AccessToken accessToken = new BO.AccessToken();
            accessToken.SqlServer = EPayrollSession.SqlServerName;
            accessToken.CompanyKey = Lorrerex.WebUtil.LoginSession.Company;
            accessToken.User.UserID = EPayrollSession.Empno;
            accessToken.IsEncrypt = EPayrollSession.IsEncrypt;
            accessToken.Country = EPayrollSession.Country;
            accessToken.Customize_Company = EPayrollSession.Customize_Company;

            return accessToken;
        }


        /// <summary>
        /// Returns one record as pipe-separated text in a fixed order: ID, code, ceiling basic,
        /// max, min, fix rate, salary, formula. For example, "5|X|B|100|0|0|0|" ends with an empty
        /// formula, because string.Join writes a null element as empty. Client script must split
        /// the text in this same order.
        /// </summary>
        [WebMethod]
        [ScriptMethod]
        public static string GetDataByID(int ID, string FormulaCode)
        {
            List<BO.OTCeiling> otceilingList = new List<BO.OTCeiling>();
            ArrayList arrayOT = new ArrayList();
            OTCeiling otceiling = new OTCeiling();
            try
            {

                Lorrerex.eSolution.ePayroll.BO.AccessToken token = GetAccessTokenStatic();
                PayPara1BALClient pBAL = new PayPara1BALClient();

                otceiling.ID = ID;
                // The caller's FormulaCode takes the place of the page's UseOTFormula, which a
                // static method cannot read.
                otceiling.IsFormulaUse = FormulaCode;
                otceilingList = pBAL.LoadAllOTCeiling(otceiling, token);

                arrayOT.Add(otceilingList[0].ID);
                arrayOT.Add(otceilingList[0].CODE);
                arrayOT.Add(otceilingList[0].OT_CEILING_BASIC);
                arrayOT.Add(otceilingList[0].OT_CEILING_MAX);
                arrayOT.Add(otceilingList[0].OT_CEILING_MIN);
                arrayOT.Add(otceilingList[0].FIXRATE);
                arrayOT.Add(otceilingList[0].SALARY);
                arrayOT.Add(otceilingList[0].OT_FORMULA);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return string.Join("|", arrayOT.ToArray());
        }

        /// <summary>
        /// Deletes the grid row whose button was clicked. It finds the row through the button's
        /// naming container and takes the ID from the grid's data keys.
        /// </summary>
        protected void imgDelete_Click(object sender, EventArgs e)
        {
            Button button = sender as Button;
            GridViewRow row = (GridViewRow)button.NamingContainer;
            PayPara1BALClient payParaBAL = new PayPara1BALClient();
            OTCeiling otceiling = new OTCeiling();
            id = Convert.ToInt32(gvOTCeiling.DataKeys[row.RowIndex].Values["ID"]);
            List<BO.OTCeiling> otceilingList = new List<BO.OTCeiling>();
            try
            {
                otceiling.ID = id;

                // The stored record is reloaded so the delete request carries its full values
                // together with the current period and cycle.
                otceilingList = payParaBAL.LoadAllOTCeiling(otceiling, accesstoken);

                otceiling.CODE = otceilingList[0].CODE;
                otceiling.OT_CEILING_BASIC = otceilingList[0].OT_CEILING_BASIC;
                otceiling.OT_CEILING_MAX = otceilingList[0].OT_CEILING_MAX;
                otceiling.OT_CEILING_MIN = otceilingList[0].OT_CEILING_MIN;
                otceiling.FIXRATE = otceilingList[0].FIXRATE;
                otceiling.SALARY = otceilingList[0].SALARY;
                otceiling.Period.Value = LoginSession.Period;
                otceiling.Cycle.sCycle = LoginSession.Cycle;

                payParaBAL.DeleteOTCeiling(otceiling, accesstoken);
                // Rebuilding the grid also loads the new first row into the edit form.
                GetAllOTCeilingCode();
                MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Success, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MsgBoxMessageType.Delete);

            }
            catch (Exception ex)
            {
                // Errors here are rethrown instead of being shown in a message box as
                // btnSave_Click does.
                throw ex;
            }
        }


        /// <summary>
        /// Applies the rights row with NODE_ID '400014' from the session token. Without a token,
        /// all buttons keep their markup visibility.
        /// </summary>
        private void UserAccess()
        {
            if (Session["EPayrollToken"] != null)
            {
                DataTable dtGroupAccess = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView userRight_dv = new DataView(dtGroupAccess);
                {
                    // Save and add start hidden and are shown only by a matching flag; with no
                    // matching row they stay hidden, while btnOTCeiling is left as it is.
                    btnSave.Visible = false;
                    btnAddNew.Visible = false;
                    userRight_dv.RowFilter = "NODE_ID = '400014'";
                    if (userRight_dv != null && userRight_dv.Count > 0)
                    {
                        // Flags must equal "T" exactly. Save appears when either add or edit is
                        // allowed, so an edit-only user can save but cannot add.
                        if (userRight_dv[0]["ALLOW_ADD"].ToString() == "T")
                        {
                            btnAddNew.Visible = true;
                            btnSave.Visible = true;
                        }
                        if (userRight_dv[0]["ALLOW_EDIT"].ToString() == "T")
                        {
                            btnSave.Visible = true;
                            btnOTCeiling.Visible = true;
                        }
                        else
                        {
                            btnOTCeiling.Visible = false;
                        }

                        // Each row's select and delete buttons are hidden first and then shown one
                        // by one, depending on the edit and delete flags.
                        for (int i = 0; i < gvOTCeiling.Rows.Count; i++)
                        {
                            Button eBtn = (Button)gvOTCeiling.Rows[i].FindControl("imgSelect");
                            Button dBtn = (Button)gvOTCeiling.Rows[i].FindControl("imgDelete");
                            eBtn.Visible = false;
                            dBtn.Visible = false;

                            if (userRight_dv[0]["ALLOW_EDIT"].ToString() == "T")
                                eBtn.Visible = true;
                            if (userRight_dv[0]["ALLOW_DELETE"].ToString() == "T")
                                dBtn.Visible = true;
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Reloads one code dropdown after client script has added a code. hfCodeType picks the
        /// list, and only "CLS" is mapped, to ddlCode.
        /// </summary>
        protected void btnLoadDropdown_Click(object sender, EventArgs e)
        {
            BO.Code code = new BO.Code();
            code.IsActive = 1;
            DropDownList ddl = null;

            code.Category.Code = hfCodeType.Value;

            switch (hfCodeType.Value)
            {
                case "CLS": ddl = ddlCode; break;
                default: break;
            }

            // The current selection is stored only when client script has not already set a value,
            // so that value can be selected again after the rebind.
            if (hfNewSelectedValue.Value == string.Empty)
                hfNewSelectedValue.Value = ddl.SelectedValue;

            LoadCodeAndBindDropDown(code, ddl);
            hfCodeAdd.Value = "";
        }

        /// <summary>
        /// Saves the ceiling values for the selected profile, separately from the per-code records
        /// in the grid.
        /// </summary>
        protected void btnOTCeiling_Click(object sender, EventArgs e)
        {
            SystemSetting paypara1 = new SystemSetting();
            CompanyMiscParameterBALClient misc = new CompanyMiscParameterBALClient();

            paypara1.Profile.Code = ddlProfileCode.SelectedValue;
            paypara1.otceilingbasic = ddlOTCelling.SelectedValue;
            // A blank field is stored as "0"; other text goes through decimal, so "12.50" stays
            // "12.50". This parsing runs before the try block, so only errors from the service
            // call reach the message box.
            paypara1.otceilingmax = txtOTCellingMax.Text.Trim() == string.Empty ? "0" : Convert.ToDecimal(txtOTCellingMax.Text).ToString();
            paypara1.otceilingmin = txtOTCellingMin.Text.Trim() == string.Empty ? "0" : Convert.ToDecimal(txtOTCellingMin.Text).ToString();

            try
            {
                misc.UpdateOTCeilingMY(paypara1, accesstoken);
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Error, ex.Message, false, null);
                return;
            }
            MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Success, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MsgBoxMessageType.Update);
        }

        protected void ddlProfileCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the profile reloads only the profile-level fields; the grid and the edit
            // form are unchanged.
            profileCode = ddlProfileCode.SelectedValue;
            GetPaypara1ByProfileCode();
        }

        private void GetPaypara1ByProfileCode()
        {
            SystemSetting paypara1 = new SystemSetting();
            CompanyMiscParameterBALClient misc = new CompanyMiscParameterBALClient();

            paypara1.Profile.Code = ddlProfileCode.SelectedValue;
            // The setting is passed by ref, so the service can replace the object; the null check
            // below covers that case.
            misc.LoadMiscDataByProflieCode(ref paypara1, accesstoken);

            if (paypara1 != null)
            {

                // A stored basic value that is not in the list selects the empty value instead;
                // min and max are copied into the text boxes exactly as stored.
                if (ddlOTCelling.Items.FindByValue(paypara1.otceilingbasic) != null)
                {
                    ddlOTCelling.SelectedValue = paypara1.otceilingbasic;
                }
                else
                {
                    ddlOTCelling.SelectedValue = string.Empty;
                }

                txtOTCellingMin.Text = paypara1.otceilingmin;
                txtOTCellingMax.Text = paypara1.otceilingmax;
            }
        }
    }
}
