/*
 * Edits a wage matrix for one employment type and scheme, with four tiers of three amounts per
 * grid row, reading it from and saving it to the setup service. Page_Load checks the session,
 * builds the access token and reads the SalaryPage tab key. On first load it fills the employment
 * types, locks the scheme for some types and binds the grid. Every selector change and Cancel end
 * in BindGridview, which rebuilds the query from the current controls. Saving turns each row into
 * a WageHeader with four WageDetails, and UserAccess runs in PreRender so its row locks apply to
 * the final binding.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.DataUtil;
using System.Web.UI.WebControls;
using System.Drawing;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.LORREVEX
{   
    public partial class SalarySetup : EPayrollBasePage
    {      
        /// <summary>
        /// Rebuilt on every request in Page_Load and passed to every service call on this page; its
        /// Customize_Company is copied from the session before any call is made.
        /// </summary>
        Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken;
        /// <summary>
        /// Not kept in view state, so it is empty at the start of each request; handlers reassign
        /// it from ddlEmploymt before they branch on it.
        /// </summary>
        string m_EMPLOYMENT_TYPE = "";
        public string EMPLOYMENT_TYPE
        {
            get { return m_EMPLOYMENT_TYPE; }
            set { m_EMPLOYMENT_TYPE = value; }
        }
        /// <summary>
        /// Tab key from the SalaryPage query string, recomputed by LinkedPress on every request.
        /// The value "FRS" switches the column captions to S1/S2/S3, hides the wage-type choice and
        /// forces wage type 14 on both load and save.
        /// </summary>
        string page = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            // GetAccessToken needs both session tokens; without them the user is sent to the
            // solution's timeout page.
            if (Session["LoginToken"] == null || Session["DbToken"] == null)
                Response.Redirect("/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/timeout.html");

            accesstoken = GetAccessToken();
            accesstoken.Customize_Company = EPayrollSession.Customize_Company;

            // Must run before the first-load block and before any handler calls BindGridview,
            // because both branch on page being "FRS".
            page = LinkedPress();
            if (!IsPostBack)
            {
                // Fills ddlEmploymt first, so its first item by description becomes the employment
                // type read on the next lines.
                EmploymtDropdown();                
                btnPopup.Visible = false;
                ddlScheme.Enabled = true;
                EMPLOYMENT_TYPE = ddlEmploymt.SelectedValue;
                // These types have a fixed scheme: HRIC gets F, and HRCA and SAGA get L. The
                // scheme list is then disabled, so BindGridview always queries that scheme.
                if (EMPLOYMENT_TYPE == "HRIC")
                {
                    ddlScheme.SelectedValue = "F";
                    ddlScheme.Enabled = false;
                }

                if (EMPLOYMENT_TYPE == "HRCA" || EMPLOYMENT_TYPE == "SAGA")
                {
                    ddlScheme.SelectedValue = "L";
                    ddlScheme.Enabled = false;
                }
                // SATM and SAEE rows are keyed by education code within a chosen occupation. Other
                // types list occupations with MIN/MID/MAX captions per tier, which the FRS tab
                // replaces with S1/S2/S3.
                if (EMPLOYMENT_TYPE == "SATM" || EMPLOYMENT_TYPE == "SAEE")
                {
                    lblDesc.Text = "EDUCATION";
                }
                else
                {
                    lblDesc.Text = "OCCUPATION";
                    lblT1Min.Text = "MIN";
                    lblT1Mid.Text = "MID";
                    lblT1Max.Text = "MAX";
                    lblT2Min.Text = "MIN";
                    lblT2Mid.Text = "MID";
                    lblT2Max.Text = "MAX";
                    lblT3Min.Text = "MIN";
                    lblT3Mid.Text = "MID";
                    lblT3Max.Text = "MAX";
                    lblT4Min.Text = "MIN";
                    lblT4Mid.Text = "MID";
                    lblT4Max.Text = "MAX";
                    rdoWageType.Visible = true;
                    if (page == "FRS")
                    {
                        lblT1Min.Text = "S1";
                        lblT1Mid.Text = "S2";
                        lblT1Max.Text = "S3";
                        lblT2Min.Text = "S1";
                        lblT2Mid.Text = "S2";
                        lblT2Max.Text = "S3";
                        lblT3Min.Text = "S1";
                        lblT3Mid.Text = "S2";
                        lblT3Max.Text = "S3";
                        lblT4Min.Text = "S1";
                        lblT4Mid.Text = "S2";
                        lblT4Max.Text = "S3";
                        rdoWageType.Visible = false;
                    }
                }
                
                    // The wage-type list is rebuilt only outside the FRS tab; value 1 is then
                    // selected so Amount formats plain numbers, not percentages, on the first
                    // bind.
                    if (page != "FRS")
                        BindWageType("HRRT");
                    rdoWageType.SelectedValue = "1";
                    BindGridview();
                    // Read after BindGridview so that it counts the rows just bound.
                    lblTotalCount.Text = "Total Record Count:" + gvWageSetup.Rows.Count.ToString();
                    // Carries the employment type into the rendered form; it is refreshed here and
                    // whenever ddlEmploymt changes.
                    hidEmpType.Value = EMPLOYMENT_TYPE;
                    if (EMPLOYMENT_TYPE == "SATM" || EMPLOYMENT_TYPE == "SAEE")
                    {
                        // The occupation picker is shown only for the education-keyed types, whose
                        // grid rows depend on the selected occupation.
                        tblOccupation.Visible = true;
                    }
                    else
                    {
                        tblOccupation.Visible = false;
                    }
                LoadValidationDialog(350, false);                
            }            
            // Called on every request, postbacks included, so the setup for divAIdialog and
            // btnPopup is repeated after each round trip.
            JQueryDialog("divAIdialog", btnPopup.ID, "Special AI Setting", 600, false, true, EPayrollBasePage.JQueryUIEffectShow.fade, EPayrollBasePage.JQueryUIEffectHide.fade, false);
        }

        /// <summary>
        /// Reads and URL-decodes SalaryPage, then looks that string up as a control ID so the
        /// matching tab anchor (HRRT, HRMT, SEQS or FRS) gets the active CSS class. The query value
        /// must name an HtmlAnchor on this page, since the FindControl result is cast and used
        /// directly.
        /// </summary>
        protected string LinkedPress()
        {
            string page = "";

            if (Request.QueryString["SalaryPage"] != null)
            {
                page = Server.UrlDecode(Request.QueryString["SalaryPage"].ToString());
            }

            System.Web.UI.HtmlControls.HtmlAnchor Active_button = (System.Web.UI.HtmlControls.HtmlAnchor)Page.FindControl(page);
            Active_button.Attributes.Add("class", "nav-link active");

            return page;
        }

        /// <summary>
        /// Runs after all postback handlers have rebound the grid, so the access rules in
        /// UserAccess apply to the rows that will actually render.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            UserAccess();
        }

        /// <summary>
        /// Fills ddlOccupation from LoadDistinctOccupation for the current EMPLOYMENT_TYPE, which
        /// must already be set. A computed DESC_CODE column shows column 1 followed by column 0 in
        /// brackets. For example, "Clerk" and "C01" give "Clerk [C01]". The list is sorted by
        /// column 1. On an empty result the list is left as it was.
        /// </summary>
        private void LoadCodeAndBindDropDown()
        {
            Lorrerex.eSolution.ePayroll.BO.WageHeader header = new Lorrerex.eSolution.ePayroll.BO.WageHeader();
            header.OccuMap.Code = EMPLOYMENT_TYPE;
            header.OccuMap.mapType = "ETT_OCU";
            header.Category = "OCU";

            Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient BALClient = new Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient();

            DataTable dt = BALClient.LoadDistinctOccupation(header, accesstoken).Tables[0];
            if (dt.Rows.Count > 0)
            {
                DataColumn concatCol = dt.Columns.Add("DESC_CODE");
                concatCol.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName  + "+']'";
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                ddlOccupation.DataSource = dt;
                ddlOccupation.DataBind();
            }
        }

        /// <summary>
        /// Loads the ETT code list, turns the OccuMap list into a DataTable and adds DESC_CODE =
        /// DESC + " [" + CODE + "]" for display, sorted by DESC. An empty list leaves ddlEmploymt
        /// unbound and shows "Category not found.", so Page_Load then reads an empty SelectedValue.
        /// </summary>
        private void EmploymtDropdown()
        {
            List<Lorrerex.eSolution.ePayroll.BO.OccuMap> occuMap = new List<Lorrerex.eSolution.ePayroll.BO.OccuMap>();
            Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient BALClient = new Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient();

            occuMap = BALClient.LoadDDL(accesstoken, "ETT");
            DataTable dt = occuMap.ToTable();                
            if (dt.Rows.Count > 0)
            {
                DataColumn concatCol = dt.Columns.Add("DESC_CODE");
                concatCol.Expression = dt.Columns["DESC"].ColumnName + "+' ['+" + dt.Columns["CODE"].ColumnName + "+']'";
                dt.DefaultView.Sort = dt.Columns["DESC"].ColumnName + " ASC";
                ddlEmploymt.DataSource = dt;
                ddlEmploymt.DataBind();
            }
            else
            {
                Lorrerex.WebUtil.MsgBox.MsgPrompt(Page, "Category not found.");
            }            
        }

        /// <summary>
        /// Formats a grid or Special AI value as text. With wage type 2 or 4 selected it shows two
        /// decimals and a percent sign, so 12.5 gives "12.50%". Otherwise round picks 6 or 2
        /// decimals, so 1234.5 with round 2 gives "1,234.50" in an en-US culture. Any round other
        /// than 2 or 6 returns an empty string. The save handlers strip the "%" again, and
        /// Convert.ToDecimal accepts the group separators, so displayed values parse back.
        /// </summary>
        public string Amount(object value, int round)
        {
            string retVal="";
            if (value.ToString() == "" || Convert.ToDouble(value) == 0)
            {
                value = "0";
            }
            if(rdoWageType.SelectedValue == "2" || rdoWageType.SelectedValue == "4")
            {
                retVal = string.Format("{0:n2}", Convert.ToDouble(value), 2) + "%";
            }
            else
            {
                if (round == 6)
                {
                    retVal = string.Format("{0:n6}", Convert.ToDouble(value), 6);
                }
                if (round == 2)
                {
                    retVal = string.Format("{0:n2}", Convert.ToDouble(value), 2);
                }
            }
            return retVal;
        }
        
        /// <summary>
        /// Builds a WageHeader filter from the dropdowns and wage type, fetches the matrix and the
        /// Special AI data in one DataSet, and binds both. SAEE/SATM query by education code within
        /// the selected occupation and keep grid column 2 hidden. Other types query occupations
        /// through the ETT_OCU map and show column 2.
        /// </summary>
        private void BindGridview()
        {
            DataSet ds = new DataSet();
            Lorrerex.eSolution.ePayroll.SetupService.SetupBALClient BALClient = new Lorrerex.eSolution.ePayroll.SetupService.SetupBALClient();
            Lorrerex.eSolution.ePayroll.BO.WageHeader header = new Lorrerex.eSolution.ePayroll.BO.WageHeader();
            // Resyncs the field, because EMPLOYMENT_TYPE does not survive postbacks.
            EMPLOYMENT_TYPE = ddlEmploymt.SelectedValue;
            header.EMPLOYMENT_TYPE = ddlEmploymt.SelectedValue;
            header.SCHEME = ddlScheme.SelectedValue;

            // The FRS tab always uses wage type 14; otherwise the selected radio value 1 to 4 is
            // converted and sent.
            if (page == "FRS")
                header.WAGE_TYPE = 14;
            else
                header.WAGE_TYPE = Convert.ToInt16(rdoWageType.SelectedValue);
            gvWageSetup.Columns[2].Visible = false;
            if (EMPLOYMENT_TYPE == "SAEE" || EMPLOYMENT_TYPE == "SATM")
            {
                header.OCCUPATION_CODE = ddlOccupation.SelectedValue;
                header.OccuMap.Code = EMPLOYMENT_TYPE;
                header.CodeType = "EDU";
                lblSalaried.Text = "EDUCATION";
            }
            else
            {
                header.OccuMap.Code = EMPLOYMENT_TYPE;
                header.OccuMap.mapType = "ETT_OCU";
                header.CodeType = "OCU";
                gvWageSetup.Columns[2].Visible = true;
            }

            ds = BALClient.GetOccupationAndWageMatrix(header,accesstoken);
            // A GridView bound to a DataSet without a DataMember shows its first table; the named
            // tables below feed the Special AI boxes instead.
            gvWageSetup.DataSource = ds;
            gvWageSetup.DataBind();

            DataTable dtSpecailAI = ds.Tables["dt_special_ai"];
            DataTable dtWspecialAI = ds.Tables["dt_esetup"];

            // Cleared first so that an empty dt_special_ai result shows blanks rather than values
            // from the previous selection.
            txtSR.Text = string.Empty;
            txtSP.Text = string.Empty;
            txtEP.Text = string.Empty;
            // Only the first row is used. Because it goes through Amount, the current wage type
            // decides whether a percent sign is added.
            if (dtSpecailAI != null && dtSpecailAI.Rows.Count > 0)
            {
                txtSR.Text = Amount(dtSpecailAI.Rows[0]["MIN_AMT"], 2);
                txtSP.Text = Amount(dtSpecailAI.Rows[0]["MID_AMT"], 2);
                txtEP.Text = Amount(dtSpecailAI.Rows[0]["MAX_AMT"], 2);
            }

            // dt_esetup holds PARAM/VALUE pairs. Only special_ai_start_date and
            // special_ai_end_date are read, matched after trimming and lower-casing, and a blank
            // VALUE gives a blank box. If several rows share a key, the last one wins. When the
            // table is missing or empty, the date boxes keep their previous text.
            if (dtWspecialAI != null && dtWspecialAI.Rows.Count > 0)
            {
                txtFromDate.Text = string.Empty;
                txtToDate.Text = string.Empty;
                for (int rowCount = 0; rowCount < dtWspecialAI.Rows.Count; rowCount++)
                {
                    if (dtWspecialAI.Rows[rowCount]["PARAM"].ToString().ToLower().Trim() == "special_ai_start_date")
                        txtFromDate.Text = dtWspecialAI.Rows[rowCount]["VALUE"].ToString().Trim() == string.Empty ? "" : Convert.ToDateTime(dtWspecialAI.Rows[rowCount]["VALUE"]).ToShortDateString();
                    if (dtWspecialAI.Rows[rowCount]["PARAM"].ToString().ToLower().Trim() == "special_ai_end_date")
                        txtToDate.Text = dtWspecialAI.Rows[rowCount]["VALUE"].ToString().Trim() == string.Empty ? "" : Convert.ToDateTime(dtWspecialAI.Rows[rowCount]["VALUE"]).ToShortDateString();
                }
            }
        }

        /// <summary>
        /// Discards unsaved edits by rebinding the grid from the service.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            BindGridview();
        }

        /// <summary>
        /// Builds one WageHeader per grid row from its DataKeys and its twelve tier boxes, saves
        /// them all in one SaveWageSetup call, rebinds the grid and shows a success message. The
        /// grid must carry CODE and, for non-education types, JOBGRADE as data keys. Every box must
        /// hold a decimal once "%" is removed. A blank or non-numeric box makes Convert.ToDecimal
        /// throw before the save call, so nothing is saved and the exception propagates.
        /// </summary>
        protected void btnSaveAndViewList_Click(object sender, EventArgs e)
        {
            try
            {
                List<Lorrerex.eSolution.ePayroll.BO.WageHeader> lstWageHeader = new List<Lorrerex.eSolution.ePayroll.BO.WageHeader>();
                Lorrerex.eSolution.ePayroll.BO.WageHeader wageHead = new Lorrerex.eSolution.ePayroll.BO.WageHeader();

                List<Lorrerex.eSolution.ePayroll.BO.WageDetails> lstWageDetail = new List<Lorrerex.eSolution.ePayroll.BO.WageDetails>();
                Lorrerex.eSolution.ePayroll.BO.WageDetails wageDetail = new Lorrerex.eSolution.ePayroll.BO.WageDetails();

                EMPLOYMENT_TYPE = ddlEmploymt.SelectedValue;

                for (int iRow = 0; iRow < gvWageSetup.Rows.Count; iRow++)
                {
                    wageHead = new Lorrerex.eSolution.ePayroll.BO.WageHeader();
                    wageHead.EMPLOYMENT_TYPE = ddlEmploymt.SelectedValue;
                    wageHead.SCHEME = ddlScheme.SelectedValue;
                    wageHead.OCCUPATION_CODE = (string)gvWageSetup.DataKeys[iRow].Values["CODE"];
                    // For SAEE/SATM the row code is an education code and the selected occupation
                    // becomes OCCUPATION_CODE; otherwise the row code is the occupation and the
                    // row's JOBGRADE is sent as well.
                    if (EMPLOYMENT_TYPE == "SAEE" || EMPLOYMENT_TYPE == "SATM")
                    {
                        wageHead.EDUCATION_CODE = (string)gvWageSetup.DataKeys[iRow].Values["CODE"];
                        wageHead.OCCUPATION_CODE = ddlOccupation.SelectedValue;
                    }
                    else
                    {
                        wageHead.JOB_GRADE = (string)gvWageSetup.DataKeys[iRow].Values["JOBGRADE"];
                    }
                    if (page == "FRS")
                        wageHead.WAGE_TYPE = 14;
                    else
                        wageHead.WAGE_TYPE = Convert.ToInt16(rdoWageType.SelectedValue);

                    #region Tier 1
                    // Each tier reads the T{n}Min, T{n}Mid and T{n}Max boxes from the row template
                    // and adds one WageDetails tagged '1' to '4', so every header carries four
                    // details in tier order.
                    TextBox T1Min = (TextBox)gvWageSetup.Rows[iRow].FindControl("T1Min");
                    TextBox T1Mid = (TextBox)gvWageSetup.Rows[iRow].FindControl("T1Mid");
                    TextBox T1Max = (TextBox)gvWageSetup.Rows[iRow].FindControl("T1Max");
                    wageDetail = new Lorrerex.eSolution.ePayroll.BO.WageDetails();
                    wageDetail.MIN_AMT = Convert.ToDecimal(T1Min.Text.Replace("%", ""));
                    wageDetail.MID_AMT = Convert.ToDecimal(T1Mid.Text.Replace("%", ""));
                    wageDetail.MAX_AMT = Convert.ToDecimal(T1Max.Text.Replace("%", ""));
                    wageDetail.TIER = '1';
                    wageHead.DetailList.Add(wageDetail);
                    #endregion

                    #region Tier 2
                    TextBox T2Min = (TextBox)gvWageSetup.Rows[iRow].FindControl("T2Min");
                    TextBox T2Mid = (TextBox)gvWageSetup.Rows[iRow].FindControl("T2Mid");
                    TextBox T2Max = (TextBox)gvWageSetup.Rows[iRow].FindControl("T2Max");
                    wageDetail = new Lorrerex.eSolution.ePayroll.BO.WageDetails();
                    wageDetail.MIN_AMT = Convert.ToDecimal(T2Min.Text.Replace("%", ""));
                    wageDetail.MID_AMT = Convert.ToDecimal(T2Mid.Text.Replace("%", ""));
                    wageDetail.MAX_AMT = Convert.ToDecimal(T2Max.Text.Replace("%", ""));
                    wageDetail.TIER = '2';
                    wageHead.DetailList.Add(wageDetail);
                    #endregion

                    #region Tier 3
                    TextBox T3Min = (TextBox)gvWageSetup.Rows[iRow].FindControl("T3Min");
                    TextBox T3Mid = (TextBox)gvWageSetup.Rows[iRow].FindControl("T3Mid");
                    TextBox T3Max = (TextBox)gvWageSetup.Rows[iRow].FindControl("T3Max");
                    wageDetail = new Lorrerex.eSolution.ePayroll.BO.WageDetails();
                    wageDetail.MIN_AMT = Convert.ToDecimal(T3Min.Text.Replace("%", ""));
                    wageDetail.MID_AMT = Convert.ToDecimal(T3Mid.Text.Replace("%", ""));
                    wageDetail.MAX_AMT = Convert.ToDecimal(T3Max.Text.Replace("%", ""));
                    wageDetail.TIER = '3';
                    wageHead.DetailList.Add(wageDetail);
                    #endregion

                    #region Tier 4
                    TextBox T4Min = (TextBox)gvWageSetup.Rows[iRow].FindControl("T4Min");
                    TextBox T4Mid = (TextBox)gvWageSetup.Rows[iRow].FindControl("T4Mid");
                    TextBox T4Max = (TextBox)gvWageSetup.Rows[iRow].FindControl("T4Max");
                    wageDetail = new Lorrerex.eSolution.ePayroll.BO.WageDetails();
                    wageDetail.MIN_AMT = Convert.ToDecimal(T4Min.Text.Replace("%", ""));
                    wageDetail.MID_AMT = Convert.ToDecimal(T4Mid.Text.Replace("%", ""));
                    wageDetail.MAX_AMT = Convert.ToDecimal(T4Max.Text.Replace("%", ""));
                    wageDetail.TIER = '4';
                    wageHead.DetailList.Add(wageDetail);
                    #endregion

                    lstWageHeader.Add(wageHead);

                }

                Lorrerex.eSolution.ePayroll.SetupService.SetupBALClient BALClient = new Lorrerex.eSolution.ePayroll.SetupService.SetupBALClient();
                BALClient.SaveWageSetup(lstWageHeader, new Lorrerex.eSolution.ePayroll.BO.TenureAdjustment(), accesstoken);
                BindGridview();
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Success, EPayrollBasePage.MsgBoxMessageType.Update);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Looks up the rights row for node 2790 in the session's EPayrollToken access table. With
        /// ALLOW_EDIT "T", cell 2 of each row is enabled. Any other value disables and greys every
        /// row, adds an "Access Denied" tooltip and hides the save button. With no token or no
        /// matching row, nothing changes.
        /// </summary>
        private void UserAccess()
        {
            DataTable dt = null;
            if (Session["EPayrollToken"] != null)
            {
                dt = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dataView = new DataView(dt);
                dataView.RowFilter = "NODE_ID = '2790'";
                if (dataView != null && dataView.Count > 0)
                {
                    if (dataView[0]["ALLOW_EDIT"].ToString() == "T")
                    {
                        for (int j = 0; j < gvWageSetup.Rows.Count; j++)
                        {
                            gvWageSetup.Rows[j].Cells[2].Enabled = true;
                        }
                    }
                    else
                    {
                        for (int j = 0; j < gvWageSetup.Rows.Count; j++)
                        {
                            gvWageSetup.Rows[j].Enabled = false;
                            gvWageSetup.Rows[j].ToolTip = "Access Denied";
                            gvWageSetup.Rows[j].BackColor = Color.Gray;
                        }
                        btnSaveAndViewList.Visible = false;
                    }
                }
                
                
            }
        }

        /// <summary>
        /// Scheme, occupation and wage-type changes only rebind; they rely on Page_Load having
        /// already set page and accesstoken.
        /// </summary>
        protected void ddlScheme_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindGridview();
        }

        protected void ddlOccupation_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindGridview();
        }

        /// <summary>
        /// Sets the tier captions for the chosen wage type before rebinding. Values 2 and 4 show
        /// headings with "%", 3 shows the same headings without it, and anything else falls back to
        /// TIER 1 to TIER 4. The occupation and salaried header labels always get matching text.
        /// </summary>
        protected void rdoWageType_SelectedIndexChanged(object sender, EventArgs e)
        {                       
            if (rdoWageType.SelectedValue == "2" || rdoWageType.SelectedValue == "4")
            {
                lblTier1.Text = "UA %";
                lblTier2.Text = "SIR %";
                lblTier3.Text = "SP %";
                lblTier4.Text = "EP %";
                lblsalariedT1.Text = "UA %";
                lblsalariedT2.Text = "SIR %";
                lblsalariedT3.Text = "SP %";
                lblsalariedT4.Text = "EP %";
            }//Salary Increment
            else if (rdoWageType.SelectedValue == "3")
            {
                lblTier1.Text = "UA";
                lblTier2.Text = "SIR";
                lblTier3.Text = "SP";
                lblTier4.Text = "EP";
                lblsalariedT1.Text = "UA";
                lblsalariedT2.Text = "SIR";
                lblsalariedT3.Text = "SP";
                lblsalariedT4.Text = "EP";
            }
            else 
            {
                lblTier1.Text = "TIER 1";
                lblTier2.Text = "TIER 2";
                lblTier3.Text = "TIER 3";
                lblTier4.Text = "TIER 4";
                lblsalariedT1.Text = "TIER 1";
                lblsalariedT2.Text = "TIER 2";
                lblsalariedT3.Text = "TIER 3";
                lblsalariedT4.Text = "TIER 4";
            }


           

            BindGridview();
        }

        /// <summary>
        /// Re-enables the scheme list, then relocks it for types with a fixed scheme, as on first
        /// load. BindWageType resets the wage type to Salary and the captions before the rebind.
        /// The Special AI button is shown only for HRCO.
        /// </summary>
        protected void ddlEmploymt_SelectedIndexChanged(object sender, EventArgs e)
        {            
            EMPLOYMENT_TYPE = ddlEmploymt.SelectedValue;
            ddlScheme.Enabled = true;
            if (EMPLOYMENT_TYPE == "HRIC")
            {
                ddlScheme.SelectedValue = "F";
                ddlScheme.Enabled = false;
            }

            if (EMPLOYMENT_TYPE == "HRCA" || EMPLOYMENT_TYPE == "SAGA")
            {
                ddlScheme.SelectedValue = "L";
                ddlScheme.Enabled = false;
            }
            if (EMPLOYMENT_TYPE == "SATM" || EMPLOYMENT_TYPE == "SAEE")
            {
                // Must come before BindGridview, which reads ddlOccupation's selected value for
                // these types.
                LoadCodeAndBindDropDown();
                lblDesc.Text = "EDUCATION";
            }
            else
            {
                lblDesc.Text = "OCCUPATION";
            }
            
            
            BindWageType(EMPLOYMENT_TYPE);
            BindGridview();
            lblTotalCount.Text = "Total Record Count:" + gvWageSetup.Rows.Count.ToString();
            if (EMPLOYMENT_TYPE == "SATM" || EMPLOYMENT_TYPE == "SAEE")
                tblOccupation.Visible = true;
            else
                tblOccupation.Visible = false;

            hidEmpType.Value = EMPLOYMENT_TYPE;
            if (EMPLOYMENT_TYPE == "HRCO")
                btnPopup.Visible = true;
            else
                btnPopup.Visible = false;
        
        }

        /// <summary>
        /// Replaces the four wage-type options, selects the first (Salary, value 1) and resets
        /// every tier caption to TIER 1 to TIER 4, so the captions match the reset selection.
        /// </summary>
        protected void BindWageType(string emptype)
        {
            rdoWageType.Items.Clear();
            rdoWageType.Items.Add(new ListItem("Salary", "1"));
            rdoWageType.Items.Add(new ListItem("Performance Rating", "2"));
            rdoWageType.Items.Add(new ListItem("Salary Increment", "3"));
            rdoWageType.Items.Add(new ListItem("Performance Bonus", "4"));

            rdoWageType.SelectedIndex = 0;
            lblTier1.Text = "TIER 1";
            lblTier2.Text = "TIER 2";
            lblTier3.Text = "TIER 3";
            lblTier4.Text = "TIER 4";
            lblsalariedT1.Text = "TIER 1";
            lblsalariedT2.Text = "TIER 2";
            lblsalariedT3.Text = "TIER 3";
            lblsalariedT4.Text = "TIER 4";
        }


        /// <summary>
        /// Saves the three Special AI amounts as one header with employment type SPAI, wage type 10
        /// and the current scheme. It returns early unless HRCO is selected, the only type for
        /// which btnPopup is shown. txtSR, txtSP and txtEP map to MIN, MID and MAX with "%"
        /// removed; a non-numeric value throws before anything is saved.
        /// </summary>
        protected void SetSpecialIncrmentData()
        {
            try
            {
                List<Lorrerex.eSolution.ePayroll.BO.WageHeader> lstWageHeader = new List<Lorrerex.eSolution.ePayroll.BO.WageHeader>();
                List<Lorrerex.eSolution.ePayroll.BO.WageDetails> lstWageDetail = new List<Lorrerex.eSolution.ePayroll.BO.WageDetails>();
                Lorrerex.eSolution.ePayroll.BO.WageHeader wageHead = new Lorrerex.eSolution.ePayroll.BO.WageHeader();
                Lorrerex.eSolution.ePayroll.BO.WageDetails wageDetail = new Lorrerex.eSolution.ePayroll.BO.WageDetails();

                if (ddlEmploymt.SelectedValue != "HRCO")
                    return;

                wageHead = new Lorrerex.eSolution.ePayroll.BO.WageHeader();
                wageHead.EMPLOYMENT_TYPE = "SPAI";
                wageHead.SCHEME = ddlScheme.SelectedValue;
                wageHead.WAGE_TYPE = 10;
                wageDetail = new Lorrerex.eSolution.ePayroll.BO.WageDetails();
                wageDetail.MIN_AMT = Convert.ToDecimal(txtSR.Text.Replace("%", ""));
                wageDetail.MID_AMT = Convert.ToDecimal(txtSP.Text.Replace("%", ""));
                wageDetail.MAX_AMT = Convert.ToDecimal(txtEP.Text.Replace("%", ""));

                lstWageHeader.Add(wageHead);
                wageHead.DetailList.Add(wageDetail);

                Lorrerex.eSolution.ePayroll.SetupService.SetupBALClient BALClient = new Lorrerex.eSolution.ePayroll.SetupService.SetupBALClient();
                BALClient.SaveWageSetup(lstWageHeader, new Lorrerex.eSolution.ePayroll.BO.TenureAdjustment(), accesstoken);
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Success, EPayrollBasePage.MsgBoxMessageType.Update);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        protected void btnSaveSpecialAI_Click(object sender, EventArgs e)
        {
            SetSpecialIncrmentData();
        }
    }
}
