/*
 * Runs a page for viewing and editing twenty each of an employee's free-text, flag, numeric and
 * date values, and for editing the captions shown beside them. Page_Load reads the session tokens
 * and fills the employee pickers. These are drop-downs, or search boxes backed by a cached table
 * sorted by EMP_NO when ShowDropdownList is "F". It then resolves the current employee and, on the
 * first request, binds the caption grids and loads that employee's values. Fields reset on every
 * request, so empID is rebuilt from controls, Session and ViewState in Page_Load before any
 * handler runs. Save handlers check RestrictedUser, build an audit, call the employee adapter's
 * update, then reload captions and values.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.PayrollCore.BusinessLogic;

using System.Collections.Generic;
using System.Web.Services;

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class EMSFreeField : EPayrollBasePage
    {
        #region Global Variables
        /// <summary>
        /// Number of the employee being shown. Every request starts with this null, so Page_Load
        /// rebuilds it from the pickers before any event handler reads it. Handlers that change
        /// employee (Paginate, btnHidden_Click, the drop-down handlers) overwrite it before saving
        /// or loading.
        /// </summary>
        private string empID;
        private string empName;
        /// <summary>
        /// Pay group label text. It is taken from Session["paygroup"] when present; otherwise
        /// getEmpPayGroup fills it from the adapter and caches it back into Session.
        /// </summary>
        private string sPaygroup = string.Empty;
        private int index;
        /// <summary>
        /// XQuery comes from the EPayrollToken on every request. UQuery is set from EmsGlobalQuery
        /// only inside the first-request block. Both go to the employee list loaders and into
        /// hidden fields for client script.
        /// </summary>
        private string XQuery;
        private string UQuery;
        private DataTable dtUserAccess;
        private string sGroupID;
        /// <summary>
        /// Key of the caption row being saved. Each caption save loop sets ID and txtCaption before
        /// calling AuditUpdateFreeField, which reads both fields, so the order of those three steps
        /// inside the loop matters.
        /// </summary>
        private int ID;
        private TextBox txtCaption;
        /// <summary>
        /// "F" puts the page in text-box mode: drop-downs hidden, search boxes plus a ViewState
        /// table of employees. Any other value, including the empty default when no token exists,
        /// uses the two drop-down lists.
        /// </summary>
        private string sShowDropdownList = "";
        private string userID;
        private string sCycle;
        private string sPeriod;
        /// <summary>
        /// Span from the first to the last day of the login year. It is passed to the employee list
        /// loaders and written to hidden fields for client script.
        /// </summary>
        DateTime FromDate;
        DateTime ToDate;
        private string sYear;
        private string epayrollUserID;
        private Lorrerex.eSolution.ePayroll.Adapter.EmployeeAdapter adtEmp = new Lorrerex.eSolution.ePayroll.Adapter.EmployeeAdapter();
        private Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal adtEmsGlobal = new Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal();
        /// <summary>
        /// Audit builder. Each audit method creates it over the open DbConn connection and
        /// transaction, generates the record, then sets it back to null.
        /// </summary>
        private AUDIT auditmain;
        /// <summary>
        /// Employee table used in text-box mode. empddlDatabinding fills it on the first request
        /// and stores it in ViewState["dtTemp"]; later handlers read it back from ViewState.
        /// </summary>
        private DataTable dtTemp;
        /// <summary>
        /// Zero-based position of the current employee, in the drop-down or in dtTemp. It is kept
        /// in ViewState["intCurIndex"] in text-box mode so Paginate and MoveButtonDisable survive
        /// postbacks.
        /// </summary>
        private int intCurIndex;
        private int intTotalcount;
        private string sMonth;
        #endregion

        /// <summary>
        /// Sets up each request in a fixed order. It checks the session, reads the tokens and does
        /// first-request setup, then binds the employee lists and loads data. After that it
        /// rebuilds empID and the session selection, applies access rules and fills the hidden
        /// fields. The connection is opened only on the first request, but CloseDB at the end runs
        /// on every request.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            //to change color in pnl menu
            HtmlAnchor lnk = this.Master.FindControl("node_1005010_200018") as HtmlAnchor;
            // FindControl returns null when the master page has no anchor with this ID, and the
            // next line would then throw. The master must therefore contain it.
            lnk.Attributes.Add("class", "pressed");

            //Check Response Time Out
            if (Session["LoginToken"] == null || Session["DbToken"] == null)
            {
                // Response.Redirect with only a URL ends the response, so nothing below runs for a
                // session missing either token.
                string sCurSoln = PathUtil.GetSolutionName();
                Response.Redirect("/" + sCurSoln + "/timeout.html");
            }
            // Both casts use as, so a missing or differently typed session entry gives null. The
            // blocks below check for that instead of throwing. EPayrollToken is not part of the
            // timeout check above, so it can be null here.
            LoginToken cToken = Session["LoginToken"] as LoginToken;
            EPayrollToken ePayrollToken = Session["EPayrollToken"] as EPayrollToken;

            #region First Request
            // Work done only on the first GET of the page. Postbacks skip it, because ViewState
            // restores control state and event handlers open their own connection.
            if (!this.Page.IsPostBack)
            {
                //open db
                base.OpenDB();

                //Prompt Msgbox When Data Changes
                base.CheckForDataChanges = true;
                // Button IDs handed to the base page's data-change check. They are this page's
                // caption popup and save or cancel buttons, so renaming any of them in markup
                // means updating this array too.
                base.BypassPromptIds = new string[] { "btnFreeFieldDescAndIndicator", "btnSaveDescIndi", "btnDescIndi", "btnSaveDescIndiEmpMisc", 
                    "btnCacelFreeFieldDescIndi", "btnPopupDescIndi2", "btnDescIndiOk2", "btnDescIndiClose2", 
                    "btnSaveDescIndi2", "btnCacelDescIndi2", "btnFeelFieldNumericAndDate", "btnSaveNumDate", "btnCloseNumDate", "btnbtnSaveNumDateEmpMisc", 
                    "btnFreeFieldCancelNumDate", "btnFeelFieldNumericAndDate2", "btnSaveNumDate2", "btnCloseNumDate2", "btnbtnSaveNumDateEmpMisc2", 
                    "btnFreeFieldCancelNumDate2" };

                base.PageTitle = "EMS FreeField BasePage Features";
            }
            #endregion

            #region Global Variable

            // Login period values. sMonth and sYear feed SetBgColorEmployeeDatabind and the list
            // loaders. sPeriod and sCycle go into every audit record.
            if (cToken != null)
            {
                userID = cToken.EmpNo;
                sCycle = cToken.Cycle;
                sPeriod = cToken.Period;
                sYear = cToken.Year;
                sMonth = cToken.Month;
                // Both strings are parsed with the current culture. The year-end string, day 31
                // then month 12, only parses where the culture reads day before month. Otherwise
                // Convert.ToDateTime throws before the page loads.
                FromDate = Convert.ToDateTime("01/01/" + sYear);
                ToDate = Convert.ToDateTime("31/12/" + sYear);
            }
            if (ePayrollToken != null)
            {
                XQuery = ePayrollToken.XQuery;
                epayrollUserID = ePayrollToken.SUserId;
                sGroupID = ePayrollToken.SGroupId;
                // When the token carries no separate user id, audits fall back to the login
                // employee number.
                if (string.IsNullOrEmpty(epayrollUserID))
                {
                    epayrollUserID = userID;
                }
                sShowDropdownList = ePayrollToken.ShowDropdownList;
                // Copies the mode flag into a hidden field so client script can tell drop-down
                // mode from text-box mode.
                hfIsShowDropdown.Value = sShowDropdownList;
            }

            // UQuery must be set before empddlDatabinding, because both list loaders take it as a
            // filter together with XQuery and the year span.
            if (!Page.IsPostBack)
            {
                UQuery = adtEmsGlobal.EmsGlobalQuery();//common
                empddlDatabinding();
                // An empty employee list drops any remembered selection, so the block below does
                // not try to select a number that is not in the list.
                if (ddlEmployeeID.Items.Count == 0)
                {
                    Session["empIDSelected"] = null;
                }
            }


            #endregion


            #region Request Page GetInfo
            // Picks the first employee shown. A number remembered in Session["empIDSelected"]
            // wins. Otherwise, in drop-down mode, the list's default selection is used. In
            // text-box mode empddlDatabinding has already added one item, so the session branch or
            // the empty case applies.
            if (!Page.IsPostBack)
            {
                DropdownDataBind();
                if (Session["empIDSelected"] != null)
                {
                    empID = (string)(Session["empIDSelected"]);
                    // Setting SelectedValue to a value not in a drop-down makes ASP.NET throw, so
                    // a remembered number must still be in both lists when this runs.
                    ddlEmployeeID.SelectedValue = empID;
                    ddlEmployeeName.SelectedValue = empID;
                }
                else if (sShowDropdownList != "F" && ddlEmployeeID.Items.Count > 0)
                {
                    empID = ddlEmployeeID.SelectedValue;
                    ddlEmployeeName.SelectedValue = empID;
                }
                // No employee resolved, for example an empty list with nothing remembered. The
                // page shows a prompt and binds no grids or values, though the VIEW audit below
                // still runs.
                if (string.IsNullOrEmpty(empID))
                {
                    MsgBox.MsgPrompt(this.Page, " Employe record not found.");
                }
                else
                {
                    // The four caption grids are bound first, then the caption labels, then the
                    // employee's stored values. All of them read tables that the adapter loads
                    // into DbConn.dbDataSet.
                    OpenTableFreeFieldDescIndi();
                    OpenTableFreeFieldDescIndi2();
                    OpenTableFreeFieldNumDate();
                    OpenTableFreeFieldNumDate2();
                    OpenTableFreeFieldEmpMisc();
                    GetFreeFieldEmpMiscByEmpNo(empID);
                }
                // Uses the connection opened by OpenDB in the first-request block and records one
                // VIEW entry for the employee shown, with the login period and cycle.
                auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
                auditmain.Generate("FREEFIELD", "EMS-FREEFIELD", "", "", epayrollUserID, DateTime.Now, empID, "VIEW", "EMS-FREEFIELD Log in", "", sPeriod, sCycle);
            }
            #endregion

            #region Common Emp No Get Method
            // Runs on every request, including postbacks before event handlers. This is how
            // handlers see the employee currently picked on screen.
            if (sShowDropdownList != "F")
            {
                empID = ddlEmployeeID.SelectedValue;
                empName = ddlEmployeeName.SelectedValue;
                // empID ends up as the name list's selected value. The name list is filled with
                // EMP_NO as its value field, and the two lists are kept in step by the selection
                // handlers.
                empID = empName;
            }
            else
            {
                // In text-box mode the employee number is whatever is in the search box, including
                // a value typed but not yet loaded.
                empID = txtEmployeeIDSearch.Text;
            }
            // The cached pay group is reused across postbacks. Only when the session has none does
            // getEmpPayGroup query it and cache it.
            if (Session["paygroup"] != null)
            {
                sPaygroup = Session["paygroup"].ToString();
                lblEmpPayGroup.Text = sPaygroup;
            }
            else
            {
                getEmpPayGroup(empID);
            }
            // Status labels are cleared on every request, so "SAVE SUCCESSFUL" shows only in the
            // response to the save that set it.
            lblFreeFieldMessage.Text = string.Empty;
            lblFreeFieldDateNumeric.Text = string.Empty;
            lblDescIndi.Text = string.Empty;
            lblDateNum.Text = string.Empty;

            // Remembers the employee for the next visit to the page. In text-box mode the typed
            // number comes first, then the last loaded number in ViewState, then the hidden
            // drop-down's value.
            if (sShowDropdownList != "F")
            {
                Session["empIDSelected"] = ddlEmployeeID.SelectedValue;
            }
            else if (!string.IsNullOrEmpty(txtEmployeeIDSearch.Text))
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

            #endregion

            // Button visibility is recomputed on every request from the token's access table and
            // group id.
            UserAccess();

            #region Get MoveButtonDisable EmpNo and Name

            if (!Page.IsPostBack)
            {
                // Only the first request sets the move buttons here. Handlers that change employee
                // call MoveButtonDisable themselves after moving.
                MoveButtonDisable();
            }

            // Stores the employee count, as an int in text-box mode and as a string of the item
            // count in drop-down mode. Readers of Session["totalEmp"] must accept either type.
            if (sShowDropdownList == "F")
            {
                if (dtTemp != null)
                {
                    Session["totalEmp"] = dtTemp.Rows.Count;
                }
                else
                {
                    Session["totalEmp"] = 0;
                }
            }
            else
            {
                Session["totalEmp"] = ddlEmployeeID.Items.Count.ToString();
            }

            // Text-box mode enables both search boxes so an employee number or name can be typed.
            if (sShowDropdownList == "F")
            {
                txtEmployeeIDSearch.Enabled = true;
                txtEmployeeSearchName.Enabled = true;
            }

            #endregion

            #region HiddenField Field Required For Client Script

            // Values passed to client script; the search web method below receives start, end and
            // year arguments.
            hfXQUERY.Value = XQuery;
            hfUQuery.Value = UQuery;
            // For login year Y these fields hold 01-01-Y and 12-31-Y, month first regardless of
            // culture.
            hfStartDate.Value = FromDate.ToString("MM-dd-yyyy");
            hfEndDate.Value = ToDate.ToString("MM-dd-yyyy");
            hfLoginYear.Value = sYear;

            #endregion

            #region Load Data With Validation

            if (!this.IsPostBack)
            {
                // False from the adapter means DbConn.ErrMsg holds the reason, which is shown
                // before the connection is closed.
                if (!adtEmsGlobal.SetBgColorEmployeeDatabind(ref DbConn, false, empID, ddlEmployeeID,
                      ddlEmployeeName, sMonth, sYear, sShowDropdownList, txtEmployeeIDSearch, txtEmployeeSearchName))
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    base.CloseDB();
                }
            }

            #endregion

            // Runs on every request. On postbacks no OpenDB happened in this method, so it closes
            // whatever the base page holds at this point.
            base.CloseDB();
        }

        #region For Search

        /// <summary>
        /// Static page method called from script. EnableSession lets it read
        /// HttpContext.Current.Session, which would otherwise be null here.
        /// </summary>
        [WebMethod(EnableSession = true)]
        [System.Web.Script.Services.ScriptMethod]
        public static string GetEmployeeSearchID(string xQuery, string uQuery, string startdate, string enddate, string loginyear)
        {
            // Returns null instead of throwing when there is no session or no EPayrollToken in it.
            EPayrollToken ePayrollToken = HttpContext.Current.Session != null ? HttpContext.Current.Session["EPayrollToken"] as EPayrollToken : null;
            // Falls back to an empty string when the token or its XQuery is null, so the search
            // always gets a non-null filter.
            string sXQuery = (ePayrollToken != null ? ePayrollToken.XQuery : null) ?? string.Empty;
            // Both filters are built on the server: XQuery from the session token and UQuery from
            // a new EMSGlobal instance. The start, end and year arguments are passed through
            // unchanged.
            string sUQuery = new Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal().EmsGlobalQuery();
            return Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.GetEmployeeSearchID(sXQuery, sUQuery, startdate, enddate, loginyear);
        }

        #endregion

        #region AudirFreeField MReguard Method

        /// <summary>
        /// Gate run first by every save and cancel handler. It returns false, after a warning, only
        /// when the session marks a restricted user ("Y") and that user's own profile employee
        /// number matches the employee on screen.
        /// </summary>
        protected bool RestrictedUser()
        {
            if (EPayrollSession.sIsResUser == "Y")
            {
                // Trimmed and upper-cased before comparing, so for example " e01 " and "E01"
                // match. An empID of null would throw here.
                if (EPayrollSession.ProfileEmpNo.ToString().Trim().ToUpper() == empID.ToString().Trim().ToUpper())
                {
                    this.MsgBoxPayroll(this.Page, MessageIcon.Warning, "Modify Record is denied by access control.");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Audits one caption change using the ID and txtCaption fields that the calling loop has
        /// just set. It is generated on the open connection and transaction, and runs before the
        /// adapter update of the same row.
        /// </summary>
        private void AuditUpdateFreeField()
        {
            auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
            auditmain.Add("FREEFIELD", "CAPTION", "STRING", "ID", ID.ToString(), "STRING", txtCaption.Text);
            auditmain.Generate(epayrollUserID, DateTime.Now, empID, sPeriod, sCycle, "");
            auditmain = null;
        }

        /// <summary>
        /// Builds one audit with the first ten text values and first ten flags, keyed by EMP_NO,
        /// for the same fields that btnSaveDescIndiEmpMisc_Click is about to save.
        /// </summary>
        private void AuditUpdateEmpMisc1()
        {
            auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
            // Text is trimmed here exactly as in the save handler, so the audited value equals the
            // stored value.
            auditmain.Add("EMPMISC", "CHAR1", "STRING", "EMP_NO", empID, "STRING", txtDescription1.Text.Trim());
            auditmain.Add("EMPMISC", "CHAR2", "STRING", "EMP_NO", empID, "STRING", txtDescription2.Text.Trim());
            auditmain.Add("EMPMISC", "CHAR3", "STRING", "EMP_NO", empID, "STRING", txtDescription3.Text.Trim());
            auditmain.Add("EMPMISC", "CHAR4", "STRING", "EMP_NO", empID, "STRING", txtDescription4.Text.Trim());
            auditmain.Add("EMPMISC", "CHAR5", "STRING", "EMP_NO", empID, "STRING", txtDescription5.Text.Trim());
            auditmain.Add("EMPMISC", "CHAR6", "STRING", "EMP_NO", empID, "STRING", txtDescription6.Text.Trim());
            auditmain.Add("EMPMISC", "CHAR7", "STRING", "EMP_NO", empID, "STRING", txtDescription7.Text.Trim());
            auditmain.Add("EMPMISC", "CHAR8", "STRING", "EMP_NO", empID, "STRING", txtDescription8.Text.Trim());
            auditmain.Add("EMPMISC", "CHAR9", "STRING", "EMP_NO", empID, "STRING", txtDescription9.Text.Trim());
            auditmain.Add("EMPMISC", "CHAR10", "STRING", "EMP_NO", empID, "STRING", txtDescription10.Text.Trim());
            // Flags are recorded as "T" or "F", the same encoding the save handler writes and
            // GetFreeFieldEmpMiscByEmpNo reads back.
            if (chkIndicator1.Checked)
            {
                auditmain.Add("EMPMISC", "BOOLEAN1", "STRING", "EMP_NO", empID, "STRING", "T");
            }
            else
            {
                auditmain.Add("EMPMISC", "BOOLEAN1", "STRING", "EMP_NO", empID, "STRING", "F");
            }
            if (chkIndicator2.Checked)
            {
                auditmain.Add("EMPMISC", "BOOLEAN2", "STRING", "EMP_NO", empID, "STRING", "T");
            }
            else
            {
                auditmain.Add("EMPMISC", "BOOLEAN2", "STRING", "EMP_NO", empID, "STRING", "F");
            }
            if (chkIndicator3.Checked)
            {
                auditmain.Add("EMPMISC", "BOOLEAN3", "STRING", "EMP_NO", empID, "STRING", "T");
            }
            else
            {
                auditmain.Add("EMPMISC", "BOOLEAN3", "STRING", "EMP_NO", empID, "STRING", "F");
            }
            if (chkIndicator4.Checked)
            {
                auditmain.Add("EMPMISC", "BOOLEAN4", "STRING", "EMP_NO", empID, "STRING", "T");
            }
            else
            {
                auditmain.Add("EMPMISC", "BOOLEAN4", "STRING", "EMP_NO", empID, "STRING", "F");
            }
            if (chkIndicator5.Checked)
            {
                auditmain.Add("EMPMISC", "BOOLEAN5", "STRING", "EMP_NO", empID, "STRING", "T");
            }
            else
            {
                auditmain.Add("EMPMISC", "BOOLEAN5", "STRING", "EMP_NO", empID, "STRING", "F");
            }
            if (chkIndicator6.Checked)
            {
                auditmain.Add("EMPMISC", "BOOLEAN6", "STRING", "EMP_NO", empID, "STRING", "T");
            }
            else
            {
                auditmain.Add("EMPMISC", "BOOLEAN6", "STRING", "EMP_NO", empID, "STRING", "F");
            }
            if (chkIndicator7.Checked)
            {
                auditmain.Add("EMPMISC", "BOOLEAN7", "STRING", "EMP_NO", empID, "STRING", "T");
            }
            else
            {
                auditmain.Add("EMPMISC", "BOOLEAN7", "STRING", "EMP_NO", empID, "STRING", "F");
            }
            if (chkIndicator8.Checked)
            {
                auditmain.Add("EMPMISC", "BOOLEAN8", "STRING", "EMP_NO", empID, "STRING", "T");
            }
            else
            {
                auditmain.Add("EMPMISC", "BOOLEAN8", "STRING", "EMP_NO", empID, "STRING", "F");
            }
            if (chkIndicator9.Checked)
            {
                auditmain.Add("EMPMISC", "BOOLEAN9", "STRING", "EMP_NO", empID, "STRING", "T");
            }
            else
            {
                auditmain.Add("EMPMISC", "BOOLEAN9", "STRING", "EMP_NO", empID, "STRING", "F");
            }
            if (chkIndicator10.Checked)
            {
                auditmain.Add("EMPMISC", "BOOLEAN10", "STRING", "EMP_NO", empID, "STRING", "T");
            }
            else
            {
                auditmain.Add("EMPMISC", "BOOLEAN10", "STRING", "EMP_NO", empID, "STRING", "F");
            }
            // This audit passes userID, the login employee number, as the user. The other EmpMisc
            // and caption audits pass epayrollUserID.
            auditmain.Generate(userID, DateTime.Now, empID, sPeriod, sCycle, "");
            auditmain = null;
        }

        /// <summary>
        /// Same pattern as AuditUpdateEmpMisc1, for text values 11 to 20 and flags 11 to 20,
        /// matching btnSaveDescIndi2_Click.
        /// </summary>
        private void AuditUpdateEmpMisc2()
        {
            auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
            auditmain.Add("EMPMISC", "CHAR11", "STRING", "EMP_NO", empID, "STRING", txtDescription11.Text.Trim());
            auditmain.Add("EMPMISC", "CHAR12", "STRING", "EMP_NO", empID, "STRING", txtDescription12.Text.Trim());
            auditmain.Add("EMPMISC", "CHAR13", "STRING", "EMP_NO", empID, "STRING", txtDescription13.Text.Trim());
            auditmain.Add("EMPMISC", "CHAR14", "STRING", "EMP_NO", empID, "STRING", txtDescription14.Text.Trim());
            auditmain.Add("EMPMISC", "CHAR15", "STRING", "EMP_NO", empID, "STRING", txtDescription15.Text.Trim());
            auditmain.Add("EMPMISC", "CHAR16", "STRING", "EMP_NO", empID, "STRING", txtDescription16.Text.Trim());
            auditmain.Add("EMPMISC", "CHAR17", "STRING", "EMP_NO", empID, "STRING", txtDescription17.Text.Trim());
            auditmain.Add("EMPMISC", "CHAR18", "STRING", "EMP_NO", empID, "STRING", txtDescription18.Text.Trim());
            auditmain.Add("EMPMISC", "CHAR19", "STRING", "EMP_NO", empID, "STRING", txtDescription19.Text.Trim());
            auditmain.Add("EMPMISC", "CHAR20", "STRING", "EMP_NO", empID, "STRING", txtDescription20.Text.Trim());
            if (chkIndicator11.Checked)
            {
                auditmain.Add("EMPMISC", "BOOLEAN11", "STRING", "EMP_NO", empID, "STRING", "T");
            }
            else
            {
                auditmain.Add("EMPMISC", "BOOLEAN11", "STRING", "EMP_NO", empID, "STRING", "F");
            }
            if (chkIndicator12.Checked)
            {
                auditmain.Add("EMPMISC", "BOOLEAN12", "STRING", "EMP_NO", empID, "STRING", "T");
            }
            else
            {
                auditmain.Add("EMPMISC", "BOOLEAN12", "STRING", "EMP_NO", empID, "STRING", "F");
            }
            if (chkIndicator13.Checked)
            {
                auditmain.Add("EMPMISC", "BOOLEAN13", "STRING", "EMP_NO", empID, "STRING", "T");
            }
            else
            {
                auditmain.Add("EMPMISC", "BOOLEAN13", "STRING", "EMP_NO", empID, "STRING", "F");
            }
            if (chkIndicator14.Checked)
            {
                auditmain.Add("EMPMISC", "BOOLEAN14", "STRING", "EMP_NO", empID, "STRING", "T");
            }
            else
            {
                auditmain.Add("EMPMISC", "BOOLEAN14", "STRING", "EMP_NO", empID, "STRING", "F");
            }
            if (chkIndicator15.Checked)
            {
                auditmain.Add("EMPMISC", "BOOLEAN15", "STRING", "EMP_NO", empID, "STRING", "T");
            }
            else
            {
                auditmain.Add("EMPMISC", "BOOLEAN15", "STRING", "EMP_NO", empID, "STRING", "F");
            }
            if (chkIndicator16.Checked)
            {
                auditmain.Add("EMPMISC", "BOOLEAN16", "STRING", "EMP_NO", empID, "STRING", "T");
            }
            else
            {
                auditmain.Add("EMPMISC", "BOOLEAN16", "STRING", "EMP_NO", empID, "STRING", "F");
            }
            if (chkIndicator17.Checked)
            {
                auditmain.Add("EMPMISC", "BOOLEAN17", "STRING", "EMP_NO", empID, "STRING", "T");
            }
            else
            {
                auditmain.Add("EMPMISC", "BOOLEAN17", "STRING", "EMP_NO", empID, "STRING", "F");
            }
            if (chkIndicator18.Checked)
            {
                auditmain.Add("EMPMISC", "BOOLEAN18", "STRING", "EMP_NO", empID, "STRING", "T");
            }
            else
            {
                auditmain.Add("EMPMISC", "BOOLEAN18", "STRING", "EMP_NO", empID, "STRING", "F");
            }
            if (chkIndicator19.Checked)
            {
                auditmain.Add("EMPMISC", "BOOLEAN19", "STRING", "EMP_NO", empID, "STRING", "T");
            }
            else
            {
                auditmain.Add("EMPMISC", "BOOLEAN19", "STRING", "EMP_NO", empID, "STRING", "F");
            }
            if (chkIndicator20.Checked)
            {
                auditmain.Add("EMPMISC", "BOOLEAN20", "STRING", "EMP_NO", empID, "STRING", "T");
            }
            else
            {
                auditmain.Add("EMPMISC", "BOOLEAN20", "STRING", "EMP_NO", empID, "STRING", "F");
            }
            auditmain.Generate(epayrollUserID, DateTime.Now, empID, sPeriod, sCycle, "");
            auditmain = null;
        }

        /// <summary>
        /// Audits numeric values 1 to 10 and dates 1 to 10 before btnbtnSaveNumDateEmpMisc_Click
        /// saves them.
        /// </summary>
        private void AuditUpdateEmpMisc3()
        {
            auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
            // Numeric boxes are audited as raw, untrimmed text, while the save converts the
            // trimmed text to a double, or writes "0" for an empty box.
            auditmain.Add("EMPMISC", "NUMERIC1", "INTEGER", "EMP_NO", empID, "STRING", txtNumeric1.Text);
            auditmain.Add("EMPMISC", "NUMERIC2", "INTEGER", "EMP_NO", empID, "STRING", txtNumeric2.Text);
            auditmain.Add("EMPMISC", "NUMERIC3", "INTEGER", "EMP_NO", empID, "STRING", txtNumeric3.Text);
            auditmain.Add("EMPMISC", "NUMERIC4", "INTEGER", "EMP_NO", empID, "STRING", txtNumeric4.Text);
            auditmain.Add("EMPMISC", "NUMERIC5", "INTEGER", "EMP_NO", empID, "STRING", txtNumeric5.Text);
            auditmain.Add("EMPMISC", "NUMERIC6", "INTEGER", "EMP_NO", empID, "STRING", txtNumeric6.Text);
            auditmain.Add("EMPMISC", "NUMERIC7", "INTEGER", "EMP_NO", empID, "STRING", txtNumeric7.Text);
            auditmain.Add("EMPMISC", "NUMERIC8", "INTEGER", "EMP_NO", empID, "STRING", txtNumeric8.Text);
            auditmain.Add("EMPMISC", "NUMERIC9", "INTEGER", "EMP_NO", empID, "STRING", txtNumeric9.Text);
            auditmain.Add("EMPMISC", "NUMERIC10", "INTEGER", "EMP_NO", empID, "STRING", txtNumeric10.Text);

            // An empty date box is audited as the fixed 01/01/1900 literal, the same value the
            // save handler writes for an empty date.
            if (dtpDate1.Text != string.Empty)
            {
                // Convert.ToDateTime uses the current culture and throws on text it cannot parse.
                // The exception reaches the caller's catch before the adapter update runs.
                auditmain.Add("EMPMISC", "DATE1", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime(dtpDate1.Text).ToString());
            }
            else
            {
                auditmain.Add("EMPMISC", "DATE1", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime("01/01/1900").ToString());
            }
            if (dtpDate2.Text != string.Empty)
            {
                auditmain.Add("EMPMISC", "DATE2", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime(dtpDate2.Text).ToString());
            }
            else
            {
                auditmain.Add("EMPMISC", "DATE2", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime("01/01/1900").ToString());
            }
            if (dtpDate3.Text != string.Empty)
            {
                auditmain.Add("EMPMISC", "DATE3", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime(dtpDate3.Text).ToString());
            }
            else
            {
                auditmain.Add("EMPMISC", "DATE3", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime("01/01/1900").ToString());
            }
            if (dtpDate4.Text != string.Empty)
            {
                auditmain.Add("EMPMISC", "DATE4", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime(dtpDate4.Text).ToString());
            }
            else
            {
                auditmain.Add("EMPMISC", "DATE4", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime("01/01/1900").ToString());
            }
            if (dtpDate5.Text != string.Empty)
            {
                auditmain.Add("EMPMISC", "DATE5", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime(dtpDate5.Text).ToString());
            }
            else
            {
                auditmain.Add("EMPMISC", "DATE5", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime("01/01/1900").ToString());
            }
            if (dtpDate6.Text != string.Empty)
            {
                auditmain.Add("EMPMISC", "DATE6", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime(dtpDate6.Text).ToString());
            }
            else
            {
                auditmain.Add("EMPMISC", "DATE6", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime("01/01/1900").ToString());
            }
            if (dtpDate7.Text != string.Empty)
            {
                auditmain.Add("EMPMISC", "DATE7", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime(dtpDate7.Text).ToString());
            }
            else
            {
                auditmain.Add("EMPMISC", "DATE7", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime("01/01/1900").ToString());
            }
            if (dtpDate8.Text != string.Empty)
            {
                auditmain.Add("EMPMISC", "DATE8", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime(dtpDate8.Text).ToString());
            }
            else
            {
                auditmain.Add("EMPMISC", "DATE8", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime("01/01/1900").ToString());
            }
            if (dtpDate9.Text != string.Empty)
            {
                auditmain.Add("EMPMISC", "DATE9", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime(dtpDate9.Text).ToString());
            }
            else
            {
                auditmain.Add("EMPMISC", "DATE9", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime("01/01/1900").ToString());
            }
            if (dtpDate10.Text != string.Empty)
            {
                auditmain.Add("EMPMISC", "DATE10", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime(dtpDate10.Text).ToString());
            }
            else
            {
                auditmain.Add("EMPMISC", "DATE10", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime("01/01/1900").ToString());
            }
            auditmain.Generate(epayrollUserID, DateTime.Now, empID, sPeriod, sCycle, "");
            auditmain = null;
        }

        /// <summary>
        /// Same as AuditUpdateEmpMisc3, for numeric values 11 to 20 and dates 11 to 20, matching
        /// btnbtnSaveNumDateEmpMisc2_Click.
        /// </summary>
        private void AuditUpdateEmpMisc4()
        {
            auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
            auditmain.Add("EMPMISC", "NUMERIC11", "INTEGER", "EMP_NO", empID, "STRING", txtNumeric11.Text);
            auditmain.Add("EMPMISC", "NUMERIC12", "INTEGER", "EMP_NO", empID, "STRING", txtNumeric12.Text);
            auditmain.Add("EMPMISC", "NUMERIC13", "INTEGER", "EMP_NO", empID, "STRING", txtNumeric13.Text);
            auditmain.Add("EMPMISC", "NUMERIC14", "INTEGER", "EMP_NO", empID, "STRING", txtNumeric14.Text);
            auditmain.Add("EMPMISC", "NUMERIC15", "INTEGER", "EMP_NO", empID, "STRING", txtNumeric15.Text);
            auditmain.Add("EMPMISC", "NUMERIC16", "INTEGER", "EMP_NO", empID, "STRING", txtNumeric16.Text);
            auditmain.Add("EMPMISC", "NUMERIC17", "INTEGER", "EMP_NO", empID, "STRING", txtNumeric17.Text);
            auditmain.Add("EMPMISC", "NUMERIC18", "INTEGER", "EMP_NO", empID, "STRING", txtNumeric18.Text);
            auditmain.Add("EMPMISC", "NUMERIC19", "INTEGER", "EMP_NO", empID, "STRING", txtNumeric19.Text);
            auditmain.Add("EMPMISC", "NUMERIC20", "INTEGER", "EMP_NO", empID, "STRING", txtNumeric20.Text);

            // The empty-date rule and culture parsing here are identical to dates 1 to 10.
            if (dtpDate11.Text != string.Empty)
            {
                auditmain.Add("EMPMISC", "DATE11", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime(dtpDate11.Text).ToString());
            }
            else
            {
                auditmain.Add("EMPMISC", "DATE11", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime("01/01/1900").ToString());
            }
            if (dtpDate12.Text != string.Empty)
            {
                auditmain.Add("EMPMISC", "DATE12", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime(dtpDate12.Text).ToString());
            }
            else
            {
                auditmain.Add("EMPMISC", "DATE12", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime("01/01/1900").ToString());
            }
            if (dtpDate13.Text != string.Empty)
            {
                auditmain.Add("EMPMISC", "DATE13", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime(dtpDate13.Text).ToString());
            }
            else
            {
                auditmain.Add("EMPMISC", "DATE13", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime("01/01/1900").ToString());
            }
            if (dtpDate14.Text != string.Empty)
            {
                auditmain.Add("EMPMISC", "DATE14", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime(dtpDate14.Text).ToString());
            }
            else
            {
                auditmain.Add("EMPMISC", "DATE14", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime("01/01/1900").ToString());
            }
            if (dtpDate15.Text != string.Empty)
            {
                auditmain.Add("EMPMISC", "DATE15", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime(dtpDate15.Text).ToString());
            }
            else
            {
                auditmain.Add("EMPMISC", "DATE15", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime("01/01/1900").ToString());
            }
            if (dtpDate16.Text != string.Empty)
            {
                auditmain.Add("EMPMISC", "DATE16", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime(dtpDate16.Text).ToString());
            }
            else
            {
                auditmain.Add("EMPMISC", "DATE16", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime("01/01/1900").ToString());
            }
            if (dtpDate17.Text != string.Empty)
            {
                auditmain.Add("EMPMISC", "DATE17", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime(dtpDate17.Text).ToString());
            }
            else
            {
                auditmain.Add("EMPMISC", "DATE17", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime("01/01/1900").ToString());
            }
            if (dtpDate18.Text != string.Empty)
            {
                auditmain.Add("EMPMISC", "DATE18", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime(dtpDate18.Text).ToString());
            }
            else
            {
                auditmain.Add("EMPMISC", "DATE18", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime("01/01/1900").ToString());
            }
            if (dtpDate19.Text != string.Empty)
            {
                auditmain.Add("EMPMISC", "DATE19", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime(dtpDate19.Text).ToString());
            }
            else
            {
                auditmain.Add("EMPMISC", "DATE19", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime("01/01/1900").ToString());
            }
            if (dtpDate20.Text != string.Empty)
            {
                auditmain.Add("EMPMISC", "DATE20", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime(dtpDate20.Text).ToString());
            }
            else
            {
                auditmain.Add("EMPMISC", "DATE20", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime("01/01/1900").ToString());
            }
            auditmain.Generate(epayrollUserID, DateTime.Now, empID, sPeriod, sCycle, "");
            auditmain = null;
        }

        #endregion

        /// <summary>
        /// Sets button visibility. The token's access row decides the save and cancel buttons, and
        /// the group id decides the caption-editing popup buttons.
        /// </summary>
        private void UserAccess()
        {
            if (Session["EPayrollToken"] != null)
            {
                // The table is re-read from the session token each request, not cached on the
                // page.
                dtUserAccess = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dataView = new DataView(dtUserAccess);
                // Only the row whose NODE_ID equals this fixed value is used. The filter is a
                // constant, so no input reaches it.
                dataView.RowFilter = "NODE_ID = '200017'";

                // With no matching row the save and cancel buttons keep the visibility they
                // already have.
                if (dataView != null && dataView.Count > 0)
                {
                    // Either edit or add permission, as "T", is enough to show all eight save and
                    // cancel buttons. Otherwise all eight are hidden.
                    if (dataView[0]["ALLOW_EDIT"].ToString() == "T" || dataView[0]["ALLOW_ADD"].ToString() == "T")
                    {
                        btnSaveDescIndiEmpMisc.Visible = true;
                        btnCacelFreeFieldDescIndi.Visible = true;
                        btnSaveDescIndi2.Visible = true;
                        btnCacelDescIndi2.Visible = true;
                        btnbtnSaveNumDateEmpMisc.Visible = true;
                        btnFreeFieldCancelNumDate.Visible = true;
                        btnbtnSaveNumDateEmpMisc2.Visible = true;
                        btnFreeFieldCancelNumDate2.Visible = true;
                    }
                    else
                    {
                        btnSaveDescIndiEmpMisc.Visible = false;
                        btnCacelFreeFieldDescIndi.Visible = false;
                        btnSaveDescIndi2.Visible = false;
                        btnCacelDescIndi2.Visible = false;
                        btnbtnSaveNumDateEmpMisc.Visible = false;
                        btnFreeFieldCancelNumDate.Visible = false;
                        btnbtnSaveNumDateEmpMisc2.Visible = false;
                        btnFreeFieldCancelNumDate2.Visible = false;
                    }
                }
            }

            // Only group id "ADM" sees the four buttons that open the caption editors. Any other
            // value, including null, hides them.
            if (sGroupID == "ADM")
            {
                btnFeelFieldNumericAndDate2.Visible = true;
                btnFeelFieldNumericAndDate.Visible = true;
                btnPopupDescIndi2.Visible = true;
                btnFreeFieldDescAndIndicator.Visible = true;
            }
            else
            {
                btnFeelFieldNumericAndDate2.Visible = false;
                btnFeelFieldNumericAndDate.Visible = false;
                btnPopupDescIndi2.Visible = false;
                btnFreeFieldDescAndIndicator.Visible = false;
            }
        }

        #region EmpIDName

        /// <summary>
        /// Refreshes the employee picker colouring and the pay group label. It works on the empID
        /// field rather than its parameter; at every call shown the argument is that same field.
        /// </summary>
        private void getEmpPayGroup(string empid)
        {
            if (!adtEmsGlobal.SetBgColorEmployeeDatabind(ref DbConn, false, empID, ddlEmployeeID,
                   ddlEmployeeName, sMonth, sYear, sShowDropdownList, txtEmployeeIDSearch, txtEmployeeSearchName))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                base.CloseDB();
            }

            // The pay group is returned through the ref argument. On failure the error is shown
            // and the label and session cache are left unchanged.
            if (!adtEmp.getEmployeePayGroup(ref DbConn, empID, ref sPaygroup))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                base.CloseDB();
                return;
            }
            lblEmpPayGroup.Text = sPaygroup;
            // Caching it lets later postbacks skip this query in Page_Load while the session
            // lasts.
            Session["paygroup"] = sPaygroup;
        }

        private void DropdownDataBind()
        {
        }

        /// <summary>
        /// Fills the employee pickers for the current mode. In text-box mode it loads the whole
        /// employee table into dtTemp and ViewState and puts only the chosen number into the hidden
        /// drop-downs. In drop-down mode it fills both lists and keeps Session["empID"] pointing at
        /// a number present in the list.
        /// </summary>
        private void empddlDatabinding()
        {
            if (sShowDropdownList == "F")
            {
                ddlEmployeeID.Visible = false;
                ddlEmployeeName.Visible = false;
                Lorrerex.WebUtil.WebControl wc = new Lorrerex.WebUtil.WebControl();
                // GetActiveEmployee leaves its result in DbConn.dbDataSet under the table name
                // "dtTemp", which the next block reads.
                wc.GetActiveEmployee("EMP_NO", "EMP_NAME", XQuery, UQuery, DbConn, FromDate, ToDate, true, sYear);

                if (DbConn != null && DbConn.dbDataSet.Tables["dtTemp"] != null)
                {
                    dtTemp = DbConn.dbDataSet.Tables["dtTemp"];
                    DataView dv = new DataView(dtTemp);
                    // Sorting by EMP_NO then ToTable gives a new table in that order, so row
                    // positions in dtTemp follow the sorted numbers.
                    dv.Sort = "EMP_NO";
                    dtTemp = dv.ToTable();

                }
                if (dtTemp.Rows.Count > 0)
                {
                    // A remembered number is preferred even if it is not in the table. The SRNO
                    // lookup below then finds no row, and the index and count are not stored.
                    if (Session["empIDSelected"] != null)
                    {
                        empID = (string)(Session["empIDSelected"]);
                    }
                    else
                    {
                        empID = dtTemp.Rows[0]["EMP_NO"].ToString().Trim();
                    }
                    // The drop-downs are hidden in this mode but still get the one number, so code
                    // that reads their SelectedValue gets the current employee.
                    ddlEmployeeID.Items.Add(empID);
                    ddlEmployeeName.Items.Add(empID);
                    txtEmployeeIDSearch.Text = empID;


                    // The sorted table goes into ViewState so Paginate, btnHidden_Click and
                    // btnEmploeeLoadData_Click can look employees up on postback without a query.
                    ViewState["dtTemp"] = dtTemp;
                    DataView dv1 = new DataView(dtTemp);
                    // Single quotes are doubled for the DataView filter syntax, for example A'1
                    // becomes A''1, so a quote in a number cannot end the literal early.
                    dv1.RowFilter = "EMP_NO='" + empID.Trim().Replace("'", "''") + "'";
                    if (dv1 != null && dv1.Count > 0)
                    {
                        // SRNO is taken as the employee's position. Paginate later uses it as a
                        // zero-based index into dtTemp.Rows, so it must match the row position in
                        // the EMP_NO-sorted table; in a table of 10 rows it runs 0 to 9.
                        intCurIndex = dv1[0]["SRNO"].ToInt(); ;
                        empName = dv1[0]["EMP_NAME"].ToString().Trim();
                        if (!string.IsNullOrEmpty(empName))
                        {
                            txtEmployeeSearchName.Text = empName;
                        }
                        ViewState["intCurIndex"] = intCurIndex;

                        // Total count saved for MoveButtonDisable and Paginate, which compare the
                        // index against count minus one.
                        intTotalcount = dtTemp.Rows.Count;
                        ViewState["intTotalcount"] = intTotalcount;
                    }
                }
            }
            else
            {

                txtEmployeeIDSearch.Visible = false;
                txtEmployeeSearchName.Visible = false;
                // The number list is filled first, with its bool argument true, then the name list
                // with false. Both use EMP_NO as the value, which is what keeps their
                // SelectedValue in step.
                Lorrerex.WebUtil.WebControl.FillDropDownList("EMP_NO", "EMP_NO", XQuery, UQuery, DbConn, ddlEmployeeID, FromDate, ToDate, true, sYear);
                Lorrerex.WebUtil.WebControl.FillDropDownList("EMP_NO", "EMP_NAME", XQuery, UQuery, DbConn, ddlEmployeeName, FromDate, ToDate, false, sYear);


                if (ddlEmployeeID != null && ddlEmployeeID.Items.Count > 0)
                {
                    // Session["empID"] is only seeded when empty. An existing value is checked
                    // against the list below.
                    if (Session["empID"] == null)
                    {
                        Session["empID"] = ddlEmployeeID.SelectedValue;
                    }
                }
                else
                {
                    Session["empID"] = null;
                }

                if (Session["empID"] != null)
                {
                    bool bIsOk = false;

                    // Linear search comparing each item's display text, since ListItem.ToString
                    // returns Text, with the remembered number, both trimmed.
                    for (int i = 0; i < ddlEmployeeID.Items.Count; i++)
                    {
                        if (ddlEmployeeID.Items[i].ToString().Trim() == (Session["empID"]).ToString().Trim())
                        {
                            bIsOk = true;
                            break;
                        }
                    }

                    // A remembered number no longer in the list is replaced by the list's current
                    // selection.
                    if (!bIsOk)
                    {
                        Session["empID"] = ddlEmployeeID.SelectedValue;
                    }
                }
                else
                {
                    Session["empID"] = ddlEmployeeID.SelectedValue;
                }


            }

        }

        #endregion

        #region EmpID EmpName Selected Index Change Method

        /// <summary>
        /// Drop-down mode: switching by number reloads captions and values for the new employee and
        /// moves the name list to the same number. It opens and closes its own connection, because
        /// Page_Load does not open one on postback.
        /// </summary>
        protected void ddlEmployeeID_SelectedIndexChanged(object sender, EventArgs e)
        {
            base.OpenDB();

            empID = ddlEmployeeID.SelectedValue;
            OpenTableFreeFieldEmpMisc();
            GetFreeFieldEmpMiscByEmpNo(empID);
            ddlEmployeeName.SelectedValue = empID;
            // Called after empID is set from the list, since getEmpPayGroup reads the field. This
            // updates the label and Session["paygroup"] for the new employee.
            getEmpPayGroup(empID);
            base.CloseDB();
        }

        /// <summary>
        /// Mirror of ddlEmployeeID_SelectedIndexChanged. The name list's value is the employee
        /// number, so it can be copied straight into the number list.
        /// </summary>
        protected void ddlEmployeeName_SelectedIndexChanged(object sender, EventArgs e)
        {
            base.OpenDB();

            empID = ddlEmployeeName.SelectedValue;
            OpenTableFreeFieldEmpMisc();
            GetFreeFieldEmpMiscByEmpNo(empID);
            ddlEmployeeID.SelectedValue = empID;
            getEmpPayGroup(empID);

            base.CloseDB();
        }

        #endregion

        /// <summary>
        /// Loads the caption table and writes each caption into its label: twenty text, twenty
        /// flag, twenty numeric and twenty date labels. Each lookup filters the same DataView by a
        /// CTLFIELD code and reads the first match.
        /// </summary>
        private void OpenTableFreeFieldEmpMisc()
        {

            try
            {
                // The adapter loads the captions into DbConn.dbDataSet as "sFreeField". On failure
                // its message is shown and no label changes.
                if (!adtEmp.OpenTableFreeFiled(ref DbConn, "sFreeField"))
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);

                    return;
                }
                DataView dv = new DataView(DbConn.dbDataSet.Tables["sFreeField"]);

                // Reassigning RowFilter re-filters the same view, so dv[0] always refers to the
                // row for the code just set.
                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "FIELD1");
                // Angle brackets are removed after trimming; for example " <Region> " becomes
                // "Region".
                string sResult1 = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();
                // Text captions replace the label only when non-empty, so a blank caption keeps
                // the label's existing text. Flag, numeric and date labels below are always
                // overwritten, even with an empty string.
                if (!string.IsNullOrEmpty(sResult1))
                {
                    lblDescription1.Text = sResult1;
                }

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "FIELD2");
                string sResult2 = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();
                if (!string.IsNullOrEmpty(sResult2))
                {
                    lblDescription2.Text = sResult2;
                }

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "FIELD3");
                string sResult3 = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();
                if (!string.IsNullOrEmpty(sResult3))
                {
                    lblDescription3.Text = sResult3;
                }

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "FIELD4");
                string sResult4 = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();
                if (!string.IsNullOrEmpty(sResult4))
                {
                    lblDescription4.Text = sResult4;
                }

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "FIELD5");
                string sResult5 = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();
                if (!string.IsNullOrEmpty(sResult5))
                {
                    lblDescription5.Text = sResult5;
                }

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "FIELD6");
                string sResult6 = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();
                if (!string.IsNullOrEmpty(sResult6))
                {
                    lblDescription6.Text = sResult6;
                }

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "FIELD7");
                string sResult7 = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();
                if (!string.IsNullOrEmpty(sResult7))
                {
                    lblDescription7.Text = sResult7;
                }

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "FIELD8");
                string sResult8 = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();
                if (!string.IsNullOrEmpty(sResult8))
                {
                    lblDescription8.Text = sResult8;
                }

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "FIELD9");
                string sResult9 = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();
                if (!string.IsNullOrEmpty(sResult9))
                {
                    lblDescription9.Text = sResult9;
                }


                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "FIELD10");
                string sResult10 = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();
                if (!string.IsNullOrEmpty(sResult10))
                {
                    lblDescription10.Text = sResult10;
                }

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "FIELD11");
                string sResult11 = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();
                if (!string.IsNullOrEmpty(sResult11))
                {
                    lblDescription11.Text = sResult11;
                }

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "FIELD12");
                string sResult12 = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();
                if (!string.IsNullOrEmpty(sResult12))
                {
                    lblDescription12.Text = sResult12;
                }

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "FIELD13");
                string sResult13 = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();
                if (!string.IsNullOrEmpty(sResult13))
                {
                    lblDescription13.Text = sResult13;
                }

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "FIELD14");
                string sResult14 = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();
                if (!string.IsNullOrEmpty(sResult14))
                {
                    lblDescription14.Text = sResult14;
                }

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "FIELD15");
                string sResult15 = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();
                if (!string.IsNullOrEmpty(sResult15))
                {
                    lblDescription15.Text = sResult15;
                }

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "FIELD16");
                string sResult16 = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();
                if (!string.IsNullOrEmpty(sResult16))
                {
                    lblDescription16.Text = sResult16;
                }

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "FIELD17");
                string sResult17 = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();
                if (!string.IsNullOrEmpty(sResult17))
                {
                    lblDescription17.Text = sResult17;
                }

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "FIELD18");
                string sResult18 = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();
                if (!string.IsNullOrEmpty(sResult18))
                {
                    lblDescription18.Text = sResult18;
                }

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "FIELD19");
                string sResult19 = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();
                if (!string.IsNullOrEmpty(sResult19))
                {
                    lblDescription19.Text = sResult19;
                }

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "FIELD20");
                string sResult20 = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();
                if (!string.IsNullOrEmpty(sResult20))
                {
                    lblDescription20.Text = sResult20;
                }

                // Flag captions, codes BOOL1 to BOOL20, use the same filter, trim and bracket
                // stripping, without the non-empty check.
                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "BOOL1");
                lblIndicator1.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "BOOL2");
                lblIndicator2.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "BOOL3");
                lblIndicator3.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "BOOL4");
                lblIndicator4.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "BOOL5");
                lblIndicator5.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "BOOL6");
                lblIndicator6.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "BOOL7");
                lblIndicator7.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "BOOL8");
                lblIndicator8.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "BOOL9");
                lblIndicator9.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "BOOL10");
                lblIndicator10.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "BOOL11");
                lblIndicator11.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "BOOL12");
                lblIndicator12.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "BOOL13");
                lblIndicator13.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "BOOL14");
                lblIndicator14.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "BOOL15");
                lblIndicator15.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "BOOL16");
                lblIndicator16.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "BOOL17");
                lblIndicator17.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "BOOL18");
                lblIndicator18.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "BOOL19");
                lblIndicator19.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "BOOL20");
                lblIndicator20.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "NUM1");
                lblNumeric1.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "NUM2");
                lblNumeric2.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "NUM3");
                lblNumeric3.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "NUM4");
                lblNumeric4.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "NUM5");
                lblNumeric5.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "NUM6");
                lblNumeric6.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "NUM7");
                lblNumeric7.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "NUM8");
                lblNumeric8.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "NUM9");
                lblNumeric9.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "NUM10");
                lblNumeric10.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                // Numeric captions 11 to 20 go to the lblNum labels, while 1 to 10 go to the
                // lblNumeric labels.
                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "NUM11");
                lblNum11.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "NUM12");
                lblNum12.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "NUM13");
                lblNum13.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "NUM14");
                lblNum14.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "NUM15");
                lblNum15.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "NUM16");
                lblNum16.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "NUM17");
                lblNum17.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "NUM18");
                lblNum18.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "NUM19");
                lblNum19.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "NUM20");
                lblNum20.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                // Date captions DATE1 to DATE20 follow the same pattern and close the caption
                // list.
                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "DATE1");
                lblDate1.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "DATE2");
                lblDate2.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "DATE3");
                lblDate3.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "DATE4");
                lblDate4.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "DATE5");
                lblDate5.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "DATE6");
                lblDate6.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "DATE7");
                lblDate7.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "DATE8");
                lblDate8.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "DATE9");
                lblDate9.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "DATE10");
                lblDate10.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "DATE11");
                lblDate11.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "DATE12");
                lblDate12.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "DATE13");
                lblDate13.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "DATE14");
                lblDate14.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "DATE15");
                lblDate15.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "DATE16");
                lblDate16.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "DATE17");
                lblDate17.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "DATE18");
                lblDate18.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "DATE19");
                lblDate19.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();

                dv.RowFilter = string.Format("CTLFIELD ='{0}'", "DATE20");
                lblDate20.Text = dv[0]["CAPTION"].ToString().Trim().Replace("<", "").Replace(">", "").ToString();
            }
            catch (Exception ex)
            {
                // A missing CTLFIELD row makes dv[0] throw, so the catch reports it and every
                // label after that point keeps its previous text.
                MsgBox.ErrCatch(this.Page, ex);
            }
        }

        /// <summary>
        /// Loads one employee's stored values into the text boxes, checkboxes, numeric boxes and
        /// date boxes. The empID parameter hides the field of the same name, so everything below,
        /// including ViewState["vsEmpNo"], uses the argument.
        /// </summary>
        private void GetFreeFieldEmpMiscByEmpNo(string empID)
        {
            try
            {
                // Reads the employee's row into DbConn.dbDataSet as "sGetFreeField". Only the
                // first row is used below.
                if (!adtEmp.GetFreeFieldEmpMiscByEmpID(ref DbConn, "sGetFreeField", empID))
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);

                    return;
                }
                DataTable dt = DbConn.dbDataSet.Tables["sGetFreeField"];
                // No row means nothing is copied and the controls keep whatever they held before,
                // for example the previous employee's values, after the "Record not found."
                // prompt.
                if (dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];
                    txtDescription1.Text = row["CHAR1"].ToString().Trim();
                    txtDescription2.Text = row["CHAR2"].ToString().Trim();
                    txtDescription3.Text = row["CHAR3"].ToString().Trim();
                    txtDescription4.Text = row["CHAR4"].ToString().Trim();
                    txtDescription5.Text = row["CHAR5"].ToString().Trim();
                    txtDescription6.Text = row["CHAR6"].ToString().Trim();
                    txtDescription7.Text = row["CHAR7"].ToString().Trim();
                    txtDescription8.Text = row["CHAR8"].ToString().Trim();
                    txtDescription9.Text = row["CHAR9"].ToString().Trim();
                    txtDescription10.Text = row["CHAR10"].ToString().Trim();
                    txtDescription11.Text = row["CHAR11"].ToString().Trim();
                    txtDescription12.Text = row["CHAR12"].ToString().Trim();
                    txtDescription13.Text = row["CHAR13"].ToString().Trim();
                    txtDescription14.Text = row["CHAR14"].ToString().Trim();
                    txtDescription15.Text = row["CHAR15"].ToString().Trim();
                    txtDescription16.Text = row["CHAR16"].ToString().Trim();
                    txtDescription17.Text = row["CHAR17"].ToString().Trim();
                    txtDescription18.Text = row["CHAR18"].ToString().Trim();
                    txtDescription19.Text = row["CHAR19"].ToString().Trim();
                    txtDescription20.Text = row["CHAR20"].ToString().Trim();

                    // Only a trimmed "T" checks the box. "F", null or any other text leaves it
                    // unchecked.
                    if (row["BOOLEAN1"].ToString().Trim() == "T")
                    {
                        chkIndicator1.Checked = true;
                    }
                    else
                    {
                        chkIndicator1.Checked = false;
                    }


                    if (row["BOOLEAN2"].ToString().Trim() == "T")
                    {
                        chkIndicator2.Checked = true;
                    }
                    else
                    {
                        chkIndicator2.Checked = false;
                    }

                    if (row["BOOLEAN3"].ToString().Trim() == "T")
                    {
                        chkIndicator3.Checked = true;
                    }
                    else
                    {
                        chkIndicator3.Checked = false;
                    }

                    if (row["BOOLEAN4"].ToString().Trim() == "T")
                    {
                        chkIndicator4.Checked = true;
                    }
                    else
                    {
                        chkIndicator4.Checked = false;
                    }

                    if (row["BOOLEAN5"].ToString().Trim() == "T")
                    {
                        chkIndicator5.Checked = true;
                    }
                    else
                    {
                        chkIndicator5.Checked = false;
                    }

                    if (row["BOOLEAN6"].ToString().Trim() == "T")
                    {
                        chkIndicator6.Checked = true;
                    }
                    else
                    {
                        chkIndicator6.Checked = false;
                    }

                    if (row["BOOLEAN7"].ToString().Trim() == "T")
                    {
                        chkIndicator7.Checked = true;
                    }
                    else
                    {
                        chkIndicator7.Checked = false;
                    }

                    if (row["BOOLEAN8"].ToString().Trim() == "T")
                    {
                        chkIndicator8.Checked = true;
                    }
                    else
                    {
                        chkIndicator8.Checked = false;
                    }

                    if (row["BOOLEAN9"].ToString().Trim() == "T")
                    {
                        chkIndicator9.Checked = true;
                    }
                    else
                    {
                        chkIndicator9.Checked = false;
                    }

                    if (row["BOOLEAN10"].ToString().Trim() == "T")
                    {
                        chkIndicator10.Checked = true;
                    }
                    else
                    {
                        chkIndicator10.Checked = false;
                    }

                    if (row["BOOLEAN11"].ToString().Trim() == "T")
                    {
                        chkIndicator11.Checked = true;
                    }
                    else
                    {
                        chkIndicator11.Checked = false;
                    }

                    if (row["BOOLEAN12"].ToString().Trim() == "T")
                    {
                        chkIndicator12.Checked = true;
                    }
                    else
                    {
                        chkIndicator12.Checked = false;
                    }

                    if (row["BOOLEAN13"].ToString().Trim() == "T")
                    {
                        chkIndicator13.Checked = true;
                    }
                    else
                    {
                        chkIndicator13.Checked = false;
                    }

                    if (row["BOOLEAN14"].ToString().Trim() == "T")
                    {
                        chkIndicator14.Checked = true;
                    }
                    else
                    {
                        chkIndicator14.Checked = false;
                    }

                    if (row["BOOLEAN15"].ToString().Trim() == "T")
                    {
                        chkIndicator15.Checked = true;
                    }
                    else
                    {
                        chkIndicator15.Checked = false;
                    }

                    if (row["BOOLEAN16"].ToString().Trim() == "T")
                    {
                        chkIndicator16.Checked = true;
                    }
                    else
                    {
                        chkIndicator16.Checked = false;
                    }

                    if (row["BOOLEAN17"].ToString().Trim() == "T")
                    {
                        chkIndicator17.Checked = true;
                    }
                    else
                    {
                        chkIndicator17.Checked = false;
                    }

                    if (row["BOOLEAN18"].ToString().Trim() == "T")
                    {
                        chkIndicator18.Checked = true;
                    }
                    else
                    {
                        chkIndicator18.Checked = false;
                    }

                    if (row["BOOLEAN19"].ToString().Trim() == "T")
                    {
                        chkIndicator19.Checked = true;
                    }
                    else
                    {
                        chkIndicator19.Checked = false;
                    }

                    if (row["BOOLEAN20"].ToString().Trim() == "T")
                    {
                        chkIndicator20.Checked = true;
                    }
                    else
                    {
                        chkIndicator20.Checked = false;
                    }

                    // A stored value whose trimmed text is exactly "0" is shown as an empty box.
                    // This undoes the save handlers writing "0" for an empty box. Other zero forms
                    // such as "0.00" are shown as they are.
                    string sNumeric1 = row["NUMERIC1"].ToString().Trim();
                    if (sNumeric1 == "0")
                    {
                        txtNumeric1.Text = string.Empty;
                    }
                    else
                    {
                        txtNumeric1.Text = sNumeric1;
                    }
                    string sNumeric2 = row["NUMERIC2"].ToString().Trim();
                    if (sNumeric2 == "0")
                    {
                        txtNumeric2.Text = string.Empty;
                    }
                    else
                    {
                        txtNumeric2.Text = sNumeric2;
                    }
                    string sNumeric3 = row["NUMERIC3"].ToString().Trim();
                    if (sNumeric3 == "0")
                    {
                        txtNumeric3.Text = string.Empty;
                    }
                    else
                    {
                        txtNumeric3.Text = sNumeric3;
                    }
                    string sNumeric4 = row["NUMERIC4"].ToString().Trim();
                    if (sNumeric4 == "0")
                    {
                        txtNumeric4.Text = string.Empty;
                    }
                    else
                    {
                        txtNumeric4.Text = sNumeric4;
                    }
                    string sNumeric5 = row["NUMERIC5"].ToString().Trim();
                    if (sNumeric5 == "0")
                    {
                        txtNumeric5.Text = string.Empty;
                    }
                    else
                    {
                        txtNumeric5.Text = sNumeric5;
                    }
                    string sNumeric6 = row["NUMERIC6"].ToString().Trim();
                    if (sNumeric6 == "0")
                    {
                        txtNumeric6.Text = string.Empty;
                    }
                    else
                    {
                        txtNumeric6.Text = sNumeric6;
                    }
                    string sNumeric7 = row["NUMERIC7"].ToString().Trim();
                    if (sNumeric7 == "0")
                    {
                        txtNumeric7.Text = string.Empty;
                    }
                    else
                    {
                        txtNumeric7.Text = sNumeric7;
                    }
                    string sNumeric8 = row["NUMERIC8"].ToString().Trim();
                    if (sNumeric8 == "0")
                    {
                        txtNumeric8.Text = string.Empty;
                    }
                    else
                    {
                        txtNumeric8.Text = sNumeric8;
                    }
                    string sNumeric9 = row["NUMERIC9"].ToString().Trim();
                    if (sNumeric9 == "0")
                    {
                        txtNumeric9.Text = string.Empty;
                    }
                    else
                    {
                        txtNumeric9.Text = sNumeric9;
                    }
                    string sNumeric10 = row["NUMERIC10"].ToString().Trim();
                    if (sNumeric10 == "0")
                    {
                        txtNumeric10.Text = string.Empty;
                    }
                    else
                    {
                        txtNumeric10.Text = sNumeric10;
                    }
                    string sNumeric11 = row["NUMERIC11"].ToString().Trim();
                    if (sNumeric11 == "0")
                    {
                        txtNumeric11.Text = string.Empty;
                    }
                    else
                    {
                        txtNumeric11.Text = sNumeric11;
                    }
                    string sNumeric12 = row["NUMERIC12"].ToString().Trim();
                    if (sNumeric12 == "0")
                    {
                        txtNumeric12.Text = string.Empty;
                    }
                    else
                    {
                        txtNumeric12.Text = sNumeric12;
                    }
                    string sNumeric13 = row["NUMERIC13"].ToString().Trim();
                    if (sNumeric13 == "0")
                    {
                        txtNumeric13.Text = string.Empty;
                    }
                    else
                    {
                        txtNumeric13.Text = sNumeric13;
                    }
                    string sNumeric14 = row["NUMERIC14"].ToString().Trim();
                    if (sNumeric14 == "0")
                    {
                        txtNumeric14.Text = string.Empty;
                    }
                    else
                    {
                        txtNumeric14.Text = sNumeric14;
                    }
                    string sNumeric15 = row["NUMERIC15"].ToString().Trim();
                    if (sNumeric15 == "0")
                    {
                        txtNumeric15.Text = string.Empty;
                    }
                    else
                    {
                        txtNumeric15.Text = sNumeric15;
                    }
                    string sNumeric16 = row["NUMERIC16"].ToString().Trim();
                    if (sNumeric16 == "0")
                    {
                        txtNumeric16.Text = string.Empty;
                    }
                    else
                    {
                        txtNumeric16.Text = sNumeric16;
                    }
                    string sNumeric17 = row["NUMERIC17"].ToString().Trim();
                    if (sNumeric17 == "0")
                    {
                        txtNumeric17.Text = string.Empty;
                    }
                    else
                    {
                        txtNumeric17.Text = sNumeric17;
                    }
                    string sNumeric18 = row["NUMERIC18"].ToString().Trim();
                    if (sNumeric18 == "0")
                    {
                        txtNumeric18.Text = string.Empty;
                    }
                    else
                    {
                        txtNumeric18.Text = sNumeric18;
                    }
                    string sNumeric19 = row["NUMERIC19"].ToString().Trim();
                    if (sNumeric19 == "0")
                    {
                        txtNumeric19.Text = string.Empty;
                    }
                    else
                    {
                        txtNumeric19.Text = sNumeric19;
                    }
                    string sNumeric20 = row["NUMERIC20"].ToString().Trim();
                    if (sNumeric20 == "0")
                    {
                        txtNumeric20.Text = string.Empty;
                    }
                    else
                    {
                        txtNumeric20.Text = sNumeric20;
                    }

                    // An empty cell, including DBNull, gives an empty box. Otherwise the value is
                    // parsed and shown as a short date.
                    string sData1 = row["DATE1"].ToString();
                    if (sData1 == string.Empty)
                    {
                        dtpDate1.Text = string.Empty;
                    }
                    else
                    {
                        // Dates 1 and 11 to 20 are parsed with Convert.ToDateTime, and dates 2 to
                        // 10 with ConvertUtil.ConvertObjToDateTime, so the two groups can react
                        // differently to unusual stored text.
                        dtpDate1.Text = Convert.ToDateTime(sData1).ToShortDateString();
                        // Blanks the date the save handlers write for an empty box. The match
                        // works only when the current culture's short date renders that value as
                        // "01/01/1900".
                        if (dtpDate1.Text == "01/01/1900" || dtpDate1.Text == string.Empty)
                        {
                            dtpDate1.Text = string.Empty;
                        }

                    }
                    string sData2 = row["DATE2"].ToString();
                    if (sData2 == string.Empty)
                    {
                        dtpDate2.Text = string.Empty;
                    }
                    else
                    {
                        // Same blanking rule as date 1, using ConvertUtil for the parse.
                        dtpDate2.Text = (ConvertUtil.ConvertObjToDateTime(sData2)).ToShortDateString();
                        if (dtpDate2.Text == "01/01/1900" || dtpDate2.Text == string.Empty)
                        {
                            dtpDate2.Text = string.Empty;
                        }

                    }
                    string sData3 = row["DATE3"].ToString();
                    if (sData3 == string.Empty)
                    {
                        dtpDate3.Text = string.Empty;
                    }
                    else
                    {
                        dtpDate3.Text = (ConvertUtil.ConvertObjToDateTime(sData3)).ToShortDateString();
                        if (dtpDate3.Text == "01/01/1900" || dtpDate3.Text == string.Empty)
                        {
                            dtpDate3.Text = string.Empty;
                        }

                    }
                    string sData4 = row["DATE4"].ToString();
                    if (sData4 == string.Empty)
                    {
                        dtpDate4.Text = string.Empty;
                    }
                    else
                    {
                        dtpDate4.Text = (ConvertUtil.ConvertObjToDateTime(sData4)).ToShortDateString();
                        if (dtpDate4.Text == "01/01/1900" || dtpDate4.Text == string.Empty)
                        {
                            dtpDate4.Text = string.Empty;
                        }

                    }
                    string sData5 = row["DATE5"].ToString();
                    if (sData5 == string.Empty)
                    {
                        dtpDate5.Text = string.Empty;
                    }
                    else
                    {
                        dtpDate5.Text = (ConvertUtil.ConvertObjToDateTime(sData5)).ToShortDateString();
                        if (dtpDate5.Text == "01/01/1900" || dtpDate5.Text == string.Empty)
                        {
                            dtpDate5.Text = string.Empty;
                        }

                    }
                    string sData6 = row["DATE6"].ToString();
                    if (sData6 == string.Empty)
                    {
                        dtpDate6.Text = string.Empty;
                    }
                    else
                    {
                        dtpDate6.Text = (ConvertUtil.ConvertObjToDateTime(sData6)).ToShortDateString();
                        if (dtpDate6.Text == "01/01/1900" || dtpDate6.Text == string.Empty)
                        {
                            dtpDate6.Text = string.Empty;
                        }

                    }
                    string sData7 = row["DATE7"].ToString();
                    if (sData7 == string.Empty)
                    {
                        dtpDate7.Text = string.Empty;
                    }
                    else
                    {
                        dtpDate7.Text = (ConvertUtil.ConvertObjToDateTime(sData7)).ToShortDateString();
                        if (dtpDate7.Text == "01/01/1900" || dtpDate7.Text == string.Empty)
                        {
                            dtpDate7.Text = string.Empty;
                        }

                    }
                    string sData8 = row["DATE8"].ToString();
                    if (sData8 == string.Empty)
                    {
                        dtpDate8.Text = string.Empty;
                    }
                    else
                    {
                        dtpDate8.Text = (ConvertUtil.ConvertObjToDateTime(sData8)).ToShortDateString();
                        if (dtpDate8.Text == "01/01/1900" || dtpDate8.Text == string.Empty)
                        {
                            dtpDate8.Text = string.Empty;
                        }

                    }
                    string sData9 = row["DATE9"].ToString();
                    if (sData9 == string.Empty)
                    {
                        dtpDate9.Text = string.Empty;
                    }
                    else
                    {
                        dtpDate9.Text = (ConvertUtil.ConvertObjToDateTime(sData9)).ToShortDateString();
                        if (dtpDate9.Text == "01/01/1900" || dtpDate9.Text == string.Empty)
                        {
                            dtpDate9.Text = string.Empty;
                        }

                    }
                    string sData10 = row["DATE10"].ToString();
                    if (sData10 == string.Empty)
                    {
                        dtpDate10.Text = string.Empty;
                    }
                    else
                    {
                        dtpDate10.Text = (ConvertUtil.ConvertObjToDateTime(sData10)).ToShortDateString();
                        if (dtpDate10.Text == "01/01/1900" || dtpDate10.Text == string.Empty)
                        {
                            dtpDate10.Text = string.Empty;
                        }

                    }
                    string sData11 = row["DATE11"].ToString();
                    if (sData11 == string.Empty)
                    {
                        dtpDate11.Text = string.Empty;
                    }
                    else
                    {
                        // Dates 11 to 20 return to Convert.ToDateTime, which throws on unparsable
                        // text and ends this method in the catch below.
                        dtpDate11.Text = Convert.ToDateTime(sData11).ToShortDateString();
                        if (dtpDate11.Text == "01/01/1900" || dtpDate11.Text == string.Empty)
                        {
                            dtpDate11.Text = string.Empty;
                        }

                    }
                    string sData12 = row["DATE12"].ToString();
                    if (sData12 == string.Empty)
                    {
                        dtpDate12.Text = string.Empty;
                    }
                    else
                    {
                        dtpDate12.Text = Convert.ToDateTime(sData12).ToShortDateString();
                        if (dtpDate12.Text == "01/01/1900" || dtpDate12.Text == string.Empty)
                        {
                            dtpDate12.Text = string.Empty;
                        }

                    }
                    string sData13 = row["DATE13"].ToString();
                    if (sData13 == string.Empty)
                    {
                        dtpDate13.Text = string.Empty;
                    }
                    else
                    {
                        dtpDate13.Text = Convert.ToDateTime(sData13).ToShortDateString();
                        if (dtpDate13.Text == "01/01/1900" || dtpDate13.Text == string.Empty)
                        {
                            dtpDate13.Text = string.Empty;
                        }

                    }
                    string sData14 = row["DATE14"].ToString();
                    if (sData14 == string.Empty)
                    {
                        dtpDate14.Text = string.Empty;
                    }
                    else
                    {
                        dtpDate14.Text = Convert.ToDateTime(sData14).ToShortDateString();
                        if (dtpDate14.Text == "01/01/1900" || dtpDate14.Text == string.Empty)
                        {
                            dtpDate14.Text = string.Empty;
                        }

                    }
                    string sData15 = row["DATE15"].ToString();
                    if (sData15 == string.Empty)
                    {
                        dtpDate15.Text = string.Empty;
                    }
                    else
                    {
                        dtpDate15.Text = Convert.ToDateTime(sData15).ToShortDateString();
                        if (dtpDate15.Text == "01/01/1900" || dtpDate15.Text == string.Empty)
                        {
                            dtpDate15.Text = string.Empty;
                        }

                    }
                    string sData16 = row["DATE16"].ToString();
                    if (sData16 == string.Empty)
                    {
                        dtpDate16.Text = string.Empty;
                    }
                    else
                    {
                        dtpDate16.Text = Convert.ToDateTime(sData16).ToShortDateString();
                        if (dtpDate16.Text == "01/01/1900" || dtpDate16.Text == string.Empty)
                        {
                            dtpDate16.Text = string.Empty;
                        }

                    }
                    string sData17 = row["DATE17"].ToString();
                    if (sData17 == string.Empty)
                    {
                        dtpDate17.Text = string.Empty;
                    }
                    else
                    {
                        dtpDate17.Text = Convert.ToDateTime(sData17).ToShortDateString();
                        if (dtpDate17.Text == "01/01/1900" || dtpDate17.Text == string.Empty)
                        {
                            dtpDate17.Text = string.Empty;
                        }

                    }
                    string sData18 = row["DATE18"].ToString();
                    if (sData18 == string.Empty)
                    {
                        dtpDate18.Text = string.Empty;
                    }
                    else
                    {
                        dtpDate18.Text = Convert.ToDateTime(sData18).ToShortDateString();
                        if (dtpDate18.Text == "01/01/1900" || dtpDate18.Text == string.Empty)
                        {
                            dtpDate18.Text = string.Empty;
                        }

                    }
                    string sData19 = row["DATE19"].ToString();
                    if (sData19 == string.Empty)
                    {
                        dtpDate19.Text = string.Empty;
                    }
                    else
                    {
                        dtpDate19.Text = Convert.ToDateTime(sData19).ToShortDateString();
                        if (dtpDate19.Text == "01/01/1900" || dtpDate19.Text == string.Empty)
                        {
                            dtpDate19.Text = string.Empty;
                        }

                    }
                      string sData20 = row["DATE20"].ToString();
                    if (sData20 == string.Empty)
                    {
                        dtpDate20.Text = string.Empty;
                    }
                    else
                    {
                        dtpDate20.Text = Convert.ToDateTime(sData20).ToShortDateString();
                        if (dtpDate20.Text == "01/01/1900" || dtpDate20.Text == string.Empty)
                        {
                            dtpDate20.Text = string.Empty;
                        }

                    }

                }
                else
                {
                    // Shown when the adapter call succeeds but returns no row for this employee.
                    MsgBox.ErrPrompt(this.Page, "Record not found.");
                }
            }
            catch (Exception ep)
            {
                MsgBox.ErrCatch(this.Page, ep);
            }

            // Runs even after an error. In text-box mode it remembers the number passed in, and
            // the empName field, so the cancel handlers and btnEmploeeLoadData_Click can fall back
            // to them when the search box is empty.
            if (sShowDropdownList == "F")
            {
                ViewState["vsEmpNo"] = empID;
                ViewState["vsEmpName"] = empName;
            }
        }

        /// <summary>
        /// Binds the editable caption grid for the first group of text and flag captions. The three
        /// methods below do the same for the other groups, each with its own adapter call, table
        /// name and grid.
        /// </summary>
        private void OpenTableFreeFieldDescIndi()
        {
            try
            {
                if (!adtEmp.OpenTableFreeFiledDescIndi(ref DbConn, "sFreeFieldDescIndi"))
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);

                    return;
                }

                DataView dv;
                dv = new DataView(DbConn.dbDataSet.Tables["sFreeFieldDescIndi"]);

                // Binding a DataView of the loaded table supplies the rows and the ID data keys
                // that the matching save handler reads back.
                gvDescIndic.DataSource = dv;
                gvDescIndic.DataBind();
            }
            catch (Exception ex)
            {
                MsgBox.ErrCatch(this.Page, ex);
            }
        }

        private void OpenTableFreeFieldDescIndi2()
        {
            try
            {
                if (!adtEmp.OpenTableFreeFiledDescIndi2(ref DbConn, "sFreeFieldDescIndi2"))
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);

                    return;
                }

                DataView dv;
                dv = new DataView(DbConn.dbDataSet.Tables["sFreeFieldDescIndi2"]);

                gvDescIndi2.DataSource = dv;
                gvDescIndi2.DataBind();
            }
            catch (Exception ex)
            {
                MsgBox.ErrCatch(this.Page, ex);
            }
        }

        private void OpenTableFreeFieldNumDate()
        {
            try
            {
                if (!adtEmp.OpenTableFreeFiledNumDate(ref DbConn, "sFreeFieldNumDate"))
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);

                    return;
                }

                DataView dv;
                dv = new DataView(DbConn.dbDataSet.Tables["sFreeFieldNumDate"]);

                gvNumDate.DataSource = dv;
                gvNumDate.DataBind();
            }
            catch (Exception ex)
            {
                MsgBox.ErrCatch(this.Page, ex);
            }
        }

        private void OpenTableFreeFieldNumDate2()
        {
            try
            {
                if (!adtEmp.OpenTableFreeFiledNumDate2(ref DbConn, "sFreeFieldNumDate2"))
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);

                    return;
                }

                DataView dv;
                dv = new DataView(DbConn.dbDataSet.Tables["sFreeFieldNumDate2"]);

                gvNumDate2.DataSource = dv;
                gvNumDate2.DataBind();
            }
            catch (Exception ex)
            {
                MsgBox.ErrCatch(this.Page, ex);
            }
        }

        /// <summary>
        /// Saves the edited captions in the numeric and date caption grid. For each row it sets ID
        /// and txtCaption, audits, then updates that caption by ID. It then rebinds the grid,
        /// refreshes the page labels and keeps the popup open with a success message.
        /// </summary>
        protected void btnSaveNumDate_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser())
            {
                return;
            }

            try
            {
                base.OpenDB();

                for (int i = 0; i < gvNumDate.Rows.Count; i++)
                {
                    Dictionary<string, object> htKey = new Dictionary<string, object>();

                    // DataKeys[i] follows row order, so row i's key is the ID that the caption in
                    // that same row belongs to.
                    ID = Convert.ToInt32(gvNumDate.DataKeys[i].Value);
                    htKey.Add("ID", ID);


                    Dictionary<string, object> htData = new Dictionary<string, object>();

                    // The cast assumes every row template has a TextBox with this ID. A missing
                    // control gives null, and .Text then throws into the catch.
                    txtCaption = (TextBox)gvNumDate.Rows[i].FindControl("txtCaption");
                    htData.Add("CAPTION", txtCaption.Text.Trim());

                    // Must follow the two assignments above, because AuditUpdateFreeField reads
                    // the ID and txtCaption fields rather than taking arguments.
                    AuditUpdateFreeField();

                    // Rows are updated one by one. A failure shows the adapter's message and
                    // returns, so later rows are not attempted.
                    if (!adtEmp.UpdateFreeField(ref DbConn, false, htData, htKey))
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        return;
                    }
                }

                // Rebinding shows the saved captions, and refreshing the labels makes the new
                // captions appear beside the employee's values at once.
                OpenTableFreeFieldNumDate();
                OpenTableFreeFieldEmpMisc();

                // Show is called so the caption popup is displayed again in the response to this
                // postback.
                mpeDateNum.Show();
                JqueryMsgBox(this.Page, true,MsgBoxMessageType.Save, "EMS-Free Fields" ,false);
                lblDateNum.Text = "SAVE SUCCESSFUL";
                 base.CloseDB();
            }
            catch (Exception ex)
            {
                MsgBox.ErrCatch(this.Page, ex);
                 base.CloseDB();
            }
        }

        /// <summary>
        /// Same flow as btnSaveNumDate_Click for the second numeric and date caption grid, whose
        /// template TextBox ID is txtCaption2.
        /// </summary>
        protected void btnSaveNumDate2_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser())
            {
                return;
            }
            try
            {
                base.OpenDB();
                for (int i = 0; i < gvNumDate2.Rows.Count; i++)
                {
                    Dictionary<string, object> htKey = new Dictionary<string, object>();

                    ID = Convert.ToInt32(gvNumDate2.DataKeys[i].Value);
                    htKey.Add("ID", ID);

                    Dictionary<string, object> htData = new Dictionary<string, object>();

                    txtCaption = (TextBox)gvNumDate2.Rows[i].FindControl("txtCaption2");
                    htData.Add("CAPTION", txtCaption.Text.Trim());

                    AuditUpdateFreeField();

                    if (!adtEmp.UpdateFreeField(ref DbConn, false, htData, htKey))
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        return;
                    }
                }

                OpenTableFreeFieldNumDate2();
                OpenTableFreeFieldEmpMisc();

                mpeDateNum2.Show();
                JqueryMsgBox(this.Page, true, MsgBoxMessageType.Save, "EMS-Free Fields", false);
                lblDateNum2.Text = "SAVE SUCCESSFUL";
                base.CloseDB();
            }
            catch (Exception ex)
            {
                MsgBox.ErrCatch(this.Page, ex);
                base.CloseDB();
            }
        }

        /// <summary>
        /// Same per-row caption save as btnSaveNumDate_Click, for the first text and flag caption
        /// grid. The only difference is that OpenDB is called before the try instead of inside it.
        /// </summary>
        protected void btnSaveDescIndi_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser())
            {
                return;
            }
            base.OpenDB();

            try
            {
                for (int i = 0; i < gvDescIndic.Rows.Count; i++)
                {
                    Dictionary<string, object> htKey = new Dictionary<string, object>();

                    ID = Convert.ToInt32(gvDescIndic.DataKeys[i].Value);
                    htKey.Add("ID", ID);


                    Dictionary<string, object> htData = new Dictionary<string, object>();

                    txtCaption = (TextBox)gvDescIndic.Rows[i].FindControl("txtCaption");
                    htData.Add("CAPTION", txtCaption.Text.Trim());

                    AuditUpdateFreeField();

                    if (!adtEmp.UpdateFreeField(ref DbConn, false, htData, htKey))
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        return;
                    }
                }

                OpenTableFreeFieldDescIndi();

                OpenTableFreeFieldEmpMisc();

                mpeDescIndic.Show();
                JqueryMsgBox(this.Page, true,MsgBoxMessageType.Save, "EMS-Free Fields" ,false);
                lblDescIndi.Text = "SAVE SUCCESSFUL";
                base.CloseDB();
            }
            catch (Exception ex)
            {
                MsgBox.ErrCatch(this.Page, ex);
                base.CloseDB();
            }
        }

        /// <summary>
        /// Caption save for the second text and flag caption grid, reading txtCaption2 in each row,
        /// then rebinding that grid and reopening its popup.
        /// </summary>
        protected void btnDescIndiOk2_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser())
            {
                return;
            }

            try
            {
                base.OpenDB();
                for (int i = 0; i < gvDescIndi2.Rows.Count; i++)
                {
                    Dictionary<string, object> htKey = new Dictionary<string, object>();

                    ID = Convert.ToInt32(gvDescIndi2.DataKeys[i].Value);
                    htKey.Add("ID", ID);

                    Dictionary<string, object> htData = new Dictionary<string, object>();

                    txtCaption = (TextBox)gvDescIndi2.Rows[i].FindControl("txtCaption2");
                    htData.Add("CAPTION", txtCaption.Text.Trim());

                    AuditUpdateFreeField();

                    if (!adtEmp.UpdateFreeField(ref DbConn, false, htData, htKey))
                    {
                        MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                        return;
                    }
                }

                OpenTableFreeFieldDescIndi2();
                OpenTableFreeFieldEmpMisc();

                mpeDesIndi2.Show();
                JqueryMsgBox(this.Page, true, MsgBoxMessageType.Save, "EMS-Free Fields", false);
                lblDescIndi2.Text = "SAVE SUCCESSFUL";
                base.CloseDB();
            }
            catch (Exception ex)
            {
                MsgBox.ErrCatch(this.Page, ex);
                base.CloseDB();
            }
        }

        /// <summary>
        /// Saves text values 1 to 10 and flags 1 to 10 for the current employee. It checks the
        /// user, opens the connection and, in text-box mode, requires both search boxes. It then
        /// builds key and data maps, audits, updates, reloads captions and values, and clears the
        /// unsaved-changes flag.
        /// </summary>
        protected void btnSaveDescIndiEmpMisc_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser())
            {
                return;
            }
            base.OpenDB();

            // Text-box mode only: a blank number or name means no employee has been loaded, so
            // nothing is saved.
            if(sShowDropdownList == "F"){
                if(txtEmployeeIDSearch.Text == string.Empty){
                    MsgBox.MsgPrompt(this.Page, "Employee ID cannot be blank.");
                    return;
                }
                if(txtEmployeeSearchName.Text == string.Empty){
                    MsgBox.MsgPrompt(this.Page, "Employee Name cannot be blank.");
                    return;
                }
            }

            try
            {
                Dictionary<string, object> htKey = new Dictionary<string, object>();

                // empID here is the value Page_Load took from the pickers or the search box on
                // this postback.
                htKey.Add("EMP_NO", empID);

                Dictionary<string, object> htData = new Dictionary<string, object>();

                htData.Add("CHAR1", txtDescription1.Text.Trim());
                htData.Add("CHAR2", txtDescription2.Text.Trim());
                htData.Add("CHAR3", txtDescription3.Text.Trim());
                htData.Add("CHAR4", txtDescription4.Text.Trim());
                htData.Add("CHAR5", txtDescription5.Text.Trim());
                htData.Add("CHAR6", txtDescription6.Text.Trim());
                htData.Add("CHAR7", txtDescription7.Text.Trim());
                htData.Add("CHAR8", txtDescription8.Text.Trim());
                htData.Add("CHAR9", txtDescription9.Text.Trim());
                htData.Add("CHAR10", txtDescription10.Text.Trim());
                // Each checkbox is written as "T" or "F", the encoding GetFreeFieldEmpMiscByEmpNo
                // reads back.
                if (chkIndicator1.Checked)
                {
                    htData.Add("BOOLEAN1", "T");
                }
                else
                {
                    htData.Add("BOOLEAN1", "F");

                }
                if (chkIndicator2.Checked)
                {
                    htData.Add("BOOLEAN2", "T");
                }
                else
                {
                    htData.Add("BOOLEAN2", "F");

                }
                if (chkIndicator3.Checked)
                {
                    htData.Add("BOOLEAN3", "T");
                }
                else
                {
                    htData.Add("BOOLEAN3", "F");
                }
                if (chkIndicator4.Checked)
                {
                    htData.Add("BOOLEAN4", "T");
                }
                else
                {
                    htData.Add("BOOLEAN4", "F");
                }
                if (chkIndicator5.Checked)
                {
                    htData.Add("BOOLEAN5", "T");
                }
                else
                {
                    htData.Add("BOOLEAN5", "F");
                }
                if (chkIndicator6.Checked)
                {
                    htData.Add("BOOLEAN6", "T");
                }
                else
                {
                    htData.Add("BOOLEAN6", "F");
                }
                if (chkIndicator7.Checked)
                {
                    htData.Add("BOOLEAN7", "T");
                }
                else
                {
                    htData.Add("BOOLEAN7", "F");

                }
                if (chkIndicator8.Checked)
                {
                    htData.Add("BOOLEAN8", "T");
                }
                else
                {
                    htData.Add("BOOLEAN8", "F");

                }
                if (chkIndicator9.Checked)
                {
                    htData.Add("BOOLEAN9", "T");
                }
                else
                {
                    htData.Add("BOOLEAN9", "F");
                }
                if (chkIndicator10.Checked)
                {
                    htData.Add("BOOLEAN10", "T");
                }
                else
                {
                    htData.Add("BOOLEAN10", "F");
                }

                // For LastUpdateDate
                htData.Add("LASTUPDATEDATE", DateTime.Now);

                // Audit is built from the same controls before the update call, on the same
                // connection and transaction.
                AuditUpdateEmpMisc1();

                // Only the columns placed in htData plus LASTUPDATEDATE are passed for this
                // EMP_NO. The other half of the text and flag values is not part of this call.
                if (!adtEmp.UpdateFreeFieldEmpMisc(ref DbConn, false, htData, htKey))
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    return;
                }

                // Reloads captions, then reads the row back so the screen shows what was stored,
                // for example a trimmed text value.
                OpenTableFreeFieldEmpMisc();

                GetFreeFieldEmpMiscByEmpNo(empID);

                lblFreeFieldMessage.Text = "SAVE SUCCESSFUL";
                JqueryMsgBox(this.Page, true, MsgBoxMessageType.Save, "EMS-Free Fields", false);
                base.CloseDB();
            }
            catch (Exception ex)
            {
                MsgBox.ErrCatch(this.Page, ex);
                base.CloseDB();
            }

            // Page.IsValid is read outside the try. The script that clears the client-side dirty
            // flag is registered only when validation passed.
            if (this.Page.IsValid)
            {
                SetDirtyOff();
            }
        }


        /// <summary>
        /// Same flow as btnSaveDescIndiEmpMisc_Click for text values 11 to 20 and flags 11 to 20.
        /// It uses AuditUpdateEmpMisc2 and the lblMsgDescIndi2 status label.
        /// </summary>
        protected void btnSaveDescIndi2_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser())
            {
                return;
            }
            base.OpenDB();

            if (sShowDropdownList == "F")
            {
                if (txtEmployeeIDSearch.Text == string.Empty)
                {
                    MsgBox.MsgPrompt(this.Page, "Employee ID cannot be blank.");
                    return;
                }
                if (txtEmployeeSearchName.Text == string.Empty)
                {
                    MsgBox.MsgPrompt(this.Page, "Employee Name cannot be blank.");
                    return;
                }
            }

            try
            {
                Dictionary<string, object> htKey = new Dictionary<string, object>();

                htKey.Add("EMP_NO", empID);

                Dictionary<string, object> htData = new Dictionary<string, object>();

                htData.Add("CHAR11", txtDescription11.Text.Trim());
                htData.Add("CHAR12", txtDescription12.Text.Trim());
                htData.Add("CHAR13", txtDescription13.Text.Trim());
                htData.Add("CHAR14", txtDescription14.Text.Trim());
                htData.Add("CHAR15", txtDescription15.Text.Trim());
                htData.Add("CHAR16", txtDescription16.Text.Trim());
                htData.Add("CHAR17", txtDescription17.Text.Trim());
                htData.Add("CHAR18", txtDescription18.Text.Trim());
                htData.Add("CHAR19", txtDescription19.Text.Trim());
                htData.Add("CHAR20", txtDescription20.Text.Trim());
                // Flags 11 to 20 use the same "T" or "F" encoding as flags 1 to 10.
                if (chkIndicator11.Checked)
                {
                    htData.Add("BOOLEAN11", "T");
                }
                else
                {
                    htData.Add("BOOLEAN11", "F");

                }
                if (chkIndicator12.Checked)
                {
                    htData.Add("BOOLEAN12", "T");
                }
                else
                {
                    htData.Add("BOOLEAN12", "F");
                }
                if (chkIndicator13.Checked)
                {
                    htData.Add("BOOLEAN13", "T");
                }
                else
                {
                    htData.Add("BOOLEAN13", "F");
                }
                if (chkIndicator14.Checked)
                {
                    htData.Add("BOOLEAN14", "T");
                }
                else
                {
                    htData.Add("BOOLEAN14", "F");
                }
                if (chkIndicator15.Checked)
                {
                    htData.Add("BOOLEAN15", "T");
                }
                else
                {
                    htData.Add("BOOLEAN15", "F");
                }
                if (chkIndicator16.Checked)
                {
                    htData.Add("BOOLEAN16", "T");
                }
                else
                {
                    htData.Add("BOOLEAN16", "F");

                }
                if (chkIndicator17.Checked)
                {
                    htData.Add("BOOLEAN17", "T");
                }
                else
                {
                    htData.Add("BOOLEAN17", "F");

                }
                if (chkIndicator18.Checked)
                {
                    htData.Add("BOOLEAN18", "T");
                }
                else
                {
                    htData.Add("BOOLEAN18", "F");

                }
                if (chkIndicator19.Checked)
                {
                    htData.Add("BOOLEAN19", "T");
                }
                else
                {
                    htData.Add("BOOLEAN19", "F");
                }
                if (chkIndicator20.Checked)
                {
                    htData.Add("BOOLEAN20", "T");
                }
                else
                {
                    htData.Add("BOOLEAN20", "F");
                }

                // For LastUpdateDate
                htData.Add("LASTUPDATEDATE", DateTime.Now);

                // Audits the second half of the text and flag values; its user id comes from
                // epayrollUserID.
                AuditUpdateEmpMisc2();

                if (!adtEmp.UpdateFreeFieldEmpMisc(ref DbConn, false, htData, htKey))
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    return;
                }

                OpenTableFreeFieldEmpMisc();

                GetFreeFieldEmpMiscByEmpNo(empID);

                lblMsgDescIndi2.Text = "SAVE SUCCESSFUL";
                JqueryMsgBox(this.Page, true, MsgBoxMessageType.Save, "EMS-Free Fields", false);
                base.CloseDB();
            }
            catch (Exception ex)
            {
                MsgBox.ErrCatch(this.Page, ex);
                base.CloseDB();
            }

            if (this.Page.IsValid)
            {
                SetDirtyOff();
            }
        }


        /// <summary>
        /// Saves numeric values 1 to 10 and dates 1 to 10. Empty numeric boxes become "0" and empty
        /// dates become the fixed 1900 literal, both of which the load method shows again as empty
        /// boxes. Flow otherwise matches the text and flag save.
        /// </summary>
        protected void btnbtnSaveNumDateEmpMisc_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser())
            {
                return;
            }

            base.OpenDB();

            if (sShowDropdownList == "F")
            {
                if (txtEmployeeIDSearch.Text == string.Empty)
                {
                    MsgBox.MsgPrompt(this.Page, "Employee ID cannot be blank.");
                    return;
                }
                if (txtEmployeeSearchName.Text == string.Empty)
                {
                    MsgBox.MsgPrompt(this.Page, "Employee Name cannot be blank.");
                    return;
                }
            }

            try
            {
                Dictionary<string, object> htKey = new Dictionary<string, object>();

                htKey.Add("EMP_NO", empID);

                Dictionary<string, object> htData = new Dictionary<string, object>();

                if (txtNumeric1.Text == string.Empty)
                {
                    htData.Add("NUMERIC1", "0");
                }
                else
                {
                    // For example "12.5" is stored as the double 12.5. Text that is not a number
                    // under the current culture throws here, the catch reports it and no update is
                    // made.
                    htData.Add("NUMERIC1", Convert.ToDouble(txtNumeric1.Text.Trim()));
                }
                if (txtNumeric2.Text == string.Empty)
                {
                    htData.Add("NUMERIC2", "0");
                }
                else
                {
                    htData.Add("NUMERIC2", Convert.ToDouble(txtNumeric2.Text.Trim()));
                }
                if (txtNumeric3.Text == string.Empty)
                {
                    htData.Add("NUMERIC3", "0");
                }
                else
                {
                    htData.Add("NUMERIC3", Convert.ToDouble(txtNumeric3.Text.Trim()));
                }
                if (txtNumeric4.Text == string.Empty)
                {
                    htData.Add("NUMERIC4", "0");
                }
                else
                {
                    htData.Add("NUMERIC4", Convert.ToDouble(txtNumeric4.Text.Trim()));
                }
                if (txtNumeric5.Text == string.Empty)
                {
                    htData.Add("NUMERIC5", "0");
                }
                else
                {
                    htData.Add("NUMERIC5", Convert.ToDouble(txtNumeric5.Text.Trim()));
                }
                if (txtNumeric6.Text == string.Empty)
                {
                    htData.Add("NUMERIC6", "0");
                }
                else
                {
                    htData.Add("NUMERIC6", Convert.ToDouble(txtNumeric6.Text.Trim()));
                }
                if (txtNumeric7.Text == string.Empty)
                {
                    htData.Add("NUMERIC7", "0");
                }
                else
                {
                    htData.Add("NUMERIC7", Convert.ToDouble(txtNumeric7.Text.Trim()));
                }
                if (txtNumeric8.Text == string.Empty)
                {
                    htData.Add("NUMERIC8", "0");
                }
                else
                {
                    htData.Add("NUMERIC8", Convert.ToDouble(txtNumeric8.Text.Trim()));
                }
                if (txtNumeric9.Text == string.Empty)
                {
                    htData.Add("NUMERIC9", "0");
                }
                else
                {
                    htData.Add("NUMERIC9", Convert.ToDouble(txtNumeric9.Text.Trim()));
                }
                if (txtNumeric10.Text == string.Empty)
                {
                    htData.Add("NUMERIC10", "0");
                }
                else
                {
                    htData.Add("NUMERIC10", Convert.ToDouble(txtNumeric10.Text.Trim()));
                }

                // An empty box is saved as the fixed 1900 literal, which the load method turns
                // back into an empty box.
                if (dtpDate1.Text == string.Empty)
                {
                    htData.Add("DATE1", ConvertUtil.ConvertObjToDateTime("01/01/1900"));
                }
                else
                {
                    // A filled box is converted with ConvertUtil, while the audit converts the
                    // same text with Convert.ToDateTime.
                    htData.Add("DATE1", ConvertUtil.ConvertObjToDateTime(dtpDate1.Text));
                }
                if (dtpDate2.Text == string.Empty)
                {
                    htData.Add("DATE2", ConvertUtil.ConvertObjToDateTime("01/01/1900"));
                }
                else
                {
                    htData.Add("DATE2", ConvertUtil.ConvertObjToDateTime(dtpDate2.Text));
                }
                if (dtpDate3.Text == string.Empty)
                {
                    htData.Add("DATE3", ConvertUtil.ConvertObjToDateTime("01/01/1900"));
                }
                else
                {
                    htData.Add("DATE3", ConvertUtil.ConvertObjToDateTime(dtpDate3.Text));
                }
                if (dtpDate4.Text == string.Empty)
                {
                    htData.Add("DATE4", ConvertUtil.ConvertObjToDateTime("01/01/1900"));
                }
                else
                {
                    htData.Add("DATE4", ConvertUtil.ConvertObjToDateTime(dtpDate4.Text));
                }
                if (dtpDate5.Text == string.Empty)
                {
                    htData.Add("DATE5", ConvertUtil.ConvertObjToDateTime("01/01/1900"));
                }
                else
                {
                    htData.Add("DATE5", ConvertUtil.ConvertObjToDateTime(dtpDate5.Text));
                }
                if (dtpDate6.Text == string.Empty)
                {
                    htData.Add("DATE6", ConvertUtil.ConvertObjToDateTime("01/01/1900"));
                }
                else
                {
                    htData.Add("DATE6", ConvertUtil.ConvertObjToDateTime(dtpDate6.Text));
                }
                if (dtpDate7.Text == string.Empty)
                {
                    htData.Add("DATE7", ConvertUtil.ConvertObjToDateTime("01/01/1900"));
                }
                else
                {
                    htData.Add("DATE7", ConvertUtil.ConvertObjToDateTime(dtpDate7.Text));
                }
                if (dtpDate8.Text == string.Empty)
                {
                    htData.Add("DATE8", ConvertUtil.ConvertObjToDateTime("01/01/1900"));
                }
                else
                {
                    htData.Add("DATE8", ConvertUtil.ConvertObjToDateTime(dtpDate8.Text));
                }
                if (dtpDate9.Text == string.Empty)
                {
                    htData.Add("DATE9", ConvertUtil.ConvertObjToDateTime("01/01/1900"));
                }
                else
                {
                    htData.Add("DATE9", ConvertUtil.ConvertObjToDateTime(dtpDate9.Text));
                }
                if (dtpDate10.Text == string.Empty)
                {
                    htData.Add("DATE10", ConvertUtil.ConvertObjToDateTime("01/01/1900"));
                }
                else
                {
                    htData.Add("DATE10", ConvertUtil.ConvertObjToDateTime(dtpDate10.Text));
                }

                // For LastUpdateDate
                htData.Add("LASTUPDATEDATE", DateTime.Now);

                // The audit runs after htData is fully built, so a conversion failure above stops
                // the save before any audit is created.
                AuditUpdateEmpMisc3();

                if (!adtEmp.UpdateFreeFieldEmpMisc(ref DbConn, false, htData, htKey))
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    return;
                }

                OpenTableFreeFieldEmpMisc();

                GetFreeFieldEmpMiscByEmpNo(empID);

                lblFreeFieldDateNumeric.Text = "SAVE SUCCESSFUL";
                JqueryMsgBox(this.Page, true, MsgBoxMessageType.Save, "EMS-Free Fields", false);
                base.CloseDB();
            }
            catch (Exception ex)
            {
                MsgBox.ErrCatch(this.Page, ex);
                base.CloseDB();
            }

            if (this.Page.IsValid)
            {
                SetDirtyOff();
            }
        }

        /// <summary>
        /// Same flow as btnbtnSaveNumDateEmpMisc_Click for numeric values 11 to 20 and dates 11 to
        /// 20, audited by AuditUpdateEmpMisc4, with its status in lblFreeFieldDateNumeric2.
        /// </summary>
        protected void btnbtnSaveNumDateEmpMisc2_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser())
            {
                return;
            }

            base.OpenDB();

            if (sShowDropdownList == "F")
            {
                if (txtEmployeeIDSearch.Text == string.Empty)
                {
                    MsgBox.MsgPrompt(this.Page, "Employee ID cannot be blank.");
                    return;
                }
                if (txtEmployeeSearchName.Text == string.Empty)
                {
                    MsgBox.MsgPrompt(this.Page, "Employee Name cannot be blank.");
                    return;
                }
            }

            try
            {
                Dictionary<string, object> htKey = new Dictionary<string, object>();

                htKey.Add("EMP_NO", empID);

                Dictionary<string, object> htData = new Dictionary<string, object>();

                if (txtNumeric11.Text == string.Empty)
                {
                    htData.Add("NUMERIC11", "0");
                }
                else
                {
                    htData.Add("NUMERIC11", Convert.ToDouble(txtNumeric11.Text.Trim()));
                }
                if (txtNumeric12.Text == string.Empty)
                {
                    htData.Add("NUMERIC12", "0");
                }
                else
                {
                    htData.Add("NUMERIC12", Convert.ToDouble(txtNumeric12.Text.Trim()));
                }
                if (txtNumeric13.Text == string.Empty)
                {
                    htData.Add("NUMERIC13", "0");
                }
                else
                {
                    htData.Add("NUMERIC13", Convert.ToDouble(txtNumeric13.Text.Trim()));
                }
                if (txtNumeric14.Text == string.Empty)
                {
                    htData.Add("NUMERIC14", "0");
                }
                else
                {
                    htData.Add("NUMERIC14", Convert.ToDouble(txtNumeric14.Text.Trim()));
                }
                if (txtNumeric15.Text == string.Empty)
                {
                    htData.Add("NUMERIC15", "0");
                }
                else
                {
                    htData.Add("NUMERIC15", Convert.ToDouble(txtNumeric15.Text.Trim()));
                }
                if (txtNumeric16.Text == string.Empty)
                {
                    htData.Add("NUMERIC16", "0");
                }
                else
                {
                    htData.Add("NUMERIC16", Convert.ToDouble(txtNumeric16.Text.Trim()));
                }
                if (txtNumeric17.Text == string.Empty)
                {
                    htData.Add("NUMERIC17", "0");
                }
                else
                {
                    htData.Add("NUMERIC17", Convert.ToDouble(txtNumeric17.Text.Trim()));
                }
                if (txtNumeric18.Text == string.Empty)
                {
                    htData.Add("NUMERIC18", "0");
                }
                else
                {
                    htData.Add("NUMERIC18", Convert.ToDouble(txtNumeric18.Text.Trim()));
                }
                if (txtNumeric19.Text == string.Empty)
                {
                    htData.Add("NUMERIC19", "0");
                }
                else
                {
                    htData.Add("NUMERIC19", Convert.ToDouble(txtNumeric19.Text.Trim()));
                }
                if (txtNumeric20.Text == string.Empty)
                {
                    htData.Add("NUMERIC20", "0");
                }
                else
                {
                    htData.Add("NUMERIC20", Convert.ToDouble(txtNumeric20.Text.Trim()));
                }

                // Same empty-date rule as dates 1 to 10.
                if (dtpDate11.Text == string.Empty)
                {
                    htData.Add("DATE11", ConvertUtil.ConvertObjToDateTime("01/01/1900"));
                }
                else
                {
                    htData.Add("DATE11", ConvertUtil.ConvertObjToDateTime(dtpDate11.Text));
                }
                if (dtpDate12.Text == string.Empty)
                {
                    htData.Add("DATE12", ConvertUtil.ConvertObjToDateTime("01/01/1900"));
                }
                else
                {
                    htData.Add("DATE12", ConvertUtil.ConvertObjToDateTime(dtpDate12.Text));
                }
                if (dtpDate13.Text == string.Empty)
                {
                    htData.Add("DATE13", ConvertUtil.ConvertObjToDateTime("01/01/1900"));
                }
                else
                {
                    htData.Add("DATE13", ConvertUtil.ConvertObjToDateTime(dtpDate13.Text));
                }
                if (dtpDate14.Text == string.Empty)
                {
                    htData.Add("DATE14", ConvertUtil.ConvertObjToDateTime("01/01/1900"));
                }
                else
                {
                    htData.Add("DATE14", ConvertUtil.ConvertObjToDateTime(dtpDate14.Text));
                }
                if (dtpDate15.Text == string.Empty)
                {
                    htData.Add("DATE15", ConvertUtil.ConvertObjToDateTime("01/01/1900"));
                }
                else
                {
                    htData.Add("DATE15", ConvertUtil.ConvertObjToDateTime(dtpDate15.Text));
                }
                if (dtpDate16.Text == string.Empty)
                {
                    htData.Add("DATE16", ConvertUtil.ConvertObjToDateTime("01/01/1900"));
                }
                else
                {
                    htData.Add("DATE16", ConvertUtil.ConvertObjToDateTime(dtpDate16.Text));
                }
                if (dtpDate17.Text == string.Empty)
                {
                    htData.Add("DATE17", ConvertUtil.ConvertObjToDateTime("01/01/1900"));
                }
                else
                {
                    htData.Add("DATE17", ConvertUtil.ConvertObjToDateTime(dtpDate17.Text));
                }
                if (dtpDate18.Text == string.Empty)
                {
                    htData.Add("DATE18", ConvertUtil.ConvertObjToDateTime("01/01/1900"));
                }
                else
                {
                    htData.Add("DATE18", ConvertUtil.ConvertObjToDateTime(dtpDate18.Text));
                }
                if (dtpDate19.Text == string.Empty)
                {
                    htData.Add("DATE19", ConvertUtil.ConvertObjToDateTime("01/01/1900"));
                }
                else
                {
                    htData.Add("DATE19", ConvertUtil.ConvertObjToDateTime(dtpDate19.Text));
                }
                if (dtpDate20.Text == string.Empty)
                {
                    htData.Add("DATE20", ConvertUtil.ConvertObjToDateTime("01/01/1900"));
                }
                else
                {
                    htData.Add("DATE20", ConvertUtil.ConvertObjToDateTime(dtpDate20.Text));
                }

                // For LastUpdateDate
                htData.Add("LASTUPDATEDATE", DateTime.Now);

                // Audit for this half is generated before the update and uses epayrollUserID.
                AuditUpdateEmpMisc4();

                if (!adtEmp.UpdateFreeFieldEmpMisc(ref DbConn, false, htData, htKey))
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    return;
                }

                OpenTableFreeFieldEmpMisc();

                GetFreeFieldEmpMiscByEmpNo(empID);
                lblFreeFieldDateNumeric2.Text = "SAVE SUCCESSFUL";


                JqueryMsgBox(this.Page, true, MsgBoxMessageType.Save, "EMS-Free Fields", false);
                base.CloseDB();
            }
            catch (Exception ex)
            {
                MsgBox.ErrCatch(this.Page, ex);
                base.CloseDB();
            }

            if (this.Page.IsValid)
            {
                SetDirtyOff();
            }
        }

        /// <summary>
        /// Discards unsaved edits by reloading the stored values for the current employee. It then
        /// focuses the first numeric box and clears the dirty flag.
        /// </summary>
        protected void btnFreeFieldCancelNumDate_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser())
            {
                return;
            }

            base.OpenDB();

            // In text-box mode with no number from Page_Load, the last employee loaded, saved in
            // ViewState by GetFreeFieldEmpMiscByEmpNo, is used and copied back into both search
            // boxes.
            if (sShowDropdownList == "F" && string.IsNullOrEmpty(empID))
            {
                if (ViewState["vsEmpNo"] != null)
                {
                    empID = (string)ViewState["vsEmpNo"];
                }
                else
                {
                    MsgBox.ErrPrompt(this.Page, "Employee ID not found.");
                    return;
                }

                if (ViewState["vsEmpName"] != null)
                {
                    empName = ViewState["vsEmpName"].ToString();
                }
                txtEmployeeIDSearch.Text = empID;
                txtEmployeeSearchName.Text = empName;
            }
            GetFreeFieldEmpMiscByEmpNo(empID);

            ScriptManager scriptManager = (ScriptManager)Master.FindControl("ScriptManager1");
            // The master page must contain a ScriptManager with this ID, or the cast gives null
            // and SetFocus throws.
            scriptManager.SetFocus(txtNumeric1.ClientID);

            if (this.Page.IsValid)
            {
                SetDirtyOff();
            }

            base.CloseDB();
        }

        /// <summary>
        /// Cancel for the text and flag section. It uses the same employee fallback and reload as
        /// btnFreeFieldCancelNumDate_Click, with focus on the first text box.
        /// </summary>
        protected void btnCacelFreeFieldDescIndi_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser())
            {
                return;
            }

            base.OpenDB();

            if (sShowDropdownList == "F" && string.IsNullOrEmpty(empID))
            {
                if (ViewState["vsEmpNo"] != null)
                {
                    empID = (string)ViewState["vsEmpNo"];
                }
                else
                {
                    MsgBox.ErrPrompt(this.Page, "Employee ID not found.");
                    return;
                }

                if (ViewState["vsEmpName"] != null)
                {
                    empName = ViewState["vsEmpName"].ToString();
                }
                txtEmployeeIDSearch.Text = empID;
                txtEmployeeSearchName.Text = empName;
            }
            GetFreeFieldEmpMiscByEmpNo(empID);

            ScriptManager scriptManager = (ScriptManager)Master.FindControl("ScriptManager1");
            // Focus goes to the first text box, so after a cancel the user is back at the top of
            // this section.
            scriptManager.SetFocus(txtDescription1.ClientID);

            if (this.Page.IsValid)
            {
                SetDirtyOff();
            }

            base.CloseDB();
        }
        #region DataChanged & Show Prompt Msg

        /// <summary>
        /// Registers client script that sets the hidden BP_bIsDirty field to false. The base page's
        /// unsaved-changes prompt then sees no pending edits after a save or cancel.
        /// </summary>
        public void SetDirtyOff()
        {
            string sScript = "";
            // The script looks up the element by the literal ID BP_bIsDirty, so that field must
            // exist with this exact client ID.
            sScript = "var dty=document.getElementById('BP_bIsDirty');\r\n";
            sScript += "dty.value='false';isClean=false;\r\n";

            // The "setdirtyoff" key makes a second registration in the same response a no-op, so
            // calling this twice is harmless.
            ScriptManager.RegisterStartupScript(this.Page, typeof(string), "setdirtyoff", sScript, true);
        }

        #endregion

        /// <summary>
        /// Loads the employee whose number client script placed in hfGetEmpNo. In text-box mode the
        /// number must exist in the cached table. Captions, values, pay group, selection and move
        /// buttons are then refreshed.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            base.OpenDB();

            // The hidden field is trimmed, and an empty value skips all loading. Only the
            // selection sync, dirty flag and move buttons below still run.
            empID = hfGetEmpNo.Value.Trim();
            if (sShowDropdownList == "F" && !string.IsNullOrEmpty(empID))
            {
                // Relies on ViewState["dtTemp"] from the first request. Unknown numbers clear
                // ViewState["vsEmpNo"] and stop before any data is loaded.
                dtTemp = (DataTable)ViewState["dtTemp"];
                DataView dv = new DataView(dtTemp);
                dv.RowFilter = "EMP_NO='" + empID.Trim().Replace("'", "''") + "'";
                if (dv == null || dv.Count == 0)
                {
                    MsgBox.MsgPrompt(this.Page, empID + " id not found. Please type correct ID");
                    ViewState["vsEmpNo"] = null;
                    return;
                }
                // The row's SRNO becomes the current position, so Paginate and MoveButtonDisable
                // continue from this employee.
                intCurIndex = dv[0]["SRNO"].ToInt();
                empName = dv[0]["EMP_NAME"].ToString().Trim();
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
                    // Drop-down mode selects the number in both lists, which throws if the number
                    // is not in them.
                    ddlEmployeeID.SelectedValue = empID;
                    ddlEmployeeName.SelectedValue = empID;
                }

                OpenTableFreeFieldEmpMisc();
                GetFreeFieldEmpMiscByEmpNo(empID);
                getEmpPayGroup(empID);
            }

            // Lets EMSGlobal sync its selected id from whichever picker the mode uses.
            Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.GetSetSelectedID(ddlEmployeeID, txtEmployeeIDSearch, sShowDropdownList);

            SetDirtyOff();
            // Called after empID and the index are updated, so the buttons reflect the newly
            // loaded employee.
            MoveButtonDisable();

            base.CloseDB();
        }

        #region Paginate

        /// <summary>
        /// Handles first, prev, next and last, read case-insensitively from the command argument.
        /// In drop-down mode it moves the list's index; in text-box mode it moves the ViewState
        /// index into dtTemp. It then reloads captions, pay group and values, updates the buttons
        /// and remembers the employee in the session.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            base.OpenDB();

            #region Get EmpId By Dropdown
            if (sShowDropdownList != "F")
            {
                // Uses the list's live index and count, so no ViewState is needed in drop-down
                // mode.
                intCurIndex = ddlEmployeeID.SelectedIndex;
                intTotalcount = ddlEmployeeID.Items.Count;
                switch (e.CommandArgument.ToString().ToLower())
                {
                    // With 5 employees at index 2, first gives 0, next gives 3, prev gives 1 and
                    // last gives 4.
                    case ("first"):
                        ddlEmployeeID.SelectedIndex = 0;
                        intCurIndex = 0;
                        break;
                    case ("prev"):
                        if (intTotalcount > 0)
                        {
                            ddlEmployeeID.SelectedIndex = intCurIndex - 1;
                        }
                        break;
                    case ("next"):
                        // Next moves only when not already on the last item. At index 4 of 5 the
                        // condition 4 < 4 is false, so nothing changes.
                        if (intCurIndex < intTotalcount - 1)
                        {
                            ddlEmployeeID.SelectedIndex = intCurIndex + 1;
                        }
                        break;
                    case ("last"):
                        // Last selects index count minus one, for example index 4 of 5 items.
                        ddlEmployeeID.SelectedIndex = intTotalcount - 1;
                        intCurIndex = intTotalcount - 1;
                        break;

                }
                // The number list is the source, and the name list is moved to the same value.
                empID = ddlEmployeeID.SelectedValue.Trim();
                ddlEmployeeName.SelectedValue = empID;
            }
            #endregion

            #region Get EMPID By Dtemp Table
            // Text-box mode navigates the cached employee table by position instead of a list.
            if (sShowDropdownList == "F")
            {
                // Unboxing casts need the ViewState values set by empddlDatabinding, or by a later
                // lookup, on an earlier request. Missing entries make these lines throw.
                intCurIndex = (int)ViewState["intCurIndex"];
                intTotalcount = (int)ViewState["intTotalcount"];
                dtTemp = (DataTable)ViewState["dtTemp"];
                switch (e.CommandArgument.ToString().ToLower())
                {
                    case ("first"):
                        intCurIndex = 0;
                        break;
                    case ("prev"):
                        if (intTotalcount > 0)
                        {
                            intCurIndex = intCurIndex - 1;
                        }
                        break;
                    case ("next"):
                        if (intCurIndex < intTotalcount - 1)
                        {
                            intCurIndex = intCurIndex + 1;
                        }
                        break;
                    case ("last"):
                        intCurIndex = intTotalcount - 1;
                        break;
                }
                // Saved before use, so the next postback continues from the new position.
                ViewState["intCurIndex"] = intCurIndex;
                // Reads the row at the new position. For example, index 3 gives the fourth
                // employee in EMP_NO order.
                empID = dtTemp.Rows[intCurIndex]["EMP_NO"].ToString().Trim();
                txtEmployeeIDSearch.Text = empID;
                empName = dtTemp.Rows[intCurIndex]["EMP_NAME"].ToString().Trim();
                if (!string.IsNullOrEmpty(empName))
                {
                    txtEmployeeSearchName.Text = empName;
                }


            }
            #endregion
            // Captions reload first, then the pay group (reading the empID field), then the
            // values. Only after that does MoveButtonDisable read the new index.
            OpenTableFreeFieldEmpMisc();
            getEmpPayGroup(empID);
            GetFreeFieldEmpMiscByEmpNo(empID);
            MoveButtonDisable();

            base.CloseDB();

            // Set after CloseDB, so the next visit to the page opens on this employee.
            Session["empIDSelected"] = empID;
        }

        /// <summary>
        /// Enables or greys out the four move buttons from the current position and count. In
        /// text-box mode these come from ViewState; in drop-down mode from the list.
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
                    // In text-box mode with no stored index, for example when no employee row was
                    // matched, the buttons keep their current state.
                    return;
                }
            }
            else
            {
                intCurIndex = ddlEmployeeID.SelectedIndex;
                intTotalcount = ddlEmployeeID.Items.Count;
            }

            #region Move Button

            // At index 0, first and previous are disabled and switched to their greyed CSS
            // classes. Any other index enables them.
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
            // At index count minus one, next and last are disabled. With one employee, index 0
            // equals 1 minus 1, so all four buttons end up disabled.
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

            #endregion
        }

        #endregion

        /// <summary>
        /// Text-box mode load: takes the typed number, or the last loaded one when the box is
        /// empty, and checks it against the cached table. It then loads that employee, updates the
        /// index and buttons and remembers the choice in the session.
        /// </summary>
        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
            base.OpenDB();
            empID = txtEmployeeIDSearch.Text;

            // An empty search box falls back to the number GetFreeFieldEmpMiscByEmpNo saved in
            // ViewState on the previous load.
            if (string.IsNullOrEmpty(empID) && ViewState["vsEmpNo"] != null)
            {
                empID = (string)ViewState["vsEmpNo"];
            }

            if (!string.IsNullOrEmpty(empID))
            {
                dtTemp = (DataTable)ViewState["dtTemp"];
                DataView dv = new DataView(dtTemp);
                // Same quote-doubling filter as empddlDatabinding. An unknown number shows a
                // prompt, clears ViewState["vsEmpNo"] and loads nothing.
                dv.RowFilter = "EMP_NO='" + empID.Trim().Replace("'", "''") + "'";
                if (dv == null || dv.Count == 0)
                {
                    MsgBox.MsgPrompt(this.Page, empID + " id not found.   Please type correct ID");
                    ViewState["vsEmpNo"] = null;
                    return;
                }
                empName = dv[0]["EMP_NAME"].ToString().Trim();
                // SRNO from the matched row becomes the current position, so the move buttons and
                // Paginate continue from this employee.
                intCurIndex = dv[0]["SRNO"].ToInt();
                ViewState["intCurIndex"] = intCurIndex;

                OpenTableFreeFieldEmpMisc();
                GetFreeFieldEmpMiscByEmpNo(empID);
                getEmpPayGroup(empID);
                SetDirtyOff();
                MoveButtonDisable();

                Session["empIDSelected"] = empID;
            }

            // Writes back the number actually used, so after falling back to ViewState the search
            // box shows it again.
            if (!string.IsNullOrEmpty(empID))
            {
                txtEmployeeIDSearch.Text = empID;
            }
            if (!string.IsNullOrEmpty(empName))
            {
                txtEmployeeSearchName.Text = empName;
            }
            base.CloseDB();
        }



    }
}
