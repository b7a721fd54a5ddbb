/*
 * Drives the allowance section of a pay-record editing page. It sets which controls in each row of
 * the ad hoc allowance grid are usable or visible, based on the allowance code, the two hidden
 * fund codes, the country, the currency mode and the hide-wage settings. It binds the pick-lists
 * for allowance or deduction codes and currency codes, whose rows call client-side GetValue or
 * GetCurencyCode when clicked. It also exposes a page method that fetches an exchange rate from
 * the pay-engine service, and helpers that open and close a database connection. Paginate moves
 * the employee dropdown, reloads the record, and then calls MoveButtonDisable to update the
 * navigation buttons and the selected employee stored in the session.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.Drawing;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using System.Web;
using System.Web.UI;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class N_ModifyPayrecord : EPayrollBasePage
    {
        /// <summary>
        /// Walks every row of gvAdhocAllowance and adjusts its controls, then writes currency codes
        /// into the section legends. Checks run in a fixed order, and later blocks can override
        /// earlier ones. For example, the hide-wage block disables the code and currency controls
        /// no matter what the code-based blocks decided.
        /// </summary>
        protected void DisableEnableAllowance()
        {
            string sAllowCode = string.Empty;
            // sEpfCode is read from txtType and is used only in the Singapore BASIC check further
            // down, which tests its first character for D or H.
            string sEpfCode = txtType.Text.Trim();
            if (gvAdhocAllowance.Rows.Count > 0)
            {
                for (int RowIndex = 0; RowIndex < gvAdhocAllowance.Rows.Count; RowIndex++)
                {
                    System.Web.UI.WebControls.TextBox txtCode = (System.Web.UI.WebControls.TextBox)gvAdhocAllowance.Rows[RowIndex].FindControl("txtCode");
                    System.Web.UI.WebControls.Button btnPopupAllowance = (System.Web.UI.WebControls.Button)gvAdhocAllowance.Rows[RowIndex].FindControl("btnPopupAllowance");
                    System.Web.UI.WebControls.Label lblTax = (System.Web.UI.WebControls.Label)gvAdhocAllowance.Rows[RowIndex].FindControl("lblTax");
                    System.Web.UI.WebControls.TextBox txtTransactCur = (System.Web.UI.WebControls.TextBox)gvAdhocAllowance.Rows[RowIndex].FindControl("txtTransactCur");
                    System.Web.UI.WebControls.Button btnTransactCur = (System.Web.UI.WebControls.Button)gvAdhocAllowance.Rows[RowIndex].FindControl("btnTransactCur");
                    System.Web.UI.WebControls.TextBox txtFrequency = (System.Web.UI.WebControls.TextBox)gvAdhocAllowance.Rows[RowIndex].FindControl("txtFrequency");
                    System.Web.UI.WebControls.TextBox txtRate = (System.Web.UI.WebControls.TextBox)gvAdhocAllowance.Rows[RowIndex].FindControl("txtRate");
                    System.Web.UI.WebControls.Button imgDelete = (System.Web.UI.WebControls.Button)gvAdhocAllowance.Rows[RowIndex].FindControl("imgDelete");
                    System.Web.UI.WebControls.TextBox txtallowexchange = (System.Web.UI.WebControls.TextBox)gvAdhocAllowance.Rows[RowIndex].FindControl("txtallowexchange");
                    System.Web.UI.WebControls.TextBox txtallowamount = (System.Web.UI.WebControls.TextBox)gvAdhocAllowance.Rows[RowIndex].FindControl("txtallowamount");
                    System.Web.UI.WebControls.Button btnUemsPopup = (System.Web.UI.WebControls.Button)gvAdhocAllowance.Rows[RowIndex].FindControl("btnUemsPopup");
                    TextBox txtAmt;
                    // In MULTI currency mode the row's editable amount is txtContractAmt,
                    // otherwise txtLocalAmount. Every later amount step works through txtAmt, so
                    // it always targets the box that fits the current mode.
                    if (EPayrollSession.sMultiCurrency == "MULTI")
                    {
                        txtAmt = (System.Web.UI.WebControls.TextBox)gvAdhocAllowance.Rows[RowIndex].FindControl("txtContractAmt");
                    }
                    else {
                        txtAmt = (System.Web.UI.WebControls.TextBox)gvAdhocAllowance.Rows[RowIndex].FindControl("txtLocalAmount");
                    }
                    CheckBox chkSplitAmt = (System.Web.UI.WebControls.CheckBox)gvAdhocAllowance.Rows[RowIndex].FindControl("chkSplitAmt");                    
                    HiddenField hfGvRowState = (HiddenField)gvAdhocAllowance.Rows[RowIndex].FindControl("hfGvRowState");

                    // Rows marked "delete" are only hidden with CSS. They stay in the grid and
                    // still go through every step below.
                    if (hfGvRowState.Value == "delete")
                    {
                        gvAdhocAllowance.Rows[RowIndex].Style.Add("display", "none !important;");
                    }

                    sAllowCode = txtCode.Text.Trim();

                    // A BASIC row keeps its code, currency and delete button locked. Its amount is
                    // editable only when the country's adjust-basic checkbox is checked:
                    // chkIsAdjustBasicMy in Malaysia, chkIsAdjustBasic elsewhere.
                    if (sAllowCode == "BASIC")
                    {
                        btnPopupAllowance.Enabled = false;
                        btnPopupAllowance.CssClass = "searchImgDisable";
                        txtCode.Enabled = false;
                        btnTransactCur.Enabled = false;
                        btnTransactCur.CssClass = "searchImgDisable";
                        txtTransactCur.Enabled = false;
                        imgDelete.CssClass = "deleteImgDisabled";
                        imgDelete.Enabled = false;

                        if (EPayrollSession.Country == "MALAYSIA")
                        {
                            if (!chkIsAdjustBasicMy.Checked)
                                txtAmt.Enabled = false;
                            else
                                txtAmt.Enabled = true;
                        }
                        else {
                            if (!chkIsAdjustBasic.Checked)
                                txtAmt.Enabled = false;
                            else
                                txtAmt.Enabled = true;
                        }
                        btnUemsPopup.Visible = false;
                    }

                    // Fund-code rules. With both hidden codes empty, nothing happens. With exactly
                    // one set, only the row whose code equals it is locked. The
                    // CDAC/SINDA/MOSQ/EUCF branch is the final else-if, so it runs only when both
                    // codes are set. Example: hfFundCode1 = "CDAC" and hfFundCode2 empty locks a
                    // CDAC row, while a SINDA row stays editable.
                    if ((hfFundCode1.Value.Trim() == string.Empty) && (hfFundCode2.Value.Trim() == string.Empty))
                    {
                    }
                    else if ((hfFundCode1.Value.Trim() != string.Empty) && (hfFundCode2.Value.Trim() == string.Empty))
                    {
                        if (hfFundCode1.Value.Trim() == sAllowCode)
                        {
                            btnPopupAllowance.Enabled = false;
                            btnPopupAllowance.CssClass = "searchImgDisable";
                            txtCode.Enabled = false;
                            btnTransactCur.Enabled = false;
                            btnTransactCur.CssClass = "searchImgDisable";
                            txtTransactCur.Enabled = false;
                            imgDelete.CssClass = "deleteImgDisabled";
                            imgDelete.Enabled = false;
                            btnUemsPopup.Visible = false;
                        }
                    }
                    else if ((hfFundCode1.Value.Trim() == string.Empty) && (hfFundCode2.Value.Trim() != string.Empty))
                    {
                        if (hfFundCode2.Value.Trim() == sAllowCode)
                        {
                            btnPopupAllowance.Enabled = false;
                            btnPopupAllowance.CssClass = "searchImgDisable";
                            txtCode.Enabled = false;
                            btnTransactCur.Enabled = false;
                            btnTransactCur.CssClass = "searchImgDisable";
                            txtTransactCur.Enabled = false;
                            imgDelete.CssClass = "deleteImgDisabled";
                            imgDelete.Enabled = false;
                            btnUemsPopup.Visible = false;
                        }
                    }
                    else if (("CDAC" == sAllowCode) || ("SINDA" == sAllowCode) || ("MOSQ" == sAllowCode) || ("EUCF" == sAllowCode))
                    {
                        btnPopupAllowance.Enabled = false;
                        btnPopupAllowance.CssClass = "searchImgDisable";
                        txtCode.Enabled = false;
                        btnTransactCur.Enabled = false;
                        btnTransactCur.CssClass = "searchImgDisable";
                        txtTransactCur.Enabled = false;
                        imgDelete.CssClass = "deleteImgDisabled";
                        imgDelete.Enabled = false;
                        btnUemsPopup.Visible = false;
                    }

                    // Cell indexes are grid column positions. Singapore hides cells 2, 3 and 5 and
                    // tints cell 10. Malaysia shows 2, 3 and 5. Other countries show 5 and hide 2
                    // and 3.
                    if (EPayrollSession.Country != "SINGAPORE")
                    {
                        gvAdhocAllowance.Rows[RowIndex].Cells[5].Visible = true;
                        if (EPayrollSession.Country == "MALAYSIA")
                        {
                            gvAdhocAllowance.Rows[RowIndex].Cells[2].Visible = true;
                            gvAdhocAllowance.Rows[RowIndex].Cells[3].Visible = true;
                        }
                        else {
                            gvAdhocAllowance.Rows[RowIndex].Cells[2].Visible = false;
                            gvAdhocAllowance.Rows[RowIndex].Cells[3].Visible = false;
                        }
                    }
                    else {
                        gvAdhocAllowance.Rows[RowIndex].Cells[10].BackColor = ColorTranslator.FromHtml("#F2F7F3");
                        gvAdhocAllowance.Rows[RowIndex].Cells[5].Visible = false;
                        gvAdhocAllowance.Rows[RowIndex].Cells[2].Visible = false;
                        gvAdhocAllowance.Rows[RowIndex].Cells[3].Visible = false;
                    }

                    
                    // Outside MULTI mode, cells 6, 7, 8 and 12 are hidden in each row.
                    if (EPayrollSession.sMultiCurrency != "MULTI")
                    {
                        gvAdhocAllowance.Rows[RowIndex].Cells[6].Visible = false;
                        gvAdhocAllowance.Rows[RowIndex].Cells[7].Visible = false;
                        gvAdhocAllowance.Rows[RowIndex].Cells[8].Visible = false;
                        gvAdhocAllowance.Rows[RowIndex].Cells[12].Visible = false;
                    }

                    // A row with no code has its derived fields cleared, and its delete button and
                    // UEMS button turned off. The split checkbox is unchecked and disabled through
                    // a rendered HTML attribute instead of the Enabled property.
                    if (string.IsNullOrEmpty(txtCode.Text.Trim()))
                    {
                        lblTax.Text = "";
                        txtFrequency.Text = "";
                        txtRate.Text = "";
                        txtallowexchange.Text = "";
                        txtallowamount.Text = "";
                        txtAmt.Text = "";
                        chkSplitAmt.Checked = false;
                        chkSplitAmt.Attributes.Add("disabled", "disabled");

                        imgDelete.CssClass = "deleteImgDisabled";
                        imgDelete.Enabled = false;
                        btnUemsPopup.Visible = false;
                    }

                    // When wages are hidden and entry is not allowed, the code, currency and
                    // delete controls are locked. The amount fields are not touched here.
                    if (IS_HIDE_WAGE && !EPayrollSession.IsEnabledEntryInModifyPageWithHideWage)
                    {
                        btnPopupAllowance.Enabled = false;
                        btnPopupAllowance.CssClass = "searchImgDisable";
                        txtCode.Enabled = false;
                        imgDelete.CssClass = "deleteImgDisabled";
                        imgDelete.Enabled = false;
                        btnTransactCur.Enabled = false;
                        btnTransactCur.CssClass = "searchImgDisable";
                        txtTransactCur.Enabled = false;
                        btnUemsPopup.Visible = false;
                    }

                    if (EPayrollSession.Country == "SINGAPORE")
                    {
                        if (txtCode.Text == "BASIC")
                        {
                            if (CYCLE == "E")
                            {
                                // The empty check must come first because Substring(0, 1) throws
                                // on an empty string. Frequency becomes read-only unless sEpfCode
                                // starts with D or H or adjust-basic is checked.
                                if (!((sEpfCode != string.Empty && (sEpfCode.Substring(0, 1) == "D" || sEpfCode.Substring(0, 1) == "H"))))
                                {
                                    if (!chkIsAdjustBasic.Checked)
                                        txtFrequency.Attributes.Add("readonly", "readonly");
                                }
                            }
                        }
                    }

                    // The row's ID data key drives the hide-wage handling below. Rows whose ID is
                    // "0" are handled apart from the rest.
                    string id = gvAdhocAllowance.DataKeys[RowIndex].Values["ID"].ToString();
                    // In hide-wage mode with entry enabled, a row with ID "0" that has a code gets
                    // all its value fields blanked.
                    if (IS_HIDE_WAGE && EPayrollSession.IsEnabledEntryInModifyPageWithHideWage && id == "0" && txtCode.Text != string.Empty)
                    {
                        txtAmt.Text = string.Empty;
                        txtallowexchange.Text = string.Empty;
                        txtFrequency.Text = string.Empty;
                        txtRate.Text = string.Empty;
                        txtallowamount.Text = string.Empty;
                        txtTransactCur.Text = string.Empty;
                    }

                    // In the same mode, rows with no code or a non-"0" ID become read-only through
                    // the HTML readonly attribute. Only ID "0" rows with a code stay editable.
                    // Read-only inputs still post their values back, unlike disabled ones.
                    if (IS_HIDE_WAGE && EPayrollSession.IsEnabledEntryInModifyPageWithHideWage)
                    {
                        if (txtCode.Text == string.Empty || id != "0")
                        {
                            txtFrequency.Attributes.Add("readonly", "readonly");
                            txtCode.Attributes.Add("readonly", "readonly");
                            txtAmt.Attributes.Add("readonly", "readonly");
                            txtRate.Attributes.Add("readonly", "readonly");
                            txtallowexchange.Attributes.Add("readonly", "readonly");
                            txtallowamount.Attributes.Add("readonly", "readonly");
                            txtTransactCur.Attributes.Add("readonly", "readonly");
                        }
                    }

                    if (EPayrollSession.Country == "SINGAPORE")
                    {
                        // For Singapore cycle E, the BASIC row's txtallowamount follows
                        // chkIsAdjustBasic: enabled when checked, disabled otherwise.
                        if(CYCLE == "E" && txtCode.Text == "BASIC")
                        {
                            if (chkIsAdjustBasic.Checked)
                                txtallowamount.Enabled = true;
                            else 
                                txtallowamount.Enabled = false;
                        }
                        
                    }

                    // Only the row just before the last one qualifies here. Example: with 5 rows,
                    // that is RowIndex 3. If that row has ID "0" and a code, a startup script
                    // selects the text in its amount box on page load.
                    if (id == "0" && txtCode.Text.Trim() != string.Empty && gvAdhocAllowance.Rows.Count - 2 == RowIndex)
                    {
                        ScriptManager.RegisterStartupScript(this, this.GetType(), "focus-textbox-contractamt", "document.getElementById('" + txtAmt.ClientID + "').select();", true);
                    }

                    
                }
            }
            // Runs after the loop, even when the grid has no rows. In MULTI mode each legend shows
            // either the contract currency or the local currency in parentheses, depending on
            // whether its figures are contract or local amounts.
            if (EPayrollSession.sMultiCurrency == "MULTI")
            {
                if (EPayrollSession.Country == "SINGAPORE")
                {
                    contract_totalWages.InnerText = " ( " + hfContractCur.Value + " )";
                    local_contribution.InnerText = " ( " + hfLocalCur.Value + " )";
                    contract_contribution.InnerText = " ( " + hfContractCur.Value + " )";
                }

                if (EPayrollSession.Country == "MALAYSIA")
                {
                    id_EisContribution.InnerText = " ( " + hfLocalCur.Value + " )";
                    id_SocsoContribution.InnerText = " ( " + hfLocalCur.Value + " )";
                    id_HrdEpfVolContribution.InnerText = " ( " + hfLocalCur.Value + " )";
                    id_EpfContribution.InnerText = " ( " + hfLocalCur.Value + " )";
                    Id_MyTotalWages.InnerText = " ( " + hfContractCur.Value + " )";
                    legendForeignEpfSocso.InnerText = " ( " + hfContractCur.Value + " )";
                    legendLocalEpfSocso.InnerText = " ( " + hfLocalCur.Value + " )";
                    legendLocalTotalWages.InnerText = " ( " + hfLocalCur.Value + " )";
                    legendForeignTotalWages.InnerText = " ( " + hfContractCur.Value + " )";
                }
            }
        }

        /// <summary>
        /// A static page method callable from client script, so it builds its own access token from
        /// the session instead of using the page's accesstoken field. It sends both currency codes
        /// with the login period to the pay-engine service and returns the rate. Any exception is
        /// thrown back to the caller.
        /// </summary>
        [System.Web.Services.WebMethod()]
        [System.Web.Script.Services.ScriptMethod()]
        public static string GetExRateByTrxCode(string contract_curr_code, string trans_curr_code)
        {
            
            double exRate = 0;
            ExRateData exData = new ExRateData();
            
            SingaporePayEngineService.SingaporePayEngineBALClient sPayEngineClient = new SingaporePayEngineService.SingaporePayEngineBALClient();

            try
            {
                
                AccessTokenDB accesstoken = new AccessTokenDB();
                accesstoken.SqlServer = EPayrollSession.SqlServerName;
                accesstoken.CompanyKey = Lorrerex.WebUtil.LoginSession.Company;
                accesstoken.User = EPayrollSession.Empno;
                accesstoken.IsEncrypt = EPayrollSession.IsEncrypt;

                exData.CONTRACT_CURR = contract_curr_code;
                exData.TRANSACT_CURR = trans_curr_code;
                exData.PERIOD = Lorrerex.WebUtil.LoginSession.Period;

                exRate = sPayEngineClient.GetExChangeRateByPeriodAndCurrCode(exData, accesstoken);
                sPayEngineClient.Close();

                exData = null;
                accesstoken = null;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            
            // "n10" gives ten decimals with culture group separators. Example: 1234.5 becomes
            // "1,234.5000000000" under an en-US culture.
            return string.Format("{0:n10}", exRate);
        }
        /// <summary>
        /// Loads active allowance setups for the login year with the page's accesstoken. In
        /// Malaysia each setup's flags are normalised first and the Malaysian pick-list is bound;
        /// elsewhere the setups go unchanged to the normal pick-list. The service client is closed
        /// after binding.
        /// </summary>
        private void AllowDeducDataBindingPopup()
        {
            AllowanceSetup objAlw = new AllowanceSetup();
            List<AllowanceSetup> objAlwlist = new List<AllowanceSetup>();
            AllowanceService.AllowanceBALClient AlwBAL = new AllowanceService.AllowanceBALClient();

            objAlw.YEAR = Lorrerex.WebUtil.LoginSession.Year;
            objAlw.IsOnlyActive = true;
            objAlwlist = AlwBAL.LoadDataForAllowanceSetupGrid(objAlw,accesstoken);

            if (EPayrollSession.Country == "MALAYSIA")
            {
                foreach (AllowanceSetup xAlw in objAlwlist)
                {
                    // Empty flag strings become "F" so the pick-list always shows a value. IS_TAX
                    // is tested through its string form and falls back to 0.
                    xAlw.IS_TAX = string.IsNullOrEmpty(xAlw.IS_TAX.ToString()) ? (double)0 : xAlw.IS_TAX;
                    xAlw.IS_EIS = string.IsNullOrEmpty(xAlw.IS_EIS) ? "F" : xAlw.IS_EIS;
                    xAlw.IS_SOCSO = string.IsNullOrEmpty(xAlw.IS_SOCSO) ? "F" : xAlw.IS_SOCSO;
                    xAlw.IS_EPF = string.IsNullOrEmpty(xAlw.IS_EPF) ? "F" : xAlw.IS_EPF;
                    xAlw.IS_VOL = string.IsNullOrEmpty(xAlw.IS_VOL) ? "F" : xAlw.IS_VOL;
                    xAlw.IS_PCB = string.IsNullOrEmpty(xAlw.IS_PCB) ? "F" : xAlw.IS_PCB;
                    // IS_PCB_FREQ is reduced to a T/F flag: "" becomes "F", "0" becomes "F", and
                    // any other value such as "1" becomes "T".
                    xAlw.IS_PCB_FREQ = string.IsNullOrEmpty(xAlw.IS_PCB_FREQ) ? "F" : (xAlw.IS_PCB_FREQ.ToString() == "0" ? "F" : "T");
                    xAlw.IS_ADDEPF = string.IsNullOrEmpty(xAlw.IS_ADDEPF) ? "F" : xAlw.IS_ADDEPF;
                    xAlw.IS_BONUS = string.IsNullOrEmpty(xAlw.IS_BONUS) ? "F" : xAlw.IS_BONUS;
                    xAlw.IS_HRD = string.IsNullOrEmpty(xAlw.IS_HRD) ? "F" : xAlw.IS_HRD;
                    xAlw.IS_ZAKAT = string.IsNullOrEmpty(xAlw.IS_ZAKAT) ? "F" : xAlw.IS_ZAKAT;
                    xAlw.IS_OT = string.IsNullOrEmpty(xAlw.IS_OT) ? "F" : xAlw.IS_OT;
                    xAlw.IS_RD = string.IsNullOrEmpty(xAlw.IS_RD) ? "F" : xAlw.IS_RD;
                    xAlw.IS_GRP = string.IsNullOrEmpty(xAlw.IS_GRP) ? "F" : xAlw.IS_GRP;
                    xAlw.IS_NPL = string.IsNullOrEmpty(xAlw.IS_NPL) ? "F" : xAlw.IS_NPL;
                }
                AllowDeducDataBindPopUpMY(objAlwlist);
            }
            else
            {
                AllowDeducDataBindPopUpNormal(objAlwlist);
            } 
            AlwBAL.Close();
            objAlw = null;
            objAlwlist = null;
            
        }
        
        /// <summary>
        /// Binds the normal pick-list. Columns 0, 9 and 10 are hidden only after DataBind, and the
        /// loop then reads the tax and wage flag text from cells 9 and 10 of each row.
        /// </summary>
        private void AllowDeducDataBindPopUpNormal(List<AllowanceSetup> listobj)
        {
            gvAllowDeducPopup.DataSource = listobj;
            gvAllowDeducPopup.DataBind();

            if (gvAllowDeducPopup.Columns.Count > 0)
            {
                gvAllowDeducPopup.Columns[0].Visible = false;
            }

            if (gvAllowDeducPopup.Columns.Count > 0)
            {
                gvAllowDeducPopup.Columns[9].Visible = false;
            }

            if (gvAllowDeducPopup.Columns.Count > 0)
            {
                gvAllowDeducPopup.Columns[10].Visible = false;
            }

            for (int i = 0; i < gvAllowDeducPopup.Rows.Count; i++)
            {

                string IS_TAX = gvAllowDeducPopup.Rows[i].Cells[9].Text;
                if (IS_TAX == "T")
                {
                    // Colour marking: a tax flag of "T" paints the code cell yellow. A wage flag
                    // of "T", checked next, repaints it sky blue, so a row with both flags ends up
                    // sky blue.
                    gvAllowDeducPopup.Rows[i].Cells[1].BackColor = Color.Yellow;
                }

                string IS_WAGE = gvAllowDeducPopup.Rows[i].Cells[10].Text;
                if (IS_WAGE == "T")
                {
                    gvAllowDeducPopup.Rows[i].Cells[1].BackColor = Color.SkyBlue;
                }

                string Rec_Status = gvAllowDeducPopup.DataKeys[i].Values["IS_ACTIVE"].ToString();
               
                gvAllowDeducPopup.Rows[i].Attributes["onmouseover"] = "this.style.cursor='pointer';";
                gvAllowDeducPopup.Rows[i].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gvAllowDeducPopup, "Select$" + gvAllowDeducPopup.Rows[i].RowIndex);
                Label allcode = (Label)gvAllowDeducPopup.Rows[i].FindControl("lblAllowCode");
                string allowCode = allcode.Text.ToString().Trim();
                string desc1 = gvAllowDeducPopup.Rows[i].Cells[2].Text.Trim().ToString();

                string IS_DEDUCTION = gvAllowDeducPopup.DataKeys[i].Values["IS_DEDUCTION"].ToString();

                // Single quotes are backslash-escaped so they do not end the JavaScript string
                // literals. Example: Driver's becomes Driver\'s.
                desc1 = desc1.Replace("'", @"\'");
                allowCode = allowCode.Replace("'", @"\'");
                // This onclick replaces the postback link set above. Clicking a row calls
                // client-side GetValue with the code, the description and the deduction flag.
                gvAllowDeducPopup.Rows[i].Attributes["onclick"] = string.Format("javascript:GetValue('" + allowCode + "','" + desc1 + "','" + IS_DEDUCTION + "');", gvAllowDeducPopup.Rows[i].RowIndex);

                // The first four cells get the "locked" CSS class.
                gvAllowDeducPopup.Rows[i].Cells[0].CssClass = "locked";
                gvAllowDeducPopup.Rows[i].Cells[1].CssClass = "locked";
                gvAllowDeducPopup.Rows[i].Cells[2].CssClass = "locked";
                gvAllowDeducPopup.Rows[i].Cells[3].CssClass = "locked";
            }
        }

        /// <summary>
        /// Same steps as AllowDeducDataBindPopUpNormal, but for the Malaysian grid. Its extra flag
        /// columns put the tax and wage flags at columns 18 and 19.
        /// </summary>
        private void AllowDeducDataBindPopUpMY(List<AllowanceSetup> listobj)
        {
            gvAllowDeducPopupMY.DataSource = listobj;
            gvAllowDeducPopupMY.DataBind();

            if (gvAllowDeducPopupMY.Columns.Count > 0)
            {
                gvAllowDeducPopupMY.Columns[0].Visible = false;
            }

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

                string IS_TAX = gvAllowDeducPopupMY.Rows[i].Cells[18].Text;
                if (IS_TAX == "T")
                {
                    gvAllowDeducPopupMY.Rows[i].Cells[1].BackColor = Color.Yellow;
                }

                string IS_WAGE = gvAllowDeducPopupMY.Rows[i].Cells[19].Text;
                if (IS_WAGE == "T")
                {
                    gvAllowDeducPopupMY.Rows[i].Cells[1].BackColor = Color.SkyBlue;
                }

                string Rec_Status = gvAllowDeducPopupMY.DataKeys[i].Values["IS_ACTIVE"].ToString();
               
                gvAllowDeducPopupMY.Rows[i].Attributes["onmouseover"] = "this.style.cursor='pointer';";
                gvAllowDeducPopupMY.Rows[i].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gvAllowDeducPopupMY, "Select$" + gvAllowDeducPopupMY.Rows[i].RowIndex);
                Label allcode = (Label)gvAllowDeducPopupMY.Rows[i].FindControl("lblAllowCode");
                string allowCode = allcode.Text.ToString().Trim();
                string desc1 = gvAllowDeducPopupMY.Rows[i].Cells[2].Text.Trim().ToString();

                string IS_DEDUCTION = gvAllowDeducPopupMY.DataKeys[i].Values["IS_DEDUCTION"].ToString();

                desc1 = desc1.Replace("'", @"\'");
                allowCode = allowCode.Replace("'", @"\'");
                gvAllowDeducPopupMY.Rows[i].Attributes["onclick"] = string.Format("javascript:GetValue('" + allowCode + "','" + desc1 + "','" + IS_DEDUCTION + "');", gvAllowDeducPopupMY.Rows[i].RowIndex);

                gvAllowDeducPopupMY.Rows[i].Cells[0].CssClass = "locked";
                gvAllowDeducPopupMY.Rows[i].Cells[1].CssClass = "locked";
                gvAllowDeducPopupMY.Rows[i].Cells[2].CssClass = "locked";
                gvAllowDeducPopupMY.Rows[i].Cells[3].CssClass = "locked";
            }
        }

        /// <summary>
        /// Loads active codes of category "CUR", binds gvCodeSetup, and hides its column 0. Each
        /// row then gets a click that calls client-side GetCurencyCode with the currency code and
        /// description. Rows are wired only when the grid has columns.
        /// </summary>
        private void CurrencyCodeBindingPopup()
        {
            CodeItem objCode = new CodeItem();
            CodeService.CodeBALClient CBAL = new CodeService.CodeBALClient();

            List<CodeAndDescItem> objlist = new List<CodeAndDescItem>();
            List<CategoryItem> objcatlist = new List<CategoryItem>();

            CategoryItem objcat = new CategoryItem();
            objcat.Category = "CUR";
            objcatlist.Add(objcat);

            objCode.IsActive = 1;
            objlist = CBAL.LoadCodeAndDescWithCategoryIn(objCode,objcatlist, accesstoken);

            gvCodeSetup.DataSource = objlist;
            gvCodeSetup.DataBind();

            if (gvCodeSetup.Columns.Count > 0)
            {
                gvCodeSetup.Columns[0].Visible = false;

                for (int i = 0; i < gvCodeSetup.Rows.Count; i++)
                {
                    gvCodeSetup.Rows[i].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gvCodeSetup, "Select$" + gvCodeSetup.Rows[i].RowIndex);
                    gvCodeSetup.Rows[i].Attributes["onmouseover"] = "this.style.cursor='pointer';";

                    string cur_code = gvCodeSetup.Rows[i].Cells[1].Text.ToString().Trim();
                    string desc = gvCodeSetup.Rows[i].Cells[2].Text.ToString().Trim();

                    // Bound cell text is HTML-encoded, so the code is decoded before going into
                    // the script call. Example: "&amp;" becomes "&".
                    cur_code = HttpUtility.HtmlDecode(cur_code);
                    gvCodeSetup.Rows[i].Attributes["onclick"] = string.Format("javascript:GetCurencyCode('" + cur_code + "','" + desc + "');", gvCodeSetup.Rows[i].RowIndex);                    
                }
            }

            CBAL.Close();
            objlist = null;
            objcatlist = null;
            objcat = null;
            objlist = null;
            objCode = null;
        }

        #region Basic Function
        /// <summary>
        /// Opens a database connection, optionally with a transaction
        /// </summary>
        protected void NewConnection(bool bWithTrans)
        {
            // Builds a new connection from the page's stored database, user and server fields and
            // opens it. The result is shared through the CONNECTIONS and TRANSACTIONS fields.
            DB = new Lorrerex.PayrollCore.Connection.myDBConnect();
            DB.SDATABASE = _sDBName;
            DB.SUSER = _sUser;
            DB.SUSERID = _sUserId;
            DB.SSERVER = _sServer;
            DB.OpenDB();
            CONNECTIONS = DB.ActiveConnection;
            // TRANSACTIONS is cleared each time so a transaction from an earlier connection is
            // never carried over. A new transaction is started only when bWithTrans is true.
            TRANSACTIONS = null;
            if (bWithTrans) TRANSACTIONS = CONNECTIONS.BeginTransaction();
        }
        /// <summary>
        /// close the connection
        /// </summary>
        protected void EndConnection()
        {
            // Closes the connection built by NewConnection, so NewConnection must have run first.
            // Nothing is done with TRANSACTIONS here.
            DB.CloseDB();
        }
        #endregion
        /// <summary>
        /// Handles the first/prev/next/last commands. The current position is taken from the
        /// country's employee dropdown and round-tripped through txtsrno, and hfIsRecalculate is
        /// cleared. The dropdown and txtsrno are updated before LoadModifyPayRecordByEmpNo is
        /// called, and the navigation buttons are refreshed afterwards.
        /// </summary>
        protected void Paginate(object sender, System.Web.UI.WebControls.CommandEventArgs e)
        {
            hfIsRecalculate.Value = "";
            int iTotCount = EPayrollSession.Country == "MALAYSIA" ? ddlEmpNoMy.Items.Count : ddlEmpNo.Items.Count;
            txtsrno.Text = EPayrollSession.Country == "MALAYSIA" ? ddlEmpNoMy.SelectedIndex.ToString() : ddlEmpNo.SelectedIndex.ToString();
            int iIndex = System.Convert.ToInt32(txtsrno.Text);

            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    iIndex = 0;   // START PAGE
                    break;
                case "prev":

                    // Example: index 4 becomes 3.
                    if (iTotCount > 0)
                        iIndex = iIndex - 1;   //PREVIOUS BUTTON
                    break;
                case "next":

                    // At the end, "next" keeps the index. Example: with 10 employees at index 9, 9
                    // < 9 is false, so the index stays 9.
                    if (iIndex < (iTotCount - 1))
                        iIndex = iIndex + 1;    //NEXT BUTTON
                    break;
                case "last":
                    // With no employees, "last" yields -1, which MoveButtonDisable treats as
                    // position 0 of 1.
                    iIndex = iTotCount - 1; //LAST
                    break;
            }

            if (EPayrollSession.Country == "MALAYSIA")
                ddlEmpNoMy.SelectedIndex = iIndex;
            else
                ddlEmpNo.SelectedIndex = iIndex;

            txtsrno.Text = iIndex.ToString();
            
            LoadModifyPayRecordByEmpNo();

            MoveButtonDisable(iIndex, iTotCount);
        }
        /// <summary>
        /// Greys out first/previous at index 0 and last/next at the final index, switching to the
        /// "Bw" CSS classes. With one employee, or the -1 case (curindex 0, totalcount 1), all four
        /// buttons end up disabled.
        /// </summary>
        public void MoveButtonDisable(int curindex, int totalcount)
        {
            if (curindex == -1)
            {
                curindex = 0;
                totalcount = 1;
            }
            if (curindex == 0)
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

            if (curindex == totalcount - 1)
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

            // Stores the selected employee number and name in the session, taken from the
            // country-specific dropdown and name box.
            EPayrollSession.SelectedEmpNo = EPayrollSession.Country == "MALAYSIA" ? ddlEmpNoMy.SelectedValue : ddlEmpNo.SelectedValue;
            EPayrollSession.SelectedEmpName = EPayrollSession.Country == "MALAYSIA" ? txtNameMy.Text : txtName.Text;
        }


    }
}
