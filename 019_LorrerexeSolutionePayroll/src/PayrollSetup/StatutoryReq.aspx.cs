/*
 * Loads, shows and saves one employee's statutory details: levy class, NRIC or FIN, work pass
 * numbers and dates, fund codes, tax number, festival advance, IR21 flag and employer CPF
 * reference. The page runs in one of two modes, chosen by the token's ShowDropdownList value. "F"
 * uses ID and name text boxes backed by an employee table kept in ViewState, and any other value
 * uses the two employee dropdowns. The handlers that switch employee (the dropdowns, the hidden
 * search button, typed ID loading and first/previous/next/last) call GetAllStatuaryReq to refill
 * the form, then NRIC_FIN and toggleNricFin to pick the visible ID box, and getEmpPayGroup for the
 * pay group label. Saving passes through a levy-change confirmation and optional FIN check-letter
 * validation into SAVE, which writes three tables and an audit in one transaction and then reloads
 * the record. The selected employee and pay group are carried between requests in Session and
 * ViewState.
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
using System.Xml.Linq;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Class;           // for Extensions
using Lorrerex.PayrollCore.BusinessLogic; // for AUDIT
using Lorrerex.PayrollCore.Lib;           // for Library

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    /// <summary>
    /// A new instance serves each request, so the fields below are rebuilt from the session tokens
    /// in Page_Load before any event handler reads them.
    /// </summary>
    public class StatutoryReq : EPayrollBasePage
    {
        #region Variables
        /// <summary>
        /// Login year as a number; dropDownDataBinding uses it to pick the levy classes and working
        /// codes listed for that year.
        /// </summary>
        private int year;
        private string sYear;
        /// <summary>
        /// The employee that every load, save and audit acts on. Page_Load sets it from the
        /// controls or the session, and each employee-switch handler overwrites it before reloading
        /// the form.
        /// </summary>
        private string empID;
        private string empName;
        /// <summary>
        /// Upper-cased, trimmed content of the FIN box, set by GenerateFinLastDigit just before
        /// ValidFIN checks it.
        /// </summary>
        private string fin;
        /// <summary>
        /// XQuery comes from the ePayroll token on every request, while UQuery is built only on the
        /// first load. Both are passed to the employee list fillers and copied into hidden fields
        /// for the browser.
        /// </summary>
        private string XQuery;
        private string UQuery;
        private string userID;
        private string epayrollUserID;
        /// <summary>
        /// Cycle and period come from the login token and are stamped on every audit entry; sPeriod
        /// also feeds the PR class calculation.
        /// </summary>
        private string sCycle;
        private string sPeriod;
        /// <summary>
        /// Pay group shown in lblEmpPayGroup, taken from Session["paygroup"] or looked up by
        /// getEmpPayGroup.
        /// </summary>
        private string sPaygroup = string.Empty;
        /// <summary>
        /// "F" selects text-box mode. Any other value, including this empty default when no
        /// ePayroll token exists, selects dropdown mode.
        /// </summary>
        private string sShowDropdownList = "";
        AUDIT auditmain;
        /// <summary>
        /// First and last day of the login year; they bound the employee lists and are sent to the
        /// browser in MM-dd-yyyy form.
        /// </summary>
        private DateTime FromDate;
        private DateTime ToDate;
        private EmployeeAdapter adtEmp = new EmployeeAdapter();
        private EMSGlobal adtEmsGlobal = new EMSGlobal();
        private SetupAdapter adtSetup = new SetupAdapter();
        private DataTable dtUserAccess;
        /// <summary>
        /// In text-box mode this holds the active employee table sorted by EMP_NO. It is stored in
        /// ViewState["dtTemp"] on the first load and read back from there by the navigation and
        /// lookup handlers.
        /// </summary>
        private DataTable dtTemp;
        /// <summary>
        /// Zero-based position of the current employee and the list size, used by Paginate and
        /// MoveButtonDisable. In text-box mode both are carried in ViewState between requests.
        /// </summary>
        private int intCurIndex;
        private int intTotalcount;
        private string sMonth;
        #endregion

        #region Controls
        protected UpdatePanel UpdatePanelPayGroup;
        protected HiddenField hfIcNumber;
        protected HiddenField hfIsShowDropdown;
        protected HiddenField hfXQUERY;
        protected HiddenField hfUQuery;
        protected HiddenField hfStartDate;
        protected HiddenField hfEndDate;
        protected HiddenField hfLoginYear;
        protected HtmlInputHidden hidCPFLevy;
        protected Button btnEmploeeLoadData;
        protected HiddenField hfEmpName;
        protected AjaxControlToolkit.ModalPopupExtender mpePromt;
        protected Panel pnlPromt;
        protected Label Label3;
        protected Label lblPrompt;
        protected Button btnPromtYes;
        protected Button btnPromtNo;
        protected Button btnFakePrompt;
        protected Label lblHeaderEmpId;
        protected DropDownList ddlEmployeeID;
        protected TextBox txtEmployeeIDSearch;
        protected HtmlInputButton btnEmployeeSearch;
        protected Label lblHeaderName;
        protected DropDownList ddlEmployeeName;
        protected TextBox txtEmployeeSearchName;
        protected Label lbHeaderPayGroup;
        protected Label lblEmpPayGroup;
        protected ValidationSummary ValidationSummary2;
        protected Label lblMessageSaturaryReq;
        protected Label lblErrorMsg;
        protected TextBox txtNationality;
        protected TextBox txtRace;
        protected Label lblNRIC;
        protected Label lblFinNo;
        protected TextBox txtSRNRIC;
        protected TextBox txtFinNo;
        protected TextBox txtReligion;
        protected DropDownList ddlSRCpfLevy;
        protected RequiredFieldValidator RequiredFieldValidator6;
        protected DropDownList ddlSRFund1;
        protected Button btnBrowseFund1;
        protected TextBox txtSRWorkPermitEpNo;
        protected DropDownList ddlSRFund2;
        protected Button btnBrowseFund2;
        protected DropDownList ddlSRWPEPHolder;
        protected Button btnBrowseEPHolder;
        protected DropDownList ddlSRFestivalAdvanced;
        protected Button btnBrowseFesAdv;
        protected DropDownList ddlSREPCategory;
        protected TextBox dtpSRPRApprovedDate;
        protected Button btnPRApprovedDate;
        protected Label Label5;
        protected AjaxControlToolkit.CalendarExtender prApprovedDate;
        protected RegularExpressionValidator revPRApproveDate;
        protected HtmlGenericControl spanPrstatus;
        protected Label lblPRStatus;
        protected TextBox dtpSRIssueDate;
        protected Button btnIssueDate;
        protected Label Label1;
        protected AjaxControlToolkit.CalendarExtender ceIssueDate;
        protected RegularExpressionValidator revIssueDate;
        protected TextBox dtpSRFWLtoPRdate;
        protected Button btnFwlToPRDate;
        protected Label Label4;
        protected AjaxControlToolkit.CalendarExtender fwltoPRdate;
        protected RegularExpressionValidator revFWLtoPR;
        protected TextBox dtpSREffectiveDate;
        protected Button btnEffective;
        protected Label Label6;
        protected AjaxControlToolkit.CalendarExtender ceEffectiveDate;
        protected RegularExpressionValidator revEffDate;
        protected TextBox dtpSRFWLtoEPDate;
        protected Button btnFWLtoEPDate;
        protected Label Label7;
        protected AjaxControlToolkit.CalendarExtender FwltoEpDate;
        protected RegularExpressionValidator revFWLtoEP;
        protected DropDownList ddlSRValidYears;
        protected TextBox txtSRIncomeTaxFinNo;
        protected TextBox dtpSRExpiryDate;
        protected Button btnExpiryDate;
        protected Label Label8;
        protected AjaxControlToolkit.CalendarExtender ceExpiryDate;
        protected RegularExpressionValidator revExpiryDate;
        protected TextBox txtFundAccNo;
        protected TextBox dtpSRCancelDate;
        protected Button btnCancellationDate;
        protected Label Label9;
        protected AjaxControlToolkit.CalendarExtender ceCancellationDate;
        protected RegularExpressionValidator revCancelDate;
        protected DropDownList ddlEmployerCPFAc;
        protected Label employercpf_company;
        protected TextBox txtEmployerCPFAc;
        protected DropDownList ddlSRWpRenewal;
        protected TextBox txtSRWorkingCodeSalaryMonth;
        protected DropDownList ddlSRWorkingCode;
        protected DropDownList ddlSRIR21Indicator;
        protected Button btnSRSave;
        protected Button btnCancel;
        protected HiddenField hfNationality;
        protected HiddenField hfRace;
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
        protected AjaxControlToolkit.ModalPopupExtender mepFwl;
        protected Panel plnAllowDeduct;
        protected Label Label2;
        protected Button Button4;
        protected HiddenField fakeID;
        #endregion

        #region Page Handlers
        /// <summary>
        /// Order matters here: tokens are read first, then the lists are bound and the record is
        /// loaded on the first request. After that, ID box visibility, pay group, the session
        /// selection, the navigation buttons and access rights are applied on every request, and
        /// event handlers run afterwards.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            ((HtmlAnchor)this.Master.FindControl("node_3005020_300011")).Attributes.Add("class", "pressed");
            // Either token may be missing from the session; each use below is guarded, and the
            // dependent fields keep their defaults when it is.
            LoginToken loginToken = this.Session["LoginToken"] as LoginToken;
            EPayrollToken ePayrollToken = this.Session["EPayrollToken"] as EPayrollToken;

            if (!Page.IsPostBack)
            {
                this.CheckForDataChanges = true;
                this.BypassPromptIds = new string[] { "btnSRSave", "btnCancel" };
                this.PageTitle = "PayItem - StatutoryRequirement BasePage Features";
            }

            if (loginToken != null)
            {
                year = ConvertUtil.ConvertObjToInt(loginToken.Year);
                sYear = loginToken.Year;
                userID = loginToken.EmpNo;
                sCycle = loginToken.Cycle;
                sPeriod = loginToken.Period;
                sMonth = loginToken.Month;

                // The year string is parsed as day/month/year, so the current culture must read
                // the day first for "31/12/" to give the last day of the year.
                FromDate = Convert.ToDateTime("01/01/" + sYear);
                ToDate = Convert.ToDateTime("31/12/" + sYear);
            }
            // Hides both NRIC and FIN boxes at the start of every request, so the later
            // toggleNricFin, which only ever turns boxes on, leaves exactly one of them visible.
            NRIC_FIN();

            if (ePayrollToken != null)
            {
                XQuery = ePayrollToken.XQuery;

                epayrollUserID = ePayrollToken.SUserId;
                // With no separate ePayroll user id in the token, the login employee number is
                // used instead.
                if (string.IsNullOrEmpty(epayrollUserID))
                {
                    epayrollUserID = userID;
                }

                this.sShowDropdownList = ePayrollToken.ShowDropdownList;
                // The mode flag is also written to a hidden field so the browser side sees the
                // same mode as the server.
                hfIsShowDropdown.Value = sShowDropdownList;
            }

            if (!Page.IsPostBack)
            {
                // The connection opened here stays open through list binding, record load, the
                // VIEW audit and the pay group lookup, and is closed once the per-request work is
                // done.
                base.OpenDB();
                UQuery = adtEmsGlobal.EmsGlobalQuery();
                empddlDatabinding();
                // When the filters leave no employees, the remembered selection is dropped so a
                // later visit does not try to select an employee that is no longer listed.
                if (ddlEmployeeID.Items.Count == 0)
                {
                    this.Session["empIDSelected"] = null;
                }

                this.EmployerCPFDataBind();
            }

            if (sShowDropdownList != "F")
            {
                // In dropdown mode the name list's value replaces the ID list's value. Both lists
                // carry the employee number as value, as the code that sets both to the same empID
                // shows.
                empID = this.ddlEmployeeID.SelectedValue;
                empName = this.ddlEmployeeName.SelectedValue;
                empID = empName;
            }
            else
            {
                // In text-box mode the employee comes from whatever is typed in the ID search box.
                empID = this.txtEmployeeIDSearch.Text;
            }

            if (!this.Page.IsPostBack)
            {
                // The first load prefers the employee remembered in Session from an earlier visit
                // and selects it in both lists. Otherwise it takes the current list selection.
                if (this.Session["empIDSelected"] != null)
                {
                    empID = (string)this.Session["empIDSelected"];
                    this.ddlEmployeeID.SelectedValue = empID;
                    this.ddlEmployeeName.SelectedValue = empID;
                }
                else
                {
                    empID = this.ddlEmployeeID.SelectedValue;
                    empID = this.ddlEmployeeName.SelectedValue;
                }
                dropDownDataBinding();
                GetAllStatuaryReq(empID, false);
                // Each first load of a record writes a VIEW audit entry for the selected employee,
                // using the connection opened above.
                this.auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
                this.auditmain.Generate(
                    "EMPLOYEE",
                    "PAYITEM-STATUTORY REQUIREMENT",
                    "",
                    "",
                    userID,
                    DateTime.Now,
                    empID,
                    "VIEW",
                    "PAYITEM-STATUTORY REQUIREMENT",
                    "", // Remarks
                    sPeriod,
                    sCycle);

                // Disable the Valid years dropdownlist if the issue date is empty
                if (dtpSRIssueDate.Text == string.Empty)
                {
                    ddlSRValidYears.Enabled = false;
                }
                else
                {
                    ddlSRValidYears.Enabled = true;
                }
            }
            // Runs on postbacks too, after NRIC_FIN, so the correct ID box is shown for the levy
            // and NRIC currently in the controls.
            toggleNricFin();

            // After getEmpPayGroup has stored a pay group in Session, later requests reuse that
            // value until a handler looks it up again for another employee.
            if (Session["paygroup"] != null)
            {
                sPaygroup = Session["paygroup"].ToString();
                lblEmpPayGroup.Text = sPaygroup;
            }
            else
            {
                getEmpPayGroup(empID);
            }

            // The selection is remembered for the next visit. Text-box mode falls back from the
            // typed ID to the last loaded ViewState id, and then to the (hidden) ID list.
            if (sShowDropdownList != "F")
            {
                this.Session["empIDSelected"] = this.ddlEmployeeID.SelectedValue;
            }
            else if (!string.IsNullOrEmpty(this.txtEmployeeIDSearch.Text))
            {
                this.Session["empIDSelected"] = this.txtEmployeeIDSearch.Text;
            }
            else if (this.ViewState["vsEmpNo"] != null)
            {
                this.Session["empIDSelected"] = this.ViewState["vsEmpNo"].ToString();
            }
            else
            {
                this.Session["empIDSelected"] = this.ddlEmployeeID.SelectedValue;
            }

            lblMessageSaturaryReq.Text = string.Empty;
            lblErrorMsg.Text = string.Empty;
            MoveButtonDisable();

            // The employee count is stored in Session. Text-box mode counts dtTemp rows when the
            // table has been loaded in this request and stores 0 otherwise; dropdown mode stores
            // the item count as a string.
            if (sShowDropdownList == "F")
            {
                if (dtTemp != null)
                {
                    this.Session["totalEmp"] = dtTemp.Rows.Count;
                }
                else
                {
                    this.Session["totalEmp"] = 0;
                }
            }
            else
            {
                this.Session["totalEmp"] = ddlEmployeeID.Items.Count.ToString();
            }

            // Closes the connection opened for the first load; the handlers that run later open
            // their own.
            base.CloseDB();
            this.SetDirtyOff();
            this.UserAccess();

            if (sShowDropdownList == "F")
            {
                txtEmployeeIDSearch.Enabled = true;
                txtEmployeeSearchName.Enabled = true;
            }

            // These hidden fields hand the filters, the year range and the login year to the
            // browser, where they can be passed back to the GetEmployeeSearchID web method.
            hfXQUERY.Value = XQuery;
            hfUQuery.Value = UQuery;
            hfStartDate.Value = FromDate.ToString("MM-dd-yyyy");
            hfEndDate.Value = ToDate.ToString("MM-dd-yyyy");
            hfLoginYear.Value = sYear;

            if (!Page.IsPostBack)
            {
                base.OpenDB();
                // On the first load the employee binding call is repeated with the final empID. A
                // failure shows the connection's error text.
                if (!adtEmsGlobal.SetBgColorEmployeeDatabind(ref DbConn, false, empID, ddlEmployeeID, ddlEmployeeName, sMonth, sYear, sShowDropdownList, txtEmployeeIDSearch, txtEmployeeSearchName))
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                    base.CloseDB();
                }
                base.CloseDB();
            }
        }
        #endregion

        /// <summary>
        /// Closes any connection a handler opened and left open by returning early, for example
        /// when btnSRSave shows the confirmation popup or a SAVE step fails.
        /// </summary>
        protected void Page_Unload(object sender, EventArgs e)
        {
            base.CloseDB();
        }

        /// <summary>
        /// Returns false with a warning when the session marks a restricted user ("Y") and that
        /// user's profile employee number matches the employee on screen, ignoring case and
        /// surrounding spaces. For example, restricted user E001 viewing "e001 " is refused. Every
        /// editing handler stops when this returns false.
        /// </summary>
        protected bool RestrictedUser()
        {
            if (EPayrollSession.sIsResUser == "Y")
            {
                if (EPayrollSession.ProfileEmpNo.ToString().Trim().ToUpper() == empID.ToString().Trim().ToUpper())
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Modify Record is denied by access control.");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Applies the rights row for node 300011 from the token's access table. ALLOW_EDIT "T"
        /// with ALLOW_ADD "F" shows save and cancel, and ALLOW_EDIT other than "T" hides them.
        /// ALLOW_EDIT "T" with any other ALLOW_ADD value leaves them as they were.
        /// </summary>
        private void UserAccess()
        {
            if ((EPayrollToken)Session["EPayrollToken"] != null)
            {
                this.dtUserAccess = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dv = new DataView(this.dtUserAccess);
                dv.RowFilter = "NODE_ID = '300011'";
                if (dv != null && dv.Count > 0)
                {
                    if (dv[0]["ALLOW_EDIT"].ToString() == "T")
                    {
                        if (dv[0]["ALLOW_ADD"].ToString() == "F")
                        {
                            this.btnSRSave.Visible = true;
                            this.btnCancel.Visible = true;
                        }
                    }
                    else
                    {
                        this.btnSRSave.Visible = false;
                        this.btnCancel.Visible = false;
                    }
                }
            }
        }

        #region "WebMethods"
        /// <summary>
        /// The xQuery and uQuery arguments sent by the browser are not used. The date range and
        /// year pass through unchanged, and with no token in the session the XQuery handed on is
        /// null.
        /// </summary>
        [System.Web.Services.WebMethod, System.Web.Script.Services.ScriptMethod]
        public static string GetEmployeeSearchID(string xQuery, string uQuery, string startdate, string enddate, string loginyear)
        {
            // The access filters are taken from the server-side session, not from the request.
            EPayrollToken ePayrollToken = HttpContext.Current.Session["EPayrollToken"] as EPayrollToken;
            string sessionXQuery = ePayrollToken != null ? ePayrollToken.XQuery : null;
            string sessionUQuery = new EMSGlobal().EmsGlobalQuery();
            return EMSGlobal.GetEmployeeSearchID(sessionXQuery, sessionUQuery, startdate, enddate, loginyear);
        }
        #endregion

        #region Handler Methods
        /// <summary>
        /// Maps a levy code to the class shown as PR status. CLASS1, NONE and any unlisted code
        /// come back unchanged. PR is split by the value Library.CalcAge returns for the approval
        /// date and period: 0.8 gives PR1, 1.5 gives PR2 and 2.3 gives PR3, with exactly 1.0 still
        /// PR1 and exactly 2.0 still PR2.
        /// </summary>
        protected string GetClassType(string FUND_LEVY, DateTime PR_APPROVE_DATE, string PERIOD)
        {
            string sclass = "";
            double age;
            Library UObj = new Library();

            if (FUND_LEVY == "CLASS1")
                sclass = "CLASS1";
            else if (FUND_LEVY == "PR")
            {
                age = UObj.CalcAge(PR_APPROVE_DATE, PERIOD);

                if (age <= 1.0)
                    sclass = "PR1";
                else if (age > 1.0 && age <= 2.0)
                    sclass = "PR2";
                else
                    sclass = "PR3";

            }
            else if (FUND_LEVY == "NONE")
                sclass = "NONE";
            else
                sclass = FUND_LEVY;

            UObj = null;
            return sclass;
        }
        #endregion

        #region Audit Function
        /// <summary>
        /// Add audit for edit.
        /// </summary>
        private void AuditUpdateStatutoryRequirement()
        {
            // Builds one audit batch from the current control values and records it with Generate.
            // It reads DbConn.dbTrans, so SAVE calls it after TransBegin, which puts the audit
            // inside the same transaction as the updates.
            this.auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);

            // Prevent singaporean income tax no. from changing
            if (hfNationality.Value != "SING")
            {
                this.auditmain.Add("EMPLOYEE", "INCOME_TAX_AC_NO", "STRING", "EMP_NO", empID, "STRING", this.txtSRIncomeTaxFinNo.Text.Trim());
                this.auditmain.Add("EMPLOYEE", "NEW_IC", "STRING", "EMP_NO", empID, "STRING", this.txtFinNo.Text.Trim());
            }

            // Each Add names the table, the column, the key column EMP_NO with empID, and the new
            // value taken from the form.
            this.auditmain.Add("EMPLOYEE", "FUND_LEVY", "STRING", "EMP_NO", empID, "STRING", this.ddlSRCpfLevy.SelectedValue);
            this.auditmain.Add("EMPLOYEE", "EMP_PASS_AC_NO", "STRING", "EMP_NO", empID, "STRING", this.txtSRWorkPermitEpNo.Text);
            this.auditmain.Add("EMPLOYEE", "WP_TYPE", "STRING", "EMP_NO", empID, "STRING", this.ddlSRWPEPHolder.SelectedValue);
            this.auditmain.Add("EMPLOYEE", "EP_TYPE", "STRING", "EMP_NO", empID, "STRING", this.ddlSREPCategory.SelectedValue);

            // A filled date box is parsed with Convert.ToDateTime under the current culture and
            // audited in DateTime.ToString form; an empty box is audited as an empty string.
            if (this.dtpSRIssueDate.Text != string.Empty)
                this.auditmain.Add("EMPLOYEE", "NTL_DATE", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime(this.dtpSRIssueDate.Text).ToString());
            else
                this.auditmain.Add("EMPLOYEE", "NTL_DATE", "STRING", "EMP_NO", empID, "STRING", "");

            if (this.dtpSREffectiveDate.Text != string.Empty)
                this.auditmain.Add("EMPLOYEE", "EMP_PASS_ISSUE_DATE", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime(this.dtpSREffectiveDate.Text).ToString());
            else
                this.auditmain.Add("EMPLOYEE", "EMP_PASS_ISSUE_DATE", "STRING", "EMP_NO", empID, "STRING", "");

            if (this.dtpSRExpiryDate.Text != string.Empty)
                this.auditmain.Add("EMPLOYEE", "EMP_PASS_EXPIRY", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime(this.dtpSRExpiryDate.Text).ToString());
            else
                this.auditmain.Add("EMPLOYEE", "EMP_PASS_EXPIRY", "STRING", "EMP_NO", empID, "STRING", "");

            if (this.dtpSRCancelDate.Text != string.Empty)
                this.auditmain.Add("EMPLOYEE", "EMP_PASS_CANCEL", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime(this.dtpSRCancelDate.Text).ToString());
            else
                this.auditmain.Add("EMPLOYEE", "EMP_PASS_CANCEL", "STRING", "EMP_NO", empID, "STRING", "");

            if (this.dtpSRPRApprovedDate.Text != string.Empty)
                this.auditmain.Add("EMPLOYEE", "PR_APPROVE_DATE", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime(this.dtpSRPRApprovedDate.Text).ToString());
            else
                this.auditmain.Add("EMPLOYEE", "PR_APPROVE_DATE", "STRING", "EMP_NO", empID, "STRING", "");

            if (this.dtpSRFWLtoPRdate.Text != string.Empty)
                this.auditmain.Add("EMPLOYEE", "FWL_TO_PR_DATE", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime(this.dtpSRFWLtoPRdate.Text).ToString());
            else
                this.auditmain.Add("EMPLOYEE", "FWL_TO_PR_DATE", "STRING", "EMP_NO", empID, "STRING", "");

            if (this.dtpSRFWLtoEPDate.Text != string.Empty)
                this.auditmain.Add("EMPLOYEE", "FWL_TO_EP_DATE", "STRING", "EMP_NO", empID, "STRING", Convert.ToDateTime(this.dtpSRFWLtoEPDate.Text).ToString());
            else
                this.auditmain.Add("EMPLOYEE", "FWL_TO_EP_DATE", "STRING", "EMP_NO", empID, "STRING", "");
            // Valid years, renewal, both fund codes, fund account, working code and salary month
            // are audited exactly as the controls hold them, untrimmed except for the fund
            // account.
            this.auditmain.Add("EMPLOYEE", "WORKPERMIT_DURATION", "STRING", "EMP_NO", empID, "STRING", ddlSRValidYears.SelectedValue);
            this.auditmain.Add("EMPLOYEE", "RENEWAL", "STRING", "EMP_NO", empID, "STRING", ddlSRWpRenewal.SelectedValue);
            this.auditmain.Add("EMPLOYEE", "RFUND_CODE1", "STRING", "EMP_NO", empID, "STRING", ddlSRFund1.SelectedValue);
            this.auditmain.Add("EMPLOYEE", "RFUND_CODE2", "STRING", "EMP_NO", empID, "STRING", ddlSRFund2.SelectedValue);
            this.auditmain.Add("EMPLOYEE", "FUND_AC_NO", "STRING", "EMP_NO", empID, "STRING", this.txtFundAccNo.Text.Trim());
            this.auditmain.Add("EMPLOYEE", "IS_CP22A_OLD", "STRING", "EMP_NO", empID, "STRING", ddlSRWorkingCode.SelectedValue);
            this.auditmain.Add("EMPLOYEE", "FUND_INITIAL", "STRING", "EMP_NO", empID, "STRING", this.txtSRWorkingCodeSalaryMonth.Text);

            // A festival advance entry is added only when "N" is selected. The audit records "N",
            // while SAVE writes "F" to the column for that choice.
            if (this.ddlSRFestivalAdvanced.SelectedValue == "N")
            {
                this.auditmain.Add("EMPLOYMT", "FESTIVAL_ADVANCE", "STRING", "EMP_NO", empID, "STRING", "N");
            }
            // The IR21 indicator goes to the EMPMISC table, matching the separate EMPMISC update
            // in SAVE.
            this.auditmain.Add("EMPMISC", "IR21", "STRING", "EMP_NO", empID, "STRING", ddlSRIR21Indicator.SelectedValue);

            // get audit id for edit mode
            this.auditmain.Generate(
                userID,
                DateTime.Now,
                empID,
                sPeriod,
                sCycle,
                ""); // Remarks

            this.auditmain = null;
        }
        #endregion

        #region DataBinding

        /// <summary>
        /// Binds the employee selector for the current mode. Text-box mode loads the active
        /// employees into dtTemp and fills the search boxes and ViewState. Dropdown mode fills both
        /// lists and keeps Session["empID"] pointing at a listed employee.
        /// </summary>
        private void empddlDatabinding()
        {
            if (sShowDropdownList == "F")
            {
                ddlEmployeeID.Visible = false;
                ddlEmployeeName.Visible = false;
                Lorrerex.WebUtil.WebControl objWeb = new Lorrerex.WebUtil.WebControl();
                // GetActiveEmployee is expected to leave its result in DbConn.dbDataSet as the
                // table named "dtTemp", which is read right after.
                objWeb.GetActiveEmployee("EMP_NO", "EMP_NAME", XQuery, UQuery, this.DbConn, FromDate, ToDate, true, sYear);

                if (this.DbConn != null && this.DbConn.dbDataSet.Tables["dtTemp"] != null)
                {
                    dtTemp = this.DbConn.dbDataSet.Tables["dtTemp"];
                    DataView dv = new DataView(dtTemp);
                    // Sorting by EMP_NO fixes the row order that Paginate later walks by index.
                    dv.Sort = "EMP_NO";
                    dtTemp = dv.ToTable();
                }

                if (dtTemp.Rows.Count > 0)
                {
                    // A remembered session employee wins over the first row, so returning to the
                    // page keeps the previous employee.
                    if (this.Session["empIDSelected"] != null)
                    {
                        empID = (string)this.Session["empIDSelected"];
                    }
                    else
                    {
                        empID = dtTemp.Rows[0]["EMP_NO"].ToString().Trim();
                    }
                    // The single employee is also added to both hidden dropdowns, so the
                    // first-load code in Page_Load that sets SelectedValue on them finds a
                    // matching item.
                    ddlEmployeeID.Items.Add(empID);
                    ddlEmployeeName.Items.Add(empID);
                    txtEmployeeIDSearch.Text = empID;

                    // The table is kept in ViewState because Paginate, btnHidden_Click and
                    // btnEmploeeLoadData_Click need it on later postbacks, when this method does
                    // not run.
                    this.ViewState["dtTemp"] = dtTemp;

                    DataView dv0 = new DataView(dtTemp);
                    // Quotes in the id are doubled so the value stays a single string literal
                    // inside the DataView filter expression; O'Neil becomes O''Neil.
                    dv0.RowFilter = "EMP_NO='" + empID.Trim().Replace("'", "''") + "'";
                    // If the chosen employee is not in the table, the method returns without
                    // storing an index. MoveButtonDisable then finds no ViewState index and leaves
                    // the navigation buttons as they are.
                    if (dv0 == null || dv0.Count == 0)
                    {
                        return;
                    }

                    // SRNO is stored as the current index, and Paginate uses that index directly
                    // as a row position in the sorted table. SRNO must therefore equal the row's
                    // zero-based position for navigation to continue from the right employee.
                    intCurIndex = dv0[0]["SRNO"].ToInt();
                    empName = dv0[0]["EMP_NAME"].ToString().Trim();
                    if (!string.IsNullOrEmpty(empName))
                    {
                        txtEmployeeSearchName.Text = empName;
                    }

                    this.ViewState["intCurIndex"] = intCurIndex;
                    intTotalcount = dtTemp.Rows.Count;
                    this.ViewState["intTotalcount"] = intTotalcount;
                }
                return;
            }
            else
            {
                txtEmployeeIDSearch.Visible = false;
                txtEmployeeSearchName.Visible = false;

                // Both lists are filled from the same filters and year range, so their items line
                // up employee for employee.
                Lorrerex.WebUtil.WebControl.FillDropDownList("EMP_NO", "EMP_NO", XQuery, UQuery, this.DbConn, this.ddlEmployeeID, FromDate, ToDate, true, sYear);
                Lorrerex.WebUtil.WebControl.FillDropDownList("EMP_NO", "EMP_NAME", XQuery, UQuery, this.DbConn, this.ddlEmployeeName, FromDate, ToDate, false, sYear);

                if (ddlEmployeeID != null && ddlEmployeeID.Items.Count > 0)
                {
                    // An existing Session["empID"] is kept only while it still matches an item's
                    // text in the ID list. If it is missing or no longer listed, it is replaced by
                    // the current selection, and with an empty list it is cleared.
                    if (this.Session["empID"] == null)
                    {
                        this.Session["empID"] = ddlEmployeeID.SelectedValue;
                    }
                }
                else
                {
                    this.Session["empID"] = null;
                }

                if (this.Session["empID"] != null)
                {
                    bool found = false;
                    for (int i = 0; i < ddlEmployeeID.Items.Count; i++)
                    {
                        if (ddlEmployeeID.Items[i].ToString().Trim() == (this.Session["empID"].ToString().Trim()))
                        {
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                    {
                        this.Session["empID"] = this.ddlEmployeeID.SelectedValue;
                    }
                }
                else
                {
                    this.Session["empID"] = this.ddlEmployeeID.SelectedValue;
                }
            }
        }

        /// <summary>
        /// 3a) Function to databind user controls that are dropdownlist.
        /// </summary>
        private void dropDownDataBinding()
        {
            // Code lists come from the shared code table by category, limited to active rows. The
            // levy classes come from FW_LEVY for the login year, and working codes from YRCODE for
            // the same year.
            Lorrerex.WebUtil.WebControl.FillDropDownList(this.DbConn, this.ddlSRWPEPHolder, "Code", "Code", "Desc", "Category", "HOL", "IsActive", "1", true);
            Lorrerex.WebUtil.WebControl.FillDropDownList(this.DbConn, this.ddlSREPCategory, "Code", "Code", "Desc", "Category", "EPC", "IsActive", "1", true);
            Lorrerex.WebUtil.WebControl.FillDropDownList(this.DbConn, this.ddlSRFund1, "Code", "Code", "Desc", "Category", "FND", "IsActive", "1", true);
            Lorrerex.WebUtil.WebControl.FillDropDownList(this.DbConn, this.ddlSRFund2, "Code", "Code", "Desc", "Category", "FND", "IsActive", "1", true);
            Lorrerex.WebUtil.WebControl.FillDropDownList(this.DbConn, this.ddlSRFestivalAdvanced, "Code", "Code", "Desc", "Category", "FEA", "IsActive", "1", true);
            Lorrerex.WebUtil.WebControl.FillDropDownList(this.DbConn, this.ddlSRCpfLevy, "FW_LEVY", "CLASS", "DESCRIPTION", "YEAR", year.ToString(), null, null, true);
            Lorrerex.WebUtil.WebControl.FillDropDownList(this.DbConn, this.ddlSRWorkingCode, "YRCODE", "CODE", "CODE", "YRCODE", year.ToString(), null, null);

            // A blank item is placed first in each list so a record with a blank or unknown code
            // can be shown with "", which GetAllStatuaryReq selects when the stored value is not
            // listed.
            this.ddlSRWPEPHolder.Items.Insert(0, new ListItem("", ""));
            this.ddlSREPCategory.Items.Insert(0, new ListItem("", ""));
            this.ddlSRFund1.Items.Insert(0, new ListItem("", ""));
            this.ddlSRFund2.Items.Insert(0, new ListItem("", ""));
            this.ddlSRFestivalAdvanced.Items.Insert(0, new ListItem("", ""));
            this.ddlSRCpfLevy.Items.Insert(0, new ListItem("", ""));
            this.ddlSRWorkingCode.Items.Insert(0, new ListItem("", ""));
            this.ddlSRValidYears.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Fills the employer CPF account list for the session's country and puts a blank item
        /// first. On failure it shows the connection error and leaves the list unbound.
        /// </summary>
        private void EmployerCPFDataBind()
        {
            CompanyAdapter objAdapter = new CompanyAdapter();
            DataTable dt = new DataTable();

            if (!objAdapter.LoadEmployerCPFAccountNo(ref DbConn, ref dt, EPayrollSession.Country))
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                return;
            }
            else
            {
                this.ddlEmployerCPFAc.DataSource = dt;
                this.ddlEmployerCPFAc.DataBind();
                this.ddlEmployerCPFAc.Items.Insert(0, new ListItem("", ""));
            }
        }
        #endregion

        #region Button Event Handlers
        /// <summary>
        /// To get Paygroup for employee.
        /// </summary>
        /// <param name="empid"></param>
        private void getEmpPayGroup(string empid)
        {
            // Reads the employee from the empID field, so callers set that field before calling.
            // The binding refresh runs first, then the pay group lookup; a successful lookup
            // updates the label and Session["paygroup"], which Page_Load reuses on later requests.
            if (!(adtEmsGlobal.SetBgColorEmployeeDatabind(ref DbConn, false, empID, ddlEmployeeID, ddlEmployeeName, sMonth, sYear, sShowDropdownList, txtEmployeeIDSearch, txtEmployeeSearchName)))
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                base.CloseDB();
            }

            if (!adtEmp.getEmployeePayGroup(ref DbConn, empID, ref sPaygroup))
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                base.CloseDB();
                return;
            }
            else
            {
                lblEmpPayGroup.Text = sPaygroup;
                this.Session["paygroup"] = sPaygroup;
            }
        }

        /// <summary>
        /// Switching by ID keeps the name list on the same employee, reloads the record, resets and
        /// re-chooses the ID box, refreshes the pay group, and then sets the valid-years list and
        /// the button rights for the loaded record.
        /// </summary>
        protected void ddlEmployeeID_SelectedIndexChanged(object sender, EventArgs e)
        {
            base.OpenDB();
            empID = ddlEmployeeID.SelectedValue;
            ddlEmployeeName.SelectedValue = empID;
            this.GetAllStatuaryReq(empID, false);
            // NRIC_FIN hides both ID boxes first, because toggleNricFin only turns boxes on; it
            // must run after GetAllStatuaryReq, since it reads the levy and NRIC that the load
            // just filled.
            this.NRIC_FIN();
            this.toggleNricFin();     // needs the nationality
            getEmpPayGroup(empID);
            base.CloseDB();
            
            // Disable the Valid years dropdownlist if the issue date is empty
            if (dtpSRIssueDate.Text == string.Empty)
            {
                ddlSRValidYears.Enabled = false;
            }
            else
            {
                ddlSRValidYears.Enabled = true;
            }
            // Re-applies the node rights to save and cancel after the postback.
            UserAccess();
        }

        /// <summary>
        /// Same sequence as ddlEmployeeID_SelectedIndexChanged, but starting from the name list and
        /// syncing the ID list to it.
        /// </summary>
        protected void ddlEmployeeName_SelectedIndexChanged(object sender, EventArgs e)
        {
            base.OpenDB();
            empID = ddlEmployeeName.SelectedValue;
            ddlEmployeeID.SelectedValue = empID;
            this.GetAllStatuaryReq(empID, false);
            this.NRIC_FIN();
            this.toggleNricFin();     // needs the nationality
            getEmpPayGroup(empID);
            base.CloseDB();

            // Disable the Valid years dropdownlist if the issue date is empty
            if (dtpSRIssueDate.Text == string.Empty)
            {
                ddlSRValidYears.Enabled = false;
            }
            else
            {
                ddlSRValidYears.Enabled = true;
            }
            UserAccess();
        }

        /// <summary>
        /// Hides both the NRIC and the FIN box with their labels. It is the reset step before
        /// toggleNricFin decides which one to show.
        /// </summary>
        private void NRIC_FIN()
        {
            this.txtFinNo.Visible = false;
            lblFinNo.Visible = false;
            this.txtSRNRIC.Visible = false;
            lblNRIC.Visible = false;
        }

        /// <summary>
        /// Blanks all seven date boxes before a record is loaded, so a date missing from the new
        /// record cannot carry over from the previous employee.
        /// </summary>
        private void SetDefault()
        {
            this.dtpSRCancelDate.Text = string.Empty;
            this.dtpSREffectiveDate.Text = string.Empty;
            this.dtpSRExpiryDate.Text = string.Empty;
            this.dtpSRFWLtoEPDate.Text = string.Empty;
            this.dtpSRFWLtoPRdate.Text = string.Empty;
            this.dtpSRIssueDate.Text = string.Empty;
            this.dtpSRPRApprovedDate.Text = string.Empty;
        }

        /// <summary>
        /// Treats the displayed value 01/01/1900 as no date and blanks it. The match only works
        /// when the short date pattern renders that date exactly as 01/01/1900.
        /// </summary>
        private void DateFormat()
        {
            if (this.dtpSRIssueDate.Text == "01/01/1900" || this.dtpSRIssueDate.Text == string.Empty)
            {
                this.dtpSRIssueDate.Text = string.Empty;
            }

            if (this.dtpSREffectiveDate.Text == "01/01/1900" || this.dtpSREffectiveDate.Text == string.Empty)
            {
                this.dtpSREffectiveDate.Text = string.Empty;
            }
            if (this.dtpSRExpiryDate.Text == "01/01/1900" || this.dtpSRExpiryDate.Text == string.Empty)
            {
                this.dtpSRExpiryDate.Text = string.Empty;
            }
            if (this.dtpSRCancelDate.Text == "01/01/1900" || this.dtpSRCancelDate.Text == string.Empty)
            {
                this.dtpSRCancelDate.Text = string.Empty;
            }
            if (this.dtpSRPRApprovedDate.Text == "01/01/1900" || this.dtpSRPRApprovedDate.Text == string.Empty)
            {
                this.dtpSRPRApprovedDate.Text = string.Empty;
            }

            if (this.dtpSRFWLtoPRdate.Text == "01/01/1900" || this.dtpSRFWLtoPRdate.Text == string.Empty)
            {
                this.dtpSRFWLtoPRdate.Text = string.Empty;
            }
            if (this.dtpSRFWLtoEPDate.Text == "01/01/1900" || this.dtpSRFWLtoEPDate.Text == string.Empty)
            {
                this.dtpSRFWLtoEPDate.Text = string.Empty;
            }
        }

        /// <summary>
        /// To toggle NRIC/FIN 
        /// </summary>
        private void toggleNricFin()
        {
            // Shows one ID box from the levy and the NRIC text. CLASS1, PR and PR_ER always show
            // the NRIC box. For any other levy, an NRIC starting with S or T still shows the NRIC
            // box, and anything else, including an empty box, shows the FIN box. For example, a
            // levy of WP with S1234567D shows NRIC, and WP with G1234567X shows FIN.
            string sFW_LEVY = ddlSRCpfLevy.SelectedValue.Trim().ToUpper();
            if (sFW_LEVY == "CLASS1" || sFW_LEVY == "PR" || sFW_LEVY == "PR_ER")
            {
                txtSRNRIC.Visible = true;
                lblNRIC.Visible = true;
                return;
            }
            else if (this.txtSRNRIC.Text.Trim() != string.Empty)
            {
                if (this.txtSRNRIC.Text.Substring(0, 1) == "S" || this.txtSRNRIC.Text.Substring(0, 1) == "T")
                {
                    txtSRNRIC.Visible = true;
                    lblNRIC.Visible = true;
                    return;
                }
                else
                {
                    txtFinNo.Visible = true;
                    lblFinNo.Visible = true;
                }
            }
            else
            {
                this.txtFinNo.Visible = true;
                lblFinNo.Visible = true;
            }
        }

        /// <summary>
        /// Clear values in Textbox and DropdownList
        /// </summary>        
        private void ClearSR()
        {
            // Only these three fields are cleared before each load, including when the load finds
            // no record; the other controls keep their earlier values in that case.
            this.txtSRWorkingCodeSalaryMonth.Text = string.Empty;
            this.txtSRWorkPermitEpNo.Text = string.Empty;
            this.txtFinNo.Text = string.Empty;
        }

        /// <summary>
        /// Function to filled values in Textbox and Dropdownlist.
        /// </summary>
        /// <param name="empNo"></param>
        private void GetAllStatuaryReq(string empNo, bool WithChecking)
        {
            // Fills the whole form from the first row of the employee's statutory record. Each
            // coded field is selected only if its list contains the stored value, and otherwise
            // falls back to blank (IR21 falls back to "0"). Date fields are blanked when empty or
            // 01/01/1900. With WithChecking, warnings are raised for missing levy, CPF account or
            // an invalid NRIC.
            try
            {
                // The adapter leaves the result in DbConn.dbDataSet as "dtSaturaryReq"; only its
                // first row is read.
                bool bGetRec = this.adtEmp.GetAllSaturaryReq(ref this.DbConn, "dtSaturaryReq", empNo);
                this.ClearSR();

                // Both early returns skip the ViewState update at the end, so vsEmpNo keeps the
                // previously loaded employee when a load fails or finds nothing.
                if (!bGetRec)
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }
                else if (DbConn.dbDataSet.Tables["dtSaturaryReq"].Rows.Count <= 0)
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "No Record Found!");
                    return;
                }
                else
                {
                    DataRow aSearchResult = this.DbConn.dbDataSet.Tables["dtSaturaryReq"].Rows[0];

                    this.SetDefault();

                    // Employer CPF/COF/Levy start
                    string sFW_LEVY = aSearchResult["FUND_LEVY"].ToString().Trim();
                    // SelectedValue is set only to a value the list contains, with the blank first
                    // item as fallback. The same pattern repeats for every coded field below.
                    // hidCPFLevy is updated only when the stored levy is listed.
                    if (ddlSRCpfLevy.Items.FindByValue(sFW_LEVY) != null)
                    {
                        this.ddlSRCpfLevy.SelectedValue = sFW_LEVY;
                        hidCPFLevy.Value = sFW_LEVY;
                    }
                    else
                    {
                        this.ddlSRCpfLevy.SelectedValue = string.Empty;
                    }
                    // Employer CPF/COF/Levy end

                    // SINGAPORE PERMANENT RESIDENT ID
                    txtSRNRIC.Text = aSearchResult["NEW_IC"].ToString().Trim();
                    // Both ID boxes receive NEW_IC and toggleNricFin decides which one shows.
                    // hfIcNumber keeps E_PASS so SAVE can tell whether E_PASS was blank when
                    // loaded.
                    txtFinNo.Text = aSearchResult["NEW_IC"].ToString().Trim();
                    toggleNricFin();
                    hfIcNumber.Value = aSearchResult["E_PASS"].ToString().Trim();

                    // NATIONALITY AND RACE
                    txtNationality.Text = aSearchResult["NATIONALCODE"].ToString().Trim();
                    // The religion code is filled here, while the race code is filled further down
                    // from RACE_CODE.
                    txtReligion.Text = aSearchResult["RELIGION_CODE"].ToString().Trim();

                    // WORK PERMIT
                    this.txtSRWorkPermitEpNo.Text = aSearchResult["EMP_PASS_AC_NO"].ToString().Trim();
                    string sWP_TYPE = aSearchResult["WP_TYPE"].ToString().Trim();
                    if (this.ddlSRWPEPHolder.Items.FindByValue(sWP_TYPE) != null)
                    {
                        this.ddlSRWPEPHolder.SelectedValue = sWP_TYPE;
                    }
                    else
                    {
                        this.ddlSRWPEPHolder.SelectedValue = string.Empty;
                    }

                    // EP CATEGORY
                    string sEP_TYPE = aSearchResult["EP_TYPE"].ToString().Trim();
                    if (this.ddlSREPCategory.Items.FindByValue(sEP_TYPE) != null)
                    {
                        this.ddlSREPCategory.SelectedValue = sEP_TYPE;
                    }
                    else
                    {
                        this.ddlSREPCategory.SelectedValue = string.Empty;
                    }

                    // WORKPERMIT DURATION
                    string sNTL_DATE = aSearchResult["NTL_DATE"].ToString(); // Issue Date
                    // A database null becomes "" through ToString and yields an empty box. A
                    // stored 1900 date is also shown as empty. The same handling repeats for each
                    // date below.
                    if (string.IsNullOrEmpty(sNTL_DATE))
                    {
                        this.dtpSRIssueDate.Text = string.Empty;
                    }
                    else
                    {
                        this.dtpSRIssueDate.Text = ConvertUtil.ConvertObjToDateTime(sNTL_DATE).ToShortDateString();
                        if (this.dtpSRIssueDate.Text == "01/01/1900")
                        {
                            this.dtpSRIssueDate.Text = string.Empty;
                        }
                    }

                    string sEMP_PASS_ISSUE_DATE = aSearchResult["EMP_PASS_ISSUE_DATE"].ToString(); // Effective Date
                    if (string.IsNullOrEmpty(sEMP_PASS_ISSUE_DATE))
                    {
                        this.dtpSREffectiveDate.Text = string.Empty;
                    }
                    else
                    {
                        this.dtpSREffectiveDate.Text = ConvertUtil.ConvertObjToDateTime(sEMP_PASS_ISSUE_DATE).ToShortDateString();
                        if (this.dtpSREffectiveDate.Text == "01/01/1900")
                        {
                            this.dtpSREffectiveDate.Text = string.Empty;
                        }
                    }

                    string sEMP_PASS_EXPIRY = aSearchResult["EMP_PASS_EXPIRY"].ToString();
                    if (string.IsNullOrEmpty(sEMP_PASS_EXPIRY)) // Expiry Date
                    {
                        this.dtpSRExpiryDate.Text = string.Empty;
                    }
                    else
                    {
                        this.dtpSRExpiryDate.Text = ConvertUtil.ConvertObjToDateTime(sEMP_PASS_EXPIRY).ToShortDateString();
                        if (this.dtpSRExpiryDate.Text == "01/01/1900")
                        {
                            this.dtpSRExpiryDate.Text = string.Empty;
                        }
                    }

                    // Valid years are derived from the calendar years alone. An issue date in 2020
                    // with expiry in 2023 gives 3, and 31/12/2020 to 01/01/2021 gives 1. A result
                    // of 0, a negative result or more than 10 selects blank and enables the list,
                    // and a 1900 year on either date also selects blank.
                    if (!string.IsNullOrEmpty(sNTL_DATE) && !string.IsNullOrEmpty(sEMP_PASS_EXPIRY))
                    {
                        int iIssueYear = Convert.ToDateTime(aSearchResult["NTL_DATE"]).Year;
                        int iExpYear = Convert.ToDateTime(aSearchResult["EMP_PASS_EXPIRY"]).Year;

                        if (iIssueYear != 1900 && iExpYear != 1900)
                        {
                            int iValidYears = (iExpYear - iIssueYear);
                            if (iValidYears <= 0 || iValidYears > 10)
                            {
                                this.ddlSRValidYears.SelectedValue = "";
                                this.ddlSRValidYears.Enabled = true;
                            }
                            else
                            {
                                // Selecting the number assumes the valid-years list contains items
                                // for the values 1 through 10.
                                this.ddlSRValidYears.SelectedValue = Convert.ToString(iValidYears); // ie: 2 years,3years, and etc
                            }

                        }
                        else
                        {
                            this.ddlSRValidYears.SelectedValue = string.Empty;
                        }
                    }
                    else
                    {
                        this.ddlSRValidYears.SelectedValue = string.Empty;
                    }

                    string sEMP_PASS_CANCEL = aSearchResult["EMP_PASS_CANCEL"].ToString(); // Cancellation Date
                    if (string.IsNullOrEmpty(sEMP_PASS_CANCEL))
                    {
                        this.dtpSRCancelDate.Text = string.Empty;
                    }
                    else
                    {
                        this.dtpSRCancelDate.Text = ConvertUtil.ConvertObjToDateTime(sEMP_PASS_CANCEL).ToShortDateString();
                        if (this.dtpSRCancelDate.Text == "01/01/1900")
                        {
                            this.dtpSRCancelDate.Text = string.Empty;
                        }
                    }

                    // Cancellation Reason
                    string sRENEWAL = aSearchResult["RENEWAL"].ToString().Trim(); // New Work Permit Issued(WP RENEWAL REASON)
                    // The renewal value falls back to blank when the stored code is not among the
                    // list's items.
                    if (this.ddlSRWpRenewal.Items.FindByValue(sRENEWAL) != null)
                    {
                        this.ddlSRWpRenewal.SelectedValue = sRENEWAL;
                    }
                    else
                    {
                        this.ddlSRWpRenewal.SelectedValue = string.Empty;
                    }

                    this.txtRace.Text = aSearchResult["RACE_CODE"].ToString().Trim();


                    // Both payment fund lists come from the same code category, so either may hold
                    // any fund code.
                    string sRFUND_CODE1 = aSearchResult["RFUND_CODE1"].ToString().Trim(); // PAYMENT FUND 1
                    if (this.ddlSRFund1.Items.FindByValue(sRFUND_CODE1) != null)
                    {
                        this.ddlSRFund1.SelectedValue = sRFUND_CODE1;
                    }
                    else
                    {
                        this.ddlSRFund1.SelectedValue = string.Empty;
                    }

                    string sRFUND_CODE2 = aSearchResult["RFUND_CODE2"].ToString().Trim(); // PAYMENT FUND 2
                    if (this.ddlSRFund2.Items.FindByValue(sRFUND_CODE2) != null)
                    {
                        this.ddlSRFund2.SelectedValue = sRFUND_CODE2;
                    }
                    else
                    {
                        this.ddlSRFund2.SelectedValue = string.Empty;
                    }

                    // The PR approval date string is kept, because the PR status block further
                    // down reads it again.
                    string sPR_APPROVE_DATE = aSearchResult["PR_APPROVE_DATE"].ToString(); // PR APPROVAL DATE
                    if (string.IsNullOrEmpty(sPR_APPROVE_DATE))
                    {
                        this.dtpSRPRApprovedDate.Text = string.Empty;
                    }
                    else
                    {
                        this.dtpSRPRApprovedDate.Text = ConvertUtil.ConvertObjToDateTime(sPR_APPROVE_DATE).ToShortDateString();
                        if (this.dtpSRPRApprovedDate.Text == "01/01/1900")
                        {
                            this.dtpSRPRApprovedDate.Text = string.Empty;
                        }
                    }

                    string sFWL_TO_PR_DATE = aSearchResult["FWL_TO_PR_DATE"].ToString(); // FWL TO PR DATE
                    if (string.IsNullOrEmpty(sFWL_TO_PR_DATE))
                    {
                        this.dtpSRFWLtoPRdate.Text = string.Empty;
                    }
                    else
                    {
                        this.dtpSRFWLtoPRdate.Text = ConvertUtil.ConvertObjToDateTime(sFWL_TO_PR_DATE).ToShortDateString();
                        if (this.dtpSRFWLtoPRdate.Text == "01/01/1900")
                        {
                            this.dtpSRFWLtoPRdate.Text = string.Empty;
                        }
                    }

                    string sFWL_TO_EP_DATE = aSearchResult["FWL_TO_EP_DATE"].ToString(); // FWL TO EP DATE
                    if (string.IsNullOrEmpty(sFWL_TO_EP_DATE))
                    {
                        this.dtpSRFWLtoEPDate.Text = string.Empty;
                    }
                    else
                    {
                        this.dtpSRFWLtoEPDate.Text = ConvertUtil.ConvertObjToDateTime(sFWL_TO_EP_DATE).ToShortDateString();
                        if (this.dtpSRFWLtoEPDate.Text == "01/01/1900")
                        {
                            this.dtpSRFWLtoEPDate.Text = string.Empty;
                        }
                    }


                    this.txtSRIncomeTaxFinNo.Text = aSearchResult["INCOME_TAX_AC_NO"].ToString().Trim(); // IRAS FIN

                    this.txtFundAccNo.Text = aSearchResult["FUND_AC_NO"].ToString().Trim(); // CPF ACCOUNT

                    // The festival advance mapping runs only when the stored value is itself a
                    // list item. A stored "F" is then shown as "N", which is the inverse of SAVE
                    // turning "N" into "F". Any other listed value is shown as stored, with "N" as
                    // the fallback if selecting it fails.
                    string sFA = aSearchResult["FESTIVAL_ADVANCE"].ToString().Trim(); // FESTIVAL ADVANCE
                    if (this.ddlSRFestivalAdvanced.Items.FindByValue(sFA) != null)
                    {
                        if (sFA == "F")
                        {
                            this.ddlSRFestivalAdvanced.SelectedValue = "N";
                        }
                        else
                        {
                            // Set to blank if otherwise
                            try
                            {
                                if (string.IsNullOrEmpty(sFA))
                                {
                                    this.ddlSRFestivalAdvanced.SelectedValue = "";
                                }
                                else
                                {
                                    this.ddlSRFestivalAdvanced.SelectedValue = sFA;
                                }
                            }
                            catch
                            {
                                this.ddlSRFestivalAdvanced.SelectedValue = "N";
                            }
                        }
                    }

                    // Runs after all date boxes are filled and blanks any that still show
                    // 01/01/1900.
                    this.DateFormat();

                    // CURRENT CP22
                    string sIS_CP22A_OLD = aSearchResult["IS_CP22A_OLD"].ToString().Trim(); // WORKING CODE
                    if (this.ddlSRWorkingCode.Items.FindByValue(sIS_CP22A_OLD) != null)
                    {
                        this.ddlSRWorkingCode.SelectedValue = sIS_CP22A_OLD.Trim();
                    }
                    else
                    {
                        this.ddlSRWorkingCode.SelectedValue = string.Empty;
                    }
                    this.txtSRWorkingCodeSalaryMonth.Text = aSearchResult["FUND_INITIAL"].ToString().Trim(); // SALARY MONTH

                    // START - IR21
                    string sIR21 = aSearchResult["IR21"].ToString().Trim();
                    // IR21 falls back to "0" rather than blank when the stored value is not
                    // listed.
                    if (this.ddlSRIR21Indicator.Items.FindByValue(sIR21) != null)
                    {
                        this.ddlSRIR21Indicator.SelectedValue = sIR21;
                    }
                    else
                    {
                        this.ddlSRIR21Indicator.SelectedValue = "0";
                    }
                    // END - IR21

                    this.txtEmployerCPFAc.Text = aSearchResult["EMPLOYER_CPF_REF"].ToString().Trim(); // Employer CPF ACCOUNT
                    // The text box always holds the stored employer CPF reference. The dropdown
                    // selects it only when the reference is non-blank and listed, and selects
                    // blank otherwise.
                    if (txtEmployerCPFAc.Text.Trim() != string.Empty && this.ddlEmployerCPFAc.Items.FindByValue(txtEmployerCPFAc.Text) != null)
                    {
                        this.ddlEmployerCPFAc.SelectedValue = txtEmployerCPFAc.Text;
                    }
                    else
                    {
                        this.ddlEmployerCPFAc.SelectedValue = "";
                    }


                    // PR STATUS
                    if (!string.IsNullOrEmpty(sPR_APPROVE_DATE))
                    {
                        // The PR status line appears only when a real PR approval date exists. It
                        // shows the GetClassType result for the loaded levy and the login period.
                        if (Convert.ToDateTime(sPR_APPROVE_DATE).ToShortDateString() != "01/01/1900")
                        {
                            this.spanPrstatus.Visible = true;
                            this.lblPRStatus.Text = GetClassType(sFW_LEVY, Convert.ToDateTime(sPR_APPROVE_DATE), sPeriod);
                        }
                        else
                        {
                            this.spanPrstatus.Visible = false;
                        }
                    }
                    else
                    {
                        this.spanPrstatus.Visible = false;
                    }

                    // These checks run only after a save made through the "No" path of the levy
                    // prompt. They raise warnings on the freshly reloaded values and block
                    // nothing.
                    if (WithChecking)
                    {
                        if (txtSRNRIC.Text.Length > 0)
                        {
                            if (this.txtSRNRIC.Text.Substring(0, 1) == "S" || this.txtSRNRIC.Text.Substring(0, 1) == "T")
                            {
                                if (ddlSRCpfLevy.SelectedValue == "")
                                {
                                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Employer COF/Levy should not be blank.");
                                }
                                if (txtFundAccNo.Text == "")
                                {
                                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "CPF Account# cannot be blank.");
                                }
                            }
                        }
                        if (ddlSRCpfLevy.SelectedValue.Trim() == "CLASS1" || ddlSRCpfLevy.SelectedValue.Trim() == "PR" || ddlSRCpfLevy.SelectedValue.Trim() == "PR_ER")
                        {
                            if (txtFundAccNo.Text == "")
                            {
                                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "CPF Account# cannot be blank.");
                            }
                            if (txtSRNRIC.Text.Length > 0)
                            { 
                                if (txtSRNRIC.Text.Substring(0, 1) != "S" && txtSRNRIC.Text.Substring(0, 1) != "T")
                                {
                                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Invalid NRIC number.");
                                }
                            }  
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while filling the form is rethrown as a new exception carrying only
                // the original message.
                throw new Exception(ex.Message);
            }

            // In text-box mode the loaded employee is remembered in ViewState for btnCancel_Click,
            // btnEmploeeLoadData_Click and the session fallback in Page_Load.
            if (sShowDropdownList == "F")
            {
                this.ViewState["vsEmpNo"] = empID;
                this.ViewState["vsEmpName"] = empName;
            }
        }

        /// <summary>
        /// To generate Fund A/C No. based on the NRIC.
        /// </summary>
        /// <param name="nric"></param>
        /// <returns></returns>
        protected string GetFundAccNumber(string nric)
        {
            string lastNricSource = string.Empty;
            string lastNricTarget = string.Empty;

            lastNricSource = nric.Substring(8, 1);
            if (lastNricSource == "A")
            {
                lastNricTarget = "1";
            }
            else if (lastNricSource == "B")
            {
                lastNricTarget = "2";
            }
            else if (lastNricSource == "C")
            {
                lastNricTarget = "3";
            }
            else if (lastNricSource == "D")
            {
                lastNricTarget = "4";
            }
            else if (lastNricSource == "E")
            {
                lastNricTarget = "5";
            }
            else if (lastNricSource == "F")
            {
                lastNricTarget = "6";
            }
            else if (lastNricSource == "G")
            {
                lastNricTarget = "7";
            }
            else if (lastNricSource == "H")
            {
                lastNricTarget = "8";
            }
            else if (lastNricSource == "I")
            {
                lastNricTarget = "9";
            }
            else if (lastNricSource == "Z")
            {
                lastNricTarget = "-";
            }
            else if (lastNricSource == "J")
            {
                lastNricTarget = "0";
            }
            return (nric.Substring(0, 8)) + "." + lastNricTarget;
        }

        /// <summary>
        /// Refuses restricted users first. If the levy on record, as returned by CheckLevyChange
        /// and trimmed, differs from the selected levy, the confirmation popup is shown and the
        /// save waits for btnPromtYes or btnPromtNo. Otherwise the record is saved without checks.
        /// The connection opened here stays open when the popup is shown and is closed in
        /// Page_Unload.
        /// </summary>
        protected void btnSRSave_Click(object sender, EventArgs e)
        {
            if (!this.RestrictedUser())
                return;

            this.lblPrompt.Text = "Confirm want to change the CPF/Levy " + this.ddlSRCpfLevy.SelectedValue.ToString().Trim() + " for " + this.txtNationality.Text + " employee?";
            base.OpenDB();
            EmployeeAdapter objAdapter = new EmployeeAdapter();
            if (objAdapter.CheckLevyChange(ref DbConn, empID).Trim() != this.ddlSRCpfLevy.SelectedValue.ToString())
            {
                mpePromt.Show();
            }
            else
            {
                SAVE(false);
            }
        }

        #region Save
        /// <summary>
        /// Collects the form into column/value maps, then updates the employee profile, the
        /// employment row and the EMPMISC row in that order under one transaction, audit first. The
        /// first failure rolls back, shows the error and returns. Success commits, reloads the form
        /// with the requested checks and shows the update message.
        /// </summary>
        protected void SAVE(bool withChecking)
        {
            try
            {
                // Every update in this method is keyed on EMP_NO equal to the current empID.
                Dictionary<string, object> htCond = new Dictionary<string, object>();

                htCond.Add("EMP_NO", empID);

                // For update
                Dictionary<string, object> htTemp = new Dictionary<string, object>();

                // For CLASS1, PR and PR_ER, NEW_IC is written only from an NRIC starting with S or
                // T. Any other NRIC text leaves NEW_IC out of the update.
                if (ddlSRCpfLevy.SelectedValue.Trim() == "CLASS1" || ddlSRCpfLevy.SelectedValue.Trim() == "PR" || ddlSRCpfLevy.SelectedValue.Trim() == "PR_ER")
                {
                    if (txtSRNRIC.Text.Length > 0)
                    {
                        if (txtSRNRIC.Text.Substring(0, 1) == "S" || txtSRNRIC.Text.Substring(0, 1) == "T")
                        {
                            htTemp.Add("NEW_IC", txtSRNRIC.Text.Trim());
                        }
                    }                    
                }
                else
                {
                    // For any other levy the visible ID box supplies NEW_IC. E_PASS is filled from the
                    // FIN only while the loaded E_PASS was blank, so an existing E_PASS is never
                    // overwritten here.
                    htTemp.Add("NEW_IC", txtSRNRIC.Visible ? txtSRNRIC.Text.Trim() : txtFinNo.Text.Trim());
                    if (hfIcNumber.Value.Trim() == string.Empty)
                    {
                        htTemp.Add("E_PASS", txtFinNo.Text.Trim());
                    }
                }

                htTemp.Add("FUND_LEVY", ddlSRCpfLevy.SelectedValue.Trim());
                htTemp.Add("EMP_PASS_AC_NO", txtSRWorkPermitEpNo.Text.Trim());
                htTemp.Add("WP_TYPE", ddlSRWPEPHolder.SelectedValue.Trim());
                htTemp.Add("EP_TYPE", ddlSREPCategory.SelectedValue.Trim());

                // An empty date box is written as DBNull.Value and a filled one as the parsed
                // date; the same rule repeats for each date column below.
                if (dtpSRIssueDate.Text == string.Empty)
                {
                    htTemp.Add("NTL_DATE", DBNull.Value);
                }
                else
                {
                    htTemp.Add("NTL_DATE", ConvertUtil.ConvertObjToDateTime(dtpSRIssueDate.Text));
                }

                if (dtpSREffectiveDate.Text == string.Empty)
                {
                    htTemp.Add("EMP_PASS_ISSUE_DATE", DBNull.Value);
                }
                else
                {
                    htTemp.Add("EMP_PASS_ISSUE_DATE", ConvertUtil.ConvertObjToDateTime(dtpSREffectiveDate.Text));
                }

                if (dtpSRExpiryDate.Text == string.Empty)
                {
                    htTemp.Add("EMP_PASS_EXPIRY", DBNull.Value);
                }
                else
                {
                    htTemp.Add("EMP_PASS_EXPIRY", ConvertUtil.ConvertObjToDateTime(dtpSRExpiryDate.Text));
                }

                if (dtpSRCancelDate.Text == string.Empty)
                {
                    htTemp.Add("EMP_PASS_CANCEL", DBNull.Value);
                }
                else
                {
                    htTemp.Add("EMP_PASS_CANCEL", ConvertUtil.ConvertObjToDateTime(dtpSRCancelDate.Text));
                }

                if (dtpSRPRApprovedDate.Text == string.Empty)
                {
                    htTemp.Add("PR_APPROVE_DATE", DBNull.Value);
                }
                else
                {
                    htTemp.Add("PR_APPROVE_DATE", ConvertUtil.ConvertObjToDateTime(dtpSRPRApprovedDate.Text));
                }

                if (dtpSRFWLtoPRdate.Text == string.Empty)
                {
                    htTemp.Add("FWL_TO_PR_DATE", DBNull.Value);
                }
                else
                {
                    htTemp.Add("FWL_TO_PR_DATE", ConvertUtil.ConvertObjToDateTime(dtpSRFWLtoPRdate.Text));
                }

                if (dtpSRFWLtoEPDate.Text == string.Empty)
                {
                    htTemp.Add("FWL_TO_EP_DATE", DBNull.Value);
                }
                else
                {
                    htTemp.Add("FWL_TO_EP_DATE", ConvertUtil.ConvertObjToDateTime(dtpSRFWLtoEPDate.Text));
                }

                // A blank valid-years choice is written as a database null, not as an empty
                // string.
                if (ddlSRValidYears.SelectedValue == string.Empty)
                {
                    htTemp.Add("WORKPERMIT_DURATION", DBNull.Value);
                }
                else
                {
                    htTemp.Add("WORKPERMIT_DURATION", ddlSRValidYears.SelectedValue);
                }
                htTemp.Add("RENEWAL", ddlSRWpRenewal.SelectedValue);
                htTemp.Add("RFUND_CODE1", ddlSRFund1.SelectedValue);
                htTemp.Add("RFUND_CODE2", ddlSRFund2.SelectedValue);
                htTemp.Add("INCOME_TAX_AC_NO", txtSRIncomeTaxFinNo.Text.Trim());

                // For CLASS1, PR and PR_ER, an S- or T-prefixed NRIC regenerates the fund account
                // from the NRIC and shows it on the form. An empty NRIC writes an empty account.
                // Other NRIC text adds no FUND_AC_NO entry, and any other levy always writes an
                // empty account.
                if (ddlSRCpfLevy.SelectedValue.Trim() == "CLASS1" || ddlSRCpfLevy.SelectedValue.Trim() == "PR" || ddlSRCpfLevy.SelectedValue.Trim() == "PR_ER")
                {
                    if(txtSRNRIC.Text.Length > 0)
                    { 
                        if (txtSRNRIC.Text.Substring(0, 1) == "S" || txtSRNRIC.Text.Substring(0, 1) == "T")
                        {
                            // GetFundAccNumber requires at least 9 characters. A shorter S- or
                            // T-prefixed NRIC is refused before the call.
                            if (txtSRNRIC.Text.Length < 9)
                            {
                                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Invalid NRIC number.");
                                return;
                            }
                            txtFundAccNo.Text = GetFundAccNumber(txtSRNRIC.Text);
                            htTemp.Add("FUND_AC_NO", txtFundAccNo.Text.Trim());
                        }
                    } else
                    {
                        htTemp.Add("FUND_AC_NO", "");
                    }
                }
                else
                {
                    htTemp.Add("FUND_AC_NO", "");
                }


                htTemp.Add("IS_CP22A_OLD", ddlSRWorkingCode.SelectedValue.Trim());
                htTemp.Add("FUND_INITIAL", txtSRWorkingCodeSalaryMonth.Text.Trim());
                // The employer CPF reference is saved from the dropdown selection, not from the
                // text box GetAllStatuaryReq fills.
                htTemp.Add("EMPLOYER_CPF_REF", ddlEmployerCPFAc.SelectedValue);

                // Proceed with saving
                base.OpenDB();
                // The transaction starts before the audit so the audit batch and all three updates
                // are committed or rolled back together.
                this.DbConn.TransBegin();

                this.AuditUpdateStatutoryRequirement();
                // The audit is taken from the form values, not from the database, so it runs
                // before the profile update.
                bool isSuccess = adtEmp.UpdateEmpProfile(ref this.DbConn, true, htTemp, htCond);

                if (!isSuccess)
                {
                    this.DbConn.TransRollback();
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, DbConn.ErrMsg);
                    return;
                }

                // For Employment table update.
                htCond = new Dictionary<string, object>();

                htCond.Add("EMP_NO", empID);

                htTemp = new Dictionary<string, object>();

                // The "N" choice is stored as "F"; GetAllStatuaryReq turns a stored "F" back into
                // "N" when loading.
                if (ddlSRFestivalAdvanced.SelectedValue == "N")
                {
                    htTemp.Add("FESTIVAL_ADVANCE", "F");
                }
                else
                {
                    htTemp.Add("FESTIVAL_ADVANCE", ddlSRFestivalAdvanced.SelectedValue);
                }


                if (!adtEmp.UpdateEmployment(ref this.DbConn, true, htTemp, htCond))
                {
                    this.DbConn.TransRollback();
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, "Please try again!" + DbConn.ErrMsg);
                    return;
                }


                // START - IR21
                htCond = new Dictionary<string, object>();

                htCond.Add("EMP_NO", empID);

                htTemp = new Dictionary<string, object>();

                // The third update writes only the IR21 indicator to EMPMISC.
                htTemp.Add("IR21", this.ddlSRIR21Indicator.SelectedValue);

                // EMPMISC
                isSuccess = adtEmp.UpdateEmpMisc(ref this.DbConn, true, htTemp, htCond);
                
                // END - IR21

                if (!isSuccess)
                {
                    this.DbConn.TransRollback();
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, "Please try again!" + DbConn.ErrMsg);
                    return;
                }
                else
                {
                    // The form is reloaded only after the commit, so it shows what was stored,
                    // including the generated fund account. The WithChecking warnings run on that
                    // reloaded data.
                    this.DbConn.TransCommit();
                    GetAllStatuaryReq(empID, withChecking);
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Success, EPayrollBasePage.MsgBoxMessageType.Update);
                }
            }
            catch (Exception e)
            {
                // Any exception rolls back the open transaction and is rethrown carrying only its
                // message.
                this.DbConn.TransRollback();
                throw new Exception(e.Message);
            }
            base.CloseDB();
            // The changed-data flag is reset only when page validation passed.
            if (Page.IsValid)
            {
                this.SetDirtyOff();
            }
            UserAccess();
        }
        #endregion

        /// <summary>
        /// Confirming the levy change saves without the extra validation that the "No" path runs.
        /// </summary>
        protected void btnPromtYes_Click(object sender, EventArgs e)
        {
            if (!this.RestrictedUser())
                return;

            SAVE(false);
        }

        /// <summary>
        /// Despite its name, this path also saves, after validation and with WithChecking on. Blank
        /// search fields, a blank or "0" employer COF account for CLASS1/PR/PR_ER, a blank PR date
        /// for PR/PR_ER, or a failed FIN check stop it. The invalid NRIC warning and the blank
        /// CPF/Levy warning do not stop it.
        /// </summary>
        protected void btnPromtNo_Click(object sender, EventArgs e)
        {
            if (!this.RestrictedUser())
                return;

            if (this.sShowDropdownList == "F")
            {
                if (this.txtEmployeeIDSearch.Text == string.Empty)
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Employee ID cannot be blank.");
                    return;
                }
                else if (this.txtEmployeeSearchName.Text == string.Empty)
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Employee Name cannot be blank.");
                    return;
                }
            }

            if (ddlSRCpfLevy.SelectedValue.Trim() == "CLASS1" || ddlSRCpfLevy.SelectedValue.Trim() == "PR" || ddlSRCpfLevy.SelectedValue.Trim() == "PR_ER") {
                if (txtSRNRIC.Text.Length > 0) { 
                    if (txtSRNRIC.Text.Substring(0, 1) != "S" && txtSRNRIC.Text.Substring(0, 1) != "T")
                    {
                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Invalid NRIC");
                    }
                }
                // A missing employer account blocks the save, while the NRIC warning just above
                // only informs.
                if (ddlEmployerCPFAc.SelectedValue == "" || ddlEmployerCPFAc.SelectedValue == "0")
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Employer COF account cannot be blank or zero.");
                    return;
                }
            }

            if (ddlSRCpfLevy.SelectedValue.Trim() == "PR" || ddlSRCpfLevy.SelectedValue.Trim() == "PR_ER")
            {
                if (dtpSRPRApprovedDate.Text == "")
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, "PR approval date should not be blank.");
                    return;
                }
            }

            // An S- or T-prefixed NRIC with no levy chosen raises a warning, but the save still
            // proceeds.
            if (txtSRNRIC.Text.Length > 0) { 
                if (txtSRNRIC.Text.Substring(0, 1) == "S" || txtSRNRIC.Text.Substring(0, 1) == "T")
                {
                    if (ddlSRCpfLevy.SelectedValue.Trim() == "")
                    {
                        MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "CPF/Levy cannot be blank.");
                    }
                } 
            }
            

            // When the FIN box is visible and filled, the FIN must pass ValidFIN, which may also
            // complete an eight-character FIN with its check letter before the save.
            if (!this.GenerateFinLastDigit())
            {
                return;
            }
            SAVE(true);
        }
        #endregion

        /// <summary>
        /// Discards unsaved edits by reloading the current employee from the database. In text-box
        /// mode with no id in hand, the last loaded ViewState employee is restored into the search
        /// boxes first.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            base.OpenDB();
            if (this.sShowDropdownList == "F" && string.IsNullOrEmpty(empID))
            {                
                if (this.ViewState["vsEmpNo"] != null)
                {
                    empID = (string)this.ViewState["vsEmpNo"];
                }
                else
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Employee ID not found.");
                    return;
                }
                if (this.ViewState["vsEmpName"] != null)
                {
                    empName = this.ViewState["vsEmpName"].ToString();
                }
                this.txtEmployeeIDSearch.Text = empID;
                this.txtEmployeeSearchName.Text = empName;
            }

            this.GetAllStatuaryReq(empID, false);

            if (Page.IsValid)
            {
                this.SetDirtyOff();
            }
            base.CloseDB();
            UserAccess();
        }

        /// <summary>
        /// Emits a startup script that sets the browser's BP_bIsDirty field to 'false' and isClean
        /// to false after a load or save. The fixed key means repeated calls in one request
        /// register the script once.
        /// </summary>
        public void SetDirtyOff()
        {
            string strStartUp = "";
            strStartUp = "var dty=document.getElementById('BP_bIsDirty');\r\n";
            strStartUp += "dty.value='false';isClean=false;\r\n";

            ScriptManager.RegisterStartupScript(Page, typeof(string), "setdirtyoff", strStartUp, true);
        }

        #region FIN Validation


        /// <summary>
        /// To validate FIN.
        /// </summary>
        /// <param name="fin"></param>
        /// <returns></returns>
        private bool ValidFIN(string fin)
        {
            // Accepts a FIN starting with F or G and at least eight characters; a ninth character
            // must be a letter. The check letter comes from a weighted sum of characters two to
            // eight, with 4 added for G, reduced modulo 11. An eight-character FIN gets its letter
            // appended, while a longer one must already end with it.
            bool result = true;

            // Seven characters or fewer fail, and nine characters ending in a non-letter fail.
            // Eight characters pass to the checksum to have a letter added, and ten or more pass
            // this length check.
            if ((fin.Length < 8) || ((fin.Length == 9) && (!Char.IsLetter(fin, fin.Length - 1))))
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Invalid FIN No.");
                result = false;
                return result;
            }

            int highestDigit, secondDigit, thirdDigit, fourthDigit, fifthDigit, sixthDigit, lastDigit, totalSum;
            int checkValue;

            string firstDigit = fin.Substring(0, 1);
            if (firstDigit != "F" && firstDigit != "G")
            {
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Invalid first digit FIN.");
                result = false;
                return result;
            }

            int check = (ConvertUtil.ConvertObjToInt(fin.Substring(1, 1)));
            highestDigit = (ConvertUtil.ConvertObjToInt(fin.Substring(2, 1)));
            secondDigit = (ConvertUtil.ConvertObjToInt(fin.Substring(3, 1)));
            thirdDigit = (ConvertUtil.ConvertObjToInt(fin.Substring(4, 1)));
            fourthDigit = (ConvertUtil.ConvertObjToInt(fin.Substring(5, 1)));
            fifthDigit = (ConvertUtil.ConvertObjToInt(fin.Substring(6, 1)));
            sixthDigit = (ConvertUtil.ConvertObjToInt(fin.Substring(7, 1)));

            // Example for F1234567: 1·2 + 2·7 + 3·6 + 4·5 + 5·4 + 6·3 + 7·2 = 106.
            totalSum = (check * 2) + (highestDigit * 7) + (secondDigit * 6) + (thirdDigit * 5) + (fourthDigit * 4) + (fifthDigit * 3) + (sixthDigit * 2);

            if (firstDigit == "G")
            {
                checkValue = totalSum + 4;
            }
            else
            {
                checkValue = totalSum;
            }

            // For the example, 106 % 11 = 7, so lastDigit = 11 − 7 = 4, and CheckFINCode(4) gives
            // "N", completing F1234567N. Since the remainder lies in 0..10, lastDigit is always
            // 1..11.
            lastDigit = (11 - (checkValue % 11));

            string lastFinDigit = CheckFINCode(lastDigit, fin);

            // The decision uses the FIN box's own length. An eight-character FIN is completed in
            // both the FIN box and the income tax FIN box, while a full one is only compared.
            if (txtFinNo.Text.Length < 9)
            {
                txtFinNo.Text = fin + lastFinDigit;
                txtSRIncomeTaxFinNo.Text = fin + lastFinDigit;
            }
            else
            {
                if (!fin.EndsWith(lastFinDigit))
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, "Invalid FIN No.");
                    result = false;
                    return result;
                }
            }

            return result;
        }

        /// <summary>
        /// To check FIN code.
        /// </summary>
        /// <param name="num"></param>
        /// <param name="fin"></param>
        /// <returns></returns>
        private string CheckFINCode(int num, string fin)
        {
            // Maps the check value to its letter for the values 1 through 11. ValidFIN only passes
            // values in that range, so the exception branch is not reached from there.
            string code;

            if (num == 1)
            {
                code = "K";
            }
            else if (num == 2)
            {
                code = "L";
            }
            else if (num == 3)
            {
                code = "M";
            }
            else if (num == 4)
            {
                code = "N";
            }
            else if (num == 5)
            {
                code = "P";
            }
            else if (num == 6)
            {
                code = "Q";
            }
            else if (num == 7)
            {
                code = "R";
            }
            else if (num == 8)
            {
                code = "T";
            }
            else if (num == 9)
            {
                code = "U";
            }
            else if (num == 10)
            {
                code = "W";
            }
            else if (num == 11)
            {
                code = "X";
            }
            else
            {
                throw new Exception("Invalid Last Digit");
            }

            return code;
        }

        /// <summary>
        /// To check and generate last digit of FIN.
        /// </summary>
        /// <returns></returns>
        protected bool GenerateFinLastDigit()
        {
            // Validation runs only when the FIN box is the visible one and holds text; otherwise
            // the result stays true. toggleNricFin is then re-applied in either case.
            bool result = true;

            if (this.txtFinNo.Visible && this.txtFinNo.Text != string.Empty)
            {
                fin = this.txtFinNo.Text.ToUpper().Trim();
                result = ValidFIN(fin);
            }
            this.toggleNricFin();

            return result;
        }
        #endregion

        // To auto generate expiry date according to issue date based on validity
        #region Valid Years
        protected void ddlSRValidYears_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Recomputes the expiry date as the issue date plus the chosen number of years. For
            // example, issue 15/03/2020 with 2 selected gives 15/03/2022. Clearing the choice
            // copies the issue date into the expiry box, and with no issue date nothing changes.
            if (!this.RestrictedUser())
                return;

            if (!string.IsNullOrEmpty(dtpSRIssueDate.Text))
            {
                DateTime dtIssue = Convert.ToDateTime(dtpSRIssueDate.Text);
                if (ddlSRValidYears.SelectedValue != string.Empty)
                {
                    DateTime dtExpPlusValid = dtIssue.AddYears(Convert.ToInt32(ddlSRValidYears.SelectedValue));
                    dtpSRExpiryDate.Text = Convert.ToString(dtExpPlusValid.ToShortDateString());
                }
                else
                {
                    // If user delete the "per Customs (NTL)"
                    dtpSRExpiryDate.Text = dtpSRIssueDate.Text;
                }
                this.toggleNricFin();
            }
            UserAccess();
        }
        #endregion

        /// <summary>
        /// Loads the employee named in the hidden fields hfGetEmpNo and hfEmpName. In text-box mode
        /// the id must exist in the ViewState table, and the stored name and index replace the
        /// hidden values. An empty id skips the load but still refreshes the selection, ID boxes
        /// and navigation buttons.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            base.OpenDB();
            this.empID = this.hfGetEmpNo.Value.Trim();
            this.empName = this.hfEmpName.Value.Trim();

            if (sShowDropdownList == "F" && !string.IsNullOrEmpty(empID))
            {
                this.dtTemp = (DataTable)this.ViewState["dtTemp"];
                DataView dv = new DataView(dtTemp);
                
                // The id's quotes are doubled for the filter literal, as in empddlDatabinding.
                dv.RowFilter = "EMP_NO='" + empID.Trim().Replace("'", "''") + "'";

                if (dv == null || dv.Count == 0)
                {
                    // An unknown id clears vsEmpNo and returns with the connection still open;
                    // Page_Unload closes it.
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, empID + " id not found. Please type correct ID");
                    this.ViewState["vsEmpNo"] = null;
                    return;
                }

                intCurIndex = dv[0]["SRNO"].ToInt();
                empName = dv[0]["EMP_NAME"].ToString().Trim();
                this.ViewState["intCurIndex"] = intCurIndex;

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
                    // In dropdown mode the id is selected directly in both lists, so it has to be
                    // one of their items.
                    ddlEmployeeID.SelectedValue = empID;
                    ddlEmployeeName.SelectedValue = empID;
                }
                this.GetAllStatuaryReq(empID, false);
                getEmpPayGroup(empID);
            }
            Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.GetSetSelectedID(ddlEmployeeID, txtEmployeeIDSearch, sShowDropdownList);
            this.NRIC_FIN();
            this.toggleNricFin();
            this.SetDirtyOff();
            this.MoveButtonDisable();
            base.CloseDB();
        }

        #region Employee Paginate Navigation
        /// <summary>
        /// Moves to the first, previous, next or last employee. Dropdown mode moves the ID list's
        /// selection and syncs the name list. Text-box mode moves the ViewState index over the
        /// sorted table and fills the search boxes from that row. Both modes then reload the pay
        /// group, the record and the ID box, and remember the employee in Session.
        /// </summary>
        protected void Paginate(object sender, CommandEventArgs e)
        {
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
                        // "prev" is guarded only by a non-empty list; at index 0 the Previous
                        // button is kept disabled by MoveButtonDisable.
                        if (intTotalcount > 0)
                            ddlEmployeeID.SelectedIndex = intCurIndex - 1;
                        break;
                    case "next":
                        // "next" stops at the last item. With 10 employees at index 9, the
                        // selection stays at 9.
                        if (intCurIndex < intTotalcount - 1)
                            ddlEmployeeID.SelectedIndex = intCurIndex + 1;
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
                // These ViewState values are written on the first load by empddlDatabinding, so
                // text-box mode expects them to be present here.
                intCurIndex = (int)this.ViewState["intCurIndex"];
                intTotalcount = (int)this.ViewState["intTotalcount"];
                this.dtTemp = (DataTable)this.ViewState["dtTemp"];

                switch (e.CommandArgument.ToString().ToLower())
                {
                    case "first":
                        intCurIndex = 0;
                        break;
                    case "prev":
                        if (intTotalcount > 0)
                            intCurIndex--;
                        break;
                    case "next":
                        // Example: index 3 of 10 moves to 4 on "next", and index 9 stays 9.
                        if (intCurIndex < intTotalcount - 1)
                            intCurIndex++;
                        break;
                    case "last":
                        intCurIndex = intTotalcount - 1;
                        break;
                }
                this.ViewState["intCurIndex"] = intCurIndex;
                // The index is used directly as a row position in the sorted table.
                empID = this.dtTemp.Rows[intCurIndex]["EMP_NO"].ToString().Trim();
                this.txtEmployeeIDSearch.Text = empID;

                empName = this.dtTemp.Rows[intCurIndex]["EMP_NAME"].ToString().Trim();
                if (!string.IsNullOrEmpty(empName))
                {
                    this.txtEmployeeSearchName.Text = empName;
                }
            }

            base.OpenDB();
            getEmpPayGroup(empID);
            GetAllStatuaryReq(empID, false);
            base.CloseDB();

            NRIC_FIN();
            toggleNricFin();
            
            this.MoveButtonDisable();
            
            UserAccess();
            
            // Remembered so a later visit to the page reopens on this employee.
            this.Session["empIDSelected"] = empID;
        }

        /// <summary>
        /// Greys out First and Previous at index 0, and Next and Last at the final index. With a
        /// single employee, index 0 is also the last, so all four are disabled. In text-box mode
        /// with no ViewState index the buttons are left unchanged.
        /// </summary>
        private void MoveButtonDisable()
        {
            if (this.sShowDropdownList == "F")
            {
                if (this.ViewState["intCurIndex"] != null)
                {
                    intCurIndex = (int)this.ViewState["intCurIndex"];
                    intTotalcount = (int)this.ViewState["intTotalcount"];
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
            // Example: with 5 employees, index 4 disables Next and Last, and index 2 enables all
            // four.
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
        /// Loads the employee typed in the ID search box, falling back to the last loaded ViewState
        /// id when the box is empty. The id must exist in the ViewState table; an unknown id clears
        /// vsEmpNo and stops. A found id reloads the record, ID box, pay group, valid-years state
        /// and rights, and is remembered in Session.
        /// </summary>
        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
            empID = this.txtEmployeeIDSearch.Text;

            if (string.IsNullOrEmpty(empID) && this.ViewState["vsEmpNo"] != null)
            {
                empID = (string)this.ViewState["vsEmpNo"];
            }

            if (!string.IsNullOrEmpty(empID))
            {
                this.dtTemp = (DataTable)this.ViewState["dtTemp"];
                DataView dv = new DataView(dtTemp);

                dv.RowFilter = "EMP_NO='" + empID.Trim().Replace("'", "''") + "'";

                if (dv == null || dv.Count == 0)
                {
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Warning, empID + " id not found.   Please type correct ID");
                    this.ViewState["vsEmpNo"] = null;
                    return;
                }
                empName = dv[0]["EMP_NAME"].ToString().Trim();
                intCurIndex = dv[0]["SRNO"].ToInt();
                this.ViewState["intCurIndex"] = intCurIndex;

                base.OpenDB();
                this.GetAllStatuaryReq(empID, false);
                NRIC_FIN();
                toggleNricFin();
                getEmpPayGroup(empID);
                // Disable the Valid years dropdownlist if the issue date is empty
                if (dtpSRIssueDate.Text == string.Empty)
                {
                    ddlSRValidYears.Enabled = false;
                }
                else
                {
                    ddlSRValidYears.Enabled = true;
                }
                UserAccess();
                base.CloseDB();
                this.Session["empIDSelected"] = empID;
            }
            // The search boxes are rewritten with the resolved id and name, so a ViewState
            // fallback also shows up in the boxes.
            if (!string.IsNullOrEmpty(empID))
                txtEmployeeIDSearch.Text = empID;
            if (!string.IsNullOrEmpty(empName))
                txtEmployeeSearchName.Text = empName;
        }
        #endregion
    }
}
