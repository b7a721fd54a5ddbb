/*
 * Code-behind for a web page that keeps per-employee IR8A adjustment rows in the IR8A_ADJ table
 * for one company, year, batch indicator and revision. Page_Load builds the shared CommonClass
 * context from the session tokens, the query string and the payroll session, and on the first load
 * caches the employee list in ViewState and shows the selected employee's first adjustment row.
 * Two navigation layers share that state: Paginate and MoveButtonDisable step between employees by
 * ROWNO in the cached table, while MoveRecord and TabPanel7_DataBind step between one employee's
 * rows by a 1-based serial number kept in ViewState. New, Save and Delete write through
 * FormsAdapter and log audit trails, and the query buttons copy payroll amounts into the text
 * boxes or insert rows for every employee of an API batch. Data handlers open DbConn first and
 * close it once they finish.
 */
using Aspose.Cells;
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml.Serialization;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Web;
using System.Web.UI.WebControls;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_IR8AAdjustment : IrasBasePage
    {
        #region attribute
        /// <summary>
        /// Recreated with new FormsAdapter() before each group of database calls instead of being
        /// kept between requests.
        /// </summary>
        private FormsAdapter formsAdapter;
        /// <summary>
        /// Login token read from Session on every request; its Year, EmpNo, Cycle and Period fill
        /// the shared item when present.
        /// </summary>
        private LoginToken loginToken;
        /// <summary>
        /// Payroll token from Session; supplies the XQuery, user id and country copied into item.
        /// </summary>
        private Lorrerex.eSolution.ePayroll.Adapters.PayrollToken ePayrollToken;
        /// <summary>
        /// Shared context for this request, filled by Page_Load and passed to the adapters;
        /// btnSave_Click, btnQuery_Click and btnQueryByBatchID_Click also assign it to basePageItem
        /// before calling the base page's payroll and revision helpers.
        /// </summary>
        CommonClass item = new CommonClass();
        /// <summary>
        /// Employee rows picked from the cached TempEmployee table; MoveButtonDisable sets it
        /// during Page_Load, so Paginate starts each postback with the current employee's row
        /// already in it.
        /// </summary>
        private DataRow[] dr = null;
        /// <summary>
        /// Login period string, whose first four characters give the year used for IR8A_ADJ reads
        /// and writes.
        /// </summary>
        private string sPeriod = string.Empty;
        /// <summary>
        /// Page_Load sets this from the login token's Year, and TabPanel7_DataBind and the save
        /// paths later overwrite it with the first four characters of the period; btnDelete_Click
        /// writes whichever value is current into the audit description.
        /// </summary>
        private string Year = string.Empty;
        /// <summary>
        /// Result of CommonAdapter.CalendarDays for the login year, set in Page_Load.
        /// </summary>
        private int iCalendarYear = 0;
        /// <summary>
        /// Number of IR8A_ADJ rows found for the current filter; TabPanel7_DataBind stores it in
        /// ViewState as recordcount_ir8aAdj so MoveRecord can jump to the last row on a later
        /// postback.
        /// </summary>
        private int recordcount = 0;
        /// <summary>
        /// SRNO column of the row TabPanel7_DataBind last displayed.
        /// </summary>
        private int serialno = 0;
        /// <summary>
        /// intCurIndex is the selected employee's ROWNO and intTotalcount the highest ROWNO, both
        /// set by MoveButtonDisable; Paginate overwrites intTotalcount with the full row count
        /// before using it.
        /// </summary>
        int intCurIndex = 0, intTotalcount = 0;
        IR8ParamItem itemIR8 = new IR8ParamItem();
        #endregion
        #region Page Events
        protected void Page_Load(object sender, EventArgs e)
        {
            // The as casts leave the fields null when the session keys are missing instead of
            // throwing.
            loginToken = Session["LoginToken"] as LoginToken;
            ePayrollToken = Session["PayrollToken"] as Lorrerex.eSolution.ePayroll.Adapters.PayrollToken;

            Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal emsg = new Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal();
            // Cleared on every request, postbacks included.
            Session["success_year_off_assessment"] = null;

            // Only a request carrying link=main stores its batch query value, which SESSION_BATCH
            // later reads when batch-ID rows are inserted.
            if (link == "main")
                Session["IRAS.BATCH"] = batch;


            // Company code comes from the ComCode query string and is empty when that parameter is
            // absent.
            item.sCompanyCode = SelectedCompanyCode;
            item.sRCBNo = PayrollSession.CompanyRegistrationNumber;

            // An Edit_EmpNo parameter is URL-decoded, trimmed and written to IRAS.EMP_NO, so the
            // EMP_NO property preselects that employee in the dropdown below.
            if (Request.QueryString["Edit_EmpNo"] != null)
            {
                item.UDEditEmpNo = Server.UrlDecode(Request.QueryString["Edit_EmpNo"].ToString().Trim());
                Session["IRAS.EMP_NO"] = item.UDEditEmpNo;
            }

            // Year-based ranges are derived only when a login token exists; a token with a
            // non-numeric Year makes Convert.ToInt16 throw here.
            if ((LoginToken)Session["LoginToken"] != null)
            {
                item.sYear = loginToken.Year;
                // The IRAS year is the login year plus one, for example 2023 gives 2024.
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;


                // Convert.ToDateTime reads these strings with the current thread culture, so the
                // day-first text yields 1 January and 31 December only under a day-month culture.
                item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
                item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);
                // For year 2023 the periods become 202301 to 202312, and the previous-year periods
                // 202201 to 202212.
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";

                item.UDRecordType = "ADJ";
                item.sProfileCode = PayrollSession.sCompanyProfileCode;
            }

            if ((Lorrerex.eSolution.ePayroll.Adapters.PayrollToken)Session["PayrollToken"] != null)
            {
                item.sXquery = ePayrollToken.XQuery;
                item.sUserID = ePayrollToken.SUserId;

                // When the payroll token has no user id, the login employee number is used as the
                // user id for adapters and audit entries.
                if (string.IsNullOrEmpty(item.sUserID))
                {
                    // if user id is empty, follow  old assigned method
                    item.sUserID = item.sEmpNo;
                }

                item.sCountryName = ePayrollToken.Country;

                // Only SINGAPORE sets a country code (SGD); any other country leaves sCountryCode
                // as it was.
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        item.sCountryCode = "SGD";
                        break;
                }
            }

            item.sUquery = emsg.EmsGlobalQuery();
            item.IsMcoVersion = true;
            item.sBatchIndicator = batch;
            // An empty revision parameter gives 0, otherwise it is parsed as Int16, so revision=2
            // gives 2 and non-numeric text throws.
            item.iRevision = revision != string.Empty ? Convert.ToInt16(revision) : 0;
            lblRevision.Text = GetRecordType(batch, item.iRevision);

            // The batch-ID query controls stay visible only for batch A when the ApiToAmendment
            // app setting, trimmed, equals 1; every other batch hides them.
            if (batch == "A")
            {
                string ApiToAmendment = "";

                // A missing or empty setting leaves ApiToAmendment empty, which counts as not 1
                // and hides the controls.
                if (System.Configuration.ConfigurationManager.AppSettings["ApiToAmendment"] != null && System.Configuration.ConfigurationManager.AppSettings["ApiToAmendment"].ToString() != "")
                    ApiToAmendment = System.Configuration.ConfigurationManager.AppSettings["ApiToAmendment"].ToString().Trim();

                if (ApiToAmendment != "1")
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
                #region YEAR
                // Reads the year straight from the current HttpContext session, not from the
                // loginToken field, so a missing token throws here and the catch below rethrows
                // it.
                Year = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year;
                iCalendarYear = CommonAdapter.CalendarDays(Year);
                #endregion YEAR

                #region New Button Tool Tips Vs Button Text
                // Reset on every request; only btnNew_Click sets it to AddNew for the rest of that
                // postback.
                btnNew.CommandArgument = "";
                #endregion New Button Tool Tips Vs Button Text

                // Setup on the first load only; on postbacks the dropdowns and text boxes keep
                // their values from view state.
                if (!IsPostBack)
                {
                    #region New Button Tool Tips Vs Button Text
                    // Save starts in update mode, and only btnNew_Click switches it to insert
                    // mode.
                    btnSave.CommandArgument = "Edit";
                    #endregion New Button Tool Tips Vs Button Text

                    // Employee_GetAll must run before ddlEmployee_DataBind, because the bind
                    // reuses the table Employee_GetAll caches in ViewState instead of querying
                    // again.
                    OpenDB();
                    Employee_GetAll();
                    ddlEmployee_DataBind();
                    // A session employee that is in the list is selected; otherwise the dropdown's
                    // first item stays selected and is saved to the session.
                    if (ddlEmployee.Items.Count > 0)
                    {
                        if (ddlEmployee.Items.FindByValue(EMP_NO) != null)
                            ddlEmployee.SelectedValue = EMP_NO;
                        else
                            AddEMP_NOIntoSession(ddlEmployee.SelectedValue);
                    }

                    // The batch indicator comes from the query string and the IRAS year type
                    // defaults to C before the first adjustment row is loaded for those filters.
                    ddlBatchIndicator.SelectedValue = batch;
                    ddlIRASYear.SelectedValue = "C";
                    // TabPanel7_DataBind(1) shows the first matching row, or clears the form and
                    // leaves only New enabled when there are none.
                    TabPanel7_DataBind(1);
                    AddEMP_NOIntoSession(ddlEmployee.SelectedValue);

                    formsAdapter = new FormsAdapter();
                    // The employee lookup fills the Temp table; on failure the error is shown and
                    // the connection is closed before returning.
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
                    CloseDB();

                    // Record 1 is showing, so first and previous cannot move further back.
                    btnFirstIR8.Enabled = false;
                    btnPreviousIR8.Enabled = false;

                    // The total label shows how many employees the dropdown holds, not how many
                    // adjustment rows exist.
                    if (ddlEmployee != null)
                        lblTotalCount.Text = ddlEmployee.Items.Count.ToString();
                }

                // Runs on every request before any click handler, so intCurIndex and the dr field
                // already describe the selected employee when Paginate runs.
                MoveButtonDisable();
                JqueryConfirmDialog(85);

            }
            catch (Exception ex)
            {
                // Only the message goes into the new exception; the original type and stack trace
                // are not kept.
                throw new Exception(ex.Message);
            }

            // Locked after every load, so the batch indicator changes only through the query
            // string or a loaded row.
            ddlBatchIndicator.Enabled = false;
        }

        /// <summary>
        /// Reloads the first adjustment row for the current selection and refreshes both sets of
        /// navigation buttons inside one open connection.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            OpenDB();
            TabPanel7_DataBind(1); // always go back first record....
            MoveButtonDisable();
            CloseDB();
        }


        /// <summary>
        /// Employee number kept in session under IRAS.EMP_NO; a null or empty session value both
        /// give string.Empty.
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
        /// Reads IRAS.EDIT_EMP_NO with the same null-or-empty-to-empty rule, the key btnSave_Click
        /// sets after an insert.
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

        /// <summary>
        /// URL-decoded link query parameter, or empty when it is absent; batch and revision below
        /// follow the same pattern.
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
        /// Batch indicator that Page_Load stored when the request came with link=main, or empty
        /// when none was stored.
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
        /// Company code kept under IRAS.SelectedCompanyCode, with null or empty giving
        /// string.Empty.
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
        /// The company code every query and write uses, taken from the ComCode parameter through
        /// item.sCompanyCode and lblSelectedCompany.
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

        #region "Buttons Events"


        /// <summary>
        /// Switches the form to insert mode: the Save argument makes btnSave_Click run the
        /// duplicate check and InsertTable instead of UpdateTable.
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            #region New Button Tool Tips Vs Button Text
            btnSave.CommandArgument = "Save";
            btnNew.CommandArgument = "AddNew";
            #endregion New Button Tool Tips Vs Button Text

            btnSave.Enabled = true;
            btnNew.Enabled = false;
            btnQuery.Enabled = true;
            btnDelete.Enabled = false;

            // Both the per-employee record buttons and the employee navigation are disabled so the
            // blank entry cannot be swapped for another row before saving.
            BtnDisabledEnabled(false);
            MoveButtonDisable();

            // All amount boxes reset to 0.00 and the panel is enabled for input.
            TabPanel7_Clear();
            ddlIRASYear.Enabled = true;
            pnlMain.Enabled = true;
        }

        /// <summary>
        /// Returns true at the first listed amount box whose ConvertToDecimal value is below zero,
        /// checked top to bottom; with gross salary 0 and bonus -10 the bonus check returns true
        /// and the rest are skipped.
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
            else if (ConvertToDecimal(txtAllowTrans.Text) < 0)
            {
                return true;
            }
            else if (ConvertToDecimal(txtAllowEnterain.Text) < 0)
            {
                return true;
            }
            else if (ConvertToDecimal(txtAllOthers.Text) < 0)
            {
                return true;
            }
            else if (ConvertToDecimal(txtGrossComission.Text) < 0)
            {
                return true;
            }
            else if (ConvertToDecimal(txtPension.Text) < 0)
            {
                return true;
            }
            else if (ConvertToDecimal(txtLumpSumpPaymentGratuity.Text) < 0)
            {
                return true;
            }
            else if (ConvertToDecimal(txtLumpSumpPaymentNoticePay.Text) < 0)
            {
                return true;
            }
            else if (ConvertToDecimal(txtCompensationOfLoassOffice.Text) < 0)
            {
                return true;
            }
            else if (ConvertToDecimal(txtExGratiaPaymnet.Text) < 0)
            {
                return true;
            }
            else if (ConvertToDecimal(txtOtherNature.Text) < 0)
            {
                return true;
            }
            else if (ConvertToDecimal(txtExcessVol.Text) < 0)
            {
                return true;
            }
            else if (ConvertToDecimal(txtGainsAndProfitt.Text) < 0)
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
            else
                return false;

        }

        /// <summary>
        /// Validates the dropdowns, then updates the displayed row (Edit) or inserts a new one
        /// (Save), writes an audit entry, and reloads the first row for the employee.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            EMSGlobal EMSglobal = new EMSGlobal();
            // Row saved by TabPanel7_DataBind when it displayed the record; the update audit
            // compares the new values against it.
            DataRow tblRow = Session["old_object"] != null ? (DataRow)Session["old_object"] : null;

            // The IRAS year is checked before the batch indicator, so only one warning appears per
            // click.
            if (ddlIRASYear.SelectedValue == "")
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "IRAS Year cannot be blank.");
            }
            else if (ddlBatchIndicator.SelectedValue == "")
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Batch Indicator cannot be blank.");
            }
            else
            {
                // Batch O rejects any negative amount before the connection is opened.
                if (ddlBatchIndicator.SelectedValue == "O") // if original, can not be negative value
                {
                    bool boolean = CheckNegativeValue();

                    if (boolean)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "All amount field must be positive Batch indicator is ORIGINAL");
                        return;
                    }
                }

                OpenDB();
                // The duplicate check runs only when inserting: an existing IR8A_ADJ row with the
                // same batch, employee, year, type and company blocks the insert.
                if (btnSave.CommandArgument == "Save")
                {
                    #region "Validation"
                    bool boolean = false;
                    //check duplicate
                    if (!EMSglobal.CheckHasRecord(ref DbConn, false, ref boolean, "IR8A_ADJ", "BATCH_IND", "EMPCODE", "IRYEAR", "TYPE", "COMPANYCODE", ddlBatchIndicator.SelectedValue, ddlEmployee.SelectedValue, item.sYear, ddlIRASYear.SelectedValue, item.sCompanyCode))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                        return;
                    }
                    if (boolean)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Duplidate record.[" + ddlBatchIndicator.SelectedItem.Text + "]");
                        return;
                    }
                    #endregion
                }
                // The year is the first four characters of the login period, so period 202312
                // gives 2023; the period must be at least four characters long.
                sPeriod = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
                Year = sPeriod.Substring(0, 4).Trim();

                //InsertTable
                Dictionary<string, object> dictInsert = new Dictionary<string, object>();

                #region "ACTUAL VALUE"
                // Keys are IR8A_ADJ column names; the same dictionary is the insert values, the
                // update values and the audit source.
                dictInsert.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                dictInsert.Add("IRYEAR", Year);
                string COMPANYCODE = lblSelectedCompany.Text;
                dictInsert.Add("COMPANYCODE", COMPANYCODE);
                dictInsert.Add("TYPE", ddlIRASYear.SelectedValue);
                dictInsert.Add("BATCH_IND", ddlBatchIndicator.SelectedValue);
                // Stores the revision from the query string; for batch R, GenerateRevisedRecord is
                // called afterwards with that same revision.
                dictInsert.Add("REVISION", item.iRevision); // after insert, generate revised then caught actual value later.

                //set amount
                dictInsert.Add("GROSSWAGE", ConvertToDecimal(txtGrossSalary.Text));
                dictInsert.Add("BONUS", ConvertToDecimal(txtBonus.Text));
                dictInsert.Add("DIRECTORFEE", ConvertToDecimal(txtDirectorFees.Text));
                dictInsert.Add("TRANSAMT", ConvertToDecimal(txtAllowTrans.Text));
                dictInsert.Add("ENTERAMT", ConvertToDecimal(txtAllowEnterain.Text));
                dictInsert.Add("OTHERAMT", ConvertToDecimal(txtAllOthers.Text));
                dictInsert.Add("COMMISSIONAMT", ConvertToDecimal(txtGrossComission.Text));
                dictInsert.Add("PENSIONAMT", ConvertToDecimal(txtPension.Text));
                dictInsert.Add("GRATUITY1", ConvertToDecimal(txtLumpSumpPaymentGratuity.Text));
                // The notice-pay box maps to GRATUITY3 and the loss-of-office box to GRATUITY2;
                // TabPanel7_DataBind reads them back with the same mapping, so both places must
                // change together.
                dictInsert.Add("GRATUITY3", ConvertToDecimal(txtLumpSumpPaymentNoticePay.Text));
                dictInsert.Add("GRATUITY2", ConvertToDecimal(txtCompensationOfLoassOffice.Text));
                dictInsert.Add("GRATUITY4", ConvertToDecimal(txtExGratiaPaymnet.Text));
                dictInsert.Add("GRATUITY5", ConvertToDecimal(txtOtherNature.Text));
                dictInsert.Add("VARIANCE", ConvertToDecimal(txtExcessVol.Text));
                dictInsert.Add("PROFIT", ConvertToDecimal(txtGainsAndProfitt.Text));
                dictInsert.Add("PROFIT_BEFORE_2003", ConvertToDecimal(txtShareOtionG.Text));
                dictInsert.Add("PROFIT_AFTER_2003", ConvertToDecimal(txtShareOptionB.Text));
                dictInsert.Add("VALUEINKIND", ConvertToDecimal(txtValueofBenefit.Text));
                dictInsert.Add("CPFEE", ConvertToDecimal(txtEmpComplusoryContribut.Text));
                dictInsert.Add("FUNDAMT", ConvertToDecimal(txtDonationDeduct.Text));
                dictInsert.Add("MOSQ", ConvertToDecimal(txtContributionDeduct.Text));
                dictInsert.Add("LIPD", ConvertToDecimal(txtLifeInsurance.Text));
                dictInsert.Add("NSPAMT", ConvertToDecimal(txtNSP.Text));
                #endregion

                formsAdapter = new FormsAdapter();
                // Audit adapter is built with the user id, period, cycle and selected employee of
                // this request.
                Lorrerex.eSolution.ePayroll.Adapters.AuditAdapter auditAdapter = new Lorrerex.eSolution.ePayroll.Adapters.AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, ddlEmployee.SelectedValue.Trim());

                // Update criteria combine the row ID held in hidID with employee and company, so
                // the row that is updated must belong to the selected employee and company.
                if (btnSave.CommandArgument == "Edit")
                {
                    Dictionary<string, object> dictUpdateCriteria = new Dictionary<string, object>() {
                        { "ID", Convert.ToInt32(hidID.Value) },
                        { "EMPCODE", ddlEmployee.SelectedValue.Trim() },
                        { "COMPANYCODE", COMPANYCODE }
                    };

                    // Besides the criteria, company, year, employee, batch and revision are passed
                    // to the adapter; a failure shows its ErrMsg, closes the connection and skips
                    // the audit.
                    if (!formsAdapter.UpdateTable(ref DbConn, false, "IR8A_ADJ", dictInsert, dictUpdateCriteria, COMPANYCODE, item.sYear, ddlEmployee.SelectedValue, ddlBatchIndicator.SelectedValue, item.iRevision))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, formsAdapter.ErrMsg);
                        CloseDB();
                        return;
                    }
                    MsgBoxPayroll(this.Page, MessageIcon.Info, MsgBoxMessageType.Update);

                    //Audit Trails

                    Lorrerex.eSolution.ePayroll.BO.Audit auditinsert = new Lorrerex.eSolution.ePayroll.BO.Audit();
                    auditinsert.Description = COMPANYCODE.Trim() + " - YEAR : " + ddlIRASYear.SelectedValue;
                    auditinsert.Operation = "UPDATE";
                    auditinsert.Otherdesciption = "Update IR8A Adjustment - " + ddlBatchIndicator.SelectedValue + " (" + item.iRevision.ToString() + ")";
                    auditinsert.TableName = "IR8A_ADJ";

                    // The old row lets the audit entry record the values before and after this
                    // update.
                    InsertAuditTrail(dictInsert, auditinsert, auditAdapter, tblRow);

                }
                else if (btnSave.CommandArgument == "Save")
                {
                    if (!formsAdapter.InsertTable(ref DbConn, false, "IR8A_ADJ", dictInsert, COMPANYCODE, item.sYear, ddlEmployee.SelectedValue, ddlBatchIndicator.SelectedValue, item.iRevision))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, formsAdapter.ErrMsg);
                        CloseDB();
                        return;
                    }

                    // After a batch R insert, the text from GenerateRevisedRecord is appended to
                    // the message when not empty; a return of X shows Save Successfully.Generated
                    // X.
                    if (ddlBatchIndicator.SelectedValue == "R")
                    {
                        basePageItem = item;

                        string strGenerate = GenerateRevisedRecord(ddlEmployee.SelectedValue, COMPANYCODE, item.iRevision, ddlBatchIndicator.SelectedValue, item.sYear);

                        if (!string.IsNullOrEmpty(strGenerate))
                        {
                            strGenerate =  "Generated " + strGenerate;
                            MsgBoxPayroll(this.Page, MessageIcon.Info, "Save Successfully." + strGenerate);
                        }
                        else
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Info, MsgBoxMessageType.Save);
                        }
                    }
                    else
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Info, MsgBoxMessageType.Save);
                    }


                    //Audit Trails
                    string[] Parameter = new string[] {"GROSSWAGE"
                                                      ,"BONUS"
                                                      ,"DIRECTORFEE"
                                                      ,"TRANSAMT"
                                                      ,"ENTERAMT"
                                                      ,"OTHERAMT"
                                                      ,"COMMISSIONAMT"
                                                      ,"PENSIONAMT"
                                                      ,"GRATUITY1"
                                                      ,"GRATUITY2"
                                                      ,"GRATUITY3"
                                                      ,"GRATUITY4"
                                                      ,"GRATUITY5"
                                                      ,"VARIANCE"
                                                      ,"PROFIT"
                                                      ,"PROFIT_BEFORE_2003"
                                                      ,"PROFIT_AFTER_2003"
                                                      ,"VALUEINKIND"
                                                      ,"CPFEE"
                                                      ,"FUNDAMT" 
                                                      ,"MOSQ"
                                                      ,"LIPD"
                                                      ,"NSPAMT"
                    };
                    // Only the amount columns named in Parameter are handed to GetAuditParameter,
                    // and its result, not the full dictInsert, is audited.
                    Dictionary<string, object> dictInsertNotNull = GetAuditParameter(dictInsert,Parameter);
                    Lorrerex.eSolution.ePayroll.BO.Audit auditinsert = new Lorrerex.eSolution.ePayroll.BO.Audit();
                    auditinsert.Description = COMPANYCODE.Trim() + " - YEAR : " + ddlIRASYear.SelectedValue;
                    auditinsert.Operation = "INSERT";
                    auditinsert.Otherdesciption = "Insert IR8A Adjustment - " + ddlBatchIndicator.SelectedValue + " (" + item.iRevision.ToString() + ")";
                    auditinsert.TableName = "IR8A_ADJ";

                    // No old row is passed because the insert has nothing to compare with.
                    InsertAuditTrail(dictInsertNotNull , auditinsert, auditAdapter, null);

                    // EMP_NO reads IRAS.EMP_NO, so the same current employee is copied into the
                    // edit key and the add_new_emp_no key.
                    Session["IRAS.EMP_NO"] = EMP_NO;
                    Session["IRAS.EDIT_EMP_NO"] = EMP_NO;
                    Session["add_new_emp_no"] = EMP_NO;

                }

                // Reloads record 1 for the same filters, which turns Save back to Edit and
                // re-enables New and Delete.
                TabPanel7_DataBind(1);
                CloseDB();
                btnSave.CommandArgument = "Edit";
                btnNew.Enabled = true;
                btnDelete.Enabled = true;
            }
        }

        /// <summary>
        /// Deletes the displayed row by its hidID ID, employee and company, then reloads the first
        /// remaining row and logs a DELETE audit entry.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            string COMPANYCODE = lblSelectedCompany.Text;

            Dictionary<string, object> dictDeleteCriteria = new Dictionary<string, object>();
            dictDeleteCriteria.Add("ID", Convert.ToInt32(hidID.Value));
            dictDeleteCriteria.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
            dictDeleteCriteria.Add("COMPANYCODE", COMPANYCODE);

            OpenDB();
            formsAdapter = new FormsAdapter();
            Lorrerex.eSolution.ePayroll.Adapters.AuditAdapter auditAdapter = new Lorrerex.eSolution.ePayroll.Adapters.AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, ddlEmployee.SelectedValue.Trim());
            if (!formsAdapter.DeleteTable(ref DbConn, false, "IR8A_ADJ", dictDeleteCriteria))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, formsAdapter.ErrMsg);
                CloseDB();
                return;
            }
            MsgBoxPayroll(this.Page, MessageIcon.Info, MsgBoxMessageType.Delete);
            // Rebinding before the audit lets the form show the next remaining row, or clear
            // itself when none are left.
            TabPanel7_DataBind(1);
            //Audit Trails
            Lorrerex.eSolution.ePayroll.BO.Audit auditinsert = new Lorrerex.eSolution.ePayroll.BO.Audit();
            auditinsert.NewValue = "";
            // Year here still holds the login year Page_Load set, because TabPanel7_DataBind above
            // overwrote it with the period's first four characters.
            auditinsert.Description = COMPANYCODE.Trim() + " - YEAR : " + Year;
            auditinsert.Operation = "DELETE";
            auditinsert.Otherdesciption = "Delete IR8A Adjustment";
            auditinsert.TableName = "IR8A_ADJ";

            InsertAuditTrail(auditinsert, auditAdapter);

            CloseDB();
        }

        /// <summary>
        /// Drops unsaved edits by reloading the first row from the database and stores the selected
        /// employee in the session.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            OpenDB();
            TabPanel7_DataBind(1);
            CloseDB();
            Session["IRAS.EMP_NO"] = ddlEmployee.SelectedValue;
        }

        /// <summary>
        /// Moves among the current employee's adjustment rows by a 1-based index kept in ViewState
        /// (default 1); for 3 rows at index 2, next gives 3 and TabPanel7_DataBind(3) then disables
        /// next and last.
        /// </summary>
        protected void MoveRecord(object sender, CommandEventArgs e)
        {
            OpenDB();
            int curindex_master = 1;
            // Both values come from ViewState because fields are reset on each postback.
            if (this.ViewState["recordcount_ir8aAdj"] != null)
                recordcount = Convert.ToInt32(this.ViewState["recordcount_ir8aAdj"]);
            if (this.ViewState["srno_ir8aAdj"] != null)
                curindex_master = Convert.ToInt32(this.ViewState["srno_ir8aAdj"].ToString());
            // The button states set in each case are overwritten when rows exist, since
            // TabPanel7_DataBind reapplies its own edge rules.
            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    curindex_master = 1;
                    btnNextIR8.Enabled = true;
                    btnFirstIR8.Enabled = true;
                    break;
                case "previous":
                    curindex_master--;
                    BtnDisabledEnabled(true);
                    break;
                case "next":
                    BtnDisabledEnabled(true);
                    curindex_master++;
                    break;
                case "last":
                    curindex_master = recordcount;
                    btnNextIR8.Enabled = false;
                    btnFirstIR8.Enabled = false;
                    break;
            }
            // Saved before binding so the next move starts from this index.
            this.ViewState["srno_ir8aAdj"] = curindex_master;
            TabPanel7_DataBind(curindex_master);
            CloseDB();
        }

        /// <summary>
        /// Fills the amount boxes with payroll figures for the selected employee, IRAS year type,
        /// revision and company; nothing is written until Save is clicked.
        /// </summary>
        protected void btnQuery_Click(object sender, EventArgs e)
        {
            string EmpCode = ddlEmployee.SelectedValue;
            OpenDB();

            DataRow dr = null;
            // Gives GetPayrollData this request's year, periods and company through basePageItem.
            basePageItem = item;
            GetPayrollData(EmpCode, ref dr, ddlIRASYear.SelectedValue, revision, lblSelectedCompany.Text);

            BindField(dr);

            CloseDB();
        }

        /// <summary>
        /// Copies a payroll row into the amount boxes; its column names differ from IR8A_ADJ
        /// (GRATUITY_AMT, NOTICEPAY_AMT, AG, FUND1 and so on), so this map is separate from
        /// TabPanel7_DataBind's.
        /// </summary>
        private void BindField(DataRow dr)
        {
            // Empty values show 0.00; others use the n2 format, so 1234.5 shows as 1,234.50 under
            // a culture with comma grouping.
            txtGrossSalary.Text = dr["GROSSWAGE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["GROSSWAGE"].ToString().Trim())) : "0.00";
            txtBonus.Text = dr["BONUS"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["BONUS"].ToString().Trim())) : "0.00";
            txtDirectorFees.Text = dr["DIRECTORFEE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["DIRECTORFEE"].ToString().Trim())) : "0.00";
            txtAllowTrans.Text = dr["TRANSAMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["TRANSAMT"].ToString().Trim())) : "0.00";
            txtAllowEnterain.Text = dr["ENTERAMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["ENTERAMT"].ToString().Trim())) : "0.00";
            txtAllOthers.Text = dr["OTHERAMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["OTHERAMT"].ToString().Trim())) : "0.00";
            txtGrossComission.Text = dr["COMMISSIONAMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["COMMISSIONAMT"].ToString().Trim())) : "0.00";
            txtPension.Text = dr["PENSIONAMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["PENSIONAMT"].ToString().Trim())) : "0.00";
            txtLumpSumpPaymentGratuity.Text = dr["GRATUITY_AMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["GRATUITY_AMT"].ToString().Trim())) : "0.00";
            txtLumpSumpPaymentNoticePay.Text = dr["NOTICEPAY_AMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["NOTICEPAY_AMT"].ToString().Trim())) : "0.00";
            txtCompensationOfLoassOffice.Text = dr["COMPENSATION_AMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["COMPENSATION_AMT"].ToString().Trim())) : "0.00";
            txtExGratiaPaymnet.Text = dr["EX_GRATIA_AMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["EX_GRATIA_AMT"].ToString().Trim())) : "0.00";
            txtOtherNature.Text = dr["OTHERS_AMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["OTHERS_AMT"].ToString().Trim())) : "0.00";
            txtDonationDeduct.Text = dr["FUND1"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["FUND1"].ToString().Trim())) : "0.00";
            txtContributionDeduct.Text = dr["FUND2"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["FUND2"].ToString().Trim())) : "0.00";
            txtShareOtionG.Text = dr["PROFIT_BEFORE_2003"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["PROFIT_BEFORE_2003"].ToString().Trim())) : "0.00";
            txtShareOptionB.Text = dr["PROFIT_AFTER_2003"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["PROFIT_AFTER_2003"].ToString().Trim())) : "0.00";
            txtValueofBenefit.Text = dr["AG"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["AG"].ToString().Trim())) : "0.00";
            txtGainsAndProfitt.Text = dr["PROFIT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["PROFIT"].ToString().Trim())) : "0.00";
            txtExcessVol.Text = dr["EREXCESSVOL"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["EREXCESSVOL"].ToString().Trim())) : "0.00";
            txtEmpComplusoryContribut.Text = dr["EECONTRIBUTE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["EECONTRIBUTE"].ToString().Trim())) : "0.00";
            txtLifeInsurance.Text = dr["LIPD"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["LIPD"].ToString().Trim())) : "0.00";
            txtNSP.Text = dr["NSP"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["NSP"].ToString().Trim())) : "0.00";
        }

        #endregion "Buttons Events"

        #region "Methods Functions"

        protected void GetEmployeeByBatchNo()
        {

        }


        /// <summary>
        /// Sets the four per-employee record buttons together; the employee navigation buttons are
        /// handled by MoveButtonDisable.
        /// </summary>
        protected void BtnDisabledEnabled(bool enabled)
        {
            btnLastIR8.Enabled = enabled;
            btnFirstIR8.Enabled = enabled;
            btnPreviousIR8.Enabled = enabled;
            btnNextIR8.Enabled = enabled;
        }
        #endregion "Methods Functions"

        #region "Data fill/bind"

        /// <summary>
        /// Fills the employee dropdown from the ViewState table when cached, otherwise from
        /// GetAllEmployee, throwing the adapter's error when that fails.
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            DataTable dt = new DataTable();
            ddlEmployee.Items.Clear();
            if (ViewState["TempEmployee"] == null)
            {
                FormsAdapter employeeAdapter = new FormsAdapter();
                if (!employeeAdapter.GetAllEmployee(ref DbConn, false, item, ref dt))
                {
                    throw new Exception(employeeAdapter.ErrMsg);
                }
            }
            else
            {
                dt = (DataTable)ViewState["TempEmployee"];
            }

            ddlEmployee.Items.Clear();

            if (dt != null && dt.Rows.Count > 0)
            {
                string text = string.Empty;
                foreach (DataRow dr in dt.Rows)
                {
                    // Display setting 1 gives NAME [NO], 2 gives the name only, and anything else
                    // NO [NAME]; for E01 named Tan with setting 1 the text is TAN [E01].
                    if (PayrollSession.EmployeeDisplaySequence == "1")
                        text = dr["EMP_NAME"].ToString().Trim() + " [" + dr["EMP_NO"].ToString().Trim() + "]";
                    else if (PayrollSession.EmployeeDisplaySequence == "2")
                        text = dr["EMP_NAME"].ToString().Trim();
                    else
                        text = dr["EMP_NO"].ToString().Trim() + " [" + dr["EMP_NAME"].ToString().Trim() + "]";

                    // The value is always the trimmed EMP_NO whatever the display text, so
                    // selection and lookups use the employee number.
                    string value = dr["EMP_NO"].ToString().Trim();


                    // The text is upper-cased unless IsNotAutoUpperCase is 1.
                    if (PayrollSession.IsNotAutoUpperCase != "1")
                    {
                        text = text.ToUpper();
                    }

                    ddlEmployee.Items.Add(new ListItem(text, value));
                }

            }
        }

        /// <summary>
        /// Loads every employee for the context in item and caches the table in ViewState with
        /// EMP_NO as primary key; Paginate and MoveButtonDisable find employees in it by EMP_NO and
        /// by its ROWNO column.
        /// </summary>
        private void Employee_GetAll()
        {
            FormsAdapter formsAdapter = new FormsAdapter();
            DataTable dtEmployee = new DataTable();
            if (!formsAdapter.GetAllEmployee(ref DbConn, false, item, ref dtEmployee))
            {
                // On failure nothing is cached, so ddlEmployee_DataBind queries the employees
                // again.
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
            }
            else
            {
                DataColumn[] pkcol = new DataColumn[1];
                pkcol[0] = dtEmployee.Columns["EMP_NO"];
                dtEmployee.PrimaryKey = pkcol;
                ViewState["TempEmployee"] = dtEmployee;
            }
        }


        /// <summary>
        /// Shows the srno-th matching IR8A_ADJ row, counted from 1, for the selected employee,
        /// year, batch, revision, IRAS year type and company, then sets the form and button states;
        /// srno must lie between 1 and the row count.
        /// </summary>
        private void TabPanel7_DataBind(int srno)
        {
            try
            {
                formsAdapter = new FormsAdapter();

                sPeriod = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
                Year = sPeriod.Substring(0, 4).Trim();

                // Results go into the Temp table of DbConn's dataset; on failure the connection is
                // closed before the error is thrown.
                if (!formsAdapter.IR8A_ADJ_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), Year, ddlBatchIndicator.SelectedValue, item.iRevision, ddlIRASYear.SelectedValue, item.sCompanyCode, "", ""))
                {
                    CloseDB();
                    throw new Exception(formsAdapter.ErrMsg);
                }
                DataRow dr = null;
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    // Stored as a string in ViewState for MoveRecord's last case.
                    recordcount = DbConn.dbDataSet.Tables["Temp"].Rows.Count;
                    this.ViewState["recordcount_ir8aAdj"] = recordcount.ToString();

                    // srno is 1-based, so srno 1 reads row index 0.
                    dr = DbConn.dbDataSet.Tables["Temp"].Rows[srno - 1];

                    //pssing the old values of the record to the session variable (if in edit mode) for the audit trails
                    Session["old_object"] = dr;

                    serialno = Convert.ToInt32(dr["SRNO"].ToString());
                    // Row TYPE or BATCH_IND values that the dropdowns do not list select the empty
                    // value instead.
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

                    // Empty database values show as 0.00 and others in n2 format, the same mapping
                    // btnSave_Click uses to write them.
                    txtGrossSalary.Text = dr["GROSSWAGE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["GROSSWAGE"].ToString().Trim())) : "0.00";
                    txtBonus.Text = dr["BONUS"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["BONUS"].ToString().Trim())) : "0.00";
                    txtDirectorFees.Text = dr["DIRECTORFEE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["DIRECTORFEE"].ToString().Trim())) : "0.00";
                    txtAllowTrans.Text = dr["TRANSAMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["TRANSAMT"].ToString().Trim())) : "0.00";
                    txtAllowEnterain.Text = dr["ENTERAMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["ENTERAMT"].ToString().Trim())) : "0.00";
                    txtAllOthers.Text = dr["OTHERAMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["OTHERAMT"].ToString().Trim())) : "0.00";
                    txtGrossComission.Text = dr["COMMISSIONAMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["COMMISSIONAMT"].ToString().Trim())) : "0.00";
                    txtPension.Text = dr["PENSIONAMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["PENSIONAMT"].ToString().Trim())) : "0.00";

                    txtLumpSumpPaymentGratuity.Text = dr["GRATUITY1"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["GRATUITY1"].ToString().Trim())) : "0.00";
                    txtLumpSumpPaymentNoticePay.Text = dr["GRATUITY3"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["GRATUITY3"].ToString().Trim())) : "0.00";
                    txtCompensationOfLoassOffice.Text = dr["GRATUITY2"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["GRATUITY2"].ToString().Trim())) : "0.00";
                    txtExGratiaPaymnet.Text = dr["GRATUITY4"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["GRATUITY4"].ToString().Trim())) : "0.00";
                    txtOtherNature.Text = dr["GRATUITY5"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["GRATUITY5"].ToString().Trim())) : "0.00";
                    txtExcessVol.Text = dr["VARIANCE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["VARIANCE"].ToString().Trim())) : "0.00";
                    txtGainsAndProfitt.Text = dr["PROFIT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["PROFIT"].ToString().Trim())) : "0.00";
                    txtShareOtionG.Text = dr["PROFIT_BEFORE_2003"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["PROFIT_BEFORE_2003"].ToString().Trim())) : "0.00";
                    txtShareOptionB.Text = dr["PROFIT_AFTER_2003"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["PROFIT_AFTER_2003"].ToString().Trim())) : "0.00";
                    txtValueofBenefit.Text = dr["VALUEINKIND"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["VALUEINKIND"].ToString().Trim())) : "0.00";
                    txtEmpComplusoryContribut.Text = dr["CPFEE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["CPFEE"].ToString().Trim())) : "0.00";
                    txtDonationDeduct.Text = dr["FUNDAMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["FUNDAMT"].ToString().Trim())) : "0.00";
                    txtContributionDeduct.Text = dr["MOSQ"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["MOSQ"].ToString().Trim())) : "0.00";
                    txtLifeInsurance.Text = dr["LIPD"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["LIPD"].ToString().Trim())) : "0.00";
                    txtNSP.Text = dr["NSPAMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["NSPAMT"].ToString().Trim())) : "0.00";

                    // The row ID kept in hidID is the key btnSave_Click (Edit) and btnDelete_Click
                    // use.
                    hidID.Value = dr["ID"].ToString();

                    // A displayed row puts Save in update mode and disables New.
                    btnSave.CommandArgument = "Edit";
                    btnNew.Enabled = false;
                    btnSave.Enabled = true;
                    btnDelete.Enabled = true;
                    btnQuery.Enabled = true;
                    ddlIRASYear.Enabled = true;
                    // With 3 rows, srno 1 leaves next and last enabled and disables first and
                    // previous, srno 3 does the reverse, and a single row disables all four.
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
                    // No matching row: amounts cleared, only New enabled, input panel locked.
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
                // Only the message is carried into the new exception.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Resets every amount box to 0.00 without touching the dropdowns or hidID.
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
            txtNSP.Text = "0.00";
        }

        /// <summary>
        /// Stores the given employee number under IRAS.EMP_NO, the key the EMP_NO property reads.
        /// </summary>
        private void AddEMP_NOIntoSession(string empNo)
        {
            Session["IRAS.EMP_NO"] = empNo;
        }

        #endregion "Data fill/bind"

        //FormView Events
        #region "Move between single screen"
        protected void Paginate(object sender, CommandEventArgs e)
        {
            // Moves to another employee in the cached table by ROWNO, then reloads that employee's
            // first adjustment row.
            OpenDB();
            formsAdapter = new FormsAdapter();
            // Here intTotalcount is the row count, for example 5 employees give 5, unlike
            // MoveButtonDisable's last-index meaning.
            intTotalcount = ((DataTable)ViewState["TempEmployee"]).Rows.Count;
            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    // ROWNO is treated as a zero-based sequence, so first selects ROWNO 0.
                    dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO=0");
                    break;
                case "prev":
                    if (intTotalcount > 0)
                    {
                        // The current employee's ROWNO is found first, then the row one before it,
                        // so ROWNO 3 selects ROWNO 2.
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + this.ddlEmployee.SelectedValue.Trim() + "'");
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) - 1) + "'");
                    }
                    break;
                case "next":
                    // intCurIndex was set by MoveButtonDisable in Page_Load; with 5 employees a
                    // move happens only from ROWNO 0 to 3, and at ROWNO 4 dr keeps the current
                    // employee.
                    if (intCurIndex < intTotalcount - 1)
                    {
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + this.ddlEmployee.SelectedValue.Trim() + "'");
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) + 1) + "'");
                    }
                    break;
                case "last":
                    // Last selects ROWNO count-1, so 5 employees give ROWNO 4.
                    dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(intTotalcount - 1) + "'");
                    break;
            }
            // Uses the first selected row; dr null selects the empty value.
            ddlEmployee.SelectedValue = dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "";

            // The lookup confirms the employee, and its EMP_NO is written to the session before
            // the first adjustment row is bound.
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
                TabPanel7_DataBind(1); // always go back first record....
                CloseDB();
                MoveButtonDisable();
            }
        }
        #endregion

        /// <summary>
        /// Finds the selected employee in the cache and enables or greys the employee navigation
        /// buttons by its ROWNO; the Bw CSS classes mark disabled buttons.
        /// </summary>
        private void MoveButtonDisable()
        {
            if ((DataTable)ViewState["TempEmployee"] != null && ((DataTable)ViewState["TempEmployee"]).Rows.Count > 0)
                dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + this.ddlEmployee.SelectedValue.Trim() + "'");
            // With 5 employees intTotalcount becomes 4: ROWNO 0 disables first and previous, ROWNO
            // 4 disables next and last, and an empty selection sets both to 0 so all four are
            // disabled.
            if (ddlEmployee.SelectedValue.Trim() != string.Empty)
            {
                intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
                intTotalcount = ((DataTable)ViewState["TempEmployee"]).Rows.Count - 1;
            }
            else
            {
                intCurIndex = 0;
                intTotalcount = 0;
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

        /// <summary>
        /// Changing the batch rebinds record 1 for the new filter and refreshes employee
        /// navigation.
        /// </summary>
        protected void ddlBatchIndicator_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            TabPanel7_DataBind(1); // always go back first record....
            MoveButtonDisable();
            CloseDB();
        }

        /// <summary>
        /// Changing the employee looks it up, stores its EMP_NO in the session, then shows its
        /// first adjustment row.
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
            TabPanel7_DataBind(1); // always go back first record....
            MoveButtonDisable();
            CloseDB();
        }

        /// <summary>
        /// Changing the IRAS year type rebinds record 1 for the new filter.
        /// </summary>
        protected void ddlIRASYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            TabPanel7_DataBind(1); // always go back first record....
            MoveButtonDisable();
            CloseDB();
        }

        /// <summary>
        /// Inserts IR8A_ADJ rows for each employee of an API batch: reads EMPCODE values from
        /// IRASAPI_DTL for the given RECORDID, binds each employee's payroll figures into the
        /// boxes, and inserts them, then redirects to the adjustment index.
        /// </summary>
        protected void btnQueryByBatchID_Click(object sender, EventArgs e)
        {
            OpenDB();
            basePageItem = item;

            Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal EMSglobal = new Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal();

            string COMPANYCODE = string.Empty;

            // The batch ID text must be an integer; Convert.ToInt32 throws on other input before
            // the query runs and outside the try block.
            string strSql = "SELECT EMPCODE FROM IRASAPI_DTL WHERE RECORDID = " + Convert.ToInt32(txtBatchID.Text).ToString();

            DataTable dt = new DataTable();

            if (!DbConn.FillTable(strSql, false, ref dt))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                return;
            }
            try
            {
                // No rows for the batch ID stops with an Employee not found warning.
                if (dt == null || dt.Rows.Count == 0)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Employee not found.");
                    return;
                }

                DataRow dr = null;

                // Each employee is handled in turn, using the text boxes as the carrier between
                // BindField and the insert dictionary.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string EmpCode = dt.Rows[i]["EMPCODE"].ToString();

                    // The dataset's tables are cleared before each employee so results left by the
                    // previous one do not collide.
                    DbConn.dbDataSet.Tables.Clear();

                    // Employees whose payroll data cannot be read are skipped, and the loop
                    // continues with the next one.
                    if (!GetPayrollData(EmpCode, ref dr, ddlIRASYear.SelectedValue, revision, lblSelectedCompany.Text))
                    {
                        continue;
                    }

                    BindField(dr);

                    bool boolean = false;
                    //check duplicate
                    if (!EMSglobal.CheckHasRecord(ref DbConn, false, ref boolean, "IR8A_ADJ", "BATCH_IND", "EMPCODE", "IRYEAR", "TYPE", "COMPANYCODE", "REVISION", ddlBatchIndicator.SelectedValue, EmpCode, item.sYear, ddlIRASYear.SelectedValue, item.sCompanyCode, item.iRevision.ToString()))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                        return;
                    }
                    if (boolean)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Duplidate record.[" + ddlBatchIndicator.SelectedItem.Text + "]");
                        return;
                    }

                    // The year here comes from LoginSession.Period, not from the login token used
                    // by the other handlers.
                    sPeriod = LoginSession.Period;
                    Year = sPeriod.Substring(0, 4).Trim();

                    //InsertTable
                    Dictionary<string, object> dictInsert = new Dictionary<string, object>(){
                                                                        {"EMPCODE",                 EmpCode.Trim()}, 
                                                                        {"IRYEAR",                  Year},
                                                                        {"COMPANYCODE",             item.sCompanyCode},
                                                                        {"TYPE",                    ddlIRASYear.SelectedValue},
                                                                        {"BATCH_IND",               ddlBatchIndicator.SelectedValue},
                                                                        {"REVISION",                item.iRevision},
                                                                        {"GROSSWAGE",               ConvertToDecimal(txtGrossSalary.Text,-1)},
                                                                        {"BONUS",                   ConvertToDecimal(txtBonus.Text,-1)},
                                                                        {"DIRECTORFEE",             ConvertToDecimal(txtDirectorFees.Text,-1)},
                                                                        {"TRANSAMT",                ConvertToDecimal(txtAllowTrans.Text,-1)},
                                                                        {"ENTERAMT",                ConvertToDecimal(txtAllowEnterain.Text,-1)},
                                                                        {"OTHERAMT",                ConvertToDecimal(txtAllOthers.Text,-1)},
                                                                        {"COMMISSIONAMT",           ConvertToDecimal(txtGrossComission.Text,-1)},
                                                                        {"PENSIONAMT",              ConvertToDecimal(txtPension.Text,-1)},
                                                                        {"GRATUITY1",               ConvertToDecimal(txtLumpSumpPaymentGratuity.Text,-1)},
                                                                        {"GRATUITY3",               ConvertToDecimal(txtLumpSumpPaymentNoticePay.Text,-1)},
                                                                        {"GRATUITY2",               ConvertToDecimal(txtCompensationOfLoassOffice.Text,-1)},
                                                                        {"GRATUITY4",               ConvertToDecimal(txtExGratiaPaymnet.Text,-1)},
                                                                        {"GRATUITY5",               ConvertToDecimal(txtOtherNature.Text,-1)},
                                                                        {"VARIANCE",                ConvertToDecimal(txtExcessVol.Text,-1)},
                                                                        {"PROFIT",                  ConvertToDecimal(txtGainsAndProfitt.Text,-1)},
                                                                        {"PROFIT_BEFORE_2003",      ConvertToDecimal(txtShareOtionG.Text,-1)},
                                                                        {"PROFIT_AFTER_2003",       ConvertToDecimal(txtShareOptionB.Text,-1)},
                                                                        {"VALUEINKIND",             ConvertToDecimal(txtValueofBenefit.Text,-1)},
                                                                        {"CPFEE",                   ConvertToDecimal(txtEmpComplusoryContribut.Text,-1)},
                                                                        {"FUNDAMT",                 ConvertToDecimal(txtDonationDeduct.Text,-1)},
                                                                        {"MOSQ",                    ConvertToDecimal(txtContributionDeduct.Text,-1)},
                                                                        {"LIPD",                    ConvertToDecimal(txtLifeInsurance.Text,-1)},
                                                                        {"NSPAMT",                  ConvertToDecimal(txtNSP.Text,-1)}
                                                                    };

                    formsAdapter = new FormsAdapter();

                    // Passes SESSION_BATCH, the batch stored when the page opened with link=main,
                    // rather than the dropdown value.
                    if (!formsAdapter.InsertTable(ref DbConn, false, "IR8A_ADJ", dictInsert, COMPANYCODE, item.sYear, ddlEmployee.SelectedValue, SESSION_BATCH, item.iRevision))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, formsAdapter.ErrMsg);
                        CloseDB();
                        return;
                    }



                }

                // After the last employee, the adjustment type A is stored in the session and the
                // browser is redirected to the index page with the ADJ parameters.
                MsgBoxPayroll(this.Page, MessageIcon.Info, "Done");
                Session["ir8a_adjustment_type"] = "A";
                Response.Redirect(String.Format("FormIndex.aspx?param=ADJ&Ir8aMain=Y"));
            }
            catch (System.Exception exc)
            {
                // Any exception inside the loop ends it and is shown as an error message.
                MsgBoxPayroll(this.Page, MessageIcon.Error, exc.Message);
            }
            // Reached when the loop ends in an error message, since the normal path has already
            // redirected.
            CloseDB();

        }
    }
}
