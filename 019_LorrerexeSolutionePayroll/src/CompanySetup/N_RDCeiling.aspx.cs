/*
 * Maintains rest-day ceiling records, each tied to a CLS code, and the per-profile rest-day
 * ceiling setting. On first load it fills the code dropdown, binds all records to the grid, loads
 * the first row into the edit fields, then picks a profile and shows that profile's settings. Save
 * and delete call the PayPara1 service and rebind the grid, with hfID and hfCODE recording which
 * record is being edited. The selected profile code is carried between requests in Session, and
 * PreRender hides buttons according to the user's rights for node 400016.
 */
#region System Libraries
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.ComponentModel;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Security;
using System.Web.Services;
using System.Web.Script;
using System.Web.Script.Serialization;
using System.Web.Script.Services;
using System.Web.Profile;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Data;
using System.Xml.XPath;  
#endregion
#region eSolutionX Libraries
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;
using Lorrerex.Solution.Shared;
using Lorrerex.eSolution.ePayroll.PayPara1Service;
using Lorrerex.eSolution.ePayroll.CompanyMiscParameterService;
using Lorrerex.eSolution.ePayroll.CodeService;
#endregion


namespace Lorrerex.eSolution.ePayroll.CompanySetup
{
    /// <summary>
    /// RDCeiling 
    /// </summary>

    public partial class N_RDCeiling : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        #region AccessToken
        private string sYear = string.Empty;
        private DataTable dt = null;
        private DataView dv = null;
        private DataRow dr = null;
        private int id = 0;
        /// <summary>
        /// Reassigned at the start of every Page_Load, so event handlers and helpers that run later
        /// in the same request can pass it to service calls.
        /// </summary>
        private AccessToken accesstoken;
        private string profileCode = string.Empty;
        private string epayrollUserID = string.Empty;
        private string sCycle = string.Empty;
        private string sPeriod = string.Empty;
        private string userID = string.Empty;
        #endregion

