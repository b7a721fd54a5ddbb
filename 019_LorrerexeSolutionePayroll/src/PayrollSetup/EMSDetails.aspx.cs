/*
 * Runs an employee-details page in payroll setup, built on EPayrollBasePage. On every request
 * Page_Load copies the login and payroll session tokens into fields, or redirects to a timeout
 * page if the login token is missing. On the first request it opens the database, fills the
 * employee lists, picks an employee (from session, the login user or the list), binds that
 * employee's details, writes a VIEW audit record, may show the auto-prompt popup, and then closes
 * the database. The session keys "empIDSelected", "totalEmp" and "iAutoPromCount" carry state
 * between requests. The auto-prompt buttons can push the user's next prompt date forward, and
 * AutoPromtReport opens a report dialog only when the current period has records.
 */
#region Namespaces
#region Using Directives

using System;
using System.Data;
using System.Collections.Generic;
using System.Drawing;
using Lorrerex.DataUtil;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Microsoft.Win32;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil.Stateless;
using ePayrollBusinessLogic = Lorrerex.PayrollCore.BusinessLogic;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Adapter;



using System.Web;

#endregion
#endregion

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class EMSDetails : EPayrollBasePage
    {
        #region Declarations
            /// <summary>
            /// The selected employee number, rebuilt on every request. Page_Load overwrites it with
            /// ddlEmployeeName's value, so both dropdowns are keyed by employee number.
            /// </summary>
            string empID;
            string empName;
            string sPaygroup;
            /// <summary>
            /// Copied from the payroll token on each request. When it is non-empty on first load,
            /// the saved employee selection in session is cleared.
            /// </summary>
            string XQuery;
            int year;
            string syear;
            string smonth;
            string UQuery;
            string sIsResUser;
            string sCycle;
            string sPeriod;
            /// <summary>
            /// Restored from Session["iAutoPromCount"] on first load. The auto-prompt popup is
            /// considered only while it is zero, and each successful UpdateIsShowAgainRPT adds one.
            /// </summary>
            int iAutoPromCount;
            double dBonusFactor;
            string epayrollUserID;
            string country = null;
            System.Data.DataTable dtUserAccess;
            string dailyRateFormula;
            string nplDailyFormula;
            int hrWorkPerYear;
            double dayWorkperWeek;
            string userID;
            string isAutoPromtRpt;
            string showAutoPromtBy;
            string IsShowAgain;
            /// <summary>
            /// FromDate and ToDate span the first and last day of the login year. They are sent to
            /// the client as MM-dd-yyyy in hidden fields.
            /// </summary>
            DateTime FromDate;
            DateTime ToDate;
            DateTime HiredDate;
            /// <summary>
            /// The login month and year strings joined month first, with no separator.
            /// </summary>
            string loginMonthYear;

            /// <summary>
            /// Created on first load only, on the page's shared connection and transaction, to
            /// write the VIEW audit entry.
            /// </summary>
            ePayrollBusinessLogic.AUDIT auditmain;

            #region WebUtil & ePayroll Framework - Login Token
            /// <summary>
            /// Both tokens are reread from session on every request, because page fields do not
            /// survive between requests.
            /// </summary>
            LoginToken loginToken;
            EPayrollToken ePayrollToken;
            #endregion

            
            /// <summary>
            /// Paging and record-state fields; Page_Load only assigns dtTemp, which it reads back
            /// from ViewState in search mode.
            /// </summary>
            bool isInsert;
            int iPbPrd;
            object dRetirementDate;
            DataTable dtTemp;
            int intCurIndex;
            int intTotalcount;
            double dHiredAge;
            int iTotalCountInUsed;
            int iTotalSubScribe;

        #endregion Declarations

        #region Controls
        protected UpdatePanel upEmsDetails;
        protected HiddenField hfIsShowDropdown;
        protected HiddenField hfGetEmpNo;
        protected HiddenField hfXQUERY;
        protected HiddenField hfUQuery;
        protected HiddenField hfStartDate;
        protected HiddenField hfEndDate;
        protected HiddenField hfHiredDate;
        protected HtmlInputHidden hidDob;
        protected HiddenField hfLoginYear;
        protected Button btnEmploeeLoadData;
        protected ValidationSummary vsDetail;
        protected Label lblHeaderEmpId;
        protected DropDownList ddlEmployeeID;
        protected TextBox txtEmployeeIDSearch;
        protected HtmlInputButton btnEmployeeSearch;
        protected Label lblHeaderName;
        protected DropDownList ddlEmployeeName;
        protected TextBox txtEmployeeSearchName;
        protected Button btnCalculator;
        protected Label lbHeaderPayGroup;
        protected Label lblEmpPayGroup;
        protected Label lblTlePersonalDetail;
        protected Label lblErrorMsg;
        protected Label lblDetailMessage;
        protected Label lblEmpID;
        protected TextBox txtEmployeeID;
        protected CheckBox chkIsSupervisor;
        protected Label lblNRIC;
        protected TextBox txtNRIC;
        protected RegularExpressionValidator RegularExpressionValidator5;
        protected System.Web.UI.WebControls.Image imgEmpPhoto;
        protected Label lblImageInfo;
        protected Label lblFirstName;
        protected TextBox txtFirstName;
        protected Label lblPassportNumber;
        protected TextBox txtPassport;
        protected Label lblMiddleName;
        protected TextBox txtMiddleName;
        protected Label lblIssuedDate;
        protected TextBox dtpPassportIssueDate;
        protected Button btnPassIssDate;
        protected Label Label4;
        protected AjaxControlToolkit.CalendarExtender CEpassportIssueDate;
        protected RegularExpressionValidator RegularExpressionValidator3;
        protected Label lblLastName;
        protected TextBox txtLastName;
        protected Label lblValidYear;
        protected DropDownList ddlValidYear;
        protected Label lblFullName;
        protected TextBox txtFullName;
        protected Label lblExpiredDate;
        protected TextBox dtpPassportExpDate;
        protected Button btnPassExpDate;
        protected Label Label5;
        protected AjaxControlToolkit.CalendarExtender CEPassportExpDate;
        protected RegularExpressionValidator RegularExpressionValidator4;
        protected Label lblAlias;
        protected TextBox txtAlias;
        protected Label lblPlaceofIssue;
        protected TextBox txtPlaceOfIssue;
        protected Label lblNativeName;
        protected TextBox txtNativeName;
        protected Label lblUploadPhoto;
        protected FileUpload emsPhotoUpload;
        protected Label lblTitleGender;
        protected DropDownList ddlTitle;
        protected Button btnBrowseTitle;
        protected DropDownList ddlGender;
        protected Label lblRace;
        protected DropDownList ddlRace;
        protected Label lblMaritalStatus;
        protected DropDownList ddlMartialStatus;
        protected Label lblReligion;
        protected DropDownList ddlReligion;
        protected Label lblHiredDate;
        protected TextBox dtpHiredDateDetail;
        protected Button btnHiredDate;
        protected Label lblServiceYear;
        protected AjaxControlToolkit.CalendarExtender ceHiredDateDetail;
        protected RegularExpressionValidator RegularExpressionValidator2;
        protected Label lblNationality;
        protected DropDownList ddlNationality;
        protected Label lblOriginalHiredDate;
        protected TextBox dtpOriginalHiredDate;
        protected Button btnOHD;
        protected Label lblOriginalServiceYear;
        protected AjaxControlToolkit.CalendarExtender CalendarExtender1;
        protected RegularExpressionValidator RegularExpressionValidator6;
        protected Label lblCitizenship;
        protected DropDownList ddlCitizenship;
        protected Label lblDateofBirth;
        protected TextBox dtpDateofBirth;
        protected Button btnDateOfBirth;
        protected Label lblAgeOfEmployee;
        protected AjaxControlToolkit.CalendarExtender CEDateofBirth;
        protected RegularExpressionValidator RegularExpressionValidator1;
        protected TextBox txtValidAge;
        protected Label lblCountryOfBirth;
        protected DropDownList ddlCountryofBirth;
        protected Label lblEduction;
        protected DropDownList ddlEducation;
        protected Label lblBatchNo;
        protected TextBox txtBatchNo;
        protected Label lblADId;
        protected TextBox txtADID;
        protected Label lblBloodType;
        protected DropDownList ddlBloodType;
        protected CheckBox chkLanHob;
        protected HtmlGenericControl showlanguagehobby;
        protected Label lblLanguageAndHobby;
        protected Label lblspoken;
        protected DropDownList ddlSpoken1;
        protected DropDownList ddlSpoken2;
        protected DropDownList ddlSpoken3;
        protected Label lblwritten;
        protected DropDownList ddlWritten1;
        protected DropDownList ddlWritten2;
        protected DropDownList ddlWritten3;
        protected Label lblhobby;
        protected DropDownList ddlHobby1;
        protected DropDownList ddlHobby2;
        protected DropDownList ddlHobby3;
        protected Button btnDetailNew;
        protected Button btnDetailSave;
        protected Button btnDetailDelete;
        protected Button btnDetailCancel;
        protected Button btnActiveResign;
        protected HtmlInputButton btnCopyFunction;
        protected HiddenField hfCopyParam;
        protected Button btnChange;
        protected Button btnFirst;
        protected Button btnPrevious;
        protected Button btnNext;
        protected Button btnLast;
        protected HiddenField hfNationality;
        protected HiddenField hfReligion;
        protected HiddenField hfRace;
        protected AjaxControlToolkit.ModalPopupExtender mpeChangeId;
        protected AjaxControlToolkit.ConfirmButtonExtender cbeChangeId;
        protected Panel pnlChangeId;
        protected Label Label9;
        protected Label lblOldEmployeeNo;
        protected TextBox txtOldEmployeeNo;
        protected Label lblNewEmployeeNo;
        protected TextBox txtNewEmployeeNo;
        protected Label lblChangeMsg;
        protected Label lblChangeErr;
        protected Button btnChangeOk;
        protected Button btnChangeCancel;
        protected Button btnFakeChangeoK;
        protected Button btnFakeChangeCancel;
        protected HiddenField hfNewAdd;
        protected HiddenField hfIsCopy;
        protected HiddenField hfOldNRIC;
        protected AjaxControlToolkit.ModalPopupExtender mpePopup;
        protected Panel pnlPopupDetail;
        protected Label lblDetailConfrimDelete;
        protected Label lblDetailConfrimMessage;
        protected Label Label14;
        protected Label lblDeleteEmpNo;
        protected Label Label7;
        protected Label lblDeleteEmpName;
        protected Label Label6;
        protected TextBox txtPassword;
        protected Label lblReqPassword;
        protected EO.Web.ProgressBar pbProgress;
        protected Button btnPopupDetailOk;
        protected Button btnPopupDetailCancel;
        protected HtmlInputHidden hiddelete;
        protected HiddenField hfEmpPayGroup;
        protected HiddenField hfFundAccNum;
        protected AjaxControlToolkit.ModalPopupExtender mpeCopyFunction;
        protected AjaxControlToolkit.ConfirmButtonExtender cbCopyFunction;
        protected Panel pnlPopupIsCopy;
        protected Label Label1;
        protected Label lblCopyMessage;
        protected Button btnYesCopyFunction;
        protected Button btnCancelCopyFunction;
        protected Button btnFakeCopy;
        protected AjaxControlToolkit.ModalPopupExtender mpeAutoPromt;
        protected AjaxControlToolkit.ConfirmButtonExtender cbeAutoPrompt;
        protected Panel pnlAutoPromt;
        protected Label Label2;
        protected Label Label3;
        protected CheckBox chkAPromtShow;
        protected Button btnAutoPromtYes;
        protected Button btnAutoPromtNo;
        protected Button btnFakeAutoPrompt;
        protected AjaxControlToolkit.ModalPopupExtender mpeCodeSetup;
        protected Panel pnlCodeSetup;
        protected Label lblCodeSetuplookup;
        protected Button btnClose;
        protected Button btnFakeTargetControl;
        protected AjaxControlToolkit.ModalPopupExtender mpeEmpSearch;
        protected Panel pnlEmpSearch;
        protected Label Label11;
        protected Button Button2;
        protected Button btnFakeEmpSearch;
        protected Button btnHidden;
        protected AjaxControlToolkit.ModalPopupExtender mpeDuplicateNRIC;
        protected Panel pnlDuplicateNric;
        protected Label Label8;
        protected Button btnDuplicateClose;
        protected HiddenField hfDuplicateNRICOK;
        protected AjaxControlToolkit.ModalPopupExtender mpeDuplicateEmpNo;
        protected Panel pnlDuplicateEmpNo;
        protected Label Label10;
        protected Button btnDuplicateEmpNoClose;
        protected HiddenField hfDuplicateEmpNO;
        protected HiddenField hfEmpNoDuplicate;
        protected HtmlInputHidden isCodeSetupAdded;
        protected AjaxControlToolkit.ModalPopupExtender mpeFundCode;
        protected Panel pnlFundCode;
        protected Label Label12;
        protected Label Label13;
        protected Button btnFundCodeYes;
        protected Button btnFundCodeNo;
        protected Button btnFakeFundCode;
        protected AjaxControlToolkit.ModalPopupExtender mpeCalculator;
        protected Panel pnlCalculator;
        protected Button Button4;
        #endregion

        #region " General Event "
        protected void Page_Load(object sender, EventArgs e)
        {
            
            // Marks this page's menu anchor as pressed. The cast and attribute call need the
            // master page to contain an anchor with this ID.
            HtmlAnchor HtmlA = (HtmlAnchor)this.Master.FindControl("node_1005010_200010");
            HtmlA.Attributes.Add("class", "pressed");

            this.txtEmployeeID.BackColor = System.Drawing.Color.White;
            this.txtFullName.BackColor = System.Drawing.Color.White;

            // The connection is opened on first load only and closed at the end under the same
            // condition, so every binding call in between runs on an open connection.
            if (!IsPostBack)
                this.OpenDB();

            // Each keystroke in the three name parts runs the client keyup script.
            txtFirstName.Attributes.Add("onKeyUp", "javascript:keyup();");
            txtMiddleName.Attributes.Add("onKeyUp", "javascript:keyup();");
            txtLastName.Attributes.Add("onKeyUp", "javascript:keyup();");


            //Get Token from session
            #region WebUtil & ePayroll Framework
            this.loginToken = Session["LoginToken"] as LoginToken;
            this.ePayrollToken = Session["EPayrollToken"] as EPayrollToken;
            #endregion

            #region Token
            if (!Page.IsPostBack)
            {
                // Turns on unsaved-change checking. The listed control IDs post back without
                // raising the change prompt, and both settings are made on first load only.
                this.CheckForDataChanges = true;
                this.BypassPromptIds = new string[] {   "btnDetailNew",
                                                        "btnDetailSave",
                                                        "btnDetailDelete",
                                                        "btnCopyFunction",
                                                        "btnEmployeeSearch", 
                                                        "btnDetailCancel", 
                                                        "btnYesCopyFunction", 
                                                        "btnAutoPromtYes", 
                                                        "btnChangeOk", 
                                                        "btnChangeCancel", 
                                                        "btnChange", "ddlEmployeeID" };
                this.PageTitle = "EMS Details BasePage Features";
            }

            // Checks session directly rather than the field. Response.Redirect with one argument
            // ends the request, so nothing below runs for a timed-out user.
            if ((LoginToken)Session["LoginToken"] != null)
            {
                this.year = DataUtil.ConvertUtil.ConvertObjToInt(this.loginToken.Year);
                this.syear = loginToken.Year;
                this.smonth = loginToken.Month;
                this.userID = loginToken.EmpNo;
                this.sCycle = loginToken.Cycle;
                this.sPeriod = loginToken.Period;
                // The year range is built by parsing day/month/year strings with the current
                // culture's date rules.
                this.FromDate = Convert.ToDateTime("01/01/" + syear);
                this.ToDate = Convert.ToDateTime("31/12/" + syear);

                this.loginMonthYear = loginToken.Month + loginToken.Year;

            }
            else
            {
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/timeout.html");
            }

            // All payroll-token fields are refreshed here on every request, including postbacks.
            if ((EPayrollToken)Session["EPayrollToken"] != null)
            {
                this.XQuery = ePayrollToken.XQuery;
                this.isAutoPromtRpt = ePayrollToken.IsAutoPromRpt;
                this.sIsResUser = ePayrollToken.SIsResUser;
                this.showAutoPromtBy = ePayrollToken.ShowAutoPromtBy;
                this.IsShowAgain = ePayrollToken.SIsShowAgain;
                this.epayrollUserID = ePayrollToken.SUserId;
                this.sEpayCusTORMENEX = ePayrollToken.Payroll_Custom_TORMENEX;

                // A value of "F" puts the page in search mode. In that mode the employee total
                // comes from the ViewState table, and the selection is not saved to session.
                sShowDropdownList = ePayrollToken.ShowDropdownList;

                sProjectYear = ePayrollToken.sProjectYear;
                // An empty project year falls back to a fixed default year.
                if (sProjectYear == string.Empty)
                    sProjectYear = "2010";


                hfIsShowDropdown.Value = sShowDropdownList;
                // Both branches copy the same two codes. They are set when either the custom flag
                // or the one-entity setting is "1"; otherwise the fields keep whatever value the
                // base page holds.
                if (sEpayCusTORMENEX == "1")
                {
                    this.sCompanyProfileCode = ePayrollToken.SCompanyProfileCode;
                    this.sCompanyCode = ePayrollToken.SCompanyCode;
                }
                else if (EPayrollSession.IsOneEntityDB == "1")
                {
                    this.sCompanyProfileCode = ePayrollToken.SCompanyProfileCode;
                    this.sCompanyCode = ePayrollToken.SCompanyCode;
                }

                IsEaddress = ePayrollToken.IsEAddres;

                // for HR empolyee
                if (string.IsNullOrEmpty(epayrollUserID))
                {
                    epayrollUserID = this.userID;
                }


                this.country = ePayrollToken.Country;

                this.sMultiCur = ePayrollToken.sMultiCurrency;
                // Only SINGAPORE sets a currency code here; for any other country currencycode is
                // left as it was.
                switch (this.country)
                {
                    case "SINGAPORE":
                        this.currencycode = "SGD";
                        break;
                }

                iTotalCountInUsed = ePayrollToken.iHeadCount;
                iTotalSubScribe = ePayrollToken.iHeadCountSubscribed;
                
            }
            #endregion

            if (!this.IsPostBack)
            {
                if (!Page.IsPostBack)
                {
                    // UQuery is computed before the dropdowns are bound, and the empty checks that
                    // follow read it along with XQuery.
                    UQuery = adtEmsGlobal.EmsGlobalQuery();
                    empddlDatabinding();

                    // An empty employee list clears the saved selection, so a stale ID from
                    // another page is not reapplied.
                    if (ddlEmployeeID.Items.Count == 0)
                    {
                        Session["empIDSelected"] = null;
                    }

                    if (XQuery != string.Empty)
                    {
                        Session["empIDSelected"] = null;
                    }

                }
            }

            lblDetailMessage.Text = string.Empty;
            lblErrorMsg.Text = string.Empty;


            // After these three lines, empID holds the name dropdown's value and the ID dropdown's
            // value is discarded.
            empID = ddlEmployeeID.SelectedValue;
            empName = ddlEmployeeName.SelectedValue;
            empID = empName;

            if (!Page.IsPostBack)
            {
                // A non-empty saved selection from session takes priority over every other way of
                // picking the employee.
                if (Session["empIDSelected"] != null && (string)Session["empIDSelected"] != string.Empty)
                {
                    if (Session["empIDSelected"] != null)
                        empID = (string)Session["empIDSelected"];

                    ddlEmployeeID.SelectedValue = empID;
                    ddlEmployeeID.SelectedValue = empID;
                }
                else if (XQuery != string.Empty || UQuery != string.Empty)
                {
                    // Restricted users ("Y") keep the dropdowns' current values. Others, unless
                    // the user ID is "admin", default to their own employee number. If that number
                    // is not in the list, the list's selected value is used, and an empty list
                    // gives null.
                    if (this.sIsResUser == "Y")
                    {
                        empID = ddlEmployeeID.SelectedValue;
                        empName = ddlEmployeeName.SelectedValue;
                    }
                    else
                    {
                        if (userID != "admin")
                        {
                            empID = loginToken.EmpNo;
                        }

                        if (ddlEmployeeID.Items.FindByValue(empID) == null)
                        {
                            empID = ddlEmployeeID.SelectedValue.Trim();
                        }
                        if (ddlEmployeeID.Items.Count == 0)
                            empID = null;

                        if (string.IsNullOrEmpty(empID))
                        {
                            empID = ddlEmployeeID.SelectedValue;
                            empName = ddlEmployeeName.SelectedValue;
                        }
                        else
                        {
                            empName = empID;
                        }
                    }
                }

                // With no employee, an error box is shown, the lists are bound and the detail
                // fields are cleared. HasEmployee then sets the page for the no-employee state.
                if (string.IsNullOrEmpty(empID))
                {
                    lblErrorMsg.Text = " Employe record not found.";
                    this.JqueryMsgBox(this.Page, false, lblErrorMsg.Text, "EMS-DETAILS", false);
                    empDetailDataBinding();
                    DetailClearData();
                    this.HasEmployee();
                }
                else
                {
                    // Lists are bound before DetailDataBind and before SelectedValue is set,
                    // because setting SelectedValue needs the items to exist already.
                    empDetailDataBinding();
                    SWHDataBind();
                    DetailDataBind(empID);
                    ddlEmployeeID.SelectedValue = empID;
                    ddlEmployeeName.SelectedValue = empID;
                }
            }

            // Outside search mode, the current selection is saved on every request so it is
            // reapplied on the next first load.
            if (sShowDropdownList != "F")
            {
                Session["empIDSelected"] = ddlEmployeeID.SelectedValue;
            }


            if (!IsPostBack)
            {
                UserAccess();

                // The popup check needs three things: no dismissal yet this session, the report
                // flag set to "Y", and at least one employee in the list.
                if (Session["iAutoPromCount"] != null)
                {
                    iAutoPromCount = (int)Session["iAutoPromCount"];
                }
                if (
                    iAutoPromCount.ToString() == "0"
                    && isAutoPromtRpt == "Y"
                    && ddlEmployeeID.Items.Count > 0
                )
                {
                    ShowAutoPromtBy();
                }

                auditmain = new ePayrollBusinessLogic.AUDIT(DbConn.dbConn, DbConn.dbTrans);
                // Writes one VIEW audit row per first load, tagged with the chosen empID (which
                // may be null), the payroll user, the period and the cycle.
                auditmain.Generate(
                                    "EMPLOYEE",
                                    "EMS-DETAILS",
                                    "", "",
                                    epayrollUserID,
                                    DateTime.Now,
                                    empID,
                                    "VIEW",
                                    "EMS-DETAILS Log in",
                                    "",
                                    this.sPeriod,
                                    this.sCycle
                                );

            }


            if (!IsPostBack)
            {
                MoveButtonDisable();
            }

            // to calculate the total employee search from
            if (sShowDropdownList == "F")
            {
                if (ViewState["dtTemp"] != null)
                {
                    dtTemp = (DataTable)ViewState["dtTemp"];
                    if (dtTemp != null)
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

            // The hire date and original hire date stay read-only, with their calendar buttons
            // disabled, unless btnDetailNew carries a command argument.
            if (btnDetailNew.CommandArgument == string.Empty)
            {
                btnHiredDate.Enabled = false;
                dtpHiredDateDetail.Attributes.Add("readonly", "readonly");
                btnOHD.Enabled = false;
                dtpOriginalHiredDate.Attributes.Add("readonly", "readonly");
            }

            // The copy button is disabled on every request, whatever its state in markup.
            btnCopyFunction.Disabled = true;
            btnCopyFunction.Attributes.CssStyle.Add("class", "copyFunctionDisable");

            // Resets change tracking after the load's own control updates, so they are not treated
            // as user edits.
            SetDirtyOff();

            if (!IsPostBack)
            {
                // The NRIC blur check is attached on first load only.
                txtNRIC.Attributes.Add("onblur", "javascript:CallMe('" + txtNRIC.ClientID + "')");
            }

            hfIsCopy.Value = string.Empty;

            btnChangeOk.Visible = true;
            btnChangeCancel.Text = "Cancel";

            // The valid-year dropdown is usable only when a passport issue date has been entered.
            if (dtpPassportIssueDate.Text == string.Empty)
            {
                ddlValidYear.Enabled = false;
            }
            else
            {
                ddlValidYear.Enabled = true;
            }
            if (!IsPostBack)
                this.CloseDB();

            // These hidden fields are rewritten on every request so client script always sees the
            // current queries, year range and login year.
            hfXQUERY.Value = XQuery;
            hfUQuery.Value = UQuery;
            hfStartDate.Value = FromDate.ToString("MM-dd-yyyy");
            hfEndDate.Value = ToDate.ToString("MM-dd-yyyy");
            hfLoginYear.Value = syear;
            // The fund-code flag is reset to YES on every request.
            ViewState["FundCode"] = "YES";

            pbProgress.Maximum = 100;

            // Check if Indonesia
            if(EPayrollSession.Country == "INDONESIA")
            {
                // For Indonesia, clearing the attributes also removes the blur handler added
                // above. The NRIC field then accepts up to 18 characters with the pattern
                // validator turned off.
                txtNRIC.Attributes.Clear();
                txtNRIC.MaxLength = 18;
                RegularExpressionValidator5.Enabled = false;
            }
        }

        #endregion

        #region " Event for Auto Promt "
        /// <summary>
        /// Opens the report dialog first. If the checkbox is ticked, it then pushes back the next
        /// prompt date. The connection is opened and closed within this handler.
        /// </summary>
        protected void btnAutoPromtYes_Click(object sender, EventArgs e)
        {
            this.OpenDB();
            AutoPromtReport();

            // A ticked box postpones the prompt. If it is left unticked, the stored date and the
            // session count stay unchanged.
            if (chkAPromtShow.Checked)
            {
                UpdateIsShowAgainRPT();
            }

            if (Page.IsValid)
            {
                SetDirtyOff();
            }

            this.CloseDB();
        }

        /// <summary>
        /// Same as the Yes handler, but without opening the report.
        /// </summary>
        protected void btnAutoPromtNo_Click(object sender, EventArgs e)
        {
            this.OpenDB();

            if (chkAPromtShow.Checked)
            {
                UpdateIsShowAgainRPT();
            }
            if (Page.IsValid)
            {
                SetDirtyOff();
            }
            this.CloseDB();
        }

        /// <summary>
        /// Sets IS_SHOW_AGAIN for the current payroll user from the prompt mode. "D" stores now,
        /// "W" stores now plus 7 days, and any other value stores now plus one month. For example,
        /// under "W" on a Wednesday it stores the next Wednesday.
        /// </summary>
        private void UpdateIsShowAgainRPT()
        {
            Dictionary<String, Object> dicPara = new Dictionary<String, Object>();
            if (showAutoPromtBy == "D")
            {
                dicPara.Add("IS_SHOW_AGAIN", DateTime.Now);
            }
            else if (showAutoPromtBy == "W")
            {
                dicPara.Add("IS_SHOW_AGAIN", DateTime.Now.AddDays(7));
            }
            else
            {
                dicPara.Add("IS_SHOW_AGAIN", DateTime.Now.AddMonths(1));
            }

            Dictionary<string, Object> dicWhere = new Dictionary<string, object>();
            dicWhere.Add("USERID", epayrollUserID);
            // If the update fails, an error is shown and the count is not raised, so the popup can
            // be considered again on the next first load.
            if (!adtUser.UpdateUserAccessProfile(ref DbConn, false, dicPara, dicWhere))
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                return;
            }
            // Raising the session count above zero stops Page_Load from calling ShowAutoPromtBy
            // for the rest of the session.
            iAutoPromCount = iAutoPromCount + 1;
            Session["iAutoPromCount"] = iAutoPromCount;
        }

        /// <summary>
        ///  procedure use to check for auto prompt reporting
        /// </summary>
        protected void ShowAutoPromtBy()
        {
            // An explicit false in Session["showAutoPrompt"] suppresses the popup whatever the
            // stored date.
            if (Session["showAutoPrompt"] != null && ((bool)Session["showAutoPrompt"]) == false)
            {
                return;
            }

            bool filter = true;
            // Round-trips today through a string to get a date-only value that can be compared
            // with the stored date.
            String dateToday = DateTime.Now.ToString("dd/MM/yyyy");
            dateToday = Convert.ToDateTime(dateToday).ToShortDateString();
            String dayToday = DateTime.Now.DayOfWeek.ToString();
            DateTime DrStDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);

            // An empty stored date leaves filter true, so the popup is shown.
            if (!String.IsNullOrEmpty(IsShowAgain))
            {
                IsShowAgain = Convert.ToDateTime(IsShowAgain).ToShortDateString();
                // In daily mode the popup is hidden only when the stored date equals today; any
                // other stored date shows it.
                if (showAutoPromtBy == "D")
                {
                    if (DateTime.Compare(Convert.ToDateTime(IsShowAgain), Convert.ToDateTime(dateToday)) == 0)
                        filter = false;
                }
                else if (dayToday.Equals("Monday")) // weekly
                {
                    filter = true;
                }
                else if (Convert.ToDateTime(IsShowAgain) <= Convert.ToDateTime(dateToday))
                {
                    filter = true;
                }
                else if (DrStDate.ToShortDateString() == DateTime.Now.ToShortDateString())
                {
                    filter = true;
                }
                else
                    filter = false;
            }

            if (filter)
            {
                this.mpeAutoPromt.Show();
            }
        }

        /// <summary>
        ///  procedure use to auto prompt reporting
        /// </summary>
        protected void AutoPromtReport()
        {
            Lorrerex.eSolution.ePayroll.Class.AutoPromptProfileItem item = new AutoPromptProfileItem();
            // The user and period come straight from the session tokens. The user is not taken
            // from epayrollUserID, which may hold the login employee number instead.
            item.UserId = ((EPayrollToken)this.Session["EPayrollToken"]).SUserId;
            item.Period = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();

            int totalrecord = 0;

            AutoPromptAdapter autoPromptAdp = new AutoPromptAdapter();
            // Fills totalrecord by reference with the number of prompt records for this user and
            // period.
            autoPromptAdp.OpenDataTablebyDateField_Thet(ref this.DbConn, false, item, ref totalrecord, null);

            if (totalrecord != 0)
            {
                // The dialog page reads the user from Session["UserId"], so it is set before the
                // popup opens.
                Session["UserId"] = ((EPayrollToken)this.Session["EPayrollToken"]).SUserId;

                string windowProperties = "center=yes,edge=raised,help=no,resizable=1,scrollbars=1,status=1,";
                string strPopUpPage = "../ReportFlex/AutoPromptingDialogue.aspx?";
                this.ShowDialogPopup(this.Page, strPopUpPage, windowProperties);
            }
            else
            {
                MsgBox.MsgPrompt(this.Page, "No record to display.");
            }
        }

        #endregion
    }
}
