/*
 * Maintains IR8A_ADJ adjustment rows for one employee at a time, with a second set of controls
 * that creates rows for every employee listed under a batch record id. Page_Load builds the shared
 * CommonClass item from the session tokens and the query string, caches the employee list in
 * ViewState "TempEmployee", and binds the first adjustment row of the selected employee. Two
 * navigators exist: btnFirst/btnPrevious/btnNext/btnLast move between employees by ROWNO, while
 * the IR8 buttons move between that employee's adjustment rows using ViewState "srno_ir8aAdj" and
 * "recordcount_ir8aAdj". Most handlers follow the order OpenDB, TabPanel7_DataBind, button-state
 * refresh, CloseDB. btnSave inserts or updates depending on btnSave.CommandArgument, and btnQuery
 * fills the boxes from payroll through GetPayrollData.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.Class;
using Lorrerex.PayrollCore;
using System.Data.OracleClient;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using CustomDropDown;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
using EMSGlobal = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal;
using IRAS_REPORT = Lorrerex.eSolution.ePayroll.Adapters.IRAS_REPORT;
using eIR8AItem = Lorrerex.eSolution.ePayroll.Adapters.eIR8AItem;
using eIncomeTaxItem = Lorrerex.eSolution.ePayroll.Adapters.eIncomeTaxItem;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class IRAS_IR8AAdjustment : EPayrollBasePage
    {
        #region Declarations
        /// <summary>
        /// Shared parameter object: Page_Load fills period, company, user and country values, and
        /// GetPayrollData adds pay codes and query flags before passing it to the adapters. Its
        /// company code also filters TabPanel7_DataBind.
        /// </summary>
        CommonClass item = new CommonClass();
        /// <summary>
        /// Overwritten from the login token's period before each save or bind; only its first four
        /// characters are used, as the year.
        /// </summary>
        string sPeriod = string.Empty;
        string Year = string.Empty;
        IR8ParamItem itemIR8 = new IR8ParamItem();
        /// <summary>
        /// Replaced with a new IRASAdapter before each call, so an ErrMsg never carries over from
        /// an earlier call.
        /// </summary>
        IRASAdapter irasAdapter = null;
        LoginToken loginToken = null;
        EPayrollToken ePayrollToken = null;
        /// <summary>
        /// Shared between Paginate and MoveButtonDisable, which both fill it with DataTable.Select
        /// results from the cached employee table and read dr[0] afterwards.
        /// </summary>
        DataRow[] dr;
        int iCalendarYear;
        /// <summary>
        /// Instance fields are rebuilt on every request, so MoveRecord restores this count from
        /// ViewState, where TabPanel7_DataBind stores it.
        /// </summary>
        int recordcount = 0;
        int serialno = 0;
        /// <summary>
        /// Zero-based ROWNO of the selected employee, set by MoveButtonDisable. Page_Load calls
        /// MoveButtonDisable on every request, so the value is current by the time Paginate reads
        /// it in an event handler.
        /// </summary>
        int intCurIndex;
        /// <summary>
        /// Means the row count in Paginate but the last index (count - 1) in MoveButtonDisable; for
        /// 10 employees that is 10 in one and 9 in the other.
        /// </summary>
        int intTotalcount;
        #endregion

        /// <summary>
        /// EMP_NO from Session["IRAS.EMP_NO"]
        /// </summary>
        private string EMP_NO
        {
            // Both null and an empty stored value yield string.Empty, so callers test against
            // string.Empty only.
            get
            {
                if (Session["IRAS.EMP_NO"] != null && Session["IRAS.EMP_NO"].ToString() != string.Empty)
                {
                    return Session["IRAS.EMP_NO"].ToString();
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// EDIT_EMP_NO from Session["IRAS.EDIT_EMP_NO"]
        /// </summary>
        private string EDIT_EMP_NO
        {
            get
            {
                if (Session["IRAS.EDIT_EMP_NO"] != null && Session["IRAS.EDIT_EMP_NO"].ToString() != string.Empty)
                {
                    return Session["IRAS.EDIT_EMP_NO"].ToString();
                }
                return string.Empty;
            }
        }

        private string link
        {
            get
            {
                // Page_Load compares the decoded value with "main" to decide whether the batch is
                // copied into the session.
                if (Request.QueryString["link"] != null)
                {
                    return Server.UrlDecode(Request.QueryString["link"]);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Batch from Session["IRAS.BATCH"]
        /// </summary>
        private string SESSION_BATCH
        {
            get
            {
                if (Session["IRAS.BATCH"] != null && Session["IRAS.BATCH"].ToString() != string.Empty)
                {
                    return Session["IRAS.BATCH"].ToString();
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Batch Indicator
        /// </summary>
        private string batch
        {
            get
            {
                // Page_Load copies this into item.sBatchIndicator and, on first load, into
                // ddlBatchIndicator. "A" also decides whether the batch-id controls can be shown.
                if (Request.QueryString["batch"] != null)
                {
                    return Server.UrlDecode(Request.QueryString["batch"]);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// SelectedCompanyCode from Session["IRAS.SelectedCompanyCode"]
        /// </summary>
        private string SESSION_SelectedCompanyCode
        {
            get
            {
                if (Session["IRAS.SelectedCompanyCode"] != null && Session["IRAS.SelectedCompanyCode"].ToString() != string.Empty)
                {
                    return Session["IRAS.SelectedCompanyCode"].ToString();
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Selected Company Code
        /// </summary>
        private string SelectedCompanyCode
        {
            get
            {
                // An empty result is also treated as "no company given" by the multi-company
                // branch of Page_Load.
                if (Request.QueryString["ComCode"] != null)
                {
                    return Server.UrlDecode(Request.QueryString["ComCode"]);
                }
                return string.Empty;
            }
        }

        #region Page Events

        protected void Page_Load(object sender, EventArgs e)
        {
            // Both tokens are read again on every request because instance fields do not survive
            // postbacks; later steps in Page_Load use these fields.
            loginToken = Session["LoginToken"] as LoginToken;
            ePayrollToken = Session["EPayrollToken"] as EPayrollToken;

            EMSGlobal itemEMS = new EMSGlobal();

            // This session key is reset on every load of this page, postbacks included.
            Session["success_year_off_assessment"] = null;

            // The batch from the query string reaches Session["IRAS.BATCH"] only on requests that
            // also carry link=main.
            if (link == "main")
                Session["IRAS.BATCH"] = batch;


            // In multi-company mode the session company is kept only when the query string has no
            // ComCode. Example: session "X" with no ComCode gives item.sCompanyCode "X"; ComCode=Y
            // gives "Y" and replaces the session value.
            if (EPayrollSession.IsMcoVersion == "1")
            {
                if (Session["IRAS.SelectedCompanyCode"] != null && Session["IRAS.SelectedCompanyCode"].ToString() != string.Empty && SelectedCompanyCode == string.Empty)
                    item.sCompanyCode = Session["IRAS.SelectedCompanyCode"].ToString();
                else
                {
                    item.sCompanyCode = SelectedCompanyCode;
                    Session["IRAS.SelectedCompanyCode"] = SelectedCompanyCode;
                }
            }
            else // Single
            {
                // In single-company mode the company labels are hidden and the code comes from the
                // EPayrollToken, trimmed.
                lblCompany.Visible = false;
                lblSelectedCompany.Visible = false;

                this.item.sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();

                // "ALL" (any case) stops Page_Load after the warning, so nothing is bound and the
                // batch indicator is not disabled on that request.
                if (item.sCompanyCode.ToUpper() == "ALL")
                {
                    this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Please select the company.");
                    return;
                }
            }

            if (Request.QueryString["Edit_EmpNo"] != null)
            {
                // An Edit_EmpNo in the query string replaces the session employee, so the EMP_NO
                // property later selects it in the dropdown.
                item.UDEditEmpNo = System.Web.HttpContext.Current.Server.UrlDecode(Request.QueryString["Edit_EmpNo"].ToString().Trim());

                Session["IRAS.EMP_NO"] = item.UDEditEmpNo;
            }

            if (((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]) != null)
            {
                // Values are derived from the login year. For "2023": IRAS year 2024, dates
                // 01/01/2023 to 31/12/2023, periods "202301" to "202312", previous-year periods
                // "202201" to "202212". Record type is fixed to "ADJ".
                item.sYear = loginToken.Year;
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;
                item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
                item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
                item.sFromLastPeriod = Convert.ToString(Convert.ToInt16(item.sYear) - 1) + "01";
                item.sToLastPeriod = Convert.ToString(Convert.ToInt16(item.sYear) - 1) + "12";
                item.UDRecordType = "ADJ";

                item.sProfileCode = EPayrollSession.sCompanyProfileCode;
            }

            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]) != null)
            {
                item.sXquery = ePayrollToken.XQuery;
                item.sUserID = ePayrollToken.SUserId;

                // When the token has no user id, the login employee number is used as the user id.
                if(string.IsNullOrEmpty(item.sUserID))
                {
                    item.sUserID = item.sEmpNo;
                }

                item.sCountryName = ePayrollToken.Country;
                string v_CountryName = item.sCountryName;

                // Only a country of exactly "SINGAPORE" sets a country code; otherwise
                // sCountryCode keeps whatever value CommonClass starts with.
                if (v_CountryName == "SINGAPORE")
                    item.sCountryCode = "SGD";
            }

            item.sUquery = itemEMS.EmsGlobalQuery();
            item.IsMcoVersion = EPayrollSession.IsMcoVersion == "1" ? true : false;
            item.sBatchIndicator = batch;

            // The batch-id query controls stay visible only when the batch is "A" and the
            // ApiToAmendment app setting, trimmed, equals "1"; every other case hides both
            // controls.
            if (batch == "A")
            {
                string sApiToAmendment = "";
                if (ConfigurationManager.AppSettings["ApiToAmendment"] != null && ConfigurationManager.AppSettings["ApiToAmendment"].ToString() != "")
                    sApiToAmendment = ConfigurationManager.AppSettings["ApiToAmendment"].ToString().Trim();

                if (sApiToAmendment != "1")
                {
                    btnQueryByBatchID.Visible = false;
                    txtBatchID.Visible = false;
                }
            }
            else
            {
                btnQueryByBatchID.Visible = false;
                txtBatchID.Visible = false;
            }

            lblSelectedCompany.Text = item.sCompanyCode;

            try
            {
                // Year is read again from the token and passed to CommonAdapter.CalendarDays.
                this.Year = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year;
                this.iCalendarYear = CommonAdapter.CalendarDays(Year);
                // Cleared on every request; btnNew_Click sets it again when the user starts a new
                // record.
                btnNew.CommandArgument = "";
                // First load only: starts in edit mode, loads the employee table into ViewState,
                // and fills the dropdown from that cache.
                if (!Page.IsPostBack)
                {
                    btnSave.CommandArgument = "Edit";
                    base.OpenDB();
                    Employee_GetAll();
                    ddlEmployee_DataBind();

                    if (ddlEmployee.Items.Count > 0)
                    {
                        // Selects the session employee when the list contains it; otherwise the
                        // dropdown's default first item is stored as the session employee.
                        if (ddlEmployee.Items.FindByValue(EMP_NO) != null)
                            ddlEmployee.SelectedValue = EMP_NO;
                        else
                            AddEMP_NOIntoSession(ddlEmployee.SelectedValue);
                    }

                    ddlBatchIndicator.SelectedValue = batch;
                    // Type starts as "C" before the first bind, because TabPanel7_DataBind filters
                    // by this value.
                    ddlIRASYear.SelectedValue = "C";

                    // Shows the first adjustment row (srno 1) for the selected employee, or clears
                    // the form when there is none.
                    this.TabPanel7_DataBind(1);

                    AddEMP_NOIntoSession(ddlEmployee.SelectedValue);

                    //Checking Employee without Company (Stage 1 : Employee Validation)
                    irasAdapter = new IRASAdapter();
                    // Employee lookup into table "Temp". A failure shows the adapter error and
                    // stops the load after closing the connection. When a row is found, the
                    // dropdown is set back to the session employee.
                    if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
                    {
                        this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg);
                        base.CloseDB();
                        return;
                    }
                    else
                    {
                        if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                            ddlEmployee.SelectedValue = EMP_NO;
                    }

                    base.CloseDB();

                    // The inner navigator starts at row 1, so First and Previous start disabled.
                    btnFirstIR8.Enabled = false;
                    btnPreviousIR8.Enabled = false;
                    // Shows the number of employees in the dropdown, not the number of adjustment
                    // rows.
                    if (ddlEmployee != null) lblTotalCount.Text = ddlEmployee.Items.Count.ToString();
                }
                // Runs on every request, postbacks included, so the employee navigator and
                // intCurIndex match the current selection before any click handler runs.
                this.MoveButtonDisable();
                JqueryConfirmDialog(85);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            // Disabled on every request, so the batch indicator can only change through the query
            // string or through the values TabPanel7_DataBind loads from a row.
            ddlBatchIndicator.Enabled = false;
        }

        #endregion

        #region Common Function

        /// <summary>
        /// ConvertToDecimal
        /// </summary>
        protected decimal ConvertToDecimal(string Value)
        {
            // Blank or whitespace input returns 0. Thousands separators are removed, so "1,234.50"
            // becomes 1234.50. Text that is still not numeric makes Convert.ToDecimal throw.
            if (Value.Trim() == string.Empty) return 0.00M;
            return Convert.ToDecimal(Value.Trim().Replace(",", ""));
        }

        /// <summary>
        /// ConvertToDecimal
        /// </summary>
        protected decimal ConvertToDecimal(string Value, int multiply)
        {
            // Same parsing, then scaled by multiply. The batch insert passes -1, so "5,000.00"
            // becomes -5000.00.
            if (Value.Trim() == string.Empty) return 0.00M;
            return Convert.ToDecimal(Value.Trim().Replace(",", "")) * multiply;
        }

        #endregion

        #region Event Handle

        /// <summary>
        /// Hidden Button
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            // Reloads adjustment row 1 for the current employee and refreshes the employee
            // navigator, leaving the selection as it is.
            base.OpenDB();

            TabPanel7_DataBind(1);

            MoveButtonDisable();

            base.CloseDB();
        }

        /// <summary>
        /// ddlEmployee_SelectedIndexChanged
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            base.OpenDB();

            //Checking Employee without Company (Stage 1 : Employee Validation)
            irasAdapter = new IRASAdapter();
            // Same employee check as Page_Load. On success the session employee becomes the EMP_NO
            // value from the database row, not the dropdown text.
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg);
                base.CloseDB();
                return;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                    Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            // Switching employee always returns to that employee's first adjustment row.
            TabPanel7_DataBind(1);

            MoveButtonDisable();

            base.CloseDB();
        }

        /// <summary>
        /// New
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            // "Save" puts btnSave_Click into insert mode, which runs the duplicate check and then
            // InsertTable instead of UpdateTable.
            btnSave.CommandArgument = "Save";
            btnNew.CommandArgument = "AddNew";

            btnSave.Enabled = true;
            btnNew.Enabled = false;
            btnQuery.Enabled = true;
            btnDelete.Enabled = false;

            // The new row has no position among the existing rows, so all four inner navigation
            // buttons are disabled.
            BtnDisabledEnabled(false);

            MoveButtonDisable();

            // Every amount box is reset to "0.00". btnQuery stays enabled so the boxes can be
            // prefilled from payroll before saving.
            TabPanel7_Clear();

            ddlIRASYear.Enabled = true;

            pnlMain.Enabled = true;
        }

        /// <summary>
        /// Check Negative Value.
        /// </summary>
        protected Boolean CheckNegativeValue()
        {
            // Returns true at the first box whose parsed value is below zero. The check covers
            // these 21 boxes and not txtLifeInsurance. Blank boxes count as 0 and pass.
            if (ConvertToDecimal(txtGrossSalary.Text) < 0) return true;
            if (ConvertToDecimal(txtBonus.Text) < 0) return true;
            if (ConvertToDecimal(txtDirectorFees.Text) < 0) return true;
            if (ConvertToDecimal(txtAllowTrans.Text) < 0) return true;
            if (ConvertToDecimal(txtAllowEnterain.Text) < 0) return true;
            if (ConvertToDecimal(txtAllOthers.Text) < 0) return true;
            if (ConvertToDecimal(txtGrossComission.Text) < 0) return true;
            if (ConvertToDecimal(txtPension.Text) < 0) return true;
            if (ConvertToDecimal(txtLumpSumpPaymentGratuity.Text) < 0) return true;
            if (ConvertToDecimal(txtLumpSumpPaymentNoticePay.Text) < 0) return true;
            if (ConvertToDecimal(txtCompensationOfLoassOffice.Text) < 0) return true;
            if (ConvertToDecimal(txtExGratiaPaymnet.Text) < 0) return true;
            if (ConvertToDecimal(txtOtherNature.Text) < 0) return true;
            if (ConvertToDecimal(txtExcessVol.Text) < 0) return true;
            if (ConvertToDecimal(txtGainsAndProfitt.Text) < 0) return true;
            if (ConvertToDecimal(txtShareOtionG.Text) < 0) return true;
            if (ConvertToDecimal(txtShareOptionB.Text) < 0) return true;
            if (ConvertToDecimal(txtValueofBenefit.Text) < 0) return true;
            if (ConvertToDecimal(txtEmpComplusoryContribut.Text) < 0) return true;
            if (ConvertToDecimal(txtDonationDeduct.Text) < 0) return true;
            if (ConvertToDecimal(txtContributionDeduct.Text) < 0) return true;

            return false;
        }

        /// <summary>
        /// Save
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            EMSGlobal itemEMS = new EMSGlobal();

            // The dropdown checks run before OpenDB, so these early returns leave no connection
            // open.
            if (ddlIRASYear.SelectedValue == "")
            {
                this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "IRAS Year cannot be blank.");
                return;
            }
            if (ddlBatchIndicator.SelectedValue == "")
            {
                this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Batch Indicator cannot be blank.");
                return;
            }

            // Negative amounts are refused only when the batch indicator is "O", which the warning
            // text calls ORIGINAL; other indicators accept negative values.
            if ((ddlBatchIndicator.SelectedValue == "O") && (CheckNegativeValue() == true))
            {
                this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "All amount field must be positive Batch indicator is ORIGINAL");
                return;
            }

            base.OpenDB();

            // The duplicate check runs only in insert mode. It matches on batch indicator,
            // employee, year, type and company; in edit mode the row is updated by ID without this
            // check.
            if (btnSave.CommandArgument == "Save")
            {
                bool bDuplicate = false;

                if (!itemEMS.CheckHasRecord(ref DbConn, false, ref bDuplicate, "IR8A_ADJ", "BATCH_IND", "EMPCODE", "IRYEAR", "TYPE", "COMPANYCODE", ddlBatchIndicator.SelectedValue, ddlEmployee.SelectedValue, item.sYear, ddlIRASYear.SelectedValue, item.sCompanyCode))
                {
                    this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }

                if (bDuplicate == true)
                {
                    this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Duplidate record." + "[" + ddlBatchIndicator.SelectedItem.Text + "]");
                    return;
                }
            }

            //Save new record
            this.sPeriod = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
            // The year is the first four characters of the login period, e.g. "202312" gives
            // "2023".
            this.Year = sPeriod.Substring(0, 4).Trim();

            System.Collections.Generic.Dictionary<string, object> qParam = new System.Collections.Generic.Dictionary<string, object>();




            qParam.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
            qParam.Add("IRYEAR", Year);
            // Company code comes from the label in multi-company mode and from the session company
            // otherwise, as in GetPayrollData.
            if (EPayrollSession.IsMcoVersion == "1")
                qParam.Add("COMPANYCODE", lblSelectedCompany.Text);
            else
                qParam.Add("COMPANYCODE", EPayrollSession.sCompanyCode);

            qParam.Add("TYPE", ddlIRASYear.SelectedValue);
            qParam.Add("BATCH_IND", ddlBatchIndicator.SelectedValue);
            // Each box goes through ConvertToDecimal, so the "n2" display text written by the bind
            // methods (e.g. "1,234.00") is stored as 1234.00. The GRATUITY1 to GRATUITY5 keys
            // follow the same box order that TabPanel7_DataBind uses when reading them back.
            qParam.Add("GROSSWAGE", ConvertToDecimal(txtGrossSalary.Text));
            qParam.Add("BONUS", ConvertToDecimal(txtBonus.Text));
            qParam.Add("DIRECTORFEE", ConvertToDecimal(txtDirectorFees.Text));
            qParam.Add("TRANSAMT", ConvertToDecimal(txtAllowTrans.Text));
            qParam.Add("ENTERAMT", ConvertToDecimal(txtAllowEnterain.Text));
            qParam.Add("OTHERAMT", ConvertToDecimal(txtAllOthers.Text));
            qParam.Add("COMMISSIONAMT", ConvertToDecimal(txtGrossComission.Text));
            qParam.Add("PENSIONAMT", ConvertToDecimal(txtPension.Text));
            qParam.Add("GRATUITY1", ConvertToDecimal(txtLumpSumpPaymentGratuity.Text));
            qParam.Add("GRATUITY3", ConvertToDecimal(txtLumpSumpPaymentNoticePay.Text));
            qParam.Add("GRATUITY2", ConvertToDecimal(txtCompensationOfLoassOffice.Text));
            qParam.Add("GRATUITY4", ConvertToDecimal(txtExGratiaPaymnet.Text));
            qParam.Add("GRATUITY5", ConvertToDecimal(txtOtherNature.Text));
            qParam.Add("VARIANCE", ConvertToDecimal(txtExcessVol.Text));
            qParam.Add("PROFIT", ConvertToDecimal(txtGainsAndProfitt.Text));
            qParam.Add("PROFIT_BEFORE_2003", ConvertToDecimal(txtShareOtionG.Text));
            qParam.Add("PROFIT_AFTER_2003", ConvertToDecimal(txtShareOptionB.Text));
            qParam.Add("VALUEINKIND", ConvertToDecimal(txtValueofBenefit.Text));
            qParam.Add("CPFEE", ConvertToDecimal(txtEmpComplusoryContribut.Text));
            qParam.Add("FUNDAMT", ConvertToDecimal(txtDonationDeduct.Text));
            qParam.Add("MOSQ", ConvertToDecimal(txtContributionDeduct.Text));
            qParam.Add("LIPD", ConvertToDecimal(txtLifeInsurance.Text));


            irasAdapter = new IRASAdapter();


            // Edit mode updates the row whose ID was put in hidID by TabPanel7_DataBind.
            if (btnSave.CommandArgument == "Edit")
            {
                System.Collections.Generic.Dictionary<string, object> qKey = new System.Collections.Generic.Dictionary<string, object>();

                qKey.Add("ID", Convert.ToInt32(hidID.Value));

                if (!irasAdapter.UpdateTable(ref DbConn, false, "IR8A_ADJ", qParam, qKey))
                {
                    this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg);
                    base.CloseDB();
                    return;
                }
                else
                {
                    this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, EPayrollBasePage.MsgBoxMessageType.Update);
                }
            }
            else if (btnSave.CommandArgument == "Save")
            {
                // Insert mode adds a row, then rebinds row 1 so the form shows the first stored
                // row with its new ID in hidID.
                if (!irasAdapter.InsertTable(ref DbConn, false, "IR8A_ADJ", qParam))
                {
                    this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg);
                    base.CloseDB();
                    return;
                }
                else
                {
                    this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, EPayrollBasePage.MsgBoxMessageType.Save);
                    this.TabPanel7_DataBind(1);

                    // The current session employee is copied into the edit and add-new session
                    // keys.
                    Session["IRAS.EMP_NO"] = EMP_NO;
                    Session["IRAS.EDIT_EMP_NO"] = EMP_NO;

                    Session["add_new_emp_no"] = EMP_NO;
                }
            }

            base.CloseDB();

            // After a successful save the page returns to edit mode, with New and Delete enabled
            // again.
            btnSave.CommandArgument = "Edit";

            btnNew.Enabled = true;
            btnDelete.Enabled = true;
        }

        /// <summary>
        /// Delete
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            System.Collections.Generic.Dictionary<string, object> qKey = new System.Collections.Generic.Dictionary<string, object>();

            // The row ID is parsed before the connection opens; an empty hidID makes
            // Convert.ToInt32 throw.
            qKey.Add("ID", Convert.ToInt32(hidID.Value));

            base.OpenDB();

            irasAdapter = new IRASAdapter();
            if (!irasAdapter.DeleteTable(ref DbConn, false, "IR8A_ADJ", qKey))
            {
                this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg);
                base.CloseDB();
                return;
            }
            else
            {
                this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, EPayrollBasePage.MsgBoxMessageType.Delete);
            }

            // After deleting, the first remaining row is shown, or an empty disabled form if none
            // is left.
            TabPanel7_DataBind(1);

            base.CloseDB();
        }

        /// <summary>
        /// Cancel
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // Discards unsaved edits by rebinding row 1 from the database, then stores the
            // dropdown selection as the session employee.
            base.OpenDB();
            TabPanel7_DataBind(1);
            base.CloseDB();

            Session["IRAS.EMP_NO"] = ddlEmployee.SelectedValue;
        }

        /// <summary>
        /// Move Record
        /// </summary>
        protected void MoveRecord(object sender, CommandEventArgs e)
        {
            base.OpenDB();

            int srno = 1;

            // Position and count come back from ViewState, where TabPanel7_DataBind wrote them.
            // Without saved values the position defaults to 1.
            if (this.ViewState["recordcount_ir8aAdj"] != null)
            {
                recordcount = Convert.ToInt32(this.ViewState["recordcount_ir8aAdj"]);
            }

            if (this.ViewState["srno_ir8aAdj"] != null)
            {
                srno = Convert.ToInt32(this.ViewState["srno_ir8aAdj"].ToString());
            }

            // Example with three rows and position 2: "next" gives 3, and binding row 3 disables
            // Next and Last. The button changes made in each case are then overwritten, because
            // TabPanel7_DataBind recomputes every inner button from the count and the position.
            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    srno = 1;
                    btnNextIR8.Enabled = true;
                    btnFirstIR8.Enabled = true;
                    break;
                case "previous":
                    srno = srno - 1;
                    BtnDisabledEnabled(true);
                    break;
                case "next":
                    BtnDisabledEnabled(true);
                    srno = srno + 1;
                    break;
                case "last":
                    srno = recordcount;
                    btnNextIR8.Enabled = false;
                    btnFirstIR8.Enabled = false;
                    break;
            }

            // Saved before binding so the next postback starts from the new position.
            this.ViewState["srno_ir8aAdj"] = srno;

            TabPanel7_DataBind(srno);

            base.CloseDB();
        }

        /// <summary>
        /// btnQuery_Click
        /// </summary>
        protected void btnQuery_Click(object sender, EventArgs e)
        {
            // Only fills the boxes from payroll for the selected employee; nothing is written
            // until Save is clicked.
            string EmpNo = ddlEmployee.SelectedValue;

            base.OpenDB();

            //Fetch Details from Payroll before Insert
            GetPayrollData(EmpNo);

            base.CloseDB();
        }

        /// <summary>
        /// Sets up this.item for an adjustment query of one employee, looks up each group of pay
        /// codes, and runs IRAS_REPORT.GetIR8AParameter. The first income row and first deduction
        /// row are then copied into the text boxes. Returns true only when an income row exists;
        /// otherwise the boxes keep their earlier text. The local item declared here is separate
        /// from this.item, which receives every setting below.
        /// </summary>
        protected Boolean GetPayrollData(string EmpNo)
        {
            IRAS_REPORT irasReport = new IRAS_REPORT();
            CommonAdapter itemComm = new CommonAdapter();

            DataTable dt_IR8AItem = new DataTable();
            DataTable dt_FieldA = new DataTable();
            CommonClass item = new CommonClass();
            eIR8AItem itemData = new eIR8AItem();
            eIncomeTaxItem itemIncomeTax = new eIncomeTaxItem();

            #region Header Section A

            this.item.sPARAM = "ADJ";
            this.item.sEmployeeList = EmpNo;

            // Quotes are doubled before the employee number is placed in the IN clause, so O'NEIL
            // becomes 'O''NEIL'.
            this.item.sSubQuery = " AND EMPLOYEE.EMP_NO IN ('" + (EmpNo ?? string.Empty).Replace("'", "''") + "')";

            // IR8A
            this.item.sAdjIrasYear = this.ddlIRASYear.SelectedValue; // Adjusted Iras Year
            this.item.sEmpAll_SP = EmpNo;
            this.item.bIsFundRound = true;
            this.item.bIsRound = false;
            this.item.IsLoadQuery = true;

            this.item.IsMcoVersion = EPayrollSession.IsMcoVersion == "1" ? true : false;
            this.item.sBatchIndicator = ddlBatchIndicator.SelectedValue;

            if (EPayrollSession.IsMcoVersion == "1")
                this.item.sCompanyCode = lblSelectedCompany.Text;
            else
                this.item.sCompanyCode = EPayrollSession.sCompanyCode;

            this.item.sRCBNo = EPayrollSession.CompanyRegistrationNumber;

            #endregion

            // The gross-wage pay code is stored on item before GetAllAllownace runs, and the
            // remaining pay codes are looked up afterwards.
            string sGrossPayCode = GetGrossPayCode();

            this.item.sPayCodeGrossWage = sGrossPayCode;

            // A failure here shows the connection error and returns false without closing the
            // connection.
            if (!itemComm.GetAllAllownace(ref DbConn, true, this.item))
            {
                this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                return false;
            }

            this.item.sPayCodeBonus = GetBonusPayCode();
            this.item.sPayCodeDirectorFees = GetDirectorPayCode();
            this.item.sPayCodeGrossCommision = GetCommissionPayCode();
            this.item.sPayCodePension = GetPensionPayCode();
            this.item.sPayCodeTransPort = GetTransportPayCode();
            this.item.sPayCOdeEntertainment = GetEntertainmentPayCode();
            this.item.sPayCodeOther = GetOtherAllowPayCode();

            this.item.sPayCodeGratuity = GetGratuityPayCode();
            this.item.sPayCodeCompensation = GetCompensationPayCode();
            this.item.sPayCodeNoticePay = GetNoticePayPayCode();
            this.item.sPayCodeExGratia = GetExGratiaPayCode();
            this.item.sPayCodeOtherLumpSum = GetOtherLumpSumPayCode();

            this.item.sLifeInsuranceDeduction = GetLifeInsurancePremiumDeduction();

            this.item.bShowZeroSalary = true;
            this.item.sPayCodeBenefitInKind = GetBenefitInKind();

            this.item.BatchIndicatorFrom8AAmendment = ddlBatchIndicator.SelectedValue;

            // GetIR8AParameter is expected to fill the dataset tables dt_IR8E_INCOME and dt_Deduct
            // read below; on failure the connection is closed and the report error is thrown.
            TotalCount itemTotal = new TotalCount();
            String sEmpNo = String.Empty;
            if (!irasReport.GetIR8AParameter(ref DbConn, false, this.item, ref itemTotal, ref sEmpNo))
            {
                base.CloseDB();
                throw new Exception(irasReport.ErrMsg);
            }

            dt_IR8AItem = DbConn.dbDataSet.Tables["dt_IR8E_INCOME"];

            DataTable dtDeduction = DbConn.dbDataSet.Tables["dt_Deduct"];

            if (dt_IR8AItem != null && dt_IR8AItem.Rows.Count > 0)
            {
                DataRow dr = dt_IR8AItem.Rows[0];

                // Each value is shown with "{0:n2}", e.g. 1234.5 becomes "1,234.50"; an empty
                // column shows "0.00". ConvertToDecimal reverses this format on save.
                txtGrossSalary.Text = dr["GROSSWAGE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["GROSSWAGE"].ToString().Trim())) : "0.00";
                txtBonus.Text = dr["BONUS"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["BONUS"].ToString().Trim())) : "0.00";
                txtDirectorFees.Text = dr["DIRECTORFEE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["DIRECTORFEE"].ToString().Trim())) : "0.00";
                txtAllowTrans.Text = dr["TRANSAMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["TRANSAMT"].ToString().Trim())) : "0.00";
                txtAllowEnterain.Text = dr["ENTERAMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["ENTERAMT"].ToString().Trim())) : "0.00";
                txtAllOthers.Text = dr["OTHERAMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["OTHERAMT"].ToString().Trim())) : "0.00";
                txtGrossComission.Text = dr["COMMISSIONAMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["COMMISSIONAMT"].ToString().Trim())) : "0.00";
                txtPension.Text = dr["PENSIONAMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["PENSIONAMT"].ToString().Trim())) : "0.00";
                // The payroll columns use names such as GRATUITY_AMT and NOTICEPAY_AMT, while
                // IR8A_ADJ stores the same boxes as GRATUITY1 to GRATUITY5.
                txtLumpSumpPaymentGratuity.Text = dr["GRATUITY_AMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["GRATUITY_AMT"].ToString().Trim())) : "0.00";
                txtLumpSumpPaymentNoticePay.Text = dr["NOTICEPAY_AMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["NOTICEPAY_AMT"].ToString().Trim())) : "0.00";
                txtCompensationOfLoassOffice.Text = dr["COMPENSATION_AMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["COMPENSATION_AMT"].ToString().Trim())) : "0.00";
                txtExGratiaPaymnet.Text = dr["EX_GRATIA_AMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["EX_GRATIA_AMT"].ToString().Trim())) : "0.00";
                txtOtherNature.Text = dr["OTHERS_AMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["OTHERS_AMT"].ToString().Trim())) : "0.00";

                // Deductions
                txtDonationDeduct.Text = dtDeduction.Rows[0]["FUND1"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dtDeduction.Rows[0]["FUND1"].ToString().Trim())) : "0.00";
                // Both deduction boxes read row 0 of dt_Deduct, not the income row.
                txtContributionDeduct.Text = dtDeduction.Rows[0]["FUND2"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dtDeduction.Rows[0]["FUND2"].ToString().Trim())) : "0.00";

                // Shares, Other Equities
                txtShareOtionG.Text = dr["PROFIT_BEFORE_2003"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["PROFIT_BEFORE_2003"].ToString().Trim())) : "0.00";
                txtShareOptionB.Text = dr["PROFIT_AFTER_2003"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["PROFIT_AFTER_2003"].ToString().Trim())) : "0.00";
                // Benefit in kind comes from the AG column of the income row.
                txtValueofBenefit.Text = dr["AG"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["AG"].ToString().Trim())) : "0.00";
                txtGainsAndProfitt.Text = dr["PROFIT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["PROFIT"].ToString().Trim())) : "0.00";
                txtExcessVol.Text = dr["EREXCESSVOL"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["EREXCESSVOL"].ToString().Trim())) : "0.00";
                txtEmpComplusoryContribut.Text = dr["EECONTRIBUTE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["EECONTRIBUTE"].ToString().Trim())) : "0.00";

                // Life Insurance
                txtLifeInsurance.Text = dr["LIPD"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["LIPD"].ToString().Trim())) : "0.00";

                return true;
            }

            return false;
        }

        protected void GetEmployeeByBatchNo()
        {

        }
        #endregion

        #region Get Pay Code for IR8A

        /// <summary>
        /// Returns A_FIELDS and stores a_fields on item.sBfield, but only when the adapter call
        /// succeeds.
        /// </summary>
        protected string GetBenefitInKind()
        {
            CommonAdapter itemComm = new CommonAdapter();
            string a_fields = string.Empty;
            string A_FIELDS = string.Empty;

            if (!itemComm.GetBenefitInKind(ref DbConn, true, this.item, ref A_FIELDS, ref a_fields))
            {
                this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                base.CloseDB();
                return A_FIELDS;
            }

            this.item.sBfield = a_fields;

            return A_FIELDS;
        }

        /// <summary>
        /// Every pay-code helper below follows this pattern: the adapter fills A_Fields from
        /// this.item. On failure it shows the error, closes the connection and still returns the
        /// current A_Fields, so GetPayrollData carries on with that value.
        /// </summary>
        protected string GetGrossPayCode()
        {
            CommonAdapter itemComm = new CommonAdapter();
            String A_Fields = String.Empty;

            if (!itemComm.GetGrossSalaryPayCode(ref DbConn, true, this.item, ref A_Fields))
            {
                this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                base.CloseDB();
                return A_Fields;
            }

            return A_Fields;
        }

        protected string GetBonusPayCode()
        {
            CommonAdapter itemComm = new CommonAdapter();
            string A_Fields = string.Empty;

            // Pay codes for the bonus box.
            if (!itemComm.GetBonusPayCode(ref DbConn, true, this.item, ref A_Fields))
            {
                this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                base.CloseDB();
                return A_Fields;
            }

            return A_Fields;
        }

        protected string GetDirectorPayCode()
        {
            CommonAdapter itemComm = new CommonAdapter();
            string A_Fields = string.Empty;

            if (!itemComm.GetDirectorPayCode(ref DbConn, true, this.item, ref A_Fields))
            {
                this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                base.CloseDB();
                return A_Fields;
            }

            return A_Fields;
        }

        protected string GetCommissionPayCode()
        {
            CommonAdapter itemComm = new CommonAdapter();
            string A_Fields = string.Empty;

            // The adapter method name is used as it stands.
            if (!itemComm.GetCommisionPayCode(ref DbConn, true, this.item, ref A_Fields))
            {
                this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                base.CloseDB();
                return A_Fields;
            }

            return A_Fields;
        }

        protected string GetPensionPayCode()
        {
            CommonAdapter itemComm = new CommonAdapter();
            string A_Fields = string.Empty;

            if (!itemComm.GetPensionPayCode(ref DbConn, true, this.item, ref A_Fields))
            {
                this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                base.CloseDB();
                return A_Fields;
            }

            return A_Fields;
        }

        protected string GetTransportPayCode()
        {
            CommonAdapter itemComm = new CommonAdapter();
            string A_Fields = string.Empty;

            if (!itemComm.GetTransportPayCode(ref DbConn, true, this.item, ref A_Fields))
            {
                this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                base.CloseDB();
                return A_Fields;
            }

            return A_Fields;
        }

        protected string GetEntertainmentPayCode()
        {
            CommonAdapter itemComm = new CommonAdapter();
            string A_Fields = string.Empty;

            if (!itemComm.GetEntertainmentPayCode(ref DbConn, true, this.item, ref A_Fields))
            {
                this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                base.CloseDB();
                return A_Fields;
            }

            return A_Fields;
        }

        protected string GetOtherAllowPayCode()
        {
            CommonAdapter itemComm = new CommonAdapter();
            string A_Fields = string.Empty;

            if (!itemComm.GetOtherAllowPayCode(ref DbConn, true, this.item, ref A_Fields))
            {
                this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                base.CloseDB();
                return A_Fields;
            }

            return A_Fields;
        }

        protected string GetGratuityPayCode()
        {
            CommonAdapter itemComm = new CommonAdapter();
            string A_Fields = string.Empty;

            // Pay codes for the gratuity lump sum.
            if (!itemComm.GetGratuityPayCode(ref DbConn, true, this.item, ref A_Fields))
            {
                this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                base.CloseDB();
                return A_Fields;
            }

            return A_Fields;
        }

        protected string GetCompensationPayCode()
        {
            CommonAdapter itemComm = new CommonAdapter();
            string A_Fields = string.Empty;

            if (!itemComm.GetCompensionPayCode(ref DbConn, true, this.item, ref A_Fields))
            {
                this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                base.CloseDB();
                return A_Fields;
            }

            return A_Fields;
        }

        protected string GetNoticePayPayCode()
        {
            CommonAdapter itemComm = new CommonAdapter();
            string A_Fields = string.Empty;

            if (!itemComm.GetNoticePayPayCode(ref DbConn, true, this.item, ref A_Fields))
            {
                this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                base.CloseDB();
                return A_Fields;
            }

            return A_Fields;
        }

        protected string GetExGratiaPayCode()
        {
            CommonAdapter itemComm = new CommonAdapter();
            string A_Fields = string.Empty;

            if (!itemComm.GetExGratiaPayCode(ref DbConn, true, this.item, ref A_Fields))
            {
                this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                base.CloseDB();
                return A_Fields;
            }

            return A_Fields;
        }

        protected string GetOtherLumpSumPayCode()
        {
            CommonAdapter itemComm = new CommonAdapter();
            string A_Fields = string.Empty;

            if (!itemComm.GetOtherLumpSumPayCode(ref DbConn, true, this.item, ref A_Fields))
            {
                this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                base.CloseDB();
                return A_Fields;
            }

            return A_Fields;
        }

        protected string GetLifeInsurancePremiumDeduction()
        {
            CommonAdapter itemComm = new CommonAdapter();
            string A_Fields = string.Empty;

            // The result goes to item.sLifeInsuranceDeduction rather than to a pay-code field.
            if (!itemComm.GetLifeInsurancePremiumsDeductionFromSalaried(ref DbConn, true, this.item, ref A_Fields))
            {
                this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                base.CloseDB();
                return A_Fields;
            }

            return A_Fields;
        }

        #endregion

        #region Procedure

        /// <summary>
        ///  BtnDisabledEnabled
        /// </summary>
        /// <param name="enabled"></param>
        protected void BtnDisabledEnabled(bool enabled)
        {
            // The four inner navigation buttons are always switched together; callers then disable
            // the end buttons as needed.
            btnLastIR8.Enabled = enabled;
            btnFirstIR8.Enabled = enabled;
            btnPreviousIR8.Enabled = enabled;
            btnNextIR8.Enabled = enabled;
        }

        /// <summary>
        /// ddlEmployee DataBind
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            DataTable dtTemp = new DataTable();

            this.ddlEmployee.Items.Clear();

            // Uses the ViewState cache filled by Employee_GetAll when it exists, so later binds
            // skip the database.
            if (this.ViewState["TempEmployee"] == null)
            {
                CommonAdapter commE = new CommonAdapter();

                if (!commE.GetAllEmployee(ref DbConn, false, item, ref dtTemp))
                {
                    throw new Exception(commE.ErrMsg);
                }
            }
            else dtTemp = (DataTable)ViewState["TempEmployee"];

            this.ddlEmployee.Items.Clear();

            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                string EmpName = string.Empty;
                foreach (DataRow dr in dtTemp.Rows)
                {
                    // Display text by EmployeeDisplaySequence, for name "Tan" and number "E01":
                    // "1" gives "Tan [E01]", "2" gives "Tan", anything else gives "E01 [Tan]". The
                    // item value is always the trimmed EMP_NO.
                    if (EPayrollSession.EmployeeDisplaySequence == "1")
                        EmpName = dr["EMP_NAME"].ToString().Trim() + " [" + dr["EMP_NO"].ToString().Trim() + "]";
                    else if (EPayrollSession.EmployeeDisplaySequence == "2")
                        EmpName = dr["EMP_NAME"].ToString().Trim();
                    else
                        EmpName = dr["EMP_NO"].ToString().Trim() + " [" + dr["EMP_NAME"].ToString().Trim() + "]";

                    string EmpCode = dr["EMP_NO"].ToString().Trim();

                    // Text is uppercased unless IsNotAutoUpperCase is "1".
                    if (EPayrollSession.IsNotAutoUpperCase != "1")
                        EmpName = EmpName.ToUpper();

                    ddlEmployee.Items.Add(new ListItem(EmpName, EmpCode));
                }
            }
        }

        /// <summary>
        /// Employee_GetAll
        /// </summary>
        private void Employee_GetAll()
        {
            DataTable	dtTemp = new DataTable();

            CommonAdapter commE = new CommonAdapter();

            if (!commE.GetAllEmployee(ref DbConn, false, item, ref dtTemp))
            {
                this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                return;
            }

            // EMP_NO is made the primary key, and the table is kept in ViewState so it survives
            // postbacks. Paginate and MoveButtonDisable read its ROWNO column and treat 0 as the
            // first row and count - 1 as the last.
            DataColumn[] key = new DataColumn[1];
            key[0] = dtTemp.Columns["EMP_NO"];
            dtTemp.PrimaryKey = key;
            this.ViewState["TempEmployee"] = dtTemp;
        }

        /// <summary>
        /// TabPanel7_DataBind
        /// </summary>
        private void TabPanel7_DataBind(int srno)
        {
            try
            {
                irasAdapter = new IRASAdapter();

                this.sPeriod = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
                this.Year = sPeriod.Substring(0, 4).Trim();

                // Loads every IR8A_ADJ row for the employee, year, batch indicator, type and
                // company into "Temp". A failure closes the connection and throws.
                if (!irasAdapter.IR8A_ADJ_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), Year, ddlBatchIndicator.SelectedValue, ddlIRASYear.SelectedValue, item.sCompanyCode, "", ""))
                {
                    base.CloseDB();
                    throw new Exception(irasAdapter.ErrMsg);
                }

                DataRow sr = null;

                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    // srno is 1-based, so srno 2 reads Rows[1]. Count and position are saved to
                    // ViewState for MoveRecord.
                    recordcount = DbConn.dbDataSet.Tables["Temp"].Rows.Count;

                    this.ViewState["recordcount_ir8aAdj"] = recordcount.ToString();
                    this.ViewState["srno_ir8aAdj"] = srno;

                    sr = DbConn.dbDataSet.Tables["Temp"].Rows[srno - 1];

                    serialno = Convert.ToInt32(sr["SRNO"].ToString());

                    // The row's TYPE and BATCH_IND select the dropdown values; a value missing
                    // from the list selects "".
                    if (ddlIRASYear.Items.FindByValue(sr["TYPE"].ToString().Trim()) != null)
                        ddlIRASYear.SelectedValue = sr["TYPE"].ToString().Trim();
                    else
                        ddlIRASYear.SelectedValue = "";

                    if (ddlBatchIndicator.Items.FindByValue(sr["BATCH_IND"].ToString().Trim()) != null)
                        ddlBatchIndicator.SelectedValue = sr["BATCH_IND"].ToString().Trim();
                    else
                        ddlBatchIndicator.SelectedValue = "";

                    txtGrossSalary.Text = sr["GROSSWAGE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(sr["GROSSWAGE"].ToString().Trim())) : "0.00";
                    txtBonus.Text = sr["BONUS"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(sr["BONUS"].ToString().Trim())) : "0.00";
                    txtDirectorFees.Text = sr["DIRECTORFEE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(sr["DIRECTORFEE"].ToString().Trim())) : "0.00";
                    txtAllowTrans.Text = sr["TRANSAMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(sr["TRANSAMT"].ToString().Trim())) : "0.00";
                    txtAllowEnterain.Text = sr["ENTERAMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(sr["ENTERAMT"].ToString().Trim())) : "0.00";
                    txtAllOthers.Text = sr["OTHERAMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(sr["OTHERAMT"].ToString().Trim())) : "0.00";
                    txtGrossComission.Text = sr["COMMISSIONAMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(sr["COMMISSIONAMT"].ToString().Trim())) : "0.00";
                    txtPension.Text = sr["PENSIONAMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(sr["PENSIONAMT"].ToString().Trim())) : "0.00";
                    txtLumpSumpPaymentGratuity.Text = sr["GRATUITY1"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(sr["GRATUITY1"].ToString().Trim())) : "0.00";
                    txtLumpSumpPaymentNoticePay.Text = sr["GRATUITY3"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(sr["GRATUITY3"].ToString().Trim())) : "0.00";
                    txtCompensationOfLoassOffice.Text = sr["GRATUITY2"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(sr["GRATUITY2"].ToString().Trim())) : "0.00";
                    txtExGratiaPaymnet.Text = sr["GRATUITY4"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(sr["GRATUITY4"].ToString().Trim())) : "0.00";
                    txtOtherNature.Text = sr["GRATUITY5"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(sr["GRATUITY5"].ToString().Trim())) : "0.00";
                    txtExcessVol.Text = sr["VARIANCE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(sr["VARIANCE"].ToString().Trim())) : "0.00";
                    txtGainsAndProfitt.Text = sr["PROFIT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(sr["PROFIT"].ToString().Trim())) : "0.00";
                    txtShareOtionG.Text = sr["PROFIT_BEFORE_2003"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(sr["PROFIT_BEFORE_2003"].ToString().Trim())) : "0.00";
                    txtShareOptionB.Text = sr["PROFIT_AFTER_2003"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(sr["PROFIT_AFTER_2003"].ToString().Trim())) : "0.00";
                    txtValueofBenefit.Text = sr["VALUEINKIND"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(sr["VALUEINKIND"].ToString().Trim())) : "0.00";
                    txtEmpComplusoryContribut.Text = sr["CPFEE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(sr["CPFEE"].ToString().Trim())) : "0.00";
                    txtDonationDeduct.Text = sr["FUNDAMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(sr["FUNDAMT"].ToString().Trim())) : "0.00";
                    txtContributionDeduct.Text = sr["MOSQ"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(sr["MOSQ"].ToString().Trim())) : "0.00";
                    txtLifeInsurance.Text = sr["LIPD"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(sr["LIPD"].ToString().Trim())) : "0.00";

                    // The row ID is kept in the hidden field because btnSave_Click (edit mode) and
                    // btnDelete_Click use it as their key.
                    hidID.Value = sr["ID"].ToString();

                    btnSave.CommandArgument = "Edit";
                    btnNew.Enabled = false;
                    btnSave.Enabled = true;
                    btnDelete.Enabled = true;
                    btnQuery.Enabled = true;
                    ddlIRASYear.Enabled = true;

                    // Example with three rows: srno 1 disables First and Previous, srno 3 disables
                    // Next and Last, srno 2 leaves all four enabled. With a single row all four
                    // stay disabled.
                    if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 1)
                    {
                        BtnDisabledEnabled(true);
                    }
                    else
                    {
                        BtnDisabledEnabled(false);
                    }
                    if (srno == recordcount)
                    {
                        btnLastIR8.Enabled = false;
                        btnNextIR8.Enabled = false;
                    }
                    if (srno == 1)
                    {
                        btnFirstIR8.Enabled = false;
                        btnPreviousIR8.Enabled = false;
                    }

                    pnlMain.Enabled = true;
                }
                else
                {
                    // With no rows the boxes are zeroed, only New stays enabled, and the panel is
                    // locked until New is clicked.
                    TabPanel7_Clear();
                    BtnDisabledEnabled(false);

                    btnNew.Enabled = true;
                    btnSave.Enabled = false;
                    btnDelete.Enabled = false;
                    btnQuery.Enabled = false;

                    pnlMain.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
		/// TabPanel7_Clear
		/// </summary>
		private void TabPanel7_Clear()
        {
            txtGrossSalary.Text = "0.00";
            txtBonus.Text = "0.00";
            txtDirectorFees.Text = "0.00";
            txtAllowTrans.Text = "0.00";
            txtAllowEnterain.Text = "0.00";
            txtAllOthers.Text = "0.00";
            txtGrossComission.Text = "0.00";
            txtPension.Text = "0.00";
            txtLumpSumpPaymentGratuity.Text = "0.00";
            txtLumpSumpPaymentNoticePay.Text = "0.00";
            txtCompensationOfLoassOffice.Text = "0.00";
            txtExGratiaPaymnet.Text = "0.00";
            txtOtherNature.Text = "0.00";
            txtExcessVol.Text = "0.00";
            txtGainsAndProfitt.Text = "0.00";
            txtShareOtionG.Text = "0.00";
            txtShareOptionB.Text = "0.00";
            txtValueofBenefit.Text = "0.00";
            txtEmpComplusoryContribut.Text = "0.00";
            txtDonationDeduct.Text = "0.00";
            txtContributionDeduct.Text = "0.00";
            txtLifeInsurance.Text = "0.00";
        }

        /// <summary>
        /// AddEMP_NOIntoSession
        /// </summary>
        /// <param name="empNo"></param>
        private void AddEMP_NOIntoSession(string empNo)
        {
            // Session["IRAS.EMP_NO"] is what the EMP_NO property reads on later requests.
            Session["IRAS.EMP_NO"] = empNo;
        }

        /// <summary>
        /// Paginate
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            base.OpenDB();

            irasAdapter = new IRASAdapter();

            // Moves between employees by ROWNO in the cached table. Example: the selected employee
            // has ROWNO 4; "next" selects ROWNO 5 when intCurIndex is below count - 1, and "prev"
            // selects ROWNO 3.
            this.intTotalcount = ((DataTable)ViewState["TempEmployee"]).Rows.Count;
            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO=0");
                    break;
                case "prev":
                    if (this.intTotalcount > 0)
                    {
                        dr = ((DataTable)this.ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                        dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse((dr[0]["ROWNO"].ToString())) - 1) + "'");
                    }
                    break;
                case "next":
                    if (this.intCurIndex < this.intTotalcount - 1)
                    {
                        dr = ((DataTable)this.ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                        dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) + 1) + "'");
                    }
                    break;
                case "last":
                    // With ten employees, "last" selects ROWNO 9.
                    dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(this.intTotalcount - 1) + "'");
                    break;
            }

            // The new selection is checked against the employee table and stored in the session.
            // The first adjustment row is then bound, and the navigator state is refreshed after
            // the connection is closed.
            ddlEmployee.SelectedValue = dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "";

            //Checking Employee without Company (Stage 1 : Employee Validation)
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg);
                return;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                    Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            TabPanel7_DataBind(1);

            base.CloseDB();

            MoveButtonDisable();
        }

        /// <summary>
        /// MoveButtonDisable
        /// </summary>
        private void MoveButtonDisable()
        {
            // Looks up the selected employee's ROWNO and compares it with the last index. Example
            // with 10 employees: ROWNO 0 disables First and Previous and gives them the "Bw" CSS
            // classes; ROWNO 9 does the same for Last and Next. An empty selection sets both
            // values to 0, which disables all four.
            if (this.ViewState["TempEmployee"] != null && ((DataTable)this.ViewState["TempEmployee"]).Rows.Count > 0)
            {
                dr = ((DataTable)this.ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
            }

            if (ddlEmployee.SelectedValue.Trim() != string.Empty)
            {
                this.intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
                this.intTotalcount = ((DataTable)this.ViewState["TempEmployee"]).Rows.Count - 1;
            }
            else
            {
                this.intCurIndex = 0;
                this.intTotalcount = 0;
            }

            if (this.intCurIndex == 0)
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

            if (this.intCurIndex == this.intTotalcount)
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
        /// ddlBatchIndicator_Changed
        /// </summary>
        protected void ddlBatchIndicator_SelectedIndexChanged(object sender, EventArgs e)
        {
            base.OpenDB();

            // Rebinds row 1 using the new batch indicator as part of the row filter.
            this.TabPanel7_DataBind(1);

            this.MoveButtonDisable();

            base.CloseDB();
        }

        protected void ddlIRASYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            base.OpenDB();

            // Rebinds row 1 using the new type as part of the row filter.
            this.TabPanel7_DataBind(1);

            this.MoveButtonDisable();

            base.CloseDB();
        }

        #endregion

        /// <summary>
        /// Reads the EMPCODE list and company code stored under the typed record id. For each
        /// employee it fills the boxes through GetPayrollData, checks for a duplicate, and inserts
        /// a row with every amount negated. Text that is not an integer makes Convert.ToInt32 throw
        /// before either query runs.
        /// </summary>
        protected void btnQueryByBatchID_Click(object sender, EventArgs e)
        {
            base.OpenDB();

            EMSGlobal itemEMS = new EMSGlobal();

            string sCompanyCode = string.Empty;

            string sqlScript = "SELECT EMPCODE FROM IRASAPI_DTL WHERE RECORDID = " + Convert.ToInt32(txtBatchID.Text);
            DataTable dtEmplyee = new DataTable();
            if (!DbConn.FillTable(sqlScript, false, ref dtEmplyee))
            {
                this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
            }

            sqlScript = "SELECT COMPANY_CODE FROM IRASAPI WHERE RECORDID = " + Convert.ToInt32(txtBatchID.Text);
            if (!DbConn.ExecuteScalar(sqlScript, false, ref sCompanyCode))
            {
                this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
            }

            try
            {
                if (dtEmplyee != null && dtEmplyee.Rows.Count > 0)
                {
                    for (int i = 0; i < dtEmplyee.Rows.Count; i++)
                    {
                        string sEMP_NO = dtEmplyee.Rows[i]["EMPCODE"].ToString();
                        // Dataset tables are cleared so each employee's GetPayrollData reads
                        // freshly filled result tables.
                        DbConn.dbDataSet.Tables.Clear();
                        // Employees without a payroll income row are skipped without a message.
                        if (GetPayrollData(sEMP_NO))
                        {
                            bool bDuplicate = false;

                            if (!itemEMS.CheckHasRecord(ref DbConn, false, ref bDuplicate, "IR8A_ADJ", "BATCH_IND", "EMPCODE", "IRYEAR", "TYPE", "COMPANYCODE", ddlBatchIndicator.SelectedValue, sEMP_NO, item.sYear, ddlIRASYear.SelectedValue, item.sCompanyCode))
                            {
                                this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                                return;
                            }

                            // The first duplicate ends the loop; rows already inserted for earlier
                            // employees are kept.
                            if (bDuplicate == true)
                            {
                                this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Duplidate record." + "[" + ddlBatchIndicator.SelectedItem.Text + "]");
                                return;
                            }

                            //Save new record
                            this.sPeriod = Lorrerex.WebUtil.LoginSession.Period;
                            this.Year = sPeriod.Substring(0, 4).Trim();

                            System.Collections.Generic.Dictionary<string, object> qParam = new System.Collections.Generic.Dictionary<string, object>();
                            qParam.Add("EMPCODE", sEMP_NO.Trim());
                            qParam.Add("IRYEAR", Year);
                            qParam.Add("COMPANYCODE", sCompanyCode);
                            qParam.Add("TYPE", ddlIRASYear.SelectedValue);
                            qParam.Add("BATCH_IND", ddlBatchIndicator.SelectedValue);
                            // Every amount is scaled by -1, so a payroll gross of "5,000.00" is
                            // stored as -5000.00.
                            qParam.Add("GROSSWAGE", ConvertToDecimal(txtGrossSalary.Text, -1));
                            qParam.Add("BONUS", ConvertToDecimal(txtBonus.Text, -1));
                            qParam.Add("DIRECTORFEE", ConvertToDecimal(txtDirectorFees.Text, -1));
                            qParam.Add("TRANSAMT", ConvertToDecimal(txtAllowTrans.Text, -1));
                            qParam.Add("ENTERAMT", ConvertToDecimal(txtAllowEnterain.Text, -1));
                            qParam.Add("OTHERAMT", ConvertToDecimal(txtAllOthers.Text, -1));
                            qParam.Add("COMMISSIONAMT", ConvertToDecimal(txtGrossComission.Text, -1));
                            qParam.Add("PENSIONAMT", ConvertToDecimal(txtPension.Text, -1));
                            qParam.Add("GRATUITY1", ConvertToDecimal(txtLumpSumpPaymentGratuity.Text, -1));
                            qParam.Add("GRATUITY3", ConvertToDecimal(txtLumpSumpPaymentNoticePay.Text, -1));
                            qParam.Add("GRATUITY2", ConvertToDecimal(txtCompensationOfLoassOffice.Text, -1));
                            qParam.Add("GRATUITY4", ConvertToDecimal(txtExGratiaPaymnet.Text, -1));
                            qParam.Add("GRATUITY5", ConvertToDecimal(txtOtherNature.Text, -1));
                            qParam.Add("VARIANCE", ConvertToDecimal(txtExcessVol.Text, -1));
                            qParam.Add("PROFIT", ConvertToDecimal(txtGainsAndProfitt.Text, -1));
                            qParam.Add("PROFIT_BEFORE_2003", ConvertToDecimal(txtShareOtionG.Text, -1));
                            qParam.Add("PROFIT_AFTER_2003", ConvertToDecimal(txtShareOptionB.Text, -1));
                            qParam.Add("VALUEINKIND", ConvertToDecimal(txtValueofBenefit.Text, -1));
                            qParam.Add("CPFEE", ConvertToDecimal(txtEmpComplusoryContribut.Text, -1));
                            qParam.Add("FUNDAMT", ConvertToDecimal(txtDonationDeduct.Text, -1));
                            qParam.Add("MOSQ", ConvertToDecimal(txtContributionDeduct.Text, -1));
                            qParam.Add("LIPD", ConvertToDecimal(txtLifeInsurance.Text, -1));

                            irasAdapter = new IRASAdapter();

                            if (!irasAdapter.InsertTable(ref DbConn, false, "IR8A_ADJ", qParam))
                            {
                                this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg);
                                base.CloseDB();
                                return;
                            }
                        }
                    }
                    // After the loop the adjustment type "A" goes into the session. The redirect
                    // passes false so the response is not ended here and the CloseDB call after
                    // the try block still runs.
                    this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, "Done");
                    Session["ir8a_adjustment_type"] = "A";
                    Response.Redirect(String.Format("FormIndex.aspx?param=ADJ_A&Ir8aMain=Y"), false);
                }
                else
                {
                    this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Employee not found.");
                }
            }
            catch (Exception errMessage)
            {
                this.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, errMessage.Message);
            }

            base.CloseDB();
        }
    }
}
