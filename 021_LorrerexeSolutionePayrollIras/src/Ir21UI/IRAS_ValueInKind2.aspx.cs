using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Security.Cryptography;
using Lorrerex.WebUtil;
using Lorrerex.Shared;
using Lorrerex.PayrollCore;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapters;


namespace Lorrerex.eSolution.ePayroll.Iras.Ir21UI
{
    public partial class IRAS_ValueInKind2 : IrasBasePage
    {
        /// <summary>
        /// Parameter bag handed to every adapter call on this page. The page object is new on each
        /// request, so Page_Load must fill it (company, year, periods, dates, user) before any
        /// event handler reads it.
        /// </summary>
        CommonClass item = new CommonClass();

        /// <summary>
        /// Rows returned by DataTable.Select on the cached employee table. Paginate and
        /// MoveButtonDisable set it, and it starts as null on every request because it is an
        /// ordinary field.
        /// </summary>
        private DataRow[] dr = null;

        /// <summary>
        /// Created afresh inside each handler just before use, so no adapter state carries over
        /// from one handler to the next.
        /// </summary>
        private IRASAdapter irasAdapter;

        /// <summary>
        /// Both tokens are read from session at the start of Page_Load. Later code also casts the
        /// session entries directly instead of using these fields.
        /// </summary>
        private LoginToken loginToken;
        private PayrollToken ePayrollToken;

        /// <summary>
        /// Period text from the login token, such as "202312". Year is first set from
        /// loginToken.Year in Page_Load and later overwritten with the period's first four
        /// characters, so "202312" gives "2023".
        /// </summary>
        private string sPeriod = string.Empty;
        private string Year = string.Empty;

        /// <summary>
        /// Receives CommonAdapter.CalendarDays(Year) in Page_Load. The same value is also written
        /// into hidCalendarDay, which is the copy that CalculateRV reads back.
        /// </summary>
        private int iCalendarYear = 0;

        /// <summary>
        /// Position of the selected employee in the ROWNO order of the cached list, plus the
        /// highest index. Both are plain fields, so they start at zero on every request until
        /// MoveButtonDisable or Paginate sets them.
        /// </summary>
        private int intCurIndex = 0;
        private int intTotalcount = 0;

        /// <summary>
        /// Employee whose record the page is showing. Returns an empty string when the session key
        /// is absent or holds empty text. The selection, paging, save and cancel handlers keep the
        /// session key in step with the drop-down.
        /// </summary>
        private string EMP_NO
        {
            get
            {
                if (Session["IRAS.EMP_NO"] != null && Session["IRAS.EMP_NO"].ToString() != string.Empty)
                    return Session["IRAS.EMP_NO"].ToString();
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Same empty-string rule as EMP_NO. Page_Load reads and writes the session key directly
        /// rather than going through this property.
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
        /// Batch indicator from session. "O" and "A" set the record-type label and the button
        /// locking in Page_PreRender, and "A" also triggers the IR8A_ADJ upkeep on save. Any other
        /// value leaves the label blank.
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
        /// Company chosen elsewhere in the session. Page_Load reads it only when
        /// PayrollSession.IsMcoVersion is "1".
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
        /// "1" switches the page to appendix mode: dates bounded by the login month, the IR21
        /// employee query, and the other close button.
        /// </summary>
        string IsIr21Appendix
        {
            get
            {
                if (Session["IR21.APPENDIX"] != null)
                {
                    if (Session["IR21.APPENDIX"].ToString() != string.Empty)
                        return Session["IR21.APPENDIX"].ToString();
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns an empty string, never null, when the key is absent. Page_PreRender locks every
        /// editing control only when the value is exactly "0".
        /// </summary>
        private string SESSION_IsEnabledToEdit
        {
            get
            {
                if (Session["IRAS.IsEnableToEdit"] != null)
                    return Session["IRAS.IsEnableToEdit"].ToString();
                else
                    return "";
            }
        }

        /// <summary>
        /// Runs on every request before any click handler, so the item fields, company label, Year
        /// and hidCalendarDay that the handlers depend on are set here first. Data is bound only on
        /// the first load; postbacks keep control values through view state.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Marks the "tab2" anchor on the master page as the pressed tab. The cast fails if the
            // master has no such control.
            HtmlAnchor li = (HtmlAnchor)Master.FindControl("tab2");
            li.Attributes.Add("class", "pressed");

            Session["success_year_off_assessment"] = null;

            loginToken = Session["LoginToken"] as LoginToken;
            ePayrollToken = Session["PayrollToken"] as PayrollToken;

            EMSGlobal emsGlobalDB = new EMSGlobal();

            // In multi-company mode the company and registration number come from the session
            // selection. Otherwise the company comes from the payroll token, and the value "ALL"
            // shows a warning and ends Page_Load before any binding takes place.
            if (PayrollSession.IsMcoVersion == "1")
            {
                item.sCompanyCode = SESSION_SelectedCompanyCode;
                item.sRCBNo = PayrollSession.CompanyRegistrationNumber;
            }
            else
            {
                item.sCompanyCode = ((PayrollToken)Session["PayrollToken"]).SCompanyCode.ToString().Trim();

                if (item.sCompanyCode.ToUpper() == "ALL")
                {
                    base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Please select the company.");
                    return;
                }
            }

            // The readonly attribute stops users typing into the date boxes. The values still post
            // back and are parsed by the date and save handlers.
            txtOCCP_FROM.Attributes.Add("readonly", "readonly");
            txtOCCP_TO.Attributes.Add("readonly", "readonly");
            // Precedence for the employee to show is the query string Edit_EmpNo (URL-decoded and
            // trimmed), then session "add_new_emp_no", then session "IRAS.EDIT_EMP_NO". Only the
            // add-new branch sets IsAddNew, and the chosen number is copied into IRAS.EMP_NO for
            // EMP_NO to read.
            if (Request.QueryString["Edit_EmpNo"] != null)
            {
                item.UDEditEmpNo = Server.UrlDecode(Request.QueryString["Edit_EmpNo"].ToString().Trim());
                Session["IRAS.EMP_NO"] = item.UDEditEmpNo;
                Session["IRAS.EDIT_EMP_NO"] = item.UDEditEmpNo;
            }
            else
            {
                if (Session["add_new_emp_no"] != null)
                {
                    Session["IRAS.EMP_NO"] = (string)Session["add_new_emp_no"];
                    item.UDEditEmpNo = (string)Session["add_new_emp_no"];
                    item.IsAddNew = true;
                }
                else if (Session["IRAS.EDIT_EMP_NO"] != null)
                {
                    item.UDEditEmpNo = (string)Session["IRAS.EDIT_EMP_NO"];
                    Session["IRAS.EMP_NO"] = item.UDEditEmpNo;
                    Session["IRAS.EDIT_EMP_NO"] = item.UDEditEmpNo;
                }
            }

            // Derives the year-wide ranges from the login year. For "2023": iIrasYear 2024,
            // periods "202301" to "202312", previous-year periods "202201" to "202212". The date
            // strings are day first, so they parse as 1 January and 31 December only under a
            // culture that reads dd/MM; a non-numeric year throws in Convert.ToInt16.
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
                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
                item.UDRecordType = "A8A";
            }

            // Appendix mode replaces the dates with the login month. Month "2", Year "2024" gives
            // dFromDate 1 Feb 2024, and dToDate is 1 Feb plus one month minus one day, which is 29
            // Feb 2024. UDRecordType is not touched here, so it keeps "A8A" from the block above.
            if (IsIr21Appendix == "1")
            {
                item.sYear = loginToken.Year;
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.sMonth = loginToken.Month;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;
                item.dFromDate = Convert.ToDateTime("01/" + item.sMonth + "/" + item.sYear);
                item.dToDate = new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1).AddMonths(1).AddDays(-1);
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
            }

            // When the payroll token has no user id, the login employee number becomes the audit
            // user. Only "SINGAPORE" sets a country code; any other country leaves sCountryCode
            // unchanged.
            if ((PayrollToken)Session["PayrollToken"] != null)
            {
                item.sXquery = ePayrollToken.XQuery;
                item.sUserID = ePayrollToken.SUserId;

                if (string.IsNullOrEmpty(item.sUserID))
                {
                    item.sUserID = item.sEmpNo;
                }
                item.sCountryName = ePayrollToken.Country;
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        item.sCountryCode = "SGD";
                        break;
                }
            }

            item.sUquery = emsGlobalDB.EmsGlobalQuery();
            // CalculateRV later divides by hidCalendarDay, so this line sets the denominator used
            // when pro-rating by days occupied.
            Year = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year;
            hidCalendarDay.Value = CommonAdapter.CalendarDays(Year).ToString();
            iCalendarYear = CommonAdapter.CalendarDays(Year);

            // lblSelectedCompany keeps its text in view state, and in multi-company mode save and
            // delete read the company code back from this label.
            item.sBatchIndicator = SESSION_BATCH;
            lblSelectedCompany.Text = item.sCompanyCode;
            item.IsMcoVersion = PayrollSession.IsMcoVersion == "1" ? true : false;

            // Exactly one of the two close buttons stays visible, depending on appendix mode.
            if (IsIr21Appendix == "1")
                closeFormIras.Visible = false;
            else
                closeFormIr21.Visible = false;

            if (SESSION_BATCH == "O")
            {
                lblRecordType.Text = "Record Type - Original Record";
            }
            else if (SESSION_BATCH == "A")
            {
                lblRecordType.Text = "Record Type - Amendment Record";
            }
            else
            {
                lblRecordType.Text = "";
            }

            // First load only: address type defaults to radio "1" / AddType "O" and the save
            // button starts in "Edit" mode. Later postbacks keep whatever the handlers set.
            if (!IsPostBack)
            {
                //default to original type
                rdoIrasAddress.SelectedValue = "1";
                // Every first load resets the address type to the original record.
                AddType = "O";
                btnSave.CommandArgument = "Edit";

                base.OpenDB();
                // Re-derives Year from the period text, so it matches what TabPanel2_DataBind and
                // save use. For example, "202312" gives "2023".
                sPeriod = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
                Year = sPeriod.Substring(0, 4).Trim();

                // Binding happens only when an employee is set. Otherwise the drop-down stays
                // empty, and Page_PreRender then locks save, new and cancel for batches "O" and
                // "A".
                if (EMP_NO != string.Empty)
                {
                    irasAdapter = new IRASAdapter();

                    // Confirms the employee exists. On failure the adapter message is shown, the
                    // connection is closed and loading stops.
                    if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", EMP_NO, "", ""))
                    {
                        base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg);
                        base.CloseDB();
                        return;
                    }

                    // Order matters here. Employee_GetAll caches the appendix or normal list in
                    // ViewState "TempEmployee", and ddlEmployee_DataBind reads that cache instead
                    // of querying again.
                    Employee_GetAll();
                    ddlEmployee_DataBind();

                    // The session employee is selected only when the lookup into table "Temp"
                    // returned a row.
                    if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                    {
                        ddlEmployee.SelectedValue = EMP_NO;
                    }

                    // Binding comes first so that MoveButtonDisable sees the drop-down with its
                    // final selection when it looks up the ROWNO.
                    TabPanel2_DataBind();                    
                    MoveButtonDisable();
                }

                txtNO_OF_DAY.Attributes.Add("readonly", "readonly");

                // Shows how many employees the drop-down holds after binding.
                if (ddlEmployee != null)
                    lblTotalCount.Text = ddlEmployee.Items.Count.ToString();

                base.CloseDB();
            }

            base.JqueryConfirmDialog(85);
        }