        #region EventHandle
        protected void Page_Load(object sender, EventArgs e)
        {
            // Highlights this page's entry in the master page navigation on every request.
            HtmlAnchor tab = (HtmlAnchor)Master.FindControl("node_4001030_400016");
            tab.Attributes.Add("class", "nav-link active");

            // Must come before the first-load bindings below, because each of them passes this
            // token to a service.
            accesstoken = GetAccessToken();

            if (!Page.IsPostBack)
            {
                // An empty hfID makes the next save an insert, unless GetAllRDCeilingCode below
                // selects a grid row and sets it again.
                hfID.Value = "";
                gvRDCeiling.DataSource = null;
                gvRDCeiling.DataBind();

                // The code list is bound before the grid so that BindRow can select the first
                // record's code in ddlCode.
                DropdownBind();
                GetAllRDCeilingCode();

                btnSave.Attributes.Add("style", "display:none");
                btnCancel.Attributes.Add("style", "display:none");
                btnAddNew.Attributes.Add("style", "display:block");
                ProfileCodeDataBind();
                // A profile stored in Session from an earlier request takes priority over the
                // dropdown's default first item.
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
            // Runs on postbacks too, so Session always holds the profile currently posted by the
            // dropdown.
            profileCode = ddlProfileCode.SelectedValue.Trim();
            Session["profileCode"] = profileCode;
            LoadValidationDialog(350, false);
            JqueryAlertBox(MessageIcon.Info, "ValidationChecking");
        }
        protected void Page_Unload(object sender, EventArgs e)
        {
            // Stores the profile again at unload, so the value kept is whatever the dropdown holds
            // at the end of the request.
            Session["profileCode"] = ddlProfileCode.SelectedValue.Trim();
        }
        private void ProfileCodeDataBind()
        {
            PayPara1BALClient pc = new PayPara1BALClient();
            try
            {
                List<Profile> pflleList = pc.LoadProfile(accesstoken);
                ddlProfileCode.DataSource = pflleList;
                ddlProfileCode.DataBind();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        protected void Page_PreRender(object sender, EventArgs e)
        {
            UserAccess();
        }
        #endregion

        #region Private Method
        /// <summary>
        /// Fills ddlCode with active codes of category CLS, the only category this page edits.
        /// </summary>
        private void DropdownBind()
        {
            Code regoin = new Code();
            regoin.IsActive = 1;
            regoin.Category.Code = "CLS";
            LoadCodeAndBindDropDown(regoin, ddlCode);
        }
        /// <summary>
        /// Loads one record by ID and copies the first returned item into the edit controls. hfID
        /// and hfCODE keep its ID and code for btnSave_Click.
        /// </summary>
        protected void BindRow(Int32 ID)
        {
            List<RDCeiling> listrdc = new List<RDCeiling>();
            ArrayList dateList = new ArrayList();
            RDCeiling objrdc = new RDCeiling();

            try
            {
                AccessToken accesstoken = GetAccessToken();
                PayPara1BALClient rdc = new PayPara1BALClient();

                objrdc.ID = ID;
                listrdc = rdc.LoadAllRDCeiling(objrdc, accesstoken);

                hfID.Value = ID.ToString();
                // A stored code that is no longer in the active list is added first, so the
                // SelectedValue assignment that follows finds a matching item.
                if (ddlCode.Items.FindByValue(listrdc[0].CODE) == null) ddlCode.Items.Add(new ListItem(listrdc[0].CODE, listrdc[0].CODE));
                ddlCode.SelectedValue = listrdc[0].CODE;
                hfCODE.Value = listrdc[0].CODE;
                ddlRDCeilingFormula.SelectedValue = listrdc[0].RD_CEILING_BASIC;
                txtCeilingMax.Text = listrdc[0].RD_CEILING_MAX.ToString();
                txtCeilingMin.Text = listrdc[0].RD_CEILING_MIN.ToString();
                txtFixRate.Text = listrdc[0].FIXRATE.ToString();
                txtMaxBasicSalary.Text = listrdc[0].SALARY.ToString();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Adds a computed DESC_CODE column of the form "description [code]". With column 1 "North"
        /// and column 0 "N" it gives "North [N]". The view is sorted by the description column.
        /// </summary>
        private void LoadCodeAndBindDropDown(Code code, DropDownList ddl)
        {
            //Load Item Code by Category, IsActive--then bind to dropdownlist
            CodeBALClient sc = new CodeBALClient();
            DataTable dt = sc.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0];
            if (dt.Rows.Count > 0)
            {
                DataColumn workCol = dt.Columns.Add("DESC_CODE");
                workCol.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                ddl.DataSource = dt;
                ddl.DataBind();
            }
            // The blank first item is inserted even when no codes are returned, so the list always
            // has an empty choice.
            ddl.Items.Insert(0, new ListItem("", ""));
        }
        #endregion

        #region Dashboard changes
        /// <summary>
        /// Passing ID 0 fetches the list shown in the grid. The first grid row is then loaded into
        /// the edit fields, which also sets hfID to that row's ID.
        /// </summary>
        protected void GetAllRDCeilingCode()
        {

            PayPara1BALClient rdc = new PayPara1BALClient();
            List<RDCeiling> listrdc = new List<RDCeiling>();
            RDCeiling objrdc = new RDCeiling();
            objrdc.ID = 0;
            listrdc = rdc.LoadAllRDCeiling(objrdc, accesstoken);

            DataTable dt = listrdc.ToTable();
            if (dt != null)
            {
                gvRDCeiling.DataSource = dt;
                gvRDCeiling.DataBind();
            }

            if (gvRDCeiling.Rows.Count > 0)
            {
                Int32 iID = Convert.ToInt32(gvRDCeiling.DataKeys[0].Values["ID"]);
                BindRow(iID);
            }
        }
        #endregion

        #region Buttons Handle
        /// <summary>
        /// Builds an RDCeiling from the edit controls and saves it. Any failure, including
        /// unparsable numbers, is shown as an error message instead of being thrown.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                RDCeiling objrdc = new RDCeiling();

                objrdc.BCheckDuplicate = false;

                // An empty hfID means a new record, so the duplicate check is turned on and ID is
                // 0.
                if (hfID.Value == string.Empty)
                {

                    objrdc.BCheckDuplicate = true;
                    objrdc.ID = 0;
                }

                else
                {
                    // An existing record is checked for duplicates only if its code changed. The
                    // comparison trims and ignores case, so hfCODE "abc" against a selection of
                    // "ABC " needs no check.
                    if (hfCODE.Value.Trim().ToUpper() != ddlCode.SelectedValue.Trim().ToUpper())
                    {
                        objrdc.BCheckDuplicate = true;
                    }
                    objrdc.ID = Convert.ToInt32(hfID.Value);
                }

                objrdc.CODE = ddlCode.SelectedValue;
                objrdc.RD_CEILING_BASIC = ddlRDCeilingFormula.SelectedValue;
                objrdc.RD_CEILING_MAX = txtCeilingMax.Text.Trim() == string.Empty ? 0.00 : Convert.ToDouble(txtCeilingMax.Text);
                objrdc.RD_CEILING_MIN = txtCeilingMin.Text.Trim() == string.Empty ? 0.00 : Convert.ToDouble(txtCeilingMin.Text);
                objrdc.FIXRATE = txtFixRate.Text.Trim() == string.Empty ? 0.00 : Convert.ToDouble(txtFixRate.Text);
                objrdc.SALARY = txtMaxBasicSalary.Text.Trim() == string.Empty ? 0.00 : Convert.ToDouble(txtMaxBasicSalary.Text);

                // Every save is stamped with the login session's current period and cycle.
                objrdc.Period.Value = LoginSession.Period;
                objrdc.Cycle.sCycle = LoginSession.Cycle;
                PayPara1BALClient pc = new PayPara1BALClient();

                pc.SaveRDCeiling(objrdc, accesstoken);

                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
                GetAllRDCeilingCode();

                // An update reselects the same record. For an insert, ID was set to 0 above, so
                // the first grid row is loaded instead.
                if (objrdc.ID > 0)
                    BindRow(objrdc.ID);
                else
                {
                    if (gvRDCeiling.Rows.Count > 0)
                    {
                        Int32 iID = Convert.ToInt32(gvRDCeiling.DataKeys[0].Values["ID"]);
                        BindRow(iID);
                    }
                }
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false, null);
            }

            // Save and Cancel are hidden again whether the save succeeded or failed.
            btnSave.Attributes.Add("style", "display:none");
            btnCancel.Attributes.Add("style", "display:none");
        }

        /// <summary>
        /// A static method cannot call the page's instance GetAccessToken, so the static web method
        /// builds its token here from the session helper classes.
        /// </summary>
        protected static AccessToken GetAccessTokenStatic()
        {
            AccessToken accesstoken = new AccessToken();
            accesstoken.SqlServer = EPayrollSession.SqlServerName;
            accesstoken.CompanyKey = LoginSession.Company;
            accesstoken.User.UserID = EPayrollSession.Empno;
            accesstoken.IsEncrypt = EPayrollSession.IsEncrypt;
            accesstoken.Country = EPayrollSession.Country;
            accesstoken.Customize_Company = EPayrollSession.Customize_Company;

            return accesstoken;

        }

        
        /// <summary>
        /// Page method that returns the first record for ID as a pipe-separated string in the order
        /// ID, CODE, RD_CEILING_BASIC, RD_CEILING_MAX, RD_CEILING_MIN, FIXRATE, SALARY. For example
        /// it could return "5|N|B|800|100|0|3000". An empty result list throws when index 0 is
        /// read.
        /// </summary>
        [WebMethod]
        [ScriptMethod]
        public static string GetDataByID(Int32 ID)
        {
            List<RDCeiling> listrdc = new List<RDCeiling>();
            ArrayList dateList = new ArrayList();
            RDCeiling objrdc = new RDCeiling();

            try
            {
                AccessToken accesstoken = GetAccessTokenStatic();
                PayPara1BALClient rdc = new PayPara1BALClient();

                objrdc.ID = ID;
                listrdc = rdc.LoadAllRDCeiling(objrdc, accesstoken);


                dateList.Add(listrdc[0].ID);
                dateList.Add(listrdc[0].CODE);
                dateList.Add(listrdc[0].RD_CEILING_BASIC);
                dateList.Add(listrdc[0].RD_CEILING_MAX);
                dateList.Add(listrdc[0].RD_CEILING_MIN);
                dateList.Add(listrdc[0].FIXRATE);
                dateList.Add(listrdc[0].SALARY);
                return string.Join("|", dateList.ToArray());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Finds the clicked row through the button's NamingContainer and reads that row's ID from
        /// the grid DataKeys.
        /// </summary>
        protected void imgDelete_Click(object sender, EventArgs e)
        {
            Button b = sender as Button;
            GridViewRow gvr = (GridViewRow)b.NamingContainer;

            PayPara1BALClient pc = new PayPara1BALClient();
            RDCeiling objrdc = new RDCeiling();

            id = Convert.ToInt16(gvRDCeiling.DataKeys[gvr.RowIndex].Values["ID"]);

            List<RDCeiling> listrdc = new List<RDCeiling>();

            try
            {
                objrdc.ID = id;
                // The full record is reloaded so that the delete call receives every field, plus
                // the session's period and cycle, and not just the ID.
                listrdc = pc.LoadAllRDCeiling(objrdc, accesstoken);

                objrdc.CODE = listrdc[0].CODE;
                objrdc.RD_CEILING_BASIC = listrdc[0].RD_CEILING_BASIC;
                objrdc.RD_CEILING_MAX = listrdc[0].RD_CEILING_MAX;
                objrdc.RD_CEILING_MIN = listrdc[0].RD_CEILING_MIN;
                objrdc.FIXRATE = listrdc[0].FIXRATE;
                objrdc.SALARY = listrdc[0].SALARY;

                objrdc.Period.Value = LoginSession.Period;
                objrdc.Cycle.sCycle = LoginSession.Cycle;

                pc.DeleteRDCeiling(objrdc, accesstoken);
                // The grid is rebound after the delete, which also loads its new first row into
                // the edit fields.
                GetAllRDCeilingCode();
                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Delete);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Runs at PreRender, after every event handler has finished, so its visibility settings
        /// also apply to grid rows rebound during the request. Without a session token, nothing is
        /// changed.
        /// </summary>
        private void UserAccess()
        {

            if (Session["EPayrollToken"] != null)
            {
                DataTable dtUserAccess = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;

                DataView dvUserAccess = new DataView(dtUserAccess);

                // Save and Add New start hidden. If no access row exists for node 400016 they stay
                // hidden and btnRestDayCeiling keeps its current state.
                btnSave.Visible = false;
                btnAddNew.Visible = false;

                dvUserAccess.RowFilter = "NODE_ID = '400016'";

                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    // Either the add right or the edit right is enough to show Save. Only the add
                    // right shows Add New.
                    if (dvUserAccess[0]["ALLOW_ADD"].ToString() == "T")
                    {
                        btnAddNew.Visible = true;
                        btnSave.Visible = true;
                    }

                    if (dvUserAccess[0]["ALLOW_EDIT"].ToString() == "T")
                    {
                        btnSave.Visible = true;
                        btnRestDayCeiling.Visible = true;

                    }
                    else
                    {

                        btnRestDayCeiling.Visible = false;
                    }

                    // For each grid row, Select is shown only with the edit right and Delete only
                    // with the delete right.
                    for (int i = 0; i < gvRDCeiling.Rows.Count; i++)
                    {
                        Button imgSelect = (Button)gvRDCeiling.Rows[i].FindControl("imgSelect");
                        Button imgDelete = (Button)gvRDCeiling.Rows[i].FindControl("imgDelete");

                        imgSelect.Visible = false;
                        imgDelete.Visible = false;

                        if (dvUserAccess[0]["ALLOW_EDIT"].ToString() == "T")
                            imgSelect.Visible = true;
                        if (dvUserAccess[0]["ALLOW_DELETE"].ToString() == "T")
                            imgDelete.Visible = true;
                    }

                }
            }

        }
        #endregion

        #region Buttons
        /// <summary>
        /// Reloads the dropdown for the category named in hfCodeType. Only "CLS" maps to a control,
        /// ddlCode.
        /// </summary>
        protected void btnLoadDropdown_Click(object sender, EventArgs e)
        {
            //Declare Variables
            Code code = new Code();
            code.IsActive = 1;
            DropDownList ddl = null;

            //checking category of dropdown and assign it
            code.Category.Code = hfCodeType.Value;
            string ctg = hfCodeType.Value;
            if (ctg == "CLS") ddl = ddlCode;

            //Set Selected Value & load code and bind to dropdownlist
            if (hfNewSelectedValue.Value == string.Empty) hfNewSelectedValue.Value = ddl.SelectedValue;
            LoadCodeAndBindDropDown(code, ddl);
            //Nullify hfCodeAdd
            hfCodeAdd.Value = "";
        }
        /// <summary>
        /// Saves the selected profile's rest-day ceiling basis, maximum and minimum as strings. An
        /// empty box becomes "0", and other input is parsed as decimal and written back, so " 250 "
        /// is stored as "250".
        /// </summary>
        protected void btnRestDayCeiling_Click(object sender, EventArgs e)
        {
            SystemSetting objPara1 = new SystemSetting();
            CompanyMiscParameterBALClient cmpBal = new CompanyMiscParameterBALClient();
            objPara1.Profile.Code = ddlProfileCode.SelectedValue;
            objPara1.rdceilingbasic = ddlRDCelling.SelectedValue;
            objPara1.rdceilingmax = txtRDCellingMax.Text.Trim() == string.Empty ? "0" : Convert.ToDecimal(txtRDCellingMax.Text).ToString();
            objPara1.rdceilingmin = txtRDCellingMin.Text.Trim() == string.Empty ? "0" : Convert.ToDecimal(txtRDCellingMin.Text).ToString();
            try
            {
                cmpBal.UpdateRDCeilingMY(objPara1, accesstoken);
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message, false, null);
                return;
            }
            MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Update);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Changing the profile reloads the profile-level ceiling fields from that profile's
        /// settings.
        /// </summary>
        protected void ddlProfileCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            profileCode = ddlProfileCode.SelectedValue;

            GetPaypara1ByProfileCode();
        }

        /// <summary>
        /// Fills the profile-level ceiling fields from the misc parameters loaded by reference for
        /// the selected profile.
        /// </summary>
        private void GetPaypara1ByProfileCode()
        {
            SystemSetting objstmset = new SystemSetting();
            CompanyMiscParameterBALClient cmpBal = new CompanyMiscParameterBALClient();
            objstmset.Profile.Code = ddlProfileCode.SelectedValue;
            cmpBal.LoadMiscDataByProflieCode(ref objstmset, accesstoken);

            if (objstmset != null)
            {
                // The dropdown is cleared when the stored basis is not among its items, so the
                // SelectedValue assignment does not point at a missing value.
                if (ddlRDCelling.Items.FindByValue(objstmset.rdceilingbasic) != null)
                    ddlRDCelling.SelectedValue = objstmset.rdceilingbasic;
                else
                    ddlRDCelling.SelectedValue = string.Empty;
                txtRDCellingMin.Text  = objstmset.rdceilingmin;
                txtRDCellingMax.Text = objstmset.rdceilingmax;
            }
        }
    }
    #endregion
}
