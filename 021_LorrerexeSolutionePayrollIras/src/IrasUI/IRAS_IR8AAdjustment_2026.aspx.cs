/*
 * Lets a user view, add, edit and delete IR8A_ADJ rows for one employee, year type, batch
 * indicator, revision and company, and can import rows for the employees of an API batch.
 * Page_Load rebuilds the shared `item` parameter object on each request from the session tokens
 * and the query string. On first load it caches the employee list in ViewState["TempEmployee"] and
 * shows the first matching record through TabPanel7_DataBind. Two button sets navigate:
 * btnFirst/btnPrevious/btnNext/btnLast move between employees by the cached ROWNO column, and the
 * *IR8 buttons move between one employee's records, with the position kept in ViewState. btnSave's
 * CommandArgument, "Save" or "Edit", chooses between insert and update. Session["IRAS.EMP_NO"]
 * carries the selected employee across requests.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;
using System.Web.UI.WebControls;
using System.Configuration;
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    #region Class

    public partial class IRAS_IR8AAdjustment_2026 : IrasBasePage
    {
        /// <summary>
        /// Each handler that uses the adapter replaces this field with a new instance, so no
        /// adapter state is carried from one operation to the next.
        /// </summary>
        FormsAdapter formsAdapter;
        /// <summary>
        /// Filled from Session in Page_Load; null when the session has no token of that name.
        /// </summary>
        LoginToken loginToken;
        PayrollToken ePayrollToken;
        /// <summary>
        /// Per-request parameter bag: Page_Load fills it with company, year, period and revision
        /// values, and it is passed to the adapters or assigned to basePageItem before the
        /// base-page helpers GetPayrollData and GenerateRevisedRecord run.
        /// </summary>
        Lorrerex.eSolution.ePayroll.Adapters.CommonClass item = new Lorrerex.eSolution.ePayroll.Adapters.CommonClass();

        /// <summary>
        /// Holds the rows matched by MoveButtonDisable during Page_Load; Paginate replaces them and
        /// falls back to them when its guard does not hold.
        /// </summary>
        DataRow[] dr = null;
        /// <summary>
        /// Year is the four-digit year; TabPanel7_DataBind and btnSave_Click take it from the first
        /// four characters of the period, so a period "202512" gives "2025".
        /// </summary>
        string sPeriod = string.Empty, Year = string.Empty;
        int iCalendarYear = 0;
        /// <summary>
        /// Fields are rebuilt on every request, so recordcount is restored from
        /// ViewState["recordcount_ir8aAdj"] by MoveRecord before it is used.
        /// </summary>
        int recordcount = 0, serialno = 0;
        /// <summary>
        /// MoveButtonDisable sets intCurIndex to the selected employee's ROWNO and intTotalcount to
        /// the last ROWNO; Paginate later overwrites intTotalcount with the row count.
        /// </summary>
        int intCurIndex = 0, intTotalcount = 0;


        Lorrerex.eSolution.ePayroll.Adapters.IR8ParamItem itemIR8 = new Lorrerex.eSolution.ePayroll.Adapters.IR8ParamItem();


        #region Properties

        /// <summary>
        /// Selected employee number kept in Session["IRAS.EMP_NO"]; gives an empty string both when
        /// the key is missing and when it holds an empty value.
        /// </summary>
        private string EMP_NO
        {
            get
            {
                if (Session["IRAS.EMP_NO"] != null)
                {
                    if (Session["IRAS.EMP_NO"].ToString() != string.Empty)
                        return Session["IRAS.EMP_NO"].ToString();
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Reads Session["IRAS.EDIT_EMP_NO"], which btnSave_Click writes after an insert; empty
        /// when absent or empty.
        /// </summary>
        private string EDIT_EMP_NO
        {
            get
            {
                if (Session["IRAS.EDIT_EMP_NO"] != null)
                {
                    if (Session["IRAS.EDIT_EMP_NO"].ToString() != string.Empty)
                        return Session["IRAS.EDIT_EMP_NO"].ToString();
                }
                return string.Empty;
            }
        }


        #region QueryString

        /// <summary>
        /// URL-decoded "link" query value; only the value "main" matters, making Page_Load copy the
        /// batch into the session.
        /// </summary>
        private string link
        {
            get
            {
                if (Request.QueryString["link"] != null)
                    return Server.UrlDecode(Request.QueryString["link"]);
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Batch indicator saved in the session; it keeps the last value stored under link=main, so
        /// it can differ from the batch query value on later requests.
        /// </summary>
        private string SESSION_BATCH
        {
            get
            {
                if (Session["IRAS.BATCH"] != null)
                {
                    if (Session["IRAS.BATCH"].ToString() != string.Empty)
                        return Session["IRAS.BATCH"].ToString();
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Batch indicator from the query string; it selects ddlBatchIndicator, sets
        /// item.sBatchIndicator and decides whether the batch-ID import controls can be shown.
        /// </summary>
        private string batch
        {
            get
            {
                if (Request.QueryString["batch"] != null)
                    return Server.UrlDecode(Request.QueryString["batch"]);
                else
                    return string.Empty;
            }
        }
        /// <summary>
        /// Raw revision text; Page_Load treats empty as 0 and CheckValidateSubmitted treats empty
        /// as 1, and non-numeric text makes the conversions throw FormatException.
        /// </summary>
        private string revision
        {
            get
            {
                if (Request.QueryString["revision"] != null)
                    return Server.UrlDecode(Request.QueryString["revision"]);
                else
                    return string.Empty;
            }
        }
        /// <summary>
        /// Session copy of the selected company code; empty when the key is missing or empty.
        /// </summary>
        private string SESSION_SelectedCompanyCode
        {
            get
            {
                if (Session["IRAS.SelectedCompanyCode"] != null)
                {
                    if (Session["IRAS.SelectedCompanyCode"].ToString() != string.Empty)
                        return Session["IRAS.SelectedCompanyCode"].ToString();
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// Company code from the "ComCode" query value; Page_Load puts it in item.sCompanyCode and
        /// in lblSelectedCompany, and save, delete and the record query read it from there.
        /// </summary>
        private string SelectedCompanyCode
        {
            get
            {
                if (Request.QueryString["ComCode"] != null)
                    return Server.UrlDecode(Request.QueryString["ComCode"]);
                else
                    return string.Empty;
            }
        }
        #endregion
        #endregion
        #region Page Events

        /// <summary>
        /// Runs on every request, before any button or dropdown handler, so `item`, Year and the
        /// employee navigation state are already set when a handler starts.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            loginToken = (LoginToken)Session["LoginToken"];
            ePayrollToken = (PayrollToken)Session["PayrollToken"];
            EMSGlobal EMSglobal = new EMSGlobal();
            // Cleared on every request, so the key never holds a value left from an earlier
            // request to this page.
            Session["success_year_off_assessment"] = null;
            // Storing the batch only under link=main lets later requests without that parameter
            // still read it through SESSION_BATCH.
            if (link == "main")
                Session["IRAS.BATCH"] = batch;

            item.sCompanyCode = SelectedCompanyCode;
            item.sRCBNo = PayrollSession.CompanyRegistrationNumber;
            // An employee passed in the query string becomes the session employee, which the
            // first-load code then selects in ddlEmployee if the list contains it.
            if (Request.QueryString["Edit_EmpNo"] != null)
            {
                item.UDEditEmpNo = Server.UrlDecode(Request.QueryString["Edit_EmpNo"].ToString().Trim());
                Session["IRAS.EMP_NO"] = item.UDEditEmpNo;
            }

            if ((LoginToken)Session["LoginToken"] != null)
            {
                // Year-derived ranges, e.g. Year "2025" gives iIrasYear 2026, dates 01/01/2025 to
                // 31/12/2025, periods "202501" to "202512" and last-year periods "202401" to
                // "202412".
                item.sYear = loginToken.Year;
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;
                // Convert.ToDateTime parses with the current culture, so the "dd/MM/yyyy" text is
                // read correctly only where that culture puts the day first.
                item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
                item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
                item.UDRecordType = "ADJ";
                item.sProfileCode = PayrollSession.sCompanyProfileCode;
            }

            if ((PayrollToken)Session["PayrollToken"] != null)
            {
                item.sXquery = ePayrollToken.XQuery;
                item.sUserID = ePayrollToken.SUserId;

                // When the payroll token has no user ID, the employee number from the login token
                // is used, which is empty if the login token was missing.
                if (string.IsNullOrEmpty(item.sUserID))
                {
                    item.sUserID = item.sEmpNo;
                }

                item.sCountryName = ePayrollToken.Country;
                // Only "SINGAPORE" sets a country code; any other country leaves sCountryCode
                // unchanged.
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        item.sCountryCode = "SGD";
                        break;
                }
            }

            item.sUquery = EMSglobal.EmsGlobalQuery();
            item.IsMcoVersion = true;
            item.sBatchIndicator = batch;
            // Empty revision gives 0, and "2" gives 2; the value feeds the record query, the
            // duplicate check, the stored REVISION column and the audit text.
            item.iRevision = revision == string.Empty ? 0 : Convert.ToInt16(revision);
            lblRevision.Text = GetRecordType(batch, item.iRevision);

            // For batch "A", the batch-ID controls stay visible only when the ApiToAmendment app
            // setting is "1" after trimming; for any other batch they are always hidden.
            if (batch == "A")
            {
                string boolApiToAmendment = "";
                if (ConfigurationManager.AppSettings["ApiToAmendment"] != null && ConfigurationManager.AppSettings["ApiToAmendment"].ToString() != "")
                    boolApiToAmendment = ConfigurationManager.AppSettings["ApiToAmendment"].ToString().Trim();

                if (boolApiToAmendment != "1")
                {
                    btnQueryByBatchID.Visible = false;
                    txtBatchID.Visible = false;
                }
            }
            else
            {
                btnQueryByBatchID.Visible = false; txtBatchID.Visible = false;
            }
            lblSelectedCompany.Text = item.sCompanyCode;

            try
            {

                Year = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year;
                iCalendarYear = CommonAdapter.CalendarDays(Year);

                // Reset on every request; btnNew_Click sets "AddNew" for the rest of that postback
                // only.
                btnNew.CommandArgument = "";

                // First-load order: the connection is opened, the employee table is cached, and
                // then the dropdown is filled from that cache. The selection must exist before
                // TabPanel7_DataBind and the employee lookup read it.
                if (!IsPostBack)
                {
                    btnSave.CommandArgument = "Edit";
                    OpenDB();
                    Employee_GetAll();
                    ddlEmployee_DataBind();

                    // A session employee found in the list is selected; otherwise the dropdown's
                    // default selection becomes the session employee.
                    if (ddlEmployee.Items.Count > 0)
                    {
                        if (ddlEmployee.Items.FindByValue(EMP_NO) != null)
                            ddlEmployee.SelectedValue = EMP_NO;
                        else
                            AddEMP_NOIntoSession(ddlEmployee.SelectedValue);
                    }
                    // ASP.NET throws when SelectedValue is set to a value the list lacks, so the
                    // batch query value must be one of the dropdown's values.
                    ddlBatchIndicator.SelectedValue = batch;
                    // The year type starts at "C"; TabPanel7_DataBind replaces it with the shown
                    // record's TYPE when a record exists.
                    ddlIRASYear.SelectedValue = "C";

                    TabPanel7_DataBind(1);
                    AddEMP_NOIntoSession(ddlEmployee.SelectedValue);

                    formsAdapter = new FormsAdapter();
                    // A failed lookup shows the adapter error, closes the connection and returns
                    // early, skipping the submission check and the button setup below.
                    if (!formsAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, formsAdapter.ErrMsg);
                        CloseDB();
                        return;
                    }

                    if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                    {
                        ddlEmployee.SelectedValue = EMP_NO;
                     
                    }
                    // Must run while the connection is still open, before CloseDB.
                    CheckValidateSubmitted();
                    CloseDB();

                    // The first record is shown on first load, so moving to a first or previous
                    // record makes no sense yet.
                    btnFirstIR8.Enabled = false;
                    btnPreviousIR8.Enabled = false;
                    if (ddlEmployee != null) lblTotalCount.Text = ddlEmployee.Items.Count.ToString();
                }
                // Runs on every request so the employee buttons match the current selection; it
                // also sets intCurIndex, which Paginate reads.
                MoveButtonDisable();
                JqueryConfirmDialog(85);
            }
            catch (Exception ex)
            { throw new Exception(ex.Message); }

            // Disabled on every request, so the batch indicator comes from the query string or
            // from the loaded record, never from the user.
            ddlBatchIndicator.Enabled = false;
        }

        /// <summary>
        /// Only batches "A" and "R" are checked: New is enabled when ValidateEmployeeSubmitted
        /// returns true and disabled otherwise. For other batches btnNew keeps whatever state
        /// earlier code gave it.
        /// </summary>
        private void CheckValidateSubmitted()
        {
            if (SESSION_BATCH == "A" || SESSION_BATCH == "R")
            {
                if (!ValidateEmployeeSubmitted(ddlEmployee.SelectedValue.Trim(), Year, SESSION_BATCH, revision == string.Empty ? 1 : Convert.ToInt32(revision)))
                {
                    btnNew.Enabled = false;
                }
                else
                {
                    btnNew.Enabled = true;
                }
            }
        }
        /// <summary>
        /// Reloads the first record of the selected employee and refreshes the employee buttons
        /// without changing the selection.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            OpenDB();
            TabPanel7_DataBind(1);
            MoveButtonDisable();
            CloseDB();
        }
        /// <summary>
        /// Confirms the newly chosen employee exists, makes it the session employee, then shows its
        /// first record and updates the New button for it.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            formsAdapter = new FormsAdapter();
            if (!formsAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, formsAdapter.ErrMsg);
                CloseDB();
                return;
            }
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }
            TabPanel7_DataBind(1);
            MoveButtonDisable();
            CheckValidateSubmitted();
            CloseDB();
        }

        /// <summary>
        /// Switches the form to insert mode without touching the database: Save's "Save" argument
        /// makes btnSave_Click run the duplicate check and insert, and all amounts are reset to
        /// 0.00.
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            btnSave.CommandArgument = "Save";
            btnNew.CommandArgument = "AddNew";
            btnSave.Enabled = true;
            btnNew.Enabled = false;

            btnQuery.Enabled = true;
            btnDelete.Enabled = false;

            BtnDisabledEnabled(false);
            MoveButtonDisable();
            TabPanel7_Clear();
            ddlIRASYear.Enabled = true;

            pnlMain.Enabled = true;
        }
        /// <summary>
        /// Returns true at the first negative amount among fourteen fields; txtLifeInsurance and
        /// txtNSP are not part of this check.
        /// </summary>
        protected bool CheckNegativeValue()
        {
            if (ConvertToDecimal(txtGrossSalary.Text) < 0)
            {
                return true;
            }
            else if (ConvertToDecimal(txtBonus.Text) < 0)
            {
                return true;
            }
            else if (ConvertToDecimal(txtDirectorFees.Text) < 0)
            {
                return true;
            }
            else if (ConvertToDecimal(txtAllowEnterain.Text) < 0)
            {
                return true;
            }
            else if (ConvertToDecimal(txtGrossComission.Text) < 0)
            {
                return true;
            }
            else if (ConvertToDecimal(txtLumpSumpPaymentGratuity.Text) < 0)
            {
                return true;
            }
            else if (ConvertToDecimal(txtCompensationOfLoassOffice.Text) < 0)
            {
                return true;
            }
            else if (ConvertToDecimal(txtExcessVol.Text) < 0)
            {
                return true;
            }
            else if (ConvertToDecimal(txtShareOtionG.Text) < 0)
            {
                return true;
            }
            else if (ConvertToDecimal(txtShareOptionB.Text) < 0)
            {
                return true;
            }
            else if (ConvertToDecimal(txtValueofBenefit.Text) < 0)
            {
                return true;
            }
            else if (ConvertToDecimal(txtEmpComplusoryContribut.Text) < 0)
            {
                return true;
            }
            else if (ConvertToDecimal(txtDonationDeduct.Text) < 0)
            {
                return true;
            }
            else if (ConvertToDecimal(txtContributionDeduct.Text) < 0)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Validates the header choices, then either inserts a new IR8A_ADJ row (CommandArgument
        /// "Save") or updates the row whose ID is in hidID ("Edit"), writes an audit entry, and
        /// reloads the first record.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {

                EMSGlobal EMSglobal = new EMSGlobal();
                // Row shown by the last TabPanel7_DataBind; it serves as the before-image for the
                // update audit and is null if no record was shown in this session.
                DataRow old_object = Session["old_object"] != null ? (DataRow)Session["old_object"] : null;

                // These checks run before OpenDB, so their early returns leave nothing open.
                if (ddlIRASYear.SelectedValue == "")
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "IRAS Year cannot be blank.");
                    return;
                }
                if (ddlBatchIndicator.SelectedValue == "")
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Batch Indicator cannot be blank.");
                    return;
                }
                // Only the "O" batch rejects negative amounts; other batch indicators can store
                // negative adjustments.
                if (ddlBatchIndicator.SelectedValue == "O")
                {
                    bool hasNegativeValue = CheckNegativeValue();
                    if (hasNegativeValue)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "All amount field must be positive Batch indicator is ORIGINAL");
                        return;
                    }
                }
                OpenDB();
                // Duplicates are checked only for inserts, keyed on batch, employee, item.sYear,
                // year type and company; revision is not part of this key.
                if (btnSave.CommandArgument == "Save")
                {
                    bool blnDataFound = false;

                    if (!EMSglobal.CheckHasRecord(ref DbConn, false, ref blnDataFound, "IR8A_ADJ"
                                                    , "BATCH_IND", "EMPCODE", "IRYEAR", "TYPE", "COMPANYCODE"
                                                    , ddlBatchIndicator.SelectedValue, ddlEmployee.SelectedValue, item.sYear, ddlIRASYear.SelectedValue, item.sCompanyCode))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                        return;
                    }

                    if (blnDataFound == true)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Duplidate record.[" + ddlBatchIndicator.SelectedItem.Text + "]");
                        return;
                    }
                }
                // IRYEAR is stored from the period's first four characters, while the duplicate
                // check and the adapter calls use item.sYear from the login token's Year.
                sPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
                Year = sPeriod.Substring(0, 4).Trim();

                // Column-to-value map shared by the insert, the update and the audit entry, so a
                // column added here is written and audited together.
                Dictionary<string, object> dictFieldInfo = new Dictionary<string, object>();
                dictFieldInfo.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                dictFieldInfo.Add("IRYEAR", Year);
                string UDSelectedCompanyCode = lblSelectedCompany.Text;
                dictFieldInfo.Add("COMPANYCODE", UDSelectedCompanyCode);
                dictFieldInfo.Add("TYPE", ddlIRASYear.SelectedValue);
                dictFieldInfo.Add("BATCH_IND", ddlBatchIndicator.SelectedValue);
                dictFieldInfo.Add("REVISION", item.iRevision);
                // These form-to-column pairs match those TabPanel7_DataBind reads, e.g.
                // txtLumpSumpPaymentGratuity to GRATUITY1 and txtExcessVol to VARIANCE, so a saved
                // record reloads into the same boxes.
                dictFieldInfo.Add("GROSSWAGE", ConvertToDecimal(txtGrossSalary.Text));
                dictFieldInfo.Add("BONUS", ConvertToDecimal(txtBonus.Text));
                dictFieldInfo.Add("DIRECTORFEE", ConvertToDecimal(txtDirectorFees.Text));
                dictFieldInfo.Add("ENTERAMT", ConvertToDecimal(txtAllowEnterain.Text));
                dictFieldInfo.Add("COMMISSIONAMT", ConvertToDecimal(txtGrossComission.Text));
                dictFieldInfo.Add("GRATUITY1", ConvertToDecimal(txtLumpSumpPaymentGratuity.Text));
                dictFieldInfo.Add("GRATUITY2", ConvertToDecimal(txtCompensationOfLoassOffice.Text));
                dictFieldInfo.Add("VARIANCE", ConvertToDecimal(txtExcessVol.Text));
                dictFieldInfo.Add("PROFIT_BEFORE_2003", ConvertToDecimal(txtShareOtionG.Text));
                dictFieldInfo.Add("PROFIT_AFTER_2003", ConvertToDecimal(txtShareOptionB.Text));
                dictFieldInfo.Add("VALUEINKIND", ConvertToDecimal(txtValueofBenefit.Text));
                dictFieldInfo.Add("CPFEE", ConvertToDecimal(txtEmpComplusoryContribut.Text));
                dictFieldInfo.Add("FUNDAMT", ConvertToDecimal(txtDonationDeduct.Text));
                dictFieldInfo.Add("MOSQ", ConvertToDecimal(txtContributionDeduct.Text));
                dictFieldInfo.Add("LIPD", ConvertToDecimal(txtLifeInsurance.Text));
                dictFieldInfo.Add("NSPAMT", ConvertToDecimal(txtNSP.Text));
                formsAdapter = new FormsAdapter();

                // Audit context built from the user, period, cycle and selected employee, which
                // the InsertAuditTrail calls below use.
                AuditAdapter audit = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, ddlEmployee.SelectedValue.Trim());

                if (btnSave.CommandArgument == "Edit")
                {
                    // hidID is set by TabPanel7_DataBind from the shown row's ID; an empty value
                    // makes Convert.ToInt32 throw, which the outer catch reports.
                    Dictionary<string, object> dictWhereInfo = new Dictionary<string, object>() { { "ID", Convert.ToInt32(hidID.Value) } };

                    if (!formsAdapter.UpdateTable(ref DbConn, false, "IR8A_ADJ", dictFieldInfo, dictWhereInfo, UDSelectedCompanyCode, item.sYear, ddlEmployee.SelectedValue, ddlBatchIndicator.SelectedValue, item.iRevision))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, formsAdapter.ErrMsg);
                        CloseDB();
                        return;
                    }
                    MsgBoxPayroll(this.Page, MessageIcon.Info, MsgBoxMessageType.Update);

                    //Audit Trail

                    Audit auditTrail = new Audit();
                    auditTrail.Description = UDSelectedCompanyCode.Trim() + " - YEAR : " + ddlIRASYear.SelectedValue;
                    auditTrail.Operation = "UPDATE";
                    auditTrail.Otherdesciption = "Update IR8A Adjustment - " + ddlBatchIndicator.SelectedValue + " (" + item.iRevision.ToString() + ")";
                    auditTrail.TableName = "IR8A_ADJ";
                    // Passing old_object lets the audit record pair the new field values with
                    // those of the row that was on screen.
                    InsertAuditTrail(dictFieldInfo, auditTrail, audit, old_object);
                }
                else if (btnSave.CommandArgument == "Save")
                {

                    if (!formsAdapter.InsertTable(ref DbConn, false, "IR8A_ADJ", dictFieldInfo, UDSelectedCompanyCode, item.sYear, ddlEmployee.SelectedValue, ddlBatchIndicator.SelectedValue, item.iRevision))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, formsAdapter.ErrMsg);
                        CloseDB();
                        return;
                    }
                    // For batch "R" a revised record is also generated after the insert;
                    // basePageItem is set first so the helper sees this request's parameters.
                    if (ddlBatchIndicator.SelectedValue == "R")
                    {

                        try
                        {
                            basePageItem = item;
                            string recordType = GenerateRevisedRecord(ddlEmployee.SelectedValue, UDSelectedCompanyCode, item.iRevision, ddlBatchIndicator.SelectedValue, item.sYear);
                            if (!string.IsNullOrEmpty(recordType))
                            {
                                // A non-empty result is appended to the message, e.g. a result "T"
                                // gives "Save Successfully.Generated T".
                                recordType = "Generated " + recordType;
                                MsgBoxPayroll(this.Page, MessageIcon.Info, "Save Successfully." + recordType);
                            }
                            else
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Info, MsgBoxMessageType.Save);
                            }
                        }
                        catch (Exception ex)
                        { 
                            // The inserted row remains, but this path returns before the audit
                            // entry, the session updates and the reload.
                            MsgBoxPayroll(this.Page, MessageIcon.Error, "Something wrong with saving record : " + ex.Message);
                            CloseDB();
                            return;
                        }
                    }
                    else
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Info, MsgBoxMessageType.Save);
                    }

                    //Audit Trail

                    string[] exceptionField = new string[] { "GROSSWAGE", "BONUS", "DIRECTORFEE", "TRANSAMT", "ENTERAMT", "OTHERAMT", "COMMISSIONAMT", "PENSIONAMT", "GRATUITY1", "GRATUITY2",
                        "GRATUITY3", "GRATUITY4", "GRATUITY5", "VARIANCE","PROFIT","PROFIT_BEFORE_2003","PROFIT_AFTER_2003","VALUEINKIND","CPFEE","FUNDAMT","MOSQ","LIPD","NSPAMT"};
                    // GetAuditParameter receives the field map together with the amount column
                    // names; its result, not dictFieldInfo, is what the insert audit records.
                    Dictionary<string, object> auditFieldInfo = GetAuditParameter(dictFieldInfo, exceptionField, null);

                    Audit auditTrail = new Audit();
                    auditTrail.Description = UDSelectedCompanyCode.Trim() + " - YEAR : " + ddlIRASYear.SelectedValue;
                    auditTrail.Operation = "INSERT";
                    auditTrail.Otherdesciption = "Insert IR8A Adjustment - " + ddlBatchIndicator.SelectedValue + " (" + item.iRevision.ToString() + ")";
                    auditTrail.TableName = "IR8A_ADJ";
                    InsertAuditTrail(auditFieldInfo, auditTrail, audit);


                    // EMP_NO reads this same key, so this keeps its value and copies it to the
                    // edit and add-new keys.
                    Session["IRAS.EMP_NO"] = EMP_NO;
                    Session["IRAS.EDIT_EMP_NO"] = EMP_NO;
                    Session["add_new_emp_no"] = EMP_NO;

                }
                // Reloading the first record refreshes hidID, old_object and the buttons, so the
                // next save is an update.
                TabPanel7_DataBind(1);
                CloseDB();

                btnSave.CommandArgument = "Edit";
                btnNew.Enabled = true;
                btnDelete.Enabled = true;
            }
            catch (Exception ex)
            {
                Log("IRAS_IR8AAdjustment2026 : Save button click error details -" + ex.Message);
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Something wrong with saving record : " + ex.Message);
                CloseDB();
            }
        }
        /// <summary>
        /// Deletes the row whose ID is in hidID, then reloads the first remaining record and writes
        /// a delete audit entry with no new value.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            string UDSelectedCompanyCode = lblSelectedCompany.Text;
            Dictionary<string, object> dictWhereInfo = new Dictionary<string, object>();
            dictWhereInfo.Add("ID", Convert.ToInt32(hidID.Value));
            
            OpenDB();
            formsAdapter = new FormsAdapter();
            AuditAdapter audit = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, ddlEmployee.SelectedValue.Trim());

            if (!formsAdapter.DeleteTable(ref DbConn, false, "IR8A_ADJ", dictWhereInfo))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, formsAdapter.ErrMsg);
                CloseDB();
                return;
            }
            else
            {

                MsgBoxPayroll(this.Page, MessageIcon.Info, MsgBoxMessageType.Delete);
                // TabPanel7_DataBind runs before the audit and resets Year from the login period,
                // so the audit description uses that year.
                TabPanel7_DataBind(1);

                //Audit Trail

                Audit auditTrail = new Audit();
                auditTrail.NewValue = "";
                auditTrail.Description = UDSelectedCompanyCode.Trim() + " - YEAR : " + Year;
                auditTrail.Operation = "DELETE";
                auditTrail.Otherdesciption = "Delete IR8A Adjustment";
                auditTrail.TableName = "IR8A_ADJ";
                InsertAuditTrail(auditTrail, audit);
                CloseDB();
            }
        }
        /// <summary>
        /// Drops unsaved edits by reloading the first stored record and keeps the session employee
        /// in step with the dropdown.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            OpenDB();
            TabPanel7_DataBind(1);
            CloseDB();
            Session["IRAS.EMP_NO"] = ddlEmployee.SelectedValue;
        }

        #endregion

        #region Method

        /// <summary>
        /// Moves between the selected employee's records using the 1-based position kept in
        /// ViewState. E.g. with 3 records at position 2, "next" gives 3, and TabPanel7_DataBind
        /// then disables Next and Last. The position is not clamped here; the disabled buttons at
        /// each end keep it in range.
        /// </summary>
        protected void MoveRecord(object sender, CommandEventArgs e)
        {
            OpenDB();
            int srno = 1;
            if (ViewState["recordcount_ir8aAdj"] != null)
                recordcount = Convert.ToInt32(ViewState["recordcount_ir8aAdj"]);

            if (ViewState["srno_ir8aAdj"] != null)
                srno = Convert.ToInt32(ViewState["srno_ir8aAdj"].ToString());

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
            ViewState["srno_ir8aAdj"] = srno;
            TabPanel7_DataBind(srno);
            CloseDB();
            
        }
        /// <summary>
        /// Fills the amount boxes from payroll data for the selected employee, year type, revision
        /// and company without saving; the user still has to press Save.
        /// </summary>
        protected void btnQuery_Click(object sender, EventArgs e)
        {
            string sEmployeeNo = ddlEmployee.SelectedValue;
            OpenDB();
            DataRow dr = null;
            basePageItem = item;
            GetPayrollData(sEmployeeNo, ref dr,ddlIRASYear.SelectedValue,revision, lblSelectedCompany.Text);
            BindField(dr);
            CloseDB();
        }
        /// <summary>
        /// Payroll results use other column names than IR8A_ADJ, e.g. GRATUITY_AMT, FUND1 and AG.
        /// An empty or DBNull value shows "0.00", and "{0:n2}" formats with the current culture,
        /// e.g. 1234.5 as "1,234.50" where a comma groups thousands.
        /// </summary>
        private void BindField(DataRow dr)
        {
            txtGrossSalary.Text = dr["GROSSWAGE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["GROSSWAGE"].ToString().Trim())) : "0.00";
            txtBonus.Text = dr["BONUS"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["BONUS"].ToString().Trim())) : "0.00";
            txtDirectorFees.Text = dr["DIRECTORFEE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["DIRECTORFEE"].ToString().Trim())) : "0.00";
            txtAllowEnterain.Text = dr["ENTERAMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["ENTERAMT"].ToString().Trim())) : "0.00";
            txtGrossComission.Text = dr["COMMISSIONAMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["COMMISSIONAMT"].ToString().Trim())) : "0.00";
            txtLumpSumpPaymentGratuity.Text = dr["GRATUITY_AMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["GRATUITY_AMT"].ToString().Trim())) : "0.00";
            txtCompensationOfLoassOffice.Text = dr["COMPENSATION_AMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["COMPENSATION_AMT"].ToString().Trim())) : "0.00";
            txtDonationDeduct.Text = dr["FUND1"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["FUND1"].ToString().Trim())) : "0.00";
            txtContributionDeduct.Text = dr["FUND2"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["FUND2"].ToString().Trim())) : "0.00";
            txtShareOtionG.Text = dr["PROFIT_BEFORE_2003"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["PROFIT_BEFORE_2003"].ToString().Trim())) : "0.00";
            txtShareOptionB.Text = dr["PROFIT_AFTER_2003"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["PROFIT_AFTER_2003"].ToString().Trim())) : "0.00";
            txtValueofBenefit.Text = dr["AG"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["AG"].ToString().Trim())) : "0.00";
            txtExcessVol.Text = dr["EREXCESSVOL"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["EREXCESSVOL"].ToString().Trim())) : "0.00";
            txtEmpComplusoryContribut.Text = dr["EECONTRIBUTE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["EECONTRIBUTE"].ToString().Trim())) : "0.00";
            txtLifeInsurance.Text = dr["LIPD"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["LIPD"].ToString().Trim())) : "0.00";
            txtNSP.Text = dr["NSP"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["NSP"].ToString().Trim())) : "0.00";
        }
        protected void GetEmployeeByBatchNo()
        {

        }
        /// <summary>
        /// Sets the four record-navigation buttons together; TabPanel7_DataBind then disables the
        /// ones at the ends.
        /// </summary>
        protected void BtnDisabledEnabled(bool enabled)
        {
            btnLastIR8.Enabled = enabled;
            btnFirstIR8.Enabled = enabled;
            btnPreviousIR8.Enabled = enabled;
            btnNextIR8.Enabled = enabled;
        }
        /// <summary>
        /// Fills the employee dropdown from the ViewState cache, or from the adapter when the cache
        /// is empty, and throws the adapter error on failure.
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            DataTable dt = new DataTable();
            ddlEmployee.Items.Clear();
            if (ViewState["TempEmployee"] == null)
            {
                FormsAdapter formsAdapter = new FormsAdapter();

                if (!formsAdapter.GetAllEmployee(ref DbConn, false, item, ref dt))
                {
                    throw new Exception(formsAdapter.ErrMsg);
                }
            }
            else
            {
                dt = (DataTable)ViewState["TempEmployee"];
            }


            ddlEmployee.Items.Clear();

            if (dt != null && dt.Rows.Count > 0)
            {
                string sDisplaySequence = string.Empty;
                foreach (DataRow dr in dt.Rows)
                {
                    // Display setting "1" gives "NAME [E01]", "2" the name alone, and any other
                    // value "E01 [NAME]"; the item value is always the trimmed EMP_NO.
                    if (PayrollSession.EmployeeDisplaySequence == "1")
                        sDisplaySequence = dr["EMP_NAME"].ToString().Trim() + " [" + dr["EMP_NO"].ToString().Trim() + "]";
                    else if (PayrollSession.EmployeeDisplaySequence == "2")
                        sDisplaySequence = dr["EMP_NAME"].ToString().Trim();
                    else
                        sDisplaySequence = dr["EMP_NO"].ToString().Trim() + " [" + dr["EMP_NAME"].ToString().Trim() + "]";

                    string empno = dr["EMP_NO"].ToString().Trim();

                    // The text is upper-cased unless the IsNotAutoUpperCase setting is "1".
                    if (PayrollSession.IsNotAutoUpperCase != "1")
                    {
                        sDisplaySequence = sDisplaySequence.ToUpper();
                    }

                    ddlEmployee.Items.Add(new ListItem(sDisplaySequence, empno));
                }
            }
        }

        #region Generate Common Dropdown
        /// <summary>
        /// Caches the employee table in ViewState with EMP_NO as its primary key; on failure it
        /// shows the error and leaves the cache unchanged, so ddlEmployee_DataBind fetches the list
        /// itself.
        /// </summary>
        private void Employee_GetAll()
        {
            FormsAdapter formsAdapter = new FormsAdapter();
            DataTable dataTable = new DataTable();

            if (!formsAdapter.GetAllEmployee(ref DbConn, false, item, ref dataTable))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
            }
            else
            {
                DataColumn[] dataColumn = new DataColumn[1];
                dataColumn[0] = dataTable.Columns["EMP_NO"];
                // Setting a primary key throws when EMP_NO has duplicate or null values, so the
                // employee list must be unique by EMP_NO.
                dataTable.PrimaryKey = dataColumn;
                ViewState["TempEmployee"] = dataTable;
            }
        }

        #endregion

        /// <summary>
        /// Loads the selected employee's IR8A_ADJ rows for the current year, batch indicator,
        /// revision, year type and company, and shows row srno (1-based), which must lie between 1
        /// and the row count. When rows exist the form is in edit mode; otherwise it is cleared and
        /// only New is enabled.
        /// </summary>
        private void TabPanel7_DataBind(int srno)
        {
            try
            {
                formsAdapter = new FormsAdapter();
                sPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
                Year = sPeriod.Substring(0, 4).Trim();

                // On failure the connection is closed here and the error is thrown; the catch
                // below passes on only its message.
                if (!formsAdapter.IR8A_ADJ_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), Year, ddlBatchIndicator.SelectedValue,item.iRevision, ddlIRASYear.SelectedValue, item.sCompanyCode, "", ""))
                {
                    CloseDB();
                    throw new Exception(formsAdapter.ErrMsg);
                }

                DataRow dr = null;
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {

                    recordcount = DbConn.dbDataSet.Tables["Temp"].Rows.Count;

                    ViewState["recordcount_ir8aAdj"] = recordcount.ToString();
                    // Count and position go to ViewState so MoveRecord can rebuild them on the
                    // next postback.
                    ViewState["srno_ir8aAdj"] = srno;
                    dr = DbConn.dbDataSet.Tables["Temp"].Rows[srno - 1];
                    // The shown row is kept as the before-image that btnSave_Click hands to the
                    // update audit.
                    Session["old_object"] = dr;
                    serialno = Convert.ToInt32(dr["SRNO"].ToString());

                    // A TYPE or BATCH_IND value the dropdown lacks selects the empty value
                    // instead.
                    if (ddlIRASYear.Items.FindByValue(dr["TYPE"].ToString().Trim()) != null)
                    {
                        ddlIRASYear.SelectedValue = dr["TYPE"].ToString().Trim();
                    }
                    else
                    {
                        ddlIRASYear.SelectedValue = "";
                    }
                    if (ddlBatchIndicator.Items.FindByValue(dr["BATCH_IND"].ToString().Trim()) != null)
                    {
                        ddlBatchIndicator.SelectedValue = dr["BATCH_IND"].ToString().Trim();
                    }
                    else
                    {
                        ddlBatchIndicator.SelectedValue = "";
                    }

                    txtGrossSalary.Text = dr["GROSSWAGE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["GROSSWAGE"].ToString().Trim())) : "0.00";
                    txtBonus.Text = dr["BONUS"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["BONUS"].ToString().Trim())) : "0.00";
                    txtDirectorFees.Text = dr["DIRECTORFEE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["DIRECTORFEE"].ToString().Trim())) : "0.00";
                    txtAllowEnterain.Text = dr["ENTERAMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["ENTERAMT"].ToString().Trim())) : "0.00";
                    txtGrossComission.Text = dr["COMMISSIONAMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["COMMISSIONAMT"].ToString().Trim())) : "0.00";
                    txtLumpSumpPaymentGratuity.Text = dr["GRATUITY1"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["GRATUITY1"].ToString().Trim())) : "0.00";
                    txtCompensationOfLoassOffice.Text = dr["GRATUITY2"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["GRATUITY2"].ToString().Trim())) : "0.00";
                    txtExcessVol.Text = dr["VARIANCE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["VARIANCE"].ToString().Trim())) : "0.00";
                    txtShareOtionG.Text = dr["PROFIT_BEFORE_2003"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["PROFIT_BEFORE_2003"].ToString().Trim())) : "0.00";
                    txtShareOptionB.Text = dr["PROFIT_AFTER_2003"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["PROFIT_AFTER_2003"].ToString().Trim())) : "0.00";
                    txtValueofBenefit.Text = dr["VALUEINKIND"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["VALUEINKIND"].ToString().Trim())) : "0.00";
                    txtEmpComplusoryContribut.Text = dr["CPFEE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["CPFEE"].ToString().Trim())) : "0.00";
                    txtDonationDeduct.Text = dr["FUNDAMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["FUNDAMT"].ToString().Trim())) : "0.00";
                    txtContributionDeduct.Text = dr["MOSQ"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["MOSQ"].ToString().Trim())) : "0.00";
                    
                    
                    txtLifeInsurance.Text = dr["LIPD"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["LIPD"].ToString().Trim())) : "0.00";
                    txtNSP.Text = dr["NSPAMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["NSPAMT"].ToString().Trim())) : "0.00";

                    // The stored ID is the key for the update and delete in btnSave_Click and
                    // btnDelete_Click.
                    hidID.Value = dr["ID"].ToString();
                    btnSave.CommandArgument = "Edit";
                    btnNew.Enabled = false;
                    btnSave.Enabled = true;
                    btnDelete.Enabled = true;
                    btnQuery.Enabled = true;
                    ddlIRASYear.Enabled = true;

                    // E.g. with 3 rows at srno 1, all four buttons are enabled, then First and
                    // Previous are disabled below; with 1 row all stay disabled.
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
                    // With no rows the panel is disabled and only New stays enabled, so a record
                    // has to be started before anything can be saved.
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
            { throw new Exception(ex.Message); }
        }
        /// <summary>
        /// Resets all sixteen amount boxes to "0.00"; hidID is not touched, so it still holds the
        /// last shown record's ID.
        /// </summary>
        private void TabPanel7_Clear()
        {
            txtGrossSalary.Text = "0.00";
            txtBonus.Text = "0.00";
            txtDirectorFees.Text = "0.00";
            txtAllowEnterain.Text = "0.00";
            txtGrossComission.Text = "0.00";
            txtLumpSumpPaymentGratuity.Text = "0.00";
            txtCompensationOfLoassOffice.Text = "0.00";
            txtExcessVol.Text = "0.00";
            txtShareOtionG.Text = "0.00";
            txtShareOptionB.Text = "0.00";
            txtValueofBenefit.Text = "0.00";
            txtEmpComplusoryContribut.Text = "0.00";
            txtDonationDeduct.Text = "0.00";
            txtContributionDeduct.Text = "0.00";
            txtLifeInsurance.Text = "0.00";
            txtNSP.Text = "0.00";
        }

        private void AddEMP_NOIntoSession(string empNo)
        {
            Session["IRAS.EMP_NO"] = empNo;
        }
        /// <summary>
        /// Moves the employee selection using the cached table's ROWNO column, which runs from 0 to
        /// count-1. E.g. with 5 employees and the current one at ROWNO 2, "next" selects ROWNO 3,
        /// "prev" selects 1 and "last" selects 4. It then shows that employee's first record.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            OpenDB();

            formsAdapter = new FormsAdapter();

            intTotalcount = ((DataTable)ViewState["TempEmployee"]).Rows.Count;
            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO=0"); break;
                case "prev":
                    if (intTotalcount > 0)
                    {
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) - 1) + "'");
                    } break;
                case "next":
                    // intCurIndex was set by MoveButtonDisable during Page_Load. At the last
                    // employee (ROWNO 4 of 5) the check fails and dr keeps the current employee's
                    // row, so the selection does not change.
                    if (intCurIndex < intTotalcount - 1)
                    {
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) + 1) + "'");
                    }
                    break;
                case "last":
                    dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(intTotalcount - 1) + "'"); break;
            }

            // An empty result selects the empty value; otherwise the first matched row's EMP_NO
            // becomes the selection.
            ddlEmployee.SelectedValue = dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "";

            if (!formsAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, formsAdapter.ErrMsg);
            }
            else
            {
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
                }
                TabPanel7_DataBind(1);
                CheckValidateSubmitted();
                MoveButtonDisable();
                CloseDB();
            }
        }
        #endregion

        #region Navigate Button

        /// <summary>
        /// Enables the employee buttons from the selected employee's ROWNO. E.g. with 5 employees,
        /// ROWNO 0 disables First and Previous, ROWNO 4 disables Next and Last, and a single
        /// employee or an empty selection disables all four. Disabled buttons take the "Bw" CSS
        /// classes.
        /// </summary>
        private void MoveButtonDisable()
        {
            if ((DataTable)ViewState["TempEmployee"] != null && ((DataTable)ViewState["TempEmployee"]).Rows.Count > 0)
                dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");

            if (ddlEmployee.SelectedValue.Trim() != string.Empty)
            {
                intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
                // Here intTotalcount holds the last ROWNO, count-1, so it can be compared directly
                // with intCurIndex.
                intTotalcount = ((DataTable)ViewState["TempEmployee"]).Rows.Count - 1;
            }
            else
            {
                intCurIndex = 0; intTotalcount = 0;
            }

            if (intCurIndex == 0)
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

            if (intCurIndex == intTotalcount)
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

        #endregion
        /// <summary>
        /// A new batch indicator changes the record filter, so the first matching record is
        /// reloaded.
        /// </summary>
        protected void ddlBatchIndicator_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            TabPanel7_DataBind(1);
            MoveButtonDisable();
            CloseDB();
        }

        /// <summary>
        /// The year type is part of the record filter, so changing it reloads from the first
        /// matching record.
        /// </summary>
        protected void ddlIRASYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            TabPanel7_DataBind(1);
            MoveButtonDisable();
            CloseDB();
        }

        /// <summary>
        /// Imports adjustment rows for each employee listed under the entered batch ID. Each
        /// employee's payroll data is bound into the amount boxes and then read back into the
        /// insert, so the boxes show the last employee processed. The first duplicate stops the
        /// loop, leaving earlier inserts in place.
        /// </summary>
        protected void btnQueryByBatchID_Click(object sender, EventArgs e)
        {
            OpenDB();
            basePageItem = item;
            EMSGlobal EMSglobal = new EMSGlobal();
            string sCompanyCode = string.Empty;

            int iBatchID;
            // Text that is not an integer is rejected before any query, so the statement below
            // only ever contains the parsed number.
            if (!int.TryParse(txtBatchID.Text, out iBatchID))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Invalid batch ID.");
                CloseDB();
                return;
            }
            string sSQL = "SELECT EMPCODE FROM IRASAPI_DTL WHERE RECORDID = " + iBatchID.ToString();
            DataTable dtData = new DataTable();
            if (!DbConn.FillTable(sSQL, false, ref dtData))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                return;
            }

            try
            {
                if (dtData == null || dtData.Rows.Count == 0)
                { MsgBoxPayroll(this.Page, MessageIcon.Warning, "Employee not found."); return; }

                DataRow dr = null;
                for (int i = 0; i < dtData.Rows.Count; i++)
                {
                    string sEmployeeNo = dtData.Rows[i]["EMPCODE"].ToString();

                    // Clears the DataSet's tables before each employee, so none left by the
                    // previous pass remain when GetPayrollData fills them.
                    DbConn.dbDataSet.Tables.Clear();
                    // An employee whose payroll data cannot be fetched is skipped, and the loop
                    // goes on with the next one.
                    if (!GetPayrollData(sEmployeeNo, ref dr, ddlIRASYear.SelectedValue, revision, lblSelectedCompany.Text))
                        continue;

                    BindField(dr);

                    bool blnDataFound = false;
                    // Unlike btnSave_Click, this duplicate check includes REVISION, so the same
                    // employee can be imported again under another revision.
                    if (!EMSglobal.CheckHasRecord(ref DbConn, false, ref blnDataFound, "IR8A_ADJ", "BATCH_IND", "EMPCODE", "IRYEAR", "TYPE", "COMPANYCODE", "REVISION", ddlBatchIndicator.SelectedValue, sEmployeeNo, item.sYear, ddlIRASYear.SelectedValue, item.sCompanyCode, item.iRevision.ToString()))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                        return;
                    }
                    if (blnDataFound == true)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Duplidate record.[" + ddlBatchIndicator.SelectedItem.Text + "]");
                        return;
                    }
                    // The year comes here from LoginSession.Period, not from the LoginToken used
                    // by the other handlers.
                    sPeriod = LoginSession.Period;
                    Year = sPeriod.Substring(0, 4).Trim();

                    Dictionary<string, object> dictFieldInfo = new Dictionary<string, object>()
                    { { "EMPCODE", sEmployeeNo.Trim() }, { "IRYEAR", Year }, { "COMPANYCODE", item.sCompanyCode }, 
                        { "TYPE", ddlIRASYear.SelectedValue }, { "BATCH_IND", ddlBatchIndicator.SelectedValue }, { "REVISION", item.iRevision },
                     { "GROSSWAGE", ConvertToDecimal(txtGrossSalary.Text, -1) }, { "BONUS", ConvertToDecimal(txtBonus.Text, -1) },{ "DIRECTORFEE", ConvertToDecimal(txtDirectorFees.Text, -1) },
                    { "ENTERAMT", ConvertToDecimal(txtAllowEnterain.Text, -1) },{ "COMMISSIONAMT", ConvertToDecimal(txtGrossComission.Text, -1) },{ "GRATUITY1", ConvertToDecimal(txtLumpSumpPaymentGratuity.Text, -1) },
                    { "GRATUITY2", ConvertToDecimal(txtCompensationOfLoassOffice.Text, -1) },{ "VARIANCE", ConvertToDecimal(txtExcessVol.Text, -1) },{ "PROFIT_BEFORE_2003", ConvertToDecimal(txtShareOtionG.Text, -1) },
                    {  "PROFIT_AFTER_2003", ConvertToDecimal(txtShareOptionB.Text, -1) },{  "VALUEINKIND", ConvertToDecimal(txtValueofBenefit.Text, -1) }, { "CPFEE", ConvertToDecimal(txtEmpComplusoryContribut.Text, -1) },
                    { "FUNDAMT", ConvertToDecimal(txtDonationDeduct.Text, -1) }, { "MOSQ", ConvertToDecimal(txtContributionDeduct.Text, -1) }, { "LIPD", ConvertToDecimal(txtLifeInsurance.Text, -1) },{ "NSPAMT", ConvertToDecimal(txtNSP.Text, -1) }
                    };
                    formsAdapter = new FormsAdapter();

                    // The BATCH_IND column takes the dropdown value, while the adapter's batch
                    // argument is the session batch.
                    if (!formsAdapter.InsertTable(ref DbConn, false, "IR8A_ADJ", dictFieldInfo, item.sCompanyCode, item.sYear, sEmployeeNo, SESSION_BATCH, item.iRevision))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, formsAdapter.ErrMsg);
                        CloseDB();
                        return;
                    }
                }
                MsgBoxPayroll(this.Page, MessageIcon.Info, "Done");

                // Sets the adjustment type the redirect target reads, then leaves for
                // FormIndex.aspx with the ADJ parameters.
                HttpContext.Current.Session["ir8a_adjustment_type"] = "A";
                Response.Redirect(string.Format("FormIndex.aspx?param=ADJ&Ir8aMain=Y"));
            }
            catch (Exception ex)
            { MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message); }

            CloseDB();
        }
    }
    #endregion
}