        /// <summary>
        /// Runs after every event handler, so the enabled states set here override those the
        /// handlers chose. When editing is allowed, the panel is editable exactly when New is
        /// disabled, which is the case while a record is loaded or a new entry is in progress.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {

            if (SESSION_IsEnabledToEdit != null && SESSION_IsEnabledToEdit.ToString() == "0")
            {
                btnSave.Enabled = false;
                btnNew.Enabled = false;
                btnCancel.Enabled = false;
                btnClear.Enabled = false;
                btnCalculate.Enabled = false;

                pnlMain.Enabled = false;
            }
            else
                pnlMain.Enabled = !btnNew.Enabled;

            // For batches "O" and "A", an empty employee list locks saving, new, cancel and the
            // panel, whatever was decided above.
            if (SESSION_BATCH == "O" || SESSION_BATCH == "A")
            {
                if (ddlEmployee.Items.Count == 0)
                {
                    btnSave.Enabled = false;
                    btnNew.Enabled = false;
                    btnCancel.Enabled = false;

                    pnlMain.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Reloads the record for the drop-down selection without refreshing the cached list or the
        /// navigation buttons, unlike the selection-changed handler.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            base.OpenDB();
            irasAdapter = new IRASAdapter();

            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg);

                base.CloseDB();
                return;
            }

            // Keeps session EMP_NO equal to the looked-up employee, so later requests and
            // Page_Load follow the current selection.
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString(); ;
            }

            TabPanel2_DataBind();

