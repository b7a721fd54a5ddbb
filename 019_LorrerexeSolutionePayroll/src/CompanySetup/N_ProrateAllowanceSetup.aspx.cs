/*
 * Runs a Web Forms page that maintains prorate allowance settings for each payroll profile. The
 * profile drop-down drives LoadData, which fills the prorate allowance grid and then calls
 * getPaypar to fill the profile-level formula and flag controls. On first load the page binds the
 * formula, leave code and profile lists, restores the last chosen profile from
 * Session["profileCode"] and binds the allowance picker popup, whose grid differs for Malaysia.
 * The static web methods GetDetailsByID and SaveData load, insert and update single rows, building
 * their own AccessToken from session values because they run without a page instance.
 * btnSave_Click saves only the profile-level settings, imgDelete_Click removes a row named by
 * hidden fields, and Page_PreRender applies user rights and hides the Singapore-only NSP controls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Web;
using System.Web.Script.Services;
using System.Web.Services;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.PayPara1Service;
using Lorrerex.eSolution.ePayroll.AllowanceService;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using ObjectLayer;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.PayrollCore.Lib;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.ePayroll.ProrateAllowanceService;
using Lorrerex.eSolution.ePayroll.Adapters;
using EmployeeAdapter = Lorrerex.eSolution.ePayroll.Adapter.EmployeeAdapter;

namespace Lorrerex.eSolution.ePayroll.CompanySetup
{
    public partial class N_ProrateAllowanceSetup : EPayrollBasePage
    {
        private EmployeeAdapter adtEmp = new EmployeeAdapter();
        private CompanyAdapter adtGlobComp = new CompanyAdapter();
        private Lorrerex.PayrollCore.Lib.Library lib = new Lorrerex.PayrollCore.Lib.Library();
        /// <summary>
        /// Both tokens are re-read in every Page_Load; accesstoken goes to most service calls here,
        /// and accesstokenDB only to the Malaysian allowance setup load.
        /// </summary>
        private AccessToken accesstoken;
        private AccessTokenDB accesstokenDB;
        /// <summary>
        /// Seeded from the session on first load, then overwritten from ddlProfileCode on every
        /// request and written back to Session["profileCode"].
        /// </summary>
        string profileCode = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            HtmlAnchor lnk1 = (HtmlAnchor)Master.FindControl("node_4001030_400012");
            lnk1.Attributes.Add("class", "nav-link active");

            // Missing either token sends the user to the timeout page; Response.Redirect with one
            // argument ends the response, so the rest of Page_Load does not run.
            if (Session["LoginToken"] == null || Session["DbToken"] == null)
            {
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/timeout.html");
            }

            // The fixed OT checkbox is shown only for Malaysia and Singapore, but getPaypar,
            // GetPaypara1 and AddNewObject still read or set its Checked state when it is hidden.
            if ((EPayrollSession.Country != "MALAYSIA") && (EPayrollSession.Country != "SINGAPORE")) 
            chkIsFixOT.Visible = false;


            // Fetched before the first-load block because every binding call below passes one of
            // these tokens.
            accesstoken = this.GetAccessToken();
            accesstokenDB = this.GetAccessTokenDB();
            if (!IsPostBack)
            {
                // Order matters: the lists are bound before SelectedValue is set on
                // ddlProfileCode, and before getPaypar, which looks up the stored formula in the
                // already bound ddlProrateFormula.
                DropDownDataBinding();
                ProfileCodeDataBind();
                FillDDLLeaveCode();
                
                // A profile chosen earlier in the session wins over the drop-down's default first
                // item.
                if (Session["profileCode"] != null)
                {
                    profileCode = Session["profileCode"].ToString().Trim();
                }
                else
                {
                    profileCode = ddlProfileCode.SelectedValue.Trim();
                }

                // Assigning a value that is not among the bound profiles makes the DropDownList
                // throw ArgumentOutOfRangeException.
                ddlProfileCode.SelectedValue = profileCode;
                LoadData();
                HideSelectColumn();
                AllowDeducDataBindingPopup();
                CloseDB();
            }

            // Runs on every request, so after a postback both profileCode and the session value
            // follow whatever the drop-down now shows.
            profileCode = ddlProfileCode.SelectedValue.Trim();
            Session["profileCode"] = profileCode;

            lblAddNewErrorMessage.Text = "";

            if (!IsPostBack)
            {
                ClearAddNewRecord();
            }

            // These run on every request; ClearAddNewRecord clears all of txtCode's attributes on
            // first load, so readonly is added back here afterwards.
            JQueryDialog("divAddNewProrateAllownce", btnNew.ID, "ADD NEW PRORATE ALLOWANCE", 600, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, true);
            LoadValidationDialog(350, false);
            JqueryAlertBox(EPayrollBasePage.MessageIcon.Info, "ValidationChecking");
            txtCode.Attributes.Add("readonly", "readonly");
            txtDesc.Attributes.Add("readonly", "readonly");
        }

        /// <summary>
        /// Hides the first column of both picker grids when they have columns, and relabels
        /// lblCodeCPF to JST for Indonesia or CPF for Singapore; other countries keep the markup
        /// text.
        /// </summary>
        private void HideSelectColumn()
        {
            // Hide Select Column in GridView
            if (gvAllowDeducPopup.Columns.Count > 0)
            {
                gvAllowDeducPopup.Columns[0].Visible = false;
            }

            if (gvAllowDeducPopupMY.Columns.Count > 0)
            {
                gvAllowDeducPopupMY.Columns[0].Visible = false;
            }

            // Indo 
            if (EPayrollSession.Country == "INDONESIA")
            {
                lblCodeCPF.Text = "JST";
            }

            // Singapore Setting
            if (EPayrollSession.Country == "SINGAPORE")
            {
                lblCodeCPF.Text = "CPF";
            }

        }

        /// <summary>
        /// Function to Enable/Disable Buttons to save/cancel the Pay group
        /// </summary>
        /// <param name="enable">true/false</param>
        private void btnEnableDisableNoData(bool enable)
        {
            btnSave.Enabled = enable;
            btnCancel.Enabled = enable;
        }

        /// <summary>
        /// Function to bind the data from DB 
        /// </summary>
        private void getPaypar()
        {
            // The service fills allw by reference from the profile code, so the object may be
            // replaced and a null result takes the else branch, which clears the controls.
            ProrateAllowanceBALClient clnt = new ProrateAllowanceBALClient();
            Allowance allw = new Allowance();
            DataTable dt = new DataTable();
            allw.Profile.Code = ddlProfileCode.SelectedValue.Trim();
            clnt.LoadPayparaByProfileCode(ref allw, accesstoken);

            if (allw != null)
            {
                txtProfileName.Text = allw.Profile.Name;

                // Falls back to the blank first item when the stored formula is not among the
                // bound PRF codes, since assigning an unknown SelectedValue would throw.
                ddlProrateFormula.SelectedValue = ddlProrateFormula.Items.FindByValue(allw.ProrateAllowFMLR.Value) == null ? "" : allw.ProrateAllowFMLR.Value;
                // Flags are stored as "T" or "F"; any other value, including null, leaves the box
                // unchecked.
                chkNPLAbsent.Checked = allw.fixNPL == "T" ? true : false;
                chkGRPFormula.Checked = allw.fixGRP == "T" ? true : false;
                chkIsFixOT.Checked = allw.fixOT == "T" ? true : false;
             }
            else
            {
                 ddlProrateFormula.SelectedValue = "";
                 chkNPLAbsent.Checked = false;
                 chkGRPFormula.Checked = false;
                 chkIsFixOT.Checked = false;
            }
        }

        private void DropDownDataBinding()
        {
            // Only active codes of category PRF are loaded; DropdownListDataBind also fills
            // ddlProrateFormualItem from the same table.
            Code code = new Code();
            code.IsActive = 1;
            
            code.Category.Code = "PRF";
            DropdownListDataBind(code, ddlProrateFormula);
           
        }

        /// <summary>
        /// Bind by dropdown list
        /// </summary>
        /// <param name="code"></param>
        /// <param name="ddl"></param>
        private void DropdownListDataBind(Code code, DropDownList ddl)
        {
            CodeBALClient clnt = new CodeBALClient();
            DataTable dt;
            // Tables[0] is read directly, so the call expects at least one table in the returned
            // DataSet.
            dt = clnt.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0];
            if (dt.Rows.Count > 0)
            {
                // Adds a computed DESC_CODE column built from the second and first columns, e.g.
                // description Daily and code D give "Daily [D]".
                DataColumn dcol = dt.Columns.Add("DESC_CODE");
                dcol.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                
                // Sorting is set on DefaultView, which is what binding to a DataTable enumerates,
                // so items appear in description order.
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                ddl.DataSource = dt;
                ddl.DataBind();
            }
            // A blank first item is inserted even when no rows came back, so "" means no
            // selection; getPaypar relies on it as its fallback.
            ddl.Items.Insert(0, new ListItem("", ""));

            // ddlProrateFormualItem is bound from the same table whatever ddl is passed in, with
            // two blank items placed at the top; AddNewObject sends its selection as CrossRate.
            ddlProrateFormualItem.DataSource = dt;
            ddlProrateFormualItem.DataBind();
            ddlProrateFormualItem.Items.Insert(0, new ListItem("", ""));
            ddlProrateFormualItem.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Function to fill data into Leave code dropdown based on country
        /// </summary>
        private void FillDDLLeaveCode()
        {
            CodeBALClient Clnt = new CodeBALClient();
            Code cd = new Code();
            cd.IsActive = 1;
            cd.Category.Code = "LEA";
            // Loads distinct active codes of category LEA, and the computed DESC_CODE column is
            // built the same way as in DropdownListDataBind.
            DataTable objdt = Clnt.LoadDistinctCodeAndDescription(cd, accesstoken).Tables[0];
            if (objdt.Rows.Count > 0)
            {
                DataColumn dcol = objdt.Columns.Add("DESC_CODE");
                dcol.Expression = objdt.Columns[1].ColumnName + "+' ['+" + objdt.Columns[0].ColumnName + "+']'";

                objdt.DefaultView.Sort = objdt.Columns[1].ColumnName + " ASC";
                listLeaveCode.DataSource = objdt;
                listLeaveCode.DataBind();

                // SICK, NPL, NPLHOUR, ABSENT, ANNU and NSP render disabled and red; every branch
                // does the same thing. ListItem attributes are not kept in view state, and this
                // method runs only on first load, so the styling appears on that first render.
                for (int i = 0; i < listLeaveCode.Items.Count; i++)
                {
                    if (listLeaveCode.Items[i].Value == "SICK")
                    {
                        listLeaveCode.Items[i].Attributes.Add("disabled", "disabled");
                        listLeaveCode.Items[i].Attributes.Add("style", "color:red");
                    }
                    else if (listLeaveCode.Items[i].Value == "NPL")
                    {
                        listLeaveCode.Items[i].Attributes.Add("disabled", "disabled");
                        listLeaveCode.Items[i].Attributes.Add("style", "color:red");
                    }
                    else if (listLeaveCode.Items[i].Value == "NPLHOUR")
                    {
                        listLeaveCode.Items[i].Attributes.Add("disabled", "disabled");
                        listLeaveCode.Items[i].Attributes.Add("style", "color:red");
                    }
                    else if (listLeaveCode.Items[i].Value == "ABSENT")
                    {
                        listLeaveCode.Items[i].Attributes.Add("disabled", "disabled");
                        listLeaveCode.Items[i].Attributes.Add("style", "color:red");
                    }
                    else if (listLeaveCode.Items[i].Value == "ANNU")
                    {
                        listLeaveCode.Items[i].Attributes.Add("disabled", "disabled");
                        listLeaveCode.Items[i].Attributes.Add("style", "color:red");
                    }
                    else if (listLeaveCode.Items[i].Value == "NSP")
                    {
                        listLeaveCode.Items[i].Attributes.Add("disabled", "disabled");
                        listLeaveCode.Items[i].Attributes.Add("style", "color:red");
                    }
                }
            }
            // Blank first item added whether or not any leave codes were found.
            listLeaveCode.Items.Insert(0, new ListItem("", ""));

        }


        private void ProfileCodeDataBind()
        {
            PayPara1BALClient Clnt = new PayPara1BALClient();
            try
            {
                // Binds every profile returned by the service; any failure goes back to the
                // caller.
                List<Profile> profList = Clnt.LoadProfile(accesstoken);
                ddlProfileCode.DataSource = profList;
                ddlProfileCode.DataBind();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Bind function to load prorate allowance details in popup
        /// </summary>
        /// 
        [WebMethod]
        [ScriptMethod]
        public static ProrateObject GetDetailsByID(Dictionary<string, object> param)
        {
            // Static page method called from client script: it cannot see the instance
            // accesstoken, so it builds an AccessToken from session values and opens and closes
            // its own client.
            ProrateObject po = new ProrateObject();
            // A missing ID key throws KeyNotFoundException, and a non-numeric value makes
            // Convert.ToInt32 throw.
            int Id = Convert.ToInt32(param["ID"]);

            AccessToken token = new AccessToken();
            token.SqlServer = EPayrollSession.SqlServerName;
            token.CompanyKey = LoginSession.Company;
            token.User.UserID = EPayrollSession.Empno;
            token.IsEncrypt = EPayrollSession.IsEncrypt;

            Allowance ao = new Allowance();
            // The row is looked up by AutoID within the login year.
            ao.AutoID = Id;
            ao.Period.Year = LoginSession.Year;
            ProrateAllowanceBALClient clnt = new ProrateAllowanceBALClient();
            clnt.Open();
            ao = clnt.LoadDataByID(ao, token);
            clnt.Close();

            po.Npl = ao.NPL;
            po.Absent = ao.Absent;
            po.Annual = ao.ANL;
            po.Sick = ao.Sic;
            po.Nsp = ao.NSP;
            po.Other1 = ao.Other1;
            po.Other2 = ao.Other2;
            po.Other3 = ao.Other3;
            po.Other4 = ao.Other4;
            po.Other5 = ao.Other5;
            po.Other6 = ao.Other6;
            po.Other7 = ao.Other7;
            po.Other8 = ao.Other8;
            po.Other9 = ao.Other9;
            po.Other10 = ao.Other10;
            po.Other11 = ao.Other11;
            po.Other12 = ao.Other12;
            po.Other13 = ao.Other13;
            po.Other14 = ao.Other14;
            po.Other15 = ao.Other15;
            // Prorate is returned as Code and CrossRate is reduced to its Value; the year comes
            // from the session rather than from the loaded row.
            po.Code = ao.Prorate;
            po.Year = LoginSession.Year;
            po.DeductCode = ao.Deduction;
            po.CrossRate = ao.CrossRate.Value;

            return po;
        }

        /// <summary>
        /// Web Method to Save data
        /// </summary>
        /// <param name="param"></param>
        /// <returns>returns result</returns>
        /// 
        [WebMethod]
        [ScriptMethod]
        public static string SaveData(Dictionary<string, object> param)
        {
            AccessToken token = new AccessToken();
            token.SqlServer = EPayrollSession.SqlServerName;
            token.CompanyKey = LoginSession.Company;
            token.User.UserID = EPayrollSession.Empno;
            token.IsEncrypt = EPayrollSession.IsEncrypt;

            Allowance Allwobj = new Allowance();
            string result = "";
            int AutoId = 0;
            // An empty ID marks a new row: -1 routes to Insert below, while any other value must
            // parse as an int, e.g. "15" updates row 15.
            if (param["ID"].ToString().Trim() == "")
                AutoId = -1;
            else
                AutoId = Convert.ToInt32(param["ID"]);


            Allwobj.Period.Year = LoginSession.Year;
            Allwobj.Period.Value = LoginSession.Period;
            Allwobj.Cycle.Code = LoginSession.Cycle;
            // Every key is read with param[key].ToString() before the try block, so the client
            // must send each one with a non-null value or the call throws outside the error
            // handling below.
            Allwobj.NPL = param["NPL"].ToString();
            Allwobj.Absent = param["ABS"].ToString();
            Allwobj.ANL = param["ANN"].ToString();
            Allwobj.Sic = param["SIC"].ToString();
            Allwobj.NSP = param["NSP"].ToString();
            Allwobj.Other1 = param["OTH1"].ToString();
            Allwobj.Other2 = param["OTH2"].ToString();
            Allwobj.Other3 = param["OTH3"].ToString();
            Allwobj.Other4 = param["OTH4"].ToString();
            Allwobj.Other5 = param["OTH5"].ToString();
            Allwobj.Other6 = param["OTH6"].ToString();
            Allwobj.Other7 = param["OTH7"].ToString();
            Allwobj.Other8 = param["OTH8"].ToString();
            Allwobj.Other9 = param["OTH9"].ToString();
            Allwobj.Other10 = param["OTH10"].ToString();
            Allwobj.Other11 = param["OTH11"].ToString();
            Allwobj.Other12 = param["OTH12"].ToString();
            Allwobj.Other13 = param["OTH13"].ToString();
            Allwobj.Other14 = param["OTH14"].ToString();
            Allwobj.Other15 = param["OTH15"].ToString();
            Allwobj.ProrateAllowFMLR.Value = param["FMLR"].ToString();
            // On both insert and update XprorateAllowFMLR is cleared and isProRate is forced to
            // "T".
            Allwobj.XprorateAllowFMLR.Value = "";
            // fixNPL comes from the ABSENT key, which matches getPaypar showing fixNPL in
            // chkNPLAbsent.
            Allwobj.fixNPL = param["ABSENT"].ToString();
            Allwobj.fixGRP = param["GRP"].ToString();
            Allwobj.fixOT = param["FIXOT"].ToString();
            Allwobj.isProRate = "T";
            // CODE fills both Code and Prorate.
            Allwobj.Code = param["CODE"].ToString();
            Allwobj.Prorate = param["CODE"].ToString();
            Allwobj.Profile.Code = param["PROFILECODE"].ToString();
            Allwobj.Deduction = param["DEDUCT_CODE"].ToString();
            Allwobj.AutoID = AutoId;
            Allwobj.CrossRate.Value = param["CrossRate"].ToString(); 

            try
            {
                ProrateAllowanceBALClient clnt = new ProrateAllowanceBALClient();

                int rslt = 0;

                if (AutoId == -1)
                    rslt = clnt.Insert(Allwobj, token);
                else
                {
                    // Update takes a header object plus an array of rows; here the single object
                    // serves as both.
                    List<Allowance> data = new List<Lorrerex.eSolution.ePayroll.BO.Allowance>();
                    data.Add(Allwobj);
                    rslt = clnt.Update(Allwobj, data.ToArray(), token);
                }

                // A return of 1 means a duplicate, any other value is reported as success, and
                // exceptions come back as an "Error: " string instead of an HTTP failure.
                if (rslt == 1)
                    result = "Duplicate prorate allowance.";
                else
                    result = "Save Successful.";
            }
            catch (Exception ex)
            {
                result = "Error: " + ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Function to bind the allowance and the deduction in popup
        /// </summary>
        private void AllowDeducDataBindingPopup()
        {
            // Malaysia binds an AllowanceSetup list into gvAllowDeducPopupMY; every other country
            // binds a DataSet for the year into gvAllowDeducPopup.
            if (EPayrollSession.Country == "MALAYSIA")
            {
                AllowanceSetup Allw = new AllowanceSetup();
                List<AllowanceSetup> lstobj = new List<AllowanceSetup>();
                AllowanceBALClient allwClnt = new AllowanceBALClient();
                Allw.YEAR = LoginSession.Year;
                Allw.IsOnlyActive = true;
                // Only active setups of the login year are loaded, using accesstokenDB.
                lstobj = allwClnt.LoadDataForAllowanceSetupGrid(Allw, accesstokenDB);

                // Empty flags are turned into "F" before binding, and IS_TAX becomes 0.00 when its
                // text is empty. IS_PCB_FREQ becomes "F" when it is empty or "0" and "T"
                // otherwise, e.g. "12" becomes "T".
                foreach (AllowanceSetup allwsetup in lstobj)
                {
                    allwsetup.IS_TAX = string.IsNullOrEmpty(allwsetup.IS_TAX.ToString()) ? 0.00 : allwsetup.IS_TAX;
                    allwsetup.IS_EIS = string.IsNullOrEmpty(allwsetup.IS_EIS) ? "F" : allwsetup.IS_EIS;
                    allwsetup.IS_SOCSO = string.IsNullOrEmpty(allwsetup.IS_SOCSO) ? "F" : allwsetup.IS_SOCSO;
                    allwsetup.IS_EPF = string.IsNullOrEmpty(allwsetup.IS_EPF) ? "F" : allwsetup.IS_EPF;
                    allwsetup.IS_VOL = string.IsNullOrEmpty(allwsetup.IS_VOL) ? "F" : allwsetup.IS_VOL;
                    allwsetup.IS_PCB = string.IsNullOrEmpty(allwsetup.IS_PCB) ? "F" : allwsetup.IS_PCB;
                    allwsetup.IS_PCB_FREQ = string.IsNullOrEmpty(allwsetup.IS_PCB_FREQ) ? "F" : ((allwsetup.IS_PCB_FREQ.ToString() == "0") ? "F" : "T");
                    allwsetup.IS_ADDEPF = string.IsNullOrEmpty(allwsetup.IS_ADDEPF) ? "F" : allwsetup.IS_ADDEPF;
                    allwsetup.IS_BONUS = string.IsNullOrEmpty(allwsetup.IS_BONUS) ? "F" : allwsetup.IS_BONUS;
                    allwsetup.IS_HRD = string.IsNullOrEmpty(allwsetup.IS_HRD) ? "F" : allwsetup.IS_HRD;
                    allwsetup.IS_ZAKAT = string.IsNullOrEmpty(allwsetup.IS_ZAKAT) ? "F" : allwsetup.IS_ZAKAT;
                    allwsetup.IS_OT = string.IsNullOrEmpty(allwsetup.IS_OT) ? "F" : allwsetup.IS_OT;
                    allwsetup.IS_RD = string.IsNullOrEmpty(allwsetup.IS_RD) ? "F" : allwsetup.IS_RD;
                    allwsetup.IS_GRP = string.IsNullOrEmpty(allwsetup.IS_GRP) ? "F" : allwsetup.IS_GRP;
                    allwsetup.IS_NPL = string.IsNullOrEmpty(allwsetup.IS_NPL) ? "F" : allwsetup.IS_NPL;
                }

                AllowDeducDataBindPopUpMY(lstobj);

                // The client is closed only after the grid has been bound from the list.
                allwClnt.Close();

                Allw = null;
                lstobj = null;
            }
            else
            {
                Allowance Allwobj = new Allowance();
                AllowanceBALClient clnt = new AllowanceBALClient();
                DataSet ds = new DataSet();
                DataTable dt = new DataTable();
                Allwobj.Period.Year = LoginSession.Year;
                ds = clnt.LoadByYear(Allwobj.Period, accesstoken);

                // A null DataSet leaves the grid unbound, and the loop below then walks whatever
                // rows the grid already holds.
                if (ds == null)
                {
                    dt = null;
                }
                else
                {
                    dt = ds.Tables[0];
                    gvAllowDeducPopup.DataSource = dt;
                    gvAllowDeducPopup.DataBind();
                }
                for (int i = 0; i < gvAllowDeducPopup.Rows.Count; i++)
                {
                    // Coloring and disable the select if already defined

                    if (gvAllowDeducPopup.DataKeys[i].Values["IS_PRORATE"].ToString().Trim() == "T")
                    {
                        gvAllowDeducPopup.Rows[i].Cells[1].BackColor = System.Drawing.Color.Yellow;
                        gvAllowDeducPopup.Rows[i].Attributes.Clear();
                        gvAllowDeducPopup.Rows[i].ToolTip = "Cannot select. Already defined as prorated allowance.";

                    }

                    // A row flagged IS_FORMULA "T" gets a SkyBlue code cell, which replaces the
                    // yellow when both flags are set.
                    if (gvAllowDeducPopup.DataKeys[i].Values["IS_FORMULA"].ToString().Trim() == "T")
                    {
                        gvAllowDeducPopup.Rows[i].Cells[1].BackColor = System.Drawing.Color.SkyBlue;
                    }


                    gvAllowDeducPopup.Rows[i].Attributes["onmouseover"] = "this.style.cursor='pointer';";
                    // This postback link is overwritten by the GetValue handler assigned a few
                    // lines below.
                    gvAllowDeducPopup.Rows[i].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gvAllowDeducPopup, "Select$" + gvAllowDeducPopup.Rows[i].RowIndex.ToString());
                    string allowcode = gvAllowDeducPopup.Rows[i].Cells[1].Text.ToString().Trim();
                    string allowdesc = gvAllowDeducPopup.Rows[i].Cells[2].Text.ToString().Trim();
                    // Single quotes are backslash-escaped so the code and description fit inside
                    // quoted JavaScript arguments, e.g. O'Time becomes O\'Time.
                    allowdesc = allowdesc.Replace("'", @"\'");
                    allowcode = allowcode.Replace("'", @"\'");
                    gvAllowDeducPopup.Rows[i].Attributes["onclick"] = string.Format("javascript:GetValue('" + allowcode + "','" + allowdesc + "');", gvAllowDeducPopup.Rows[i].RowIndex);
                    // The first four cells of each row get the locked CSS class.
                    gvAllowDeducPopup.Rows[i].Cells[0].CssClass = @"locked";
                    gvAllowDeducPopup.Rows[i].Cells[1].CssClass = @"locked";
                    gvAllowDeducPopup.Rows[i].Cells[2].CssClass = @"locked";
                    gvAllowDeducPopup.Rows[i].Cells[3].CssClass = @"locked";
                }
            }
        }

        //MY Country 1
        private void AllowDeducDataBindPopUpMY(List<AllowanceSetup> listobj)
        {
            // Columns 18 and 19 are hidden only after DataBind, and the loop still reads their
            // cell text by index to choose colours, so moving those columns in markup changes
            // which flags are read.
            gvAllowDeducPopupMY.DataSource = listobj; ;
            gvAllowDeducPopupMY.DataBind();

            // Hide Select Column in GridView
            if (gvAllowDeducPopupMY.Columns.Count > 0)
            {
                gvAllowDeducPopupMY.Columns[0].Visible = false;
            }


            //Hide Columns IsProrate & IsEffective
            if (gvAllowDeducPopupMY.Columns.Count > 0)
            {
                gvAllowDeducPopupMY.Columns[18].Visible = false;
            }

            if (gvAllowDeducPopupMY.Columns.Count > 0)
            {
                gvAllowDeducPopupMY.Columns[19].Visible = false;
            }


            for (int i = 0; i < gvAllowDeducPopupMY.Rows.Count; i++)
            {
                // A "T" in cell 18 colours the code cell yellow; a "T" in cell 19 colours it
                // SkyBlue, which wins when both are set.
                string IsProrateColrFlag = gvAllowDeducPopupMY.Rows[i].Cells[18].Text;
                if (IsProrateColrFlag == "T")
                {
                    gvAllowDeducPopupMY.Rows[i].Cells[1].BackColor = System.Drawing.Color.Yellow;
                }

                string IsEffectiveColrFlag = gvAllowDeducPopupMY.Rows[i].Cells[19].Text;
                if (IsEffectiveColrFlag == "T")
                {
                    gvAllowDeducPopupMY.Rows[i].Cells[1].BackColor = System.Drawing.Color.SkyBlue;
                }

                string IsActive = gvAllowDeducPopupMY.DataKeys[i].Values["IS_ACTIVE"].ToString();

                gvAllowDeducPopupMY.Rows[i].Attributes["onmouseover"] = "this.style.cursor='pointer';";
                gvAllowDeducPopupMY.Rows[i].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gvAllowDeducPopupMY, "Select$" + gvAllowDeducPopupMY.Rows[i].RowIndex.ToString());
                // The code comes from the lblAllowCode template label instead of a cell, and the
                // IS_DEDUCTION data key is passed to GetValue as a third argument, which the
                // non-Malaysian grid does not send.
                Label AllowCode = (Label)gvAllowDeducPopupMY.Rows[i].FindControl("lblAllowCode");
                string allowcode = AllowCode.Text.ToString().Trim();
                string allowdesc = gvAllowDeducPopupMY.Rows[i].Cells[2].Text.ToString().Trim();
                string isDeduction = gvAllowDeducPopupMY.DataKeys[i].Values["IS_DEDUCTION"].ToString();

                allowdesc = allowdesc.Replace("'", @"\'");
                allowcode = allowcode.Replace("'", @"\'");
                gvAllowDeducPopupMY.Rows[i].Attributes["onclick"] = string.Format("javascript:GetValue('" + allowcode + "','" + allowdesc + "','" + isDeduction + "');", gvAllowDeducPopupMY.Rows[i].RowIndex);
                gvAllowDeducPopupMY.Rows[i].Cells[0].CssClass = @"locked";
                gvAllowDeducPopupMY.Rows[i].Cells[1].CssClass = @"locked";
                gvAllowDeducPopupMY.Rows[i].Cells[2].CssClass = @"locked";
                gvAllowDeducPopupMY.Rows[i].Cells[3].CssClass = @"locked";
            }
        }

        /// <summary>
        /// Function to reload data when change event of ddlProfileCode is invoked
        /// </summary>
        protected void ddlProfileCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Page_Load has already stored the new selection in Session["profileCode"] before this
            // handler runs, so only the grid and header settings need reloading.
            profileCode = ddlProfileCode.SelectedValue;
            LoadData();
        }

        /// <summary>
        /// Function New Click
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            // CommandArgument "AddNew" is kept in view state and read by UserAccess in PreRender,
            // where it shows Save and Cancel even to users without edit rights.
            btnEnableDisableNoData(true);
            gvProrateAllowance.SelectedIndex = -1;
            btnNew.CommandArgument = "AddNew";
        }

        /// <summary>
        /// Function to get Paypara1 values
        /// </summary>
        /// <returns></returns>
        protected Allowance GetPaypara1()
        {
            // Builds only the profile-level header from the current controls, with flags written
            // as "T"/"F" to match how getPaypar reads them.
            Allowance allwsetup = new Allowance();
            allwsetup.Profile.Code = ddlProfileCode.SelectedValue;

            allwsetup.ProrateAllowFMLR.Value = ddlProrateFormula.SelectedValue;
            allwsetup.fixNPL = chkNPLAbsent.Checked ? "T" : "F";
            allwsetup.fixGRP = chkGRPFormula.Checked ? "T" : "F";
            allwsetup.fixOT = chkIsFixOT.Checked ? "T" : "F";

            return allwsetup;
        }

        /// <summary>
        /// Function to get the Prorate Allowance Objects
        /// </summary>
        /// <returns>List of allowance object</returns>
        protected List<Allowance> GetProrateAllowance()
        {
            // Produces one Allowance per grid row from its template controls, with the period,
            // cycle and year taken from the login session.
            List<Allowance> lstAllw = new List<Allowance>();

            for (int i = 0; i < gvProrateAllowance.Rows.Count; i++)
            {
                Allowance allw = new Allowance();
                allw.Period.Value = LoginSession.Period;
                allw.Cycle.Code = LoginSession.Cycle;

                string prevcode = ((HiddenField)gvProrateAllowance.Rows[i].FindControl("hfProrateCode")).Value.Trim();
                allw.Prorate = ((TextBox)gvProrateAllowance.Rows[i].FindControl("txtCode")).Text.Trim();
                // Case-insensitive compare of the hidden original code with the edited code, e.g.
                // "hra" against "HRA" counts as unchanged.
                allw.IsChanged = prevcode.ToUpper() != allw.Prorate.ToUpper() ? true : false;
                allw.Code = allw.Prorate;
                // The ID data key is cast straight to int, so the grid's data keys must hold ID as
                // an int.
                allw.AutoID = (int)(gvProrateAllowance.DataKeys[i].Values["ID"]);
                allw.NPL = ((CheckBox)gvProrateAllowance.Rows[i].FindControl("chkIsNPL")).Checked ? "T" : "F";
                allw.Absent = ((CheckBox)gvProrateAllowance.Rows[i].FindControl("chkIsAbsent")).Checked ? "T" : "F";
                allw.ANL = ((CheckBox)gvProrateAllowance.Rows[i].FindControl("chkIsANL")).Checked ? "T" : "F";
                allw.Sic = ((CheckBox)gvProrateAllowance.Rows[i].FindControl("chkISSIC")).Checked ? "T" : "F";
                // NSP is read only for Singapore and forced to "F" elsewhere, which matches
                // PreRender hiding that column outside Singapore.
                if (EPayrollSession.Country != "SINGAPORE")
                {
                    allw.NSP = "F";
                }
                else
                {
                    allw.NSP = ((CheckBox)gvProrateAllowance.Rows[i].FindControl("chkISNSP")).Checked ? "T" : "F";
                }
                // Only Other1 to Other5 are read from the grid, while SaveData accepts up to
                // Other15.
                allw.Other1 = ((TextBox)gvProrateAllowance.Rows[i].FindControl("txtOther1")).Text;
                allw.Other2 = ((TextBox)gvProrateAllowance.Rows[i].FindControl("txtOther2")).Text;
                allw.Other3 = ((TextBox)gvProrateAllowance.Rows[i].FindControl("txtOther3")).Text;
                allw.Other4 = ((TextBox)gvProrateAllowance.Rows[i].FindControl("txtOther4")).Text;
                allw.Other5 = ((TextBox)gvProrateAllowance.Rows[i].FindControl("txtOther5")).Text;
                allw.isProRate = "T";
                allw.Period.Year = LoginSession.Year;
                lstAllw.Add(allw);
            }
            return lstAllw;
        }

        /// <summary>
        /// Function to Save the prorate settings of the selected profile
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            int SaveConfirmFlag = 0;
            ProrateAllowanceBALClient clnt = new ProrateAllowanceBALClient();
            try
            {
                // Only the profile-level settings go to Update here: the header from GetPaypara1
                // plus an empty row array.
                Allowance allw = GetPaypara1();

                List<Allowance> allowancelist = new List<Allowance>();

                    SaveConfirmFlag = clnt.Update(allw, allowancelist.ToArray(), accesstoken);



                // A return of 1 means a duplicate: it shows a warning and returns early, and any
                // other value counts as success.
                if (SaveConfirmFlag == 1)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Duplicate prorate allowance.", false, null);
                    return;
                }
                    
                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Update);
                btnEnableDisableNoData(true); 
                ViewState["rowcount"] = null;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

        }

        /// <summary>
        /// Function for to constructing allowance object for save
        /// </summary>
        protected void AddNewObject(Allowance allowobj)
        {
            // Fills the passed-in Allowance in place from the add-new popup controls, the current
            // header settings and the login period and cycle.
            allowobj.Period.Year = LoginSession.Year;
            allowobj.Period.Value = LoginSession.Period;
            allowobj.Cycle.Code = LoginSession.Cycle;
            allowobj.NPL = NPL.Checked ? "T" : "F";
            allowobj.Absent = ABS.Checked ? "T" : "F";
            allowobj.ANL = ANN.Checked ? "T" : "F";
            allowobj.Sic = SIC.Checked ? "T" : "F";
            allowobj.NSP = NSP.Checked ? "T" : "F";
            allowobj.Other1 = txtAddNewOther1.Text;
            allowobj.Other2 = txtAddNewOther2.Text;
            allowobj.Other3 = txtAddNewOther3.Text;
            allowobj.Other4 = txtAddNewOther4.Text;
            allowobj.Other5 = txtAddNewOther5.Text;
            allowobj.ProrateAllowFMLR.Value = ddlProrateFormula.SelectedValue;
            allowobj.fixNPL = chkNPLAbsent.Checked ? "T" : "F";
            allowobj.fixGRP = chkGRPFormula.Checked ? "T" : "F";
            allowobj.fixOT = chkIsFixOT.Checked ? "T" : "F";
            allowobj.isProRate = "T";
            allowobj.Code = txtCode.Text.Trim();
            allowobj.Deduction = txtDeductionAmountCode.Text;
            // CrossRate comes from the second formula list, which DropdownListDataBind fills from
            // the same PRF codes.
            allowobj.CrossRate.Value = ddlProrateFormualItem.SelectedValue;
        }

        /// <summary>       
        /// Function to clear the all controls' value in Add New Record popup
        /// </summary>
        protected void ClearAddNewRecord()
        {
            // Clear the TextBox Values
            txtAddNewOther1.Text = string.Empty;
            txtAddNewOther2.Text = string.Empty;
            txtAddNewOther3.Text = string.Empty;
            txtAddNewOther4.Text = string.Empty;
            txtAddNewOther5.Text = string.Empty;
           
            // Clears every attribute of txtCode, including readonly, which Page_Load adds back
            // later; txtCode's text is left as it is.
            txtCode.Attributes.Clear();
            txtDesc.Text = string.Empty;
            
            // Clear the Messages
            lblAddNewErrorMessage.Text = "";
            // "-1" is the marker LoadData sets when the loaded rows have no DEDUCT_CODE column, so
            // it is kept; any other value is cleared.
            if (txtDeductionAmountCode.Text != "-1")
                txtDeductionAmountCode.Text = "";
        }

        /// <summary>
        /// Function to cancel button
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // Reloads the grid and header settings from the service, so any unsaved edits on the
            // page are dropped.
            LoadData();
            btnNew.Enabled = true;
        }

        /// <summary>
        /// Function to fire an event when the user clicks Delete command in the DataGrid control. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void imgDelete_Click(object sender, EventArgs e)
        {
            int SaveConfirmFlag = 0;
            try
            {
                ProrateAllowanceBALClient clnt = new ProrateAllowanceBALClient();

                // The row to delete is named by hfCode and hfID, filled on the client; an empty
                // hfID makes Convert.ToInt32 throw a FormatException.
                Allowance allw = new Allowance();
                allw.Code = hfCode.Value;
                allw.AutoID = Convert.ToInt32(hfID.Value);
                // The delete request also carries isProRate "F", a blank CrossRate and the login
                // year, period and cycle.
                allw.isProRate = "F";
                allw.CrossRate.Value = "";
                allw.Period.Year = LoginSession.Year;
                allw.Period.Value = LoginSession.Period;
                allw.Cycle.Code = LoginSession.Cycle;

                SaveConfirmFlag = clnt.Delete(allw, accesstoken);
                // The hidden fields are cleared whatever the service returned.
                hfCode.Value = "";
                hfID.Value = "";
                // Only a 0 result shows the success message and rebinds both the picker and the
                // grid; any other result changes nothing on screen and shows no message.
                if (SaveConfirmFlag == 0)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Delete);
                    AllowDeducDataBindingPopup();
                    LoadData();
                }
            }

            catch (Exception ex)
            {
                throw ex;
            }
        }
        #region Methods

        /// <summary>
        /// Load Dynamic columns and data from DB
        /// </summary>
        private void LoadData()
        {
            ProrateAllowanceBALClient prlclient = new ProrateAllowanceBALClient();
            DataSet objds = new DataSet();
            DataTable objdt = new DataTable();
            Profile profile = new Profile();
            // Rows are loaded for the selected profile within the login period.
            profile.Code = ddlProfileCode.SelectedValue;
            profile.Period = LoginSession.Period;
            objds = prlclient.LoadByRowRange(profile, accesstoken);
            // A null DataSet binds the grid to null, which renders it empty.
            if (objds == null)
            {
                objdt = null;
            }
            else
            {
                objdt = objds.Tables[0];
            }


            if (objdt == null)
            {
                gvProrateAllowance.DataSource = null;
                gvProrateAllowance.DataBind();
            }
            else
            {

                DataView dv = new DataView(objdt);

                gvProrateAllowance.DataSource = dv;
                gvProrateAllowance.DataBind();
            }
            // "-1" marks a result without a DEDUCT_CODE column and survives ClearAddNewRecord;
            // afterwards getPaypar fills the header controls for the same profile.
            if (objdt != null && !objdt.Columns.Contains("DEDUCT_CODE")) txtDeductionAmountCode.Text = "-1";

            //Bind Paypara based on Profile Code
            getPaypar();
        }
        #endregion Methods

        protected void btnLoadALlow_Click(object sender, EventArgs e)
        {
            // Rebinds the allowance picker on demand, with the same country split as on first
            // load.
            AllowDeducDataBindingPopup(); 
        }

        protected void Page_PreRender(object sender, EventArgs e)
        {
            // PreRender runs after all event handlers, so user rights and country hiding apply to
            // the grid as it was last bound.
            UserAccess();
            if (EPayrollSession.Country != "SINGAPORE")
            {
                // NSP is hidden and unchecked outside Singapore, so AddNewObject always sends "F"
                // there.
                NSP.Visible = false;
                NSP.Checked = false;

                if (gvProrateAllowance.Rows.Count > 0)
                {
                        // Cell 6 of every row and of the header is hidden; if the column order in
                        // markup changes, a different column is hidden.
                        for (int i = 0; i < gvProrateAllowance.Rows.Count; i++)
                        {
                            gvProrateAllowance.Rows[i].Cells[6].Visible = false;
                            gvProrateAllowance.HeaderRow.Cells[6].Visible = false;
                        }
                }
            }
           
        }

        private void UserAccess()
        {
            if (Session["EPayrollToken"] != null)
            {
                // Rights come from the DtUserAccess table in the EPayrollToken session object,
                // filtered to one node; with no token or no matching row, nothing changes and the
                // markup defaults stay.
                DataTable dt = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dv = new DataView(dt);
                dv.RowFilter = "NODE_ID = '400012'";
                if (dv != null)
                {
                    if (dv.Count > 0)
                    {
                        // Without the add right, New and Cancel are both hidden.
                        if (dv[0]["ALLOW_ADD"].ToString() == "T")
                        {
                            btnNew.Visible = true;
                        }
                        else
                        {
                            btnNew.Visible = false;
                            btnCancel.Visible = false;
                        }
                        // The delete button in each grid row follows the ALLOW_DELETE flag;
                        // FindControl must find imgDelete in every row, or the next line throws.
                        if (dv[0]["ALLOW_DELETE"].ToString() == "T")
                        {
                            for (int i = 0; i < gvProrateAllowance.Rows.Count; i++)
                            {
                                Button btn = (Button)gvProrateAllowance.Rows[i].FindControl("imgDelete");
                                btn.Enabled = true;
                            }

                        }
                        else
                        {
                            for (int i = 0; i < gvProrateAllowance.Rows.Count; i++)
                            {
                                Button btn = (Button)gvProrateAllowance.Rows[i].FindControl("imgDelete");
                                btn.Enabled = false;
                            }
                        }
                        // With edit and without add rights, Save and Cancel show and New hides;
                        // with both rights the buttons stay as set above.
                        if (dv[0]["ALLOW_EDIT"].ToString() == "T")
                        {
                            if (dv[0]["ALLOW_ADD"].ToString() == "F")
                            {

                                btnSave.Visible = true;
                                btnNew.Visible = false;
                                btnCancel.Visible = true;
                            }
                        }
                        else
                        {
                            // Without the edit right, Save and Cancel appear only after New was
                            // clicked, e.g. ALLOW_ADD "T" and ALLOW_EDIT "F" give a visible New
                            // button, with Save and Cancel appearing once it sets CommandArgument
                            // to "AddNew".
                            btnSave.Visible = false;
                            btnCancel.Visible = false;
                            if (btnNew.CommandArgument == "AddNew")
                            {
                                btnSave.Visible = true;
                                btnCancel.Visible = true;
                            }
                            else
                            {
                                btnSave.Visible = false;
                                btnCancel.Visible = false;
                            }
                        }
                    }
                }
            }
        }

    }
}
