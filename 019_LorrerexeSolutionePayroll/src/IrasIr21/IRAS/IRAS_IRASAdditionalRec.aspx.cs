/*
 * Lets a user view, create, edit and delete IRAS additional-details records for employees in the
 * login year. The batch (original or amendment) and the company code come from the query string or
 * the session. Page_Load fills the shared `item` parameter object, caches the employee list in
 * ViewState and binds the selected employee's record through TabPanel1_DataBind, which the event
 * handlers call again after each change. Session keys prefixed "IRAS." carry the current employee,
 * batch and company between requests. btnSave.CommandArgument ("Edit" or "Save") and the enabled
 * state of btnNew decide whether a save updates or inserts and whether the edit panel can be used.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class IRAS_IRASAdditionalRec : EPayrollBasePage
    {
        /// <summary>
        /// Recreated before each group of database calls; its ErrMsg holds the message shown when a
        /// call returns false.
        /// </summary>
        private IRASAdapter irasAdapter;
        private LoginToken loginToken;
        private EPayrollToken ePayrollToken;
        /// <summary>
        /// Row selection shared by Paginate and MoveButtonDisable. Both fill it with Select results
        /// from the cached employee table, and both read dr[0] for the chosen employee.
        /// </summary>
        private DataRow[] dr;
        private int iCalendarYear;
        /// <summary>
        /// Zero-based position of the selected employee, taken from its ROWNO. MoveButtonDisable
        /// sets it and Paginate's "next" case reads it. Page fields start fresh on each request, so
        /// only values set earlier in the same request are seen.
        /// </summary>
        private int intCurIndex;
        /// <summary>
        /// Paginate stores the row count here, but after MoveButtonDisable it holds the last index
        /// (count - 1). For 5 employees that is 5, then 4.
        /// </summary>
        private int intTotalcount;

        /// <summary>
        /// Parameter object filled in Page_Load (company, year bounds, user, batch) and passed to
        /// the adapter calls. It is rebuilt on every request. Postback event handlers run after
        /// Page_Load, so they see the values Page_Load set.
        /// </summary>
        CommonClass item = new CommonClass();
        /// <summary>
        /// Current employee number kept in session so it survives postbacks and navigation; empty
        /// when the key is missing or blank.
        /// </summary>
        string EMP_NO
        {
            get
            {
                if (Session["IRAS.EMP_NO"] != null && Session["IRAS.EMP_NO"].ToString() != string.Empty)
                    return Session["IRAS.EMP_NO"].ToString();
                else return string.Empty;
            }
        }

        /// <summary>
        /// Employee number handed in for editing. Page_Load rewrites it from the Edit_EmpNo query
        /// value or keeps the stored one.
        /// </summary>
        string EDIT_EMP_NO
        {
            get
            {
                if (Session["IRAS.EDIT_EMP_NO"] != null && Session["IRAS.EDIT_EMP_NO"].ToString() != string.Empty)
                    return Session["IRAS.EDIT_EMP_NO"].ToString();
                else return string.Empty;
            }
        }

        /// <summary>
        /// When this is "main", Page_Load copies the query-string batch into session and rebuilds
        /// the employee list before selecting anyone.
        /// </summary>
        string link
        {
            get
            {
                if (Request.QueryString["link"] != null)
                    return Server.UrlDecode(Request.QueryString["link"]);
                else return string.Empty;
            }
        }

        /// <summary>
        /// Batch indicator kept in session. It filters the record lookup and is written to
        /// BATCH_IND on save and delete.
        /// </summary>
        string SESSION_BATCH
        {
            get
            {
                if (Session["IRAS.BATCH"] != null && Session["IRAS.BATCH"].ToString() != string.Empty)
                    return Session["IRAS.BATCH"].ToString();
                else return string.Empty;
            }
        }

        /// <summary>
        /// Batch from the query string. It is used only to set the session batch when link is
        /// "main" and to choose the record-type label.
        /// </summary>
        string batch
        {
            get
            {
                if (Request.QueryString["batch"] != null)
                    return Server.UrlDecode(Request.QueryString["batch"]);
                else return string.Empty;
            }
        }

        /// <summary>
        /// Company from the query string, used in multi-company mode when it is given or when the
        /// session holds no company yet.
        /// </summary>
        string SelectedCompanyCode
        {
            get
            {
                if (Request.QueryString["ComCode"] != null)
                    return Server.UrlDecode(Request.QueryString["ComCode"]);
                else return string.Empty;
            }
        }

        string SESSION_SelectedCompanyCode
        {
            get
            {
                if (Session["IRAS.SelectedCompanyCode"] != null && Session["IRAS.SelectedCompanyCode"].ToString() != string.Empty)
                    return Session["IRAS.SelectedCompanyCode"].ToString();
                else return string.Empty;
            }
        }

        /// <summary>
        /// Login period as year followed by month, e.g. "202305"; the handlers take its first four
        /// characters as Year.
        /// </summary>
        string sPeriod = string.Empty;
        string Year = string.Empty;

        /// <summary>
        /// Strips spaces and thousands separators before parsing, so " 1,234.50 " becomes 1234.50.
        /// Parsing follows the current culture and throws on text that is not numeric.
        /// </summary>
        protected decimal ConvertToDecimal(string Value)
        {
            return Convert.ToDecimal(Value.Trim().Replace(",", ""));
        }
        
        /// <summary>
        /// Runs on every request before the event handlers. It resolves company, batch and employee
        /// into `item` and session. Only on first load does it bind the employee list, the record
        /// and the move buttons.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            Session["success_year_off_assessment"] = null;
            ((HtmlAnchor)Master.FindControl("tab1")).Attributes.Add("class", "pressed");
            this.loginToken = (Session["LoginToken"] as LoginToken);
            this.ePayrollToken = (Session["EPayrollToken"] as EPayrollToken);
            EMSGlobal EMSGlobal = new EMSGlobal();
            // In multi-company mode ("1") the company comes from the query string or session.
            // Otherwise it comes from the payroll token, where "ALL" is rejected with a warning
            // and the rest of the load is skipped, leaving the page unbound.
            if (EPayrollSession.IsMcoVersion == "1")
            {
                // A stored company is used only when the query string carries none. Otherwise the
                // query value, possibly empty, replaces the stored one.
                if (Session["IRAS.SelectedCompanyCode"] != null && Session["IRAS.SelectedCompanyCode"].ToString() != String.Empty && (SelectedCompanyCode == string.Empty))
                {
                    item.sCompanyCode = Session["IRAS.SelectedCompanyCode"].ToString();
                }
                else
                {
                    item.sCompanyCode = SelectedCompanyCode;
                    Session["IRAS.SelectedCompanyCode"] = SelectedCompanyCode;
                }
            }
            else
            {
                item.sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();
                if (item.sCompanyCode.ToUpper() == "ALL")
                {
                    base.MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please select the company.", false, null);
                    return;
                }
            }

            // Only an entry from the main page sets the session batch. Later requests read the
            // stored value through SESSION_BATCH.
            if (link == "main")
            {
                Session["IRAS.BATCH"] = batch;
            }

            // The label follows the query-string batch, not the session one, so it stays blank
            // when the query string has no batch.
            if (batch == "O")
            {
                lblRecordType.Text = "Record Type - Original Record";
            }
            else if (batch == "A")
            {
                lblRecordType.Text = "Record Type - Amendment Record";
            }
            else
            {
                lblRecordType.Text = "";
            }

            // Employee resolution order: an Edit_EmpNo in the query string comes first. Next is a
            // number left by an earlier add (add_new_emp_no), which also marks `item` as add-new.
            // Last is the stored edit number.
            if (Request.QueryString["Edit_EmpNo"] != null)
            {
                item.UDEditEmpNo = Server.UrlDecode(Request.QueryString["Edit_EmpNo"].ToString().Trim());
                Session["IRAS.EMP_NO"] = (item.UDEditEmpNo);
                Session["IRAS.EDIT_EMP_NO"] = (item.UDEditEmpNo);
            }
            else if (Session["add_new_emp_no"] != null)
            {
                Session["IRAS.EMP_NO"] = (String)Session["add_new_emp_no"];
                item.UDEditEmpNo = (String)Session["add_new_emp_no"];
                item.IsAddNew = true;
            }
            else if (Session["IRAS.EDIT_EMP_NO"] != null)
            {
                item.UDEditEmpNo = (String)Session["IRAS.EDIT_EMP_NO"];
                Session["IRAS.EMP_NO"] = (item.UDEditEmpNo);
                Session["IRAS.EDIT_EMP_NO"] = (item.UDEditEmpNo);
            }

            // Derives the year bounds from the login year. For "2023" this gives IRAS year 2024,
            // dates 1 Jan to 31 Dec 2023, periods "202301" to "202312", and the previous year's
            // "202201" to "202212". The "31/12/" string parses only under a day-first date
            // culture.
            if ((LoginToken)Session["LoginToken"] != null)
            {
                item.sYear = loginToken.Year;
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;
                item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
                item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
                item.sFromLastPeriod = ((Convert.ToInt16(item.sYear)) - 1).ToString() + "01";
                item.sToLastPeriod = ((Convert.ToInt16(item.sYear)) - 1).ToString() + "12";
                item.UDRecordType = "A8A";
                item.IsExcludeIr21Emp = false;
            }

            if ((EPayrollToken)Session["EPayrollToken"] != null)
            {
                item.sXquery = ePayrollToken.XQuery;
                item.sUserID = ePayrollToken.SUserId;
                // Falls back to the login employee number when the payroll token has no user ID.
                if (string.IsNullOrEmpty(item.sUserID))
                {
                    item.sUserID = item.sEmpNo;
                }
                item.sCountryName = ePayrollToken.Country;
                // Only "SINGAPORE" maps to a currency code; any other country leaves sCountryCode
                // unset.
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        item.sCountryCode = "SGD";
                        break;
                }
            }
            item.sUquery = EMSGlobal.EmsGlobalQuery();
            lblSelectedCompany.Text = item.sCompanyCode;

            item.IsMcoVersion = EPayrollSession.IsMcoVersion == "1" ? true : false;

            try
            {
                // Here Year comes from LoginToken.Year. The save, delete and bind methods later
                // overwrite it from the first four characters of the period.
                Year = ((Lorrerex.WebUtil.LoginToken)(HttpContext.Current.Session["LoginToken"])).Year;
                iCalendarYear = CommonAdapter.CalendarDays(Year);

                if (!IsPostBack)
                {
                    // A fresh page starts in edit mode. TabPanel1_DataBind then enables New, Save
                    // and Delete according to whether a record exists.
                    btnSave.CommandArgument = "Edit";
                    txtDIRECTOR_FEE.Text = "0";
                    txtAmountAccuredFrom.Text = "0";
                    txtAmountAccuredTo.Text = "0";

                    // The default renouncement date is today, written day-month-year. It is
                    // replaced when a stored record is bound.
                    txtSPR.Text = DateTime.Now.ToString("dd/MM/yyyy");

                    base.OpenDB();

                    // The list is loaded before the selection so the stored employee can be
                    // chosen. If that employee is not in the list, the list's default selection is
                    // stored in session instead.
                    if (link == "main")//if page open from main IR8A page, any how need to refresh. So, if main link come in, always refresh.  
                    {
                        item.sBatchIndicator = SESSION_BATCH;

                        Employee_GetAll();
                        ddlEmployee_DataBind();
                        TabPanel1_DataBind();

                        if (ddlEmployee.Items.Count > 0)
                        {
                            if (ddlEmployee.Items.FindByValue(EMP_NO) != null)
                                ddlEmployee.SelectedValue = EMP_NO;
                            else
                                AddEMP_NOIntoSession(ddlEmployee.SelectedValue);
                        }
                        MoveButtonDisable();

                        this.irasAdapter = new IRASAdapter();
                        // The employee lookup fills the "Temp" table. On failure the adapter
                        // message is shown and the first load stops.
                        if (!(this.irasAdapter.Employee_GetByEMP_NO(ref this.DbConn, "Temp",
                            this.ddlEmployee.SelectedValue.Trim(), "", "")))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, this.irasAdapter.ErrMsg, false, null);
                            base.CloseDB();
                            return;
                        }

                    }
                    else if (link != "main" && EMP_NO != string.Empty) //page open from edit employee item
                    {
                        // Opened for a specific employee. The employee is looked up first and is
                        // selected in the list only when the lookup returned a row.
                        item.sBatchIndicator = SESSION_BATCH;

                        this.irasAdapter = new IRASAdapter();
                        if (!(this.irasAdapter.Employee_GetByEMP_NO(ref this.DbConn, "Temp",
                            EMP_NO, "", "")))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, this.irasAdapter.ErrMsg, false, null);
                            base.CloseDB();
                            return;
                        }

                        Employee_GetAll();
                        ddlEmployee_DataBind();
                        if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                            ddlEmployee.SelectedValue = EMP_NO;
                        TabPanel1_DataBind();
                        MoveButtonDisable();

                    }

                    // lblTotalCount shows how many employees the list holds.
                    if (ddlEmployee != null)
                    {
                        lblTotalCount.Text =    ddlEmployee.Items.Count.ToString();
                    }
                    base.CloseDB();
                }

            }
            catch (Exception ex)
            {
                // Rethrows carrying only the original exception's message.
                throw new Exception(ex.Message);
            }

           JqueryConfirmDialog(85);
        }

        /// <summary>
        /// Runs after the event handlers, so the panel follows the final button state of the
        /// request. The panel is editable while New is disabled (a record is bound or New was
        /// pressed) and read-only when only New is offered.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            pnlMain.Enabled = !btnNew.Enabled;
        }

        /// <summary>
        /// Reloads the record for the employee currently selected in the list. Unlike the list's
        /// change handler, it leaves the move buttons as they are.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            base.OpenDB();

            this.irasAdapter = new IRASAdapter();
            if (!(this.irasAdapter.Employee_GetByEMP_NO(ref this.DbConn, "Temp",
                this.ddlEmployee.SelectedValue.Trim(), "", "")))
            {
                base.CloseDB();
                throw new Exception(this.irasAdapter.ErrMsg);
            }

            // The employee number is read from "Temp" before TabPanel1_DataBind runs, because that
            // method reads its record from a table of the same name.
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                AddEMP_NOIntoSession(DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString());
            TabPanel1_DataBind();

            base.CloseDB();
        }

        /// <summary>
        /// Same reload as btnHidden_Click, plus refreshing First, Previous, Next and Last for the
        /// new position.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            base.OpenDB();

            this.irasAdapter = new IRASAdapter();
            if (!(this.irasAdapter.Employee_GetByEMP_NO(ref this.DbConn, "Temp", this.ddlEmployee.SelectedValue.Trim(), "", "")))
            {
                base.CloseDB();
                throw new Exception(this.irasAdapter.ErrMsg);
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                AddEMP_NOIntoSession(DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString());
            TabPanel1_DataBind();
            MoveButtonDisable();

            base.CloseDB();
        }

        /// <summary>
        /// Switches the form to insert mode: Save will insert, and New and Delete are disabled. The
        /// fields are reset before the bonus-declared date is prefilled.
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            btnSave.CommandArgument = "Save";
            btnSave.Enabled = true;
            btnNew.Enabled = false;
            btnDelete.Enabled = false;
            TabPanel1_Clear();
            base.OpenDB();
            System.Data.DataTable dtBonus = new DataTable();
            this.irasAdapter = new IRASAdapter();
            if (irasAdapter.GetBonusDeclaredDate(ref this.DbConn, false, this.item, ref dtBonus))
            {
                // The date is prefilled only when one is returned. Dates in year 1900 or earlier
                // show blank, the same rule TabPanel1_DataBind applies.
                if (dtBonus != null && dtBonus.Rows.Count > 0 && dtBonus.Rows[0]["1998_BONUS_DECLARED"].ToString() != string.Empty)
                {
                    if (Convert.ToDateTime(dtBonus.Rows[0]["1998_BONUS_DECLARED"]).Year > 1900)
                    {
                        txtBonusDeclaredDate.Text = Convert.ToDateTime(dtBonus.Rows[0]["1998_BONUS_DECLARED"]).ToShortDateString();
                    }
                    else
                    {
                        txtBonusDeclaredDate.Text = "";
                    }
                }
                else
                {
                    txtBonusDeclaredDate.Text = "";
                }
            }
            base.CloseDB();
        }

        /// <summary>
        /// Validates the form, maps it into a column dictionary, then updates the bound record
        /// ("Edit") or inserts a new one ("Save"). Afterwards the form is left in edit mode with
        /// Delete enabled.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Approval "Y" requires a date; the check runs before any value is parsed.
            if (ddlApprovalObtainedFromIRAS.SelectedValue == "Y" && txtDateOfApproval.Text == string.Empty)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Date of Approval cannot be blank.", false, null);
                return;
            }


            // "P" (income for which tax is borne by the employer) and "H" (fixed tax borne by the
            // employee) both need a nonzero amount. The amount field is shown so the user can fill
            // it in.
            if (ddlEmployeeIncomeTaxBorne.SelectedValue == "P")
            {
                if (txtAmtBorne.Text == String.Empty || Convert.ToDouble(txtAmtBorne.Text) == 0)
                {
                    lblTaxPartially.Attributes.Add("style", "display:block");
                    txtAmtBorne.Attributes.Add("style", "display:block");
                    MsgBoxPayroll(Page, MessageIcon.Error, "Amount of employment income for which tax borne by employer canot be blank or zero.", false, null);
                    return;
                }
            }

            if (ddlEmployeeIncomeTaxBorne.SelectedValue == "H")
            {
                if (txtAmtBorne.Text == string.Empty || Convert.ToDouble(txtAmtBorne.Text) == 0)
                {
                    lblTaxPartially.Attributes.Add("style", "display:block");
                    txtAmtBorne.Attributes.Add("style", "display:block");
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Fixed Amount of income tax liability for which tax borne by employee canot be blank or zero.", false, null);
                    return;
                }
            }


            // A period of "202305" gives Year "2023", the value saved in YEAR and used for
            // lookups.
            sPeriod = ((Lorrerex.WebUtil.LoginToken)(HttpContext.Current.Session["LoginToken"])).Period.ToString().Trim();
            Year = sPeriod.Substring(0, 4).Trim();

            // Keys are column names. Dictionary.Add throws on a repeated key, so each column is
            // added in exactly one branch.
            Dictionary<string, object> field = new Dictionary<string, object>();

            field.Add("EMPCODE", (object)this.ddlEmployee.SelectedValue.Trim());
            field.Add("YEAR", (object)Year);

            if (txtDIRECTOR_FEE.Text != string.Empty)
            {
                field.Add("DIRECTOR_FEE", ConvertToDecimal(this.txtDIRECTOR_FEE.Text));
            }
            else
            {
                field.Add("DIRECTOR_FEE", 0);
            }

            // The single amount goes to the employer column for "P" and to the employee column for
            // "H", with the other column set to 0. Any other choice stores 0 in both and resets
            // the text box.
            if (ddlEmployeeIncomeTaxBorne.SelectedValue == "P")
            {
                field.Add("INC_BORNE_ER", ConvertToDecimal(txtAmtBorne.Text));
                field.Add("INC_BORNE_EE", 0);
        }

            if (ddlEmployeeIncomeTaxBorne.SelectedValue == "H")
            {
                field.Add("INC_BORNE_EE", ConvertToDecimal(txtAmtBorne.Text));
                field.Add("INC_BORNE_ER", 0);
        }

            if (ddlEmployeeIncomeTaxBorne.SelectedValue != "H" && ddlEmployeeIncomeTaxBorne.SelectedValue != "P")
            {
                field.Add("INC_BORNE_EE", 0);
                txtAmtBorne.Text = "0.00";
                field.Add("INC_BORNE_ER", 0);
                txtAmtBorne.Text = "0.00";
            }

            field.Add("RETRENCH_APPROVED", this.ddlApprovalObtainedFromIRAS.SelectedValue);
            // An empty approval date is stored as DBNull rather than a default date.
            if (!string.IsNullOrEmpty(this.txtDateOfApproval.Text))
            {
                field.Add("RETRENCH_APPR_DATE", Convert.ToDateTime(this.txtDateOfApproval.Text));
            }
            else
            {
                field.Add("RETRENCH_APPR_DATE", DBNull.Value);
            }

            field.Add("IS_MANDATORY", ddlIsMandatory.SelectedValue);
            field.Add("IS_CHARGED", ddlIsCharged.SelectedValue);

            field.Add("INCOME_TAX", this.ddlEmployeeIncomeTaxBorne.SelectedValue);
            field.Add("ID_NOS", this.ddlGainsFromExercise.SelectedValue);
            field.Add("FUND_DESC", txtRetirement.Text);

            // ACCRUED_2 takes the "From" box and ACCRUED_1 the "To" box; TabPanel1_DataBind reads
            // them back the same way. Blank amounts save as 0.
            field.Add("ACCRUED_2", (!string.IsNullOrEmpty(this.txtAmountAccuredFrom.Text) ? ConvertToDecimal(this.txtAmountAccuredFrom.Text) : 0));
            field.Add("ACCRUED_1", (!string.IsNullOrEmpty(this.txtAmountAccuredTo.Text) ? ConvertToDecimal(this.txtAmountAccuredTo.Text) : 0));
            field.Add("REMARK", this.txtPension.Text);
            // This box is stored as "Y"/"N", while ID_TYPE and RECORD_INDICATOR below use "T"/"F".
            // TabPanel1_DataBind compares against the same letters.
            field.Add("S45", (this.chkAppicable.Checked ? "Y" : "N"));
            field.Add("FUND_PAID_EMPLOYER", (!string.IsNullOrEmpty(this.txtContribution.Text) ? ConvertToDecimal(this.txtContribution.Text) : 0));
            field.Add("BATCH_IND", (object)this.SESSION_BATCH);
           
            // Multi-company mode saves the company shown in lblSelectedCompany, which Page_Load
            // set from item.sCompanyCode. Otherwise the session company is saved.
            if (EPayrollSession.IsMcoVersion == "1")
            {
                field.Add("COMPANYCODE", (object)this.lblSelectedCompany.Text);
            }
            else
            {
                field.Add("COMPANYCODE", (object)EPayrollSession.sCompanyCode);
            }

            field.Add("PR_CONT_STATUS", this.ddlApproval.SelectedValue);
            // A blank renouncement date saves DBNull; any other text must parse as a date under
            // the current culture.
            if (string.IsNullOrEmpty(this.txtSPR.Text))
            {
                field.Add("RENOUNCEMENT_SPR", DBNull.Value); //SPR Renouncement Date
            }
            else
            {
                field.Add("RENOUNCEMENT_SPR", DateTime.Parse(this.txtSPR.Text)); //SPR Renouncement Date
            }

            field.Add("ID_TYPE", this.chkVoluntaryContribution.Checked ? "T" : "F");
            field.Add("RECORD_INDICATOR", this.chkEmployerVariance.Checked ? "T" : "F");
            field.Add("OTHER_CONTRIBUTE", this.ddlVoluntaryCPF.SelectedValue);

            // A blank bonus-declared date saves DBNull.
            if (txtBonusDeclaredDate.Text != string.Empty)
            {
                field.Add("1998_BONUS_DECLARED", (DateTime)Convert.ToDateTime(txtBonusDeclaredDate.Text));
            }
            else
            {
                field.Add("1998_BONUS_DECLARED", DBNull.Value);
            }

            // The adjusted CPF amounts are kept only when the voluntary box is ticked. Otherwise
            // both save as 0, and their boxes show "0.00" and are hidden.
            if (chkVoluntaryContribution.Checked)
            {
                field.Add("OTHER_CPFEE", !string.IsNullOrEmpty(this.txtIRASAdjEmpContri.Text) ? ConvertToDecimal(this.txtIRASAdjEmpContri.Text) : 0);
                field.Add("OTHER_CPFER", !string.IsNullOrEmpty(this.txtIRASAdjEmperContri.Text) ? ConvertToDecimal(this.txtIRASAdjEmperContri.Text) : 0);
               divIsVolCheck.Attributes.Add("style", "display:block");
            }
            else
            {
                field.Add("OTHER_CPFEE", 0);
                field.Add("OTHER_CPFER", 0);
                txtIRASAdjEmpContri.Text = "0.00";
                txtIRASAdjEmperContri.Text = "0.00";
                divIsVolCheck.Attributes.Add("style", "display:none");
            }

            // Same pattern for the employer variance amount and its label.
            if (chkEmployerVariance.Checked)
            {
                field.Add("VARIANCE_ER", !string.IsNullOrEmpty(this.txtIRASVarianceAmount.Text) ? ConvertToDecimal(this.txtIRASVarianceAmount.Text) : 0);
                    lblVarianeAmt.Attributes.Add("style", "display:block");
                 txtIRASVarianceAmount.Attributes.Add("style", "display:block");
            }
            else
            {
                field.Add("VARIANCE_ER", 0);
                txtIRASVarianceAmount.Text = "0.00";
                lblVarianeAmt.Attributes.Add("style", "display:none");
                txtIRASVarianceAmount.Attributes.Add("style", "display:none");
            }


            base.OpenDB();
            this.irasAdapter = new IRASAdapter();
            // The "Edit" path re-reads the employee's records and requires the ID in hfID to be
            // among them. This keeps a hidden ID left from another employee from being updated.
            // The update itself is keyed by ID alone.
            if (btnSave.CommandArgument == "Edit")
            {
                if (!this.irasAdapter.IRDX8A_GetByEMP_NO(ref this.DbConn, "Temp",
                   this.ddlEmployee.SelectedValue.Trim(), Year, "", "", "O", SESSION_BATCH, item.sCompanyCode))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                    base.CloseDB();
                    return;
                }

                string recordId = this.hfID.Value.Trim();
                bool recordFound = DbConn.dbDataSet.Tables["Temp"].Rows.Cast<DataRow>()
                    .Any(r => r["ID"].ToString().Trim() == recordId);
                if (!recordFound)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, "Record not found for the selected employee.", false, null);
                    base.CloseDB();
                    return;
                }

                Dictionary<string, object> where = new Dictionary<string, object>();
                where.Add("ID", Convert.ToInt32(recordId));

                if (!(this.irasAdapter.IRDX8A_Update(ref DbConn, field, where, false)))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                    base.CloseDB();
                    return;
                } 
                MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Update);
            }
            else if (btnSave.CommandArgument == "Save")
            {
                // The insert and the optional amendment row share one transaction, so a failure in
                // either rolls back both.
                DbConn.TransBegin();

                // Columns not on this form get fixed defaults on insert only; the update path does
                // not send them.
                field.Add("REC_ID", "O");
                field.Add("QHQ_STATUS", "");
                field.Add("GRATUITY_REMARK", "NA");
                field.Add("DETAIL_SHARE", "NA");
                field.Add("BENEFIT_REMARK", "NA");
                field.Add("LUMPSUM_DESC1", "NA");
                field.Add("LUMPSUM_DESC2", "NA");
                field.Add("TAX_REMARK", "NA");
                field.Add("NO_OF_EMP_SHARE", "0");
                
                if (!(this.irasAdapter.IRDX8A_Insert(ref this.DbConn, field, null, true)))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                    DbConn.TransRollback();
                    base.CloseDB();
                    return;
                }

                bool bShowSuccessMsg = false;

                // For the amendment batch, an IR8A_ADJ row of TYPE "C" for the employee and year
                // is added when none exists. The success message then says an IR8A amendment will
                // be generated.
                if (SESSION_BATCH == "A")
                {
                    bool bExist = false;
                    EMSGlobal EMSGlobal = new EMSGlobal();
                    EMSGlobal.CheckHasRecord(ref DbConn, true, ref bExist, "IR8A_ADJ", "EMPCODE", "IRYEAR", "TYPE", "BATCH_IND", ddlEmployee.SelectedValue, Year, "C", "A");
                    if (!bExist)
                    {
                        Dictionary<string, object> field2 = new Dictionary<string, object>();
                        field2.Add("EMPCODE", EMP_NO);
                        field2.Add("IRYEAR", (object)Year);
                        field2.Add("TYPE", (object)"C");
                        field2.Add("BATCH_IND", (object)"A");
                        
                        if (EPayrollSession.IsMcoVersion == "1")
                        {
                            field2.Add("COMPANYCODE", (object)this.lblSelectedCompany.Text); //company code
                        }
                        else
                        {
                            field2.Add("COMPANYCODE", EPayrollSession.sCompanyCode);
                        }
                        if (!(irasAdapter.InsertTable(ref DbConn, true, "IR8A_ADJ", field2)))
                        {
                            MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                            DbConn.TransRollback();
                            base.CloseDB();
                            return;
                        }
                        bShowSuccessMsg = true;
                    }
                }

                DbConn.TransCommit();
                if (bShowSuccessMsg)
                {
                    MsgBoxPayroll(Page, MessageIcon.Success, "Save Successfully.<br>System will auto generate IR8A Amendment.", false, null);
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);
                }
                // Rebinding after the commit loads the new row's ID into hfID, so the next save in
                // "Edit" mode updates that row.
                TabPanel1_DataBind();

                // The employee is kept in all three session keys, so reopening the page returns to
                // the same employee through the add_new_emp_no branch in Page_Load.
                Session["IRAS.EMP_NO"] = ddlEmployee.SelectedValue;
                Session["IRAS.EDIT_EMP_NO"] = (ddlEmployee.SelectedValue);
                Session["add_new_emp_no"] = (ddlEmployee.SelectedValue);

            }
            base.CloseDB();
            // The tax-amount box visibility is set last so it matches the current choice on every
            // path that reaches here.
            if (ddlEmployeeIncomeTaxBorne.SelectedValue == "P" || ddlEmployeeIncomeTaxBorne.SelectedValue=="H")
            {
                lblTaxPartially.Attributes.Add("style", "display:block");
                txtAmtBorne.Attributes.Add("style", "display:block");
            }
            else
            {
                lblTaxPartially.Attributes.Add("style", "display:none");
                txtAmtBorne.Attributes.Add("style", "display:none");
            }
            btnSave.CommandArgument = "Edit";
            btnNew.Enabled = false;
            btnDelete.Enabled = true;
        }

        /// <summary>
        /// Deletes by employee, year, batch and company rather than by record ID, then rebinds.
        /// When nothing remains, the rebind clears the form and leaves only New enabled.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            sPeriod = ((Lorrerex.WebUtil.LoginToken)(HttpContext.Current.Session["LoginToken"])).Period.ToString().Trim();
            Year = sPeriod.Substring(0,4).Trim();

            Dictionary<string, object> field = new Dictionary<string, object>();
            field.Add("EMPCODE", (object)this.ddlEmployee.SelectedValue.Trim());
            field.Add("YEAR", (object)Year);
            field.Add("BATCH_IND", (object)this.SESSION_BATCH);
            if (EPayrollSession.IsMcoVersion == "1")
            {
                field.Add("COMPANYCODE", (object)this.lblSelectedCompany.Text);
            }
            else
            {
                field.Add("COMPANYCODE", (object)EPayrollSession.sCompanyCode);
            }
            base.OpenDB();
            this.irasAdapter = new IRASAdapter();
            if (!(this.irasAdapter.IRDX8A_Delete(ref this.DbConn, field, false)))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                base.CloseDB();
                return;
            }
            MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Delete);
            TabPanel1_DataBind();

            base.CloseDB();
        }

        /// <summary>
        /// Discards unsaved edits by rebinding the stored record and the matching button state.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            base.OpenDB();
            TabPanel1_DataBind();
            base.CloseDB();
            Session["IRAS.EMP_NO"] = ddlEmployee.SelectedValue;
        }

        protected void btnImport_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Builds list items from the cached employee table when present, otherwise queries
        /// directly without caching. Item text follows EmployeeDisplaySequence; for number "E01"
        /// and name "Name", "1" gives "Name [E01]", "2" gives "Name", and any other value gives
        /// "E01 [Name]". Text is upper-cased unless IsNotAutoUpperCase is "1". The value is the
        /// trimmed employee number.
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            System.Data.DataTable dt = new DataTable();
            this.ddlEmployee.Items.Clear();

            if (this.ViewState["TempEmployee"] == null)
            {
                CommonAdapter adapter = new CommonAdapter();
                if (!(adapter.GetAllEmployee(ref this.DbConn, false, this.item, ref dt)))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, this.DbConn.ErrMsg, false, null);
                    return;
                }
            }
            else
            {
                dt = (System.Data.DataTable)this.ViewState["TempEmployee"];
            }

            if ((dt != null) && (dt.Rows.Count > 0))
            {
                string text = string.Empty;
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    if (EPayrollSession.EmployeeDisplaySequence == "1")
                    {
                        text = dr["EMP_NAME"].ToString().Trim() + " [" + dr["EMP_NO"].ToString().Trim() + "]";
                    }
                    else if (EPayrollSession.EmployeeDisplaySequence == "2")
                    {
                        text = dr["EMP_NAME"].ToString().Trim();
                    }
                    else
                    {
                        text = dr["EMP_NO"].ToString().Trim() + " [" + dr["EMP_NAME"].ToString().Trim() + "]";
                    }

                    string empNo = dr["EMP_NO"].ToString().Trim();

                    if (EPayrollSession.IsNotAutoUpperCase != "1")
                        text = text.ToUpper();

                    this.ddlEmployee.Items.Add(new System.Web.UI.WebControls.ListItem(text, empNo));
                }
            }
        }

        /// <summary>
        /// Loads all employees for `item` and caches them in ViewState for the list, paging and
        /// button state. Paginate and MoveButtonDisable expect the table to have a ROWNO column.
        /// </summary>
        private void Employee_GetAll()
        {
            CommonAdapter adapter = new CommonAdapter();
            DataTable dt = new DataTable();
            if (!(adapter.GetAllEmployee(ref this.DbConn, false, this.item, ref dt)))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, this.DbConn.ErrMsg, false, null);
                return;
            }

            // Making EMP_NO the primary key causes DataTable to throw if two rows share an
            // employee number.
            DataColumn[] col = new DataColumn[1];
            col[0] = dt.Columns["EMP_NO"];
            dt.PrimaryKey = col;

            this.ViewState["TempEmployee"] = dt;

        }

        /// <summary>
        /// Loads the selected employee's record for Year, "O", the session batch and the company,
        /// then copies the first row into the form. With no row it clears the form and offers only
        /// New. The button states set here drive Page_PreRender's panel state.
        /// </summary>
        private void TabPanel1_DataBind()
        {
            try
            {
                this.irasAdapter = new IRASAdapter();
                sPeriod = ((LoginToken)(HttpContext.Current.Session["LoginToken"])).Period.ToString().Trim();
                Year = sPeriod.Substring(0, 4).Trim(); 

                if (!this.irasAdapter.IRDX8A_GetByEMP_NO(ref this.DbConn, "Temp",
                   this.ddlEmployee.SelectedValue.Trim(), Year, "", "","O",SESSION_BATCH, item.sCompanyCode))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, irasAdapter.ErrMsg, false, null);
                    base.CloseDB();
                    return;
                }

                DataRow dr = null;

                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    dr = DbConn.dbDataSet.Tables["Temp"].Rows[0];
                    // hfID keeps the record ID that btnSave's "Edit" path checks and updates by.
                    this.hfID.Value = dr["ID"].ToString();
                    // Amounts show with two decimals and group separators; 1234.5 becomes
                    // "1,234.50" under an English culture.
                    txtDIRECTOR_FEE.Text = dr["DIRECTOR_FEE"].ToString() != string.Empty ? (string.Format("{0:n2}", Convert.ToDouble(dr["DIRECTOR_FEE"].ToString().Trim()))) : "";

                    txtRetirement.Text = dr["FUND_DESC"].ToString().Trim();
                    txtContribution.Text = dr["FUND_PAID_EMPLOYER"].ToString() != string.Empty ? (string.Format("{0:n2}", Convert.ToDouble(dr["FUND_PAID_EMPLOYER"].ToString().Trim()))) : "";
                    txtAmountAccuredFrom.Text = dr["ACCRUED_2"].ToString() != string.Empty ? (string.Format("{0:n2}", Convert.ToDouble(dr["ACCRUED_2"].ToString().Trim()))) : "";
                    txtAmountAccuredTo.Text = dr["ACCRUED_1"].ToString() != string.Empty ? (string.Format("{0:n2}", Convert.ToDouble(dr["ACCRUED_1"].ToString().Trim()))) : "";
                    txtPension.Text = dr["REMARK"].ToString().Trim();
                    chkAppicable.Checked = dr["S45"].ToString().Trim() == "Y" ? true : false;
                    ddlApproval.SelectedValue = dr["PR_CONT_STATUS"].ToString().Trim();
                    txtSPR.Text = dr["RENOUNCEMENT_SPR"].ToString() != string.Empty ? UtilConfig.DateTime_ddmmyyyy(dr["RENOUNCEMENT_SPR"].ToString()) : "";
                    chkVoluntaryContribution.Checked = dr["ID_TYPE"].ToString().Trim() == "T" ? true : false;
                    chkEmployerVariance.Checked = dr["RECORD_INDICATOR"].ToString().Trim() == "T" ? true : false;
                    ddlVoluntaryCPF.SelectedValue = dr["OTHER_CONTRIBUTE"].ToString().Trim();
                    ddlIsMandatory.SelectedValue = dr["IS_MANDATORY"].ToString();
                    ddlIsCharged.SelectedValue = dr["IS_CHARGED"].ToString();

                    // When the box is unticked, the raw stored amounts still go into the hidden
                    // boxes.
                    if (chkVoluntaryContribution.Checked)
                    {
                        divIsVolCheck.Visible = true;
                        txtIRASAdjEmpContri.Text = dr["OTHER_CPFEE"].ToString() != string.Empty ? (string.Format("{0:n2}", Convert.ToDouble(dr["OTHER_CPFEE"].ToString().Trim()))) : "";
                        txtIRASAdjEmperContri.Text = dr["OTHER_CPFER"].ToString() != string.Empty ? (string.Format("{0:n2}", Convert.ToDouble(dr["OTHER_CPFER"].ToString().Trim()))) : "";
                    }
                    else
                    {
                        txtIRASAdjEmpContri.Text = dr["OTHER_CPFEE"].ToString();
                        txtIRASAdjEmperContri.Text = dr["OTHER_CPFER"].ToString();
                        divIsVolCheck.Attributes.Add("style", "display:none");
                    }

                    if (chkEmployerVariance.Checked)
                    {
                        lblVarianeAmt.Visible = true;
                        txtIRASVarianceAmount.Visible = true;
                        txtIRASVarianceAmount.Text = dr["VARIANCE_ER"].ToString() != string.Empty ? (string.Format("{0:n2}", Convert.ToDouble(dr["VARIANCE_ER"].ToString().Trim()))) : "";
                    }
                    else
                    {
                        lblVarianeAmt.Attributes.Add("style", "display:none");
                        txtIRASVarianceAmount.Text = dr["VARIANCE_ER"].ToString();
                        txtIRASVarianceAmount.Attributes.Add("style", "display:none");
                    }

                    // Stored values not found in the lists fall back to "0" here, and to "" for
                    // the approval and gains lists below.
                    if (ddlEmployeeIncomeTaxBorne.Items.FindByValue(dr["INCOME_TAX"].ToString().Trim()) != null)
                        ddlEmployeeIncomeTaxBorne.SelectedValue = dr["INCOME_TAX"].ToString().Trim();
                    else
                        ddlEmployeeIncomeTaxBorne.SelectedValue = "0";

                    // Only one amount column is shown, chosen by "P" or "H"; any other choice
                    // keeps the text box's current value.
                    if (ddlEmployeeIncomeTaxBorne.SelectedValue == "P")
                    {
                        txtAmtBorne.Text = dr["INC_BORNE_ER"].ToString() != string.Empty ? (string.Format("{0:n2}", Convert.ToDouble(dr["INC_BORNE_ER"].ToString().Trim()))) : "0.00";
                    }
                        

                    if (ddlEmployeeIncomeTaxBorne.SelectedValue == "H")
                    {
                        txtAmtBorne.Text = dr["INC_BORNE_EE"].ToString() != string.Empty ? (string.Format("{0:n2}", Convert.ToDouble(dr["INC_BORNE_EE"].ToString().Trim()))) : "0.00";
                    }


                    if (ddlEmployeeIncomeTaxBorne.SelectedValue == "P" || ddlEmployeeIncomeTaxBorne.SelectedValue=="H")
                    {
                        lblTaxPartially.Attributes.Add("style", "display:block");
                        txtAmtBorne.Attributes.Add("style", "display:block");
                    }
                    else
                    {
                        lblTaxPartially.Attributes.Add("style", "display:none");
                        txtAmtBorne.Attributes.Add("style", "display:none");
                    }


                    if (ddlApprovalObtainedFromIRAS.Items.FindByValue(dr["RETRENCH_APPROVED"].ToString().Trim()) != null)
                        ddlApprovalObtainedFromIRAS.SelectedValue = dr["RETRENCH_APPROVED"].ToString().Trim();
                    else
                        ddlApprovalObtainedFromIRAS.SelectedValue = "";
                    // Approval date is shown in the short date format of the current culture.
                    txtDateOfApproval.Text = dr["RETRENCH_APPR_DATE"].ToString() != string.Empty ? DateTime.Parse(dr["RETRENCH_APPR_DATE"].ToString()).ToShortDateString() : "";

                    if (ddlGainsFromExercise.Items.FindByValue(dr["ID_NOS"].ToString().Trim()) != null)
                        ddlGainsFromExercise.SelectedValue = dr["ID_NOS"].ToString().Trim();
                    else
                        ddlGainsFromExercise.SelectedValue = "";

                    // Dates in year 1900 or earlier are treated as no bonus date and shown blank.
                    if (dr["1998_BONUS_DECLARED"].ToString() != string.Empty)
                    {
                        if(Convert.ToDateTime(dr["1998_BONUS_DECLARED"]).Year>1900)
                        {
                            txtBonusDeclaredDate.Text = Convert.ToDateTime(dr["1998_BONUS_DECLARED"]).ToShortDateString();
                        }
                        else
                            txtBonusDeclaredDate.Text=string.Empty;                     

                    }
                    else
                        txtBonusDeclaredDate.Text = string.Empty;


                    // An existing record means Save updates it, so New is turned off.
                    btnNew.Enabled = false;
                    btnSave.Enabled = true;
                    btnDelete.Enabled = true;
                }
                else
                {
                    TabPanel1_Clear();
                    btnNew.Enabled = true;
                    btnSave.Enabled = false;
                    btnDelete.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Resets the form to the defaults for a new record: amounts "0" or "0.00", text and dates
        /// empty, tax-borne "N", and the optional amount boxes hidden.
        /// </summary>
        private void TabPanel1_Clear()
        {
            txtDIRECTOR_FEE.Text = "0";
            txtRetirement.Text = string.Empty;
            txtAmountAccuredFrom.Text = "0";
            txtAmountAccuredTo.Text = "0";
            txtContribution.Text = "0.00";
            txtPension.Text = string.Empty;
            chkAppicable.Checked = false;
            ddlApproval.SelectedValue = "";
            txtSPR.Text = "";
            chkVoluntaryContribution.Checked = false;
            chkEmployerVariance.Checked = false;
            ddlVoluntaryCPF.SelectedValue = string.Empty;

            divIsVolCheck.Attributes.Add("style", "display:none");
            lblVarianeAmt.Attributes.Add("style", "display:none");
            txtIRASVarianceAmount.Attributes.Add("style", "display:none");
            chkEmployerVariance.Checked = false;
            txtIRASAdjEmpContri.Text = "";
            txtIRASAdjEmperContri.Text = "";
            txtIRASVarianceAmount.Text = "";
            chkVoluntaryContribution.Checked = false;

            ddlEmployeeIncomeTaxBorne.SelectedValue = "N";
            ddlGainsFromExercise.SelectedValue = "";
            ddlApprovalObtainedFromIRAS.SelectedValue = "";
            txtDateOfApproval.Text = "";
            txtAmtBorne.Text = "0.00";
            lblTaxPartially.Attributes.Add("style", "display:none");
            txtAmtBorne.Attributes.Add("style", "display:none");
        }

        private void AddEMP_NOIntoSession(string empNo)
        {
            Session["IRAS.EMP_NO"] = empNo;
        }

        /// <summary>
        /// Moves the selection to the first, previous, next or last employee by ROWNO in the cached
        /// table, then reloads the employee, the record and the button state. ROWNO is expected to
        /// run from 0 to count - 1, e.g. "last" with 5 employees selects ROWNO 4. Previous and next
        /// find the current row by EMP_NO and select ROWNO minus or plus one, e.g. from 3 to 2 or
        /// 4.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {            
            base.OpenDB();
            this.irasAdapter = new IRASAdapter();
            intTotalcount = ((System.Data.DataTable)this.ViewState["TempEmployee"]).Rows.Count;
            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                     dr = ((System.Data.DataTable)this.ViewState["TempEmployee"]).Select("ROWNO=0");
                    break;
                case "prev":
                    if (intTotalcount > 0)
                    {
                         dr = ((System.Data.DataTable)this.ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                         dr = ((System.Data.DataTable)this.ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) - 1) + "'");
                    }
                    break;
                case "next":
                    if (intCurIndex < intTotalcount - 1)
                    {
                        dr = ((System.Data.DataTable)this.ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                        dr = ((System.Data.DataTable)this.ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) + 1) + "'");
                    }
                    break;
                case "last":
                    dr = ((System.Data.DataTable)this.ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(intTotalcount - 1) + "'");
                    break;
            }
            // dr stays null only when the argument matched none of the four cases.
            ddlEmployee.SelectedValue = dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "";
            if (!(this.irasAdapter.Employee_GetByEMP_NO(ref this.DbConn, "Temp",
                this.ddlEmployee.SelectedValue.Trim(), "", "")))
            {
                base.CloseDB();
                throw new Exception(this.irasAdapter.ErrMsg);
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            TabPanel1_DataBind();
            base.CloseDB();
            MoveButtonDisable();
        }

        /// <summary>
        /// Enables First and Previous unless the index is 0, and Next and Last unless it is the
        /// last index. With 5 employees and ROWNO 4 selected, intTotalcount becomes 4, so Next and
        /// Last are disabled. The "Bw" CSS classes give the disabled look.
        /// </summary>
        private void MoveButtonDisable()
        {
            if (((System.Data.DataTable)this.ViewState["TempEmployee"]) != null && ((System.Data.DataTable)this.ViewState["TempEmployee"]).Rows.Count > 0)
                dr = ((System.Data.DataTable)this.ViewState["TempEmployee"]).Select("EMP_NO='" + (ddlEmployee.SelectedValue.Trim()) + "'");
            // With no selection both values are 0, so all four move buttons end up disabled.
            if (ddlEmployee.SelectedValue.Trim() != string.Empty)
            {
                intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
                intTotalcount = ((System.Data.DataTable)this.ViewState["TempEmployee"]).Rows.Count - 1;
            }
            else
            {
                intCurIndex = 0; //second last page will be disabled
                intTotalcount = 0; //last page will earlier checked in if condition, so leave intTotalcount to 0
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

        public string A8AType = string.Empty;
    }
}
