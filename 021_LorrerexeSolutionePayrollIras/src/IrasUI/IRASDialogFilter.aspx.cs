/*
 * Drives a popup print dialog for IRAS reports. Each load reads the report type from the "param"
 * query value, shapes the dialog's controls for that type, and on first load fills the revision,
 * employee, department and cost centre lists from the database. Page_Load reads the session tokens
 * and setup parameters first, because InitializeComponent relies on the report type, the
 * per-employee PDF flag and the IRAS API flag to decide which options and buttons appear. The load
 * stops early if the company registration number is missing, if wage hiding applies, or if an
 * IR8A-type report finds blank address country mappings. The item object carries the year,
 * periods, company and filters to the rest of the page.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.eSolution.Class;
using EO.Web;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.Class.DatabaseAdapter;
using Lorrerex.Solution.Shared;
using Lorrerex.WebUtil;
using System.Diagnostics;
using Lorrerex.DbUtil;
using FlexCel.Core;
using FlexCel.Report;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
#endregion

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRASDialogFilter : IrasBasePage
    {
        #region Declaration
        /// <summary>
        /// Tokens are read from the session on every load; loginToken supplies the year and period,
        /// and ePayrollToken supplies the company, user and query values.
        /// </summary>
        private AccessToken accessToken;
        private LoginToken loginToken;
        private PayrollToken ePayrollToken;
        /// <summary>
        /// True only when the split_pdf setup parameter is "1"; it is one of the conditions for
        /// showing the per-employee PDF button.
        /// </summary>
        bool EMPID;
        /// <summary>
        /// Tokens of the file-name format split at commas, set only when EMPID is true.
        /// </summary>
        List<string> FormatList;
        private string _AutoPromptBy;
        #endregion
        #region Controls
        /// <summary>
        /// Fields bound to the page markup by control ID; their visibility and text are set mostly
        /// in InitializeComponent.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected System.Web.UI.WebControls.Button btnChangeOk;
        protected System.Web.UI.WebControls.Button btnChangeCancel;
        protected System.Web.UI.UpdatePanel updatepanel1;
        protected System.Web.UI.HtmlControls.HtmlInputText hfIsGenEIrs;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hfIsDarwinAPICalled;
        protected System.Web.UI.WebControls.CheckBox chkEIras;
        protected System.Web.UI.WebControls.Panel pnlMainDialog;
        protected System.Web.UI.WebControls.Label lblTitle;
        protected AjaxControlToolkit.TabContainer tabDialog;
        protected AjaxControlToolkit.TabPanel tabEmployee;
        protected System.Web.UI.WebControls.RadioButton rdoEmployee;
        protected System.Web.UI.WebControls.Label lblEmployee;
        protected System.Web.UI.WebControls.RadioButton rdoCompany;
        protected System.Web.UI.WebControls.Label lblCompany;
        protected System.Web.UI.WebControls.Label lblSortBy;
        protected System.Web.UI.WebControls.DropDownList ddlSortBy;
        protected System.Web.UI.WebControls.Panel pnlFilter;
        protected System.Web.UI.HtmlControls.HtmlGenericControl fbonus;
        protected System.Web.UI.WebControls.Label lbl4CurrentYear;
        protected System.Web.UI.WebControls.Label lbl4NextYear;
        protected System.Web.UI.HtmlControls.HtmlTableRow contrinbutcpf1;
        protected System.Web.UI.WebControls.Label lblIncludeCpfNextYear;
        protected System.Web.UI.HtmlControls.HtmlTableRow contrinbutcpf2;
        protected System.Web.UI.WebControls.Label lblIncludeCpfCurrentYear;
        protected System.Web.UI.HtmlControls.HtmlGenericControl Fieldset1;
        protected System.Web.UI.WebControls.CheckBox chkIncRCB;
        protected System.Web.UI.WebControls.CheckBox chkIncErCPFAcc;
        protected System.Web.UI.WebControls.Label lbl4PayHisCurrentYear;
        protected System.Web.UI.WebControls.Label lbl4PayHisNextYear;
        protected System.Web.UI.WebControls.CheckBox chkPayHisBonusIn2010;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divFinalFieldset;
        protected System.Web.UI.WebControls.Label lblShowZeroSalary;
        protected System.Web.UI.WebControls.CheckBox chkShowZeroSalary;
        protected System.Web.UI.WebControls.Label lblToPrintIR8EHeading;
        protected System.Web.UI.WebControls.CheckBox chkToPrintIR8EHeading;
        protected System.Web.UI.WebControls.Label lblPrintEmpNo;
        protected System.Web.UI.WebControls.CheckBox chkPrintEmpNo;
        protected System.Web.UI.HtmlControls.HtmlTableRow recalExcessVolEr;
        protected System.Web.UI.WebControls.Label lblRecalculateExcessOfCpfer;
        protected System.Web.UI.WebControls.CheckBox chkRecalcuateExcessVol;
        protected System.Web.UI.WebControls.Label lblPeriodSelection;
        protected System.Web.UI.WebControls.DropDownList ddlPeriod;
        protected System.Web.UI.WebControls.Label lblDoNotRoundFund;
        protected System.Web.UI.WebControls.CheckBox chkDoNotRoundFund;
        protected System.Web.UI.WebControls.Label lblShowRoundDown;
        protected System.Web.UI.WebControls.CheckBox chkShowRoundDown;
        protected System.Web.UI.WebControls.Label lblExcludeIR21;
        protected System.Web.UI.WebControls.Label lblAESNRIC;
        protected System.Web.UI.WebControls.CheckBox chkAESNRIC;
        protected System.Web.UI.HtmlControls.HtmlTable tblCpf;
        protected System.Web.UI.WebControls.Label lblNameOfCPF;
        protected System.Web.UI.WebControls.DropDownList ddlNameofCpf;
        protected System.Web.UI.HtmlControls.HtmlTable tblBatchInd;
        protected System.Web.UI.WebControls.Label lblBatchIndicator;
        protected System.Web.UI.WebControls.Label lblRevision;
        protected System.Web.UI.WebControls.DropDownList ddlRevision;
        protected System.Web.UI.HtmlControls.HtmlTable tblPrintDate;
        protected System.Web.UI.HtmlControls.HtmlTable tblTotalCount;
        protected System.Web.UI.HtmlControls.HtmlTable tblTotalZeroPayCount;
        protected System.Web.UI.WebControls.Panel pnlApp8B;
        protected System.Web.UI.WebControls.Label lblPrintEmpNoA8B;
        protected System.Web.UI.WebControls.CheckBox chkPrintEmpNoA8B;
        protected System.Web.UI.WebControls.Label lblPrintForm8E;
        protected System.Web.UI.WebControls.CheckBox chkPrintForm8E;
        protected System.Web.UI.WebControls.Label lblRevisedCopy;
        protected System.Web.UI.WebControls.CheckBox chkPrintRevisedCopy;
        protected System.Web.UI.WebControls.Label lblOrderByName;
        protected System.Web.UI.WebControls.CheckBox chkOrderByName;
        protected AjaxControlToolkit.TabPanel tabDepartment;
        protected System.Web.UI.HtmlControls.HtmlGenericControl div1;
        protected System.Web.UI.WebControls.GridView gvDepartment;
        protected AjaxControlToolkit.TabPanel tabCostCentre;
        protected System.Web.UI.HtmlControls.HtmlGenericControl div2;
        protected System.Web.UI.WebControls.GridView gvCostCentre;
        protected System.Web.UI.WebControls.Label lblTotalCount;
        protected System.Web.UI.WebControls.Button btnDiagnostic;
        protected System.Web.UI.WebControls.Button btnPrint;
        protected System.Web.UI.WebControls.Button btnPDF;
        protected System.Web.UI.WebControls.Button btnEXCEL;
        protected System.Web.UI.WebControls.Button btnGenerateEIras;
        protected System.Web.UI.WebControls.Button btnPopupApiStatus;
        protected System.Web.UI.WebControls.Button btnPDFBYEMPNO;
        protected System.Web.UI.WebControls.Button btnGetTotalCount;
        protected System.Web.UI.WebControls.Label Label21;
        protected System.Web.UI.WebControls.Label Label22;
        protected System.Web.UI.WebControls.Label Label23;
        protected System.Web.UI.WebControls.Label Label24;
        protected System.Web.UI.WebControls.Label Label25;
        protected System.Web.UI.WebControls.GridView gvApiStatus;
        #endregion
        #region Properties
        /// <summary>
        /// Plain wrapper over _AutoPromptBy with no further logic.
        /// </summary>
        public string AutoPromptBy
        {
            get
            { return _AutoPromptBy; }
            set
            { _AutoPromptBy = value; }
        }
        #endregion
        #region Events Handling

        /// <summary>
        /// Runs on every request, including postbacks. Token and setup reads, InitializeComponent
        /// and the registration-number and wage checks run each time, while list binding and cookie
        /// restoring run only on first load.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // clean the previous instance of year off assessment since the popup window were reloaded
            Session["success_year_off_assessment"] = null;

            // The access token comes from the base page, and the login and payroll tokens come
            // from the session; both session values may be null, and later blocks test for that.
            accessToken = GetAccessToken();

            loginToken = Session["LoginToken"] as LoginToken;
            ePayrollToken = Session["PayrollToken"] as PayrollToken;
            // The per-employee PDF and Excel buttons return files, so they are registered for full
            // postbacks rather than partial UpdatePanel updates.
            ScriptManager1.RegisterPostBackControl(btnPDFBYEMPNO);
            ScriptManager1.RegisterPostBackControl(btnEXCEL);
            BaseAdapter BA = new BaseAdapter();
            // The iras_api value is trimmed once here and compared with "1" both in
            // InitializeComponent and on first load.
            isIrasApi = BA.LoadSetupParam("iras_api", "ePayroll").ToString().Trim();
            // With split_pdf set to "1", the file-name format comes from the parameter's
            // description. If the description is blank, the default
            // "EMPNO,_,EMPNAME,_,PERIOD,CYCLE,_,REPORTNAME" splits into eight tokens, such as
            // EMPNO, "_" and REPORTNAME.
            if (BA.LoadSetupParam("split_pdf", "ePayroll") == "1")
            {
                EMPID = true;
                fileformatname = BA.LoadSetupParamDesc("split_pdf", "ePayroll");
                if (fileformatname.ToString().ToTrim() == "")
                {
                    fileformatname = "EMPNO,_,EMPNAME,_,PERIOD,CYCLE,_,REPORTNAME";
                }
                FormatList = fileformatname.Split(',').ToList<string>();
            }
            else
            {
                EMPID = false;
            }
            // The report type comes from the query string if present. If it is still blank after
            // trimming, RequestQueryString supplies it.
            if (Request.QueryString["param"] != null)
            {
                item.sPARAM = Request.QueryString["param"];
            }
            if (item.sPARAM.Trim() == string.Empty)
            {
                item.sPARAM = RequestQueryString();
            }
            string[] types = new string[] { "A", "EXCESS", "CPF", "VOL", "IR8ASUPP", "IRASCHECKLIST", "PAYHIS", "AR", "IR8A", "APP8B", "AES", "IR8ACHECK", "IR8AGRANDTOTAL" };
            // Must run after the report type, EMPID and isIrasApi are set, because every
            // visibility choice in it depends on those three values.
            InitializeComponent();
            // The batch indicator is read from the dropdown on every load, so a postback picks up
            // the user's current choice.
            item.sBatchIndicator = ddlBatchIndi.SelectedValue;
            item.sCompanyCode = ((PayrollToken)Session["PayrollToken"]).SCompanyCode.ToString().Trim();
            item.sProfileCode = "DEFAULT";

            item.sRCBNo = PayrollSession.CompanyRegistrationNumber;
            // Without a registration number, the UEN setup page opens in a dialog and the load
            // ends before any database work.
            if (PayrollSession.CompanyRegistrationNumber == string.Empty)
            {
                JQueryDialogAppendIFrame("", "Company Registration Number", 500, 400, false, true, JQueryUIEffectShow.fold, JQueryUIEffectHide.fold, "IRAS_UENSetup.aspx");
                return;
            }
            else
            {
                if ((LoginToken)Session["LoginToken"] != null)
                {
                    // The IRAS year is the login year plus one, so login year 2023 gives 2024. It
                    // also gives the period range "202301" to "202312" and last year's range
                    // "202201" to "202212".
                    item.sYear = loginToken.Year;
                    item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                    item.sEmpNo = loginToken.EmpNo;
                    item.sCycle = loginToken.Cycle;
                    item.sPeriod = loginToken.Period;
                    item.dFromDate = Convert.ToDateTime("01/01/" + item.sYear);
                    // The "31/12/" string parses only under a culture that reads the day before
                    // the month.
                    item.dToDate = Convert.ToDateTime("31/12/" + item.sYear);
                    item.sFromPeriod = item.sYear + "01";
                    item.sToPeriod = item.sYear + "12";
                    item.sFromLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "01";
                    item.sToLastPeriod = (Convert.ToInt16(item.sYear) - 1).ToString() + "12";
                }
                if ((PayrollToken)Session["PayrollToken"] != null)
                {
                    item.sXquery = ePayrollToken.XQuery;
                    item.sUserID = ePayrollToken.SUserId;
                    // When wages are hidden for the user, a warning is shown, the PDF and E-IRAS
                    // buttons are disabled, and the load stops.
                    if (ePayrollToken.SIsWageHIde == "Y")
                    {
                        MsgBoxPayroll(Page, MessageIcon.Warning, "You do not have access to view due to Hide Wage Query.");
                        btnPDF.Enabled = false;
                        btnGenerateEIras.Enabled = false;
                        return;
                    }
                    item.sCompanyCode = ePayrollToken.SCompanyCode;
                    item.sCountryName = ePayrollToken.Country;
                    // Only "SINGAPORE" sets a country code ("SGD"); other countries leave
                    // sCountryCode unchanged.
                    switch (item.sCountryName)
                    {
                        case "SINGAPORE": item.sCountryCode = "SGD"; break;
                    }
                }
                item.IsMcoVersion = true;
                item.sUquery = adtEG.EmsGlobalQuery();
                item.IsUseProcessedData = PayrollSession.IsUseProcessedData;
                if (!IsPostBack)
                {
                    if (PayrollSession.E_IRAS == "1")
                    {
                        // API status rows are bound only when both E_IRAS and iras_api are "1".
                        if (isIrasApi == "1")
                            BindApiStatus();
                    }
                    IsHasCheckingReport = "";
                    txtPrintDate.Text = DateTime.Now.ToShortDateString();
                    // When visible, the IR21 exclusion box starts checked, except for
                    // IRASCHECKLIST where it starts unchecked. When hidden, it keeps its current
                    // state.
                    if (chkExclude21.Visible && item.sPARAM == "IRASCHECKLIST")
                    {
                        chkExclude21.Checked = false;
                    }
                    else if (chkExclude21.Visible == true)
                    {
                        chkExclude21.Checked = true;
                    }
                    item.IsExcludeIr21Emp = chkExclude21.Checked == true ? true : false;
                    // The revision selector and its label appear only for batch indicator "A" or
                    // "R".
                    ddlRevision.Visible = (ddlBatchIndi.SelectedValue == "A" || ddlBatchIndi.SelectedValue == "R");
                    lblRevision.Visible = (ddlBatchIndi.SelectedValue == "A" || ddlBatchIndi.SelectedValue == "R");
                }
                if (!IsPostBack)
                {
                    // Zero-salary display starts on. The cookie flags below can only switch
                    // options on, because a value other than "T", or a missing one, leaves a
                    // checkbox as it is.
                    chkShowZeroSalary.Checked = true;
                    if (item.sPARAM == "IR8A")
                    {
                        chkToPrintIR8EHeading.Checked = true;
                        // IR8A restores rounding, employee-number, round-down and zero-salary
                        // choices from the IRASdgCookies cookie, and sets the CPF name dropdown
                        // straight from the saved filter value.
                        if (Request.Cookies["IRASdgCookies"] != null)
                        {
                            string rbl1 = Request.Cookies["IRASdgCookies"].Values["ir8a_noround"];
                            string rbl2 = Request.Cookies["IRASdgCookies"].Values["ir8a_printempno"];
                            string rbl3 = Request.Cookies["IRASdgCookies"].Values["ir8a_filtervalue"];
                            string rbl4 = Request.Cookies["IRASdgCookies"].Values["ir8a_showroundown"];
                            string rbl5 = Request.Cookies["IRASdgCookies"].Values["ir8a_showzero"];
                            string rbl6 = Request.Cookies["IRASdgCookies"].Values["ir8a_autocomput"];
                            if (rbl1 == "T")
                                chkDoNotRoundFund.Checked = true;
                            if (rbl2 == "T")
                                chkPrintEmpNo.Checked = true;
                            ddlNameofCpf.SelectedValue = rbl3;
                            if (rbl4 == "T")
                                chkShowRoundDown.Checked = true;
                            if (rbl5 == "T")
                                chkShowZeroSalary.Checked = true;
                        }
                    }
                    if (item.sPARAM == "IR8AGRANDTOTAL")
                    {
                        if (Request.Cookies["IRASdgCookies"] != null)
                        {
                            string rbl1 = Request.Cookies["IRASdgCookies"].Values["gt_noround"];
                            string rbl2 = Request.Cookies["IRASdgCookies"].Values["gt_showroundown"];
                            string rbl3 = Request.Cookies["IRASdgCookies"].Values["gt_showzero"];

                            if (rbl1 == "T") chkDoNotRoundFund.Checked = true;
                            if (rbl2 == "T") chkShowRoundDown.Checked = true;
                            if (rbl3 == "T") chkShowZeroSalary.Checked = true;
                        }
                    }
                    // Appendix 8A reads its own employee-number key but shares the
                    // ir8a_showroundown key with IR8A.
                    if (item.sPARAM == "A")
                    {
                        if (Request.Cookies["IRASdgCookies"] != null)
                        {
                            string rbl2 = Request.Cookies["IRASdgCookies"].Values["ira8a_printempno"];
                            if (rbl2 == "T") chkPrintEmpNo.Checked = true;

                            string rbl6 = Request.Cookies["IRASdgCookies"].Values["ir8a_showroundown"];
                            if (rbl6 == "T") chkShowRoundDown.Checked = true;


                        }
                    }
                    if (item.sPARAM == "APP8B")
                    {
                        if (Request.Cookies["IRASdgCookies"] != null)
                        {
                            string rbl2 = Request.Cookies["IRASdgCookies"].Values["app8b_printempno"];
                            if (rbl2 == "T") chkPrintEmpNoA8B.Checked = true;
                        }
                    }
                    // The connection opened here is used by the mapping check and the list binding
                    // below, and it is closed before the early return and at the end of the load.
                    OpenDB();
                    // For IR8A, IR8ASUPP and IR8ACHECK, any row of blank address country mapping
                    // sends the user to the mapping page instead of showing the dialog.
                    if (item.sPARAM == "IR8A" || item.sPARAM == "IR8ASUPP" || item.sPARAM == "IR8ACHECK")
                    {
                        IRASAdapter aIras = new IRASAdapter();
                        DataTable dt = new DataTable();
                        aIras.GetIrasAddressCountryMappingBlank(ref DbConn, ref dt);
                        if (dt.Rows.Count > 0)
                        {
                            MsgBox.PromptAndRedirectToParent(this.Page, "Please complete Address Country Code mapping.", "AddressCountryCodeMapping.aspx");
                            CloseDB();
                            return;
                        }
                    }
                    item.sCompanyCode = ((PayrollToken)Session["PayrollToken"]).SCompanyCode.ToString().Trim();
                    // BindRevision must fill the revision list before its selected value is
                    // converted into item.iRevision.
                    BindRevision(item);
                    item.iRevision = Convert.ToInt16(ddlRevision.SelectedValue);
                    BindEmployee(ddlEmployeeFrom, ddlEmployeeTo, item);
                    DepartmentDataBind(ref DbConn, false, item);
                    CostCentreDataBind(ref DbConn, false, item);
                    // Pay history hides both CPF contribution rows, clears the bonus and CPF
                    // checkboxes, and passes the login year to BonusSPParamter.
                    if (item.sPARAM == "PAYHIS")
                    {
                        contrinbutcpf1.Visible = false;
                        contrinbutcpf2.Visible = false;
                        chkBonusIn2010.Checked = false;
                        chkInlucdeCPFNextYear.Checked = false;
                        chkInlucdeCPFCurrentYear.Checked = false;
                        BonusSPParamter(Convert.ToInt32(LoginSession.Year));
                    }
                    // The total count shown is the number of entries in the From employee list. An
                    // empty list disables the PDF and E-IRAS buttons.
                    if (ddlEmployeeFrom != null)
                    {
                        lblTotalCount.Text = ddlEmployeeFrom.Items.Count.ToString();
                        if (ddlEmployeeFrom.Items.Count == 0)
                        {
                            btnPDF.Enabled = false;
                            btnGenerateEIras.Enabled = false;
                        }
                    }
                }
                // The confirm dialog and the "AlertIrasCheck" alert box are registered on every
                // load that gets this far, including postbacks.
                JqueryConfirmDialog(85);
                JqueryAlertBox(MessageIcon.Info, "AlertIrasCheck");
                // The dirty-data check runs only on first load, for IR8A, IR8AGRANDTOTAL and
                // IR8ACHECK, and only when processed data is in use ("1").
                if (!IsPostBack)
                    if ((item.sPARAM == "IR8A" || item.sPARAM == "IR8AGRANDTOTAL" || item.sPARAM == "IR8ACHECK") && PayrollSession.IsUseProcessedData == "1")
                        CheckDirtyPayrollData();
                CloseDB();
            }

        }
        /// <summary>
        /// Maps the report type to the dialog title. Any other type, including "E", gives an empty
        /// title.
        /// </summary>
        private string SetReportTitle()
        {
            switch (item.sPARAM)
            {
                case "IR8A":
                    return "IR8A Form Print Dialog";

                case "APP8B":
                    return "Appendix 8B Form Print Dialog";

                case "A":
                    return "Appendix 8A Form Print Dialog";

                case "EXCESS":
                    return "CPF Excess/Short Dialog";

                case "VOL":
                    return "Voluntary Contribution Reports";

                case "CPF":
                    return "Recalculate CPF";

                case "IR8ASUPP":
                    return "IR8A Supplementary Print Dialog";

                case "IR8ACHECK":
                    return "IR8A Checking Report Dialog";

                case "IRASCHECKLIST":
                    return "IRAS Check List";

                case "IR8AGRANDTOTAL":
                    return "Grand Total IR8A Checking Report Print Dialog";
                case "PAYHIS":
                    return "Generate E-Pay History";

                case "AES":
                    return "Generate Annual Earnings Statement Report";

                case "AR":
                    return "Allowance Report";

                default:
                    return "";
            }
        }

        /// <summary>
        /// One checkbox serves different purposes: its label asks about employee numbers,
        /// variances, voluntary contributions or clearing records depending on the type. Every
        /// unlisted type gets the IR8A wording.
        /// </summary>
        private string SetPrintEmpNoLabel()
        {
            switch (item.sPARAM)
            {
                case "A":
                    return "Print Employee Number on A8A Form?";
                case "EXCESS":
                    return "Print Employee with Variance?";

                case "VOL":
                    return "Print Employee with Voluntary Contribution?";

                case "CPF":
                    return "Clear Voluntary Records?";

                default:
                    return "Print Employee Number on IR8A Form?";
            }
        }

        /// <summary>
        /// Writes the year and the next year, each padded with a space on both sides, into the
        /// bonus and CPF labels. For example, 2023 gives " 2023 " and " 2024 ".
        /// </summary>
        private void YearIndicator(int year)
        {
            int nextYear = year + 1;
            lbl4CurrentYear.Text = " " + year.ToString() + " ";
            lbl4NextYear.Text = " " + nextYear.ToString() + " ";
            lblIncludeCpfNextYear.Text = " " + nextYear.ToString() + " ";
            lblIncludeCpfCurrentYear.Text = " " + year.ToString() + " ";
        }

        /// <summary>
        /// Builds twelve period codes as the year plus a two-digit month. For example, 2024 gives
        /// "202401" through "202412"; the VOL dialog adds a "Detail" entry after these.
        /// </summary>
        protected List<string> PeriodInAYear(int Year)
        {
            List<string> returnlist = new List<string>();
            for (int i = 1; i <= 12; i++)
            {
                returnlist.Add(Year.ToString() + i.ToString().PadLeft(2, '0'));
            }
            return returnlist;
        }
        #endregion
        #region Methods

        /// <summary>
        /// Sets the title, the label wording and which controls show for the current report type,
        /// and runs on every load. The VOL period list and the AR defaults are filled only on first
        /// load. The per-employee PDF button shows only when EMPID is true and the type is listed,
        /// with AES also needing the employee radio. When E_IRAS is "1", the generate button's
        /// client click runs ConfirmSendAPI for IR8A or A with the IRAS API on, and GenerateEIras
        /// otherwise. Both handlers return false, so client script handles the click.
        /// </summary>
        private void InitializeComponent()
        {
            lblTitle.Text = SetReportTitle();
            lblPrintEmpNo.Text = SetPrintEmpNoLabel();

            if (item.sPARAM == "IR8A" || item.sPARAM == "IR8ACHECK" || item.sPARAM == "IR8AGRANDTOTAL")
            {
                if (item.sPARAM != "IR8AGRANDTOTAL")
                {
                    chkToPrintIR8EHeading.Visible = true;
                    lblToPrintIR8EHeading.Visible = true;
                    tblCpf.Visible = true;
                }
                chkPrintForm8E.Visible = true;
                lblShowZeroSalary.Visible = true;
                chkShowZeroSalary.Visible = true;
                chkShowRoundDown.Visible = true;
                chkShowRoundDown.Checked = true;
                lblShowRoundDown.Visible = true;
                chkDoNotRoundFund.Visible = true;
                lblDoNotRoundFund.Visible = true;




            }
            else if (item.sPARAM == "AES")
            {
                lblShowZeroSalary.Visible = true;
                chkShowZeroSalary.Visible = true;
            }
            if (new string[] { "IRASCHECKLIST", "IR8AGRANDTOTAL", "PAYHIS", "AES", "AR" }.Any(el => el == item.sPARAM))
            {
                chkPrintEmpNo.Visible = false;
                lblPrintEmpNo.Visible = false;
            }
            if (EMPID && (item.sPARAM == "PAYHIS" || item.sPARAM == "IR8A" || item.sPARAM == "A" ||
                item.sPARAM == "APP8B" || item.sPARAM == "IR8ASUPP" ||
                    (item.sPARAM == "AES" && rdoEmployee.Checked == true)))
            {
                btnPDFBYEMPNO.Visible = true;
            }
            else
            {
                btnPDFBYEMPNO.Visible = false;
            }
            if (item.sPARAM == "EXCESS" || item.sPARAM == "VOL" || item.sPARAM == "IRASCHECKLIST")
            {
                btnEXCEL.Visible = true;
            }
            if (item.sPARAM != "PAYHIS")
            {
                fbonus.Visible = false;
                Fieldset1.Visible = false;
            }
            if (item.sPARAM == "PAYHIS")
            {
                fbonus.Visible = true;
                YearIndicator(Convert.ToInt32(LoginSession.Year));
            }

            if (item.sPARAM == "IR8A")
            {
                tblTotalCount.Visible = true;
            }

            if (new string[] { "IR8A", "A", "APP8B", "IR8ACHECK", "IR8AGRANDTOTAL", "IR8ASUPP", "AR" }.Any(el => el == item.sPARAM))
            {
                tblBatchInd.Visible = true;
            }
            if (new string[] { "VOL", "EXCESS", "CPF", "IR8ACHECK", "IR8AGRANDTOTAL" }.Any(el => el == item.sPARAM))
            {
                ddlSortBy.Visible = false;
                lblSortBy.Visible = false;
            }

            if (item.sPARAM == "APP8B")
            {
                pnlFilter.Visible = false;
                pnlApp8B.Visible = true;
                chkOrderByName.Visible = false;
                lblOrderByName.Visible = false;
                lblPrintEmpNoA8B.Visible = true;
                chkPrintEmpNoA8B.Visible = true;
            }
            else if (item.sPARAM == "CPF")
            {
                btnPDF.Text = "Process";
                Param = "1";
                recalExcessVolEr.Visible = true;
            }
            else if (item.sPARAM == "VOL")
            {
                lblPeriodSelection.Visible = true;
                ddlPeriod.Visible = true;
                if (!IsPostBack)
                {
                    ddlPeriod.DataSource = PeriodInAYear(Convert.ToInt16(LoginSession.Year));
                    ddlPeriod.DataBind();
                    ddlPeriod.Items.Insert(ddlPeriod.Items.Count, new System.Web.UI.WebControls.ListItem("Detail", "D"));
                    ddlPeriod.SelectedValue = "D";
                }
            }
            else if (item.sPARAM == "IR8ASUPP")
            {
                chkToPrintIR8EHeading.Visible = true;
                lblToPrintIR8EHeading.Visible = true;
                chkShowRoundDown.Visible = true;
                lblShowRoundDown.Visible = true;
                chkExclude21.Visible = false;
                chkExclude21.Checked = false;
                lblExcludeIR21.Visible = false;
               
            }
            else if (item.sPARAM == "IR8ACHECK")
            {
                btnPDF.Text = "GENERATE EXCEL";

            }
            else if (item.sPARAM == "IRASCHECKLIST" || item.sPARAM == "PAYHIS")
            {
                tabDepartment.Visible = false;
                tabCostCentre.Visible = false;
                tblTotalZeroPayCount.Visible = false;
            }
            else if (item.sPARAM == "AES")
            {
                tabDepartment.Visible = false;
                tabCostCentre.Visible = false;
                rdoEmployee.Visible = true;
                lblEmployee.Visible = true;
                rdoCompany.Visible = true;
                lblCompany.Visible = true;
                lblAESNRIC.Visible = true;
                chkAESNRIC.Visible = true;
            }
            if (item.sPARAM == "AR" && !IsPostBack)
            {
                chkExclude21.Checked = true;

                rdoEmployee.Visible = true;
                lblEmployee.Visible = true;
                rdoCompany.Visible = true;
                lblCompany.Visible = true;
                lblAESNRIC.Visible = false;
                chkAESNRIC.Visible = false;
            }
            if (PayrollSession.E_IRAS == "1")
            {
                if (new string[] { "E", "IR8A", "A", "APP8B", "PAYHIS", "AR" }.Any(el => el == item.sPARAM))
                {
                    btnGenerateEIras.Visible = true;
                    chkEIras.Visible = true;
                    if (isIrasApi == "1" && (item.sPARAM == "IR8A" || item.sPARAM == "A"))
                    {
                        btnPopupApiStatus.Visible = true;
                    }

                    switch (item.sPARAM)
                    {
                        case "E":
                            btnGenerateEIras.Text = "GENERATE E-APP8B";
                            break;
                        case "PAYHIS":
                            btnGenerateEIras.Text = "E-PAY HISTORY";
                            chkEIras.Text = "Generate E-PAY HISTORY?";
                            break;
                        case "AR":
                            btnGenerateEIras.Text = "E-ALLOWANCE";
                            chkEIras.Text = "Generate E-ALLOWANCE?";
                            break;
                        default:
                            btnGenerateEIras.Text = "E-IRAS";
                            chkEIras.Text = "Generate E-IRAS?";
                            break;
                    }
                }

                if (item.sPARAM == "AES")
                {
                    btnEXCEL.Visible = true;
                }
                if (isIrasApi == "1" && (item.sPARAM == "IR8A" || item.sPARAM == "A"))
                {
                    btnGenerateEIras.Attributes.Add("onclick", "ConfirmSendAPI(event);return false");
                }
                else
                {
                    btnGenerateEIras.Attributes.Add("onclick", "GenerateEIras(event); return false");
                }
            }
        }
        #endregion


    }
}
