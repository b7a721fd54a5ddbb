/*
 * Maintains one employee's housing-benefit row in table IRDX8A for the year taken from the login
 * period. Page_Load rebuilds the shared CommonClass context from session tokens on every request.
 * Each handler opens DbConn, works through TabPanel2_DataBind and the adapters, and then calls
 * CloseDB. Saves and deletes run inside one transaction with audit-trail entries. The employee
 * list is cached in ViewState as TempEmployee, whose EMP_NO and ROWNO columns drive the drop-down
 * and the navigation buttons. Batch A saves also write a value-in-kind total to IR8A_ADJ, and
 * batch R inserts call GenerateRevisedRecord after commit.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO.Compression;
using System.Web;
using System.Xml.Serialization;
using System.Data.SqlClient;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;
using System.Linq; 

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_ValueInKind2 : IrasBasePage
    {
        /// <summary>
        /// Context handed to the adapters and report calls. Page_Load refills its company, year,
        /// period, date range, user and batch fields on every request. btnSave_Click changes
        /// AppendixEmployee and sBatchIndicator before calling GetAppendixParameter, so those two
        /// fields can differ from what Page_Load set.
        /// </summary>
        private Adapters.CommonClass item = new Adapters.CommonClass();
        /// <summary>
        /// Recreated before each group of adapter calls. Its ErrMsg is the text the error boxes
        /// show when one of those calls returns false.
        /// </summary>
        private Adapters.FormsAdapter formsAdapter;
        /// <summary>
        /// Result of the last Select on the cached TempEmployee table. Paginate and
        /// MoveButtonDisable share it within one request.
        /// </summary>
        private DataRow[] dr = null;

        LoginToken loginToken;
        Adapters.PayrollToken ePayrollToken;
        /// <summary>
        /// Year first comes from loginToken.Year in Page_Load. The first-load, save, delete and
        /// rebind paths then set it again from the first four characters of loginToken.Period, so
        /// later code works with the period's year.
        /// </summary>
        string sPeriod = string.Empty;
        string Year = string.Empty;
        private int iCalendarYear = 0;

        /// <summary>
        /// Navigation position and last index, both recomputed by MoveButtonDisable. As instance
        /// fields they start at 0 on every postback, and that value is what the next-guard in
        /// Paginate sees.
        /// </summary>
        private int intCurIndex = 0;
        private int intTotalcount = 0;
        /// <summary>
        /// Set by CalculateRV and read straight after by btnSave_Click in the same request. It is
        /// true only when a calculation branch passed all its checks.
        /// </summary>
        private bool blnCalcOk = false;
        /// <summary>
        /// Current employee number from session. It is empty when the key is missing or holds an
        /// empty string. Page_Load and the selection handlers keep it in step with the drop-down.
        /// </summary>
        string EMP_NO
        {
            get
            {
                if (Session["IRAS.EMP_NO"] != null && Session["IRAS.EMP_NO"].ToString() != string.Empty)
                    return Session["IRAS.EMP_NO"].ToString();
                else
                    return string.Empty;
            }
        }

        string EDIT_EMP_NO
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
        /// Batch indicator from session. The page branches on O, A and R: A and R enable the
        /// submitted check, A writes IR8A_ADJ, and R triggers GenerateRevisedRecord on insert.
        /// </summary>
        string SESSION_BATCH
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
        /// A missing or empty value gives 0. A non-numeric value throws FormatException from
        /// Convert.ToInt16, and a value outside the Int16 range throws OverflowException.
        /// </summary>
        int SESSION_REVISION
        {
            get
            {
                if (Session["IRAS.REVISION"] != null)
                {
                    if (Session["IRAS.REVISION"].ToString() != string.Empty)
                        return Convert.ToInt16(Session["IRAS.REVISION"]);
                }

                return 0;


            }
        }

        string SESSION_SelectedCompanyCode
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
        /// Equals "1" when the page serves the IR21 appendix. That value switches the employee
        /// query, narrows the date range to one month and chooses which close button stays visible.
        /// </summary>
        string IsIr21Appendix/*for menu entry for ir21 appendix can add value*/
        {
            get
            {
                if (Session["IR21.APPENDIX"] != null)
                {
                    if (Session["IR21.APPENDIX"].ToString() != string.Empty)
                    {
                        return Session["IR21.APPENDIX"].ToString();
                    }
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns an empty string rather than null when unset. As a result, Page_PreRender locks
        /// the page only for the exact value "0".
        /// </summary>
        string SESSION_IsEnabledToEdit
        {
            get { if (Session["IRAS.IsEnableToEdit"] != null) return Session["IRAS.IsEnableToEdit"].ToString(); else return ""; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            #region "Tab"
            System.Web.UI.HtmlControls.HtmlAnchor adv = (System.Web.UI.HtmlControls.HtmlAnchor)this.Master.FindControl("tab2");
            adv.Attributes.Add("class", "pressed");

            Session["success_year_off_assessment"] = null;

            #endregion "Tab"

            // Both tokens are read fresh from session on each request, because page fields do not
            // survive postbacks.
            loginToken = Session["LoginToken"] as LoginToken;
            ePayrollToken = Session["PayrollToken"] as Adapters.PayrollToken;

            Adapters.EMSGlobal eMSGlobal = new Adapters.EMSGlobal();
            item.sCompanyCode = SESSION_SelectedCompanyCode;
            item.sRCBNo = Adapters.PayrollSession.CompanyRegistrationNumber;

            txtOCCP_FROM.Attributes.Add("readonly", "readonly");
            txtOCCP_TO.Attributes.Add("readonly", "readonly");

            // Employee selection priority: an Edit_EmpNo query value wins, then a pending
            // add_new_emp_no from an earlier insert (which also sets IsAddNew), then the last
            // edited employee. With none of these, the session employee is left as it was.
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

            if ((LoginToken)Session["LoginToken"] != null)
            {
                // Covers the full calendar year. For year 2023 the range is 1 Jan to 31 Dec 2023,
                // the periods run 202301 to 202312, the previous-year periods run 202201 to
                // 202212, and iIrasYear is 2024.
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

            if (IsIr21Appendix == "1")
            {
                item.sYear = loginToken.Year;
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.sMonth = loginToken.Month;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;

                // IR21 mode narrows the dates to the login month. Year 2024 and month 02 give 1
                // Feb 2024 and, through first of month plus one month minus one day, 29 Feb 2024.
                // The period strings still span the whole year.
                item.dFromDate = Convert.ToDateTime("01/" + item.sMonth + "/" + item.sYear);
                item.dToDate = new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1).AddMonths(1).AddDays(-1);
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
            }
            if ((Adapters.PayrollToken)Session["PayrollToken"] != null)
            {
                item.sXquery = ePayrollToken.XQuery;

                // An empty payroll user ID falls back to the login employee number. AuditAdapter
                // later receives sUserID as the acting user.
                item.sUserID = ePayrollToken.SUserId;
                if (string.IsNullOrEmpty(item.sUserID))
                {
                    item.sUserID = item.sEmpNo;
                }

                item.sCountryName = ePayrollToken.Country;
                // Only SINGAPORE sets a currency code; any other country name leaves sCountryCode
                // unchanged.
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        item.sCountryCode = "SGD";
                        break;
                }
            }

            item.sUquery = eMSGlobal.EmsGlobalQuery();
            Year = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year;
            // hidCalendarDay carries the number of days in the year to the form. CalculateRV uses
            // it as the divisor when prorating by occupied days.
            hidCalendarDay.Value = Adapters.CommonAdapter.CalendarDays(Year).ToString();
            iCalendarYear = Adapters.CommonAdapter.CalendarDays(Year);

            // Batch and revision are copied into item on every request, because the adapters and
            // GenerateRevisedRecord read them from there.
            item.sBatchIndicator = SESSION_BATCH;
            item.iRevision = SESSION_REVISION;

            lblSelectedCompany.Text = item.sCompanyCode;
            item.IsMcoVersion = true;
            /***For Appendix ir21 page display or not **/
            if (IsIr21Appendix == "1")
                closeFormIras.Visible = false;
            else
                closeFormIr21.Visible = false;

            // GetRecordType is a base-page method; the label shows whatever it returns for the
            // current batch and revision.
            lblRecordType.Text = GetRecordType(SESSION_BATCH, SESSION_REVISION);

            // First load only: defaults the address slot to 1 and the save mode to Edit, then
            // loads the employee, its record and the navigation state.
            if (!IsPostBack)
            {
                ddlIrasAddress.SelectedValue = "1";
                btnSave.CommandArgument = "Edit";

                OpenDB();
                sPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
                Year = sPeriod.Substring(0, 4).Trim(); //4 character year

                if (EMP_NO != string.Empty)
                {
                    formsAdapter = new Adapters.FormsAdapter();
                    // Looks up EMP_NO into the Temp table. On failure the handler returns early
                    // and skips the confirm-dialog setup at the end of Page_Load.
                    if (!formsAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", EMP_NO, "", ""))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, formsAdapter.ErrMsg);
                        base.CloseDB(); return;
                    }

                    // Employee_GetAll must run first. It stores the list in ViewState, and
                    // ddlEmployee_DataBind then reads that list instead of querying again.
                    Employee_GetAll();
                    ddlEmployee_DataBind();

                    // The employee is selected only when the lookup returned a row.
                    // TabPanel2_DataBind and MoveButtonDisable then read that selection.
                    if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                    {
                        ddlEmployee.SelectedValue = EMP_NO;
                    }
                    TabPanel2_DataBind();
                    MoveButtonDisable();
                }

                /*Make the txtNoOfDays readonly*/
                txtNO_OF_DAY.Attributes.Add("readonly", "readonly");

                // Shows the size of the bound list, which stays 0 when EMP_NO was empty and the
                // list was never loaded.
                if (ddlEmployee != null)
                    lblTotalCount.Text = ddlEmployee.Items.Count.ToString();

                // Runs after TabPanel2_DataBind so that, for batches A and R, its result overrides
                // the New button state set during binding.
                CheckValidateSubmitted();

                base.CloseDB();

            }

            JqueryConfirmDialog(85);
        }



        protected void Page_PreRender(object sender, EventArgs e)
        {
            // PreRender runs after every handler, so these settings have the last word. The value
            // "0" locks each edit button and the panel. Otherwise the panel is editable only while
            // New is disabled, which is when a row is loaded or New has been pressed.
            if (SESSION_IsEnabledToEdit != null)
            {
                if (SESSION_IsEnabledToEdit.ToString() == "0")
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
            }

            // For batches O, A and R, an empty employee list leaves nothing to edit, so save, new,
            // cancel and the panel are turned off.
            if ((SESSION_BATCH == "O") || (SESSION_BATCH == "A") || (SESSION_BATCH == "R"))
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
        /// Reloads the record for the selected employee and syncs the session employee. Unlike
        /// ddlEmployee_SelectedIndexChanged, it does not reload the employee list, recompute the
        /// navigation buttons or rerun the submitted check.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            OpenDB();
            formsAdapter = new Adapters.FormsAdapter();
            if (!formsAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, formsAdapter.ErrMsg);
                base.CloseDB(); return;
            }

            // Only a found employee updates the session key; otherwise the previous employee
            // number stays in session.
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }
            TabPanel2_DataBind();
            base.CloseDB();
        }
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            formsAdapter = new Adapters.FormsAdapter();
            if (!formsAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, formsAdapter.ErrMsg);
                base.CloseDB(); return;
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }
            // Refreshes the ViewState list before binding, so that MoveButtonDisable can find the
            // new employee's ROWNO.
            Employee_GetAll();
            TabPanel2_DataBind();
            MoveButtonDisable();
            CheckValidateSubmitted();

            base.CloseDB();
        }
        #region Validate Submitted
        /// <summary>
        /// For batches A and R only, asks the base page whether the employee passes
        /// ValidateEmployeeSubmitted for this year and revision, and a false result blocks adding a
        /// new record. Other batches leave btnNew as it was.
        /// </summary>
        private void CheckValidateSubmitted()
        {
            if (SESSION_BATCH == "A" || SESSION_BATCH == "R")
            {
                if (!ValidateEmployeeSubmitted(ddlEmployee.SelectedValue.Trim(), Year, SESSION_BATCH, SESSION_REVISION))
                {
                    btnNew.Enabled = false;
                    return;
                }
                else
                {
                    btnNew.Enabled = true;
                }
            }
        }
        #endregion

        /// <summary>
        /// Changing the address slot reloads the form from the IRDX8A row with that REC_ID, or
        /// clears it when there is none.
        /// </summary>
        protected void ddlIrasAddress_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            TabPanel2_DataBind();

            base.CloseDB();
        }

        /// <summary>
        /// Switches btnSave into insert mode through CommandArgument "Save". btnSave_Click reads
        /// that value to choose InsertTable over UpdateTable.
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

            // TabPanel2_Clear has just reset the type to N. The N branch therefore normally
            // applies here, enabling the rent-to-landlord box and zeroing the annual value.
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

        protected void CalculateRV()
        {
            // The flag is reset first, so any warning exit leaves blnCalcOk false and stops
            // btnSave_Click.
            blnCalcOk = false;
            double AV_RENT_EMP = 0, PUBLICUTILITIES = 0;

            // Blank amounts become "0" so that the Convert and Parse calls below have a number to
            // read.
            if (txtRentPaidIncludeRental.Text.Trim() == string.Empty) txtRentPaidIncludeRental.Text = "0";
            if (txtAVRentPaindbyEmployer.Text.Trim() == string.Empty) txtAVRentPaindbyEmployer.Text = "0";
            if (txtRentPaidByEmp.Text.Trim() == string.Empty) txtRentPaidByEmp.Text = "0";

            // Type N: residence value is rent to landlord minus rent paid by the employee, e.g.
            // 30000 - 6000 = 24000. The value is written before the comparison, so the box keeps
            // the difference even when the warning fires and blnCalcOk stays false.
            if (ddlTypeofFurnished.SelectedValue == "N")
            {
                if (Convert.ToDouble(txtRentPaidIncludeRental.Text) == 0)
                { MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please fill in Rent paid to landlord."); }
                else
                {
                    if (txtRentPaidIncludeRental.Text.Trim() != "" && ddlTypeofFurnished.SelectedValue == "N")
                    {
                        txtRESIDENCE_VALUE.Text = (Adapters.CommonAdapter.Truncate((double.Parse(txtRentPaidIncludeRental.Text.Trim()) - double.Parse(txtRentPaidByEmp.Text.Trim())), 2)).ToString();
                    }
                    if (double.Parse(txtRentPaidIncludeRental.Text.Trim()) < double.Parse(txtRentPaidByEmp.Text.Trim()))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Rent paid to Landlord must more than Rent paid by Employee.");
                    }
                    else
                    {
                        blnCalcOk = true;
                    }
                    return;
                }
            }
            else if (ddlTypeofFurnished.SelectedValue == "P")
            {
                // Type P example: annual value / sharers * days / days in year, then utilities are
                // 0.4 of that. With 24000, 2 sharers, 183 days and 366 calendar days: 12000 * 0.5
                // = 6000, utilities 2400, taxable 8400. With 1000 paid by the employee, the
                // residence value is 7400.
                if (Convert.ToDouble(txtAVRentPaindbyEmployer.Text) == 0 && Convert.ToDouble(txtRentPaidIncludeRental.Text) == 0)
                { MsgBoxPayroll(this.Page, MessageIcon.Warning, "Either Annual Value or Rent paid to landlord including rental of Furniture/ Fittings cannot be zero."); }
                else
                {
                    if (txtAVRentPaindbyEmployer.Text.Trim() == string.Empty) txtAVRentPaindbyEmployer.Text = "0";
                    if (txtNO_OF_DAY.Text.Trim() == string.Empty) txtNO_OF_DAY.Text = "0";
                    if (txtNO_OF_EMP_SHARE.Text.Trim() == string.Empty) txtNO_OF_EMP_SHARE.Text = "0";

                    // The share count divides the annual value first, then the occupied-day
                    // fraction scales the result. Both are passed to CommonAdapter.Truncate with 2
                    // before display.
                    AV_RENT_EMP = Adapters.CommonAdapter.Truncate((double.Parse(txtAVRentPaindbyEmployer.Text.Trim()) / Convert.ToInt16(txtNO_OF_EMP_SHARE.Text) * (Convert.ToDouble(txtNO_OF_DAY.Text) / Convert.ToInt16(hidCalendarDay.Value))), 2);
                    txtAvPremisesForPeriodProvide.Text = AV_RENT_EMP.ToString();
                    PUBLICUTILITIES = Adapters.CommonAdapter.Truncate(AV_RENT_EMP * 0.4, 2);
                    txtTOT_OF_FURNITURE.Text = PUBLICUTILITIES.ToString();

                    // The check compares the full annual value plus utilities against the
                    // employee's rent. The taxable and residence values written below use the
                    // prorated figure instead.
                    if ((double.Parse(txtAVRentPaindbyEmployer.Text.Trim()) + PUBLICUTILITIES) < double.Parse(txtRentPaidByEmp.Text.Trim()))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Annual Value of Premises must more than Rent paid by Employee.");
                    }
                    else
                    {
                        blnCalcOk = true;
                        txtTaxableValue.Text = (AV_RENT_EMP + PUBLICUTILITIES).ToString();
                        txtRESIDENCE_VALUE.Text = ((AV_RENT_EMP + PUBLICUTILITIES) - double.Parse(txtRentPaidByEmp.Text.Trim())).ToString();
                    }

                }
            }
            else if (ddlTypeofFurnished.SelectedValue == "F")
            {
                // Type F follows the same steps as P, but utilities are 0.5 of the prorated value.
                // The 6000 from the P example gives 3000, taxable 9000, and residence 8000 after
                // 1000 paid by the employee.
                if (Convert.ToDouble(txtAVRentPaindbyEmployer.Text) == 0 && Convert.ToDouble(txtRentPaidIncludeRental.Text) == 0)
                { MsgBoxPayroll(this.Page, MessageIcon.Warning, "Either Annual Value or Rent paid to landlord including rental of Furniture/ Fittings cannot be zero."); }
                else
                {
                    if (txtNO_OF_DAY.Text == string.Empty) txtNO_OF_DAY.Text = "0";
                    if (txtNO_OF_EMP_SHARE.Text.Trim() == string.Empty) txtNO_OF_EMP_SHARE.Text = "0";

                    AV_RENT_EMP = Adapters.CommonAdapter.Truncate(((double.Parse(txtAVRentPaindbyEmployer.Text.Trim())
                        / Convert.ToInt16(txtNO_OF_EMP_SHARE.Text))
                        * (Convert.ToDouble(txtNO_OF_DAY.Text) / Convert.ToInt16(hidCalendarDay.Value))), 2);

                    txtAvPremisesForPeriodProvide.Text = AV_RENT_EMP.ToString();
                    PUBLICUTILITIES = Adapters.CommonAdapter.Truncate(AV_RENT_EMP * 0.5, 2);
                    txtTOT_OF_FURNITURE.Text = PUBLICUTILITIES.ToString();

                    if ((double.Parse(txtAVRentPaindbyEmployer.Text.Trim()) + PUBLICUTILITIES) < double.Parse(txtRentPaidByEmp.Text.Trim()))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Annual Value of Premises must more than Rent paid by Employee.");
                    }
                    else
                    {
                        blnCalcOk = true;
                        txtTaxableValue.Text = (AV_RENT_EMP + PUBLICUTILITIES).ToString();
                        txtRESIDENCE_VALUE.Text = ((AV_RENT_EMP + PUBLICUTILITIES) - double.Parse(txtRentPaidByEmp.Text.Trim())).ToString();
                    }

                }
            }
        }
        /// <summary>
        /// Only refreshes the displayed figures and warnings; nothing is written to the database.
        /// </summary>
        protected void btnCalculateClick(object sender, EventArgs e)
        {
            CalculateRV();
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            bool isSendForProcessing = false;
            bool isNothingToUpdate = false;
            // Row captured by the last TabPanel2_DataBind. It supplies the old values for the
            // update audit and is null when no row was loaded.
            DataRow dritemDataRow = Session["old_object"] != null ? (DataRow)Session["old_object"] : null;

            if (txtAVRentPaindbyEmployer.Text.Trim() == string.Empty) txtAVRentPaindbyEmployer.Text = "0";
            if (txtRentPaidIncludeRental.Text.Trim() == string.Empty) txtRentPaidIncludeRental.Text = "0";

            string CompanyCode = lblSelectedCompany.Text;

            #region validation
            // Validation runs only when an annual value or a rent is entered. A record with both
            // at zero skips the address, date and share checks and the recalculation.
            if (ConvertToDecimal(txtAVRentPaindbyEmployer.Text) > 0 || Convert.ToDouble(txtRentPaidIncludeRental.Text) > 0)
            {
                // Either of the first two address lines is enough to pass.
                if (txtADDR1.Text == "" && txtADDR2.Text == "")
                { MsgBoxPayroll(this.Page, MessageIcon.Warning, "Address should not be empty."); return; }

                if (txtOCCP_FROM.Text == "" || txtOCCP_TO.Text == "")
                { MsgBoxPayroll(this.Page, MessageIcon.Error, "From Date / To Date must not be blank."); return; }

                // Only the From date's year is compared with the basis year here.
                if (!(DateTime.Parse(txtOCCP_FROM.Text).Year == Convert.ToInt16(Year)))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Occupation from, Occupation To ,<br> must be same basic year."); return;
                }

                if (Convert.ToDateTime(txtOCCP_FROM.Text) > Convert.ToDateTime(txtOCCP_TO.Text))
                { MsgBoxPayroll(this.Page, MessageIcon.Warning, "From Date cannot be greater than To Date."); return; }

                // The share count must be present and non-zero, because CalculateRV divides by it.
                if (txtNO_OF_EMP_SHARE.Text == string.Empty)
                { MsgBoxPayroll(this.Page, MessageIcon.Warning, "Number of employee sharing the Quarter cannot be blank or zero."); return; }

                if (txtNO_OF_EMP_SHARE.Text != string.Empty)
                {
                    if (Convert.ToInt16(txtNO_OF_EMP_SHARE.Text) == 0)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Number of employee sharing the Quarter cannot be blank or zero."); return;
                    }
                }

                // An empty utilities box means the form was never calculated, so the save stops.
                if (txtTOT_OF_FURNITURE.Text == string.Empty)
                { MsgBoxPayroll(this.Page, MessageIcon.Warning, "Total Value of Furniture cannot be zero. Please re-calculate the amount."); return; }

                // With Overwrite ticked, the values typed in the boxes are saved as they stand.
                // Otherwise CalculateRV recomputes them, and any failed check ends the save.
                if (!chkOverwrite.Checked)
                {
                    CalculateRV();
                    if (!blnCalcOk)
                        return;
                }

            }
                #endregion

                // Year is reset from the period, because the field does not survive postbacks.
                sPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
            Year = sPeriod.Substring(0, 4).Trim(); //4 character year

            // Column mapping, mirrored by TabPanel2_DataBind: AV_RENT_EMPLOYER takes the prorated
            // value, VALUE_OF_FURNITURE the annual value from txtAVRentPaindbyEmployer, and
            // FURNITURE_VALUE the utilities. FURNITURE_RENT takes the rent to landlord and
            // AV_RENT_EMPLOYEE the employee's rent.
            Dictionary<string, object> param = new Dictionary<string, object>();

            param.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
            param.Add("YEAR", Year);
            param.Add("REC_ID", ddlIrasAddress.SelectedValue);
            param.Add("ADDR1", txtADDR1.Text.Trim());
            param.Add("ADDR2", txtADDR2.Text.Trim());
            param.Add("ADDR3", txtADDR3.Text.Trim());
            param.Add("CAMERA", ConvertToDecimal(txtCAMERA.Text));
            param.Add("DRIVER", ConvertToDecimal(txtDRIVER.Text));
            param.Add("GOLFBAG", ConvertToDecimal(txtGOLFBAG.Text));
            // int.Parse needs whole numbers here and for the share count. The day count comes from
            // the date handlers or the "0" default.
            param.Add("NO_OF_DAY", int.Parse(txtNO_OF_DAY.Text.Trim()));
            // Both dates are stored only when both are filled; otherwise both columns get DBNull.
            if (txtOCCP_FROM.Text != "" && txtOCCP_TO.Text != "")
            {
                param.Add("OCCP_FROM", DateTime.Parse(txtOCCP_FROM.Text.Trim()));
                param.Add("OCCP_TO", DateTime.Parse(txtOCCP_TO.Text.Trim()));
            }
            else
            {
                param.Add("OCCP_FROM", DBNull.Value);
                param.Add("OCCP_TO", DBNull.Value);
            }
            param.Add("PAGER", ConvertToDecimal(txtPAGER.Text.Trim()));
            param.Add("POSTAL", txtPOSTAL.Text.Trim());
            param.Add("PUBLICUTILITIES", ConvertToDecimal(txtPUBLICUTILITIES.Text.Trim()));
            param.Add("RESIDENCE_VALUE", ConvertToDecimal(txtRESIDENCE_VALUE.Text.Trim()));
            param.Add("SERVANT", ConvertToDecimal(txtSERVANT.Text.Trim()));
            param.Add("SUITCASE", ConvertToDecimal(txtSUITCASE.Text.Trim()));
            param.Add("TEL", ConvertToDecimal(txtTEL.Text.Trim()));
            param.Add("UPKEEP", ConvertToDecimal(txtUPKEEP.Text.Trim()));
            param.Add("AV_RENT_EMPLOYEE", ConvertToDecimal(txtRentPaidByEmp.Text));
            param.Add("AV_RENT_EMPLOYER", ConvertToDecimal(txtAvPremisesForPeriodProvide.Text));
            param.Add("VALUE_OF_FURNITURE", ConvertToDecimal(txtAVRentPaindbyEmployer.Text));
            param.Add("NO_OF_EMP_SHARE", int.Parse(txtNO_OF_EMP_SHARE.Text.Trim()));
            param.Add("FURNITURE_VALUE", ConvertToDecimal(txtTOT_OF_FURNITURE.Text.Trim()));
            param.Add("FURNITURE_RENT", ConvertToDecimal(txtRentPaidIncludeRental.Text.Trim()));
            param.Add("FURNITURE_INDICATOR", ddlTypeofFurnished.SelectedValue);
            param.Add("OVERWRITE", (chkOverwrite.Checked) ? "T" : "F");
            param.Add("BATCH_IND", SESSION_BATCH);
            param.Add("REVISION", SESSION_REVISION);
            param.Add("COMPANYCODE", CompanyCode);

            OpenDB();
            // Opens one transaction for the record write, its audit entries and any IR8A_ADJ
            // change. All of these are committed together at TransCommit.
            DbConn.TransBegin();

            formsAdapter = new Adapters.FormsAdapter();
            // The audit adapter is bound to the acting user, period, cycle and selected employee
            // for every entry in this save.
            Adapters.AuditAdapter auditAdapter = new Adapters.AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, ddlEmployee.SelectedValue.Trim());
            // Edit mode updates the existing row, keyed by the ID that TabPanel2_DataBind put into
            // hfID.
            if (btnSave.CommandArgument == "Edit")
            {
                Dictionary<string, object> checkparam = new Dictionary<string, object>();
                checkparam.Add("ID", Convert.ToInt32(hfID.Value));

                if (!formsAdapter.UpdateTable(ref DbConn, true, "IRDX8A", param, checkparam, CompanyCode, item.sYear, ddlEmployee.SelectedValue, SESSION_BATCH, SESSION_REVISION))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, formsAdapter.ErrMsg);
                    base.CloseDB();
                    return;
                }

                // The update audit pairs the new parameter values with the row loaded before
                // editing.
                Lorrerex.eSolution.ePayroll.BO.Audit oldaudit = new Lorrerex.eSolution.ePayroll.BO.Audit();
                oldaudit.Description = CompanyCode.Trim() + " - YEAR : " + item.sYear;
                oldaudit.Operation = "UPDATE";
                oldaudit.Otherdesciption = "Update Housing Tab - " + SESSION_BATCH + " (" + SESSION_REVISION.ToString() + ")";
                oldaudit.TableName = "IRDX8A";

                InsertAuditTrail(param, oldaudit, auditAdapter, dritemDataRow);


                // For batch A, the value-in-kind total is recomputed after the update.
                // CheckHasRecord sets isNothingfoundPutvalue for employee, year, type C, batch A
                // and revision. When that flag is true, the ID in row 0 of sTempCheckThreeCol
                // names the IR8A_ADJ row to update.
                if (SESSION_BATCH == "A")
                {
                    bool isNothingfoundPutvalue = false;
                    Adapters.EMSGlobal dbGlobal = new Adapters.EMSGlobal();
                    dbGlobal.CheckHasRecord(ref DbConn, true, ref isNothingfoundPutvalue, "IR8A_ADJ", "EMPCODE", "IRYEAR", "TYPE", "BATCH_IND", "REVISION", ddlEmployee.SelectedValue, Year, "C", "A", SESSION_REVISION.ToString());
                    if (isNothingfoundPutvalue)
                    {
                        string sQuery8AReader = String.Empty;
                        Adapters.IRAS_REPORT esolReport = new Adapters.IRAS_REPORT();
                        item.AppendixEmployee = EMP_NO;
                        item.sBatchIndicator = "A";
                        // On failure, the error text comes back through the ref string rather than
                        // through an ErrMsg property.
                        if (!esolReport.GetAppendixParameter(ref DbConn, true, item, ref sQuery8AReader))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, sQuery8AReader);
                            DbConn.TransRollback();
                            base.CloseDB();
                            return;
                        }
                        // Column AG of the first row of dt_APPENDIX8A becomes the value in kind,
                        // or 0 when that table is absent or empty.
                        decimal decValueInKind = 0;
                        DataTable dt22Temp = DbConn.dbDataSet.Tables["dt_APPENDIX8A"];
                        if (dt22Temp != null && dt22Temp.Rows.Count > 0)
                        {
                            decValueInKind = Convert.ToDecimal(dt22Temp.Rows[0]["AG"]);
                        }
                        DataTable dtAdjAmount = DbConn.dbDataSet.Tables["sTempCheckThreeCol"];
                        string sIDAdjAmount = DbConn.dbDataSet.Tables["sTempCheckThreeCol"].Rows[0]["ID"].ToString();
                        Dictionary<string, object> paramValueInKind = new Dictionary<string, object>();
                        paramValueInKind.Add("VALUEINKIND", decValueInKind);

                        Dictionary<string, object> checkparam2 = new Dictionary<string, object>();
                        checkparam2.Add("ID", sIDAdjAmount);

                        // Only VALUEINKIND is changed on the matched IR8A_ADJ row.
                        if (!formsAdapter.UpdateTable(ref DbConn, true, "IR8A_ADJ", paramValueInKind, checkparam2, CompanyCode, item.sYear, ddlEmployee.SelectedValue, SESSION_BATCH, SESSION_REVISION))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, formsAdapter.ErrMsg);
                            DbConn.TransRollback();
                            base.CloseDB();
                            return;
                        }

                        Lorrerex.eSolution.ePayroll.BO.Audit audit = new Lorrerex.eSolution.ePayroll.BO.Audit();
                        audit.Description = CompanyCode.Trim() + " - YEAR : " + item.sYear;
                        audit.Operation = "UPDATE";
                        audit.Otherdesciption = "Housing Tab - Update Value In Kind";
                        audit.TableName = "IR8A_ADJ";
                        InsertAuditTrail(paramValueInKind, audit, auditAdapter, dtAdjAmount.Rows[0]);
                    }
                }
            }
            else if (btnSave.CommandArgument == "Save")
            {
                // Insert mode adds fixed defaults for header columns that this tab does not edit.
                param.Add("ID_TYPE", "F");
                param.Add("QHQ_STATUS", "");
                param.Add("GRATUITY_REMARK", "NA");
                param.Add("DETAIL_SHARE", "NA");
                param.Add("BENEFIT_REMARK", "NA");
                param.Add("LUMPSUM_DESC1", "NA");
                param.Add("LUMPSUM_DESC2", "NA");
                param.Add("TAX_REMARK", "NA");
                param.Add("INCOME_TAX", "N");

                DataTable dt1998 = new DataTable();
                // When the lookup succeeds, the declared-date column is added as a date or as
                // DBNull. When GetBonusDeclaredDate returns false, the key is left out of the
                // insert entirely.
                if (formsAdapter.GetBonusDeclaredDate(ref DbConn, true, item, ref dt1998))
                {
                    if (dt1998 != null && dt1998.Rows.Count > 0 && dt1998.Rows[0]["1998_BONUS_DECLARED"].ToString() != string.Empty)
                        param.Add("1998_BONUS_DECLARED", Convert.ToDateTime(dt1998.Rows[0]["1998_BONUS_DECLARED"]));
                    else
                        param.Add("1998_BONUS_DECLARED", DBNull.Value);

                }

                if (!formsAdapter.InsertTable(ref DbConn, true, "IRDX8A", param, CompanyCode, item.sYear, ddlEmployee.SelectedValue, SESSION_BATCH, SESSION_REVISION))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, formsAdapter.ErrMsg);
                    DbConn.TransRollback();
                    base.CloseDB();
                    return;
                }

                // The insert audit records only these keys. GetAuditParameter supplies N and F for
                // the two keys listed in sParamDefaultValue.
                string[] sParam = { "ADDR1", "ADDR2", "ADDR3", "CAMERA", "DRIVER", "GOLFBAG", "NO_OF_DAY", "OCCP_FROM", "OCCP_TO", "PAGER", "POSTAL", "PUBLICUTILITIES", "RESIDENCE_VALUE", "SERVANT", "SUITCASE", "TEL", "UPKEEP", "AV_RENT_EMPLOYEE", "AV_RENT_EMPLOYER", "VALUE_OF_FURNITURE", "NO_OF_EMP_SHARE", "FURNITURE_VALUE", "FURNITURE_RENT", "FURNITURE_INDICATOR", "OVERWRITE" };
                Dictionary<string, string> sParamDefaultValue = new Dictionary<string, string>() { { "FURNITURE_INDICATOR", "N" }, { "OVERWRITE", "F" } };
                Dictionary<string, object> newValue = GetAuditParameter(param, sParam, sParamDefaultValue);
                Lorrerex.eSolution.ePayroll.BO.Audit newaudit = new Lorrerex.eSolution.ePayroll.BO.Audit();
                newaudit.Description = CompanyCode.Trim() + " - YEAR : " + item.sYear;
                newaudit.Operation = "INSERT";
                newaudit.Otherdesciption = "Insert Housing Tab - " + SESSION_BATCH + " (" + SESSION_REVISION.ToString() + ")";
                newaudit.TableName = "IRDX8A";
                InsertAuditTrail(newValue, newaudit, auditAdapter, null);

                // Batch A insert: reads the appendix total as edit mode does, then checks IR8A_ADJ
                // without a revision key. No match inserts a new type C, batch A row and sets
                // isSendForProcessing for the amendment message. A match updates VALUEINKIND on
                // the row whose ID sits in sTempCheckThreeCol.
                if (SESSION_BATCH == "A")
                {
                    bool isNothingfound = false;
                    string sAppendixReader = String.Empty;
                    Adapters.EMSGlobal dbGlobal = new Adapters.EMSGlobal();
                    Adapters.IRAS_REPORT esolReport = new Adapters.IRAS_REPORT();
                    item.AppendixEmployee = ddlEmployee.SelectedValue.Trim();
                    item.sBatchIndicator = "A";
                    if (!esolReport.GetAppendixParameter(ref DbConn, true, item, ref sAppendixReader))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, sAppendixReader);
                        DbConn.TransRollback();
                        base.CloseDB();
                        return;
                    }
                    decimal decCheckAppendixValue = 0;
                    dt1998 = DbConn.dbDataSet.Tables["dt_APPENDIX8A"];
                    if (dt1998 != null && dt1998.Rows.Count > 0)
                    {
                        decCheckAppendixValue = Convert.ToDecimal(dt1998.Rows[0]["AG"]);
                    }
                    dbGlobal.CheckHasRecord(ref DbConn, true, ref isNothingfound, "IR8A_ADJ", "EMPCODE", "IRYEAR", "TYPE", "BATCH_IND", ddlEmployee.SelectedValue, Year, "C", "A");
                    if (!isNothingfound)
                    {
                        Dictionary<string, object> paramValueInKind = new Dictionary<string, object>();
                        paramValueInKind.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                        paramValueInKind.Add("IRYEAR", Year);
                        paramValueInKind.Add("TYPE", "C");
                        paramValueInKind.Add("BATCH_IND", "A");
                        paramValueInKind.Add("VALUEINKIND", decCheckAppendixValue);

                        paramValueInKind.Add("COMPANYCODE", lblSelectedCompany.Text);
                        // The new IR8A_ADJ row carries the employee, year, type, batch, total and
                        // company shown on the page.
                        if (!formsAdapter.InsertTable(ref DbConn, true, "IR8A_ADJ", paramValueInKind, CompanyCode, item.sYear, ddlEmployee.SelectedValue, SESSION_BATCH, SESSION_REVISION))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, formsAdapter.ErrMsg);
                            DbConn.TransRollback();
                            base.CloseDB();
                            return;
                        }
                        isSendForProcessing = true;

                        string[] sParamA = { "TYPE", "BATCH_IND", "VALUEINKIND" };
                        Dictionary<string, object> newValueA = GetAuditParameter(paramValueInKind, sParamA, null);
                        Lorrerex.eSolution.ePayroll.BO.Audit newauditA = new Lorrerex.eSolution.ePayroll.BO.Audit();
                        newauditA.Description = CompanyCode.Trim() + " - YEAR : " + item.sYear;
                        newauditA.Operation = "INSERT";
                        newauditA.Otherdesciption = "Housing Tab - Generate Adjustment Amendment Record";
                        newauditA.TableName = "IR8A_ADJ";
                        InsertAuditTrail(newValueA, newauditA, auditAdapter, null);
                    }
                    else
                    {
                        DataTable dtAdjAmount = DbConn.dbDataSet.Tables["sTempCheckThreeCol"];
                        string sIDAdjAmount = DbConn.dbDataSet.Tables["sTempCheckThreeCol"].Rows[0]["ID"].ToString();
                        Dictionary<string, object> paramValueInKind = new Dictionary<string, object>();
                        paramValueInKind.Add("VALUEINKIND", decCheckAppendixValue);
                        Dictionary<string, object> checkparam2 = new Dictionary<string, object>();
                        checkparam2.Add("ID", sIDAdjAmount);

                        if (!formsAdapter.UpdateTable(ref DbConn, true, "IR8A_ADJ", paramValueInKind, checkparam2, CompanyCode, item.sYear, ddlEmployee.SelectedValue, SESSION_BATCH, SESSION_REVISION))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, formsAdapter.ErrMsg);
                            DbConn.TransRollback();
                            base.CloseDB();
                            return;
                        }

                        Lorrerex.eSolution.ePayroll.BO.Audit audit = new Lorrerex.eSolution.ePayroll.BO.Audit();
                        audit.Description = CompanyCode.Trim() + " - YEAR : " + item.sYear;
                        audit.Operation = "UPDATE";
                        audit.Otherdesciption = "Housing Tab - Update Value In Kind";
                        audit.TableName = "IR8A_ADJ";
                        InsertAuditTrail(paramValueInKind, audit, auditAdapter, dtAdjAmount.Rows[0]);
                    }

                }

                // Stores the saved employee under all three session keys so that the next
                // Page_Load reselects it. add_new_emp_no also makes Page_Load set IsAddNew.
                Session["IRAS.EMP_NO"] = ddlEmployee.SelectedValue;
                Session["IRAS.EDIT_EMP_NO"] = ddlEmployee.SelectedValue;
                Session["add_new_emp_no"] = ddlEmployee.SelectedValue;
            }

            // The commit comes before the rebind, so the form reloads the saved row together with
            // its new ID.
            DbConn.TransCommit();
            TabPanel2_DataBind();

            // For batch R, a fresh insert also calls GenerateRevisedRecord. This call runs after
            // the commit, so it is outside the transaction. basePageItem must hold the current
            // context first, and a non-empty result is appended to the success text.
            if (btnSave.CommandArgument == "Save" && SESSION_BATCH == "R" && String.IsNullOrEmpty(DbConn.ErrMsg))
            {
                try
                {
                    basePageItem = item;
                    string sIRMessage = GenerateRevisedRecord(ddlEmployee.SelectedValue, CompanyCode, SESSION_REVISION, SESSION_BATCH, item.sYear);
                    if (!string.IsNullOrEmpty(sIRMessage))
                    {
                        sIRMessage = @"Generated " + sIRMessage;
                        MsgBoxPayroll(this.Page, MessageIcon.Info, "Save Successfully." + sIRMessage);
                    }
                    else
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Info, MsgBoxMessageType.Save);
                    }
                    isNothingToUpdate = false;
                }
                catch (Exception ex)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Something wrong with saving record : " + ex.Message);
                    Log("IRAS_ValueInKind2 : Save button click error details -" + ex.Message);
                    base.CloseDB();
                    return;
                }

            }
            // A valid page gets the amendment wording when an IR8A_ADJ row was inserted, and the
            // standard save message otherwise.
            if (Page.IsValid)
            {
                if (isSendForProcessing) MsgBoxPayroll(this.Page, MessageIcon.Info, "Save Successfully.<br>System will auto generate IR8A Amendment.");
                else if (!isNothingToUpdate) MsgBoxPayroll(this.Page, MessageIcon.Info, MsgBoxMessageType.Save);
            }
            base.CloseDB();
            // Leaves the form in edit mode for the row just saved.
            btnSave.CommandArgument = "Edit";
            btnNew.Enabled = false;
            btnDelete.Enabled = true;
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            sPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
            Year = sPeriod.Substring(0, 4).Trim(); //4 character year
            string CompanyCode = lblSelectedCompany.Text;
            // The IRDX8A delete is keyed by employee, year, address slot, batch and revision. The
            // IR8AREC delete that follows uses only employee and year, so it is not limited to
            // this slot or batch.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
            param.Add("YEAR", Year);
            param.Add("REC_ID", ddlIrasAddress.SelectedValue);
            param.Add("BATCH_IND", SESSION_BATCH);
            param.Add("REVISION", SESSION_REVISION);

            OpenDB();
            DbConn.TransBegin();

            formsAdapter = new Adapters.FormsAdapter();
            Adapters.AuditAdapter auditAdapter = new Adapters.AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, ddlEmployee.SelectedValue.Trim());

            if (!formsAdapter.IRDX8A_Delete(ref DbConn, param, true))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, formsAdapter.ErrMsg);
                DbConn.TransRollback();
                base.CloseDB();
                return;
            }
            else
            {
                param = new Dictionary<string, object>();
                param.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                param.Add("YEAR", Year);
                if (!formsAdapter.IR8AREC_Delete(ref DbConn, param, true))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, formsAdapter.ErrMsg);
                    DbConn.TransRollback();
                    base.CloseDB();
                    return;
                }
            }
            Lorrerex.eSolution.ePayroll.BO.Audit oldaudit = new Lorrerex.eSolution.ePayroll.BO.Audit();
            oldaudit.NewValue = "";
            oldaudit.Description = CompanyCode.Trim() + " - YEAR : " + Year;
            oldaudit.Operation = "DELETE";
            oldaudit.Otherdesciption = "Delete Housing Tab - " + SESSION_BATCH + " (" + SESSION_REVISION.ToString() + ")";
            oldaudit.TableName = "IRDX8A,IR8AREC";
            // The delete audit uses the overload that takes no parameter values and names both
            // tables.
            InsertAuditTrail(oldaudit, auditAdapter);

            DbConn.TransCommit();
            // Rebinding after commit finds no row, which clears the form and re-enables New.
            TabPanel2_DataBind();
            base.CloseDB();

            if (Page.IsValid) MsgBoxPayroll(this.Page, MessageIcon.Info, MsgBoxMessageType.Delete);
        }

        /// <summary>
        /// Discards unsaved edits by reloading the stored row.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            OpenDB();
            TabPanel2_DataBind();
            base.CloseDB();
            Session["IRAS.EMP_NO"] = ddlEmployee.SelectedValue;
        }
        protected void btnImport_Click(object sender, EventArgs e)
        {
        }
        protected void txtOCCP_FROM_TextChange(object sender, EventArgs e)
        {
            // Rejects From or To years later than the basis year; earlier years pass here and are
            // caught by the save check. The handler then fills the inclusive day count: 1 Jan to
            // 30 Jun 2023 is 180 days apart, giving 181. With only From filled, the count shows 0.
            if (txtOCCP_FROM.Text == "") return;

            if (txtOCCP_FROM.Text != string.Empty)
            {
                if (DateTime.Parse(txtOCCP_FROM.Text).Year > Convert.ToInt16(Year))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Occupation From must be same as basic year.");
                    return;
                }
            }
            if (txtOCCP_TO.Text != string.Empty)
            {
                if (DateTime.Parse(txtOCCP_TO.Text).Year > Convert.ToInt16(Year))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Occupation From must be same as basic year.");
                    return;
                }
            }
            double iDays = 0;
            if (!string.IsNullOrEmpty(txtOCCP_FROM.Text) && !string.IsNullOrEmpty(txtOCCP_TO.Text))
            {
                if (Convert.ToDateTime(txtOCCP_FROM.Text) > Convert.ToDateTime(txtOCCP_TO.Text))
                { MsgBoxPayroll(this.Page, MessageIcon.Warning, "From Date cannot be greater than To Date."); return; }

                TimeSpan ts = new TimeSpan();
                ts = Convert.ToDateTime(txtOCCP_TO.Text).Subtract(Convert.ToDateTime(txtOCCP_FROM.Text));
                iDays = ts.TotalDays + 1;
            }
            txtNO_OF_DAY.Text = iDays.ToString();
        }

        protected void txtOCCP_TO_FROM_TextChange(object sender, EventArgs e)
        {
            // Same steps as the From handler, but both dates must be filled first. From 1 Mar to
            // 31 Mar gives 30 + 1 = 31 days.
            if (txtOCCP_TO.Text == "") return;

            if (txtOCCP_TO.Text != "" && txtOCCP_FROM.Text == "")
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Occupation From can not be empty."); return;
            }
            if (txtOCCP_FROM.Text != "" && txtOCCP_TO.Text == "")
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Occupation To can not be empty."); return;
            }

            if (DateTime.Parse(txtOCCP_TO.Text).Year > Convert.ToInt16(Year))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Occupation To must be same as basics year.");
                return;
            }
            else if (DateTime.Parse(txtOCCP_FROM.Text).Year > Convert.ToInt16(Year))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Occupation From must be same as basics year.");
                return;
            }

            double iDays = 0;
            if (!string.IsNullOrEmpty(txtOCCP_FROM.Text) && !string.IsNullOrEmpty(txtOCCP_TO.Text))
            {
                if (Convert.ToDateTime(txtOCCP_FROM.Text) > Convert.ToDateTime(txtOCCP_TO.Text))
                { MsgBoxPayroll(this.Page, MessageIcon.Warning, "From Date cannot be greater than To Date."); return; }

                TimeSpan ts = new TimeSpan();
                ts = Convert.ToDateTime(txtOCCP_TO.Text).Subtract(Convert.ToDateTime(txtOCCP_FROM.Text));
                iDays = ts.TotalDays + 1;
            }
            txtNO_OF_DAY.Text = iDays.ToString();
        }
        protected void chkIsAddress_CheckedChanged(object sender, EventArgs e)
        {
            double iDays = 0;
            if (chkIsAddress.Checked)
            {
                DataTable dt = new DataTable();
                formsAdapter = new Adapters.FormsAdapter();
                OpenDB();
                // Ticking the box copies the home address from the employee record.
                if (!formsAdapter.GetAddressByEmpNo(ref DbConn, ref dt, ddlEmployee.SelectedValue))//check address in tbemployee
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    base.CloseDB(); return;
                }

                if (dt != null && dt.Rows.Count > 0)
                {
                    DataRow drItem = dt.Rows[0];
                    txtADDR1.Text = drItem["ADDR1"].ToString().Trim();
                    txtADDR2.Text = drItem["ADDR2"].ToString().Trim();
                    txtADDR3.Text = drItem["ADDR3"].ToString().Trim();
                    txtPOSTAL.Text = drItem["POSTAL_CODE"].ToString().Trim();

                    string sTermination = drItem["TERMINATION_DATE"].ToString().Trim();
                    // Dates are filled only when both are empty. To becomes a termination date
                    // whose year is after 1900, or else item.dToDate, and From becomes
                    // item.dFromDate. A termination on 15 Apr 2023 gives 1 Jan to 15 Apr: 104 + 1
                    // = 105 days.
                    if (txtOCCP_FROM.Text == string.Empty && txtOCCP_TO.Text == string.Empty)
                    {
                        if (sTermination != string.Empty)
                        {
                            if (Convert.ToDateTime(sTermination).Year > 1900)
                                txtOCCP_TO.Text = Convert.ToDateTime(sTermination).ToShortDateString();
                            else
                                txtOCCP_TO.Text = item.dToDate.ToShortDateString();
                        }
                        else txtOCCP_TO.Text = item.dToDate.ToShortDateString();

                        txtOCCP_FROM.Text = item.dFromDate.ToShortDateString();

                        TimeSpan ts = new TimeSpan();
                        ts = Convert.ToDateTime(txtOCCP_TO.Text).Subtract(Convert.ToDateTime(txtOCCP_FROM.Text));
                        iDays = ts.TotalDays + 1;
                        txtNO_OF_DAY.Text = iDays.ToString();
                    }
                }
                base.CloseDB();
            }
            else
            {
                // Unticking clears only the address lines and postal code; dates and day count
                // stay.
                txtADDR1.Text = "";
                txtADDR2.Text = "";
                txtADDR3.Text = "";
                txtPOSTAL.Text = "";

            }
        }

        protected void ddlTypeFurnish_CheckedChanged(object sender, EventArgs e)
        {
            // Changing type zeroes the computed utilities and residence value, so they must be
            // calculated again. It then enables the input the new type uses: annual value for P
            // and F, rent to landlord for N.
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
        #region DatabindDropdown

        private void ddlEmployee_DataBind()
        {
            DataTable EmployeeTable = new DataTable();
            ddlEmployee.Items.Clear();

            Adapters.FormsAdapter esolformADapter = new Adapters.FormsAdapter();

            // Reuses the ViewState list when Employee_GetAll has stored one. Only otherwise does
            // it query GetAllEmployee, which does not consult the IR21 flag.
            if (this.ViewState["TempEmployee"] == null)
            {
                if (!esolformADapter.GetAllEmployee(ref DbConn, false, item, ref EmployeeTable))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }
            }
            else
            {
                EmployeeTable = (DataTable)this.ViewState["TempEmployee"];
            }

            if (EmployeeTable != null && EmployeeTable.Rows.Count > 0)
            {
                string sEmployeeName = string.Empty;

                foreach (DataRow drItem in EmployeeTable.Rows)
                {
                    // Display text depends on EmployeeDisplaySequence: "1" gives NAME [NO], "2"
                    // the name alone, and any other value NO [NAME]. The item value is always the
                    // trimmed EMP_NO.
                    if (Adapters.PayrollSession.EmployeeDisplaySequence == "1")
                        sEmployeeName = drItem["EMP_NAME"].ToString().Trim() + " [" + drItem["EMP_NO"].ToString().Trim() + "]";
                    else if (Adapters.PayrollSession.EmployeeDisplaySequence == "2")
                        sEmployeeName = drItem["EMP_NAME"].ToString().Trim();
                    else
                        sEmployeeName = drItem["EMP_NO"].ToString().Trim() + " [" + drItem["EMP_NAME"].ToString().Trim() + "]";

                    string sItemValue = drItem["EMP_NO"].ToString().Trim();

                    // Text is upper-cased unless IsNotAutoUpperCase is "1".
                    if (Adapters.PayrollSession.IsNotAutoUpperCase != "1")
                    {
                        sEmployeeName = sEmployeeName.ToUpper();
                    }
                    ddlEmployee.Items.Add(new System.Web.UI.WebControls.ListItem(sEmployeeName, sItemValue));
                }
            }
        }

        private void Employee_GetAll()
        {
            Adapters.FormsAdapter esolAdapter = new Adapters.FormsAdapter();
            DataTable dt = new DataTable();
            // IR21 mode takes the list from GetAllEmployee_IR21; all other pages use
            // GetAllEmployee.
            if (IsIr21Appendix == "1")/*Use this sql for IR21 Appendix only or Dropdown Lookup*/
            {
                if (!esolAdapter.GetAllEmployee_IR21(ref DbConn, false, item, ref dt))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }
            }
            else
            {
                if (!esolAdapter.GetAllEmployee(ref DbConn, false, item, ref dt))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }
            }
            // EMP_NO becomes the primary key before caching, and setting it throws if the query
            // returned a duplicate employee number. On a failed query the method returns early and
            // the previous ViewState list stays.
            DataColumn[] dck = new DataColumn[1];
            dck[0] = dt.Columns["EMP_NO"];
            dt.PrimaryKey = dck;
            this.ViewState["TempEmployee"] = dt;
        }
        #endregion

        /*Databind*/

        private void TabPanel2_DataBind()
        {
            try
            {
                formsAdapter = new Adapters.FormsAdapter();
                sPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
                Year = sPeriod.Substring(0, 4).Trim(); //4 character year


                // Queries IRDX8A by employee, year, address slot, batch, company and revision into
                // Temp. Only row 0 of the result is used.
                if (!formsAdapter.IRDX8A_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), Year, "", "", ddlIrasAddress.SelectedValue, SESSION_BATCH, item.sCompanyCode, SESSION_REVISION))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, formsAdapter.ErrMsg);
                    base.CloseDB();
                    return;
                }

                DataRow drItem = null;
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    drItem = DbConn.dbDataSet.Tables["Temp"].Rows[0];
                    // Kept in session as the old values for the next update's audit trail.
                    Session["old_object"] = drItem;

                    hfID.Value = drItem["ID"].ToString();
                    txtADDR1.Text = drItem["ADDR1"].ToString().Trim();
                    txtADDR2.Text = drItem["ADDR2"].ToString().Trim();
                    txtADDR3.Text = drItem["ADDR3"].ToString().Trim();
                    // The address box is ticked whenever either of the first two address lines
                    // holds text.
                    if (txtADDR1.Text == string.Empty && txtADDR2.Text == string.Empty)
                    {
                        chkIsAddress.Checked = false;
                    }
                    else
                    {
                        chkIsAddress.Checked = true;
                    }
                    txtCAMERA.Text = drItem["CAMERA"].ToString().Trim() != string.Empty ? drItem["CAMERA"].ToString().Trim() : "0";
                    txtDRIVER.Text = drItem["DRIVER"].ToString().Trim() != string.Empty ? drItem["DRIVER"].ToString().Trim() : "0";
                    txtGOLFBAG.Text = drItem["GOLFBAG"].ToString().Trim() != string.Empty ? drItem["GOLFBAG"].ToString().Trim() : "0";
                    txtNO_OF_DAY.Text = drItem["NO_OF_DAY"].ToString().Trim() != string.Empty ? drItem["NO_OF_DAY"].ToString().Trim() : "0";
                    txtOCCP_FROM.Text = drItem["OCCP_FROM"].ToString().Trim() != string.Empty ? DateTime.Parse(drItem["OCCP_FROM"].ToString().Trim()).ToShortDateString() : "";
                    txtOCCP_TO.Text = drItem["OCCP_TO"].ToString().Trim() != string.Empty ? DateTime.Parse(drItem["OCCP_TO"].ToString().Trim()).ToShortDateString() : "";
                    txtPAGER.Text = drItem["PAGER"].ToString().Trim() != string.Empty ? drItem["PAGER"].ToString().Trim() : "0";
                    txtPOSTAL.Text = drItem["POSTAL"].ToString().Trim();
                    txtPUBLICUTILITIES.Text = drItem["PUBLICUTILITIES"].ToString().Trim() != string.Empty ? drItem["PUBLICUTILITIES"].ToString().Trim() : "0";
                    // RESIDENCE_VALUE is formatted with n2, so it shows group separators and two
                    // decimals, e.g. 7400 as 7,400.00 in a culture using commas.
                    txtRESIDENCE_VALUE.Text = drItem["RESIDENCE_VALUE"].ToString().Trim() != string.Empty ? Convert.ToDouble(drItem["RESIDENCE_VALUE"]).ToString("n2").Trim() : "0";
                    txtSERVANT.Text = drItem["SERVANT"].ToString().Trim() != string.Empty ? drItem["SERVANT"].ToString().Trim() : "0";
                    txtSUITCASE.Text = drItem["SUITCASE"].ToString().Trim() != string.Empty ? drItem["SUITCASE"].ToString().Trim() : "0";
                    txtTEL.Text = drItem["TEL"].ToString().Trim() != string.Empty ? drItem["TEL"].ToString().Trim() : "0";
                    txtUPKEEP.Text = drItem["UPKEEP"].ToString() != string.Empty ? drItem["UPKEEP"].ToString().Trim() : "0";
                    txtNO_OF_EMP_SHARE.Text = drItem["NO_OF_EMP_SHARE"].ToString() != string.Empty ? drItem["NO_OF_EMP_SHARE"].ToString().Trim() : "0";
                    txtRentPaidByEmp.Text = drItem["AV_RENT_EMPLOYEE"].ToString() != string.Empty ? drItem["AV_RENT_EMPLOYEE"].ToString().Trim() : "0";
                    txtRentPaidIncludeRental.Text = drItem["FURNITURE_RENT"].ToString() != string.Empty ? drItem["FURNITURE_RENT"].ToString().Trim() : "0";
                    txtTOT_OF_FURNITURE.Text = drItem["FURNITURE_VALUE"].ToString().Trim() != string.Empty ? drItem["FURNITURE_VALUE"].ToString().Trim() : "0";
                    // An empty indicator falls back to N.
                    ddlTypeofFurnished.SelectedValue = drItem["FURNITURE_INDICATOR"].ToString().Trim() != string.Empty ? drItem["FURNITURE_INDICATOR"].ToString().Trim() : "N";
                    txtAvPremisesForPeriodProvide.Text = drItem["AV_RENT_EMPLOYER"].ToString().Trim() != string.Empty ? drItem["AV_RENT_EMPLOYER"].ToString().Trim() : "0";
                    txtAVRentPaindbyEmployer.Text = drItem["VALUE_OF_FURNITURE"].ToString().Trim() != string.Empty ? drItem["VALUE_OF_FURNITURE"].ToString().Trim() : "0";

                    // For P and F, the rent-to-landlord box is forced to 0.00 and the taxable
                    // value is rebuilt as prorated value plus utilities. For N, taxable equals the
                    // rent to landlord.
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

                    // A loaded row puts the page in edit mode; no row clears the form and offers
                    // New instead.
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
            catch (Exception ex)
            {
                // Any exception is rethrown as a new Exception carrying only the original message.
                throw new Exception(ex.Message);
            }
        }

        private void TabPanel2_Clear()
        {
            // Resets every input to blank or zero and the type to N. hfID keeps its previous
            // value.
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

        protected void Paginate(object sender, System.Web.UI.WebControls.CommandEventArgs e)
        {
            OpenDB();

            formsAdapter = new Adapters.FormsAdapter();

            // Navigation relies on ROWNO in the cached list running from 0 to count-1. First
            // selects 0 and last selects count-1 (9 of 10 rows). Previous and next look up the
            // current employee's ROWNO and select one less or one more, so ROWNO 3 moves to 2 or
            // 4.
            intTotalcount = ((DataTable)this.ViewState["TempEmployee"]).Rows.Count;


            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO=0");
                    break;
                case "prev":
                    if (intTotalcount > 0)
                    {
                        dr = ((DataTable)this.ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                        dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) - 1) + "'");
                    }
                    break;
                case "next":
                    // intCurIndex is still 0 at this point of the postback, so the guard reduces
                    // to the list having more than one row.
                    if (intCurIndex < intTotalcount - 1)
                    {
                        dr = ((DataTable)this.ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");
                        dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) + 1) + "'");
                    }
                    break;
                case "last":
                    dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(intTotalcount - 1) + "'");
                    break;
            }

            // A null dr, from an unmatched command, clears the selection.
            ddlEmployee.SelectedValue = dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "";
            TabPanel2_DataBind();

            // After rebinding, the employee lookup refreshes the session employee, and then the
            // submitted check and button states are updated.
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
                CheckValidateSubmitted();
                base.CloseDB();
                MoveButtonDisable();
            }
        }
        private void MoveButtonDisable()
        {
            // Finds the selected employee's row so its ROWNO can set the position.
            if (((DataTable)this.ViewState["TempEmployee"]) != null)
                if (((DataTable)this.ViewState["TempEmployee"]).Rows.Count > 0)
                    dr = ((DataTable)this.ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim() + "'");

            // intCurIndex is the current ROWNO and intTotalcount the last index. With 5 rows and
            // ROWNO 4 both are 4, so Next and Last are disabled; at ROWNO 0, First and Previous
            // are disabled.
            if (ddlEmployee.SelectedValue.Trim() != string.Empty)
            {
                intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
                intTotalcount = ((DataTable)this.ViewState["TempEmployee"]).Rows.Count - 1;
            }
            else
            {
                intCurIndex = 0;
                intTotalcount = 0;
            }

            // A single-row list sets both values to 0, which disables all four move buttons.
            if (((DataTable)this.ViewState["TempEmployee"]).Rows.Count == 1)
            {
                intCurIndex = 0;
                intTotalcount = 0;
            }

            // The Bw class variants mark the disabled look of each move button.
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
        /// Clears the inputs only; buttons, CommandArgument and the stored session row are
        /// untouched.
        /// </summary>
        protected void btnClear_Click(object sender, EventArgs e)
        {
            TabPanel2_Clear();
        }
    }
}
