/*
 * Shows and edits one employee's hotel accommodation, home passage, interest payment and free
 * holiday amounts for the logged-in tax year and the current session batch. Page_Load runs on
 * every request and rebuilds the shared CommonClass context from session tokens, then picks the
 * employee from the query string or session. On first load it caches all employees in ViewState,
 * fills the dropdown and binds the stored record. The dropdown, hidden button, paging buttons and
 * Cancel all re-read the employee and call TabPanel3_DataBind, which loads the record and sets
 * which of New, Save and Delete are enabled. Each handler opens the database connection before any
 * adapter call and closes it afterwards, because the adapters work through the shared DbConn.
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
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    //ADDED COMPANYCODE FILTER Validation
    public class IRAS_ValueOfHotelAccomodation2 : EPayrollBasePage
    {
        #region All properties and object
        /// <summary>
        /// A new adapter is created inside each handler that uses it, so nothing carries over
        /// between requests through this field.
        /// </summary>
        IRASAdapter irasAdapter;
        LoginToken loginToken;
        EPayrollToken ePayrollToken;       
        /// <summary>
        /// Request-scoped context holding company code, year, period range, user and employee keys;
        /// Page_Load fills it on every request before any event handler reads it, and it is passed
        /// to the adapters as their filter.
        /// </summary>
        CommonClass item = new CommonClass();
        /// <summary>
        /// Both are overwritten from the login token wherever they are used; save, delete and bind
        /// take Year as the first four characters of the period, while Page_Load takes the token's
        /// Year.
        /// </summary>
        private string sPeriod = string.Empty;
        private string Year = string.Empty;
        /// <summary>
        /// Result of DataTable.Select on the cached employee table, shared by Paginate and
        /// MoveButtonDisable within one request.
        /// </summary>
        DataRow[] dr;
        /// <summary>
        /// Filled on first load with the number of days in the login year.
        /// </summary>
        int iCalendarYear;        
        /// <summary>
        /// Page fields start at 0 on every request; MoveButtonDisable sets them from the selected
        /// row's ROWNO and from the cached row count minus one.
        /// </summary>
        int intCurIndex = 0;
        int intTotalcount = 0;
        #endregion Declaration

        #region Controls
        protected UpdatePanel UpdatePanel1;
        protected ValidationSummary vsDetail;
        /// <summary>
        /// Holds the ID of the record bound by TabPanel3_DataBind; the update in btnSave_Click uses
        /// it as part of its where clause.
        /// </summary>
        protected HtmlInputHidden hfID;
        protected HtmlTable Table1;
        protected Button btnFirst;
        protected Button btnPrevious;
        protected Button btnNext;
        protected Button btnLast;
        protected Button btnNew;
        /// <summary>
        /// Its CommandArgument is the save mode: "Edit" updates the loaded record and "Save"
        /// inserts a new one.
        /// </summary>
        protected Button btnSave;
        protected Button btnDelete;
        protected Button btnCancel;
        protected Label lblRecordType;
        protected Label lblSelectedCompany;
        protected Label Label2;
        protected CustomDropDown.ePayrollDropDown ddlEmployee;
        protected Label lblTotalCount;
        protected Panel pnlMain;
        protected TextBox txtHotelAccommodation;
        protected TextBox txtHotelAmount;
        protected TextBox txtCOST_OF_HOME;
        protected TextBox txtHOME_PASSAGE_SELF;
        protected TextBox txtHOME_PASSAGE_WIFE;
        protected TextBox txtHOME_PASSAGE_CHILD;
        protected DropDownList ddlQHQStatus;
        protected TextBox txtInterestPayment;
        protected TextBox txtFreeorSubsidised;
        /// <summary>
        /// Filled in Page_Load on every request with CalendarDays for the login year, so client
        /// script can read it.
        /// </summary>
        protected HtmlInputHidden hidCalendarDay;
        protected HtmlInputHidden hidIRASType;
        /// <summary>
        /// Its click handler repeats the dropdown change logic, so script can trigger a reload of
        /// the selected employee.
        /// </summary>
        protected Button btnHidden;
        #endregion Controls

        #region Properties
        /// <summary>
        /// Returns the session value, or an empty string when it is missing or empty. Page_Load,
        /// the navigation handlers and save all write it, and first load only binds an employee
        /// when it is non-empty.
        /// </summary>
        private string EMP_NO
        {
            get
            {
                if (this.Session["IRAS.EMP_NO"] != null && this.Session["IRAS.EMP_NO"].ToString() != string.Empty)
                {
                    return this.Session["IRAS.EMP_NO"].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Follows the same null-or-empty-to-empty-string rule as EMP_NO, for the key that
        /// Page_Load writes when an employee is opened for editing.
        /// </summary>
        private string EDIT_EMP_NO
        {
            get
            {
                if (this.Session["IRAS.EDIT_EMP_NO"] != null && this.Session["IRAS.EDIT_EMP_NO"].ToString() != string.Empty)
                {
                    return this.Session["IRAS.EDIT_EMP_NO"].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Batch indicator used as the BATCH_IND filter for load, update, insert and delete; "O"
        /// and "A" select the record type labels in Page_Load, and anything else, including empty,
        /// clears the label.
        /// </summary>
        private string SESSION_BATCH
        {
            get
            {
                if (this.Session["IRAS.BATCH"] != null && this.Session["IRAS.BATCH"].ToString() != string.Empty)
                {
                    return this.Session["IRAS.BATCH"].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        /// <summary>
        ///  FOR MCO -->USE SELECT COMPANY TAKE IN ALT.CODE
        /// </summary>
        private string SESSION_SelectedCompanyCode
        {
            // Read only when IsMcoVersion is "1"; an empty string results when nothing is stored.
            get
            {
                if (this.Session["IRAS.SelectedCompanyCode"] != null && this.Session["IRAS.SelectedCompanyCode"].ToString() != string.Empty)
                {
                    return this.Session["IRAS.SelectedCompanyCode"].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        #endregion
        /// <summary>
        /// Trims and removes commas before converting, so "1,234.50" becomes 1234.50 and the n2
        /// text written by TabPanel3_DataBind parses back. Empty or non-numeric text throws a
        /// FormatException, which is why btnSave_Click sets some blank fields to "0" first.
        /// </summary>
        protected decimal ConvertToDecimal(string Value)
        {
            return Convert.ToDecimal(Value.Trim().Replace(",", ""));
        }

        #region Page Event

        /// <summary>
        /// Runs before every postback event handler, so each handler sees a freshly built item and
        /// freshly computed labels.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            ((System.Web.UI.HtmlControls.HtmlAnchor)Master.FindControl("tab3")).Attributes.Add("class", "pressed");
            // Clears this session flag on every request.
            Session["success_year_off_assessment"] = null;
            Year = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year;
            hidCalendarDay.Value = CommonAdapter.CalendarDays(Year).ToString();
            loginToken = this.Session["LoginToken"] as LoginToken;
            ePayrollToken = this.Session["EPayrollToken"] as EPayrollToken;
            EMSGlobal loEMSGlobal = new EMSGlobal();

            // In the MCO version the company comes from the company chosen in session. Otherwise
            // it comes from the payroll token, and "ALL" stops the method early with a warning,
            // leaving item only partly filled.
            if (EPayrollSession.IsMcoVersion == "1")
            {
                item.sCompanyCode = SESSION_SelectedCompanyCode;
            }
            else
            {
                item.sCompanyCode = ((EPayrollToken)this.Session["EPayrollToken"]).SCompanyCode.ToString().Trim();
                if (item.sCompanyCode.ToUpper() == "ALL")
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please select the company.");
                    return;
                }
            }

            // The employee comes from the first source present: the URL-decoded Edit_EmpNo query
            // value, then add_new_emp_no (which also marks item as add-new), then the stored edit
            // key.
            if (Request.QueryString["Edit_EmpNo"] != null)
            {
                item.UDEditEmpNo = Server.UrlDecode(Request.QueryString["Edit_EmpNo"].ToString().Trim());
                this.Session["IRAS.EMP_NO"] = item.UDEditEmpNo;
                this.Session["IRAS.EDIT_EMP_NO"] = item.UDEditEmpNo;
            }
            else if (Session["add_new_emp_no"] != null)
            {//For Add New Emp
                this.Session["IRAS.EMP_NO"] = (string)Session["add_new_emp_no"];
                item.UDEditEmpNo = (string)Session["add_new_emp_no"];
                item.IsAddNew = true;
            }
            else if (this.Session["IRAS.EDIT_EMP_NO"] != null)
            {
                item.UDEditEmpNo = (string)this.Session["IRAS.EDIT_EMP_NO"];
                this.Session["IRAS.EMP_NO"] = item.UDEditEmpNo;
                this.Session["IRAS.EDIT_EMP_NO"] = item.UDEditEmpNo;
            }
            // Derives the tax-year ranges from the token year. For "2023", iIrasYear is 2024, the
            // period range is "202301" to "202312" and the previous year's range is "202201" to
            // "202212".
            if ((LoginToken)this.Session["LoginToken"] != null)
            {
                item.sYear = loginToken.Year;
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;
                // Convert.ToDateTime uses the current culture, so "31/12/yyyy" parses only under a
                // day-first date format.
                item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
                item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
                item.UDRecordType = "A8A";
            }

            if ((EPayrollToken)this.Session["EPayrollToken"] != null)
            {
                item.sXquery = ePayrollToken.XQuery;
                item.sUserID = ePayrollToken.SUserId;
                // With no user ID in the payroll token, the login employee number becomes the user
                // ID.
                if (string.IsNullOrEmpty(item.sUserID))
                {
                    item.sUserID = item.sEmpNo;
                }
                item.sCountryName = ePayrollToken.Country;

                // Only "SINGAPORE" is mapped; for any other country sCountryCode keeps whatever
                // value it had.
                switch (item.sCountryName)
                {
                    case "SINGAPORE": item.sCountryCode = "SGD"; break;
                }
            }

            item.sUquery = loEMSGlobal.EmsGlobalQuery();
            item.sBatchIndicator = SESSION_BATCH;
            lblSelectedCompany.Text = item.sCompanyCode;
            // Set after sCompanyCode so both MCO branches above finish before the flag is stored.
            item.IsMcoVersion = (EPayrollSession.IsMcoVersion == "1") ? true : false;            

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
            // The employee list and form are bound only on first load; on postbacks the controls
            // keep their view state and the event handlers rebind.
            if (!IsPostBack)
            {
                Year = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year;
                iCalendarYear = CommonAdapter.CalendarDays(Year);

                // A fresh page starts in update mode; btnNew_Click switches it to insert mode.
                btnSave.CommandArgument = "Edit";
                OpenDB();

                if (EMP_NO != string.Empty)
                {
                    irasAdapter = new IRASAdapter();
                    // Loads the employee into the "Temp" table; on failure the error is shown and
                    // the connection closed before returning.
                    if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", EMP_NO, "", ""))
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                        CloseDB();
                        return;
                    }

                    // Must run before ddlEmployee_DataBind so the dropdown is built from the
                    // ViewState cache instead of a second query.
                    Employee_GetAll();   // Retrieve all Emp_no for filtering in previous and next.

                    ddlEmployee_DataBind();

                    // The dropdown is moved to this employee only when the lookup returned a row.
                    if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                    {
                        ddlEmployee.SelectedValue = this.EMP_NO;
                    }

                    TabPanel3_DataBind();

                    // To enable/disabled First, Previous, Next, Last.
                    MoveButtonDisable();
                }
                // Shows the number of employees in the dropdown.
                if (ddlEmployee != null)
                    lblTotalCount.Text = ddlEmployee.Items.Count.ToString();

                CloseDB();
            }

            JqueryConfirmDialog(85);
        }

        protected void Page_PreRender(object sender, EventArgs e)
        {
            // The input panel is editable only while New is disabled, which happens when a record
            // is loaded or after New is clicked to enter one.
            pnlMain.Enabled = (!btnNew.Enabled);
        }

        /// <summary>
        /// Re-reads the selected employee, stores its number in session and rebinds the form and
        /// navigation buttons; it trims the dropdown value before the lookup.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
           
            OpenDB();

            irasAdapter = new IRASAdapter();
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "",""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                CloseDB();
                return;
            }

            // Session is updated only when the employee lookup returned a row, so a missing
            // employee leaves the previous session value in place.
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                this.Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            TabPanel3_DataBind();

            // To enable/disabled First, Previous, Next, Last.
            MoveButtonDisable();

            CloseDB();
        }

        /// <summary>
        /// Same sequence as btnHidden_Click, but passes the selected value untrimmed to the lookup.
        /// </summary>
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
                this.Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            TabPanel3_DataBind();
            
            // To enable/disabled First, Previous, Next, Last.
            MoveButtonDisable();

            CloseDB();
        }

        /// <summary>
        /// Puts the form into insert mode: Save enabled, New and Delete disabled, and every amount
        /// set to "0". PreRender then enables the input panel because New is disabled.
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            // 20/9/2007 -- To get the each control on the page this event clicked by user
            // to add new iR8A information 

            btnSave.CommandArgument = "Save";
            btnSave.Enabled = true;
            btnNew.Enabled = false;
            btnDelete.Enabled = false;
            TabPanel3_Clear();
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            TimeSpan iDays;
            iDays = new TimeSpan();
            iDays = item.dToDate.Subtract(item.dFromDate);
            double iRasDays = iDays.TotalDays;

            // Only these four fields are defaulted to "0" when blank; the others go to the parsers
            // as typed.
            if (txtCOST_OF_HOME.Text == string.Empty)
            {
                txtCOST_OF_HOME.Text = "0";
            }

            if (txtHOME_PASSAGE_WIFE.Text == string.Empty)
            {
                txtHOME_PASSAGE_WIFE.Text = "0";
            }

            if (txtHOME_PASSAGE_CHILD.Text == string.Empty)
            {
                txtHOME_PASSAGE_CHILD.Text = "0";
            }

            if (txtHOME_PASSAGE_SELF.Text == string.Empty)
            {
                txtHOME_PASSAGE_SELF.Text = "0";
            }
            // Outside the amendment batch, the save stops with a warning when the parsed hotel
            // accommodation is smaller than the hotel amount.
            if (SESSION_BATCH != "A")
            {
                if (double.Parse(txtHotelAccommodation.Text.Trim()) < double.Parse(txtHotelAmount.Text.Trim()))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Hotel Amount must greater than Hotel Accommodation.");
                    return;
                }
            }
            // The period's first four characters give the year, so period "202312" saves under
            // year "2023".
            sPeriod = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
            Year = sPeriod.Substring(0, 4).Trim();

            // One column set serves both update and insert; QHQ_STATUS is always written as an
            // empty string, and the insert branch adds further columns to it.
            Dictionary<string, object> Insert_Column = new Dictionary<string, object>();
            Insert_Column.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
            Insert_Column.Add("YEAR", Year);
            Insert_Column.Add("HOTEL_ACCOMMODATION", ConvertToDecimal(txtHotelAccommodation.Text.Trim()));

            Insert_Column.Add("HOTEL_AMT", ConvertToDecimal(txtHotelAmount.Text.Trim()));
            Insert_Column.Add("COST_OF_HOME", ConvertToDecimal(txtCOST_OF_HOME.Text.Trim()));
            Insert_Column.Add("HOME_PASSAGE_SELF", ConvertToDecimal(txtHOME_PASSAGE_SELF.Text.Trim()));
            Insert_Column.Add("HOME_PASSAGE_WIFE", ConvertToDecimal(txtHOME_PASSAGE_WIFE.Text.Trim()));
            Insert_Column.Add("HOME_PASSAGE_CHILD", ConvertToDecimal(txtHOME_PASSAGE_CHILD.Text.Trim()));
            Insert_Column.Add("QHQ_STATUS", "");
            Insert_Column.Add("INTEREST_PAYMENT", ConvertToDecimal(txtInterestPayment.Text.Trim()));
            Insert_Column.Add("FREE_HOLIDAY", ConvertToDecimal(txtFreeorSubsidised.Text.Trim()));
            Insert_Column.Add("BATCH_IND", SESSION_BATCH);
            // The MCO version writes the company shown in the label, which Page_Load took from the
            // chosen company; otherwise it writes the session company.
            if (EPayrollSession.IsMcoVersion == "1")
            {
                Insert_Column.Add("COMPANYCODE", this.lblSelectedCompany.Text);
            }
            else
            {
                Insert_Column.Add("COMPANYCODE", EPayrollSession.sCompanyCode);
            }
            OpenDB();

            irasAdapter = new IRASAdapter();
            // Update mode matches on the record ID from hfID together with employee, year and
            // batch; Convert.ToInt32 throws if hfID is empty.
            if (btnSave.CommandArgument == "Edit")
            {
                Dictionary<string, object> Update_Where = new Dictionary<string, object>();
                Update_Where.Add("ID", Convert.ToInt32(hfID.Value));
                Update_Where.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                Update_Where.Add("YEAR", Year);
                Update_Where.Add("BATCH_IND", SESSION_BATCH);
                if (!irasAdapter.IRDX8A_Update(ref DbConn, Insert_Column, Update_Where, false))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, irasAdapter.ErrMsg);
                    CloseDB();
                    return;
                }
                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Update);

            }
            else if (btnSave.CommandArgument == "Save")
            {
                // Save
                #region Save
                DbConn.TransBegin();

                // These fixed defaults are added only on insert, so an update never overwrites
                // these columns.
                Insert_Column.Add("ID_TYPE", "F");
                Insert_Column.Add("REC_ID", "O");
                Insert_Column.Add("GRATUITY_REMARK", "NA");
                Insert_Column.Add("DETAIL_SHARE", "NA");
                Insert_Column.Add("BENEFIT_REMARK", "NA");
                Insert_Column.Add("LUMPSUM_DESC1", "NA");
                Insert_Column.Add("LUMPSUM_DESC2", "NA");
                Insert_Column.Add("TAX_REMARK", "NA");
                Insert_Column.Add("NO_OF_EMP_SHARE", "0");
                Insert_Column.Add("INCOME_TAX", "N");


                // If GetBonusDeclaredDate fails, the bonus column is left out of the insert. If it
                // succeeds, the first row's date is used, or DBNull when there is no row or the
                // value is empty.
                DataTable getDateTable = new DataTable();
                if (irasAdapter.GetBonusDeclaredDate(ref DbConn, true, item, ref getDateTable))
                {
                    if (getDateTable != null && getDateTable.Rows.Count > 0 && getDateTable.Rows[0]["1998_BONUS_DECLARED"].ToString() != string.Empty)
                    {
                        Insert_Column.Add("1998_BONUS_DECLARED", Convert.ToDateTime(getDateTable.Rows[0]["1998_BONUS_DECLARED"]));
                    }
                    else
                    {
                        Insert_Column.Add("1998_BONUS_DECLARED", DBNull.Value);
                    }
                }

                // On failure the error is shown and the connection closed before returning.
                if (!irasAdapter.IRDX8A_Insert(ref DbConn, Insert_Column, null, true))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);

                    CloseDB();
                    return;
                }

                //amendment 
                // to add IR8A save with batch indicator = 'A' will add an IR8A save with batch indicator = 'O' in IR8A_ADJ
                // condition when there is no same record exist
                bool bIsAdd = false;
                // For the amendment batch, a companion IR8A_ADJ row with TYPE "C" and BATCH_IND
                // "A" is inserted inside the same transaction, only when no such row exists for
                // this employee and year. A failed insert rolls the whole transaction back.
                if (SESSION_BATCH == "A")
                {
                    bool bHasRecExist = false;
                    EMSGlobal loEMSGlobal2 = new EMSGlobal();
                    // The lookup uses the dropdown's employee, while the inserted row below takes
                    // EMPCODE from the session EMP_NO.
                    loEMSGlobal2.CheckHasRecord(ref DbConn, true, ref bHasRecExist, "IR8A_ADJ", "EMPCODE", "IRYEAR", "TYPE", "BATCH_IND", ddlEmployee.SelectedValue, Year, "C", "A");

                    if (!bHasRecExist)
                    {
                        Dictionary<string, object> Save_IR8AADJ = new Dictionary<string, object>();
                        Save_IR8AADJ.Add("EMPCODE", EMP_NO);
                        Save_IR8AADJ.Add("IRYEAR", Year);
                        Save_IR8AADJ.Add("TYPE", "C");
                        Save_IR8AADJ.Add("BATCH_IND", "A");
                        //For MCO
                        if (EPayrollSession.IsMcoVersion == "1")
                        {
                            Save_IR8AADJ.Add("COMPANYCODE", this.lblSelectedCompany.Text);
                        }
                        else
                        {
                            Save_IR8AADJ.Add("COMPANYCODE", EPayrollSession.sCompanyCode);
                        }

                        if (!irasAdapter.InsertTable(ref DbConn, true, "IR8A_ADJ", Save_IR8AADJ))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                            DbConn.TransRollback();
                            CloseDB();
                            return;
                        }
                        bIsAdd = true;
                    }


                }

                // Commits both the record insert and any IR8A_ADJ row together.
                DbConn.TransCommit();

                // Alert user successful save iR8A information.
                if (bIsAdd)
                    MsgBoxPayroll(this.Page, MessageIcon.Success, "Save Successfully.<br>System will auto generate IR8A Amendment.");
                else
                    MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);

                // Rebinds from the database so hfID gets the new record's ID, which the next save
                // in Edit mode needs.
                TabPanel3_DataBind();
                #endregion

                // Mark the Employee has done iR8A Form.
                this.Session["IRAS.EMP_NO"] = ddlEmployee.SelectedValue;
                this.Session["IRAS.EDIT_EMP_NO"] = ddlEmployee.SelectedValue;
                // With add_new_emp_no set, a later Page_Load without an Edit_EmpNo query value
                // takes the add-new branch for this employee.
                this.Session["add_new_emp_no"] = ddlEmployee.SelectedValue;
            }

            CloseDB();

            // Both the update and insert paths leave the page in update mode with Delete enabled.
            btnSave.CommandArgument = "Edit";

            btnNew.Enabled = false;
            btnDelete.Enabled = true;
        }

        /// <summary>
        /// Deletes by employee, year and batch only; the record ID in hfID is not part of the
        /// condition.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            sPeriod = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
            Year = sPeriod.Substring(0, 4).Trim();

            // Delete condition
            Dictionary<string, object> Delete_Where = new Dictionary<string, object>();
            Delete_Where.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
            Delete_Where.Add("YEAR", Year);
            Delete_Where.Add("BATCH_IND", SESSION_BATCH);

            OpenDB();

            irasAdapter = new IRASAdapter();
            if (!irasAdapter.IRDX8A_Delete(ref DbConn, Delete_Where, false))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);

                CloseDB();
                return;
            }

            // Alert user successful delete iR8A information.
            MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Delete);

            // Rebinding after the delete finds no record, so the form is cleared and only New is
            // enabled.
            TabPanel3_DataBind();

            CloseDB();
        }

        /// <summary>
        /// Discards unsaved edits by reloading the stored record, which also restores the button
        /// states, then records the current selection in session.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            OpenDB();

            TabPanel3_DataBind();

            CloseDB();
            this.Session["IRAS.EMP_NO"] = ddlEmployee.SelectedValue;
        }

        protected void btnImport_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Rebinds the form with the same employee, year and batch filters.
        /// </summary>
        protected void rdoIRASType_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            TabPanel3_DataBind();
            CloseDB();
        }

        #endregion Page Event

        #region Class Private
        /// <summary>
        /// Requires an open DbConn when the cache is empty. Uses the ViewState employee table when
        /// present, otherwise queries all employees for the current item filters, and adds one item
        /// per row with EMP_NO as the value.
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            DataTable getEmpTable = new DataTable();
            ddlEmployee.Items.Clear();


            if (this.ViewState["TempEmployee"] == null)
            {
                CommonAdapter loCommon = new CommonAdapter();
                if (!loCommon.GetAllEmployee(ref DbConn, false, item, ref getEmpTable))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }
            }
            else
            {
                getEmpTable = (DataTable)this.ViewState["TempEmployee"];
            }
            if (getEmpTable != null && getEmpTable.Rows.Count > 0)
            {
                string empName = string.Empty;
                foreach (DataRow drow in getEmpTable.Rows)
                {
                    #region EPayrollSession.EmployeeDisplaySequence
                    // Sequence "1" gives "NAME [NO]", "2" gives the name only, and any other value
                    // gives "NO [NAME]". For example, name "Tan" with number "E01" under "1"
                    // becomes "TAN [E01]" once upper-cased.
                    if (EPayrollSession.EmployeeDisplaySequence == "1")
                    {
                        //sEmployeeDisplaySequence: DEFAULT =1, =2 for Display only Emp_Name,
                        //=3 for Display Emp_No before Emp_Name
                        empName = drow["EMP_NAME"].ToString().Trim() + " [" + drow["EMP_NO"].ToString().Trim() + "]";
                    }
                    else if (EPayrollSession.EmployeeDisplaySequence == "2")
                    {
                        empName = drow["EMP_NAME"].ToString().Trim();
                    }
                    else
                    {
                        empName = drow["EMP_NO"].ToString().Trim() + " [" + drow["EMP_NAME"].ToString().Trim() + "]";
                    }
                    #endregion
                    string value = drow["EMP_NO"].ToString().Trim();

                    // Text is upper-cased unless IsNotAutoUpperCase is "1"; values stay as stored
                    // apart from trimming.
                    if (EPayrollSession.IsNotAutoUpperCase != "1")
                    {
                        empName = empName.ToUpper();
                    }

                    ddlEmployee.Items.Add(new ListItem(empName, value));
                }
            }
        }

        /// <summary>
        /// Loads every employee for the item filters, keys the table on EMP_NO and caches it in
        /// ViewState for the dropdown and for paging. The local adapter is named item, so the
        /// context is passed as this.item.
        /// </summary>
        private void Employee_GetAll()
        {
            CommonAdapter item = new CommonAdapter();
            DataTable dTable = new DataTable();

            if (!item.GetAllEmployee(ref DbConn, false, this.item, ref dTable))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                return;
            }
            // Setting the primary key throws if EMP_NO has duplicates.
            DataColumn[] key = new DataColumn[1];
            key[0] = dTable.Columns["EMP_NO"];
            dTable.PrimaryKey = key;

            this.ViewState["TempEmployee"] = dTable;
        }

        /// <summary>
        /// Needs an open DbConn. Loads the record for the selected employee, the period year, the
        /// batch and the company, then fills the form, or clears it when no record exists. Any
        /// exception is rethrown as a plain Exception carrying only the message.
        /// </summary>
        private void TabPanel3_DataBind()
        {
            try
            {
                irasAdapter = new IRASAdapter();
                sPeriod = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
                Year = sPeriod.Substring(0, 4).Trim();

                // On failure the connection is closed here as well as the error shown, so callers
                // must not rely on it staying open.
                if (!irasAdapter.IRDX8A_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), Year, "", "", "O", SESSION_BATCH, item.sCompanyCode))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                    CloseDB();
                    return;
                }


                DataRow dr = null;
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    // Only the first returned row is shown, and its ID goes to hfID for later
                    // updates.
                    dr = DbConn.dbDataSet.Tables["Temp"].Rows[0];
                    hfID.Value = dr["ID"].ToString();

                    // Amounts are shown with two decimals and group separators: a stored 1234.5
                    // appears as "1,234.50", and ConvertToDecimal strips the comma again on save.
                    // An empty value shows "0.00".
                    txtHotelAccommodation.Text = dr["HOTEL_ACCOMMODATION"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["HOTEL_ACCOMMODATION"].ToString().Trim())) : "0.00";
                    txtHotelAmount.Text = dr["HOTEL_AMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["HOTEL_AMT"].ToString().Trim())) : "0.00";
                    txtCOST_OF_HOME.Text = dr["COST_OF_HOME"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["COST_OF_HOME"].ToString().Trim())) : "0.00";
                    txtHOME_PASSAGE_SELF.Text = dr["HOME_PASSAGE_SELF"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["HOME_PASSAGE_SELF"].ToString().Trim())) : "0.00";
                    txtHOME_PASSAGE_WIFE.Text = dr["HOME_PASSAGE_WIFE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["HOME_PASSAGE_WIFE"].ToString().Trim())) : "0.00";
                    txtHOME_PASSAGE_CHILD.Text = dr["HOME_PASSAGE_CHILD"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["HOME_PASSAGE_CHILD"].ToString().Trim())) : "0.00";
                    // Interest payment and free holiday are shown as stored, without formatting,
                    // and "0" when empty.
                    txtInterestPayment.Text = dr["INTEREST_PAYMENT"].ToString() != string.Empty ? dr["INTEREST_PAYMENT"].ToString().Trim() : "0";
                    txtFreeorSubsidised.Text = dr["FREE_HOLIDAY"].ToString() != string.Empty ? dr["FREE_HOLIDAY"].ToString().Trim() : "0";

                    btnNew.Enabled = false;
                    btnSave.Enabled = true;
                    btnDelete.Enabled = true;
                }
                else
                {
                    // With no record, fields become "0" and only New is enabled, which also keeps
                    // the input panel disabled until New is clicked.
                    TabPanel3_Clear();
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
        /// Filter the employee on the dropdown list, and move the first record
        /// if exist.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            // Relies on the cached employee table having a ROWNO column numbered from 0 to count
            // minus one: "first" selects ROWNO 0 and "last" selects count minus one.
            OpenDB();
            irasAdapter = new IRASAdapter();
            intTotalcount = ((DataTable)this.ViewState["TempEmployee"]).Rows.Count;
            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    // Select where ROWNO is Zero(First)
                    dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO=0");
                    break;

                case "prev":

                    if (intTotalcount <= 0)
                    {
                        break;
                    }

                    // Single quotes in the employee number are doubled so the Select filter stays
                    // a valid string literal.
                    dr = ((DataTable)this.ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim().Replace("'", "''") + "'");
                    // When the current employee is already at ROWNO 0, dr still holds the current
                    // row, so the selection does not change.
                    if (dr.Length == 0 || int.Parse(dr[0]["ROWNO"].ToString()) <= 0)
                    {
                        break;
                    }
                    // Selects the row one before the current one; for ROWNO 4 the filter is
                    // ROWNO='3'.
                    dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) - 1) + "'");
                    break;

                case "next":

                    // intCurIndex is compared with the last index before any lookup; it holds
                    // whatever value it has at this point in the request.
                    if (intCurIndex >= intTotalcount - 1)
                    {
                        break;
                    }

                    dr = ((DataTable)this.ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim().Replace("'", "''") + "'");
                    // Selects the row after the current one; for ROWNO 4 the filter is ROWNO='5'.
                    dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) + 1) + "'");
                    break;

                case "last":
                    // Select where ROWNO is total amount (Last) 
                    dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(intTotalcount - 1) + "'");
                    break;

                default:
                    break;
            }

            // When no case assigned dr, such as for an unrecognised command, the selection becomes
            // an empty string.
            ddlEmployee.SelectedValue = dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "";

            // On failure this returns after showing the error, without reaching CloseDB or the
            // button update.
            if (!irasAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "",""))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, irasAdapter.ErrMsg);
                return;
            }

            // Session follows the new selection only when the employee lookup returned a row.
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                this.Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }

            TabPanel3_DataBind();

            CloseDB();

            // To check whether first or last employee.
            MoveButtonDisable();
        }

        /// <summary>
        /// To check whether first or last employee and enable/disable the move buttons.
        /// </summary>
        private void MoveButtonDisable()
        {
            #region To Move Control button for Search Frame

            #region Move Control button for Search Frame
            // CheckRows if Employee has records
            if (this.ViewState["TempEmployee"] != null && ((DataTable)this.ViewState["TempEmployee"]).Rows.Count > 0)
            {
                // Finds the selected employee's cached row to read its ROWNO.
                dr = ((DataTable)this.ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim().Replace("'", "''") + "'");
            }

            // Checked data content on frmd Employee Select  
            if (ddlEmployee.SelectedValue.Trim() != string.Empty)
            {
                // intTotalcount becomes the last index, so with 10 employees it is 9. ROWNO 0
                // disables First and Previous, ROWNO 9 disables Last and Next, and a single
                // employee disables all four.
                intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
                intTotalcount = ((DataTable)this.ViewState["TempEmployee"]).Rows.Count - 1;
            }
            else
            {
                // With no selection both values are 0, which disables all four navigation buttons.
                intCurIndex = 0;
                intTotalcount = 0;
            }


            // Visible
            if (intCurIndex == 0)
            {
                // Move First button
                btnFirst.Enabled = false;
                // Disabled buttons get the "Bw" variant of their style class; the enabled branch
                // restores the plain class.
                btnFirst.CssClass = "moveFirstBw";

                // Move Previous button
                btnPrevious.Enabled = false;
                btnPrevious.CssClass = "movePreviousBw";
            }
            else
            {
                // Move First button
                btnFirst.Enabled = true;
                btnFirst.CssClass = "moveFirst";

                // Move Previous button
                btnPrevious.Enabled = true;
                btnPrevious.CssClass = "movePrevious";

            }

            // Not Visible
            if (intCurIndex == intTotalcount)
            {
                // Move Last button
                btnLast.Enabled = false;
                // Last and Next are switched together on the same index check.
                btnLast.CssClass = "moveLastBw";

                // Move Next button
                btnNext.Enabled = false;
                btnNext.CssClass = "moveNextBw";
            }
            else
            {
                // Move Last button
                btnLast.Enabled = true;
                btnLast.CssClass = "moveLast";

                // Move Next button
                btnNext.Enabled = true;
                btnNext.CssClass = "moveNext";
            }

            #endregion

            #endregion
        }
        #endregion Class Private
    }
}
