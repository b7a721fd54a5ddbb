/*
 * Lets a user view, create, edit and delete one employee's hotel accommodation, home passage,
 * interest payment and free-holiday figures in the IRDX8A table, for the session's company, year,
 * batch and revision. Page_Load runs on every request and rebuilds the shared `item` context from
 * session values and login tokens. On first load it also caches the employee list in ViewState and
 * binds the selected employee's record. The selection, paging, cancel and save handlers each open
 * the connection, call TabPanel3_DataBind, which expects an open connection, and then close it.
 * btnSave's CommandArgument chooses between updating the existing row ("Edit") and inserting a new
 * one ("Save"). Batch "A" also keeps a VALUEINKIND figure in IR8A_ADJ in step, and batch "R"
 * generates revised records after an insert.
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

using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_ValueOfHotelAccomodation2 : IrasBasePage
    {
        #region Global Variable

        /// <summary>
        /// Employee whose record the page shows, taken from session key "IRAS.EMP_NO". Returns
        /// empty when the key is missing or empty. Page_Load writes this key from the query string
        /// or other session keys, and the selection handlers rewrite it from the employee lookup.
        /// </summary>
        private string EMP_NO
        {
            get
            {
                if (Session["IRAS.EMP_NO"] != null && Session["IRAS.EMP_NO"].ToString() != string.Empty) return Session["IRAS.EMP_NO"].ToString(); else return string.Empty;
            }
        }

        /// <summary>
        /// Returns the "IRAS.EDIT_EMP_NO" session value as text, or empty when it is missing or
        /// empty. Page_Load and btnSave_Click write that key directly rather than through this
        /// property.
        /// </summary>
        private string EDIT_EMP_NO
        {
            get
            {
                if (Session["IRAS.EDIT_EMP_NO"] != null)
                {
                    if (Session["IRAS.EDIT_EMP_NO"].ToString() != string.Empty) return Session["IRAS.EDIT_EMP_NO"].ToString();
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Batch indicator from session. The code compares it with "O", "A" and "R" to choose
        /// validation, button locking and the extra IR8A_ADJ and revision work. It is empty when
        /// unset.
        /// </summary>
        private string SESSION_BATCH
        {
            get
            {
                if (Session["IRAS.BATCH"] != null)
                {
                    if (Session["IRAS.BATCH"].ToString() != string.Empty) return Session["IRAS.BATCH"].ToString();
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Convert.ToInt16 throws FormatException on non-numeric text and overflows above 32767.
        /// The result widens to int. A missing or empty key gives revision 0.
        /// </summary>
        private int SESSION_REVISION
        {
            get
            {
                if (Session["IRAS.REVISION"] != null)
                {
                    if (Session["IRAS.REVISION"].ToString() != string.Empty) return Convert.ToInt16(Session["IRAS.REVISION"]);
                }
                return 0;
            }
        }

        /// <summary>
        /// Company code copied into item.sCompanyCode and lblSelectedCompany on every load. Save
        /// and delete later read the company back from that label.
        /// </summary>
        private string SESSION_SelectedCompanyCode
        {
            get
            {
                if (Session["IRAS.SelectedCompanyCode"] != null)
                {
                    if (Session["IRAS.SelectedCompanyCode"].ToString() != string.Empty) return Session["IRAS.SelectedCompanyCode"].ToString();
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns "" rather than null when the key is missing, so only an explicit "0" locks the
        /// page in Page_PreRender.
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

        //IR21
        private string IsIr21Appendix
        {
            // A value of "1" switches the page to IR21 mode. Page_Load then uses a one-month date
            // window, Employee_GetAll loads the IR21 employee list, and the IRAS close button is
            // hidden instead of the IR21 one.
            get
            {
                if (Session["IR21.APPENDIX"] != null)
                {
                    if (Session["IR21.APPENDIX"].ToString() != string.Empty) return Session["IR21.APPENDIX"].ToString();
                }
                return string.Empty;
            }
        }

        #endregion

        #region Method

        /// <summary>
        /// Runs on every request, postbacks included, so each event handler sees an `item` freshly
        /// filled from the current session. Only the `!IsPostBack` block touches the database.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The master page must contain an anchor with id "tab3". If FindControl returns null,
            // the next line throws NullReferenceException.
            HtmlAnchor link = (HtmlAnchor)Master.FindControl("tab3");
            link.Attributes.Add("class", "nav-link active");

            Session["success_year_off_assessment"] = null;

            // Dereferences the session LoginToken directly, so a request without one fails here,
            // before the null check further down.
            Year = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year;

            // Stores the day count from CommonAdapter.CalendarDays in a hidden input, so the value
            // reaches the browser with the page.
            hidCalendarDay.Value = CommonAdapter.CalendarDays(Year).ToString();

            loginToken = Session["LoginToken"] as LoginToken;
            ePayrollToken = Session["PayrollToken"] as PayrollToken;

            // Used further down only to fill item.sUquery.
            EMSGlobal emsClass = new EMSGlobal();
            item.sCompanyCode = SESSION_SelectedCompanyCode;

            item.sRCBNo = PayrollSession.CompanyRegistrationNumber;

            // Chooses the employee in this order: the Edit_EmpNo query value wins, then session
            // "add_new_emp_no" (which also sets IsAddNew), then "IRAS.EDIT_EMP_NO". If none of
            // these is present, "IRAS.EMP_NO" keeps whatever it already held.
            if (Request.QueryString["Edit_EmpNo"] != null)
            {
                // URL-decoded and trimmed, then written to both session keys, so later requests
                // without the query string still find the employee.
                item.UDEditEmpNo = Server.UrlDecode(Request.QueryString["Edit_EmpNo"].ToString().Trim());
                Session["IRAS.EMP_NO"] = item.UDEditEmpNo;
                Session["IRAS.EDIT_EMP_NO"] = item.UDEditEmpNo;
            }
            else
            {
                // btnSave_Click sets this key after an insert. Because this branch is checked
                // first, it takes priority over EDIT_EMP_NO on later loads.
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

            // Fills the yearly window from the token. For a token year Y, iIrasYear is Y+1, the
            // dates cover 1 January to 31 December of Y, the periods are "Y01" to "Y12", and the
            // last-year periods are "(Y-1)01" to "(Y-1)12".
            if ((LoginToken)Session["LoginToken"] != null)
            {
                item.sYear = loginToken.Year;

                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;
                // Convert.ToDateTime parses with the current culture. "31/12/…" parses only under
                // a day-first date format; a month-first culture throws FormatException.
                item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
                item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
                // The record type is set only in this branch; IR21 mode below leaves it as set
                // here.
                item.UDRecordType = "A8A";
            }

            // IR21 mode narrows the date window to the token month. The end date is the first of
            // the month plus one month minus one day: month 2 of a non-leap year gives the 28th,
            // and month 12 gives the 31st. The period strings still span the whole year.
            if (IsIr21Appendix == "1")
            {
                item.sYear = loginToken.Year;
                
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.sMonth = loginToken.Month;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;
                // Built as a day-first date string, so it relies on the same culture rule as the
                // yearly window above.
                item.dFromDate = Convert.ToDateTime("01/" + item.sMonth + "/" + item.sYear);
                item.dToDate = new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1).AddMonths(1).AddDays(-1); ;
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
                item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
            }

            // If the token's user id is empty, the employee number from the login token is used as
            // the user id. Only "SINGAPORE" sets a country code; any other country leaves
            // sCountryCode untouched.
            if (((PayrollToken)Session["PayrollToken"]) != null)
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

            item.sUquery = emsClass.EmsGlobalQuery();
            item.sBatchIndicator = SESSION_BATCH;

            // Revision 0 when the session has none.
            item.iRevision = SESSION_REVISION;

            lblSelectedCompany.Text = item.sCompanyCode;

            // Set unconditionally on every request.
            item.IsMcoVersion = true;

            //IR21 APPENDIX
            if (IsIr21Appendix == "1")
                closeFormIras.Visible = false;
            else
                closeFormIr21.Visible = false;

            // The label text comes from the base page's GetRecordType for the current batch and
            // revision.
            lblRecordType.Text = GetRecordType(SESSION_BATCH, SESSION_REVISION);

            // Loading the list only on first load lets postbacks reuse the dropdown items and the
            // ViewState employee table.
            if (!IsPostBack)
            {
                Year = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year;

                iCalendarYear = CommonAdapter.CalendarDays(Year);

                // Starts in update mode. btnNew_Click switches this to "Save" (insert), and
                // btnSave_Click resets it to "Edit". The value survives postbacks through the
                // button's ViewState.
                btnSave.CommandArgument = "Edit";

                // Every exit path of this block calls CloseDB after this open.
                OpenDB();

                // If no employee is known, the list is never loaded, so the dropdown stays empty.
                // For batches O, A and R, Page_PreRender then disables every button.
                if (EMP_NO != string.Empty)
                {
                    formsAdapter = new FormsAdapter();
                    // Confirms the employee exists. On failure the page shows the adapter's
                    // message and skips loading the list and the record.
                    if (!formsAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", EMP_NO, "", ""))
                    {
                        MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, formsAdapter.ErrMsg);
                        CloseDB(); return;
                    }
                    // Order matters: Employee_GetAll fills ViewState["TempEmployee"] first, and
                    // ddlEmployee_DataBind reads it. Reversed, the binder would query the non-IR21
                    // list itself.
                    Employee_GetAll();
                    ddlEmployee_DataBind();
                    // The session employee is selected only when the lookup returned a row.
                    if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                    {
                        ddlEmployee.SelectedValue = EMP_NO;
                    }
                    // TabPanel3_DataBind reads the selected value, and MoveButtonDisable needs
                    // that value to be present in the cached table.
                    TabPanel3_DataBind();
                    MoveButtonDisable();
                }
                // Shows the number of listed employees, which is 0 when the list was not loaded.
                if (ddlEmployee != null) lblTotalCount.Text = ddlEmployee.Items.Count.ToString();

                CheckValidateSubmitted();
                CloseDB();
            }

            JqueryConfirmDialog(85);
        }

        /// <summary>
        /// For batches "A" and "R", btnNew is enabled only when ValidateEmployeeSubmitted returns
        /// true. Other batches keep the btnNew state chosen by TabPanel3_DataBind. Callers run this
        /// after TabPanel3_DataBind so this choice overrides that one.
        /// </summary>
        private void CheckValidateSubmitted()
        {
            if (SESSION_BATCH == "A" || SESSION_BATCH == "R")
            {
                if (!ValidateEmployeeSubmitted(ddlEmployee.SelectedValue.Trim(), Year, SESSION_BATCH, SESSION_REVISION))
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
        /// Runs after the event handlers, so the enabled states set here are the final ones for the
        /// response.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            // The ToString() call returns the same string, so this is a plain comparison with "0".
            // That value locks every action button and the input panel.
            if (SESSION_IsEnabledToEdit != null && SESSION_IsEnabledToEdit.ToString() == "0")
            {
                btnSave.Enabled = false;
                btnNew.Enabled = false;
                btnCancel.Enabled = false;
                pnlMain.Enabled = false;
            }
            else
            {
                // The panel is editable exactly when New is disabled, that is, when a record was
                // loaded or New was just pressed. After a bind that found no row, btnNew is
                // enabled, so the panel stays locked until New is clicked.
                pnlMain.Enabled = !btnNew.Enabled;
            }

            if (SESSION_BATCH == "O" || SESSION_BATCH == "A" || SESSION_BATCH == "R")
            {
                // With an empty employee list, these batches have nothing to act on, so all
                // actions are disabled.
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
        /// Reloads the record for the current selection and refreshes the session employee. Unlike
        /// the selection change handler, it leaves the move buttons and the New-button check as
        /// they were.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            OpenDB();
            formsAdapter = new FormsAdapter();

            if (!formsAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, formsAdapter.ErrMsg);
                CloseDB(); return;
            }
            // The session employee is updated only when the lookup returned a row.
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }
            TabPanel3_DataBind();

            CloseDB();
        }

        /// <summary>
        /// Refreshes the session employee, the record, the move buttons and the New-button rule for
        /// the newly selected employee, in that order.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            formsAdapter = new FormsAdapter();

            if (!formsAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue, "", ""))
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, formsAdapter.ErrMsg);
                CloseDB(); return;
            }
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
            }
            TabPanel3_DataBind();
            MoveButtonDisable();

            CheckValidateSubmitted();
            CloseDB();
        }

        /// <summary>
        /// Switches to insert mode without touching the database. The fields reset to "0", and
        /// Page_PreRender then unlocks the panel because btnNew is now disabled.
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            btnSave.CommandArgument = "Save";
            btnSave.Enabled = true;
            btnNew.Enabled = false;
            btnDelete.Enabled = false;
            TabPanel3_Clear();
        }

        /// <summary>
        /// Normalises blank fields, validates the hotel figures, and builds one column map. In
        /// "Edit" mode it updates the existing IRDX8A row by its ID. In "Save" mode it inserts a
        /// row inside a transaction. Batch "A" then recomputes VALUEINKIND in IR8A_ADJ from the
        /// appendix data, and batch "R" inserts also generate revised records. It finishes with one
        /// message and returns the page to update mode.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            // The day count is inclusive. A whole non-leap year gives 364 + 1 = 365.
            double fDays = 0;
            bool isGenNewAdjAmndt = false; 
            bool isAddedNowAndRRevise = false; 
            // A DataRow stored in session under "old_object" supplies the old values for the
            // update audit entry; it is null when that key is absent.
            DataRow drOld = Session["old_object"] != null ? (System.Data.DataRow)Session["old_object"] : null;

            TimeSpan span;
            span = item.dToDate.Subtract(item.dFromDate);
            fDays = span.TotalDays + 1;

            // Blank home-passage and hotel fields become "0" so they parse as numbers.
            if (txtCOST_OF_HOME.Text == string.Empty) txtCOST_OF_HOME.Text = "0";
            // The boxes refilled by TabPanel3_DataBind hold formatted text such as "1,234.00".
            // double.Parse accepts group separators by default, so such values parse under the
            // current culture.
            if (txtHOME_PASSAGE_WIFE.Text == string.Empty) txtHOME_PASSAGE_WIFE.Text = "0";
            if (txtHOME_PASSAGE_CHILD.Text == string.Empty) txtHOME_PASSAGE_CHILD.Text = "0";
            if (txtHOME_PASSAGE_SELF.Text == string.Empty) txtHOME_PASSAGE_SELF.Text = "0";
            if (txtHotelAccommodation.Text == string.Empty) txtHotelAccommodation.Text = "0";
            if (txtHotelAmount.Text == string.Empty) txtHotelAmount.Text = "0";

            // The company comes from the label that Page_Load set on this request.
            string sSelectedCompany = lblSelectedCompany.Text;

            // The hotel check applies only to original batches. double.Parse throws on a
            // non-numeric entry in either hotel box.
            if (SESSION_BATCH != "A" && SESSION_BATCH != "R")
            {
                // Rejects the save when the accommodation figure is below the hotel amount. For
                // example, accommodation 100 and amount 150 stops here, before any database work.
                // Equal values pass.
                if (double.Parse(txtHotelAccommodation.Text.Trim()) < double.Parse(txtHotelAmount.Text.Trim()))
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "Hotel Amount must greater than Hotel Accommodation.");
                    return;
                }
            }

            // The year is the first four characters of the login period. A period shorter than
            // four characters throws ArgumentOutOfRangeException.
            sPeriod = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
            Year = sPeriod.Substring(0, 4).Trim();

            // One column map serves both update and insert; the insert path adds extra default
            // columns to it.
            Dictionary<string, object> pDataValue = new Dictionary<string, object>();

            pDataValue.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
            pDataValue.Add("YEAR", Year);
            pDataValue.Add("HOTEL_ACCOMMODATION", ConvertToDecimal(txtHotelAccommodation.Text.Trim()));
            pDataValue.Add("HOTEL_AMT", ConvertToDecimal(txtHotelAmount.Text.Trim()));

            pDataValue.Add("COST_OF_HOME", ConvertToDecimal(txtCOST_OF_HOME.Text.Trim()));
            pDataValue.Add("HOME_PASSAGE_SELF", ConvertToDecimal(txtHOME_PASSAGE_SELF.Text.Trim()));
            pDataValue.Add("HOME_PASSAGE_WIFE", ConvertToDecimal(txtHOME_PASSAGE_WIFE.Text.Trim()));
            pDataValue.Add("HOME_PASSAGE_CHILD", ConvertToDecimal(txtHOME_PASSAGE_CHILD.Text.Trim()));

            // QHQ_STATUS is written as an empty string on every save.
            pDataValue.Add("QHQ_STATUS", "");

            // These two fields are not blank-normalised above, so empty text goes straight to
            // ConvertToDecimal.
            pDataValue.Add("INTEREST_PAYMENT", ConvertToDecimal(txtInterestPayment.Text.Trim()));
            pDataValue.Add("FREE_HOLIDAY", ConvertToDecimal(txtFreeorSubsidised.Text.Trim()));

            pDataValue.Add("BATCH_IND", SESSION_BATCH);

            pDataValue.Add("REVISION", SESSION_REVISION);

            pDataValue.Add("COMPANYCODE", sSelectedCompany);

            // The connection opens only after validation, so the early return above has nothing to
            // close.
            OpenDB();

            formsAdapter = new FormsAdapter();

            //New Aduit Trail
            AuditAdapter auditAdap = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, ddlEmployee.SelectedValue.Trim());

            // The update path starts no transaction of its own, unlike the insert path.
            if (btnSave.CommandArgument == "Edit")
            {
                // Reads the stored row again to obtain its ID, using the same filter that
                // TabPanel3_DataBind uses to display it.
                if (!formsAdapter.IRDX8A_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), Year, "", "", "1", SESSION_BATCH, item.sCompanyCode, SESSION_REVISION))
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, formsAdapter.ErrMsg);
                    CloseDB(); return;
                }

                DataTable dtCurrent = DbConn.dbDataSet.Tables["Temp"];
                // Covers update mode with no stored row, for example when the row was deleted
                // after the page loaded.
                if (dtCurrent == null || dtCurrent.Rows.Count == 0)
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Record not found.");
                    CloseDB(); return;
                }

                Dictionary<string, object> pKeyId = new Dictionary<string, object>();
                // The update targets this single ID; pDataValue supplies the new column values.
                pKeyId.Add("ID", Convert.ToInt32(dtCurrent.Rows[0]["ID"]));

                if (!formsAdapter.IRDX8A_Update(ref DbConn, pDataValue, pKeyId, false, sSelectedCompany, item.sYear, ddlEmployee.SelectedValue, SESSION_BATCH, SESSION_REVISION))
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, formsAdapter.ErrMsg);
                    CloseDB(); return;
                }
                else
                {
                    //Audit Trail
                    Audit audit = new Audit();

                    audit.Description = sSelectedCompany.Trim() + " - YEAR : " + item.sYear;

                    audit.Operation = "UPDATE";

                    audit.Otherdesciption = "Update Hotel/Travel Tab - " + SESSION_BATCH + " (" + SESSION_REVISION.ToString() + ")";

                    audit.TableName = "IRDX8A";

                    // Passing drOld lets the audit entry record old values next to the new ones.
                    InsertAuditTrail(pDataValue, audit, auditAdap, drOld);

                    // Only batch "A" keeps the IR8A_ADJ value-in-kind figure in step after an
                    // update.
                    if (SESSION_BATCH == "A")
                    {
                        bool isValueInKindAdjTblCreated = false;
                        EMSGlobal emsGlobal = new EMSGlobal();
                        // Sets the flag when IR8A_ADJ has a type "C", batch "A" row for this
                        // employee, year and revision. The code that follows reads that row's ID
                        // from table "sTempCheckThreeCol", which must hold the match after this
                        // call.
                        emsGlobal.CheckHasRecord(ref DbConn, true, ref isValueInKindAdjTblCreated, "IR8A_ADJ", "EMPCODE", "IRYEAR", "TYPE", "BATCH_IND", "REVISION", ddlEmployee.SelectedValue, Year, "C", "A", SESSION_REVISION.ToString());
                    
                        // The update path only refreshes an existing adjustment row; it never
                        // inserts one.
                        if(isValueInKindAdjTblCreated)
                        {
                            string sErrorMsg = "";

                            IRAS_REPORT iRAS_REPORT = new IRAS_REPORT();
                            // Uses the session employee, while the insert path uses the dropdown
                            // value. The batch indicator on the shared item is forced to "A";
                            // Page_Load rebuilds item on the next request.
                            item.AppendixEmployee = EMP_NO;
                            item.sBatchIndicator = "A";

                            if (!iRAS_REPORT.GetAppendixParameter(ref DbConn, true, item, ref sErrorMsg))
                            {
                                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, sErrorMsg);
                                return;
                            }

                            // Stays 0 when the appendix query returned no rows; otherwise it takes
                            // column "AG" of the first row.
                            decimal valueInKind = 0;

                            DataTable dtAp8A = DbConn.dbDataSet.Tables["dt_APPENDIX8A"];
                            if (dtAp8A != null && dtAp8A.Rows.Count > 0)
                            {
                                valueInKind = Convert.ToDecimal(dtAp8A.Rows[0]["AG"]);
                            }

                            DataTable dtTempCol = DbConn.dbDataSet.Tables["sTempCheckThreeCol"];

                            // The ID is passed as text in the update key.
                            string ID = DbConn.dbDataSet.Tables["sTempCheckThreeCol"].Rows[0]["ID"].ToString();
                            
                            Dictionary<string, object> pDataValueAdj = new Dictionary<string, object>();

                            pDataValueAdj.Add("VALUEINKIND", valueInKind);

                            Dictionary<string, object> pKeyId1 = new Dictionary<string, object>();
                            pKeyId1.Add("ID", ID);

                            // On failure the transaction on DbConn is rolled back and the
                            // connection closed.
                            if (!formsAdapter.UpdateTable(ref DbConn, true, "IR8A_ADJ", pDataValueAdj, pKeyId1, sSelectedCompany, item.sYear, ddlEmployee.SelectedValue, SESSION_BATCH, SESSION_REVISION))
                            {
                                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, formsAdapter.ErrMsg);
                                DbConn.TransRollback();
                                CloseDB();
                                return;
                            }

                            //Audit Trail

                            Audit audit1 = new Audit();

                            // The audit description follows the same pattern as the main IRDX8A
                            // entry.
                            audit1.Description = sSelectedCompany.Trim() + " - YEAR : " + item.sYear;

                            audit1.Operation = "UPDATE";

                            audit1.Otherdesciption = "Hotel/Travel Tab - Update Value In Kind";

                            audit1.TableName = "IR8A_ADJ";

                            // Passes the adjustment row read above as the old values.
                            InsertAuditTrail(pDataValueAdj, audit1, auditAdap, dtTempCol.Rows[0]);
                        }

                        
                    }

                }
            }

            else if (btnSave.CommandArgument == "Save")
            {
                // The insert and any IR8A_ADJ change commit together at TransCommit below.
                DbConn.TransBegin();

                // Fixed values for columns this tab does not edit, so the new row carries them
                // from the start.
                pDataValue.Add("ID_TYPE", "F");
                pDataValue.Add("REC_ID", "1");

                pDataValue.Add("GRATUITY_REMARK", "NA");
                pDataValue.Add("DETAIL_SHARE", "NA");
                pDataValue.Add("BENEFIT_REMARK", "NA");

                pDataValue.Add("LUMPSUM_DESC1", "NA");
                pDataValue.Add("LUMPSUM_DESC2", "NA");
                pDataValue.Add("TAX_REMARK", "NA");

                pDataValue.Add("NO_OF_EMP_SHARE", "0");

                pDataValue.Add("INCOME_TAX", "N");

                DataTable dtBonusDeclaredDtl = new DataTable();

                // A non-empty declared date is copied as a DateTime, and an empty one becomes
                // DBNull. If the call itself returns false, the key is left out of the insert.
                if (formsAdapter.GetBonusDeclaredDate(ref DbConn, true, item, ref dtBonusDeclaredDtl))
                {
                    if (dtBonusDeclaredDtl != null && dtBonusDeclaredDtl.Rows.Count > 0 && dtBonusDeclaredDtl.Rows[0]["1998_BONUS_DECLARED"].ToString() != string.Empty)
                        pDataValue.Add("1998_BONUS_DECLARED", Convert.ToDateTime(dtBonusDeclaredDtl.Rows[0]["1998_BONUS_DECLARED"]));
                    else
                        pDataValue.Add("1998_BONUS_DECLARED", DBNull.Value);
                }
                

                // Inserts inside the transaction begun above.
                if (!formsAdapter.IRDX8A_Insert(ref DbConn, pDataValue, null, true, sSelectedCompany, item.sYear, ddlEmployee.SelectedValue, SESSION_BATCH, SESSION_REVISION))
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, formsAdapter.ErrMsg);
                    CloseDB(); return;
                }
                else
                {
                    //Audit Trail

                    string[] key = new string[] {
                        "HOTEL_ACCOMMODATION",
                        "HOTEL_AMT",                        
                        "COST_OF_HOME",
                        "HOME_PASSAGE_SELF",
                        "HOME_PASSAGE_WIFE",
                        "HOME_PASSAGE_CHILD",                      
                        "INTEREST_PAYMENT",
                        "FREE_HOLIDAY"
                    };

                    // Limits the audit entry to the eight money fields. The default columns and
                    // keys added for the insert are left out.
                    Dictionary<string, object> pSelDb = GetAuditParameter(pDataValue, key);
                    Audit audit = new Audit();

                    audit.Description = sSelectedCompany.Trim() + " - YEAR : " + item.sYear;

                    audit.Operation = "INSERT";

                    audit.Otherdesciption = "Insert Hotel/Travel Tab - " + SESSION_BATCH + " (" + SESSION_REVISION.ToString() + ")";

                    audit.TableName = "IRDX8A";

                    InsertAuditTrail(pSelDb, audit, auditAdap);

                    // For batch "A", the appendix is computed first so that valueInKind is ready
                    // for either an insert or an update of the adjustment row.
                    if (SESSION_BATCH == "A")
                    {
                        bool isValueInKindAdjTblCreated = false;
                        string sErrorMsg = "";

                        EMSGlobal emsGlobal = new EMSGlobal();

                        IRAS_REPORT iRAS_REPORT = new IRAS_REPORT();
                        // Takes the employee from the dropdown.
                        item.AppendixEmployee = ddlEmployee.SelectedValue.Trim();
                        item.sBatchIndicator = "A";

                        if (!iRAS_REPORT.GetAppendixParameter(ref DbConn, true, item, ref sErrorMsg))
                        {
                            MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, sErrorMsg);
                            // Rolls back the transaction and closes the connection before
                            // returning.
                            DbConn.TransRollback();
                            CloseDB();
                            return;
                        }

                        decimal valueInKind = 0;

                        DataTable dtAp8A = DbConn.dbDataSet.Tables["dt_APPENDIX8A"];
                        if (dtAp8A != null && dtAp8A.Rows.Count > 0)
                        {
                            valueInKind = Convert.ToDecimal(dtAp8A.Rows[0]["AG"]);
                        }

                        // Like the edit path, this lookup filters on REVISION, so only a type
                        // "C" row of the current revision counts as existing.
                        emsGlobal.CheckHasRecord(ref DbConn, true, ref isValueInKindAdjTblCreated, "IR8A_ADJ", "EMPCODE", "IRYEAR", "TYPE", "BATCH_IND", "REVISION", ddlEmployee.SelectedValue, Year, "C", "A", SESSION_REVISION.ToString());

                        // No adjustment row yet: one is created with type "C", batch "A" and the
                        // current revision.
                        if (!isValueInKindAdjTblCreated)
                        {
                            Dictionary<string, object> pIR8AAdj = new Dictionary<string, object>();

                            pIR8AAdj.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
                            pIR8AAdj.Add("IRYEAR", Year);
                            pIR8AAdj.Add("TYPE", "C");
                            pIR8AAdj.Add("BATCH_IND", "A");
                            pIR8AAdj.Add("REVISION", SESSION_REVISION);

                            pIR8AAdj.Add("VALUEINKIND", valueInKind);

                            // Same company as sSelectedCompany, read again from the label.
                            pIR8AAdj.Add("COMPANYCODE", lblSelectedCompany.Text);

                            if (!formsAdapter.InsertTable(ref DbConn, true, "IR8A_ADJ", pIR8AAdj, sSelectedCompany, item.sYear, ddlEmployee.SelectedValue, SESSION_BATCH, SESSION_REVISION))
                            {
                                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, formsAdapter.ErrMsg);
                                DbConn.TransRollback();
                                CloseDB();
                                return;
                            }


                            // This flag switches the final message to the amendment notice.
                            isGenNewAdjAmndt = true;

                            //Audit Trail

                            string[] key1 = new string[] {
                            "TYPE",
                            "BATCH_IND",
                            "VALUEINKIND"
                            };

                            // Only type, batch and value in kind go into the audit entry.
                            Dictionary<string, object> pSelDb1 = GetAuditParameter(pIR8AAdj, key1);
                            Audit audit1 = new Audit();

                            audit1.Description = sSelectedCompany.Trim() + " - YEAR : " + item.sYear;

                            audit1.Operation = "INSERT";

                            audit1.Otherdesciption = "Hotel/Travel Tab - Generate Adjustment Amendment Record";

                            audit1.TableName = "IR8A_ADJ";

                            InsertAuditTrail(pSelDb1, audit1, auditAdap);
                        }
                        else
                        {
                            // An adjustment row already exists, so its VALUEINKIND is updated the
                            // same way as in the update path.
                            DataTable dtTempCol = DbConn.dbDataSet.Tables["sTempCheckThreeCol"];

                            string ID = DbConn.dbDataSet.Tables["sTempCheckThreeCol"].Rows[0]["ID"].ToString();

                            Dictionary<string, object> pDataValueAdj = new Dictionary<string, object>();

                            pDataValueAdj.Add("VALUEINKIND", valueInKind);

                            Dictionary<string, object> pKeyId1 = new Dictionary<string, object>();
                            pKeyId1.Add("ID", ID);

                            if (!formsAdapter.UpdateTable(ref DbConn, true, "IR8A_ADJ", pDataValueAdj, pKeyId1, sSelectedCompany, item.sYear, ddlEmployee.SelectedValue, SESSION_BATCH, SESSION_REVISION))
                            {
                                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, formsAdapter.ErrMsg);
                                DbConn.TransRollback();
                                CloseDB();
                                return;
                            }

                            //Audit Trail

                            Audit audit1 = new Audit();

                            audit1.Description = sSelectedCompany.Trim() + " - YEAR : " + item.sYear;

                            audit1.Operation = "UPDATE";

                            audit1.Otherdesciption = "Hotel/Travel Tab - Update Value In Kind";

                            audit1.TableName = "IR8A_ADJ";

                            // The adjustment row read by CheckHasRecord supplies the old values.
                            InsertAuditTrail(pDataValueAdj, audit1, auditAdap, dtTempCol.Rows[0]);
                        }
                    }


                    // For batches other than "A", this commits just the IRDX8A insert.
                    DbConn.TransCommit();
                }

                // Revised records are generated only for batch "R" and only when the connection
                // reports no error.
                if (SESSION_BATCH == "R" && string.IsNullOrEmpty(DbConn.ErrMsg))
                {
                    try
                    {
                        // Hands this request's context to the base page before calling
                        // GenerateRevisedRecord.
                        basePageItem = item;
                        // A non-empty return value is appended to the success text. For example, a
                        // return of "X" shows "Save Successfully.Generated X".
                        string sCreatedEmployees = GenerateRevisedRecord(ddlEmployee.SelectedValue, sSelectedCompany, SESSION_REVISION, SESSION_BATCH, item.sYear);


                    if (!String.IsNullOrEmpty(sCreatedEmployees))
                    {
                        sCreatedEmployees = "Generated " + sCreatedEmployees;
                        MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Info, "Save Successfully." + sCreatedEmployees);
                    }
                    else
                    {
                            MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Info, EPayrollBasePage.MsgBoxMessageType.Save);
                    }

                        // Prevents a second, generic save message at the end of the method.
                        isAddedNowAndRRevise = true; 
                    }
                    catch (Exception Ex)
                    {
                        // The insert was already committed above, so it stays even when this step
                        // fails.
                        MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Something wrong with saving record : " + Ex.Message);
                        Log("IRAS_ValueOfHotelAccomodation2 : Save button click error details -" + Ex.Message);
                        CloseDB(); return;
                    }


                }

                // The three session keys are set after the rebind. Because Page_Load checks
                // "add_new_emp_no" first, the next load takes that branch and marks item.IsAddNew.
                TabPanel3_DataBind();
                Session["IRAS.EMP_NO"] = ddlEmployee.SelectedValue;
                Session["IRAS.EDIT_EMP_NO"] = ddlEmployee.SelectedValue;
                Session["add_new_emp_no"] = ddlEmployee.SelectedValue;

            }


            // Chooses exactly one message. A newly created adjustment row gives the amendment
            // notice; batch "R" inserts already showed theirs; every other case gets the generic
            // save message, including all updates.
            if (isGenNewAdjAmndt)
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Info, "Save Successfully.<br>System will auto generate IR8A Amendment.");
            else if (!isAddedNowAndRRevise)
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Info, EPayrollBasePage.MsgBoxMessageType.Save);


            // Back to update mode, so the next save updates the row just written rather than
            // inserting again.
            CloseDB();
            btnSave.CommandArgument = "Edit";
            btnNew.Enabled = false;
            btnDelete.Enabled = true;

        }

        /// <summary>
        /// Deletes by employee, year, batch and revision only. The audit entry carries an empty new
        /// value and no old row.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            sPeriod = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
            Year = sPeriod.Substring(0, 4).Trim();

            string sSelectedCompany = lblSelectedCompany.Text;

            Dictionary<string, object> pDataValue = new Dictionary<string, object>();
            pDataValue.Add("EMPCODE", ddlEmployee.SelectedValue.Trim());
            pDataValue.Add("YEAR", Year);

            pDataValue.Add("BATCH_IND", SESSION_BATCH);
            pDataValue.Add("REVISION", SESSION_REVISION);

            OpenDB();

            formsAdapter = new FormsAdapter();

            //New Aduit Trail
            AuditAdapter auditAdap = new AuditAdapter(item.sUserID, item.sPeriod, item.sCycle, ddlEmployee.SelectedValue.Trim());

            if (!formsAdapter.IRDX8A_Delete(ref DbConn, pDataValue, false))
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, formsAdapter.ErrMsg);
                CloseDB(); return;
            }
            else
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Info, MsgBoxMessageType.Delete);
                // The rebind after the delete finds no row, so the fields clear and New becomes
                // available.
                TabPanel3_DataBind();

                Audit audit = new Audit();

                audit.NewValue = "";

                audit.Description = sSelectedCompany.Trim() + " - YEAR : " + Year;

                audit.Operation = "DELETE";

                audit.Otherdesciption = "Delete Hotel/Travel Tab - " + SESSION_BATCH + " (" + SESSION_REVISION.ToString() + ")";

                audit.TableName = "IRDX8A";

                // This audit overload receives no column values.
                InsertAuditTrail(audit, auditAdap);

                CloseDB();
            }

        }

        /// <summary>
        /// Discards unsaved edits by rebinding the stored row, then re-syncs the session employee
        /// with the dropdown.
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

        /// <summary>
        /// Reloads the current employee's record without touching the list or the move buttons.
        /// </summary>
        protected void rdoIRASType_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            TabPanel3_DataBind();
            CloseDB();
        }

        #region Dropdown List

        /// <summary>
        /// Rebuilds the dropdown from the ViewState cache, querying GetAllEmployee only when the
        /// cache is empty. Display order follows EmployeeDisplaySequence: "1" gives "NAME [NO]",
        /// "2" gives the name only, and anything else gives "NO [NAME]". For example, name "abc"
        /// and number "E1" with sequence 1 gives "ABC [E1]" unless IsNotAutoUpperCase is "1".
        /// </summary>
        private void ddlEmployee_DataBind()
        {
            DataTable dtEmployee = new DataTable();

            ddlEmployee.Items.Clear();

            if (this.ViewState["TempEmployee"] == null)
            {
                FormsAdapter formsAdapter = new FormsAdapter();

                if (!(formsAdapter.GetAllEmployee(ref DbConn, false, item, ref dtEmployee)))
                {
                    // On failure the dropdown stays empty, because Items.Clear already ran.
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, DbConn.ErrMsg);
                    return;
                }
            }
            else
            {
                dtEmployee = (DataTable)this.ViewState["TempEmployee"];
            }

            if (dtEmployee != null && dtEmployee.Rows.Count > 0)
            {
                string sDisplayText = string.Empty;
                foreach (DataRow drow in dtEmployee.Rows)
                {
                    if (PayrollSession.EmployeeDisplaySequence == "1")
                        sDisplayText = drow["EMP_NAME"].ToString().Trim() + " [" + drow["EMP_NO"].ToString().Trim() + "]";
                    else if (PayrollSession.EmployeeDisplaySequence == "2")
                        sDisplayText = drow["EMP_NAME"].ToString().Trim();
                    else
                        sDisplayText = drow["EMP_NO"].ToString().Trim() + " [" + drow["EMP_NAME"].ToString().Trim() + "]";

                    // Values are trimmed employee numbers, so SelectedValue comparisons elsewhere
                    // use trimmed numbers.
                    string sValue = drow["EMP_NO"].ToString().Trim();

                    if (PayrollSession.IsNotAutoUpperCase != "1")
                    {
                        sDisplayText = sDisplayText.ToUpper();
                    }

                    ddlEmployee.Items.Add(new ListItem(sDisplayText, sValue));

                }
            }

        }

        /// <summary>
        /// Loads the IR21 or the normal employee list into ViewState, keyed on EMP_NO. Setting the
        /// key throws ArgumentException if EMP_NO has duplicate values. Paginate and
        /// MoveButtonDisable rely on this table's ROWNO column numbering rows from 0 upward.
        /// </summary>
        private void Employee_GetAll()
        {
            FormsAdapter formsAdapter = new FormsAdapter();

            DataTable dtTemp = new DataTable();

            if (IsIr21Appendix == "1")
            {
                 
                if (!formsAdapter.GetAllEmployee_IR21(ref DbConn, false, item, ref dtTemp))
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, DbConn.ErrMsg);
                    // On failure nothing is cached, so ddlEmployee_DataBind queries the list
                    // itself.
                    return;
                }
            }
            else
            {
                if (!(formsAdapter.GetAllEmployee(ref DbConn, false, item, ref dtTemp)))
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, DbConn.ErrMsg);
                    return;
                }
            }

            DataColumn[] PrimaryKeys = new DataColumn[1];
            PrimaryKeys[0] = dtTemp.Columns["EMP_NO"];
            dtTemp.PrimaryKey = PrimaryKeys;

            // Caching in ViewState lets postbacks page through the list without a new query.
            this.ViewState["TempEmployee"] = dtTemp;

        }

        #endregion

        /// <summary>
        /// Requires an open DbConn. It reads the stored IRDX8A row for the selected employee, year,
        /// batch, company and revision into table "Temp", fills or clears the input boxes, sets
        /// New, Save and Delete, and then loads the payroll benefit-in-kind figures shown beside
        /// the inputs.
        /// </summary>
        private void TabPanel3_DataBind()
        {
            try
            {
                formsAdapter = new FormsAdapter();

                sPeriod = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
                // The year is re-derived from the login period, the same way btnSave_Click derives
                // it.
                Year = sPeriod.Substring(0, 4).Trim();


                if (!formsAdapter.IRDX8A_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), Year, "", "", "1", SESSION_BATCH, item.sCompanyCode, SESSION_REVISION))
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, formsAdapter.ErrMsg);
                    // Closes the connection itself before returning on failure.
                    CloseDB(); return;
                }

                DataRow dr = null;
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    dr = DbConn.dbDataSet.Tables["Temp"].Rows[0];
                    hfID.Value = dr["ID"].ToString();

                    // Money fields are shown with two decimals and grouping. A stored 1234.5 shows
                    // as "1,234.50" in a culture that groups with commas, and an empty value shows
                    // "0.00".
                    txtHotelAccommodation.Text = dr["HOTEL_ACCOMMODATION"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["HOTEL_ACCOMMODATION"].ToString().Trim())) : ("0.00");
                    txtHotelAmount.Text = dr["HOTEL_AMT"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["HOTEL_AMT"].ToString().Trim())) : ("0.00");

                    txtCOST_OF_HOME.Text = dr["COST_OF_HOME"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["COST_OF_HOME"].ToString().Trim())) : ("0.00");
                    txtHOME_PASSAGE_SELF.Text = dr["HOME_PASSAGE_SELF"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["HOME_PASSAGE_SELF"].ToString().Trim())) : ("0.00");
                    txtHOME_PASSAGE_WIFE.Text = dr["HOME_PASSAGE_WIFE"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["HOME_PASSAGE_WIFE"].ToString().Trim())) : ("0.00");
                    txtHOME_PASSAGE_CHILD.Text = dr["HOME_PASSAGE_CHILD"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(dr["HOME_PASSAGE_CHILD"].ToString().Trim())) : ("0.00");

                    // Interest and free-holiday values are shown as stored, without formatting,
                    // and "0" when empty.
                    txtInterestPayment.Text = dr["INTEREST_PAYMENT"].ToString() != string.Empty ? dr["INTEREST_PAYMENT"].ToString().Trim() : "0";
                    txtFreeorSubsidised.Text = dr["FREE_HOLIDAY"].ToString() != string.Empty ? dr["FREE_HOLIDAY"].ToString().Trim() : "0";

                    // With a stored row, only update and delete are offered.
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

                //PR Benefits in kind need to get from pay
                DataTable dt = new DataTable();
                // Each payroll row fills the box whose name matches its BFIELD, compared trimmed
                // and upper-cased. A field with no row keeps its earlier text.
                if (formsAdapter.GetPayrollBenefitInKind(ref DbConn, ddlEmployee.SelectedValue.Trim(), Year, item.sCompanyCode, ref dt))
                {
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        foreach (DataRow drow in dt.Rows)
                        {
                            string benefitsInKind = drow["BENEFIT_IN_KIND"].ToString() != string.Empty ? string.Format("{0:n2}", Convert.ToDouble(drow["BENEFIT_IN_KIND"].ToString().Trim())) : ("0.00");
                            if (drow["BFIELD"].ToString().Trim().ToUpper() == "COST_OF_HOME")
                                txtCostOfHomePayroll.Text = benefitsInKind;
                            if ((drow["BFIELD"].ToString().Trim().ToUpper() == "INTEREST_PAYMENT"))
                                txtInterestPaymentPayroll.Text = benefitsInKind;
                            if ((drow["BFIELD"].ToString().Trim().ToUpper() == "FREE_HOLIDAY"))
                                txtFreeSubsidisedPayroll.Text = benefitsInKind;
                        }
                    }

                }
                else
                {
                    // A failed payroll lookup only warns; the record fields already bound stay on
                    // screen.
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, DbConn.ErrMsg);
                }

            }
            catch (Exception Ex)
            {
                // The caller receives a plain Exception carrying only the original message text.
                throw new Exception(Ex.Message);
            }
        }

        /// <summary>
        /// Resets the editable fields only; the payroll comparison boxes keep their values.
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
        /// Moves through the cached employee list by ROWNO. "first" takes row 0 and "last" takes
        /// the row count minus 1. "prev" and "next" look up the current employee's ROWNO and step
        /// by one. With 5 employees and the current ROWNO at 2, "next" selects ROWNO 3 and "last"
        /// selects 4.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            OpenDB();
            formsAdapter = new FormsAdapter();

            intTotalcount = ((DataTable)this.ViewState["TempEmployee"]).Rows.Count;
            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO=0");
                    break;
                case "prev":
                    if (intTotalcount > 0)
                    {
                        // Doubling apostrophes keeps an employee number containing a quote from
                        // breaking the filter expression.
                        dr = ((DataTable)this.ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim().Replace("'", "''") + "'");
                        dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) - 1) + "'");
                    }
                    break;
                case "next":
                    if (intCurIndex < (intTotalcount - 1))
                    {
                        dr = ((DataTable)this.ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim().Replace("'", "''") + "'");
                        dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(int.Parse(dr[0]["ROWNO"].ToString()) + 1) + "'");
                    }
                    break;
                case "last":
                    dr = ((DataTable)this.ViewState["TempEmployee"]).Select("ROWNO='" + Convert.ToString(intTotalcount - 1) + "'");
                    break;
            }

            // dr is null only when the command is none of the four names, and the selection then
            // becomes empty.
            ddlEmployee.SelectedValue = dr != null ? dr[0]["EMP_NO"].ToString().Trim() : "";

            if (!formsAdapter.Employee_GetByEMP_NO(ref DbConn, "Temp", ddlEmployee.SelectedValue.Trim(), "", ""))
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, formsAdapter.ErrMsg);
            else
            {
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    // The session employee follows the navigation only when the lookup returned a
                    // row.
                    Session["IRAS.EMP_NO"] = DbConn.dbDataSet.Tables["Temp"].Rows[0]["EMP_NO"].ToString();
                }
                TabPanel3_DataBind();

                CheckValidateSubmitted();
                CloseDB();
                // Runs after CloseDB because it reads only the ViewState table.
                MoveButtonDisable();
            }
        }

        /// <summary>
        /// Enables the move buttons from the current position. intCurIndex is the current ROWNO and
        /// intTotalcount is the last index, count minus 1. With 5 employees, ROWNO 0 disables
        /// First/Previous, and ROWNO 4 disables Next/Last. A single employee or an empty selection
        /// gives 0 and 0, which disables both pairs.
        /// </summary>
        private void MoveButtonDisable()
        {
            if ((DataTable)this.ViewState["TempEmployee"] != null && ((DataTable)this.ViewState["TempEmployee"]).Rows.Count > 0)
                dr = ((DataTable)this.ViewState["TempEmployee"]).Select("EMP_NO='" + ddlEmployee.SelectedValue.Trim().Replace("'", "''") + "'");

            if (ddlEmployee.SelectedValue.Trim() != String.Empty)
            {
                intCurIndex = int.Parse(dr[0]["ROWNO"].ToString());
                // Here intTotalcount holds the last index, whereas Paginate stores the full row
                // count in the same field.
                intTotalcount = ((DataTable)this.ViewState["TempEmployee"]).Rows.Count - 1;
            }
            else
            {
                intCurIndex = 0;
                intTotalcount = 0;
            }
            if (((DataTable)this.ViewState["TempEmployee"]).Rows.Count == 1)
            {
                intCurIndex = 0;
                intTotalcount = 0;
            }

            if (intCurIndex == 0)
            {
                // The "Bw" style classes mark the disabled look of each button.
                btnFirst.Enabled = false; btnFirst.CssClass = "moveFirstBw";
                btnPrevious.Enabled = false; btnPrevious.CssClass = "movePreviousBw";
            }
            else
            {
                btnFirst.Enabled = true; btnFirst.CssClass = "moveFirst";
                btnPrevious.Enabled = true; btnPrevious.CssClass = "movePrevious";
            }

            if (intCurIndex == intTotalcount)
            {
                btnLast.Enabled = false; btnLast.CssClass = "moveLastBw";
                btnNext.Enabled = false; btnNext.CssClass = "moveNextBw";
            }
            else
            {
                btnLast.Enabled = true; btnLast.CssClass = "moveLast";
                btnNext.Enabled = true; btnNext.CssClass = "moveNext";
            }


        }

        #endregion

        #region Global Variable
        /// <summary>
        /// A new page instance serves each request, so these fields start fresh every time.
        /// Page_Load refills item, and the handlers then read it.
        /// </summary>
        CommonClass item = new CommonClass();
        /// <summary>
        /// Shared by Paginate and MoveButtonDisable to hold the latest ROWNO or EMP_NO lookup.
        /// </summary>
        DataRow[] dr = null;
        /// <summary>
        /// Reassigned from the login period by the handlers that need the year.
        /// </summary>
        string sPeriod = String.Empty; string Year = String.Empty;
        int iCalendarYear = 0; int intCurIndex = 0; int intTotalcount = 0;
        #endregion

        #region Global Variable

        /// <summary>
        /// Each handler creates a new adapter before use.
        /// </summary>
        private FormsAdapter formsAdapter;
        /// <summary>
        /// Both tokens are read from session with `as` in Page_Load, so they are null when the
        /// session lacks them.
        /// </summary>
        LoginToken loginToken = null;
        PayrollToken ePayrollToken = null;

        #endregion
    }
}
