/*
 * Lets a payroll user view and change one employee's stop-payment indicator and its effective and
 * end dates, then moves between employees in the access-filtered list. Two modes share one page.
 * When the session's dropdown flag is "F", employees are picked by typing into text boxes and come
 * from a cached table kept in ViewState. In any other mode they are picked from two bound
 * dropdowns. Page_Load binds the list, loads the selected record and sets up navigation. Save,
 * Cancel, the dropdowns, paging and the hidden search buttons each open the connection, reload the
 * record through populateData, refresh buttons and pay group, then close the connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.DataUtil;
using System.Web.Services;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution;
using System.Diagnostics.CodeAnalysis;
using Lorrerex.PayrollCore.BusinessLogic;

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public class PayrollNoticePeriod : EPayrollBasePage
    {
        /// <summary>
        /// intCurIndex and intTotalcount describe the position in the employee list that drives the
        /// first, previous, next and last buttons; in "F" mode they persist across postbacks
        /// through ViewState.
        /// </summary>
        int year, intCurIndex, intTotalcount;
        /// <summary>
        /// empID is the employee the current request works on; most handlers reassign it before
        /// use, because fields do not survive a postback.
        /// </summary>
        string sPaygroup = string.Empty, sYear, empID, empName, XQuery, UQuery, userID, sCycle, sPeriod, sMonth;
        /// <summary>
        /// sShowDropdownList holds the session's mode flag: "F" means text-search mode, and
        /// anything else, including empty, means dropdown mode.
        /// </summary>
        string sShowDropdownList = "", epayrollUserID;

        /// <summary>
        /// FromDate and ToDate span the login year, 1 January to 31 December, and bound which
        /// employees the list loaders return.
        /// </summary>
        DateTime FromDate = new DateTime();
        DateTime ToDate = new DateTime();
        AUDIT auditmain;
        DataTable dtUserAccess;
        /// <summary>
        /// In "F" mode, holds the active-employee table sorted by EMP_NO; it is cached in
        /// ViewState["dtTemp"] for later postbacks.
        /// </summary>
        DataTable dtTemp;

        protected UpdatePanel upStopPaymentIndicator;
        protected HiddenField hfIsShowDropdown;
        EmployeeAdapter adtEmp = new EmployeeAdapter();
        EMSGlobal adtEmsGlobal = new EMSGlobal();

        protected HiddenField hfXQUERY;
        protected HiddenField hfUQuery;
        protected HiddenField hfStartDate;
        protected HiddenField hfEndDate;
        protected HiddenField hfLoginYear;
        protected Button btnEmploeeLoadData;
        protected HiddenField hfEmpName;
        protected Label lblHeaderEmpId;
        protected DropDownList ddlEmployeeID;
        protected TextBox txtEmployeeIDSearch;
        protected HtmlInputButton btnEmployeeSearch;
        protected Label lblHeaderName;
        protected DropDownList ddlEmployeeName;
        protected TextBox txtEmployeeSearchName;
        protected Label lbHeaderPayGroup;
        protected Label lblEmpPayGroup;
        protected Label lblMessageNotice;
        protected Label lblErrorMessage;
        protected ValidationSummary vsDetail;
        protected DropDownList ddlStopPayment;
        protected TextBox dtpStopPayEffDate;
        protected ImageButton imgStopPaymentEffDate;
        protected AjaxControlToolkit.CalendarExtender CEStopPayEffDate;
        protected RegularExpressionValidator revStoppayeff;
        protected TextBox dtpStopPayEndDate;
        protected ImageButton imgStopPayEndDate;
        protected AjaxControlToolkit.CalendarExtender CEStopPayEndDate;
        protected RegularExpressionValidator refStopPayEnd;
        protected Button btnSave;
        protected Button btnCancel;
        protected Button btnFirst;
        protected Button btnPrevious;
        protected Button btnNext;
        protected Button btnLast;
        protected AjaxControlToolkit.ModalPopupExtender mpeEmpSearch;
        protected Panel pnlEmpSearch;
        protected Label Label11;
        protected Button Button2;
        protected Button btnFakeEmpSearch;
        protected Button btnHidden;
        protected HiddenField hfGetEmpNo;

        /// <summary>
        /// Runs on every request. The first request binds the employee list, picks the initial
        /// employee, loads its record and writes a view audit entry. Every request then works out
        /// empID from the controls, fills the pay group, saves the selection to
        /// Session["empIDSelected"], refreshes the navigation buttons and access, and writes the
        /// hidden fields that client script sends to GetEmployeeSearchID.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            ((HtmlAnchor)Master.FindControl("node_3005020_300013")).Attributes.Add("class", "pressed");

            LoginToken loginSession = Session["LoginToken"] as LoginToken;
            EPayrollToken epayrollSession = Session["EPayrollToken"] as EPayrollToken;

            if (loginSession != null)
            {
                year = ConvertUtil.ConvertObjToInt(loginSession.Year);
                sYear = loginSession.Year;
                userID = loginSession.EmpNo;
                sCycle = loginSession.Cycle;
                sPeriod = loginSession.Period;
                sMonth = loginSession.Month;

                // The strings are day/month/year, so these parses give the year bounds only when
                // the current culture reads the day first.
                FromDate = Convert.ToDateTime("01/01/" + sYear);
                ToDate = Convert.ToDateTime("31/12/" + sYear);
            }

            if (epayrollSession != null)
            {
                XQuery = epayrollSession.XQuery;
                epayrollUserID = epayrollSession.SUserId;
                // Falls back to the login employee number when the payroll token has no user id,
                // so audit entries always have a user.
                if (string.IsNullOrEmpty(epayrollUserID))
                    epayrollUserID = userID;

                sShowDropdownList = epayrollSession.ShowDropdownList;
                // The mode flag is also written to a hidden field so client script can see which
                // mode the page is in.
                hfIsShowDropdown.Value = sShowDropdownList;
            }

            if (!Page.IsPostBack)
            {
                OpenDB();
                CheckForDataChanges = true;
                BypassPromptIds = new string[] { "btnSave", "btnCancel", "ddlEmployeeID", "ddlEmployeeName" };
                PageTitle = "PayItem Notice Period BasePage Features";
                UQuery = adtEmsGlobal.EmsGlobalQuery();

                // Binding must come first; the empIDSelected handling below reads the items it
                // adds.
                empddlDatabinding();

                //Manage empIDSelected
                if (ddlEmployeeID.Items.Count == 0)
                    Session["empIDSelected"] = null;
                // A selection stored in the session is restored into both dropdowns, so the user
                // stays on the same employee across pages.
                if (Session["empIDSelected"] != null)
                {
                    empID = (string)Session["empIDSelected"];
                    ddlEmployeeID.SelectedValue = empID;
                    ddlEmployeeName.SelectedValue = empID;
                }
                else if (string.IsNullOrEmpty(empID))
                    empID = ddlEmployeeID.SelectedValue;

                if (empID == null || empID == string.Empty)
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);

                }
                populateData(empID);
                ////audit generation
                auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
                // Records that the user opened the stop-payment screen for this employee, tagged
                // with the login period and cycle.
                auditmain.Generate("EMPLOYEE", "STOP PAYMENT", "", "", epayrollUserID, System.DateTime.Now, empID, "VIEW", "Stop Payment Log in", "", sPeriod, sCycle);

                if (!adtEmsGlobal.SetBgColorEmployeeDatabind(ref DbConn, false, empID, ddlEmployeeID, ddlEmployeeName, sMonth, sYear, sShowDropdownList, txtEmployeeIDSearch, txtEmployeeSearchName))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                    CloseDB();
                }


                CloseDB();
            }



            // In dropdown mode, empID ends up as the name dropdown's selected value. In "F" mode
            // it is the typed employee id.
            if (sShowDropdownList != "F")
            {
                empID = ddlEmployeeID.SelectedValue;
                empName = ddlEmployeeName.SelectedValue;
                empID = empName;
            }
            else
            {
                empID = txtEmployeeIDSearch.Text;
            }



            // The pay group is cached in Session["paygroup"]; it is only fetched again when that
            // key is empty.
            if (Session["paygroup"] != null)
            {
                sPaygroup = Session["paygroup"].ToString();
                lblEmpPayGroup.Text = sPaygroup;
            }
            else
            {
                getEmpPayGroup(empID);
            }


            // In "F" mode the saved selection uses the typed id first, then the last loaded id in
            // ViewState, then the hidden dropdown's value.
            if (sShowDropdownList != "F")
            {
                Session["empIDSelected"] = ddlEmployeeID.SelectedValue;
            }
            else
            {
                if (!string.IsNullOrEmpty(txtEmployeeIDSearch.Text))
                {
                    Session["empIDSelected"] = txtEmployeeIDSearch.Text;
                }
                else if (ViewState["vsEmpNo"] != null)
                {
                    Session["empIDSelected"] = ViewState["vsEmpNo"].ToString();
                }
                else
                {
                    Session["empIDSelected"] = ddlEmployeeID.SelectedValue;
                }
            }

            lblErrorMessage.Text = string.Empty;
            lblMessageNotice.Text = string.Empty;
            MoveButtonDisable();
            // Setting totalemp using Session
            if (sShowDropdownList == "F")
            {
                if (dtTemp != null)
                    Session["totalEmp"] = dtTemp.Rows.Count;
                else
                    Session["totalEmp"] = 0;
            }
            else
                Session["totalEmp"] = ddlEmployeeID.Items.Count.ToString();

            UserAccess();
            // In search mode both text boxes are re-enabled after access handling, so the user can
            // always type a new employee.
            if (sShowDropdownList == "F") txtEmployeeIDSearch.Enabled = txtEmployeeSearchName.Enabled = true;



            hfXQUERY.Value = XQuery;
            hfUQuery.Value = UQuery;
            // Dates are sent to the client as month-day-year strings, whatever the server culture.
            hfStartDate.Value = FromDate.ToString("MM-dd-yyyy");
            hfEndDate.Value = ToDate.ToString("MM-dd-yyyy");
            hfLoginYear.Value = sYear;
        }

        /// <summary>
        /// Returns false, and shows a warning, when the session user is restricted and the record
        /// being changed is the user's own profile. The id comparison trims both sides and ignores
        /// case, so " e01" matches "E01". Save and Cancel call this first and stop when it returns
        /// false.
        /// </summary>
        protected bool RestrictedUser()
        {
            if ((EPayrollSession.sIsResUser == "Y") && (EPayrollSession.ProfileEmpNo.ToString().Trim().ToUpper() == empID.ToString().Trim().ToUpper()))
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Modify Record is denied by access control.", false);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Reads the user's rights for menu node 300013 from the payroll token's access table. When
        /// ALLOW_EDIT is "T" and ALLOW_ADD is "F", Save and Cancel are shown. When ALLOW_EDIT is
        /// anything else, they are hidden. When both are "T", or no row matches, their visibility
        /// is left unchanged.
        /// </summary>
        private void UserAccess()
        {
            if ((EPayrollToken)Session["EPayrollToken"] != null)
            {
                dtUserAccess = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView accessView = new DataView(dtUserAccess);
                accessView.RowFilter = "NODE_ID = '300013'";
                if (accessView != null && accessView.Count > 0)
                {
                    if (accessView[0]["ALLOW_EDIT"].ToString() == "T")
                    {
                        if (accessView[0]["ALLOW_ADD"].ToString() == "F")
                        {
                            this.btnSave.Visible = true;
                            this.btnCancel.Visible = true;
                        }
                    }
                    else
                    {
                        this.btnSave.Visible = false;
                        this.btnCancel.Visible = false;
                    }
                }

            }

        }

        /// <summary>
        /// Loads the employee list for the current mode. In "F" mode the active employees land in
        /// DbConn.dbDataSet as table "dtTemp", get sorted by EMP_NO, and are cached together with
        /// the current index and total count. In other modes both dropdowns are filled, and
        /// Session["empID"] is kept only if it still appears among the ID dropdown's items.
        /// </summary>
        private void empddlDatabinding()
        {
            if (sShowDropdownList == "F")
            {
                ddlEmployeeID.Visible = false;
                ddlEmployeeName.Visible = false;
                new Lorrerex.WebUtil.WebControl().GetActiveEmployee("EMP_NO", "EMP_NAME", XQuery, UQuery, DbConn, FromDate, ToDate, true, sYear);
                if (DbConn != null && DbConn.dbDataSet.Tables["dtTemp"] != null)
                {
                    dtTemp = DbConn.dbDataSet.Tables["dtTemp"];
                    DataView sortedView = new DataView(dtTemp);
                    sortedView.Sort = "EMP_NO";
                    // Sorting by EMP_NO and copying to a new table fixes the row order that
                    // Paginate indexes into with intCurIndex.
                    dtTemp = sortedView.ToTable();
                }
                if (dtTemp != null && dtTemp.Rows.Count > 0)
                {
                    //Manage empIDSelected
                    if (Session["empIDSelected"] != null)
                        empID = (string)Session["empIDSelected"];
                    else
                        empID = dtTemp.Rows[0]["EMP_NO"].ToString().Trim();//First ID
                    // The hidden dropdowns get just the chosen id as their only item, so code that
                    // reads SelectedValue still gets the current employee in "F" mode.
                    ddlEmployeeID.Items.Add(empID);
                    ddlEmployeeName.Items.Add(empID);
                    txtEmployeeIDSearch.Text = empID;

                    ViewState["dtTemp"] = dtTemp;
                    DataView view = new DataView(dtTemp);
                    // Single quotes are doubled because RowFilter takes a string literal; an id
                    // such as AB'1 becomes EMP_NO='AB''1'.
                    view.RowFilter = "EMP_NO='" + empID.Trim().Replace("'", "''") + "'";
                    if (view == null || view.Count == 0)
                    {
                        return;
                    }

                    // The row's SRNO becomes the navigation index, and Paginate later uses it as a
                    // row position in the sorted table. So SRNO has to match that zero-based
                    // position for paging to land on the right employee.
                    intCurIndex = view[0]["SRNO"].ToInt();
                    empName = view[0]["EMP_NAME"].ToString().Trim();
                    if (!string.IsNullOrEmpty(empName))
                        txtEmployeeSearchName.Text = empName;
                    ViewState["intCurIndex"] = intCurIndex;
                    intTotalcount = dtTemp.Rows.Count;

                    ViewState["intTotalcount"] = intTotalcount;

                }
            }
            else
            {
                this.txtEmployeeIDSearch.Visible = false;
                this.txtEmployeeSearchName.Visible = false;
                // The ID dropdown shows employee numbers, and the name dropdown shows names with
                // EMP_NO as values, so the same id can select an entry in both. The two calls
                // differ only in the boolean argument.
                Lorrerex.WebUtil.WebControl.FillDropDownList("EMP_NO", "EMP_NO", XQuery, UQuery, DbConn, ddlEmployeeID, FromDate, ToDate, true, sYear);
                Lorrerex.WebUtil.WebControl.FillDropDownList("EMP_NO", "EMP_NAME", XQuery, UQuery, DbConn, ddlEmployeeName, FromDate, ToDate, false, sYear);

                if (ddlEmployeeID != null && ddlEmployeeID.Items.Count > 0)
                {
                    if (Session["empID"] == null)
                        Session["empID"] = ddlEmployeeID.SelectedValue;
                }
                else
                {
                    Session["empID"] = null;
                }

                if (Session["empID"] != null)
                {
                    bool empIDFound = false;
                    // Items are compared by their text, trimmed, against the stored id; if no item
                    // matches, the session falls back to the current selection.
                    for (int i = 0; i < ddlEmployeeID.Items.Count; i++)
                    {
                        if (ddlEmployeeID.Items[i].ToString().Trim() == Session["empID"].ToString().Trim())
                        {
                            empIDFound = true;
                            break;
                        }
                    }
                    if (!empIDFound)
                        Session["empID"] = ddlEmployeeID.SelectedValue;
                }
                else
                {
                    Session["empID"] = ddlEmployeeID.SelectedValue;
                }
            }
        }
        /// <summary>
        /// A session-enabled page method that client script calls during employee search. It
        /// returns an empty string unless both login and payroll tokens are in the session. The
        /// xQuery and uQuery arguments are replaced with the session's query and a freshly built
        /// global query before the lookup.
        /// </summary>
        [WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod]
        public static string GetEmployeeSearchID(string xQuery, string uQuery, string startdate, string enddate, string loginyear)
        {
            string tableName = string.Empty;

            EPayrollToken epayrollToken = HttpContext.Current.Session["EPayrollToken"] as EPayrollToken;
            if (HttpContext.Current.Session["LoginToken"] == null || epayrollToken == null)
                return string.Empty;
            xQuery = epayrollToken.XQuery;
            uQuery = new EMSGlobal().EmsGlobalQuery();

            string empNoList = EMSGlobal.GetEmployeeSearchID(xQuery, uQuery, startdate, enddate, loginyear);
            return empNoList;
        }

        /// <summary>
        /// Queues one audit change for each of the three stop-payment columns, keyed by EMP_NO.
        /// Empty date boxes are logged as empty strings. It then generates the entry on the open
        /// connection and transaction, so callers must call OpenDB first. btnSave_Click calls it
        /// before the update, after the dates have been cleared for non-"E" indicators.
        /// </summary>
        private void AuditUpdateEmployment()
        {
            auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);

            auditmain.Add("EMPLOYEE", "STOP_IND", "STRING", "EMP_NO", empID, "STRING", ddlStopPayment.SelectedValue);
            if (dtpStopPayEffDate.Text != string.Empty)
                auditmain.Add("EMPLOYEE", "STOP_STDATE", "STRING", "EMP_NO", empID, "STRING", dtpStopPayEffDate.Text);
            else
                auditmain.Add("EMPLOYEE", "STOP_STDATE", "STRING", "EMP_NO", empID, "STRING", "");
            if (dtpStopPayEndDate.Text != string.Empty)
                auditmain.Add("EMPLOYEE", "STOP_ENDDATE", "STRING", "EMP_NO", empID, "STRING", dtpStopPayEndDate.Text);
            else
                auditmain.Add("EMPLOYEE", "STOP_ENDDATE", "STRING", "EMP_NO", empID, "STRING", "");


            auditmain.Generate(userID, System.DateTime.Now, empID, sPeriod, sCycle, "");
            auditmain = null;
        }

        /// <summary>
        /// Looks up the pay group for the field empID, not the empid argument. It shows the result
        /// and caches it in Session["paygroup"], which Page_Load reads on later requests. It also
        /// re-runs the shared employee binding helper first. Both calls use the open DbConn.
        /// </summary>
        private void getEmpPayGroup(string empid)
        {
            if (!adtEmsGlobal.SetBgColorEmployeeDatabind(ref DbConn, false, empID, ddlEmployeeID, ddlEmployeeName, sMonth, sYear, sShowDropdownList, txtEmployeeIDSearch, txtEmployeeSearchName))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                CloseDB();
            }
            if (!adtEmp.getEmployeePayGroup(ref DbConn, empID, ref sPaygroup))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                CloseDB();
                return;
            }
            lblEmpPayGroup.Text = sPaygroup;
            Session["paygroup"] = sPaygroup;
        }

        /// <summary>
        /// Returns the first profile row for the employee, or null when the query fails or finds no
        /// row; on failure it also shows the error and closes the connection.
        /// </summary>
        protected DataRow GetData(string empid)
        {
            DataRow dr = null;

            if (!adtEmp.OpenTableEmpProfile(ref DbConn, false, "dtEmp", empid))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                CloseDB();
                return dr;
            }
            DataTable dt = DbConn.dbDataSet.Tables["dtEmp"];

            if (dt.Rows.Count > 0)
            {
                dr = dt.Rows[0];
                return dr;
            }

            return dr;
        }

        /// <summary>
        /// Copies the stored stop-payment values into the form. An empty indicator clears the
        /// selection. Empty dates, and dates that render as 01/01/1900, become blank boxes. The
        /// 1900 check only matches when the culture's short date format produces exactly that
        /// string. In "F" mode the shown id and name are also kept in ViewState so Cancel can
        /// restore them.
        /// </summary>
        private void populateData(string empid)
        {

            DataRow dr = GetData(empid);
            if (dr != null)
            {

                string strStopPayIndicator = dr["STOP_IND"].ToString().Trim();

                if (strStopPayIndicator == string.Empty)
                    ddlStopPayment.SelectedIndex = -1;
                else
                    ddlStopPayment.SelectedValue = strStopPayIndicator;

                string dtEffectiveDate = dr["STOP_STDATE"].ToString();
                if (dtEffectiveDate == String.Empty)
                    dtpStopPayEffDate.Text = string.Empty;
                else
                {
                    dtpStopPayEffDate.Text = ConvertUtil.ConvertObjToDateTime(dtEffectiveDate).ToShortDateString();
                    if (dtpStopPayEffDate.Text == "01/01/1900")
                        dtpStopPayEffDate.Text = string.Empty;
                }

                string dtResignDate = dr["STOP_ENDDATE"].ToString();
                if (dtResignDate == String.Empty)
                    dtpStopPayEndDate.Text = string.Empty;
                else
                {
                    dtpStopPayEndDate.Text = ConvertUtil.ConvertObjToDateTime(dtResignDate).ToShortDateString();
                    if (dtpStopPayEndDate.Text == "01/01/1900")
                        dtpStopPayEndDate.Text = string.Empty;
                }

            }

            if (sShowDropdownList == "F")
            {
                ViewState["vsEmpNo"] = empID;
                ViewState["vsEmpName"] = empName;
            }

        }

        /// <summary>
        /// Validates and saves the stop-payment fields for the current employee. In "F" mode the
        /// typed id and name must be filled and the id must exist in the cached table. Indicator
        /// "E" needs both dates; any other indicator blanks both dates, so they are stored as
        /// DBNull. The audit is written before the update, and then the record is reloaded so the
        /// form shows the stored values.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser()) return;
            if (sShowDropdownList == "F")
            {
                if (txtEmployeeIDSearch.Text == string.Empty)
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Employee ID cannot be blank.", false);
                    return;
                }
                if (txtEmployeeSearchName.Text == string.Empty)
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Employee Name cannot be blank.", false);
                    return;
                }
                empID = txtEmployeeIDSearch.Text;

                DataTable dtEmpList = ViewState["dtTemp"] as DataTable;
                if (dtEmpList == null)
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, empID + " id not found. Please type correct ID", false);
                    return;
                }
                DataView empView = new DataView(dtEmpList);
                empView.RowFilter = "EMP_NO='" + empID.Trim().Replace("'", "''") + "'";
                if (empView.Count == 0)
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, empID + " id not found. Please type correct ID", false);
                    return;
                }
            }
            else
            {
                empID = ddlEmployeeID.SelectedValue;
            }

            // The check ignores case here, but the indicator itself is saved trimmed with its
            // original case.
            if (ddlStopPayment.SelectedValue.ToUpper() == "E")
            {
                if (dtpStopPayEffDate.Text == "" || dtpStopPayEndDate.Text == "")
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Date cannot be blank.", false);
                    return;
                }
            }
            else
            {
                dtpStopPayEndDate.Text = "";
                dtpStopPayEffDate.Text = "";
            }

            // put data to update to the record set
            Dictionary<string, object> conds = new Dictionary<string, object>();
            conds.Add("EMP_NO", empID);

            Dictionary<string, object> vals = new Dictionary<string, object>();
            vals.Add("STOP_IND", ddlStopPayment.SelectedValue.Trim());

            if (dtpStopPayEffDate.Text == string.Empty)
                vals.Add("STOP_STDATE", DBNull.Value);
            else
                vals.Add("STOP_STDATE", ConvertUtil.ConvertObjToDateTime(dtpStopPayEffDate.Text));

            if (dtpStopPayEndDate.Text == string.Empty)
                vals.Add("STOP_ENDDATE", DBNull.Value);
            else
                vals.Add("STOP_ENDDATE", ConvertUtil.ConvertObjToDateTime(dtpStopPayEndDate.Text));

            OpenDB();

            AuditUpdateEmployment();

            if (!adtEmp.UpdateEmpProfile(ref DbConn, false, vals, conds))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                CloseDB();
                return;
            }
            populateData(empID);
            MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);

            // Client-side dirty tracking is only reset when validation passed.
            if (Page.IsValid)
                SetDirtyOff();
            UserAccess();
            CloseDB();
        }

        /// <summary>
        /// Keeps the name dropdown on the same employee as the chosen id, then reloads the record,
        /// access and pay group on one connection.
        /// </summary>
        protected void ddlEmployeeID_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            empID = ddlEmployeeID.SelectedValue;
            ddlEmployeeName.SelectedValue = empID;
            populateData(empID);
            UserAccess();
            getEmpPayGroup(empID);
            SetDirtyOff();
            CloseDB();
        }
        /// <summary>
        /// Mirror of the ID dropdown handler: the chosen name's value, which is the employee
        /// number, drives both dropdowns.
        /// </summary>
        protected void ddlEmployeeName_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            empID = ddlEmployeeName.SelectedValue;
            ddlEmployeeID.SelectedValue = empID;
            populateData(empID);
            UserAccess();
            getEmpPayGroup(empID); SetDirtyOff();
            CloseDB();
        }

        /// <summary>
        /// Registers a startup script that sets the page's BP_bIsDirty hidden field to 'false'
        /// after the postback, so the form no longer counts as changed. It assumes an element with
        /// that id exists in the rendered page.
        /// </summary>
        public void SetDirtyOff()
        {

            string script = "";
            script = "var dty=document.getElementById('BP_bIsDirty');\r\n";
            script += "dty.value='false';isClean=false;\r\n";
            ScriptManager.RegisterStartupScript(Page, typeof(string), "setdirtyoff", script, true);
        }

        /// <summary>
        /// Throws away edits by reloading the stored record. In "F" mode with no current id, the id
        /// and name shown last, kept in ViewState by populateData, are restored into the search
        /// boxes first. If no id was ever loaded, the user is warned.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser()) return;
            if (sShowDropdownList == "F" && string.IsNullOrEmpty(empID))
            {
                if (ViewState["vsEmpNo"] != null)
                {
                    empID = (string)ViewState["vsEmpNo"];

                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Employee ID not found.", false);
                    return;
                }
                if (ViewState["vsEmpName"] != null)
                {
                    empName = ViewState["vsEmpName"].ToString();

                }
                txtEmployeeIDSearch.Text = empID;
                txtEmployeeSearchName.Text = empName;
            }
            OpenDB();
            populateData(empID);

            if (Page.IsValid)
                SetDirtyOff();
            UserAccess();

            CloseDB();
        }

        /// <summary>
        /// Handles the first, prev, next and last commands. In dropdown mode it moves the ID
        /// dropdown's selection and syncs the name dropdown. In "F" mode it moves the cached index
        /// and reads the id and name from the cached table row. Both modes then reload the pay
        /// group and record, refresh the buttons, and save the new id to Session["empIDSelected"].
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            #region Tab Index for TextBox ID comparison fix.
            if (sShowDropdownList != "F")
            {

                intCurIndex = ddlEmployeeID.SelectedIndex;
                intTotalcount = ddlEmployeeID.Items.Count;

                switch (e.CommandArgument.ToString().ToLower())
                {
                    case "first":
                        ddlEmployeeID.SelectedIndex = 0;
                        intCurIndex = 0;
                        break;

                    case "prev":
                        if (intTotalcount > 0)
                        {
                            ddlEmployeeID.SelectedIndex = intCurIndex - 1;
                        }
                        break;

                    // With 5 items at index 3, next selects index 4; at index 4 the condition
                    // fails and the selection stays.
                    case "next":
                        if (intCurIndex < intTotalcount - 1)
                        {
                            ddlEmployeeID.SelectedIndex = intCurIndex + 1;
                        }
                        break;

                    case "last":
                        ddlEmployeeID.SelectedIndex = intTotalcount - 1;
                        intCurIndex = intTotalcount - 1;
                        break;

                }
                empID = ddlEmployeeID.SelectedValue.Trim();
                ddlEmployeeName.SelectedValue = empID;
            }

            if (sShowDropdownList == "F")
            {
                // These ViewState values were written by empddlDatabinding on the first request,
                // or by the search handlers, and are cast directly.
                intCurIndex = (int)ViewState["intCurIndex"];
                intTotalcount = (int)ViewState["intTotalcount"];
                dtTemp = (DataTable)ViewState["dtTemp"];
                switch (e.CommandArgument.ToString().ToLower())
                {
                    case "first":
                        intCurIndex = 0;
                        break;

                    case "prev":
                        if (intTotalcount > 0)
                        {
                            intCurIndex--;
                        }
                        break;

                    case "next":
                        if (intCurIndex < intTotalcount - 1)
                        {
                            intCurIndex++;
                        }
                        break;

                    case "last":
                        intCurIndex = intTotalcount - 1;
                        break;

                }
                ViewState["intCurIndex"] = intCurIndex;
                // The index is used as a row position in the EMP_NO-sorted table, so it must be in
                // the range 0 to Rows.Count - 1.
                empID = dtTemp.Rows[intCurIndex]["EMP_NO"].ToString().Trim();
                txtEmployeeIDSearch.Text = empID;

                empName = dtTemp.Rows[intCurIndex]["EMP_NAME"].ToString().Trim();
                if (!string.IsNullOrEmpty(empName))
                    txtEmployeeSearchName.Text = empName;
            }
            #endregion
            OpenDB();
            getEmpPayGroup(empID);
            populateData(empID);
            MoveButtonDisable();
            UserAccess();
            CloseDB();


            Session["empIDSelected"] = empID;


        }


        /// <summary>
        /// Enables or greys out the navigation buttons from the current index and count. With 5
        /// employees, index 0 disables First and Previous, and index 4 disables Next and Last. With
        /// one employee, all four are disabled. In "F" mode it leaves the buttons alone until an
        /// index has been stored in ViewState.
        /// </summary>
        private void MoveButtonDisable()
        {
            if (sShowDropdownList == "F")
            {
                if (ViewState["intCurIndex"] != null)
                {
                    intCurIndex = (int)ViewState["intCurIndex"];
                    intTotalcount = (int)ViewState["intTotalcount"];
                }
                else
                {
                    return;
                }
            }
            else
            {
                intCurIndex = ddlEmployeeID.SelectedIndex;
                intTotalcount = ddlEmployeeID.Items.Count;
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
            // An empty dropdown gives index -1 and count 0, which makes this condition true and
            // disables Next and Last.
            if (intCurIndex == intTotalcount - 1)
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
        /// Runs after client-side search has put the chosen employee number and name into the
        /// hidden fields. In "F" mode the id must exist in the cached table; its SRNO becomes the
        /// navigation index. A known id is shown in the mode's controls and its record and pay
        /// group are loaded. The shared helper then syncs the selected id between dropdown and text
        /// box.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            OpenDB();
            empID = hfGetEmpNo.Value.Trim();
            empName = hfEmpName.Value.Trim();

            if (sShowDropdownList == "F" && !string.IsNullOrEmpty(empID))
            {
                dtTemp = (DataTable)ViewState["dtTemp"];
                DataView view = new DataView(dtTemp);
                view.RowFilter = "EMP_NO='" + empID.Trim().Replace("'", "''") + "'";
                if (view == null || view.Count == 0)
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, empID + " id not found. Please type correct ID", false);
                    ViewState["vsEmpNo"] = null;
                    return;
                }
                intCurIndex = view[0]["SRNO"].ToInt();
                empName = view[0]["EMP_NAME"].ToString().Trim();
                ViewState["intCurIndex"] = intCurIndex;
            }
            if (!string.IsNullOrEmpty(empID))
            {
                if (sShowDropdownList == "F")
                {
                    txtEmployeeIDSearch.Text = empID;
                    txtEmployeeSearchName.Text = empName;
                }
                else
                {
                    ddlEmployeeID.SelectedValue = empID;
                    ddlEmployeeName.SelectedValue = empID;
                }
                populateData(empID);
                getEmpPayGroup(empID);
            }
            EMSGlobal.GetSetSelectedID(ddlEmployeeID, txtEmployeeIDSearch, sShowDropdownList);
            SetDirtyOff();
            getEmpPayGroup(empID);
            MoveButtonDisable();
            CloseDB();
        }

        /// <summary>
        /// Loads the employee typed into the id box, falling back to the last loaded id in
        /// ViewState when the box is empty. The id must exist in the cached table. Its name and
        /// SRNO index update the form and navigation, and it becomes the session's selected
        /// employee. An unknown id shows a warning and clears the ViewState id.
        /// </summary>
        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
            OpenDB();
            empID = txtEmployeeIDSearch.Text;
            if (string.IsNullOrEmpty(empID) && ViewState["vsEmpNo"] != null)
            {
                empID = (string)ViewState["vsEmpNo"];

            }
            if (!string.IsNullOrEmpty(empID))
            {
                dtTemp = (DataTable)ViewState["dtTemp"];

                DataView view = new DataView(dtTemp);
                view.RowFilter = "EMP_NO='" + empID.Trim().Replace("'", "''") + "'";
                if (view == null || view.Count == 0)
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, empID + " id not found. Please type correct ID", false);
                    ViewState["vsEmpNo"] = null;
                    return;
                }
                empName = view[0]["EMP_NAME"].ToString().Trim();
                intCurIndex = view[0]["SRNO"].ToInt();
                ViewState["intCurIndex"] = intCurIndex;

                populateData(empID);
                SetDirtyOff();
                MoveButtonDisable();
                Session["empIDSelected"] = empID;
            }
            if (!string.IsNullOrEmpty(empID))
                txtEmployeeIDSearch.Text = empID;
            if (!string.IsNullOrEmpty(empName))
                txtEmployeeSearchName.Text = empName;
            getEmpPayGroup(empID);
            CloseDB();
        }

    }
}
