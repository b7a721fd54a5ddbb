/*
 * Loads and prepares the employee career page on each request, and locks or unlocks its salary
 * inputs. Page_Load requires both login tokens in session and copies settings from the login and
 * payroll tokens into page state. On first load it then opens the database, fills the employee
 * lists, binds the career lookups and the progression grid for the chosen employee, writes a VIEW
 * audit record and colours the employee lists. On every request it stores the chosen employee in
 * Session["empIDSelected"] so a later first load can restore it, closes the database, and writes
 * query and date values into hidden fields for client script. GetEmployeeSearchID serves employee
 * searches from script using the session's payroll token, while DisabledUpdateSalary sets the
 * salary inputs from the token's salary flag and the selected progression code.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Services;
using System.Web.Script.Services;
using System.Data;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.Solution.Shared;
using Lorrerex.PayrollCore.BusinessLogic;
using System.Collections.Generic;


using ePayrollToken = Lorrerex.eSolution.ePayroll.EPayrollToken;


namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class EMSCareer : EPayrollBasePage
    {
        #region "Fields"
        private int carrierID;

        #region Report Filter Condition
        DataTable dtUserAccess = null;
        #endregion Report Filter Condition
        /// <summary>
        /// Created only on first load, on the connection and transaction that OpenDB set up there,
        /// and used to write the VIEW audit entry for the selected employee.
        /// </summary>
        private AUDIT auditmain;

        /// <summary>
        /// First and last day of the login year, set only when a login token is present; without
        /// one they keep DateTime.MinValue, and that value is what reaches the hidden date fields.
        /// </summary>
        private DateTime FromDate;
        private DateTime ToDate;
        /// <summary>
        /// Taken from the login token; sYear builds the year bounds and fills hfLoginYear, and both
        /// values are passed to SetBgColorEmployeeDatabind.
        /// </summary>
        private string sYear, sMonth;

        private DataRow drDefaultMvc;
        private DataTable dtTORMENEXMvc;
        private DataView dvKFCMVCCategory;
        private DataView dvTORMENEXTenureService;
        private bool bIsKFCMVC;
        private int hrWorkPerYear;
        private double dayWorkperWeek;
        private string sCatPayGroup;
        private double dMaxSalary;
        private double dMinSalary;
        private bool bCheckSalaryRange;
        private double dNewsalary;
        private double dHolidayEnc;
        private double dAnnualLeaveEnc;
        private double dAllow3;
        private double dAllow4;
        private double dAllow5;
        private double dAllow6;
        private double dAllow7;
        private double dAllow8;
        private double dAllow9;
        private double dAllow10;
        private double dAllow11;
        private double dAllow12;
        private double dGrossRate;
        private bool bIsShowAllocate;
        /// <summary>
        /// When the employee dropdowns are not in use, its row count becomes Session["totalEmp"];
        /// while it is null that count is stored as 0.
        /// </summary>
        private DataTable dtTemp;
        private int intCurIndex;
        private int intTotalcount;
        private int iPbPrd;
        private bool bIsDelete;
        private bool IsLatestesPayeffDate;
        private object dHiredDate;
        private bool bIsProcess;
        #endregion

        #region "Controls"
        /// <summary>
        /// ASP.NET binds each of these fields to the markup control whose ID matches the field
        /// name, so renaming a field without renaming its control leaves the field null and the
        /// code that uses it fails.
        /// </summary>
        protected global::System.Web.UI.UpdatePanel updatePanelCareer;
        protected global::System.Web.UI.WebControls.HiddenField hfIncrement;
        protected global::System.Web.UI.WebControls.HiddenField hfNewSalary;
        protected global::System.Web.UI.WebControls.HiddenField hfProgressDate;
        protected global::System.Web.UI.WebControls.HiddenField hfPayEffDate;
        /// <summary>
        /// Receives sShowDropdownList on each request that has a payroll token, so client script
        /// can tell dropdown selection apart from the "F" text search mode.
        /// </summary>
        protected global::System.Web.UI.WebControls.HiddenField hfIsShowDropdown;
        /// <summary>
        /// These five hidden fields are rewritten at the end of every Page_Load with XQuery,
        /// UQuery, the year bounds in MM-dd-yyyy form and the login year. Their contents match the
        /// parameters of GetEmployeeSearchID.
        /// </summary>
        protected global::System.Web.UI.WebControls.HiddenField hfXQUERY;
        protected global::System.Web.UI.WebControls.HiddenField hfUQuery;
        protected global::System.Web.UI.WebControls.HiddenField hfStartDate;
        protected global::System.Web.UI.WebControls.HiddenField hfEndDate;
        protected global::System.Web.UI.WebControls.HiddenField hfLoginYear;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidCompany;
        protected global::System.Web.UI.WebControls.Button btnEmploeeLoadData;
        protected global::System.Web.UI.WebControls.ValidationSummary vsCaree;
        protected global::System.Web.UI.WebControls.Label lblHeaderEmpId;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmployeeID;
        protected global::System.Web.UI.WebControls.TextBox txtEmployeeIDSearch;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnEmployeeSearch;
        protected global::System.Web.UI.WebControls.Label lblHeaderName;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmployeeName;
        protected global::System.Web.UI.WebControls.TextBox txtEmployeeSearchName;
        protected global::System.Web.UI.WebControls.Label lbHeaderPayGroup;
        protected global::System.Web.UI.WebControls.Label lblEmpPayGroup;
        protected global::System.Web.UI.WebControls.Label lblProgressionDataHead;
        protected global::System.Web.UI.WebControls.Label lblCareerMessage;
        protected global::System.Web.UI.WebControls.Label lblCarrerMessageError;
        protected global::System.Web.UI.WebControls.Label lblIncrementEffectiveDate;
        protected global::System.Web.UI.WebControls.TextBox dtpIncreEffDate;
        protected global::System.Web.UI.WebControls.Button btnIncreEffDate;
        protected global::System.Web.UI.WebControls.Label Label7;
        protected global::AjaxControlToolkit.CalendarExtender CEIncreEffDate;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator3;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator4;
        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox inputGenerateHiredDate;
        protected global::System.Web.UI.WebControls.Label lblOldSalary;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtOldSalary;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected global::System.Web.UI.WebControls.Label lblIncrePaidDate;
        protected global::System.Web.UI.WebControls.TextBox dtpIncrePaidDate;
        protected global::System.Web.UI.WebControls.Button btnIncrePaidDate;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::AjaxControlToolkit.CalendarExtender CEIncrePaidDate;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator2;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator5;
        protected global::System.Web.UI.WebControls.CompareValidator CompareValidator1;
        protected global::System.Web.UI.WebControls.Label lblIncrement;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtIncrement;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
        protected global::System.Web.UI.WebControls.Label lblIncReviewDate;
        protected global::System.Web.UI.WebControls.TextBox dtpIncreRevDate;
        protected global::System.Web.UI.WebControls.Button btnIncRevDate;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::AjaxControlToolkit.CalendarExtender CEIncRevDate;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
        protected global::System.Web.UI.WebControls.Label lblNewSalary;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtNewSalary;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator3;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl spanGrossRate;
        protected global::System.Web.UI.WebControls.Label lblGrossRate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtGrossRate;
        protected global::System.Web.UI.WebControls.Button btnGrossRate;
        protected global::System.Web.UI.WebControls.Label lblTransProrevDate;
        protected global::System.Web.UI.WebControls.TextBox dtpTransferPromotionRev;
        protected global::System.Web.UI.WebControls.Button btnTraProRev;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::AjaxControlToolkit.CalendarExtender CETraProRev;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator4;
        protected global::System.Web.UI.WebControls.Label lblSalaryType;
        protected global::System.Web.UI.WebControls.DropDownList ddlSalaryType;
        protected global::System.Web.UI.WebControls.Label lblSalaryPercent;
        protected global::System.Web.UI.WebControls.TextBox txtSalaryTypePercent;
        protected global::System.Web.UI.WebControls.Label lblProgressionCode;
        protected global::System.Web.UI.WebControls.DropDownList ddlProgressionCode;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator6;
        protected global::System.Web.UI.WebControls.Label lblSalaryRangeScale;
        protected global::System.Web.UI.WebControls.DropDownList ddlSalaryRange;
        protected global::System.Web.UI.WebControls.Label lblDepartment;
        protected global::System.Web.UI.WebControls.DropDownList ddlDepartment;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator9;
        protected global::System.Web.UI.WebControls.Label lblSection;
        protected global::System.Web.UI.WebControls.DropDownList ddlSection;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator10;
        protected global::System.Web.UI.WebControls.Label lblCategory;
        protected global::System.Web.UI.WebControls.DropDownList ddlCategory;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator11;
        protected global::System.Web.UI.WebControls.Label lblJobGrade;
        protected global::System.Web.UI.WebControls.DropDownList ddlJobGrade;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator12;
        protected global::System.Web.UI.WebControls.Label lblOccupation;
        protected global::System.Web.UI.WebControls.DropDownList ddlOccupation;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator13;
        protected global::System.Web.UI.WebControls.Label lblAppraisalGrade;
        protected global::System.Web.UI.WebControls.DropDownList ddlAppraisalGrade;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator14;
        protected global::System.Web.UI.WebControls.Label lblCostCenter;
        protected global::System.Web.UI.WebControls.DropDownList ddlCostCenter;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator15;
        protected global::System.Web.UI.WebControls.Label lblClassification;
        protected global::System.Web.UI.WebControls.DropDownList ddlClassification;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator16;
        protected global::System.Web.UI.WebControls.Label lblCompany;
        protected global::System.Web.UI.WebControls.DropDownList ddlCompany;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator7;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator8;
        protected global::System.Web.UI.WebControls.Label lblDivision;
        protected global::System.Web.UI.WebControls.DropDownList ddlDivisionCode;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator17;
        protected global::System.Web.UI.WebControls.Label lblReason;
        protected global::System.Web.UI.WebControls.TextBox txtReason;
        protected global::System.Web.UI.WebControls.Label lblPayGroupByCategory;
        protected global::System.Web.UI.WebControls.TextBox txtPayGroupByCategory;
        protected global::System.Web.UI.WebControls.Label lblRemark;
        protected global::System.Web.UI.WebControls.TextBox txtRemark;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl pnlMVC;
        protected global::System.Web.UI.WebControls.Label lblMVC;
        protected global::System.Web.UI.HtmlControls.HtmlTable tblMVC;
        protected global::System.Web.UI.WebControls.Label lblAIncrePercent;
        protected global::System.Web.UI.HtmlControls.HtmlInputText textAIncrePercent;
        protected global::System.Web.UI.WebControls.Label lblAIncAmt;
        protected global::System.Web.UI.HtmlControls.HtmlInputText textAIncrementAmount;
        protected global::System.Web.UI.WebControls.Label lblMvcIcPer;
        protected global::System.Web.UI.HtmlControls.HtmlInputText textMVCIncrePercent;
        protected global::System.Web.UI.WebControls.Label lblMvcIncAmt;
        protected global::System.Web.UI.HtmlControls.HtmlInputText textMvcIncrementAmount;
        protected global::System.Web.UI.WebControls.Label lblMvcAccuPer;
        protected global::System.Web.UI.HtmlControls.HtmlInputText textMVCAccumPercent;
        protected global::System.Web.UI.WebControls.Label lblMvcAccAmt;
        protected global::System.Web.UI.HtmlControls.HtmlInputText textMVCAccumAmount;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfMvcMethod;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfMvcScheme;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfMvcRound;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfMgtMvc;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfNMgtMvc;
        /// <summary>
        /// Holds "TORMENEX" when the payroll token's custom flag is "1" and is empty otherwise, so
        /// script can branch on it.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfIsCustApp;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfMvcIncPercent;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfMvcAccumPercent;
        protected global::System.Web.UI.WebControls.Button btnNew;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnDelete;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Button btnFirst;
        protected global::System.Web.UI.WebControls.Button btnPrevious;
        protected global::System.Web.UI.WebControls.Button btnNext;
        protected global::System.Web.UI.WebControls.Button btnLast;
        protected global::System.Web.UI.WebControls.GridView gvEmpUpdateCareer;
        protected global::System.Web.UI.WebControls.HiddenField hfCarrerID;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidResignationCreateDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden isCodeSetupAdded;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfProCode;
        /// <summary>
        /// Filled on first load only when the progression grid has rows, with the progression code
        /// that ddlProgressionCode shows after binding.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfProCodeOld;
        /// <summary>
        /// Set alongside hfProCodeOld from dtpIncreEffDate after CareerFillDateTime has filled the
        /// date boxes.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfEffectiveDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfDept_Cost_Change;
        protected global::AjaxControlToolkit.ModalPopupExtender mpePopup;
        protected global::AjaxControlToolkit.ConfirmButtonExtender confirmDeleteExt;
        protected global::System.Web.UI.WebControls.Panel pnlPopupDelete;
        protected global::System.Web.UI.WebControls.Label lblMsg;
        protected global::System.Web.UI.WebControls.Label lblConfirmMsg;
        protected global::System.Web.UI.WebControls.Button btnPopupOk;
        protected global::System.Web.UI.WebControls.Button btnPopupCancel;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeCodeSetup;
        protected global::System.Web.UI.WebControls.Panel pnlCodeSetup;
        protected global::System.Web.UI.WebControls.Label lblCodeSetuplookup;
        protected global::System.Web.UI.WebControls.Button btnClose;
        protected global::System.Web.UI.WebControls.Button btnFakeTargetControl;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeCostCenter;
        protected global::System.Web.UI.WebControls.Panel pnlCostCtr;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl IFrameCostCenterAllocation;
        protected global::System.Web.UI.WebControls.Button btnFakeCostCtr;
        protected global::System.Web.UI.WebControls.HiddenField hfFakeOk;
        protected global::System.Web.UI.WebControls.HiddenField hfFakeClose;
        protected global::System.Web.UI.WebControls.HiddenField hfHiredDate;
        protected global::System.Web.UI.WebControls.HiddenField hfCostCtr;
        protected global::System.Web.UI.WebControls.HiddenField hfCostCtrValue;
        protected global::System.Web.UI.WebControls.HiddenField isHideWage;
        protected global::System.Web.UI.WebControls.HiddenField hfCategory;
        protected global::System.Web.UI.WebControls.HiddenField hfDepartment;
        protected global::System.Web.UI.WebControls.HiddenField hfCompany;
        protected global::System.Web.UI.WebControls.Panel pnlConfirmLastPaydate;
        protected global::System.Web.UI.WebControls.Label Label9;
        protected global::System.Web.UI.WebControls.Label lblMessageConfirm;
        protected global::System.Web.UI.WebControls.Button btnYesproceed;
        protected global::System.Web.UI.WebControls.Button btnNoProcess;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeConfirmLastPaydate;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden idfake;
        protected global::System.Web.UI.WebControls.Panel pnlGrossRate;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.Label lblGrNewSal;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtNewSalaryGr;
        protected global::System.Web.UI.WebControls.Label lblHE;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtHolidayEncashment;
        protected global::System.Web.UI.WebControls.Label lblALE;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtAnnualLeaveEncashment;
        protected global::System.Web.UI.WebControls.Label lblAllow3;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtAllow3;
        protected global::System.Web.UI.WebControls.Label lblAllow8;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtAllow8;
        protected global::System.Web.UI.WebControls.Label lblAllow4;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtAllow4;
        protected global::System.Web.UI.WebControls.Label lblAllow9;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtAllow9;
        protected global::System.Web.UI.WebControls.Label lblAllow5;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtAllow5;
        protected global::System.Web.UI.WebControls.Label lblAllow10;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtAllow10;
        protected global::System.Web.UI.WebControls.Label lblAllow6;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtAllow6;
        protected global::System.Web.UI.WebControls.Label lblAllow11;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtAllow11;
        protected global::System.Web.UI.WebControls.Label lblAllow7;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtAllow7;
        protected global::System.Web.UI.WebControls.Label lblAllow12;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtAllow12;
        protected global::System.Web.UI.WebControls.Button btnCalculateGrossRate;
        protected global::System.Web.UI.WebControls.Label lblTotal;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtTotal;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeGrossRatte;
        protected global::System.Web.UI.WebControls.HiddenField hfGrOk;
        protected global::System.Web.UI.WebControls.HiddenField hfGrCancel;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeConfirmPayGroup;
        protected global::AjaxControlToolkit.ConfirmButtonExtender cbeAutoPrompt;
        protected global::System.Web.UI.WebControls.Panel pnlConfirmPayGroup;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.Label lblMsgPayGroup;
        protected global::System.Web.UI.WebControls.Button btnGeneratePayGroupYes;
        protected global::System.Web.UI.WebControls.Button btnGeneratePayGroupNo;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeSalaryRangePopup;
        protected global::AjaxControlToolkit.ConfirmButtonExtender cbeSalaryRangePopup;
        protected global::System.Web.UI.WebControls.Panel pnlSalaryRange;
        protected global::System.Web.UI.WebControls.Label Label8;
        protected global::System.Web.UI.WebControls.Label lblSalExceedMsg;
        protected global::System.Web.UI.WebControls.Button btnYesSalaryRnage;
        protected global::System.Web.UI.WebControls.Button btnNoSalaryRange;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeEmpSearch;
        protected global::System.Web.UI.WebControls.Panel pnlEmpSearch;
        protected global::System.Web.UI.WebControls.Label Label11;
        protected global::System.Web.UI.WebControls.Button Button2;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeReCalculateCode;
        protected global::AjaxControlToolkit.ConfirmButtonExtender cbeReCalculateCode;
        protected global::System.Web.UI.WebControls.Panel pnlRecalculateCode;
        protected global::System.Web.UI.WebControls.Label Label12;
        protected global::System.Web.UI.WebControls.Label Label13;
        protected global::System.Web.UI.WebControls.Button btnRecalculateYes;
        protected global::System.Web.UI.WebControls.Button btnRecalculateNo;
        protected global::System.Web.UI.WebControls.HiddenField hfGetEmpNo;
        protected global::System.Web.UI.WebControls.HiddenField hfEmpName;
        protected global::System.Web.UI.WebControls.Button btnFakeEmpSearch;
        protected global::System.Web.UI.WebControls.Button btnHidden;
        protected global::System.Web.UI.WebControls.Button btnFakeAutoPrompt;
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            ((HtmlAnchor)this.Master.FindControl("node_1005010_200011")).Attributes.Add("class", "pressed");
            Session["period"] = null;


            if (Session["LoginToken"] == null || Session["DbToken"] == null)
            {
                // Response.Redirect with one argument ends the response, so no code below runs for
                // a request without both tokens.
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/timeout.html");
            }

            // Open database as early as possible when a new page is initialized.

            if (!IsPostBack)
            {
                OpenDB();  //open database connection once when page load.
            }

            Session["delete_emp_pros"] = null; //value is set in case select delete popup button event in some code behind function.
            lblCareerMessage.Text = string.Empty;
            lblCarrerMessageError.Text = string.Empty;

            // The dirty-data settings and the optional "new" message are applied only on the first
            // GET; the four bypass IDs match the btnSave, btnDelete, btnCancel and btnNew fields.
            if (!Page.IsPostBack)
            {
                this.CheckForDataChanges = true;
                this.BypassPromptIds = new string[] { "btnSave", "btnDelete", "btnCancel" , "btnNew"};
                this.PageTitle = "EMS Career BasePage Features";

                // A "param=new" query string shows a save-success message here and, further down,
                // forces the pay group to be read again from the employee record.
                if (Request.QueryString["param"] != null && Request.QueryString["param"] == "new")
                {
                    MsgBoxPayroll(Page, MessageIcon.Info, "Employee Details has been save Successfully!<br>Please fill the Career.", false);
                }

            }


            LoginToken loginToken = Session["LoginToken"] as LoginToken;
            ePayrollToken ePToken = Session["EPayrollToken"] as ePayrollToken;

            if (loginToken != null)
            {
                userID = loginToken.EmpNo;
                sCycle = loginToken.Cycle;
                sPeriod = loginToken.Period;
                sYear = loginToken.Year;
                sMonth = loginToken.Month;

                // Both strings put the day first, so parsing depends on a current culture that
                // reads day/month/year. For example, with sYear "2024" the bounds are 1 January
                // and 31 December of that year.
                FromDate = Convert.ToDateTime("01/01/" + sYear);
                ToDate = Convert.ToDateTime("31/12/" + sYear);
            }

            if (ePToken != null)
            {
                XQuery = ePToken.XQuery;
                epayrollUserID = ePToken.SUserId; // For auditing.
                if (string.IsNullOrEmpty(epayrollUserID))
                {
                    epayrollUserID = userID;
                }

                sCompanyCode = ePToken.SCompanyCode;
                // The match ignores case, so "all" or "All" also becomes "NONE". ToUpper throws if
                // the token's company code is null.
                if (sCompanyCode.ToUpper() == "ALL")
                {
                    sCompanyCode = "NONE";
                }

                sEpayCusTORMENEX = ePToken.Payroll_Custom_TORMENEX;
                sChangeCategory = ePToken.sChangeCategryDisabled;
                sChangeDepCostAutoDisable = ePToken.sChangedDepCostAutoDisabled;
                sCareerPaygroupDisable = ePToken.sCareerPayGroupEnabled;

                sProjectYear = ePToken.sProjectYear;
                // Only an empty string triggers the fixed default year; a null value is not
                // replaced.
                if (sProjectYear == string.Empty)
                {
                    sProjectYear = "2010";
                }

                // Empty flags become "0" before the custom-mode checks. For a non-TORMENEX token,
                // sChangeCategory is then cleared to "" in the else branch below, so "0" survives
                // only in custom mode.
                if (sChangeCategory == "") sChangeCategory = "0";
                if (sCareerPaygroupDisable == "") sCareerPaygroupDisable = "0";
                if (sChangeDepCostAutoDisable == "") sChangeDepCostAutoDisable = "0";

                // Custom mode is on only when the flag is exactly "1"; any other value, including
                // "0", hides the gross rate span.
                if (sEpayCusTORMENEX == "1")
                {
                    hfIsCustApp.Value = "TORMENEX";

                    spanGrossRate.Visible = true;
                }
                else
                {
                    hfIsCustApp.Value = string.Empty;
                    spanGrossRate.Visible = false;
                }

                if (sEpayCusTORMENEX == "1")
                {
                    hfDept_Cost_Change.Value = sChangeDepCostAutoDisable;
                }
                else
                {
                    //if the hfDept_Cost_Change value is true. cost centre will be disable. Else false = cost centre will be able to edit.
                    hfDept_Cost_Change.Value = "";
                    sChangeCategory = "";
                }

                // Despite its name, sCareerPaygroupDisable holds the token's
                // sCareerPayGroupEnabled value, and "1" shows the pay-group-by-category label and
                // box.
                if (sCareerPaygroupDisable == "1")
                {
                    lblPayGroupByCategory.Visible = true;
                    txtPayGroupByCategory.Visible = true;
                }
                else
                {
                    lblPayGroupByCategory.Visible = false;
                    txtPayGroupByCategory.Visible = false;
                }

                country = ePToken.Country;
                sDisableUpdateSalary = ePToken.IsDisableUpdateSalary;
                sShowAllCompany = ePToken.ShowAllCompany;
                sEmpCompanyCode = ePToken.SEmpCompanyCode;
                sShowDropdownList = ePToken.ShowDropdownList;

                hfIsShowDropdown.Value = sShowDropdownList;
            }

            try
            {
                //=== Initialization ===============

                if (!Page.IsPostBack)
                {
                    // UQuery is built here only on the first GET; on postbacks the hidden field at
                    // the end of Page_Load receives whatever UQuery holds at that point.
                    UQuery = adtEmsGlobal.EmsGlobalQuery();

                    //Get list of employees into a dropdown list.
                    empddlDatabinding();
                    // With an empty employee list, any stored selection is dropped so the
                    // first-load restore below does not try to select a missing employee.
                    if (ddlEmployeeID.Items.Count == 0)
                    {
                        Session["empIDSelected"] = null;
                    }

                }

                // Any value other than "F", including empty or null, uses the dropdowns. In that
                // case empID ends up as the name dropdown's selected value, which the restore
                // below sets to the same employee number as the ID dropdown.
                if (sShowDropdownList != "F")
                {
                    empID = ddlEmployeeID.SelectedValue;
                    empName = ddlEmployeeName.SelectedValue;
                    empID = empName;
                }
                else
                {
                    // In "F" mode the employee number comes from the free-text search box, which
                    // may be empty on first load.
                    empID = txtEmployeeIDSearch.Text;
                }

                // Initialize a new the record.
                if (!Page.IsPostBack)
                {
                    // Lookups are bound before the stored employee is selected and before the grid
                    // is bound, so the grid's values can select items that already exist in the
                    // lookup lists.
                    CareerDataBinding();
                    HideSelectColumn();

                    // Restores the employee chosen on an earlier request. Setting SelectedValue to
                    // a value that is not in a populated list throws ArgumentOutOfRangeException,
                    // so the stored number must be present in both dropdowns.
                    if (Session["empIDSelected"] != null)
                    {
                        empID = Session["empIDSelected"].ToString();
                        ddlEmployeeID.SelectedValue = empID;
                        ddlEmployeeName.SelectedValue = empID;
                    }

                    // A missing employee number shows an error and clears the form instead of
                    // binding the grid. The code still goes on to fill dates and store the session
                    // selection.
                    if (empID == null || empID == string.Empty)
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, " Employe record not found.", false);
                        CareerClearData();
                    }
                    else
                    {
                        ProgressionGVDataBind(empID);
                        // Captured after ProgressionGVDataBind, so it holds the cost centre that
                        // binding left selected rather than the list's default.
                        Session["oldcostcentre"] = ddlCostCenter.SelectedValue;
                    }

                    CareerFillDateTime();

                    // The snapshot is taken only when at least one progression row exists; with an
                    // empty grid both hidden fields keep their previous values.
                    if (gvEmpUpdateCareer.Rows.Count > 0)
                    {
                        hfEffectiveDate.Value = dtpIncreEffDate.Text;
                        hfProCodeOld.Value = ddlProgressionCode.SelectedValue;
                    }
                 }

                // Runs on every request so the next first load can restore the same employee. In
                // "F" mode the search box is tried first, then ViewState["vsEmpNo"], and only then
                // the ID dropdown.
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
                    else if (this.ViewState["vsEmpNo"] != null)
                    {
                        Session["empIDSelected"] = this.ViewState["vsEmpNo"].ToString();
                    }
                    else
                    {
                        Session["empIDSelected"] = ddlEmployeeID.SelectedValue;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // A pay group stored in session takes priority; without one it is looked up for empID,
            // which may be empty when no employee is selected.
            if (Session["paygroup"] != null)
            {
                sPaygroup = Session["paygroup"].ToString();
                lblEmpPayGroup.Text = sPaygroup;
            }
            else
            {
                getEmpPayGroup(empID);
            }

            if (!this.IsPostBack)
            {
                // On a first load reached with "param=new", the pay group is read again from the
                // employee even if the session already supplied one.
                if (Request.QueryString["param"] != null && Request.QueryString["param"] == "new")
                {
                    getEmpPayGroup(empID);
                }

                UserAccess();

                MoveButtonDisable();
            }

            // Session["totalEmp"] holds an int in this branch and a string in the other, so a
            // reader has to convert the value rather than cast it.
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

            // Called after every load-time change to the controls above.
            SetDirtyOff();

            // The audit entry and the list colouring use DbConn, which is opened only on the first
            // GET. When SetBgColorEmployeeDatabind returns false, its ErrMsg is shown and the
            // connection is closed at once.
            if (!Page.IsPostBack)
            {
                auditmain = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
                // Logs a VIEW action for the selected employee, stamped with the current time and
                // the login period and cycle, under the payroll user ID that falls back to the
                // login employee number.
                auditmain.Generate("EMP_PROS", "EMS-CAREER", "", "", epayrollUserID, System.DateTime.Now, empID, "VIEW", "EMS-CAREER Log in", "", sPeriod, sCycle);

                if (!adtEmsGlobal.SetBgColorEmployeeDatabind(ref DbConn, false, empID, ddlEmployeeID, ddlEmployeeName
                                                            , sMonth, sYear, sShowDropdownList, txtEmployeeIDSearch, txtEmployeeSearchName))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false);
                    CloseDB();
                }

            }
            // Runs on every request, including postbacks where this method did not open the
            // connection.
            CloseDB();
            // In "F" mode the search box, name box and search button are re-enabled on each
            // request, whatever earlier code set them to.
            if (sShowDropdownList == "F")
            {
                txtEmployeeIDSearch.Enabled = true;
                txtEmployeeSearchName.Enabled = true;
                btnEmployeeSearch.Disabled = false;
            }

            hfXQUERY.Value = XQuery;
            hfUQuery.Value = UQuery;
            // Fixed MM-dd-yyyy formatting gives client script the same layout whatever the server
            // culture is.
            hfStartDate.Value = FromDate.ToString("MM-dd-yyyy");
            hfEndDate.Value = ToDate.ToString("MM-dd-yyyy");
            hfLoginYear.Value = sYear;
        }

        /// <summary>
        /// EnableSession is needed for a static page method to read HttpContext.Current.Session.
        /// </summary>
        [WebMethod(EnableSession = true)]
        [ScriptMethod]
        public static string GetEmployeeSearchID(string xQuery, string uQuery, string startdate, string enddate, string loginyear)
        {
            // The xQuery and uQuery arguments are not passed on. The query comes from the
            // session's payroll token (empty when there is no token), and a fresh EMSGlobal
            // instance builds the second query. The date and year arguments are passed through as
            // received.
            string results = string.Empty;
            ePayrollToken ePToken = HttpContext.Current.Session["EPayrollToken"] as ePayrollToken;
            results = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.GetEmployeeSearchID((ePToken != null ? ePToken.XQuery : null) ?? string.Empty, new Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal().EmsGlobalQuery(), startdate, enddate, loginyear);
            return results;
        }

        /// <summary>
        /// Three cases follow the token's salary flag: "Y" disables every salary and MVC input and
        /// the gross rate button; any other non-empty value enables the MVC and gross rate inputs
        /// and makes old salary, or new salary and increment, read-only by progression code; null
        /// or empty enables everything.
        /// </summary>
        protected void DisabledUpdateSalary()
        {
            if (!string.IsNullOrEmpty(sDisableUpdateSalary))
            {
                if (sDisableUpdateSalary == "Y")
                {
                    // Disabled inputs are not posted back by the browser, so under "Y" their
                    // values do not reach the server on submit.
                    txtOldSalary.Disabled = true;
                    txtIncrement.Disabled = true;
                    txtNewSalary.Disabled = true;
                    txtGrossRate.Disabled = true;
                    textAIncrementAmount.Disabled = true;
                    textAIncrePercent.Disabled = true;
                    textMVCAccumAmount.Disabled = true;
                    textMVCAccumPercent.Disabled = true;
                    textMvcIncrementAmount.Disabled = true;
                    textMVCIncrePercent.Disabled = true;
                    //To set read only for gross rate.
                    btnGrossRate.Enabled = false;
                }
                else
                {
                    // Trimmed and upper-cased before matching, so " rejoin " becomes "REJOIN" and
                    // takes the first branch.
                    String proCode = ddlProgressionCode.SelectedValue.ToUpper().Trim();

                    // For these four codes the employee starts from an entered old salary: the old
                    // salary is editable and the new salary and increment are read-only. For every
                    // other code the reverse holds.
                    if ((proCode == "FJOIN") || (proCode == "FSTART") || (proCode == "REJOIN") || (proCode == "REHIRED"))
                    {
                        // The readonly attribute blocks typing but still lets the browser post the
                        // value, unlike Disabled.
                        txtNewSalary.Attributes.Add("readonly", "readonly");
                        txtIncrement.Attributes.Add("readonly", "readonly");
                        txtOldSalary.Attributes.Remove("readonly");
                    }
                    else
                    {
                        txtOldSalary.Attributes.Add("readonly", "readonly");
                        txtNewSalary.Attributes.Remove("readonly");
                        txtIncrement.Attributes.Remove("readonly");
                    }

                    txtGrossRate.Disabled = false;
                    textAIncrementAmount.Disabled = false;
                    textAIncrePercent.Disabled = false;
                    textMVCAccumAmount.Disabled = false;
                    textMVCAccumPercent.Disabled = false;
                    textMvcIncrementAmount.Disabled = false;
                    textMVCIncrePercent.Disabled = false;
                    //To set write for gross rate.
                    btnGrossRate.Enabled = true;
                }
            }
            else
            {

                // With no flag set, all salary inputs are enabled; readonly attributes added on an
                // earlier call stay on the controls, because this branch does not remove them.
                txtOldSalary.Disabled = false;
                txtNewSalary.Disabled = false;
                txtIncrement.Disabled = false;
                txtGrossRate.Disabled = false;
                textAIncrementAmount.Disabled = false;
                textAIncrePercent.Disabled = false;
                textMVCAccumAmount.Disabled = false;
                textMVCAccumPercent.Disabled = false;
                textMvcIncrementAmount.Disabled = false;
                textMVCIncrePercent.Disabled = false;
                btnGrossRate.Enabled = true;
            }
        }
    }
}