            base.CloseDB();
        }

        /// <summary>
        /// Selection change. It refreshes the session employee, re-caches the list, rebinds the
        /// record and recomputes the navigation buttons, all on one open connection.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            base.OpenDB();
            irasAdapter = new IRASAdapter();

            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg);

                base.CloseDB();
                return;
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString(); ;
            }

            // The list is re-cached before MoveButtonDisable so that the ROWNO lookup uses the
            // current employee table.
            Employee_GetAll();
            TabPanel2_DataBind();
            MoveButtonDisable();

            base.CloseDB();
        }

        /// <summary>
        /// Switches the form into insert mode. CommandArgument "Save" makes btnSave_Click insert
        /// instead of update, and Delete is disabled until a row exists.
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            btnSave.CommandArgument = "Save";
            btnSave.Enabled = true;
            btnNew.Enabled = false;
            btnDelete.Enabled = false;

            TabPanel2_Clear();

            txtTOT_OF_FURNITURE.Text = "0.00";
            txtRESIDENCE_VALUE.Text = "0.00";

            // TabPanel2_Clear has just set the furnished type to "N", so the "N" branch is the one
            // taken here: landlord rent is editable and the annual value is disabled and set to
            // "0.00".
            if (ddlTypeofFurnished.SelectedValue == "P" || ddlTypeofFurnished.SelectedValue == "F")
            {
                txtRentPaidIncludeRental.Enabled = false;
                txtRentPaidIncludeRental.Text = "0.00";
                txtAVRentPaindbyEmployer.Enabled = true;
            }
            else if (ddlTypeofFurnished.SelectedValue == "N")
            {
                txtRentPaidIncludeRental.Enabled = true;
                txtAVRentPaindbyEmployer.Enabled = false;
                txtAVRentPaindbyEmployer.Text = "0.00";
            }
        }

        /// <summary>
        /// Recomputes the derived housing amounts from the inputs and writes them back into the
        /// text boxes. It returns false after showing a warning, and true otherwise, including when
        /// the furnished type is none of "N", "P" or "F". Blank inputs are set to "0" first so the
        /// parses below do not fail on empty text.
        /// </summary>
        protected bool CalculateRV()
        {
            double RV = 0;
            double FUR_V = 0;

            if (txtRentPaidIncludeRental.Text.Trim() == string.Empty)
                txtRentPaidIncludeRental.Text = "0";

            if (txtAVRentPaindbyEmployer.Text.Trim() == string.Empty)
                txtAVRentPaindbyEmployer.Text = "0";

            if (txtRentPaidByEmp.Text.Trim() == string.Empty)
                txtRentPaidByEmp.Text = "0";

            // "N": the residence value is landlord rent minus rent paid by the employee, truncated
            // to 2 decimals, for example 30000 - 6000 = 24000. The value is written before the
            // comparison, so 5000 against 6000 leaves -1000 in the box when the warning returns
            // false.
            if (ddlTypeofFurnished.SelectedValue == "N")//NO
            {
                if (Convert.ToDouble(txtRentPaidIncludeRental.Text) == 0)
                {
                    base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Please fill in Rent paid to landlord.");
                    return false;
                }
                else
                {
                    if (txtRentPaidIncludeRental.Text.Trim() != "" && ddlTypeofFurnished.SelectedValue == "N")
                    {
                        txtRESIDENCE_VALUE.Text = Convert.ToString(CommonAdapter.Truncate(double.Parse(txtRentPaidIncludeRental.Text.Trim()) - double.Parse(txtRentPaidByEmp.Text.Trim()), 2));
                    }

                    if (double.Parse(txtRentPaidIncludeRental.Text.Trim()) < double.Parse(txtRentPaidByEmp.Text.Trim()))
                    {
                        base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Rent paid to Landlord must more than Rent paid by Employee.");
                        return false;
                    }
                }
            }
            else if (ddlTypeofFurnished.SelectedValue == "P")
            {
                // "P": at least one of the annual value and the landlord-rent box must be
                // non-zero. Blank days and sharing counts become "0" before the formula.
                if (Convert.ToDouble(txtAVRentPaindbyEmployer.Text) == 0 && Convert.ToDouble(txtRentPaidIncludeRental.Text) == 0)
                {
                    base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Either Annual Value or Rent paid to landlord including rental of Furniture/ Fittings cannot be zero.");
                    return false;
                }

                if (txtAVRentPaindbyEmployer.Text.Trim() == string.Empty)
                    txtAVRentPaindbyEmployer.Text = "0";

                if (txtNO_OF_DAY.Text.Trim() == string.Empty)
                    txtNO_OF_DAY.Text = "0";

                if (txtNO_OF_EMP_SHARE.Text.Trim() == string.Empty)
                    txtNO_OF_EMP_SHARE.Text = "0";

                // Pro-rated amount = annual value / employees sharing * (days / hidCalendarDay),
                // truncated to 2 decimals. For example, 36000 / 2 * (183 / 366) = 9000.00. The
                // short operands are promoted to double, so the divisions are floating point.
                RV = CommonAdapter.Truncate(double.Parse(txtAVRentPaindbyEmployer.Text.Trim()) / Convert.ToInt16(txtNO_OF_EMP_SHARE.Text) * (Convert.ToDouble(txtNO_OF_DAY.Text) / Convert.ToInt16(hidCalendarDay.Value)), 2);

                txtAvPremisesForPeriodProvide.Text = RV.ToString();

                // Furniture value is 0.4 of the pro-rated amount, truncated: 9000 gives 3600.00.
                FUR_V = CommonAdapter.Truncate(RV * 0.4, 2);

                txtTOT_OF_FURNITURE.Text = FUR_V.ToString();

                // The check adds the full annual value, not the pro-rated one, to the furniture
                // value. For 36000, 3600 and employee rent 6000, it passes: taxable value 12600
                // and residence value 12600 - 6000 = 6600, both left untruncated.
                if (double.Parse(txtAVRentPaindbyEmployer.Text.Trim()) + FUR_V < double.Parse(txtRentPaidByEmp.Text.Trim()))
                {
                    base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Annual Value of Premises must more than Rent paid by Employee.");

                    return false;
                }
                else
                {
                    txtTaxableValue.Text = (RV + FUR_V).ToString();
                    txtRESIDENCE_VALUE.Text = ((RV + FUR_V) - double.Parse(txtRentPaidByEmp.Text.Trim())).ToString();

                }
            }
            else if (ddlTypeofFurnished.SelectedValue == "F")
            {
                // "F" repeats the "P" steps with a 0.5 furniture factor. The same 9000 gives
                // 4500.00, taxable value 13500 and residence value 7500 after 6000 employee rent.
                if (Convert.ToDouble(txtAVRentPaindbyEmployer.Text) == 0 && Convert.ToDouble(txtRentPaidIncludeRental.Text) == 0)
                {
                    base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Either Annual Value or Rent paid to landlord including rental of Furniture/ Fittings cannot be zero.");
                    return false;
                }

                if (txtNO_OF_DAY.Text == string.Empty)
                    txtNO_OF_DAY.Text = "0";

                if (txtNO_OF_EMP_SHARE.Text.Trim() == string.Empty)
                    txtNO_OF_EMP_SHARE.Text = "0";

                RV = CommonAdapter.Truncate(double.Parse(txtAVRentPaindbyEmployer.Text.Trim()) / Convert.ToInt16(txtNO_OF_EMP_SHARE.Text) * (Convert.ToDouble(txtNO_OF_DAY.Text) / Convert.ToInt16(hidCalendarDay.Value)), 2);

                txtAvPremisesForPeriodProvide.Text = RV.ToString();

                FUR_V = CommonAdapter.Truncate(RV * 0.5, 2);

                txtTOT_OF_FURNITURE.Text = FUR_V.ToString();

                if (double.Parse(txtAVRentPaindbyEmployer.Text.Trim()) + FUR_V < double.Parse(txtRentPaidByEmp.Text.Trim()))
                {
                    base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Annual Value of Premises must more than Rent paid by Employee.");

                    return false;
                }
                else
                {
                    txtTaxableValue.Text = (RV + FUR_V).ToString();
                    txtRESIDENCE_VALUE.Text = ((RV + FUR_V) - double.Parse(txtRentPaidByEmp.Text.Trim())).ToString();

                }
            }

            return true;
        }

        /// <summary>
        /// Shows the warnings and updated boxes. The boolean result is not used here.
        /// </summary>
        protected void btnCalculateClick(object sender, EventArgs e)
        {
            CalculateRV();
        }

        /// <summary>
        /// Strips thousands commas before conversion, so "12,600.00" (the "n2" text
        /// TabPanel2_DataBind writes) becomes 12600.00. Empty text throws FormatException and null
        /// throws in Trim, so callers must fill boxes first.
        /// </summary>
        protected decimal ConvertToDecimal(string Value)
        {
            return Convert.ToDecimal(Value.Trim().Replace(",", ""));
        }

        /// <summary>
        /// Field validation and recalculation run only when the annual value or landlord rent is
        /// above zero; otherwise the record is written with the boxes as they stand. The
        /// CommandArgument chooses update ("Edit") or insert ("Save"), and all database writes
        /// share one transaction opened further down.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            bool InsertAmendmentCheck = false;
            // Row that TabPanel2_DataBind stored when the record was loaded. The Edit branch
            // compares its ID with hfID before updating.
            DataRow dr_old_object = Session["old_object"] != null ? (DataRow)Session["old_object"] : null;
            if(txtAVRentPaindbyEmployer.Text.Trim() == string.Empty)
                txtAVRentPaindbyEmployer.Text = "0";

            if (txtRentPaidIncludeRental.Text.Trim() == string.Empty)
                txtRentPaidIncludeRental.Text = "0";

            // Company code used for the adapter calls and audit descriptions. In multi-company
            // mode it is the label set in Page_Load.
            string sCompanyCode = PayrollSession.sCompanyCode;
            if (PayrollSession.IsMcoVersion == "1")
                sCompanyCode = lblSelectedCompany.Text;

            if (ConvertToDecimal(txtAVRentPaindbyEmployer.Text) > 0 || Convert.ToDouble(txtRentPaidIncludeRental.Text) > 0)
            {
                // The address passes when at least one of the first two lines has text.
                if (txtADDR1.Text == "" && txtADDR2.Text == "")
                {
                    base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Address should not be empty.");
                    return;
                }

                if (txtOCCP_FROM.Text == "" || txtOCCP_TO.Text == "")
                {
                    base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "From Date / To Date must not be blank.");
                    return;
                }

                // Only the From date's year is compared with Year here. The To date is bounded by
                // the From-before-To check below.
                if (!(DateTime.Parse(txtOCCP_FROM.Text).Year == Convert.ToInt16(Year)))
                {
                    base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Occupation from, Occupation To ,<br> must be same basic year.");
                    return;
                }

                if (Convert.ToDateTime(txtOCCP_FROM.Text) > Convert.ToDateTime(txtOCCP_TO.Text))
                {
                    base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "From Date cannot be greater than To Date.");
                    return;
                }

                // A blank count and a count of 0 get the same message. Non-numeric text throws in
                // Convert.ToInt16.
                if (txtNO_OF_EMP_SHARE.Text == string.Empty)
                {
                    base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Number of employee sharing the Quarter cannot be blank or zero.");
                    return;
                }
                else
                {
                    if (txtNO_OF_EMP_SHARE.Text != string.Empty)
                    {
                        if (Convert.ToInt16(txtNO_OF_EMP_SHARE.Text) == 0)
                        {
                            base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Number of employee sharing the Quarter cannot be blank or zero.");
                            return;
                        }
                    }
                }

                // Only blank text is rejected, so a furniture total of "0" passes this check.
                if (txtTOT_OF_FURNITURE.Text == string.Empty)
                {
                    base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Total Value of Furniture cannot be zero. Please re-calculate the amount.");
                    return;
                }

                // Recalculating overwrites the computed fields from the inputs. Ticking Overwrite
                // keeps hand-entered values instead. A warning inside CalculateRV stops the save.
                if (!chkOverwrite.Checked)
                {
                    if (!CalculateRV())
                        return;
                }

            }

            // Replaces the loginToken.Year value from Page_Load with the period's year, so YEAR
            // matches the key TabPanel2_DataBind queried.
            sPeriod = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
            Year = sPeriod.Substring(0, 4).Trim();

            // Keys are column names. The same dictionary serves the update and the insert, and the
            // insert branch adds its fixed default columns later.
            Dictionary<string, object> UpdateField = new Dictionary<string, object>();
            UpdateField.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
            UpdateField.Add("YEAR", Year);
            // AddType is the address type chosen on this page.
            UpdateField.Add("REC_ID", AddType);
            UpdateField.Add("ADDR1", txtADDR1.Text.Trim());
            UpdateField.Add("ADDR2", txtADDR2.Text.Trim());
            UpdateField.Add("ADDR3", txtADDR3.Text.Trim());
            UpdateField.Add("CAMERA", ConvertToDecimal(txtCAMERA.Text));
            UpdateField.Add("DRIVER", ConvertToDecimal(txtDRIVER.Text));
            UpdateField.Add("GOLFBAG", ConvertToDecimal(txtGOLFBAG.Text));
            // int.Parse needs whole-number text. The date handlers write whole day counts from
            // TotalDays.
            UpdateField.Add("NO_OF_DAY", int.Parse(txtNO_OF_DAY.Text.Trim()));
            // Both dates are stored, or both are stored as database nulls when either box is
            // blank.
            if (txtOCCP_FROM.Text != "" && txtOCCP_TO.Text != "")
            {
                UpdateField.Add("OCCP_FROM", DateTime.Parse(txtOCCP_FROM.Text.Trim()));
                UpdateField.Add("OCCP_TO", DateTime.Parse(txtOCCP_TO.Text.Trim()));
            }
            else
            {
                UpdateField.Add("OCCP_FROM", DBNull.Value);
                UpdateField.Add("OCCP_TO", DBNull.Value);
            }
            UpdateField.Add("PAGER", ConvertToDecimal(txtPAGER.Text.Trim()));
            UpdateField.Add("POSTAL", txtPOSTAL.Text.Trim());
            UpdateField.Add("PUBLICUTILITIES", ConvertToDecimal(txtPUBLICUTILITIES.Text.Trim()));
            UpdateField.Add("RESIDENCE_VALUE", ConvertToDecimal(txtRESIDENCE_VALUE.Text.Trim()));
            UpdateField.Add("SERVANT", ConvertToDecimal(txtSERVANT.Text.Trim()));
            UpdateField.Add("SUITCASE", ConvertToDecimal(txtSUITCASE.Text.Trim()));
            UpdateField.Add("TEL", ConvertToDecimal(txtTEL.Text.Trim()));
            UpdateField.Add("UPKEEP", ConvertToDecimal(txtUPKEEP.Text.Trim()));
            // Column mapping to keep when editing: AV_RENT_EMPLOYER takes the pro-rated box and
            // VALUE_OF_FURNITURE takes the annual-value box. TabPanel2_DataBind reads them back
            // into the same boxes.
            UpdateField.Add("AV_RENT_EMPLOYEE", ConvertToDecimal(txtRentPaidByEmp.Text));
            UpdateField.Add("AV_RENT_EMPLOYER", ConvertToDecimal(txtAvPremisesForPeriodProvide.Text));
            UpdateField.Add("VALUE_OF_FURNITURE", ConvertToDecimal(txtAVRentPaindbyEmployer.Text));
            UpdateField.Add("NO_OF_EMP_SHARE", int.Parse(txtNO_OF_EMP_SHARE.Text.Trim()));
            UpdateField.Add("FURNITURE_VALUE", ConvertToDecimal(txtTOT_OF_FURNITURE.Text.Trim()));
            UpdateField.Add("FURNITURE_RENT", ConvertToDecimal(txtRentPaidIncludeRental.Text.Trim()));
            UpdateField.Add("FURNITURE_INDICATOR", ddlTypeofFurnished.SelectedValue);
            UpdateField.Add("OVERWRITE", chkOverwrite.Checked ? "T" : "F");
            UpdateField.Add("BATCH_IND", SESSION_BATCH);
            // Resolves to the same company as sCompanyCode above.
            UpdateField.Add("COMPANYCODE", PayrollSession.IsMcoVersion == "1" ? lblSelectedCompany.Text : PayrollSession.sCompanyCode);

            base.OpenDB();
            // The transaction starts here. Failures below show the adapter message and close the
            // connection, and success reaches the commit after all branches.
            DbConn.TransBegin();
            irasAdapter = new IRASAdapter();
            AuditAdapter auditAdapter = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, ddlEmployee.SelectedValue.Trim());

            // Edit mode updates the existing IRDX8A row by its ID and audits the change.
            if (btnSave.CommandArgument == "Edit")
            {
                // Refuses the update when no row was loaded into session or the session row is not
                // the record whose ID the form carries in hfID.
                if (dr_old_object == null || dr_old_object["ID"].ToString() != hfID.Value)
                {
                    base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "Record not found. Please reload the record.");
                    DbConn.TransRollback();
                    base.CloseDB();
                    return;
                }

                Dictionary<string, object> ParamList = new Dictionary<string, object>();
                // The update is keyed by the loaded row's ID alone.
                ParamList.Add("ID", Convert.ToInt32(dr_old_object["ID"]));

                if (!irasAdapter.UpdateTable(ref DbConn, true, "IRDX8A", UpdateField, ParamList, sCompanyCode, item.sYear, ddlEmployee.SelectedValue, ""))
                {
                    base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg);
                    base.CloseDB();
                    return;
                }

                //Audit Trail
                Audit audit_IRDX8A = new Audit();
                audit_IRDX8A.Description = sCompanyCode.Trim() + " - YEAR : " + item.sYear;
                audit_IRDX8A.Operation = "UPDATE";
                audit_IRDX8A.Otherdesciption = "Update Housing Tab - " + SESSION_BATCH;
                audit_IRDX8A.TableName = "IRDX8A";
                // The audit receives the new field values with the loaded row as the previous
                // state.
                InsertAuditTrail(UpdateField, audit_IRDX8A, auditAdapter, dr_old_object);

                // For amendment batch "A", the edit path only updates an existing IR8A_ADJ row and
                // never inserts one.
                if (SESSION_BATCH == "A")
                {
                    bool blnHasRecord = false;
                    EMSGlobal DB_EMSGlobal = new EMSGlobal();
                    // Looks for an IR8A_ADJ row with EMPCODE = selected employee, IRYEAR = Year,
                    // TYPE "C" and BATCH_IND "A". The matching row is then read from data set
                    // table "sTempCheckThreeCol", so this call must come before that read.
                    DB_EMSGlobal.CheckHasRecord(ref DbConn, true, ref blnHasRecord, "IR8A_ADJ", "EMPCODE", "IRYEAR", "TYPE", "BATCH_IND",
                                                 ddlEmployee.SelectedValue, Year, "C", "A");

                    if (blnHasRecord)
                    {
                        string sError = "";
                        IRAS_REPORT IR = new IRAS_REPORT();
                        //Payroll Appendix
                        item.AppendixEmployee = EMP_NO;
                        item.sBatchIndicator = "A";

                        // GetAppendixParameter fills data set table "dt_APPENDIX8A". Column "AG"
                        // of its first row becomes VALUEINKIND, which stays 0 when the table is
                        // absent or empty.
                        if (!IR.GetAppendixParameter(ref DbConn, true, item, ref sError))
                        {
                            base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, sError);
                            DbConn.TransRollback();
                            base.CloseDB();
                            return;
                        }

                        decimal valueInKindAppendix = 0;
                        DataTable dt = DbConn.dbDataSet.Tables["dt_APPENDIX8A"];
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            valueInKindAppendix = Convert.ToDecimal(dt.Rows[0]["AG"]);
                        }

                        DataRow drAmendOld = DbConn.dbDataSet.Tables["sTempCheckThreeCol"].Rows[0];
                        string sAmendID = drAmendOld["ID"].ToString();


                        Dictionary<string, object> UpdateFields = new Dictionary<string, object>();
                        UpdateFields.Add("VALUEINKIND", valueInKindAppendix);

                        Dictionary<string, object> ParamLists = new Dictionary<string, object>();
                        ParamLists.Add("ID", sAmendID);

                        // Updates only VALUEINKIND on the adjustment row found by the check above,
                        // keyed by its ID.
                        if (!irasAdapter.UpdateTable(ref DbConn, true, "IR8A_ADJ", UpdateFields, ParamLists, "", "", "", ""))
                        {
                            base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg);
                            DbConn.TransRollback();
                            base.CloseDB();
                            return;
                        }

                        //Audit Trail
                        Audit auditParams = new Audit();
                        auditParams.Description = sCompanyCode.Trim() + " - YEAR : " + item.sYear;
                        auditParams.Operation = "UPDATE";
                        auditParams.Otherdesciption = "Housing Tab - Update Value In Kind";
                        auditParams.TableName = "IR8A_ADJ";
                        // The audit compares against the previous adjustment row.
                        InsertAuditTrail(UpdateFields, auditParams, auditAdapter, drAmendOld);
                    }
                }
            }
            else if (btnSave.CommandArgument == "Save")
            {
                // Insert-only columns with fixed defaults. They are absent from updates, so
                // editing never changes them.
                UpdateField.Add("ID_TYPE", "F");
                UpdateField.Add("QHQ_STATUS", "");
                UpdateField.Add("GRATUITY_REMARK", "NA");
                UpdateField.Add("DETAIL_SHARE", "NA");
                UpdateField.Add("BENEFIT_REMARK", "NA");
                UpdateField.Add("LUMPSUM_DESC1", "NA");
                UpdateField.Add("LUMPSUM_DESC2", "NA");
                UpdateField.Add("TAX_REMARK", "NA");
                UpdateField.Add("INCOME_TAX", "N");
                //Add BONUS DECLARED from 1998 BONUS
                DataTable dtBonusDeclared = new DataTable();
                // When the bonus-date lookup itself fails, no 1998_BONUS_DECLARED key is added at
                // all. When it succeeds, the column gets the date or a database null.
                if (irasAdapter.GetBonusDeclaredDate(ref DbConn, true, item, ref dtBonusDeclared))
                {
                    if (dtBonusDeclared != null && dtBonusDeclared.Rows.Count > 0 && dtBonusDeclared.Rows[0]["1998_BONUS_DECLARED"].ToString() != string.Empty)
                        UpdateField.Add("1998_BONUS_DECLARED", Convert.ToDateTime(dtBonusDeclared.Rows[0]["1998_BONUS_DECLARED"]));
                    else
                        UpdateField.Add("1998_BONUS_DECLARED", DBNull.Value);
                }

                // Inserts the record with the batch indicator. A failure rolls back the
                // transaction and stops.
                if (!irasAdapter.InsertTable(ref DbConn, true, "IRDX8A", UpdateField, sCompanyCode, item.sYear, ddlEmployee.SelectedValue, SESSION_BATCH))
                {
                    base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg);
                    DbConn.TransRollback();
                    base.CloseDB();
                    return;
                }

                //Audit Trail
                string[] sSelectedFieldHousing = { "ADDR1", "ADDR2", "ADDR3", "CAMERA", "DRIVER", "GOLFBAG", "NO_OF_DAY", "OCCP_FROM",
                                        "OCCP_TO","PAGER","POSTAL","PUBLICUTILITIES","RESIDENCE_VALUE","SERVANT","SUITCASE","TEL","UPKEEP",
                                        "AV_RENT_EMPLOYEE","AV_RENT_EMPLOYER","VALUE_OF_FURNITURE","NO_OF_EMP_SHARE","FURNITURE_VALUE","FURNITURE_RENT",
                                        "FURNITURE_INDICATOR","OVERWRITE"};

                Dictionary<string, string> dicDefaultValueHousing = new Dictionary<string, string>
                {
                    {"FURNITURE_INDICATOR", "N"},
                    {"OVERWRITE", "F"}
                };

                Dictionary<string, object> ParamListsAuditHousing = GetAuditParameter(UpdateField, sSelectedFieldHousing, dicDefaultValueHousing);

                Audit auditParamsAuditHousing = new Audit();
                auditParamsAuditHousing.Description = sCompanyCode.Trim() + " - YEAR : " + item.sYear;
                auditParamsAuditHousing.Operation = "INSERT";
                auditParamsAuditHousing.Otherdesciption = "Insert Housing Tab - " + SESSION_BATCH;
                auditParamsAuditHousing.TableName = "IRDX8A";

                InsertAuditTrail(ParamListsAuditHousing, auditParamsAuditHousing, auditAdapter, null);

                // In Save mode, batch "A" inserts an IR8A_ADJ row when none exists and updates it
                // otherwise. Only the insert sets InsertAmendmentCheck, which changes the success
                // message.
                if (SESSION_BATCH == "A")
                {
                    bool blnHasRecord = false;
                    string sError = "";
                    EMSGlobal DB_EMSGlobal = new EMSGlobal();
                    IRAS_REPORT IR = new IRAS_REPORT();

                    //Payroll Appendix
                    item.AppendixEmployee = ddlEmployee.SelectedValue.Trim();
                    item.sBatchIndicator = "A";

                    if (!IR.GetAppendixParameter(ref DbConn, true, item, ref sError))
                    {
                        base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, sError);
                        DbConn.TransRollback();
                        base.CloseDB();
                        return;
                    }

                    decimal valueInKindAppendix = 0;
                    // The appendix table reuses this variable.
                    dtBonusDeclared = DbConn.dbDataSet.Tables["dt_APPENDIX8A"];
                    if (dtBonusDeclared != null && dtBonusDeclared.Rows.Count > 0)
                    {
                        valueInKindAppendix = Convert.ToDecimal(dtBonusDeclared.Rows[0]["AG"]);
                    }
                    // Here the appendix value is read before the existence check. The else branch
                    // depends on this call having filled "sTempCheckThreeCol".
                    DB_EMSGlobal.CheckHasRecord(ref DbConn, true, ref blnHasRecord, "IR8A_ADJ", "EMPCODE", "IRYEAR", "TYPE", "BATCH_IND",
                                                 ddlEmployee.SelectedValue, Year, "C", "A");

                    if (!blnHasRecord)
                    {
                        Dictionary<string, object> UpdateFields = new Dictionary<string, object>();
                        UpdateFields.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                        UpdateFields.Add("IRYEAR", Year);
                        UpdateFields.Add("TYPE", "C");
                        UpdateFields.Add("BATCH_IND", "A");
                        
                        UpdateFields.Add("VALUEINKIND", valueInKindAppendix);

                        if (PayrollSession.IsMcoVersion == "1")
                            UpdateFields.Add("COMPANYCODE", lblSelectedCompany.Text);
                        else
                            UpdateFields.Add("COMPANYCODE", PayrollSession.sCompanyCode);
                        // The new adjustment row carries the employee, IRYEAR, TYPE "C", BATCH_IND
                        // "A", the appendix value and the same company as sCompanyCode.
                        if (!irasAdapter.InsertTable(ref DbConn, true, "IR8A_ADJ", UpdateFields, sCompanyCode, item.sYear, ddlEmployee.SelectedValue, SESSION_BATCH))
                        {
                            base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg);
                            DbConn.TransRollback();
                            base.CloseDB();
                            return;
                        }

                        InsertAmendmentCheck = true;

                        // Audit Trail
                        string[] sSelectedField = { "TYPE", "BATCH_IND", "VALUEINKIND" };

                        Dictionary<string, object> ParamListsAudit = GetAuditParameter(UpdateFields, sSelectedField,null);

                        Audit auditParams = new Audit();
                        auditParams.Description = sCompanyCode.Trim() + " - YEAR : " + item.sYear;
                        auditParams.Operation = "INSERT";
                        auditParams.Otherdesciption = "Housing Tab - Generate Adjustment Amendment Record";
                        auditParams.TableName = "IR8A_ADJ";
                        InsertAuditTrail(ParamListsAudit, auditParams, auditAdapter, null);
                    }
                    else 
                    {
                        DataRow drAmendOld = DbConn.dbDataSet.Tables["sTempCheckThreeCol"].Rows[0];
                        string sAmendID = drAmendOld["ID"].ToString();

                        Dictionary<string, object> UpdateFields = new Dictionary<string, object>();
                        UpdateFields.Add("VALUEINKIND", valueInKindAppendix);

                        Dictionary<string, object> ParamLists = new Dictionary<string, object>();
                        ParamLists.Add("ID", sAmendID);
                        if (!irasAdapter.UpdateTable(ref DbConn, true, "IR8A_ADJ", UpdateFields, ParamLists, sCompanyCode, item.sYear, ddlEmployee.SelectedValue, ""))
                        {
                            base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg);
                            DbConn.TransRollback();
                            base.CloseDB();
                            return;
                        }

                        //Audit Trail
                        Audit auditParams = new Audit();
                        auditParams.Description = sCompanyCode.Trim() + " - YEAR : " + item.sYear;
                        auditParams.Operation = "UPDATE";
                        auditParams.Otherdesciption = "Housing Tab - Update Value In Kind";
                        auditParams.TableName = "IR8A_ADJ";
                        InsertAuditTrail(UpdateFields, auditParams, auditAdapter, drAmendOld);
                    }
                    
                }

                // Points all three session keys at the saved employee. Page_Load gives
                // "add_new_emp_no" precedence, so later loads reselect this employee and set
                // IsAddNew.
                Session["IRAS.EMP_NO"] = ddlEmployee.SelectedValue;
                Session["IRAS.EDIT_EMP_NO"] = ddlEmployee.SelectedValue;
                Session["add_new_emp_no"] = ddlEmployee.SelectedValue;
            }

            // Commits every write made in this handler together.
            DbConn.TransCommit();

            // Rebinding refreshes session "old_object" and hfID with the saved row, so the next
            // save in "Edit" mode passes the ID guard.
            TabPanel2_DataBind();
            if (((EPayrollBasePage)this.Page).IsValid)
            {
                if (InsertAmendmentCheck)
                    base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Info, "Save Successfully.<br>System will auto generate IR8A Amendment.");
                else
                    base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Info, EPayrollBasePage.MsgBoxMessageType.Save);
            }

            base.CloseDB();

            // After any successful save the form is back in update mode with Delete available.
            btnSave.CommandArgument = "Edit";
            btnNew.Enabled = false;
            btnDelete.Enabled = true;
        }

        /// <summary>
        /// Deletes the IRDX8A row for the employee, Year, address type and batch, then every
        /// IR8AREC row for that employee and Year, inside one transaction. The audit is written and
        /// the transaction committed only when both deletes succeed.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            sPeriod = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
            Year = sPeriod.Substring(0, 4).Trim();

            string sCompanyCode = PayrollSession.sCompanyCode;
            if (PayrollSession.IsMcoVersion == "1")
                sCompanyCode = lblSelectedCompany.Text;

            Dictionary<string, object> Param = new Dictionary<string, object>();
            Param.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
            Param.Add("YEAR", Year);
            // Radio "1" maps to REC_ID "O" and anything else to "P", the same mapping
            // rdoIrasAddress_CheckedChanged uses for AddType.
            if (rdoIrasAddress.SelectedValue == "1")
            {
                Param.Add("REC_ID", "O");
            }
            else
            {
                Param.Add("REC_ID", "P");
            }
            Param.Add("BATCH_IND", SESSION_BATCH);

            base.OpenDB();
            DbConn.TransBegin();

            irasAdapter = new IRASAdapter();
            AuditAdapter auditAdapter = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, ddlEmployee.SelectedValue.Trim());

            if (!irasAdapter.IRDX8A_Delete(ref DbConn, Param, true))
            {
                base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg);
                DbConn.TransRollback();
                base.CloseDB();
            }
            else
            {
                // The second delete is keyed only by employee and year, with no record type or
                // batch.
                Param = new Dictionary<string, object>();
                Param.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                Param.Add("YEAR", Year);

                if (!irasAdapter.IR8AREC_Delete(ref DbConn, Param, true))
                {
                    base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg);
                    DbConn.TransRollback();
                    base.CloseDB();
                }
                else
                {
                    Audit audit_Delete = new Audit();
                    audit_Delete.NewValue = "";
                    audit_Delete.Description = sCompanyCode.Trim() + " - YEAR : " + Year;
                    audit_Delete.Operation = "DELETE";
                    audit_Delete.Otherdesciption = "Delete Housing Tab - " + SESSION_BATCH;
                    audit_Delete.TableName = "IRDX8A,IR8AREC";
                    // This audit carries no field values and records both tables in TableName.
                    InsertAuditTrail(audit_Delete, auditAdapter);

                    DbConn.TransCommit();
                    // Rebinding after the deletes finds no row, so the form is cleared and New is
                    // enabled.
                    TabPanel2_DataBind();

                    base.CloseDB();
                    if (((EPayrollBasePage)this.Page).IsValid)
                        base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Info, EPayrollBasePage.MsgBoxMessageType.Delete);
                }
            }
        }

        /// <summary>
        /// Discards unsaved edits by reloading the stored record, then pins session EMP_NO to the
        /// current selection.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            base.OpenDB();
            TabPanel2_DataBind();
            base.CloseDB();
            Session["IRAS.EMP_NO"] = ddlEmployee.SelectedValue;
        }

        protected void btnImport_Click(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Occupation From changed. It rejects dates whose year is later than Year, then sets the
        /// day count inclusively: 1 Jan to 30 Jun 2023 is 180 days apart, giving 181. While the To
        /// box is blank, the count is written as "0".
        /// </summary>
        protected void txtOCCP_FROM_TextChange(object sender, EventArgs e)
        {
            if (txtOCCP_FROM.Text == "")
                return;

            if (txtOCCP_FROM.Text != string.Empty)
            {
                if (DateTime.Parse(txtOCCP_FROM.Text).Year > Convert.ToInt16(Year))
                {
                    base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Occupation From must be same as basic year.");
                    return;
                }
            }

            if (txtOCCP_TO.Text != string.Empty)
            {
                if (DateTime.Parse(txtOCCP_TO.Text).Year > Convert.ToInt16(Year))
                {
                    base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Occupation From must be same as basic year.");
                    return;
                }
            }

            double days = 0;
            if (!string.IsNullOrEmpty(txtOCCP_FROM.Text) && !string.IsNullOrEmpty(txtOCCP_TO.Text))
            {
                if (Convert.ToDateTime(txtOCCP_FROM.Text) > Convert.ToDateTime(txtOCCP_TO.Text))
                {
                    base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "From Date cannot be greater than To Date.");
                    return;
                }

                TimeSpan ts = new TimeSpan();
                ts = Convert.ToDateTime(txtOCCP_TO.Text).Subtract(Convert.ToDateTime(txtOCCP_FROM.Text));
                days = ts.TotalDays + 1;
            }

            txtNO_OF_DAY.Text = days.ToString();
        }

        /// <summary>
        /// Occupation To changed. It runs the same year checks and the same inclusive day count as
        /// the From handler. An empty To box returns without touching the day count.
        /// </summary>
        protected void txtOCCP_TO_FROM_TextChange(object sender, EventArgs e)
        {
            if (txtOCCP_TO.Text == "")
                return;

            if (txtOCCP_TO.Text != "" && txtOCCP_FROM.Text == "")
            {
                base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Occupation From can not be empty.");
                return;
            }
            else if (txtOCCP_FROM.Text != "" && txtOCCP_TO.Text == "")
            {
                base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Occupation To can not be empty.");
                return;
            }

            // Only years later than Year are rejected here. Earlier years pass these handlers but
            // fail the save check on the From date.
            if (DateTime.Parse(txtOCCP_TO.Text).Year > Convert.ToInt16(Year))
            {
                base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Occupation To must be same as basics year.");
                return;
            }
            else if (DateTime.Parse(txtOCCP_FROM.Text).Year > Convert.ToInt16(Year))
            {
                base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Occupation From must be same as basics year.");
                return;
            }

            double days = 0;
            if (!string.IsNullOrEmpty(txtOCCP_FROM.Text) && !string.IsNullOrEmpty(txtOCCP_TO.Text))
            {
                if (Convert.ToDateTime(txtOCCP_FROM.Text) > Convert.ToDateTime(txtOCCP_TO.Text))
                {
                    base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "From Date cannot be greater than To Date.");
                    return;
                }

                TimeSpan ts = new TimeSpan();
                ts = Convert.ToDateTime(txtOCCP_TO.Text).Subtract(Convert.ToDateTime(txtOCCP_FROM.Text));
                days = ts.TotalDays + 1;
            }


            txtNO_OF_DAY.Text = days.ToString();
        }

        /// <summary>
        /// Ticking fills the address from the employee master. The occupation dates are filled only
        /// when both are blank: To is the termination date when its year is after 1900, otherwise
        /// item.dToDate, and From is item.dFromDate. A termination on 15 Mar 2023 gives 1 Jan to 15
        /// Mar, which is 73 days apart plus one, so 74 days.
        /// </summary>
        protected void chkIsAddress_CheckedChanged(object sender, EventArgs e)
        {
            double TotalDays = 0;

            if (chkIsAddress.Checked)
            {
                DataTable dtAddress = new DataTable();

                irasAdapter = new IRASAdapter();

                base.OpenDB();
                bool blnCheck = irasAdapter.GetAddressByEmpNo(ref DbConn, ref dtAddress, ddlEmployee.SelectedValue);
                // On a failed lookup the message comes from DbConn, not the adapter, and the
                // connection is closed before returning.
                if (!blnCheck)
                {
                    base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                    base.CloseDB();
                    return;
                }

                if (dtAddress != null && dtAddress.Rows.Count > 0)
                {
                    DataRow dr = dtAddress.Rows[0];

                    txtADDR1.Text = dr["ADDR1"].ToString().Trim();
                    txtADDR2.Text = dr["ADDR2"].ToString().Trim();
                    txtADDR3.Text = dr["ADDR3"].ToString().Trim();
                    txtPOSTAL.Text = dr["POSTAL_CODE"].ToString().Trim();

                    string TermDate = dr["TERMINATION_DATE"].ToString().Trim();

                    if (txtOCCP_FROM.Text == string.Empty && txtOCCP_TO.Text == string.Empty)
                    {
                        // A termination date in or before 1900 is treated the same as no date, so
                        // the period runs to the end date Page_Load computed.
                        if (TermDate != string.Empty && Convert.ToDateTime(TermDate).Year > 1900)
                            txtOCCP_TO.Text = Convert.ToDateTime(TermDate).ToShortDateString();
                        else
                            txtOCCP_TO.Text = item.dToDate.ToShortDateString();

                        txtOCCP_FROM.Text = item.dFromDate.ToShortDateString();
                        TimeSpan ts = new TimeSpan();
                        ts = Convert.ToDateTime(txtOCCP_TO.Text).Subtract(Convert.ToDateTime(txtOCCP_FROM.Text));
                        TotalDays = ts.TotalDays + 1;

                        txtNO_OF_DAY.Text = TotalDays.ToString();
                    }
                }

                base.CloseDB();
            }
            else
            {
                // Unticking clears only the address lines and postal code. The dates and day count
                // stay.
                txtADDR1.Text = "";
                txtADDR2.Text = "";
                txtADDR3.Text = "";
                txtPOSTAL.Text = "";
            }
           
        }

        /// <summary>
        /// Kept in this page's view state, so one user's address type choice affects only that
        /// user's page.
        /// </summary>
        private string AddType
        {
            // Returns an empty string until something sets it. First load sets it to "O", and
            // TabPanel2_DataBind passes it to the query as the record type.
            get { return (string)ViewState["AddType"] ?? ""; }
            set { ViewState["AddType"] = value; }
        }

        /// <summary>
        /// Opens the connection for the bind below and closes it afterwards.
        /// </summary>
        protected void rdoIrasAddress_CheckedChanged(object sender, EventArgs e)
        {
            base.OpenDB();

            // Radio "1" selects record type "O" and any other choice "P". The bind below then
            // loads the record of that type.
            if (rdoIrasAddress.SelectedValue == "1")
            {
                AddType = "O";
            }
            else
                AddType = "P";

            TabPanel2_DataBind();
            base.CloseDB();
        }

        /// <summary>
        /// A change of furnished type zeroes the derived totals and enables the input that the new
        /// type uses: the annual value for "P" and "F", landlord rent for "N". The disabled box is
        /// set to "0.00" so its old amount is not saved with the record.
        /// </summary>
        protected void ddlTypeFurnish_CheckedChanged(object sender, EventArgs e)
        {
            txtTOT_OF_FURNITURE.Text = "0.00";
            txtRESIDENCE_VALUE.Text = "0.00";

            if (ddlTypeofFurnished.SelectedValue == "P" || ddlTypeofFurnished.SelectedValue == "F")
            {
                txtRentPaidIncludeRental.Enabled = false;
                txtRentPaidIncludeRental.Text = "0.00";
                txtAVRentPaindbyEmployer.Enabled = true;
            }
            else if (ddlTypeofFurnished.SelectedValue == "N")
            {
                txtRentPaidIncludeRental.Enabled = true;
                txtAVRentPaindbyEmployer.Enabled = false;
                txtAVRentPaindbyEmployer.Text = "0.00";
            }
        }

        /// <summary>
        /// Fills the drop-down from the view-state cache when present, and otherwise from
        /// GetAllEmployee. With number "E01" the default text is "E01 [NAME]", sequence "1" gives
        /// "NAME [E01]" and sequence "2" the name alone. Text is upper-cased unless
        /// IsNotAutoUpperCase is "1", and the value is always the trimmed EMP_NO.
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            DataTable dtData = new DataTable();
           
            ddlEmployee.Items.Clear();
            CommonAdapter dbCommon = new CommonAdapter();

            if (ViewState["TempEmployee"] == null)
            {
                if (!dbCommon.GetAllEmployee(ref DbConn, false, item, ref dtData))
                {
                    base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }

            }
            else
            {
                dtData = (DataTable)ViewState["TempEmployee"];
            }
                
            

            if (dtData != null && dtData.Rows.Count > 0)
            {
                string DisplayEmployeeName = string.Empty;

                foreach (DataRow dr in dtData.Rows)
                {
                    if (PayrollSession.EmployeeDisplaySequence == "1")
                        DisplayEmployeeName = dr["EMP_NAME"].ToString().Trim() + " [" + dr["EMP_NO"].ToString().Trim() + "]";
                    else if (PayrollSession.EmployeeDisplaySequence == "2")
                        DisplayEmployeeName = dr["EMP_NAME"].ToString().Trim();
                    else
                        DisplayEmployeeName = dr["EMP_NO"].ToString().Trim() + " [" + dr["EMP_NAME"].ToString().Trim() + "]";

                    string s = dr["EMP_NO"].ToString().Trim();
                    if (PayrollSession.IsNotAutoUpperCase != "1")
                    {
                        DisplayEmployeeName = DisplayEmployeeName.ToUpper();
                    }

                    ddlEmployee.Items.Add(new ListItem(DisplayEmployeeName, dr["EMP_NO"].ToString().Trim()));
                }
            }
        }

        /// <summary>
        /// Appendix mode uses the IR21 employee query and normal mode the general one. The result
        /// is cached in view state with EMP_NO as primary key, and Paginate and MoveButtonDisable
        /// select on its EMP_NO and ROWNO columns. On error it returns before caching, leaving any
        /// earlier cache in place.
        /// </summary>
        private void Employee_GetAll()
        {
            CommonAdapter commonAdapter = new CommonAdapter();
            DataTable dtData = new DataTable();

            if (IsIr21Appendix == "1") 
            {
                if (!commonAdapter.GetAllEmployee_IR21(ref DbConn, false, item, ref dtData))
                {
                    base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }
            }
            else
            {
                if (!commonAdapter.GetAllEmployee(ref DbConn, false, item, ref dtData))
                {
                    base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }
            }

            // Setting the primary key throws if the query returns duplicate EMP_NO values.
            DataColumn[] keys = new DataColumn[1];
            keys[0] = dtData.Columns["EMP_NO"];
            dtData.PrimaryKey = keys;

            ViewState["TempEmployee"] = dtData;

        }

        /// <summary>
        /// Loads the IRDX8A row for the selected employee, Year, AddType, batch and company into
        /// the form, and the caller must already have opened the connection. A found row is stored
        /// in session "old_object" with its ID in hfID and the buttons are set for editing. No row
        /// clears the form and enables New.
        /// </summary>
        private void TabPanel2_DataBind()
        {
            try
            {
                irasAdapter = new IRASAdapter();

                sPeriod = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
                Year = sPeriod.Substring(0, 4).Trim();

                if (!irasAdapter.IRDX8A_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), Year, "", "", AddType, SESSION_BATCH, item.sCompanyCode))
                {
                    // On query failure this method closes the connection itself before returning.
                    base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg);
                    base.CloseDB();
                    return;
                }

                DataRow dr = null;

                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    dr = DbConn.dbDataSet.Tables["Temp"].Rows[0];
                    Session["old_object"] = (DataRow)dr;

                    hfID.Value = dr["ID"].ToString();
                    txtADDR1.Text = dr["ADDR1"].ToString().Trim();
                    txtADDR2.Text = dr["ADDR2"].ToString().Trim();
                    txtADDR3.Text = dr["ADDR3"].ToString().Trim();

                    // The address checkbox mirrors whether either of the first two address lines
                    // has text.
                    if (txtADDR1.Text == string.Empty && txtADDR2.Text == string.Empty)
                    {
                        chkIsAddress.Checked = false;
                    }
                    else
                    {
                        chkIsAddress.Checked = true;
                    }

                    // Blank numeric columns show as "0" so that ConvertToDecimal and int.Parse in
                    // save do not fail on empty text.
                    txtCAMERA.Text = dr["CAMERA"].ToString().Trim() != string.Empty ? dr["CAMERA"].ToString().Trim() : "0";
                    txtDRIVER.Text = dr["DRIVER"].ToString().Trim() != string.Empty ? dr["DRIVER"].ToString().Trim() : "0";
                    txtGOLFBAG.Text = dr["GOLFBAG"].ToString().Trim() != string.Empty ? dr["GOLFBAG"].ToString().Trim() : "0";
                    txtNO_OF_DAY.Text = dr["NO_OF_DAY"].ToString().Trim() != string.Empty ? dr["NO_OF_DAY"].ToString().Trim() : "0";
                    txtOCCP_FROM.Text = dr["OCCP_FROM"].ToString().Trim() != string.Empty ? DateTime.Parse(dr["OCCP_FROM"].ToString().Trim()).ToShortDateString() : "";
                    txtOCCP_TO.Text = dr["OCCP_TO"].ToString().Trim() != string.Empty ? DateTime.Parse(dr["OCCP_TO"].ToString().Trim()).ToShortDateString() : "";
                    txtPAGER.Text = dr["PAGER"].ToString().Trim() != string.Empty ? dr["PAGER"].ToString().Trim() : "0";
                    txtPOSTAL.Text = dr["POSTAL"].ToString().Trim();
                    txtPUBLICUTILITIES.Text = dr["PUBLICUTILITIES"].ToString().Trim() != string.Empty ? dr["PUBLICUTILITIES"].ToString().Trim() : "0";
                    // Formatted with "n2", which can add thousands separators, such as
                    // "12,600.00". ConvertToDecimal strips them again on save.
                    txtRESIDENCE_VALUE.Text = dr["RESIDENCE_VALUE"].ToString().Trim() != string.Empty ? Convert.ToDouble(dr["RESIDENCE_VALUE"]).ToString("n2").Trim() : "0";
                    txtSERVANT.Text = dr["SERVANT"].ToString().Trim() != string.Empty ? dr["SERVANT"].ToString().Trim() : "0";
                    txtSUITCASE.Text = dr["SUITCASE"].ToString().Trim() != string.Empty ? dr["SUITCASE"].ToString().Trim() : "0";
                    txtTEL.Text = dr["TEL"].ToString().Trim() != string.Empty ? dr["TEL"].ToString().Trim() : "0";
                    txtUPKEEP.Text = dr["UPKEEP"].ToString() != string.Empty ? dr["UPKEEP"].ToString().Trim() : "0";
                    txtNO_OF_EMP_SHARE.Text = dr["NO_OF_EMP_SHARE"].ToString() != string.Empty ? dr["NO_OF_EMP_SHARE"].ToString().Trim() : "0";
                    txtRentPaidByEmp.Text = dr["AV_RENT_EMPLOYEE"].ToString() != string.Empty ? dr["AV_RENT_EMPLOYEE"].ToString().Trim() : "0";
                    txtRentPaidIncludeRental.Text = dr["FURNITURE_RENT"].ToString() != string.Empty ? dr["FURNITURE_RENT"].ToString().Trim() : "0";
                    txtTOT_OF_FURNITURE.Text = dr["FURNITURE_VALUE"].ToString().Trim() != string.Empty ? dr["FURNITURE_VALUE"].ToString().Trim() : "0";
                    // A blank indicator defaults to "N". The value must exist in the list, or
                    // setting SelectedValue fails.
                    ddlTypeofFurnished.SelectedValue = dr["FURNITURE_INDICATOR"].ToString().Trim() != string.Empty ? dr["FURNITURE_INDICATOR"].ToString().Trim() : "N";
                    txtAvPremisesForPeriodProvide.Text = dr["AV_RENT_EMPLOYER"].ToString().Trim() != string.Empty ? dr["AV_RENT_EMPLOYER"].ToString().Trim() : "0";
                    txtAVRentPaindbyEmployer.Text = dr["VALUE_OF_FURNITURE"].ToString().Trim() != string.Empty ? dr["VALUE_OF_FURNITURE"].ToString().Trim() : "0";
                    // For "P" and "F" the taxable value is the stored pro-rated amount plus the
                    // furniture total, for example 9000 + 3600 = 12600. For "N" it is the landlord
                    // rent as text.
                    if (ddlTypeofFurnished.SelectedValue == "P" || ddlTypeofFurnished.SelectedValue == "F")
                    {
                        txtRentPaidIncludeRental.Enabled = false;
                        txtRentPaidIncludeRental.Text = "0.00";
                        txtAVRentPaindbyEmployer.Enabled = true;
                        txtTaxableValue.Text = (ConvertToDecimal(txtAvPremisesForPeriodProvide.Text) + ConvertToDecimal(txtTOT_OF_FURNITURE.Text)).ToString();
                    }
                    else if (ddlTypeofFurnished.SelectedValue == "N")
                    {
                        txtRentPaidIncludeRental.Enabled = true;
                        txtAVRentPaindbyEmployer.Enabled = false;
                        txtAVRentPaindbyEmployer.Text = "0.00";
                        txtTaxableValue.Text = txtRentPaidIncludeRental.Text;
                    }
                    
                    // An existing record enables save, delete and clear and disables New;
                    // Page_PreRender then enables the panel because New is off.
                    btnNew.Enabled = false;
                    btnSave.Enabled = true;
                    btnDelete.Enabled = true;
                    btnClear.Enabled = true;
                }
                else
                {
                    TabPanel2_Clear();
                    btnNew.Enabled = true;
                    btnSave.Enabled = false;
                    btnDelete.Enabled = false;
                    btnClear.Enabled = false;
                }
            }
            catch (System.Exception err)
            {
                throw new System.Exception(err.Message);
            }
        }

        /// <summary>
        /// Resets every input to blank or "0" and the furnished type to "N". hfID, session
        /// "old_object" and btnSave's mode are left as they were.
        /// </summary>
        private void TabPanel2_Clear()
        {
            txtADDR1.Text = string.Empty;
            txtADDR2.Text = string.Empty;
            txtADDR3.Text = string.Empty;
            txtPOSTAL.Text = string.Empty;
            txtRESIDENCE_VALUE.Text = "0";
            txtOCCP_FROM.Text = string.Empty;
            txtOCCP_TO.Text = string.Empty;
            txtCAMERA.Text = "0";
            txtDRIVER.Text = "0";
            txtGOLFBAG.Text = "0";
            txtNO_OF_DAY.Text = "0";
            txtNO_OF_EMP_SHARE.Text = "0";
            txtPAGER.Text = "0";
            txtPUBLICUTILITIES.Text = "0";
            txtRESIDENCE_VALUE.Text = "0";
            txtSERVANT.Text = "0";
            txtSUITCASE.Text = "0";
            txtTEL.Text = "0";
            txtUPKEEP.Text = "0";
            txtRentPaidByEmp.Text = "0";
            txtAVRentPaindbyEmployer.Text = "0";
            txtRentPaidIncludeRental.Text = "0";
            txtTOT_OF_FURNITURE.Text = "0";
            ddlTypeofFurnished.SelectedValue = "N";
            chkIsAddress.Checked = false;
            txtTaxableValue.Text = "0";
            txtAvPremisesForPeriodProvide.Text = "0";
            
        }

        /// <summary>
        /// Moves through the cached employee list by ROWNO. "first" selects ROWNO 0, "last" selects
        /// row count minus one, and "prev"/"next" find the current employee's ROWNO and step by
        /// one, so ROWNO 4 goes to 3 or 5. An unrecognised argument leaves the selection empty, and
        /// the record, session employee and buttons are then refreshed.
        /// </summary>
        protected void Paginate(Object sender, CommandEventArgs e)
        {
            base.OpenDB();
            irasAdapter = new IRASAdapter();

            intTotalcount = ((DataTable)ViewState["TempEmployee"]).Rows.Count;

            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO=0");
                    break;
                case "prev":
                    if (intTotalcount > 0)
                    {
                        // Apostrophes in the employee number are doubled so the filter expression
                        // keeps its quoting.
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim().Replace("'", "''") + "'");
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) - 1) + "'");
                    }
                    break;
                case "next":
                    if (intCurIndex < (intTotalcount - 1))
                    {
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim().Replace("'", "''") + "'");
                        dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) + 1) + "'");
                    }
                    break;
                case "last":
                    dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(intTotalcount - 1) + "'");
                    break;
                default:
                    break;
            }

            // Takes the first matching row. The drop-down value must exist in its items.
            ddlEmployee.SelectedValue = dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "";

            TabPanel2_DataBind();

            // Keeps session EMP_NO in step with the new selection. On this success path the
            // connection is closed and the buttons recomputed.
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                base.MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, irasAdapter.ErrMsg);
            }
            else
            {
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString(); ;
                }

                base.CloseDB();
                MoveButtonDisable();
            }
        }

        /// <summary>
        /// The current index is the selected employee's ROWNO and the last index is the row count
        /// minus one. With 10 employees, ROWNO 0 disables First/Previous and ROWNO 9 disables
        /// Next/Last; a single row sets both to 0, which disables all four. Disabled buttons take
        /// the class names ending in "Bw".
        /// </summary>
        private void MoveButtonDisable()
        {
            if (((DataTable)ViewState["TempEmployee"]) != null && ((DataTable)ViewState["TempEmployee"]).Rows.Count > 0)
                dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim().Replace("'", "''") + "'");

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

            // A one-row list forces both values to zero, so the two checks below disable every
            // navigation button.
            if (((DataTable)ViewState["TempEmployee"]).Rows.Count == 1)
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
        /// Clears only the inputs. The buttons, save mode and stored row stay as they were.
        /// </summary>
        protected void btnClear_Click(object sender, EventArgs e)
        {
            TabPanel2_Clear();            
        }
    }
}
