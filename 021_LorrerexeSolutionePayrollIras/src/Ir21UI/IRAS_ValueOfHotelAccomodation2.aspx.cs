/*
 * Code-behind for a web form where a user views and maintains one employee's yearly hotel,
 * home-passage, interest and holiday benefit amounts in the IRDX8A table, one employee at a time.
 * Page_Load rebuilds the shared CommonClass context (company, year, date range, user, batch) from
 * session tokens on every request, and on first load fills the employee list into ViewState and
 * binds the selected employee's record. The dropdown, the hidden button and the
 * first/previous/next/last buttons all end in TabPanel3_DataBind, which reloads the record and
 * sets which of New, Save and Delete are enabled. Save inserts or updates depending on
 * btnSave.CommandArgument and, for amendment batches, also creates or refreshes the matching
 * IR8A_ADJ row and writes audit entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Data;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.Solution.Shared;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Iras.Ir21UI
{
    public partial class IRAS_ValueOfHotelAccomodation2 : IrasBasePage
    {
        /// <summary>
        /// Recreated inside each handler that touches the database, so no adapter state carries
        /// over between requests.
        /// </summary>
        private IRASAdapter irasAdapter;
        /// <summary>
        /// Shared request context passed to the adapters; Page_Load fills it on every request,
        /// including postbacks, so click handlers can read its dates, year and user fields.
        /// </summary>
        private CommonClass item = new CommonClass();
        /// <summary>
        /// Result of the last Select on the cached employee table; Paginate sets it and
        /// MoveButtonDisable reads and overwrites it.
        /// </summary>
        DataRow[] dr = null;
        LoginToken loginToken;
        PayrollToken ePayrollToken;
        private string sPeriod = String.Empty;
        string Year = String.Empty;
        int iCalendarYear = 0;
        /// <summary>
        /// Position and count used by the move buttons; a new page object is built for each
        /// request, so both start at 0 until Paginate or MoveButtonDisable sets them.
        /// </summary>
        int intCurIndex = 0;
        int intTotalcount = 0;
        /// <summary>
        /// Employee currently shown; yields an empty string when the session key is missing or
        /// empty, which Page_Load uses to skip loading on first visit.
        /// </summary>
        private string EMP_NO
        {
            get
            {
                if (Session["IRAS.EMP_NO"] != null && Session["IRAS.EMP_NO"].ToString() != String.Empty)
                    return Session["IRAS.EMP_NO"].ToString();
                else
                    return String.Empty;
            }
        }
        private string EDIT_EMP_NO
        {
            get
            {
                if (Session["IRAS.EDIT_EMP_NO"] != null)
                {
                    if (Session["IRAS.EDIT_EMP_NO"].ToString() != String.Empty)
                        return Session["IRAS.EDIT_EMP_NO"].ToString();
                }

                return String.Empty;
            }

        }
        private string SESSION_BATCH
        {
            get
            {
                if (Session["IRAS.BATCH"] != null)
                {
                    if (Session["IRAS.BATCH"].ToString() != String.Empty)
                        return Session["IRAS.BATCH"].ToString();
                }
                return String.Empty;
            }
        }
        private string SESSION_SelectedCompanyCode
        {
            get
            {
                if (Session["IRAS.SelectedCompanyCode"] != null)
                {
                    if (Session["IRAS.SelectedCompanyCode"].ToString() != String.Empty)
                        return Session["IRAS.SelectedCompanyCode"].ToString();
                }
                return String.Empty;
            }
        }
        /// <summary>
        /// Returns the raw session value, or "" when absent; Page_PreRender treats only "0" as
        /// read-only.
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
        /// "1" when the page is opened as an IR21 appendix; this switches the date range to a
        /// single month, the employee query and which close button is hidden.
        /// </summary>
        private string IsIr21Appendix
        {
            get
            {
                if (Session["IR21.APPENDIX"] != null)
                {
                    if (Session["IR21.APPENDIX"].ToString() != String.Empty)
                        return Session["IR21.APPENDIX"].ToString();
                }
                return String.Empty;
            }
        }
        /// <summary>
        /// Trims and strips thousands separators before converting, so " 1,234.50 " gives 1234.50.
        /// An empty string throws a FormatException, which is why btnSave_Click first replaces
        /// empty boxes with "0".
        /// </summary>
        protected decimal ConvertToDecimal(string Value)
        {
            return Convert.ToDecimal(Value.Trim().Replace(",", ""));
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // Marks the third tab of the master page as the active one.
            HtmlAnchor anchor = (HtmlAnchor)Master.FindControl("tab3");
            anchor.Attributes.Add("class", "nav-link active");

            Session["success_year_off_assessment"] = null;

            Year = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year;

            // The day count for the year is written to a hidden field for client-side use.
            hidCalendarDay.Value = CommonAdapter.CalendarDays(Year).ToString();

            loginToken = this.Session["LoginToken"] as LoginToken;
            ePayrollToken = this.Session["PayrollToken"] as PayrollToken;

            EMSGlobal _EMSGlobal = new EMSGlobal();

            // In the multi-company mode the company comes from the session selection; otherwise
            // from the payroll token.
            if (PayrollSession.IsMcoVersion == "1")
            {
                item.sCompanyCode = SESSION_SelectedCompanyCode;
                item.sRCBNo = PayrollSession.CompanyRegistrationNumber;
            }
            else
            {
                item.sCompanyCode = ((PayrollToken)this.Session["PayrollToken"]).SCompanyCode.ToString().Trim();
                // "ALL" is not a single company, so the page warns and stops here; nothing below
                // runs, including the first-load data binding.
                if (item.sCompanyCode.ToUpper() == "ALL")
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please select the company.");
                    return;
                }
            }

            #region Edit Employee
            // The employee to edit is chosen in priority order: query string, then a newly added
            // employee, then the last edited one. Both session keys are kept in step so later
            // requests resolve the same employee.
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
                    // Only this path marks the context as adding a new employee.
                    item.IsAddNew = true;
                }
                else if (Session["IRAS.EDIT_EMP_NO"] != null)
                {
                    item.UDEditEmpNo = (string)Session["IRAS.EDIT_EMP_NO"];
                    Session["IRAS.EMP_NO"] = item.UDEditEmpNo;
                    Session["IRAS.EDIT_EMP_NO"] = item.UDEditEmpNo;
                }
            }
            #endregion

            if (((LoginToken)HttpContext.Current.Session["LoginToken"]) != null)
            {
                item.sYear = loginToken.Year;
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;


                // The strings are day first and are parsed with the current culture. For year
                // "2023" the range is 1 Jan to 31 Dec 2023, the IRAS year becomes 2024, the
                // periods "202301" to "202312" and the previous-year periods "202201" to "202212".
                item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
                item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);

                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";

                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";

                item.UDRecordType = "A8A";
            }

            // For an IR21 appendix the range narrows to one month while the period strings still
            // span the whole year. For month "03" of 2023, dToDate is 1 Mar plus one month minus
            // one day, that is 31 Mar 2023.
            if (IsIr21Appendix == "1")
            {
                item.sYear = loginToken.Year;
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.sMonth = loginToken.Month;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;


                item.dFromDate = Convert.ToDateTime("01/" + item.sMonth + "/" + item.sYear);
                item.dToDate = (new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1)).AddMonths(1).AddDays(-1);

                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";

                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";

            }

            if (((PayrollToken)this.Session["PayrollToken"]) != null)
            {
                item.sXquery = ePayrollToken.XQuery;
                item.sUserID = ePayrollToken.SUserId;

                // Falls back to the employee number from the login token when the payroll token
                // has no user id.
                if (String.IsNullOrEmpty(item.sUserID))
                {
                    item.sUserID = item.sEmpNo;
                }

                item.sCountryName = ePayrollToken.Country;

                // Only Singapore maps to a currency code; any other country leaves sCountryCode as
                // it was.
                switch (item.sCountryName)
                {
                    case "SINGAPORE":
                        item.sCountryCode = "SGD";
                        break;
                }
            }

            item.sUquery = _EMSGlobal.EmsGlobalQuery();

            item.sBatchIndicator = SESSION_BATCH;

            lblSelectedCompany.Text = item.sCompanyCode;

            item.IsMcoVersion = PayrollSession.IsMcoVersion == "1" ? true : false;

            // Only one of the two close buttons stays visible, depending on the appendix mode.
            if (IsIr21Appendix == "1")
                closeFormIras.Visible = false;
            else
                closeFormIr21.Visible = false;

            // Batch indicator "O" is labelled as an original record and "A" as an amendment; any
            // other value shows no label.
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

            // One-time setup: the database connection is opened here and closed before leaving,
            // including on the early error return.
            if (!IsPostBack)
            {
                Year = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year;
                iCalendarYear = CommonAdapter.CalendarDays(Year);

                btnSave.CommandArgument = "Edit";

                OpenDB();

                if (EMP_NO != String.Empty)
                {
                    irasAdapter = new IRASAdapter();
                    // Loads the employee into the "Temp" table; the row count checked below comes
                    // from this load.
                    if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", EMP_NO, "", ""))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                        CloseDB();
                        return;
                    }

                    //Get All Employee
                    Employee_GetAll();

                    //Employee Combobox
                    ddlEmployee_DataBind();

                    if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                    {
                        // select emp code from Employee_GetByEMP_NO
                        ddlEmployee.SelectedValue = EMP_NO;
                    }

                    // Binding happens after the dropdown selection is set, because
                    // TabPanel3_DataBind and MoveButtonDisable both read
                    // ddlEmployee.SelectedValue.
                    TabPanel3_DataBind();
                    MoveButtonDisable();


                }

                if (ddlEmployee != null)
                    lblTotalCount.Text = ddlEmployee.Items.Count.ToString();

                CloseDB();
            }

            // Registered on every request, not only the first load.
            JqueryConfirmDialog(85);
        }
        protected void Page_PreRender(object sender, EventArgs e)
        {
            // A value of "0" locks the whole form. Otherwise the edit panel is enabled only while
            // New is disabled, which TabPanel3_DataBind and btnNew_Click arrange when a record
            // exists or a new one is being entered.
            if (SESSION_IsEnabledToEdit != null && SESSION_IsEnabledToEdit.ToString() == "0")
            {
                btnSave.Enabled = false;
                btnNew.Enabled = false;
                btnCancel.Enabled = false;

                pnlMain.Enabled = false;
            }
            else
                pnlMain.Enabled = !btnNew.Enabled;

            // For original or amendment batches an empty employee list also locks all actions.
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
        /// Reloads the selected employee's record; unlike the dropdown handler it leaves the move
        /// buttons as they are.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            OpenDB();
            irasAdapter = new IRASAdapter();

            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                CloseDB();
                return;
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                // The session key follows the employee number as stored in the database row, not
                // the raw dropdown value.
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            TabPanel3_DataBind();

            CloseDB();
        }
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            irasAdapter = new IRASAdapter();

            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue, "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                CloseDB();
                return;
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }
            TabPanel3_DataBind();

            // Recomputes the move-button state for the newly selected employee.
            MoveButtonDisable();
            CloseDB();
        }
        protected void btnNew_Click(object sender, EventArgs e)
        {
            // Switches Save from update to insert mode; btnSave_Click branches on this argument.
            btnSave.CommandArgument = "Save";

            btnSave.Enabled = true;
            btnNew.Enabled = false;
            btnDelete.Enabled = false;

            TabPanel3_Clear();
        }
        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Runs after Page_Load, so item.dFromDate and item.dToDate already hold this request's
            // range. For 1 Jan to 31 Dec 2023 the span is 364 days, plus 1 gives 365.
            double noOfDays = 0;
            bool isIr8aAdjGenerated = false;
            // Previous row kept in session, used as the old values for the update audit entry;
            // null when the key is empty.
            DataRow rowIr8aAdj_Old = Session["old_object"] != null ? (DataRow)Session["old_object"] : null;

            TimeSpan ts = new TimeSpan();
            ts = item.dToDate.Subtract(item.dFromDate);
            noOfDays = ts.TotalDays + 1;


            // Empty boxes become "0" so the parsing and ConvertToDecimal calls below do not throw.
            if (txtCOST_OF_HOME.Text == String.Empty) txtCOST_OF_HOME.Text = "0";
            if (txtHOME_PASSAGE_WIFE.Text == String.Empty) txtHOME_PASSAGE_WIFE.Text = "0";
            if (txtHOME_PASSAGE_CHILD.Text == String.Empty) txtHOME_PASSAGE_CHILD.Text = "0";
            if (txtHOME_PASSAGE_SELF.Text == String.Empty) txtHOME_PASSAGE_SELF.Text = "0";
            if (txtHotelAccommodation.Text == String.Empty) txtHotelAccommodation.Text = "0";
            if (txtHotelAmount.Text == String.Empty) txtHotelAmount.Text = "0";
            if (txtInterestPayment.Text == String.Empty) txtInterestPayment.Text = "0";
            if (txtFreeorSubsidised.Text == String.Empty) txtFreeorSubsidised.Text = "0";


            // The company for writes comes from the payroll session, or from the selected-company
            // label in multi-company mode.
            string COMPANY_CODE = PayrollSession.sCompanyCode;
            if (PayrollSession.IsMcoVersion == "1")
                COMPANY_CODE = lblSelectedCompany.Text;

            // Outside amendment batches, a save is refused when HotelAccommodation is less than
            // HotelAmount; for example 100 against 200 is rejected, 200 against 100 passes.
            if (SESSION_BATCH != "A")
            {
                if (double.Parse(txtHotelAccommodation.Text.Trim()) < double.Parse(txtHotelAmount.Text.Trim()))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Hotel Amount must greater than Hotel Accommodation.");
                    return;
                }
            }

            // The first four characters of the period are the year: "202312" gives "2023".
            sPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();

            Year = sPeriod.Substring(0, 4).Trim();

            // Column values shared by both the update and the insert paths; the insert path adds
            // more keys further down.
            Dictionary<string, object> item_0 = new Dictionary<string, object>();
            item_0.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
            item_0.Add("YEAR", Year);
            item_0.Add("HOTEL_ACCOMMODATION", ConvertToDecimal(txtHotelAccommodation.Text.Trim()));
            item_0.Add("HOTEL_AMT", ConvertToDecimal(txtHotelAmount.Text.Trim()));
            item_0.Add("COST_OF_HOME", ConvertToDecimal(txtCOST_OF_HOME.Text.Trim()));
            item_0.Add("HOME_PASSAGE_SELF", ConvertToDecimal(txtHOME_PASSAGE_SELF.Text.Trim()));
            item_0.Add("HOME_PASSAGE_WIFE", ConvertToDecimal(txtHOME_PASSAGE_WIFE.Text.Trim()));
            item_0.Add("HOME_PASSAGE_CHILD", ConvertToDecimal(txtHOME_PASSAGE_CHILD.Text.Trim()));
            item_0.Add("QHQ_STATUS", "");
            item_0.Add("INTEREST_PAYMENT", ConvertToDecimal(txtInterestPayment.Text.Trim()));
            item_0.Add("FREE_HOLIDAY", ConvertToDecimal(txtFreeorSubsidised.Text.Trim()));
            item_0.Add("BATCH_IND", SESSION_BATCH);
            item_0.Add("COMPANYCODE", COMPANY_CODE);

            OpenDB();
            irasAdapter = new IRASAdapter();

            //Audit Trail
            AuditAdapter aud = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, ddlEmployee.SelectedValue.Trim());

            //update 
            if (btnSave.CommandArgument == "Edit")
            {
                Dictionary<string, object> item_1 = new Dictionary<string, object>();
                item_1.Add("ID", Convert.ToInt32(hfID.Value));

                if (!irasAdapter.IRDX8A_Update(ref DbConn, item_0, item_1, false, COMPANY_CODE, item.sYear, ddlEmployee.SelectedValue, SESSION_BATCH))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, irasAdapter.ErrMsg);
                    CloseDB();
                    return;
                }

                Audit objAudit1;

                objAudit1 = new global::Lorrerex.eSolution.ePayroll.BO.Audit();

                objAudit1.Description = COMPANY_CODE.Trim() + " - YEAR : " + item.sYear;
                objAudit1.Operation = "UPDATE";
                objAudit1.Otherdesciption = "Update Hotel/Travel Tab - " + SESSION_BATCH;
                objAudit1.TableName = "IRDX8A";

                InsertAuditTrail(item_0, objAudit1, aud, rowIr8aAdj_Old);

                // In an amendment batch, an existing IR8A_ADJ record of type "C" for this employee
                // and year gets its value-in-kind refreshed from the recalculated appendix data.
                if (SESSION_BATCH == "A")
                {
                    bool isExist = false;
                    EMSGlobal eg = new EMSGlobal();

                    eg.CheckHasRecord(ref DbConn, true, ref isExist, "IR8A_ADJ", "EMPCODE", "IRYEAR", "TYPE", "BATCH_IND",
                                                    ddlEmployee.SelectedValue, Year, "C", "A");

                    if (isExist)
                    {
                        string msg = "";


                        IRAS_REPORT iR = new IRAS_REPORT();

                        // This path takes the appendix employee from the session value, while the
                        // insert path takes it from the dropdown.
                        item.AppendixEmployee = EMP_NO;
                        item.sBatchIndicator = "A";

                        if (!iR.GetAppendixParameter(ref DbConn, true, item, ref msg))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, msg);
                            DbConn.TransRollback();
                            CloseDB();
                            return;
                        }

                        decimal valueInKind = 0;

                        DataTable dtData = DbConn.dbDataSet.Tables["dt_APPENDIX8A"];

                        if (dtData != null && dtData.Rows.Count > 0)
                        {
                            // Value-in-kind is column "AG" of the first appendix row, or 0 when
                            // the appendix table is missing or empty.
                            valueInKind = Convert.ToDecimal(dtData.Rows[0]["AG"]);
                        }

                        DataTable dtset1 = DbConn.dbDataSet.Tables["sTempCheckThreeCol"];
                        // The row ID is read from the sTempCheckThreeCol table in the connection's
                        // DataSet, which the code expects to hold the matched IR8A_ADJ record.
                        string id = DbConn.dbDataSet.Tables["sTempCheckThreeCol"].Rows[0]["ID"].ToString();

                        Dictionary<string, object> item_4 = new Dictionary<string, object>();
                        item_4.Add("VALUEINKIND", valueInKind);

                        Dictionary<string, object> item_5 = new Dictionary<string, object>();
                        item_5.Add("ID", id);

                        if (!irasAdapter.UpdateTable(ref DbConn, true, "IR8A_ADJ", item_4, item_5, COMPANY_CODE, item.sYear, ddlEmployee.SelectedValue, ""))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                            DbConn.TransRollback();
                            CloseDB();
                            return;
                        }

                        Audit objAudit2;

                        objAudit2 = new global::Lorrerex.eSolution.ePayroll.BO.Audit();

                        objAudit2.Description = COMPANY_CODE.Trim() + " - YEAR : " + item.sYear;
                        objAudit2.Operation = "UPDATE";
                        objAudit2.Otherdesciption = "Hotel/Travel Tab - Update Value In Kind";
                        objAudit2.TableName = "IR8A_ADJ";

                        InsertAuditTrail(item_4, objAudit2, aud, dtset1.Rows[0]);

                    }
                }
            }
            //insert  
            else if (btnSave.CommandArgument == "Save")
            {
                DbConn.TransBegin();

                // Fixed defaults for the columns this form does not edit.
                item_0.Add("ID_TYPE", "F");
                item_0.Add("REC_ID", "O");
                item_0.Add("GRATUITY_REMARK", "NA");
                item_0.Add("DETAIL_SHARE", "NA");
                item_0.Add("BENEFIT_REMARK", "NA");
                item_0.Add("LUMPSUM_DESC1", "NA");
                item_0.Add("LUMPSUM_DESC2", "NA");
                item_0.Add("TAX_REMARK", "NA");
                item_0.Add("NO_OF_EMP_SHARE", "0");
                item_0.Add("INCOME_TAX", "N");
                DataTable dt = new DataTable();
                // The bonus-declared date is copied when present and stored as a database null
                // when blank; if the lookup itself fails, the key is not added at all.
                if (irasAdapter.GetBonusDeclaredDate(ref DbConn, true, item, ref dt))
                {
                    if (dt != null && dt.Rows.Count > 0 && dt.Rows[0]["1998_BONUS_DECLARED"].ToString() != String.Empty)
                        item_0.Add("1998_BONUS_DECLARED", Convert.ToDateTime(dt.Rows[0]["1998_BONUS_DECLARED"]));
                    else
                        item_0.Add("1998_BONUS_DECLARED", DBNull.Value);
                }

                if (!irasAdapter.IRDX8A_Insert(ref DbConn, item_0, null, true, COMPANY_CODE, item.sYear, ddlEmployee.SelectedValue, SESSION_BATCH))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                    CloseDB();
                    return;
                }

                // The eight amount columns are passed as the exception list to GetAuditParameter
                // when building the insert audit entry.
                string[] exceptObj = new string[8] { "HOTEL_ACCOMMODATION" , "HOTEL_AMT",
                    "COST_OF_HOME","HOME_PASSAGE_SELF","HOME_PASSAGE_WIFE","HOME_PASSAGE_CHILD",
                    "INTEREST_PAYMENT","FREE_HOLIDAY"};

                Dictionary<string, object> dictionary = GetAuditParameter(item_0, exceptObj);

                Audit objAudit1;

                objAudit1 = new global::Lorrerex.eSolution.ePayroll.BO.Audit();

                objAudit1.Description = COMPANY_CODE.Trim() + " - YEAR : " + item.sYear;
                objAudit1.Operation = "INSERT";
                objAudit1.Otherdesciption = "Insert Hotel/Travel Tab - " + SESSION_BATCH;
                objAudit1.TableName = "IRDX8A";

                InsertAuditTrail(dictionary, objAudit1, aud, null);

                // Amendment batch: the appendix is recalculated, then an IR8A_ADJ record for this
                // employee and year is inserted if none exists or has its value-in-kind updated if
                // one does.
                if (SESSION_BATCH == "A")
                {
                    bool isExist = false;
                    string msg = "";

                    EMSGlobal eg = new EMSGlobal();

                    IRAS_REPORT iR = new IRAS_REPORT();

                    item.AppendixEmployee = ddlEmployee.SelectedValue.Trim();
                    item.sBatchIndicator = "A";

                    if (!iR.GetAppendixParameter(ref DbConn, true, item, ref msg))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, msg);
                        DbConn.TransRollback();
                        CloseDB();
                        return;
                    }

                    decimal valueInKind = 0;

                    dt = DbConn.dbDataSet.Tables["dt_APPENDIX8A"];

                    if (dt != null && dt.Rows.Count > 0)
                    {
                        valueInKind = Convert.ToDecimal(dt.Rows[0]["AG"]);
                    }

                    eg.CheckHasRecord(ref DbConn, true, ref isExist, "IR8A_ADJ", "EMPCODE", "IRYEAR", "TYPE", "BATCH_IND",
                                                    ddlEmployee.SelectedValue, Year, "C", "A");

                    // A newly inserted adjustment row sets isIr8aAdjGenerated, which selects the
                    // longer success message at the end.
                    if (!isExist)
                    {
                        //######################### SETUP IR8A ADJ #########################

                        Dictionary<string, object> item_1 = new Dictionary<string, object>();
                        item_1.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                        item_1.Add("IRYEAR", Year);
                        item_1.Add("TYPE", "C");
                        item_1.Add("BATCH_IND", "A");
                        item_1.Add("VALUEINKIND", valueInKind);
                        if (PayrollSession.IsMcoVersion == "1")
                            item_1.Add("COMPANYCODE", lblSelectedCompany.Text);
                        else
                            item_1.Add("COMPANYCODE", PayrollSession.sCompanyCode);

                        if (!irasAdapter.InsertTable(ref DbConn, true, "IR8A_ADJ", item_1, COMPANY_CODE, item.sYear, ddlEmployee.SelectedValue, SESSION_BATCH))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                            DbConn.TransRollback();
                            CloseDB();
                            return;
                        }

                        isIr8aAdjGenerated = true;

                        string[] exceptObj2 = new string[3] { "TYPE", "BATCH_IND", "VALUEINKIND" };
                        Dictionary<string, object> dictionary2 = GetAuditParameter(item_1, exceptObj2);

                        Audit objAudit2;

                        objAudit2 = new global::Lorrerex.eSolution.ePayroll.BO.Audit();

                        objAudit2.Description = COMPANY_CODE.Trim() + " - YEAR : " + item.sYear;
                        objAudit2.Operation = "INSERT";
                        objAudit2.Otherdesciption = "Hotel/Travel Tab - Generate Adjustment Amendment Record";
                        objAudit2.TableName = "IR8A_ADJ";

                        InsertAuditTrail(dictionary2, objAudit2, aud, null);

                    }
                    else
                    {

                        DataTable dtset1 = DbConn.dbDataSet.Tables["sTempCheckThreeCol"];
                        string id = DbConn.dbDataSet.Tables["sTempCheckThreeCol"].Rows[0]["ID"].ToString();

                        Dictionary<string, object> item_2 = new Dictionary<string, object>();
                        item_2.Add("VALUEINKIND", valueInKind);

                        Dictionary<string, object> item_3 = new Dictionary<string, object>();
                        item_3.Add("ID", id);

                        if (!irasAdapter.UpdateTable(ref DbConn, true, "IR8A_ADJ", item_2, item_3, COMPANY_CODE, item.sYear, ddlEmployee.SelectedValue, ""))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                            DbConn.TransRollback();
                            CloseDB();
                            return;
                        }

                        Audit objAudit2;

                        objAudit2 = new global::Lorrerex.eSolution.ePayroll.BO.Audit();

                        objAudit2.Description = COMPANY_CODE.Trim() + " - YEAR : " + item.sYear;
                        objAudit2.Operation = "UPDATE";
                        objAudit2.Otherdesciption = "Hotel/Travel Tab - Update Value In Kind";
                        objAudit2.TableName = "IR8A_ADJ";

                        InsertAuditTrail(item_2, objAudit2, aud, dtset1.Rows[0]);

                    }
                }

                // After commit the form is rebound and all three session keys point at the saved
                // employee, so the next Page_Load treats it as newly added.
                DbConn.TransCommit();
                TabPanel3_DataBind();
                Session["IRAS.EMP_NO"] = ddlEmployee.SelectedValue;
                Session["IRAS.EDIT_EMP_NO"] = ddlEmployee.SelectedValue;
                Session["add_new_emp_no"] = ddlEmployee.SelectedValue;
            }

            if (isIr8aAdjGenerated)
                MsgBoxPayroll(this.Page, MessageIcon.Info, "Save Successfully.<br>System will auto generate IR8A Amendment.");
            else
                MsgBoxPayroll(this.Page, MessageIcon.Info, MsgBoxMessageType.Save);


            CloseDB();

            // Whichever mode ran, Save goes back to update mode and Delete becomes available for
            // the stored row.
            btnSave.CommandArgument = "Edit";

            btnNew.Enabled = false;
            btnDelete.Enabled = true;
        }
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            sPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();

            // Rows are deleted by employee, year and batch indicator, not by the ID held in hfID.
            Year = sPeriod.Substring(0, 4).Trim();

            string COMPANY_CODE = PayrollSession.sCompanyCode;
            if (PayrollSession.IsMcoVersion == "1")
                COMPANY_CODE = lblSelectedCompany.Text;

            Dictionary<string, object> item_0 = new Dictionary<string, object>();
            item_0.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
            item_0.Add("YEAR", Year);
            item_0.Add("BATCH_IND", SESSION_BATCH);

            OpenDB();
            irasAdapter = new IRASAdapter();

            //Audit Trail
            AuditAdapter aud = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, ddlEmployee.SelectedValue.Trim());

            if (!irasAdapter.IRDX8A_Delete(ref DbConn, item_0, false))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                CloseDB();
                return;
            }
            else
            {
                // The form is rebound before the audit is written, so it shows the cleared state
                // with New enabled.
                MsgBoxPayroll(this.Page, MessageIcon.Info, MsgBoxMessageType.Delete);

                TabPanel3_DataBind();

                //Audit
                Audit objAudit = new global::Lorrerex.eSolution.ePayroll.BO.Audit();
                objAudit.NewValue = "";
                objAudit.Description = COMPANY_CODE.Trim() + " - YEAR : " + Year;
                objAudit.Operation = "DELETE";
                objAudit.Otherdesciption = "Delete Hotel/Travel Tab - " + SESSION_BATCH;
                objAudit.TableName = "IRDX8A";

                InsertAuditTrail(objAudit, aud);

                CloseDB();
            }
        }
        /// <summary>
        /// Discards unsaved edits by reloading the stored record, which also restores the button
        /// states.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            OpenDB();
            TabPanel3_DataBind();
            CloseDB();
            Session["IRAS.EMP_NO"] = ddlEmployee.SelectedValue;
        }
        protected void btnImport_Click(object sender, EventArgs e)
        {
        }
        protected void rdoIRASType_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            TabPanel3_DataBind();
            CloseDB();
        }
        /// <summary>
        /// Uses the ViewState table from Employee_GetAll when present; only without it does it
        /// query, and then always with the non-IR21 query.
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            CommonAdapter _CommonAdapter = new CommonAdapter();
            DataTable _DataTable = new DataTable();

            ddlEmployee.Items.Clear();

            if (this.ViewState["TempEmployee"] == null)
            {
                _CommonAdapter = new CommonAdapter();

                if (!_CommonAdapter.GetAllEmployee(ref DbConn, false, item, ref _DataTable))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }
            }
            else
            {
                _DataTable = (DataTable)ViewState["TempEmployee"];
            }

            if (_DataTable != null && _DataTable.Rows.Count > 0)
            {
                string text = String.Empty;
                foreach (DataRow dr in _DataTable.Rows)
                {
                    // Display sequence "1" gives "NAME [NO]", "2" gives the name alone, and any
                    // other value gives "NO [NAME]", for example "E01 [NAME]". The item value is
                    // always the trimmed EMP_NO.
                    if (PayrollSession.EmployeeDisplaySequence == "1")
                        text = dr["EMP_NAME"].ToString().Trim() + " [" + dr["EMP_NO"].ToString().Trim() + "]";
                    else if (PayrollSession.EmployeeDisplaySequence == "2")
                        text = dr["EMP_NAME"].ToString().Trim();
                    else
                        text = dr["EMP_NO"].ToString().Trim() + " [" + dr["EMP_NAME"].ToString().Trim() + "]";

                    string value = dr["EMP_NO"].ToString().Trim();

                    // Text is upper-cased unless the session setting is "1".
                    if (PayrollSession.IsNotAutoUpperCase != "1")
                    {
                        text = text.ToUpper();
                    }

                    ddlEmployee.Items.Add(new ListItem(text, value));
                }
            }
        }
        /// <summary>
        /// Chooses the IR21 or the standard employee query, keys the table on EMP_NO and caches it
        /// in ViewState for the dropdown and the move buttons on later postbacks.
        /// </summary>
        private void Employee_GetAll()
        {
            CommonAdapter _CommonAdapter = new CommonAdapter();
            DataTable _DataTable = new DataTable();

            //Get All Employee
            if (IsIr21Appendix == "1")
            {
                if (!_CommonAdapter.GetAllEmployee_IR21(ref DbConn, false, item, ref _DataTable))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    // On a failed query the method returns before keying and caching, so ViewState
                    // keeps whatever it held.
                    return;
                }
            }
            else
            {
                if (!_CommonAdapter.GetAllEmployee(ref DbConn, false, item, ref _DataTable))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }
            }

            //change primary key to EMP_NO
            System.Data.DataColumn[] keyColumn = new System.Data.DataColumn[1];
            keyColumn[0] = _DataTable.Columns["EMP_NO"];
            _DataTable.PrimaryKey = keyColumn;


            this.ViewState["TempEmployee"] = _DataTable;
        }
        /// <summary>
        /// Loads the selected employee's IRDX8A row for the current year, batch and company into
        /// the text boxes, then fills the payroll comparison boxes. Callers open the connection
        /// before calling it and close it afterwards.
        /// </summary>
        private void TabPanel3_DataBind()
        {
            try
            {
                irasAdapter = new IRASAdapter();

                sPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();

                Year = sPeriod.Substring(0, 4).Trim();

                if (!irasAdapter.IRDX8A_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), Year, "", "", "O", SESSION_BATCH, item.sCompanyCode))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                    CloseDB();
                    return;
                }

                // With a stored row, amounts show with two decimals and thousands separators
                // (1234.5 becomes "1,234.50") and New is disabled. Without one the boxes reset to
                // 0 and only New is enabled.
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    DataRow _DataRow = DbConn.dbDataSet.Tables["Temp"].Rows[0];

                    hfID.Value = _DataRow["ID"].ToString();

                    txtHotelAccommodation.Text = _DataRow["HOTEL_ACCOMMODATION"].ToString() != String.Empty ? String.Format("{0:n2}", Convert.ToDouble(_DataRow["HOTEL_ACCOMMODATION"].ToString().Trim())) : "0.00";
                    txtHotelAmount.Text = _DataRow["HOTEL_AMT"].ToString() != String.Empty ? String.Format("{0:n2}", Convert.ToDouble(_DataRow["HOTEL_AMT"].ToString().Trim())) : "0.00";
                    txtCOST_OF_HOME.Text = _DataRow["COST_OF_HOME"].ToString() != String.Empty ? String.Format("{0:n2}", Convert.ToDouble(_DataRow["COST_OF_HOME"].ToString().Trim())) : "0.00";
                    txtHOME_PASSAGE_SELF.Text = _DataRow["HOME_PASSAGE_SELF"].ToString() != String.Empty ? String.Format("{0:n2}", Convert.ToDouble(_DataRow["HOME_PASSAGE_SELF"].ToString().Trim())) : "0.00";
                    txtHOME_PASSAGE_WIFE.Text = _DataRow["HOME_PASSAGE_WIFE"].ToString() != String.Empty ? String.Format("{0:n2}", Convert.ToDouble(_DataRow["HOME_PASSAGE_WIFE"].ToString().Trim())) : "0.00";
                    txtHOME_PASSAGE_CHILD.Text = _DataRow["HOME_PASSAGE_CHILD"].ToString() != String.Empty ? String.Format("{0:n2}", Convert.ToDouble(_DataRow["HOME_PASSAGE_CHILD"].ToString().Trim())) : "0.00";
                    // These two fields are shown as stored, without the two-decimal formatting.
                    txtInterestPayment.Text = _DataRow["INTEREST_PAYMENT"].ToString() != String.Empty ? _DataRow["INTEREST_PAYMENT"].ToString().Trim() : "0";
                    txtFreeorSubsidised.Text = _DataRow["FREE_HOLIDAY"].ToString() != String.Empty ? _DataRow["FREE_HOLIDAY"].ToString().Trim() : "0";

                    btnNew.Enabled = false;
                    btnSave.Enabled = true;
                    btnDelete.Enabled = true;
                }
                else
                {
                    TabPanel3_Clear();

                    btnNew.Enabled = true;
                    btnSave.Enabled = false;
                    btnDelete.Enabled = false;
                }

                DataTable dtResult = new DataTable();

                if (irasAdapter.GetPayrollBenefitInKind(ref DbConn, ddlEmployee.SelectedValue.Trim(), Year, item.sCompanyCode, ref dtResult))
                {
                    if (dtResult != null && dtResult.Rows.Count > 0)
                    {
                        // Each payroll row names its target field in BFIELD; only the three listed
                        // names fill a box and other rows are ignored.
                        foreach (DataRow tmpDr in dtResult.Rows)
                        {
                            string value = tmpDr["BENEFIT_IN_KIND"].ToString() != String.Empty ? String.Format("{0:n2}", Convert.ToDouble(tmpDr["BENEFIT_IN_KIND"].ToString().Trim())) : "0.00";
                            if (tmpDr["BFIELD"].ToString().Trim().ToUpper() == "COST_OF_HOME")
                                txtCostOfHomePayroll.Text = value;

                            if (tmpDr["BFIELD"].ToString().Trim().ToUpper() == "INTEREST_PAYMENT")
                                txtInterestPaymentPayroll.Text = value;

                            if (tmpDr["BFIELD"].ToString().Trim().ToUpper() == "FREE_HOLIDAY")
                                txtFreeSubsidisedPayroll.Text = value;
                        }
                    }
                }
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a new Exception that carries only the original
                // message.
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Resets every editable amount box to "0"; the payroll comparison boxes are left
        /// unchanged.
        /// </summary>
        private void TabPanel3_Clear()
        {
            txtHotelAccommodation.Text = "0";
            txtHotelAmount.Text = "0";
            txtCOST_OF_HOME.Text = "0";
            txtHOME_PASSAGE_SELF.Text = "0";
            txtHOME_PASSAGE_WIFE.Text = "0";
            txtHOME_PASSAGE_CHILD.Text = "0";
            txtInterestPayment.Text = "0";
            txtFreeorSubsidised.Text = "0";
        }
        /// <summary>
        /// Moves the dropdown selection through the cached employee table by its ROWNO column,
        /// which the selects below expect to run from 0 to count - 1.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            OpenDB();
            irasAdapter = new IRASAdapter();
            // Here the total is the row count; MoveButtonDisable later stores count - 1 in the
            // same field.
            this.intTotalcount = ((DataTable)ViewState["TempEmployee"]).Rows.Count;

            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    this.dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO=0");
                    break;

                // Finds the current employee's ROWNO and selects the row before it; from ROWNO 3
                // it selects ROWNO 2.
                case "prev":
                    if (this.intTotalcount > 0)
                    {
                        this.dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + this.ddlEmployee.SelectedValue.Trim() + "'");
                        this.dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(this.dr[0]["ROWNO"].ToString()) - 1) + "'");
                    }
                    break;
                case "next":
                    // intCurIndex has not been set in this request, so it is 0 and the step is
                    // taken whenever the list has at least two rows.
                    if (this.intCurIndex < this.intTotalcount - 1)
                    {
                        this.dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + this.ddlEmployee.SelectedValue.Trim() + "'");
                        this.dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(this.dr[0]["ROWNO"].ToString()) + 1) + "'");
                    }
                    break;
                case "last":
                    // With 5 rows this selects ROWNO "4".
                    this.dr = ((DataTable)ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(this.intTotalcount - 1) + "'");
                    break;
            }

            // When no case matched, the selection is set to an empty string.
            ddlEmployee.SelectedValue = this.dr != null ? this.dr[0]["EMP_NO"].ToString().Trim() : "";

            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
            }
            else
            {
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
                }

                TabPanel3_DataBind();

                CloseDB();

                MoveButtonDisable();
            }
        }
        /// <summary>
        /// Enables or greys out the move buttons from the current employee's position, switching to
        /// the "Bw" CSS classes when disabled. With 5 rows the last index is 4: at ROWNO 0 First
        /// and Previous are off, at ROWNO 4 Next and Last are off, and at ROWNO 2 all four are on.
        /// </summary>
        private void MoveButtonDisable()
        {
            if ((DataTable)ViewState["TempEmployee"] != null && ((DataTable)ViewState["TempEmployee"]).Rows.Count > 0)
                this.dr = ((DataTable)ViewState["TempEmployee"]).Select("EMP_NO='" + this.ddlEmployee.SelectedValue.Trim() + "'");

            // With no selected employee, index and last index are both 0, so all four buttons end
            // up disabled.
            if (ddlEmployee.SelectedValue.Trim() != string.Empty)
            {
                this.intCurIndex = int.Parse(this.dr[0]["ROWNO"].ToString());
                this.intTotalcount = ((DataTable)ViewState["TempEmployee"]).Rows.Count - 1;
            }
            else
            {
                this.intCurIndex = 0;
                this.intTotalcount = 0;
            }

            // A single-employee list also forces both to 0, disabling every move button.
            if (((DataTable)ViewState["TempEmployee"]).Rows.Count == 1)
            {
                this.intCurIndex = 0;
                this.intTotalcount = 0;
            }

            if (this.intCurIndex == 0)
            {
                this.btnFirst.Enabled = false;
                this.btnFirst.CssClass = "moveFirstBw";
                this.btnPrevious.Enabled = false;
                this.btnPrevious.CssClass = "movePreviousBw";
            }
            else
            {
                this.btnFirst.Enabled = true;
                this.btnFirst.CssClass = "moveFirst";
                this.btnPrevious.Enabled = true;
                this.btnPrevious.CssClass = "movePrevious";
            }

            if (this.intCurIndex == this.intTotalcount)
            {
                this.btnLast.Enabled = false;
                this.btnLast.CssClass = "moveLastBw";
                this.btnNext.Enabled = false;
                this.btnNext.CssClass = "moveNextBw";
            }
            else
            {
                this.btnLast.Enabled = true;
                this.btnLast.CssClass = "moveLast";
                this.btnNext.Enabled = true;
                this.btnNext.CssClass = "moveNext";
            }
        }
    }
}
